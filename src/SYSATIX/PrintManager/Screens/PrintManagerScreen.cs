/*
 * Shows the printable data of the activated context as a checkable tree and, on OK, writes the
 * check state back into the data elements. BuildLayout rebuilds the tree from the
 * PrintableDataSetContextManager found in a dialog property, adding only enabled sets and enabled
 * elements, with each node's Tag holding its PrintableDataElement. A check made by the user
 * spreads to the node's whole branch. OK copies the check state to the leaves only, stores
 * DialogBoxResult.OK in Result[0] and closes; Cancel stores DialogBoxResult.Cancel without
 * touching any element.
 */
namespace SYSATIX.PrintManager.Screens
{
  using System;
  using System.Windows.Forms;
  using GUILibraryInterfaces.DialogBox;
  using SYSATIX.PrintManager.Services;

  /// <summary>
  /// Panel "PrintManagerScreen" opened by the SelectPrintableData service: the printable data
  /// groups of the activated context with a check box each, and OK/Cancel. OK selects the
  /// checked printable data for the next GetDocumentation; Cancel changes nothing.
  /// </summary>
  public class PrintManagerScreen : PSDialogBoxGeneric
  {
    private const string _ContextManagerPropertyName = "PrintableDataSetContextManager";

    private readonly TreeView printableDataTree = new TreeView();
    private readonly Button okButton = new Button();
    private readonly Button cancelButton = new Button();

    public PrintManagerScreen()
    {
      Title = "Print";
      printableDataTree.CheckBoxes = true;
      printableDataTree.Dock = DockStyle.Fill;
      printableDataTree.AfterCheck += OnAfterCheck;

      FlowLayoutPanel buttons = new FlowLayoutPanel();
      buttons.Dock = DockStyle.Bottom;
      buttons.FlowDirection = FlowDirection.RightToLeft;
      buttons.Height = 32;
      cancelButton.Text = "Cancel";
      cancelButton.DialogResult = DialogResult.Cancel;
      cancelButton.Click += OnCancelClick;
      okButton.Text = "OK";
      okButton.Name = "okButton";
      okButton.DialogResult = DialogResult.OK;
      okButton.Click += OnOkClick;
      buttons.Controls.Add(cancelButton);
      buttons.Controls.Add(okButton);

      Controls.Add(printableDataTree);
      Controls.Add(buttons);
      Size = new System.Drawing.Size(400, 360);
    }

    public override void BuildLayout(string context)
    {
      base.BuildLayout(context);
      // The tree is cleared first so that a repeated BuildLayout doesn't add the groups twice.
      // Without a context manager or an activated context, the tree simply stays empty.
      printableDataTree.Nodes.Clear();
      PrintableDataSetContextManager contextManager = GetPropertyValue(_ContextManagerPropertyName) as PrintableDataSetContextManager;
      if (contextManager != null && contextManager.ActivatedContext != null)
      {
        foreach (PrintableDataSet printableDataSet in contextManager.ActivatedContext.RootPrintableDataSetList)
        {
          if (printableDataSet.IsEnabled && printableDataSet.RootPrintableDataElement != null)
          {
            AddNode(printableDataTree.Nodes, printableDataSet.RootPrintableDataElement);
          }
        }
      }
      printableDataTree.ExpandAll();
    }

    private static void AddNode(TreeNodeCollection nodes, PrintableDataElement element)
    {
      // A disabled element is skipped together with its whole branch, since its children are never
      // visited. The node shows Title, falling back to Id when Title is null.
      if (!element.IsEnabled)
      {
        return;
      }
      TreeNode node = nodes.Add(element.Title ?? element.Id);
      node.Tag = element;
      node.Checked = element.IsSelected;
      foreach (PrintableDataElement child in element.Childs)
      {
        AddNode(node.Nodes, child);
      }
    }

    /// <summary>
    /// A group's check box checks or unchecks its whole branch.
    /// </summary>
    private void OnAfterCheck(object sender, TreeViewEventArgs e)
    {
      // Unknown is the action reported when Checked is set from code, including by SetChecked and
      // AddNode. Reacting only to user actions keeps the cascade from firing again for every
      // descendant it checks and from running while the tree is being built.
      if (e.Action != TreeViewAction.Unknown)
      {
        SetChecked(e.Node.Nodes, e.Node.Checked);
      }
    }

    private static void SetChecked(TreeNodeCollection nodes, bool isChecked)
    {
      foreach (TreeNode node in nodes)
      {
        node.Checked = isChecked;
        SetChecked(node.Nodes, isChecked);
      }
    }

    /// <summary>
    /// The printable data (the leaves) take their check box state; their groups follow them.
    /// </summary>
    private static void ApplySelection(TreeNodeCollection nodes)
    {
      foreach (TreeNode node in nodes)
      {
        // Only leaves carry the selection, so a group element's IsSelected is never changed here,
        // even when its own check box was changed.
        if (node.Nodes.Count == 0)
        {
          ((PrintableDataElement)node.Tag).IsSelected = node.Checked;
        }
        ApplySelection(node.Nodes);
      }
    }

    private void OnOkClick(object sender, EventArgs e)
    {
      ApplySelection(printableDataTree.Nodes);
      Result[0] = new object[] { DialogBoxResult.OK };
      CloseDialogBox();
    }

    private void OnCancelClick(object sender, EventArgs e)
    {
      Result[0] = new object[] { DialogBoxResult.Cancel };
      CloseDialogBox();
    }
  }
}

/*
 * Lets the user choose parameters from a copy of a given tree: the children of the root node are
 * cloned into the form's TreeView, so the caller's nodes are not touched. Setting
 * MaxParameterAllowed switches between a single-selection mode without check boxes and a check-box
 * mode. In check-box mode, the parameters already shown start checked. On OK, the chosen
 * ParameterInfo tags are gathered into SelectedNodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ScopeGUI;
using ScopePanel.Properties;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The dialog where the user picks scope parameters in the tree of the devices' parameters.
    /// The parameter of a leaf is its Tag. With one parameter allowed the selected leaf is taken,
    /// otherwise the checked leaves; parameters the widget already shows are checked and not
    /// returned again.
    /// </summary>
    public class SelectParameter : Form
    {
        private readonly TreeView treeParameters;
        private readonly List<ParameterInfo> previousSelection;
        private readonly List<ParameterInfo> selectedNodes = new List<ParameterInfo>();
        /// <summary>
        /// Until the MaxParameterAllowed setter runs, the tree has no check boxes and isn't
        /// expanded, yet OK still gathers checked nodes as the multi-selection mode does.
        /// </summary>
        private int maxParameterAllowed = -1;

        public SelectParameter(TreeNode rootNode, List<ParameterInfo> previousSelection, WidgetType widgetType, IKernel kernel)
        {
            this.previousSelection = previousSelection ?? new List<ParameterInfo>();

            Text = Resources.Title_Select_Scope_Parameter_Dialog;
            StartPosition = FormStartPosition.CenterParent;
            Width = 400;
            Height = 500;
            MinimizeBox = false;
            MaximizeBox = false;

            treeParameters = new TreeView { Dock = DockStyle.Fill, HideSelection = false };
            if (rootNode != null)
            {
                foreach (TreeNode node in rootNode.Nodes)
                {
                    treeParameters.Nodes.Add((TreeNode)node.Clone());
                }
            }

            Button btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            Panel pnlButtons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            pnlButtons.Controls.Add(btnOk);
            pnlButtons.Controls.Add(btnCancel);
            Controls.Add(treeParameters);
            Controls.Add(pnlButtons);
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            btnOk.Click += btnOk_Click;
        }

        /// <summary>
        /// How many parameters may be picked; -1 for any number.
        /// </summary>
        public int MaxParameterAllowed
        {
            get { return maxParameterAllowed; }
            set
            {
                maxParameterAllowed = value;
                // A limit of 1 means picking the selected node; 0, -1 or any count above 1 turns
                // check boxes on. The previous selection is checked only here, when check boxes
                // are on.
                treeParameters.CheckBoxes = value != 1;
                if (treeParameters.CheckBoxes)
                {
                    CheckPreviousSelection(treeParameters.Nodes);
                }
                treeParameters.ExpandAll();
            }
        }

        public List<ParameterInfo> SelectedNodes
        {
            get { return selectedNodes; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            selectedNodes.Clear();
            if (maxParameterAllowed == 1)
            {
                // In single mode the selected node's Tag is taken even when it was already shown,
                // unlike the multi mode. A selected group node without a ParameterInfo tag gives
                // an empty selection.
                ParameterInfo parameter = treeParameters.SelectedNode != null ? treeParameters.SelectedNode.Tag as ParameterInfo : null;
                if (parameter != null)
                {
                    selectedNodes.Add(parameter);
                }
            }
            else
            {
                CollectChecked(treeParameters.Nodes);
                // Extra picks are dropped in depth-first tree order: with a limit of 3 and 5 new
                // leaves checked, the first 3 found are kept. A limit of 0 or -1 keeps them all.
                if (maxParameterAllowed > 0 && selectedNodes.Count > maxParameterAllowed)
                {
                    selectedNodes.RemoveRange(maxParameterAllowed, selectedNodes.Count - maxParameterAllowed);
                }
            }
        }

        private void CollectChecked(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                ParameterInfo parameter = node.Tag as ParameterInfo;
                // Checked nodes that are already in the previous selection are skipped, so only
                // new parameters are returned. Children are still visited under an unchecked or
                // untagged node.
                if (node.Checked && parameter != null && !IsPreviouslySelected(parameter))
                {
                    selectedNodes.Add(parameter);
                }
                CollectChecked(node.Nodes);
            }
        }

        private void CheckPreviousSelection(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                ParameterInfo parameter = node.Tag as ParameterInfo;
                if (parameter != null && IsPreviouslySelected(parameter))
                {
                    node.Checked = true;
                }
                CheckPreviousSelection(node.Nodes);
            }
        }

        private bool IsPreviouslySelected(ParameterInfo parameter)
        {
            foreach (ParameterInfo previous in previousSelection)
            {
                // Two parameters count as the same when both Path and DeviceName match with ==. A
                // null entry in the previous list is skipped rather than dereferenced.
                if (previous != null && previous.Path == parameter.Path && previous.DeviceName == parameter.DeviceName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

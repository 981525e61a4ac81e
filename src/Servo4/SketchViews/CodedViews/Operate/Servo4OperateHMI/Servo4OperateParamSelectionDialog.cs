/*
 * Dialog that lets the user pick parameters from a flat list and returns their keys. SetUserData
 * receives supported entries of the form "key,display" plus the entries already in use.
 * PopulateTreeViewNodes turns each entry into a root node showing the display part, grays those
 * already in use and keeps a key-to-display map. The selection handlers refuse gray or parent
 * nodes and switch the Add button on and off, while Find Next and Enter step through
 * case-insensitive substring matches. Add or a double-click maps the selected display texts back
 * to keys and stores them with "OK" in Result[0], Cancel stores "Cancel", and each of these then
 * closes the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls;
using Servo4.SketchViews.Properties;
using Syncfusion.Windows.Forms.Tools;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMI
{
    public class Servo4OperateParamSelectionDialog : PSDialogBoxGeneric
    {
        /// <summary>
        /// Gray text marks a parameter that is already in use: PopulateTreeViewNodes sets it and
        /// both selection handlers test for it, so all three places must use this same color.
        /// </summary>
        readonly Color _selectedNodeColor = Color.Gray;
        /// <summary>
        /// Nodes found by the last new search, in tree order; the list is cleared and reused on
        /// each new search rather than reallocated.
        /// </summary>
        List<TreeNodeAdv> _searchItems;
        private IList<string> _supportedParameters;
        private IList<string> _currentParameters;
        private Dictionary<string, string> _supportedParametersDic;
        /// <summary>
        /// Search text that built _searchItems; a different text starts a fresh match pass instead
        /// of stepping to the next match.
        /// </summary>
        private string _lastSearchedItem;
        /// <summary>
        /// Index of the match the next Find Next will select; it wraps back to 0 after the last
        /// match.
        /// </summary>
        private int _lastSearchedItemIndex;

        private System.ComponentModel.IContainer components = null;
        private PSTreeViewAdvn parametersTreeViewAdv;
        private Button btnFindNext;
        private TextBox txtSearchBox;
        private Label lblSearch;
        private Button btnAdd;
        private Button btnCancel;
        private Label MyNameSpace;

        /// <summary>
        /// Constructor
        /// </summary>
        public Servo4OperateParamSelectionDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handler for tree node selection event before the selection changes.
        /// </summary>
        private void ParametersTreeViewAdvBeforeSelect(object sender, TreeViewAdvCancelableSelectionEventArgs args)
        {
            // A single parent node or gray node in the pending selection cancels the whole
            // selection change, so parameters already in use cannot be picked.
            foreach (TreeNodeAdv selectedNode in ((TreeViewAdvSelectionEventArgs)(args)).SelectedNodes)
            {
                if (selectedNode.HasChildren || selectedNode.TextColor == _selectedNodeColor)
                {
                    args.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Handler for tree node selection event after the selection changed.
        /// </summary>
        private void ParametersTreeViewAdvAfterSelect(object sender, EventArgs e)
        {
            // Only the primary SelectedNode is tested for gray; BeforeSelect already keeps gray
            // nodes out of the selection.
            if (((ArrayList)(parametersTreeViewAdv.SelectedNodes)).Count > 0 && parametersTreeViewAdv.SelectedNode.TextColor != _selectedNodeColor)
            {
                btnAdd.Enabled = true;
            }
            else
            {
                btnAdd.Enabled = false;
            }
        }

        /// <summary>
        /// Handler for tree node selection by double clicking on a node.
        /// </summary>
        private void ParametersTreeViewAdvDoubleClick(object sender, EventArgs e)
        {
            // The result is stored before closing so the caller can read Result[0].
            ValidateDialog();

            CloseDialogBox();
        }

        /// <summary>
        /// Handler for searching tree view by find next button
        /// </summary>
        private void BtnFindNextClick(object sender, EventArgs e)
        {
            SearchTree();
        }

        /// <summary>
        /// Handler for changing find next button state based on the text input
        /// </summary>
        private void TxtSearchBoxTextChanged(object sender, EventArgs e)
        {
            // Typing turns a red no-match color back to black, and Find Next is enabled only when
            // the text contains something other than whitespace.
            var searchBox = sender as TextBox;
            if (searchBox != null)
            {
                searchBox.ForeColor = Color.Black;
                if (!string.IsNullOrEmpty(searchBox.Text.Trim()))
                {
                    btnFindNext.Enabled = true;
                }
                else
                {
                    btnFindNext.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Handler for button click events on Add, Cancel buttons
        /// </summary>
        private void OnAddCancelButtonClick(object sender, EventArgs e)
        {
            // Add and Cancel share this handler and are told apart by sender; the dialog closes in
            // either case, after the result has been set.
            var tButton = sender as Button;
            if (tButton == btnAdd)
            {
                ValidateDialog();
            }
            else if (tButton == btnCancel)
            {
                CancelDialog();
            }
            CloseDialogBox();
        }

        /// <summary>
        /// Handler for search key press event for return key
        /// </summary>
        private void TxtSearchBoxKeyDown(object sender, KeyEventArgs e)
        {
            // KeyData includes modifier keys, so only a bare Return starts a search, not
            // Shift+Return.
            if (e.KeyData == Keys.Return)
            {
                SearchTree();
            }
        }

        /// <summary>
        /// Sets user data for dialog UI
        /// </summary>
        /// <param name="userData"></param>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            // Only a two-element payload replaces the stored lists; any other length keeps the
            // previous values. An element that is not a List<string> becomes null, and then no
            // nodes are added.
            if (userData != null)
            {
                if (userData.Length == 2)
                {
                    _supportedParameters = userData[0] as List<string>;
                    _currentParameters = userData[1] as List<string>;
                }
            }
            PopulateTreeViewNodes();
        }

        /// <summary>
        /// Populate tree view nodes using model (supported parameters)
        /// </summary>
        void PopulateTreeViewNodes()
        {
            // Nothing is shown unless both lists are present. Existing nodes are not cleared, so
            // each call appends to the tree, while the map is rebuilt from scratch.
            if (_supportedParameters != null && _currentParameters != null)
            {
                _supportedParametersDic = new Dictionary<string, string>();
                foreach (var supportedParameter in _supportedParameters)
                {
                    // For "Key,Display" the key is "Key" and the node text is "Display"; entries
                    // without a comma are skipped, and any text after a second comma is dropped.
                    var parameterNameValue = supportedParameter.Split(',');
                    if (parameterNameValue.Length > 1)
                    {
                        // Dictionary.Add throws on a repeated key, so two supported entries with
                        // the same key stop the population at the second one.
                        _supportedParametersDic.Add(parameterNameValue[0],parameterNameValue[1]);
                        var node = new TreeNodeAdv(parameterNameValue[1]);
                        parametersTreeViewAdv.Nodes.Add(node);
                        // The in-use check compares the whole "key,display" string, so a current
                        // entry must match its supported entry exactly.
                        if (_currentParameters.Contains(supportedParameter))
                        {
                            node.TextColor = _selectedNodeColor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches tree view node using search text (can be multiple results.)
        /// Selects the searched item, highlights it.
        /// </summary>
        void SearchTree()
        {
            // Example with nodes Speed, Max Speed and Torque and search text "speed": the first
            // call matches Speed and Max Speed, selects Speed and sets the index to 1; the second
            // call selects Max Speed, the index reaches 2 and wraps to 0; the third call selects
            // Speed again.
            if (((ArrayList) (parametersTreeViewAdv.Nodes)).Count > 0)
            {
                if (!string.IsNullOrEmpty(txtSearchBox.Text))
                {
                    /*If searching for a new item, populate the searched items and highlight the first item*/
                    if (string.IsNullOrEmpty(_lastSearchedItem) || !string.Equals(txtSearchBox.Text, _lastSearchedItem))
                    {
                        if (_searchItems == null)
                        {
                            _searchItems = new List<TreeNodeAdv>(((ArrayList) parametersTreeViewAdv.Nodes).Count);
                        }
                        else
                        {
                            _searchItems.Clear();
                        }
                        foreach (TreeNodeAdv node in ((ArrayList) parametersTreeViewAdv.Nodes))
                        {
                            // Matching is a case-insensitive substring test on top-level nodes
                            // only.
                            if(node.Text.ToUpperInvariant().Contains(txtSearchBox.Text.ToUpperInvariant()))
                            {
                                _searchItems.Add(node);
                            }
                        }
                        if (_searchItems.Count > 0)
                        {
                            parametersTreeViewAdv.SelectedNode = _searchItems[0];
                            parametersTreeViewAdv.ActiveNode = _searchItems[0];
                            parametersTreeViewAdv.ActiveNode.TreeView.EnsureVisible(parametersTreeViewAdv.ActiveNode);
                            // The index starts at 1 because match 0 has just been selected.
                            _lastSearchedItemIndex = 1;
                            txtSearchBox.ForeColor = Color.Black;
                        }
                        else
                        {
                            // Red text signals that nothing matched; TxtSearchBoxTextChanged turns
                            // it black again.
                            txtSearchBox.ForeColor = Color.Red;
                        }
                        _lastSearchedItem = txtSearchBox.Text;
                    }
                    /*Select and highlight next item.*/
                    else if(_searchItems.Count > 0 && _lastSearchedItemIndex < _searchItems.Count)
                    {
                        parametersTreeViewAdv.SelectedNode = _searchItems[_lastSearchedItemIndex];
                        parametersTreeViewAdv.ActiveNode = _searchItems[_lastSearchedItemIndex];
                        parametersTreeViewAdv.ActiveNode.TreeView.EnsureVisible(parametersTreeViewAdv.ActiveNode);
                        _lastSearchedItemIndex += 1;
                    }
                    else
                    {
                        // Reached when the repeated text had no matches, so there is nothing to
                        // step to.
                        _lastSearchedItemIndex = 0;
                    }
                    /*If all searched items are iterated, set the index to 0.*/
                    if (_searchItems != null && _lastSearchedItemIndex == _searchItems.Count)
                    {
                        _lastSearchedItemIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Validates the dialog result
        /// </summary>
        void ValidateDialog()
        {
            //Compute parameter names and return dialog result
            var tSelectedParams = new List<string>(((ArrayList) parametersTreeViewAdv.SelectedNodes).Count);
            // Each selected display text is mapped back to its key by scanning the map for the
            // first entry with that value; keys are trimmed, and a node with no matching entry
            // adds nothing.
            foreach (TreeNodeAdv selectedNode in ((ArrayList)parametersTreeViewAdv.SelectedNodes))
            {
                foreach (var supParameter in _supportedParametersDic)
                {
                    if (supParameter.Value == selectedNode.Text)
                    {
                        tSelectedParams.Add(supParameter.Key.Trim());
                        break;
                    }
                }
            }
            // Result[0] holds the list of trimmed keys followed by "OK"; CancelDialog writes only
            // "Cancel", so the status string is the last element in both cases.
            Result[0] = new object[] {tSelectedParams, "OK"};
        }

        /// <summary>
        /// Sets dialog result in the case of cancel
        /// </summary>
        void CancelDialog()
        {
            Result[0] = new object[]{"Cancel"};
        }

        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit Dispose, not from a finalizer.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, loads their layout and text from the form resources and wires the
        /// handlers; MultiSelectSameLevel lets several nodes on one level be selected together,
        /// which ValidateDialog turns into several keys.
        /// </summary>
        void InitializeComponent()
        {
            TreeNodeAdvStyleInfo treeNodeAdvStyleInfo2 = new TreeNodeAdvStyleInfo();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Servo4OperateParamSelectionDialog));
            this.parametersTreeViewAdv = new Servo4OperateHMIControls.PSTreeViewAdvn();
            this.btnFindNext = new System.Windows.Forms.Button();
            this.txtSearchBox = new System.Windows.Forms.TextBox();
            this.lblSearch = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.MyNameSpace = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.parametersTreeViewAdv)).BeginInit();
            this.SuspendLayout();
            // 
            // parametersTreeViewAdv
            // 
            treeNodeAdvStyleInfo2.EnsureDefaultOptionedChild = true;
            parametersTreeViewAdv.BaseStylePairs.AddRange(new StyleNamePair[] {
            new StyleNamePair("Standard", treeNodeAdvStyleInfo2)});
            parametersTreeViewAdv.BorderColor = System.Drawing.SystemColors.GrayText;
            parametersTreeViewAdv.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.parametersTreeViewAdv.HelpTextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.parametersTreeViewAdv.HelpTextControl.Location = ((System.Drawing.Point)(resources.GetObject("parametersTreeViewAdv.HelpTextControl.Location")));
            this.parametersTreeViewAdv.HelpTextControl.Name = "helpText";
            this.parametersTreeViewAdv.HelpTextControl.Size = ((System.Drawing.Size)(resources.GetObject("parametersTreeViewAdv.HelpTextControl.Size")));
            this.parametersTreeViewAdv.HelpTextControl.TabIndex = ((int)(resources.GetObject("parametersTreeViewAdv.HelpTextControl.TabIndex")));
            this.parametersTreeViewAdv.HelpTextControl.Text = resources.GetString("parametersTreeViewAdv.HelpTextControl.Text");
            resources.ApplyResources(this.parametersTreeViewAdv, "parametersTreeViewAdv");
            this.parametersTreeViewAdv.Name = "parametersTreeViewAdv";
            this.parametersTreeViewAdv.SelectionMode = Syncfusion.Windows.Forms.Tools.TreeSelectionMode.MultiSelectSameLevel;
            this.parametersTreeViewAdv.ToolTipControl.BackColor = System.Drawing.SystemColors.Info;
            this.parametersTreeViewAdv.ToolTipControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.parametersTreeViewAdv.ToolTipControl.Location = ((System.Drawing.Point)(resources.GetObject("parametersTreeViewAdv.ToolTipControl.Location")));
            this.parametersTreeViewAdv.ToolTipControl.Name = "toolTip";
            this.parametersTreeViewAdv.ToolTipControl.Size = ((System.Drawing.Size)(resources.GetObject("parametersTreeViewAdv.ToolTipControl.Size")));
            this.parametersTreeViewAdv.ToolTipControl.TabIndex = ((int)(resources.GetObject("parametersTreeViewAdv.ToolTipControl.TabIndex")));
            this.parametersTreeViewAdv.ToolTipControl.Text = resources.GetString("parametersTreeViewAdv.ToolTipControl.Text");
            this.parametersTreeViewAdv.AfterSelect += new System.EventHandler(this.ParametersTreeViewAdvAfterSelect);
            this.parametersTreeViewAdv.TextChanged += new System.EventHandler(this.ParametersTreeViewAdvDoubleClick);
            this.parametersTreeViewAdv.BeforeSelect += new Syncfusion.Windows.Forms.Tools.TreeNodeAdvBeforeSelectEventHandler(this.ParametersTreeViewAdvBeforeSelect);
            this.parametersTreeViewAdv.DoubleClick += new System.EventHandler(this.ParametersTreeViewAdvDoubleClick);
            // 
            // btnFindNext
            // 
            this.btnFindNext.Image = global::Servo4.SketchViews.Properties.Resources.findNext;
            resources.ApplyResources(this.btnFindNext, "btnFindNext");
            this.btnFindNext.Name = "btnFindNext";
            this.btnFindNext.UseVisualStyleBackColor = true;
            this.btnFindNext.Click += new System.EventHandler(this.BtnFindNextClick);
            // 
            // txtSearchBox
            // 
            resources.ApplyResources(this.txtSearchBox, "txtSearchBox");
            this.txtSearchBox.Name = "txtSearchBox";
            this.txtSearchBox.TextChanged += new System.EventHandler(this.TxtSearchBoxTextChanged);
            // 
            // lblSearch
            // 
            resources.ApplyResources(this.lblSearch, "lblSearch");
            this.lblSearch.Name = "lblSearch";
            // 
            // btnAdd
            // 
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.OnAddCancelButtonClick);
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.OnAddCancelButtonClick);
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            // 
            // Servo4OperateParamSelectionDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.parametersTreeViewAdv);
            this.Controls.Add(this.btnFindNext);
            this.Controls.Add(this.txtSearchBox);
            this.Controls.Add(this.lblSearch);
            this.Name = "Servo4OperateParamSelectionDialog";
            PSBackColor.AttributeName = "";
            PSBackColor.AttributeType = "";
            PSBackColor.Operation = OperationValue.None;
            PSVisible.AttributeName = "";
            PSVisible.AttributeType = "";
            PSVisible.Operation = OperationValue.None;
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            PSWidgetIdentifer.Operation = OperationValue.None;
            ((System.ComponentModel.ISupportInitialize)(this.parametersTreeViewAdv)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}

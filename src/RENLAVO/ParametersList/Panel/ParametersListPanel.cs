/*
 * Parameters list screen built on TreeViewScreenPanel. A split container puts the base class's
 * tree view tabs on the left. The right side holds a representation mode bar, a search bar and a
 * display area for the panel of the selected node. Node and representation events from the base
 * class go to handlers that forward them to the mode bar or call DisplayPanel. Search and column
 * requests reach the shown panel through named properties on FunctionalPanel instances.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations.Attributes;
using Syncfusion.Windows.Forms.Tools;

namespace RENLAVO.ParametersList.Panel
{
    /// <summary>
    /// The parameters list tab ("DeviceView.TabsPanel.ParametersListPanel"): the tree views of
    /// the groups on the left; on the right the representation mode bar, the search bar and the
    /// panel (the parameters grid) linked to the selected node.
    /// </summary>
    public class ParametersListPanel : TreeViewScreenPanel
    {
        #region Constants

        private const string _PARAMETERS_LIST_ROOTNAME = "ParametersList.";

        /// <summary>
        /// Panel property names: _SEARCH is written through UpdatePanelProperty and the other three
        /// are read through GetPanelProperty, so the shown panel has to use the same names.
        /// </summary>
        private const string _SEARCH = "SEARCH";
        private const string _SEARCH_SUPPORTED = "SEARCH_SUPPORTED";
        private const string _LAST_SEARCH_SUCCESSFULL = "LAST_SEARCH_SUCCESSFULL";
        private const string _VISIBLE_COLUMNS_ORDER = "VISIBLE_COLUMNS_ORDER";

        #endregion

        #region Members

        private SplitContainerAdv splitContainerAdv;
        private System.Windows.Forms.Panel displayPanel;
        /// <summary>
        /// Both bars are created in InitializeComponent, which the constructor calls before
        /// attaching handlers to them.
        /// </summary>
        private RepresentationModePanel representationModePanel;
        private SearchPanel searchPanel;

        #endregion

        #region Constructor

        public ParametersListPanel()
        {
            // The root name is set before the tree views are built from the configuration.
            RootConfigName = _PARAMETERS_LIST_ROOTNAME;

            // This has to run before the handlers below are attached, because
            // representationModePanel and searchPanel do not exist until it has run.
            InitializeComponent();

            OnNodeSelected += TreeViewsTabs_OnNodeSelected;
            OnRepresentationAdded += ParametersListPanel_OnRepresentationAdded;
            OnRepresentationRemoved += ParametersListPanel_OnRepresentationRemoved;
            OnRepresentationModeChanged += ParametersListPanel_OnRepresentationModeChanged;
            OnRepresentationModesAvailabilityChanged += ParametersListPanel_OnRepresentationModesAvailabilityChanged;
            representationModePanel.OnRepresentationModeSelected += representationModePanel_OnRepresentationModeSelected;
            searchPanel.OnSearch += searchPanel_OnSearch;
            searchPanel.OnColumnListAsked += searchPanel_OnColumnListAsked;
        }

        #endregion

        #region Panel

        /// <summary>
        /// The representation icons are found in the kernel's bitmaps folder
        /// </summary>
        public override void SetKernel(IKernel kernel)
        {
            base.SetKernel(kernel);
            // A null kernel leaves the bitmaps folder path of the mode bar as it was.
            if (null != kernel)
            {
                representationModePanel.BitmapsFolderPath = kernel.GetFullAbsoluteBitmapsPath(string.Empty);
            }
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            // Once the base class has handled this property, the current panel is shown again,
            // which rebuilds its layout and resets the state of the search bar.
            if (propertyName == _UPDATE_CURRENT_SELECTED_PANEL)
            {
                DisplayPanel(CurrentSelectedPanel);
            }
        }

        public override void Unload()
        {
            // The handlers attached in the constructor to the base class's events are removed
            // here.
            OnNodeSelected -= TreeViewsTabs_OnNodeSelected;
            OnRepresentationAdded -= ParametersListPanel_OnRepresentationAdded;
            OnRepresentationRemoved -= ParametersListPanel_OnRepresentationRemoved;
            OnRepresentationModeChanged -= ParametersListPanel_OnRepresentationModeChanged;
            OnRepresentationModesAvailabilityChanged -= ParametersListPanel_OnRepresentationModesAvailabilityChanged;
            representationModePanel.Release();

            base.Unload();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Lets DisplayPanel queue itself on the UI thread through BeginInvoke.
        /// </summary>
        private delegate void InvokeDisplayPanel(IPanelContainer panelToDisplay);

        /// <summary>
        /// Shows the panel in the display area, in place of the previous one, builds its layout
        /// (a grid page binds its controls there), and enables the search bar when the panel can search
        /// </summary>
        private void DisplayPanel(IPanelContainer panelToDisplay)
        {
            if (InvokeRequired)
            {
                // BeginInvoke returns at once, so a call from another thread returns before the
                // panel is shown.
                BeginInvoke(new InvokeDisplayPanel(DisplayPanel), new object[] { panelToDisplay });
                return;
            }

            // The previous panel is only taken out of the display area; Controls.Clear does not
            // dispose it.
            displayPanel.Controls.Clear();

            bool searchSupported = false;
            if (panelToDisplay != null)
            {
                // The cast requires every panel to be a Control.
                Control control = (Control)panelToDisplay;
                control.Dock = DockStyle.Fill;
                displayPanel.Controls.Add(control);
                // The layout is built after the control is added, so it runs with the panel
                // already docked in the display area.
                panelToDisplay.BuildLayout(string.Empty);
                // Any value other than a boolean true, including null for a panel that is not a
                // FunctionalPanel, leaves search disabled.
                searchSupported = GetPanelProperty(panelToDisplay, _SEARCH_SUPPORTED) is bool
                                  && (bool)GetPanelProperty(panelToDisplay, _SEARCH_SUPPORTED);
            }
            // This runs on every display, so a null panel also disables the search bar.
            searchPanel.SearchEnabled(searchSupported);
        }

        private static object GetPanelProperty(IPanelContainer panel, string propertyName)
        {
            // A panel that is not a FunctionalPanel has no properties readable here and gives
            // null.
            FunctionalPanel functionalPanel = panel as FunctionalPanel;
            return functionalPanel != null ? functionalPanel.GetPropertyValue(propertyName) : null;
        }

        private void TreeViewsTabs_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel)
        {
            // A panel equal to CurrentSelectedPanel is not shown again, so its layout is not
            // rebuilt.
            if (panel != CurrentSelectedPanel)
            {
                DisplayPanel(panel);
            }
        }

        /// <summary>
        /// These four handlers only pass the base class's representation events on to the mode bar.
        /// </summary>
        private void ParametersListPanel_OnRepresentationAdded(string representationId, IExtendedAttribute labelAttr, IExtendedAttribute bitmapFileNameAttr)
        {
            representationModePanel.AddRepresentationMode(representationId, labelAttr, bitmapFileNameAttr);
        }

        private void ParametersListPanel_OnRepresentationRemoved(string representationId)
        {
            representationModePanel.RemoveRepresentationMode(representationId);
        }

        private void ParametersListPanel_OnRepresentationModeChanged(string reprModeId)
        {
            representationModePanel.SetCurrentRepresentationMode(reprModeId);
        }

        private void ParametersListPanel_OnRepresentationModesAvailabilityChanged(Dictionary<string, bool> reprModesAvailability)
        {
            representationModePanel.SetCurrentRepresentationModeAvailabilty(reprModesAvailability);
        }

        /// <summary>
        /// The user chose another representation of the selected node: its panel is shown
        /// </summary>
        private void representationModePanel_OnRepresentationModeSelected(object sender, EventArgs e, string representationModeId)
        {
            // Without a selected node, the chosen mode is ignored and nothing is shown.
            if (null != CurrentSelectedNode)
            {
                SelectRepresentationMode(representationModeId, true);
                DisplayPanel(CurrentSelectedPanel);
            }
        }

        /// <summary>
        /// Searches the text (searchArgs: text, column id or null for every column, way) in the
        /// shown panel, and shows whether it was found
        /// </summary>
        private void searchPanel_OnSearch(object sender, EventArgs e, object[] searchArgs)
        {
            IPanelContainer panel = CurrentSelectedPanel;
            // Any other argument count is ignored, and the casts require all three entries to be
            // strings or null.
            if (panel != null && searchArgs != null && searchArgs.Length == 3)
            {
                // The text becomes the key, and the column id and way become the value pair, so
                // ("abc", null, w) gives abc with (null, w).
                KeyValuePair<string, KeyValuePair<string, string>> search = new KeyValuePair<string, KeyValuePair<string, string>>(
                    (string)searchArgs[0],
                    new KeyValuePair<string, string>((string)searchArgs[1], (string)searchArgs[2]));
                // The result is read right after SEARCH is written, so the panel has to finish its
                // search within that call. A missing or non-boolean result counts as not found.
                UpdatePanelProperty(panel, _SEARCH, search);
                object found = GetPanelProperty(panel, _LAST_SEARCH_SUCCESSFULL);
                searchPanel.SearchResult(found is bool && (bool)found);
            }
        }

        /// <summary>
        /// Fills the column list of the search bar with the columns of the shown panel
        /// </summary>
        private void searchPanel_OnColumnListAsked(object sender, EventArgs e)
        {
            IPanelContainer panel = CurrentSelectedPanel;
            if (panel != null)
            {
                // A missing value, or one of another type, reaches SetColumsLabels as null through
                // the as cast.
                searchPanel.SetColumsLabels(GetPanelProperty(panel, _VISIBLE_COLUMNS_ORDER) as ColumnDescriptorCollection);
            }
        }

        /// <summary>
        /// The display area is added first and the mode bar last. Because docking lays out the last
        /// added control first, the mode bar sits at the very top, the search bar just under it,
        /// and the display area fills the rest of the right pane.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainerAdv = new SplitContainerAdv();
            this.displayPanel = new System.Windows.Forms.Panel();
            this.searchPanel = new SearchPanel();
            this.representationModePanel = new RepresentationModePanel();
            ((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).BeginInit();
            this.splitContainerAdv.Panel1.SuspendLayout();
            this.splitContainerAdv.Panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewTabsControl
            // 
            this.treeViewTabsControl.Alignment = TabAlignment.Bottom;
            this.treeViewTabsControl.Dock = DockStyle.Fill;
            // 
            // splitContainerAdv
            // 
            this.splitContainerAdv.Dock = DockStyle.Fill;
            this.splitContainerAdv.Name = "splitContainerAdv";
            this.splitContainerAdv.Panel1.Controls.Add(this.treeViewTabsControl);
            this.splitContainerAdv.Panel2.Controls.Add(this.displayPanel);
            this.splitContainerAdv.Panel2.Controls.Add(this.searchPanel);
            this.splitContainerAdv.Panel2.Controls.Add(this.representationModePanel);
            this.splitContainerAdv.Size = new System.Drawing.Size(992, 576);
            this.splitContainerAdv.SplitterDistance = 250;
            this.splitContainerAdv.TabIndex = 0;
            // 
            // displayPanel
            // 
            this.displayPanel.Dock = DockStyle.Fill;
            this.displayPanel.Name = "displayPanel";
            this.displayPanel.TabIndex = 2;
            // 
            // searchPanel
            // 
            this.searchPanel.Dock = DockStyle.Top;
            this.searchPanel.Name = "searchPanel";
            this.searchPanel.TabIndex = 1;
            // 
            // representationModePanel
            // 
            this.representationModePanel.Dock = DockStyle.Top;
            this.representationModePanel.Name = "representationModePanel";
            this.representationModePanel.TabIndex = 0;
            // 
            // ParametersListPanel
            // 
            this.Controls.Add(this.splitContainerAdv);
            this.Name = "ParametersListPanel";
            this.Size = new System.Drawing.Size(1004, 588);
            ((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).EndInit();
            this.splitContainerAdv.Panel1.ResumeLayout(false);
            this.splitContainerAdv.Panel2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

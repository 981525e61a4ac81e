#region Using directives

using System;
using System.Drawing;
using System.Globalization;
using System.Collections;
using System.Windows.Forms;
using System.Collections.Generic;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels.TreeViewScreenPanelSettings;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibrary;
using Syncfusion.Windows.Forms.Tools;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using GUIManager.Architecture;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.LinkerWidgetToPM;
using Linker;
using System.Collections;

#endregion

namespace ExtGUILibrary.Panels
{
    /// <summary>
    /// Implements the behavior of a <see cref="ExtGUILibrary.Panels.TreeViewScreenPanel"/> panel.
    /// Next to the navigation the panel deals with the definition of representations
    /// and the links between the tree view control items and the screens (panels) that
    /// are used to represent the items.
    /// The content of the tree view control is build based on the PS data saved by internal configuration
    /// in the associated ExtraDataPM. 
    /// The view might be extended by owners. Per owner an associated parameter manager has to be configured
    /// providing the data used by navigation and representation switch.
    /// The content of the screen (GUI panel) is also build based on the PS data and configuration.
    /// </summary>
    public partial class TreeViewScreenPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        #region Class Attributes

        #region Contants

        /// <summary>
        /// The ID of the PMPort that contains the model ID of the dataset
        /// </summary>
        private const string _DATA_SOURCE_PMPORT_MODELID = "DATA_SOURCE_PMPORT_MODELID";

        /// <summary>
        /// The ID of the dataset
        /// </summary>
        private const string _DATA_SOURCE_DATASET = "DATA_SOURCE_DATASET";

        /// <summary>
        /// The DTM threading model property on which panel is dependant for threading
        /// </summary>
        private const string _DTM_THREADING_MODEL = "DTM_THREADING_MODEL";

        /// <summary>
        /// The filter DataSource
        /// </summary>
        private const string _DATA_SOURCE_FILTERSET = "DATA_SOURCE_FILTERSET";

        /// <summary>
        /// Error message : Exception in case the same owner used to Register the ParameterManagers is again used for registration
        /// </summary>
        private const string _EXCEPTION_OWNER_ALREADY_REGISTERED = "The Onwer '%1' already exists";

        /// <summary>
        /// Exception in case the ownwerKey does'nt exists. The ownwerKey cannnot be replaced
        /// </summary>
        private const string _EXCEPTION_OWNERKEY_DOES_NOT_EXISTS = "The Owner Key '%1' does not exists";

        #region Panel Events

        /// <summary>
        /// Identifies the registration request event
        /// </summary>
        protected const string _REGISTER_CLIENT
        = "REGISTER_CLIENT";

        /// <summary>
        /// Request to update the reference to currently selected panel
        /// </summary>
        protected const string _UPDATE_CURRENT_SELECTED_PANEL
            = "UPDATE_CURRENT_SELECTED_PANEL";

        /// <summary>
        /// Identifies the unregistration request event
        /// </summary>
        protected const string _UNREGISTER_CLIENT
        = "UNREGISTER_CLIENT";

        /// <summary>
        /// Property event identifier raised if the owner is removed
        /// </summary>
        protected const string _OWNER_REMOVED
        = "OWNER_REMOVED";

        #endregion

        #endregion

        #region Attributes

        /// <summary>
        /// Reference to the GUIManagerPort
        /// </summary>
        private IGUIManagerPort guiManagerPort;

        /// <summary>
        /// Indicates whether the panel has already been disposed
        /// </summary>
        private bool m_bDisposed;

        /// <summary>
        /// The current UI culture
        /// </summary>
        private CultureInfo m_currentCulture;

        /// <summary>
        /// Linker used to follow the data linked to the tree view nodes
        /// </summary>
        private Linker.ILinker linker;

        /// <summary>
        /// The tab control holding the tree views
        /// </summary>
        protected TabControlAdv treeViewTabsControl;

        /// <summary>
        /// Indicates whether the panel layout is built
        /// </summary>
        protected bool isDisplayed;

        /// <summary>
        /// Contains list of available representation modes
        /// </summary>
        private readonly List<string> representationModes = new List<string>();

        /// <summary>
        /// Contains a map of informations about the representation modes availabilities
        /// Boolean value is true if at least one owner is able to

        /// to represent the current selected node in the related representation mode 
        /// </summary>
        private readonly Dictionary<string, bool> representationModeAvailabilities = new Dictionary<string, bool>();

        /// <summary>
        /// contains the current representation mode identifier being selected
        /// </summary>
        private string currentRepresentationModeId = null;

        /// <summary>
        /// Contains a dictionary between the id of the client owner list of panels
        /// </summary>
        private readonly Dictionary<string, IList<IPanelContainer>> panelsListClientOwners = new Dictionary<string, IList<IPanelContainer>>();

        /// <summary>
        /// Contains the list of new registration requests (ClientOwnId + ' ' + request_type + ' ' + key & value(s) of parameters used by request)
        /// </summary>
        private readonly Dictionary<string, object[]> newRegisteredUnRegisteredClientOwners = new Dictionary<string, object[]>();

        /// <summary>
        /// Contains a list of current selected panel
        /// </summary>
        private IPanelContainer currentSelectedPanel = null;

        /// <summary>
        /// Contains on array of the currently registered client owner's ids
        /// </summary>
        private readonly IList<string> clientOwnerIds = new List<string>();

        /// <summary>
        /// Contains the current selected Node in the TreeView
        /// </summary>
        private TreeNodeAdv currentSelectedNode = null;

        /// <summary>
        /// Contains the Tree View for the current selected Node in the TreeView
        /// </summary>
        private ExtPSTreeView currentSelectedTreeView = null;

        /// <summary>
        /// Contains the current selected tab in the TreeView that may have more than one tab
        /// </summary>
        private TabPageAdv currentSelectedTabPage = null;

        /// <summary>
        /// Maps each tab's settings to its page, so that label and tooltip attribute changes can
        /// update the page text.
        /// </summary>
        private readonly Dictionary<TreeViewScreenPanelSettings.TabSetting, TabPageAdv> attrControlDictionary = new Dictionary<TreeViewScreenPanelSettings.TabSetting, TabPageAdv>();

        /// <summary>
        /// Contains a dictionary between the owner and datasource parameter manager ports
        /// </summary>
        private readonly Dictionary<string, IParametersManagerPort> dataSourcePMPorts = new Dictionary<string, IParametersManagerPort>();

        /// <summary>
        /// Contains a dictionary between the owner and configuration parameter manager ports
        /// </summary>
        private readonly Dictionary<string, IParametersManagerPort> configPMPorts = new Dictionary<string, IParametersManagerPort>();

        /// <summary>
        /// Contains a dictionary between the owner and versions of the tree view screen panel configuration
        /// </summary>
        private readonly Dictionary<string, TreeViewScreenPanelSetting> treeViewScreenPanelConfigs = new Dictionary<string, TreeViewScreenPanelSetting>();

        /// <summary>
        /// Contains a dictionary between tab and tree views
        /// </summary>
        private readonly Dictionary<string, KeyValuePair<TabPageAdv, ExtPSTreeView>> treeViewTabs = new Dictionary<string, KeyValuePair<TabPageAdv, ExtPSTreeView>>();

        /// <summary>
        /// Contains a dictionary between clientOwnId and tab identifier list
        /// </summary>
        private readonly Dictionary<string, IList<string>> treeViewTabsClientOwner = new Dictionary<string, IList<string>>();

        /// <summary>
        /// Contains a dictionary between clientOwnId and representation list
        /// </summary>
        private readonly Dictionary<string, IList<string>> representationClientOwners = new Dictionary<string, IList<string>>();

        /// <summary>
        /// Contains the PredefinedMenus filename
        /// </summary>
        private string rootConfigName = "";

        #endregion

        /// <summary>
        /// Generic attribute
        /// </summary>
        private string strDTMThreadingModel = string.Empty;

        #endregion

        #region Events

        public event OnNodeSelectedEventHandler OnNodeSelected;
        public delegate void OnNodeSelectedEventHandler(ExtPSTreeView trView, TreeNodeAdv selectedNode, IPanelContainer panel);

        public event OnNodeClickedEventHandler OnNodeClicked;
        public delegate void OnNodeClickedEventHandler(ExtPSTreeView trView, TreeNodeAdv clickedNode, IPanelContainer panel);

        public event OnRepresentationModesAvailabilityChangedEventHandler OnRepresentationModesAvailabilityChanged;
        public delegate void OnRepresentationModesAvailabilityChangedEventHandler(Dictionary<string, bool> reprModesAvailability);

        public event OnRepresentationModeChangedEventHandler OnRepresentationModeChanged;
        public delegate void OnRepresentationModeChangedEventHandler(string reprModeId);

        public event OnRepresentationAddedEventHandler OnRepresentationAdded;
        public delegate void OnRepresentationAddedEventHandler(string representationId, IExtendedAttribute labelAttr, IExtendedAttribute bitmapFileNameAttr);

        public event OnRepresentationRemovedEventHandler OnRepresentationRemoved;
        public delegate void OnRepresentationRemovedEventHandler(string representationId);

        #endregion

        #region Properties

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public string CurrentRepresentationModeId
        {
            get { return currentRepresentationModeId; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public IPanelContainer CurrentSelectedPanel
        {
            get { return currentSelectedPanel; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public TreeNodeAdv CurrentSelectedNode
        {
            get { return currentSelectedNode; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public ExtPSTreeView CurrentSelectedTreeView
        {
            get { return currentSelectedTreeView; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public TabPageAdv CurrentSelectedTabPage
        {
            get { return currentSelectedTabPage; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public List<string> RepresentationModes
        {
            get { return representationModes; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public Dictionary<string, bool> RepresentationModeAvailabilities
        {
            get { return representationModeAvailabilities; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public IGUIManagerPort GuiManagerPort
        {
            get { return guiManagerPort; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public Dictionary<string, IList<IPanelContainer>> PanelsListClientOwners
        {
            get { return panelsListClientOwners; }
        }

        /// <summary>
        /// DO NOT USE
        /// </summary>
        public IList<string> ClientOwnerIds
        {
            get { return clientOwnerIds; }
        }

        /// <summary>
        /// PredefinedMenu name
        /// </summary>
        public string RootConfigName
        {
            get { return rootConfigName; }
            set { rootConfigName = value; }
        }

        /// <summary>
        /// Returns list of tabs identifiers
        /// </summary>
        public IList<string> TabIdList
        {
            get { return new List<string>(treeViewTabs.Keys); }
        }

        /// <summary>
        /// Returns list of tabs
        /// </summary>
        public IList<TabPageAdv> TabList
        {
            get
            {
                List<TabPageAdv> tabList = new List<TabPageAdv>();
                foreach (KeyValuePair<TabPageAdv, ExtPSTreeView> tabTvPair in treeViewTabs.Values)
                {
                    tabList.Add(tabTvPair.Key);
                }

                return tabList;
            }
        }

        /// <summary>
        /// Returns list of tree views
        /// </summary>
        public IList<ExtPSTreeView> TreeViewList
        {
            get
            {
                List<ExtPSTreeView> trViewList = new List<ExtPSTreeView>();
                foreach (KeyValuePair<TabPageAdv, ExtPSTreeView> tabTvPair in treeViewTabs.Values)
                {
                    trViewList.Add(tabTvPair.Value);
                }

                return trViewList;
            }
        }

        #endregion

        #region ExtPSTreeView management

        /// <summary>
        /// Returns tree view with specific identifier
        /// </summary>
        /// <param name="tabId">tree view identifier</param>
        /// <returns>tree view with passed identifier</returns>
        public ExtPSTreeView GetTabTreeView(string tabId)
        {
            ExtPSTreeView treeView = null;

            if (treeViewTabs.ContainsKey(tabId))
            {
                treeView = treeViewTabs[tabId].Value;
            }

            return treeView;
        }

        /// <summary>
        /// Returns tree view which correspond to tab
        /// </summary>
        /// <param name="tab">tab to find tree view to</param>
        /// <returns>tree view which correspond to tab</returns>
        public ExtPSTreeView GetTabTreeView(TabPageAdv tab)
        {
            ExtPSTreeView treeView = null;

            if (null != tab)
            {
                treeView = GetTabTreeView(tab.Name);
            }

            return treeView;
        }

        /// <summary>
        /// Method used to select the tab with  passed id
        /// </summary>
        /// <param name="tabId">id of the tab which will be selected</param>
        /// <returns>true if the tab with passed id was selected successfully</returns>
        public bool SelectTab(string tabId)
        {
            bool tabSelected = false;

            if (treeViewTabs.ContainsKey(tabId))
            {
                int tabIndex = treeViewTabsControl.TabPages.IndexOf(treeViewTabs[tabId].Key);
                if (0 <= tabIndex)
                {
                    treeViewTabsControl.SelectedIndex = tabIndex;
                    tabSelected = (treeViewTabsControl.SelectedIndex == tabIndex);
                }
            }

            return tabSelected;
        }

        /// <summary>
        /// Method used to select the tab with  passed id
        /// </summary>
        /// <param name="tabId">id of the tab which will be selected</param>
        /// <returns>true if the tab with passed id was selected successfully</returns>
        public bool SelectTab(TabPageAdv tab)
        {
            bool tabSelected = false;

            if (null != tab)
            {
                tabSelected = SelectTab(tab.Name);
            }

            return tabSelected;
        }

        /// <summary>
        /// Returns the data source parameter manager port registered for the client owner
        /// </summary>
        /// <param name="clientOwnId">identifier of the client owner</param>
        /// <returns>the data source parameter manager port or null</returns>
        public IParametersManagerPort GetDataSourcePMPort(string clientOwnId)
        {
            IParametersManagerPort dataSourcePMPort = null;

            if (dataSourcePMPorts.ContainsKey(clientOwnId))
            {
                dataSourcePMPort = dataSourcePMPorts[clientOwnId];
            }

            return dataSourcePMPort;
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public TreeViewScreenPanel()
        {
            InitializeComponent();
        }

        #region Private Methods

        /// <summary>
        /// Panel's private initialization
        /// </summary>
        private void InitPanel()
        {
            treeViewTabsControl.SelectedIndexChanged += TreeViewsTabs_OnSelectedIndexChanged;

            // Only the first GUIManagerBrick that the kernel provides is used.
            IList<GUIManagerBrick> guiManagerBricks = this.kernel.ElementsProvider.GetElements<GUIManagerBrick>();
            if (null != guiManagerBricks
                && 0 < guiManagerBricks.Count)
            {
                GUIManagerBrick theGUIManagerBrick = guiManagerBricks[0];
                guiManagerPort = theGUIManagerBrick.guiManagerPort;
            }
            if (null == guiManagerPort)
            {
                // The exception is only constructed, never thrown, so a missing GUI manager port
                // leaves guiManagerPort null.
                new ExtGUILibraryException(
                    "TreeViewScreenPanel:TreeViewScreenPanel()",
                    "The GUIManagerPort has not been found");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!m_bDisposed)
            {
                if (null != treeViewTabsControl)
                {
                    treeViewTabsControl.SelectedIndexChanged -= TreeViewsTabs_OnSelectedIndexChanged;
                }

                m_bDisposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Panel's Kernel initialization
        /// </summary>
        /// <param name="kernel">Kernel to set</param>
        public override void SetKernel(IKernel kernel)
        {
            // The base kernel must be set first, because InitPanel reads this.kernel.
            base.SetKernel(kernel);

            InitPanel();
        }

        #endregion

        /// <summary>
        /// Constructor initialization
        /// </summary>
        private void InitializeComponent()
        {
            this.treeViewTabsControl = new Syncfusion.Windows.Forms.Tools.TabControlAdv();
            this.treeViewTabsControl.BeginInit();
            this.SuspendLayout();
            // 
            // treeViewTabsControl
            // 
            this.treeViewTabsControl.Location = new System.Drawing.Point(0, 0);
            this.treeViewTabsControl.Name = "treeViewTabsControl";
            this.treeViewTabsControl.ShowToolTips = true;
            this.treeViewTabsControl.Size = new System.Drawing.Size(200, 100);
            this.treeViewTabsControl.TabIndex = 0;
            // 
            // TreeViewScreenPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "TreeViewScreenPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Assign;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Assign;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Assign;
            this.Size = new System.Drawing.Size(433, 390);
            this.treeViewTabsControl.EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Method used to load panel configuration for specific client owner
        /// </summary>
        /// <param name="clientOwnId">identifier of the client owner</param>
        /// <param name="configModel">model where configuration is seating</param>
        /// <returns>instance of the TreeViewScreenPanelSetting class</returns>
        private TreeViewScreenPanelSetting LoadPanelConfiguration(string clientOwnId, IModel configModel)
        {
            TreeViewScreenPanelSetting panelConfig = null;

            if (null != configModel)
            {
                // Create the panel configuration
                panelConfig = new TreeViewScreenPanelSetting(clientOwnId, rootConfigName, configModel);
                panelConfig.LoadConfiguration();
            }

            return panelConfig;
        }

        /// <summary>
        /// Creates tab for tree view
        /// </summary>
        /// <param name="tabSet">tab settings</param>
        /// <returns>created tab</returns>
        private TabPageAdv CreateTabPage(TabSetting tabSet)
        {
            TabPageAdv theTabPage = new TabPageAdv();
            attrControlDictionary.Add(tabSet, theTabPage);
            tabSet.LabelAttr.ValueChanged += this.NotifyAttributeValueChanged;
            if (null != tabSet.TooltipAttr)
            {
                tabSet.TooltipAttr.ValueChanged += this.NotifyAttributeValueChanged;
            }

            theTabPage.Name = tabSet.Id;
            theTabPage.Text = tabSet.LabelAttr.AsString();
            if (null != tabSet.TooltipAttr)
            {
                theTabPage.ToolTipText = tabSet.TooltipAttr.AsString();
            }
            // The tab index comes from the configured order.
            theTabPage.TabIndex = (int)tabSet.Order;
            theTabPage.Location = new System.Drawing.Point(1, 2);
            theTabPage.Size = new System.Drawing.Size(245, 335);
            theTabPage.ThemesEnabled = true;

            return theTabPage;
        }

        /// <summary>
        /// Updates the representations modes availabilities 
        /// </summary>
        /// <param name="treeView">the tree view selected to update the modes availabilities</param>
        /// <param name="node">the tree view node that is selected to update the modes availabilities</param>
        /// <returns>the new current representation selected</returns>
        private string UpdateRepresentationsModesAvailabilities(ExtPSTreeView treeView,
                                                 TreeNodeAdv node)
        {
            string newRepresentationModes = null;

            if (null != node &&
                null != treeView)
            {
                // Each node's Tag holds its structure node id, which is the key for the
                // availability map and for links.
                string nodeId = ((string)(node.Tag));

                foreach (string representationMode in representationModes)
                {
                    // All modes are reset before owners are consulted, so a mode stays available
                    // only if some owner lists it for this node.
                    representationModeAvailabilities[representationMode] = false;
                }

                // for each identified owner we check if we are able to represent the current selected node
                // by using the representation modes defined in the configuration.
                // the related boolean of the representation mode list will be set to true when selected node  
                // could be represented by the representation mode
                // NOTE: the last updated will win !
                foreach (string clientId in clientOwnerIds)
                {
                    if (treeViewScreenPanelConfigs.ContainsKey(clientId))
                    {
                        TreeViewScreenPanelSetting theCurrentOwnerConfigSettings = treeViewScreenPanelConfigs[clientId];

                        if (theCurrentOwnerConfigSettings.NodesRepresentationAvailabilities.ContainsKey(
                            nodeId))
                        {
                            IList<string> representationModesIds = theCurrentOwnerConfigSettings.NodesRepresentationAvailabilities[
                                nodeId];

                            foreach (string representationModeId in representationModesIds)
                            {
                                representationModeAvailabilities[representationModeId] = true;
                            }
                        }
                    }
                }

                // The current mode is kept when it can still show the node. Otherwise the first
                // available mode in dictionary order is used, and the result is null if none is
                // available.
                if (null != CurrentRepresentationModeId
                    && representationModeAvailabilities.ContainsKey(CurrentRepresentationModeId)
                    && representationModeAvailabilities[CurrentRepresentationModeId])
                {
                    newRepresentationModes = CurrentRepresentationModeId;
                }
                else
                {
                    foreach (string repModeId in representationModeAvailabilities.Keys)
                    {
                        if (representationModeAvailabilities[repModeId])
                        {
                            newRepresentationModes = repModeId;
                            break;
                        }
                    }
                }
            }

            // Both events are also raised when the node or tree view is null. In that case the
            // mode is null and the availabilities are left unchanged.
            if (null != OnRepresentationModesAvailabilityChanged)
            {
                OnRepresentationModesAvailabilityChanged(representationModeAvailabilities);
            }

            if (null != OnRepresentationModeChanged)
            {
                OnRepresentationModeChanged(newRepresentationModes);
            }

            return newRepresentationModes;
        }

        /// <summary>
        /// Method used to update panel with new configuration
        /// </summary>
        /// <param name="clientOwnId">identifier of the client owner</param>
        /// <param name="configModel">configuratin of the panel</param>
        /// <param name="dataSourcePMPort">parameter manager providing the property data</param>
        private void UpdatePanelByOwner(string clientOwnId, TreeViewScreenPanelSetting panelConfig, IModel configModel, IParametersManagerPort dataSourcePMPort)
        {
            if (null != panelConfig)
            {
                //Update configuration about representations dedicated to the new added owner
                foreach (string representationId in panelConfig.RepresentationsSettings.Keys)
                {
                    RepresentationSetting repraSettings = panelConfig.RepresentationsSettings[representationId];

                    // Representation ids are shared across owners. Every owner that declares an id
                    // records it, so it is removed again only when the last of them unregisters.
                    if (!representationModes.Contains(representationId))
                    {
                        representationModes.Add(representationId);
                        representationModeAvailabilities.Add(representationId, false);
                        
                        IList<string> representations = null;

                        if (!representationClientOwners.ContainsKey(clientOwnId))
                        {
                            representations = new List<string>();
                            representationClientOwners.Add(clientOwnId, representations);
                        }
                        else
                        {
                            representations = representationClientOwners[clientOwnId];
                        }
                        representations.Add(representationId);

                        if (null != OnRepresentationAdded)
                        {
                            OnRepresentationAdded(representationId, repraSettings.LabelAttr, repraSettings.BitmapFileNameAttr);
                        }
                    }
                    else
                    {
                        if (!representationClientOwners.ContainsKey(clientOwnId))
                        {
                            representationClientOwners.Add(clientOwnId, new List<string>());
                        }
                        representationClientOwners[clientOwnId].Add(representationId);
                    }
                }

                // Update configuration about tabs and tree view (dedicated to the new added owner)
                foreach (string tabId in panelConfig.TabsSettings.Keys)
                {
                    TabSetting tabSettings = panelConfig.TabsSettings[tabId];

                    // Create tree view for specific tab
                    if (!treeViewTabs.ContainsKey(tabId))
                    {
                        ExtPSTreeView treeView = CreateTreeView(tabSettings);
                        treeView.AfterSelect += new EventHandler(TreeView_OnNodeSelected);
                        treeView.AfterClick += new EventHandler(TreeView_AfterClick);
                        treeView.NodeRegister += new ExtPSTreeView.NodeRegisterEventHandler(TreeView_NodeRegister);
                        treeView.NodeUnregister += new ExtPSTreeView.NodeUnregisterEventHandler(TreeView_NodeUnregister);

                        TabPageAdv tabPage = CreateTabPage(tabSettings);
                        tabPage.Controls.Add(treeView);

                        KeyValuePair<TabPageAdv, ExtPSTreeView> tabTvPair = new KeyValuePair<TabPageAdv, ExtPSTreeView>(tabPage, treeView);
                        treeViewTabs.Add(tabId, tabTvPair);
                        // Added once known: adding the first page selects it, and the selection
                        // looks its tree view up.
                        treeViewTabsControl.Controls.Add(tabPage);

                        IList<string> tabIds = null;
                        if (!treeViewTabsClientOwner.ContainsKey(clientOwnId))
                        {
                            tabIds = new List<string>();
                            treeViewTabsClientOwner.Add(clientOwnId, tabIds);
                        }
                        else
                        {
                            tabIds = treeViewTabsClientOwner[clientOwnId];
                        }
                        tabIds.Add(tabId);

                        if (tabSettings.DefaultSelected)
                        {
                            treeViewTabsControl.SelectedTab = tabPage;
                        }
                    }
                }
                // With at most one tab the tab strip is collapsed to zero size, so a single tree
                // view shows no header.
                if (treeViewTabsControl.TabPages.Count <= 1)
                {
                    treeViewTabsControl.SizeMode = Syncfusion.Windows.Forms.Tools.TabSizeMode.FillToRight;
                    treeViewTabsControl.ItemSize = new Size(0, 0);
                }
                else
                {
                    treeViewTabsControl.SizeMode = Syncfusion.Windows.Forms.Tools.TabSizeMode.Normal;
                }

                foreach (string tabId in panelConfig.TreeViewStructureTabLinks.Keys)
                {
                    string structureId = panelConfig.TreeViewStructureTabLinks[tabId];
                    
                    IGroup groupStructure = configModel.GetGroup(structureId);
                    // This assumes every linked tab id is declared in some registered owner's
                    // TabsSettings. An unknown id throws KeyNotFoundException.
                    KeyValuePair<TabPageAdv, ExtPSTreeView> tabTvPair = treeViewTabs[tabId];
                    ExtPSTreeView treeViewContentClone = tabTvPair.Value;
                    treeViewContentClone.UpdateByOwner(clientOwnId, groupStructure);
                }

                foreach (string tabId in panelConfig.TreeViewStylesSettings.Keys)
                {
                    StylesSetting styles = panelConfig.TreeViewStylesSettings[tabId];
                    if (treeViewTabs.ContainsKey(tabId))
                    {
                        ExtPSTreeView treeView = treeViewTabs[tabId].Value;
                        treeView.UpdateStylesSettings(styles.ApplicationSettings, dataSourcePMPort, "DeviceParameters");
                    }
                }
                IList<IPanelContainer> newClientPanelList = new List<IPanelContainer>();
                // Add throws ArgumentException if a panel list already exists for this owner. That
                // can happen if UpdateClientOwnAndPanelsList already stored a panel for it.
                panelsListClientOwners.Add(clientOwnId, newClientPanelList);
            }
        }

        /// <summary>
        /// Runs after registration so that each node of the owner's structure raises NodeRegister
        /// while the owner's links and ports are known.
        /// </summary>
        private void scanTreeViewNodesForLinking(string clientOwnId, TreeViewScreenPanelSetting panelConfig, IModel configModel)
        {
            foreach (string tabId in panelConfig.TreeViewStructureTabLinks.Keys)
            {
                string structureId = panelConfig.TreeViewStructureTabLinks[tabId];

                IGroup groupStructure = configModel.GetGroup(structureId);
                ExtPSTreeView treeViewContentClone = treeViewTabs[tabId].Value;
                treeViewContentClone.scanAllNodes(clientOwnId, groupStructure);
            }
        }

        /// <summary>
        /// Stores the panel in the dictionnary linking panels per client owners in the Treeview screen panel component
        /// </summary>
        /// <param name="clientOwnId">The client owner Id</param>
        /// <param name="panel">The panel to store</param>
        private void UpdateClientOwnAndPanelsList(string clientOwnId, IPanelContainer panel)
        {
            // Register this owner in the panel dictionnary and adds in the list the created view of clones
            if (!panelsListClientOwners.ContainsKey(clientOwnId))
            {
                panelsListClientOwners.Add(clientOwnId, new List<IPanelContainer>());
            }

            if (!panelsListClientOwners[clientOwnId].Contains(panel))
            {
                panelsListClientOwners[clientOwnId].Add(panel);
            }
        }

        /// <summary>
        /// Method used to release panel by the owner
        /// </summary>
        /// <param name="clientOwnId">client owner identifier</param>
        private void ReleasePanelByOwner(string clientOwnId)
        {
            // Every tab, including tabs owned by other owners, drops this owner's nodes first.
            // Only after that are the tabs this owner created removed.
            foreach (string tabId in treeViewTabs.Keys)
            {
                KeyValuePair<TabPageAdv, ExtPSTreeView> tabTvPair = treeViewTabs[tabId];
                ExtPSTreeView treeView = tabTvPair.Value;

                treeView.ReleaseByOwner(clientOwnId);
            }

            //Update configuration about tabs and representations mode settings dedicated to the removed owner
            if (treeViewTabsClientOwner.ContainsKey(
                clientOwnId))
            {
                IList<string> tabIdList = treeViewTabsClientOwner[
                    clientOwnId];

                foreach (string tabId in tabIdList)
                {
                    // The owner's configuration must still be present here. UnRegisterClient
                    // releases it only after this method returns.
                    TreeViewScreenPanelSetting theCurrentOwnConfigSettings = treeViewScreenPanelConfigs[clientOwnId];
                    TabSetting tabSet = theCurrentOwnConfigSettings.TabsSettings[tabId];
                    tabSet.LabelAttr.ValueChanged -= this.NotifyAttributeValueChanged;
                    if (null != tabSet.TooltipAttr)
                    {
                        tabSet.TooltipAttr.ValueChanged -= this.NotifyAttributeValueChanged;
                    }
                    attrControlDictionary.Remove(tabSet);

                    KeyValuePair<TabPageAdv, ExtPSTreeView> tabTvPair = treeViewTabs[tabId];
                    ExtPSTreeView treeView = tabTvPair.Value;
                    TabPageAdv tabPage = tabTvPair.Key;

                    if (tabPage == currentSelectedTabPage)
                    {
                        currentSelectedTabPage = null;
                    }

                    // Handlers are detached before Dispose so that the disposed tree view raises
                    // no selection or registration events back into this panel.
                    treeView.NodeRegister -= new ExtPSTreeView.NodeRegisterEventHandler(TreeView_NodeRegister);
                    treeView.NodeUnregister -= new ExtPSTreeView.NodeUnregisterEventHandler(TreeView_NodeUnregister);
                    treeView.AfterClick -= new EventHandler(TreeView_AfterClick);
                    treeView.AfterSelect -= new EventHandler(TreeView_OnNodeSelected);
                    treeView.Dispose();

                    tabPage.Controls.Clear();
                    if (treeViewTabsControl.Controls.Contains(tabPage))
                    {
                        treeViewTabsControl.Controls.Remove(tabPage);
                    }

                    if (treeViewTabs.ContainsKey(tabId))
                    {
                        treeViewTabs.Remove(tabId);
                    }
                }
                tabIdList.Clear();
                treeViewTabsClientOwner.Remove(clientOwnId);
            }

            if (representationClientOwners.ContainsKey(
                clientOwnId))
            {
                IList<string> representations = representationClientOwners[
                    clientOwnId];

                // Each removed representation is announced so that listeners can drop the matching
                // mode button.
                foreach (string representation in representations)
                {
                    bool usedByOtherOwner = false;
                    foreach (KeyValuePair<string, IList<string>> ownerReprs in representationClientOwners)
                    {
                        if (ownerReprs.Key != clientOwnId && ownerReprs.Value.Contains(representation))
                        {
                            usedByOtherOwner = true;
                        }
                    }
                    if (usedByOtherOwner)
                    {
                        continue;
                    }
                    representationModes.Remove(representation);
                    representationModeAvailabilities.Remove(representation);
                    if (null != OnRepresentationRemoved)
                    {
                        OnRepresentationRemoved(representation);
                    }
                }

                representations.Clear();
                representationClientOwners.Remove(clientOwnId);
            }

            if(panelsListClientOwners.ContainsKey(clientOwnId))
            {
                foreach(IPanelContainer panel in panelsListClientOwners[clientOwnId])
                {
                    // The literal text "clientOwnId" is sent as the value, not the owner's id.
                    panel.SetPropertyValue(_OWNER_REMOVED, "clientOwnId");
                }
                panelsListClientOwners.Remove(clientOwnId);
            }
        }

        #region GetLink informations

        /// <summary>
        /// Called to get instance of the LinkSetting that contains information about navigation from specific 
        /// team view node to predefined panel
        /// </summary>
        /// <param name="structureNodeId">identifier of the specific tree view node</param>
        /// <param name="representationId">identifier of the specific representation</param>
        /// <returns>instance of the LinkSetting</returns>
        public LinkSetting GetNodeLink(string representationId, string tabId, string treeViewStructureNodeId)
        {
            LinkSetting link = null;
            // Link keys join representation, tab and structure node with '#', for example
            // "Table#Main#N1". The tab id is the tree view control's Name.
            string linkId = representationId + '#' + tabId + '#' + treeViewStructureNodeId;
            // Owners are searched from the most recently registered backwards, so a later owner's
            // link overrides an earlier one with the same key.
            for (int ownerNb = clientOwnerIds.Count; ownerNb > 0; ownerNb--)
            {
                string ownerId = clientOwnerIds[ownerNb - 1];
                if (treeViewScreenPanelConfigs.ContainsKey(
                    ownerId))
                {
                    TreeViewScreenPanelSetting theCurrentOwnerConfigSettings = treeViewScreenPanelConfigs[
                        ownerId];

                    if (theCurrentOwnerConfigSettings.LinksSettings.ContainsKey(
                        linkId))
                    {
                        link = theCurrentOwnerConfigSettings.LinksSettings[
                            linkId];
                        break;
                    }
                }
            }

            return link;
        }

        /// <summary>
        /// Called to get instance of the FilterSetting that contains information about filters on related to 
        /// link and datasource
        /// </summary>
        /// <param name="linkId">Identifier of the specific link</param>
        /// <returns>instance of the FilterSetting</returns>
        public Dictionary<string, string> GetNodeFilterSettings(string linkId)
        {
            Dictionary<string, string> filterSettings = null;
            // Uses the same newest-first order as GetNodeLink. Only the first owner that defines
            // the link contributes filters, and a repeated attribute id keeps its last value.
            for (int ownerNb = clientOwnerIds.Count; ownerNb > 0; ownerNb--)
            {
                string ownerId = clientOwnerIds[ownerNb - 1];
                if (treeViewScreenPanelConfigs.ContainsKey(
                    ownerId))
                {
                    TreeViewScreenPanelSetting theCurrentOwnerConfigSettings = treeViewScreenPanelConfigs[
                        ownerId];

                    if (theCurrentOwnerConfigSettings.FilterSettings.ContainsKey(
                        linkId))
                    {
                        List<FilterSetting> vFilter = null;
                        vFilter = theCurrentOwnerConfigSettings.FilterSettings[linkId];

                        filterSettings = new Dictionary<string, string>();
                        foreach (FilterSetting fltLink in vFilter)
                        {
                            filterSettings[fltLink.FilterAttributeId] = fltLink.FilterValue;
                        }
                        break;
                    }
                }
            }

            return filterSettings;
        }

        #endregion

        /// <summary>
        /// Sets the value of the property according to given name
        /// </summary>
        /// <param name="propertyName">name of the property to set value</param>
        /// <param name="propertyValue">value to set</param>
        public override void ApplyProperty(string propertyName, object propertyValue)
        {
            switch (propertyName)
            {
                case _REGISTER_CLIENT:
                    {
                        string ClientOwnId = (string)((object[])propertyValue)[0];
                        SetPropertyValue(
                            propertyName,
                            propertyValue);
                        break;
                    }
                case _UNREGISTER_CLIENT:
                    {
                        string ClientOwnId = (string)((object[])propertyValue)[0];
                        SetPropertyValue(
                            propertyName,
                            propertyValue);
                        break;
                    }
                default:
                    {
                        SetPropertyValue(
                            propertyName,
                            propertyValue);
                        break;
                    }
            }
        }

        /// <summary>
        /// Indicate if the widget support the property by its name
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        public override bool IsPropertySupported(string propertyName)
        {
            bool supported = false;

            switch (propertyName)
            {
                case _REGISTER_CLIENT:
                case _UNREGISTER_CLIENT:
                case _UPDATE_CURRENT_SELECTED_PANEL:
                    supported = true;
                    break;
            }

            return supported;
        }

        /// <summary>
        /// Sets the value of the property according to given name
        /// </summary>
        /// <param name="propertyName">name of the property to set value</param>
        /// <param name="propertyValue">value to set</param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            //if parent concerned, treat all the process within parent process (windows) thread.
            if (this.InvokeRequired)
            {
                // Re-entering on the UI thread keeps every registration, tab and tree view change
                // on the thread that owns the controls. Invoke blocks the caller until the UI
                // thread has run the call.
                System.Windows.Forms.MethodInvoker del = () =>
                {
                    this.SetPropertyValue(propertyName, propertyValue);
                    return;
                };
                this.Invoke(del);
            }
            else
            {
                base.SetPropertyValue(propertyName, propertyValue);
                string ownerId = null;
                switch (propertyName)
                {
                    case _REGISTER_CLIENT:
                        {
                            if (null != propertyValue)
                            {
                                object[] parameters = (object[])propertyValue;
                                ownerId = (string)parameters[0];
                                // Registration needs the tab control and the layout, so before
                                // BuildLayout the request is parked and replayed later. Only the
                                // last request of each kind per owner is kept, because a repeated
                                // key replaces the earlier one.
                                if (isDisplayed == true)
                                {
                                    IParametersManagerPort configPMPort = (IParametersManagerPort)parameters[1];
                                    IParametersManagerPort dataSourcePMPort = (IParametersManagerPort)parameters[2];

                                    RegisterClient(ownerId,
                                                   configPMPort,
                                                   dataSourcePMPort);
                                }
                                else
                                {
                                    // The key joins the owner id and the request kind. A pending
                                    // register and a pending unregister for the same owner can
                                    // therefore exist together.
                                    string registerCode = ownerId + ".REGISTER_CLIENT";
                                    if (newRegisteredUnRegisteredClientOwners.ContainsKey(registerCode))
                                    {
                                        newRegisteredUnRegisteredClientOwners.Remove(registerCode);
                                    }
                                    newRegisteredUnRegisteredClientOwners.Add(registerCode, parameters);
                                }
                            }
                            break;
                        }
                    case _UNREGISTER_CLIENT:
                        {
                            if (null != propertyValue)
                            {
                                object[] parameters = (object[])propertyValue;
                                ownerId = (string)parameters[0];
                                if (isDisplayed == true)
                                {
                                    UnRegisterClient(ownerId);
                                }
                                else
                                {
                                    newRegisteredUnRegisteredClientOwners.Remove(ownerId + ".REGISTER_CLIENT");
                                    string unregisterCode = ownerId + ".UNREGISTER_CLIENT";
                                    if (newRegisteredUnRegisteredClientOwners.ContainsKey(unregisterCode))
                                    {
                                        newRegisteredUnRegisteredClientOwners.Remove(unregisterCode);
                                    }
                                    newRegisteredUnRegisteredClientOwners.Add(unregisterCode, parameters);
                                }
                            }
                            break;
                        }
                    case _UPDATE_CURRENT_SELECTED_PANEL:
                        {
                            if (null != CurrentSelectedNode)
                            {
                                string linkId = (string)CurrentSelectedNode.Tag;
                                if (null != currentSelectedTreeView.SelectedNode)
                                {
                                    IPanelContainer currentSelectedPanel = GetAssociatedPanel(
                                        CurrentSelectedTreeView,
                                        currentSelectedTreeView.SelectedNode,
                                        true);
                                    this.currentSelectedPanel = currentSelectedPanel;
                                }
                                else
                                {
                                    this.currentSelectedPanel = null;
                                }
                            }
                            else
                            {
                                this.currentSelectedPanel = null;
                            }
                        }
                        break;
                }
            }
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            isDisplayed = true;
            
            // Pending unregistrations run before registrations. An owner that was removed and then
            // added again while hidden ends up registered.
            foreach (string action in newRegisteredUnRegisteredClientOwners.Keys)
            {
                if (action.EndsWith(".UNREGISTER_CLIENT"))
                {
                    string ownerId = (string)newRegisteredUnRegisteredClientOwners[action][0];
                    UnRegisterClient(ownerId);
                }
            }
            foreach (string action in newRegisteredUnRegisteredClientOwners.Keys)
            {
                if (action.EndsWith(".REGISTER_CLIENT"))
                {
                    string ownerId = (string)newRegisteredUnRegisteredClientOwners[action][0];
                    IParametersManagerPort configPMPort = (IParametersManagerPort)newRegisteredUnRegisteredClientOwners[action][1];
                    IParametersManagerPort dataSourcePMPort = (IParametersManagerPort)newRegisteredUnRegisteredClientOwners[action][2];
                    RegisterClient(ownerId,
                                   configPMPort,
                                   dataSourcePMPort);
                }
            }
            // The queue is cleared only after both passes. Neither loop changes the dictionary, so
            // enumerating it inside them is allowed.
            newRegisteredUnRegisteredClientOwners.Clear();
        }

        public override void DestroyLayout()
        {
            base.DestroyLayout();
            isDisplayed = false;
        }

        public override void Unload()
        {
            //if parent concerned, treat all the process within parent process (windows) thread.
            if (this.InvokeRequired)
            {
                System.Windows.Forms.MethodInvoker del = () =>
                {
                    this.Unload();
                    return;
                };
                this.Invoke(del);
            }
            else
            {
                base.Unload();

                if (null != treeViewTabsControl)
                {
                    treeViewTabsControl.SelectedIndexChanged -= TreeViewsTabs_OnSelectedIndexChanged;
                }

                // Owners are unregistered newest first. UnRegisterClient removes each id from
                // clientOwnerIds, so counting down avoids skipping entries.
                for (int ownerNb = clientOwnerIds.Count; ownerNb > 0; ownerNb--)
                {
                    string ownerId = clientOwnerIds[ownerNb - 1];
                    UnRegisterClient(ownerId);
                }
                clientOwnerIds.Clear();

                newRegisteredUnRegisteredClientOwners.Clear();

                guiManagerPort = null;
                this.kernel = null;

                currentSelectedNode = null;
                currentSelectedTreeView = null;
                currentSelectedTabPage = null;
                currentSelectedPanel = null;

                if (null != treeViewTabsControl)
                {
                    treeViewTabsControl.ThemesEnabled = false;
                }

                treeViewTabsControl = null;
            }
        }

        /// <summary>
        /// Change the culture of the widget
        /// </summary>
        /// <param name="newCulture">The new current ui culture</param>
        public override void ChangeUICulture(CultureInfo newCulture)
        {
            this.m_currentCulture = newCulture;
            foreach (IList<IPanelContainer> list in panelsListClientOwners.Values)
            {
                foreach (IPanelContainer panel in list)
                {
                    // Screens opened for any owner follow the panel's culture change.
                    panel.ChangeUICulture(newCulture);
                }
            }
            base.ChangeUICulture(newCulture);
        }

        #region Panels configuration messages

        /// <summary>
        /// Called to register the panel to DataSourcePM
        /// </summary>
        /// <param name="clientOwnId">identifier of the client owner</param>
        /// <param name="ParametersManagerPort">ParametersManager Port to register</param>
        protected bool RegisterClient(string clientOwnId,
                       IParametersManagerPort configPMPort,
                       IParametersManagerPort dataSourcePMPort)
        {
            bool result = false;

            // A null owner id or an owner that is already registered is ignored and the method
            // returns false. The owner is never registered twice.
            if (null != clientOwnId
                && !clientOwnerIds.Contains(clientOwnId))
            {
                // The owner's tabs, representations and links are all read from the "ExtraDataPM"
                // model of its configuration port. If that model is missing, nothing is registered
                // and the method returns false.
                IModel configModel = configPMPort.GetModel("ExtraDataPM");
                if (null != configModel)
                {
                    // Create the panel configuration
                    TreeViewScreenPanelSetting panelConfig = LoadPanelConfiguration(clientOwnId,
                                                                   configModel);

                    // Register the configuration of the panel for the current owner
                    UpdatePanelByOwner(clientOwnId,
                                       panelConfig,
                                       configModel,
                                       dataSourcePMPort);

                    clientOwnerIds.Add(clientOwnId);
                    treeViewScreenPanelConfigs.Add(clientOwnId, panelConfig);
                    dataSourcePMPorts.Add(clientOwnId, dataSourcePMPort);
                    configPMPorts.Add(clientOwnId, configPMPort);

                    // Reselection happens after all owner maps are filled. Only then can
                    // GetNodeLink and dataSourcePMPorts resolve this owner's links.
                    SelectCurrentTabTreeNode();
                    // Scanning for hidden-node links comes last, because TreeView_NodeRegister
                    // looks up links and data source ports that exist only after the owner is
                    // registered.
                    scanTreeViewNodesForLinking(clientOwnId,
                                   panelConfig,
                                   configModel);

                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Called to unregister the panel from DataSourcePM
        /// </summary>
        /// <param name="ClientOwnId">identifier of the client owner</param>
        protected void UnRegisterClient(string clientOwnId)
        {
            if (null != clientOwnId)
            {
                // Release runs first, while the configuration and ports are still registered,
                // because ReleasePanelByOwner reads treeViewScreenPanelConfigs.
                ReleasePanelByOwner(clientOwnId);

                if (treeViewScreenPanelConfigs.ContainsKey(
                    clientOwnId))
                {
                    TreeViewScreenPanelSetting theCurrentOwnerConfigSettings = treeViewScreenPanelConfigs[
                        clientOwnId];

                    theCurrentOwnerConfigSettings.Release();
                    treeViewScreenPanelConfigs.Remove(
                        clientOwnId);
                }
                if (dataSourcePMPorts.ContainsKey(clientOwnId))
                {
                    dataSourcePMPorts.Remove(clientOwnId);
                }
                if (configPMPorts.ContainsKey(clientOwnId))
                {
                    configPMPorts.Remove(clientOwnId);
                }
                if (clientOwnerIds.Contains(clientOwnId))
                {
                    clientOwnerIds.Remove(clientOwnId);
                }

                // After removal the selection is recomputed, so the current panel no longer points
                // at a screen that came from the removed owner.
                SelectCurrentTabTreeNode();
            }
        }

        /// <summary>
        /// If there are client owners and tabs then select the first tab associated with the first client owner.
        /// Select the Tree Node on the TreeView of this tab and associate the panel.
        /// This association is done programatically because the TreeView_OnNodeSelected will not make the
        /// TrendViewerPanel the current panel and so we cannot find the TrendViewerPanel with the 
        /// GetCurrentContextualPanel method of the GUITool class.
        /// </summary>
        protected void SelectCurrentTabTreeNode()
        {
            if (null != treeViewTabsControl.SelectedTab)
            {
                string tabId = treeViewTabsControl.SelectedTab.Name;
                if (treeViewTabs.ContainsKey(tabId))
                {
                    ExtPSTreeView treeView = treeViewTabs[tabId].Value;

                    if (null != treeView.SelectedNode)
                    {
                        // The current node is cleared so that TreeView_OnNodeSelected does not
                        // skip the node as unchanged, and the linked panel is resolved again.
                        currentSelectedNode = null;
                        TreeView_OnNodeSelected(treeView, new EventArgs());
                    }
                }
            }
            else
            {
                // With no tab selected, listeners get all-null arguments, which means nothing is
                // selected.
                if (null != OnNodeSelected)
                {
                    OnNodeSelected(null,
                                   null,
                                   null);
                }
            }
        }

        /// <summary>
        /// update the panel property with the predefined value in 
        /// a Php context.
        /// </summary>
        /// <param name="panel">the panel to update</param>
        /// <param name="propertyName">the property name</param>
        /// <param name="obj">property value</param>
        protected bool UpdatePanelProperty(IPanelContainer panel,
                                           string propertyName,
                                           object obj)
        {
            bool updated = false;
            if ((panel != null)
                && (panel.GetType().IsSubclassOf(typeof(FunctionalPanel))))
            {
                FunctionalPanel functionalpRef
                    = (FunctionalPanel)panel;

                updated
                    = functionalpRef.UpdatePropertyValue(
                            propertyName,
                            obj);
            }

            return updated;
        }

        /// <summary>
        /// Used to select the representation mode identified by passed id
        /// </summary>
        /// <param name="reprModeId">identifier of the representation mode</param>
        protected void SelectRepresentationMode(string reprModeId, bool bUpdateCurrentReprModeId)
        {
            // Choosing the mode that is already current does nothing. The current node must be
            // non-null when the mode changes, otherwise Tag access throws.
            if (reprModeId != currentRepresentationModeId)
            {
                string selectedNodeId = ((string)(CurrentSelectedNode.Tag));
                IPanelContainer currentSelectedPanel = GetAssociatedPanel(reprModeId,
                                                                 CurrentSelectedTreeView.Name,
                                                                selectedNodeId,
                                                                true);
                this.currentSelectedPanel = currentSelectedPanel;

                if (bUpdateCurrentReprModeId)
                {
                    currentRepresentationModeId = reprModeId;
                }
            }
        }

        /// <summary>
        /// Method used to get panel associated to client owner, treeview and specific tree node
        /// </summary>
        /// <param name="clientOwnId">identifier of the client owner</param>
        /// <param name="treeView">active treeview</param>
        /// <param name="treeNode">active tree node</param>
        protected IPanelContainer GetAssociatedPanel(ExtPSTreeView treeView,
                                         TreeNodeAdv treeNode,
                                         bool bSelectPanel)
        {
            IPanelContainer panel = null;

            // This method is called when the action of selection of a node in the Tree View corresponds to a
            // representation change (see the SelectRepresentationMode method). The representation button in
            // the top left shows the active representations.
            // The first step is to browse all representations belonging to all Client Owners for the
            // "TreeView Structure node" assigned to the selected tree node. Then for each one of these
            // representations the active representation is the first encountered which matches the name
            // of the representation button. Otherwise the first available representation of the list
            // is chosen as the active representation.
            string representationId = UpdateRepresentationsModesAvailabilities(
                            treeView,
                            treeNode);

            //called to get panel in case of representation change case
            string structureNodeId = ((string)(treeNode.Tag));
            panel = GetAssociatedPanel(
                        representationId,
                        treeView.Name,
                        structureNodeId, bSelectPanel);

            return panel;
        }

        /// <summary>
        /// Method used to get panel associated to client owner and specific tree node
        /// </summary>
        /// <param name="clientOwnId">identifier of the client owner</param>
        /// <param name="treeNode">active tree node</param>
        protected IPanelContainer GetAssociatedPanel(string representationId, string tabId, string treeViewStructureNodeId, bool bSelectPanel)
        {
            IPanelContainer panel = null;

            //called to get panel in case of representation change case
            LinkSetting link = GetNodeLink(
                representationId,
                tabId,
                treeViewStructureNodeId);
            if (link != null)
            {
                panel = GUITool.GetPanel(link.PanelId);

                if (panel != null)
                {
                    // Clicks resolve the panel without selecting it. Only selection records the
                    // panel for its owner and pushes data source settings.
                    if (bSelectPanel)
                    {
                        UpdateClientOwnAndPanelsList(
                            link.ClientOwnerId,
                            panel);

                        //Check if the panel has changed, if it has, we have to resend all required attributes otherwise
                        //some valorizations are lost.
                        if (panel.GetType().IsSubclassOf(typeof(FunctionalPanel)))
                        {
                            #region Data Source Panel settings

                            FunctionalPanel fPanel = (FunctionalPanel)panel;
                            // The link's owner must have a data source port. A link whose owner is
                            // unknown throws KeyNotFoundException.
                            IParametersManagerPort dataSourcePMPort = dataSourcePMPorts[link.ClientOwnerId];
                            KeyValuePair<IParametersManagerPort, String> clientOwnerDataSourceInfo = new KeyValuePair<IParametersManagerPort, String>(dataSourcePMPort, "DeviceParameters");


                            bool hasDataSourceSettingChanged = false;
                            object dtm = fPanel.GetPropertyValue(TreeViewScreenPanel._DTM_THREADING_MODEL);
                            object DataSourceSettings = fPanel.GetPropertyValue(TreeViewScreenPanel._DATA_SOURCE_PMPORT_MODELID);
                            object datasourceRef = fPanel.GetPropertyValue(TreeViewScreenPanel._DATA_SOURCE_DATASET);
                            bool DataSourceFilter = fPanel.IsPropertySupported(TreeViewScreenPanel._DATA_SOURCE_FILTERSET);
                            // A property that was never set on the screen counts as a change, so
                            // every data source property is sent again.
                            if (dtm == null || DataSourceSettings == null || datasourceRef == null)
                            {
                                hasDataSourceSettingChanged = true;
                            }
                            else
                            {
                                // Strings are compared by value, and the port and model pair by
                                // reference and by value.
                                if (dtm as string != this.strDTMThreadingModel)
                                {
                                    hasDataSourceSettingChanged = true;
                                }

                                if (datasourceRef as string != link.DataSourceId)
                                {
                                    hasDataSourceSettingChanged = true;
                                }

                                KeyValuePair<IParametersManagerPort, String> dataSourceSettings = (KeyValuePair<IParametersManagerPort, String>)DataSourceSettings;
                                if (dataSourceSettings.Key != clientOwnerDataSourceInfo.Key || dataSourceSettings.Value != clientOwnerDataSourceInfo.Value)
                                {
                                    hasDataSourceSettingChanged = true;
                                }
                            }

                            Dictionary<string, string> filterSettings = GetNodeFilterSettings(
                                                link.Id); 
                            
                            // Data sources are pushed only when they differ, to avoid reloading
                            // the screen. Filters are sent in both cases if the screen supports
                            // them.
                            if (hasDataSourceSettingChanged)
                            {
                                // Data sources have been modified then manage the reload by
                                // by changing the cursor to a waiting state
                                // and disabling this panel until the data by where loaded.
                                if ((fPanel is GridPanel))
                                {
                                    if(this.Parent != null)
                                        this.Parent.Cursor = Cursors.WaitCursor;
                                    this.Enabled = false;
                                }
                                // The threading model is sent before the data source and dataset,
                                // so the screen has it when the data arrives.
                                fPanel.UpdatePropertyValue(TreeViewScreenPanel._DTM_THREADING_MODEL, this.strDTMThreadingModel);
                                fPanel.UpdatePropertyValue(TreeViewScreenPanel._DATA_SOURCE_PMPORT_MODELID, clientOwnerDataSourceInfo);
                                fPanel.UpdatePropertyValue(TreeViewScreenPanel._DATA_SOURCE_DATASET, link.DataSourceId);
                                if(DataSourceFilter)
                                    fPanel.UpdatePropertyValue(TreeViewScreenPanel._DATA_SOURCE_FILTERSET, filterSettings);
                                if ((fPanel is GridPanel))
                                {
                                    this.Enabled = true;
                                    if(this.Parent != null)
                                        this.Parent.Cursor = Cursors.Default;
                                }
                            }
                            else
                            {
                                // filter only
                                if(DataSourceFilter)
                                    fPanel.UpdatePropertyValue(TreeViewScreenPanel._DATA_SOURCE_FILTERSET, filterSettings);
                            }
                            #endregion
                        }
                    }
                }
            }

            return panel;
        }

        #endregion

        /// <summary>
        /// Method used to notify attribute value changed
        /// </summary>
        /// <param name="sender">sender of the call</param>
        /// <param name="attribute">attribute that was changed</param>
        private void NotifyAttributeValueChanged(object sender, IAttribute attribute)
        {
            // The first tab setting whose label or tooltip matches updates its page, and the
            // search stops there.
            foreach (KeyValuePair<TabSetting, TabPageAdv> attrCtrlPair in attrControlDictionary)
            {
                if (attrCtrlPair.Key.LabelAttr == attribute)
                {
                    attrCtrlPair.Value.Text = attribute.AsString();
                    break;
                }
                else if (attrCtrlPair.Key.TooltipAttr == attribute)
                {
                    attrCtrlPair.Value.ToolTipText = attribute.AsString();
                    break;
                }
            }
        }

        #region ExtPSTreeViewEvents

        /// <summary>
        /// Raised when the panel element is clicked on.
        /// We check that the node correspnds to a node the Treeview screen panel should control then we obtain
        /// the linked panel and raise the OnNodeClicked event.
        /// </summary>
        /// <param name="sender">The component throwing the event</param>
        /// <param name="e">Some event arguments</param>
        private void TreeView_AfterClick(object sender, EventArgs e)
        {
            ExtPSTreeView treeView = sender as ExtPSTreeView;
            TreeNodeAdv node = treeView.ClickedNode;

            if (null != node)
            {
                //This method is not changing the representation
                IPanelContainer panel = GetAssociatedPanel(
                                            treeView,
                                            node,
                                            false);

                if (null != OnNodeClicked)
                {
                    OnNodeClicked(treeView,
                                  node,
                                  panel
                                  );
                }
            }
        }

        /// <summary>
        /// Triggered when the selected node is changed in ExtPSTreeView object
        /// </summary>
        /// <param name="sender">The component throwing the event</param>
        /// <param name="e">Some event arguments</param>
        private void TreeView_OnNodeSelected(object sender, EventArgs e)
        {
            ExtPSTreeView treeView = sender as ExtPSTreeView;
            TreeNodeAdv selectedNode = treeView.SelectedNode;

            // Reselecting the same node is ignored. Callers that want a forced refresh clear
            // currentSelectedNode first.
            if ((null != selectedNode)
                && (selectedNode != currentSelectedNode))
            {
                IPanelContainer selectedPanel
                    = GetAssociatedPanel(
                            treeView,
                            selectedNode,
                            true);

                if (null != OnNodeSelected)
                {
                    OnNodeSelected(treeView,
                                   selectedNode,
                                   selectedPanel
                                   );
                }

                currentSelectedNode = selectedNode;
                currentSelectedPanel = selectedPanel;
                currentSelectedTreeView = treeView;
            }
        }

        /// <summary>
        /// Raised when the selection of the focused tab has changed 
        /// </summary>
        /// <param name="sender">The component throwing the event</param>
        /// <param name="args">Some event arguments</param>
        private void TreeViewsTabs_OnSelectedIndexChanged(object sender, EventArgs args)
        {
            TabPageAdv selectedTab = treeViewTabsControl.SelectedTab;
            if (null != selectedTab)
            {
                currentSelectedTabPage = selectedTab;

                String tabId = selectedTab.Name;
                ExtPSTreeView treeView = treeViewTabs[tabId].Value;

                // Switching tabs reselects that tree view's current node. The selected tab's name
                // must be a key of treeViewTabs.
                TreeView_OnNodeSelected(treeView, null);
            }
        }

        /// <summary>
        /// Called when the node is registered
        /// </summary>
        /// <param name="treeview"></param>
        /// <param name="subNode"></param>
        /// <param name="configGroup"></param>
        private void TreeView_NodeRegister(ExtPSTreeView treeview, TreeNodeAdv subNode, IGroup configGroup)
        {
            // A node can follow a linked value to hide itself. "HiddenElementType" equal to
            // "Property" reads a property of the named attribute, and any other value reads the
            // attribute named by "HiddenElementAttributeName".
            IAttribute typeAttr = configGroup.GetAttribute("HiddenElementType");
            IAttribute propertyAttr = configGroup.GetAttribute("HiddenElementAttributeName");
            IAttribute parameterNameAttr = configGroup.GetAttribute("HiddenElementName");
            bool isProperty = false;
            if (null != typeAttr
                && "Property".Equals(typeAttr.AsString()))
            {
                isProperty = true;
            }

            if (null != propertyAttr
                && null != parameterNameAttr)
            {
                string propName = propertyAttr.AsString();
                string paramName = parameterNameAttr.AsString();

                string repId = FindNodeRepresentationMode(subNode);

                if (null != repId)
                {
                    string linkId = (string)subNode.Tag;
                    string tabId = treeview.Name;
                    LinkSetting link = GetNodeLink(
                                    repId,
                                    tabId,
                                    linkId);
                    if (null != link)
                    {
                        IParametersManagerPort dataSourcePMPort = dataSourcePMPorts[link.ClientOwnerId];
                        IModel valMdl = dataSourcePMPort.GetModel("DeviceParameters");
                        if (null != valMdl)
                        {
                            IGroup valGrp = valMdl.GetGroup(link.DataSourceId);
                            if (null != valGrp)
                            {
                                IList<IParameter> prmList = valGrp.GetParameters();
                                // A link is made only when the dataset group holds exactly one
                                // parameter. Otherwise there is no single attribute to follow.
                                if (1 == prmList.Count)
                                {
                                    IParameter prm = prmList[0];
                                    IAttribute attrToLink = null;
                                    if (isProperty)
                                    {
                                        attrToLink = prm.GetAttribute(paramName).GetProperty(propName);
                                    }
                                    else
                                    {
                                        attrToLink = prm.GetAttribute(propName); 
                                    }

                                    if (null != attrToLink
                                        && null != kernel)
                                    {
                                        // The linker is created lazily, on the first node that
                                        // needs one.
                                        if (null == linker)
                                            linker = new Linker.Linker(this, kernel);
                                        NodeLinkerData nodeLinkData = new NodeLinkerData(treeview, subNode);
                                        // Links are addressed as PMId + "|" + Path. The
                                        // NodeLinkerData object is handed back as objectId in
                                        // change notifications.
                                        linker.RegisterLink(nodeLinkData, attrToLink.PMId + "|" + attrToLink.Path);
                                        this.linkerDataMap[linkId] = nodeLinkData;
                                    }
                                }
                            }
                        }
                    }
                }
            }
 
            // A "Hidden" attribute on the node configuration also drives visibility. If both link
            // kinds apply, this one replaces the first in linkerDataMap under the same node id.
            IAttribute isHiddenAttr = configGroup.GetAttribute("Hidden");
            if (null != isHiddenAttr
                && null != kernel)
            {
                if (null == linker)
                    linker = new Linker.Linker(this, kernel);
                string linkId = (string)subNode.Tag;
                NodeLinkerData nodeLinkData = new NodeLinkerData(treeview, subNode);
                linker.RegisterLink(nodeLinkData, isHiddenAttr.PMId + "|" + isHiddenAttr.Path);
                this.linkerDataMap[linkId] = nodeLinkData;
            }            
        }

        /// <summary>
        /// Returns the representation mode that would show the node, without changing the
        /// availability map or raising mode events.
        /// </summary>
        private string FindNodeRepresentationMode(TreeNodeAdv node)
        {
            if (null == node)
            {
                return null;
            }
            string nodeId = (string)node.Tag;
            List<string> available = new List<string>();
            foreach (string clientId in clientOwnerIds)
            {
                if (treeViewScreenPanelConfigs.ContainsKey(clientId)
                    && treeViewScreenPanelConfigs[clientId].NodesRepresentationAvailabilities.ContainsKey(nodeId))
                {
                    available.AddRange(treeViewScreenPanelConfigs[clientId].NodesRepresentationAvailabilities[nodeId]);
                }
            }
            if (null != currentRepresentationModeId && available.Contains(currentRepresentationModeId))
            {
                return currentRepresentationModeId;
            }
            foreach (string repModeId in representationModeAvailabilities.Keys)
            {
                if (available.Contains(repModeId))
                {
                    return repModeId;
                }
            }
            return null;
        }

        /// <summary>
        /// Called when a node has been unregistered
        /// </summary>
        /// <param name="groupId"></param>
        private void TreeView_NodeUnregister(string groupId)
        {
            NodeLinkerData data = null;
            // Unknown group ids are ignored. Only nodes that got a link in NodeRegister have an
            // entry.
            if (this.linkerDataMap.TryGetValue(groupId, out data))
            {
                this.linkerDataMap.Remove(groupId);
                this.linker.UnRegisterLink(data);
            }
        }

        /// <summary>
        /// Maps a node's structure id to its link data, so the link can be removed when the node is
        /// unregistered.
        /// </summary>
        private Dictionary<string, NodeLinkerData> linkerDataMap = new Dictionary<string, NodeLinkerData>();

        /// <summary>
        /// Invoked by PSLinker when the data of the link has changed
        /// </summary>
        /// <param name="objectId">The object id provided during link registration</param>
        /// <param name="newValue">The new value of the datalink</param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            base.NotificationLinkedDataHasChanged(objectId, newValue);
            if (objectId is NodeLinkerData)
            {
                NodeLinkerData nodeData = (NodeLinkerData)objectId;
                // The linked value must be a bool, where true hides the node. Any other type
                // throws InvalidCastException.
                nodeData.TreeView.HideNode(nodeData.TreeViewNode, (bool)newValue);
            }
        }

        /// <summary>
        /// Identifies a tree node in linker callbacks. It is passed as the link's object id.
        /// </summary>
        private class NodeLinkerData
        {
            #region Properties

            public ExtPSTreeView TreeView
            {
                get;
                set;
            }

            public TreeNodeAdv TreeViewNode
            {
                get;
                set;
            }

            #endregion

            public NodeLinkerData(ExtPSTreeView tv, TreeNodeAdv tvn)
            {
                TreeView = tv;
                TreeViewNode = tvn;
            }
        }

        #endregion
    }
}

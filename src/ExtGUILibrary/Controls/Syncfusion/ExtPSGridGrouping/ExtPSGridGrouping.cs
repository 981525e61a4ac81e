/*
 * Shows Parameters Manager data in a grouping grid, either as a flat list of parameter rows or as
 * group and configuration bars with their parameter rows nested beneath. Two models drive it:
 * SetConfigurationPM loads column and style settings into m_gridSetting, SetDataSourcePM supplies
 * the data, and SelectDisplayedData picks the element shown as root. Each change runs
 * BuildDataSourceTables, which rebuilds the node and leaf tables and the grid descriptor, and then
 * BuildGridView, which rebuilds the root row, synchronises the flat table and restores expansion.
 * NodeElement and CellElement events are marshalled to the UI thread and merged in by UpdateGrid.
 * Rows and nodes are hidden through item-id record filters, and many steps share lock(this).
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Drawing;

using PM = ParametersManager;

using ExtGUILibrary.Common;
using ExtGUILibrary.Interfaces;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.DataTables;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor;
using GUILibraryInterfaces.Architecture;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    public partial class ExtPSGridGrouping : GUILibrary.Controls.Syncfusion.PSGridGrouping, ICtrlParameterModels, IUICulture
    {
        #region Enum from the original Designer generated code

        /// <summary>
        /// Indexes into m_imageListGroupBarIcon. Each value must match the position given to
        /// SetKeyName in InitializeComponent, because SetNodeButtonStyle and BuildDataSourceTables
        /// cast these values to int to fetch images; reordering either side swaps the icons shown
        /// on node buttons and filter headers.
        /// </summary>
        internal enum eGridButtonImage
        {
            RightLevel = 0,
            DownLevel = 1,
            Right = 2,
            Down = 3,
            Filter = 4,
            FilterInactive = 5,
        }

        #endregion

        #region Enum & Delegates

        /// <summary>
        /// The delegate types below let each handler call itself again on the UI thread through
        /// Invoke or BeginInvoke when it is raised from another thread. Each signature must match
        /// the handler it wraps, since the handler passes itself as the target.
        /// </summary>
        private delegate void DisposeDelegtae(bool disposing);

        private delegate void InvokeHideRowChanged(object sender, HideRowChangedEventArgs e);

        private delegate void InvokeSetBarsDefaultTheme();

        private delegate void InvokeSetBarsColors(global::Syncfusion.Windows.Forms.GridVisualStyles headerBarStyle, global::Syncfusion.Windows.Forms.Office2007ColorScheme scrollBarStyle, Color groupBarMainColor, Color groupBarDarkColor);

        private delegate void InvokeCellEditValueChanged(object sender, CellValueChangedEventArgs e);

        private delegate void InvokeCellBeforeStateTransition(object sender, StateTransitionEventArgs e);

        private delegate void InvokeCellAfterStateTransition(object sender, StateTransitionEventArgs e);

        private delegate void InvokeOnNodeToHide(PM.Valorizations.IElement node, PM.Valorizations.Attributes.IAttribute hiddenStatus);

        private delegate void InvokeOnNodeSubNodeRemoved(PM.Valorizations.IElement node, PM.Valorizations.IElement subNode);

        private delegate void InvokeOnNodeSubNodeAdded(PM.Valorizations.IElement node, PM.Valorizations.IElement subNode);

        private delegate void InvokeOnNodeParameterRemoved(PM.Valorizations.IElement node, PM.Valorizations.Parameters.IParameter parameter);

        private delegate void InvokeOnNodeParameterAdded(PM.Valorizations.IElement node, PM.Valorizations.Parameters.IParameter parameter);

        private delegate void InvokeOnNodeCleared(PM.Valorizations.IElement node);

        /// <summary>
        /// OnBeforeStateTransition event to manage CellElement expectations of ExtPSGridGrouping
        /// </summary>
        /// <param name="sender">CellElement from which the event comes from</param>
        /// <param name="e">Event informations</param>
        private event EventHandler<StateTransitionEventArgs> OnBeforeStateTransition
        {
            // Synchronized on an instance accessor locks on the control instance, the same monitor
            // taken by the lock(this) blocks elsewhere, so adding or removing a handler cannot
            // interleave with a build, a search or a structure update.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_beforeStateTransitionHandler = (System.EventHandler<StateTransitionEventArgs>)System.Delegate.Combine(m_beforeStateTransitionHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_beforeStateTransitionHandler = (System.EventHandler<StateTransitionEventArgs>)System.Delegate.Remove(m_beforeStateTransitionHandler, value); }
        }
        /// <summary>
        /// Backing delegate for OnBeforeStateTransition. Cell_BeforeStateTransition invokes it on
        /// the UI thread after any forced cancel of editing.
        /// RegisterFunctionOnBeforeStateTransition and UnregisterFunctionOnBeforeStateTransition
        /// also combine into it, without taking the lock.
        /// </summary>
        private System.EventHandler<StateTransitionEventArgs> m_beforeStateTransitionHandler;

        /// <summary>
        /// OnAfterStateTransition event to manage CellElement expectations of ExtPSGridGrouping
        /// </summary>
        /// <param name="sender">CellElement from which the event comes from</param>
        /// <param name="e">Event informations</param>
        private event EventHandler<StateTransitionEventArgs> OnAfterStateTransition
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { m_afterStateTransitionHandler = (System.EventHandler<StateTransitionEventArgs>)System.Delegate.Combine(m_afterStateTransitionHandler, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { m_afterStateTransitionHandler = (System.EventHandler<StateTransitionEventArgs>)System.Delegate.Remove(m_afterStateTransitionHandler, value); }
        }
        /// <summary>
        /// Backing delegate for OnAfterStateTransition, invoked by Cell_AfterStateTransition on the
        /// UI thread and filled through the public register and unregister methods.
        /// </summary>
        private System.EventHandler<StateTransitionEventArgs> m_afterStateTransitionHandler;

        #endregion

        #region Members

        // System variables
        private PM.Valorizations.Model.IModel m_gridConfigPM;
        /// <summary>
        /// Model holding the groups, configurations and parameters to display, while m_gridConfigPM
        /// holds the grid settings. BuildDataSourceTables and BuildGridView do nothing until both
        /// are set, so the two setters can be called in either order.
        /// </summary>
        private PM.Valorizations.Model.IModel m_dataSourcePM;

        /// <summary>
        /// Element currently shown as root: the data source model itself or one of its groups or
        /// configurations. Its Path becomes the single root row's item id and is the key under
        /// which m_expandedItems saves expansion state.
        /// </summary>
        private PM.Valorizations.IElement m_selectedDisplayedDataSet;
        /// <summary>
        /// Optional label attribute handed to the root NodeElement when BuildGridView creates the
        /// root row.
        /// </summary>
        private PM.Valorizations.Attributes.IExtendedAttribute m_selectedDisplayedDataSetLabel;

        /// <summary>
        /// Read-only flag of each column captured by SuspendEditing, keyed by column id, so
        /// ResumeEditing re-enables only the columns that were editable before.
        /// </summary>
        private Dictionary<string, bool> m_previousReadOnlyStates = new Dictionary<string, bool>();
        /// <summary>
        /// Expanded record keys per displayed root path. BuildGridView stores the current expansion
        /// under the outgoing root's item id and restores it when that same path is displayed
        /// again.
        /// </summary>
        private Dictionary<string, List<string>> m_expandedItems = new Dictionary<string, List<string>>();

        /// <summary>
        /// m_nodeTable holds one row per group or configuration and m_leafTable one row per
        /// parameter, both built from the whole model. m_rootTable holds the single row of the
        /// displayed element, and m_flatTable holds the subset of leaf rows under that root, which
        /// is what the grid binds to and what cell lookups search.
        /// </summary>
        private DataTables.NodeDataTable m_nodeTable;
        private DataTables.LeafDataTable m_leafTable;
        private DataTables.NodeDataTable m_rootTable;
        private DataTables.LeafDataTable m_flatTable;
        /// <summary>
        /// Every node and parameter path added during a build is registered here.
        /// SetNodeButtonStyle takes indent levels from it and SetNodeStyle takes last-level checks
        /// from it. It is created only by BuildDataSourceTables, which is what keeps GridBuilt
        /// false before the first build.
        /// </summary>
        private HierarchyLevelList m_hierarchyLevelList;
        /// <summary>
        /// Cell model ids registered by RegisterCustomCellModel with their types. Dispose removes
        /// each id from TableModel.CellModels.
        /// </summary>
        private Dictionary<string, Type> m_customCellModels = new Dictionary<string, Type>();
        private GridSetting.PSGridSetting m_gridSetting;
        /// <summary>
        /// Every NodeElement created by AddGroup or AddConfiguration. Dispose walks this list to
        /// unhook the six node events and release each element.
        /// </summary>
        private List<NodeElement> nodeEltList = new List<NodeElement>();

        /// <summary>
        /// Created by BuildDataSourceTables for the current grid mode and null before the first
        /// build, which is why most public column, row and node methods check it first.
        /// </summary>
        private GridDescriptor.PSGridDescriptor m_gridDescriptor;

        private ImageList m_imageListGroupBarIcon;

        private System.ComponentModel.IContainer components;

        private bool m_bDisposed = false;

        private ArchitectureLayer.Architecture.IKernel m_Kernel;

        /// <summary>
        /// Cell put into edited state by the start-editing handler or by the check box
        /// current-cell-changing handler, so that the completion handlers clear the state on that
        /// same cell.
        /// </summary>
        private CellElement currentCellInEditing;

        /// <summary>
        /// Cached from m_gridSetting.HideNodeWithNoChild in ApplyTableStyle. It gates the recursive
        /// hiding of groups and configurations that have no visible content.
        /// </summary>
        private bool hideNodeWithNoChild = false;
        /// <summary>
        /// Set by BuildGridView in hierarchized mode when the displayed group or configuration has
        /// sub-nodes; CanExpandAndCollapse reads it.
        /// </summary>
        private bool hasGroupBars = false;

        /// <summary>
        /// State carried between Search calls: the item id and column of the last hit, plus the
        /// parameters searched. A repeated search with the same value and column resumes after the
        /// last hit instead of restarting at the top.
        /// </summary>
        private string m_currentSearchItemId;
        private string m_currentSearchColumnName;
        private SearchParameters m_currentSearch = new SearchParameters();

        private ContextMenuStrip m_contextMenuStrip;
        private ToolStripMenuItem m_copyToolStripMenuItem;

        /// <summary>
        /// Written by GetParameterHiddenStatus from the first column setting that names a hide-row
        /// element. They are fields, so their values persist from one call to the next.
        /// </summary>
        private string attrName = "";
        private string editAttrName = "";

        #endregion

        #region Constructor & Destructor

        public ExtPSGridGrouping()
        {
            this.InitializeComponent();

            // Empty tables exist from construction so that Dispose and the lookup handlers have
            // objects to work on before any model is set. GridBuilt still returns false because
            // the hierarchy list is null.
            m_rootTable = new DataTables.NodeDataTable();
            m_flatTable = new DataTables.LeafDataTable();
            m_nodeTable = new DataTables.NodeDataTable();
            m_leafTable = new DataTables.LeafDataTable();

            // Register custom cell models available for this instance
            RegisterCustomCellModel("NodeButtonStatic", typeof(NodeButtonStaticCellModel));
            // The signed and unsigned integer ids share NumericUpDownCellModel. Each id becomes
            // its own entry in TableModel.CellModels and in m_customCellModels, so style cell
            // types can name any of them.
            RegisterCustomCellModel("Int32NumericUpDown", typeof(NumericUpDownCellModel));
            RegisterCustomCellModel("UInt32NumericUpDown", typeof(NumericUpDownCellModel));
            RegisterCustomCellModel(GridCellTypeName.NumericUpDown, typeof(NumericUpDownCellModel));
            RegisterCustomCellModel(GridCellTypeName.Static, typeof(StaticCellModel));
            RegisterCustomCellModel(GridCellTypeName.TextBox, typeof(TextBoxCellModel));
            RegisterCustomCellModel(GridCellTypeName.ComboBox, typeof(ComboBoxCellModel));
            RegisterCustomCellModel(GridCellTypeName.CheckBox, typeof(CheckBoxCellModel));

            // Settings start from the control's current font and fore color. ApplyTableStyle needs
            // m_gridSetting to be non-null; at this point it only sets grid-wide styles, because
            // no descriptor exists yet.
            this.m_gridSetting = new PSGridSetting(this.Font, this.ForeColor);
            ApplyTableStyle();

            // Drawing options for the underlying grid. Value updates coming from cells call
            // Refresh explicitly in Cell_EditValueChanged.
            this.InvalidateAllWhenListChanged = false;
            this.UseDefaultsForFasterDrawing = true;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposal touches grid and table objects, so when it is called from another thread it
            // is re-run synchronously on the UI thread and the original call returns.
            if (this.InvokeRequired)
            {
                this.Invoke(new DisposeDelegtae(Dispose), disposing);
                return;
            }
            // The guard makes the unhooking and releasing below run only once. The descriptor
            // release and base.Dispose after the block still run on every call.
            if (!m_bDisposed)
            {

                // Unsubscribing with a freshly created delegate works because delegate equality
                // compares the target and the method, not the instance.
                foreach (NodeElement item in nodeEltList)
                {
                    item.OnNodeCleared -= new NodeElement.NodeCleared(nodeElement_OnNodeCleared);
                    item.OnNodeParameterAdded -= new NodeElement.NodeParameterAdded(nodeElement_OnNodeParameterAdded);
                    item.OnNodeParameterRemoved -= new NodeElement.NodeParameterRemoved(nodeElement_OnNodeParameterRemoved);
                    item.OnNodeSubNodeAdded -= new NodeElement.NodeSubNodeAdded(nodeElement_OnNodeSubNodeAdded);
                    item.OnNodeSubNodeRemoved -= new NodeElement.NodeSubNodeRemoved(nodeElement_OnNodeSubNodeRemoved);
                    item.OnNodeHideStatusChanged -= new NodeElement.NodeHideStatusChanged(nodeElement_OnNodeHideStatusChanged);
                    item.Release();
                }

                // Call cellElement's release method
                List<GridRecord> records = null;
                // Collects the leaf records the grid currently holds, in display order. No record
                // id is passed, so the returned start index is 0 and every record is visited. Each
                // record's cells in the visible columns are released.
                int recordIndex = GetLeafRecordList(this.Table.Records, ref records);
                for (int i = recordIndex; i < records.Count; i++)
                {
                    GridRecord record = records[i];

                    string rowId = string.Empty;

                    // Make sure that the leaf contains a Primary Key, in case of a Level 0 table for example
                    if (record.PrimaryKeys.Length > 0)
                    {
                        rowId = record.PrimaryKeys[0].ToString();
                    }

                    DataRow row = m_flatTable.FindRow(rowId);
                    if (row != null)
                    {
                        RowCellDictionary rowDictionary = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                        // Only cells of currently visible columns are released here; cells of
                        // hidden columns are not visited by this loop.
                        GridVisibleColumnDescriptorCollection colDesc = m_gridDescriptor.GetColumnsOrder();
                        for (int j = 0; j < colDesc.Count; j++ )
                        {
                            if (rowDictionary.Dictionary.ContainsKey(colDesc[j].Name))
                            {
                                CellElement cell = rowDictionary.Dictionary[colDesc[j].Name];
                                cell.Release();
                            }
                        }
                    }
                }

                // Grid and table handlers are detached before the tables are released, so no
                // further grid or table events are routed into this control during teardown.
                RemoveTableEventHandlers();
                ReleaseDataSourceTables();

                // Each custom cell model registered by this instance is removed by id from the
                // grid's model collection.
                foreach (string item in m_customCellModels.Keys)
                {
                    this.TableModel.CellModels.Remove(item);
                }

                m_bDisposed = true;

            }
            // The descriptor is released on every call, including repeated ones, because this
            // check sits outside the disposed guard.
            if (m_gridDescriptor != null)
            {
                m_gridDescriptor.Release();
            }
            base.Dispose(disposing);

        }

        #region Component Designer generated code

        /// <summary>
        /// Designer setup. It loads the group bar icon list from resources with keys in the order
        /// eGridButtonImage expects, builds the context menu with its Copy item, and wires the font
        /// and fore color change handlers. The menu item's Click runs
        /// m_copyToolStripMenuItem_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtPSGridGrouping));
            this.m_imageListGroupBarIcon = new System.Windows.Forms.ImageList(this.components);
            this.m_contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.m_copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // m_imageListGroupBarIcon
            // 
            this.m_imageListGroupBarIcon.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageListGroupBarIcon.ImageStream")));
            this.m_imageListGroupBarIcon.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageListGroupBarIcon.Images.SetKeyName(0, "RightLevel.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(1, "DownLevel.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(2, "Right.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(3, "Down.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(4, "Filter.ico");
            this.m_imageListGroupBarIcon.Images.SetKeyName(5, "");
            // 
            // m_contextMenuStrip
            // 
            this.m_contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_copyToolStripMenuItem});
            this.m_contextMenuStrip.Name = "m_contextMenuStrip";
            resources.ApplyResources(this.m_contextMenuStrip, "m_contextMenuStrip");
            // 
            // m_copyToolStripMenuItem
            // 
            resources.ApplyResources(this.m_copyToolStripMenuItem, "m_copyToolStripMenuItem");
            this.m_copyToolStripMenuItem.Name = "m_copyToolStripMenuItem";
            this.m_copyToolStripMenuItem.Click += new System.EventHandler(this.m_copyToolStripMenuItem_Click);
            // 
            // ExtPSGridGrouping
            // 
            this.ContextMenuStrip = this.m_contextMenuStrip;
            this.PSText.AttributeName = "";
            this.PSText.AttributeType = "";
            this.PSText.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.ForeColorChanged += new System.EventHandler(this.ExtPSGridGrouping_ForeColorChanged);
            this.FontChanged += new System.EventHandler(this.ExtPSGridGrouping_FontChanged);
            this.m_contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Scroll the table by one row for each mouse wheel notch
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTableControlMouseWheel(GridTableControlMouseEventArgs e)
        {
            // Scrolls exactly one row per wheel event, whatever the delta size. A positive delta
            // (wheel up) gives -1, so with top row 10, wheel up sets row 9 and wheel down sets row
            // 11.
            int top = 1;
            if (e.Inner.Delta > 0)
            {
                top = -top;
            }
            e.TableControl.SetTopRow(e.TableControl.TopRowIndex + top);
        }

        /// <summary>
        /// True only after a complete build: all four tables, the hierarchy list, and a grid mode
        /// other than Uninitialized. Because m_hierarchyLevelList is assigned only in
        /// BuildDataSourceTables, the property stays false until both models have been set.
        /// </summary>
        public bool GridBuilt
        {
            get
            {
                bool result = false;
                if (
                    m_rootTable != null &&
                    m_flatTable != null &&
                    m_nodeTable != null &&
                    m_leafTable != null &&
                    m_hierarchyLevelList != null &&
                    m_gridSetting != null &&
                    m_gridSetting.GridMode != eGridMode.Uninitialized
                )
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Return true if there is at least one group in the data being displayed (hierarchized mode)
        /// All groups are not necessarily visible
        /// </summary>
        /// <returns></returns>
        public bool CanExpandAndCollapse
        {
            // Requires hierarchized mode, a displayed root with sub-nodes (hasGroupBars), and at
            // least one first-level node that is not filtered out.
            get
            {
                bool result = false;
                if (GridBuilt && m_gridSetting.GridMode == eGridMode.Hierarchized && hasGroupBars && IsThereVisibleNodeOnFirstLevel())
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Return true if there is at least one row in the data being displayed
        /// All rows are not necessarily visible
        /// </summary>
        /// <returns></returns>
        public bool CanSearch
        {
            // Searching is possible as soon as the grid is built; the row count is not checked.
            get
            {
                bool result = false;
                if (GridBuilt)
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// Settings of the grid
        /// </summary>
        /// <returns></returns>
        public PSGridSetting GridSetting
        {
            get
            {
                return m_gridSetting;
            }
        }

        public void SetCellStyle(string rowId, string colId, StyleDefinitionSetting style)
        {
        }

        #endregion

        /// <summary>
        /// Default background color of cells in readonly state
        /// </summary>
        public System.Drawing.Color DefaultReadonlyBackColor
        {
            get
            {
                // Fallback used only while m_gridSetting is null; otherwise the setting's value is
                // returned.
                Color defaultReadonlyBackColor = Color.FromArgb(217, 217, 217);
                if (m_gridSetting != null)
                {
                    defaultReadonlyBackColor = m_gridSetting.DefaultReadonlyBackColor;
                }
                return defaultReadonlyBackColor;
            }
        }

        /// <summary>
        /// Background color for readonly cells
        /// </summary>
        public System.Drawing.Color ReadOnlyCellBackColor
        {
            get
            {
                Color readOnlyCellBackColor = Color.FromArgb(217, 217, 217);
                if (m_gridSetting != null)
                {
                    readOnlyCellBackColor = m_gridSetting.ReadOnlyCellBackColor;
                }
                return readOnlyCellBackColor;
            }
            set
            {
                // A value set while no settings object exists is dropped, and reading it then
                // returns the fallback color.
                if (m_gridSetting != null)
                {
                    m_gridSetting.ReadOnlyCellBackColor = value;
                }
            }
        }

        /// <summary>
        /// Background color for readonly columns
        /// </summary>
        public System.Drawing.Color ReadOnlyColumnBackColor
        {
            get
            {
                Color readOnlyColumnBackColor = Color.FromArgb(217, 217, 217);
                if (m_gridSetting != null)
                {
                    readOnlyColumnBackColor = m_gridSetting.ReadOnlyColumnBackColor;
                }
                return readOnlyColumnBackColor;
            }
            set
            {
                if (m_gridSetting != null)
                {
                    m_gridSetting.ReadOnlyColumnBackColor = value;
                }
            }
        }

        public bool DoEventsEnabled
        {
            set
            {
                m_gridSetting.DoEventsEnabled = false;
            }
        }

        #region IUICulture methods

        /// <summary>
        /// Change the current culture (language) of the grid
        /// </summary>
        /// <param name="newCulture">The new culture</param>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // Runs only on a built grid. It walks m_leafTable, which holds rows for the whole
            // model and not just the displayed subset, and skips rows that carry no cell
            // dictionary.
            if (GridBuilt)
            {
                // Just send notification to allow them to do the refresh
                foreach (DataRow childRow in m_leafTable.InnerTable.Rows)
                {
                    RowCellDictionary rowDict = (childRow["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary);
                    if (rowDict != null)
                    {
                        foreach (CellElement cell in rowDict.Dictionary.Values)
                        {
                            cell.NotifyEditValueChanged();
                        }
                    }
                }
            }
        }

        #endregion

        #region IContainerControl methods

        public void SuspendUI()
        {
            base.SuspendLayout();
        }

        public void ResumeUI()
        {
            // Invalidate(true) also invalidates child controls, so the table control repaints
            // together with the container after layout resumes.
            base.ResumeLayout();
            Invalidate(true);
        }

        #endregion

        #region ICellParameterModels methods

        /// <summary>
        /// Define or replace by a new one, the configuration Parameters Manager's model 
        /// for the grid using the default model identifier
        /// </summary>
        /// <param name="paramManagerPort"></param>
        /// <returns></returns>
        public bool SetConfigurationPM(PM.Architecture.IParametersManagerPort paramManagerPort)
        {
            // Uses the fixed model id "GridPM" for the configuration model.
            return SetConfigurationPM(paramManagerPort, "GridPM");
        }

        /// <summary>
        /// Define or replace by a new one, the configuration Parameters Manager's model
        /// for the grid using the specified modelId
        /// </summary>
        /// <param name="paramManagerPort"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public bool SetConfigurationPM(PM.Architecture.IParametersManagerPort paramManagerPort, string modelId)
        {
            bool result = false;
            if (paramManagerPort != null)
            {
                PM.Valorizations.Model.IModel model = paramManagerPort.GetModel(modelId);
                if (model != null)
                {
                    // Passing the same model instance again returns true without rebuilding. A
                    // different instance releases and reloads the settings, then rebuilds the
                    // tables and the view, in that order, because table columns come from the
                    // column settings.
                    if (m_gridConfigPM != model)
                    {
                        m_gridConfigPM = model;

                        // Grid Setting will get model's attributes
                        m_gridSetting.Release();
                        m_gridSetting.LoadConfiguration(m_gridConfigPM);
                        BuildDataSourceTables();

                        BuildGridView();
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// From ICellModels interface
        /// Define or replace by a new one, the data to be displayed using the specified model Id
        /// </summary>
        /// <param name="paramManagerPort"></param>
        /// <param name="modelId"></param>
        /// <returns></returns>
        public bool SetDataSourcePM(PM.Architecture.IParametersManagerPort paramManagerPort, string modelId)
        {
            // Returns false when the port is null or the model id is unknown, and true once a
            // model was found, whether or not it changed.
            bool result = false;
            if (paramManagerPort != null)
            {
                PM.Valorizations.Model.IModel model = paramManagerPort.GetModel(modelId);
                if (model != null)
                {
                    // A new data model rebuilds the node and leaf tables and then the view. Both
                    // steps wait silently until the configuration model, and for the view a
                    // displayed data set, are also present.
                    if (m_dataSourcePM != model)
                    {
                        m_dataSourcePM = model;

                        // Get List of Groups in the Parameters Manager Model
                        BuildDataSourceTables();

                        BuildGridView();
                    }
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// From ICellModels interface
        /// Notify the grid a new set of datas will be displayed
        /// We have to check if this set is the Model's Root element, or a group or configuration.
        /// Then we can choose the optimized way to display it (Flat or Groupbared).
        /// </summary>
        /// <param name="dataSetId"></param>
        /// <returns></returns>
        public bool SelectDisplayedData(string dataSetId)
        {
            // Calls the labelled overload with no label attribute.
            return SelectDisplayedData(dataSetId, null);
        }

        /// <summary>
        /// From ICellModels interface
        /// Notify the grid a new set of datas will be displayed
        /// We have to check if this set is the Model's Root element, or a group or configuration.
        /// Then we can choose the optimized way to display it (Flat or Groupbared).
        /// </summary>
        /// <param name="dataSetId"></param>
        /// <returns></returns>
        public bool SelectDisplayedData(string dataSetId, PM.Valorizations.Attributes.IExtendedAttribute attribLabel)
        {
            // Returns false only when no data source model is set; any id, even an unknown one,
            // results in true.
            bool result = false;
            if (m_dataSourcePM != null)
            {
                // Search for the displayed data according to the id beeing given
                PM.Valorizations.IElement selectedDisplayedData = null;
                // The id is looked up as a group first and then as a configuration. An empty or
                // unknown id falls back to the data source model itself as the displayed root.
                if (!string.IsNullOrEmpty(dataSetId))
                {
                    selectedDisplayedData = this.m_dataSourcePM.GetGroup(dataSetId);
                    if (selectedDisplayedData == null)
                    {
                        selectedDisplayedData = this.m_dataSourcePM.GetConfiguration(dataSetId);
                    }
                }

                if (selectedDisplayedData == null)
                {
                    // The view is rebuilt only when the displayed element actually changes.
                    // Selecting the current element again skips the rebuild, but the label is
                    // still stored below.
                    if (m_selectedDisplayedDataSet != m_dataSourcePM)
                    {
                        m_selectedDisplayedDataSet = m_dataSourcePM;
                        m_selectedDisplayedDataSetLabel = attribLabel;
                        BuildGridView();
                    }
                    result = true;
                }
                else
                {

                    if (m_selectedDisplayedDataSet != selectedDisplayedData)
                    {
                        m_selectedDisplayedDataSet = selectedDisplayedData;
                        m_selectedDisplayedDataSetLabel = attribLabel;
                        BuildGridView();
                    }
                    result = true;
                }

                // The label is stored even when nothing was rebuilt, so the next BuildGridView
                // passes it to the root NodeElement.
                if (result)
                {
                    m_selectedDisplayedDataSetLabel = attribLabel;
                }
            }
            return result;
        }

        #endregion

        #region Local Events

        /// <summary>
        /// Abort callback for thumbnail images, never aborts
        /// </summary>
        /// <returns></returns>
        bool ExtPSGridGrouping_GetThumbnailImageAbort()
        {
            return false;
        }

        private void ExtPSGridGrouping_QueryCellStyleInfo(object sender, GridTableCellStyleInfoEventArgs e)
        {
            // Check Nodes
            NodeElement node = m_nodeTable.GetNode(e.TableCellIdentity, m_rootTable);
            // Each cell is either a node bar, found in m_nodeTable relative to the root table, or
            // a parameter cell, found in m_flatTable. Node rows are checked first, and a cell
            // matching neither keeps the grid's default style.
            if (node != null)
            {
                // Style node
                SetNodeStyle(node, e);
            }
            else
            {
                // Check if there is a Cell matching the TableCellStyleInfoIdentity
                System.Data.DataRow currentRow = null;
                CellElement cell = m_flatTable.GetCell(e.TableCellIdentity, out currentRow);
                if (cell != null)
                {
                    // The cell overload of SetCellStyle receives the matching flat row together
                    // with the event arguments.
                    SetCellStyle(cell, currentRow, e);
                }
            }
        }

        /// <summary>
        /// Retrieve the cell object which springs from a grid's mouse event
        /// </summary>
        /// <param name="tableCellIdentity"></param>
        /// <returns></returns>
        public CellDescriptor GetCell(GridTableCellStyleInfoIdentity tableCellIdentity)
        {
            // Returns null when the identity does not map to a parameter cell, for example on a
            // node bar or a header. Otherwise the descriptor carries the cell's row path and
            // column id.
            CellDescriptor cell = null;
            System.Data.DataRow currentRow = null;
            CellElement cellElt = m_flatTable.GetCell(tableCellIdentity, out currentRow);
            if (cellElt != null)
            {
                cell = new CellDescriptor(cellElt.RowId, cellElt.ColId);
            }
            return cell;
        }

        void ExtPSGridGrouping_TableControlPrepareViewStyleInfo(object sender, GridTableControlPrepareViewStyleInfoEventArgs e)
        {
            // Outer borders are drawn only on the nested leaf table in hierarchized mode with
            // table borders enabled. Column index 1 gets the left border and the index equal to
            // VisibleColumns.Count gets the right one; with 4 visible columns these are indexes 1
            // and 4.
            if (e.TableControl.TableDescriptor.Name == "ExtPSGridGrouping_LeafTable" && m_gridSetting != null && m_gridSetting.GridMode == eGridMode.Hierarchized && m_gridSetting.ShowParameterTableBorders)
            {
                if (e.Inner.ColIndex == 1)
                {
                    e.Inner.Style.Borders.Left = m_gridSetting.GridBorder;
                }
                else if (e.Inner.ColIndex == e.TableControl.TableDescriptor.VisibleColumns.Count)
                {
                    e.Inner.Style.Borders.Right = m_gridSetting.GridBorder;
                }
            }
        }

        private void ExtPSGridGrouping_TableControlCellButtonClicked(object sender, GridTableControlCellButtonClickedEventArgs e)
        {
            // Check if NodeButton is clicked
            if (e.Inner.Button is NodeButtonStaticCellButton)
            {
                // Check if it is a Node Button
                Element element = e.TableControl.Table.DisplayElements[e.Inner.RowIndex];
                // Only records of the node table toggle their expansion; node buttons clicked on
                // other elements are ignored.
                if (e.TableControl.TableDescriptor.Name == "ExtPSGridGrouping_NodeTable" && Element.IsRecord(element))
                {
                    Record record = Element.GetRecord(element);
                    // Then change state
                    record.IsExpanded = !record.IsExpanded;
                }
            }
        }

        /// <summary>
        /// If CellElement output value is setup, it overrides the CellModel rendering process.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExtPSGridGrouping_TableControlDrawCellDisplayText(object sender, GridTableControlDrawCellDisplayTextEventArgs e)
        {
            DataRow currentRow;

            GridTableCellStyleInfo currentCell = e.Inner.Style as GridTableCellStyleInfo;

            CellElement cell = m_flatTable.GetCell(currentCell.TableCellIdentity, out currentRow);
            // Edited cells are skipped, so the editor's text is not replaced with the CellElement
            // text while typing.
            if (cell != null && !cell.IsEdited)
            {
                e.Inner.DisplayText = cell.ToString();
            }
        }

        private void ExtPSGridGrouping_TableControlDrawCell(object sender, GridTableControlDrawCellEventArgs e)
        {
            DataRow currentRow;

            GridTableCellStyleInfo currentCell = e.Inner.Style as GridTableCellStyleInfo;

            CellElement cell = m_flatTable.GetCell(currentCell.TableCellIdentity, out currentRow);
            // A check box cell gets a bool CellValue parsed from its CellElement text. Text that
            // does not parse as true or false leaves the cell value unchanged, and edited cells
            // are skipped.
            if (cell != null && !cell.IsEdited && e.Inner.Style.CellType == GridCellTypeName.CheckBox)
            {
                bool value = false;
                if (bool.TryParse(cell.ToString(), out value))
                {
                    e.Inner.Style.CellValue = value;
                }
            }
        }

        /// <summary>
        /// Call the CellElement method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExtPSGridGrouping_TableControlCurrentCellStartEditing(object sender, GridTableControlCancelEventArgs e)
        {
            // The flat-table cell under the current grid cell is recorded. When
            // SetEditedState(true) returns false, the grid edit is cancelled, so the CellElement
            // decides whether editing may start.
            currentCellInEditing = m_flatTable.GetCell(e.TableControl, e.TableControl.CurrentCell.RowIndex, e.TableControl.CurrentCell.ColIndex);
            if (currentCellInEditing != null)
            {
                if (!currentCellInEditing.SetEditedState(true))
                {
                    e.Inner.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Call the CellElement method
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExtPSGridGrouping_TableControlCurrentCellEditingComplete(object sender, GridTableControlEventArgs e)
        {
            // Clears the edited state on the cell recorded at start. The field keeps pointing to
            // that cell afterwards.
            if (currentCellInEditing != null)
            {
                currentCellInEditing.SetEditedState(false);
            }
        }

        void ExtPSGridGrouping_TableControlCheckBoxClick(object sender, GridTableControlCellClickEventArgs e)
        {
            // Check box clicks go through the same selection logic as ordinary cell clicks.
            ExtPSGridGrouping_TableControlCellClick(sender, e);
        }

        /// <summary>
        /// Select grid cell
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExtPSGridGrouping_TableControlCellClick(object sender, GridTableControlCellClickEventArgs e)
        {
            // Modifier keys are read at click time and passed to SelectCell together with the
            // MultiSelection setting.
            Keys modifierKeys = Control.ModifierKeys;
            // Check if it is a left/right mouse click
            if (e.Inner.MouseEventArgs.Button == MouseButtons.Left || e.Inner.MouseEventArgs.Button == MouseButtons.Right)
            {
                CellElement cell = m_flatTable.GetCell(e.TableControl, e.Inner.RowIndex, e.Inner.ColIndex);
                if (cell != null)
                {
                    // Remove the focus from the control which receives the focus if the cell mouse down is not valid.
                    if (!cell.IsValid)
                    {
                        this.Focus();
                    }

                    // A right click on a cell that is already selected keeps the current
                    // selection, so a context-menu Copy acts on the whole selection. A left click
                    // always re-selects.
                    if (!cell.IsSelected || e.Inner.MouseEventArgs.Button == System.Windows.Forms.MouseButtons.Left)
                    {

                        // Selection changes are made under the same lock as Search and the
                        // structure updates.
                        lock (this)
                        {
                            m_flatTable.SelectCell(new SelectedCellIdentity(e.TableControl, e.Inner.RowIndex, e.Inner.ColIndex, cell),
                                                    modifierKeys,
                                                    m_gridSetting.MultiSelection);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parameter Grid font has changed, need to apply new font to columns
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtPSGridGrouping_FontChanged(object sender, EventArgs e)
        {
            // The equality check skips work when the font is set to the current value. The header
            // height is updated before the styles are reapplied, and both steps need an existing
            // descriptor.
            if (m_gridSetting != null && !this.Font.Equals(m_gridSetting.DefaultFont))
            {
                m_gridSetting.DefaultFont = this.Font;
                if (m_gridDescriptor != null)
                {
                    m_gridDescriptor.UpdateGridHeaderBarHeight();
                    ApplyTableStyle();
                }
            }
        }

        /// <summary>
        /// Parameter Grid fore color has changed, need to apply new text color to the table styles
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExtPSGridGrouping_ForeColorChanged(object sender, EventArgs e)
        {
            if (m_gridSetting != null)
            {
                // The new text color goes into the settings and, once a descriptor exists, into
                // the table styles.
                m_gridSetting.DefaultTextColor = this.ForeColor;
                if (m_gridDescriptor != null)
                {
                    m_gridDescriptor.SetTableStyles(m_gridSetting);
                }
            }
        }

        private void m_flatTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Raised when a flat-table column value is written, including writes from
            // Cell_EditValueChanged. Rows without a cell dictionary and columns not in the
            // dictionary are ignored.
            RowCellDictionary dict = e.Row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;

            if (dict != null)
            {
                string colName = e.Column.ColumnName;

                if (dict.Dictionary.ContainsKey(colName))
                {
                    CellElement newCell = dict.Dictionary[colName];
                    // The proposed value is pushed back into the CellElement only while that cell
                    // is being edited and only when it differs, which keeps the edit value and the
                    // row column in step without echoing unchanged writes.
                    if (newCell.IsEdited && (newCell.EditValue != e.ProposedValue.ToString()))
                    {
                        newCell.EditValue = e.ProposedValue.ToString();
                    }
                }
            }
        }

        void m_gridSetting_GridModeChanged(eGridMode oldMode, eGridMode newMode)
        {
            // A mode switch needs new tables and a new descriptor bound for that mode, not only a
            // refreshed view.
            BuildDataSourceTables();
            BuildGridView();
        }

        #endregion

        /// <summary>
        /// Copy the selected Cell.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Copies through the grid's cut-paste object, the same call as Ctrl+C in the key
            // handler.
            TableModel.CutPaste.Copy(); 
        }

        private void ExtPSGridGrouping_TableControlKeyDown(object sender, GridTableControlKeyEventArgs e)
        {
            // Ctrl+C copies and marks the key handled. Ctrl+X and Ctrl+V are swallowed, so the
            // grid never cuts or pastes from the keyboard.
            if (e.Inner.Control)
            {
                if (e.Inner.KeyCode == Keys.C)
                {
                    TableModel.CutPaste.Copy();
                    e.Inner.Handled = true;
                }
                else if ((e.Inner.KeyCode == Keys.X) || (e.Inner.KeyCode == Keys.V))
                {
                    e.Inner.Handled = true;
                }
                else if (e.Inner.KeyCode == Keys.A) // Select All
                {
                    // Method based on the TableModel.ClipboardCopy but we create a list
                    // of FlatTable rows and not the String for the clipBoard
                    List<GridRecord> records = null;
                    int recordIndex = GetLeafRecordList(this.Table.Records, ref records);
                    GridVisibleColumnDescriptorCollection colDesc = m_gridDescriptor.GetColumnsOrder();
                    // Variables to record columns bounds of the selection for copy the selection in the correct order to the clipBoard in same positions
                    int minColumn = 0;
                    int maxColumn = colDesc.Count;
                    for (int i = recordIndex; i < records.Count; i++)
                    {
                        GridRecord record = records[i];

                        string rowId = string.Empty;

                        // Make sure that the leaf contains a Primary Key, in case of a Level 0 table for example
                        if (record.PrimaryKeys.Length > 0)
                        {
                            rowId = record.PrimaryKeys[0].ToString();
                        }

                        DataRow row = m_flatTable.FindRow(rowId);
                        if (row != null)
                        {
                            RowCellDictionary rowDictionary = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;

                            // Test and select if not selected cells in the row
                            for (int j = minColumn; j < maxColumn; j++)
                            {
                                if (rowDictionary.Dictionary.ContainsKey(colDesc[j].Name))
                                {
                                    CellElement cell = rowDictionary.Dictionary[colDesc[j].Name];
                                    if (!cell.IsSelected)
                                        m_flatTable.SelectCell(new SelectedCellIdentity(cell), Keys.Control, true);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the copied text with tab-separated values of the selected cells. The first pass
        /// finds the leftmost and rightmost visible columns that hold a selected cell; the second
        /// writes that span for every row. For example, selections in visible columns 1 and 3 give
        /// the span 1 to 3, written as cell, tab, cell, tab, cell, line break.
        /// </summary>
        private void TableModel_ClipboardCopy(object sender, GridCutPasteEventArgs e)
        {
            // Compose a string definition from the visible cells
            List<GridRecord> records = null;
            int recordIndex = GetLeafRecordList(this.Table.Records, ref records);

            GridVisibleColumnDescriptorCollection colDesc = m_gridDescriptor.GetColumnsOrder();

            // With no selected cells the event is left unhandled and nothing is written here.
            if (m_flatTable.SelectedCellRange.Count > 0)
            {
                // Compose a string definition from the visible cells
                // Variables to record columns bounds of the selection for copy the selection in the correct order to the clipBoard in same positions
                int minColumn = colDesc.Count;
                int maxColumn = 0;
                // Browse all the entries and find the min and the max column index
                string content = string.Empty;
                for (int i = recordIndex; i < records.Count; i++)
                {
                    GridRecord record = records[i];

                    string rowId = string.Empty;

                    // Make sure that the leaf contains a Primary Key, in case of a Level 0 table for example
                    if (record.PrimaryKeys.Length > 0)
                    {
                        rowId = record.PrimaryKeys[0].ToString();
                    }

                    DataRow row = m_flatTable.FindRow(rowId);
                    if (row != null)
                    {
                        RowCellDictionary rowDictionary = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;

                        for (int j = 0; j < colDesc.Count; j++)
                        {
                            if (rowDictionary.Dictionary.ContainsKey(colDesc[j].Name))
                            {
                                CellElement cell = rowDictionary.Dictionary[colDesc[j].Name];
                                if (cell.IsSelected)
                                {
                                    if (minColumn > j)
                                        minColumn = j;
                                    if (maxColumn < j)
                                        maxColumn = j;
                                }
                            }
                        }
                    }
                }

                // Browse all the entries and get the cells between the min and max column index
                for (int i = recordIndex; i < records.Count; i++)
                {
                    GridRecord record = records[i];

                    string rowId = string.Empty;

                    // Make sure that the leaf contains a Primary Key, in case of a Level 0 table for example
                    if (record.PrimaryKeys.Length > 0)
                    {
                        rowId = record.PrimaryKeys[0].ToString();
                    }

                    DataRow row = m_flatTable.FindRow(rowId);
                    if (row != null)
                    {
                        // Now the selected row has to be copied in the correct position for paste datas in the columns.
                        Boolean isARowSelected = false;

                        RowCellDictionary rowDictionary = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;

                        for (int j = minColumn; j <= maxColumn; j++)
                        {
                            if (rowDictionary.Dictionary.ContainsKey(colDesc[j].Name))
                            {
                                CellElement cell = rowDictionary.Dictionary[colDesc[j].Name];
                                if (cell.IsSelected)
                                {
                                    isARowSelected = true;
                                    // Text-style cells contribute their display value and
                                    // bitmap-style cells their bitmap path. Other style types and
                                    // unselected cells contribute nothing but the separator.
                                    if (cell.DefaultStyleType == StyleDefinitionSetting.eStyleType.TextStyle)
                                        content += cell.DisplayValue;
                                    else if (cell.DefaultStyleType == StyleDefinitionSetting.eStyleType.BmpStyle)
                                    {
                                        ExtGUILibrary.Common.StyleDefinitionSetting style = cell.Style;
                                        if (style != null)
                                            content += cell.Style.BitmapPath;
                                    }
                                }
                                // After the last column of the span, a row with a selected cell
                                // ends with CRLF. A row without one has the tabs it added trimmed,
                                // that is maximum minus minimum tabs, so a span of 1 to 3 trims
                                // two tabs and the row leaves no trace.
                                if (j < maxColumn)
                                    content += "\t";
                                else if (isARowSelected)
                                    content += "\r\n";
                                else
                                    content = content.Substring(0, content.Length - (maxColumn - minColumn) * "\t".Length);
                            }
                        }
                    }

                }

                // Set the constructed string definition into the clipboard
                Clipboard.SetDataObject(new DataObject(content), true);

                e.Handled = true;
            }
        }

        #region Cell Element methods

        void Cell_BeforeStateTransition(object sender, StateTransitionEventArgs e)
        {
            // A cell switching to read-only while it is being edited forces the grid edit to be
            // cancelled first. For example, CellState CSReadOnly with StateValue true and a
            // current state containing CSEdited sets the flag.
            bool needToCancelEdit = false;
            if (e.CellState == CellStates.CSReadOnly && e.StateValue && ((e.CellCurrentState & CellStates.CSEdited) == CellStates.CSEdited))
            {
                // End Edit
                needToCancelEdit = true;
            }

            // Invoke only once GridControlBase's threaded methods
            if (this.InvokeRequired)
            {
                // When called off the UI thread, IsCancelEditInvoked is set on the calling thread
                // before the synchronous Invoke, so the cell can see a pending cancel while the UI
                // thread runs this handler. The flag is cleared after CancelEdit.
                if (needToCancelEdit && sender is CellElement)
                {
                    CellElement cell = sender as CellElement;
                    cell.IsCancelEditInvoked = true;
                }
                this.Invoke(new InvokeCellBeforeStateTransition(Cell_BeforeStateTransition), sender, e);
                return;
            }

            if (needToCancelEdit && sender is CellElement)
            {
                CellElement cell = sender as CellElement;
                // The edit is cancelled and the current element cleared on the UI thread, so the
                // grid has no current record left on the cell that is becoming read-only.
                CancelEdit();
                Table.CurrentElement = null;
                cell.IsCancelEditInvoked = false;
            }

            // Handlers registered through RegisterFunctionOnBeforeStateTransition run after any
            // forced cancel, always on the UI thread.
            if (this.m_beforeStateTransitionHandler != null)
            {
                this.m_beforeStateTransitionHandler.Invoke(sender, e);
            }
        }

        void Cell_AfterStateTransition(object sender, StateTransitionEventArgs e)
        {
            // Invoke only once GridControlBase's threaded methods

            if (this.InvokeRequired)
            {
                // Invoke is synchronous here, unlike the BeginInvoke used by the value and hide
                // handlers, so the thread that raised the transition waits until the registered
                // handlers have run.
                this.Invoke(new InvokeCellAfterStateTransition(Cell_AfterStateTransition), sender, e);
                return;
            }

            if (this.m_afterStateTransitionHandler != null)
            {
                this.m_afterStateTransitionHandler.Invoke(sender, e);
            }
        }

        void Cell_EditValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Invoke only once GridControlBase's threaded methods
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the update on the UI thread without blocking the cell that
                // raised it, so the row is written some time after this call returns.
                this.BeginInvoke(new InvokeCellEditValueChanged(Cell_EditValueChanged), sender, e);
                return;
            }

            // Nothing is written before the control handle exists. The value goes into the
            // flat-table column named by the column id, which raises ColumnChanged into
            // m_flatTable_ColumnChanged, and the grid is then refreshed. A missing row is ignored.
            if (this.Created)
            {
                try
                {
                    DataRow row = m_flatTable.FindRow(e.RowId);
                    if (row != null)
                    {
                        row[e.ColId] = e.Value;
                        this.Refresh();
                    }
                }
                catch (NullReferenceException) { 
                    // Do Nothing
                }
            }
        }

        /// <summary>
        /// Show or hide the row whose hide status has changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Cell_HideRowChanged(object sender, HideRowChangedEventArgs e)
        {
            // Invoke only once GridControlBase's threaded methods
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeHideRowChanged(Cell_HideRowChanged), sender, e);
                return;
            }

            // Runs only once the control exists and the grid is built. Passing a null row makes
            // ProcessHideRow look the row up itself and then re-evaluate parent node hiding.
            if (this.Created && GridBuilt)
            {
                ProcessHideRow(e.RowId, null);
            }
        }

        private void nodeElement_OnNodeSubNodeRemoved(PM.Valorizations.IElement node, PM.Valorizations.IElement subNode)
        {
            if (this.InvokeRequired)
            {
                // Queued onto the UI thread so table changes happen on the thread that owns the
                // grid.
                this.BeginInvoke(new InvokeOnNodeSubNodeRemoved(nodeElement_OnNodeSubNodeRemoved), node, subNode);
                return;
            }

            // The lock is the same monitor used by the builds, Search, cell selection and the
            // synchronized event accessors.
            lock (this)
            {
                // changedId stays empty when the sub-node is neither a group nor a configuration.
                // UpdateGrid treats an empty id as a change anywhere and resynchronises the whole
                // flat table.
                string changedId = string.Empty;
                if (subNode is PM.Valorizations.Groups.IGroup)
                {
                    PM.Valorizations.Groups.IGroup group = subNode as PM.Valorizations.Groups.IGroup;
                    // RemoveGroup orphans the group's node row and removes its child rows.
                    // UpdateGrid then drops flat rows whose leaf row disappeared or lost its
                    // parent.
                    changedId = RemoveGroup(group, node.Path);
                }
                else if (subNode is PM.Valorizations.Configurations.IConfiguration)
                {
                    PM.Valorizations.Configurations.IConfiguration config = subNode as PM.Valorizations.Configurations.IConfiguration;
                    changedId = RemoveConfiguration(config, node.Path);
                }
                UpdateGrid(changedId);
                // Re-evaluates whether the parent node still has visible content, which does
                // something only when empty-node hiding is enabled.
                HideNodeWithNoChild(node);
            }
        }

        void nodeElement_OnNodeHideStatusChanged(PM.Valorizations.IElement node, PM.Valorizations.Attributes.IAttribute hiddenStatus)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeOnNodeToHide(nodeElement_OnNodeHideStatusChanged), node, hiddenStatus);
                return;
            }

            lock (this)
            {

                // Only groups and configurations map to node bars. A true hidden status adds the
                // node path's filter; a false one removes it and then reapplies empty-node hiding,
                // which can hide the node again when it has no visible child.
                if (node is PM.Valorizations.Groups.IGroup || node is PM.Valorizations.Configurations.IConfiguration)
                {
                    if (hiddenStatus.AsBoolean())
                    {
                        HideNode(node.Path);
                    }
                    else
                    {
                        ShowNode(node.Path);
                        HideNodeWithNoChild(node);
                    }
                }
            }
        }

        private void nodeElement_OnNodeSubNodeAdded(PM.Valorizations.IElement node, PM.Valorizations.IElement subNode)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeOnNodeSubNodeAdded(nodeElement_OnNodeSubNodeAdded), node, subNode);
                return;
            }

            lock (this)
            {
                string changedId = string.Empty;
                if (subNode is PM.Valorizations.Groups.IGroup)
                {
                    PM.Valorizations.Groups.IGroup group = subNode as PM.Valorizations.Groups.IGroup;
                    // AddGroup adds the node row, its whole subtree and its parameters to the node
                    // and leaf tables. UpdateGrid then copies any new leaves under the displayed
                    // root into the flat table.
                    changedId = AddGroup(group, node.Path);
                }
                else if (subNode is PM.Valorizations.Configurations.IConfiguration)
                {
                    PM.Valorizations.Configurations.IConfiguration config = subNode as PM.Valorizations.Configurations.IConfiguration;
                    changedId = AddConfiguration(config, node.Path);
                }
                UpdateGrid(changedId);
                HideNodeWithNoChild(node);
            }
        }

        private void nodeElement_OnNodeParameterRemoved(PM.Valorizations.IElement node, PM.Valorizations.Parameters.IParameter parameter)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeOnNodeParameterRemoved(nodeElement_OnNodeParameterRemoved), node, parameter);
                return;
            }

            lock (this)
            {
                // The leaf row is removed first; UpdateGrid then drops the matching flat row, and
                // the parent node's empty-node state is re-evaluated.
                string changedId = RemoveParameter(parameter, node.Path);
                UpdateGrid(changedId);
                HideNodeWithNoChild(node);
            }
        }

        private void nodeElement_OnNodeParameterAdded(PM.Valorizations.IElement node, PM.Valorizations.Parameters.IParameter parameter)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeOnNodeParameterAdded(nodeElement_OnNodeParameterAdded), node, parameter);
                return;
            }

            lock (this)
            {
                // The new parameter becomes a leaf row with its own cells. It reaches the grid
                // only if its path lies under the displayed root.
                string changedId = AddParameter(parameter, node.Path);
                UpdateGrid(changedId);
                HideNodeWithNoChild(node);
            }
        }

        private void nodeElement_OnNodeCleared(PM.Valorizations.IElement node)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeOnNodeCleared(nodeElement_OnNodeCleared), node);
                return;
            }

            lock (this)
            {
                // The cleared node's absolute path is rebuilt from its id and its parent's path,
                // so node.Parent must not be null. Only the rows whose parent is that path are
                // removed.
                string changedId = HierarchyLevelList._GetGroupAbsolutePath(node.Id, node.Parent.Path);
                ClearNode(changedId);
                UpdateGrid(changedId);
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Custom cells model are registered in the Grid. 
        /// </summary>
        /// <param name="customCellId">Unique ID associated to a specific cell model</param>
        /// <param name="customCellType">Type of the new model designated by this ID</param>
        public void RegisterCustomCellModel(string customCellId, Type customCellType)
        {
            GridCellModelBase newCellModel = null;
            try
            {
                // The model type needs a constructor that takes the grid model, since the instance
                // is created by reflection. If creation fails or the result is not a
                // GridCellModelBase, nothing is added, and any exception is swallowed.
                newCellModel = Activator.CreateInstance(customCellType, new object[] { this.TableModel.Rows.Model }) as GridCellModelBase;
                if (newCellModel != null)
                {
                    this.TableModel.CellModels.Add(customCellId, newCellModel);
                    m_customCellModels.Add(customCellId, customCellType);
                }
            }
            catch (Exception)
            {
                // Do Nothing
            }
        }

        public void SetBarsDefaultBlueTheme()
        {
            // Marshalled synchronously to the UI thread. The theme is written into the settings,
            // then pushed to the grid by ApplyTableStyle.
            if (this.InvokeRequired)
            {
                this.Invoke(new InvokeSetBarsDefaultTheme(SetBarsDefaultBlueTheme));
                return;
            }

            if (m_gridSetting != null)
            {
                m_gridSetting.SetDefaultBlueTheme();
                ApplyTableStyle();
            }
        }

        public void SetBarsDefaultOrangeTheme()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new InvokeSetBarsDefaultTheme(SetBarsDefaultOrangeTheme));
                return;
            }

            if (m_gridSetting != null)
            {
                m_gridSetting.SetDefaultOrangeTheme();
                ApplyTableStyle();
            }
        }

        public void SetBarsColors(global::Syncfusion.Windows.Forms.GridVisualStyles headerBarStyle, global::Syncfusion.Windows.Forms.Office2007ColorScheme scrollBarStyle, Color groupBarMainColor, Color groupBarDarkColor)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new InvokeSetBarsColors(SetBarsColors), headerBarStyle, scrollBarStyle, groupBarMainColor, groupBarDarkColor);
                return;
            }

            if (m_gridSetting != null)
            {
                // The grid back color and line color are passed through unchanged from the current
                // settings; only the bar and scrollbar styles change.
                m_gridSetting.SetGeneralStyles(headerBarStyle, scrollBarStyle, groupBarMainColor, groupBarDarkColor, m_gridSetting.GridBackColor, m_gridSetting.GridLineColor);
                ApplyTableStyle();
            }
        }

        public void ExpandAllGroups()
        {
            // Expands every record at every level, including node bars hidden by no filter.
            Table.ExpandAllRecords();
        }

        public void CollapseAllGroups()
        {
            // Any edit is cancelled and the current element cleared before collapsing, so no
            // editor is left on a row that collapses out of view.
            CancelEdit();
            Table.CurrentElement = null;
            Table.CollapseAllRecords();

            // When some groups are hidden the RootRow can be not expanded;
            // Get all Child in the Level 0
            if (Table.Elements.Count > 0)
            {
                // Re-expanding the level-0 record rows leaves the root bar open with its
                // first-level nodes collapsed.
                foreach (Element element in Table.Elements)
                {
                    if (element is GridRecordRow)
                    {
                        Record record = Element.GetRecord(element);
                        record.IsExpanded = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called to register functions which perform some action before the StateTransition method is called
        /// </summary>
        /// <param name="handlerToRegister">A function which returns void and accept a sender and a StateTransitionEventArgs in parameter.
        /// The 1st parameter is the sender of the event and the 2nd the event arguments.
        /// It corresponds to del = (sender, e) => {};</param>
        public void RegisterFunctionOnBeforeStateTransition(EventHandler<StateTransitionEventArgs> handlerToRegister)
        {
            if (null != handlerToRegister)
            {
                // Combining with a null current delegate yields just the new handler. Registering
                // the same handler twice makes it run twice per transition.
                this.m_beforeStateTransitionHandler = (System.EventHandler<StateTransitionEventArgs>)
                        System.Delegate.Combine(this.m_beforeStateTransitionHandler, handlerToRegister);
            }
        }

        /// <summary>
        /// Called to unregister functions which perform some action before the StateTransition method is called
        /// If you are not using the garbage collector, you need to call this method in order to 
        /// prevent the CellElement to consider it.
        /// </summary>
        /// <param name="handlerToUnregister">A function which returns void and accept a sender and a StateTransitionEventArgs in parameter.
        /// The 1st parameter is the sender of the event and the 2nd the event arguments.
        /// It corresponds to del = (sender, e) => {};</param>
        public void UnregisterFunctionOnBeforeStateTransition(EventHandler<StateTransitionEventArgs> handlerToUnregister)
        {
            if (null != handlerToUnregister)
            {
                // Delegate.Remove drops the last occurrence of the handler; removing one that was
                // never registered leaves the list unchanged.
                this.m_beforeStateTransitionHandler = (System.EventHandler<StateTransitionEventArgs>)
                        System.Delegate.Remove(this.m_beforeStateTransitionHandler, handlerToUnregister);
            }
        }

        /// <summary>
        /// Called to register functions which perform some action after the StateTransition method is called
        /// </summary>
        /// <param name="handlerToRegister">A function which returns void and accept a sender and a StateTransitionEventArgs in parameter.
        /// The 1st parameter is the sender of the event and the 2nd the event arguments.
        /// It corresponds to del = (sender, e) => {};</param>
        public void RegisterFunctionOnAfterStateTransition(EventHandler<StateTransitionEventArgs> handlerToRegister)
        {
            if (null != handlerToRegister)
            {
                this.m_afterStateTransitionHandler = (System.EventHandler<StateTransitionEventArgs>)
                        System.Delegate.Combine(this.m_afterStateTransitionHandler, handlerToRegister);
            }
        }

        /// <summary>
        /// Called to unregister functions which perform some action after the StateTransition method is called
        /// If you are not using the garbage collector, you need to call this method in order to 
        /// prevent the CellElement to consider it.
        /// </summary>
        /// <param name="handlerToUnregister">A function which returns void and accept a sender and a StateTransitionEventArgs in parameter.
        /// The 1st parameter is the sender of the event and the 2nd the event arguments.
        /// It corresponds to del = (sender, e) => {};</param>
        public void UnregisterFunctionOnAfterStateTransition(EventHandler<StateTransitionEventArgs> handlerToUnregister)
        {
            if (null != handlerToUnregister)
            {
                this.m_afterStateTransitionHandler = (System.EventHandler<StateTransitionEventArgs>)
                        System.Delegate.Remove(this.m_afterStateTransitionHandler, handlerToUnregister);
            }
        }

        /// <summary>
        /// Finds the next or previous cell whose display text contains dataValue, selects it and
        /// scrolls to it. The state kept from the previous call makes repeated calls step through
        /// the matches one after another.
        /// </summary>
        public bool Search(string dataValue, string columnName, eSearchWay way)
        {

            bool result = false;
            lock (this)
            {
                if (GridBuilt)
                {
                    // startIndex is the first leaf record to examine and endIndex the step: +1 for
                    // Next, -1 for Previous.
                    int startIndex = 0;
                    int endIndex = 1;
                    List<global::Syncfusion.Windows.Forms.Grid.Grouping.GridRecord> recordList = null;
                    GridVisibleColumnDescriptorCollection columns = m_gridDescriptor.GetColumnsOrder();

                    bool searchInSpecificColumn = true;
                    // An empty column name, or one that is not currently visible, makes the search
                    // run across all visible columns in display order.
                    if (String.IsNullOrEmpty(columnName) || !columns.Contains(columnName))
                    {
                        searchInSpecificColumn = false;
                    }

                    if (way == eSearchWay.Previous)
                    {
                        endIndex = -endIndex;
                    }

                    // A search is continued when the value and column match the last call and the
                    // last hit row still exists. The record list is rebuilt, the last hit's
                    // position is found, and the search starts one step past it.
                    if (m_flatTable.ContainsRow(m_currentSearchItemId) && m_currentSearch.SameParameters(dataValue, columnName))
                    {
                        m_flatTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(m_currentSearchItemId) + "'");
                        startIndex = GetLeafRecordList(this.Table.Records, m_currentSearchItemId, ref recordList) + endIndex;

                        // When searching across columns and the last hit was not in the last
                        // visible column, the step is undone so the same row is searched again
                        // after that column. For example, with 4 columns and the last hit at index
                        // 1, the search resumes on that row at index 2.
                        if (!searchInSpecificColumn && !String.IsNullOrEmpty(m_currentSearchColumnName))
                        {
                            if (columns.IndexOf(m_currentSearchColumnName) < columns.Count - 1)
                            {
                                startIndex -= endIndex;
                            }
                            else
                            {
                                m_currentSearchColumnName = String.Empty;
                            }
                        }
                    }
                    else
                    {
                        // A new search resets the state and starts at index 0 for Next, or at the
                        // last record (Count - 1) for Previous.
                        m_currentSearch = new SearchParameters(dataValue, columnName);
                        m_currentSearchColumnName = String.Empty;
                        GetLeafRecordList(this.Table.Records, ref recordList);
                        if (way == eSearchWay.Previous)
                        {
                            startIndex = recordList.Count + endIndex;
                        }
                    }

                    // lastIndex is the last index to visit: Count - 1 for Next and 0 for Previous.
                    // The loop stops one step past it or at the first hit; with 5 records,
                    // searching Previous from index 4 visits 4, 3, 2, 1 and 0.
                    int lastIndex;
                    if (way == eSearchWay.Next)
                    {
                        lastIndex = recordList.Count - endIndex;
                    }
                    else
                    {
                        lastIndex = 0;
                    }

                    for (int i = startIndex; !result && i != lastIndex + endIndex; i = i + endIndex)
                    {

                        global::Syncfusion.Windows.Forms.Grid.Grouping.GridRecord record = recordList[i];

                        string rowId = String.Empty;
                        if (record.PrimaryKeys.Length > 0)
                        {
                            rowId = record.PrimaryKeys[0].ToString();
                        }

                        System.Data.DataRow row = m_flatTable.FindRow(rowId);
                        if (row != null)
                        {
                            RowCellDictionary rowDictionary = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;

                            // The row's item id is stored for every row visited, not only for
                            // hits, and is cleared after the loop if nothing matched.
                            m_currentSearchItemId = row["ExtPSGridGrouping_ItemId"] as String;

                            if (!searchInSpecificColumn)
                            {
                                bool flag = false;
                                // The flag skips columns up to and including
                                // m_currentSearchColumnName, so a continued search resumes in the
                                // next column. With no current column, every column is tested from
                                // the first.
                                foreach (GridVisibleColumnDescriptor columnDescriptor in columns)
                                {
                                    if (!flag)
                                    {
                                        if (String.IsNullOrEmpty(m_currentSearchColumnName))
                                        {
                                            flag = true;
                                        }
                                        else
                                        {
                                            if (columnDescriptor.Name != m_currentSearchColumnName)
                                            {
                                                continue;
                                            }
                                            else
                                            {
                                                flag = true;
                                                continue;
                                            }
                                        }
                                    }

                                    m_currentSearchColumnName = columnDescriptor.Name;
                                    result = SearchSelectCurrentCell(record, rowDictionary, dataValue);
                                    if (result)
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                m_currentSearchColumnName = columnName;
                                result = SearchSelectCurrentCell(record, rowDictionary, dataValue);
                            }

                            // A row without a hit resets the column, so the next row is scanned
                            // from its first column.
                            if (!result)
                            {
                                m_currentSearchColumnName = String.Empty;
                            }
                            else
                            {
                                // Collapsed parent records of the hit are expanded so that the row
                                // exists on screen. Scrolling is repeated only when something was
                                // expanded, since SearchSelectCurrentCell has already scrolled.
                                if (ExpandAllParentRecords(this.Table.Records, rowId))
                                {
                                    this.TableControl.ScrollInView(record);
                                }
                            }
                        }
                    }
                }
            }

            // Clearing the item id on a miss makes the next call start a fresh search instead of
            // continuing.
            if (!result)
            {
                m_currentSearchItemId = String.Empty;
            }

            return result;
        }

        public ColumnDescriptorCollection GetColumns()
        {
            // Lists every configured column in settings order, whether hidden or not. Without
            // settings the list is empty.
            ColumnDescriptorCollection columns = new ColumnDescriptorCollection();
            if (m_gridSetting != null)
            {
                foreach (ColumnSetting column in m_gridSetting.ColumnSettings)
                {
                    columns.Add(new ColumnDescriptor(column.Id, column.Label));
                }
            }
            return columns;
        }

        public ColumnDescriptorCollection GetColumnOrder()
        {
            // Lists the visible columns in on-screen order. Visible columns without a matching
            // setting are left out.
            ColumnDescriptorCollection columnOrder = new ColumnDescriptorCollection();
            if (m_gridDescriptor != null)
            {
                GridVisibleColumnDescriptorCollection visibleColumns = m_gridDescriptor.GetColumnsOrder();
                foreach (GridVisibleColumnDescriptor visibleColumn in visibleColumns)
                {
                    ColumnSetting columnSetting = m_gridSetting.GetColumnSetting(visibleColumn.Name);
                    if (columnSetting != null)
                    {
                        columnOrder.Add(new ColumnDescriptor(columnSetting.Id, columnSetting.Label, columnSetting.Searchable));
                    }
                }
            }
            return columnOrder;
        }

        public void SetColumnOrder(ColumnDescriptorCollection columnOrder)
        {
            if (m_gridSetting != null && m_gridDescriptor != null && columnOrder != null)
            {
                // Ids without a column setting are dropped. Columns missing from the list are left
                // out of the visible order, but their Hidden flag is not changed here.
                GridVisibleColumnDescriptorCollection newColumnOrder = new GridVisibleColumnDescriptorCollection();
                foreach (ColumnDescriptor column in columnOrder)
                {
                    ColumnSetting colSetting = m_gridSetting.GetColumnSetting(column.Id);
                    if (colSetting != null)
                    {
                        newColumnOrder.Add(colSetting.Id);
                    }
                }
                m_gridDescriptor.SetColumnsOrder(newColumnOrder);
            }
        }

        public void HideColumn(string columnName)
        {
            if (m_gridDescriptor != null)
            {
                GridVisibleColumnDescriptorCollection visibleColumns = m_gridDescriptor.GetColumnsOrder();
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                // Only a currently visible column is removed from the order. Columns are then
                // resized to the client width so the rest fill the space.
                if (visibleColumns.Contains(columnName))
                {
                    if (colSetting != null)
                    {
                        colSetting.Hidden = true;
                    }
                    visibleColumns.Remove(columnName);
                    m_gridDescriptor.SetColumnsOrder(visibleColumns);
                    m_gridDescriptor.ResizeAllColumns(this.ClientSize.Width);
                }
            }
        }

        public void ShowColumn(string columnName)
        {
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                GridVisibleColumnDescriptorCollection visibleColumns = m_gridDescriptor.GetColumnsOrder();
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                if (colSetting != null && !visibleColumns.Contains(columnName))
                {
                    colSetting.Hidden = false;
                    // ColumnNumber is used as a 1-based position: 0 inserts at the front, and a
                    // number at or beyond the current count appends. For example, with visible
                    // columns A, B, C and ColumnNumber 2, the column is inserted at index 1.
                    if (colSetting.ColumnNumber < visibleColumns.Count)
                    {
                        if (colSetting.ColumnNumber > 0)
                        {
                            visibleColumns.Insert(colSetting.ColumnNumber - 1, columnName);
                        }
                        else
                        {
                            visibleColumns.Insert(colSetting.ColumnNumber, columnName);
                        }
                    }
                    else
                    {
                        visibleColumns.Add(columnName);
                    }
                    m_gridDescriptor.SetColumnsOrder(visibleColumns);
                    m_gridDescriptor.ResizeAllColumns(this.ClientSize.Width);
                }
            }
            else if (m_gridSetting != null)
            {
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                if (colSetting != null)
                {
                    colSetting.Hidden = false;
                }
            }
        }

        public void ResizeAllColumns()
        {
            if (m_gridDescriptor != null)
            {
                m_gridDescriptor.ResizeAllColumns(this.ClientSize.Width);
            }
        }

        public void SetColumnHeader(string columnId, string columnHeader)
        {
            // An empty header text is ignored. The label is updated in the settings and, when a
            // descriptor exists, in the grid header.
            if (m_gridSetting != null && !string.IsNullOrEmpty(columnHeader))
            {
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnId);
                if (colSetting != null)
                {
                    colSetting.Label = columnHeader;
                    if (m_gridDescriptor != null)
                    {
                        m_gridDescriptor.SetColumnHeader(columnId, columnHeader);
                    }
                }
            }
        }

        public void SetColumnReadOnlyState(string columnName, bool bReadOnly)
        {
            if (m_gridSetting != null)
            {
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                if (colSetting != null)
                {
                    colSetting.IsReadOnly = bReadOnly;
                }
            }
        }

        public void SuspendEditing()
        {
            // Records each column's read-only flag and then makes every column read-only. Call it
            // once per ResumeEditing, because a second call would record the forced flags as the
            // originals.
            m_previousReadOnlyStates.Clear();
            foreach (ColumnDescriptor desc in GetColumns())
            {
                ColumnSetting settings = m_gridSetting.GetColumnSetting(desc.Id);
                m_previousReadOnlyStates.Add(desc.Id, settings.IsReadOnly);
                if (!settings.IsReadOnly)
                {
                    settings.IsReadOnly = true;
                }
            }
        }

        public void ResumeEditing()
        {
            foreach (ColumnDescriptor desc in GetColumns())
            {
                // Only columns recorded as editable are switched back; columns that were read-only
                // before stay read-only. The saved flags are not cleared.
                if (m_previousReadOnlyStates.ContainsKey(desc.Id))
                {
                    ColumnSetting settings = m_gridSetting.GetColumnSetting(desc.Id);
                    if (!m_previousReadOnlyStates[desc.Id])
                    {
                        settings.IsReadOnly = false;
                    }
                }
            }
        }

        public ColumnDescriptorCollection GetHiddenColumns()
        {
            ColumnDescriptorCollection hiddenColumns = new ColumnDescriptorCollection();
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                // A column counts as hidden when it is absent from the descriptor's visible order,
                // regardless of its Hidden flag.
                GridVisibleColumnDescriptorCollection visibleColumns = m_gridDescriptor.GetColumnsOrder();
                foreach (ColumnSetting column in m_gridSetting.ColumnSettings)
                {
                    if (!visibleColumns.Contains(column.Id))
                    {
                        hiddenColumns.Add(new ColumnDescriptor(column.Id, column.Label));
                    }
                }
            }
            return hiddenColumns;
        }

        public void ShowAllColumns()
        {
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                // Resets the visible order to settings order, clearing every Hidden flag and
                // discarding any custom arrangement.
                GridVisibleColumnDescriptorCollection visibleColumns = new GridVisibleColumnDescriptorCollection();
                foreach (ColumnSetting column in m_gridSetting.ColumnSettings)
                {
                    column.Hidden = false;
                    visibleColumns.Add(column.Id);
                }
                m_gridDescriptor.SetColumnsOrder(visibleColumns);
            }
        }

        public void SortColumn(string columnName, eColumnSortDirection direction)
        {
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                SortColumnDescriptorCollection sortedColumns = m_gridDescriptor.GetSortedColumn();
                ColumnSetting colSetting = m_gridSetting.GetColumnSetting(columnName);
                if (colSetting != null)
                {
                    // None removes the column from the sort list. Ascending or Descending adds it
                    // if needed and sets its direction. Unknown column ids change nothing.
                    if (direction == eColumnSortDirection.None)
                    {
                        if (sortedColumns.Contains(columnName))
                        {
                            sortedColumns.Remove(columnName);
                        }
                    }
                    else
                    {
                        if (!sortedColumns.Contains(columnName))
                        {
                            sortedColumns.Add(columnName);
                        }
                        if (direction == eColumnSortDirection.Ascending)
                        {
                            sortedColumns[columnName].SortDirection = ListSortDirection.Ascending;
                        }
                        else
                        {
                            sortedColumns[columnName].SortDirection = ListSortDirection.Descending;
                        }
                    }
                    m_gridDescriptor.SetSortedColumn(sortedColumns);
                }
            }
        }

        public void SetColumnFilters(Dictionary<string, string> filters)
        {
            // One Equals filter per entry is added on top of the existing record filters,
            // including the item-id filters that hide rows.
            RecordFilterDescriptorCollection recordFilters = null;
            if (m_gridDescriptor != null)
            {
                recordFilters = m_gridDescriptor.GetRecordFilters();
            }
            if (recordFilters == null)
            {
                recordFilters = new RecordFilterDescriptorCollection();
            }
            if (filters != null)
            {
                foreach (KeyValuePair<string, string> item in filters)
                {
                    recordFilters.Add(item.Key, FilterCompareOperator.Equals, item.Value);
                }
            }
            if (m_gridDescriptor != null)
            {
                m_gridDescriptor.SetRecordFilters(recordFilters);
            }
        }

        public CellDescriptorCollection GetSelectedCells()
        {
            CellDescriptorCollection cellDescriptors = new CellDescriptorCollection();
            if (m_flatTable != null)
            {
                // Only selected cells with both a row path and a column id are reported.
                foreach (SelectedCellIdentity cell in m_flatTable.SelectedCellRange)
                {
                    string rowId = cell.CellElement.RowId;
                    string colId = cell.CellElement.ColId;
                    if (rowId != null && colId != null)
                    {
                        cellDescriptors.Add(new CellDescriptor(rowId, colId));
                    }
                }
            }
            return cellDescriptors;
        }

        public void SetSelectedCells(CellDescriptorCollection selectedCells)
        {
            if (m_flatTable != null && selectedCells != null)
            {
                bool firstLaunch = true;
                // An empty collection clears the selection. The first matched cell is selected
                // with no modifier, replacing the selection, and each later one with Control,
                // adding to it. Cells whose row or column is not found are skipped and do not use
                // up the first slot.
                if (selectedCells.Count == 0)
                {
                    m_flatTable.SelectCell(new SelectedCellIdentity(), m_gridSetting.MultiSelection);
                }
                foreach (CellDescriptor cell in selectedCells)
                {
                    DataRow row = m_flatTable.FindRow(cell.RowId);
                    if (row != null)
                    {
                        RowCellDictionary rowDictionary = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                        if (rowDictionary.Dictionary.ContainsKey(cell.ColumnId))
                        {
                            Keys keys = Keys.Control;
                            if (firstLaunch)
                            {
                                keys = Keys.None;
                                firstLaunch = false;
                            }

                            lock (this)
                            {
                                m_flatTable.SelectCell(new SelectedCellIdentity(rowDictionary.Dictionary[cell.ColumnId]),
                                                       keys,
                                                       m_gridSetting.MultiSelection);
                            }
                        }
                    }
                }
            }
        }

        public RowDescriptorCollection GetRows()
        {
            RowDescriptorCollection rows = new RowDescriptorCollection();
            if (m_flatTable != null)
            {
                // The descriptors come from the flat table, so only rows under the displayed root
                // are listed.
                rows = m_flatTable.RowDescriptors;
            }
            return rows;
        }

        public void ShowAllRows()
        {
            if (m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetRecordFilters();
                // Every item-id filter is removed, which is how HideRow hides rows; other column
                // filters stay in place.
                while (recordFilters.Contains("ExtPSGridGrouping_ItemId"))
                {
                    recordFilters.Remove("ExtPSGridGrouping_ItemId");
                }
                m_gridDescriptor.SetRecordFilters(recordFilters);
            }
        }

        public void HideRow(RowDescriptor rowDesc)
        {
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetRecordFilters();
                // A row is hidden by a NotEquals filter on its item id. Ids not in the flat table
                // are ignored, and an existing filter is never added twice.
                if (m_flatTable.ContainsRow(rowDesc.Id))
                {
                    RecordFilterDescriptor filter = null;
                    if (!IsRecordFiltered(recordFilters, rowDesc.Id, out filter))
                    {
                        recordFilters.Add("ExtPSGridGrouping_ItemId", FilterCompareOperator.NotEquals, rowDesc.Id);
                        m_gridDescriptor.SetRecordFilters(recordFilters);
                    }
                }
            }
        }

        public void HideRow(string rowName)
        {
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetRecordFilters();
                // Every flat row with that name is hidden, so a parameter name that appears under
                // several groups hides all of them. The name is escaped for the filter expression.
                DataRow[] rows = m_flatTable.InnerTable.Select("ExtPSGridGrouping_Name = '" + EscapeFilterValue(rowName) + "'");
                foreach (DataRow row in rows)
                {
                    RecordFilterDescriptor filter = null;
                    if (!IsRecordFiltered(recordFilters, row["ExtPSGridGrouping_ItemId"] as string, out filter))
                    {
                        recordFilters.Add("ExtPSGridGrouping_ItemId", FilterCompareOperator.NotEquals, row["ExtPSGridGrouping_ItemId"]);
                    }
                }
                m_gridDescriptor.SetRecordFilters(recordFilters);
            }
        }

        public void ShowRow(RowDescriptor rowDesc)
        {
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetRecordFilters();
                if (m_flatTable.ContainsRow(rowDesc.Id))
                {
                    RecordFilterDescriptor filter = null;
                    // Removes the row's item-id filter if present and then reapplies the
                    // collection.
                    if (IsRecordFiltered(recordFilters, rowDesc.Id, out filter))
                    {
                        recordFilters.Remove(filter);
                    }
                    m_gridDescriptor.SetRecordFilters(recordFilters);
                }
            }
        }

        public void ShowRow(string rowName)
        {
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetRecordFilters();
                // Filters to remove are collected first and removed after the loop, because a
                // collection cannot be changed while it is being enumerated.
                RecordFilterDescriptorCollection descriptorsToRemove = new RecordFilterDescriptorCollection();
                DataRow[] rows = m_flatTable.InnerTable.Select("ExtPSGridGrouping_Name = '" + EscapeFilterValue(rowName) + "'");
                Dictionary<string, DataRow> rowsToShow = new Dictionary<string, DataRow>();
                foreach (DataRow row in rows)
                {
                    rowsToShow.Add(row["ExtPSGridGrouping_ItemId"] as string, row);
                }
                foreach (RecordFilterDescriptor descriptor in recordFilters)
                {
                    if (descriptor.Name == "ExtPSGridGrouping_ItemId" && descriptor.Conditions.Count > 0 &&
                        rowsToShow.ContainsKey(descriptor.Conditions[0].CompareText))
                    {
                        descriptorsToRemove.Add(descriptor);
                    }
                }
                foreach (RecordFilterDescriptor descriptor in descriptorsToRemove)
                {
                    recordFilters.Remove(descriptor);
                }
                m_gridDescriptor.SetRecordFilters(recordFilters);
            }
        }

        public RowDescriptorCollection GetHiddenRows()
        {
            RowDescriptorCollection idList = new RowDescriptorCollection();
            if (m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetRecordFilters();
                foreach (RecordFilterDescriptor filter in recordFilters)
                {
                    // Reads back the compare text of each item-id filter in the row filter
                    // collection; hidden nodes use a separate collection.
                    if (filter.Name == "ExtPSGridGrouping_ItemId" && filter.Conditions.Count > 0)
                    {
                        idList.Add(new RowDescriptor(filter.Conditions[0].CompareText));
                    }
                }
            }
            return idList;
        }

        public void ReloadRowData(RowDescriptor rowDesc, List<string> columnIdList)
        {
            DataRow row = m_flatTable.FindRow(rowDesc.Id);
            if (row != null)
            {
                RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                foreach (ColumnSetting colSet in m_gridSetting.ColumnSettings)
                {
                    // A null column list updates every column; otherwise only the listed ids.
                    // UpdateAttributes is called on each chosen cell of the row.
                    if ((columnIdList == null) || (columnIdList.Contains(colSet.Id)))
                    {
                        dict.Dictionary[colSet.Id].UpdateAttributes();
                    }
                }
            }
        }

        public void ReloadRowData(string rowName, List<string> columnIdList)
        {
            // Every flat row with that name is updated, so rows outside the displayed root are not
            // touched.
            DataRow[] rows = m_flatTable.InnerTable.Select("ExtPSGridGrouping_Name = '" + EscapeFilterValue(rowName) + "'");
            foreach (DataRow row in rows)
            {
                RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                foreach (ColumnSetting colSet in m_gridSetting.ColumnSettings)
                {
                    if ((columnIdList == null) || (columnIdList.Contains(colSet.Id)))
                    {
                        dict.Dictionary[colSet.Id].UpdateAttributes();
                    }
                }
            }
        }

        public void SetRowsReadOnlyState(List<string> rowNameList, List<string> columnIdList, bool isReadOnly)
        {
            List<DataRow> rows = new List<DataRow>();
            // Rows are matched by name in the flat table only. rowNameList must not be null, while
            // a null column list means all columns.
            foreach (string rowName in rowNameList)
            {
                DataRow[] rowSel = m_flatTable.InnerTable.Select("ExtPSGridGrouping_Name = '" + EscapeFilterValue(rowName) + "'");
                if (rowSel.Length > 0)
                {
                    rows.AddRange(rowSel);
                }
            }
            foreach (DataRow row in rows)
            {
                RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                foreach (ColumnSetting colSet in m_gridSetting.ColumnSettings)
                {
                    if ((columnIdList == null) || (columnIdList.Contains(colSet.Id)))
                    {
                        dict.Dictionary[colSet.Id].SetReadOnlyState(isReadOnly);
                    }
                }
            }
        }

        public void ReloadAllRowsData()
        {
            // Calls UpdateAttributes on every cell of every displayed row.
            foreach (DataRow row in m_flatTable.InnerTable.Rows)
            {
                RowCellDictionary dict = row["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                foreach (ColumnSetting colSet in m_gridSetting.ColumnSettings)
                {
                    dict.Dictionary[colSet.Id].UpdateAttributes();
                }
            }
        }

        public void HideNode(RowDescriptor nodeDesc)
        {
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                // Node hiding uses the node filter collection, separate from the row filters. The
                // id must exist in m_nodeTable.
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetNodeRecordFilters();
                if (m_nodeTable.ContainsRow(nodeDesc.Id))
                {
                    RecordFilterDescriptor filter = null;
                    if (!IsRecordFiltered(recordFilters, nodeDesc.Id, out filter))
                    {
                        recordFilters.Add("ExtPSGridGrouping_ItemId", FilterCompareOperator.NotEquals, nodeDesc.Id);
                        m_gridDescriptor.SetNodeRecordFilters(recordFilters);
                    }
                }
            }
        }

        public void HideNode(string nodeName)
        {
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetNodeRecordFilters();
                // Rows are matched on ExtPSGridGrouping_ItemId, the node's absolute path, which is
                // what callers such as HideNodeWithNoChild and the hide-status handler pass in.
                DataRow[] rows = m_nodeTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(nodeName) + "'");
                foreach (DataRow row in rows)
                {
                    RecordFilterDescriptor filter = null;
                    if (!IsRecordFiltered(recordFilters, row["ExtPSGridGrouping_ItemId"] as string, out filter))
                    {
                        recordFilters.Add("ExtPSGridGrouping_ItemId", FilterCompareOperator.NotEquals, row["ExtPSGridGrouping_ItemId"]);
                    }
                }
                m_gridDescriptor.SetNodeRecordFilters(recordFilters);
            }
        }

        public void ShowNode(RowDescriptor nodeDesc)
        {
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetNodeRecordFilters();
                // Removes the node's item-id filter if present and then reapplies the node
                // filters.
                if (m_nodeTable.ContainsRow(nodeDesc.Id))
                {
                    RecordFilterDescriptor filter = null;
                    if (IsRecordFiltered(recordFilters, nodeDesc.Id, out filter))
                    {
                        recordFilters.Remove(filter);
                    }
                    m_gridDescriptor.SetNodeRecordFilters(recordFilters);
                }
            }
        }

        public void ShowNode(string nodeName)
        {
            if (m_flatTable != null && m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetNodeRecordFilters();
                RecordFilterDescriptorCollection descriptorsToRemove = new RecordFilterDescriptorCollection();
                // Matching is on the item id, the node path. Filters are collected first and
                // removed after the loop.
                DataRow[] rows = m_nodeTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(nodeName) + "'");
                Dictionary<string, DataRow> nodesToShow = new Dictionary<string, DataRow>();
                foreach (DataRow row in rows)
                {
                    nodesToShow.Add(row["ExtPSGridGrouping_ItemId"] as string, row);
                }
                foreach (RecordFilterDescriptor descriptor in recordFilters)
                {
                    if (descriptor.Name == "ExtPSGridGrouping_ItemId" && descriptor.Conditions.Count > 0 &&
                        nodesToShow.ContainsKey(descriptor.Conditions[0].CompareText))
                    {
                        descriptorsToRemove.Add(descriptor);
                    }
                }
                foreach (RecordFilterDescriptor descriptor in descriptorsToRemove)
                {
                    recordFilters.Remove(descriptor);
                }
                m_gridDescriptor.SetNodeRecordFilters(recordFilters);
            }
        }

        public void ShowAllNodes()
        {
            if (m_gridDescriptor != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetNodeRecordFilters();
                // Every item-id filter on nodes is removed; other node filters stay.
                while (recordFilters.Contains("ExtPSGridGrouping_ItemId"))
                {
                    recordFilters.Remove("ExtPSGridGrouping_ItemId");
                }
                m_gridDescriptor.SetNodeRecordFilters(recordFilters);
            }
        }

        public RowDescriptorCollection GetHiddenNodes()
        {
            RowDescriptorCollection idList = new RowDescriptorCollection();
            if (m_gridDescriptor != null)
            {
                // Reads back the compare text of each item-id filter on nodes.
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetNodeRecordFilters();
                foreach (RecordFilterDescriptor filter in recordFilters)
                {
                    if (filter.Name == "ExtPSGridGrouping_ItemId" && filter.Conditions.Count > 0)
                    {
                        idList.Add(new RowDescriptor(filter.Conditions[0].CompareText));
                    }
                }
            }
            return idList;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Escape a value to be used inside a quoted DataTable filter expression
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeFilterValue(string value)
        {
            // Doubles single quotes so a value inside a quoted DataTable.Select expression stays
            // one literal; for example a'b becomes a''b. A null value passes through as null.
            return value == null ? null : value.Replace("'", "''");
        }

        private bool IsThereVisibleNodeOnFirstLevel()
        {
            bool result = false;
            // A node counts as first-level when the displayed group or configuration returns it as
            // a direct sub-node by ElementId. It counts as visible when the row filters hold no
            // item-id filter for it. The result is false when the displayed element is neither a
            // group nor a configuration.
            if (m_gridDescriptor != null && this.m_selectedDisplayedDataSet != null)
            {
                RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetRecordFilters();
                RecordFilterDescriptor filter = null;

                if (this.m_selectedDisplayedDataSet is PM.Valorizations.Groups.IGroup)
                {
                    foreach (DataRow node in m_nodeTable.InnerTable.Rows)
                    {
                        // Browse the row itself an nodes list of the row
                        NodeElement nodeElmt = node["ExtPSGridGrouping_NodeElement"] as NodeElement;
                        if (nodeElmt != null)
                        {
                            PM.Valorizations.Groups.IGroup subGroup = ((PM.Valorizations.Groups.IGroup)this.m_selectedDisplayedDataSet).GetSubgroup(nodeElmt.ElementId);
                            if ((subGroup != null) && (!IsRecordFiltered(recordFilters, nodeElmt.Id, out filter)))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
                else if (this.m_selectedDisplayedDataSet is PM.Valorizations.Configurations.IConfiguration)
                {
                    foreach (DataRow node in m_nodeTable.InnerTable.Rows)
                    {
                        // Browse the row itself an nodes list of the row
                        NodeElement nodeElmt = node["ExtPSGridGrouping_NodeElement"] as NodeElement;
                        if (nodeElmt != null)
                        {
                            PM.Valorizations.Configurations.IConfiguration config = ((PM.Valorizations.Configurations.IConfiguration)this.m_selectedDisplayedDataSet).GetSubConfiguration(nodeElmt.ElementId);
                            if ((config != null) && (!IsRecordFiltered(recordFilters, nodeElmt.Id, out filter)))
                            {
                                result = true;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Hide the node (group or configuration) if it has no visible child
        /// </summary>
        /// <param name="node"></param>
        private void HideNodeWithNoChild(PM.Valorizations.IElement node)
        {
            // Dispatches to the group or configuration overload, and only when empty-node hiding
            // is enabled. A null node or another element type does nothing.
            if (hideNodeWithNoChild && node is PM.Valorizations.Groups.IGroup)
            {
                HideNodeWithNoChild(node as PM.Valorizations.Groups.IGroup);
            }
            else if (hideNodeWithNoChild && node is PM.Valorizations.Configurations.IConfiguration)
            {
                HideNodeWithNoChild(node as PM.Valorizations.Configurations.IConfiguration);
            }
        }

        /// <summary>
        /// Recursively hide the group and its sub groups which have no visible child
        /// </summary>
        /// <param name="group"></param>
        /// <returns>True if the group is hidden</returns>
        private bool HideNodeWithNoChild(PM.Valorizations.Groups.IGroup group)
        {
            // A group whose HideGroupStatus attribute is true is left as it is and reported as not
            // hidden by this pass.
            PM.Valorizations.Attributes.IAttribute hideGroupStatus = group.GetAttribute("HideGroupStatus");
            if (hideGroupStatus != null)
            {
                if (hideGroupStatus.AsBoolean())
                {
                    return false;
                }
            }

            IList<PM.Valorizations.Groups.IGroup> subGroups = group.GetSubgroups();
            IList<PM.Valorizations.Parameters.IParameter> parameters = group.GetParameters();
            // True only when the group has parameters and at least one of them is not flagged
            // hidden by the column's hide-row element.
            bool hasVisibleParameters = parameters.Count > 0;
            bool hasSubGroups = subGroups.Count > 0;
            if (hasVisibleParameters)
            {
                hasVisibleParameters &= GetParameterHiddenStatus(parameters);
            }

            // A group with no sub-groups and no visible parameter is hidden at once.
            if (!hasSubGroups && !hasVisibleParameters)
            {
                HideNode(group.Path);
                return true;
            }

            // With visible parameters, the node is shown unless its NodeElement's hide status says
            // otherwise. The lookup must find exactly one node row.
            if (hasVisibleParameters)
            {
                DataRow[] rows = m_nodeTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(group.Path) + "'");
                if (rows.Length == 1 && !((NodeElement)rows[0]["ExtPSGridGrouping_NodeElement"]).HideNodeStatus)
                {
                    ShowNode(group.Path);
                }
            }

            // Starts true, so a group without visible parameters whose sub-groups all report
            // hidden is hidden too. For example, a group with an empty sub-group A and a sub-group
            // B whose parameters are all hidden: both return true, so the group hides as well.
            bool allSubGroupsHidden = true;
            foreach (PM.Valorizations.Groups.IGroup subGroup in subGroups)
            {
                bool subGroupHidden = HideNodeWithNoChild(subGroup);
                allSubGroupsHidden &= subGroupHidden;
            }

            if (allSubGroupsHidden && !hasVisibleParameters)
            {
                HideNode(group.Path);
                return true;
            }

            // In every other case the node filter is removed, which can undo a hide set by an
            // earlier pass.
            ShowNode(group.Path);
            return false;
        }

        /// <summary>
        /// Returns true if at least one of the parameters is not hidden,
        /// regarding the hide row element defined in the column settings
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        private bool GetParameterHiddenStatus(IList<PM.Valorizations.Parameters.IParameter> parameters)
        {
            // The hide-row element comes from the first column setting that names one: either an
            // attribute of the parameter, or a property of the parameter's edit attribute. The
            // result is true as soon as one parameter's element reads false. When no column names
            // an element it is false.
            bool hasVisibleParameter = false;
            eElementType elementType = eElementType.Property;
            PM.Valorizations.Attributes.IAttribute hideAttribute = null;

            foreach (ColumnSetting columnSetting in m_gridSetting.ColumnSettings)
            {
                attrName = columnSetting.HideRowElementName;
                if (!string.IsNullOrEmpty(attrName))
                {
                    elementType = columnSetting.HideRowElementType;
                    if (elementType == eElementType.Property)
                    {
                        editAttrName = columnSetting.EditParamAttribName;
                    }
                    break;
                }
            }

            foreach (PM.Valorizations.Parameters.IParameter parameter in parameters)
            {
                if (elementType == eElementType.Attribute && !string.IsNullOrEmpty(attrName))
                {
                    hideAttribute = parameter.GetAttribute(attrName);
                }
                else if (elementType == eElementType.Property && !string.IsNullOrEmpty(attrName) && !string.IsNullOrEmpty(editAttrName))
                {
                    hideAttribute = parameter.GetAttribute(editAttrName).GetProperty(attrName);
                }

                if (hideAttribute != null)
                {
                    hasVisibleParameter |= !hideAttribute.AsBoolean();
                    if (hasVisibleParameter)
                    {
                        break;
                    }
                }
            }
            return hasVisibleParameter;
        }

        /// <summary>
        /// Recursively hide the configuration and its sub configurations which have no visible child
        /// </summary>
        /// <param name="configuration"></param>
        /// <returns>True if the configuration is hidden</returns>
        private bool HideNodeWithNoChild(PM.Valorizations.Configurations.IConfiguration configuration)
        {
            // Same rules as the group overload, without the HideGroupStatus check.
            IList<PM.Valorizations.Configurations.IConfiguration> subConfigs = configuration.GetSubConfigurations();
            IList<PM.Valorizations.Parameters.IParameter> parameters = configuration.GetParameters();
            bool hasVisibleParameters = parameters.Count > 0;
            bool hasSubConfigs = subConfigs.Count > 0;
            if (hasVisibleParameters)
            {
                hasVisibleParameters &= GetParameterHiddenStatus(parameters);
            }

            if (!hasSubConfigs && !hasVisibleParameters)
            {
                HideNode(configuration.Path);
                return true;
            }

            if (hasVisibleParameters)
            {
                DataRow[] rows = m_nodeTable.InnerTable.Select("ExtPSGridGrouping_ItemId = '" + EscapeFilterValue(configuration.Path) + "'");
                if (rows.Length == 1 && !((NodeElement)rows[0]["ExtPSGridGrouping_NodeElement"]).HideNodeStatus)
                {
                    ShowNode(configuration.Path);
                }
            }

            bool allSubConfigsHidden = true;
            foreach (PM.Valorizations.Configurations.IConfiguration subConfig in subConfigs)
            {
                bool subConfigHidden = HideNodeWithNoChild(subConfig);
                allSubConfigsHidden &= subConfigHidden;
            }

            if (allSubConfigsHidden && !hasVisibleParameters)
            {
                HideNode(configuration.Path);
                return true;
            }

            ShowNode(configuration.Path);
            return false;
        }

        /// <summary>
        /// Browse the record filter list and returns true and out the filter if the parameter is in.
        /// </summary>
        /// <param name="recordFilters"></param>
        /// <param name="rowIdFilter"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private bool IsRecordFiltered(RecordFilterDescriptorCollection recordFilters, String rowIdFilter, out RecordFilterDescriptor filter)
        {
            // Only filters named ExtPSGridGrouping_ItemId are considered, and only their first
            // condition's compare text is matched; the first match is returned through filter.
            filter = null;
            foreach (RecordFilterDescriptor descriptor in recordFilters)
            {
                if (descriptor.Name == "ExtPSGridGrouping_ItemId" && descriptor.Conditions.Count > 0 && descriptor.Conditions[0].CompareText == rowIdFilter)
                {
                    filter = descriptor;
                    break;
                }
            }
            return filter != null;
        }

        /// <summary>
        /// Change the Style of the CellElement
        /// Select it regarding the Entry and Specify Column Name
        /// </summary>
        /// <param name="record"></param>
        /// <param name="dataValueFilter"></param>
        /// <param name="rowDict"></param>
        /// <returns></returns>
        private bool SearchSelectCurrentCell(GridRecord record, RowCellDictionary rowDict, string dataValueFilter)
        {
            // Matches case-insensitively as a substring of the display text of valid, text-style
            // cells, so searching "ab" finds "xABy". A match on a row hidden by a filter is
            // skipped. On any miss the selection is cleared.
            bool result = false;
            CellElement cell = rowDict.Dictionary[m_currentSearchColumnName];
            if (cell.IsValid && cell.DefaultStyleType == StyleDefinitionSetting.eStyleType.TextStyle)
            {
                string value = cell.DisplayValue;
                if ((value != null) && (value.ToLower().Contains(dataValueFilter.ToLower())))
                {
                    if (m_gridDescriptor != null)
                    {
                        RecordFilterDescriptorCollection recordFilters = m_gridDescriptor.GetRecordFilters();
                        RecordFilterDescriptor filter = null;
                        if (!IsRecordFiltered(recordFilters, cell.RowId, out filter))
                        {
                            m_flatTable.SelectCell(new SelectedCellIdentity(cell), m_gridSetting.MultiSelection);
                            this.TableControl.ScrollInView(record);
                            this.Refresh();
                            result = true;
                        }
                    }
                }
            }
            if (!result)
            {
                m_flatTable.SelectCell((SelectedCellIdentity)null, m_gridSetting.MultiSelection);
            }
            return result;
        }

        /// <summary>
        /// Call recursive overload to retrieve Leaf Rows
        /// </summary>
        /// <param name="tableRecords"></param>
        /// <param name="recordList"></param>
        /// <returns></returns>
        private int GetLeafRecordList(IEnumerable tableRecords, ref List<GridRecord> recordList)
        {
            // With no record id to look for, the returned index is 0.
            return GetLeafRecordList(tableRecords, null, ref recordList);
        }

        /// <summary>
        /// Call recursive overload to retrieve Leaf Rows
        /// </summary>
        /// <param name="tableRecords"></param>
        /// <param name="recordId"></param>
        /// <param name="recordList"></param>
        /// <returns></returns>
        private int GetLeafRecordList(IEnumerable tableRecords, String recordId, ref List<GridRecord> recordList)
        {
            return GetLeafRecordList(tableRecords, recordId, 0, ref recordList);
        }

        /// <summary>
        /// Browse Table's Records to build a list of Leaf type Records.
        /// Returns the index of this list regarding the Row Id passed in parameter
        /// </summary>
        /// <param name="tableRecords"></param>
        /// <param name="recordId"></param>
        /// <param name="recordIndex"></param>
        /// <param name="recordList"></param>
        /// <returns></returns>
        private int GetLeafRecordList(IEnumerable tableRecords, String recordId, int recordIndex, ref List<GridRecord> recordList)
        {
            // Depth-first walk of the grid records. Records with nested tables are descended into,
            // and the others are added when their key exists in the leaf table, which gives the
            // leaf records in display order across all groups. recordIndex is threaded through the
            // recursion and keeps its incoming value when the id is not found.
            if (recordList == null)
            {
                recordList = new List<GridRecord>();
            }
            foreach (GridRecord record in tableRecords)
            {
                if (!record.HasNestedTables)
                {
                    String rowId = record.PrimaryKeys[0].ToString();
                    if (m_leafTable.ContainsRow(rowId))
                    {
                        recordList.Add(record);
                        if (!String.IsNullOrEmpty(recordId) && rowId == recordId)
                        {
                            // The record was just appended, so this index equals recordList.Count
                            // - 1.
                            recordIndex = recordList.IndexOf(record);
                        }
                    }
                }
                else
                {
                    foreach (NestedTable nestedTable in record.NestedTables)
                    {
                        recordIndex = GetLeafRecordList(nestedTable.Records, recordId, recordIndex, ref recordList);
                    }
                }
            }
            return recordIndex;
        }

        /// <summary>
        /// Recursive method to expand All Parent records of a specific Record Id
        /// </summary>
        /// <param name="tableRecords"></param>
        /// <param name="recordId"></param>
        /// <returns>True if parent records are expanded</returns>
        private bool ExpandAllParentRecords(IEnumerable tableRecords, String recordId)
        {
            // A record is on the path when HierarchyLevelList._IsSubElementOf says the target id
            // lies under its key. Such records are expanded and their nested tables searched. The
            // result is true if any record actually changed from collapsed to expanded.
            bool result = false;
            foreach (GridRecord record in tableRecords)
            {
                if (record.PrimaryKeys.Length > 0)
                {
                    bool isParentRecord = HierarchyLevelList._IsSubElementOf(recordId, record.PrimaryKeys[0].ToString());
                    if (isParentRecord)
                    {
                        if (!record.IsExpanded)
                        {
                            record.IsExpanded = true;
                            result = true;
                        }

                        if (record.HasNestedTables)
                        {
                            foreach (NestedTable nestedTables in record.NestedTables)
                            {
                                result |= ExpandAllParentRecords(nestedTables.Records, recordId);
                            }
                        }
                    }
                }
            }
            return result;
        }

        #region Record & List Expanded methods

        private void GetExpandedRecords(IEnumerable tableRecords, ref List<string> expandedRecords)
        {
            // Collects the keys of expanded records at every depth, descending only below records
            // that have a key.
            if (expandedRecords == null)
            {
                expandedRecords = new List<string>();
            }
            foreach (GridRecord record in tableRecords)
            {
                if (record.PrimaryKeys.Length > 0)
                {
                    if (record.IsExpanded)
                    {
                        expandedRecords.Add(record.PrimaryKeys[0].ToString());
                    }

                    if (record.HasNestedTables)
                    {
                        foreach (NestedTable nestedTale in record.NestedTables)
                        {
                            GetExpandedRecords(nestedTale.Records, ref expandedRecords);
                        }
                    }
                }
            }
        }

        private void SetExpandedRecords(IEnumerable tableRecords, List<string> recordsToExpand)
        {
            // Only expands; records not in the list keep whatever state they have.
            foreach (GridRecord record in tableRecords)
            {
                if (record.PrimaryKeys.Length > 0)
                {
                    if (recordsToExpand.Contains(record.PrimaryKeys[0].ToString()))
                    {
                        record.IsExpanded = true;
                    }

                    if (record.HasNestedTables)
                    {
                        foreach (NestedTable nestedTale in record.NestedTables)
                        {
                            SetExpandedRecords(nestedTale.Records, recordsToExpand);
                        }
                    }
                }
            }
        }

        #endregion

        private void ApplyTableStyle()
        {
            // Pushes header, scrollbar and table styles from the settings to the grid and
            // refreshes the hideNodeWithNoChild cache. Table styles are skipped while no
            // descriptor exists.
            this.GridVisualStyles = m_gridSetting.HeaderBarStyle;
            hideNodeWithNoChild = m_gridSetting.HideNodeWithNoChild;
            if (m_gridDescriptor != null)
            {
                m_gridDescriptor.SetTableStyles(m_gridSetting);
            }
            TableControl.Office2007ScrollBars = true;
            TableControl.Office2007ScrollBarsColorScheme = m_gridSetting.ScrollBarStyle;
            TableControl.VScrollBehavior = GridScrollbarMode.Automatic;
            // Does nothing until the grid is built.
            SetRowHeights();
        }

        private void OnControlAddedOrRemoved(object sender, ControlEventArgs e)
        {
            // Adding or removing the vertical scrollbar changes the usable width, so columns are
            // resized against it once the control exists and a descriptor is present.
            if (e.Control is global::Syncfusion.Windows.Forms.VScrollBarCustomDraw && this.Created && m_gridDescriptor != null)
            {
                m_gridDescriptor.ResizeAllColumns(e.Control as global::Syncfusion.Windows.Forms.VScrollBarCustomDraw);
            }
        }

        /// <summary>
        /// Set the way to select object (cell, rows...) in the gridGrouping
        /// </summary>
        private void SetSelectionOptions()
        {
            // The grid's own list-box selection is turned off; selection is tracked through
            // m_flatTable.SelectCell instead.
            TableModel.Options.ShowCurrentCellBorderBehavior = GridShowCurrentCellBorder.GrayWhenLostFocus;
            TableOptions.ListBoxSelectionMode = SelectionMode.None;
        }

        #region Methods to update grid structure

        #region Model DataSource Table Update

        /// <summary>
        /// Re-build the data table containing all the Parameters Manager datas
        /// </summary>
        private void BuildDataSourceTables()
        {
            if (m_dataSourcePM != null && m_gridConfigPM != null)
            {
                lock (this)
                {

                    String rootPath = null;
                    IList<PM.Valorizations.Groups.IGroup> groupsList = null;
                    IList<PM.Valorizations.Configurations.IConfiguration> configsList = null;

                    // The kernel is read from a FunctionalPanel parent's KERNEL property only when
                    // none was set before, for example through SetKernel.
                    if (m_Kernel == null)
                    {
                        if (this.Parent is GUILibraryInterfaces.FunctionalPanel.FunctionalPanel)
                        {
                            m_Kernel = (ArchitectureLayer.Architecture.IKernel)((this.Parent as GUILibraryInterfaces.FunctionalPanel.FunctionalPanel).GetPropertyValue("KERNEL"));
                        }
                    }

                    // Some cleanup before re-building table from the Model
                    RemoveTableEventHandlers();

                    // The previous tables are released and replaced by new empty ones, so
                    // everything below builds from scratch.
                    ReleaseDataSourceTables();

                    // Re-build Structure envelop for flat (leaf only) datatable
                    m_rootTable = new DataTables.NodeDataTable();
                    m_flatTable = new DataTables.LeafDataTable();

                    // Build Structure envelop for hierarchical datatable
                    m_nodeTable = new DataTables.NodeDataTable();
                    m_leafTable = new DataTables.LeafDataTable();

                    // Both leaf tables get one DataColumn per column setting id, in settings
                    // order. CreateRowCells and UpdateFlatTable write cell values starting at
                    // InternalColumnsCount in the same order, so the two must agree.
                    CreateLeafTableColumns(m_flatTable);
                    CreateLeafTableColumns(m_leafTable);

                    // An optimized root id limits the build to one group, tried first, or one
                    // configuration. Its parent's path becomes the root path, so node paths match
                    // those of a full build. With no such id, or when it is not found, the model's
                    // root groups and configurations are used.
                    if (!string.IsNullOrEmpty(m_gridSetting.OptimizedRootDataSourceId))
                    {
                        PM.Valorizations.Groups.IGroup group = m_dataSourcePM.GetGroup(m_gridSetting.OptimizedRootDataSourceId);
                        if (group != null)
                        {
                            rootPath = group.Parent.Path;
                            groupsList = new List<PM.Valorizations.Groups.IGroup>();
                            groupsList.Add(group);
                        }
                        else
                        {
                            PM.Valorizations.Configurations.IConfiguration config = m_dataSourcePM.GetConfiguration(m_gridSetting.OptimizedRootDataSourceId);
                            if (config != null)
                            {
                                rootPath = config.Parent.Path;
                                configsList = new List<PM.Valorizations.Configurations.IConfiguration>();
                                configsList.Add(config);
                            }
                        }
                    }

                    // Store all paths for Model to row bidirectional reference
                    if (string.IsNullOrEmpty(rootPath))
                    {
                        rootPath = m_dataSourcePM.Path;
                        groupsList = m_dataSourcePM.GetRootGroups();
                        configsList = m_dataSourcePM.GetRootConfigurations();
                    }

                    // Build Structure from def file
                    m_hierarchyLevelList = new HierarchyLevelList(rootPath);
                    if (groupsList != null)
                    {
                        AddGroups(groupsList, rootPath);
                    }
                    if (configsList != null)
                    {
                        AddConfigurations(configsList, rootPath);
                    }

                    // Update Header's style for displaying sorting marker or filtering icon
                    m_gridSetting.FilterHeaderSetting = new ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting.FilterHeaderSetting(m_imageListGroupBarIcon.Images[(int)eGridButtonImage.Filter],
                                                                                                                                               m_imageListGroupBarIcon.Images[(int)eGridButtonImage.FilterInactive],
                                                                                                                                               m_flatTable.InnerTable);

                    // The old descriptor is released before a new one is bound to the new tables.
                    if (m_gridDescriptor != null)
                    {
                        m_gridDescriptor.Release();
                    }

                    // Flat mode binds the flat table directly. Hierarchized mode binds the one-row
                    // root table and registers the node and flat tables as source lists under
                    // fixed names, which PrepareViewStyleInfo and CellButtonClicked compare
                    // against TableDescriptor.Name.
                    if (m_gridSetting.GridMode == eGridMode.Flat)
                    {
                        this.DataSource = m_flatTable.InnerTable;
                        m_gridDescriptor = new ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor.PSGridDescriptor(this, m_gridSetting);
                    }
                    else if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                    {
                        this.DataSource = m_rootTable.InnerTable;
                        this.Engine.SourceListSet.Add("ExtPSGridGrouping_NodeTable", m_nodeTable.InnerTable);
                        this.Engine.SourceListSet.Add("ExtPSGridGrouping_LeafTable", m_flatTable.InnerTable);
                        m_gridDescriptor = new ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor.PSGridDescriptor(this, m_gridSetting, m_hierarchyLevelList);
                    }

                    // Desactivate GroupDropDownArea
                    this.ShowGroupDropArea = false;

                    // Options and styles are set on the new descriptor before ApplyTableStyle,
                    // which reapplies the table styles together with the grid-wide ones.
                    m_gridDescriptor.SetTableOptions();
                    m_gridDescriptor.SetTableStyles(m_gridSetting);

                    SetSelectionOptions();

                    ApplyTableStyle();

                    // Handlers are attached last, after RemoveTableEventHandlers ran at the start,
                    // so repeated builds do not stack subscriptions. The ColumnChanged handler is
                    // bound to the new flat table.
                    AddTableEventHandlers();

                }
            }
        }

        /// <summary>
        /// Release all references in order to clean the grid before rebuilding
        /// </summary>
        private void ReleaseDataSourceTables()
        {
            // Each table is released and its field set to null; callers must build new tables
            // before the next use, as BuildDataSourceTables does.
            if (m_rootTable != null)
            {
                m_rootTable.Release();
                m_rootTable = null;
            }

            if (m_flatTable != null)
            {
                m_flatTable.Release();
                m_flatTable = null;
            }

            if (m_nodeTable != null)
            {
                m_nodeTable.Release();
                m_nodeTable = null;
            }

            if (m_leafTable != null)
            {
                m_leafTable.Release();
                m_leafTable = null;
            }
        }

        #endregion

        #region Grid update

        /// <summary>
        /// Update grid view content from provided PM.Valorizations.Model informations
        /// </summary>
        private void BuildGridView()
        {
            // Needs both models and a displayed element; otherwise the call does nothing.
            if (m_dataSourcePM != null && m_gridConfigPM != null && m_selectedDisplayedDataSet != null)
            {
                // The edit is cancelled and the current element cleared before the bound tables
                // change.
                CancelEdit();
                Table.CurrentElement = null;

                lock (this)
                {

                    // In case of hierarchized mode : keep track of the previous expanded browsing to restore the appropriated hierarchical view to the user
                    if (m_rootTable != null && m_rootTable.InnerTable.Rows.Count > 0 && m_gridSetting.GridMode == eGridMode.Hierarchized)
                    {
                        List<string> expandedRecords = null;
                        string recordKey = m_rootTable.InnerTable.Rows[0]["ExtPSGridGrouping_ItemId"] as string;
                        this.GetExpandedRecords(Table.Records, ref expandedRecords);
                        if (this.m_expandedItems.ContainsKey(recordKey))
                        {
                            this.m_expandedItems[recordKey] = expandedRecords;
                        }
                        else
                        {
                            this.m_expandedItems.Add(recordKey, expandedRecords);
                        }
                    }

                    if (m_rootTable != null)
                    {
                        m_rootTable.Release();
                        m_rootTable = null;
                    }

                    // The root table is recreated with a single row for the displayed element,
                    // keyed by its path and carrying a NodeElement with the optional label.
                    // UpdateFlatTable and SetNodeButtonStyle read this row as Rows[0].
                    m_rootTable = new DataTables.NodeDataTable();

                    // NodeType
                    DataRow rootRow = m_rootTable.AddRow(m_selectedDisplayedDataSet.Path, null, m_selectedDisplayedDataSet.Id);
                    rootRow["ExtPSGridGrouping_NodeElement"] = new NodeElement(rootRow,
                                                                                m_selectedDisplayedDataSet,
                                                                                m_selectedDisplayedDataSet.Path,
                                                                                m_gridSetting.GroupBarSettings, m_selectedDisplayedDataSetLabel);

                    // A null changedId resynchronises the whole flat table against the new root.
                    UpdateFlatTable(null);

                    if (m_gridSetting.GridMode == eGridMode.Flat)
                    {
                        this.DataSource = m_flatTable.InnerTable;
                    }
                    else if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                    {
                        this.DataSource = m_rootTable.InnerTable;
                        this.Engine.SourceListSet.Add("ExtPSGridGrouping_NodeTable", m_nodeTable.InnerTable);
                        this.Engine.SourceListSet.Add("ExtPSGridGrouping_LeafTable", m_flatTable.InnerTable);

                        // Group bars exist only when the displayed group or configuration has
                        // sub-groups or sub-configurations.
                        this.hasGroupBars = false;
                        if (this.m_selectedDisplayedDataSet is PM.Valorizations.Groups.IGroup)
                        {
                            PM.Valorizations.Groups.IGroup groupModel = (PM.Valorizations.Groups.IGroup)this.m_selectedDisplayedDataSet;
                            if (groupModel.GetSubgroups().Count > 0)
                            {
                                hasGroupBars = true;
                            }
                        }
                        if (this.m_selectedDisplayedDataSet is PM.Valorizations.Configurations.IConfiguration)
                        {
                            PM.Valorizations.Configurations.IConfiguration configModel = (PM.Valorizations.Configurations.IConfiguration)this.m_selectedDisplayedDataSet;
                            if (configModel.GetSubConfigurations().Count > 0)
                            {
                                hasGroupBars = true;
                            }
                        }
                    }

                    // Resize grid to visible width if grid has already been rendered
                    if (this.Created && m_gridDescriptor != null)
                    {
                        // Columns are resized only after the control has been created, since
                        // before that the client width is not meaningful.
                        m_gridDescriptor.ResizeAllColumns(this.ClientSize.Width);
                    }

                    UpdateGridDescriptor();

                    if (m_gridDescriptor != null)
                    {
                        // Reapplying the current sort columns sorts the rebuilt data again.
                        m_gridDescriptor.SetSortedColumn(m_gridDescriptor.GetSortedColumn());
                    }

                    // In case of hierarchized mode : restore the appropriated hierarchical view to the user
                    if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                    {
                        // Restores the expansion saved for this path, then calls SetExpanded on
                        // the first record, the root bar.
                        if (this.m_expandedItems.ContainsKey(m_selectedDisplayedDataSet.Path))
                        {
                            this.SetExpandedRecords(Table.Records, m_expandedItems[m_selectedDisplayedDataSet.Path]);
                        }

                        if (Table.Records.Count > 0)
                        {
                            Table.Records[0].SetExpanded(true, true, true);
                        }

                        // Ensure that all nodes, not parameters and not groups are visible after expand in the records.
                        foreach (DataRow node in m_nodeTable.InnerTable.Rows)
                        {
                            // Filters are reapplied for every node whose NodeElement is flagged
                            // hidden, so expanding does not reveal them.
                            NodeElement nodeElmt = node["ExtPSGridGrouping_NodeElement"] as NodeElement;
                            if (nodeElmt != null && nodeElmt.HideNodeStatus)
                            {
                                HideNode(nodeElmt.Id);
                            }
                        }

                        if (hideNodeWithNoChild)
                        {
                            // Empty-node hiding starts from the optimized root group. When that id
                            // names no group, the null element is ignored by the dispatcher.
                            HideNodeWithNoChild((PM.Valorizations.IElement)m_dataSourcePM.GetGroup(m_gridSetting.OptimizedRootDataSourceId));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Build grid data
        /// </summary>
        private void UpdateGrid(string changedId)
        {
            // The descriptor is refreshed only when rows were added or removed.
            if (UpdateFlatTable(changedId))
            {
                UpdateGridDescriptor();
            }
        }

        /// <summary>
        /// Update the Grid Descriptor componant injections structure
        /// </summary>
        private void UpdateGridDescriptor()
        {
            if (m_gridSetting != null && m_gridDescriptor != null)
            {
                // The descriptor is updated with the current column sizes, so column widths the
                // user set survive the update.
                m_gridDescriptor.UpdateDescriptor(m_gridSetting, m_gridDescriptor.GetColumnSize());
            }
        }

        /// <summary>
        /// Update grid underlying datatable
        /// </summary>
        /// <returns>True if data structure in datatable has changed</returns>
        private bool UpdateFlatTable(string changedId)
        {
            bool hasChanged = false;

            // The root id is the displayed element's path taken from the single root row. A
            // changedId that is not under it is ignored and the method returns false.
            string rootId = m_rootTable.InnerTable.Rows[0]["ExtPSGridGrouping_ItemId"] as string;

            if (String.IsNullOrEmpty(changedId) || HierarchyLevelList._IsSubElementOf(changedId, rootId))
            {
                SortedDictionary<string, DataRow> addedRows = new SortedDictionary<string, DataRow>();

                DataRow row;
                // Browse all leaves to confirm if they are still in the Model Description

                foreach (RowDescriptor child in m_flatTable.RowDescriptors)
                {
                    // First pass: a flat row is removed when its leaf row is missing, or when the
                    // leaf row has an empty ParentId and so counts as missing, or when its path is
                    // no longer under the root.
                    row = m_leafTable.FindRow(child.Id);

                    if ((row != null) && string.IsNullOrEmpty((string)row["ExtPSGridGrouping_ParentId"]))
                    {
                        row = null;
                    }

                    // - Orphane rows (Parent id is null, case of removed node root);
                    //    leaf can still be in the Def file but it has to be removed.
                    // - Check the data structure by comparing with the HierarchyLevelList
                    if (((!HierarchyLevelList._IsSubElementOf(child.Id, rootId)) || (row == null)))
                    {
                        if (m_gridSetting.GridMode == eGridMode.Flat)
                        {
                            m_flatTable.RemoveRow(child.Id, true);
                        }
                        else if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                        {
                            m_flatTable.RemoveRow(child.Id);
                        }
                        hasChanged = true;
                    }
                }

                // Browse all the leaf descriptor to confirm new ones
                DataRow flatTableRow;
                // Second pass: leaf rows under the root that have a parent are collected when they
                // are missing from the flat table or orphaned there. They are keyed by the string
                // form of their Rank, so the SortedDictionary adds them in rank-key order.
                foreach (DataRow child in m_leafTable.InnerTable.Rows)
                {
                    flatTableRow = m_flatTable.FindRow((string)child["ExtPSGridGrouping_ItemId"]);

                    // if (flatTableRow == null) it is a new parameter to add to the Flat table structure
                    // if parent identifier is not empty or null, the row must be taken in charge, otherwise, a node is removed(ex : changeItemName during the modelElement updates it id and name)
                    if (HierarchyLevelList._IsSubElementOf((string)child["ExtPSGridGrouping_ItemId"], rootId) &&
                        !string.IsNullOrEmpty((string)child["ExtPSGridGrouping_ParentId"]))
                    {
                        if (flatTableRow == null || string.IsNullOrEmpty((string)flatTableRow["ExtPSGridGrouping_ParentId"]))
                        {
                            addedRows.Add(child["ExtPSGridGrouping_Rank"].ToString(), child);
                            hasChanged = true;
                        }
                    }
                }

                // Update the Flat Table in the correct way : to have a order by rank of
                DataRow localRow;
                foreach (DataRow addedRow in addedRows.Values)
                {
                    // Each new flat row shares the leaf row's RowCellDictionary, so both tables
                    // hold the same cell objects. Values are copied into the columns from
                    // InternalColumnsCount on, in column-setting order, with DBNull for null
                    // values.
                    localRow = m_flatTable.AddRow(addedRow["ExtPSGridGrouping_ItemId"] as string, addedRow["ExtPSGridGrouping_ParentId"] as string, addedRow["ExtPSGridGrouping_Name"] as string);

                    localRow["ExtPSGridGrouping_RowDictionary"] = addedRow["ExtPSGridGrouping_RowDictionary"];
                    int column = m_leafTable.InternalColumnsCount;
                    RowCellDictionary rowDictionary = localRow["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                    string rowId = localRow["ExtPSGridGrouping_ItemId"] as string;
                    bool hideRow = false;
                    foreach (ColumnSetting columnSetting in this.m_gridSetting.ColumnSettings)
                    {
                        CellElement cellElement = rowDictionary.Dictionary[columnSetting.Id];
                        if (cellElement.EditValue != null)
                        {
                            localRow[column] = cellElement.EditValue;
                        }
                        else
                        {
                            localRow[column] = DBNull.Value;
                        }
                        hideRow = hideRow || cellElement.HideRow;
                        column++;
                    }

                    // Passing the row itself makes ProcessHideRow skip the parent node pass for
                    // each added row.
                    ProcessHideRow(rowId, localRow);
                }

                // In the PMGrid, the update of the column widths is linked to the addition of new rows. In addition, the widths
                // are calculated over all the cells inside the column, despite the fact that only rows with recently added datas
                // could change the values of these column's widths

                if (hasChanged || m_flatTable.InnerTable.Rows.Count == 0)
                {
                    // A Graphics from the control is needed for text measuring and is disposed in
                    // the finally block.
                    Graphics g = this.CreateGraphics();
                    try
                    {
                        Dictionary<string, int> columnLabelWidths = new Dictionary<string, int>();
                        // First, store the label width of the columns representations
                        foreach (ColumnSetting columnSetting in this.m_gridSetting.ColumnSettings)
                        {
                            // Labels are measured with the text of Keys.W appended, which is "W",
                            // adding one wide character of padding; label "Name" is measured as
                            // "NameW".
                            columnLabelWidths.Add(columnSetting.Id, (int)g.MeasureString(columnSetting.Label + Keys.W, this.Font).Width);
                        }
                        // Second, apply this label width when computing the default width of each column
                        foreach (DataRow leafRow in m_flatTable.InnerTable.Rows)
                        {
                            RowCellDictionary rowCells = leafRow["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                            CalculateColumnsDefaultWidth(g, columnLabelWidths, rowCells);
                        }
                        // By default, compute a new size with empty values
                        if (m_flatTable.InnerTable.Rows.Count == 0)
                        {
                            // With no rows, widths come from the labels and an empty value, "W"
                            // alone.
                            CalculateColumnsDefaultWidth(g, columnLabelWidths, null);
                        }
                    }
                    finally
                    {
                        if (g != null)
                        {
                            g.Dispose();
                        }
                    }
                }
            }

            return hasChanged;
        }

        private void CalculateColumnsDefaultWidth(Graphics g, Dictionary<string, int> columnLabelWidthDict, RowCellDictionary rowDict)
        {
            string displayValue;
            // For each column, the measured width of the display value plus "W" and the stored
            // label width are passed to CalculateDefaultWidth. A null row dictionary, or empty
            // text, is measured as empty.
            foreach (ColumnSetting columnSetting in this.m_gridSetting.ColumnSettings)
            {
                displayValue = null;
                if (rowDict != null)
                {
                    displayValue = rowDict.Dictionary[columnSetting.Id].DisplayValue;
                }
                if (string.IsNullOrEmpty(displayValue)) displayValue = string.Empty;
                columnSetting.CalculateDefaultWidth((int)g.MeasureString(displayValue + Keys.W, this.Font).Width, columnLabelWidthDict[columnSetting.Id]);
            }
        }

        private void ProcessHideRow(string rowId, DataRow dataRow)
        {
            // A null dataRow means the call came from a cell event: the row is looked up in the
            // flat table, and parent node hiding is re-evaluated afterwards. A row that is not
            // found is ignored.
            bool doItForParentNodes = false;
            if (dataRow == null)
            {
                doItForParentNodes = true;
                dataRow = m_flatTable.FindRow(rowId);
            }

            if (dataRow != null)
            {
                RowCellDictionary rowDictionary = dataRow["ExtPSGridGrouping_RowDictionary"] as RowCellDictionary;
                bool hideRow = false;
                // The row is hidden if any column's cell asks for it; cells with HideRow false,
                // true, false hide the row.
                foreach (ColumnSetting columnSetting in this.m_gridSetting.ColumnSettings)
                {
                    CellElement cellElement = rowDictionary.Dictionary[columnSetting.Id];
                    hideRow = hideRow || cellElement.HideRow;
                }

                if (hideRow)
                {
                    HideRow(new RowDescriptor(rowId));
                }
                else
                {
                    ShowRow(new RowDescriptor(rowId));
                }

                if (hideNodeWithNoChild)
                {
                    if (doItForParentNodes)
                    {
                        // Re-evaluation starts from the optimized root group and walks its whole
                        // subtree.
                        HideNodeWithNoChild(m_dataSourcePM.GetGroup(m_gridSetting.OptimizedRootDataSourceId));
                    }
                }
            }
        }

        /// <summary>
        /// Add recursive group nodes
        /// </summary>
        /// <param name="list"></param>
        /// <param name="parentPath"></param>
        private void AddGroups(IList<PM.Valorizations.Groups.IGroup> list, String parentPath)
        {
            foreach (PM.Valorizations.Groups.IGroup group in list)
            {
                AddGroup(group, parentPath);
            }
        }

        private string AddGroup(PM.Valorizations.Groups.IGroup group, string parentPath)
        {
            // Update children with a parent if it is not orphane
            string groupPath = HierarchyLevelList._GetGroupAbsolutePath(group.Id, parentPath);
            DataRow row = m_nodeTable.AddRow(groupPath, parentPath, group.Id);
            NodeElement nodeElmt = new NodeElement(row, group, groupPath, m_gridSetting.GroupBarSettings);
            row["ExtPSGridGrouping_Name"] = nodeElmt.Name;
            row["ExtPSGridGrouping_NodeElement"] = nodeElmt;

            // These subscriptions route later model edits into the nodeElement handlers; Dispose
            // removes them through nodeEltList.
            nodeElmt.OnNodeCleared += new NodeElement.NodeCleared(nodeElement_OnNodeCleared);
            nodeElmt.OnNodeParameterAdded += new NodeElement.NodeParameterAdded(nodeElement_OnNodeParameterAdded);
            nodeElmt.OnNodeParameterRemoved += new NodeElement.NodeParameterRemoved(nodeElement_OnNodeParameterRemoved);
            nodeElmt.OnNodeSubNodeAdded += new NodeElement.NodeSubNodeAdded(nodeElement_OnNodeSubNodeAdded);
            nodeElmt.OnNodeSubNodeRemoved += new NodeElement.NodeSubNodeRemoved(nodeElement_OnNodeSubNodeRemoved);
            nodeElmt.OnNodeHideStatusChanged += new NodeElement.NodeHideStatusChanged(nodeElement_OnNodeHideStatusChanged);
            nodeEltList.Add(nodeElmt);

            // Registers the path so levels and indents can be computed for its node bar.
            m_hierarchyLevelList.AddLevel(groupPath);

            IList<PM.Valorizations.Groups.IGroup> subGroups = group.GetSubgroups();
            if (subGroups != null)
            {
                AddGroups(subGroups, groupPath);
            }
            IList<PM.Valorizations.Parameters.IParameter> parameters = group.GetParameters();
            if (parameters != null)
            {
                AddParameters(parameters, groupPath);
            }
            return groupPath;
        }

        private string RemoveGroup(PM.Valorizations.Groups.IGroup group, string parentPath)
        {
            // The node row stays but is orphaned by clearing its ParentId, and the rows whose
            // parent is the group are removed. UpdateFlatTable then drops the matching flat rows.
            string groupPath = HierarchyLevelList._GetGroupAbsolutePath(group.Id, parentPath);
            DataRow parentRow = m_nodeTable.FindRow(groupPath);
            if (parentRow != null)
            {
                parentRow["ExtPSGridGrouping_ParentId"] = string.Empty;
                ClearNode(groupPath);
            }
            return groupPath;
        }

        /// <summary>
        /// Add recursive configuration nodes
        /// </summary>
        /// <param name="list"></param>
        /// <param name="parentPath"></param>
        private void AddConfigurations(IList<PM.Valorizations.Configurations.IConfiguration> list, String parentPath)
        {
            foreach (PM.Valorizations.Configurations.IConfiguration config in list)
            {
                AddConfiguration(config, parentPath);
            }
        }

        private string AddConfiguration(PM.Valorizations.Configurations.IConfiguration config, string parentPath)
        {
            // Update children with a parent if it is not orphane
            string configPath = HierarchyLevelList._GetConfigAbsolutePath(config.Id, parentPath);
            DataRow row = m_nodeTable.AddRow(configPath, parentPath, config.Id);
            NodeElement nodeElmt = new NodeElement(row, config, configPath, m_gridSetting.GroupBarSettings);
            row["ExtPSGridGrouping_Name"] = nodeElmt.Name;
            row["ExtPSGridGrouping_NodeElement"] = nodeElmt;

            nodeElmt.OnNodeCleared += new NodeElement.NodeCleared(nodeElement_OnNodeCleared);
            nodeElmt.OnNodeParameterAdded += new NodeElement.NodeParameterAdded(nodeElement_OnNodeParameterAdded);
            nodeElmt.OnNodeParameterRemoved += new NodeElement.NodeParameterRemoved(nodeElement_OnNodeParameterRemoved);
            nodeElmt.OnNodeSubNodeAdded += new NodeElement.NodeSubNodeAdded(nodeElement_OnNodeSubNodeAdded);
            nodeElmt.OnNodeSubNodeRemoved += new NodeElement.NodeSubNodeRemoved(nodeElement_OnNodeSubNodeRemoved);
            nodeElmt.OnNodeHideStatusChanged += new NodeElement.NodeHideStatusChanged(nodeElement_OnNodeHideStatusChanged);
            nodeEltList.Add(nodeElmt);

            m_hierarchyLevelList.AddLevel(configPath);

            IList<PM.Valorizations.Configurations.IConfiguration> subConfigs = config.GetSubConfigurations();
            if (subConfigs != null)
            {
                AddConfigurations(subConfigs, configPath);
            }
            IList<PM.Valorizations.Parameters.IParameter> parameters = config.GetParameters();
            if (parameters != null)
            {
                AddParameters(parameters, configPath);
            }
            return configPath;
        }

        private string RemoveConfiguration(PM.Valorizations.Configurations.IConfiguration config, string parentPath)
        {
            // Same orphaning and clearing as RemoveGroup, using the configuration path.
            string configPath = HierarchyLevelList._GetConfigAbsolutePath(config.Id, parentPath);
            DataRow parentRow = m_nodeTable.FindRow(configPath);
            if (parentRow != null)
            {
                parentRow["ExtPSGridGrouping_ParentId"] = string.Empty;
                ClearNode(configPath);
            }
            return configPath;
        }

        /// <summary>
        /// Add recursive parameter flat rows
        /// </summary>
        /// <param name="list"></param>
        /// <param name="parentPath"></param>
        private void AddParameters(IList<PM.Valorizations.Parameters.IParameter> list, string parentPath)
        {
            foreach (PM.Valorizations.Parameters.IParameter param in list)
            {
                AddParameter(param, parentPath);
            }
        }

        private string AddParameter(PM.Valorizations.Parameters.IParameter param, string parentPath)
        {
            // Creates the leaf row with a new cell dictionary, fills its cells, and registers the
            // path in the level list with the flag set to true, unlike node paths.
            string paramPath = HierarchyLevelList._GetParameterAbsolutePath(param.Id, parentPath);
            RowCellDictionary rowDict = new RowCellDictionary();
            DataRow row = m_leafTable.AddRow(paramPath, parentPath, param.Id);
            row["ExtPSGridGrouping_RowDictionary"] = rowDict;
            CreateRowCells(param, paramPath, rowDict, row);

            m_hierarchyLevelList.AddLevel(paramPath, true);

            return paramPath;
        }

        private void CreateRowCells(PM.Valorizations.Parameters.IParameter param, string paramPath, RowCellDictionary rowDict, DataRow dataRow)
        {
            // Creates one CellElement per column setting, with TextBox as both type arguments and
            // a callback to GetServicesManagerExecuteInternalService. Each cell's events feed the
            // Cell_ handlers, and its edit value seeds the leaf row column, with DBNull when null.
            int column = m_leafTable.InternalColumnsCount;
            foreach (ColumnSetting colSet in m_gridSetting.ColumnSettings)
            {
                string cellType = GridCellTypeName.TextBox;

                CellElement cell = null;
                cell = new CellElement(paramPath, colSet.Id, param, colSet, GridCellTypeName.TextBox, cellType, new GetServicesManagerExecuteInternalService(this.GetServicesManagerExecuteInternalService));

                cell.BeforeStateTransition += new EventHandler<StateTransitionEventArgs>(Cell_BeforeStateTransition);
                cell.AfterStateTransition += new EventHandler<StateTransitionEventArgs>(Cell_AfterStateTransition);
                cell.EditValueChanged += new EventHandler<CellValueChangedEventArgs>(Cell_EditValueChanged);
                cell.HideRowChanged += new EventHandler<HideRowChangedEventArgs>(Cell_HideRowChanged);

                // Column ids must be unique, because Dictionary.Add throws on a repeated key.
                rowDict.Dictionary.Add(colSet.Id, cell);

                if (cell.EditValue != null)
                {
                    dataRow[column] = cell.EditValue;
                }
                else
                {
                    dataRow[column] = DBNull.Value;
                }

                column++;

            }
        }

        /// <summary>
        /// Remove the parameter flat row
        /// </summary>
        /// <param name="param"></param>
        /// <param name="parentPath"></param>
        private string RemoveParameter(PM.Valorizations.Parameters.IParameter param, string parentPath)
        {
            // Only the leaf row is removed here; the flat row goes when UpdateGrid runs.
            string paramPath = HierarchyLevelList._GetParameterAbsolutePath(param.Id, parentPath);
            m_leafTable.RemoveRow(paramPath);
            return paramPath;
        }

        /// <summary>
        /// Clear all sub children nodes and params
        /// </summary>
        /// <param name="nodeId">Absolute node path to reset</param>
        private void ClearNode(string nodeId)
        {
            // Removes the rows whose ParentId equals nodeId from both the node and the leaf table.
            // The node row itself stays.
            RowDescriptorCollection groupNodesIdList = m_nodeTable.SelectRowFromParentId(nodeId);
            foreach (RowDescriptor groupNode in groupNodesIdList)
            {
                m_nodeTable.RemoveRow(groupNode.Id);
            }
            RowDescriptorCollection leafNodesIdList = m_leafTable.SelectRowFromParentId(nodeId);
            foreach (RowDescriptor leafNode in leafNodesIdList)
            {
                m_leafTable.RemoveRow(leafNode.Id);
            }
        }

        private void CreateLeafTableColumns(DataTables.LeafDataTable dataTable)
        {
            DataColumn col;
            // To avoid duplicate columns
            foreach (ColumnSetting colSet in m_gridSetting.ColumnSettings)
            {
                // Columns are added in settings order, which the value-writing loops rely on.
                col = dataTable.InnerTable.Columns[colSet.Id];
                if (col == null)
                {
                    col = dataTable.InnerTable.Columns.Add(colSet.Id);
                }
            }
        }

        #endregion

        #endregion

        #region Style methods

        private void SetNodeButtonStyle(GridTableCellStyleInfo style)
        {
            // Indent and icon come from the record's level relative to the displayed root. The
            // root bar gets indent 0 and a disabled button, first-level nodes use the level icons
            // and deeper nodes the plain arrows. For example, root level 2 and node level 4 give
            // indent 1 with a plain arrow.
            if (Element.IsRecord(style.TableCellIdentity.DisplayElement))
            {
                NodeButtonStaticInfo button = new NodeButtonStaticInfo();
                Record record = Element.GetRecord(style.TableCellIdentity.DisplayElement);
                string path = (record.PrimaryKeys[0]).ToString();
                bool isFirstLevelData = false;
                int relativeLevel = m_hierarchyLevelList.GetRelativeLevelFromPath(path);
                NodeElement root = m_rootTable.InnerTable.Rows[0]["ExtPSGridGrouping_NodeElement"] as NodeElement;
                int rootRelativeLevel = m_hierarchyLevelList.GetRelativeLevelFromPath(root.Id);
                if (relativeLevel - rootRelativeLevel == 1)
                {
                    isFirstLevelData = true;
                }

                button.FlatStyle = true;
                if (relativeLevel == rootRelativeLevel)
                {
                    button.Indent = 0;
                    button.Enabled = false;
                }
                else
                {
                    button.Indent = relativeLevel - rootRelativeLevel - 1;
                    button.Enabled = true;
                }
                if (record.IsExpanded)
                {
                    if (isFirstLevelData)
                    {
                        button.ButtonImage = m_imageListGroupBarIcon.Images[(int)eGridButtonImage.DownLevel];
                    }
                    else
                    {
                        button.ButtonImage = m_imageListGroupBarIcon.Images[(int)eGridButtonImage.Down];
                    }
                }
                else
                {
                    if (isFirstLevelData)
                    {
                        button.ButtonImage = m_imageListGroupBarIcon.Images[(int)eGridButtonImage.RightLevel];
                    }
                    else
                    {
                        button.ButtonImage = m_imageListGroupBarIcon.Images[(int)eGridButtonImage.Right];
                    }
                }
                // NodeButtonStatic is the cell model id registered in the constructor; the button
                // settings travel in Tag.
                style.CellType = "NodeButtonStatic";
                style.Tag = button;
            }
        }

        private void SetNodeStyle(NodeElement node, GridTableCellStyleInfoEventArgs e)
        {
            if (node != null)
            {
                // A node's own style wins only when it names a font and a positive size. Otherwise
                // group bar colours are used: a flat fill for last-level nodes and a diagonal
                // gradient between the main and dark colours for the others.
                bool useGroupBarStyle = true;
                StyleDefinitionSetting theStyle = node.Style;
                SetNodeButtonStyle(e.Style);

                if (theStyle != null && (theStyle.FontName != string.Empty && theStyle.FontSize > 0))
                {
                    useGroupBarStyle = false;
                }

                if (!useGroupBarStyle)
                {
                    e.Style.BackColor = theStyle.BackColor;
                    e.Style.TextColor = theStyle.FontColor;
                    e.Style.Font.Facename = theStyle.FontName;
                    e.Style.Font.Bold = theStyle.Bold;
                    e.Style.Font.Italic = theStyle.Italic;
                    e.Style.Font.Size = theStyle.FontSize;
                }
                else if (m_gridSetting != null)
                {
                    if (m_hierarchyLevelList.IsLastLevel(node.Id))
                    {
                        e.Style.Interior = new BrushInfo(m_gridSetting.GroupBarMainColor);
                    }
                    else
                    {
                        e.Style.Interior = new BrushInfo(GradientStyle.BackwardDiagonal, m_gridSetting.GroupBarMainColor, m_gridSetting.GroupBarDarkColor);
                    }
                }
                node.IsStyleApplied = true;
            }
        }

        private void SetRowHeights()
        {
            if (GridBuilt)
            {
                // In hierarchized mode row 0 gets height 0; in flat mode row 0 is resized to fit.
                if (m_gridSetting.GridMode == eGridMode.Hierarchized)
                {
                    this.TableControl.Model.RowHeights.SetRange(0, 0, 0);
                }
                else
                {
                    // Method ResizeToFit remplaces ResizeAllToFit call because GridVersion changed and this method returns an 
                    // exception : We can't apply ResizeToFit method to more than one row at the same time.
                    this.TableControl.Model.RowHeights.ResizeToFit(GridRangeInfo.Rows(0, 0));
                }
            }
        }

        #endregion

        #region Events

        private void AddTableEventHandlers()
        {
            // Every subscription here is undone in RemoveTableEventHandlers, so the two lists must
            // stay in step. The ColumnChanged subscription belongs to the current m_flatTable
            // instance.
            this.TableControlPrepareViewStyleInfo += new GridTableControlPrepareViewStyleInfoEventHandler(ExtPSGridGrouping_TableControlPrepareViewStyleInfo);
            // The TableControlDrawCellDisplayText must be called instead of the TableControlDrawCell
            // This call is enabled only for the SourceListDecriptor (no LookupTable) and the currentElement row
            // The redraw does nothing but to set the TableCellStyleInfo.
            // If the user call the DrawCell, a FormatCell call is done inside the GridTable.DataDrivableDrawCellDisplayText
            // which calls the IModel.DrawCellDisplayText() ... bouclé infinis
            // Notice that, inside the FormatCText(), the formatCell with styleInfo is done via the DrawCellDisplayTex
            this.TableControlDrawCellDisplayText += new GridTableControlDrawCellDisplayTextEventHandler(ExtPSGridGrouping_TableControlDrawCellDisplayText);
            this.TableControlDrawCell += new GridTableControlDrawCellEventHandler(ExtPSGridGrouping_TableControlDrawCell);
            this.TableControlCurrentCellStartEditing += new GridTableControlCancelEventHandler(ExtPSGridGrouping_TableControlCurrentCellStartEditing);
            this.TableControlCurrentCellEditingComplete += new GridTableControlEventHandler(ExtPSGridGrouping_TableControlCurrentCellEditingComplete);
            this.TableControlCheckBoxClick += new GridTableControlCellClickEventHandler(ExtPSGridGrouping_TableControlCheckBoxClick);
            this.TableControlCurrentCellChanging += new GridTableControlCancelEventHandler(ExtPSGridGrouping_TableControlCurrentCellChanging);
            this.TableControlCurrentCellChanged += new GridTableControlEventHandler(ExtPSGridGrouping_TableControlCurrentCellChanged);
            this.TableControlCellButtonClicked += new GridTableControlCellButtonClickedEventHandler(ExtPSGridGrouping_TableControlCellButtonClicked);
            this.TableControlCellClick += new GridTableControlCellClickEventHandler(ExtPSGridGrouping_TableControlCellClick);
            this.TableModel.ClipboardCopy += new GridCutPasteEventHandler(TableModel_ClipboardCopy);
            this.TableControlKeyDown += new GridTableControlKeyEventHandler(ExtPSGridGrouping_TableControlKeyDown);
            this.QueryCellStyleInfo += new GridTableCellStyleInfoEventHandler(ExtPSGridGrouping_QueryCellStyleInfo);
            m_flatTable.InnerTable.ColumnChanged += new DataColumnChangeEventHandler(m_flatTable_ColumnChanged);
            m_gridSetting.GridModeChanged += new PSGridSetting.GridModeChangedEventHandler(m_gridSetting_GridModeChanged);
            TableControl.ControlAdded += new ControlEventHandler(OnControlAddedOrRemoved);
            TableControl.ControlRemoved += new ControlEventHandler(OnControlAddedOrRemoved);
        }

        void ExtPSGridGrouping_TableControlCurrentCellChanging(object sender, GridTableControlCancelEventArgs e)
        {
            // For a check box renderer in customized editing, the cell enters edited state here,
            // and a refusal cancels the current-cell change.
            if (e.TableControl.CurrentCell != null && e.TableControl.CurrentCell.Renderer is CheckBoxCellRenderer
                && ((CheckBoxCellRenderer)e.TableControl.CurrentCell.Renderer).IsInCustomizedEditing)
            {
                currentCellInEditing = m_flatTable.GetCell(e.TableControl, e.TableControl.CurrentCell.RowIndex, e.TableControl.CurrentCell.ColIndex);
                if (currentCellInEditing != null)
                {
                    if (!currentCellInEditing.SetEditedState(true))
                    {
                        e.Inner.Cancel = true;
                    }
                }
            }
        }

        void ExtPSGridGrouping_TableControlCurrentCellChanged(object sender, GridTableControlEventArgs e)
        {
            // Ends the edited state begun in the changing handler once the current check box cell
            // has changed.
            if (e.TableControl.CurrentCell != null && e.TableControl.CurrentCell.Renderer != null &&
                e.TableControl.CurrentCell.Renderer.CurrentStyle.CellType == GridCellTypeName.CheckBox &&
                currentCellInEditing != null && currentCellInEditing.IsEdited)
            {
                currentCellInEditing.SetEditedState(false);
            }
        }

        private void RemoveTableEventHandlers()
        {
            // Removing a handler that was never added has no effect, so this also runs at the
            // first build. m_flatTable is checked because the tables may already have been
            // released.
            m_gridSetting.GridModeChanged -= new PSGridSetting.GridModeChangedEventHandler(m_gridSetting_GridModeChanged);
            if (m_flatTable != null)
            {
                m_flatTable.InnerTable.ColumnChanged -= new DataColumnChangeEventHandler(m_flatTable_ColumnChanged);
            }
            this.QueryCellStyleInfo -= new GridTableCellStyleInfoEventHandler(ExtPSGridGrouping_QueryCellStyleInfo);
            this.TableModel.ClipboardCopy -= new GridCutPasteEventHandler(TableModel_ClipboardCopy);
            this.TableControlKeyDown -= new GridTableControlKeyEventHandler(ExtPSGridGrouping_TableControlKeyDown);
            this.TableControlPrepareViewStyleInfo -= new GridTableControlPrepareViewStyleInfoEventHandler(ExtPSGridGrouping_TableControlPrepareViewStyleInfo);
            this.TableControlDrawCellDisplayText -= new GridTableControlDrawCellDisplayTextEventHandler(ExtPSGridGrouping_TableControlDrawCellDisplayText);
            this.TableControlDrawCell -= new GridTableControlDrawCellEventHandler(ExtPSGridGrouping_TableControlDrawCell);
            this.TableControlCurrentCellStartEditing -= new GridTableControlCancelEventHandler(ExtPSGridGrouping_TableControlCurrentCellStartEditing);
            this.TableControlCurrentCellEditingComplete -= new GridTableControlEventHandler(ExtPSGridGrouping_TableControlCurrentCellEditingComplete);
            this.TableControlCheckBoxClick -= new GridTableControlCellClickEventHandler(ExtPSGridGrouping_TableControlCheckBoxClick);
            this.TableControlCurrentCellChanging -= new GridTableControlCancelEventHandler(ExtPSGridGrouping_TableControlCurrentCellChanging);
            this.TableControlCurrentCellChanged -= new GridTableControlEventHandler(ExtPSGridGrouping_TableControlCurrentCellChanged);
            this.TableControlCellButtonClicked -= new GridTableControlCellButtonClickedEventHandler(ExtPSGridGrouping_TableControlCellButtonClicked);
            this.TableControlCellClick -= new GridTableControlCellClickEventHandler(ExtPSGridGrouping_TableControlCellClick);
            TableControl.ControlAdded -= new ControlEventHandler(OnControlAddedOrRemoved);
            TableControl.ControlRemoved -= new ControlEventHandler(OnControlAddedOrRemoved);
        }

        #endregion

        #endregion


        #region Kernel for the services used in the ExtEditControls

        ///<summary>
        /// Set the kernel in order to store it in each cell belonging to
        /// this GridGrouping and so to provide kernel to each ExtEditControl available
        /// in each cell.
        ///</summary>
        ///<param name="kernel">Kernel for the cells</param>
        public void SetKernel(ArchitectureLayer.Architecture.IKernel kernel)
        {
            // Once set, BuildDataSourceTables no longer queries the parent panel for a kernel.
            m_Kernel = kernel;
        }


        #endregion

    }
}

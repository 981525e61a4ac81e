/*
 * Hosts one ExtPSGridGrouping grid in a docked panel and drives it through named properties.
 * SetPropertyValue and UpdatePropertyValue store a value through the base panel and then turn
 * recognised names into grid calls. GetPropertyValue answers four names live from the grid or a
 * field and leaves the rest to the base store. The constructor seeds defaults through
 * SetPropertyValue, so InitializeComponent must already have created the grid. Grid state
 * callbacks mark the owning parameter's "editing" attribute during a cell edit and reapply column
 * filters when the edit ends, and SetConfiguration turns an XML buffer into a parameters-manager
 * model for the grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid.Grouping;

using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;

namespace ExtGUILibrary.Panels
{
    /// <summary>
    /// The two setters split the names between them: _EXPAND_ALL and _COLORS act only through
    /// UpdatePropertyValue, and _EDITING_MODE, _SHOW_COLUMN, _HIDE_COLUMN and _SET_COLUMN_HEADER
    /// act only through SetPropertyValue. Both handle the data source, data set, search,
    /// synchronisation, threading model and filter set.
    /// </summary>
    public class GridPanel : FunctionalPanel
    {
        #region CONSTANTS


        private const string _GRID_CONFIG_PMPORT_MODELID = "GRID_CONFIG_PMPORT_MODELID";
        protected const string _DATA_SOURCE_PMPORT_MODELID = "DATA_SOURCE_PMPORT_MODELID";
        protected const string _DATA_SOURCE_DATASET = "DATA_SOURCE_DATASET";
        /// <summary>
        /// Public, unlike the other names, and also read back by OnAfterStateTransition to reapply
        /// filters after an edit.
        /// </summary>
        public const string _DATA_SOURCE_FILTERSET = "DATA_SOURCE_FILTERSET";
        protected const string _ENVIRONMENT_PMPORT_MODELID = "ENVIRONMENT_PMPORT_MODELID";
        protected const string _EXPAND_ALL = "EXPAND_ALL";
        protected const string _EXPAND_SUPPORTED = "EXPAND_SUPPORTED";
        protected const string _SEARCH_SUPPORTED = "SEARCH_SUPPORTED";
        protected const string _SEARCH = "SEARCH";
        protected const string _LAST_SEARCH_SUCCESSFULL = "LAST_SEARCH_SUCCESSFULL";
        protected const string _VISIBLE_COLUMNS_ORDER = "VISIBLE_COLUMNS_ORDER";
        protected const string _COLORS = "COLORS";
        protected const string _OWNER_REMOVED = "OWNER_REMOVED";
        protected const string _SYNCHRONIZED_STATE = "SYNCHRONIZED_STATE";
        protected const string _DTM_THREADING_MODEL = "DTM_THREADING_MODEL";


        /// <summary>
        /// These private names get no default from the constructor; they act only when
        /// SetPropertyValue is called with them.
        /// </summary>
        private const string _HIDE_COLUMN = "HideColumn";
        private const string _SHOW_COLUMN = "ShowColumn";
        private const string _SET_COLUMN_HEADER = "SetColumnHeader";
        private const string _EDITING_MODE = "EDITING_MODE";

        #endregion

        #region ATTRIBUTES

        /// <summary>
        /// Outcome of the latest Search run through the _SEARCH property;
        /// GetPropertyValue(_LAST_SEARCH_SUCCESSFULL) returns this field, not the stored value.
        /// </summary>
        protected bool m_bLastSearchSuccessfull;
        protected ExtPSGridGrouping psGrid1;
        /// <summary>
        /// Lets Dispose run its cleanup only once, even when Dispose is called again, for example
        /// after Unload.
        /// </summary>
        private bool m_bDisposed;
        /// <summary>
        /// Last pair applied by SetColors; both start as the default Color, so the first call with
        /// any other pair reaches the grid.
        /// </summary>
        private Color currentBarMainColor;
        private Color currentBarDarkColor;
        /// <summary>
        /// EnableDoEvents combines these two flags; each one is updated from its own property.
        /// </summary>
        private bool isSynchronized = false;
        private bool dtmThread = false;
        public bool test;

        #endregion


        #region CONSTRUCTORS

        public GridPanel()
            : base()
        {
            // Must come before the property seeding below, because several SetPropertyValue cases
            // call psGrid1.
            InitializeComponent();
            this.Dock = DockStyle.Fill;

            KeyValuePair<IParametersManagerPort, string> temoinPMPortModelId_DataSource = new KeyValuePair<IParametersManagerPort, string>();
            // Default pair with null strings: seeding _SEARCH with it reaches Search with strWay
            // null, which returns false without searching the grid.
            KeyValuePair<string, KeyValuePair<string, string>> temoinSearch = new KeyValuePair<string, KeyValuePair<string, string>>();

            Dictionary<string, string> hideColumnSetting = new Dictionary<string, string>();
            Dictionary<string, string> filterSetting = new Dictionary<string, string>();

            this.SetPropertyValue(_DATA_SOURCE_PMPORT_MODELID, temoinPMPortModelId_DataSource);
            this.SetPropertyValue(_DATA_SOURCE_DATASET, "");
            this.SetPropertyValue(_EXPAND_ALL, false);
            // These values only go into the base store; GetPropertyValue answers _EXPAND_SUPPORTED
            // and _SEARCH_SUPPORTED live from the grid instead.
            this.SetPropertyValue(_EXPAND_SUPPORTED, ExpandCollapseSupported());
            // SetPropertyValue has no _COLORS case, so null is only stored and never cast to
            // Color[].
            this.SetPropertyValue(_COLORS, null);
            this.SetPropertyValue(_SEARCH_SUPPORTED, SearchSupported());
            this.SetPropertyValue(_LAST_SEARCH_SUCCESSFULL, false);
            this.SetPropertyValue(_SEARCH, temoinSearch);
            // Stored as an empty dictionary, although GetPropertyValue(_VISIBLE_COLUMNS_ORDER)
            // returns the grid's ColumnDescriptorCollection rather than this value.
            this.SetPropertyValue(_VISIBLE_COLUMNS_ORDER, hideColumnSetting);
            // With false here and an empty threading model, EnableDoEvents sets the grid's
            // DoEventsEnabled to false until _SYNCHRONIZED_STATE is set to true.
            this.SetPropertyValue(_SYNCHRONIZED_STATE, false);
            this.SetPropertyValue(_DTM_THREADING_MODEL, "");
            this.SetPropertyValue(_DATA_SOURCE_FILTERSET, filterSetting);


            // Dispose removes both callbacks again before it disposes the grid.
            psGrid1.RegisterFunctionOnBeforeStateTransition(this.OnBeforeStateTransition);
            psGrid1.RegisterFunctionOnAfterStateTransition(this.OnAfterStateTransition);
            this.FontChanged += new EventHandler(GridPanel_FontChanged);
        }
        #endregion

        private void InitializeComponent()
        {
            this.psGrid1 = new ExtPSGridGrouping();
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // psGrid1
            // 
            this.psGrid1.BackColor = System.Drawing.Color.WhiteSmoke;
            this.psGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.psGrid1.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.psGrid1.GridVisualStyles = Syncfusion.Windows.Forms.GridVisualStyles.Office2007Black;
            this.psGrid1.Location = new System.Drawing.Point(0, 0);
            this.psGrid1.Name = "psGrid1";
            this.psGrid1.PropertyObjectType = null;
            this.psGrid1.PSText.AttributeName = "";
            this.psGrid1.PSText.AttributeType = "";
            this.psGrid1.Size = new System.Drawing.Size(910, 403);
            this.psGrid1.TabIndex = 0;
            this.psGrid1.Text = "psGrid1";
            this.psGrid1.VersionInfo = "1.0.0.0";
            // 
            // GridPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.psGrid1);
            this.Name = "GridPanel";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.Size = new System.Drawing.Size(910, 403);
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Gives callers the grid itself; changes made through it bypass the panel's stored
        /// property values.
        /// </summary>
        public ExtPSGridGrouping Grid
        {
            get
            {
                return this.psGrid1;
            }
        }


        #region EVENTS

        /// <summary>
        /// Runs when a cell's state is about to change; only the edited state turning on marks the
        /// parameter as editing.
        /// </summary>
        protected virtual void OnBeforeStateTransition(object sender, StateTransitionEventArgs e)
        {
            if (e.CellState == CellStates.CSEdited && e.StateValue)
            {
                SetEditingAttribute(e.Attribute, true);
            }
        }

        /// <summary>
        /// After the edited state turns off, clears the editing mark and reapplies the stored
        /// filter set, which may be null; a value of any other type is skipped.
        /// </summary>
        protected virtual void OnAfterStateTransition(object sender, StateTransitionEventArgs e)
        {
            if (e.CellState == CellStates.CSEdited && !e.StateValue)
            {
                SetEditingAttribute(e.Attribute, false);

                // Rebuild all filters
                object filterSet = this.GetPropertyValue(_DATA_SOURCE_FILTERSET);
                if (filterSet is Dictionary<string, string> || filterSet == null)
                {
                    psGrid1.SetColumnFilters(filterSet as Dictionary<string, string>);
                }
            }
        }

        /// <summary>
        /// Acts only when the attribute's Parent is an IParameter that has an attribute named
        /// "editing"; that attribute is changed with this panel passed as the source. In any other
        /// case nothing happens.
        /// </summary>
        private void SetEditingAttribute(IExtendedAttribute attrib, bool editingValue)
        {
            if (attrib != null && attrib.Parent is IParameter)
            {
                IParameter param = attrib.Parent as IParameter;

                IExtendedAttribute attEditing = param.GetAttribute("editing");
                if (attEditing != null)
                {
                    attEditing.ChangeFrom(this, editingValue);
                }
            }
        }

        /// <summary>
        /// Make sure that the grid font is always the same than the panel font
        /// </summary>
        private void GridPanel_FontChanged(object sender, EventArgs e)
        {
            if (!psGrid1.Font.Equals(this.Font))
            {
                psGrid1.Font = this.Font;
            }
        }
        #endregion


        #region SET PROPERTY VALUE

        /// <summary>
        /// The callbacks are unregistered before psGrid1 is disposed, because the unregister calls
        /// go through the grid itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!m_bDisposed)
            {
                // Alert PSGrid that all he's relying on will be destroyed
                psGrid1.UnregisterFunctionOnBeforeStateTransition(this.OnBeforeStateTransition);
                psGrid1.UnregisterFunctionOnAfterStateTransition(this.OnAfterStateTransition);

                psGrid1.Dispose();
                // A new delegate still removes the handler, since delegate equality compares the
                // target object and the method.
                this.FontChanged -= new EventHandler(GridPanel_FontChanged);

                m_bDisposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Side effects run only when the base call returns true; otherwise the method returns
        /// false and leaves the grid untouched.
        /// </summary>
        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            bool bUpdated = false;
            bUpdated = base.UpdatePropertyValue(propertyName, propertyValue);

            if (bUpdated == true)
            {
                switch (propertyName)
                {
                    case _DATA_SOURCE_PMPORT_MODELID:
                        KeyValuePair<IParametersManagerPort, string> temoinPMPortModelId_DataSource = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                        psGrid1.SetDataSourcePM(temoinPMPortModelId_DataSource.Key, temoinPMPortModelId_DataSource.Value);
                        break;
                    case _DATA_SOURCE_DATASET:
                        psGrid1.SelectDisplayedData((string)propertyValue);
                        break;
                    case _EXPAND_ALL:
                        ExpandCollapseAll((bool)propertyValue);
                        bUpdated = true;
                        break;
                    case _COLORS:
                        // Expects at least two colors: index 0 is the main bar color and index 1
                        // the dark one, and any further entries are ignored.
                        Color[] tabColor = (Color[])propertyValue;
                        Color mainColor = tabColor[0];
                        Color darkColor = tabColor[1];
                        SetColors(mainColor, darkColor);
                        bUpdated = true;
                        break;
                    case _SEARCH:
                        KeyValuePair<string, KeyValuePair<string, string>> temoinSearch = (KeyValuePair<string, KeyValuePair<string, string>>)propertyValue;
                        m_bLastSearchSuccessfull = Search(temoinSearch.Key, temoinSearch.Value.Key, temoinSearch.Value.Value);
                        bUpdated = true;
                        break;
                    case _SYNCHRONIZED_STATE:
                        isSynchronized = (bool)propertyValue;
                        EnableDoEvents();
                        break;
                    case _DTM_THREADING_MODEL:
                        // Only the exact, case-sensitive string "dtmThread" sets the flag; "" or
                        // "DTMTHREAD" clears it.
                        dtmThread = ((string)propertyValue == "dtmThread");
                        EnableDoEvents();
                        break;
                    case _DATA_SOURCE_FILTERSET:
                        // Unlike SetPropertyValue, this accepts null and passes it on to
                        // SetColumnFilters.
                        if (propertyValue is Dictionary<string, string> || propertyValue == null)
                        {
                            psGrid1.SetColumnFilters(propertyValue as Dictionary<string, string>);
                        }
                        break;
                    default:
                        break;
                }
            }

            return bUpdated;
        }

        /// <summary>
        /// When called off the UI thread, the method re-enters itself through Invoke, which blocks
        /// the caller until the UI thread has run it. The base stores the value before any grid
        /// call.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() => SetPropertyValue(propertyName, propertyValue)));
                return;
            }

            base.SetPropertyValue(propertyName, propertyValue);
            switch (propertyName)
            {
                case _DATA_SOURCE_PMPORT_MODELID:
                    KeyValuePair<IParametersManagerPort, string> temoinPMPortModelId_DataSource = (KeyValuePair<IParametersManagerPort, string>)propertyValue;
                    psGrid1.SetDataSourcePM(temoinPMPortModelId_DataSource.Key, temoinPMPortModelId_DataSource.Value);
                    break;
                case _DATA_SOURCE_DATASET:
                    psGrid1.SelectDisplayedData((string)propertyValue);
                    break;
                case _SEARCH:
                    KeyValuePair<string, KeyValuePair<string, string>> temoinSearch = (KeyValuePair<string, KeyValuePair<string, string>>)propertyValue;
                    m_bLastSearchSuccessfull = Search(temoinSearch.Key, temoinSearch.Value.Key, temoinSearch.Value.Value);
                    break;
                case _OWNER_REMOVED:
                    break;
                case _EDITING_MODE:
                    // The value must be a bool; true resumes editing and refreshes the grid so it
                    // redraws, and false suspends editing.
                    if ((bool)propertyValue)
                    {
                        psGrid1.ResumeEditing();
                        psGrid1.Refresh();
                    }
                    else
                    {
                        psGrid1.SuspendEditing();
                    }
                    break;
                case _SYNCHRONIZED_STATE:
                    isSynchronized = (bool)propertyValue;
                    EnableDoEvents();
                    break;
                case _DTM_THREADING_MODEL:
                    dtmThread =  ((string)propertyValue == "dtmThread");
                    EnableDoEvents();
                    break;
                case _DATA_SOURCE_FILTERSET:
                    // Null is ignored here, so no SetColumnFilters call is made.
                    if (propertyValue is Dictionary<string, string>)
                    {
                        psGrid1.SetColumnFilters(propertyValue as Dictionary<string, string>);
                    }
                    break;
                case _SHOW_COLUMN:
                    if (propertyValue is string)
                    {
                        psGrid1.ShowColumn(propertyValue as string);
                    }
                    break;
                case _HIDE_COLUMN:
                    if (propertyValue is string)
                    {
                        psGrid1.HideColumn(propertyValue as string);
                    }
                    break;
                case _SET_COLUMN_HEADER:
                    // Expects an object[] of exactly two items, passed in order to
                    // SetColumnHeader; any other shape is ignored, and a non-string item arrives
                    // as null.
                    object[] columnParams = propertyValue as object[];
                    if (columnParams != null && columnParams.Length == 2)
                    {
                        psGrid1.SetColumnHeader(columnParams[0] as string, columnParams[1] as string);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// A null name returns null without consulting the base. Four names are computed on demand,
        /// so the values stored for them are never read here.
        /// </summary>
        public override object GetPropertyValue(string propertyName)
        {
            object value = null;

            if (propertyName != null)
            {
                switch (propertyName)
                {
                    case _EXPAND_SUPPORTED:
                        value = ExpandCollapseSupported();
                        break;
                    case _SEARCH_SUPPORTED:
                        value = SearchSupported();
                        break;
                    case _LAST_SEARCH_SUCCESSFULL:
                        value = m_bLastSearchSuccessfull;
                        break;
                    case _VISIBLE_COLUMNS_ORDER:
                        value = VisibleColumnsOrder();
                        break;
                    default:
                        value = base.GetPropertyValue(propertyName);
                        break;
                }
            }

            return value;
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Both setters call this after changing their flag, so the result never depends on which
        /// of the two properties was set first; for example, synchronized true with threading model
        /// "dtmThread" gives false.
        /// </summary>
        private void EnableDoEvents()
        {
            // Grid can perform Application.DoEvents() only if :
            // - in **synchro mode**
            // - and in **running thread** (ie. not in DTMLoader)
            psGrid1.DoEventsEnabled = !dtmThread && isSynchronized;
        }

        /// <summary>
        /// Skips the grid call when both colors match the last applied pair; the visual style and
        /// the Silver scheme are fixed, and only the two bar colors vary.
        /// </summary>
        public void SetColors(Color mainColor, Color darkColor)
        {
            if (!currentBarMainColor.Equals(mainColor) || !currentBarDarkColor.Equals(darkColor))
            {
                currentBarMainColor = mainColor;
                currentBarDarkColor = darkColor;
                psGrid1.SetBarsColors(Syncfusion.Windows.Forms.GridVisualStyles.Office2007Black, Syncfusion.Windows.Forms.Office2007ColorScheme.Silver, mainColor, darkColor);
            }
        }

        /// <summary>
        /// Reached only through UpdatePropertyValue; the constructor's
        /// SetPropertyValue(_EXPAND_ALL, false) stores the value without expanding or collapsing
        /// anything.
        /// </summary>
        private void ExpandCollapseAll(Boolean bExpand)
        {
            if (bExpand)
            {
                psGrid1.ExpandAllGroups();
            }
            else
            {
                psGrid1.CollapseAllGroups();
            }
        }
        #endregion

        #region PRIVATE METHODS

        protected bool ExpandCollapseSupported()
        {
            return psGrid1.CanExpandAndCollapse;
        }

        protected bool SearchSupported()
        {
            return psGrid1.CanSearch;
        }

        /// <summary>
        /// With strWay null nothing is searched and the result is false. Otherwise Enum.Parse is
        /// case-sensitive, so for example "next" fails to parse and the empty catch falls back to
        /// Next.
        /// </summary>
        private bool Search(string dataValue, string columnName, string strWay)
        {
            bool bValue = false;

            ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.eSearchWay searchWay = eSearchWay.Next;
            if (strWay != null)
            {
                try
                {
                    searchWay = (eSearchWay)Enum.Parse(typeof(eSearchWay), strWay);
                }
                catch
                {

                }

                bValue = psGrid1.Search(dataValue, columnName, searchWay);
            }

            return bValue;
        }

        /// <summary>
        /// Returns the grid's column descriptors, a different type from the Dictionary&lt;string,
        /// string&gt; the constructor stores under _VISIBLE_COLUMNS_ORDER.
        /// </summary>
        protected ColumnDescriptorCollection VisibleColumnsOrder()
        {
            return psGrid1.GetColumnOrder();
        }

        #endregion

        #region IFunctionalPane MEMBERS

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
        }

        public override void DestroyLayout()
        {
            base.DestroyLayout();
        }

        #endregion

        #region IFunctionalPanel MEMBERS
        /// <summary>
        /// Disposes before the base Unload runs; m_bDisposed stops a later Dispose from repeating
        /// the cleanup.
        /// </summary>
        public override void Unload()
        {
            Dispose();

            base.Unload();
        }

        #endregion

        /// <summary>
        /// Reads the value attribute of the first ParameterManagerPortId element, the id of the
        /// first Model element and that Model's whole outer XML. Only when all three are found does
        /// it look for the parameters-manager brick with that PMId, load the model XML into its
        /// port and configure the grid. Missing parts or no matching brick leave the grid
        /// unchanged, and malformed XML makes InnerXml throw XmlException.
        /// </summary>
        public override void SetConfiguration(string buffer)
        {
            string pmId = null;
            string modelId = null;
            string stringXML = null;
            XmlDocument m_XMLDocument = new XmlDocument();
            // With no resolver, external DTDs or entities named in the buffer are not fetched.
            m_XMLDocument.XmlResolver = null;
            if (!string.IsNullOrEmpty(buffer) && !m_XMLDocument.Equals(string.Empty))
            {
                m_XMLDocument.InnerXml = buffer;
                XmlNodeList pmIdNodeList = m_XMLDocument.GetElementsByTagName("ParameterManagerPortId");
                if (pmIdNodeList.Count > 0)
                {
                    XmlAttribute value = pmIdNodeList[0].Attributes["value"];
                    if (value != null)
                    {
                        pmId = value.Value;
                    }
                }

                XmlNodeList modelNodeList = m_XMLDocument.GetElementsByTagName("Model");
                if (modelNodeList.Count > 0)
                {
                    XmlAttribute id = modelNodeList[0].Attributes["id"];
                    if (id != null)
                    {
                        modelId = id.Value;
                    }
                    // For a buffer whose ParameterManagerPortId has value "P1" and whose first
                    // Model has id "M1", pmId is "P1", modelId is "M1" and stringXML is that whole
                    // Model element, children included.
                    stringXML = modelNodeList[0].OuterXml;
                }
            }

            if (pmId != null && modelId != null && stringXML != null)
            {
                IParametersManagerPort paramManagerPort = null;
                IEnumerable<ParametersManagerBrick> parameterManagerBricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                // The first brick whose port PMId equals pmId is used; later matches are not
                // examined.
                foreach (ParametersManagerBrick parameterManagerBrick in parameterManagerBricks)
                {
                    if (parameterManagerBrick.parameterManagerPort.PMId == pmId)
                    {
                        paramManagerPort = parameterManagerBrick.parameterManagerPort;
                        break;
                    }
                }
                if (paramManagerPort != null)
                {
                    // Loads the model into the port first, then configures the grid with its id;
                    // the boolean result of SetConfigurationPM is discarded.
                    paramManagerPort.LoadModelFromResource(stringXML, null);
                    SetConfigurationPM(paramManagerPort, modelId);
                }
            }
        }

        public bool SetConfigurationPM(IParametersManagerPort paramManagerPort, string modelId)
        {
            return psGrid1.SetConfigurationPM(paramManagerPort, modelId);
        }

        public bool SetDataSourcePM(IParametersManagerPort paramManagerPort, string modelId)
        {
            return psGrid1.SetDataSourcePM(paramManagerPort, modelId);
        }

        public bool SelectDisplayedData(string dataSetId)
        {
            return psGrid1.SelectDisplayedData(dataSetId);
        }

        public PSGridSetting GetGridSetting()
        {
            return psGrid1.GridSetting;
        }

        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            psGrid1.ChangeUICulture(newCulture);
            base.ChangeUICulture(newCulture);
        }
    }
}

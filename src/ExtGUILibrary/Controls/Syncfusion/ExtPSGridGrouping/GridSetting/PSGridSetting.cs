/*
 * Holds a grouping grid's display settings: defaults and the blue theme from the constructor,
 * replaced by values from a parameter model in LoadConfiguration. Loading reads the general
 * attributes, then style definitions, then style applications that resolve against them, then the
 * columns and group bars that use those applications, and finally edition widgets. The GridMode
 * attribute stays subscribed after loading, so later changes to it update GridMode and raise
 * GridModeChanged until Release detaches it. Missing required configurations, parameters or
 * attributes raise ExtGUILibraryException. Other methods copy sort and filter state from
 * Syncfusion grouping descriptors into the column settings.
 */
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ExtGUILibrary.Common;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using Syncfusion.Grouping;
using System.Collections.Generic;
using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{

    public sealed class PSGridSetting
    {
        #region Private Constants
        private const string _CONFIG_GRIDGENERAL = "GridGeneral";
        private const string _CONFIG_COLUMNS = "Columns";
        private const string _CONFIG_EDITWIDGETS = "EditionWidgets";
        private const string _CONFIG_GROUPBARS = "GroupBars";
        private const string _CONFIG_STYLES = "Styles";
        private const string _CONFIG_STYLESAPPLICATIONS = "StylesApplications";

        private const string _PARAM_GRID = "Grid";

        private const string _ATTRIB_GRIDMODE = "GridMode";
        private const string _ATTRIB_MULTISELECT = "MultiSelection";
        private const string _ATTRIB_DISPROWHEADER = "DisplayRowHeader";
        private const string _ATTRIB_DISPCOLHEADER = "DisplayColumnHeader";
        private const string _ATTRIB_OPTIMIZEDROOTDATASOURCEID = "OptimizedRootDataSourceId";
        private const string _ATTRIB_HIDENOWWITHNOCHILD = "HideNodeWithNoChild";

        /// <summary>
        /// Message templates take one or two arguments for the %1 and %2 placeholders, passed to
        /// ExtGUILibraryException after the template.
        /// </summary>
        private const string _EXCEPTION_MODEL_HAS_NO_CONFIG =
            "The model has no '%1' configuration!";
        private const string _EXCEPTION_CONFIG_HAS_NO_PARAM =
            "The '%1' configuration has no '%2' parameter!";
        private const string _EXCEPTION_PARAM_HAS_NO_ATTRIB =
            "The '%1' parameter has no '%2' attribute!";
        private const string _EXCEPTION_ATTRIB_CANNOT_BE_PARSED =
            "The '%1' attribute cannot be parsed! (%2)";
        private const string _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM =
            "The configuration '%1' has no parameter defined!";
        #endregion

        #region GUIElementSettings class members
        /// <summary>
        /// GridMode stays Uninitialized until LoadConfiguration runs; only the GridMode attribute
        /// handler changes it.
        /// </summary>
        public eGridMode GridMode { get; private set; }
        public bool MultiSelection { get; private set; }
        public bool DisplayRowHeader { get; private set; }
        public bool DisplayColumnHeader { get; private set; }
        public string OptimizedRootDataSourceId { get; private set; }
        public bool HideNodeWithNoChild { get; private set; }

        /// <summary>
        /// These three collections are null until LoadConfiguration; GetColumnSetting, the column
        /// modifiers and GetVisibleColumnCount all iterate ColumnSettings, so they need a load
        /// first.
        /// </summary>
        public List<ColumnSetting> ColumnSettings { get; private set; }
        public EditionWidgetDictionary EditionWidgetSettings { get; private set; }
        public GroupBarDictionary GroupBarSettings { get; private set; }

        public global::Syncfusion.Windows.Forms.GridVisualStyles HeaderBarStyle { get; private set; }
        public global::Syncfusion.Windows.Forms.Office2007ColorScheme ScrollBarStyle { get; private set; }

        public System.Drawing.Color GroupBarMainColor { get; private set; }
        public System.Drawing.Color GroupBarDarkColor { get; private set; }
        public System.Drawing.Color GridBackColor { get; private set; }
        public System.Drawing.Color GridLineColor { get; private set; }

        public global::Syncfusion.Windows.Forms.Grid.GridBorder GridBorder { get; private set; }

        public global::Syncfusion.Drawing.BrushInfo InvalidCellStyle { get; private set; }

        /// <summary>
        /// The font, the text color and the two read-only back colors have public setters, so
        /// callers can change them after construction; DefaultReadonlyBackColor keeps the
        /// constructor's grey.
        /// </summary>
        public System.Drawing.Font DefaultFont { get; set; }
        public System.Drawing.Color DefaultTextColor { get; set; }
        public System.Drawing.Color DefaultReadonlyBackColor { get; private set; }
        public System.Drawing.Color ReadOnlyCellBackColor { get; set; }
        public System.Drawing.Color ReadOnlyColumnBackColor { get; set; }

        public FilterHeaderSetting FilterHeaderSetting { get; set; }

        public bool ShowParameterTableBorders { get; private set; }
        public bool DoEventsEnabled { get; set; }
        #endregion

        #region GUIElementSettings class constructors & destructor
        /// <summary>
        /// The parameterless constructor uses 10-point Arial and black text.
        /// </summary>
        public PSGridSetting()
            : this(new System.Drawing.Font("Arial", 10.0f), System.Drawing.Color.Black)
        {
        }

        /// <summary>
        /// Headers are shown and the grid mode is Uninitialized until a configuration is loaded;
        /// MultiSelection and HideNodeWithNoChild start false.
        /// </summary>
        public PSGridSetting(System.Drawing.Font font, System.Drawing.Color textColor)
        {
            GridMode = eGridMode.Uninitialized;
            DisplayRowHeader = true;
            DisplayColumnHeader = true;
            OptimizedRootDataSourceId = null;

            DefaultFont = font;
            DefaultTextColor = textColor;
            DefaultReadonlyBackColor = System.Drawing.Color.FromArgb(217, 217, 217);
            // Both read-only colors start from the same grey but can be changed separately
            // afterwards.
            ReadOnlyCellBackColor = DefaultReadonlyBackColor;
            ReadOnlyColumnBackColor = DefaultReadonlyBackColor;

            ShowParameterTableBorders = false;
            DoEventsEnabled = false;

            // Applying a theme here fills the styles, colors, border and invalid-cell brush, so
            // the object is usable before any configuration is loaded.
            SetDefaultBlueTheme();
        }

        ~PSGridSetting()
        {
            Release();
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing in C#, so Release can run both from
        /// LoadConfiguration and later from the finalizer.
        /// </summary>
        public void Release()
        {
            // m_attribGridMode is null until LoadGeneralSettings has found the attribute, so
            // Release before any load does nothing.
            if (m_attribGridMode != null)
            {
                m_attribGridMode.ValueChanged -= new IAttributeValueChangedHandler(attribGridMode_ValueChanged);
            }
        }
        #endregion

        #region GridModeChanged event
        /// <summary>
        /// Raised from the attribute handler each time the GridMode attribute is applied, including
        /// the initial read during loading.
        /// </summary>
        public delegate void GridModeChangedEventHandler(eGridMode oldMode, eGridMode newMode);
        public event GridModeChangedEventHandler GridModeChanged;
        #endregion

        #region GridMode attribute events handlers
        /// <summary>
        /// Parses the attribute text as an eGridMode member name (this Enum.Parse overload is
        /// case-sensitive and also accepts numeric strings); a parse failure throws with the
        /// attribute path and leaves GridMode unchanged. On success GridModeChanged is raised with
        /// the old and new modes even when they are equal; on the first load the old mode is
        /// Uninitialized.
        /// </summary>
        private void attribGridMode_ValueChanged(object sender, IAttribute attribute)
        {
            eGridMode oldMode = GridMode;
            eGridMode newMode = eGridMode.Flat;

            try
            {
                newMode = (eGridMode)Enum.Parse(typeof(eGridMode), attribute.AsString());
            }
            catch (Exception ex)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::attribGridMode_ValueChanged()",
                    _EXCEPTION_ATTRIB_CANNOT_BE_PARSED,
                    attribute.Path,
                    ex.Message);
            }

            // GridMode is assigned before the event fires, so handlers reading the property see
            // the new mode.
            GridMode = newMode;

            if (GridModeChanged != null)
            {
                GridModeChanged(oldMode, newMode);
            }
        }
        #endregion

        #region GUIElementSettings class members loader
        /// <summary>
        /// Release comes first so the previous model's GridMode attribute no longer drives this
        /// object before the new one is subscribed. Style definitions must load before style
        /// applications, which resolve against them, and both before columns and group bars. An
        /// exception part-way leaves earlier sections reloaded and later collections unchanged.
        /// </summary>
        public void LoadConfiguration(ParametersManager.Valorizations.Model.IModel gridConfigPM)
        {
            Release();

            LoadGeneralSettings(gridConfigPM);

            Dictionary<string, Common.StyleDefinitionSetting> styleDefSettingDict = _LoadStyleDefinitionSettings(gridConfigPM);
            Dictionary<string, Common.StyleApplicationSetting> styleAppSettingDict = _LoadStyleApplicationSettings(gridConfigPM, styleDefSettingDict);

            LoadColumnSettings(gridConfigPM, styleAppSettingDict);
            LoadGroupBarSettings(gridConfigPM, styleAppSettingDict);
            LoadEditionWidgetSettings(gridConfigPM);
        }
        #endregion

        #region Column settings accessor
        /// <summary>
        /// Linear search for the first column whose Id equals columnId exactly (ordinal,
        /// case-sensitive); returns null when none matches.
        /// </summary>
        public ColumnSetting GetColumnSetting(string columnId)
        {
            foreach (ColumnSetting colSetting in ColumnSettings)
            {
                if (columnId == colSetting.Id)
                {
                    return colSetting;
                }
            }

            return null;
        }
        #endregion

        #region Style settings modifiers
        /// <summary>
        /// The border is always a flat, medium border in the group bar main color, and the
        /// invalid-cell brush is the same grey diagonal hatch whatever the arguments.
        /// </summary>
        public void SetGeneralStyles(global::Syncfusion.Windows.Forms.GridVisualStyles headerBarStyle,
                 global::Syncfusion.Windows.Forms.Office2007ColorScheme scrollBarStyle,
                 System.Drawing.Color groupBarMainColor,
                 System.Drawing.Color groupBarDarkColor,
                 System.Drawing.Color gridBackColor,
                 System.Drawing.Color gridLineColor)
        {
            HeaderBarStyle = headerBarStyle;
            ScrollBarStyle = scrollBarStyle;

            GroupBarMainColor = groupBarMainColor;
            GroupBarDarkColor = groupBarDarkColor;
            GridBackColor = gridBackColor;
            GridLineColor = gridLineColor;

            GridBorder = new global::Syncfusion.Windows.Forms.Grid.GridBorder(
                global::Syncfusion.Windows.Forms.Grid.GridBorderStyle.Flat,
                GroupBarMainColor,
                global::Syncfusion.Windows.Forms.Grid.GridBorderWeight.Medium);

            InvalidCellStyle = new global::Syncfusion.Drawing.BrushInfo(
                global::Syncfusion.Drawing.PatternStyle.LightUpwardDiagonal,
                System.Drawing.Color.Gray,
                System.Drawing.Color.LightGray);
        }

        /// <summary>
        /// The blue and orange themes differ only in the two group bar colors, and so in the border
        /// color derived from the main one.
        /// </summary>
        public void SetDefaultBlueTheme()
        {
            SetGeneralStyles(
                global::Syncfusion.Windows.Forms.GridVisualStyles.Office2007Silver, // HeaderBarStyle
                global::Syncfusion.Windows.Forms.Office2007ColorScheme.Silver, // ScrollBarStyle
                System.Drawing.Color.FromArgb(147, 198, 227), // GroupBarMainColor
                System.Drawing.Color.FromArgb(0, 153, 203), // GroupBarDarkColor
                System.Drawing.Color.FromArgb(241, 242, 246), // GridBackcolor
                System.Drawing.Color.FromArgb(160, 160, 160)); // girdLineColor
        }

        public void SetDefaultOrangeTheme()
        {
            SetGeneralStyles(
                global::Syncfusion.Windows.Forms.GridVisualStyles.Office2007Silver, // HeaderBarStyle
                global::Syncfusion.Windows.Forms.Office2007ColorScheme.Silver, // ScrollBarStyle
                System.Drawing.Color.FromArgb(255, 205, 122), // GroupBarMainColor
                System.Drawing.Color.FromArgb(254, 159, 65), // GroupBarDarkColor
                System.Drawing.Color.FromArgb(241, 242, 246), // GridBackcolor
                System.Drawing.Color.FromArgb(160, 160, 160)); // gridLineColor
        }
        #endregion

        #region Fields modifiers
        /// <summary>
        /// Clears the filter text of each column setting; the grid's own filter descriptors are not
        /// changed by this method.
        /// </summary>
        public void ResetColumnFilters()
        {
            foreach (ColumnSetting colSetting in ColumnSettings)
            {
                colSetting.FilterValue = string.Empty;
            }
        }

        /// <summary>
        /// SortOrder is the column's 1-based position in sortedColumns, and 0 means unsorted: with
        /// sorts on Name then Date, Name gets 1, Date gets 2 and the rest get 0. Unsorted columns
        /// keep their previous SortDirection.
        /// </summary>
        public void SetColumnSortOptions(SortColumnDescriptorCollection sortedColumns)
        {
            foreach (ColumnSetting colSetting in ColumnSettings)
            {
                if (sortedColumns.Contains(colSetting.Id))
                {
                    colSetting.SortDirection = sortedColumns[colSetting.Id].SortDirection;
                    colSetting.SortOrder = sortedColumns.IndexOf(colSetting.Id) + 1;
                }
                else
                {
                    colSetting.SortOrder = 0;
                }
            }
        }

        /// <summary>
        /// Only the first condition's CompareText is kept. A descriptor with no conditions leaves
        /// FilterValue as it was, while a column with no descriptor gets an empty filter.
        /// </summary>
        public void SetColumnFilters(global::Syncfusion.Grouping.RecordFilterDescriptorCollection recordFilters)
        {
            foreach (ColumnSetting colSetting in ColumnSettings)
            {
                if (recordFilters.Contains(colSetting.Id))
                {
                    global::Syncfusion.Grouping.RecordFilterDescriptor descriptor = recordFilters[colSetting.Id];
                    if (descriptor.Conditions.Count > 0)
                    {
                        colSetting.FilterValue = descriptor.Conditions[0].CompareText;
                    }
                }
                else
                {
                    colSetting.FilterValue = string.Empty;
                }
            }
        }
        #endregion

        /// <summary>
        /// The GridGeneral configuration, its Grid parameter and the GridMode attribute are
        /// required and throw when missing; the other attributes are optional.
        /// </summary>
        private void LoadGeneralSettings(ParametersManager.Valorizations.Model.IModel gridConfigPM)
        {
            IConfiguration configGridGen = gridConfigPM.GetConfiguration(_CONFIG_GRIDGENERAL);
            if (configGridGen == null)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadGeneralSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    _CONFIG_GRIDGENERAL);
            }

            IParameter paramGrid = configGridGen.GetParameter(_PARAM_GRID);
            if (paramGrid == null)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadGeneralSettings()",
                    _EXCEPTION_CONFIG_HAS_NO_PARAM,
                    configGridGen.Path,
                    _PARAM_GRID);
            }

            m_attribGridMode = paramGrid.GetAttribute(_ATTRIB_GRIDMODE);
            if (m_attribGridMode == null)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadGeneralSettings()",
                    _EXCEPTION_PARAM_HAS_NO_ATTRIB,
                    paramGrid.Path,
                    _ATTRIB_GRIDMODE);
            }
            // Subscribing and then calling the handler directly sets GridMode from the current
            // value now and keeps it in step with later changes.
            m_attribGridMode.ValueChanged += new IAttributeValueChangedHandler(attribGridMode_ValueChanged);
            attribGridMode_ValueChanged(this, m_attribGridMode);

            // Absent or unparseable boolean attributes keep the current value rather than failing.
            // Those values are not reset at the start of loading, so a second LoadConfiguration
            // with the attribute absent keeps the first model's value, or the constructor default.
            IExtendedAttribute attribMultiSelect = paramGrid.GetAttribute(_ATTRIB_MULTISELECT);
            if (attribMultiSelect != null)
            {
                try
                {
                    // bool.Parse accepts only true or false, ignoring case and surrounding
                    // whitespace; anything else lands in the FormatException catch.
                    MultiSelection = bool.Parse(attribMultiSelect.AsString());
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }

            IExtendedAttribute attribShowRowHeader = paramGrid.GetAttribute(_ATTRIB_DISPROWHEADER);
            if (attribShowRowHeader != null)
            {
                try
                {
                    DisplayRowHeader = bool.Parse(attribShowRowHeader.AsString());
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }

            IExtendedAttribute attribShowColHeader = paramGrid.GetAttribute(_ATTRIB_DISPCOLHEADER);
            if (attribShowColHeader != null)
            {
                try
                {
                    DisplayColumnHeader = bool.Parse(attribShowColHeader.AsString());
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }

            IExtendedAttribute attribOptimizedRootDataSource = paramGrid.GetAttribute(_ATTRIB_OPTIMIZEDROOTDATASOURCEID);
            if (attribOptimizedRootDataSource != null)
            {
                // Without the attribute the id stays as it was: null after construction, or the
                // value from an earlier load.
                OptimizedRootDataSourceId = attribOptimizedRootDataSource.AsString();
            }

            IExtendedAttribute attribHideNodeWithNoChild = paramGrid.GetAttribute(_ATTRIB_HIDENOWWITHNOCHILD);
            if (attribHideNodeWithNoChild != null)
            {
                // Unlike the booleans above, this value is read with AsBoolean and has no local
                // catch.
                HideNodeWithNoChild = attribHideNodeWithNoChild.AsBoolean();
            }
        }

        /// <summary>
        /// The Columns configuration must exist and hold at least one parameter. Each parameter
        /// becomes a ColumnSetting resolved against the style applications, and the list is then
        /// sorted with ColumnSetting's own comparison.
        /// </summary>
        private void LoadColumnSettings(ParametersManager.Valorizations.Model.IModel gridConfigPM,
                                        Dictionary<string, Common.StyleApplicationSetting> styleAppSettingDict)
        {
            ColumnSettings = new List<ColumnSetting>();
            IConfiguration configColumns = gridConfigPM.GetConfiguration(_CONFIG_COLUMNS);
            if (configColumns == null)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadColumnSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    _CONFIG_COLUMNS);
            }

            // An empty Columns configuration is an error here, while empty group bar, widget and
            // style configurations are accepted.
            IList<IParameter> columnParametersList = configColumns.GetParameters();
            if (columnParametersList.Count == 0)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadColumnSettings()",
                    _EXCEPTION_CONFIG_HAS_NO_DEFINED_PARAM,
                    _CONFIG_COLUMNS);
            }

            foreach (IParameter columnParameter in columnParametersList)
            {
                ColumnSettings.Add(new ColumnSetting(columnParameter, styleAppSettingDict));
            }

            ColumnSettings.Sort();
        }

        private void LoadEditionWidgetSettings(ParametersManager.Valorizations.Model.IModel gridConfigPM)
        {
            EditionWidgetSettings = new EditionWidgetDictionary();
            IConfiguration configEditionWidget = gridConfigPM.GetConfiguration(_CONFIG_EDITWIDGETS);
            if (configEditionWidget == null)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadEditionWidgetSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    _CONFIG_EDITWIDGETS);
            }

            // Widgets are keyed by DataTypeName without first removing an existing key, unlike the
            // group bar and style loaders.
            IList<IParameter> editionWidgetParametersList = configEditionWidget.GetParameters();
            foreach (IParameter editionWidgetParameter in editionWidgetParametersList)
            {
                EditionWidgetSetting newEditionWidgetSetting = new EditionWidgetSetting(editionWidgetParameter);
                EditionWidgetSettings.Add(newEditionWidgetSetting.DataTypeName, newEditionWidgetSetting);
            }
        }

        private void LoadGroupBarSettings(ParametersManager.Valorizations.Model.IModel gridConfigPM,
                                          Dictionary<string, Common.StyleApplicationSetting> styleAppSettingDict)
        {
            GroupBarSettings = new GroupBarDictionary();
            IConfiguration configGroupBar = gridConfigPM.GetConfiguration(_CONFIG_GROUPBARS);
            if (configGroupBar == null)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadGroupBarSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    _CONFIG_GROUPBARS);
            }

            IList<IParameter> groupBarParametersList = configGroupBar.GetParameters();
            foreach (IParameter groupBarParameter in groupBarParametersList)
            {
                GroupBarSetting newGroupBarSetting = new GroupBarSetting(groupBarParameter, styleAppSettingDict);
                // Duplicate node type ids keep the last parameter: removing then adding replaces
                // an earlier group bar for the same NodeTypeId.
                if (GroupBarSettings.ContainsKey(newGroupBarSetting.NodeTypeId))
                {
                    GroupBarSettings.Remove(newGroupBarSetting.NodeTypeId);
                }
                GroupBarSettings.Add(newGroupBarSetting.NodeTypeId, newGroupBarSetting);
            }
        }

        /// <summary>
        /// Style definitions are keyed by Id, with a later duplicate replacing the earlier one. The
        /// dictionary lives only for the duration of LoadConfiguration and is not stored on the
        /// object.
        /// </summary>
        private static Dictionary<string, Common.StyleDefinitionSetting> _LoadStyleDefinitionSettings(ParametersManager.Valorizations.Model.IModel gridConfigPM)
        {
            Dictionary<string, Common.StyleDefinitionSetting> styleDefSettingDic = new Dictionary<string, Common.StyleDefinitionSetting>();
            IConfiguration configStyles = gridConfigPM.GetConfiguration(_CONFIG_STYLES);
            if (configStyles == null)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadStyleDefinitionSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    _CONFIG_STYLES);
            }

            IList<IParameter> stylesParametersList = configStyles.GetParameters();
            foreach (IParameter styleParameter in stylesParametersList)
            {
                Common.StyleDefinitionSetting newStyleDefSetting = new Common.StyleDefinitionSetting(styleParameter);
                if (styleDefSettingDic.ContainsKey(newStyleDefSetting.Id))
                {
                    styleDefSettingDic.Remove(newStyleDefSetting.Id);
                }
                styleDefSettingDic.Add(newStyleDefSetting.Id, newStyleDefSetting);
            }

            return styleDefSettingDic;
        }

        private static Dictionary<string, Common.StyleApplicationSetting> _LoadStyleApplicationSettings(
            ParametersManager.Valorizations.Model.IModel gridConfigPM,
            Dictionary<string, Common.StyleDefinitionSetting> styleDefSettingDic)
        {
            Dictionary<string, Common.StyleApplicationSetting> styleAppSettingDic = new Dictionary<string, Common.StyleApplicationSetting>();
            IConfiguration configStyleApp = gridConfigPM.GetConfiguration(_CONFIG_STYLESAPPLICATIONS);
            if (configStyleApp == null)
            {
                throw new ExtGUILibraryException(
                    "PSGridSetting::LoadStyleApplicationSettings()",
                    _EXCEPTION_MODEL_HAS_NO_CONFIG,
                    _CONFIG_STYLESAPPLICATIONS);
            }

            IList<IParameter> stylesAppParametersList = configStyleApp.GetParameters();
            foreach (IParameter styleAppParameter in stylesAppParametersList)
            {
                // Each application is built against the definitions loaded before it, and
                // duplicate Ids keep the last one.
                Common.StyleApplicationSetting newStyleAppSetting = new Common.StyleApplicationSetting(styleAppParameter, styleDefSettingDic);
                if (styleAppSettingDic.ContainsKey(newStyleAppSetting.Id))
                {
                    styleAppSettingDic.Remove(newStyleAppSetting.Id);
                }
                styleAppSettingDic.Add(newStyleAppSetting.Id, newStyleAppSetting);
            }

            return styleAppSettingDic;
        }

        /// <summary>
        /// Counts the columns that are not hidden, but returns the total when none are visible:
        /// five columns with two hidden give 3, five all hidden give 5, and an empty list gives 0.
        /// </summary>
        public int GetVisibleColumnCount()
        {
            int totalColCount = ColumnSettings.Count;
            int visibleColCount = 0;
            foreach (ColumnSetting columnSetting in ColumnSettings)
            {
                if (!columnSetting.Hidden)
                {
                    ++visibleColCount;
                }
            }

            if (visibleColCount > 0)
            {
                totalColCount = visibleColCount;
            }

            return totalColCount;
        }

        /// <summary>
        /// Kept so Release can detach the handler from the attribute that was subscribed.
        /// </summary>
        private IExtendedAttribute m_attribGridMode;
    }
}

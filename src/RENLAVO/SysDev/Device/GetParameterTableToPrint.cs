/*
 * Builds an XML string that describes a device parameter table for printing, as a synchronous
 * service. DoExecute unpacks the call arguments into instance fields: the title, the online flag,
 * grid settings loaded from a configuration model, optional column filters and the root group or
 * configuration. GetXmlDataTable then writes a ParameterTable element holding document-variable
 * mappings, column headers and the parameter rows. Rows are written flat, as every parameter below
 * the root in one sorted list, or hierarchized, by recursing through children and wrapping each
 * labelled child in a NestedTable. WriteParameters applies the filter and hide rules and picks
 * each cell's value, bitmap and colour, while IParameterComparer orders rows by the sort columns.
 * The writer methods read the fields set in DoExecute, so they depend on it having run first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml;
using System.Drawing;
using System.IO;
using ArchitectureLayer;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Services;
using KernelInterfaces;
using RENLAVO.SysDev.Architecture;
using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor;

namespace RENLAVO.SysDev.Device
{
    //************************************************************************
    /// <summary>
    /// This class handles the service that produces an Xml representation of
    /// a parameter table that can be printed
    /// </summary>
    //************************************************************************
    public abstract partial class GetParameterTableToPrint
         : SynchronousService
    {
        #region Delegate

        /// <summary>
        /// Has the same shape as the kernel's ExecuteInternalService, so a comparer can be handed
        /// that method as a delegate and call services without holding the kernel itself.
        /// </summary>
        public delegate object[] ServicesManagerExecuteInternalService(string serviceId, params object[] arguments);

        #endregion

        #region Enums

        /// <summary>
        /// Document variables that a derived class can map to an id through
        /// GetFdtDocumentVariableMapping. The second block of names are aliases that share the
        /// numbers of the first seven (Code is 0, ModifiedFSColor is 6), so either name selects the
        /// same variable.
        /// </summary>
        protected enum eFdtDocVariable : int
        {
            FdtDocVar_Name,
            FdtDocVar_Descriptor,
            FdtDocVar_Display,
            FdtDocVar_Unit,
            FdtDocVar_LowerRange,
            FdtDocVar_UpperRange,
            FdtDocVar_StatusFlag,
            Code = FdtDocVar_Name,
            Description = FdtDocVar_Descriptor,
            CurrentValue = FdtDocVar_Display,
            MinimalValue = FdtDocVar_LowerRange,
            MaximalValue = FdtDocVar_UpperRange,
            ModifiedFSColor = FdtDocVar_StatusFlag
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Service identifier handed to the base constructor.
        /// </summary>
        private const string SERVICE_ID = "DeviceGetParameterTableToPrint";

        /// <summary>
        /// Element names of the produced XML: ParameterTable holds FdtDocumentVariables and
        /// TableHeader, followed by Parameter rows or NestedTable groups, with one Attribute cell
        /// per visible column inside each Parameter.
        /// </summary>
        protected const string _XMLELEMENT_PARAMTABLE = "ParameterTable";
        protected const string _XMLELEMENT_FDTDOCVAR = "FdtDocumentVariables";
        protected const string _XMLELEMENT_FDTMAPPING = "FdtMapping";
        protected const string _XMLELEMENT_TABLEHEADER = "TableHeader";
        protected const string _XMLELEMENT_COLUMNHEADER = "ColumnHeader";
        protected const string _XMLELEMENT_NESTEDTABLE = "NestedTable";
        protected const string _XMLELEMENT_PARAMETER = "Parameter";
        protected const string _XMLELEMENT_ATTRIBUTE = "Attribute";

        /// <summary>
        /// Attribute names written on those elements. colId ties a cell to the id of its
        /// ColumnHeader. prefix and colspan appear only on NestedTable, and bgcolor appears on
        /// NestedTable and on back-coloured cells.
        /// </summary>
        protected const string _XMLELEMENTATTRIB_ID = "id";
        protected const string _XMLELEMENTATTRIB_LABEL = "label";
        protected const string _XMLELEMENTATTRIB_FDTID = "fdtId";
        protected const string _XMLELEMENTATTRIB_COLID = "colId";
        protected const string _XMLELEMENTATTRIB_VALUE = "value";
        protected const string _XMLELEMENTATTRIB_ALIGN = "align";
        protected const string _XMLELEMENTATTRIB_BMPPATH = "bitmapPath";
        protected const string _XMLELEMENTATTRIB_PREFIX = "prefix";
        protected const string _XMLELEMENTATTRIB_COLSPAN = "colspan";
        protected const string _XMLELEMENTATTRIB_BGCOLOR = "bgcolor";
        /// <summary>
        /// Names written as fdtId in FdtMapping elements; GetXmlDataTable pairs each name with one
        /// eFdtDocVariable.
        /// </summary>
        protected const string _XMLELEMENTATTRIB_FDTNAME = "name";
        protected const string _XMLELEMENTATTRIB_FDTDESC = "descriptor";
        protected const string _XMLELEMENTATTRIB_FDTDISP = "display";
        protected const string _XMLELEMENTATTRIB_FDTUNIT = "Unit";
        protected const string _XMLELEMENTATTRIB_FDTMIN = "LowerRange";
        protected const string _XMLELEMENTATTRIB_FDTMAX = "UpperRange";
        protected const string _XMLELEMENTATTRIB_FDTSTATUS = "statusFlag";

        /// <summary>
        /// Values of the align attribute written on every cell; GetColumnAlignment chooses among
        /// them.
        /// </summary>
        protected const string _ALIGN_LEFT = "left";
        protected const string _ALIGN_CENTER = "center";
        protected const string _ALIGN_RIGHT = "right";

        /// <summary>
        /// The device brick passed to the constructor as the service owner.
        /// </summary>
        private readonly DeviceBrick m_deviceBrick;
        /// <summary>
        /// Label of the root ParameterTable element, taken from the third call argument; it stays
        /// empty until DoExecute sets it.
        /// </summary>
        protected string m_title = string.Empty;
        /// <summary>
        /// Set from the second call argument; it selects the orange theme when true and the blue
        /// theme when false.
        /// </summary>
        protected bool m_isDeviceOnLine;
        /// <summary>
        /// Grid settings rebuilt from the configuration model on every call. They supply the
        /// columns, sort order, filters, hide rules, styles, grid mode and group bar colour to all
        /// the writer methods.
        /// </summary>
        protected PSGridSetting m_tableSetting;
        /// <summary>
        /// Optional map from column id to the displayed value that a row must show in that column's
        /// style element. It is null when the sixth argument is absent.
        /// </summary>
        private Dictionary<string, string> m_filterSettings;
        /// <summary>
        /// Root group or configuration whose parameters are printed; DoExecute looks it up by id.
        /// </summary>
        protected IElement m_elementToPrint;

        #endregion

        #region Protected properties

        /// <summary>
        /// Orders the printed parameters; by default by the sort columns of the table setting.
        /// </summary>
        protected virtual Comparer<IParameter> ParameterComparer
        {
            get
            {
                // A new comparer is built on each read from the current table setting, so it
                // follows the configuration of the running call. If an override returns null,
                // WriteParameters leaves the list in the order it was gathered.
                return new IParameterComparer(m_tableSetting, kernel.ServicesManager.ExecuteInternalService);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Tells whether one hide-row element hides a row, and a missing element never does. A
        /// boolean element is compared as a boolean: a true value with hideRowValue "True" hides
        /// the row, while a text that bool.TryParse rejects, such as "yes", never hides it. Any
        /// other element is compared by exact string form, so case and spacing matter.
        /// </summary>
        private bool IsHidden(IAttribute hideRowElement, string hideRowValue)
        {
            bool hidden = false;
            if (hideRowElement != null)
            {
                if (hideRowElement is BooleanAttribute)
                {
                    bool AttributeData = false;
                    if (bool.TryParse(hideRowValue, out AttributeData))
                    {
                        hidden = ((BooleanAttribute)hideRowElement).Value == AttributeData;
                    }
                }
                else
                {
                    hidden = hideRowElement.AsString() == hideRowValue;
                }
            }

            return hidden;
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Called for each parameter in the group to create XML output
        /// </summary>
        //--------------------------------------------------------------------
        private void WriteParameters(XmlTextWriter xmlWriter, List<IParameter> paramList)
        {
            // The list passed in is sorted in place. In flat mode it holds every parameter below
            // the root, but in hierarchized mode only one group's direct parameters, so rows are
            // never reordered across groups there.
            IComparer<IParameter> comparer = ParameterComparer;
            if (comparer != null)
            {
                paramList.Sort(comparer);
            }
            foreach (IParameter param in paramList)
            {
                IParameter parameter = param;
                bool hidden = false;
                // First pass decides visibility. Each visible column can hide the row through
                // three tests, and the first test that hides it stops the scan; hidden columns
                // take no part.
                foreach (ColumnSetting setting in m_tableSetting.ColumnSettings)
                {
                    if (!setting.Hidden)
                    {
                        IAttribute hideRowElement = null;
                        IExtendedAttribute paramAttribute = null;
                        IExtendedAttribute displayParamAttribute = null;
                        // The edit attribute serves the filter and hide-row property lookups, and
                        // the display attribute serves the fixed FilterValue test. Either can be
                        // null when the parameter lacks that attribute.
                        paramAttribute = parameter.GetAttribute(setting.EditParamAttribName);
                        displayParamAttribute = parameter.GetAttribute(setting.DisplayParamAttribName);
                        // External filter for this column. The column's style element, either a
                        // property of the edit attribute or an attribute of the parameter, must
                        // show exactly the requested text. If the element cannot be found, the row
                        // is not hidden. Example: a filter of "Error" hides a row whose style
                        // element shows "OK".
                        if (m_filterSettings != null && m_filterSettings.ContainsKey(setting.Id))
                        {
                            IAttribute elementValue = null;
                            if (setting.StyleElementType == eElementType.Property)
                            {
                                if (paramAttribute != null)
                                {
                                    elementValue = paramAttribute.GetProperty(setting.StyleElementName);
                                }
                            }
                            else if (setting.StyleElementType == eElementType.Attribute)
                            {
                                elementValue = parameter.GetAttribute(setting.StyleElementName);
                            }

                            if (elementValue != null && !elementValue.AsDisplayedValue().Equals(m_filterSettings[setting.Id]))
                            {
                                hidden = true;
                                break;
                            }
                        }
                        // Fixed filter from the column setting, compared with the display
                        // attribute's displayed value. The test is skipped when that attribute is
                        // missing.
                        if (setting.FilterValue != string.Empty && displayParamAttribute != null)
                        {
                            if (setting.FilterValue != displayParamAttribute.AsDisplayedValue())
                            {
                                hidden = true;
                                break;
                            }
                        }
                        // The hide-row element is looked up the same way as the style element,
                        // then judged by IsHidden against the column's configured value.
                        if (setting.HideRowElementType == eElementType.Property)
                        {
                            if (paramAttribute != null)
                            {
                                hideRowElement = paramAttribute.GetProperty(setting.HideRowElementName);
                            }
                        }
                        else if (setting.HideRowElementType == eElementType.Attribute)
                        {
                            hideRowElement = parameter.GetAttribute(setting.HideRowElementName);
                        }

                        if (IsHidden(hideRowElement, setting.HideRowElementValue))
                        {
                            hidden = true;
                            break;
                        }
                    }
                }

                // Second pass writes one Parameter element with one Attribute per visible column,
                // in column order, so the cells line up with the ColumnHeader elements written
                // earlier.
                if (!hidden)
                {
                    xmlWriter.WriteStartElement(_XMLELEMENT_PARAMETER);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, parameter.Id);
                    foreach (ColumnSetting setting in m_tableSetting.ColumnSettings)
                    {
                        if (!setting.Hidden)
                        {
                            // Cells show the display attribute and fall back to the edit attribute
                            // when the parameter has no display attribute.
                            IExtendedAttribute displayAttribute = parameter.GetAttribute(setting.DisplayParamAttribName);
                            if (displayAttribute == null)
                            {
                                displayAttribute = parameter.GetAttribute(setting.EditParamAttribName);
                            }

                            xmlWriter.WriteStartElement(_XMLELEMENT_ATTRIBUTE);
                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLID, setting.Id);

                            // With neither attribute the cell gets no value, except in the first
                            // configured column, which then shows the parameter id so the row
                            // still has a label. This applies only while that first column is
                            // visible, since hidden columns never reach this point.
                            if (displayAttribute == null)
                            {
                                // Crunch for Header expansion
                                if (setting == m_tableSetting.ColumnSettings[0])
                                {
                                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, parameter.Id);
                                }
                            }
                            else
                            {
                                StyleDefinitionSetting styleInfo = null;
                                IAttribute iAttrValue = null;

                                // For image and back-colour columns, the style element's string
                                // form is matched exactly against the keys of the column's
                                // value-to-style dictionary, and no match leaves styleInfo null.
                                // The property form reads from the cell attribute chosen above,
                                // whereas the filter pass read from the edit attribute.
                                if (setting.StyleType == StyleDefinitionSetting.eStyleType.ImageView)
                                {
                                    if (setting.StyleElementType == eElementType.Property)
                                    {
                                        iAttrValue = displayAttribute.GetProperty(setting.StyleElementName);
                                    }
                                    else if (setting.StyleElementType == eElementType.Attribute)
                                    {
                                        iAttrValue = parameter.GetAttribute(setting.StyleElementName);
                                    }
                                    if (iAttrValue != null)
                                    {
                                        string elementValue = iAttrValue.AsString();
                                        foreach (string valSet in setting.ElementValueStyleDictionary.Keys)
                                        {
                                            if (valSet == elementValue)
                                            {
                                                styleInfo = setting.ElementValueStyleDictionary[valSet];
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (setting.StyleType == StyleDefinitionSetting.eStyleType.BackColor)
                                {
                                    if (setting.StyleElementType == eElementType.Property)
                                    {
                                        iAttrValue = displayAttribute.GetProperty(setting.StyleElementName);
                                    }
                                    else if (setting.StyleElementType == eElementType.Attribute)
                                    {
                                        iAttrValue = parameter.GetAttribute(setting.StyleElementName);
                                    }
                                    if (iAttrValue != null)
                                    {
                                        string elementValue = iAttrValue.AsString();
                                        foreach (string valSet in setting.ElementValueStyleDictionary.Keys)
                                        {
                                            if (valSet == elementValue)
                                            {
                                                styleInfo = setting.ElementValueStyleDictionary[valSet];
                                                break;
                                            }
                                        }
                                    }
                                }

                                // An image column with a matching style writes the absolute bitmap
                                // path and the raw string value. An image column without a match
                                // falls to the next branch, which writes text only if the column
                                // also displays text; otherwise the cell value is empty.
                                if (setting.StyleType == StyleDefinitionSetting.eStyleType.ImageView &&
                                    styleInfo != null)
                                {
                                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BMPPATH, kernel.GetFullAbsoluteBitmapsPath(styleInfo.BitmapPath));
                                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, iAttrValue.AsString());
                                }
                                else if (setting.StyleType == StyleDefinitionSetting.eStyleType.BackColor ||
                                         setting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.Text)
                                {
                                    // The text starts as the attribute's displayed value. It is
                                    // replaced by the ParametersManagerServices DisplayedValue
                                    // result when that service is registered and returns a
                                    // non-empty array; an exception or an empty result keeps the
                                    // displayed value.
                                    String sValue = displayAttribute.AsDisplayedValue();

                                    if (kernel.ServicesManager.SynchronousServiceRegistered("ParametersManagerServices"))
                                    {
                                        object[] services = null;
                                        try
                                        {
                                            services = kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", PMServicesType.DisplayedValue, displayAttribute);
                                        }
                                        catch
                                        {
                                            services = null;
                                        }
                                        if (services != null && services.Length > 0)
                                        {
                                            sValue = (string)services[0];
                                        }
                                    }
                                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, sValue);
                                    // Background colour is written only for a matched style whose
                                    // colour is set, so an empty colour leaves the cell without
                                    // bgcolor.
                                    if (styleInfo != null && setting.StyleType == StyleDefinitionSetting.eStyleType.BackColor)
                                    {
                                        if (!styleInfo.BackColor.IsEmpty)
                                        {
                                            //Set backgroundcolor of cell
                                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, ColorToHtml(styleInfo.BackColor));
                                        }
                                    }
                                }
                                else
                                {
                                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, string.Empty);
                                }
                            }

                            // Alignment is written for every cell, including cells without a
                            // value.
                            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ALIGN, GetColumnAlignment(setting.Id));

                            xmlWriter.WriteEndElement();
                        }
                    }
                    xmlWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Formats only red, green and blue as two-digit uppercase hex and drops alpha: R 255, G
        /// 128, B 0 gives #FF8000.
        /// </summary>
        private string ColorToHtml(Color color)
        {
            return "#" + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Gets the label of the given data set together with its child
        /// elements and parameters
        /// </summary>
        //--------------------------------------------------------------------
        private string GetChildDataElements(IElement dataSet, out IList<IElement> subDataSets, out IList<IParameter> subParams)
        {
            // The label defaults to the element id, and subDataSets is never null on return.
            // subParams stays null for elements that are neither groups nor configurations.
            string label = dataSet.Id;
            subDataSets = new List<IElement>();
            subParams = null;

            if (dataSet is IGroup)
            {
                // For a group, the label becomes the displayed value of its GroupName attribute
                // when that attribute exists. Both branches below return all direct parameters and
                // differ only in which subgroups they keep.
                IExtendedAttribute groupName = (dataSet as IGroup).GetAttribute("GroupName");
                IList<IGroup> subgroups = (dataSet as IGroup).GetSubgroups();
                IList<IParameter> paramList = (dataSet as IGroup).GetParameters();

                // With HideNodeWithNoChild set, a subgroup is dropped when its HideGroupStatus
                // attribute is true or when HideNodeWithNoChild finds nothing shown in it. The
                // group's own parameters are not filtered here; row hiding happens later in
                // WriteParameters.
                if (m_tableSetting.HideNodeWithNoChild)
                {
                    foreach (IGroup subgroup in subgroups)
                    {
                        bool hideGroup = false;
                        IAttribute attribute = subgroup.GetAttribute("HideGroupStatus");
                        if (attribute != null)
                        {
                            hideGroup = attribute.AsBoolean();
                        }
                        if (!hideGroup)
                        {
                            bool hideNode = HideNodeWithNoChild(subgroup);
                            if (!hideNode)
                            {
                                subDataSets.Add(subgroup);
                            }
                        }
                    }

                    subParams = paramList;
                    if (groupName != null)
                    {
                        label = groupName.AsDisplayedValue();
                    }
                }
                else
                {
                    foreach (IElement subgroup in subgroups)
                    {
                        subDataSets.Add(subgroup);
                    }

                    subParams = paramList;
                    if (groupName != null)
                    {
                        label = groupName.AsDisplayedValue();
                    }
                }
            }
            else if (dataSet is IConfiguration)
            {
                IList<IConfiguration> subConfigurations = (dataSet as IConfiguration).GetSubConfigurations();
                IList<IParameter> paramList = (dataSet as IConfiguration).GetParameters();

                // A configuration keeps its id as its label. With HideNodeWithNoChild set, a
                // configuration with no subconfigurations and no parameters returns a null label
                // and no children, so the hierarchized writer emits no NestedTable for it. Unlike
                // groups, its non-empty children are not checked further.
                if (m_tableSetting.HideNodeWithNoChild)
                {
                    if (subConfigurations.Count > 0 || paramList.Count > 0)
                    {
                        foreach (IElement subgroup in subConfigurations)
                        {
                            subDataSets.Add(subgroup);
                        }

                        subParams = paramList;
                    }
                    else
                    {
                        label = null;
                    }
                }
                else
                {
                    foreach (IElement subgroup in subConfigurations)
                    {
                        subDataSets.Add(subgroup);
                    }

                    subParams = paramList;
                }
            }

            return label;
        }

        private bool HideNodeWithNoChild(IGroup group)
        {
            // Returns true when the group should be left out. That is the case when none of its
            // parameters is reported as shown by GetParameterHiddenStatus and every subgroup is
            // hidden by this same test, checked recursively. Example: a group with two
            // hide-flagged parameters and one empty subgroup returns true, but one shown parameter
            // anywhere below makes it false.
            IList<IGroup> subGroups = group.GetSubgroups();
            IList<IParameter> paramList = group.GetParameters();

            bool hasParameters = paramList.Count > 0;
            bool hasSubGroup = subGroups.Count > 0;

            // From here on, hasParameters means "has a shown parameter", not merely a non-empty
            // list.
            if (hasParameters)
            {
                hasParameters = GetParameterHiddenStatus(paramList);
            }

            if (!hasSubGroup && !hasParameters)
            {
                return true;
            }
            else
            {
                // Starts as true, so a group without subgroups depends only on its own parameters;
                // any subgroup that is not hidden turns it false. Every subgroup is visited,
                // without stopping early.
                bool doesSubGroupConatainsParams = true;
                foreach (IGroup subGroup in subGroups)
                {
                    bool containsParam = HideNodeWithNoChild(subGroup);
                    doesSubGroupConatainsParams = doesSubGroupConatainsParams && containsParam;
                }
                if (doesSubGroupConatainsParams && !hasParameters)
                {
                    return true;
                }
            }

            return false;
        }
                   
        /// <summary>
        /// Returns true as soon as one parameter has a hide-row element whose boolean value is
        /// false, meaning the group shows at least one row. Only the first column that names a
        /// hide-row element is used, and when no column names one the result is false.
        /// </summary>
        private bool GetParameterHiddenStatus(IList<IParameter> parameters)
        {
            bool groupContainsParams = false;

            string elementName = "";
            string attributeName = "";
            eElementType hideRowElementType = eElementType.Property;

            IAttribute hideRowElement = null;
            // For a Property element type, the property is read from that column's edit attribute
            // of each parameter. For an Attribute type, it is read directly from the parameter.
            // Any other type leaves nothing to read.
            foreach (ColumnSetting setting in m_tableSetting.ColumnSettings)
            {
                elementName = setting.HideRowElementName;
                if (!String.IsNullOrEmpty(elementName))
                {
                    hideRowElementType = setting.HideRowElementType;
                    if (hideRowElementType != eElementType.Property)
                    {
                        break;
                    }
                    attributeName = setting.EditParamAttribName;
                    break;
                }
            }

            foreach (IParameter param in parameters)
            {
                if (hideRowElementType == eElementType.Attribute &&
                    !string.IsNullOrEmpty(elementName))
                {
                    hideRowElement = param.GetAttribute(elementName);
                }
                else if (hideRowElementType == eElementType.Property &&
                        !string.IsNullOrEmpty(elementName) &&
                        !string.IsNullOrEmpty(attributeName))
                {
                    hideRowElement = param.GetAttribute(attributeName)?.GetProperty(elementName);
                }
                if (hideRowElement != null)
                {
                    groupContainsParams |= !hideRowElement.AsBoolean();
                    if (groupContainsParams) { break; }
                }
            }

            return groupContainsParams;
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Creates a list of visible parameter objects
        /// That falls under given group hierarchie
        /// </summary>
        //--------------------------------------------------------------------
        private IList<IParameter> GetParametersList(IElement dataSet)
        {
            // Collects the element's own parameters and then, depth first, those of every kept
            // child: a group's parameters come before those of its first subgroup. The same child
            // pruning as in the hierarchized view applies, but labels are ignored.
            List<IParameter> paramList = new List<IParameter>();
            IList<IElement> subDataSets = null;
            IList<IParameter> subParams = null;

            GetChildDataElements(dataSet, out subDataSets, out subParams);

            if (subParams != null)
            {
                paramList.AddRange(subParams);
            }
            if (subDataSets != null)
            {
                foreach (IElement subDataSet in subDataSets)
                {
                    paramList.AddRange(GetParametersList(subDataSet));
                }
            }

            return paramList;
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Create flat XML parameter table
        /// </summary>
        //--------------------------------------------------------------------
        private void WriteFlatParameterTable(XmlTextWriter xmlWriter, IElement dataSet)
        {
            // In flat mode the combined list is sorted as a whole and written as one run of
            // Parameter elements, with no group rows.
            List<IParameter> paramList = new List<IParameter>();
            paramList.AddRange(GetParametersList(dataSet));
            WriteParameters(xmlWriter, paramList);
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Create hierarchized XML parameter table
        /// </summary>
        //--------------------------------------------------------------------
        private void WriteHierarchizedParameterTable(XmlTextWriter xmlWriter, IElement dataSet)
        {
            // The root starts un-nested at level -1, so it never gets a NestedTable of its own,
            // and its direct children get level 0.
            WriteHierarchizedParameterTable(xmlWriter, dataSet, false, -1);
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Create hierarchized XML parameter table
        /// </summary>
        //--------------------------------------------------------------------
        private void WriteHierarchizedParameterTable(XmlTextWriter xmlWriter, IElement dataSet, bool bNested, int level)
        {
            string label = string.Empty;
            IList<IElement> subDataSets = null;
            IList<IParameter> subParams = null;

            label = GetChildDataElements(dataSet, out subDataSets, out subParams);

            // A NestedTable is opened only for a nested element with a non-empty label. An element
            // with a null label writes its content straight into the parent. The same test closes
            // the element below, which keeps start and end tags balanced.
            if (bNested && !string.IsNullOrEmpty(label))
            {
                // The prefix indents by six no-break spaces per level, followed by a marker: level
                // 0 gives ">" plus two no-break spaces, and level 2 puts twelve no-break spaces
                // before the marker.
                string prefix = new String('\u00A0', level * 6) + ">" + new String('\u00A0', 2);
                // ToArgb formatted as eight hex digits begins with the alpha byte, and dropping
                // the first two digits leaves #RRGGBB. For example, FF3366CC becomes #3366CC.
                string colorValue = ("#" + m_tableSetting.GroupBarMainColor.ToArgb().ToString("X8").Substring(2));

                xmlWriter.WriteStartElement(_XMLELEMENT_NESTEDTABLE);
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, dataSet.Id);
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_PREFIX, prefix);
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, label);
                // colspan is the number of visible columns, written with invariant culture, so the
                // group row spans the whole table.
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_COLSPAN, m_tableSetting.GetVisibleColumnCount().ToString(global::System.Globalization.CultureInfo.InvariantCulture));
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, colorValue);
            }
            // A group's own parameters are written before its subgroups, and each list is sorted
            // separately by WriteParameters.
            if (subParams != null)
            {
                List<IParameter> paramList = new List<IParameter>();
                paramList.AddRange(subParams);
                WriteParameters(xmlWriter, paramList);
            }
            if (subDataSets != null)
            {
                // Recursion raises the level by one per depth.
                foreach (IElement subDataSet in subDataSets)
                {
                    WriteHierarchizedParameterTable(xmlWriter, subDataSet, true, level + 1);
                }
            }

            if (bNested && !string.IsNullOrEmpty(label))
            {
                xmlWriter.WriteEndElement();
            }
        }

        //--------------------------------------------------------------------
        /// <summary>
        /// Used to create an empty parameter table in case the given package was unable
        /// to be filled
        /// </summary>
        //--------------------------------------------------------------------
        private string GetXmlEmptyDataTable()
        {
            // Fallback document with the same root and section elements as a real table. Its id
            // and label are Empty, and it has no mappings, columns or rows; DoExecute returns it
            // when the table cannot be built.
            StringBuilder stringBuilder = new StringBuilder();
            StringWriter stringWriter = new StringWriter(stringBuilder);
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);

            xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, "Empty");
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, "Empty");

            // Empty Document variables
            xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);
            xmlWriter.WriteEndElement();

            // Empty Table Header
            xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);
            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            return stringBuilder.ToString();
        }
        #endregion

        #region Protected methods

        //--------------------------------------------------------------------
        protected virtual string GetColumnAlignment(string columnId)
        {
            // Cells are left-aligned unless the column exists and uses image styling, which
            // centres them; an unknown column id also gives left.
            string columnAlignment = _ALIGN_LEFT;

            ColumnSetting myColumnSetting = m_tableSetting.GetColumnSetting(columnId);
            if ((myColumnSetting != null) &&
                (myColumnSetting.StyleType == StyleDefinitionSetting.eStyleType.ImageView))
            {
                columnAlignment = _ALIGN_CENTER;
            }

            return columnAlignment;
        }

        //--------------------------------------------------------------------
        protected virtual string GetFdtDocumentVariableMapping(eFdtDocVariable fdtDocVariable)
        {
            // The base maps no variable, so no FdtMapping elements are written. A derived class
            // returns the id to pair with a variable, and null or empty skips that variable.
            return null;
        }

        //--------------------------------------------------------------------
        protected virtual string GetXmlDataTable()
        {
            StringBuilder stringBuilder = new StringBuilder();
            StringWriter stringWriter = new StringWriter(stringBuilder);
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            // Maps each variable to its fdtId name. The keys use the FdtDocVar_ names because the
            // aliases share those numbers and would be the same keys.
            Dictionary<eFdtDocVariable, string> fdtDocVarDescription = new Dictionary<eFdtDocVariable, string>() {
                 {eFdtDocVariable.FdtDocVar_Name,       _XMLELEMENTATTRIB_FDTNAME},
                 {eFdtDocVariable.FdtDocVar_Descriptor, _XMLELEMENTATTRIB_FDTDESC},
                 {eFdtDocVariable.FdtDocVar_Display,    _XMLELEMENTATTRIB_FDTDISP},
                 {eFdtDocVariable.FdtDocVar_Unit,       _XMLELEMENTATTRIB_FDTUNIT},
                 {eFdtDocVariable.FdtDocVar_LowerRange, _XMLELEMENTATTRIB_FDTMIN},
                 {eFdtDocVariable.FdtDocVar_UpperRange, _XMLELEMENTATTRIB_FDTMAX},
                 {eFdtDocVariable.FdtDocVar_StatusFlag, _XMLELEMENTATTRIB_FDTSTATUS }
            };

            xmlWriter.WriteStartElement(_XMLELEMENT_PARAMTABLE);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, m_elementToPrint.Id);
            xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, m_title);

            // Document variables
            xmlWriter.WriteStartElement(_XMLELEMENT_FDTDOCVAR);

            // Each variable that has a mapping yields one FdtMapping element carrying the fdtId
            // name and the mapped id.
            foreach (eFdtDocVariable docVar in fdtDocVarDescription.Keys)
            {
                string valueId = GetFdtDocumentVariableMapping(docVar);
                if (!string.IsNullOrEmpty(valueId))
                {
                    xmlWriter.WriteStartElement(_XMLELEMENT_FDTMAPPING);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_FDTID, fdtDocVarDescription[docVar]);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, valueId);
                    xmlWriter.WriteEndElement();
                }
            }

            xmlWriter.WriteEndElement();

            // Table Header
            xmlWriter.WriteStartElement(_XMLELEMENT_TABLEHEADER);
            // One ColumnHeader per visible column, in configured order; WriteParameters emits
            // cells in the same order and skips the same hidden columns.
            foreach (ColumnSetting columnSetting in m_tableSetting.ColumnSettings)
            {
                if (!columnSetting.Hidden)
                {
                    xmlWriter.WriteStartElement(_XMLELEMENT_COLUMNHEADER);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID, columnSetting.Id);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_LABEL, columnSetting.Label);
                    xmlWriter.WriteEndElement();
                }
            }
            xmlWriter.WriteEndElement();

            // Any grid mode other than Flat or Hierarchized writes the headers but no rows.
            switch (m_tableSetting.GridMode)
            {
                case eGridMode.Flat:
                    WriteFlatParameterTable(xmlWriter, m_elementToPrint);
                    break;
                case eGridMode.Hierarchized:
                    WriteHierarchizedParameterTable(xmlWriter,m_elementToPrint);
                    break;
            }

            // Closes ParameterTable; every element opened inside it has already been closed at
            // this point.
            xmlWriter.WriteEndElement();

            return stringBuilder.ToString();
        }
        #endregion

        #region Comparer
        /// <summary>
        /// Orders column settings by ascending SortOrder, so SortOrder 1 is the primary sort key, 2
        /// the secondary, and so on.
        /// </summary>
        private class IColumnSettingComparer : Comparer<ColumnSetting>
        {
            #region IComparer<ColumnSetting>

            /// <summary>
            /// Compares two column settings by their sort order and returns an integer that
            /// indicates whether the first value is less than, equal to or greater than the second value.
            /// </summary>
            /// <param name="x">The first object to compare.</param>
            /// <param name="y">The second object to compare.</param>
            /// <returns>
            /// Less than 0 if x precedes y in the sort order,
            /// 0 if x and y have the same position in the sort order,
            /// greater than 0 if x follows y in the sort order.
            /// </returns>
            public override int Compare(ColumnSetting x, ColumnSetting y)
            {
                return x.SortOrder.CompareTo(y.SortOrder);
            }
            #endregion
        }

        /// <summary>
        /// Compares parameters through the visible columns whose SortOrder is above zero, taken in
        /// SortOrder order. The first column where the values differ decides the result.
        /// </summary>
        protected class IParameterComparer : Comparer<IParameter>
        {
            private PSGridSetting m_tableSetting;
            private ServicesManagerExecuteInternalService m_executeInternalService;

            public IParameterComparer(PSGridSetting tableSetting, ServicesManagerExecuteInternalService executeInternalService)
            {
                m_tableSetting = tableSetting;
                m_executeInternalService = executeInternalService;
            }

            #region IComparer<IParameter>

            /// <summary>
            /// Compares two objects which implements IParameter interface and returns an integer that
            /// indicates whether the first value is less than, equal to or greater than the second value.
            /// </summary>
            /// <param name="x">The first object to compare.</param>
            /// <param name="y">The second object to compare.</param>
            /// <returns>
            /// -1 if x precedes y in the sort order
            /// 0  if x and y have the same position in the sort order
            /// +1 if x follows y in the sort order.
            /// </returns>
            public override int Compare(IParameter x, IParameter y)
            {
                // The result stays 0 when there is no table setting or no sort column. It is also
                // 0 when the compared values in every sort column are all equal.
                int returnValue = 0;

                PSRecordComparer comparer = new PSRecordComparer();
                List<ColumnSetting> columns = new List<ColumnSetting>();

                if (x == y)
                {
                    // They are the same object.
                    returnValue = 0;
                }
                else
                {
                    // build columnsettingsList
                    if (m_tableSetting != null)
                    {
                        // Hidden columns and columns with SortOrder zero or below take no part in
                        // sorting. The list is rebuilt on every comparison.
                        foreach (ColumnSetting setting in m_tableSetting.ColumnSettings)
                        {
                            if (!setting.Hidden && setting.SortOrder > 0)
                            {
                                columns.Add(setting);
                            }
                        }

                        // sort to SortOrder
                        columns.Sort(new IColumnSettingComparer());

                        // for each
                        foreach (ColumnSetting setting in columns)
                        {
                            bool HasParamAttr = false;
                            IAttribute xParamAttr = x.GetAttribute(setting.EditParamAttribName);
                            IAttribute yParamAttr = y.GetAttribute(setting.EditParamAttribName);
                            // For an image column styled from a property, the compared values are
                            // that property of each parameter's edit attribute. The attributes are
                            // replaced only when both properties exist. HasParamAttr is set
                            // whenever the column qualifies, even without a replacement, and then
                            // plain displayed values are compared.
                            if (!String.IsNullOrEmpty(setting.StyleElementName))
                            {
                                if (setting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.ImageView &&
                                    setting.StyleType == StyleDefinitionSetting.eStyleType.ImageView &&
                                    setting.StyleElementType == eElementType.Property)
                                {
                                    // get the paramAttr for sorting
                                    IAttribute xStyleElAttr = ((IExtendedAttribute)xParamAttr)?.GetProperty(setting.StyleElementName);
                                    IAttribute yStyleElAttr = ((IExtendedAttribute)yParamAttr)?.GetProperty(setting.StyleElementName);
                                    if (xStyleElAttr != null && yStyleElAttr != null)
                                    {
                                        xParamAttr = xStyleElAttr;
                                        yParamAttr = yStyleElAttr;
                                    }
                                    HasParamAttr = true;
                                }
                            }
                            // A descending column flips the sign of every result from that column,
                            // including the null cases.
                            int multiplier = 1;
                            if (setting.SortDirection == ListSortDirection.Descending)
                            {
                                multiplier = -multiplier;
                            }
                                    
                            // Missing attributes sort first in ascending order and last in
                            // descending order. Two missing values tie, and the next column is
                            // tried. Example: descending with x missing gives -1 times -1, so x
                            // follows y.
                            if (xParamAttr == null && yParamAttr == null)
                            {
                                returnValue = 0;
                            }
                            else if (xParamAttr == null)
                            {
                                returnValue = -1 * multiplier;
                                break;
                            }
                            else if (yParamAttr == null)
                            {
                                returnValue = multiplier * +1;
                                break;
                            }
                            else
                            {
                                // use displayvalues

                                string xDisplayedValue = xParamAttr.AsDisplayedValue();
                                string yDisplayedValue = yParamAttr.AsDisplayedValue();

                                // Outside the image-property case, values are first converted
                                // through the display-mode service, so rows sort by the text the
                                // cells show.
                                if (!HasParamAttr)
                                {
                                    xDisplayedValue = GetDisplayModeValueOfAttribute(xParamAttr);
                                    yDisplayedValue = GetDisplayModeValueOfAttribute(yParamAttr);
                                }

                                // PSRecordComparer compares the two strings, and a tie moves on to
                                // the next sort column.
                                returnValue = comparer.Compare(xDisplayedValue, yDisplayedValue);

                                if (returnValue != 0)
                                {
                                    returnValue *= multiplier;
                                    break;
                                }
                            }
                        }
                    }
                }

                return returnValue;
            }

            /// <summary>
            /// Returns the attribute's displayed value, replaced by the first element of the
            /// ParametersManagerServices DisplayedValue result when the delegate exists and the
            /// call returns a non-empty array. An exception keeps the displayed value. This is the
            /// same conversion that the text cells use in WriteParameters.
            /// </summary>
            public string GetDisplayModeValueOfAttribute(IAttribute attribute)
            {
                string value = attribute.AsDisplayedValue();

                if (m_executeInternalService != null)
                {
                    object[] services = null;
                    try
                    {
                        services = m_executeInternalService.Invoke("ParametersManagerServices", PMServicesType.DisplayedValue, attribute);
                    }
                    catch
                    {
                        services = null;
                    }
                    if (services != null && services.Length > 0)
                    {
                        value = (string)services[0];
                    }
                }

                return value;
            }
            
            #endregion
        }
        #endregion
        
        #region Constructors

        //--------------------------------------------------------------------
        /// <summary>
        /// Initializes a new instance of the <see cref="GetParameterTableToPrint"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        //--------------------------------------------------------------------
        protected GetParameterTableToPrint(DeviceBrick serviceOwner)
        :base(SERVICE_ID, serviceOwner)
        {
            // The owner is also passed to the base constructor together with the service id.
            m_deviceBrick = serviceOwner;
        }
        #endregion

        /// <summary>
        /// Expects at least five arguments: data model, online flag, title, root element id and
        /// configuration model. An optional sixth argument is the filter dictionary from column id
        /// to required value. Fewer arguments return the empty table, and the result is a
        /// one-element array holding the XML string.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            string xmlDataTable = GetXmlEmptyDataTable();

            if ((arguments != null) && (arguments.Length > 4))
            {
                // These casts throw when an argument has a different type.
                IModel dataModel = (IModel)arguments[0];
                m_isDeviceOnLine = (bool)arguments[1];
                m_title = (string)arguments[2];
                string rootElementId = (string)arguments[3];
                IModel configModel = (IModel)arguments[4];

                // The grid setting is rebuilt from the configuration model on every call, so no
                // column settings carry over from an earlier call.
                m_tableSetting = new PSGridSetting();
                m_tableSetting.LoadConfiguration(configModel);

                // Reset before reading, so a call without filters does not keep the previous
                // call's filters.
                m_filterSettings = null;
                if (arguments.Length > 5)
                {
                    m_filterSettings = (Dictionary<string, string>)arguments[5];
                }

                if (m_tableSetting != null)
                {
                    if (m_isDeviceOnLine)
                    {
                        m_tableSetting.SetDefaultOrangeTheme();
                    }
                    else
                    {
                        m_tableSetting.SetDefaultBlueTheme();
                    }
                }

                if (dataModel != null)
                {
                    // The root id is tried as a group first and only then as a configuration. If
                    // both lookups fail on the given model, no table is built from it.
                    m_elementToPrint = dataModel.GetGroup(rootElementId);
                    if (m_elementToPrint == null)
                    {
                        m_elementToPrint = dataModel.GetConfiguration(rootElementId);
                    }
                }

                if ((m_elementToPrint != null) && (m_tableSetting != null))
                {
                    xmlDataTable = GetXmlDataTable();
                }
            }

            return new object[] { xmlDataTable };
        }
    }
}

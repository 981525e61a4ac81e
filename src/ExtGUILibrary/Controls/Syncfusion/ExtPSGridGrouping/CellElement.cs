/*
 * Binds one grid cell, identified by row and column ids, to attributes of a parameter: a display
 * attribute, an edit attribute, an optional dependent attribute, read-only sources, a style
 * element and a hide-row element. The constructor resolves these attributes from the column
 * settings, caches their string forms, derives the initial state flags and style type, and then
 * subscribes to their ValueChanged events. The handlers refresh the cached strings and raise
 * EditValueChanged or HideRowChanged. The Set*State methods flip bits in a shared CellStates value
 * under lock(this) and raise BeforeStateTransition and AfterStateTransition around each flip.
 * Reading, stepping, checking and writing values go through a lazily obtained internal service
 * when one is available, and fall back to the attribute's own conversions otherwise. Release
 * removes every subscription made by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;

using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Parameters;

using ExtGUILibrary.Common;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using static ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting.ColumnSetting;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// Implements ICellConversion and IRowId; every event it raises carries m_rowId and, for value
    /// changes, m_colId.
    /// </summary>
    internal sealed class CellElement : ICellConversion, IRowId
    {
        private string m_rowId;
        private string m_colId;

        /// <summary>
        /// When null, the display string is taken from the edit attribute's synoptic value instead.
        /// </summary>
        private IExtendedAttribute m_displayAttrib;
        /// <summary>
        /// Each cached string has its own lock object, so display, edit and style values can be
        /// refreshed independently of the state lock taken on this.
        /// </summary>
        private object m_displayAttribSyncObject = new object();
        private string m_displayAttribValue;
        private string m_displayWidgetId;

        /// <summary>
        /// When null the cell has no data type, no style element and no hide-row element, and
        /// EditValue returns null.
        /// </summary>
        private IExtendedAttribute m_editAttrib;
        private object m_editAttribSyncObject = new object();
        private string m_editAttribValue;
        /// <summary>
        /// Any change of this attribute re-reads both the edit and the display values.
        /// </summary>
        private IExtendedAttribute m_dependentAttrib;
        private string m_editWidgetId;

        /// <summary>
        /// Read-only property of the edit attribute; together with m_readOnlyAttribute it is parsed
        /// as a boolean and OR'ed into any requested read-only value.
        /// </summary>
        private IAttribute m_readOnlyProperty;
        private IAttribute m_readOnlyAttribute;

        private IAttribute m_styleElement;
        private object m_styleElementSyncObject = new object();
        private string m_styleElementValue;
        /// <summary>
        /// Maps a style element value to its style; the entry under the empty-string key is used
        /// when no exact key matches.
        /// </summary>
        private Dictionary<string, StyleDefinitionSetting> m_ElementValueStyleDict;

        private IAttribute m_hideRowElement;
        /// <summary>
        /// Configured value that the hide-row element must equal for HideRow to be true.
        /// </summary>
        private string m_hideRowElementValue = string.Empty;

        private CellDataType m_type;

        /// <summary>
        /// Bit flags (valid, read-only, selected, edited); transitions toggle a single flag with
        /// XOR and leave the others intact.
        /// </summary>
        private CellStates m_state;

        /// <summary>
        /// For Bitmap_OR_Text columns this follows the resolved Style and is recomputed whenever
        /// the style element changes; otherwise it is the column's style type.
        /// </summary>
        private StyleDefinitionSetting.eStyleType m_styleType;

        private ColumnSetting.eColumnDisplayType m_columnDisplayType;

        private ServicesManagerExecuteInternalService m_ExecuteInternalService;
        private GetServicesManagerExecuteInternalService m_GetExecuteInternalService;

        /// <summary>
        /// Guard against nested calls: while a write is running, another call to
        /// WriteEditModeValueOfEditionAttribute returns false and writes nothing.
        /// </summary>
        private bool m_isInWriteEditModeValueOfEditionAttribute;
        private ColumnSetting m_columnSetting;

        /// <summary>
        /// When set, and the column allows sorting and the cell is read-only, EditValue and
        /// EditValueChanged report the style element value instead of the edit value.
        /// </summary>
        private bool m_bSortByStylePropertyValue;

        #region Events
        /// <summary>
        /// Handlers may set Cancel for edit and select transitions; for read-only transitions
        /// Cancel is never read.
        /// </summary>
        public event EventHandler<StateTransitionEventArgs> BeforeStateTransition;
        public event EventHandler<StateTransitionEventArgs> AfterStateTransition;
        public event EventHandler<CellValueChangedEventArgs> EditValueChanged;
        public event EventHandler<HideRowChangedEventArgs> HideRowChanged;
        #endregion Events


        /// <summary>
        /// Passed as the first argument of every ExecuteInternalService invocation, followed by the
        /// request kind and its operands.
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";
        /// <summary>
        /// Order matters: the valid flag is set first, because the read-only updates only OR flags
        /// in. Cached values are read before the style type is derived, and subscriptions come last
        /// so handlers see fully initialised fields.
        /// </summary>
        public CellElement(string rowId,
                           string colId,
                           IParameter param,
                           ColumnSetting colSetting,
                           string displayWidgetId,
                           string editWidgetId,
                           GetServicesManagerExecuteInternalService getServicesManagerExecuteInternalService)
        {
            m_rowId = rowId;
            m_colId = colId;

            m_columnSetting = colSetting;
            m_columnDisplayType = colSetting.ColumnDisplayType;

            m_GetExecuteInternalService = getServicesManagerExecuteInternalService;

            IsCancelEditInvoked = false;

            m_displayAttrib = param.GetAttribute(colSetting.DisplayParamAttribName);
            m_displayWidgetId = displayWidgetId;
            m_editAttrib = param.GetAttribute(colSetting.EditParamAttribName);
            m_editWidgetId = editWidgetId;
            m_dependentAttrib = param.GetAttribute(colSetting.DependentParamAttribName);

            m_ElementValueStyleDict = colSetting.ElementValueStyleDictionary;

            // With neither attribute the valid flag stays unset, DisplayValue returns null, and
            // every attempt to enter edit mode is cancelled.
            if ((m_displayAttrib != null) || (m_editAttrib != null))
            {
                m_state = CellStates.CSValid;
            }

            if (colSetting.IsReadOnly)
            {
                m_state |= CellStates.CSReadOnly;
            }

            m_readOnlyAttribute = param.GetAttribute(colSetting.ReadOnlyAttributeName);
            // If the parameter has no attribute of that name, the name itself is parsed: a
            // ReadOnlyAttributeName of "true" or "1" makes the cell read-only with nothing to
            // watch.
            UpdateReadOnlyState(m_readOnlyAttribute, colSetting.ReadOnlyAttributeName);

            if (m_editAttrib != null)
            {
                m_type = new CellDataType(m_editAttrib);

                // The read-only property, style element and hide-row element are only looked up
                // when an edit attribute exists.
                m_readOnlyProperty = m_editAttrib.GetProperty(colSetting.ReadOnlyPropertyName);
                UpdateReadOnlyState(m_readOnlyProperty, colSetting.ReadOnlyPropertyName);

                // The style element comes either from a property of the edit attribute or from an
                // attribute of the parameter; any other element type leaves it null.
                if(colSetting.StyleElementType == eElementType.Property)
                {
                    m_styleElement = m_editAttrib.GetProperty(colSetting.StyleElementName);
                }
                else if(colSetting.StyleElementType == eElementType.Attribute)
                {
                    m_styleElement = param.GetAttribute(colSetting.StyleElementName);
                }

                if (m_styleElement != null)
                {
                    m_styleElementValue = m_styleElement.AsString();
                }

                if (colSetting.HideRowElementType == eElementType.Property)
                {
                    m_hideRowElement = m_editAttrib.GetProperty(colSetting.HideRowElementName);
                }
                else if(colSetting.HideRowElementType == eElementType.Attribute)
                {
                    m_hideRowElement = param.GetAttribute(colSetting.HideRowElementName);
                }
                // Copied even when no hide-row element was found, in which case HideRow stays
                // false.
                m_hideRowElementValue = colSetting.HideRowElementValue;

                // This can be the first access to ExecuteInternalService and therefore the first
                // call to the service getter delegate.
                m_editAttribValue = GetEditModeValueOfEditionAttribute();
            }

            if (m_displayAttrib != null)
            {
                m_displayAttribValue = GetDisplayModeValueOfDisplayAttribute();
            }
            else if (m_editAttrib != null)
            {
                m_displayAttribValue = GetDisplayModeValueOfEditionAttribute();
            }

            m_styleType = colSetting.StyleType;
            // Needs m_styleElementValue and m_ElementValueStyleDict to be set already; with no
            // matching style the cell falls back to a text style.
            if (colSetting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_OR_Text)
            {
                var preProcessStyle = Style;
                if(preProcessStyle != null)
                {
                    m_styleType = preProcessStyle.Type;
                }
                else
                {
                    m_styleType = StyleDefinitionSetting.eStyleType.TextStyle;
                }
            }

            // Only text columns with a bitmap style driven by a property of the edit attribute
            // qualify for reporting the style value in place of the edit value.
            if (m_styleElement != null
                && colSetting.ColumnDisplayType == ColumnSetting.eColumnDisplayType.Text 
                && colSetting.StyleType == StyleDefinitionSetting.eStyleType.BmpStyle
                && colSetting.StyleElementType == eElementType.Property)
            {
                m_bSortByStylePropertyValue = true;
            }

            AddEventHandlers();
        }

        private CellElement()
        {
        }

        // releases the event subscriptions of the instance
        public void Release()
        {
            RemoveEventHandlers();
        }

        ~CellElement()
        {
            Release();
        }

        #region Attrib handlers
        /// <summary>
        /// Recomputes the display string and raises EditValueChanged only when the new string
        /// differs from the cached one; the event still carries the edit value, not the display
        /// value.
        /// </summary>
        private void m_displayAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            string displayAttribValue = string.Empty;
            lock (m_displayAttribSyncObject)
            {
                displayAttribValue = GetDisplayModeValueOfDisplayAttribute();
            }

            if (m_displayAttribValue != displayAttribValue)
            {
                m_displayAttribValue = displayAttribValue;

                NotifyEditValueChanged();
            }
        }

        /// <summary>
        /// When there is no display attribute, the display string is also derived from the edit
        /// attribute, so both are refreshed here. At most one EditValueChanged is raised even if
        /// both strings changed.
        /// </summary>
        private void m_editAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            string editAttribValue = string.Empty;
            bool bEditValueChanged = false;

            lock (m_editAttribSyncObject)
            {
                editAttribValue = GetEditModeValueOfEditionAttribute();
            }

            if (m_editAttribValue != editAttribValue)
            {
                m_editAttribValue = editAttribValue;
                bEditValueChanged = true;
            }

            if (m_displayAttrib == null)
            {
                string displayAttribValue = string.Empty;

                lock (m_displayAttribSyncObject)
                {
                    displayAttribValue = GetDisplayModeValueOfEditionAttribute();
                }

                if (m_displayAttribValue != displayAttribValue)
                {
                    m_displayAttribValue = displayAttribValue;
                    bEditValueChanged = true;
                }
            }

            if (bEditValueChanged)
            {
                NotifyEditValueChanged();
            }
        }

        /// <summary>
        /// Re-runs both value handlers; because each notifies separately, one dependent change can
        /// raise EditValueChanged twice.
        /// </summary>
        private void m_dependentAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            if (m_editAttrib != null)
            {
                m_editAttrib_ValueChanged(sender, m_editAttrib);
            }
            if (m_displayAttrib != null)
            {
                m_displayAttrib_ValueChanged(sender, m_displayAttrib);
            }
        }

        /// <summary>
        /// Shared by the read-only attribute and the read-only property subscriptions; the state is
        /// recomputed from both sources, not only from the one that changed.
        /// </summary>
        private void m_readOnlyAttrib_ValueChanged(object sender, IAttribute attribute)
        {
            lock (this)
            {
                // The requested value passed is the column's, so a read-only column keeps the
                // cell read-only whatever the read-only attribute and property say.
                ParseAndChangeReadOnlyState(IsReadOnly, IsColumnReadOnly);
            }
        }

        /// <summary>
        /// The column's new value becomes the requested state. If neither the read-only attribute
        /// nor the property exists or parses, ParseAndChangeReadOnlyState does nothing and the
        /// column change leaves the cell unchanged.
        /// </summary>
        private void m_colSetting_ReadOnlyChanged(object sender, ReadOnlyChangedEventArgs e)
        {
            lock (this)
            {
                ParseAndChangeReadOnlyState(IsReadOnly, e.IsReadOnly);
            }
        }

        /// <summary>
        /// Stores the new style value and, for Bitmap_OR_Text columns, recomputes the style type.
        /// While the cell is in the edited state, no notification is raised.
        /// </summary>
        private void m_styleElement_ValueChanged(object sender, IAttribute attribute)
        {
            lock (m_styleElementSyncObject)
            {
                m_styleElementValue = attribute.AsString();
                if (m_columnDisplayType == ColumnSetting.eColumnDisplayType.Bitmap_OR_Text)
                {
                    var preProcessStyle = Style;
                    if (preProcessStyle != null)
                    {
                        m_styleType = preProcessStyle.Type;
                    }
                    else
                    {
                        m_styleType = StyleDefinitionSetting.eStyleType.TextStyle;
                    }
                }
            }
            if (!IsEdited)
            {
                NotifyEditValueChanged();
            }
        }

        /// <summary>
        /// HideRow is evaluated at the moment the event is raised, so listeners receive the current
        /// comparison result.
        /// </summary>
        private void m_hideRowElement_ValueChanged(object sender, IAttribute attribute)
        {
            if(HideRowChanged != null)
            {
                HideRowChanged(this, new HideRowChangedEventArgs(m_rowId, HideRow));
            }
        }
        #endregion Attrib handlers

        #region Overrides
        /// <summary>
        /// Bitmap-styled cells return an empty string; text cells return the edit value while
        /// edited and the display value otherwise, which can be null.
        /// </summary>
        public override string ToString()
        {
            string strReturn = string.Empty;
            if (m_styleType == StyleDefinitionSetting.eStyleType.TextStyle)
            {
                if (IsEdited)
                {
                    strReturn = EditValue;
                }
                else
                {
                    strReturn = DisplayValue;
                }
            }
            return strReturn;
        }
        #endregion Overrides

        #region Properties
        /// <summary>
        /// Null when the cell has neither a display nor an edit attribute.
        /// </summary>
        public string DisplayValue
        {
            get
            {
                string displayAttribValue = null;

                if ((m_displayAttrib != null) || (m_editAttrib != null))
                {
                    lock (m_displayAttribSyncObject)
                    {
                        displayAttribValue = m_displayAttribValue;
                    }
                }

                return displayAttribValue;
            }
        }

        public string EditValue
        {
            get
            {
                string editAttribValue = null;

                // These are the same conditions that NotifyEditValueChanged checks, so the getter
                // and the event payload always agree.
                if (m_bSortByStylePropertyValue && m_columnSetting.AllowSort && IsReadOnly && m_styleElement != null)
                {
                    lock (m_styleElementSyncObject)
                    {
                        editAttribValue = m_styleElementValue;
                    }
                }
                else if (m_editAttrib != null)
                {
                    lock (m_editAttribSyncObject)
                    {
                        editAttribValue = m_editAttribValue;
                    }
                }

                return editAttribValue;
            }
            // The cache is updated before the write, so any ValueChanged raised during the write
            // compares against the new string. If the write reports failure, the old string is
            // restored without raising any event.
            set
            {
                string oldValue;
                lock (m_editAttribSyncObject)
                {
                    oldValue = m_editAttribValue;
                    m_editAttribValue = value;
                }

                if (!WriteEditModeValueOfEditionAttribute(value))
                {
                    lock (m_editAttribSyncObject)
                    {
                        m_editAttribValue = oldValue;
                    }
                }
            }
        }

        public CellStates State
        {
            get
            {
                return m_state;
            }
        }

        public bool IsValid
        {
            get
            {
                return _isValid(m_state);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReadOnly(m_state);
            }
        }

        /// <summary>
        /// False when no column setting is held; it reflects the column only, whereas IsReadOnly
        /// reflects the cell's own flag.
        /// </summary>
        public bool IsColumnReadOnly
        {
            get
            {
                bool bColumnReadOnly = false;
                
                if (m_columnSetting != null)
                {
                    bColumnReadOnly = m_columnSetting.IsReadOnly;
                }
                return bColumnReadOnly;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected(m_state);
            }
        }

        public bool IsEdited
        {
            get
            {
                return _isEdited(m_state);
            }
        }

        public string DisplayWidgetId
        {
            get
            {
                return m_displayWidgetId;
            }
        }

        public string EditWidgetId
        {
            get
            {
                return m_editWidgetId;
            }
        }

        public CellDataType Type
        {
            get
            {
                return m_type;
            }
        }

        /// <summary>
        /// Resolves the style from the cached element value. With entries "1" and "" in the
        /// dictionary, a value "1" yields the first style, a value "2" falls back to the "" entry,
        /// and with no "" entry the result is null. It is also null when there is no style element
        /// or its value is null.
        /// </summary>
        public StyleDefinitionSetting Style
        {
            get
            {
                StyleDefinitionSetting styleDef = null;
                string styleElementValue = null;

                if (m_styleElement != null)
                {
                    lock (m_styleElementSyncObject)
                    {
                        styleElementValue = m_styleElementValue;
                    }
                }

                if(styleElementValue != null)
                {
                    if(m_ElementValueStyleDict.ContainsKey(styleElementValue))
                    {
                        styleDef = m_ElementValueStyleDict[styleElementValue];
                    }
                    else if(m_ElementValueStyleDict.ContainsKey(string.Empty))
                    {
                        styleDef = m_ElementValueStyleDict[string.Empty];
                    }
                }

                return styleDef;
            }
        }

        public string RowId
        {
            get
            {
                return m_rowId;
            }
        }

        public string ColId
        {
            get
            {
                return m_colId;
            }
        }

        public StyleDefinitionSetting.eStyleType DefaultStyleType
        {
            get
            {
                return m_styleType;
            }
        }

        public ColumnSetting.eColumnDisplayType ColumnDisplayType
        {
            get
            {
                return m_columnDisplayType;
            }
        }

        /// <summary>
        /// A boolean element compares its Value with the configured string parsed as a bool; for
        /// example, configured "True" hides the row when Value is true, and an unparseable
        /// configuration such as "yes" never hides it. Any other element is compared as a string.
        /// </summary>
        public bool HideRow
        {
            get
            {
                bool bHideRow = false;
                if (m_hideRowElement != null)
                {
                    if(m_hideRowElement is ParametersManager.Valorizations.Attributes.BooleanAttribute)
                    {
                        bool strConfigAsBool = false;
                        if (bool.TryParse(m_hideRowElementValue, out strConfigAsBool))
                        {
                            bHideRow = (m_hideRowElement as ParametersManager.Valorizations.Attributes.BooleanAttribute).Value == (strConfigAsBool);
                        }
                    }
                    else
                    {
                        bHideRow = m_hideRowElement.AsString() == m_hideRowElementValue;
                    }
                }
                return bHideRow;
            }
        }

        /// <summary>
        /// When true, SetEditedState runs the transition without taking lock(this).
        /// </summary>
        public bool IsCancelEditInvoked { get; set; }
        #endregion Properties

        #region Methods
        /// <summary>
        /// Returns true only when entering edit mode was requested and not cancelled; if the cell
        /// is already edited, it returns true without raising events. Leaving edit mode always
        /// returns false.
        /// </summary>
        public bool SetEditedState(bool isEditedNew)
        {
            bool isReturnTrue = false;

            if (!IsCancelEditInvoked)
            {
                lock (this)
                {
                    isReturnTrue = SetEditedStateInternal(isEditedNew);
                }
            }
            else
            {
                isReturnTrue = SetEditedStateInternal(isEditedNew);
            }

            return isEditedNew && !isReturnTrue;
        }

        /// <summary>
        /// Handlers can veto selecting but not deselecting. The returned value is true whenever
        /// selection was requested and not vetoed, including when the cell was already selected.
        /// </summary>
        public bool SetSelectedState(bool isSelectedNew)
        {
            bool bCancel = false;

            lock (this)
            {
                bool isSelectedOld = IsSelected;
                if (isSelectedOld != isSelectedNew)
                {
                    CellStates stateOld = this.m_state;
                    // XOR flips only the selected bit; it is recomputed after the Before handlers
                    // because they may have changed m_state.
                    CellStates stateNew = this.m_state ^ CellStates.CSSelected;
                    if (BeforeStateTransition != null)
                    {
                        StateTransitionEventArgs e = new StateTransitionEventArgs(CellStates.CSSelected, _isSelected(stateNew), stateOld, m_editAttrib);
                        BeforeStateTransition(this, e);

                        // refresh stateOld and stateNew
                        stateOld = this.m_state;
                        stateNew = this.m_state ^ CellStates.CSSelected;
                        bCancel = e.Cancel;
                    }

                    // Deselection is applied even if a handler set Cancel.
                    if (!isSelectedNew || !bCancel)
                    {
                        this.m_state = stateNew;
                        if (AfterStateTransition != null)
                        {
                            AfterStateTransition(this, new StateTransitionEventArgs(CellStates.CSSelected, _isSelected(stateNew), stateNew, m_editAttrib));
                        }
                    }
                }
            }

            return isSelectedNew && !bCancel;
        }

        /// <summary>
        /// Returns the resulting flag. The request is OR'ed with the parsed attribute and property,
        /// so requesting false while the property reads "1" still yields true; if neither source
        /// parses, the state is left untouched.
        /// </summary>
        public bool SetReadOnlyState(bool isReadOnlyNew)
        {
            bool isReadOnly;
            lock (this)
            {
                ParseAndChangeReadOnlyState(IsReadOnly, isReadOnlyNew);
                isReadOnly = IsReadOnly;
            }

            return isReadOnly;
        }

        /// <summary>
        /// Sends the style value under the same conditions as the EditValue getter, and the cached
        /// edit value otherwise; nothing is built when no handler is attached.
        /// </summary>
        public void NotifyEditValueChanged()
        {
            if (this.EditValueChanged != null)
            {
                string editValue;
                if (m_bSortByStylePropertyValue && m_columnSetting.AllowSort && IsReadOnly && m_styleElement != null)
                {
                    lock (m_styleElementSyncObject)
                    {
                        editValue = m_styleElementValue;
                    }
                }
                else
                {
                    lock (m_editAttribSyncObject)
                    {
                        editValue = m_editAttribValue;
                    }
                }
                this.EditValueChanged(this, new CellValueChangedEventArgs(m_rowId, m_colId, editValue));
            }
        }

        /// <summary>
        /// Rebuilds the data type from the current edit attribute; m_type is otherwise set only
        /// once in the constructor.
        /// </summary>
        public void UpdateDataType()
        {
            m_type = new CellDataType(m_editAttrib);
        }

        /// <summary>
        /// Calls the edit handler unconditionally, so the cell must have an edit attribute: the
        /// edit value is read by dereferencing it.
        /// </summary>
        public void UpdateAttributes()
        {
            // Force read of values
            m_editAttrib_ValueChanged(this, m_editAttrib);
            if (m_displayAttrib != null)
            {
                m_displayAttrib_ValueChanged(this, m_displayAttrib);
            }
        }

        /// <summary>
        /// Only set-type ranges contribute. Allowed values minus forbidden ones are compared as
        /// invariant-culture strings, so allowed {1,2,3} with forbidden {2} gives "1","3";
        /// StringCollection.Remove drops only the first match. Empty without an edit attribute or
        /// range.
        /// </summary>
        public StringCollection GetPossibleValuesOfEditionAttribute()
        {
            StringCollection possibleValues = new StringCollection();

            if ((m_editAttrib != null) && (m_editAttrib.Range != null))
            {
                foreach (IValueRange aValueRange in m_editAttrib.Range.AllowedValues)
                {
                    ISetRange aSetRange = aValueRange as ISetRange;
                    if (aSetRange != null)
                    {
                        foreach (object value in aSetRange.Values)
                        {
                            possibleValues.Add(Convert.ToString(value, CultureInfo.InvariantCulture));
                        }
                    }
                }

                foreach (IValueRange aValueRange in m_editAttrib.Range.ForbiddenValues)
                {
                    ISetRange aSetRange = aValueRange as ISetRange;
                    if (aSetRange != null)
                    {
                        foreach (object value in aSetRange.Values)
                        {
                            possibleValues.Remove(Convert.ToString(value, CultureInfo.InvariantCulture));
                        }
                    }
                }

                // Enum value => displayed value
                if (m_editAttrib is IEnumerableAttribute)
                {
                    // Replaces each code with its displayed value while keeping the order of the
                    // filtered codes.
                    IEnumerableAttribute aEnumerableAttribute = m_editAttrib as IEnumerableAttribute;
                    StringCollection aStringCollection = possibleValues;
                    possibleValues = new StringCollection();
                    foreach (string aString in aStringCollection)
                    {
                        possibleValues.Add(aEnumerableAttribute.GetDisplayedValueFromCode(aString));
                    }
                }
            }

            return possibleValues;
        }

        /// <summary>
        /// Starts from the attribute's displayed value and replaces it with the service's
        /// GetDisplayedValue result when the service returns a non-empty array; any exception from
        /// the service keeps the fallback.
        /// </summary>
        public string GetEditModeValueOfEditionAttribute()
        {
            string strReturn = m_editAttrib.AsDisplayedValue();

            if (ExecuteInternalService != null)
            {
                object[] ret = null;
                try
                {
                    ret = ExecuteInternalService.Invoke(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetDisplayedValue, m_editAttrib, this});
                }
                catch
                {
                    ret = null;
                }

                if(ret != null && ret.Length > 0)
                {
                    strReturn = (string)ret[0];
                }
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern as the edit-mode getter, but asks for the synoptic value of the edit
        /// attribute; it is used as the display string when no display attribute exists.
        /// </summary>
        public string GetDisplayModeValueOfEditionAttribute()
        {
            string strReturn = m_editAttrib.AsDisplayedValue();

            if (ExecuteInternalService != null)
            {
                object[] ret = null;
                try
                {
                    ret = ExecuteInternalService.Invoke(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetSynoptValue, m_editAttrib, this });
                }
                catch
                {
                    ret = null;
                }

                if (ret != null && ret.Length > 0)
                {
                    strReturn = (string)ret[0];
                }
            }

            return strReturn;
        }

        /// <summary>
        /// Same pattern applied to the display attribute; it must only be called when
        /// m_displayAttrib is not null.
        /// </summary>
        public string GetDisplayModeValueOfDisplayAttribute()
        {
            string strReturn = m_displayAttrib.AsDisplayedValue();

            if (ExecuteInternalService != null)
            {
                object[] ret = null;
                try
                {
                    ret = ExecuteInternalService.Invoke(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetSynoptValue, m_displayAttrib, this });
                }
                catch
                {
                    ret = null;
                }

                if (ret != null && ret.Length > 0)
                {
                    strReturn = (string)ret[0];
                }
            }

            return strReturn;
        }

        /// <summary>
        /// With a service, the next value comes from GetNextValue, and a service failure returns
        /// the attribute's current displayed value. Without a service, the old value is parsed in
        /// invariant culture with thousands separators, so "1,234.5" becomes "1235.5"; unparseable
        /// text returns the current displayed value.
        /// </summary>
        public string GetEditModeIncrementedValueOfEditionAttribute(string oldValue)
        {
            string strReturn = m_editAttrib.AsDisplayedValue();

            if (ExecuteInternalService != null)
            {
                object[] ret = null;
                try
                {
                    ret = ExecuteInternalService.Invoke(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetNextValue, m_editAttrib, oldValue, this });
                }
                catch
                {
                    ret = null;
                }

                if(ret != null && ret.Length > 0)
                {
                    strReturn = (string)ret[0];
                }
            }
            else
            {
                double valueAsDouble = 0.0;
                if (double.TryParse(oldValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out valueAsDouble))
                {
                    strReturn = (valueAsDouble + 1.0).ToString(CultureInfo.InvariantCulture);
                }
            }
            return strReturn;
        }

        /// <summary>
        /// Mirror of the increment: GetPreviousValue through the service, otherwise a numeric step
        /// down, for example "10" becomes "9".
        /// </summary>
        public string GetEditModeDecrementedValueOfEditionAttribute(string oldValue)
        {
            string strReturn = m_editAttrib.AsDisplayedValue();

            if (ExecuteInternalService != null)
            {
                object[] ret = null;
                try
                {
                    ret = ExecuteInternalService.Invoke(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.GetPreviousValue, m_editAttrib, oldValue, this });
                }
                catch
                {
                    ret = null;
                }

                if (ret != null && ret.Length > 0)
                {
                    strReturn = (string)ret[0];
                }
            }
            else
            {
                double valueAsDouble = 0.0;
                if (double.TryParse(oldValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out valueAsDouble))
                {
                    strReturn = (valueAsDouble - 1.0).ToString(CultureInfo.InvariantCulture);
                }
            }
            return strReturn;
        }

        /// <summary>
        /// False whenever there is no service, the service throws, or it returns an empty array;
        /// there is no local range check.
        /// </summary>
        public bool IsValueInRangeOfEditionAttribute(string value)
        {
            bool returnVal = false;
            if (ExecuteInternalService != null)
            {
                object[] ret = null;
                try
                {
                    ret = ExecuteInternalService.Invoke(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.IsValueInValidityDomain,
                                                                                                  m_editAttrib,
                                                                                                  value,
                                                                                                  this });
                }
                catch
                {
                    ret = null;
                }

                if (ret != null && ret.Length > 0)
                {
                    returnVal = (bool)ret[0];
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Writes through the service's ChangeValue request, or directly through
        /// ChangeFromDisplayedString with this cell as the source. The return value says whether
        /// the attribute accepted the string, and EditValue's setter relies on it.
        /// </summary>
        public bool WriteEditModeValueOfEditionAttribute(string newValue)
        {
            bool returnVal = false;

            if (!m_isInWriteEditModeValueOfEditionAttribute)
            {
                m_isInWriteEditModeValueOfEditionAttribute = true;
                if (ExecuteInternalService != null)
                {
                    object[] ret = null;
                    try
                    {
                        ret = ExecuteInternalService.Invoke(PARAMETERS_MANAGER_SERVICES_ID, new object[] { PMServicesType.ChangeValue, 
                                                                                                      m_editAttrib, 
                                                                                                      newValue, 
                                                                                                      this });
                    }
                    catch
                    {
                        ret = null;
                    }

                    if (ret != null && ret.Length > 0)
                    {
                        returnVal = (bool)ret[0];
                    }
                }
                else
                {
                    returnVal = m_editAttrib.ChangeFromDisplayedString(this, newValue);
                }
                m_isInWriteEditModeValueOfEditionAttribute = false;
            }
            return returnVal;
        }
        #endregion Methods

        #region Privates
        /// <summary>
        /// The read-only, style and hide-row subscriptions are nested under the edit attribute
        /// check; the display, dependent and column subscriptions are made independently.
        /// </summary>
        private void AddEventHandlers()
        {
            if (m_editAttrib != null)
            {
                m_editAttrib.ValueChanged += new IAttributeValueChangedHandler(m_editAttrib_ValueChanged);
                if (m_readOnlyAttribute != null)
                {
                    m_readOnlyAttribute.ValueChanged += new IAttributeValueChangedHandler(m_readOnlyAttrib_ValueChanged);
                }
                if (m_readOnlyProperty != null)
                {
                    m_readOnlyProperty.ValueChanged += new IAttributeValueChangedHandler(m_readOnlyAttrib_ValueChanged);
                }
                if (m_styleElement != null)
                {
                    m_styleElement.ValueChanged += new IAttributeValueChangedHandler(m_styleElement_ValueChanged);
                }
                if(m_hideRowElement != null)
                {
                    m_hideRowElement.ValueChanged += new IAttributeValueChangedHandler(m_hideRowElement_ValueChanged);
                }
            }
            if (m_displayAttrib != null)
            {
                m_displayAttrib.ValueChanged += new IAttributeValueChangedHandler(m_displayAttrib_ValueChanged);
            }

            if (m_dependentAttrib != null)
            {
                m_dependentAttrib.ValueChanged += new IAttributeValueChangedHandler(m_dependentAttrib_ValueChanged);
            }

            if (m_columnSetting != null)
            {
                m_columnSetting.ReadOnlyChanged += new EventHandler<ReadOnlyChangedEventArgs>(m_colSetting_ReadOnlyChanged);
            }
        }

        /// <summary>
        /// Mirrors AddEventHandlers exactly. Removing a new delegate works because delegates built
        /// from the same method and target compare equal.
        /// </summary>
        private void RemoveEventHandlers()
        {
            if (m_editAttrib != null)
            {
                m_editAttrib.ValueChanged -= new IAttributeValueChangedHandler(m_editAttrib_ValueChanged);
                if (m_readOnlyAttribute != null)
                {
                    m_readOnlyAttribute.ValueChanged -= new IAttributeValueChangedHandler(m_readOnlyAttrib_ValueChanged);
                }
                if (m_readOnlyProperty != null)
                {
                    m_readOnlyProperty.ValueChanged -= new IAttributeValueChangedHandler(m_readOnlyAttrib_ValueChanged);
                }
                if (m_styleElement != null)
                {
                    m_styleElement.ValueChanged -= new IAttributeValueChangedHandler(m_styleElement_ValueChanged);
                }
                if (m_hideRowElement != null)
                {
                    m_hideRowElement.ValueChanged -= new IAttributeValueChangedHandler(m_hideRowElement_ValueChanged);
                }
            }
            if (m_displayAttrib != null)
            {
                m_displayAttrib.ValueChanged -= new IAttributeValueChangedHandler(m_displayAttrib_ValueChanged);
            }

            if (m_dependentAttrib != null)
            {
                m_dependentAttrib.ValueChanged -= new IAttributeValueChangedHandler(m_dependentAttrib_ValueChanged);
            }

            if (m_columnSetting != null)
            {
                m_columnSetting.ReadOnlyChanged -= new EventHandler<ReadOnlyChangedEventArgs>(m_colSetting_ReadOnlyChanged);
            }
        }

        /// <summary>
        /// Returns whether entry was cancelled. Read-only or invalid cells cancel without asking
        /// handlers, yet leaving edit mode always proceeds; for example, an edited read-only cell
        /// asked to leave gets bCancel true but is still switched out of edit mode.
        /// </summary>
        private bool SetEditedStateInternal(bool isEditedNew)
        {
            bool bCancel = false;

            bool isEditedOld = IsEdited;
            if (isEditedOld != isEditedNew)
            {
                CellStates stateOld = this.m_state;
                CellStates stateNew = this.m_state ^ CellStates.CSEdited;
                if (this.IsReadOnly || !this.IsValid)
                {
                    bCancel = true;
                }
                else if (BeforeStateTransition != null)
                {
                    StateTransitionEventArgs e = new StateTransitionEventArgs(CellStates.CSEdited, _isEdited(stateNew), stateOld, m_editAttrib);
                    BeforeStateTransition(this, e);

                    // refresh stateOld and stateNew
                    stateOld = this.m_state;
                    stateNew = this.m_state ^ CellStates.CSEdited;
                    bCancel = e.Cancel;
                }

                if (!isEditedNew || !bCancel)
                {
                    this.m_state = stateNew;

                    // On leaving edit mode the cached edit value is announced before
                    // AfterStateTransition, so listeners see the value before the state change.
                    if(!isEditedNew)
                    {
                        NotifyEditValueChanged();
                    }

                    if (AfterStateTransition != null)
                    {
                        AfterStateTransition(this, new StateTransitionEventArgs(CellStates.CSEdited, _isEdited(stateNew), stateNew, m_editAttrib));
                    }
                }
            }

            return bCancel;
        }

        /// <summary>
        /// No cancellation is possible here. EditValueChanged is raised because the EditValue
        /// getter depends on IsReadOnly and may switch between the style value and the edit value.
        /// </summary>
        private void ChangeReadOnlyState(bool isReadOnlyOld, bool isReadOnlyNew)
        {
            if (isReadOnlyOld != isReadOnlyNew)
            {
                CellStates stateOld = this.m_state;
                CellStates stateNew = this.m_state ^ CellStates.CSReadOnly;
                if (BeforeStateTransition != null)
                {
                    BeforeStateTransition(this, new StateTransitionEventArgs(CellStates.CSReadOnly, _isReadOnly(stateNew), stateOld, m_editAttrib));

                    // refresh stateOld and stateNew
                    stateOld = this.m_state;
                    stateNew = this.m_state ^ CellStates.CSReadOnly;
                }
                this.m_state = stateNew;
                NotifyEditValueChanged();

                if (AfterStateTransition != null)
                {
                    AfterStateTransition(this, new StateTransitionEventArgs(CellStates.CSReadOnly, _isReadOnly(stateNew), stateNew, m_editAttrib));
                }
            }
        }

        /// <summary>
        /// OR-combines the requested value with each source that parses. For example, requested
        /// false, attribute "0" and property "true" give true. A source that parses as true can
        /// never be overridden to false by a request.
        /// </summary>
        private void ParseAndChangeReadOnlyState(bool isReadOnlyOld, bool isReadOnlyNew)
        {
            bool bRO = false;
            if (m_readOnlyAttribute != null)
            {
                bool colRO;
                string colValue = m_readOnlyAttribute.AsString();
                if (ParseBoolFromString(colValue, out colRO))
                {
                    isReadOnlyNew = isReadOnlyNew || colRO;
                    bRO = true;
                }
            }

            if (m_readOnlyProperty != null)
            {
                bool attRO;
                string attValue = m_readOnlyProperty.AsString();
                if (ParseBoolFromString(attValue, out attRO))
                {
                    isReadOnlyNew = isReadOnlyNew || attRO;
                    bRO = true;
                }
            }

            if (bRO)
            {
                ChangeReadOnlyState(isReadOnlyOld, isReadOnlyNew);
            }
        }

        /// <summary>
        /// Accepts bool.TryParse forms first, which ignore case, and then any invariant-culture
        /// integer, where non-zero means true: "2" gives true, "0" gives false, and "abc", null or
        /// empty give not parsed with false.
        /// </summary>
        private bool ParseBoolFromString(string strBoolean, out bool bBoolean)
        {
            bool isParsed = false;

            bBoolean = false;
            if (!string.IsNullOrEmpty(strBoolean))
            {
                try
                {
                    isParsed = bool.TryParse(strBoolean, out bBoolean);
                }
                catch (FormatException)
                {
                    //nothing to do
                }

                if (!isParsed)
                {
                    int intRetour = 0;
                    try
                    {
                        isParsed = int.TryParse(strBoolean, NumberStyles.Any, CultureInfo.InvariantCulture, out intRetour);
                        if (isParsed)
                        {
                            if (intRetour != 0)
                            {
                                bBoolean = true;
                            }
                            else
                            {
                                bBoolean = false;
                            }
                        }
                        else
                        {
                            bBoolean = false;
                        }
                    }
                    catch (FormatException)
                    {
                        //nothing to do
                    }
                    catch (OverflowException)
                    {
                        //nothing to do
                    }
                }
            }
            return isParsed;
        }

        /// <summary>
        /// Each helper tests one flag of a given state value, so it works on both the current and
        /// the prospective state.
        /// </summary>
        private static bool _isValid(CellStates state)
        {
            return (state & CellStates.CSValid) == CellStates.CSValid;
        }

        private static bool _isReadOnly(CellStates state)
        {
            return (state & CellStates.CSReadOnly) == CellStates.CSReadOnly;
        }

        private static bool _isSelected(CellStates state)
        {
            return (state & CellStates.CSSelected) == CellStates.CSSelected;
        }

        private static bool _isEdited(CellStates state)
        {
            return (state & CellStates.CSEdited) == CellStates.CSEdited;
        }

        /// <summary>
        /// Used only during construction; it can only add the read-only flag, never clear it, and
        /// it raises no transition events.
        /// </summary>
        private void UpdateReadOnlyState(IAttribute readOnlyAttrib, string attribName)
        {
            // added for initialization of the read only state, the process for other case is done in ParseAndChangeReadOnlyState
            if (readOnlyAttrib != null)
            {
                bool isReadOnly;
                string stringValue = readOnlyAttrib.AsString();
                if (ParseBoolFromString(stringValue, out isReadOnly))
                {
                    if (isReadOnly)
                    {
                        this.m_state = this.m_state | CellStates.CSReadOnly;
                    }
                }
            }
            else 
            {
                bool isReadOnly;
                if (ParseBoolFromString(attribName, out isReadOnly))
                {
                    if (isReadOnly)
                    {
                        this.m_state = this.m_state | CellStates.CSReadOnly;
                    }
                }
            }
        }

        /// <summary>
        /// Calls the getter delegate on each access until it yields a non-null service, then keeps
        /// that instance; while it yields null, callers take their fallback paths.
        /// </summary>
        private ServicesManagerExecuteInternalService ExecuteInternalService
        {
            get
            {
                if ((m_ExecuteInternalService == null) && (m_GetExecuteInternalService != null))
                {
                    m_ExecuteInternalService = m_GetExecuteInternalService();
                }
                return m_ExecuteInternalService;
            }
        }

        #endregion Privates
    }
}

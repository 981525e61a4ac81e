using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

using ExtGUILibrary.Common;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
    /// <summary>
    /// Event arguments used to change the read only state of the cell associated to the column considered
    /// </summary>
    public sealed class ReadOnlyChangedEventArgs : System.EventArgs
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bReadOnly">Read only state to be reached</param>
        public ReadOnlyChangedEventArgs(bool bReadOnly)
        {
            IsReadOnly = bReadOnly;
        }
        #endregion Constructor

        #region Public properties
        /// <summary>
        /// Property returning the read only value to be set on cells
        /// </summary>
        public bool IsReadOnly { get; private set; }
        #endregion Public properties
    }

    /// <summary>
    /// Class that represents a column setting
    /// </summary>
    public sealed class ColumnSetting : IComparable
    {
        #region Constants
        private const int _DEFAULT_WIDTH = -1; // Default value for width
        #endregion Constants

        #region Structures & Enumerations
        /// <summary>
        /// Enumeration used to distinguish the column display type
        /// </summary>
        public enum eColumnDisplayType
        {
            /// <summary>
            /// Value display: bitmap XOR text (default)
            /// </summary>
            Bitmap_XOR_Text,

            /// <summary>
            /// Value display: bitmap OR text
            /// </summary>
            Bitmap_OR_Text,

            /// <summary>
            /// Value display: check box
            /// </summary>
            CheckBox,

            /// <summary>
            /// Value display: text (the default bitmap XOR text)
            /// </summary>
            Text = Bitmap_XOR_Text,

            /// <summary>
            /// Value display: image (the default bitmap XOR text)
            /// </summary>
            ImageView = Bitmap_XOR_Text
        }
        #endregion Structures & Enumerations

        #region Private members
        private string m_strId = string.Empty; // Id
        private string m_strLabel = string.Empty; // Label
        private short m_iColumnNumber; // Column number
        private bool m_bAlwaysVisible = true; // Always visible
        private bool m_bResizeable = true; // Resizeable: true is the column is resizeable, false otherwise (default value: true)
        private bool m_bMoveable = true; // Moveable
        private short m_iAutoHideOrder; // Auto-hide order
        private bool m_bAllowFilter; // Allow filter
        private bool m_bAllowSort = true; // Allow the sort action
        private string m_strEditParamAttribName = string.Empty; // Edit name of the parameter attribute
        private string m_strDisplayParamAttribName = string.Empty; // Display name of the parameter attribute
        private string m_strDependentParamAttribName = string.Empty; // Dependent parameter name (default value: none)
        private eElementType m_eStyleElementType; // Element type
        private string m_strStyleElementName = string.Empty; // Element name
        private eElementType m_eHideRowElementType; // Element type (hide row)
        private string m_strHideRowElementName = string.Empty; // Element name (hide row)
        private string m_strHideRowElementValue = string.Empty; // Element value (hide row)
        private ColumnSetting.eColumnDisplayType m_eColumnDisplayType; // Column display type
        private string m_strReadOnlyPropertyName = string.Empty; // Read only property name (default value: none)
        private string m_strReadOnlyAttributeName = string.Empty; // Read only attribute name (default value: none)
        private bool m_bReadOnly = false; // Read only state
        private bool m_bFixedWidth = false; // Fixed width
        private int m_iDefaultWidth = _DEFAULT_WIDTH; // Default width (-1 if no automatic calculation)
        private StyleDefinitionSetting.eStyleType m_styleType = StyleDefinitionSetting.eStyleType.TextStyle; // Style type
        // list style value / style
        private Dictionary<string, StyleDefinitionSetting> m_ElementValueStyleDict;

        //Used for multi-column sorting
        private ListSortDirection m_SortDirection = ListSortDirection.Ascending;
        private int m_SortOrder = 0;
        private IAttribute attribSortOrder;
        private IAttribute attribSortDirection;

        private IExtendedAttribute m_attribLabel;
        private bool m_Hidden = false;
        private IAttribute attribHidden;
        #endregion Private members

        #region Public events
        // label changed event
        /// <summary>
        /// Delegate used to callback to the associated element
        /// </summary>
        /// <param name="strColumnId">Column Id calling back</param>
        /// <param name="strNewLabel">New label of the column</param>
        public delegate void LabelChangedEventHandler(object sender, string strColumnId, string strNewLabel);

        public event EventHandler<ReadOnlyChangedEventArgs> ReadOnlyChanged;
        #endregion Public events

        #region Constructor
        /// <summary>
        /// Column constructor
        /// Initialize the column based on the encapsulated IParameter (column) value
        /// </summary>
        /// <param name="columnParam">Column IParameter containing the information about the column</param>
        /// <param name="styleAppSettingDict">Style application setting list with all the available styles</param>
        public ColumnSetting(IParameter columnParam, Dictionary<string, StyleApplicationSetting> styleAppSettingDict)
        {
            // Every other field in this constructor is read from the same parameter object, so a
            // null columnParam or styleAppSettingDict throws here before anything is set.
            m_strId = columnParam.Id;
            // Get the styles
            // The columns cannot HAVE SEVERAL BMP STYLE OF DIFFERENT WIDTH
            // Therefore, the first bitmap style encountered will define all the other width
            // The first will override/adapt all the others
            m_ElementValueStyleDict = new Dictionary<string, StyleDefinitionSetting>();
            // Only cell style applications for this column id are kept. When two applications
            // share a style element value, the later one in dictionary order replaces the earlier
            // one.
            foreach (StyleApplicationSetting appSetting in styleAppSettingDict.Values)
            {
                if ((appSetting.Type == StyleApplicationSetting.eStyleApplicationType.CellStyleApplication) &&
                    (appSetting.ColumnId == m_strId))
                {
                    // The same style element value can be found in multiple style applications
                    if (m_ElementValueStyleDict.ContainsKey(appSetting.StyleElementValue)) 
                        m_ElementValueStyleDict.Remove(appSetting.StyleElementValue);
                    // If appSetting.Style is null (its style id was not found), Add still stores
                    // it, but the Type read on the next line then throws.
                    m_ElementValueStyleDict.Add(appSetting.StyleElementValue, appSetting.Style);

                    // Any bitmap style makes the width fixed, and a later text style does not
                    // clear it. A Bitmap_OR_Text display type clears it further down.
                    if (appSetting.Style.Type == StyleDefinitionSetting.eStyleType.BmpStyle)
                        m_bFixedWidth = true;
                    // The style type is whatever the last matching application had, so it can
                    // differ from the type that set the fixed width.
                    m_styleType = appSetting.Style.Type;
                    
                }
            }
            // The label attribute is kept as a field so that the Label setter can write back to it
            // and so that the finalizer can unsubscribe.
            m_attribLabel = columnParam.GetAttribute("Label");
            if (m_attribLabel != null)
            {
                m_strLabel = m_attribLabel.AsString();
                m_attribLabel.ValueChanged += new IAttributeValueChangedHandler(m_attribLabel_ValueChanged);
            }
            // Get the column number
            IExtendedAttribute attribColNumber = columnParam.GetAttribute("ColNumber");
            if (attribColNumber != null)
            {
                try
                {
                    // A ColNumber that is not a number or falls outside the short range is
                    // ignored, and the column number stays at 0. Several columns can therefore
                    // share 0 and sort in no defined order among themselves.
                    m_iColumnNumber = short.Parse(attribColNumber.AsString(), CultureInfo.InvariantCulture);
                }
                catch (System.FormatException)
                {
                }
                catch (System.OverflowException)
                {
                }
            }
            // Visible col
            IExtendedAttribute attribAlwaysVisible = columnParam.GetAttribute("AlwaysVisible");
            if (attribAlwaysVisible != null)
            {
                try
                {
                    // bool.Parse accepts only "True" or "False" in any letter case, with
                    // surrounding whitespace allowed. Any other text keeps the default of true.
                    // The OverflowException handler is never reached for bool.
                    m_bAlwaysVisible = bool.Parse(attribAlwaysVisible.AsString());
                }
                catch (System.FormatException)
                {
                }
                catch (System.OverflowException)
                {
                }
            }
            // Get the "Resizeable" boolean value
            IExtendedAttribute attribColumnResizeable = columnParam.GetAttribute("Resizeable");
            if (attribColumnResizeable != null)
            {
                try
                {
                    m_bResizeable = bool.Parse(attribColumnResizeable.AsString());
                }
                catch (System.FormatException)
                {
                }
                catch (System.OverflowException)
                {
                }
            }
            // Get the "Moveable" boolean value
            IExtendedAttribute attribColumnMoveable = columnParam.GetAttribute("Moveable");
            if (attribColumnMoveable != null)
            {
                try
                {
                    m_bMoveable = bool.Parse(attribColumnMoveable.AsString());
                }
                catch (System.FormatException)
                {
                }
                catch (System.OverflowException)
                {
                }
            }
            // Get the "AutoHideOrder" value
            IExtendedAttribute attribAutoHideOrder = columnParam.GetAttribute("AutoHideOrder");
            if (attribAutoHideOrder != null)
            {
                try
                {
                    // A bad AutoHideOrder leaves it at 0, the same as when the attribute is
                    // absent.
                    m_iAutoHideOrder = short.Parse(attribAutoHideOrder.AsString(), CultureInfo.InvariantCulture);
                }
                catch (System.FormatException)
                {
                }
                catch (System.OverflowException)
                {
                }
            }
            // Get the "Allow Filter" value
            IExtendedAttribute attribColumnAllowFilter = columnParam.GetAttribute("AllowFilter");
            if (attribColumnAllowFilter != null)
            {
                try
                {
                    m_bAllowFilter = bool.Parse(attribColumnAllowFilter.AsString());
                }
                catch (System.FormatException)
                {
                }
                catch (System.OverflowException)
                {
                }
            }
            // Get the "Allow Sort" value
            IExtendedAttribute attribColumnAllowSort = columnParam.GetAttribute("AllowSort");
            if (attribColumnAllowSort != null)
            {
                try
                {
                    m_bAllowSort = bool.Parse(attribColumnAllowSort.AsString());
                }
                catch (System.FormatException)
                {
                }
                catch (System.OverflowException)
                {
                }
            }
            // Get the "EditParamAttribName" value
            IExtendedAttribute attribEditParamAttribName = columnParam.GetAttribute("EditParamAttributeName");
            if (attribEditParamAttribName != null)
            {
                m_strEditParamAttribName = attribEditParamAttribName.AsString();
            }
            // Get the "DisplayParamAttribName" value
            IExtendedAttribute attribDisplayParamAttribName = columnParam.GetAttribute("DisplayParamAttributeName");
            if (attribDisplayParamAttribName != null)
            {
                m_strDisplayParamAttribName = attribDisplayParamAttribName.AsString();
            }
            // Get the "DependentParamAttribName" value
            IExtendedAttribute attribDependentParamAttribName = columnParam.GetAttribute("DependentParamAttributeName");
            if (attribDependentParamAttribName != null)
            {
                m_strDependentParamAttribName = attribDependentParamAttribName.AsString();
            }
            // Get the "StyleElementType" value
            IExtendedAttribute attribStyleElementType = columnParam.GetAttribute("StyleElementType");
            if (attribStyleElementType != null)
            {
                // Unlike the numeric and boolean attributes, an unparsable element type throws
                // from ElementType.Parse and aborts construction of the column.
                m_eStyleElementType = ElementType.Parse(attribStyleElementType);
            }
            // Get the "StyleElementName" value
            IExtendedAttribute attribStyleElementName = columnParam.GetAttribute("StyleElementName");
            if (attribStyleElementName != null)
            {
                m_strStyleElementName = attribStyleElementName.AsString();
            }
            else
            {
                // StylePropertyName is read only when StyleElementName is absent, so
                // StyleElementName wins when both are present.
                attribStyleElementName = columnParam.GetAttribute("StylePropertyName");
                if (attribStyleElementName != null)
                {
                    m_strStyleElementName = attribStyleElementName.AsString();
                }
            }
            // Get the "ReadOnlyPropertyName" value
            IExtendedAttribute attribReadOnlyPropertyName = columnParam.GetAttribute("ReadOnlyPropertyName");
            if (attribReadOnlyPropertyName != null)
            {
                m_strReadOnlyPropertyName = attribReadOnlyPropertyName.AsString();
            }
            // Get the "ReadOnlyAttributeName" value
            IExtendedAttribute attribReadOnlyAttributeName = columnParam.GetAttribute("ReadOnlyAttributeName");
            if (attribReadOnlyAttributeName != null)
            {
                m_strReadOnlyAttributeName = attribReadOnlyAttributeName.AsString();
            }
            // Get the "HideRowElementType" value
            IExtendedAttribute attribHideRowElementType = columnParam.GetAttribute("HideRowElementType");
            if (attribHideRowElementType != null)
            {
                m_eHideRowElementType = ElementType.Parse(attribHideRowElementType);
            }
            // Get the "HideRowElementName" value
            IExtendedAttribute attribHideRowElementName = columnParam.GetAttribute("HideRowElementName");
            if (attribHideRowElementName != null)
            {
                m_strHideRowElementName = attribHideRowElementName.AsString();
            }
            // Get the "HideRowElementValue" value
            IExtendedAttribute attribHideRowElementValue = columnParam.GetAttribute("HideRowElementValue");
            if (attribHideRowElementValue != null)
            {
                m_strHideRowElementValue = attribHideRowElementValue.AsString();
            }
            // Get the column display type
            IExtendedAttribute attribColumnDisplayType = columnParam.GetAttribute("ColumnDisplayType");
            if (attribColumnDisplayType != null)
            {
                try
                {
                    // The enum parse is case sensitive, and any failure leaves Bitmap_XOR_Text,
                    // the enum's zero value.
                    m_eColumnDisplayType = (eColumnDisplayType) Enum.Parse(typeof(eColumnDisplayType), attribColumnDisplayType.AsString());
                }
                catch
                {
                    // If the value cannot be parsed, the default value (eColumnDisplayType.Bitmap_XOR_Text) will do the job
                }
            }
            // When bitmap and text can be displayed together, set the default column width to automatic (ie - 1)
            if (m_eColumnDisplayType == eColumnDisplayType.Bitmap_OR_Text)
                m_bFixedWidth = false;

            // Column with bitmap style indexed on grid group's edit column --> cannot be sorted, else the system bug
            if (!string.IsNullOrEmpty(m_strStyleElementName) && (m_eColumnDisplayType == eColumnDisplayType.Bitmap_XOR_Text) && (m_styleType == StyleDefinitionSetting.eStyleType.BmpStyle) && (m_eStyleElementType == eElementType.Attribute) && (m_strStyleElementName != m_strEditParamAttribName))
                m_bAllowSort = false;
            // Getting Searchable attribute
            IAttribute attribSearchable = columnParam.GetAttribute("Searchable");
            if (attribSearchable != null)
            {
                this.Searchable = attribSearchable.AsBoolean();
            }
            else
            {
                // Forcing to Yes
                this.Searchable = true;
            }
            // Getting SortOrder/SortDirection attributes
            attribSortOrder = columnParam.GetAttribute("SortOrder");
            if (attribSortOrder != null)
            {
                // This is an unboxing cast. AsObject must return a boxed int, otherwise it throws
                // InvalidCastException. A long or a string will not convert.
                this.SortOrder = (int)attribSortOrder.AsObject();
            }
            else
            {
                // The property setters are used rather than the fields, so the same value is
                // written back through ChangeFrom during construction.
                this.SortOrder = 0;
            }
            attribSortDirection = columnParam.GetAttribute("SortDirection");
            if (attribSortDirection != null)
            {
                // The cast works only if AsObject returns a boxed ListSortDirection or a boxed
                // int. Any other boxed type throws InvalidCastException.
                this.SortDirection = (ListSortDirection)attribSortDirection.AsObject();
            }
            else
            {
                this.SortDirection = ListSortDirection.Ascending;
            }
            attribHidden = columnParam.GetAttribute("Hidden");
            if (attribHidden != null)
            {
                this.m_Hidden = attribHidden.AsBoolean();
            }

            FilterValue = string.Empty;
            // Raising ReadOnlyChanged here reaches no one, because no handler can be attached
            // before the constructor returns.
            this.IsReadOnly = false;
        }

        /// <summary>
        /// The finalizer only runs once nothing references this object. While the label attribute
        /// holds the handler, it keeps this object alive.
        /// </summary>
        ~ColumnSetting()
        {
            if (m_attribLabel != null)
            {
                m_attribLabel.ValueChanged -= new IAttributeValueChangedHandler(m_attribLabel_ValueChanged);
            }
        }

        private void m_attribLabel_ValueChanged(object sender, IAttribute attribute)
        {
            // This runs for every change to the label attribute, including changes made through
            // the Label setter, and then raises LabelChanged.
            m_strLabel = attribute.AsString(); 
            if (LabelChanged != null)
            {
                LabelChanged(this, m_strId, m_strLabel);
            }
        }
        #endregion Constructor

        public event LabelChangedEventHandler LabelChanged;

        #region Public Methods
        /// <summary>
        /// Determines the column default width
        ///  STEP 1 : init the width with the text or bitmap size
        ///  STEP 2 : if a label is defined, check if the size of the label is greater than the column width. 
        ///  STEP 3 : if allow filter is true, check if the size of the combo box needed, for the filter, is greater than the column width.
        /// </summary>
        /// <param name="itemTextWidth"> item text size</param>
        /// <param name="columnLabelWidth"> column label text size</param>
        public void CalculateDefaultWidth(int itemTextWidth, int columnLabelWidth)
        {
            // Each 16 is added to the label width only when that feature is present. For example,
            // a 60-pixel label with a filter gives 60 + 16 + 16 = 92.
            int iLabelIconWidth = 0;
            int iFilterWidth = 0;

            if (m_bAllowFilter == true)
            {
                iFilterWidth = 16;
            }

            if (!string.IsNullOrEmpty(m_strLabel))
            {
                iLabelIconWidth = 16;
            }

            if (m_bFixedWidth == true)
            {
                if (m_ElementValueStyleDict != null)
                {
                    // The widest bitmap among the styles wins. Text styles in the same dictionary
                    // do not take part.
                    foreach (StyleDefinitionSetting styleSetting in m_ElementValueStyleDict.Values)
                    {
                        if(styleSetting.Type == StyleDefinitionSetting.eStyleType.BmpStyle)
                            // Take the "max" bitmap size wrt the width values found
                            m_iDefaultWidth = Math.Max(m_iDefaultWidth,  styleSetting.BitmapDisplayWidth);
                    }
                }
            }
            else
            {
                // Because m_iDefaultWidth starts at -1 and only grows through Math.Max, calling
                // this method again never shrinks the width. The result is the largest width seen
                // so far.
                m_iDefaultWidth = Math.Max(m_iDefaultWidth, itemTextWidth);
            }

            // The header needs room for the label, the icon and the filter button, so the content
            // width is raised to at least that total.
            m_iDefaultWidth = Math.Max(m_iDefaultWidth, columnLabelWidth + iLabelIconWidth + iFilterWidth);
        }
        #endregion Public Methods

        #region Public accessors
        /// <summary>
        /// Id of the column
        /// </summary>
        public string Id
        {
            get { return m_strId; }
        }

        /// <summary>
        /// Label of the column
        /// </summary>
        public string Label
        {
            get { return m_strLabel; }
            set { 
                m_strLabel = value;
                if (m_attribLabel != null)
                {
                    // Writing through ChangeFrom sends the new label back through
                    // m_attribLabel_ValueChanged, and LabelChanged is raised from there.
                    m_attribLabel.ChangeFrom(this, m_strLabel);
                }
            }
        }

        /// <summary>
        /// Column number
        /// </summary>
        public short ColumnNumber
        {
            get { return m_iColumnNumber; }
        }

        /// <summary>
        /// Setting used to scontrol the column visibility.
        /// If false, this setting indicates the column can be removed from the display.
        /// If true, this setting indicates that the column must be always visible.
        /// </summary>
        public bool AlwaysVisible
        {
            get { return m_bAlwaysVisible; }
        }

        /// <summary>
        /// If true, this Boolean value indicates that the column is resizeable
        /// </summary>
        public bool IsResizeable
        {
            get { return m_bResizeable; }
        }

        /// <summary>
        /// If true, this Boolean value indicates that the column is moveable
        /// </summary>
        public bool IsMoveable
        {
            get { return m_bMoveable; }
        }

        /// <summary>
        /// This Boolean value indicates whether the cell is read only or not
        /// </summary>
        public bool IsReadOnly
        {
            get { return m_bReadOnly; }
            set { 
                // The event fires on every assignment, even when the value is unchanged.
                m_bReadOnly = value;
                // Calling back the registrated elements (currently: the cells to update their read only states)
                if (ReadOnlyChanged != null)
                    ReadOnlyChanged(this, new ReadOnlyChangedEventArgs(m_bReadOnly));
            }
        }

        /// <summary>
        /// The AutoHideOrder parameter represents the order the column hide/show in the Auto-Hide context 
        /// </summary>
        public short AutoHideOrder
        {
            get { return m_iAutoHideOrder; }
        }

        /// <summary>
        /// If true, this setting indicates that the column can be filtered
        /// </summary>
        public bool AllowFilter
        {
            get { return m_bAllowFilter; }
        }

        /// <summary>
        /// If true, this setting indicates that the column can be sorted
        /// </summary>
        public bool AllowSort
        {
            get { return m_bAllowSort; }
        }

        /// <summary>
        /// Attribute name of the parameter to be end-user editable
        /// </summary>
        public string EditParamAttribName
        {
            get { return m_strEditParamAttribName; }
        }

        /// <summary>
        /// Attribute name of the parameter to be displayed on the column
        /// </summary>
        public string DisplayParamAttribName
        {
            get { return m_strDisplayParamAttribName; }
        }

        /// <summary>
        /// Dependent parameter name (default value: none)
        /// </summary>
        public string DependentParamAttribName
        {
            get { return m_strDependentParamAttribName; }
        }

        /// <summary>
        /// Name of the element to get its attribute for style
        /// </summary>
        public string StyleElementName
        {
            get { return m_strStyleElementName; }
        }

        /// <summary>
        /// Type of the element to get its attribute for style
        /// </summary>
        public eElementType StyleElementType
        {
            get { return m_eStyleElementType; }
        }

        /// <summary>
        /// Name of the property to get its attribute for read only state
        /// </summary>
        public string ReadOnlyPropertyName
        {
            get { return m_strReadOnlyPropertyName; }
        }

        /// <summary>
        /// Name of the attribute for read only state
        /// </summary>
        public string ReadOnlyAttributeName
        {
            get { return m_strReadOnlyAttributeName; }
        }

        public string HideRowElementName
        {
            get { return m_strHideRowElementName; }
        }

        public eElementType HideRowElementType
        {
            get { return m_eHideRowElementType; }
        }

        public string HideRowElementValue
        {
            get { return m_strHideRowElementValue; }
        }

        public int DefaultWidth
        {
            get { return m_iDefaultWidth; }
        }

        public bool IsFixedSize
        {
            get
            {
                return m_bFixedWidth;
            }
        }

        public StyleDefinitionSetting.eStyleType StyleType
        {
            get
            {
                return m_styleType;
            }
        }

        /// <summary>
        /// Dictionary based on element values of the list of styles
        /// </summary>
        public Dictionary<string, StyleDefinitionSetting> ElementValueStyleDictionary
        {
            get { return m_ElementValueStyleDict; }
        }

        /// <summary>
        /// The way the column will be displayed: bitmap XOR text (default), bitmap OR text, or whatever the
        /// column content is, display the corresponding check box
        /// </summary>
        public ColumnSetting.eColumnDisplayType ColumnDisplayType
        {
            get { return m_eColumnDisplayType; }
        }

        /// <summary>
        /// Used for multi-column sorting.Gets the sort direction of the column.
        /// </summary>
        public ListSortDirection SortDirection
        {
            get
            {
                return this.m_SortDirection;
            }
            set
            {
                this.m_SortDirection = value;
                if (attribSortDirection != null)
                {
                    attribSortDirection.ChangeFrom(this, m_SortDirection);
                }
            }
        }
        /// <summary>
        /// Used for multi-column sorting.Gets the sort step.
        /// </summary>
        public int SortOrder
        {
            get
            {
                return this.m_SortOrder;
            }
            set
            {
                this.m_SortOrder = value;
                if (attribSortOrder != null)
                {
                    attribSortOrder.ChangeFrom(this, m_SortOrder);
                }
            }
        }

        public string FilterValue { get; set; }

        public bool Hidden
        {
            get
            {
                return this.m_Hidden;
            }
            set
            {
                this.m_Hidden = value;
                if (attribHidden != null)
                {
                    attribHidden.ChangeFrom(this, m_Hidden);
                }
            }
        }

        public bool Searchable { get; private set; }
        #endregion Public accessors

        #region IComparer Members
        // Compare the column number
        /// <summary>
        /// Implementation of the ICompare interface
        /// </summary>
        /// <param name="obj">Object to be compared to the ColumnSetting</param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            if (obj is ColumnSetting)
            {
                // Columns are ordered by column number alone, so columns with the same number
                // compare as equal.
                return m_iColumnNumber.CompareTo((obj as ColumnSetting).m_iColumnNumber);
            }
            // A null obj throws NullReferenceException here, not the library exception. Only short
            // and int are accepted, and long is not.
            if ((obj.GetType() == typeof(short)) || (obj.GetType() == typeof(int)))
            {
                return ((int)m_iColumnNumber).CompareTo(Convert.ToInt32(obj, CultureInfo.InvariantCulture));
            }
            // %1 is a placeholder that ExtGUILibraryException fills from the arguments that
            // follow.
            throw new ExtGUILibraryException("ColumnSetting::CompateTo()", "The object type '%1' is not supported!", obj.GetType().ToString());
        }

        /// <summary>
        /// Comparison based on Auto-Hide order
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static int _CompareToByAutoHideOrder(ColumnSetting x, ColumnSetting y)
        {
            // A null column sorts before any non-null column, and two nulls compare as equal.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    return x.AutoHideOrder.CompareTo(y.AutoHideOrder);
                }
            }
        }
        #endregion IComparer Members
    }
}

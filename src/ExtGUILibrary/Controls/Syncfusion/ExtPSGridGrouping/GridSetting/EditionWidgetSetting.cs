/*
 * Pairs a data type name with the name of the grid cell model that edits it. A pair is read from
 * two attributes of a configuration parameter or built by one of the static default factories.
 * Each factory returns a new instance. The Int16 and Int32 defaults share one numeric up-down
 * model, as do UInt16 and UInt32, and the other defaults use a combo box or a text box.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
    /// <summary>
    /// The edition widget (the grid cell model) that edits the values of one data type. A name
    /// ending with '_' (Enum_, Mixed_, Reg_, List_) stands for every data type of that kind.
    /// </summary>
    public sealed class EditionWidgetSetting
    {
        #region Private Constants
        /// <summary>
        /// Names of the two attributes read from a configuration parameter.
        /// </summary>
        private const string _ATTRIB_DATATYPENAME = "DataTypeName";
        private const string _ATTRIB_WIDGETTYPE = "WidgetType";
        #endregion

        #region Constructors
        /// <summary>
        /// Reads a parameter of the "EditionWidgets" configuration: its DataTypeName attribute
        /// (the parameter id when absent) and its WidgetType attribute
        /// </summary>
        public EditionWidgetSetting(IParameter editionWidgetParam)
        {
            // The parameter id is kept when the DataTypeName attribute is absent; for example, a
            // parameter with id "Double" and no such attribute sets up the Double type.
            DataTypeName = editionWidgetParam.Id;
            IExtendedAttribute attr = editionWidgetParam.GetAttribute(_ATTRIB_DATATYPENAME);
            if (attr != null)
            {
                DataTypeName = attr.AsString();
            }
            // Without a WidgetType attribute the widget stays null, and GetEditionWidget then
            // keeps the cell's own edit widget.
            attr = editionWidgetParam.GetAttribute(_ATTRIB_WIDGETTYPE);
            if (attr != null)
            {
                WidgetType = attr.AsString();
            }
        }

        /// <summary>
        /// Called only by the default factories below, each giving a fixed pair.
        /// </summary>
        private EditionWidgetSetting(string dataTypeName, string widgetType)
        {
            DataTypeName = dataTypeName;
            WidgetType = widgetType;
        }
        #endregion

        #region Accessors
        public string DataTypeName { get; private set; }

        /// <summary>
        /// Name of the cell model registered in the grid
        /// </summary>
        public string WidgetType { get; private set; }
        #endregion

        #region Default settings
        public static EditionWidgetSetting _DefaultBooleanWidgetSetting()
        {
            return new EditionWidgetSetting("Boolean", GridCellTypeName.ComboBox);
        }

        public static EditionWidgetSetting _DefaultDoubleWidgetSetting()
        {
            return new EditionWidgetSetting("Double", GridCellTypeName.TextBox);
        }

        public static EditionWidgetSetting _DefaultEnumWidgetSetting()
        {
            return new EditionWidgetSetting("Enum_", GridCellTypeName.ComboBox);
        }

        public static EditionWidgetSetting _DefaultInt16WidgetSetting()
        {
            // Int16 values get the same editor model as Int32.
            return new EditionWidgetSetting("Int16", "Int32NumericUpDown");
        }

        public static EditionWidgetSetting _DefaultInt32WidgetSetting()
        {
            return new EditionWidgetSetting("Int32", "Int32NumericUpDown");
        }

        public static EditionWidgetSetting _DefaultListWidgetSetting()
        {
            return new EditionWidgetSetting("List_", GridCellTypeName.TextBox);
        }

        public static EditionWidgetSetting _DefaultMixedWidgetSetting()
        {
            return new EditionWidgetSetting("Mixed_", GridCellTypeName.TextBox);
        }

        public static EditionWidgetSetting _DefaultRegisterWidgetSetting()
        {
            return new EditionWidgetSetting("Reg_", GridCellTypeName.TextBox);
        }

        public static EditionWidgetSetting _DefaultStringWidgetSetting()
        {
            return new EditionWidgetSetting("String", GridCellTypeName.TextBox);
        }

        public static EditionWidgetSetting _DefaultUInt16WidgetSetting()
        {
            // UInt16 values get the same editor model as UInt32.
            return new EditionWidgetSetting("UInt16", "UInt32NumericUpDown");
        }

        public static EditionWidgetSetting _DefaultUInt32WidgetSetting()
        {
            return new EditionWidgetSetting("UInt32", "UInt32NumericUpDown");
        }
        #endregion
    }
}

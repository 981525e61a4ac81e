// Stands in for Syncfusion's GridCellTypeName: the names of the standard cell types.
namespace Syncfusion.Windows.Forms.Grid
{
    public static class GridCellTypeName
    {
        public const string Static = "Static";
        public const string Header = "Header";
        public const string TextBox = "TextBox";
        public const string ComboBox = "ComboBox";
        public const string CheckBox = "CheckBox";
        public const string NumericUpDown = "NumericUpDown";
    }
}

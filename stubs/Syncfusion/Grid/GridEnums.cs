// Stands in for Syncfusion's small grid enums (scroll bar mode, current cell border, text alignment, drop-down style, border style and weight).
namespace Syncfusion.Windows.Forms.Grid
{
    public enum GridScrollbarMode
    {
        Automatic
    }

    public enum GridShowCurrentCellBorder
    {
        AlwaysVisible,
        GrayWhenLostFocus
    }

    public enum GridTextAlign
    {
        Default,
        Right
    }

    public enum GridHorizontalAlignment
    {
        Center
    }

    public enum GridVerticalAlignment
    {
        Middle
    }

    public enum GridDropDownStyle
    {
        Editable,
        AllowMultiline
    }

    public enum GridBorderStyle
    {
        Flat
    }

    public enum GridBorderWeight
    {
        Medium = 2
    }
}

// Stands in for Syncfusion's Office2007Theme: a colour theme that the stand-in controls only keep.
namespace Syncfusion.Windows.Forms
{
    public enum Office2007Theme
    {
        Blue,
        Silver,
        Black
    }
}

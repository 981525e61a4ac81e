// Stands in for Syncfusion's Office2007ColorScheme: a scroll-bar colour scheme that the stand-in controls only keep.
namespace Syncfusion.Windows.Forms
{
    public enum Office2007ColorScheme
    {
        Blue,
        Silver,
        Black
    }
}

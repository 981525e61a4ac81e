// Stands in for Syncfusion's ButtonAppearance: the look a ButtonAdv keeps; the stand-in draws all alike.
namespace Syncfusion.Windows.Forms
{
    public enum ButtonAppearance
    {
        Classic,
        Office2003,
        Office2007,
        Office2010,
        Metro
    }
}

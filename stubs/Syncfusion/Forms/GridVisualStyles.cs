// Stands in for Syncfusion's GridVisualStyles: a grid look that the stand-in grids only keep.
namespace Syncfusion.Windows.Forms
{
    public enum GridVisualStyles
    {
        SystemTheme,
        Office2007Blue,
        Office2007Silver,
        Office2007Black
    }
}

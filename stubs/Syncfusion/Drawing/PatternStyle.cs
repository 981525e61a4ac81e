// Stands in for Syncfusion's PatternStyle: the hatch a BrushInfo draws with its fore and back colours.
namespace Syncfusion.Drawing
{
    public enum PatternStyle
    {
        None,
        LightUpwardDiagonal
    }
}

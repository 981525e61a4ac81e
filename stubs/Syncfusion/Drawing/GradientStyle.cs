// Stands in for Syncfusion's GradientStyle: the direction in which a BrushInfo blends its colours.
namespace Syncfusion.Drawing
{
    public enum GradientStyle
    {
        None,
        Vertical,
        Horizontal,
        ForwardDiagonal,
        BackwardDiagonal
    }
}

// Stands in for the small enums of Syncfusion's chart: orientation, range kinds, label handling, legend look, region and series kinds.
namespace Syncfusion.Windows.Forms.Chart
{
    public enum ChartOrientation
    {
        Horizontal,
        Vertical
    }

    /// <summary>Auto: the range follows the data of the axis' series; Set: the range is the one given.</summary>
    public enum ChartAxisRangeType
    {
        Auto,
        Set
    }

    /// <summary>Calculate widens an automatic range to whole intervals; None keeps the data's bounds.</summary>
    public enum ChartAxisRangePaddingType
    {
        Calculate,
        None
    }

    /// <summary>HideCloseToEdge leaves out labels that would stand over the ends of the axis.</summary>
    public enum ChartAxisEdgeLabelsDrawingMode
    {
        Center,
        Shift,
        HideCloseToEdge
    }

    /// <summary>Hide leaves out a label that would overlap the one drawn before it.</summary>
    public enum ChartLabelIntersectAction
    {
        None,
        Hide
    }

    public enum ChartLegendRepresentationType
    {
        None,
        Rectangle,
        SeriesType
    }

    public enum ChartRegionType
    {
        ChartArea,
        SeriesLine
    }

    /// <summary>Line and FastLine join the points; Scatter marks each point.</summary>
    public enum ChartSeriesType
    {
        Line,
        FastLine,
        Scatter
    }
}

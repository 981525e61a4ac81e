// Stands in for Syncfusion's ChartArea: the plot area of a chart, converting between points and values, and holding the interactive cursors.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartArea
    {
        private readonly ChartControl chart;

        internal ChartArea(ChartControl chart)
        {
            this.chart = chart;
            InteractiveCursors = new ChartAreaCursorCollection(chart);
        }

        /// <summary>The plot rectangle, inside the axes.</summary>
        public Rectangle RenderBounds { get; internal set; }

        /// <summary>The whole chart, axes and titles included.</summary>
        public Rectangle Bounds
        {
            get { return chart.ClientRectangle; }
        }

        public ChartAreaCursorCollection InteractiveCursors { get; }

        /// <summary>The values, on the primary axes, that a point of the chart stands for.</summary>
        public ChartPoint GetValueByPoint(Point point)
        {
            return new ChartPoint(chart.PrimaryXAxis.PixelToValue(point.X, RenderBounds), chart.PrimaryYAxis.PixelToValue(point.Y, RenderBounds));
        }

        public Point GetPointByValue(ChartPoint value)
        {
            return new Point((int)chart.PrimaryXAxis.ValueToPixel(value.X, RenderBounds), (int)chart.PrimaryYAxis.ValueToPixel(value.YValues[0], RenderBounds));
        }
    }
}

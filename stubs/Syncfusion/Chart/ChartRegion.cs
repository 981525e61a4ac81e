// Stands in for Syncfusion's ChartRegion and the chart's region list: which series line (or the plot area) lies under a point.
using System;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartRegion
    {
        public ChartRegion(ChartRegionType type, int seriesIndex)
        {
            Type = type;
            SeriesIndex = seriesIndex;
        }

        public ChartRegionType Type { get; }

        /// <summary>Index of the series in the chart's Series, or -1.</summary>
        public int SeriesIndex { get; }
    }

    public class ChartRegionCollection
    {
        private const float Tolerance = 4f;
        private readonly ChartControl chart;

        internal ChartRegionCollection(ChartControl chart)
        {
            this.chart = chart;
        }

        /// <summary>The series line passing within a few pixels of the point, else the plot area, else null.</summary>
        public ChartRegion HitTest(Point point)
        {
            if (!chart.CalcRegions)
                return null;
            Rectangle plot = chart.ChartArea.RenderBounds;
            if (!plot.Contains(point))
                return null;
            for (int s = chart.Series.Count - 1; s >= 0; s--)
            {
                ChartSeries series = chart.Series[s];
                if (!series.Visible)
                    continue;
                PointF[] pts = chart.ToPixels(series, plot);
                for (int i = 0; i < pts.Length; i++)
                {
                    if (Distance(point, pts[i], i + 1 < pts.Length ? pts[i + 1] : pts[i]) <= Tolerance)
                        return new ChartRegion(ChartRegionType.SeriesLine, s);
                }
            }
            return new ChartRegion(ChartRegionType.ChartArea, -1);
        }

        private static double Distance(Point p, PointF a, PointF b)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y;
            double len = dx * dx + dy * dy;
            double t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
            double x = a.X + t * dx - p.X, y = a.Y + t * dy - p.Y;
            return Math.Sqrt(x * x + y * y);
        }
    }
}

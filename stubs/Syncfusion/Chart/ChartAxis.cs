// Stands in for Syncfusion's ChartAxis: the range of an axis (set, or taken from its series' data), its zoom, and how its line, grid and labels look.
using System;
using System.Drawing;
using Syncfusion.Windows.Forms.Chart.Scrolling;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartAxis
    {
        internal const int ScrollResolution = 10000;
        private MinMaxInfo range = new MinMaxInfo(0, 1, 0.1);
        private double zoomFactor = 1, zoomPosition;
        private bool isVisible = true, drawGrid = true;
        private RectangleF rect;
        private double lastVisibleMin = double.NaN, lastVisibleMax = double.NaN;
        private bool syncingScrollBar;

        public ChartAxis() : this(ChartOrientation.Horizontal)
        {
        }

        public ChartAxis(ChartOrientation orientation)
        {
            Orientation = orientation;
            ScrollBar = new ChartScrollBar(orientation);
            ScrollBar.Maximum = ScrollResolution;
            ScrollBar.LargeChange = ScrollResolution;
            ScrollBar.SmallChange = ScrollResolution / 100;
            ScrollBar.ValueChanged += (s, e) =>
            {
                if (!syncingScrollBar)
                    ZoomPosition = (double)ScrollBar.Value / ScrollResolution;
            };
        }

        public event EventHandler Zoomed;
        public event EventHandler DimensionsChanged;
        public event EventHandler VisibleRangeChanged;

        internal ChartControl Chart { get; set; }

        public ChartOrientation Orientation { get; }

        /// <summary>The whole range: the one set, or with RangeType Auto the one computed from the data at the last layout.</summary>
        public MinMaxInfo Range
        {
            get { return range; }
            set
            {
                range = value;
                RangeType = ChartAxisRangeType.Set;
                Redraw();
            }
        }

        public ChartAxisRangeType RangeType { get; set; }

        public ChartAxisRangePaddingType RangePaddingType { get; set; }

        /// <summary>Visible part of the range, as a fraction of it (1: all of it).</summary>
        public double ZoomFactor
        {
            get { return zoomFactor; }
            set
            {
                value = Math.Max(1e-9, Math.Min(1, value));
                if (value == zoomFactor)
                    return;
                zoomFactor = value;
                zoomPosition = Math.Min(zoomPosition, 1 - zoomFactor);
                OnZoomed();
            }
        }

        /// <summary>Where the visible part starts, as a fraction of the range.</summary>
        public double ZoomPosition
        {
            get { return zoomPosition; }
            set
            {
                value = Math.Max(0, Math.Min(1 - zoomFactor, value));
                if (value == zoomPosition)
                    return;
                zoomPosition = value;
                OnZoomed();
            }
        }

        /// <summary>The visible range, with an interval fitting it.</summary>
        public MinMaxInfo ZoomedRange
        {
            get
            {
                double min = range.Min + zoomPosition * range.Delta, max = min + zoomFactor * range.Delta;
                double interval = zoomFactor >= 1 && range.Interval > 0 ? range.Interval : ChartMath.NiceInterval(max - min, DesiredIntervals);
                return new MinMaxInfo(min, max, interval);
            }
        }

        /// <summary>A scroll bar that follows the zoom (Value/Maximum is ZoomPosition, LargeChange/Maximum the ZoomFactor); setting its Value pans the axis.</summary>
        public ChartScrollBar ScrollBar { get; }

        public double GetScrollBarValueFromZoomPosition()
        {
            return zoomPosition;
        }

        public bool DrawGrid
        {
            get { return drawGrid; }
            set { drawGrid = value; Redraw(); }
        }

        public ChartLineInfo GridLineType { get; } = new ChartLineInfo { ForeColor = Color.LightGray };

        public ChartLineInfo LineType { get; } = new ChartLineInfo();

        public int DesiredIntervals { get; set; } = 6;

        public ChartAxisEdgeLabelsDrawingMode EdgeLabelsDrawingMode { get; set; }

        public ChartLabelIntersectAction LabelIntersectAction { get; set; }

        public int LabelRotateAngle { get; set; }

        public StringAlignment LabelAlignment { get; set; } = StringAlignment.Center;

        public bool ForceZero { get; set; }

        public bool PreferZero { get; set; } = true;

        /// <summary>Kept only: the stand-in never breaks an axis.</summary>
        public bool MakeBreaks { get; set; }

        public int RoundingPlaces { get; set; } = 2;

        public string Title { get; set; } = string.Empty;

        public Color TitleColor { get; set; } = Color.Black;

        public Color ForeColor { get; set; } = Color.Black;

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; Redraw(); }
        }

        /// <summary>The axis' band beside the plot area, as laid out by the last drawing.</summary>
        public RectangleF Rect
        {
            get { return rect; }
        }

        /// <summary>Origin of the axis; setting its X moves the plot area's left edge at least that far right.</summary>
        public PointF Location
        {
            get { return rect.Location; }
            set
            {
                MinimumOrigin = value;
                Redraw();
            }
        }

        internal PointF MinimumOrigin { get; private set; }

        /// <summary>Thickness of the axis' band (its height when horizontal); setting it makes the band at least that thick and redraws.</summary>
        public float Dimension
        {
            get { return Orientation == ChartOrientation.Horizontal ? rect.Height : rect.Width; }
            set
            {
                MinimumDimension = value;
                Redraw();
            }
        }

        internal float MinimumDimension { get; private set; }

        /// <summary>The value that a point of the chart stands for along this axis.</summary>
        public double GetRealValue(Point point)
        {
            Rectangle plot = Chart != null ? Chart.ChartArea.RenderBounds : Rectangle.Empty;
            return PixelToValue(Orientation == ChartOrientation.Horizontal ? point.X : point.Y, plot);
        }

        internal double PixelToValue(float pixel, Rectangle plot)
        {
            MinMaxInfo v = ZoomedRange;
            if (Orientation == ChartOrientation.Horizontal)
                return plot.Width <= 0 ? v.Min : v.Min + (pixel - plot.Left) / plot.Width * v.Delta;
            return plot.Height <= 0 ? v.Min : v.Min + (plot.Bottom - pixel) / plot.Height * v.Delta;
        }

        internal float ValueToPixel(double value, Rectangle plot)
        {
            MinMaxInfo v = ZoomedRange;
            double f = v.Delta == 0 ? 0 : (value - v.Min) / v.Delta;
            double p = Orientation == ChartOrientation.Horizontal ? plot.Left + f * plot.Width : plot.Bottom - f * plot.Height;
            return (float)Math.Max(-1e6, Math.Min(1e6, p));
        }

        /// <summary>With RangeType Auto, takes the range from the data of the series drawn against this axis.</summary>
        internal void UpdateAutoRange(ChartSeriesCollection series)
        {
            if (RangeType == ChartAxisRangeType.Set)
                return;
            double min = double.MaxValue, max = double.MinValue;
            foreach (ChartSeries s in series)
            {
                bool x = s.XAxis == this, y = s.YAxis == this;
                if (!(x || y) || !s.Visible)
                    continue;
                foreach (ChartPoint p in s.Points)
                {
                    double v = x ? p.X : p.YValues[0];
                    if (double.IsNaN(v) || double.IsInfinity(v))
                        continue;
                    min = Math.Min(min, v);
                    max = Math.Max(max, v);
                }
            }
            if (min > max)
            {
                min = 0;
                max = 1;
            }
            if (ForceZero)
            {
                min = Math.Min(min, 0);
                max = Math.Max(max, 0);
            }
            if (max == min)
            {
                min -= 0.5;
                max += 0.5;
            }
            double interval = ChartMath.NiceInterval(max - min, DesiredIntervals);
            if (PreferZero && min > 0 && min < interval)
                min = 0;
            if (RangePaddingType == ChartAxisRangePaddingType.Calculate)
            {
                min = ChartMath.Round(min, interval, false);
                max = ChartMath.Round(max, interval, true);
            }
            range = new MinMaxInfo(min, max, interval);
        }

        /// <summary>Records the band laid out for the axis and raises DimensionsChanged / VisibleRangeChanged when they moved.</summary>
        internal void SetLayout(RectangleF bounds)
        {
            bool moved = bounds != rect;
            rect = bounds;
            if (moved)
                DimensionsChanged?.Invoke(this, EventArgs.Empty);
            MinMaxInfo v = ZoomedRange;
            if (v.Min != lastVisibleMin || v.Max != lastVisibleMax)
            {
                lastVisibleMin = v.Min;
                lastVisibleMax = v.Max;
                VisibleRangeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnZoomed()
        {
            syncingScrollBar = true;
            try
            {
                ScrollBar.LargeChange = Math.Max(1, (int)Math.Round(zoomFactor * ScrollResolution));
                ScrollBar.SmallChange = Math.Max(1, ScrollBar.LargeChange / 10);
                ScrollBar.Value = (int)Math.Round(zoomPosition * ScrollResolution);
            }
            finally
            {
                syncingScrollBar = false;
            }
            Redraw();
            Zoomed?.Invoke(this, EventArgs.Empty);
        }

        private void Redraw()
        {
            Chart?.OnContentChanged(this, EventArgs.Empty);
        }
    }
}

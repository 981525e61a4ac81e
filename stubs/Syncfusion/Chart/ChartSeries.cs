// Stands in for Syncfusion's ChartSeries: named points drawn against an X and a Y axis in the colour of Style.Interior.
using System;
using System.Collections;
using System.Collections.Generic;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartSeries
    {
        private bool visible = true;
        private string text;

        public ChartSeries() : this(string.Empty)
        {
        }

        public ChartSeries(string name) : this(name, ChartSeriesType.Line)
        {
        }

        public ChartSeries(string name, ChartSeriesType type)
        {
            Name = name;
            Type = type;
            Points = new ChartPointIndexer(this);
            Style = new ChartStyleInfo(this);
        }

        internal event EventHandler Changed;

        public string Name { get; set; }

        /// <summary>The text shown in the legend; the Name when not set.</summary>
        public string Text
        {
            get { return text ?? Name; }
            set { text = value; OnChanged(); }
        }

        public ChartSeriesType Type { get; set; }

        public ChartPointIndexer Points { get; }

        public ChartStyleInfo Style { get; }

        public ChartAxis XAxis { get; set; }

        public ChartAxis YAxis { get; set; }

        public string XAxisLabel { get; set; }

        public string YAxisLabel { get; set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; OnChanged(); }
        }

        internal void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The points of a series, in the order they were added.</summary>
    public class ChartPointIndexer : IEnumerable<ChartPoint>
    {
        private readonly List<ChartPoint> points = new List<ChartPoint>();
        private readonly ChartSeries series;

        internal ChartPointIndexer(ChartSeries series)
        {
            this.series = series;
        }

        public int Count
        {
            get { return points.Count; }
        }

        public ChartPoint this[int index]
        {
            get { return points[index]; }
        }

        public int Add(double x, params double[] yValues)
        {
            return Add(new ChartPoint(x, yValues));
        }

        public int Add(ChartPoint point)
        {
            points.Add(point);
            series.OnChanged();
            return points.Count - 1;
        }

        public void RemoveAt(int index)
        {
            points.RemoveAt(index);
            series.OnChanged();
        }

        public void Clear()
        {
            points.Clear();
            series.OnChanged();
        }

        public IEnumerator<ChartPoint> GetEnumerator()
        {
            return points.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>How a series is drawn: its fill (whose BackColor is the line colour) and line width.</summary>
    public class ChartStyleInfo
    {
        private readonly ChartSeries series;
        private BrushInfo interior = new BrushInfo(System.Drawing.Color.Blue);

        internal ChartStyleInfo(ChartSeries series)
        {
            this.series = series;
        }

        public BrushInfo Interior
        {
            get { return interior; }
            set { interior = value ?? new BrushInfo(); series.OnChanged(); }
        }

        public ChartLineInfo Border { get; } = new ChartLineInfo();
    }
}

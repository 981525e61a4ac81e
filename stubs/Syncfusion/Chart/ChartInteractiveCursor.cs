// Stands in for Syncfusion's ChartInteractiveCursor: a cross-hair on one point of a series that the user drags along it; and the area's list of them.
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartInteractiveCursor
    {
        public ChartInteractiveCursor(ChartSeries series, Color color)
        {
            Series = series;
            Color = color;
            PointIndex = -1;
        }

        public ChartSeries Series { get; }

        public Color Color { get; set; }

        /// <summary>Index of the series point the cursor stands on; -1 until placed.</summary>
        internal int PointIndex { get; set; }

        internal bool MovesHorizontally { get; private set; } = true;

        /// <summary>Whether the user may drag the cursor along the series.</summary>
        public void HorizontalMove(bool value)
        {
            MovesHorizontally = value;
        }
    }

    public class ChartAreaCursorCollection : IEnumerable<ChartInteractiveCursor>
    {
        private readonly List<ChartInteractiveCursor> cursors = new List<ChartInteractiveCursor>();
        private readonly ChartControl chart;

        internal ChartAreaCursorCollection(ChartControl chart)
        {
            this.chart = chart;
        }

        public int Count
        {
            get { return cursors.Count; }
        }

        public void Add(ChartInteractiveCursor cursor)
        {
            cursors.Add(cursor);
            chart.Invalidate();
        }

        public void Remove(ChartInteractiveCursor cursor)
        {
            cursors.Remove(cursor);
            chart.Invalidate();
        }

        internal void RemoveOf(ChartSeries series)
        {
            cursors.RemoveAll(c => c.Series == series);
        }

        public IEnumerator<ChartInteractiveCursor> GetEnumerator()
        {
            return cursors.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

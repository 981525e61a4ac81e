// Stands in for Syncfusion's series and axis collections of a chart: adding or removing one redraws the chart.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartSeriesCollection : IEnumerable<ChartSeries>
    {
        private readonly List<ChartSeries> items = new List<ChartSeries>();
        private readonly ChartControl chart;

        internal ChartSeriesCollection(ChartControl chart)
        {
            this.chart = chart;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ChartSeries this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>The series of that name, or null.</summary>
        public ChartSeries this[string name]
        {
            get { return items.Find(s => s.Name == name); }
        }

        public int Add(ChartSeries series)
        {
            if (series.XAxis == null)
                series.XAxis = chart.PrimaryXAxis;
            if (series.YAxis == null)
                series.YAxis = chart.PrimaryYAxis;
            series.Changed += chart.OnContentChanged;
            items.Add(series);
            chart.OnContentChanged(this, EventArgs.Empty);
            return items.Count - 1;
        }

        public void Remove(ChartSeries series)
        {
            if (series == null || !items.Remove(series))
                return;
            series.Changed -= chart.OnContentChanged;
            chart.ChartArea.InteractiveCursors.RemoveOf(series);
            chart.OnContentChanged(this, EventArgs.Empty);
        }

        public int IndexOf(ChartSeries series)
        {
            return items.IndexOf(series);
        }

        public IEnumerator<ChartSeries> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ChartAxisCollection : IEnumerable<ChartAxis>
    {
        private readonly List<ChartAxis> items = new List<ChartAxis>();
        private readonly ChartControl chart;

        internal ChartAxisCollection(ChartControl chart)
        {
            this.chart = chart;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public ChartAxis this[int index]
        {
            get { return items[index]; }
        }

        public int Add(ChartAxis axis)
        {
            axis.Chart = chart;
            items.Add(axis);
            chart.OnContentChanged(this, EventArgs.Empty);
            return items.Count - 1;
        }

        public void Remove(ChartAxis axis)
        {
            if (items.Remove(axis))
                chart.OnContentChanged(this, EventArgs.Empty);
        }

        public IEnumerator<ChartAxis> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The data side of a chart: its series.</summary>
    public class ChartModel
    {
        internal ChartModel(ChartSeriesCollection series)
        {
            Series = series;
        }

        public ChartSeriesCollection Series { get; }
    }
}

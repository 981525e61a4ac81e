// Stands in for the event arguments and handlers of Syncfusion's chart: axis label formatting and clicks on chart regions.
using System;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public delegate void ChartFormatAxisLabelEventHandler(object sender, ChartFormatAxisLabelEventArgs e);

    public delegate void ChartRegionMouseEventHandler(object sender, ChartRegionMouseEventArgs e);

    /// <summary>Asks for the text of one axis label; a handler sets Label and Handled.</summary>
    public class ChartFormatAxisLabelEventArgs : EventArgs
    {
        public ChartFormatAxisLabelEventArgs(ChartAxis axis, double value, string label)
        {
            Axis = axis;
            Value = value;
            Label = label;
        }

        public ChartAxis Axis { get; }

        public ChartOrientation AxisOrientation
        {
            get { return Axis.Orientation; }
        }

        public double Value { get; }

        public string Label { get; set; }

        public bool Handled { get; set; }
    }

    public class ChartRegionMouseEventArgs : EventArgs
    {
        public ChartRegionMouseEventArgs(ChartRegion region, Point point)
        {
            Region = region;
            Point = point;
        }

        public ChartRegion Region { get; }

        public Point Point { get; }
    }
}

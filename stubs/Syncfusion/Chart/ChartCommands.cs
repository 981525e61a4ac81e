// Stands in for Syncfusion's ChartCommand and ChartCommands: zoom in, zoom out and reset zoom on the axes whose zooming is enabled.
using System;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartCommand
    {
        private readonly Action<ChartControl> action;

        internal ChartCommand(Action<ChartControl> action)
        {
            this.action = action;
        }

        public void Execute(ChartControl chart, string parameter)
        {
            action(chart);
        }
    }

    public static class ChartCommands
    {
        public static readonly ChartCommand ZoomIn = new ChartCommand(c => c.ZoomBy(0.5));

        public static readonly ChartCommand ZoomOut = new ChartCommand(c => c.ZoomBy(2));

        public static readonly ChartCommand ResetZooming = new ChartCommand(c => c.ZoomBy(double.PositiveInfinity));
    }
}

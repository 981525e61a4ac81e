// Stands in for Syncfusion's ChartLegend: the box naming each visible series beside a sample of its colour.
using System.Drawing;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartLegend
    {
        public BrushInfo BackInterior { get; set; } = new BrushInfo(Color.White);

        public Font Font { get; set; } = SystemFonts.DefaultFont;

        public Size ItemsSize { get; set; } = new Size(12, 12);

        /// <summary>Top-left corner in the chart; when empty the legend stands at the plot area's top right.</summary>
        public Point Location { get; set; }

        public ChartLegendRepresentationType RepresentationType { get; set; } = ChartLegendRepresentationType.Rectangle;

        public int Spacing { get; set; } = 4;

        public bool TabStop { get; set; }

        public bool Visible { get; set; } = true;
    }
}

// Stands in for Syncfusion's ChartLineInfo: colour, width and dash style of an axis or grid line.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartLineInfo
    {
        public Color ForeColor { get; set; } = Color.Black;

        public float Width { get; set; } = 1f;

        public DashStyle DashStyle { get; set; } = DashStyle.Solid;

        internal Pen CreatePen()
        {
            return new Pen(ForeColor, Width) { DashStyle = DashStyle };
        }
    }
}

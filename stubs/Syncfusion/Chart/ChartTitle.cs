// Stands in for Syncfusion's ChartTitle: the text drawn above the plot area.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartTitle
    {
        public string Name { get; set; }

        public string Text { get; set; } = string.Empty;

        public Font Font { get; set; } = SystemFonts.CaptionFont;
    }
}

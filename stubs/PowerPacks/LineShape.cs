// Stands in for the VisualBasic PowerPacks LineShape (not served by NuGet): a straight line from (X1, Y1) to (X2, Y2).
using System.Drawing;

namespace Microsoft.VisualBasic.PowerPacks
{
    public class LineShape : Shape
    {
        // The end points, set by the designer's resources (lineShape1.X1 ...).
        public int X1 { get; set; }

        public int Y1 { get; set; }

        public int X2 { get; set; }

        public int Y2 { get; set; }

        internal override void Draw(Graphics graphics, Pen pen)
        {
            graphics.DrawLine(pen, X1, Y1, X2, Y2);
        }
    }
}

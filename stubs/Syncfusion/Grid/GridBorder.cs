// Stands in for Syncfusion's GridBorder and GridBordersInfo: the lines a cell draws on its sides.
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridBorder
    {
        public GridBorder(GridBorderStyle style, Color color, GridBorderWeight weight)
        {
            Style = style;
            Color = color;
            Weight = weight;
        }

        public GridBorderStyle Style { get; }

        public Color Color { get; }

        public GridBorderWeight Weight { get; }

        internal void Draw(Graphics g, Point from, Point to)
        {
            using (Pen pen = new Pen(Color, (int)Weight))
                g.DrawLine(pen, from, to);
        }
    }

    /// <summary>
    /// This stub has only the left and right sides, so top and bottom borders are never drawn.
    /// Syncfusion's GridBordersInfo also has Top, Bottom and All.
    /// </summary>
    public class GridBordersInfo
    {
        public GridBorder Left { get; set; }

        public GridBorder Right { get; set; }

        internal void Draw(Graphics g, Rectangle r)
        {
            Left?.Draw(g, new Point(r.Left, r.Top), new Point(r.Left, r.Bottom - 1));
            Right?.Draw(g, new Point(r.Right - 1, r.Top), new Point(r.Right - 1, r.Bottom - 1));
        }
    }
}

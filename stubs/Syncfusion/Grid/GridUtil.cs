// Stands in for Syncfusion's GridUtil: small layout and value helpers used by cell renderers.
using System;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public static class GridUtil
    {
        /// <summary>A rectangle of that size centred in the given one.</summary>
        public static Rectangle CenterInRect(Rectangle rect, Size size)
        {
            return new Rectangle(rect.X + (rect.Width - size.Width) / 2, rect.Y + (rect.Height - size.Height) / 2, size.Width, size.Height);
        }

        /// <summary>Moves the left edge right by dx, keeping the right edge.</summary>
        public static void OffsetLeft(ref Rectangle rect, int dx)
        {
            rect.X += dx;
            rect.Width -= dx;
        }

        public static bool IsEmpty(object value)
        {
            return value == null || value == DBNull.Value || value.ToString().Length == 0;
        }
    }
}

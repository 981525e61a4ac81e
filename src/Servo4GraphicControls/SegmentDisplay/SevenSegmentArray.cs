/*
 * Draws a row of seven-segment digits. OnPaint splits the width into ArrayCount equal cells,
 * insets each cell by ElementPadding and hands it to DrawDigit with the matching Value entry.
 * DrawDigit lays out eight rectangles from the cell height and ElementWidth, slants them by
 * ItalicFactor, and fills each in the light or dark colour according to one bit of the pattern.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Servo4GraphicControls.SegmentDisplay
{
    /// <summary>
    /// Row of seven-segment digits. Value holds one segment pattern per digit, left to right:
    /// bits 0 to 6 light the segments a to g (a top, then clockwise, g the middle bar) and bit 7
    /// the decimal point. Digits without a pattern stay dark.
    /// </summary>
    public class SevenSegmentArray : Control
    {
        #region FIELDS

        private int arrayCount = 4;
        /// <summary>
        /// Never null, because the Value setter turns null into an empty array.
        /// </summary>
        private int[] value = new int[0];
        private Color colorBackground = Color.DarkGray;
        private Color colorDark = Color.DimGray;
        private Color colorLight = Color.Red;
        private Padding elementPadding = new Padding(4);
        private int elementWidth = 10;
        private float italicFactor;

        #endregion
        #region CLASS CONSTRUCTION

        public SevenSegmentArray()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        #endregion
        #region PROPERTY

        [DefaultValue(4)]
        public int ArrayCount
        {
            get { return arrayCount; }
            // At least one digit, so the cell width division never divides by zero.
            set { arrayCount = Math.Max(1, value); Invalidate(); }
        }

        [Browsable(false)]
        public int[] Value
        {
            get { return value; }
            set { this.value = value ?? new int[0]; Invalidate(); }
        }

        public Color ColorBackground
        {
            get { return colorBackground; }
            set { colorBackground = value; Invalidate(); }
        }

        public Color ColorDark
        {
            get { return colorDark; }
            set { colorDark = value; Invalidate(); }
        }

        public Color ColorLight
        {
            get { return colorLight; }
            set { colorLight = value; Invalidate(); }
        }

        public Padding ElementPadding
        {
            get { return elementPadding; }
            set { elementPadding = value; Invalidate(); }
        }

        /// <summary>
        /// Thickness of a segment, in hundredths of the digit height.
        /// </summary>
        [DefaultValue(10)]
        public int ElementWidth
        {
            get { return elementWidth; }
            set { elementWidth = Math.Max(1, Math.Min(40, value)); Invalidate(); }
        }

        /// <summary>
        /// Horizontal shift of the digit top relative to its bottom, as a fraction of the height.
        /// </summary>
        public float ItalicFactor
        {
            get { return italicFactor; }
            set { italicFactor = value; Invalidate(); }
        }

        #endregion
        #region METHODS

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(colorBackground);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            // Each digit gets an equal share of the width: with Width 200 and 4 digits, a cell is
            // 50 wide before padding.
            float cellWidth = (float)Width / arrayCount;
            for (int i = 0; i < arrayCount; i++)
            {
                // Padding is applied inside each cell: with padding 4 and Height 60, digit 1
                // starts at x 54 and is 42 by 52.
                RectangleF cell = new RectangleF(i * cellWidth + elementPadding.Left, elementPadding.Top,
                    cellWidth - elementPadding.Horizontal, Height - elementPadding.Vertical);
                // Cells that padding shrinks to nothing are skipped. Digits past the end of Value
                // draw with pattern 0, all dark, and extra entries are ignored.
                if (cell.Width > 0 && cell.Height > 0)
                    DrawDigit(e.Graphics, cell, i < value.Length ? value[i] : 0);
            }
        }

        private void DrawDigit(Graphics graphics, RectangleF cell, int pattern)
        {
            // Segment thickness comes from the height and is at least 1 pixel: a 52-high cell with
            // ElementWidth 10 gives 5.2.
            float t = Math.Max(1f, cell.Height * elementWidth / 100f);
            // A strip 1.5 thicknesses wide is kept on the right for the decimal point, so the
            // digit body is 42 minus 7.8, or 34.2 wide.
            float dp = t * 1.5f;
            float w = cell.Width - dp;
            float h = cell.Height;
            // The middle bar is centred 23.4 below the top for the 52-high cell, and the bottom
            // bar starts at 46.8.
            float l = cell.Left, top = cell.Top, mid = top + (h - t) / 2, bottom = top + h - t;
            // Vertical bars are (h - 3t)/2 high, 18.2 here, so b fills the gap from the top bar to
            // the middle bar and c from the middle bar to the bottom bar without gaps.
            RectangleF[] segments =
            {
                new RectangleF(l + t, top, w - 2 * t, t),                  // a
                new RectangleF(l + w - t, top + t, t, (h - 3 * t) / 2),    // b
                new RectangleF(l + w - t, mid + t, t, (h - 3 * t) / 2),    // c
                new RectangleF(l + t, bottom, w - 2 * t, t),               // d
                new RectangleF(l, mid + t, t, (h - 3 * t) / 2),            // e
                new RectangleF(l, top + t, t, (h - 3 * t) / 2),            // f
                new RectangleF(l + t, mid, w - 2 * t, t),                  // g
                new RectangleF(l + w + (dp - t) / 2, bottom, t, t)         // decimal point
            };
            using (Brush light = new SolidBrush(colorLight))
            using (Brush dark = new SolidBrush(colorDark))
            {
                for (int s = 0; s < segments.Length; s++)
                {
                    RectangleF r = segments[s];
                    // Each rectangle becomes a parallelogram: a point moves right by ItalicFactor
                    // times its height above the cell bottom. The cell's bottom edge stays put,
                    // and with factor 0.1 the top of a 52-high cell moves 5.2 pixels.
                    float shiftTop = italicFactor * (cell.Bottom - r.Top);
                    float shiftBottom = italicFactor * (cell.Bottom - r.Bottom);
                    PointF[] shape =
                    {
                        new PointF(r.Left + shiftTop, r.Top), new PointF(r.Right + shiftTop, r.Top),
                        new PointF(r.Right + shiftBottom, r.Bottom), new PointF(r.Left + shiftBottom, r.Bottom)
                    };
                    // Index s matches bit s, so pattern 0x06 lights b and c and 0x80 lights only
                    // the decimal point. Unlit segments are still drawn, in the dark colour.
                    graphics.FillPolygon((pattern & (1 << s)) != 0 ? light : dark, shape);
                }
            }
        }

        #endregion
    }
}

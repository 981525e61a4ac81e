// Stands in for Syncfusion's BrushInfo: a solid, gradient or hatched fill that the stand-in controls paint.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Drawing
{
    [Serializable]
    public class BrushInfo
    {
        private readonly Color[] colors;
        private readonly GradientStyle gradient;
        private readonly PatternStyle pattern;

        public BrushInfo() : this(Color.Empty)
        {
        }

        public BrushInfo(Color color)
        {
            colors = new[] { color };
        }

        public BrushInfo(GradientStyle style, Color color1, Color color2) : this(style, new[] { color1, color2 })
        {
        }

        public BrushInfo(GradientStyle style, Color[] colors)
        {
            gradient = style;
            this.colors = colors.Length > 0 ? (Color[])colors.Clone() : new[] { Color.Empty };
        }

        public BrushInfo(GradientStyle style, BrushInfoColorArrayList colors) : this(style, colors.ToArray())
        {
        }

        public BrushInfo(PatternStyle style, Color foreColor, Color backColor)
        {
            pattern = style;
            colors = new[] { backColor, foreColor };
        }

        /// <summary>The first (or only) colour of the fill.</summary>
        public Color BackColor
        {
            get { return colors[0]; }
        }

        internal bool IsEmpty
        {
            get { return colors.Length == 1 && colors[0].IsEmpty; }
        }

        /// <summary>Fills the rectangle with this brush; an empty brush leaves it as it is.</summary>
        internal void Fill(Graphics g, Rectangle rect)
        {
            if (IsEmpty || rect.Width <= 0 || rect.Height <= 0)
                return;
            using (Brush brush = CreateBrush(rect))
                g.FillRectangle(brush, rect);
        }

        internal Brush CreateBrush(Rectangle rect)
        {
            // Of the pattern styles, only LightUpwardDiagonal is hatched here. Any other
            // PatternStyle falls through to a solid fill in the back colour. Syncfusion's
            // BrushInfo hatches each of its pattern styles.
            if (pattern == PatternStyle.LightUpwardDiagonal)
                return new HatchBrush(HatchStyle.LightUpwardDiagonal, colors[1], colors[0]);
            if (gradient == GradientStyle.None || colors.Length < 2)
                return new SolidBrush(colors[0]);
            LinearGradientBrush brush = new LinearGradientBrush(rect, colors[0], colors[colors.Length - 1], Angle);
            if (colors.Length > 2)
            {
                ColorBlend blend = new ColorBlend(colors.Length);
                for (int i = 0; i < colors.Length; i++)
                {
                    blend.Colors[i] = colors[i];
                    blend.Positions[i] = (float)i / (colors.Length - 1);
                }
                brush.InterpolationColors = blend;
            }
            return brush;
        }

        private float Angle
        {
            get
            {
                // Only Vertical and the two diagonals get their own angle here. Any other
                // GradientStyle value, such as Syncfusion's path gradients, is drawn as a
                // horizontal linear blend at 0 degrees. Syncfusion's BrushInfo draws those along a
                // path.
                switch (gradient)
                {
                    case GradientStyle.Vertical: return 90f;
                    case GradientStyle.ForwardDiagonal: return 45f;
                    case GradientStyle.BackwardDiagonal: return 135f;
                    default: return 0f;
                }
            }
        }
    }
}

// Stands in for Syncfusion's GradientLabel: a Label painted over its BrushInfo, with a 3D border on the chosen sides.
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class GradientLabel : Label
    {
        private BrushInfo backgroundColor = new BrushInfo();
        private Border3DStyle borderStyle = Border3DStyle.Flat;
        private Border3DSide borderSides = 0;

        public GradientLabel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public BrushInfo BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value ?? new BrushInfo(); Invalidate(); }
        }

        public new Border3DStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Invalidate(); }
        }

        public Border3DSide BorderSides
        {
            get { return borderSides; }
            set { borderSides = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            backgroundColor.Fill(e.Graphics, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderSides != 0)
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, borderStyle, borderSides);
        }
    }
}

// Stands in for Syncfusion's GradientPanel: a Panel that fills itself with its BrushInfo and draws a border in BorderColor.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class GradientPanel : Panel, ISupportInitialize
    {
        private BrushInfo backgroundColor = new BrushInfo();
        private Color borderColor = SystemColors.ControlDark;
        private BorderStyle borderStyle = BorderStyle.None;
        private Border3DStyle border3DStyle = Border3DStyle.Flat;

        public GradientPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public BrushInfo BackgroundColor
        {
            get { return backgroundColor; }
            set { backgroundColor = value ?? new BrushInfo(); Invalidate(); }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        /// <summary>The border is drawn by the panel itself, in BorderColor (FixedSingle) or in Border3DStyle (Fixed3D).</summary>
        public new BorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Invalidate(); }
        }

        public Border3DStyle Border3DStyle
        {
            get { return border3DStyle; }
            set { border3DStyle = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            backgroundColor.Fill(e.Graphics, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle r = ClientRectangle;
            if (borderStyle == BorderStyle.FixedSingle)
                ControlPaint.DrawBorder(e.Graphics, r, borderColor, ButtonBorderStyle.Solid);
            else if (borderStyle == BorderStyle.Fixed3D)
                ControlPaint.DrawBorder3D(e.Graphics, r, border3DStyle);
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout(true);
        }
    }
}

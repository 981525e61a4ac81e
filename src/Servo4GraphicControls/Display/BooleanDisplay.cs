/*
 * Owner-drawn bit display whose fill colour and "1"/"0" text follow Value, with an orange frame
 * when Forced. A click only reports the requested new state through ValueClicked. Value changes
 * only when the owner sets it, and every property setter repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Servo4GraphicControls.Display
{
    /// <summary>
    /// Framed "1"/"0" display of a bit. A forced bit is drawn with a coloured frame; a click on a
    /// forceable display raises ValueClicked with the opposite of the shown value.
    /// </summary>
    public class BooleanDisplay : Control
    {
        #region FIELDS

        private bool value;
        private bool forced;
        private bool forceable;
        private int borderThickness = 1;
        private Font selectedFont;

        #endregion
        #region DELEGATE / EVENT

        public delegate void ValueClickedEvent(bool clickedValue);

        public event ValueClickedEvent ValueClicked;

        #endregion
        #region CLASS CONSTRUCTION

        public BooleanDisplay()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        #endregion
        #region PROPERTY

        [DefaultValue(1)]
        public int BorderThickness
        {
            get { return borderThickness; }
            set { borderThickness = Math.Max(0, value); Invalidate(); }
        }

        public Font SelectedFont
        {
            get { return selectedFont ?? Font; }
            set { selectedFont = value; Invalidate(); }
        }

        public bool Value
        {
            get { return value; }
            set { this.value = value; Invalidate(); }
        }

        public bool Forced
        {
            get { return forced; }
            set { forced = value; Invalidate(); }
        }

        public bool Forceable
        {
            get { return forceable; }
            // The hand cursor marks a display that can be clicked.
            set { forceable = value; Cursor = value ? Cursors.Hand : Cursors.Default; Invalidate(); }
        }

        #endregion
        #region METHODS

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Lime green for 1 and light gray for 0 fill the whole client area before the frame is
            // drawn over it.
            using (Brush fill = new SolidBrush(value ? Color.LimeGreen : Color.Gainsboro))
                e.Graphics.FillRectangle(fill, ClientRectangle);
            if (borderThickness > 0)
            {
                using (Pen pen = new Pen(forced ? Color.Orange : Color.Gray, borderThickness))
                {
                    // Inset by half the pen width because the pen is centred on the rectangle:
                    // thickness 2 gives an inset of 1.
                    float half = borderThickness / 2f;
                    e.Graphics.DrawRectangle(pen, half, half, Width - borderThickness, Height - borderThickness);
                }
            }
            TextRenderer.DrawText(e.Graphics, value ? "1" : "0", SelectedFont, ClientRectangle, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            // Requires forceable, enabled and a subscriber. The handler receives the opposite of
            // the shown value, for example false while 1 is shown.
            if (forceable && Enabled && ValueClicked != null)
                ValueClicked(!value);
        }

        #endregion
    }
}

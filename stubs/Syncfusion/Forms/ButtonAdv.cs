// Stands in for Syncfusion's ButtonAdv: a Button with state flags; a push button toggles its pushed state per click, a Repeat button clicks while held.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace Syncfusion.Windows.Forms
{
    public class ButtonAdv : Button
    {
        private ButtonAdvState state = ButtonAdvState.Default;
        private ButtonAdvBorderStyle borderStyleAdv = ButtonAdvBorderStyle.Solid;

        /// <summary>Raised (with this button as sender) each time State changes.</summary>
        public event EventHandler ButtonChanged;

        [DefaultValue(ButtonAdvState.Default)]
        public ButtonAdvState State
        {
            get { return state; }
            set
            {
                if (state == value)
                    return;
                state = value;
                Invalidate();
                ButtonChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>When set, each click toggles the Pressed flag, as a two-state button.</summary>
        public bool PushButton { get; set; }

        public ButtonAdvBorderStyle BorderStyleAdv
        {
            get { return borderStyleAdv; }
            set { borderStyleAdv = value; Invalidate(); }
        }

        public ButtonAppearance Appearance { get; set; }

        /// <summary>Repeat raises Click every 100 ms after a 400 ms hold; the other kinds click once.</summary>
        public ButtonTypes ButtonType { get; set; }

        public bool UseVisualStyle { get; set; }

        public bool KeepFocusRectangle { get; set; }

        public Office2007Theme Office2007ColorScheme { get; set; }

        public Color ComboEditBackColor { get; set; }

        internal bool IsPressed
        {
            get { return (state & ButtonAdvState.Pressed) == ButtonAdvState.Pressed; }
        }

        private Timer repeatTimer;
        /// <summary>The state when the mouse pressed the button, which a push button's click toggles.</summary>
        private ButtonAdvState? stateAtPress;

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            stateAtPress = state;
            base.OnMouseDown(mevent);
            if (ButtonType != ButtonTypes.Repeat || mevent.Button != MouseButtons.Left)
                return;
            if (repeatTimer == null)
            {
                repeatTimer = new Timer();
                repeatTimer.Tick += (s, e) => { repeatTimer.Interval = 100; OnClick(EventArgs.Empty); };
            }
            repeatTimer.Interval = 400;
            repeatTimer.Start();
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            repeatTimer?.Stop();
            base.OnMouseUp(mevent);
            stateAtPress = null;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            repeatTimer?.Stop();
            base.OnMouseLeave(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                repeatTimer?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// A push button's click toggles its pushed state from the one it had when pressed (the
        /// look that a derived button gives itself while held down aside): Pressed, and Hot, the
        /// flag in which some callers keep the pushed state.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            const ButtonAdvState pushed = ButtonAdvState.Pressed | ButtonAdvState.Hot;
            if (PushButton)
                State = (state & ~pushed) | (((stateAtPress ?? state) ^ pushed) & pushed);
            base.OnClick(e);
        }

        private bool captionDrawnHere;

        /// <summary>Empty while the button's face is painted when this class draws the caption itself.</summary>
        public override string Text
        {
            get { return captionDrawnHere ? string.Empty : base.Text; }
            set { base.Text = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = ClientRectangle;
            // Mono's button leaves out or shifts a caption taller than its content area (the client
            // area less 4 pixels a side and the padding); ButtonAdv draws it centred all the same.
            string caption = base.Text;
            bool drawCaption = TextRenderer.MeasureText(caption, Font).Height > r.Height - 8 - Padding.Vertical;
            captionDrawnHere = drawCaption;
            try
            {
                base.OnPaint(e);
            }
            finally
            {
                captionDrawnHere = false;
            }
            if (drawCaption)
                TextRenderer.DrawText(e.Graphics, caption, Font, r, Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
            if (IsPressed)
            {
                using (Brush shade = new SolidBrush(Color.FromArgb(60, Color.Black)))
                    e.Graphics.FillRectangle(shade, r);
                ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Sunken);
            }
            else if (borderStyleAdv == ButtonAdvBorderStyle.Dotted)
                ControlPaint.DrawBorder(e.Graphics, r, SystemColors.ControlDark, ButtonBorderStyle.Dotted);
            else if (borderStyleAdv == ButtonAdvBorderStyle.Out)
                ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.Raised);
            else if (borderStyleAdv == ButtonAdvBorderStyle.Sunken || borderStyleAdv == ButtonAdvBorderStyle.FixedSingleSunken)
                ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.SunkenOuter);
        }
    }
}

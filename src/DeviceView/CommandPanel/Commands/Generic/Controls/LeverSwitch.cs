/*
 * A check box drawn as a lever picture: checked shows the lever up and unchecked shows it down.
 * Each position has an enabled and a disabled picture, held in a LeverStateBitmaps instance built
 * from the project resources. Painting first copies the parent's background and foreground under
 * the control so it looks transparent. It then draws the chosen picture at the top-left corner
 * and, when the control is focused, a focus rectangle. Paint entry points move themselves onto the
 * control's thread with Invoke when called from another thread. With AutoSize on, the control
 * sizes itself to the current lever picture plus padding.
 */
using System;
using System.Windows.Forms;

using DeviceView.CommandPanel.Properties;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace DeviceView.CommandPanel.Commands.Generic.Controls
{
    public class LeverSwitch
        : CheckBox
    {
        /// <summary>
        /// Holds references to the four lever pictures as given and picks one from a position flag
        /// and an enabled flag.
        /// </summary>
        protected class LeverStateBitmaps
        {
            private readonly Bitmap bitmapUpEnabled;
            private readonly Bitmap bitmapUpDisabled;

            private readonly Bitmap bitmapDownEnabled;
            private readonly Bitmap bitmapDownDisabled;

            /// <summary>
            /// Arguments come in the order down-disabled, down-enabled, up-disabled, up-enabled,
            /// which differs from the field order; swapping two of them shows the wrong picture.
            /// </summary>
            public LeverStateBitmaps(

                Bitmap bitmapDownDisabled,

                Bitmap bitmapDownEnabled,

                Bitmap bitmapUpDisabled,

                Bitmap bitmapUpEnabled

            )
            {
                this.bitmapDownDisabled = bitmapDownDisabled;
                this.bitmapDownEnabled = bitmapDownEnabled;

                this.bitmapUpDisabled = bitmapUpDisabled;
                this.bitmapUpEnabled = bitmapUpEnabled;
            }

            /// <summary>
            /// Selects by position first, then by enabled state; for example, up = true and enabled
            /// = false returns the up-disabled picture.
            /// </summary>
            public Bitmap GetBitmap(bool up, bool enabled)
            {
                Bitmap result = null;
                if (up)
                {
                    result = GetUpBitmap(enabled);
                }
                else
                {
                    result = GetDownBitmap(enabled);
                }

                return result;
            }

            public Bitmap GetUpBitmap(bool enabled)
            {
                Bitmap result = null;
                if (enabled)
                {
                    result = bitmapUpEnabled;
                }
                else
                {
                    result = bitmapUpDisabled;
                }

                return result;
            }

            public Bitmap BitmapUpEnabled
            {
                get
                {
                    return bitmapUpEnabled;
                }
            }

            public Bitmap BitmapUpDisabled
            {
                get
                {
                    return bitmapUpDisabled;
                }
            }

            public Bitmap GetDownBitmap(bool enabled)
            {
                Bitmap result = null;
                if (enabled)
                {
                    result = bitmapDownEnabled;
                }
                else
                {
                    result = bitmapDownDisabled;
                }

                return result;
            }

            public Bitmap BitmapDownEnabled
            {
                get
                {
                    return bitmapDownEnabled;
                }
            }

            public Bitmap BitmapDownDisabled
            {
                get
                {
                    return bitmapDownDisabled;
                }
            }
        }

        private readonly LeverStateBitmaps stateBitmaps;

        public LeverSwitch()
        {
            InitializeComponent();

            // Resources are passed in the down-disabled, down-enabled, up-disabled, up-enabled
            // order the constructor expects.
            stateBitmaps = new LeverStateBitmaps(
                DeviceView.CommandPanel.Properties.Resources.DisabledDownLever,

                DeviceView.CommandPanel.Properties.Resources.EnabledDownLever,

                DeviceView.CommandPanel.Properties.Resources.DisabledUpLever,

                DeviceView.CommandPanel.Properties.Resources.EnabledUpLever
            );

            // With AutoSize on, the size comes from GetPreferredSize, i.e. the current lever
            // picture plus padding, rather than the designer size set in InitializeComponent.
            this.AutoSize = true;

            this.DoubleBuffered = true;

            // UserPaint hands all drawing to OnPaint and OnPaintBackground, and ResizeRedraw
            // repaints on every resize. The double-buffer flags draw off-screen to avoid flicker.
            this.SetStyle(
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer,
                true
            );
            // Clearing Opaque keeps the background pass running, so the parent's image can be
            // painted behind the lever.
            this.SetStyle(
                ControlStyles.Opaque,
                false
            );
        }

        protected LeverStateBitmaps StateBitmaps
        {
            get
            {
                return stateBitmaps;
            }
        }

        protected override void OnPaint(PaintEventArgs eventArguments)
        {
            // Invoke reruns this method synchronously on the control's thread, and the return
            // skips drawing on the calling thread.
            if (this.InvokeRequired)
            {
                this.Invoke(
                    new OnPaintDelegate(OnPaint),
                    eventArguments
                );
                return;
            }

            // The parent's image is drawn first so the transparent parts of the lever picture show
            // what lies behind the control.
            PaintTransparentBackground(eventArguments.Graphics, this.ClientRectangle);

            // Checked maps to the up position. The picture is drawn at its own size from the
            // origin and is not scaled to the client area.
            Bitmap stateImage = StateBitmaps.GetBitmap(Checked, this.Enabled);
            eventArguments.Graphics.DrawImage(
                stateImage,
                0,
                0,
                stateImage.Width,
                stateImage.Height
            );

            // The focus rectangle is drawn only when the control has focus and focus cues are to
            // be shown.
            if ((this.Focused) && (this.ShowFocusCues))
            {
                ControlPaint.DrawFocusRectangle(eventArguments.Graphics, this.ClientRectangle);
            }
        }

        protected override void OnClick(EventArgs eventArguments)
        {
            // With AutoCheck on, the base CheckBox click toggles Checked; Refresh then repaints at
            // once so the lever picture matches the new state.
            base.OnClick(eventArguments);

            this.Refresh();
        }

        protected override void OnEnabledChanged(EventArgs eventArguments)
        {
            base.OnEnabledChanged(eventArguments);

            // Refresh redraws immediately so the enabled or disabled picture is shown.
            this.Refresh();
        }

        protected override void OnPaintBackground(PaintEventArgs eventArguments)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(
                    new OnPaintBackgroundDelegate(OnPaintBackground),
                    eventArguments
                );
                return;
            }

            if (this.DesignMode)
            {
                // Fancy panel backcolor for design time so we can see what we are doing
                LinearGradientBrush backColorBrush = new LinearGradientBrush(
                    this.Bounds,

                    SystemColors.ControlLightLight,

                    SystemColors.ControlLight,

                    LinearGradientMode.Vertical
                );
                eventArguments.Graphics.FillRectangle(backColorBrush, this.Bounds);
                backColorBrush.Dispose();
            }
            else
            {
                // At run time the background is the parent's own painting, as at the start of
                // OnPaint.
                PaintTransparentBackground(eventArguments.Graphics, this.ClientRectangle);
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Uses the picture for the current Checked and Enabled state; if the pictures differ
            // in size, the preferred size changes with the state.
            Bitmap stateImage = StateBitmaps.GetBitmap(Checked, this.Enabled);

            Size imageSize = new Size(
                stateImage.Width,
                stateImage.Height
            );

            // Example: a 25 x 71 picture with 2 pixels of padding on every side gives 29 x 75.
            return imageSize + this.Padding.Size;
        }

        /// <summary>
        /// Delegates that Invoke uses to re-enter the painting methods on the control's thread.
        /// </summary>
        protected delegate void OnPaintBackgroundDelegate(PaintEventArgs eventArguments);
        protected delegate void OnPaintDelegate(PaintEventArgs eventArguments);

        protected delegate void PaintTransparentBackgroundDelegate(Graphics graphics, Rectangle clipRect);
        protected void PaintTransparentBackground(Graphics graphics, Rectangle clipRect)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(
                    new PaintTransparentBackgroundDelegate(PaintTransparentBackground),
                    graphics,
                    clipRect
                );
                return;
            }

            if (this.Parent != null)
            {
                // Moves clipRect into the parent's coordinates so the parent paints the area the
                // control covers.
                clipRect.Offset(this.Location);
                PaintEventArgs args = new PaintEventArgs(graphics, clipRect);

                GraphicsState state = graphics.Save();
                graphics.SmoothingMode = SmoothingMode.HighSpeed;
                try
                {
                    // Translating by the negative location makes the parent's drawing, done in
                    // parent coordinates, land at the control's origin; for a control at (10, 20),
                    // parent point (10, 20) lands on (0, 0).
                    graphics.TranslateTransform(-this.Location.X, -this.Location.Y);
                    // Both the parent's background and its own foreground are drawn, so anything
                    // the parent paints itself also shows behind the lever.
                    this.InvokePaintBackground(this.Parent, args);
                    this.InvokePaint(this.Parent, args);
                }
                finally
                {
                    // Restoring in finally puts back the transform and smoothing mode even if the
                    // parent's painting throws, so the lever picture is then drawn in control
                    // coordinates.
                    graphics.Restore(state);
                    clipRect.Offset(-this.Location.X, -this.Location.Y);
                }
            }
            else
            {
                // Without a parent there is nothing to copy, so the same vertical gradient as at
                // design time is painted.
                LinearGradientBrush backColorBrush;
                backColorBrush = new LinearGradientBrush(
                    this.Bounds,

                    SystemColors.ControlLightLight,

                    SystemColors.ControlLight,

                    LinearGradientMode.Vertical
                );
                graphics.FillRectangle(backColorBrush, this.Bounds);
                backColorBrush.Dispose();
            }
        }

        // IDisposable
        protected override void Dispose(bool disposing)
        {
            // Managed resources are released only on explicit disposal, and components only when
            // it is not null.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // LeverSwitch
            // 
            this.Name = "LeverSwitch";
            this.Size = new System.Drawing.Size(25, 71);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Container for designer-created components; Dispose checks it for null before releasing
        /// it.
        /// </summary>
        private IContainer components;

        #endregion
    }
}

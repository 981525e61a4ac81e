using System;
using System.Windows.Forms;
using System.Drawing;
using DeviceView.ControlPanel.Properties;

namespace DeviceView.ControlPanel.Controls
{
    /// <summary>
    /// Button switch state.
    /// </summary>
    public class LeverSwitch : CheckBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Bitmaps state.
        /// </summary>
        private readonly LeverStateBitmaps stateBitmaps;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Child components are disposed before the base control releases its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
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

        #endregion


        /// <summary>
        /// Construtor for class.
        /// </summary>
        public LeverSwitch()
        {
            InitializeComponent();

            // Sets the lever state bitmaps. 
            this.stateBitmaps = new LeverStateBitmaps(Resources.DisabledDownLever, Resources.EnabledDownLever,
                Resources.DisabledUpLever, Resources.EnabledUpLever);

            // GetPreferredSize sets the size, so with AutoSize the control takes the current lever
            // bitmap's size plus padding rather than the designer's 25 by 71.
            AutoSize = true;
            DoubleBuffered = true;
            // The control draws itself entirely. SupportsTransparentBackColor and clearing Opaque
            // below keep the background pass, which copies the parent's pixels so the bitmap's
            // transparent parts show the panel behind it.
            SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.Opaque, false);
        }

        /// <summary>
        /// Returns the lever state bitmaps.
        /// </summary>
        protected LeverStateBitmaps StateBitmaps
        {
            get
            {
                return stateBitmaps;
            }
        }

        /// <summary>
        /// Paint lever switch control according to event. 
        /// </summary>
        /// <param name="eventArguments">Paint event.</param>
        protected override void OnPaint(PaintEventArgs eventArguments)
        {
            // Painting may be requested off the UI thread. Invoke runs this same method on the
            // control's thread and blocks until it returns.
            if (this.InvokeRequired)
            {
                OnPaintDelegate d = new OnPaintDelegate(OnPaint);
                object[] args = { eventArguments };
                this.Invoke(d, args);
            }
            else
            {
                // The parent is painted first so the lever bitmap's transparent pixels show the
                // parent rather than stale content.
                PaintTransparentBackground(eventArguments.Graphics, ClientRectangle);

                Bitmap bitmap;
                // Checked is treated as the up position.
                bitmap = StateBitmaps.GetBitmap(Checked, Enabled);
                // The bitmap is drawn at its own size from the top-left corner, not stretched to
                // ClientRectangle and not inset by Padding.
                eventArguments.Graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);

                // The focus rectangle is drawn last so it sits on top of the lever.
                if (Focused && ShowFocusCues)
                {
                    ControlPaint.DrawFocusRectangle(eventArguments.Graphics, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Change looks when a new state is checked.
        /// </summary>
        /// <param name="eventArguments"></param>
        protected override void OnClick(EventArgs eventArguments)
        {
            // The base click toggles Checked first, then Refresh repaints synchronously so the new
            // lever position shows at once.
            base.OnClick(eventArguments);
            Refresh();
        }

        /// <summary>
        /// Change looks when enable state change.
        /// </summary>
        /// <param name="eventArguments"></param>
        protected override void OnEnabledChanged(EventArgs eventArguments)
        {
            // Enabled chooses between the enabled and disabled bitmaps, so the lever is redrawn as
            // soon as it changes.
            base.OnEnabledChanged(eventArguments);
            Refresh();
        }

        /// <summary>
        /// Paint lever switch background according to event.
        /// </summary>
        /// <param name="eventArguments">PaintEventArgs event.</param>
        protected override void OnPaintBackground(PaintEventArgs eventArguments)
        {
            if (this.InvokeRequired)
            {
                OnPaintBackgroundDelegate d = new OnPaintBackgroundDelegate(OnPaintBackground);
                object[] args = { eventArguments };
                this.Invoke(d, args);
            }
            else
            {
                // In the designer a vertical gradient is painted instead of the parent's content,
                // and the brush is disposed right after use.
                if (DesignMode)
                {
                    System.Drawing.Drawing2D.LinearGradientBrush lgb = new System.Drawing.Drawing2D.LinearGradientBrush(Bounds, SystemColors.ControlLightLight, SystemColors.ControlLight, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    eventArguments.Graphics.FillRectangle(lgb, Bounds);
                    lgb.Dispose();
                }
                else
                {
                    PaintTransparentBackground(eventArguments.Graphics, ClientRectangle);
                }
            }
        }

        /// <summary>
        /// So that the Anchor and Dock properties work.
        /// </summary>
        /// <param name="proposedSize"></param>
        /// <returns></returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            // The size follows the bitmap for the current Checked and Enabled state. For example,
            // a 25 by 71 bitmap with a Padding of 2 on every side gives 29 by 75.
            Bitmap bitmap = StateBitmaps.GetBitmap(Checked, Enabled);
            Size size = new Size(bitmap.Width, bitmap.Height);
            return size + Padding.Size;
        }

        /// <summary>
        /// Paint tranperent background.
        /// </summary>
        /// <param name="graphics">Graphics handle.</param>
        /// <param name="clipRect">Rectangle to draw.</param>
        protected void PaintTransparentBackground(Graphics graphics, Rectangle clipRect)
        {
            if (this.InvokeRequired)
            {
                PaintTransparentBackgroundDelegate d = new PaintTransparentBackgroundDelegate(PaintTransparentBackground);
                object[] args = { graphics, clipRect };
                this.Invoke(d, args);
            }
            else
            {
                if ((Parent != null))
                {
                    // clipRect is moved into the parent's coordinates. For a control at (40, 10),
                    // the client rectangle (0, 0, 25, 71) becomes (40, 10, 25, 71).
                    clipRect.Offset(Location);
                    PaintEventArgs e = new PaintEventArgs(graphics, clipRect);
                    System.Drawing.Drawing2D.GraphicsState state = graphics.Save();
                    graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                    try
                    {
                        // Shifting the origin by minus Location makes the parent's drawing at (40,
                        // 10) land on this control's (0, 0), so only the area under the control
                        // appears.
                        graphics.TranslateTransform(-Location.X, -Location.Y);
                        // Both the parent's background and its foreground are replayed, so
                        // anything the parent draws itself also shows through.
                        InvokePaintBackground(Parent, e);
                        InvokePaint(Parent, e);
                    }
                    finally
                    {
                        // The state is restored in finally so the translation and smoothing mode
                        // never carry over to the lever bitmap drawn afterwards, even if the
                        // parent's painting throws.
                        graphics.Restore(state);
                        clipRect.Offset(-Location.X, -Location.Y);
                    }
                }
                else
                {
                    // Without a parent there is nothing to show through, so the same gradient as
                    // in design mode is used.
                    System.Drawing.Drawing2D.LinearGradientBrush lgb = new System.Drawing.Drawing2D.LinearGradientBrush(Bounds, SystemColors.ControlLightLight, SystemColors.ControlLight, System.Drawing.Drawing2D.LinearGradientMode.Vertical);
                    graphics.FillRectangle(lgb, Bounds);
                    lgb.Dispose();
                }
            }
        }

        /// <summary>
        /// Handles bitmaps states.
        /// </summary>
        protected class LeverStateBitmaps
        {
            /// <summary>
            /// Bitmap in up and enabled state.
            /// </summary>
            private readonly Bitmap bitmapUpEnabled;

            /// <summary>
            /// Bitmap in up and disabled state.
            /// </summary>
            private readonly Bitmap bitmapUpDisabled;

            /// <summary>
            /// Bitmap in down and enabled state.
            /// </summary>
            private readonly Bitmap bitmapDownEnabled;

            /// <summary>
            /// Bitmap in down and disabled state.
            /// </summary>
            private readonly Bitmap bitmapDownDisabled;

            /// <summary>
            /// Construtor for lever bitmap.
            /// </summary>
            /// <param name="bitmapDownDisabled">Bitmap of lever down and disabled state.</param>
            /// <param name="bitmapDownEnabled">Bitmap of lever down and enabled state.</param>
            /// <param name="bitmapUpDisabled">Bitmap of lever up and disabled state.</param>
            /// <param name="bitmapUpEnabled">bitmap of lever up and enabled state.</param>
            public LeverStateBitmaps(Bitmap bitmapDownDisabled, Bitmap bitmapDownEnabled, Bitmap bitmapUpDisabled, Bitmap bitmapUpEnabled)
            {
                // The argument order is down-disabled, down-enabled, up-disabled, up-enabled. The
                // LeverSwitch constructor passes its resources in that order, so swapping them
                // swaps the pictures.
                this.bitmapDownDisabled = bitmapDownDisabled;
                this.bitmapDownEnabled = bitmapDownEnabled;
                this.bitmapUpDisabled = bitmapUpDisabled;
                this.bitmapUpEnabled = bitmapUpEnabled;
            }

            /// <summary>
            /// Returns correct bitmap according to state enabled or disabled and to positions.
            /// </summary>
            /// <param name="up">Up or down position.</param>
            /// <param name="enabled">Enabled or disabled state.</param>
            /// <returns>Bitmap.</returns>
            public Bitmap GetBitmap(bool up, bool enabled)
            {
                // Requested bitmap.
                Bitmap bitmap = null;

                // up receives the control's Checked value, so a checked switch selects the up
                // bitmaps.
                if (up)
                {
                    bitmap = GetUpBitmap(enabled);
                }
                else
                {
                    bitmap = GetDownBitmap(enabled);
                }
                return bitmap;
            }

            /// <summary>
            /// Returns correct bitmap in up position and according to state enabled or disabled.
            /// </summary>
            /// <param name="enabled">Enabled or disabled state.</param>
            /// <returns>Bitmap.</returns>
            public Bitmap GetUpBitmap(bool enabled)
            {
                // Requested bitmap.
                Bitmap bitmap = null;
                
                if (enabled)
                {
                    bitmap = bitmapUpEnabled;
                }
                else
                {
                    bitmap = bitmapUpDisabled;
                }
                
                return bitmap;
            }

            /// <summary>
            /// Enabled bitmap in up position.
            /// </summary>
            public Bitmap BitmapUpEnabled
            {
                get
                {
                    return bitmapUpEnabled;
                }
            }

            /// <summary>
            /// Disabled bitmap in up position.
            /// </summary>
            public Bitmap BitmapUpDisabled
            {
                get
                {
                    return bitmapUpDisabled;
                }
            }

            /// <summary>
            /// Returns correct bitmap in down position and according to state enabled or disabled.
            /// </summary>
            /// <param name="enabled">Enabled or disabled state.</param>
            /// <returns>Bitmap.</returns>
            public Bitmap GetDownBitmap(bool enabled)
            {
                // Requested bitmap.
                Bitmap bitmap = null;
                
                if (enabled)
                {
                    bitmap = bitmapDownEnabled;
                }
                else
                {
                    bitmap = bitmapDownDisabled;
                }

                return bitmap;
            }

            /// <summary>
            /// Enabled bitmap in down position.
            /// </summary>
            public Bitmap BitmapDownEnabled
            {
                get
                {
                    return bitmapDownEnabled;
                }
            }

            /// <summary>
            /// Disabled bitmap in down position.
            /// </summary>
            public Bitmap BitmapDownDisabled
            {
                get
                {
                    return bitmapDownDisabled;
                }
            }

        }

        /// <summary>
        /// On paint delegate.
        /// </summary>
        /// <param name="eventArguments">Arguments for Paint event.</param>
        protected delegate void OnPaintDelegate(PaintEventArgs eventArguments);
        /// <summary>
        /// On paint background delegate.
        /// </summary>
        /// <param name="eventArguments">Arguments for PaintBackGround event.</param>
        protected delegate void OnPaintBackgroundDelegate(PaintEventArgs eventArguments);
        /// <summary>
        /// On paint transparent background.
        /// </summary>
        /// <param name="graphics">Graphics handle.</param>
        /// <param name="clipRect">Rectangle to draw.</param>
        protected delegate void PaintTransparentBackgroundDelegate(Graphics graphics, Rectangle clipRect);
    }
}

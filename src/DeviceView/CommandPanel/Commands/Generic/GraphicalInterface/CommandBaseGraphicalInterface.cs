/*
 * A WinForms user control that frames every command: a title bar docked at the top, with a picture
 * box on its left, and a panel filling the rest for the derived interface's controls. The title,
 * colour and picture setters check InvokeRequired and call themselves again on the UI thread
 * through Invoke, which waits. Enabled and Visible use BeginInvoke instead. While
 * TitlePictureAutoUpdate is on, changing either command picture, the flag itself or the Enabled
 * state calls the overridable UpdateTitlePicture.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic.GraphicalInterface
{
    /// <summary>
    /// Base of the commands' graphical parts: a title bar (title picture and title text) above
    /// ControlsPanel, where each derived interface puts its own controls. Setters coming from
    /// another thread are passed to the UI thread.
    /// </summary>
    public class CommandBaseGraphicalInterface : UserControl, ICommandBaseGraphicalInterface
    {
        #region Delegates
        public delegate void SetColorDelegate(Color color);
        public delegate void SetBoolDelegate(bool value);
        public delegate void SetBoolSenderDelegate(object sender, bool value);
        public delegate void SetTextDelegate(string text);
        public delegate void SetTextSenderDelegate(object sender, string text);
        public delegate void SetVoidDelegate();
        #endregion

        #region Variables
        /// <summary>
        /// Also the picture box width, so the title picture sits in a square as high as the bar.
        /// </summary>
        private const int _TitleHeight = 23;
        private const int _DefaultWidth = 160;
        private const int _DefaultHeight = 108;

        private readonly Panel titlePanel;
        private readonly Label titleLabel;
        private readonly PictureBox titlePictureBox;
        private readonly Panel controlsPanel;

        private Image commandEnabledTitlePicture;
        private Image commandDisabledTitlePicture;
        private bool titlePictureAutoUpdate;
        private bool titlePictureVisible;
        /// <summary>
        /// Field initializers run before the base UserControl constructor, so DefaultSize already
        /// holds this value when that constructor reads it.
        /// </summary>
        private Size defaultSize = new Size(_DefaultWidth, _DefaultHeight);
        #endregion

        public CommandBaseGraphicalInterface()
        {
            titleLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Name = "titleLabel" };
            // Hidden until TitlePictureVisible is set to true.
            titlePictureBox = new PictureBox { Dock = DockStyle.Left, Width = _TitleHeight, SizeMode = PictureBoxSizeMode.Zoom, Visible = false, Name = "titlePictureBox" };
            titlePanel = new Panel { Dock = DockStyle.Top, Height = _TitleHeight, Name = "titlePanel" };
            titlePanel.Controls.Add(titleLabel);
            // Docking places the last added child first, so the picture box takes the left edge
            // and the label fills what is left.
            titlePanel.Controls.Add(titlePictureBox);
            controlsPanel = new Panel { Dock = DockStyle.Fill, Name = "ControlsPanel" };

            SuspendLayout();
            Controls.Add(controlsPanel);
            // For the same reason the title panel is docked to the top first, and ControlsPanel
            // fills the space under it.
            Controls.Add(titlePanel);
            // The two pixels of padding keep the docked panels inside the single border.
            Padding = new Padding(2);
            BorderStyle = BorderStyle.FixedSingle;
            Size = defaultSize;
            // Laid out now, so that the controls a derived interface anchors in ControlsPanel keep
            // their distances to its real size, not to a new panel's default size.
            ResumeLayout(true);
        }

        /// <summary>
        /// The panel below the title that holds the derived interface's controls.
        /// </summary>
        protected Panel ControlsPanel
        {
            get { return controlsPanel; }
        }

        protected override Size DefaultSize
        {
            get { return defaultSize; }
        }

        /// <summary>
        /// Sets the size the control starts with and its current size.
        /// </summary>
        protected void SetDefaultAndCurrentSize(int width, int height)
        {
            // Changes the value that DefaultSize returns, not only the current Size.
            defaultSize = new Size(width, height);
            Size = defaultSize;
        }

        #region ICommandBaseGraphicalInterface
        public virtual Color TitleBackColor
        {
            get { return titlePanel.BackColor; }
            set { SetTitleBackColor(value); }
        }

        public virtual Color TitleForeColor
        {
            get { return titleLabel.ForeColor; }
            set { SetTitleForeColor(value); }
        }

        public virtual bool TitlePictureVisible
        {
            // Returns the stored flag, not titlePictureBox.Visible, which reads false while any
            // parent is hidden.
            get { return titlePictureVisible; }
            set
            {
                titlePictureVisible = value;
                SetTitlePictureVisible(value);
            }
        }

        public virtual Image TitlePicture
        {
            get { return titlePictureBox.Image; }
            set { SetTitlePicture(value); }
        }

        public virtual Image CommandEnabledTitlePicture
        {
            get { return commandEnabledTitlePicture; }
            set
            {
                // The new picture is shown at once only while auto-update is on; otherwise it
                // waits for UpdateTitlePicture.
                commandEnabledTitlePicture = value;
                AutoUpdateTitlePicture();
            }
        }

        public virtual Image CommandDisabledTitlePicture
        {
            get { return commandDisabledTitlePicture; }
            set
            {
                commandDisabledTitlePicture = value;
                AutoUpdateTitlePicture();
            }
        }

        /// <summary>
        /// While true, the title picture is computed again on each change of the interface.
        /// </summary>
        public virtual bool TitlePictureAutoUpdate
        {
            get { return titlePictureAutoUpdate; }
            set
            {
                // Turning the flag on refreshes the picture at once; turning it off leaves the
                // current picture in place.
                titlePictureAutoUpdate = value;
                AutoUpdateTitlePicture();
            }
        }

        public virtual string Title
        {
            get { return titleLabel.Text; }
            set { SetTitle(value); }
        }

        Control ICommandBaseGraphicalInterface.Control
        {
            get { return this; }
        }

        public virtual void Initialize()
        {
        }

        public virtual void Release()
        {
        }
        #endregion

        #region Title picture
        /// <summary>
        /// Shows the enabled or the disabled command picture; derived interfaces compute theirs
        /// from their own state.
        /// </summary>
        public virtual void UpdateTitlePicture()
        {
            // Enabled here is the hiding property below, which reads base.Enabled.
            TitlePicture = Enabled ? CommandEnabledTitlePicture : CommandDisabledTitlePicture;
        }

        protected void AutoUpdateTitlePicture()
        {
            if (TitlePictureAutoUpdate)
            {
                UpdateTitlePicture();
            }
        }

        protected override void OnEnabledChanged(System.EventArgs e)
        {
            base.OnEnabledChanged(e);
            // This runs on the UI thread after the Enabled setter, including a setter posted by
            // BeginInvoke, so the picture follows the state.
            AutoUpdateTitlePicture();
        }
        #endregion

        #region Thread-safe setters
        /// <summary>
        /// Enabled and Visible, which the commands set from the command service's thread, are
        /// passed to the UI thread without waiting for it.
        /// </summary>
        public new bool Enabled
        {
            get { return base.Enabled; }
            set
            {
                if (InvokeRequired)
                {
                    // BeginInvoke returns before the UI thread applies the value, so a read
                    // straight after, from the calling thread, can still see the old state.
                    BeginInvoke(new SetBoolDelegate(enabled => base.Enabled = enabled), value);
                    return;
                }
                // The new modifier only hides the base member: a caller that holds this control as
                // a Control sets base.Enabled directly and is not passed to the UI thread.
                base.Enabled = value;
            }
        }

        public new bool Visible
        {
            get { return base.Visible; }
            set
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new SetBoolDelegate(visible => base.Visible = visible), value);
                    return;
                }
                base.Visible = value;
            }
        }

        private void SetTitle(string title)
        {
            if (InvokeRequired)
            {
                // Invoke waits until the UI thread has set the text, so the title is in place when
                // the setter returns.
                Invoke(new SetTextDelegate(SetTitle), title);
                return;
            }
            titleLabel.Text = title;
        }

        private void SetTitleBackColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetTitleBackColor), color);
                return;
            }
            titlePanel.BackColor = color;
        }

        private void SetTitleForeColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetTitleForeColor), color);
                return;
            }
            titleLabel.ForeColor = color;
        }

        private void SetTitlePictureVisible(bool visible)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetTitlePictureVisible), visible);
                return;
            }
            // Changes only the picture box; the TitlePictureVisible getter reads the stored flag.
            titlePictureBox.Visible = visible;
        }

        private delegate void SetImageDelegate(Image image);

        private void SetTitlePicture(Image image)
        {
            if (InvokeRequired)
            {
                Invoke(new SetImageDelegate(SetTitlePicture), image);
                return;
            }
            titlePictureBox.Image = image;
        }
        #endregion
    }
}

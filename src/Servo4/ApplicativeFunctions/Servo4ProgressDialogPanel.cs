/*
 * Borderless progress dialog that closes itself when progress finishes, not at the user's request.
 * SetUserData takes a subscription delegate and calls it asynchronously with UpdateProgressInfo,
 * so a worker can push progress from another thread. UpdateProgressInfo marshals onto the UI
 * thread and moves the bar. Once a value exceeds the bar maximum, it allows closing and closes the
 * dialog. Alt+F4 is intercepted and ignored until that point.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using Servo4utils;

namespace Servo4.ApplicativeFunctions
{
    public class Servo4ProgressDialogPanel : PSDialogBoxGeneric
    {
        #region Private Constants

        /// <summary>
        /// Win32 message ids for key down and system key down; Alt+F4 arrives as the latter.
        /// </summary>
        private const int _WM_KEYDOWN = 0x100;

        private const int _WM_SYSKEYDOWN = 0x104;

        #endregion Private Constants

        #region Public Constants

        public const string _PanelId = "Servo4ProgressDialogPanel";

        #endregion Public Constants

        #region Private Fields

        private GuiHelper.UpdateProgressInfoDelegateSubscribed updateProgressInfoDelegateSubscribed;
        /// <summary>
        /// False from SetUserData until a progress value passes the maximum; only then does Alt+F4
        /// close the dialog.
        /// </summary>
        private bool canCloseDialog;
        private IContainer components;
        private Label lblMessage;
        private ProgressBar pbTaskProgress;

        #endregion Private Fields

        #region Private Properties

        /// <summary>
        /// Stays false unless userData[1] is a bool; when that item is absent, the value from an
        /// earlier SetUserData call is kept.
        /// </summary>
        private bool ShowProgressText
        {
            get;
            set;
        }

        #endregion Private Properties

        #region Public Constructors

        public Servo4ProgressDialogPanel() :
            base()
        {
            this.InitializeComponent();
        }

        #endregion Public Constructors

        #region Private Delegates

        private delegate void UpdateProgressInvoker(string progressText, int progressValue);

        #endregion Private Delegates

        #region Public Methods

        public override void SetUserData(params object[] userData)
        {
            if (userData != null &&
                userData.Length > 0)
            {
                if (userData[0] is GuiHelper.UpdateProgressInfoDelegateSubscribed)
                {
                    updateProgressInfoDelegateSubscribed = userData[0] as GuiHelper.UpdateProgressInfoDelegateSubscribed;
                    if (updateProgressInfoDelegateSubscribed != null)
                    {
                        // Delegate BeginInvoke runs the subscriber asynchronously, so SetUserData
                        // returns without waiting for it.
                        updateProgressInfoDelegateSubscribed.BeginInvoke(new GuiHelper.UpdateProgressInfoDelegate(this.UpdateProgressInfo), null, null);
                    }
                }

                if (userData.Length > 1 &&
                    userData[1] != null &&
                    userData[1] is bool)
                {
                    // Controls whether progress messages are copied to the label; the bar moves
                    // either way.
                    this.ShowProgressText = (bool)userData[1];
                }

                // The bar is reset only when userData is non-empty.
                pbTaskProgress.Value = 0;
            }

            // Reset on every call, so a reused dialog cannot be closed by Alt+F4 until its new
            // task finishes.
            canCloseDialog = false;
            base.SetUserData(userData);
        }

        public override void Unload()
        {
            base.Unload();
        }

        #endregion Public Methods

        #region Protected Methods

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // We bypass F4 pressure to prevent the top User to close this dialog (only programmaticaly)
            if (msg.Msg == _WM_KEYDOWN ||
                msg.Msg == _WM_SYSKEYDOWN)
            {
                System.Windows.Forms.Keys keyCode = keyData;
                // keyData includes modifiers, so only the exact Alt+F4 combination matches.
                if (keyCode == (System.Windows.Forms.Keys.F4 | System.Windows.Forms.Keys.Alt))
                {
                    if (this.BeforeClosingDialog())
                    {
                        this.CloseDialogBox();
                    }

                    // Returning true marks the key as handled, so the default close never runs.
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        private bool BeforeClosingDialog()
        {
            return canCloseDialog;
        }

        /// <summary>
        /// Refreshes the progress bar and message, and closes the dialog once the progress exceeds the maximum.
        /// </summary>
        /// <param name="progressText">progress message</param>
        /// <param name="progressValue">progress value</param>
        private void UpdateProgressInfo(string progressText, int progressValue)
        {
            if (this.InvokeRequired)
            {
                // Invoke waits for the UI thread, so the reporting thread blocks until the update
                // is done.
                this.Invoke(new UpdateProgressInvoker(this.UpdateProgressInfo), progressText, progressValue);
                return;
            }

            // The bar maximum is the ProgressBar default of 100, since InitializeComponent does
            // not set it: 100 fills the bar and 101 closes the dialog. A value below the bar
            // minimum of 0 makes ProgressBar.Value throw ArgumentOutOfRangeException.
            if (progressValue <= this.pbTaskProgress.Maximum)
            {
                this.pbTaskProgress.Value = progressValue;

                if (this.ShowProgressText)
                {
                    this.lblMessage.Text = progressText;
                }
            }
            else if (progressValue > this.pbTaskProgress.Maximum)
            {
                this.canCloseDialog = true;
                if (this.ShowProgressText)
                {
                    this.lblMessage.Text = progressText;
                }

                this.CloseDialogBox();
            }
        }

        private void InitializeComponent()
        {
            this.lblMessage = new Label();
            this.pbTaskProgress = new ProgressBar();
            this.SuspendLayout();

            this.lblMessage.AutoSize = true;
            this.lblMessage.ImeMode = ImeMode.NoControl;
            this.lblMessage.Location = new Point(13, 29);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(0, 13);
            this.lblMessage.TabIndex = 3;

            this.pbTaskProgress.ImeMode = ImeMode.NoControl;
            this.pbTaskProgress.Location = new Point(10, 47);
            this.pbTaskProgress.Name = "pbTaskProgress";
            this.pbTaskProgress.Size = new Size(287, 23);
            this.pbTaskProgress.Style = ProgressBarStyle.Continuous;
            this.pbTaskProgress.TabIndex = 2;

            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.pbTaskProgress);
            this.Name = Servo4ProgressDialogPanel._PanelId;
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.Size = new Size(308, 88);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Private Methods
    }
}

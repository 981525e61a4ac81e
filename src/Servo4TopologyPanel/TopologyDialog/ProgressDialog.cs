using System;
using System.Drawing;
using System.Windows.Forms;

namespace Servo4TopologyPanel.TopologyDialog
{
    /// <summary>
    /// Shows the state and progress (0 to 100) of an import of the topology panel.
    /// </summary>
    public class ProgressDialog : Form
    {
        private readonly Label stateLabel;
        private readonly ProgressBar progressBar;

        public ProgressDialog()
        {
            this.stateLabel = new Label();
            this.stateLabel.Location = new Point(12, 12);
            this.stateLabel.Size = new Size(300, 20);
            this.progressBar = new ProgressBar();
            this.progressBar.Location = new Point(12, 38);
            this.progressBar.Size = new Size(300, 20);
            this.Controls.Add(this.stateLabel);
            this.Controls.Add(this.progressBar);
            this.ClientSize = new Size(324, 70);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ControlBox = false;
        }

        /// <summary>
        /// May be called from any thread: once the window exists the change is made on its thread.
        /// </summary>
        public void SetProgress(string progressState, int progressValue)
        {
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                this.BeginInvoke(new Action<string, int>(this.SetProgress), progressState, progressValue);
                return;
            }
            this.stateLabel.Text = progressState;
            this.progressBar.Value = Math.Max(this.progressBar.Minimum, Math.Min(this.progressBar.Maximum, progressValue));
        }

        /// <summary>
        /// May be called from any thread too: the import's end closes the dialog from the service's thread.
        /// </summary>
        public new void Close()
        {
            if (this.IsHandleCreated && this.InvokeRequired)
            {
                this.BeginInvoke(new Action(this.Close));
                return;
            }
            base.Close();
        }
    }
}

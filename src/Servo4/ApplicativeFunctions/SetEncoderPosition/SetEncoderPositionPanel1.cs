/*
 * ShowModal first moves the call to the frame's window thread, then builds the panel. The
 * constructor adds one caption and text box row per channel through AddChannel, and keeps the text
 * boxes so that okButton_Click can read them later. On OK, okButton_Click calls Write for each
 * channel in order. Write changes the Value attribute from the typed text and then runs the
 * drive's DownloadParameter service. Any failure is reported in resultLabel.
 */
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4CommonUtils;

namespace Servo4.ApplicativeFunctions.SetEncoderPosition
{
    /// <summary>
    /// Modal dialog of the SetEncoderPosition function: the user enters the absolute position of
    /// each encoder channel, and on OK the values are written and downloaded to the drive. The
    /// second channel is offered only when the drive has it and its channel count is not below 2;
    /// OK is enabled only while the drive is synchronized.
    /// </summary>
    public class SetEncoderPositionPanel1 : Form
    {
        private readonly SetEncoderPositionManager manager;
        private readonly TextBox position1TextBox;
        private readonly TextBox position2TextBox;
        private readonly Label resultLabel;

        private SetEncoderPositionPanel1(SetEncoderPositionManager manager)
        {
            this.manager = manager;
            // The first channel's row sits at top 12, and the second at 42, which is 30 pixels
            // lower.
            this.position1TextBox = this.AddChannel(manager.EncoderPositionParameter, 12);

            IParameter parameter2 = manager.EncoderPosition2Parameter;
            // When the attribute is missing or its value does not convert, Success is false and
            // only parameter2 decides. For example, a count of 1 hides the second channel, while 2
            // or an unreadable value shows it.
            ConvertionResult channels = Converters.GetInt64ValueInvariant(manager.AvailableChannelsAttribute != null ? manager.AvailableChannelsAttribute.AsObject() : null);
            if (parameter2 != null && !(channels.Success && channels.Value < 2))
            {
                this.position2TextBox = this.AddChannel(parameter2, 42);
            }

            this.resultLabel = new Label();
            this.resultLabel.Location = new Point(12, 78);
            this.resultLabel.Size = new Size(300, 20);

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(156, 104);
            // The state is read once, when the dialog is built, and OK needs the exact string
            // "YES". A drive with no such attribute always gets an enabled OK.
            okButton.Enabled = manager.SynchronizedAttribute == null || manager.SynchronizedAttribute.AsString() == "YES";
            // OK has no DialogResult of its own, so a click does not close the form. Only
            // okButton_Click closes it, by setting DialogResult after every write succeeded.
            okButton.Click += this.okButton_Click;
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.Location = new Point(237, 104);
            // Cancel closes the dialog with nothing written.
            cancelButton.DialogResult = DialogResult.Cancel;

            this.Text = "Set encoder position";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(324, 139);
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Controls.AddRange(new Control[] { this.resultLabel, okButton, cancelButton });
        }

        public static void ShowModal(SetEncoderPositionManager manager)
        {
            // The dialog shows on the thread of the frame's windows.
            if (Servo4utils.GuiHelper.RunOnFrameThread(new System.Action<SetEncoderPositionManager>(ShowModal), manager))
            {
                // This call stops here when RunOnFrameThread returned true. ShowModal itself was
                // passed along with the manager.
                return;
            }
            // ShowDialog does not dispose a modal form, so the using block disposes it once it
            // closes.
            using (SetEncoderPositionPanel1 panel = new SetEncoderPositionPanel1(manager))
            {
                panel.ShowDialog();
            }
        }

        private TextBox AddChannel(IParameter parameter, int top)
        {
            IAttribute label = parameter.GetAttribute("LongLabel");
            Label caption = new Label();
            // The caption falls back to the parameter's Id when it has no LongLabel attribute.
            caption.Text = label != null ? label.AsString() : parameter.Id;
            // The caption is placed 3 pixels below the text box's top so its text lines up with
            // the box's text.
            caption.Location = new Point(12, top + 3);
            caption.Size = new Size(190, 20);
            TextBox textBox = new TextBox();
            textBox.Text = parameter.GetAttribute("Value").AsDisplayedValue();
            textBox.Location = new Point(212, top);
            textBox.Size = new Size(100, 20);
            this.Controls.Add(caption);
            this.Controls.Add(textBox);
            return textBox;
        }

        /// <summary>
        /// Each channel is written and downloaded in turn; the dialog closes once all succeeded,
        /// else it stays open and tells which channel failed.
        /// </summary>
        private void okButton_Click(object sender, System.EventArgs e)
        {
            // The && stops at the first failure, so channel 2 is not tried when channel 1 fails.
            // If channel 1 succeeds and channel 2 fails, channel 1 stays written and downloaded.
            if (this.Write(this.manager.EncoderPositionParameter, this.position1TextBox)
                && (this.position2TextBox == null || this.Write(this.manager.EncoderPosition2Parameter, this.position2TextBox)))
            {
                this.DialogResult = DialogResult.OK;
            }
        }

        private bool Write(IParameter parameter, TextBox textBox)
        {
            // The text is parsed as a displayed value. If the change is refused, the download is
            // skipped.
            bool written = parameter.GetAttribute("Value").ChangeFromDisplayedString(this, textBox.Text);
            if (written)
            {
                object[] result = this.manager.DeviceBrick.ExecuteSynchronousDeviceService("DownloadParameter", parameter);
                // Only a first result element that is the bool true counts as success. A null
                // result, an empty one or a non-bool element counts as failure.
                written = result != null && result.Length > 0 && result[0] is bool && (bool)result[0];
            }
            if (!written)
            {
                this.resultLabel.Text = "Not written: " + parameter.Id;
            }
            return written;
        }
    }
}

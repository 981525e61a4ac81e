using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using Servo4Debug;

namespace Servo4.ApplicativeFunctions
{
    /// <summary>
    /// The dialog "MessagePanelId" of the drive functions: user data (device, service id, path of
    /// the attribute whose text names the action). It shows that text while it runs the device
    /// service, then closes itself; Result[0] is true when the service reported success.
    /// </summary>
    public class MessagePanel : PSDialogBoxGeneric
    {
        private readonly Label messageLabel;
        private IDeviceBrick deviceBrick;
        private string serviceId;
        private bool started;

        public MessagePanel()
        {
            this.messageLabel = new Label();
            this.messageLabel.Dock = DockStyle.Fill;
            this.messageLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.Controls.Add(this.messageLabel);
            this.Size = new Size(360, 100);
            this.Name = "MessagePanel";
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            this.deviceBrick = userData != null && userData.Length > 0 ? userData[0] as IDeviceBrick : null;
            this.serviceId = userData != null && userData.Length > 1 ? userData[1] as string : null;
            string labelPath = userData != null && userData.Length > 2 ? userData[2] as string : null;
            IAttribute label = this.deviceBrick != null && labelPath != null ? this.deviceBrick.ParametersManager.GetAttribute(labelPath) : null;
            this.messageLabel.Text = label != null ? label.AsString() : this.serviceId;
            this.Result[0] = false;
            this.started = false;
        }

        /// <summary>
        /// The service starts once the dialog's window exists, so that its end can close it.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!this.started && this.deviceBrick != null && this.serviceId != null)
            {
                this.started = true;
                new Thread(this.RunService) { IsBackground = true, Name = this.serviceId }.Start();
            }
        }

        private void RunService()
        {
            bool success = false;
            try
            {
                object[] result = this.deviceBrick.ExecuteSynchronousDeviceService(this.serviceId);
                success = result != null && result.Length > 0 && result[0] is bool && (bool)result[0];
            }
            catch (Exception exception)
            {
                DebugOutput.WriteException(exception);
            }
            this.Result[0] = success;
            try
            {
                this.BeginInvoke(new MethodInvoker(this.CloseDialogBox));
            }
            catch (InvalidOperationException exception)
            {
                // The dialog was closed before the service ended.
                DebugOutput.WriteException(exception);
            }
        }
    }
}

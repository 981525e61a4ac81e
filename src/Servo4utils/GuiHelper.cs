using System;
using System.Linq;
using System.Windows.Forms;

namespace Servo4utils
{
    /// <summary>
    /// Helpers for the panels: progress reporting between a running job and the dialog showing it,
    /// and changes of controls from any thread.
    /// </summary>
    public static class GuiHelper
    {
        /// <summary>
        /// Shows a progress step (text and percentage).
        /// </summary>
        public delegate void UpdateProgressInfoDelegate(string progressText, int progressValue);

        /// <summary>
        /// Hands the progress display of a dialog to the job that reports its progress.
        /// </summary>
        public delegate void UpdateProgressInfoDelegateSubscribed(UpdateProgressInfoDelegate subscribedHandler);

        /// <summary>
        /// Shows or hides a control of the owner, on the owner's thread.
        /// </summary>
        public static void ChangeControlVisible(Control owner, Control control, bool visible)
        {
            if (owner.InvokeRequired)
            {
                owner.BeginInvoke(new MethodInvoker(() => control.Visible = visible));
            }
            else
            {
                control.Visible = visible;
            }
        }

        /// <summary>
        /// Runs the method on the thread of the frame's windows and answers true, when that is not
        /// this thread: a function runs on its service's thread, and its dialog shows there, as the
        /// frame's own dialogs do.
        /// </summary>
        public static bool RunOnFrameThread(Delegate method, params object[] arguments)
        {
            Form frameWindow = Application.OpenForms.Cast<Form>().FirstOrDefault();
            if (frameWindow == null || !frameWindow.InvokeRequired)
            {
                return false;
            }
            frameWindow.Invoke(method, arguments);
            return true;
        }
    }
}

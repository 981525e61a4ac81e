/*
 * Sets a control's Enabled state from any thread, either waiting for the change or not. The
 * four-argument overload hands the work to a delegate run through BeginInvoke, which calls the
 * two-argument overload. That overload marshals onto the control's thread with Control.Invoke when
 * needed, and AfterSetControlEnabled ends the asynchronous call.
 */
using System.Runtime.Remoting.Messaging;
using System.Windows.Forms;
using System;

namespace Servo4GraphicControls
{
    /**
     * <summary>Class ControlsUtils contains static class used to control the widgets
     *          (in a GUI thread).</summary>
     */
    public class ControlsUtils
    {
        /** <summary>Delegate used asynchronously for the disable the widget.</summary> */
        private delegate void SetControlEnabledDelegate(Control controlToChange, bool newEnabled);

        /**
         * <summary>Method SetControlEnabled sets the enable state of the instance control.</summary>
         */
        public static void SetControlEnabled(Control controlToChange, bool newEnabled, bool synchronous, int timeOut)
        {
            // Fast path: the caller is already on the control's thread and wants to wait, so the
            // property is set directly.
            if (synchronous && !controlToChange.InvokeRequired)
            {
                controlToChange.Enabled = newEnabled;
                return;
            }
            // This resolves to the two-argument overload, the only one matching the delegate's
            // signature.
            SetControlEnabledDelegate setControlEnabled = SetControlEnabled;
            IAsyncResult setControlEnabledResult = setControlEnabled.BeginInvoke(controlToChange, newEnabled, AfterSetControlEnabled, null);
            if (synchronous)
            {
                // Waits up to timeOut milliseconds. On timeout only an error is logged; the
                // pending change still completes later. Asynchronous callers return at once.
                bool notTimedOut = setControlEnabledResult.AsyncWaitHandle.WaitOne(timeOut);
                if (!notTimedOut)
                {
                    Servo4Debug.DebugOutput.WriteError("SetControlEnabled is frozen for more than 500ms");
                }
            }
        }

        public static void SetControlEnabled(Control controlToChange, bool newEnabled)
        {
            if (controlToChange.InvokeRequired)
            {
                controlToChange.Invoke(new SetControlEnabledDelegate(SetControlEnabled), controlToChange, newEnabled);
            }
            else
            {
                controlToChange.Enabled = newEnabled;
            }
        }

        /// <summary>
        /// Completion callback that pairs EndInvoke with the earlier BeginInvoke, as the delegate
        /// asynchronous pattern requires; an exception thrown by the call surfaces here.
        /// </summary>
        private static void AfterSetControlEnabled(IAsyncResult setControlEnabledResult)
        {
            {
                AsyncResult result = setControlEnabledResult as AsyncResult;
                if (result != null)
                {
                    SetControlEnabledDelegate setControlEnabled = result.AsyncDelegate as SetControlEnabledDelegate;
                    if (setControlEnabled != null)
                    {
                        setControlEnabled.EndInvoke(setControlEnabledResult);
                    }
                }
            }
        }
    }
}

/*
 * Push-button view for a trigger command, built on a shaded ButtonAdv. A click on the button
 * becomes TriggerLaunched or TriggerReleased, depending on whether the button is in the Pressed
 * state, and ActivateTrigger sets that pressed look from code. ActivateTrigger and the color,
 * label, enabled and visible setters move their work onto the UI thread with Invoke when called
 * from another thread. Initialize hooks the button's Click and Release unhooks it, so trigger
 * events flow only between those two calls.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using Syncfusion.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic.Trigger.GraphicalInterface
{
    public partial class PushButtonTriggerCommandGraphicalInterface : CommandBaseGraphicalInterface, ITriggerCommandGraphicalInterface
    {
        #region Member data
        // Original source of an event.
        private object originalSender;

        private TriggerCommand.CommandModes commandMode;

        /// <summary>
        /// The picture and its visibility flag are stored here, not only on the button, so hiding
        /// the picture does not lose it. TriggerButton.Image holds triggerPicture only while
        /// triggerPictureVisible is true, and null otherwise.
        /// </summary>
        private bool triggerPictureVisible;
        private Image triggerPicture;

        /// <summary>
        /// Backing delegates for TriggerLaunched and TriggerReleased. TriggerChangedHandler invokes
        /// them directly and skips either one while it is null.
        /// </summary>
        private TriggerCommandStateEventHandler onTriggerLaunched;
        private TriggerCommandStateEventHandler onTriggerReleased;
        #endregion
        #region Constructors
        public PushButtonTriggerCommandGraphicalInterface()
        {
            InitializeComponent();

            OriginalSender = this;

            CommandMode = TriggerCommand.CommandModes.AutoRelease;
        }
        #endregion

        #region Specific accessors
        protected ButtonAdv TriggerButton
        {
            get
            {
                return triggerButton;
            }
        }
        #endregion

        #region Service methods
        /// <summary>
        /// Keeps Pressed and Default mutually exclusive. Pressing adds Pressed, clears Default and
        /// shows the inset border; releasing does the reverse and restores the Office2007 border
        /// the designer sets. TriggerIsActivated and TriggerChangedHandler read only the Pressed
        /// flag.
        /// </summary>
        protected static void _SetButtonPressedState(ButtonAdv button, bool pressed)
        {
            if (pressed)
            {
                button.State |= ButtonAdvState.Pressed;
                button.State &= ~ButtonAdvState.Default;
                button.BorderStyleAdv = ButtonAdvBorderStyle.InsetShadow;
            }
            else
            {
                button.State &= ~ButtonAdvState.Pressed;
                button.State |= ButtonAdvState.Default;
                button.BorderStyleAdv = ButtonAdvBorderStyle.Office2007Button;
            }
        }
        #endregion

        #region Original sender
        protected object OriginalSender
        {
            get { return originalSender; }
            set { originalSender = value; }
        }
        #endregion

        #region Signals handling
        /// <summary>
        /// Handles the button's Click. If Pressed is set when Click is handled, TriggerLaunched
        /// fires with true; if it is clear, TriggerReleased fires with false. Both report
        /// OriginalSender, which is this view except while ActivateTrigger has swapped in its
        /// caller.
        /// </summary>
        private void TriggerChangedHandler(object sender, EventArgs eventArguments)
        {
            // Don't listen to the echoed signals
            if (sender != this)
            {
                if ((TriggerButton.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed)
                {
                    if (onTriggerLaunched != null)
                    {
                        onTriggerLaunched(OriginalSender, true);
                    }
                }
                else
                {
                    if (onTriggerReleased != null)
                    {
                        onTriggerReleased(OriginalSender, false);
                    }
                }
            }
        }
        #endregion

        #region ITriggerCommandGraphicalInterface
        public TriggerCommand.CommandModes CommandMode
        {
            get
            {
                return commandMode;
            }
            set
            {
                commandMode = value;
            }
        }
        /// <summary>
        /// Here and in TriggerForeColor, TriggerLabel, TriggerEnabled and TriggerVisible, the
        /// getter reads the button directly, while the setter goes through a Set helper that moves
        /// the write onto the UI thread.
        /// </summary>
        public Color TriggerBackColor
        {
            get
            {
                return TriggerButton.BackColor;
            }
            set
            {
                SetTriggerBackColor(value);
            }
        }
        public Color TriggerForeColor
        {
            get
            {
                return TriggerButton.ForeColor;
            }
            set
            {
                SetTriggerForeColor(value);
            }
        }
        public virtual string TriggerLabel
        {
            get
            {
                return TriggerButton.Text;
            }
            set
            {
                SetTriggerLabel(value);
            }
        }
        public Image TriggerPicture
        {
            get
            {
                return triggerPicture;
            }
            set
            {
                triggerPicture = value;
                if (TriggerPictureVisible)
                {
                    TriggerButton.Image = triggerPicture;
                }
                else
                {
                    TriggerButton.Image = null;
                }
            }
        }
        /// <summary>
        /// Each picture setter reapplies Image from the stored picture and flag, so their order
        /// does not matter. Setting the picture and then visibility true, or the reverse, both end
        /// with the picture shown. Setting visibility false clears Image but keeps triggerPicture.
        /// </summary>
        public bool TriggerPictureVisible
        {
            get
            {
                return triggerPictureVisible;
            }
            set
            {
                triggerPictureVisible = value;
                if (triggerPictureVisible)
                {
                    TriggerButton.Image = TriggerPicture;
                }
                else
                {
                    TriggerButton.Image = null;
                }
            }
        }
        public virtual bool TriggerEnabled
        {
            get
            {
                return TriggerButton.Enabled;
            }
            set
            {
                SetTriggerEnabled(value);
            }
        }
        public virtual bool TriggerVisible
        {
            get
            {
                return TriggerButton.Visible;
            }
            set
            {
                SetTriggerVisible(value);
            }
        }
        /// <summary>
        /// Off the UI thread, the call re-enters itself through Invoke with the same sender and
        /// activate values and waits until the UI thread has run it. On the UI thread,
        /// OriginalSender holds the caller only around _SetButtonPressedState and is then reset to
        /// this view.
        /// </summary>
        public virtual void ActivateTrigger(object sender, bool activate)
        {
            if (InvokeRequired)
            {
                SetBoolSenderDelegate setBoolSenderDelegate = ActivateTrigger;
                Object[] arguments = new Object[] { sender, activate };
                Invoke(setBoolSenderDelegate, arguments);
            }
            else
            {
                OriginalSender = sender;

                _SetButtonPressedState(TriggerButton, activate);

                OriginalSender = this;
            }
        }
        /// <summary>
        /// True exactly when the button's State includes Pressed, even when other flags are
        /// combined with it.
        /// </summary>
        public virtual bool TriggerIsActivated()
        {
            return (TriggerButton.State & Syncfusion.Windows.Forms.ButtonAdvState.Pressed) == Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
        }

        public event TriggerCommandStateEventHandler TriggerLaunched
        {
            add
            {
                onTriggerLaunched += value;
            }
            remove
            {
                onTriggerLaunched -= value;
            }
        }
        public event TriggerCommandStateEventHandler TriggerReleased
        {
            add
            {
                onTriggerReleased += value;
            }
            remove
            {
                onTriggerReleased -= value;
            }
        }
        #endregion
        #region Initialization
        /// <summary>
        /// Base initialization runs first, then Click is hooked. Calling Initialize twice without
        /// Release attaches the handler twice, so each click would raise the trigger event twice.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            TriggerButton.Click += new EventHandler(TriggerChangedHandler);
        }
        public override void Release()
        {
            // A new EventHandler over the same method and target compares equal to the one added
            // in Initialize, so this removes it. Unhooking happens before the base release, the
            // reverse of Initialize's order.
            TriggerButton.Click -= new EventHandler(TriggerChangedHandler);

            base.Release();
        }
        #endregion
        #region Thread specific services
        /// <summary>
        /// Sets the back color of the trigger button
        /// </summary>
        /// <param name="color">The passed color value.</param>
        protected void SetTriggerBackColor(Color color)
        {
            // Off the UI thread, Invoke runs this same method on the UI thread with the color
            // packed into an argument array. That nested call finds InvokeRequired false and
            // assigns the color. Invoke waits for it, so the color is already set when the outer
            // call returns.
            if (InvokeRequired)
            {
                SetColorDelegate setColorDelegate = SetTriggerBackColor;
                Object[] arguments = new Object[] { color };
                Invoke(setColorDelegate, arguments);
            }
            else
            {
                TriggerButton.BackColor = color;
            }
        }

        /// <summary>
        /// Sets the fore color of the trigger button
        /// </summary>
        /// <param name="color">The passed color value.</param>
        protected void SetTriggerForeColor(Color color)
        {
            if (InvokeRequired)
            {
                SetColorDelegate setColorDelegate = SetTriggerForeColor;
                Object[] arguments = new Object[] { color };
                Invoke(setColorDelegate, arguments);
            }
            else
            {
                TriggerButton.ForeColor = color;
            }
        }

        /// <summary>
        /// Sets the text of the trigger button
        /// </summary>
        /// <param name="label">The passed text value.</param>
        protected void SetTriggerLabel(string label)
        {
            if (InvokeRequired)
            {
                SetTextDelegate setStringDelegate = SetTriggerLabel;
                Object[] arguments = new Object[] { label };
                Invoke(setStringDelegate, arguments);
            }
            else
            {
                TriggerButton.Text = label;
            }
        }

        /// <summary>
        /// Sets the enabled state of the trigger button
        /// </summary>
        /// <param name="enabled">The passed enabled state.</param>
        protected void SetTriggerEnabled(bool enabled)
        {
            if (InvokeRequired)
            {
                SetBoolDelegate setBoolDelegate = SetTriggerEnabled;
                Object[] arguments = new Object[] { enabled };
                Invoke(setBoolDelegate, arguments);
            }
            else
            {
                TriggerButton.Enabled = enabled;
            }
        }

        /// <summary>
        /// Sets the visibility of the trigger button
        /// </summary>
        /// <param name="visible">The passed visibility.</param>
        protected void SetTriggerVisible(bool visible)
        {
            // Control.Visible reads false while any parent is hidden, so TriggerVisible can return
            // false right after SetTriggerVisible(true).
            if (InvokeRequired)
            {
                SetBoolDelegate setBoolDelegate = SetTriggerVisible;
                Object[] arguments = new Object[] { visible };
                Invoke(setBoolDelegate, arguments);
            }
            else
            {
                TriggerButton.Visible = visible;
            }
        }
        #endregion
    }
}

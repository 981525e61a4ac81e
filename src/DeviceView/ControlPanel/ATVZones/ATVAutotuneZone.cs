/*
 * Shows one autotune button and keeps its enabled look in step with three states: connected, in
 * fault and autotune allowed. These states and the autotune command are registered from fixed
 * paths. Clicking the button writes the command and disables the button. The command's completion
 * handler re-enables it only when no fault is set. Connection and fault notifications can come
 * from another thread, so the button updates are marshalled onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DeviceView.ControlPanel.BaseZone;
using DeviceView.ControlPanel.Common;

namespace DeviceView.ControlPanel.ATVZones
{
    public partial class ATVAutotuneZone : ZoneBase
    {
        #region Constants

        public const string ATV_COMMAND_STATES_CONF = "MDL#Environment|CFG#ATVCommandState";

        /// <summary>
        /// Example: this expands to
        /// "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state".
        /// STATE_IN_FAULT is built under a different configuration.
        /// </summary>
        public const string STATE_IS_CONNECTED = ATV_COMMAND_STATES_CONF +
            "|PRM#State_IsConnected" + "|ATB#command.state";
        public const string STATE_IN_FAULT = "MDL#Environment|CFG#States|CFG#DeviceStates" +
            "|PRM#InFault" + "|ATB#value";
        public const string STATE_AUTOTUNE_ALLOWED = ATV_COMMAND_STATES_CONF +
            "|PRM#State_AutotuneAllowed" + "|ATB#command.state";

        public const string COMMAND_AUTOTUNE = ATV_COMMAND_STATES_CONF +
            "|PRM#Command_Autotune" + "|ATB#command.state";
        #endregion

        private State isConnected;
        private State isInFault;
        private State autotuneAllowed;

        private Command autotune;
        /// <summary>
        /// The delegate is created once in the constructor and reused on every cross-thread Invoke.
        /// </summary>
        private readonly AskToChangeAutotuneButtonEnableSateDelegate askToChangeAutotuneButtonEnableSateDelegate;

        #region Constructors

        public ATVAutotuneZone()
        {
            InitializeComponent();
            // The zone starts with false passed to EnabledZone; it follows the connected state
            // once notifications arrive.
            EnabledZone(false);

            askToChangeAutotuneButtonEnableSateDelegate = AskToChangeAutotuneButtonState;
        }
        #endregion

        #region Public

        public override void DestroyLayout()
        {
            isConnected.stateChanged -=
               new ZoneStateValueChangedHandler(NotifyConnectedStateChanged);
            isInFault.stateChanged -=
               new ZoneStateValueChangedHandler(NotifyIsInFaultStateChanged);
            autotune.commandChanged -=
               new ZoneCommandValueChangedHandler(NotifyWriteAutotuneCommandSuccess);
            autotuneAllowed.stateChanged -=
               new ZoneStateValueChangedHandler(NotifyAllowedStateChanged);
            base.DestroyLayout();
        }
        #endregion

        #region Protected & Private

        protected override List<State> StatesPathToRegister()
        {
            var states = new List<State>();

            isConnected = RetreiveStateFromPath(STATE_IS_CONNECTED);
            if (isConnected != null)
            {
                isConnected.stateChanged +=
                    new ZoneStateValueChangedHandler(NotifyConnectedStateChanged);
                states.Add(isConnected);
            }

            isInFault = RetreiveStateFromPath(STATE_IN_FAULT);
            if (isInFault != null)
            {
                isInFault.stateChanged +=
                    new ZoneStateValueChangedHandler(NotifyIsInFaultStateChanged);
                states.Add(isInFault);
            }

            autotuneAllowed = RetreiveStateFromPath(STATE_AUTOTUNE_ALLOWED);
            if (autotuneAllowed != null)
            {
                autotuneAllowed.stateChanged +=
                    new ZoneStateValueChangedHandler(NotifyAllowedStateChanged);
                states.Add(autotuneAllowed);
            }

            return states;
        }

        protected override List<Command> CommandsPathToRegister()
        {
            var commands = new List<Command>();

            autotune = RetreiveCommandFromPath(COMMAND_AUTOTUNE);
            if (autotune != null)
            {
                autotune.commandChanged +=
                    new ZoneCommandValueChangedHandler(NotifyWriteAutotuneCommandSuccess);
                autotune.ServiceId = "AutotuneCommandService";
                commands.Add(autotune);
            }

            return commands;
        }

        /// <summary>
        /// Nothing is reset here; the button state comes only from notifications and command
        /// completion.
        /// </summary>
        public override void Initialize()
        {
        }

        public void NotifyAllowedStateChanged(object sender)
        {
            AllowedZone(autotuneAllowed.value == bool.TrueString);
        }

        public void NotifyConnectedStateChanged(object sender)
        {
            var connectState = isConnected.value == bool.TrueString;
            // EnabledZone runs first because AskToChangeAutotuneButtonState reads this.Enabled
            // before touching the button.
            EnabledZone(connectState);
            AskToChangeAutotuneButtonState(connectState);
        }

        public void NotifyIsInFaultStateChanged(object sender)
        {
            ChangeZoneState(isInFault.value == bool.TrueString);
        }

        delegate void ChangeZoneStateDelegate(bool isInFault);
        void ChangeZoneState(bool isInFault)
        {
            if (InvokeRequired)
            {
                ChangeZoneStateDelegate d = ChangeZoneState;
                Invoke(d, new object[] { isInFault });
            }
            else
            {
                // With no fault, the button is enabled with the Pressed flag cleared, Default set
                // and a solid border. A fault gives the pressed, dotted and disabled look.
                if (false == isInFault)
                {
                    autotuneButton.Enabled = true;
                    autotuneButton.State &= (~Syncfusion.Windows.Forms.ButtonAdvState.Pressed);
                    autotuneButton.State |= Syncfusion.Windows.Forms.ButtonAdvState.Default;
                    autotuneButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Solid;
                }
                else
                {
                    autotuneButton.Enabled = false;
                    autotuneButton.State |= Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                    autotuneButton.State &= (~Syncfusion.Windows.Forms.ButtonAdvState.Default);
                    autotuneButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Dotted;
                }
            }
        }

        public void NotifyWriteAutotuneCommandSuccess(object sender, object[] result)
        {
            // This literal has the same value as bool.FalseString.
            const string FALSE = "False";

            // The result array is not read; any completion re-enables the button unless a fault is
            // set. Setting State to Default replaces every flag at once.
            if (isInFault.value == FALSE)
            {
                autotuneButton.Enabled = true;
                autotuneButton.State =
                    Syncfusion.Windows.Forms.ButtonAdvState.Default;
                autotuneButton.BorderStyleAdv =
                    Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Solid;
            }
        }

        private void AutotuneButton_Click(object sender, EventArgs e)
        {
            // The button stays disabled until NotifyWriteAutotuneCommandSuccess runs.
            autotuneButton.Enabled = false;
            WriteCommand_StateInExtraPM(COMMAND_AUTOTUNE, true);
        }

        private delegate void AskToChangeAutotuneButtonEnableSateDelegate(bool state);
        private void AskToChangeAutotuneButtonState(bool state)
        {
            if (this.InvokeRequired)
            {
                var d = askToChangeAutotuneButtonEnableSateDelegate;
                Invoke(d, new object[] { state });
            }
            else
            {
                // The button follows the connected state only when the zone is enabled and no
                // fault is set. Example: state true with isInFault "True" leaves the button as it
                // is.
                if (this.Enabled && isInFault.value == bool.FalseString)
                {
                    autotuneButton.Enabled = state;
                }
            }
        }
        #endregion

    }
}

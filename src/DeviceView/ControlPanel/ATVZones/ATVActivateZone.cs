/*
 * Connects and disconnects an external unit through a lever, two push buttons and a safety dialog,
 * mirroring shared states into the controls. Connect and disconnect requests are written as
 * command states. Their completion handlers then set State_IsConnected and start or stop a
 * background device service. State change notifications from the registered States drive the
 * buttons, the lever and the title light. When the background service finishes while still
 * connected, Initialize is reused to write a disconnect. The serviceBackgroundRun flag keeps stop
 * calls to a service that is actually running.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using DeviceView.ControlPanel.BaseZone;
using DeviceView.ControlPanel.Common;
using DeviceView.ControlPanel.Controls;
using DeviceView.ControlPanel.Properties;

namespace DeviceView.ControlPanel.ATVZones
{
    public partial class ATVActivateZone : ZoneBase, IAsynchronousServiceLauncher
    {
        #region Private fields

        /// <summary>
        /// These fields are filled by StatesPathToRegister; each holds its value as a string
        /// compared against bool.TrueString.
        /// </summary>
        private State isConnected;
        private State isRunning;
        private State activateIsAllowed;

        private Command connect;
        private Command disconnect;

        /// <summary>
        /// A single dialog instance is shared by every connect attempt, whether it comes from the
        /// lever or the button.
        /// </summary>
        private readonly DisplaySafetyDialogBox displaySafetyDialogBox = new DisplaySafetyDialogBox();

        /// <summary>
        /// This flag is true only while the service launched by StartBackGroundService reported a
        /// successful start. It is cleared when that service reports completion.
        /// </summary>
        private bool serviceBackgroundRun;

        #endregion

        #region Constructors

        public ATVActivateZone()
        {
            InitializeComponent();
            // The zone starts with false passed to EnabledZone; state notifications later decide
            // when it is re-enabled.
            EnabledZone(false);
        }

        #endregion

        #region Public

        public override void DestroyLayout()
        {
            // Each handler is removed with a new delegate instance; removal still matches because
            // delegates compare equal by target and method.
            isConnected.stateChanged -=
                new ZoneStateValueChangedHandler(NotifyConnectedStateChanged);
            connect.commandChanged -=
                new ZoneCommandValueChangedHandler(NotifyWriteConnectCommandSuccess);
            disconnect.commandChanged -=
                new ZoneCommandValueChangedHandler(NotifyWriteDisonnectCommandSuccess);
            isRunning.stateChanged -=
                new ZoneStateValueChangedHandler(NotifyMotorRunningStateChanged);
            activateIsAllowed.stateChanged -=
                new ZoneStateValueChangedHandler(NotifyActivateAllowedStateChanged);
            base.DestroyLayout();
        }

        public override void Initialize()
        {
            // When still connected, this writes a disconnect request and marks the state as not
            // connected. It then stops the background service only if one is running.
            if (isConnected.value == bool.TrueString)
            {
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state", true);
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state", false);
                if (serviceBackgroundRun)
                {
                    StopBackgroundService();
                }
            }
        }

        #endregion

        #region Protected & Private

        protected override List<State> StatesPathToRegister()
        {
            var states = new List<State>();

            // Each state is subscribed and returned only when the path resolves, so an unknown
            // path is left out of the registration list.
            isConnected = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
            if (isConnected != null)
            {
                isConnected.stateChanged +=
                    new ZoneStateValueChangedHandler(NotifyConnectedStateChanged);
                states.Add(isConnected);
            }

            isRunning = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state");
            if (isRunning != null)
            {
                isRunning.stateChanged +=
                    new ZoneStateValueChangedHandler(NotifyMotorRunningStateChanged);
                states.Add(isRunning);
            }

            activateIsAllowed = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_ActiveCommandAllowed|ATB#command.state");
            if (activateIsAllowed != null)
            {
                activateIsAllowed.stateChanged +=
                    new ZoneStateValueChangedHandler(NotifyActivateAllowedStateChanged);
                states.Add(activateIsAllowed);
            }

            return states;
        }

        protected override List<Command> CommandsPathToRegister()
        {
            var commands = new List<Command>();

            connect = RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Connect|ATB#command.state");
            if (connect != null)
            {
                connect.commandChanged +=
                    new ZoneCommandValueChangedHandler(NotifyWriteConnectCommandSuccess);
                // The ServiceId is set on the command, so writing this command is tied to the
                // named service.
                connect.ServiceId = "ConnectCommandService";
                commands.Add(connect);
            }

            disconnect = RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state");
            if (disconnect != null)
            {
                disconnect.commandChanged +=
                    new ZoneCommandValueChangedHandler(NotifyWriteDisonnectCommandSuccess);
                disconnect.ServiceId = "DisconnectCommandService";
                commands.Add(disconnect);
            }

            return commands;
        }

        public void NotifyActivateAllowedStateChanged(object sender)
        {
            // Example: a value of "True" passes true to AllowedZone; any other string, including
            // null, passes false.
            AllowedZone(activateIsAllowed.value == bool.TrueString);
        }

        public void NotifyConnectedStateChanged(object sender)
        {
            UpdateZoneButtons(isConnected.value == bool.TrueString);
        }

        public void NotifyMotorRunningStateChanged(object sender)
        {
            // While the motor reports running, false is passed to EnabledZone so no connect or
            // disconnect can start; any other value passes true.
            if (isRunning.value == bool.TrueString)
            {
                EnabledZone(false);
            }
            else
            {
                EnabledZone(true);
            }
        }

        public void NotifyWriteConnectCommandSuccess(object sender, object[] result)
        {
            object[] args = null;
            // The zone is re-enabled first, undoing the EnabledZone(false) from Active_Validation
            // whether or not the connect worked.
            EnabledZone(true);
            // Success means result[0] is boolean true. Any other shape, an empty array included,
            // is treated as failure.
            if (result != null && result.Length > 0 && result[0] is bool && (bool)result[0])
            {
                // Retreive service arguments
                if (result.Length > 1 && result[1] is object[])
                {
                    // Example: a result of { true, new object[] { a, b } } yields args { a, b }; a
                    // result of { true } leaves args null for the service.
                    args = (object[])result[1];
                }
                // Now the ATV is connected.
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state", true);

                // Launching the back ground communication with ATV
                StartBackGroundService(args);
            }
            else
            {
                // On failure the controls are redrawn from the stored connected state, which
                // undoes the pressed connect button.
                UpdateZoneButtons(isConnected.value == bool.TrueString);
            }
        }

        public void NotifyWriteDisonnectCommandSuccess(object sender, object[] result)
        {
            // The zone is re-enabled first, undoing the EnabledZone(false) from
            // Inactive_Validation.
            EnabledZone(true);
            // Success means result[0] is boolean true; an empty array is a failure.
            if (result != null && result.Length > 0 && result[0] is bool && (bool)result[0])
            {
                // Now the ATV is disconnected.
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state", false);

                // Stoping the back ground communication with ATV
                if (serviceBackgroundRun)
                {
                    // The flag check avoids stopping a service that never started or has already
                    // finished.
                    StopBackgroundService();
                }
            }
            else
            {
                UpdateZoneButtons(isConnected.value == bool.TrueString);
            }
        }


        // Lever behavior

        private void Lever_Click(object sender, EventArgs e)
        {
            // Checked true sends the lever down the same confirmed connect path as the connect
            // button; otherwise it disconnects without a dialog.
            if (leverCommutator.Checked)
            {
                Active_Validation();
            }
            else
            {
                Inactive_Validation();
            }
        }

        // Active button bahavior

        private void ActiveButton_Click(object sender, EventArgs e)
        {
            Active_Validation();
        }

        private void Active_Validation()
        {
            // The connect button is shown pressed before the dialog opens and is released again
            // only if the user declines.
            _SetButtonPressedState(connectButton, true);
            var yes = displaySafetyDialogBox.DisplayDangerScreen(kernel);
            if (yes)
            {
                // The zone stays disabled until the connect command handler reports back.
                EnabledZone(false);
                WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Connect|ATB#command.state", true);
            }
            else
            {
                _SetButtonPressedState(connectButton, false);
            }
        }

        // Inactive button bahavior

        private void InactiveButton_Click(object sender, EventArgs e)
        {
            Inactive_Validation();
        }

        private void Inactive_Validation()
        {
            // Unlike connecting, disconnecting asks for no confirmation.
            EnabledZone(false);
            WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Disconnect|ATB#command.state", true);
        }

        private delegate void UpdateZoneButtonsDelegate(bool state);
        private void UpdateZoneButtons(bool state)
        {
            if (InvokeRequired)
            {
                UpdateZoneButtonsDelegate d = UpdateZoneButtons;
                // Invoke re-enters this method on the UI thread, so the control updates below
                // always run there.
                Invoke(d, new object[] { state });
            }
            else
            {
                if (state)
                {
                    // Connected: connect is shown pressed and locked, disconnect is released, the
                    // lever is checked and the light is green. Not connected gives the mirror
                    // image with an orange light.
                    _SetButtonPressedState(connectButton, true);
                    _SetButtonPressedState(disconnectButton, false);
                    leverCommutator.Checked = true;

                    titlePictureBox.Image = Resources.GreenLight;
                }
                else
                {
                    _SetButtonPressedState(connectButton, false);
                    _SetButtonPressedState(disconnectButton, true);
                    leverCommutator.Checked = false;

                    titlePictureBox.Image = Resources.OrangeLight;
                }
            }
        }

        /// <summary>
        /// Example: pressed true adds the Pressed flag, removes Default, draws a dotted border and
        /// disables the button so it cannot be clicked again; false reverses all four steps.
        /// </summary>
        protected void _SetButtonPressedState(Syncfusion.Windows.Forms.ButtonAdv button, bool pressed)
        {
            if (pressed)
            {
                // option button selected state
                button.State |= Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
                button.State &= (~Syncfusion.Windows.Forms.ButtonAdvState.Default);
                button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Dotted;
                button.Enabled = false;
            }
            else
            {
                button.State &= (~Syncfusion.Windows.Forms.ButtonAdvState.Pressed);
                button.State |= Syncfusion.Windows.Forms.ButtonAdvState.Default;
                button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Solid;
                button.Enabled = true;
            }
        }

        private void StartBackGroundService(object[] arguments)
        {
            // Retreive the system device module
            var systemDevice = (SystemDeviceBrick)kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");

            // This zone is passed as the launcher, and the returned bool is kept so that later
            // stop calls happen only after a successful start.
            serviceBackgroundRun = systemDevice.ExecuteAsynchronousDeviceService("CommandBackGroundManager", this, arguments);
        }

        private void StopBackgroundService()
        {
            // Retreive the system device module
            var systemDevice = (SystemDeviceBrick)kernel.ElementsProvider.GetElement<DeviceBrick>(kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice");

            systemDevice.StopAsynchronousDeviceService("CommandBackGroundManager");
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // The flag is cleared before Initialize runs, so Initialize writes the disconnect but
            // does not try to stop the finished service.
            serviceBackgroundRun = false;
            if (isConnected.value == bool.TrueString)
            {
                Initialize();
            }
        }
        #endregion
    }
}

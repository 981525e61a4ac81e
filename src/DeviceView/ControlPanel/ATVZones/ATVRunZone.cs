/*
 * Keeps a Run and a Stop button in step with device states read from the model.
 * StatesPathToRegister and CommandsPathToRegister resolve their paths, hook handlers to the ones
 * found and return them, and DestroyLayout unhooks them. State handlers compare values with "True"
 * or "False" and route every show or hide through askToChangeRunVisibility and
 * askToChangeStopVisibility. Those two marshal to the UI thread, refuse to show a button unless
 * the fault state reads "False", and remember the wanted visibility while the zone is disabled.
 * Clicks hide the button and write the command, and the command's result handler restores the
 * buttons when the write fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using DeviceView.ControlPanel.BaseZone;
using DeviceView.ControlPanel.Common;
using DeviceView.ControlPanel.Controls;
using static GUILibraryInterfaces.Common.PropertyModel;
using Syncfusion.Windows.Forms;
namespace DeviceView.ControlPanel.ATVZones
{
	//
	// Summary:
	//     Management of AtvRun zone
	public class ATVRunZone : ZoneBase
	{
		//
		// Summary:
		//     Management of AtvRun zone
		private State isRuning = null;
		//
		// Summary:
		//     Management of AtvRun zone
		private State isConnected = null;

		//
		// Summary:
		//     Management of AtvRun zone
		private State runCommandEnabled = null;

		//
		// Summary:
		//     Management of AtvRun zone
		private State runAllowed = null;

		//
		// Summary:
		//     Management of AtvRun zone
		private State isInFault = null;

		//
		// Summary:
		//     Management of AtvRun zone
		private State localStopped = null;

		//
		// Summary:
		//     Management of AtvRun zone
		private bool runIsVisible = false;

		//
		// Summary:
		//     Management of AtvRun zone
		private bool stopIsVisible = false;

		//
		// Summary:
		//     Management of AtvRun zone
		private readonly NotifyEnabledChangedDelegate notifyEnabledChangedDelegate;

		//
		// Summary:
		//     Management of AtvRun zone
		private readonly AskToChangedVisibilityDelegate askToChangedRunVisibilityDelegate;

		//
		// Summary:
		//     Management of AtvRun zone
		private readonly AskToChangedVisibilityDelegate askToChangedStopVisibilityDelegate;

		//
		// Summary:
		//     Management of AtvRun zone
		private Command Run = null;

		//
		// Summary:
		//     Management of AtvRun zone
		private Command Stop = null;

		//
		// Summary:
		//     Management of AtvRun zone
		private IContainer components;

		//
		// Summary:
		//     Management of AtvRun zone
		private DisplaySafetyDialogBox displaySafetyDialogBox = new DisplaySafetyDialogBox();

		//
		// Summary:
		//     Management of AtvRun zone
		private Panel controlsPanel;

		//
		// Summary:
		//     Management of AtvRun zone
		private Label titleLabel;

		//
		// Summary:
		//     Management of AtvRun zone
		private TableLayoutPanel tableLayoutPanelTitleBar;

		//
		// Summary:
		//     Management of AtvRun zone
		private TableLayoutPanel tableLayoutPanel;

		//
		// Summary:
		//     Management of AtvRun zone
		private TableLayoutPanel statesTableLayoutPanel;

		//
		// Summary:
		//     Management of AtvRun zone
		private Panel runPanel;

		//
		// Summary:
		//     Management of AtvRun zone
		private Panel stopPanel;

		//
		// Summary:
		//     Management of AtvRun zone
		private RectangularShadedButton runButton;

		//
		// Summary:
		//     Management of AtvRun zone
		private RectangularShadedButton stopButton;

		//
		// Summary:
		//     Management of AtvRun zone
		public ATVRunZone()
		{
			// Hooked before the child controls exist, so NotifyEnabledChanged relies on runButton
			// and stopButton being created by InitializeComponent before Enabled next changes.
			base.EnabledChanged += NotifyEnabledChanged;
			InitializeComponent();
			// The three delegates are stored before EnabledZone runs, so any Invoke made from here
			// on finds them set rather than null.
			askToChangedRunVisibilityDelegate = askToChangeRunVisibility;
			askToChangedStopVisibilityDelegate = askToChangeStopVisibility;
			notifyEnabledChangedDelegate = NotifyEnabledChanged;
			// The zone starts disabled and is only enabled again through
			// NotifyConnectedStateChanged once the connected state reads "True".
			EnabledZone(false);
		}

		/// <summary>
		/// Hiding is always accepted, but showing needs isInFault to equal "False" exactly. For
		/// example, state true with a fault value of "True" changes neither the button nor
		/// runIsVisible. When the zone is disabled, the accepted value is only stored in
		/// runIsVisible, and NotifyEnabledChanged applies it later.
		/// </summary>
		private void askToChangeRunVisibility(bool state)
		{
			if (base.InvokeRequired)
			{
				// Control.Invoke re-enters this method on the UI thread with the same argument and
				// waits for it, so the branch below only ever runs on the UI thread.
				Invoke(askToChangedRunVisibilityDelegate, state);
			}
			else if (!state || isInFault.value == bool.FalseString)
			{
				if (base.Enabled)
				{
					runButton.Visible = state;
				}
				runIsVisible = state;
			}
		}

		/// <summary>
		/// Follows the same rules as askToChangeRunVisibility, but for stopButton and
		/// stopIsVisible.
		/// </summary>
		private void askToChangeStopVisibility(bool state)
		{
			if (base.InvokeRequired)
			{
				Invoke(askToChangedStopVisibilityDelegate, state);
			}
			else if (!state || isInFault.value == bool.FalseString)
			{
				if (base.Enabled)
				{
					stopButton.Visible = state;
				}
				stopIsVisible = state;
			}
		}

		/// <summary>
		/// Disabling hides both buttons but keeps the remembered flags. Enabling replays those
		/// flags through the visibility methods, so the fault check applies again at that moment.
		/// </summary>
		private void NotifyEnabledChanged(object sender, EventArgs e)
		{
			if (base.InvokeRequired)
			{
				Invoke(notifyEnabledChangedDelegate, sender, e);
			}
			else if (base.Enabled)
			{
				// Going through the delegate rather than setting Visible directly means a button
				// remembered as visible stays hidden if a fault arrived while the zone was
				// disabled.
				askToChangedRunVisibilityDelegate(runIsVisible);
				askToChangedStopVisibilityDelegate(stopIsVisible);
			}
			else
			{
				// runIsVisible and stopIsVisible are left untouched here, so re-enabling restores
				// the earlier visibility.
				runButton.Visible = false;
				stopButton.Visible = false;
			}
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public override void DestroyLayout()
		{
			// A state or command that was not resolved at registration is left null and skipped.
			if (isRuning != null) isRuning.stateChanged -= NotifyRuningStateChanged;
			// Each handler is removed only from a state or command that resolved, matching the
			// guarded subscriptions in the registration methods.
			if (isConnected != null) isConnected.stateChanged -= NotifyConnectedStateChanged;
			if (Run != null) Run.commandChanged -= NotifyWriteRunCommandSuccess;
			if (Stop != null) Stop.commandChanged -= NotifyWriteStopCommandSuccess;
			if (runCommandEnabled != null) runCommandEnabled.stateChanged -= NotifyRunEnabledRuningStateChanged;
			if (runAllowed != null) runAllowed.stateChanged -= NotifyRunAllowedStateChanged;
			if (isInFault != null) isInFault.stateChanged -= NotifyIsInFaultStateChanged;
			if (localStopped != null) localStopped.stateChanged -= NotifyLocalStoppedChanged;
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public override void Initialize()
		{
			// Puts the model into a stopped condition by writing a Stop request and a not-running
			// state. The local-stop and fault handlers call this as well.
			WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state", true);
			WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state", false);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		protected override List<State> StatesPathToRegister()
		{
			// Only states whose path resolves are subscribed and returned. An unresolved one stays
			// null in its field.
			List<State> list = new List<State>();
			isRuning = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state");
			if (isRuning != null)
			{
				isRuning.stateChanged += NotifyRuningStateChanged;
				list.Add(isRuning);
			}
			isConnected = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
			if (isConnected != null)
			{
				isConnected.stateChanged += NotifyConnectedStateChanged;
				list.Add(isConnected);
			}
			runCommandEnabled = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_RunCommandEnabled|ATB#command.state");
			if (runCommandEnabled != null)
			{
				runCommandEnabled.stateChanged += NotifyRunEnabledRuningStateChanged;
				list.Add(runCommandEnabled);
			}
			runAllowed = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_RunAllowed|ATB#command.state");
			if (runAllowed != null)
			{
				runAllowed.stateChanged += NotifyRunAllowedStateChanged;
				list.Add(runAllowed);
			}
			// Unlike the others, this state is read from the device states and its value
			// attribute, and the visibility methods read it on every call.
			isInFault = RetreiveStateFromPath("MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value");
			if (isInFault != null)
			{
				isInFault.stateChanged += NotifyIsInFaultStateChanged;
				list.Add(isInFault);
			}
			localStopped = RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_LocalStopActive|ATB#command.state");
			if (localStopped != null)
			{
				localStopped.stateChanged += NotifyLocalStoppedChanged;
				list.Add(localStopped);
			}
			return list;
		}

		//
		// Summary:
		//     Management of AtvRun zone
		protected override List<Command> CommandsPathToRegister()
		{
			List<Command> list = new List<Command>();
			Run = RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Run|ATB#command.state");
			if (Run != null)
			{
				Run.commandChanged += NotifyWriteRunCommandSuccess;
				// The service id is set on the command before it is returned for registration.
				Run.ServiceId = "RunCommandService";
				list.Add(Run);
			}
			Stop = RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state");
			if (Stop != null)
			{
				Stop.commandChanged += NotifyWriteStopCommandSuccess;
				Stop.ServiceId = "StopCommandService";
				list.Add(Stop);
			}
			return list;
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public void NotifyLocalStoppedChanged(object sender)
		{
			// The comparison is an ordinal, case-sensitive string match, so only the exact text
			// "True" counts as active. Any other value takes the else branch.
			if (localStopped.value == bool.TrueString)
			{
				Initialize();
				askToChangeRunVisibility(state: false);
				// Shows the local stop warning panel through the first FunctionsManagerBrick the
				// kernel provides, or does nothing if there is none.
				displaySafetyDialogBox.DisplayLocalStopScreen(kernel);
			}
			else
			{
				// Only the Run button is offered again here, and only if the fault state reads
				// "False". Stop visibility is left as it was.
				askToChangeRunVisibility(state: true);
			}
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public void NotifyRunAllowedStateChanged(object sender)
		{
			AllowedZone(runAllowed.value == bool.TrueString);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public void NotifyIsInFaultStateChanged(object sender)
		{
			// On a fault both buttons are hidden after the stopped condition is written. When the
			// fault clears, only Run is offered again.
			if (isInFault.value == bool.TrueString)
			{
				Initialize();
				askToChangeRunVisibility(state: false);
				askToChangeStopVisibility(state: false);
			}
			else
			{
				askToChangeRunVisibility(state: true);
			}
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public void NotifyRuningStateChanged(object sender)
		{
			// The name aside, this changes only the pressed look. Running gives a sunken Run
			// button and a raised Stop button, and the reverse when not running.
			UpdateZoneButtonsVisible(isRuning.value == bool.TrueString);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public void NotifyRunEnabledRuningStateChanged(object sender)
		{
			// When the run command is enabled, Stop is shown and Run hidden. Otherwise, and only
			// if not in fault, Stop is shown as Run and the state is written as not running. In
			// fault nothing happens, because the fault handler has already hidden both buttons.
			if (runCommandEnabled.value == bool.TrueString)
			{
				UpdateZoneButtonsEnable(motorRun: true);
				return;
			}
			if (isInFault.value == bool.FalseString)
			{
				// stopButton.Visible is read before UpdateZoneButtonsEnable hides it, so a Stop
				// request is written only when the Stop button was showing.
				if (stopButton.Visible)
				{
					WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state", true);
				}
				UpdateZoneButtonsEnable(motorRun: false);
				WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state", false);
			}
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public void NotifyConnectedStateChanged(object sender)
		{
			EnabledZone(isConnected.value == bool.TrueString);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public void NotifyWriteRunCommandSuccess(object sender, object[] result)
		{
			// Only a result whose first element is boolean true counts as success, and success
			// only records the running state. Null, empty, non-boolean or false restores the buttons from
			// the current running state, undoing the hide done by RunButton_Click.
			if (result != null && result.Length > 0 && result[0] is bool && (bool)result[0])
			{
				WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state", true);
				return;
			}
			// For example, with isRuning at "False" the Run button gets the raised look and is
			// asked to show, while Stop is hidden.
			UpdateZoneButtonsVisible(isRuning.value == bool.TrueString);
			UpdateZoneButtonsEnable(isRuning.value == bool.TrueString);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public void NotifyWriteStopCommandSuccess(object sender, object[] result)
		{
			// Success does nothing. A null, empty, non-boolean or false result restores the buttons from
			// the current running state, undoing the hide done by StopButton_Click.
			if (result == null || result.Length == 0 || !(result[0] is bool) || !(bool)result[0])
			{
				UpdateZoneButtonsVisible(isRuning.value == bool.TrueString);
				UpdateZoneButtonsEnable(isRuning.value == bool.TrueString);
			}
		}

		//
		// Summary:
		//     Management of AtvRun zone
		private void UpdateZoneButtonsEnable(bool motorRun)
		{
			// Despite its name, this sets visibility: motorRun true hides Run and shows Stop,
			// false does the reverse, and both still pass the fault check.
			askToChangeRunVisibility(!motorRun);
			askToChangeStopVisibility(motorRun);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		private void UpdateZoneButtonsVisible(bool run)
		{
			if (run)
			{
				_SetButtonPressedState(runButton, pressed: false);
				_SetButtonPressedState(stopButton, pressed: true);
			}
			else
			{
				_SetButtonPressedState(runButton, pressed: true);
				_SetButtonPressedState(stopButton, pressed: false);
			}
		}

		/// <summary>
		/// The ButtonAdvState flags are swapped with masks so that other bits stay as they were.
		/// For example, Pressed with pressed true becomes Enabled with the FixedSingle border, and
		/// Enabled with pressed false becomes Pressed with the sunken border.
		/// </summary>
		protected void _SetButtonPressedState(ButtonAdv button, bool pressed)
		{
			if (pressed)
			{
				button.State = ((button.State & ~ButtonAdvState.Pressed) | ButtonAdvState.Enabled);
				button.BorderStyleAdv = ButtonAdvBorderStyle.FixedSingle;
			}
			else
			{
				button.State = ((button.State & ~ButtonAdvState.Enabled) | ButtonAdvState.Pressed);
				button.BorderStyleAdv = ButtonAdvBorderStyle.FixedSingleSunken;
			}
		}

		//
		// Summary:
		//     Management of AtvRun zone
		private void RunButton_Click(object sender, EventArgs e)
		{
			// The button is hidden before the write so it cannot be clicked twice while the
			// command is pending.
			askToChangeRunVisibility(state: false);
			WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Run|ATB#command.state", true);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		private void StopButton_Click(object sender, EventArgs e)
		{
			askToChangeStopVisibility(state: false);
			WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Stop|ATB#command.state", true);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		protected override void Dispose(bool disposing)
		{
			// components is only disposed when it was created, and only on an explicit dispose,
			// not from a finalizer.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		//
		// Summary:
		//     Management of AtvRun zone
		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(ATVRunZone));
			tableLayoutPanel = new TableLayoutPanel();
			controlsPanel = new Panel();
			statesTableLayoutPanel = new TableLayoutPanel();
			runPanel = new Panel();
			runButton = new RectangularShadedButton();
			stopPanel = new Panel();
			stopButton = new RectangularShadedButton();
			tableLayoutPanelTitleBar = new TableLayoutPanel();
			titleLabel = new Label();
			tableLayoutPanel.SuspendLayout();
			controlsPanel.SuspendLayout();
			statesTableLayoutPanel.SuspendLayout();
			runPanel.SuspendLayout();
			stopPanel.SuspendLayout();
			tableLayoutPanelTitleBar.SuspendLayout();
			SuspendLayout();
			componentResourceManager.ApplyResources(tableLayoutPanel, "tableLayoutPanel");
			tableLayoutPanel.Controls.Add(controlsPanel, 0, 1);
			tableLayoutPanel.Controls.Add(tableLayoutPanelTitleBar, 0, 0);
			tableLayoutPanel.Name = "tableLayoutPanel";
			controlsPanel.Controls.Add(statesTableLayoutPanel);
			componentResourceManager.ApplyResources(controlsPanel, "controlsPanel");
			controlsPanel.Name = "controlsPanel";
			componentResourceManager.ApplyResources(statesTableLayoutPanel, "statesTableLayoutPanel");
			statesTableLayoutPanel.Controls.Add(runPanel, 0, 0);
			statesTableLayoutPanel.Controls.Add(stopPanel, 0, 1);
			statesTableLayoutPanel.Name = "statesTableLayoutPanel";
			runPanel.Controls.Add(runButton);
			componentResourceManager.ApplyResources(runPanel, "runPanel");
			runPanel.Name = "runPanel";
			runButton.Appearance = ButtonAppearance.Office2007;
			runButton.BorderStyleAdv = ButtonAdvBorderStyle.FixedSingle;
			componentResourceManager.ApplyResources(runButton, "runButton");
			runButton.ForeColor = Color.Green;
			runButton.Name = "runButton";
			runButton.PushButton = true;
			runButton.UseVisualStyle = true;
			runButton.Click += RunButton_Click;
			stopPanel.Controls.Add(stopButton);
			componentResourceManager.ApplyResources(stopPanel, "stopPanel");
			stopPanel.Name = "stopPanel";
			stopButton.Appearance = ButtonAppearance.Office2007;
			stopButton.BorderStyleAdv = ButtonAdvBorderStyle.FixedSingle;
			componentResourceManager.ApplyResources(stopButton, "stopButton");
			stopButton.ForeColor = Color.Red;
			stopButton.Image = Properties.Resources.Stop;
			stopButton.Name = "stopButton";
			stopButton.PushButton = true;
			stopButton.UseVisualStyle = true;
			stopButton.Click += StopButton_Click;
			componentResourceManager.ApplyResources(tableLayoutPanelTitleBar, "tableLayoutPanelTitleBar");
			tableLayoutPanelTitleBar.Controls.Add(titleLabel, 1, 0);
			tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
			componentResourceManager.ApplyResources(titleLabel, "titleLabel");
			titleLabel.Name = "titleLabel";
			componentResourceManager.ApplyResources(this, "$this");
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(tableLayoutPanel);
			base.Name = "ATVRunZone";
			base.PSBackColor.AttributeName = "";
			base.PSBackColor.AttributeType = "";
			base.PSBackColor.Operation = OperationValue.Addition;
			base.PSVisible.AttributeName = "";
			base.PSVisible.AttributeType = "";
			base.PSVisible.Operation = OperationValue.Addition;
			base.PSWidgetIdentifer.AttributeName = "";
			base.PSWidgetIdentifer.AttributeType = "";
			base.PSWidgetIdentifer.Operation = OperationValue.Addition;
			tableLayoutPanel.ResumeLayout(performLayout: false);
			controlsPanel.ResumeLayout(performLayout: false);
			controlsPanel.PerformLayout();
			statesTableLayoutPanel.ResumeLayout(performLayout: false);
			runPanel.ResumeLayout(performLayout: false);
			stopPanel.ResumeLayout(performLayout: false);
			tableLayoutPanelTitleBar.ResumeLayout(performLayout: false);
			ResumeLayout(performLayout: false);
		}

		/// <summary>
		/// Signature matching the two visibility methods, so they can be passed to Control.Invoke.
		/// </summary>
		private delegate void AskToChangedVisibilityDelegate(bool state);

		/// <summary>
		/// Signature matching the EnabledChanged handler, so it can be re-posted to the UI thread.
		/// </summary>
		private delegate void NotifyEnabledChangedDelegate(object sender, EventArgs e);
	}
}

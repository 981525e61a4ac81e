/*
 * A control-panel zone lets the operator switch the ATV between forward and reverse, using two
 * push buttons and a lever that all show one shared direction. StatesPathToRegister and
 * CommandsPathToRegister resolve the zone's states and commands from extra-parameter paths and
 * subscribe handlers to them, and DestroyLayout removes those handlers later. A click disables the
 * zone and writes a command. That command's commandChanged callback then either records the new
 * direction or resyncs the controls from the forwarding state, and it re-enables the zone. State
 * callbacks can arrive off the UI thread, so the visual updates they trigger are marshalled
 * through Invoke.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DeviceView.ControlPanel.ATVZones
{
    using DeviceView.ControlPanel.BaseZone;
    using DeviceView.ControlPanel.Common;

    using ParametersManager.Valorizations.Attributes;

    using Syncfusion.Windows.Forms;

    public class ATVForwardZone : ZoneBase
    {
        #region Private Delegates
        /// <summary>
        /// Both delegates let UpdateZoneButtons and UpdateZoneState call themselves again on the UI
        /// thread when they are reached from another thread.
        /// </summary>
        private delegate void UpdateZoneButtonsDelegate(bool state);
        private delegate void UpdateZoneStateDelegate(bool activate);
        #endregion

        #region Control Members
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel controlsPanel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTitleBar;
        private System.Windows.Forms.PictureBox titlePictureBox;
        private System.Windows.Forms.Panel titlePicturePanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel commutatorTableLayoutPanel;
        private DeviceView.ControlPanel.Controls.LeverSwitch leverCommutator;
        private System.Windows.Forms.TableLayoutPanel commutatorButtonsTableLayoutPanel;
        private Controls.RectangularShadedButton ReverseButton;
        private Controls.RectangularShadedButton ForwardButton;
        #endregion

        #region Fields

        /// <summary>
        /// Each state is resolved by StatesPathToRegister and stays null when its path does not
        /// resolve, which is why DestroyLayout checks each one first; values are compared with
        /// bool.TrueString, so only the exact text "True" counts as set.
        /// </summary>
        private State isForwarding;
        private State isConnected;
        private State forwardAllowed;
        /// <summary>
        /// Resolved by CommandsPathToRegister, which tags them with the service ids
        /// ForwardCommandService and ReverseCommandService; their commandChanged events carry the
        /// result of a write.
        /// </summary>
        private Command forward;
        private Command reverse;

        #endregion

        #region Virtual Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the title bar holds a status light and a label, and the controls panel
        /// holds the lever and a column with the forward button above the reverse button. The Click
        /// handlers wired here are the only link from the controls to the zone logic.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceView.ControlPanel.ATVZones.ATVForwardZone));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.controlsPanel = new System.Windows.Forms.Panel();
            this.commutatorTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.commutatorButtonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.ReverseButton = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.ForwardButton = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.leverCommutator = new DeviceView.ControlPanel.Controls.LeverSwitch();
            this.tableLayoutPanelTitleBar = new System.Windows.Forms.TableLayoutPanel();
            this.titleLabel = new System.Windows.Forms.Label();
            this.titlePicturePanel = new System.Windows.Forms.Panel();
            this.titlePictureBox = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel.SuspendLayout();
            this.controlsPanel.SuspendLayout();
            this.commutatorTableLayoutPanel.SuspendLayout();
            this.commutatorButtonsTableLayoutPanel.SuspendLayout();
            this.tableLayoutPanelTitleBar.SuspendLayout();
            this.titlePicturePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.controlsPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanelTitleBar, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // controlsPanel
            // 
            this.controlsPanel.Controls.Add(this.commutatorTableLayoutPanel);
            resources.ApplyResources(this.controlsPanel, "controlsPanel");
            this.controlsPanel.Name = "controlsPanel";
            // 
            // commutatorTableLayoutPanel
            // 
            resources.ApplyResources(this.commutatorTableLayoutPanel, "commutatorTableLayoutPanel");
            this.commutatorTableLayoutPanel.Controls.Add(this.commutatorButtonsTableLayoutPanel, 0, 0);
            this.commutatorTableLayoutPanel.Controls.Add(this.leverCommutator, 0, 0);
            this.commutatorTableLayoutPanel.Name = "commutatorTableLayoutPanel";
            // 
            // commutatorButtonsTableLayoutPanel
            // 
            resources.ApplyResources(this.commutatorButtonsTableLayoutPanel, "commutatorButtonsTableLayoutPanel");
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.ReverseButton, 0, 1);
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.ForwardButton, 0, 0);
            this.commutatorButtonsTableLayoutPanel.Name = "commutatorButtonsTableLayoutPanel";
            // 
            // ReverseButton
            // 
            resources.ApplyResources(this.ReverseButton, "ReverseButton");
            this.ReverseButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.ReverseButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.InsetFlat;
            this.ReverseButton.Name = "ReverseButton";
            this.ReverseButton.PushButton = true;
            this.ReverseButton.UseVisualStyle = true;
            this.ReverseButton.Click += new System.EventHandler(this.ReverseButton_Click);
            // 
            // ForwardButton
            // 
            resources.ApplyResources(this.ForwardButton, "ForwardButton");
            this.ForwardButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
            this.ForwardButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.InsetFlat;
            this.ForwardButton.Name = "ForwardButton";
            this.ForwardButton.PushButton = true;
            this.ForwardButton.UseVisualStyle = true;
            this.ForwardButton.Click += new System.EventHandler(this.ForwardButton_Click);
            // 
            // leverCommutator
            // 
            resources.ApplyResources(this.leverCommutator, "leverCommutator");
            this.leverCommutator.Name = "leverCommutator";
            this.leverCommutator.UseVisualStyleBackColor = true;
            this.leverCommutator.Click += new System.EventHandler(this.Lever_Click);
            // 
            // tableLayoutPanelTitleBar
            // 
            resources.ApplyResources(this.tableLayoutPanelTitleBar, "tableLayoutPanelTitleBar");
            this.tableLayoutPanelTitleBar.Controls.Add(this.titleLabel, 1, 0);
            this.tableLayoutPanelTitleBar.Controls.Add(this.titlePicturePanel, 0, 0);
            this.tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.Name = "titleLabel";
            // 
            // titlePicturePanel
            // 
            this.titlePicturePanel.Controls.Add(this.titlePictureBox);
            resources.ApplyResources(this.titlePicturePanel, "titlePicturePanel");
            this.titlePicturePanel.Name = "titlePicturePanel";
            // 
            // titlePictureBox
            // 
            resources.ApplyResources(this.titlePictureBox, "titlePictureBox");
            this.titlePictureBox.Name = "titlePictureBox";
            this.titlePictureBox.TabStop = false;
            // 
            // ATVForwardZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ATVForwardZone";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.tableLayoutPanel.ResumeLayout(false);
            this.controlsPanel.ResumeLayout(false);
            this.commutatorTableLayoutPanel.ResumeLayout(false);
            this.commutatorTableLayoutPanel.PerformLayout();
            this.commutatorButtonsTableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanelTitleBar.ResumeLayout(false);
            this.titlePicturePanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ATVForwardZone"/> class.
        /// </summary>
        public ATVForwardZone()
            : base()
        {
            this.InitializeComponent();
            
            // Start with the disconnected look, an orange light and a disabled zone, until the
            // connected state reports "True" through UpdateZoneState.
            this.titlePictureBox.Image = DeviceView.ControlPanel.Properties.Resources.OrangeLight;
            this.EnabledZone(false);
        }
        #endregion

        #region ZoneBase virtual Methods

        /// <summary>
        /// Unsubscribes every handler whose state or command was resolved at registration.
        /// </summary>
        public override void DestroyLayout()
        {
            // Removing with a new delegate instance still drops the earlier subscription, because
            // delegates compare equal when they target the same method on the same object.
            if (this.isForwarding != null) this.isForwarding.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyForwardingStateChanged);
            if (this.isConnected != null) this.isConnected.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyConnectedStateChanged);

            if (this.forward != null) this.forward.commandChanged -= new ZoneCommandValueChangedHandler(this.NotifyWriteForwardCommandSuccess);
            if (this.reverse != null) this.reverse.commandChanged -= new ZoneCommandValueChangedHandler(this.NotifyWriteReverseCommandSuccess);
            if (this.forwardAllowed != null) this.forwardAllowed.stateChanged -= new ZoneStateValueChangedHandler(this.NotifyForwardAllowedStateChanged);
        }

        /// <summary>
        /// Resolves each state path, subscribes its handler and returns only the states that
        /// resolved; for example, if only the connected path resolves, the returned list has one
        /// entry and the other two fields stay null.
        /// </summary>
        protected override List<State> StatesPathToRegister()
        {
            List<State> statesList = new List<State>();

            this.isForwarding = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardState|ATB#command.state");
            if (isForwarding != null)
            {
                this.isForwarding.stateChanged += new ZoneStateValueChangedHandler(this.NotifyForwardingStateChanged);
                statesList.Add(this.isForwarding);
            }

            this.isConnected = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state");
            if (isConnected != null)
            {
                this.isConnected.stateChanged += new ZoneStateValueChangedHandler(this.NotifyConnectedStateChanged);
                statesList.Add(this.isConnected);
            }

            this.forwardAllowed = this.RetreiveStateFromPath("MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardAllowed|ATB#command.state");
            if (forwardAllowed != null)
            {
                this.forwardAllowed.stateChanged += new ZoneStateValueChangedHandler(this.NotifyForwardAllowedStateChanged);
                statesList.Add(this.forwardAllowed);
            }

            return statesList;
        }

        /// <summary>
        /// Same pattern for the two commands; each resolved command gets its ServiceId before it is
        /// returned for registration.
        /// </summary>
        protected override List<Command> CommandsPathToRegister()
        {
            List<Command> commandList = new List<Command>();

            this.forward = this.RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Forward|ATB#command.state");
            if (this.forward != null)
            {
                this.forward.commandChanged += new ZoneCommandValueChangedHandler(this.NotifyWriteForwardCommandSuccess);
                this.forward.ServiceId = "ForwardCommandService";
                commandList.Add(this.forward);
            }

            this.reverse = this.RetreiveCommandFromPath("MDL#Environment|CFG#ATVCommandState|PRM#Command_Reverse|ATB#command.state");
            if (this.reverse != null)
            {
                this.reverse.commandChanged += new ZoneCommandValueChangedHandler(this.NotifyWriteReverseCommandSuccess);
                this.reverse.ServiceId = "ReverseCommandService";
                commandList.Add(this.reverse);
            }

            return commandList;
        }

        /// <summary>
        /// Left empty, so when the panel resets every zone through Initialize this zone keeps its
        /// current buttons and light.
        /// </summary>
        public override void Initialize()
        {
        }
        #endregion

        public void NotifyForwardAllowedStateChanged(object sender)
        {
            // Any value other than the exact text "True", including "true" or null, passes false
            // to AllowedZone.
            bool state = this.forwardAllowed.value == bool.TrueString;
            this.AllowedZone(state);
        }

        #region Virtual Methods

        /// <summary>
        /// Determines if the forward or reverse button is in "pressed" state
        /// </summary>
        /// <param name="sender"></param>
        public void NotifyForwardingStateChanged(object sender)
        {
            // A forwarding value of "True" shows forward pressed with the lever checked; any other
            // value shows reverse pressed.
            this.UpdateZoneButtons(isForwarding.value == bool.TrueString);
        }

        public void NotifyConnectedStateChanged(object sender)
        {
            this.UpdateZoneState(isConnected.value == bool.TrueString);
        }

        /// <summary>
        /// Determines is the ATV is connected or not
        /// </summary>
        /// <param name="activate"></param>
        private void UpdateZoneState(bool activate)
        {
            // Use Invoke because this is called by the monitoring service
            // Use of Invoke instead of BeginInvoke in order to wait for the end of the method execution before getting out
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateZoneStateDelegate(this.UpdateZoneState), new object[] { activate });
            }
            else
            {
                // Connecting enables the zone, turns the light green and also writes the forward
                // command, so each transition to connected requests forward; disconnecting
                // disables the zone and restores the orange light.
                this.EnabledZone(activate);
                
                if (activate == true)
                {
                    this.titlePictureBox.Image = DeviceView.ControlPanel.Properties.Resources.GreenLight;

                    this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Forward|ATB#command.state", true);

                }
                else
                {
                    this.titlePictureBox.Image = DeviceView.ControlPanel.Properties.Resources.OrangeLight;
                }
                  
            }
        }

        /// <summary>
        /// Runs when a forward write reports back. Only a first element that is the bool true
        /// counts as success: {true} records forward in State_ForwardState, while null, an empty
        /// array, {false} or {"True"} restore the controls from the current forwarding state. In
        /// every case the zone is re-enabled afterwards, which ends the lock taken by
        /// Forward_Validation.
        /// </summary>
        public void NotifyWriteForwardCommandSuccess(object sender, object[] success)
        {
            // Success
            if (success != null && success.Length > 0 && success[0] is bool && (bool)success[0] == true)
            {
                // Update state in the extra PM
                this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardState|ATB#command.state", true);
            }
            else
            {
                this.UpdateZoneButtons(isForwarding.value == bool.TrueString);
            }

            // The zone can be clicked again
            EnabledZone(true);
        }

        /// <summary>
        /// Mirrors the forward handler, except that success writes false to the same
        /// State_ForwardState. Both directions share that one state, and false means reverse.
        /// </summary>
        public void NotifyWriteReverseCommandSuccess(object sender, object[] success)
        {
            // Success
            if (success != null && success.Length > 0 && success[0] is bool && (bool)success[0] == true)
            {
                // Update state in the extra PM
                this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#State_ForwardState|ATB#command.state", false);
            }
            else
            {
                this.UpdateZoneButtons(isForwarding.value == bool.TrueString);
            }

            // The zone can be clicked again
            EnabledZone(true);
        }

        /// <summary>
        /// The two directions are kept exclusive: exactly one button is pressed, and the lever's
        /// Checked follows forward.
        /// </summary>
        private void UpdateZoneButtons(bool state)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new UpdateZoneButtonsDelegate(this.UpdateZoneButtons), new object[] { state });
            }
            else
            {
                if (state)
                {
                    this._SetButtonPressedState(this.ForwardButton, true);
                    this._SetButtonPressedState(this.ReverseButton, false);
                    this.leverCommutator.Checked = true;
                }
                else
                {
                    this._SetButtonPressedState(this.ForwardButton, false);
                    this._SetButtonPressedState(this.ReverseButton, true);
                    this.leverCommutator.Checked = false;
                }
            }
        }

        /// <summary>
        /// Activate zone button
        /// </summary>
        protected void _SetButtonPressedState(ButtonAdv button, bool pressed)
        {
            // Pressed and Default are toggled together so that the button carries only one of
            // them. The pressed button is also disabled, so the current direction cannot be
            // requested again until the other one is chosen.
            if (pressed)
            {
                // Add Pressed
                button.State |= ButtonAdvState.Pressed;

                // Remove Default
                button.State &= ~ButtonAdvState.Default;

                button.BorderStyleAdv = ButtonAdvBorderStyle.InsetPressed;
                button.Enabled = false;
            }
            else
            {
                // Remove Pressed
                button.State &= ~ButtonAdvState.Pressed;

                // Add Default
                button.State |= ButtonAdvState.Default;

                button.BorderStyleAdv = ButtonAdvBorderStyle.InsetFlat;
                button.Enabled = true;
            }
        }

        #endregion

        #region Buttons

        /// <summary>
        /// The Checked value the lever holds when Click is raised chooses the direction. If the
        /// write later fails, the command handler sets the lever back from the forwarding state.
        /// </summary>
        private void Lever_Click(object sender, EventArgs e)
        {
            if (leverCommutator.Checked == true)
            {
                Forward_Validation();
            }
            else
            {
                Reverse_Validation();
            }
        }

        private void ForwardButton_Click(object sender, EventArgs e)
        {
            this.Forward_Validation();
        }

        /// <summary>
        /// The zone stays disabled until the forward command's commandChanged handler re-enables
        /// it, which blocks a second request while one is pending.
        /// </summary>
        private void Forward_Validation()
        {
            // Disable the zone until it gets a response
            this.EnabledZone(false);

            // Writing the command for forwarding
            this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Forward|ATB#command.state", true);
        }

        private void ReverseButton_Click(object sender, EventArgs e)
        {
            this.Reverse_Validation();
        }

        /// <summary>
        /// Writes true to the reverse command rather than false to the forward one, because which
        /// command is written is what selects the direction.
        /// </summary>
        private void Reverse_Validation()
        {
            // Disable the zone until it gets a response
            this.EnabledZone(false);

            // Writing the command for reversing
            this.WriteCommand_StateInExtraPM("MDL#Environment|CFG#ATVCommandState|PRM#Command_Reverse|ATB#command.state", true);
        }

        #endregion
    }
}

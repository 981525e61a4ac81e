/*
 * Runs a drive's internal motion profile from an operation-mode panel and keeps its Start button
 * in step with the drive's state. On Start, the panel stops autotuning if it is active and
 * downloads the distance. It then writes the PCONTROL parameter (-1, or the cycle count for a
 * symmetric move) either at once or, with auto start, after the scope reports READY. Changes to
 * power, the movement-complete bit, the command state and the scope state all lead into
 * internalProfileInProgressAttribute_ValueChanged. That handler either clears the in-progress flag
 * or decides whether Start is enabled. The in-progress and waiting-scope flags live in the
 * extra-data parameter model and are shared through attributes. The proceed buttons must be wired
 * by CompleteProceedButtonsInitialization before InitializeFromConf sets the Stop button, and
 * Destroy removes the subscriptions both methods added.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using Servo4CommandServices;
using Servo4CommandServices.Constants;
using Servo4Debug;
using Servo4GraphicControls.Button;
using ScopeGUI;
using Servo4utils;
using ParametersManager.Architecture;
using Servo4CommonUtils;

namespace Servo4.OpModes
{
    /// <summary>
    /// Operation-mode panel that runs the drive's internal test profile. The Start button is
    /// enabled only while power is on and no profile is flagged in progress. Start is disabled
    /// while another task holds the drive. With auto start on, the profile waits until the scope
    /// reports READY.
    /// </summary>
    public class InternalProfilePanel :
        OpModePanel,
        IDownloadFinishedHandler
    {
        #region ATTRIBUTES

        /// <summary>
        /// File name only. LoadDefaultScopeSettings resolves it to a full path under the current
        /// drive's data folder.
        /// </summary>
        private const string DEFAULT_SCOPE_SETTINGS = "DefaultScopeSettings_Manual_Tuning.xml";

        /// <summary>
        /// toStartButton_Pressed reads this value. Any nonzero integer makes the panel stop
        /// autotuning before it writes PCONTROL.
        /// </summary>
        private const string HDTUNEACTIVE_ATTRIBUTE = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_28|ATB#Value"; // <NamedElement Name="ID_P9_28"
        /// <summary>
        /// Set to 0 and downloaded synchronously when Start finds autotuning active.
        /// </summary>
        private const string ATMODE_ATTRIBUTE = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P2_32|ATB#Value"; // <NamedElement Name="ID_P2_32"
        /// <summary>
        /// The profile command: -1 or the cycle count starts a profile, and 0 stops it. Both are
        /// downloaded asynchronously.
        /// </summary>
        private const string PCONTROL_ATTRIBUTE = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_36|ATB#Value"; // <NamedElement Name="ID_P10_36"

        /// <summary>
        /// The value is unboxed to ScopeStates by ScopeStatus, and each of its changes runs
        /// scopeStateCurrentAttribute_ValueChanged.
        /// </summary>
        private const string SCOPE_CURRENT_STATE_ATTRIBUTE = "MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#ScopeStateCurrent";
        /// <summary>
        /// In-progress gates the Start button. The waiting flag marks a Start request that is
        /// waiting for the scope to reach READY.
        /// </summary>
        private const string INTERNAL_PROFILE_IN_PROGRESS = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#InternalProfileInProgress";
        private const string INTERNAL_PROFILE_WAITING_SCOPE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#InternalProfileWaitingScope";

        /// <summary>
        /// Looked up once in InitializeFromConf and never unsubscribed, since no handler is
        /// attached to them.
        /// </summary>
        private IAttribute hdTuneActiveAttribute;
        private IAttribute atModeAttribute;
        private IAttribute pControlAttribute;

        /// <summary>
        /// Taken from proceedButtons. Destroy sets them to null, and the Pressed handlers check for
        /// that before doing anything.
        /// </summary>
        private ButtonControl toStartButton;
        private ButtonControl toStopButton;

        /// <summary>
        /// Used only to open or save scope configuration files through its Controller.
        /// </summary>
        private ScopeGUIBrick scopeGUIBrick;
        private IAttribute scopeStateCurrentAttribute;
        /// <summary>
        /// Written with two values in sequence when auto start has to request an acquisition before
        /// the profile can launch.
        /// </summary>
        private IAttribute startAcquisitionServiceLauncher;

        private IAttribute internalProfileInProgressAttribute;
        private IAttribute internalProfileWaitingScopeAttribute;
        /// <summary>
        /// Each of these three is subscribed, so a change re-evaluates the in-progress flag and the
        /// Start button.
        /// </summary>
        private IAttribute powerValueAttribute;
        private IAttribute movementCompleteAttribute;
        private IAttribute commandAttribute;

#pragma warning disable 169, 414
        private IContainer components;
#pragma warning restore 169, 414

        /// <summary>
        /// Returned by GetPanelLayout so the base panel can place this grid.
        /// </summary>
        private TableLayoutPanel controlsLayout;
        /// <summary>
        /// Each control binds to the parameter path in its Tag. Only velocity and distance download
        /// on change.
        /// </summary>
        private Servo4GraphicControls.Edit.EditControl pVelocityEditControl;
        private Servo4GraphicControls.Edit.EditControl pDistanceEditControl;
        private Servo4GraphicControls.Edit.EditControl pAccEditControl;
        private Servo4GraphicControls.Edit.EditControl pDecEditControl;
        /// <summary>
        /// Its checked state enables the cycles control and selects between -1 and the cycle count
        /// in launchProfile.
        /// </summary>
        private Servo4GraphicControls.Radio.CheckBoxControl symetricMoveCheckBox;
        private Servo4GraphicControls.Edit.EditControl cylesEditControl;
        /// <summary>
        /// Read both when Start is pressed and when the scope reaches READY.
        /// </summary>
        private Servo4GraphicControls.Radio.CheckBoxControl autoStartcheckBoxControl;

        #endregion ATTRIBUTES

        #region CONSTRUCTOR

        /// <summary>
        /// Builds only the controls. Attributes, handlers and buttons are bound later by
        /// InitializeFromConf and CompleteProceedButtonsInitialization.
        /// </summary>
        public InternalProfilePanel()
            : base()
        {
            InitializeComponent();
        }

        #endregion CONSTRUCTOR

        #region METHODS (overrided)

        /// <summary>
        /// Undo every subscription made in InitializeFromConf and
        /// CompleteProceedButtonsInitialization, then drop the references. The waiting-scope
        /// attribute has no handler, so only the others need unregistering.
        /// </summary>
        public override void Destroy()
        {
            DebugOutput.WriteInfo("InternalProfilePanel::Destroy() : Enter");
            // Each reference is set to null after unsubscribing. A later InitializeFromConf then
            // fetches it again and, through its register flag, subscribes exactly once more.
            if (this.scopeStateCurrentAttribute != null)
            {
                DebugOutput.WriteInfo("InternalProfilePanel::Destroy() : Unregister scopeStateCurrentAttribute_ValueChanged");
                this.scopeStateCurrentAttribute.ValueChanged -= this.scopeStateCurrentAttribute_ValueChanged;
                this.scopeStateCurrentAttribute = null;
            }

            if (this.commandAttribute != null)
            {
                this.commandAttribute.ValueChanged -= comandAttribute_ValueChanged;
                this.commandAttribute = null;
            }

            // With the button set to null, a Pressed event that still arrives takes the handler's
            // error branch instead of writing to the drive.
            if (this.toStartButton != null)
            {
                DebugOutput.WriteInfo("InternalProfilePanel::Destroy() : Unregister toStartButton_Pressed");
                this.toStartButton.button.Pressed -= this.toStartButton_Pressed;
                this.toStartButton = null;
            }

            if (this.toStopButton != null)
            {
                DebugOutput.WriteInfo("InternalProfilePanel::Destroy() : Unregister toStopButton_Pressed");
                this.toStopButton.button.Pressed -= this.toStopButton_Pressed;
                this.toStopButton = null;
            }

            if (this.internalProfileInProgressAttribute != null)
            {
                this.internalProfileInProgressAttribute.ValueChanged -= internalProfileInProgressAttribute_ValueChanged;
                this.internalProfileInProgressAttribute = null;
            }

            if (this.movementCompleteAttribute != null)
            {
                this.movementCompleteAttribute.ValueChanged -= movementCompleteAttribute_ValueChanged;
                this.movementCompleteAttribute = null;
            }

            if (this.powerValueAttribute != null)
            {
                this.powerValueAttribute.ValueChanged -= this.powerValueAttribute_ValueChanged;
                this.powerValueAttribute = null;
            }
            // The base cleanup runs after this panel's own subscriptions are removed.
            base.Destroy();
            DebugOutput.WriteInfo("InternalProfilePanel::Destroy() : Exit");
        }

        #endregion METHODS (overrided)

        #region METHODS (initialization)

        /// <summary>
        /// The base initialization runs first. Lookups follow, then subscriptions, and finally the
        /// scope and progress handlers run once so the buttons match the present drive state.
        /// </summary>
        public override void InitializeFromConf(
            IConfiguration opModeConf,
            ICommandPanel cmdPanel,
            ICommandManager cmdManager)
        {
            base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);
            DebugOutput.WriteInfo("InternalProfilePanel::InitializeFromConf() : Enter");
            // Attributes are looked up once. A later call keeps the existing references.
            if (this.hdTuneActiveAttribute == null){
                this.hdTuneActiveAttribute = cmdManager.DriveDevicePM.GetAttribute(InternalProfilePanel.HDTUNEACTIVE_ATTRIBUTE);
            }
            if (this.atModeAttribute == null){
                this.atModeAttribute = cmdManager.DriveDevicePM.GetAttribute(InternalProfilePanel.ATMODE_ATTRIBUTE);
            }
            if (this.pControlAttribute == null){
                this.pControlAttribute = cmdManager.DriveDevicePM.GetAttribute(InternalProfilePanel.PCONTROL_ATTRIBUTE);
            }
            if (this.scopeGUIBrick == null)
            {
                // The default scope settings are loaded only when the brick is first obtained. The
                // call does not check whether the brick is null.
                this.scopeGUIBrick = kernel.ElementsProvider.GetElement<ScopeGUIBrick>(cmdManager.DtmName + "#SystemDeviceModule#SystemDeviceModule.DD.ScopeGUIBrick");
                // Goes through LoadDefaultScopeSettings, which uses kernel and
                // commandManager.Drive to build the file path.
                this.UpdateCurrentScopeSettings();
            }
            if (this.commandAttribute == null)
            { 
                // Unlike the attributes below, the command attribute is subscribed at the point of
                // lookup, guarded by the same null test.
                this.commandAttribute = cmdManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Command|ATB#Value");
                if (this.commandAttribute != null)
                {
                    this.commandAttribute.ValueChanged += comandAttribute_ValueChanged;
                }
            }

            // The flags record whether the attribute was fetched in this call. Handlers are then
            // added only once, even when InitializeFromConf runs again on the same panel.
            bool powerValseAttributeRegisterRequired = false;
            if (this.powerValueAttribute == null)
            {
                this.powerValueAttribute = this.commandManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Power|ATB#Value");
                powerValseAttributeRegisterRequired = true;
            }

            bool movementCompleteAttributeRegisterRequired = false;
            if (this.movementCompleteAttribute == null)
            {
                // The BIT# suffix selects one bit of ID_P0_46. MovementComplete reads it with
                // AsBoolean.
                this.movementCompleteAttribute = this.commandManager.DriveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value|BIT#ID_P0_46_4");
                movementCompleteAttributeRegisterRequired = true;
            }

            bool scopeStateCurrentAttributeRegisterRequired = false;
            // Both flags stay false if the extra-data brick is missing, so neither handler is
            // attached in that case.
            bool internalProfileInProgressAttributeRegisterRequired = false;

            // This model holds the scope state and both applicative flags. If it is absent,
            // ScopeStatus reads STOPPED and both flags read false.
            ParametersManagerBrick systemDeviceExtraPMBrick = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(cmdManager.DtmName + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            if (systemDeviceExtraPMBrick != null)
            {
                if (this.scopeStateCurrentAttribute == null)
                {
                    this.scopeStateCurrentAttribute = systemDeviceExtraPMBrick.parameterManagerPort.GetAttribute(SCOPE_CURRENT_STATE_ATTRIBUTE);
                    scopeStateCurrentAttributeRegisterRequired = true;
                }

                if (this.internalProfileInProgressAttribute == null)
                {
                    this.internalProfileInProgressAttribute = systemDeviceExtraPMBrick.parameterManagerPort.GetAttribute(INTERNAL_PROFILE_IN_PROGRESS);
                    internalProfileInProgressAttributeRegisterRequired = true;
                }

                if (this.internalProfileWaitingScopeAttribute == null)
                {
                    // Fetched without a handler. It is only read and written through
                    // InternalProfileWaitingScope.
                    this.internalProfileWaitingScopeAttribute = systemDeviceExtraPMBrick.parameterManagerPort.GetAttribute(INTERNAL_PROFILE_WAITING_SCOPE);
                }
            }
            else
            {
                DebugOutput.WriteError("InternalProfilePanel::InitializeFromConf() : Can't retrieve systemDeviceExtraPMBrick");
            }

            // Subscriptions are made only after every lookup, so a handler that fires at once can
            // already see all the other attributes.
            if (this.powerValueAttribute != null)
            {
                if (powerValseAttributeRegisterRequired)
                {
                    // Power changes go to powerValueAttribute_ValueChanged, which re-runs the
                    // progress handler.
                    this.powerValueAttribute.ValueChanged += new IAttributeValueChangedHandler(this.powerValueAttribute_ValueChanged);
                }
            }

            if (this.movementCompleteAttribute != null)
            {
                if (movementCompleteAttributeRegisterRequired)
                {
                    this.movementCompleteAttribute.ValueChanged += new IAttributeValueChangedHandler(this.movementCompleteAttribute_ValueChanged);
                }
            }

            if (this.scopeStateCurrentAttribute != null)
            {
                if (scopeStateCurrentAttributeRegisterRequired)
                {
                    this.scopeStateCurrentAttribute.ValueChanged += new IAttributeValueChangedHandler(this.scopeStateCurrentAttribute_ValueChanged);
                }
                // Run the handler once now so the panel reflects the current scope state without
                // waiting for a change.
                this.scopeStateCurrentAttribute_ValueChanged(this, this.scopeStateCurrentAttribute);
            }

            // This runs after the scope handler, so the Start button ends up decided by the
            // progress rules even if the scope handler changed the flag.
            if (this.internalProfileInProgressAttribute != null)
            {
                if (internalProfileInProgressAttributeRegisterRequired)
                {
                    this.internalProfileInProgressAttribute.ValueChanged += new IAttributeValueChangedHandler(this.internalProfileInProgressAttribute_ValueChanged);
                }
                // Run the handler once now so the Start button matches the current power, movement
                // and progress state.
                this.internalProfileInProgressAttribute_ValueChanged(this, this.internalProfileInProgressAttribute);
            }

            // V1.4.0 - begin
            this.startAcquisitionServiceLauncher = this.commandManager.SystemExtraDataPM.GetAttribute("MDL#ExtraDataPM|CFG#ScopeServices|ATB#SystemStartAcquisition");
            // Stop stays available regardless of state, so a running profile can always be
            // stopped.
            this.toStopButton.Enabled = true;
            // V1.4.0 - end

            // V1.5.3
            this.cylesEditControl.Enabled = this.symetricMoveCheckBox.Checked;

            // The Stop button and the cycles control are set just above, after the handlers. That
            // way the initial handler runs do not override them.
            DebugOutput.WriteInfo("InternalProfilePanel::InitializeFromConf() : Exit");
        }

        #endregion METHODS (initialization)

        #region METHODS (milestone handlers)

        /// <summary>
        /// Reads the field rather than the attribute argument. It only ever disables Start and
        /// never enables it.
        /// </summary>
        private void comandAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (this.commandAttribute != null)
            {
                // This is an unbox, so the stored object must be a boxed COMMAND_STATES or its
                // underlying integer type.
                COMMAND_STATES command = (COMMAND_STATES)this.commandAttribute.AsObject();
                switch(command)
                {
                    // Commissioning or configuration means another task holds the drive, so Start
                    // is disabled. Other states leave the button unchanged.
                    case COMMAND_STATES.STATE_COMMISSIONING:
                    case COMMAND_STATES.STATE_CONFIGURATION:
                        {
                            DebugOutput.WriteInfo("comandAttribute_ValueChanged : exclusive access -> "+command);
                            // Goes through EnableStartButton, which moves the change onto the UI
                            // thread when needed.
                            this.EnableStartButton = false;
                        }
                        break;
                    default:
                        {
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reacts to scope state changes and also runs once directly from InitializeFromConf. The
        /// drive command state is read first, because it decides whether the scope state matters at
        /// all.
        /// </summary>
        private void scopeStateCurrentAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                if (this.commandAttribute != null)
                {
                    // Re-read on every call, so a command change between two scope events is taken
                    // into account.
                    COMMAND_STATES command = (COMMAND_STATES)this.commandAttribute.AsObject();
                    switch(command)
                    {
                        // Scope state changes are handled only while the drive command state is
                        // DIAG or AUTOTUNING. Any other state clears the in-progress flag, and
                        // through its setter the waiting flag too.
                        case COMMAND_STATES.STATE_DIAG:
                        case COMMAND_STATES.STATE_AUTOTUNING:
                        {
                            DebugOutput.WriteInfo("scopeStateCurrentAttribute_ValueChanged : current value -> "+this.ScopeStatus);
                            // ScopeStatus re-reads the attribute field rather than using the
                            // argument.
                            switch(this.ScopeStatus)
                            {
                                // Intermediate scope states leave the flags and the Start button
                                // as they are.
                                case ScopeStates.STOPPED:
                                case ScopeStates.WAIT:
                                case ScopeStates.RUN:
                                {
                                    break;
                                }
                                case ScopeStates.AVAILABLE:
                                {
                                    // Once the scope is AVAILABLE again, re-run the progress check
                                    // so the flag and the Start button can be updated.
                                    internalProfileInProgressAttribute_ValueChanged(sender, internalProfileInProgressAttribute);
                                    // Returns so the outer break is not reached and no further
                                    // state is touched.
                                    return; 
                                }
                                case ScopeStates.READY:
                                {
                                    // Auto start fires only if Start asked for it, that is, the
                                    // waiting flag is set. A READY state reached any other way
                                    // does not launch the profile.
                                    if (autoStartcheckBoxControl.ValueAttribute != null &&
                                        autoStartcheckBoxControl.ValueAttribute.AsBoolean() &&
                                        this.InternalProfileWaitingScope)
                                    {
                                        // launchProfile sets the in-progress flag only if the
                                        // PCONTROL write and download request both succeed.
                                        this.launchProfile();
                                    }
                                    // The waiting flag is cleared on every READY, even when
                                    // nothing was launched, so a later READY cannot start a stale
                                    // request.
                                    this.InternalProfileWaitingScope = false;
                                    // For example, with auto start off, a READY that follows a
                                    // Start request clears the waiting flag without launching.
                                    return;
                                }
                                default:
                                {
                                    return;
                                }
                            }
                            break;
                        }
                        default:
                        {
                            DebugOutput.WriteInfo("scopeStateCurrentAttribute_ValueChanged : exclusive access -> "+command);
                            this.InternalProfileInProgress = false;
                            break;
                        }
                    }
                }
                else
                {
                    // Without a command attribute the drive state is unknown, so the profile is
                    // treated as not running.
                    this.InternalProfileInProgress = false;
                }
            }
        }
        #endregion METHODS (milestone handlers)

        #region METHODS (ui handlers)

        private ScopeStates ScopeStatus
        {
            get
            {
                if (this.scopeStateCurrentAttribute != null)
                {
                    // This is an unbox, so the attribute must hold a boxed ScopeStates or its
                    // underlying integer type.
                    return (ScopeStates)this.scopeStateCurrentAttribute.AsObject();
                }
                // A missing scope attribute reads as STOPPED. This never matches AVAILABLE or
                // READY.
                return ScopeStates.STOPPED;
            }
        }

        private bool PowerStageEnabled
        {
            get
            {
                if (this.powerValueAttribute != null)
                {
                    // Converts the boxed value to a 64-bit integer and reports whether that
                    // worked.
                    ConvertionResult convertResult = Converters.GetInt64ValueInvariant(powerValueAttribute.AsObject());
                    if (convertResult.Success)
                    {
                        // Only the value 1 means powered. A null attribute or a failed conversion
                        // gives false.
                        return (convertResult.Value == POWER_CONSTANTS.POWER_ENABLED);
                    }
                    else
                    {
                        // The code then falls through to the null log line below and returns
                        // false.
                        DebugOutput.WriteError("InternalProfilePanel::PowerStageEnabled : attribute value convert failed");
                    }
                }
                DebugOutput.WriteError("InternalProfilePanel::PowerStageEnabled : powerValueAttribute is null");
                return false;
            }
        }
        
        /// <summary>
        /// Any power change re-runs the progress handler. For example, if power goes from 1 to 0
        /// while no profile is flagged, Start becomes disabled.
        /// </summary>
        private void powerValueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                DebugOutput.WriteInfo("InternalProfilePanel::powerValueAttribute_ValueChanged : update start button");
                this.internalProfileInProgressAttribute_ValueChanged(sender, this.internalProfileInProgressAttribute);
            }
            else
            {
                DebugOutput.WriteError("InternalProfilePanel::powerValueAttribute_ValueChanged : internalProfileInProgressAttribute is null");
            }
        }

        private bool MovementComplete
        {
            get
            {
                if (movementCompleteAttribute != null)
                {
                    DebugOutput.WriteInfo("InternalProfilePanel::MovementComplete : " + movementCompleteAttribute.AsBoolean());
                    // Read twice, once for the log and once for the result. Both reads go to the
                    // attribute.
                    return movementCompleteAttribute.AsBoolean();
                }
                DebugOutput.WriteError("InternalProfilePanel::MovementComplete : powerValueAttribute is null");
                // A missing movement attribute counts as complete, which allows the in-progress
                // flag to be cleared.
                return true;
            }
        }

        /// <summary>
        /// Example: with a profile flagged in progress and the scope AVAILABLE, setting the
        /// movement bit makes the progress handler clear the flag.
        /// </summary>
        private void movementCompleteAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                DebugOutput.WriteInfo("InternalProfilePanel::movementCompleteAttribute_ValueChanged : update start button");
                this.internalProfileInProgressAttribute_ValueChanged(sender, this.internalProfileInProgressAttribute);
            }
            else
            {
                DebugOutput.WriteError("InternalProfilePanel::powerValueAttribute_ValueChanged : internalProfileInProgressAttribute is null");
            }
        }

        // Begin : Internal Profiler in progress (applicative attribute)
        private void internalProfileInProgressAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Example: flag true, movement complete, scope RUN, so the else branch disables Start.
            // Flag false and power 1, so Start is enabled. Flag true, movement complete and scope
            // AVAILABLE, so the flag is cleared.
            if (attribute != null)
            {
                // A profile flagged in progress is taken as finished once the movement-complete
                // bit is set and the scope is back to AVAILABLE. Only the flag is cleared here;
                // the Start button is not touched in this branch.
                if (this.MovementComplete && (this.ScopeStatus == ScopeStates.AVAILABLE) && attribute.AsBoolean())
                {
                    // The sender is passed as the change source. Start is left for the next
                    // evaluation to decide.
                    attribute.ChangeFrom(sender, false);
                }
                else
                {
                    // Start is offered only when the power stage reads exactly 1 and no profile is
                    // flagged in progress. In every other case, including a failed power read, it
                    // is disabled.
                    if (this.PowerStageEnabled && !attribute.AsBoolean())
                    {
                        DebugOutput.WriteInfo("InternalProfilePanel::internalProfileInProgressAttribute_ValueChanged : toStartButton ENABLED");
                        // Power 1 and no profile flagged is the only combination that enables
                        // Start.
                        this.EnableStartButton = true;
                    }
                    else
                    {
                        DebugOutput.WriteInfo("InternalProfilePanel::internalProfileInProgressAttribute_ValueChanged : toStartButton DISABLED");
                        this.EnableStartButton = false;
                    }
                }
            }
            else
            {
                DebugOutput.WriteError("InternalProfilePanel::internalProfileInProgressAttribute_ValueChanged : internalProfileInProgressAttribute is null");
            }
        }

        /// <summary>
        /// Write-only. Every path that changes the Start button's enabled state goes through here.
        /// </summary>
        private bool EnableStartButton
        {
            set
            {
                if (this.toStartButton != null)
                {
                    // Attribute events may arrive off the UI thread. The setter re-enters itself
                    // through Invoke, so the button is always changed on the control's thread.
                    if (this.InvokeRequired)
                    {
                        // Invoke waits for the UI thread to run the lambda. Inside the lambda
                        // InvokeRequired is false, so the else branch applies the value.
                        this.Invoke((Action)(() =>
                        {
                            this.EnableStartButton = value;
                        }));
                    }
                    else
                    {
                        this.toStartButton.Enabled = value;
                    }
                }
                else
                {
                    DebugOutput.WriteError("InternalProfilePanel::EnableStartButton : toStartButton is null");
                }
            }
        }

        /// <summary>
        /// Reads false when the attribute is missing. Writes are ignored in that case, including
        /// the clearing of the waiting flag.
        /// </summary>
        public bool InternalProfileInProgress
        {
            get
            {
                if (this.internalProfileInProgressAttribute != null)
                {
                    bool value = this.internalProfileInProgressAttribute.AsBoolean();
                    DebugOutput.WriteInfo("InternalProfilePanel::Get InternalProfileInProgress : "+value);
                    return value; 
                }
                return false;
            }
            protected set
            {
                if (this.internalProfileInProgressAttribute != null)
                {
                    DebugOutput.WriteInfo("InternalProfilePanel::Set InternalProfileInProgress to "+value);
                    // The panel is passed as the change source.
                    this.internalProfileInProgressAttribute.ChangeFrom(this, value);
                    // Clearing the in-progress flag always clears the waiting flag as well.
                    // Setting it leaves the waiting flag as it is.
                    if (!value)
                    {
                        // For example, Stop clears in-progress, which also cancels an auto start
                        // that was still waiting for READY.
                        this.InternalProfileWaitingScope = false;
                    }
                }
            }
        }

        /// <summary>
        /// Set by Start when auto start must wait. Cleared on READY or whenever the in-progress
        /// flag is cleared.
        /// </summary>
        public bool InternalProfileWaitingScope
        {
            get
            {
                if (this.internalProfileWaitingScopeAttribute != null)
                {
                    bool value = this.internalProfileWaitingScopeAttribute.AsBoolean();
                    DebugOutput.WriteInfo("InternalProfilePanel::Get internalProfileWaitingScopeAttribute : "+value);
                    return value; 
                }
                return false;
            }
            protected set
            {
                if (this.internalProfileWaitingScopeAttribute != null)
                {
                    DebugOutput.WriteInfo("InternalProfilePanel::Set internalProfileWaitingScopeAttribute to "+value);
                    this.internalProfileWaitingScopeAttribute.ChangeFrom(this, value);
                }
            }
        }
        // End : Internal Profiler in progress (applicative attribute)

        private void SelectScopeTab()
        {
            // Asks the kernel's service manager to activate the scope tab page inside the System
            // tab.
            kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", new Object[] { "System", "ScopeTabPage" });
        }

        //Return from the Command Manager - Request to download attribute value to the drive - IDownloadFinishedHandler
        public void NotifyDownloadFinished(IAttribute localAttribute, bool downloadSuccessful)
        {
            // Only a failed download is acted on, and only by logging. Success changes nothing
            // here.
            if (!downloadSuccessful)
            {
                DebugOutput.WriteInfo("InternalProfilePanel : Start or Stop button : error during parameter download");
            }
        }

        #endregion METHODS (ui handlers)

        #region METHODS (private)

        /// <summary>
        /// The base initialization runs first and fills proceedButtons, which the lookups below
        /// index by name.
        /// </summary>
        protected override void CompleteProceedButtonsInitialization()
        {
            DebugOutput.WriteInfo("InternalProfilePanel::CompleteProceedButtonsInitialization() : Enter");
            base.CompleteProceedButtonsInitialization();
            
            // Buttons are fetched and wired only once, so repeated initialization does not add
            // duplicate Pressed handlers.
            if(this.toStartButton == null){
                // The dictionary indexer means the button name must be present in proceedButtons.
                this.toStartButton = this.proceedButtons[InternalProfilePanel.START_BUTTON_NAME];
                DebugOutput.WriteInfo("InternalProfilePanel::CompleteProceedButtonsInitialization() : Register toStartButton_Pressed");
                this.toStartButton.button.Pressed += new PressableButton.ButtonEvent(toStartButton_Pressed);
            }
            if(this.toStopButton == null){
                this.toStopButton = this.proceedButtons[InternalProfilePanel.STOP_BUTTON_NAME];
                DebugOutput.WriteInfo("InternalProfilePanel::CompleteProceedButtonsInitialization() : Register toStopButton_Pressed");
                this.toStopButton.button.Pressed += new PressableButton.ButtonEvent(toStopButton_Pressed);
            }

            DebugOutput.WriteInfo("InternalProfilePanel::CompleteProceedButtonsInitialization() : Exit");
        }

        protected override System.Windows.Forms.TableLayoutPanel GetPanelLayout()
        {
            return this.controlsLayout;
        }

        /// <summary>
        /// Stops autotuning first, then downloads the distance, then either launches the profile or
        /// requests a scope acquisition and waits for READY.
        /// </summary>
        private void toStartButton_Pressed()
        {
            // A null button here means the handler fired after Destroy.
            if (toStartButton != null)
            {
                //STOP AUTOTUNING => do not start if autotuning is active!!!
                ConvertionResult convertResult = Converters.GetInt64ValueInvariant(this.hdTuneActiveAttribute.AsObject());
                // If the conversion fails, autotuning is treated as inactive. Otherwise it is
                // stopped by writing 0 to the mode parameter before the profile starts.
                if (convertResult.Success && convertResult.Value != 0)
                {
                    // The log is written before the stop attempt, whether or not that attempt
                    // succeeds.
                    DebugOutput.WriteInfo("InternalProfilePanel: autotuning is active");
                    // If ChangeFrom reports false, only an error is logged, and Start still goes
                    // on to the distance download and launch.
                    if (this.atModeAttribute.ChangeFrom(this, 0))
                    {
                        // The download is synchronous, so autotuning is off before PCONTROL is
                        // written.
                        this.commandManager.DownloadParameterSynchronously(this.atModeAttribute);
                        // At this point the synchronous download call has already returned.
                        DebugOutput.WriteInfo("InternalProfilePanel: Start button : stop autotuning");
                    }
                    else
                    {
                        DebugOutput.WriteError("InternalProfilePanel: Start button (Problem when stopping autotuning)");
                    }
                }
                //Write to EEPROM
                if (this.pDistanceEditControl.ValueAttribute != null)
                {
                    // Distance is sent synchronously so the drive has it before the profile
                    // starts.
                    this.commandManager.DownloadParameterSynchronously(this.pDistanceEditControl.ValueAttribute);
                }

                // All three attributes are required, because launchProfile reads the symmetric and
                // cycles values without null checks.
                if (this.symetricMoveCheckBox.ValueAttribute != null && this.cylesEditControl.ValueAttribute != null && this.autoStartcheckBoxControl.ValueAttribute != null)
                {
                    // Auto start off launches at once. Auto start on launches at once only if the
                    // scope is READY; otherwise it requests an acquisition.
                    if (this.autoStartcheckBoxControl.ValueAttribute.AsBoolean())
                    {
                        // scopeStateCurrentAttribute is null while switching from panel
                        if (this.ScopeStatus == ScopeStates.READY)
                        {
                            // The waiting flag is not touched on this path.
                            this.launchProfile();
                        }
                        else
                        {
                            // The profile does not start here. It waits for the scope to report
                            // READY, which is handled in scopeStateCurrentAttribute_ValueChanged.
                            // The waiting flag must be set before the acquisition is requested, so
                            // that a quick READY still sees it.
                            try
                            {
                                // If the write below throws, the flag stays true. A later READY
                                // may then still launch the profile.
                                this.InternalProfileWaitingScope = true;
                                // The two values are written in this order to the acquisition
                                // service attribute. Any exception is only logged, and the waiting
                                // flag stays set.
                                this.startAcquisitionServiceLauncher.ChangeFrom(this, 4);
                                // Written after the 4, and exceptions from either write go to the
                                // same catch.
                                this.startAcquisitionServiceLauncher.ChangeFrom(this, 1);
                            }
                            catch (Exception ex)
                            {
                                DebugOutput.WriteException(ex);
                            }
                        }
                    }
                    else
                    {
                        // With auto start off, the scope state plays no part.
                        this.launchProfile();
                    }
                }
                else
                {
                    DebugOutput.WriteError("InternalProfilePanel: Start button (symetricMoveCheckBox.ValueAttribute / cylesNumericUpDown.ValueAttribute)");
                }
            }
            else
            {
                DebugOutput.WriteError("InternalProfilePanel: Start button (delegate not unregistered!!!!)");
            }
        }

        private void launchProfile()
        {
            // Example: symmetric unchecked gives -1. Symmetric checked with the cycles value 5
            // gives 5.
            int pControlValue;

            // The symmetric attribute must not be null here. Both callers check it first.
            if (!this.symetricMoveCheckBox.ValueAttribute.AsBoolean())
            {
                // Without a symmetric move, PCONTROL gets -1. Otherwise it gets the cycle count.
                pControlValue = -1;
            }
            else
            {
                // This is an unbox, so the attribute must hold a boxed short. Any other boxed type
                // throws InvalidCastException.
                pControlValue = ((short)this.cylesEditControl.ValueAttribute.AsObject());
            }

            //Start Internal Profile (PCONTROL to pControlValue)
            if (!this.pControlAttribute.ChangeFrom(this, pControlValue) ||
                !(this.commandManager.DownloadParameterAsynchronously(this.pControlAttribute)))
            {
                // On failure the in-progress flag is not set, so the Start button keeps whatever
                // the handlers last decided.
                DebugOutput.WriteError("InternalProfilePanel: Start button (Problem when writting PCONTROL to " + pControlValue + ")");
            }
            else
            {
                // The profile is flagged in progress only after the asynchronous download has been
                // accepted, not after the drive confirms it.
                this.InternalProfileInProgress = true;
            }
        }

        /// <summary>
        /// Writes 0 to PCONTROL and then clears the in-progress flag. Clearing that flag also
        /// clears the waiting flag.
        /// </summary>
        private void toStopButton_Pressed()
        {
            //Stop Internal Profile
            if (this.toStopButton != null)
            {
                // The stop write is attempted only when both the symmetric and the cycles
                // attributes exist.
                if (this.symetricMoveCheckBox.ValueAttribute != null && this.cylesEditControl.ValueAttribute != null)
                {
                    // Writing 0 to PCONTROL requests the stop.
                    if (!this.pControlAttribute.ChangeFrom(this, ((short)0)) ||
                        !(this.commandManager.DownloadParameterAsynchronously(this.pControlAttribute)))
                    {
                        DebugOutput.WriteError("InternalProfilePanel: Stop button (Problem when writting PCONTROL to " + (short)0 + ")");
                    }
                }
                else
                {
                    DebugOutput.WriteError("InternalProfilePanel : Stop button (symetricMoveCheckBox.ValueAttribute / cylesNumericUpDown.ValueAttribute)");
                }
                // The flag is cleared even when the stop write failed or the attributes were
                // missing, so Start can become available again.
                this.InternalProfileInProgress = false;
            }
            else
            {
                DebugOutput.WriteError("InternalProfilePanel: Stop button (delegate not unregistered!!!!)");
            }
        }

        /// <summary>
        /// SaveConfig can report false or throw. Both cases are only logged, and the true flag is
        /// passed as in LoadScopeSettings.
        /// </summary>
        private void SaveScopeSettings(string scopeSettingsFilePath)
        {
            try
            {
                bool result = scopeGUIBrick.Controller.SaveConfig(scopeSettingsFilePath, true);
                if (!result)
                {
                    DebugOutput.WriteError("InternalProfile::SaveScopeSettings : failed.");
                }
            }
            catch (Exception ex)
            {
                DebugOutput.WriteError("InternalProfile::SaveScopeSettings : Exception :");
                DebugOutput.WriteException(ex);
            }
        }

        /// <summary>
        /// Any exception from OpenConfig is caught and logged, so InitializeFromConf goes on
        /// without the scope settings.
        /// </summary>
        private void LoadScopeSettings(string scopeSettingsFilePath)
        {
            try
            {
                bool result = scopeGUIBrick.Controller.OpenConfig(scopeSettingsFilePath, true);
                if (!result)
                {
                    DebugOutput.WriteError("AUTOTUNE EXPERT : LoadScopeSettings failed.");
                }
            }
            catch (Exception ex)
            {
                DebugOutput.WriteError("AUTOTUNE EXPERT : Exception while executing LoadScopeSettings :");
                DebugOutput.WriteException(ex);
            }
        }

        /// <summary>
        /// Loads only the default settings file. Nothing here chooses between files.
        /// </summary>
        private void UpdateCurrentScopeSettings()
        {
            this.LoadDefaultScopeSettings();
        }

        /// <summary>
        /// The settings path is resolved per drive from the data folder. Load failures are only
        /// logged.
        /// </summary>
        private void LoadDefaultScopeSettings()
        {
            // Builds a per-drive path from the constant file name before loading it.
            string defaultScopeSettingsFilePath = kernel.GetFullAbsoluteDataPath(commandManager.Drive, DEFAULT_SCOPE_SETTINGS);
            this.LoadScopeSettings(defaultScopeSettingsFilePath);
        }

        /// <summary>
        /// Velocity and distance are downloaded as soon as they change. Acceleration and
        /// deceleration have no handler here.
        /// </summary>
        private void pVelocityEditControl_ValueChanged()
        {
            //Write to EEPROM
            this.commandManager.DownloadParameterAsynchronously(this.pVelocityEditControl.ValueAttribute);
        }

        /// <summary>
        /// Runs on every edit. Start also downloads the same attribute synchronously before
        /// launching.
        /// </summary>
        private void pDistanceEditControl_ValueChanged()
        {
            //Write to EEPROM
            this.commandManager.DownloadParameterAsynchronously(this.pDistanceEditControl.ValueAttribute);
        }

        #endregion METHODS (private)

        #region METHODS (graphical user interface - do not modify manually)

        /// <summary>
        /// Start remains allowed when the panel is disabled.
        /// </summary>
        protected override bool IsStartAllowedWhenDisabled()
        {
            // Always true, whatever the panel's state.
            return true;
        }

        /// <summary>
        /// Cycles is editable only for a symmetric move, the only case where launchProfile reads
        /// it.
        /// </summary>
        private void symetricMoveCheckBox_CheckedChanged(bool newChecked, string newCode)
        {
            this.cylesEditControl.Enabled = newChecked;
        }

        /// <summary>
        /// Disposes components only when disposing and only if the field was ever set. The base
        /// always runs afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a two-column grid. The left column holds distance, symmetric and cycles; the
        /// right holds auto start, velocity, acceleration and deceleration. Each control's Tag
        /// gives the parameter path it binds to.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.autoStartcheckBoxControl = new Servo4GraphicControls.Radio.CheckBoxControl();
            this.pVelocityEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.pAccEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.pDistanceEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.pDecEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.symetricMoveCheckBox = new Servo4GraphicControls.Radio.CheckBoxControl();
            this.cylesEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.controlsLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // controlsLayout
            // 
            this.controlsLayout.ColumnCount = 2;
            this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.controlsLayout.Controls.Add(this.autoStartcheckBoxControl, 1, 0);
            this.controlsLayout.Controls.Add(this.pVelocityEditControl, 1, 1);
            this.controlsLayout.Controls.Add(this.pAccEditControl, 1, 2);
            this.controlsLayout.Controls.Add(this.pDistanceEditControl, 0, 1);
            this.controlsLayout.Controls.Add(this.pDecEditControl, 1, 3);
            this.controlsLayout.Controls.Add(this.symetricMoveCheckBox, 0, 2);
            this.controlsLayout.Controls.Add(this.cylesEditControl, 0, 3);
            this.controlsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.controlsLayout.Location = new System.Drawing.Point(0, 0);
            this.controlsLayout.Name = "controlsLayout";
            this.controlsLayout.RowCount = 4;
            this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
            this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.controlsLayout.Size = new System.Drawing.Size(396, 133);
            this.controlsLayout.TabIndex = 0;
            // 
            // autoStartcheckBoxControl
            // 
            this.autoStartcheckBoxControl.AutoSize = true;
            this.autoStartcheckBoxControl.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.autoStartcheckBoxControl.Checked = false;
            this.autoStartcheckBoxControl.CheckedValue = "True";
            this.autoStartcheckBoxControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.autoStartcheckBoxControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.autoStartcheckBoxControl.LabelAttributeId = "LongLabel";
            this.autoStartcheckBoxControl.Location = new System.Drawing.Point(201, 3);
            this.autoStartcheckBoxControl.Name = "autoStartcheckBoxControl";
            this.autoStartcheckBoxControl.ShowTitle = true;
            this.autoStartcheckBoxControl.Size = new System.Drawing.Size(192, 27);
            this.autoStartcheckBoxControl.TabIndex = 8;
            this.autoStartcheckBoxControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpMode" +
    "InternalProfile|PRM#InternalProfileAutoStart";
            this.autoStartcheckBoxControl.UncheckedValue = "False";
            this.autoStartcheckBoxControl.ValueAttributeId = "Value";
            // 
            // pVelocityEditControl
            // 
            this.pVelocityEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pVelocityEditControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.pVelocityEditControl.LabelAttributeId = "Mnemo";
            this.pVelocityEditControl.Location = new System.Drawing.Point(201, 36);
            this.pVelocityEditControl.Name = "pVelocityEditControl";
            this.pVelocityEditControl.ReadOnly = false;
            this.pVelocityEditControl.Size = new System.Drawing.Size(192, 27);
            this.pVelocityEditControl.TabIndex = 1;
            this.pVelocityEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P10_34";
            this.pVelocityEditControl.UnitAttributeId = "UnitLabel";
            this.pVelocityEditControl.UsingColumn = false;
            this.pVelocityEditControl.ValueAttributeId = "Value";
            this.pVelocityEditControl.ValueChanged += new Servo4GraphicControls.Base.CommandControl.ValueChangedHandler(this.pVelocityEditControl_ValueChanged);
            // 
            // pAccEditControl
            // 
            this.pAccEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pAccEditControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.pAccEditControl.LabelAttributeId = "Mnemo";
            this.pAccEditControl.Location = new System.Drawing.Point(201, 69);
            this.pAccEditControl.Name = "pAccEditControl";
            this.pAccEditControl.ReadOnly = false;
            this.pAccEditControl.Size = new System.Drawing.Size(192, 27);
            this.pAccEditControl.TabIndex = 3;
            this.pAccEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P10_35_AAAA";
            this.pAccEditControl.UnitAttributeId = "UnitLabel";
            this.pAccEditControl.UsingColumn = false;
            this.pAccEditControl.ValueAttributeId = "Value";
            // 
            // pDistanceEditControl
            // 
            this.pDistanceEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pDistanceEditControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.pDistanceEditControl.LabelAttributeId = "Mnemo";
            this.pDistanceEditControl.Location = new System.Drawing.Point(3, 36);
            this.pDistanceEditControl.Name = "pDistanceEditControl";
            this.pDistanceEditControl.ReadOnly = false;
            this.pDistanceEditControl.Size = new System.Drawing.Size(192, 27);
            this.pDistanceEditControl.TabIndex = 5;
            this.pDistanceEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P10_33";
            this.pDistanceEditControl.UnitAttributeId = "UnitLabel";
            this.pDistanceEditControl.UsingColumn = false;
            this.pDistanceEditControl.ValueAttributeId = "Value";
            this.pDistanceEditControl.ValueChanged += new Servo4GraphicControls.Base.CommandControl.ValueChangedHandler(this.pDistanceEditControl_ValueChanged);
            // 
            // pDecEditControl
            // 
            this.pDecEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pDecEditControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.pDecEditControl.LabelAttributeId = "Mnemo";
            this.pDecEditControl.Location = new System.Drawing.Point(201, 102);
            this.pDecEditControl.Name = "pDecEditControl";
            this.pDecEditControl.ReadOnly = false;
            this.pDecEditControl.Size = new System.Drawing.Size(192, 28);
            this.pDecEditControl.TabIndex = 4;
            this.pDecEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P10_35_BBBB";
            this.pDecEditControl.UnitAttributeId = "UnitLabel";
            this.pDecEditControl.UsingColumn = false;
            this.pDecEditControl.ValueAttributeId = "Value";
            // 
            // symetricMoveCheckBox
            // 
            this.symetricMoveCheckBox.AutoSize = true;
            this.symetricMoveCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.symetricMoveCheckBox.Checked = false;
            this.symetricMoveCheckBox.CheckedValue = "True";
            this.symetricMoveCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.symetricMoveCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.symetricMoveCheckBox.LabelAttributeId = "LongLabel";
            this.symetricMoveCheckBox.Location = new System.Drawing.Point(3, 69);
            this.symetricMoveCheckBox.Name = "symetricMoveCheckBox";
            this.symetricMoveCheckBox.ShowTitle = true;
            this.symetricMoveCheckBox.Size = new System.Drawing.Size(192, 27);
            this.symetricMoveCheckBox.TabIndex = 6;
            this.symetricMoveCheckBox.Tag = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpMode" +
    "InternalProfile|PRM#InternalProfileSymetricMove";
            this.symetricMoveCheckBox.UncheckedValue = "False";
            this.symetricMoveCheckBox.ValueAttributeId = "Value";
            this.symetricMoveCheckBox.CheckedChanged += new Servo4GraphicControls.Radio.CheckBoxControl.CheckedChangedEvent(this.symetricMoveCheckBox_CheckedChanged);
            // 
            // cylesEditControl
            // 
            this.cylesEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cylesEditControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F);
            this.cylesEditControl.LabelAttributeId = "LongLabel";
            this.cylesEditControl.Location = new System.Drawing.Point(3, 102);
            this.cylesEditControl.Name = "cylesEditControl";
            this.cylesEditControl.ReadOnly = false;
            this.cylesEditControl.Size = new System.Drawing.Size(192, 28);
            this.cylesEditControl.TabIndex = 7;
            this.cylesEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpMode" +
    "InternalProfile|PRM#InternalProfileCycles";
            this.cylesEditControl.UnitAttributeId = "UnitLabel";
            this.cylesEditControl.UsingColumn = false;
            this.cylesEditControl.ValueAttributeId = "Value";
            // 
            // InternalProfilePanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.controlsLayout);
            this.Name = "InternalProfilePanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.Size = new System.Drawing.Size(396, 133);
            this.controlsLayout.ResumeLayout(false);
            this.controlsLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

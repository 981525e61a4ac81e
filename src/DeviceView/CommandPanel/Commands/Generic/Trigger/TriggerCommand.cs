/*
 * Keeps a command's boolean trigger state and mirrors it into a state interface component and,
 * when one exists, a trigger graphical interface, raising TriggerStateChanged only when the value
 * really changes. The constructor builds an XML reader tree in which the GenericData/BehaviourData
 * element sets the release mode. Initialize must run before graphical or component events reach
 * the command, and Release undoes that wiring. When command requests are used,
 * OnCommandRequestStateChanged drives a cycle: a pending request locks the trigger, executed takes
 * a snapshot, an error restores the snapshot, and null unlocks and auto-releases.
 */
using System;
using System.Xml;
using System.Drawing;

using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using Tools.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.Trigger
{
    /// <summary>
    /// Concrete commands supply the command id and kernel and inherit the trigger state logic and
    /// XML configuration reading.
    /// </summary>
    public abstract class TriggerCommand : CommandBase
    {
        #region Constantes

        private const string _FunctionNameActivateTrigger         = "ActivateTrigger";
        private const string _FunctionNameGraphicalInterface      = "GraphicalInterface";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";


        private const string _ParameterNameTriggerActivated               = "triggerActivated";
        private const string _ParameterNameTriggerStateCommandInterfaceGetValue         = "TriggerCommandInterfaceComponent.GetValue";

        // Error messages

        private const string _ErrorMsgBadCommandGraphicalInterfaceType      = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgValueInconsistency                    = "{0}-{1} : value inconsistency between \"{2}\" and \"{3}\".";
        private const string _ErrorMsgNoTool                                = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        // Default value

        protected const string _TriggerCommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Generic\Trigger\TriggerCommandConfigurationSchema.xsd";

        /// <summary>
        /// A newly built command starts in the released state.
        /// </summary>
        private const bool _TriggerActivatedDefaultState = false;

        private const string _RootXmlNodeName                   = "TriggerCommandConfiguration";
        private const string _TriggerGenericDataXmlNodeName     = "GenericData";
        private const string _TriggerBehaviourDataXmlNodeName   = "BehaviourData";
        private const string _TriggerBehaviourReleaseModeXmlAttributeName = "mode";
        private const string _TriggerStateDataXmlNodeName       = "TriggerStateData";

        /// <summary>
        /// Matched exactly, including case and spaces, against the BehaviourData mode attribute in
        /// ReadReleaseModeDataConfiguration.
        /// </summary>
        private const string _AutoReleaseCommandModeXmlValueName        = "Auto release";
        private const string _UserReleaseCommandModeXmlValueName        = "User release";
        #endregion /Constantes

        #region Types
        #region Delegue
        /// <summary>
        /// The state argument carries the trigger's new activated value.
        /// </summary>
        public delegate void TriggerEventHandler(object sender, bool state);
        #endregion


        /// <summary>
        /// With AutoRelease and no command requests, an activation is followed at once by a
        /// release, giving a pulse. With UserRelease the trigger stays activated until something
        /// releases it.
        /// </summary>
        public enum CommandModes { AutoRelease, UserRelease }
        #endregion

        #region Attributs priv.
        /// <summary>
        /// Stays AutoRelease unless the configuration's mode attribute says otherwise.
        /// </summary>
        private CommandModes commandMode = CommandModes.AutoRelease;

        /// <summary>
        /// Holds the persisted trigger value and the title, colours, enabled and visible flags that
        /// the graphical interface mirrors.
        /// </summary>
        private readonly TriggerCommandStateInterfaceComponentBase triggerCommandInterfaceComponent;
        private bool triggerActivated = _TriggerActivatedDefaultState;
        /// <summary>
        /// Set only while RestorePreviousStates runs. It lets ActivateTrigger ignore a non-null
        /// request state and keeps the restore from raising a new pending request.
        /// </summary>
        private bool restoringPreviousCommandState;
        /// <summary>
        /// Snapshot of the trigger value that RestorePreviousStates returns to when a command
        /// request fails.
        /// </summary>
        private bool previousTriggerActivated;
        /// <summary>
        /// Internal lock that is cleared while a command request is pending. TriggerEnabled
        /// combines it with the component's own enabled flag.
        /// </summary>
        private bool triggerInternalEnabled = true;

        /// <summary>
        /// Reader for the GenericData element. The constructor hangs the BehaviourData reader under
        /// it.
        /// </summary>
        private readonly CustomNodeReader genericDataXmlReader = new CustomNodeReader(_TriggerGenericDataXmlNodeName);
        private readonly CustomNodeReader genericDataBehaviourDataXmlReader = new CustomNodeReader(_TriggerBehaviourDataXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName genericDataXmlReaderProvider;
        private readonly CustomNodeReader.StaticReaderProviderFromName genericDataBehaviourDataXmlReaderProvider;
        #endregion

        #region Events

        /// <summary>
        /// Raised from ActivateTrigger only when the stored value changed. The sender is passed
        /// through InternalSenderTool.GetSenderForOutside first.
        /// </summary>
        public event TriggerEventHandler TriggerStateChanged;

        #endregion

        #region Construct/Destructor

        /// <summary>
        /// The component must exist before it is registered and before its root reader is added to
        /// the custom data reader. The XML tree becomes CustomData, then GenericData, then
        /// BehaviourData, with the component's own reader beside GenericData. The root node name is
        /// assigned last, so it replaces any name set by the base constructor.
        /// </summary>
        protected TriggerCommand(string commandId, IKernel kernel)
            : base(commandId, kernel)
        {
            this.triggerCommandInterfaceComponent = new TriggerCommandStateInterfaceComponentBase(_TriggerStateDataXmlNodeName, kernel);
            this.RegisterInterfaceComponent(this.TriggerCommandInterfaceComponent);

            // Reading the BehaviourData element calls ReadReleaseModeDataConfiguration, which sets
            // the release mode.
            this.genericDataBehaviourDataXmlReader.RootRead += ReadReleaseModeDataConfiguration;
            this.genericDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.genericDataXmlReader,_TriggerGenericDataXmlNodeName);
            this.genericDataBehaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.genericDataBehaviourDataXmlReader, _TriggerBehaviourDataXmlNodeName);
            this.GenericDataXmlReader.RegisterChildReader(this.genericDataBehaviourDataXmlReaderProvider);
            this.CustomDataXmlReader.RegisterChildReader(this.genericDataXmlReaderProvider);
            this.CustomDataXmlReader.RegisterChildReader(this.TriggerCommandInterfaceComponent.RootXmlReaderProvider);

            this.ConfigurationRootNodeName = _RootXmlNodeName;
        }

        /// <summary>
        /// Detaches the release-mode handler from the behaviour reader's RootRead event.
        /// </summary>
        ~TriggerCommand()
        {
            this.genericDataBehaviourDataXmlReader.RootRead -= ReadReleaseModeDataConfiguration;
        }

        #endregion

        #region Proprietes

        #region Graphical interface

        /// <summary>
        /// Is null when the base has no graphical interface or when its interface does not
        /// implement ITriggerCommandGraphicalInterface. Every update method then leaves the display
        /// untouched.
        /// </summary>
        protected virtual ITriggerCommandGraphicalInterface GraphicalInterface
        {
            get
            {
                ITriggerCommandGraphicalInterface graphicalInterface = null;

                ICommandBaseGraphicalInterface baseGraphicalInterface = base.GraphicalInterface;
                if (baseGraphicalInterface != null)
                {
                    graphicalInterface = baseGraphicalInterface as ITriggerCommandGraphicalInterface;
                }

                return graphicalInterface;
            }
        }
        #endregion

        #region Command mode
        /// <summary>
        /// Indicate the interface comportment for this command
        /// <list type="">
        /// <item>AutoRelease : This command could be switch between activate and unactivate state (default value)</item>
        /// <item>UserRelease : once activated this command must wait the command requestor to release it.</item>
        /// </list>
        /// </summary>
        public CommandModes CommandMode
        {
            get
            {
                return this.commandMode;
            }
            set
            {
                this.commandMode = value;

                // The mode reaches the display only if a graphical interface exists now.
                // Initialize pushes the mode again for that reason.
                if (this.GraphicalInterface != null)
                {
                    this.GraphicalInterface.CommandMode = this.commandMode;
                }
            }
        }
        #endregion

        #region States

        /// <summary>
        /// Records the current trigger value as the state to restore if a command request ends in
        /// error.
        /// </summary>
        protected void SetPreviousStates()
        {
            this.previousTriggerActivated = this.TriggerIsActivated();
        }

        /// <summary>
        /// The flag is raised around the call so that ActivateTrigger accepts the change even while
        /// a request state is set, and does not flag it as a new pending request.
        /// </summary>
        private void RestorePreviousStates()
        {
            this.restoringPreviousCommandState = true;
            this.ActivateTrigger(this, this.previousTriggerActivated);
            this.restoringPreviousCommandState = false;
        }

        #endregion

        #region Components

        protected TriggerCommandStateInterfaceComponentBase TriggerCommandInterfaceComponent
        {
            get
            {
                return this.triggerCommandInterfaceComponent;
            }
        }

        #endregion

        #region Trigger mode read/write

        /// <summary>
        /// Central state change. It decides whether the value may change, updates the field, echoes
        /// the value to the component and graphical interface except to whichever of them is the
        /// sender, raises the event, performs the auto release, and marks a command request
        /// pending. The same method is used by the graphical interface handlers, the component
        /// handler, RestorePreviousStates and the request state machine.
        /// </summary>
        public virtual void ActivateTrigger(object sender, bool activate)
        {
            // A change is accepted only if it differs from the stored value, comes from this
            // command or its component or finds the trigger enabled, and finds no request in
            // progress. The last check is skipped while restoring or when requests are not used.
            // Example: a request is pending, so TriggerInternalEnabled is false and the request
            // state is not null, and a click from the graphical interface is rejected.
            bool sendEvent =
                (
                    (this.triggerActivated != activate) &&
                    (
                        this.TriggerEnabled ||
                        (sender == this) ||
                        (sender == this.TriggerCommandInterfaceComponent)
                    ) &&
                    ((this.CommandRequestState == _CommandRequestStateNull) || restoringPreviousCommandState || !this.UseCommandRequest)
                );

            if (sendEvent)
            {
                // Without command requests there is no executed step to take the snapshot, so each
                // accepted change records the value it replaces.
                if (!this.UseCommandRequest)
                {
                    this.SetPreviousStates();
                }
                this.triggerActivated = activate;
            }

            // Skipped when the component is the sender, so a change coming from the component is
            // not written back to it.
            if (sender != this.TriggerCommandInterfaceComponent)
            {
                this.TriggerCommandInterfaceComponent.SetValue(this, this.triggerActivated);
            }

            // The graphical interface is not told about a change it reported itself.
            if (sender != this.GraphicalInterface)
            {
                if (this.GraphicalInterface != null)
                {
                    this.UpdateTriggerActivatedInterface(this, this.triggerActivated);
                }
            }

            // Listeners hear only real changes. A rejected or no-op call still resynchronises the
            // component and display above, but raises no event.
            if (sendEvent)
            {
                if (this.TriggerStateChanged != null)
                {
                    this.TriggerStateChanged(this.InternalSenderTool.GetSenderForOutside(sender), this.triggerActivated);
                }
            }

            // Auto release pulse, traced: with no requests, ActivateTrigger(gui, true) stores true
            // and raises true. It then calls itself with (this, false), which is accepted because
            // the sender is this, so it stores false, updates the display and raises false. Two
            // events fire, and the trigger ends released.
            if (this.CommandMode == CommandModes.AutoRelease)
            {
                if (!this.UseCommandRequest)
                {
                    if (this.triggerActivated)
                    {
                        this.ActivateTrigger(this, false);
                    }
                }
            }

            // Only external senders start a request. The recursive auto release and
            // RestorePreviousStates pass this or set the restoring flag, so they never mark one
            // pending. In AutoRelease mode only an activation counts; in UserRelease mode a
            // release counts too.
            if (sender != this )
            {
                if (sendEvent)
                {
                    if (!restoringPreviousCommandState)
                    {
                        if (this.triggerActivated || (this.CommandMode == CommandModes.UserRelease))
                        {
                            if (this.UseCommandRequest)
                            {
                                this.CommandRequestState = _CommandRequestStatePending;
                            }
                        }
                    }
                }
            }
        }

        public bool TriggerIsActivated()
        {
            return this.triggerActivated;
        }

        /// <summary>
        /// Pushes the activated value to the display unless the display is the sender.
        /// </summary>
        protected virtual void UpdateTriggerActivatedInterface(object sender, bool value)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.ActivateTrigger(sender, value);
                }
            }
        }
        #endregion

        #region Event handling

        /// <summary>
        /// Changes this command pushed into the component with itself as sender are ignored here,
        /// so they do not re-enter ActivateTrigger.
        /// </summary>
        private void TriggerActivatedChangedHandler(object sender, bool state)
        {
            if (sender != this)
            {
                this.ActivateTrigger(sender, state);
            }
        }
        #endregion

        #region Trigger label

        protected virtual void UpdateTriggerLabelInterface(object sender, string title)
        {
            // Title text and colours reach the display only while the component allows title
            // updates.
            if (this.TriggerCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                if (this.GraphicalInterface != null)
                {
                    if (sender != this.GraphicalInterface)
                    {
                        // A null title is shown as an empty label.
                        if (title == null)
                        {
                            title = string.Empty;
                        }
                        this.GraphicalInterface.TriggerLabel = title;
                    }
                }
            }
        }

        #endregion

        #region Back color

        protected virtual void UpdateTriggerBackColorInterface(object sender, Color color)
        {
            if (this.TriggerCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                // Color.Empty means no colour was specified, and the display keeps its current
                // back colour.
                bool userSpecify = !color.Equals(Color.Empty);
                if (userSpecify && (this.GraphicalInterface != null))
                {
                    if (sender != this.GraphicalInterface)
                    {
                        this.GraphicalInterface.TriggerBackColor = color;
                    }
                }
            }
        }
        #endregion

        #region Fore color

        protected virtual void UpdateTriggerForeColorInterface(object sender, Color color)
        {
            if (this.TriggerCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                // As with the back colour, Color.Empty leaves the display's fore colour unchanged.
                bool userSpecify = !color.Equals(Color.Empty);
                if (userSpecify && (this.GraphicalInterface != null))
                {
                    if (sender != this.GraphicalInterface)
                    {
                        this.GraphicalInterface.TriggerForeColor = color;
                    }
                }
            }
        }
        #endregion

        #region Trigger enabled

        /// <summary>
        /// The trigger counts as enabled only if both the component flag and the internal request
        /// lock allow it. The setter changes only the component flag.
        /// </summary>
        public bool TriggerEnabled
        {
            get
            {
                return (this.TriggerCommandInterfaceComponent.GetEnabled() && this.TriggerInternalEnabled);
            }
            protected set
            {
                this.TriggerCommandInterfaceComponent.SetEnabled(this, value);
            }
        }

        protected bool TriggerInternalEnabled
        {
            get
            {
                return this.triggerInternalEnabled;
            }
            set
            {
                // The display is updated only on an actual change. It is given the combined
                // TriggerEnabled value, not just the internal flag.
                bool changingState = (this.TriggerInternalEnabled != value);
                if (changingState)
                {
                    this.triggerInternalEnabled = value;
                    this.UpdateTriggerEnabledInterface(this, this.TriggerEnabled);
                }
            }
        }

        protected virtual void UpdateTriggerEnabledInterface(object sender, bool enabled)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.TriggerEnabled = enabled;
                }
            }
        }
        #endregion

        #region Visibility state

        public bool TriggerStateVisible
        {
            get
            {
                return this.TriggerCommandInterfaceComponent.GetVisible();
            }
            protected set
            {
                this.TriggerCommandInterfaceComponent.SetVisible(this, value);
            }
        }

        protected virtual void UpdateTriggerVisibleInterface(object sender, bool visible)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.TriggerVisible = visible;
                }
            }
        }
        #endregion

        #region Graphical interface update

        /// <summary>
        /// Pushes every stored value to the display with this as sender, so no sender filter skips
        /// them. The enabled value sent here is the component flag alone, without the internal
        /// lock.
        /// </summary>
        protected override void UpdateInterface()
        {
            base.UpdateInterface();

            this.UpdateTriggerLabelInterface(this, this.TriggerCommandInterfaceComponent.GetTitleValue());
            this.UpdateTriggerBackColorInterface(this, this.TriggerCommandInterfaceComponent.GetTitleBackColor());
            this.UpdateTriggerForeColorInterface(this, this.TriggerCommandInterfaceComponent.GetTitleForeColor());
            this.UpdateTriggerActivatedInterface(this, this.TriggerIsActivated());
            this.UpdateTriggerEnabledInterface(this, this.TriggerCommandInterfaceComponent.GetEnabled());
            this.UpdateTriggerVisibleInterface(this, this.TriggerCommandInterfaceComponent.GetVisible());
        }
        #endregion

        #region Graphical interface events handling

        /// <summary>
        /// The state argument is ignored: a launch always activates and a release always
        /// deactivates. Both go through ActivateTrigger with the graphical interface as sender.
        /// </summary>
        private void TriggerLaunchedHandler(object sender, bool state)
        {
            if (sender != this)
            {
                this.ActivateTrigger(sender, true);
            }
        }

        private void TriggerReleasedHandler(object sender, bool state)
        {
            if (sender != this)
            {
                this.ActivateTrigger(sender, false);
            }
        }
        #endregion

        /// <summary>
        /// Is null when no Tool is set. Otherwise the relative schema path is resolved by the Tool.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string xsdFilePath = null;

                if (this.Tool != null)
                {
                    xsdFilePath = this.Tool.GetFullAbsoluteDataPath(null, TriggerCommand._TriggerCommandConfigurationXsdPath);
                }
                
                return xsdFilePath;
            }
        }
        #endregion

        #region Methodes publ.
        #region Command management

        /// <summary>
        /// Runs the base initialisation first, then subscribes to the component and display events.
        /// The final snapshot makes the initial value the restore point.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            this.TriggerCommandInterfaceComponent.ValueChanged += TriggerActivatedChangedHandler;
            this.TriggerCommandInterfaceComponent.TitleValueChanged += UpdateTriggerLabelInterface;
            this.TriggerCommandInterfaceComponent.TitleForeColorChanged += UpdateTriggerForeColorInterface;
            this.TriggerCommandInterfaceComponent.TitleBackColorChanged += UpdateTriggerBackColorInterface;
            this.TriggerCommandInterfaceComponent.EnabledChanged += UpdateTriggerEnabledInterface;
            this.TriggerCommandInterfaceComponent.VisibleChanged += UpdateTriggerVisibleInterface;

            // The mode is pushed again here in case it was set before a graphical interface
            // existed.
            if (this.GraphicalInterface != null)
            {
                this.GraphicalInterface.CommandMode = this.CommandMode;

                this.GraphicalInterface.TriggerLaunched += TriggerLaunchedHandler;
                this.GraphicalInterface.TriggerReleased += TriggerReleasedHandler;
            }

            this.SetPreviousStates();
        }

        /// <summary>
        /// Unsubscribes in reverse of Initialize before the base releases, so no handler runs
        /// against a released command.
        /// </summary>
        public override void Release()
        {
            if (this.GraphicalInterface != null)
            {
                this.GraphicalInterface.TriggerLaunched -= TriggerLaunchedHandler;
                this.GraphicalInterface.TriggerReleased -= TriggerReleasedHandler;
            }

            this.TriggerCommandInterfaceComponent.ValueChanged -= TriggerActivatedChangedHandler;
            this.TriggerCommandInterfaceComponent.TitleValueChanged -= UpdateTriggerLabelInterface;
            this.TriggerCommandInterfaceComponent.TitleForeColorChanged -= UpdateTriggerForeColorInterface;
            this.TriggerCommandInterfaceComponent.TitleBackColorChanged -= UpdateTriggerBackColorInterface;
            this.TriggerCommandInterfaceComponent.EnabledChanged -= UpdateTriggerEnabledInterface;
            this.TriggerCommandInterfaceComponent.VisibleChanged -= UpdateTriggerVisibleInterface;

            base.Release();
        }

        /// <summary>
        /// Each time the panel is about to become active, the current value becomes the restore
        /// point.
        /// </summary>
        public override void CommandPanelIsGoingToBeActivated()
        {
            base.CommandPanelIsGoingToBeActivated();
            this.SetPreviousStates();
        }

        #endregion

        #region Accesseurs

        /// <summary>
        /// The component is given the value read back from the base getter, so it follows whatever
        /// the base accepted rather than the raw argument.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                base.Enabled = value;
                this.TriggerCommandInterfaceComponent.SetEnabled(this, this.Enabled);
            }
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;
                this.TriggerCommandInterfaceComponent.SetVisible(this, this.Visible);
            }
        }
        #endregion
        #endregion

        #region Methodes interne & de laison

        #region Command request

        /// <summary>
        /// Reacts only when command requests are used; otherwise request states have no effect on
        /// the trigger.
        /// </summary>
        protected override void OnCommandRequestStateChanged(object sender, int requestState)
        {
            if (this.UseCommandRequest)
            {
                switch (requestState)
                {
                    // Locks the trigger so that user input is rejected until the request finishes.
                    case _CommandRequestStatePending:
                        this.TriggerInternalEnabled = false;
                        break;
                    // Success makes the current value the new restore point and returns the
                    // request to null.
                    case _CommandRequestStateExecuted:
                        this.SetPreviousStates();
                        this.CommandRequestState = _CommandRequestStateNull;
                        break;
                    // Unlocks the trigger and, in AutoRelease mode, releases an activated trigger.
                    // The snapshot is then taken of the value that remains.
                    case _CommandRequestStateNull:
                        this.TriggerInternalEnabled = true;
                        if (this.CommandMode == CommandModes.AutoRelease)
                        {
                            if (this.triggerActivated)
                            {
                                this.ActivateTrigger(this, false);
                            }
                        }
                        this.previousTriggerActivated = this.TriggerIsActivated();
                        break;

                    // Failure rolls the trigger back to the snapshot and then returns the request
                    // to null, which also unlocks it.
                    case _CommandRequestStateError:
                        this.RestorePreviousStates();
                        this.CommandRequestState = _CommandRequestStateNull;
                        break;
                }
            }
        }
        #endregion

        protected Tools.Xml.CustomNodeReader GenericDataXmlReader
        {
            get
            {
                return this.genericDataXmlReader;
            }
        }

        protected Tools.Xml.CustomNodeReader.StaticReaderProviderFromName GenericDataXmlReaderProvider
        {
            get 
            {
                return genericDataXmlReaderProvider;
            }
        }

        protected Tools.Xml.CustomNodeReader GenericDataBehaviourDataXmlReader
        {
            get
            {
                return this.genericDataBehaviourDataXmlReader;
            }
        }

        protected Tools.Xml.CustomNodeReader.StaticReaderProviderFromName GenericDataBehaviourDataXmlReaderProvider
        {
            get 
            {
                return genericDataBehaviourDataXmlReaderProvider;
            }
        }

        /// <summary>
        /// Called when the BehaviourData element is read. A missing or empty mode attribute, or any
        /// value other than the two known strings, leaves the current mode as it is.
        /// </summary>
        protected virtual void ReadReleaseModeDataConfiguration(XmlReader triggerDataReader)
        {
            string releaseModeAttributeValue = triggerDataReader[_TriggerBehaviourReleaseModeXmlAttributeName];

            bool releaseModeHasBeenFind = !string.IsNullOrEmpty(releaseModeAttributeValue);

            if (releaseModeHasBeenFind)
            {
                switch (releaseModeAttributeValue)
                {
                    case _UserReleaseCommandModeXmlValueName:
                        this.commandMode = TriggerCommand.CommandModes.UserRelease;
                        break;
                    case _AutoReleaseCommandModeXmlValueName:
                        this.CommandMode = TriggerCommand.CommandModes.AutoRelease;
                        break;
                }
            }
        }
        #endregion
    }
}

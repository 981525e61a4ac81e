/*
 * Couples a two-state switch to an ICommandPanelActivationManager: turning the first state on asks
 * the manager to activate the panel, turning the second state on asks it to deactivate, and
 * changes made by the manager are mirrored back onto the switch. Reentrancy flags keep these two
 * directions from feeding each other, so the ActivatedChanged raised by the command's own request
 * is ignored. A nested tool interface, published in Tool.CommandData during Initialize, lets other
 * commands hold the second state disabled under caller ids, and it is re-enabled only after every
 * id has been released. The title picture is a colored light chosen from the enabled, visible and
 * switch states.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.Switch;
using System.Drawing;
using DeviceView.CommandPanel.Panels.Generic;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using DeviceView.CommandPanel.Commands.Generic.Commutator.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Standard.ActivateCommandPanel
{
    public abstract class ActivateCommandPanelCommandBase : SwitchCommand, IActivateCommandPanelCommand
    {
        #region Private Constants
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        private const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\ActivateCommandPanel\ActivateCommandPanelCommandBaseConfigurationSchema.xsd";
        private const string _RootXmlNodeName = "ActivateCommandPanelCommandBaseConfiguration";

        /// <summary>
        /// Key under which Initialize stores the tool interface in Tool.CommandData and Release
        /// removes it. RunStopCommandBase looks the entry up with the same literal text rather than
        /// with this constant, so the two must stay identical.
        /// </summary>
        public const string _ActivateCommandPanelToolInterfaceId = "ActivateCommandPanelToolInterface";
        #endregion

        #region Nested Defenitions
        /// <summary>
        /// Contract that other commands get from Tool.CommandData to hold the second, inactive
        /// state disabled. callerId identifies the holder, and repeated disables with one id count
        /// once.
        /// </summary>
        public interface IActivateCommandPanelToolInterface
        {
            void DisableInactiveFunction(string callerId);

            void EnableInactiveFunction(string callerId);
        }

        /// <summary>
        /// Tracks which callers are disabling the owning command's second state and sets
        /// SecondStateEnabled on that command. Any disable turns it off, and an enable turns it
        /// back on only when no caller remains.
        /// </summary>
        private class ActivateCommandPanelToolInterface : IActivateCommandPanelToolInterface
        {
            #region Decanlarations
            private readonly ActivateCommandPanelCommandBase activateCommandPanelCommand;

            /// <summary>
            /// Caller ids currently holding the second state disabled, without duplicates; it is
            /// added to and removed from only under lockObject.
            /// </summary>
            private readonly List<string> disableInactiveFunctionOwners = new List<string>();
            private readonly Object lockObject = new Object();
            #endregion

            #region Constructors
            public ActivateCommandPanelToolInterface( ActivateCommandPanelCommandBase activateCommandPanelCommand )
            {
                this.activateCommandPanelCommand = activateCommandPanelCommand;
            }
            #endregion

            #region IActivateCommandPanelToolInterface Members

            public void DisableInactiveFunction(string callerId)
            {
                bool canUpdateInactiveFunctionState = false;

                lock ( lockObject )
                {
                    // Records the caller. A disable request always yields true, so the switch is
                    // turned off on every such call.
                    canUpdateInactiveFunctionState = ProcessInactiveFunctionRequestCheck( callerId, false );
                }

                // The switch is updated outside the lock: its graphical interface waits for the
                // window's thread, which takes this lock when the panel is deactivated as it closes.
                if ( canUpdateInactiveFunctionState )
                {
                    UpdateInactiveFunctionState( false );
                }
            }

            public void EnableInactiveFunction(string callerId)
            {
                bool canUpdateInactiveFunctionState = false;

                lock ( lockObject )
                {
                    // Removes the caller. This yields false while other callers still hold the
                    // state, and the switch then stays disabled.
                    canUpdateInactiveFunctionState = ProcessInactiveFunctionRequestCheck( callerId, true );
                }

                // Outside the lock, as in DisableInactiveFunction.
                if ( canUpdateInactiveFunctionState )
                {
                    UpdateInactiveFunctionState( true );
                }
            }

            private void AddDisableInactiveFunctionCaller( string callerId )
            {
                bool ownerAlreadyExists = disableInactiveFunctionOwners.Contains( callerId );
                if ( !ownerAlreadyExists )
                {
                    disableInactiveFunctionOwners.Add( callerId );
                }
            }

            private void RemoveDisableInactiveFunctionCaller( string callerId)
            {
                bool ownerAlreadyExists = disableInactiveFunctionOwners.Contains( callerId );
                if ( ownerAlreadyExists )
                {
                    disableInactiveFunctionOwners.Remove( callerId );
                }
            }

            /// <summary>
            /// Re-reads the owner count before enabling, so a disable registered after the lock was
            /// released still keeps the switch off. For a disable it writes only when the value is
            /// currently true.
            /// </summary>
            private void UpdateInactiveFunctionState( bool enableRequest)
            {
                if ( enableRequest)
                {
                    if ( ( disableInactiveFunctionOwners.Count <= 0 ) && !activateCommandPanelCommand.SecondStateEnabled)
                    {
                        activateCommandPanelCommand.SecondStateEnabled = true;
                    }
                }
                else if ( activateCommandPanelCommand.SecondStateEnabled)
                {
                    activateCommandPanelCommand.SecondStateEnabled = false;
                }
            }

            /// <summary>
            /// Updates the owner set and tells whether the caller may apply its change. A disable
            /// adds callerId at most once and returns true; an enable removes it and returns true
            /// only if no owner remains. Example: A and B disable, giving {A,B}; A enables, giving
            /// {B} and false; B enables, giving {} and true. The public methods take lockObject
            /// again around this call, which works because C# locks are reentrant on one thread.
            /// </summary>
            public bool ProcessInactiveFunctionRequestCheck(string callerId, bool enableRequest)
            {
                bool managementCanBeDone = true;

                lock ( lockObject )
                {
                    if ( !enableRequest)
                    {
                        AddDisableInactiveFunctionCaller( callerId );
                    }
                    else
                    {
                        RemoveDisableInactiveFunctionCaller( callerId );
                    }

                    if ( enableRequest && disableInactiveFunctionOwners.Count > 0)
                    {
                        managementCanBeDone = false;
                    }
                }

                return managementCanBeDone;
            }

            #endregion
        }
        #endregion

        #region Private Decanlarations
        private ICommandPanelActivationManager commandPanelActivationManager;
        /// <summary>
        /// isActivating and isDeactivating are set while ActivateFirstState and ActivateSecondState
        /// run. A nested call of the same method is dropped, the other method skips its manager
        /// request, and ActivatedChanged notifications are ignored.
        /// </summary>
        private bool isActivating;
        private bool isDeactivating;
        /// <summary>
        /// True while a manager notification is being mirrored onto the switch, so the state
        /// changes that result do not send a request back to the manager.
        /// </summary>
        private bool isUpdatingFromCommandPanel;
        private object activationSender;

        private readonly ActivateCommandPanelToolInterface activateCommandPanelToolInterface;
        /// <summary>
        /// Picture for each graphical state, filled by GetStateTitlePictures. The title picture
        /// handler falls back to Visible|Enabled when a computed state has no entry.
        /// </summary>
        private readonly Dictionary<SwitchCommandGraphicalState, Image> stateTitlePictures = new Dictionary<SwitchCommandGraphicalState, Image>();
        #endregion

        #region Constructors
        #region Public Constructors
        protected ActivateCommandPanelCommandBase( string commandId, IKernel kernel ) : base( commandId, kernel )
        {
            ConfigurationRootNodeName = _RootXmlNodeName;
            activateCommandPanelToolInterface = new ActivateCommandPanelToolInterface( this );

            // Installs the owner bookkeeping as the validator for enable changes of the
            // second-state component, so attempts by other senders to enable it are refused while
            // any caller holds it disabled.
            SecondStateCommandInterfaceComponent.EnableChangedValidator = new CommandInterfaceComponentBase.EnableChangedValidatorHandler(EnableInactiveChangedValidatorHandler);
        }
        #endregion
        #endregion

        #region Methods
        #region Protected Methods
        protected bool IsUpdatingFromCommandPanel { get { return isUpdatingFromCommandPanel; } set { isUpdatingFromCommandPanel = value; } }

        /// <summary>
        /// Changes from this command or its graphical interface pass unchecked. Any other sender is
        /// identified by its hash code as text: an enable is refused while another id remains, and
        /// a disable registers an owner that must later enable through an object with the same hash
        /// code.
        /// </summary>
        protected bool EnableInactiveChangedValidatorHandler(object sender, bool enable)
        {
            bool canUpdateEnableState = true;

            if (sender != this && sender != GraphicalInterface)
            {
                canUpdateEnableState = activateCommandPanelToolInterface.ProcessInactiveFunctionRequestCheck(sender.GetHashCode().ToString(), enable);
            }

            return canUpdateEnableState;
        }

        #region Private Methods
        protected Dictionary<SwitchCommandGraphicalState, Image > StateTitlePictures { get { return stateTitlePictures; } }

        /// <summary>
        /// Ignores the incoming state and rebuilds it. A disabled command (including when the
        /// manager reports IsEnabled false) or a hidden one gives NullState; otherwise the state is
        /// Visible|Enabled plus a flag for each switch state that is on. Example: first on, second
        /// off gives the green light. Both on gives a combination missing from the four keys, so it
        /// falls back to Visible|Enabled, the gray light.
        /// </summary>
        protected virtual SwitchCommandGraphicalState TitlePictureGraphicalStateUpdateHandler(object sender, SwitchCommandGraphicalState state)
        {
            bool enabled = CommandInterfaceComponent.GetEnabled();
            if (CommandPanelActivationManager != null)
            {
                enabled = enabled && CommandPanelActivationManager.IsEnabled;
            }
            bool visible = CommandInterfaceComponent.GetVisible();

            // Generate state corresponding to the next wanted picture
            if (!enabled || !visible )
            {
                state = SwitchCommandGraphicalState.NullState;
            }
            else
            {
                state = SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled;
                bool firstState  = FirstStateIsActivated();
                if ( firstState)
                {
                    state |= SwitchCommandGraphicalState.FirstStateOn;
                }
                bool secondState= SecondStateIsActivated();
                if ( secondState)
                {
                    state |= SwitchCommandGraphicalState.SecondStateOn;
                }
            }

            // If state deduced is not supported by current set of pictures, set state with default value
            bool stateSupported = StateTitlePictures.ContainsKey( state );
            if ( !stateSupported )
            {
                state = SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled;
            }

            return state;
        }
        #endregion

        /// <summary>
        /// Null when no Tool is set; otherwise the tool resolves the schema's relative data path.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string configurationXsdFilePath = null;
                if ( Tool != null )
                {
                    configurationXsdFilePath = Tool.GetFullAbsoluteDataPath( null, _CommandConfigurationXsdPath );
                }

                return configurationXsdFilePath;
            }
        }

        protected override ICommandBaseGraphicalInterface CreateGraphicalInterface()
        {
            return new CommutatorCommandGraphicalInterface();
        }

        /// <summary>
        /// CommandPanelActivationManager must be assigned before this call, because its event and
        /// validator are hooked only here. Tool is dereferenced without a check. The command then
        /// enters its second state, and if the manager already reports the panel active, that call
        /// also requests deactivation.
        /// </summary>
        public override void Initialize()
        {
            if ( CommandPanelActivationManager != null )
            {
                // S'abonner à l'évènement de chanegement de l'état d'activation                
                CommandPanelActivationManager.ActivatedChanged += CommandPanelActiveStateChangedHandler;

                // S'abonner à l'évènement permettant de valider la demande d'activation ou de désactivation                
                CommandPanelActivationManager.ActivationRequestValidator = new ActivationRequestValidatorDelegate( ActivationValidatorHandler );
            }

            Tool.CommandData.Add( _ActivateCommandPanelToolInterfaceId, activateCommandPanelToolInterface );

            base.Initialize();
            CommandMode = DeviceView.CommandPanel.Commands.Generic.Switch.SwitchCommand.CommandModes.Switch;

            ActivateSecondState(InternalSenderTool, true);

            SetPreviousStates();

            if (GraphicalInterface != null)
            {
                GraphicalInterface.TitlePictureAutoUpdate = true;
                GraphicalInterface.TitlePictureVisible = true;
                GraphicalInterface.TitlePictureGraphicalStateUpdateHandler = TitlePictureGraphicalStateUpdateHandler;
            }
        }

        /// <summary>
        /// Undoes Initialize after the base release: it clears the validator, unsubscribes from
        /// ActivatedChanged and withdraws the tool interface entry.
        /// </summary>
        public override void Release()
        {
            base.Release();

            if ( CommandPanelActivationManager != null)
            {
                // Se désabonner 
                CommandPanelActivationManager.ActivationRequestValidator = null;
                CommandPanelActivationManager.ActivatedChanged -= CommandPanelActiveStateChangedHandler;
            }

            Tool.CommandData.Remove( _ActivateCommandPanelToolInterfaceId );
        }

        /// <summary>
        /// The initialized, going-to-be-released and going-to-be-displayed notifications force the
        /// second state with this as sender, while hiding uses InternalSenderTool. In each case, an
        /// active panel is also asked to deactivate unless an activation is in progress.
        /// </summary>
        public override void CommandPanelIsInitialized()
        {            
            ActivateSecondState( this, true );
        }

        public override void CommandPanelIsGoingToBeReleased()
        {
            ActivateSecondState( this, true );
        }

        public override void CommandPanelIsGoingToBeDisplayed()
        {
            ActivateSecondState( this, true );
        }

        public override void CommandPanelIsGoingToBeHidden()
        {
            ActivateSecondState( InternalSenderTool, true );
        }

        /// <summary>
        /// Maps four states to lights: NullState to disabled, first state on to green, second state
        /// on to orange, and enabled with neither on to gray. Add rejects existing keys, so a
        /// second call on the same instance throws ArgumentException.
        /// </summary>
        protected override IDictionary<SwitchCommandGraphicalState, Image> GetStateTitlePictures()
        {
            StateTitlePictures.Add(SwitchCommandGraphicalState.NullState, new Bitmap(DeviceView.CommandPanel.Properties.Resources.DisabledLight));
            StateTitlePictures.Add(SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled | SwitchCommandGraphicalState.FirstStateOn, new Bitmap(DeviceView.CommandPanel.Properties.Resources.GreenLight));
            StateTitlePictures.Add(SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled | SwitchCommandGraphicalState.SecondStateOn, new Bitmap(DeviceView.CommandPanel.Properties.Resources.OrangeLight));
            StateTitlePictures.Add(SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled, new Bitmap(DeviceView.CommandPanel.Properties.Resources.GrayLight));

            return StateTitlePictures;
        }

        /// <summary>
        /// Asks the manager to activate the panel only for a user-side request, which means not
        /// while mirroring the manager and not from inside ActivateSecondState, and only when the
        /// panel is not already active. The second-state button is cleared first. If the manager
        /// refuses, base.ActivateFirstState(this, false) runs after an interface refresh, leaving
        /// the switch off. Nested calls made while this one runs are dropped.
        /// </summary>
        public override void ActivateFirstState(object sender, bool activate)
        {
            if (!isActivating)
            {
                isActivating = true;
                if (!isDeactivating)
                {
                    // Si le changement de state est demandé en interne (par le user) il convient d'informer la commandPanel
                    if (activate && !isUpdatingFromCommandPanel && CommandPanelActivationManager != null && CommandPanelActivationManager.IsActive != activate )
                    {
                        activationSender = sender;
                        // Informer la commandPanel pour qu'elle s'active ou se désactive
                        if ( CommandPanelActivationManager != null)
                        {
                            if (GraphicalInterface != null)
                            {
                                GraphicalInterface.ActivateSecondState( this, false );
                            }
                            bool ok = CommandPanelActivationManager.RequestActivation( true );
                            if ( !ok)
                            {
                                // Si le changement de state a échoué il faut rafraichir l'IHM conformémant
                                // Si activate est à false il faut que sender soit renseigné à this pour forcer la désactivateion
                                activate = false;
                                sender = this;
                                UpdateInterface();
                            }
                        }
                        activationSender = null;
                    }
                }
                base.ActivateFirstState( sender, activate);
                isActivating = false;
            }
        }

        /// <summary>
        /// Counterpart of ActivateFirstState: it requests deactivation only when the panel is
        /// currently active and clears the first-state button first. Example: the panel is active,
        /// the user presses the second state and the manager refuses, so
        /// base.ActivateSecondState(this, false) runs instead of turning the second state on.
        /// </summary>
        public override void ActivateSecondState(object sender, bool activate)
        {
            if ( !isDeactivating)
            {
                isDeactivating = true;
                if (!isActivating)
                {
                    // Si le changement de state est demandé en interne (par le user) il convient d'informer la commandPanel
                    if (activate && !isUpdatingFromCommandPanel && CommandPanelActivationManager != null && CommandPanelActivationManager.IsActive == activate)
                    {
                        activationSender = sender;
                        // Informer la commandPanel pour qu'elle s'active ou se désactive
                        if (CommandPanelActivationManager != null)
                        {
                            if (GraphicalInterface != null)
                            {
                                GraphicalInterface.ActivateFirstState( this, false );
                            }
                            bool ok = CommandPanelActivationManager.RequestActivation( false );
                            if ( !ok)
                            {
                                // Si le changement de state a échoué il faut rafraichir l'IHM conformémant
                                // Si activate est à false il faut que sender soit renseigné à this pour forcer la désactivateion
                                activate = false;
                                sender = this;
                                UpdateInterface();
                            }
                        }
                        activationSender = null;
                    }
                }
                base.ActivateSecondState(sender, activate);
                isDeactivating = false;
            }
        }
        #endregion
        #endregion

        #region IActivateCommandPanelCommand members        
        #region Properties
        public ICommandPanelActivationManager CommandPanelActivationManager
        {
            get
            {
                return commandPanelActivationManager;
            }
            set
            {
                commandPanelActivationManager = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Registered as the manager's ActivationRequestValidator in Initialize. This default
        /// accepts both activation and deactivation, and subclasses may override it to refuse.
        /// </summary>
        protected virtual bool ActivationValidatorHandler(bool activate)
        {
            return true;
        }

        // Abonnement à l'évènement Activate du  commandPanel
        private void CommandPanelActiveStateChangedHandler(bool activated)
        {
            // Vérifier si le changement n'aurit pas été fait dans cette classe
            if (!isActivating && !isDeactivating)
            {
                isUpdatingFromCommandPanel = true;
                if (CommandPanelActivationManager != null)
                {
                    if (CommandPanelActivationManager.IsActive)
                    {
                        ActivateFirstState(InternalSenderTool, true);
                    }
                    else
                    {
                        ActivateSecondState(InternalSenderTool, true);
                    }
                }
                isUpdatingFromCommandPanel = false;
            }
        }
        #endregion
        #endregion
    }
}

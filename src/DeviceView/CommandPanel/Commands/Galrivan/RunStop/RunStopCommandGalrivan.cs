using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Standard.RunStop;

namespace DeviceView.CommandPanel.Commands.Galrivan.RunStop
{
    /// <summary>
    /// Run/stop switch that refuses entry into its first state while local stop, forced local or
    /// force run has been reported through IGalrivanCommand.
    /// </summary>
    public class RunStopCommandGalrivan : RunStopCommandBase, IGalrivanCommand
    {
        #region Constants
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        private const string _FunctionNameDisplayLocalStopWarningScreen = "DisplayLocalStopWarningScreen";

        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        private const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Galrivan\RunStop\RunStopCommandGalrivanConfigurationSchema.xsd";
        private const string _RootXmlNodeName = "RunStopCommandGalrivanConfiguration";

        protected const string _LocalStopWarningScreenPanelId = "DeviceView.CommandPanel.LocalStopWarningScreen";

        public const string _RunStateCommandDataId = "RunStopCommand.State";
        #endregion
        #region Member data
        private bool localStopIsActivated;
        private bool forceRunIsActivated;
        private bool forcedLocalIsActivated;

        // Used to avoid infinite loop between the procedure setting the state to the graphical interface
        // and the function updating the state from the interface.
        private bool isUpdatingInterfaceFromStates;

        #endregion
        #region Constructors
        public RunStopCommandGalrivan(string commandId, IKernel kernel)
            : base(commandId,kernel)
        {
            ConfigurationRootNodeName = _RootXmlNodeName;
        }
        #endregion

        #region Definition accessors
        public override bool Enabled
        {
            set
            {
                // The base value is set first so that the check below and
                // UpdateInterfaceFromStates read the new value.
                base.Enabled = value;

                if (!Enabled)
                {
                    // Reinit the command Galrivan to the secondState at the next activation
                    ActivateSecondState(this, true);
                }

                UpdateInterfaceFromStates();
            }
        }
        #endregion
        #region Configuration file accessors
        /// <summary>
        /// Returns null until a Tool is provided. The relative schema path is resolved through the
        /// tool.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string configurationXsdFilePath = null;

                if (Tool != null)
                {
                    configurationXsdFilePath = Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
                }
                return configurationXsdFilePath;
            }
        }
        #endregion
        #region Command panel activation services
        public override void CommandPanelIsGoingToBeActivated()
        {
            base.CommandPanelIsGoingToBeActivated();

            UpdateInterfaceFromStates();
        }
        #endregion
        #region Activation services for the commands
        /// <summary>
        /// While any blocking flag is set, a request to enter the first state is turned into a
        /// deactivation sent as from this command. Deactivation requests always pass through
        /// unchanged. The warning is shown only for local stop.
        /// </summary>
        public override void ActivateFirstState(object sender, bool activate)
        {
            if (activate)
            {
                if (LocalStopIsActivated
                    || ForceRunIsActivated
                    || ForcedLocalIsActivated)
                {
                    if (LocalStopIsActivated)
                    {
                        // Display warning message
                        DisplayLocalStopWarningScreen();
                    }
                    // Remove the action that has been quiet by security.
                    sender = this;
                    activate = false;
                }
            }

            base.ActivateFirstState(sender, activate);

            UpdateInterfaceFromStates();
        }
        public override void ActivateSecondState(object sender, bool activate)
        {
            base.ActivateSecondState(sender, activate);

            UpdateInterfaceFromStates();
        }
        #endregion
        #region IGalrivanCommand implementation
        public void NotifyLocalStopState(bool activated)
        {
            // Each notification stores its flag and refreshes at once. A set flag makes the
            // refresh force the second state, so a notification can change the command state, not
            // only its display.
            localStopIsActivated = activated;

            UpdateInterfaceFromStates();
        }
        public void NotifyForcedLocalState(bool activated)
        {
            forcedLocalIsActivated = activated;

            UpdateInterfaceFromStates();
        }
        public void NotifyForceRunState(bool activated)
        {
            forceRunIsActivated = activated;

            UpdateInterfaceFromStates();
        }
        protected bool LocalStopIsActivated
        {
            get
            {
                return localStopIsActivated;
            }
        }
        protected bool ForceRunIsActivated
        {
            get
            {
                return forceRunIsActivated;
            }
        }
        protected bool ForcedLocalIsActivated
        {
            get
            {
                return forcedLocalIsActivated;
            }
        }
        /// <summary>
        /// ActivateSecondState calls back into this method. The flag makes those nested calls
        /// return at once, so only the outermost pass sets visibility. It guards re-entry on one
        /// call chain, not across threads.
        /// </summary>
        protected virtual void UpdateInterfaceFromStates()
        {
            // Avoid infinite loop between the procedure setting the state to the graphical interface
            // and the function updating the state from the interface.
            if (!isUpdatingInterfaceFromStates)
            {
                isUpdatingInterfaceFromStates = true;

                if (LocalStopIsActivated
                    || ForcedLocalIsActivated
                    || forceRunIsActivated)
                {
                    // Set to the second state
                    ActivateSecondState(this, true);
                    // Hide the second state interface
                    SecondStateVisible = false;

                    if (ForcedLocalIsActivated
                        || ForceRunIsActivated)
                    {
                        // Hide the "Stop" command, because it won't have any effect while Forced Local is active.
                        FirstStateVisible = false;
                    }
                    else
                    {
                        FirstStateVisible = true;
                    }
                }
                if (Enabled)
                {
                    // Each state's control is shown only while that state is not active, so only
                    // the action that changes the current state is offered.
                    if (!(LocalStopIsActivated
                        || ForcedLocalIsActivated
                        || ForceRunIsActivated))
                    {
                        FirstStateVisible = !FirstStateIsActivated();
                        SecondStateVisible = !SecondStateIsActivated();
                    }
                }
                else
                {
                    // While disabled, both states are hidden whatever the blocking flags are.
                    FirstStateVisible = false;
                    SecondStateVisible = false;
                }
                isUpdatingInterfaceFromStates = false;
            }
        }
        /// <summary>
        /// Displays the local stop warning screen.
        /// The panel is displayed in a modal window.
        /// </summary>
        protected virtual void DisplayLocalStopWarningScreen()
        {
            // With no Tool the warning is not shown, but the first-state request is still refused.
            if (Tool != null)
            {
                Tool.DisplayModalDialogBox(_LocalStopWarningScreenPanelId, null);
            }

        }
        #endregion

    }
}

/*
 * Drives a Run/Stop switch shown as two push buttons, where the first state means running and the
 * second means stopped. Each transition into running registers the command's Id with the
 * activate-command-panel tool interface stored in Tool.CommandData, which keeps that panel
 * command's deactivation state disabled; entering stop releases the Id. When command requests are
 * in use, a stop not sent by this command releases the Id only after the request is validated.
 * LaunchCommand offers the same two actions by name.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.Switch;
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Standard.RunStop
{
    public class RunStopCommandBase : SwitchCommand
    {
        #region Nested Definitions
        /// <summary>
        /// Positions in the LaunchCommand argument array: index 0 holds the sender and index 1 the
        /// command name.
        /// </summary>
        public enum LaunchCommandArgumentIds
        {
            Sender,
            Command
        }
        #endregion

        #region Private Constants
        private const string _FunctionNameGraphicalInterface = "GraphicalInterface";
        private const string _FunctionNameLaunchCommand = "LaunchCommand";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        private const string _ErrorMsgBadCommandGraphicalInterfaceType = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
        private const string _ErrorMsgCanNotConvertArgumentToType = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        private const string _ErrorMsgUnknownLaunchCommand = "{0}-{1} : unknown command parameter \"{2}\" in call to \"LaunchCommand\".";

        private const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\RunStop\RunStopCommandBaseConfigurationSchema.xsd";
        private const string _RootXmlNodeName = "RunStopCommandBaseConfiguration";

        private const string _LaunchCommandRunCommand = "Run";
        private const string _LaunchCommandStopCommand = "Stop";
        #endregion

        #region Private Declarations
        private readonly Dictionary<SwitchCommandGraphicalState, Image> stateTitlePictures = new Dictionary<SwitchCommandGraphicalState, Image>();
        #endregion

        #region Constructors
        #region Public Constructors
        protected RunStopCommandBase(string commandId, IKernel kernel)
            : base(commandId, kernel)
        {
            ConfigurationRootNodeName = _RootXmlNodeName;
        }
        #endregion
        #endregion

        #region Methods
        #region Protected Methods
        /// <summary>
        /// Hides the base property rather than overriding it. It yields null when the base
        /// interface is absent or is not a switch graphical interface, so callers test for null.
        /// </summary>
        protected virtual ISwitchCommandGraphicalInterface GraphicalInterface
        {
            get
            {
                ISwitchCommandGraphicalInterface graphicalInterface = null;
                ICommandBaseGraphicalInterface baseGraphicalInterface = base.GraphicalInterface;
                if (baseGraphicalInterface != null)
                {
                    graphicalInterface = baseGraphicalInterface as ISwitchCommandGraphicalInterface;
                }

                return graphicalInterface;
            }
        }
        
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

        protected Dictionary<SwitchCommandGraphicalState, Image> StateTitlePictures { get { return stateTitlePictures; } }

        /// <summary>
        /// Needs at least two arguments; fewer raise IndexOutOfRangeException. A non-string command
        /// raises InvalidCastException, which the catch blocks rethrow unchanged. Names are matched
        /// case-insensitively, so "run" or "STOP" work, and any other name, including null, does
        /// nothing.
        /// </summary>
        public override void LaunchCommand(params object[] arguments)
        {
            object sender = null;
            try
            {
                sender = arguments[(int)LaunchCommandArgumentIds.Sender];
            }
            catch (InvalidCastException)
            {
                throw;
            }

            string command = null;

            try
            {
                command = (string)arguments[(int)LaunchCommandArgumentIds.Command];
            }
            catch (InvalidCastException)
            {
                throw;
            }

            if (string.Compare( _LaunchCommandRunCommand, command, true)==0)
            {
                // Activate first state => run
                ActivateFirstState( sender, true );
            }
            else if(string.Compare( _LaunchCommandStopCommand, command, true)==0)
            {
                // Activate second state => stop
                ActivateSecondState( sender, true );
            }
        }

        protected override ICommandBaseGraphicalInterface CreateGraphicalInterface()
        {
            return new DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface.PushButtonsSwitchCommandGraphicalInterface();
        }

        /// <summary>
        /// Starts stopped with the InternalSenderTool sender. When command requests are off and
        /// this is a real transition, the Id is also released. Title picture auto-update is off,
        /// and the buttons get fixed start and stop images instead.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            CommandMode = DeviceView.CommandPanel.Commands.Generic.Switch.SwitchCommand.CommandModes.Switch;

            ActivateSecondState(InternalSenderTool, true);
                                 
            
            SetPreviousStates();
            if (GraphicalInterface != null)
            {
                GraphicalInterface.TitlePictureAutoUpdate = false;
                GraphicalInterface.TitlePictureVisible = true;
                GraphicalInterface.FirstStatePicture = new Bitmap( DeviceView.CommandPanel.Properties.Resources.Start );
                GraphicalInterface.FirstStatePictureVisible = true;
                GraphicalInterface.SecondStatePicture = new Bitmap( DeviceView.CommandPanel.Properties.Resources.Stop );
                GraphicalInterface.SecondStatePictureVisible = true;                
            }
        }
        #endregion

        #region Public Methods
        public override bool Enabled
        {
            set
            {
                // This tests the incoming value, so the command falls back to stop whenever it is
                // disabled.
                if ( !value )
                {
                    //activer l'état secondState => Stop
                    ActivateSecondState( InternalSenderTool, true );
                }

                // Appelle le Set de la classe de base
                base.Enabled = value;
            }
        }

        /// <summary>
        /// Stops and then releases this Id unconditionally, even where command requests would
        /// otherwise defer the release. The panel's deactivation switch is therefore re-enabled
        /// once no other Id holds it.
        /// </summary>
        public override void CommandPanelIsGoingToBeDeactivated()
        {
            ActivateSecondState( InternalSenderTool, true );

            // The as cast gives null when the stored entry is not the tool interface, and the call
            // is then skipped.
            Standard.ActivateCommandPanel.ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface obj =
                Tool.CommandData["ActivateCommandPanelToolInterface"] as
                Standard.ActivateCommandPanel.ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface;
            if (obj != null)
            {
                obj.EnableInactiveFunction(Id);
            }
        }

        /// <summary>
        /// Completes a deferred release: once a command request is validated and the switch is in
        /// its stop state, the Id is released.
        /// </summary>
        protected override void OnCommandRequestStateChanged(object sender, int requestState)
        {
            base.OnCommandRequestStateChanged(sender, requestState);

            if (requestState == (int)CommandRequestStateId.Validated && UseCommandRequest)
            {
                bool secondState = SecondStateIsActivated();

                if (secondState)
                {
                    Standard.ActivateCommandPanel.ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface obj =
                        Tool.CommandData["ActivateCommandPanelToolInterface"] as
                        Standard.ActivateCommandPanel.ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface;
                    if (obj != null)
                    {
                        obj.EnableInactiveFunction(Id);
                    }
                }
            }
        }

        /// <summary>
        /// Compares the state before and after the base call, so only a real transition into
        /// running registers the Id. Repeating Run while already running makes no further call.
        /// </summary>
        public override void ActivateFirstState(object sender, bool activate)
        {
            bool wasActivated = FirstStateIsActivated();
            base.ActivateFirstState( sender, activate );
            bool isActivated = FirstStateIsActivated();

            if (isActivated && !wasActivated)
            {
                // Running : the panel can not be made inactive
                Standard.ActivateCommandPanel.ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface obj =
                    Tool.CommandData["ActivateCommandPanelToolInterface"] as
                    Standard.ActivateCommandPanel.ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface;
                if (obj != null)
                {
                    obj.DisableInactiveFunction(Id);
                }
            }
        }

        /// <summary>
        /// Releases only on a transition into stop. With command requests in use, a stop from any
        /// sender other than this waits for OnCommandRequestStateChanged to report the request
        /// validated.
        /// </summary>
        public override void ActivateSecondState(object sender, bool activate)
        {
            bool wasActivated = SecondStateIsActivated();
            base.ActivateSecondState( sender, activate );
            bool isActivated = SecondStateIsActivated();

            if (isActivated && !wasActivated)
            {
                if (!UseCommandRequest || sender == this)
                {
                    Standard.ActivateCommandPanel.ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface obj =
                        Tool.CommandData["ActivateCommandPanelToolInterface"] as
                        Standard.ActivateCommandPanel.ActivateCommandPanelCommandBase.IActivateCommandPanelToolInterface;
                    if (obj != null)
                    {
                        obj.EnableInactiveFunction(Id);
                    }
                }
            }
        }
        #endregion
        #endregion
    }
}

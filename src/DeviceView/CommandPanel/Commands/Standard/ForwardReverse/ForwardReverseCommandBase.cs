/*
 * Builds a two-state forward/reverse command on top of the switch command, shown through a
 * commutator graphical interface with a title picture. The title picture is chosen from a map of
 * graphical states to three light bitmaps, using the component's enabled and visible flags.
 * Scripts drive it through LaunchCommand with a sender and a "Forward" or "Reverse" string.
 * Initialize fixes switch mode, selects the first state, records it as the restore point and hooks
 * the picture handler into the display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Standard.ForwardReverse
{
    public class ForwardReverseCommandBase : Generic.Switch.SwitchCommand
    {
        #region Constantes

        private const string _FunctionNameGraphicalInterface = "GraphicalInterface";
        private const string _FunctionNameLaunchCommand = "LaunchCommand";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        // Error messages

        private const string _ErrorMsgBadCommandGraphicalInterfaceType = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
        private const string _ErrorMsgCanNotConvertArgumentToType = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one."; 
        private const string _ErrorMsgUnknownLaunchCommand = "{0}-{1} : unknown command parameter \"{2}\" in call to \"" + _FunctionNameLaunchCommand + "\".";
        private const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\ForwardReverse\ForwardReverseCommandBaseConfigurationSchema.xsd";
        private const string _RootXmlNodeName = "ForwardReverseCommandBaseConfiguration";

        // Default value

        private const string _LaunchCommandForwardCommand = "Forward";
        private const string _LaunchCommandReverseCommand = "Reverse";
        /// <summary>
        /// Positions inside the LaunchCommand argument array: the sender at index 0 and the command
        /// string at index 1.
        /// </summary>
        public enum LaunchCommandArgumentIds
        {
            Sender,
            Command,
        }

        #endregion

        #region Attributs priv.

        /// <summary>
        /// Filled by GetStateTitlePictures and consulted by TitlePictureGraphicalStateUpdateHandler
        /// to check that a chosen state has a picture.
        /// </summary>
        private readonly Dictionary<Generic.Switch.SwitchCommandGraphicalState, Image> stateTitlePictures = new Dictionary<Generic.Switch.SwitchCommandGraphicalState, Image>();
        #endregion

        #region Construct/Destructor

        protected ForwardReverseCommandBase(string commandId, IKernel kernel) :
            base(commandId, kernel)
        {
            // Replaces the root node name set by the switch base, so this command reads its own
            // configuration element.
            ConfigurationRootNodeName = _RootXmlNodeName;
        }
        #endregion

        #region Proprietes
        protected Dictionary<Generic.Switch.SwitchCommandGraphicalState, Image> StateTitlePictures
        {
            get
            {
                return this.stateTitlePictures;
            }
        }

        #region TitlePictureGraphicalStateUpdateHandler

        /// <summary>
        /// Ignores the incoming state and derives one from the component's enabled and visible
        /// flags. If either flag is false, the result is NullState; if both are true, it is
        /// Visible|Enabled. Example: enabled but hidden gives NullState, which shows the disabled
        /// light once the map is filled.
        /// </summary>
        protected virtual Generic.Switch.SwitchCommandGraphicalState TitlePictureGraphicalStateUpdateHandler(object sender, Generic.Switch.SwitchCommandGraphicalState state)
        {
            bool enabled = CommandInterfaceComponent.GetEnabled();
            bool visible = CommandInterfaceComponent.GetVisible();

            if (!enabled || !visible)
            {
                state = Generic.Switch.SwitchCommandGraphicalState.NullState;
            }
            else
            {
                if (enabled)
                {
                    state = Generic.Switch.SwitchCommandGraphicalState.Visible | Generic.Switch.SwitchCommandGraphicalState.Enabled;
                }
                else
                {
                    state = Generic.Switch.SwitchCommandGraphicalState.Visible;
                }
            }

            // If the derived state has no picture, for example before the map has been filled,
            // Visible|Enabled is used instead.
            bool stateExist = this.StateTitlePictures.ContainsKey(state);
            if (!stateExist)
            {
                state = Generic.Switch.SwitchCommandGraphicalState.Visible | Generic.Switch.SwitchCommandGraphicalState.Enabled;
            }

            return state;
        }
        #endregion

        #region State titles

        /// <summary>
        /// Maps NullState to the disabled light, Visible|Enabled to green and Visible alone to
        /// orange. The handler checks keys in this same dictionary.
        /// </summary>
        protected override IDictionary<Generic.Switch.SwitchCommandGraphicalState, Image> GetStateTitlePictures()
        {
            this.StateTitlePictures.Add(
                Generic.Switch.SwitchCommandGraphicalState.NullState,
                new Bitmap(Properties.Resources.DisabledLight));

            this.StateTitlePictures.Add(
                Generic.Switch.SwitchCommandGraphicalState.Visible | Generic.Switch.SwitchCommandGraphicalState.Enabled,
                new Bitmap(Properties.Resources.GreenLight));

            this.StateTitlePictures.Add(
                Generic.Switch.SwitchCommandGraphicalState.Visible,
                new Bitmap(Properties.Resources.OrangeLight));

            return this.StateTitlePictures;
        }

        #endregion

        #region Command management

        #region Graphical interface
        /// <summary>
        /// Is null when the base interface is missing or does not implement
        /// ISwitchCommandGraphicalInterface; Initialize then skips the picture setup.
        /// </summary>
        protected virtual Generic.Switch.ISwitchCommandGraphicalInterface GraphicalInterface
        {
            get
            {
                Generic.Switch.ISwitchCommandGraphicalInterface graphicalInterface = null;

                Generic.ICommandBaseGraphicalInterface baseGraphicalInterface = base.GraphicalInterface;
                if (baseGraphicalInterface != null)
                {
                    graphicalInterface = baseGraphicalInterface as Generic.Switch.ISwitchCommandGraphicalInterface;
                }

                return graphicalInterface;
            }
        }
        #endregion

        /// <summary>
        /// Is null when no Tool is set. Otherwise the Tool resolves the relative schema path.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string xsdFilePath = null;

                if (Tool != null)
                {
                    xsdFilePath = Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
                }

                return xsdFilePath;
            }
        }
        #endregion

        #endregion

        #region Methodes publ.

        #region LaunchCommand

        /// <summary>
        /// Launch a command
        /// This method is ready to be call by a script engine.
        /// </summary>
        /// <param name="arguments">
        /// It is compose of 2 arguments :
        /// index 0 : a valid sender
        /// index 1 : the command
        /// </param>
        public override void LaunchCommand(params object[] arguments)
        {
            object commandSender = null;

            try
            {
                // An array shorter than two elements throws IndexOutOfRangeException here or at
                // the next read.
                commandSender = arguments[(int)LaunchCommandArgumentIds.Sender];
            }
            catch (InvalidCastException)
            {
                throw;
            }

            string source = null;

            try
            {
                // A non-string command argument throws InvalidCastException, which propagates to
                // the caller.
                source = (string)arguments[(int)LaunchCommandArgumentIds.Command];
            }
            catch (InvalidCastException)
            {
                throw;
            }

            // The comparison ignores case, so "reverse" selects the second state. A null or
            // unknown string matches neither branch and does nothing.
            if (string.Compare(_LaunchCommandForwardCommand, source, true) == 0)
            {
                this.ActivateFirstState(commandSender, true);
            }
            else if (string.Compare(_LaunchCommandReverseCommand, source, true) == 0)
            {
                this.ActivateSecondState(commandSender, true);
            }
        }
        #endregion

        /// <summary>
        /// Makes the display a commutator, which the GraphicalInterface cast expects to implement
        /// the switch interface.
        /// </summary>
        protected override Generic.ICommandBaseGraphicalInterface CreateGraphicalInterface()
        {
            return new Commands.Generic.Commutator.GraphicalInterface.CommutatorCommandGraphicalInterface();
        }

        public override void Initialize()
        {
            base.Initialize();

            // Forces switch mode after base initialisation, whatever the configuration set.
            this.CommandMode = Generic.Switch.SwitchCommand.CommandModes.Switch;

            // Starts in the forward state, and the snapshot makes that the state restored after a
            // failed request.
            this.ActivateFirstState(this, true);
            this.SetPreviousStates();

            if (this.GraphicalInterface != null)
            {
                // Lets the display recompute its title picture through the handler, which reads
                // the component flags.
                this.GraphicalInterface.TitlePictureAutoUpdate = true;
                this.GraphicalInterface.TitlePictureVisible = true;

                this.GraphicalInterface.TitlePictureGraphicalStateUpdateHandler = this.TitlePictureGraphicalStateUpdateHandler;
            }
        }
    }
    #endregion
}

/*
 * A reset command built on the trigger command. LaunchCommand fires the trigger when the command
 * word is "Reset" (compared case-insensitively), and the command shows a push button. The button's
 * title light depends on the command's Enabled state and on the interface's TriggerEnabled flag.
 * The constructor copies three light bitmaps from resources. Initialize switches the command to
 * auto-release, turns off automatic title picture updates and makes the picture visible. After
 * that, UpdateTitlePicture chooses the light after each enabled or trigger-enabled update. The XSD
 * path is resolved through Tool and is null when no Tool is set.
 */
namespace DeviceView.CommandPanel.Commands.Standard.Reset
{
    using System;
	using System.Xml;
    using System.Drawing;
    using ArchitectureLayer.Architecture;
    using DeviceView.CommandPanel.Commands.Generic;
    using DeviceView.CommandPanel.Commands.Generic.Trigger;
    using DeviceView.CommandPanel.Properties;

    /// <summary>
    /// This is the class for a RESET command.
    /// </summary>
    public class ResetCommandBase : TriggerCommand
    {
        #region Private constants
        private const string _FunctionNameGraphicalInterface = "GraphicalInterface";
		private const string _FunctionNameLaunchCommand = "LaunchCommand";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        private const string _ErrorMsgBadCommandGraphicalInterfaceType = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgBadArgumentsCountForFunction = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
        private const string _ErrorMsgCanNotConvertArgumentToType = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";
        private const string _ErrorMsgUnknownLaunchCommand = "{0}-{1} : unknown command parameter \"{2}\" in call to \"LaunchCommand\".";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        /// <summary>
        /// This path is relative to the data folder. ConfigurationXsdFilePath turns it into an
        /// absolute path through Tool.
        /// </summary>
        private const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\Reset\ResetCommandBaseConfigurationSchema.xsd";
        private const string _RootXmlNodeName = "ResetCommandBaseConfiguration";
        /// <summary>
        /// This is the only command word LaunchCommand acts on.
        /// </summary>
        private const string _LaunchCommandResetCommand = "Reset";
        #endregion

        #region Private fields
        private readonly System.Drawing.Image disabledLight;
        private readonly System.Drawing.Image orangeLight;
        private readonly System.Drawing.Image greenLight;
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor is protected, so only derived commands are instantiated. A derived
        /// constructor runs after this one and can replace the root node name set here.
        /// </summary>
        protected ResetCommandBase(string commandId, IKernel kernel): base(commandId, kernel)
        {
            //Set Xml Configuration Root
            this.ConfigurationRootNodeName = _RootXmlNodeName;

            this.TriggerCommandInterfaceComponent.UpdateAttributeOnResetAllowed = false;

            // Each resource image is copied into a new Bitmap that this command holds. The title
            // picture therefore always uses the command's own instances.
            this.disabledLight = new Bitmap(Resources.DisabledLight);
            this.orangeLight = new Bitmap(Resources.OrangeLight);
            this.greenLight = new Bitmap(Resources.GreenLight);
        }
        #endregion

        #region Protected properties
        /// <summary>
        /// Gets the graphical interface overload to <see cref="ITriggerCommandGraphicalInterface" />
        /// </summary>
        protected virtual ITriggerCommandGraphicalInterface GraphicalInterface
        {
            get
            {
                //Default Result
                ITriggerCommandGraphicalInterface gui = null;

                //Gets graphical interface inheritance
                ICommandBaseGraphicalInterface baseGraphicalInterface = base.GraphicalInterface;

                //Gets GUI as type
                if (baseGraphicalInterface != null)
                {
                    // The 'as' cast yields null when the base interface is not a trigger
                    // interface. Callers check for null instead of catching a cast exception.
                    gui = baseGraphicalInterface as ITriggerCommandGraphicalInterface;
                }

                return gui;
            }
        }

        protected System.Drawing.Image DisabledLight
        {
            get { return this.disabledLight; }
        }
        protected System.Drawing.Image OrangeLight
        {
            get { return this.orangeLight; }
        }
        protected System.Drawing.Image GreenLight
        {
            get { return this.greenLight; }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// Updates the interface triggers title pictures.
        /// </summary>
        protected virtual void UpdateTitlePicture()
        {
            if (this.GraphicalInterface != null)
            {
                // The checks run in a fixed order. A disabled command shows the disabled light
                // whatever TriggerEnabled says. An enabled command shows orange while the trigger
                // is enabled and green otherwise. For example, Enabled true with TriggerEnabled
                // false gives green.
                if (!this.Enabled)
                {
                    this.GraphicalInterface.TitlePicture = this.disabledLight;
                }
                else if (this.GraphicalInterface.TriggerEnabled)
                {
                    this.GraphicalInterface.TitlePicture = this.orangeLight;
                }
                else
                {
                    this.GraphicalInterface.TitlePicture = this.greenLight;
                }
            }
        }
        #endregion

        #region Public properties
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string configurationXsdFilePath = null;

                // Without a Tool there is no way to resolve the data path, so null is returned.
                if (this.Tool != null)
                {
                    configurationXsdFilePath = this.Tool.GetFullAbsoluteDataPath(
                        null,
                        _CommandConfigurationXsdPath);
                }

                return configurationXsdFilePath;
            }
        }
        #endregion
        #region Public methods
        /// <inheritdoc />
		public override void LaunchCommand(params object[] arguments)
        {
            object applicativeSender = null;
            try
            {
                // The sender is read from position 0 and passed unchanged to ActivateTrigger.
                applicativeSender = arguments[(int)LaunchCommandArgumentIds.Sender];
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
		
            String command = null;

            try
            {
                // The value at position 1 must be a string or null. Any other type makes the cast
                // throw InvalidCastException, which reaches the caller.
                command = (String)arguments[(int)LaunchCommandArgumentIds.Command];
            }
            catch (System.InvalidCastException)
            {
                throw;
            }
			
            // The comparison ignores case, so "reset" and "RESET" also match. A null or different
            // command word returns a non-zero result, and then nothing happens.
            if (string.Compare(_LaunchCommandResetCommand, command, true) == 0)
            {
                this.ActivateTrigger(applicativeSender, true);
            }
		}

        /// <summary>
        /// The positions of the arguments given to <see cref="LaunchCommand"/>.
        /// </summary>
        public enum LaunchCommandArgumentIds
        {
            /// <summary>
            /// Each value is an index into the LaunchCommand arguments array.
            /// </summary>
            Sender = 0,
            Command = 1,
        }

        protected override ICommandBaseGraphicalInterface CreateGraphicalInterface()
        {
            // Every call returns a new push-button interface.
            return new DeviceView.CommandPanel.Commands.Generic.Trigger.GraphicalInterface.PushButtonTriggerCommandGraphicalInterface();
        }
        /// <inheritdoc />
        public override void Initialize()
        {
            // Basic initialization
            base.Initialize();

            //Change the default Command mode to Auto Release (override the TriggerCommand default mode)
            this.CommandMode = CommandModes.AutoRelease;

            // Adjust the Graphical interface default properties
            if (this.GraphicalInterface != null)
            {
                // Automatic title picture updating is turned off and the picture is made visible,
                // so the light set by UpdateTitlePicture is what is displayed.
                this.GraphicalInterface.TitlePictureAutoUpdate = false;
                this.GraphicalInterface.TitlePictureVisible = true;
            }
        }
        /// <summary>
        /// The light is chosen again after the base update, so it reflects the enabled state the
        /// base has just applied.
        /// </summary>
        protected override void UpdateEnabledInterface(object sender, bool enabled)
        {
            // Basic update
            base.UpdateEnabledInterface(sender, enabled);

            // Update the title picture
            this.UpdateTitlePicture();
        }
        /// <summary>
        /// A trigger-enabled change switches the light between orange and green, so the picture is
        /// refreshed after the base update.
        /// </summary>
        protected override void UpdateTriggerEnabledInterface(object sender, bool enabled)
        {
            // Basic update
            base.UpdateTriggerEnabledInterface(sender, enabled);

            // Update the title picture
            this.UpdateTitlePicture();
        }
        #endregion
    }
}

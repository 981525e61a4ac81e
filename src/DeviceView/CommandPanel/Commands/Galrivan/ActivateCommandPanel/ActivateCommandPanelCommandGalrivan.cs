/*
 * Extends the default activate-command-panel command with three safety flags (local stop, forced
 * local, force run) that outside code reports through the Notify methods. Each notification marks
 * the update as coming from the command panel, stores its flag, re-evaluates the display and then
 * clears the mark, so the calls are meant to run one at a time. When forced local or force run is
 * set, the command switches to its second state. Subclasses can read the flags through protected
 * read-only properties.
 */
using DeviceView.CommandPanel.Commands.Standard.ActivateCommandPanel;

using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Galrivan.ActivateCommandPanel
{
    public class ActivateCommandPanelCommandGalrivan
        : ActivateCommandPanelCommandDefault
        , IGalrivanCommand
    {
        private const string _FunctionNameConfigurationXsdFilePath
            = "ConfigurationXsdFilePath";

        private const string _ErrorMsgNoTool
            = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        /// <summary>
        /// Relative data path that ConfigurationXsdFilePath resolves through Tool to find the
        /// schema for this command's configuration.
        /// </summary>
        private const string _CommandConfigurationXsdPath
            = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Galrivan\ActivateCommandPanel\ActivateCommandPanelCommandGalrivanConfigurationSchema.xsd";

        private const string _RootXmlNodeName
            = "ActivateCommandPanelCommandGalrivanConfiguration";

        public ActivateCommandPanelCommandGalrivan(
            string commandId,
            IKernel kernel
        )
            : base(commandId, kernel)
        {
            // Sets the root element name expected in this command's configuration XML.
            ConfigurationRootNodeName = _RootXmlNodeName;
        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string filePath = null;
                // Without a Tool the relative path cannot be resolved, so the property yields
                // null.
                if (Tool != null)
                {
                    filePath = Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
                }

                return filePath;
            }
        }

        private bool localStopIsActivated = false;
        private bool forceRunIsActivated = false;
        private bool forcedLocalIsActivated = false;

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

        public void NotifyLocalStopState(bool activated)
        {
            IsUpdatingFromCommandPanel = true;

            localStopIsActivated = activated;
            UpdateInterfaceFromSafetyData();

            IsUpdatingFromCommandPanel = false;
        }

        public void NotifyForcedLocalState(bool activated)
        {
            IsUpdatingFromCommandPanel = true;

            forcedLocalIsActivated = activated;
            UpdateInterfaceFromSafetyData();

            IsUpdatingFromCommandPanel = false;
        }

        public void NotifyForceRunState(bool activated)
        {
            IsUpdatingFromCommandPanel = true;

            forceRunIsActivated = activated;
            UpdateInterfaceFromSafetyData();

            IsUpdatingFromCommandPanel = false;
        }

        /// <summary>
        /// Only forced local or force run switch to the second state. When both are false nothing
        /// is changed here, so any state set earlier stays as it is. Subclasses may override this
        /// to react to other flags.
        /// </summary>
        protected virtual void UpdateInterfaceFromSafetyData()
        {
            if (
                   (forcedLocalIsActivated)
                || (forceRunIsActivated)
            )
            {
                ActivateSecondState(this, true);
            }
        }
    }
}

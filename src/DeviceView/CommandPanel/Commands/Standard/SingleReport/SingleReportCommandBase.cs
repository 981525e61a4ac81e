/*
 * Base for single-report commands that show their text in a label. It sets its own configuration
 * schema and root element and turns off value-attribute updates on the text component. Launching
 * and request-state changes have no effect. After base initialization it keeps the title picture
 * visible but stops its automatic updates.
 */
using DeviceView.CommandPanel.Commands.Generic.TextDisplay;

using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Standard.SingleReport
{
    public class SingleReportCommandBase
        : TextDisplayCommand
    {
        private const string _FunctionNameConfigurationXsdFilePath
            = "ConfigurationXsdFilePath";

        private const string _ErrorMsgNoTool
            = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        private const string _CommandConfigurationXsdPath
            = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Standard\SingleReport\SingleReportCommandBaseConfigurationSchema.xsd";

        private const string _RootXmlNodeName
            = "SingleReportCommandBaseConfiguration";

        protected SingleReportCommandBase(
            string commandId,
            IKernel kernel
        )
            : base(commandId, kernel)
        {
            // Root element name expected in this command's configuration XML.
            ConfigurationRootNodeName = _RootXmlNodeName;

            TextCommandInterfaceComponent.ValueAttributeUpdateAllowed = false;
        }

        /// <summary>
        /// Overridden to do nothing, so the base handling of request-state changes does not run for
        /// this command.
        /// </summary>
        protected override void OnCommandRequestStateChanged(object sender, int requestState)
        {
            // Empty
        }

        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string filePath = null;
                // Null is returned when no Tool is set, since the relative schema path cannot be
                // resolved without it.
                if (Tool != null)
                {
                    filePath = Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
                }

                return filePath;
            }
        }

        /// <summary>
        /// The command performs no action when launched.
        /// </summary>
        public override void LaunchCommand(params object[] arguments)
        {
            // Empty
        }

        protected override Commands.Generic.ICommandBaseGraphicalInterface CreateGraphicalInterface()
        {
            return new Commands.Generic.TextDisplay.GraphicalInterface.LabelTextDisplayCommandGraphicalInterface();
        }

        public override void Initialize()
        {
            base.Initialize();

            // The title settings are applied only when base initialization left a graphical
            // interface; otherwise they are skipped.
            if (GraphicalInterface != null)
            {
                GraphicalInterface.TitlePictureAutoUpdate = false;
                GraphicalInterface.TitlePictureVisible = true;
            }
        }
    }
}

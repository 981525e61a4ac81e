/*
 * Sets up the Galrivan variant of the single-report command on top of SingleReportCommandBase. The
 * constructor replaces the standard configuration root element name with the Galrivan one. The
 * schema path is resolved through the assigned tool, and the graphical interface factory supplies
 * a label-based text display. The schema path can only be resolved after Tool is set, so checking
 * the configuration against the schema depends on assigning the tool first.
 */
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.TextDisplay.GraphicalInterface;
using DeviceView.CommandPanel.Commands.Standard.SingleReport;
using DeviceView.CommandPanel.Panels.Generic;

namespace DeviceView.CommandPanel.Commands.Galrivan.SingleReport
{
    public class SingleReportCommandGalrivan:
        SingleReportCommandBase
    {
        // FunctionNames
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

        // ErrorMsgs
        private const string _ErrorMsgNoTool =
            "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        // Xml Configuration Path
        private const string _CommandConfigurationXsdPath =
            @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Galrivan\SingleReport\SingleReportCommandGalrivanConfigurationSchema.xsd";

        // XmlNodeNames
        private const string _RootXmlNodeName = "SingleReportCommandGalrivanConfiguration";

        public SingleReportCommandGalrivan(string commandId, IKernel kernel)
            :
            base(commandId, kernel)
        {
            // Root node must match the element name expected by the Galrivan schema below, not the
            // standard one.
            ConfigurationRootNodeName = _RootXmlNodeName;
        }


        /// <summary>
        /// Returns null when no tool has been assigned. Otherwise the tool turns the relative
        /// Galrivan schema path into an absolute data path, with null passed as its first argument.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string filePath = null;
                if (Tool != null)
                {
                    filePath = Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
                }
                return filePath;
            }
        }

        /// <summary>
        /// Method to launch the command.
        /// </summary>
        /// <param name="arguments">Arguments of the command.</param>
        public override void LaunchCommand(params object[] arguments)
        {
        }

        /// <summary>
        /// Gives the base class a label text display as this command's view.
        /// </summary>
        protected override ICommandBaseGraphicalInterface CreateGraphicalInterface()
        {
            return new LabelTextDisplayCommandGraphicalInterface();
        }
    }
}

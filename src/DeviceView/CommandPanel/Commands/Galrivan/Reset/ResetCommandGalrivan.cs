namespace DeviceView.CommandPanel.Commands.Galrivan.Reset
{
    using ArchitectureLayer.Architecture;
    using DeviceView.CommandPanel.Commands.Generic;
    using DeviceView.CommandPanel.Commands.Generic.Trigger;
    using DeviceView.CommandPanel.Commands.Standard.Reset;

    /// <summary>
    /// This is the class for a RESET command with GALRIVAN product specificities.
    /// </summary>
    public class ResetCommandGalrivan : ResetCommandBase
    {
        #region private constants
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        private const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Galrivan\Reset\ResetCommandGalrivanConfigurationSchema.xsd";
        #endregion

        #region Private constants
        private const string _RootXmlNodeName = "ResetCommandGalrivanConfiguration";
        #endregion
        #region Constructors
        /// <summary>
        /// Public Constructor to instantiate a <see cref="ResetCommandGalrivan"/>
        /// </summary>
		public ResetCommandGalrivan(string commandId, IKernel kernel) : base(commandId, kernel)
        {
            // The base constructor runs first, so this root element name replaces the one
            // ResetCommandBase set.
            this.ConfigurationRootNodeName = _RootXmlNodeName;
		}
        #endregion

        #region Properties
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                // Uses the GALRIVAN reset schema instead of the base reset schema. Null when no Tool
                // has been provided.
                string configurationXsdFilePath = null;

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
    }
}

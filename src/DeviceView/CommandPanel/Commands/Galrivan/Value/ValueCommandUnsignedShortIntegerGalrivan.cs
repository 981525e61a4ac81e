namespace DeviceView.CommandPanel.Commands.Galrivan.Value
{
    using ArchitectureLayer.Architecture;
    using DeviceView.CommandPanel.Commands.Generic;
    using DeviceView.CommandPanel.Commands.Standard.Value;
    using ParametersManager.Valorizations.Attributes;

    /// <summary>
    /// This is the class for a UNSIGNED SHORT INTEGER value command with GALRIVAN product specificities.
    /// </summary>
    public class ValueCommandUnsignedShortIntegerGalrivan : ValueCommandUnsignedShortInteger
    {
        #region Private constants
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        #endregion

        #region Protected constants
        /// <summary>
        /// Represents the galrivan value command configuration XSD path.
        /// </summary>
        protected const string _ValueCommandGalrivanConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Galrivan\Value\ValueCommandGalrivanConfigurationSchema.xsd";
        #endregion

        #region Constants
        private const string _RootXmlNodeName = "ValueCommandGalrivanConfiguration";
        #endregion

        #region Constructors
        /// <summary>
        /// Public Constructor to instantiate a <see cref="ValueCommandUnsignedShortIntegerGalrivan"/>
        /// </summary>
        /// <param name="commandId">Input - The command identifier.</param>
        /// <param name="kernel">Input - Provide a kernel used (include trace service)</param>
        public ValueCommandUnsignedShortIntegerGalrivan(string commandId, IKernel kernel) : base(commandId, kernel)
        {
            // The base constructor has already run, so this root element name replaces the one it
            // set. The configuration is then read as a GALRIVAN value command.
            this.ConfigurationRootNodeName = _RootXmlNodeName;
        }
        #endregion
        #region Properties
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                // Null when no Tool has been provided; the GALRIVAN schema path can only be resolved
                // through the Tool.
                string configurationXsdFilePath = null;

                if (this.Tool != null)
                {
                    configurationXsdFilePath = this.Tool.GetFullAbsoluteDataPath(
                        null,
                        _ValueCommandGalrivanConfigurationXsdPath);
                }

                return configurationXsdFilePath;
            }
        }
        #endregion
    }
}

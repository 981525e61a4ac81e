namespace DeviceView.CommandPanel.Commands.Galrivan.Value
{
    using ArchitectureLayer.Architecture;
    using DeviceView.CommandPanel.Commands.Standard.Value;

    /// <summary>
    /// Class that represent the command with is used to send an integer value
    /// to the system and to receive one and display it on the command.
    /// </summary>
    public class ValueCommandIntegerGalrivan : ValueCommandInteger
    {
        #region constants

        /// <summary>
        /// The name of the 'ConfigurationXsdFilePath' property.
        /// </summary>
        private const string _FunctionNameConfigurationXsdFilePath= "ConfigurationXsdFilePath";

        /// <summary>
        /// Message log formatting for if there is not Tool instance available. As parameter it has :
        /// 0- the parameter
        /// </summary>
        private const string _ErrorMsgNoTool =
            "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        #endregion


        #region constants
        /// <summary>
        /// Value command Galrivan Configuration run-time validation xsd path.
        /// See resource manager : "Device/GatewaySupervisorApplication/TargetRuntimeProcessing/DeviceLayer/CommandPanel/Commands/GalrivanCommands/Value/ValueCommandGalrivanConfigurationSchema.xsd"
        /// </summary>
        protected const string _ValueCommandGalrivanConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Galrivan\Value\ValueCommandGalrivanConfigurationSchema.xsd";


        /// <summary>
        /// Root xml node name in configuration file of this instance.
        /// </summary>
        private const string _RootXmlNodeName = "ValueCommandGalrivanConfiguration";
        #endregion

        #region ValueCommandIntegerGalrivan constructor

        /// <summary>
        /// Constructor initializing an instance of type '<see cref="Command"/>'.
        /// </summary>
        /// <param name="commandId">The identifier of the command.</param>
        /// <param name="kernel">The kernel services.</param>
        /// <exception cref="ArgumentNullException"> If '<paramref name="commandId"/>' is; null .</exception>
        /// <exception cref="ArgumentException"> If '<paramref name="commandId"/>' is empty.</exception>
        /// <exception cref="ArgumentNullException"> If '<paramref name="kernel"/>' is; null .</exception>
        /// <exception cref="ArgumentException">
        ///  If '<paramref name="commandId"/>' is not a valid command  identifier.
        /// </exception>
        public ValueCommandIntegerGalrivan(string commandId, IKernel kernel)
            : base(commandId, kernel)
        {
                    // Set after the base constructor, so this node name replaces the one chosen by
                    // ValueCommandInteger.
                    this.ConfigurationRootNodeName = _RootXmlNodeName;
        }
        #endregion

        #region Properties

#pragma warning disable 169

        /// <summary>
        /// Gets the configuration XSD file path.
        /// </summary>
        /// <value>
        /// The configuration XSD file path.
        /// </value>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                // Stays null when no Tool has been provided, so users of this property must handle
                // a missing schema path.
                string xsdpath = null;
                // get the base path from the tool
                if (this.Tool != null)
                {
                    // The schema path is relative; the Tool turns it into an absolute data path.
                    xsdpath = this.Tool.GetFullAbsoluteDataPath(null, _ValueCommandGalrivanConfigurationXsdPath);
                }
                return xsdpath;
            }
        }

#pragma warning restore 169

        #endregion
    }
}

namespace DeviceView.CommandPanel.Commands.Generic.TextDisplay
{
    using ArchitectureLayer.Architecture;
    using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;

    /// <summary>
    /// Base implementation of a '<see cref="TextDisplayCommand"/>'  state interface component.
    /// </summary>
    public class TextDisplayCommandStateInterfaceComponentBase : CommandStringStateInterfaceComponentBase
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TextDisplayCommandStateInterfaceComponentBase"/> 
        /// class.
        /// </summary>
        /// <param name="rootXmlNodeName">The root Xml node name.</param>
        /// <param name="kernel">The kernel services.</param>
        public TextDisplayCommandStateInterfaceComponentBase(string rootXmlNodeName,IKernel kernel)
            : base(kernel)
        {
            // Set after the base constructor has run, so this name replaces any node name set
            // there. It is stored as given, with no null or empty check.
            this.ConfigurationRootNodeName = rootXmlNodeName;
        }

        #endregion
    }
}

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    using ArchitectureLayer.Architecture;

    /// <summary>
    /// Default implementation of a '<see cref="IValueDataComponent&lt;TValue&gt;"/> who uses
    /// the '<see cref="System.String"/>' type as value type.
    /// </summary>
    public class LabelDataComponentDefault : StringDataComponentDefault
    {
        #region Constants

        #endregion

        #region Fields

        #endregion


        /// <summary>
        /// Label data component default xml root node name.
        /// </summary>
        private const string _RootXmlNodeName = "LabelDataComponentBaseConfiguration";

        #region LabelDataComponentDefault constructor

        /// <summary>
        /// Initializes a new instance of the
        /// '<see cref="LabelDataComponentDefault">LabelDataComponentDefault</see>' class.
        /// </summary>
        /// <param name="kernel">The kernel reference.</param>
        public LabelDataComponentDefault(IKernel kernel) : base(kernel)
        {
			// initialize this class
			this.RootXmlReaderProvider.NodeName = _RootXmlNodeName;
            // Set after the base constructor, so these three settings override the defaults of
            // StringDataComponentDefault for every label instance.
            this.UpdateAttributeFromValueAllowed = false;
            this.ValueChangedServiceAllowed = false;
            this.UpdateValueCommandDataAllowed = false;
        }
        #endregion
    }
}

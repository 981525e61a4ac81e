namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Loads Template XML nodes using the AttributeBaseLoader behaviour.
    /// </summary>
    internal sealed class TemplateAttributeLoader : AttributeBaseLoader
    {
        #region Constantes

        public const string _LOADER_NAME = "TemplateAttribute";

        /// <summary>
        /// Nom d'un noeud xml d'une référence (utilisé pour le lier au PM).
        /// </summary>
        private const string _XML_ATTRIBUTE_NODE_NAME = "Template";


        #endregion Constantes

        #region Lifecycle

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="TemplateAttributeLoader"/>.
        /// </summary>
        public TemplateAttributeLoader(ILoadingContext myLoadingContext)
            : base(TemplateAttributeLoader._LOADER_NAME, myLoadingContext)
        {
            // Sets the node name under the base lock object, as the other loaders do.
            lock (this.lockObject)
            {
                this.LoaderXmlNodeName = TemplateAttributeLoader._XML_ATTRIBUTE_NODE_NAME;
            }
        }

        #endregion
    }
}

namespace ParametersManager.Descriptors.Loaders
{
    using System.Xml;


    /// <summary>
    /// Reads LinkToAttribute XML nodes, identified by their localId attribute, and their path
    /// attribute.
    /// </summary>
    internal sealed class AttributeLinkLoader : Loader
    {
        #region Constantes

        public const string _LOADER_NAME = "AttributeLink";


        /// <summary>
        /// Nom de l'attribut xml du Localid d'une définition du DataSets ou d'une ExternalAttribute.
        /// </summary>
        private const string _XML_ATTRIBUTE_LOCALID_ATTRIBUTE_NAME = "localId";

        /// <summary>
        /// Nom de l'attribut xml du chemin d'accès pour atteindre un attribut du Modèle.
        /// </summary>
        private const string _XML_ATTRIBUTE_PATH_ATTRIBUTE_NAME = "path";
        
        /// <summary>
        /// Nom d'un noeud xml d'une référence (utilisé pour le lier au PM).
        /// </summary>
        private const string _XML_ATTRIBUTE_NODE_NAME = "LinkToAttribute";


        #endregion Constantes

        #region Lifecycle

        /// <summary>
        /// Initialise une nouvelle instance de la classe <see cref="AttributeLinkLoader"/>.
        /// </summary>
        public AttributeLinkLoader(ILoadingContext myLoadingContext)
            : base(AttributeLinkLoader._LOADER_NAME, myLoadingContext)
        {
            // Setup is done under the base lock object, the same lock that ReadPath takes.
            lock (this.lockObject)
            {
                this.ItemXmlAttributeName = AttributeLinkLoader._XML_ATTRIBUTE_LOCALID_ATTRIBUTE_NAME;
                this.LoaderXmlNodeName = AttributeLinkLoader._XML_ATTRIBUTE_NODE_NAME;   
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the path attribute of the current XML node, read under the loader's lock.
        /// </summary>
        public string ReadPath(XmlReader xmlReader)
        {
            string returnObject;
            lock (this.lockObject)
            {
                returnObject = this.ReadAttributeValue(AttributeLinkLoader._XML_ATTRIBUTE_PATH_ATTRIBUTE_NAME, xmlReader);
            }
            return returnObject;
        }

        #endregion
    }
}

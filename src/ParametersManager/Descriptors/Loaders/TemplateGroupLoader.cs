using ParametersManager.Descriptors.Groups;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Class in charge of loading the description of a group template.
    /// </summary>
    internal sealed class TemplateGroupLoader : GroupBaseLoader
    {
        #region ConstStruct

        /// <summary>
        /// Name the template group loader.
        /// </summary>
        public const string _LOADER_NAME = "TemplateGroup";

        /// <summary>
        /// Name of the root node of a group template in xml.
        /// </summary>
        private const string _XML_GROUP_NODE_NAME = "Template";

        #endregion ConstStruct

        #region ConstructorAndDestructor

        /// <summary>
        /// Constructor for the parameters manager group template loader.
        /// </summary>
        /// <param name="myLoadingContext">Loader's loading context.</param>
        public TemplateGroupLoader(ILoadingContext myLoadingContext)
            :
            base(_LOADER_NAME, myLoadingContext)
        {
            // Only the XML node name differs from the base group loader; a group template is read
            // from a Template node.
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_GROUP_NODE_NAME;
            }
        }

        #endregion ConstructorAndDestructor
    }
}

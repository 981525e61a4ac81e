/*
 * Two loaders that set the element name on their base loader in the constructor under the base
 * lockObject; the sub-configuration loader also sets the key attribute name. Template elements
 * reuse the configuration reading in ConfigurationBaseLoader, while sub-configurations use the
 * plain Loader.
 */
using System;


namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Same loading as a configuration, but for "Template" elements.
    /// </summary>
    internal sealed class TemplateConfigurationLoader : ConfigurationBaseLoader
    {
        public const string _LOADER_NAME = "TemplateConfiguration";
        /// <summary>
        /// The loader name passed to the base differs from the element name this loader matches.
        /// </summary>
        const String _XML_CONFIGURATION_NODE_NAME = "Template";

        public TemplateConfigurationLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_CONFIGURATION_NODE_NAME;
            }
        }
    }

    /// <summary>
    /// Reads "SubConfiguration" elements keyed by "configurationId".
    /// </summary>
    internal sealed class SubConfigurationLoader : Loader
    {
        public const string _LOADER_NAME = "SubConfiguration";
        const String _XML_SUB_CONFIGURATION_NODE_NAME = "SubConfiguration";
        const String _XML_SUB_CONFIGURATION_ID_ATTRIBUTE_NAME = "configurationId";

        public SubConfigurationLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_SUB_CONFIGURATION_NODE_NAME;
                ItemXmlAttributeName = _XML_SUB_CONFIGURATION_ID_ATTRIBUTE_NAME;
            }
        }
    }
}

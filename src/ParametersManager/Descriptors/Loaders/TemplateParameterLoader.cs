using System.Diagnostics.CodeAnalysis;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Loads TemplateParameter elements with exactly the rules of ordinary parameters; only the loader name
    /// and the XML node name differ.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
    internal sealed class TemplateParameterLoader : ParameterBaseLoader
    {
        public const string _LOADER_NAME = "TemplateParameter";

        private const string _XML_PARAMETER_NODE_NAME = "TemplateParameter";

        public TemplateParameterLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PARAMETER_NODE_NAME;
            }
        }
    }
}

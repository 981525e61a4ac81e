/*
 * Gives ParameterBaseLoader the loader name and element name "Parameter", so plain parameter
 * elements are matched and read by the shared base logic.
 */
namespace ParametersManager.Descriptors.Loaders
{
    internal sealed class ParameterLoader : ParameterBaseLoader
    {
		#region internal class constants

		public const string	_LOADER_NAME = "Parameter";

        private const string _XML_PARAMETER_NODE_NAME		= "Parameter";
		#endregion

		public ParameterLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName  = _XML_PARAMETER_NODE_NAME;
            }
        }
    }
}

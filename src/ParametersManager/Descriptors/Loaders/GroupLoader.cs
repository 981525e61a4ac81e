/*
 * Sets up GroupBaseLoader under the loader name "Group" to handle XML nodes named "Group"; all
 * loading rules come from the base class.
 */
using ParametersManager.Descriptors.Groups;

namespace ParametersManager.Descriptors.Loaders
{
    internal sealed class GroupLoader : GroupBaseLoader
    {
        public const string _LOADER_NAME = "Group";

        private const string _XML_GROUP_NODE_NAME = "Group";

        public GroupLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_GROUP_NODE_NAME;
            }
        }
    }
}

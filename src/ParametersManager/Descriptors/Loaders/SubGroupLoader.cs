/*
 * Sets up a loader that answers to SubGroup elements and reads each item's id from their groupId
 * attribute. It adds no reading steps of its own beyond that configuration.
 */
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Descriptors.Loaders
{
  internal sealed class SubGroupLoader : Loader
  {
    public const string _LOADER_NAME = "SubGroup";
    const string _XML_SUB_GROUP_ID_ATTRIBUTE_NAME = "groupId";
    const string _XML_SUB_GROUP_NODE_NAME = "SubGroup";

    public SubGroupLoader(ILoadingContext myLoadingContext)
      : base(_LOADER_NAME, myLoadingContext)
    {
      lock (lockObject)
      {
        LoaderXmlNodeName = _XML_SUB_GROUP_NODE_NAME;
        ItemXmlAttributeName = _XML_SUB_GROUP_ID_ATTRIBUTE_NAME;
      }
    }
  }
}

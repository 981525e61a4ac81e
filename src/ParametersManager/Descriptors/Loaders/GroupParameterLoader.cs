/*
 * Reads the attributes of a Parameter XML element: the local id through the base item-id handling
 * and the full path through ReadFullPath.
 */
using System.Xml;

using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Descriptors.Loaders
{
    internal sealed class GroupParameterLoader : Loader
    {
        #region internal class constants

        public const string	_LOADER_NAME = "GroupParameter";

        private const string _XML_PARAMETER_FULL_PATH_ATTRIBUTE_NAME = "fullPath";
        private const string _XML_PARAMETER_ID_ATTRIBUTE_NAME		 = "localId";

        private const string _XML_PARAMETER_NODE_NAME = "Parameter";
        #endregion


        /// <summary>
        /// Setting ItemXmlAttributeName to "localId" tells the base loader which XML attribute
        /// carries the item id.
        /// </summary>
        public GroupParameterLoader(Loader.ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PARAMETER_NODE_NAME;
                ItemXmlAttributeName = _XML_PARAMETER_ID_ATTRIBUTE_NAME;
            }
        }
        
        #region Protected class methods

        #region XML Attributes reading:

        /// <summary>
        /// Reads the "fullPath" attribute of the reader's current element while holding lockObject;
        /// the value is whatever ReadAttributeValue returns.
        /// </summary>
        public string ReadFullPath(XmlReader xmlReader)
        {
            string result;
            lock (lockObject)
            {
                result = ReadAttributeValue(_XML_PARAMETER_FULL_PATH_ATTRIBUTE_NAME, xmlReader);
            }
            return result;
        }
        #endregion

        #endregion
    }
}

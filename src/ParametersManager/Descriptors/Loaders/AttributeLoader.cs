/*
 * Specializes the attribute loader for XML elements named Attribute, using the same constant as
 * the loader name; all reading logic comes from AttributeBaseLoader.
 */
using System;
using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Loaders
{
    internal sealed class AttributeLoader
        : AttributeBaseLoader
    {
        public const string _LOADER_NAME = "Attribute";

        private const string _XML_ATTRIBUTE_NODE_NAME = _LOADER_NAME;

        public AttributeLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                this.LoaderXmlNodeName = _XML_ATTRIBUTE_NODE_NAME;
            }
        }
    }
}

/*
 * Reads property definitions from XML into the model descriptor held by the loading context. The
 * constructor registers one child loader, and LoadProperties walks the reader, giving that child
 * loader each element it claims. All of this work runs under the lockObject shared through Loader.
 */
using System;
using System.Xml;

using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Reads a "Properties" section and adds one property descriptor per new "Property" element.
    /// </summary>
    internal sealed class PropertiesLoader : Loader
    {
        public const string _LOADER_NAME = "Properties";

        private const string _XML_PROPERTIES_NODE_NAME = "Properties";

        private readonly PropertyLoader propertyLoader;

        public PropertiesLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PROPERTIES_NODE_NAME;
                // The child loader is registered so that FindMatchingRegisteredLoader can
                // recognise its elements while the reader advances.
                propertyLoader = new PropertyLoader(myLoadingContext);
                RegisterLoader(propertyLoader);
            }
        }

        public void LoadProperties(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                if ((xmlReader != null) && CanLoad(xmlReader))
                {
                    // Read is called until it returns false, so any later element that the child
                    // loader matches is also considered.
                    while (xmlReader.Read())
                    {
                        if (FindMatchingRegisteredLoader(xmlReader) == propertyLoader)
                        {
                            String itemId = propertyLoader.ReadItemId(xmlReader);
                            // A property already in the model is kept as it is.
                            if (!String.IsNullOrEmpty(itemId) && (Context.ModelDescriptor.GetPropertyDescriptor(itemId) == null))
                            {
                                // LoadProperty is passed null as its first argument, and a null
                                // result adds nothing to the model.
                                AttributeDescriptor propertyDescriptor = propertyLoader.LoadProperty(null, xmlReader);
                                if (propertyDescriptor != null)
                                {
                                    Context.ModelDescriptor.AddPropertyDescriptor(propertyDescriptor);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

/*
 * Loaders for property-reference and configuration elements. Each one sets up the shared Loader
 * base in its constructor with the XML element name it matches, and the property loader also sets
 * the attribute that holds the item key. The property loader adds two readers that take the
 * default-value and range attributes from the reader's current element through the base
 * ReadAttributeValue, under the base lockObject.
 */
using System;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Groups;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Reads a "Property" element keyed by "propertyId", with optional default value and range
    /// attributes.
    /// </summary>
    internal class PropertyReferenceLoader : Loader
    {
        public const string _LOADER_NAME = "PropertyReference";
        const String _XML_PROPERTY_NODE_NAME = "Property";
        const String _XML_PROPERTY_ID_ATTRIBUTE_NAME = "propertyId";
        const String _XML_PROPERTY_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";
        const String _XML_PROPERTY_RANGE_ATTRIBUTE_NAME = "range";

        public PropertyReferenceLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            // The two readers below use this same lockObject, so the settings assigned here and
            // the later reads are serialized.
            lock (lockObject)
            {
                ItemXmlAttributeName = _XML_PROPERTY_ID_ATTRIBUTE_NAME;
                LoaderXmlNodeName = _XML_PROPERTY_NODE_NAME;
            }
        }

        /// <summary>
        /// Virtual so that derived loaders can read the default value another way.
        /// </summary>
        public virtual string ReadDefaultValue(System.Xml.XmlReader xmlReader)
        {
            string awnser;
            lock (lockObject)
            {
                // The value is copied to a local inside the lock and returned after the lock is
                // released.
                awnser = ReadAttributeValue(_XML_PROPERTY_DEFAULT_VALUE_ATTRIBUTE_NAME, xmlReader);
            }
            return awnser;
        }

        public String ReadRange(System.Xml.XmlReader xmlReader)
        {
            String awnser;
            lock (lockObject)
            {
                // This reader is not virtual, unlike ReadDefaultValue, so derived loaders cannot
                // override how the range attribute is read.
                awnser = ReadAttributeValue(_XML_PROPERTY_RANGE_ATTRIBUTE_NAME, xmlReader);
            }
            return awnser;
        }
    }

    /// <summary>
    /// Loads "Configuration" elements; the reading is done by the base loader.
    /// </summary>
    internal sealed class ConfigurationLoader : ConfigurationBaseLoader
    {
        public const string _LOADER_NAME = "Configuration";
        const String _XML_CONFIGURATION_NODE_NAME = "Configuration";

        public ConfigurationLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                // Only the element name is set here, and the key attribute name is left to
                // ConfigurationBaseLoader.
                LoaderXmlNodeName = _XML_CONFIGURATION_NODE_NAME;
            }
        }
    }
}

/*
 * Writes a single attribute to XML and reads it back. Save builds an element whose "valueId" holds
 * the attribute id and whose "value" holds its AsString text. For example, the id "port" with text
 * "8080" gives valueId="port" and value="8080". Load reads only "value" and applies it through
 * ChangeFromString with a null sender, and it does so only when CanLoad accepts the node. Both
 * methods run under lockObject. A round trip therefore depends on the attribute accepting its own
 * AsString output.
 */
using System;
using System.Xml;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Serializers
{
    internal sealed class PropertySerializer : Serializer
    {
        public const String _SERIALIZATOR_NAME = "Property";
        const String _XML_PROPERTY_NODE_NAME = "Prop";
        const String _XML_PROPERTY_ID_ATTRIBUTE_NAME = "valueId";
        const String _XML_PROPERTY_VALUE_ATTRIBUTE_NAME = "value";

        public PropertySerializer(ISerializationContext mySerializationContext) : base(_SERIALIZATOR_NAME, mySerializationContext)
        {
            // The node name and id attribute name are set under the lock, so that base helpers
            // such as CreateXmlSerializerElement and CanLoad see them.
            lock (lockObject)
            {
                SerializerXmlNodeName = _XML_PROPERTY_NODE_NAME;
                ItemXmlAttributeName = _XML_PROPERTY_ID_ATTRIBUTE_NAME;
            }
        }

        // Save a property
        public XmlElement Save(IAttribute property)
        {
            lock (lockObject)
            {
                // A null property makes Save return null rather than an element.
                XmlElement awnser = null;

                // To save it is necessary to have its name
                if ((property != null))
                {
                    awnser = CreateXmlSerializerElement();

                    // Save the id
                    XmlAttribute nameAttribute = CreateXmlAttribute(_XML_PROPERTY_ID_ATTRIBUTE_NAME);
                    nameAttribute.Value = property.Id;
                    awnser.SetAttributeNode(nameAttribute);

                    // Save the String value
                    XmlAttribute attribute = CreateXmlAttribute(_XML_PROPERTY_VALUE_ATTRIBUTE_NAME);
                    attribute.Value = property.AsString();
                    awnser.SetAttributeNode(attribute);
                }

                return awnser;
            }
        }

        public void Load(Attribute property, XmlNode xmlNode)
        {
            lock (lockObject)
            {
                // A null node or property makes Load do nothing.
                if ((xmlNode != null) && (property != null))
                {
                    // As long as the node can be loaded by this serializer
                    if (CanLoad(xmlNode))
                    {
                        // Read the attribute value and 
                        // update the property with it
                        String attValue = _ReadAttributeValue(_XML_PROPERTY_VALUE_ATTRIBUTE_NAME, xmlNode);
                        // The node's valueId is not read here; the caller has already chosen which
                        // attribute receives the value.
                        property.ChangeFromString(null, attValue);
                    }
                }
            }
        }
    }
}

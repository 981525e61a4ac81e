/*
 * Serializes an extended attribute to an "Att" element and restores it from one. Saving writes the
 * id and the attribute's string form as XML attributes, then appends one child element per
 * property, produced by a PropertySerializer owned by this serializer. Loading feeds the stored
 * value back through ChangeFromString, then sends each child node to the registered serializer it
 * matches, and only property children are handled. The public methods take the shared lockObject.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Serializers;
using System.Xml;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Serializers
{
    // class used for serialization of extended attributes
    internal sealed class AttributeSerializer : Serializer
    {
        // name of the serializer
        public const string _SERIALIZATOR_NAME = "Attribute";

        // names of xml nodes in which information is saved
        const string _XML_ATTRIBUTE_NODE_NAME = "Att";
        const string _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME = "valueId";
        const string _XML_ATTRIBUTE_VALUE_ATTRIBUTE_NAME = "value";

        // property serializer used by this class
        readonly PropertySerializer propertySerializer;

        // Constructor of AttributeSerializer class
        public AttributeSerializer(ISerializationContext mySerializationContext) :
            base(_SERIALIZATOR_NAME, mySerializationContext)
        {
            // The property serializer is registered here so that FindMatchingRegisteredSerializer
            // in Load can recognise property child nodes.
            lock (lockObject)
            {
                SerializerXmlNodeName = _XML_ATTRIBUTE_NODE_NAME;
                ItemXmlAttributeName = _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME;

                propertySerializer = new PropertySerializer(mySerializationContext);

                RegisterSerializator(propertySerializer);
            }
        }

        // method used to save information to xml
        public XmlElement Save(IExtendedAttribute attribute)
        {
            lock (lockObject)
            {
                XmlElement myXmlElement = null;

                // A null attribute gives a null element, so callers must check the result before
                // appending it.
                if (attribute != null)
                {
                    myXmlElement = CreateXmlSerializerElement();

                    XmlAttribute valueIdAttribute = CreateXmlAttribute(_XML_ATTRIBUTE_ID_ATTRIBUTE_NAME);
                    valueIdAttribute.Value = attribute.Id;
                    myXmlElement.SetAttributeNode(valueIdAttribute);

                    XmlAttribute valueAttribute = CreateXmlAttribute(_XML_ATTRIBUTE_VALUE_ATTRIBUTE_NAME);
                    // The stored text is the same text that Load later passes to ChangeFromString,
                    // so the round trip works only if the attribute can parse its own AsString
                    // output. BooleanAttribute, for example, writes "True" and reads it back with
                    // Boolean.TryParse.
                    valueAttribute.Value = attribute.AsString();
                    myXmlElement.SetAttributeNode(valueAttribute);

                    var attributeProperties = attribute.GetProperties();
                    int attPropertiesCount = attributeProperties.Count;
                    // Properties are written in list order, and a property whose serializer
                    // returns null adds no child.
                    for (int i = 0; i < attPropertiesCount; i++)
                    {
                        IAttribute property = attributeProperties[i];

                        XmlElement propertyNode = propertySerializer.Save(property);
                        if (propertyNode != null)
                        {
                            myXmlElement.AppendChild(propertyNode);
                        }
                    }
                }

                return myXmlElement;
            }
        }

        // method used to save information to xml using an id different from Attribute.Id
        public XmlElement Save(IExtendedAttribute attribute, string attributeId)
        {
            lock (lockObject)
            {
                XmlElement myXmlElement = null;

                if (attribute != null)
                {
                    myXmlElement = CreateXmlSerializerElement();

                    XmlAttribute valueIdAttribute = CreateXmlAttribute(_XML_ATTRIBUTE_ID_ATTRIBUTE_NAME);
                    valueIdAttribute.Value = attributeId;
                    myXmlElement.SetAttributeNode(valueIdAttribute);

                    XmlAttribute valueAttribute = CreateXmlAttribute(_XML_ATTRIBUTE_VALUE_ATTRIBUTE_NAME);
                    valueAttribute.Value = attribute.AsString();
                    myXmlElement.SetAttributeNode(valueAttribute);

                    var attributeProperties = attribute.GetProperties();
                    int attPropertiesCount = attributeProperties.Count;
                    for (int i = 0; i < attPropertiesCount; i++)
                    {
                        IAttribute property = attributeProperties[i];

                        XmlElement propertyNode = propertySerializer.Save(property);
                        if (propertyNode != null)
                        {
                            myXmlElement.AppendChild(propertyNode);
                        }
                    }
                }

                return myXmlElement;
            }
        }

        // method used to load information from xml
        public void Load(Attribute attribute, XmlNode xmlNode)
        {
            lock (lockObject)
            {
                // A null node or a null attribute makes the call do nothing.
                if (null != xmlNode && null != attribute)
                {
                    bool canLoad = CanLoad(xmlNode);
                    if (canLoad)
                    {
                        string value = _ReadAttributeValue(_XML_ATTRIBUTE_VALUE_ATTRIBUTE_NAME, xmlNode);

                        // The stored value is applied without checking whether it was accepted,
                        // and children are loaded either way.
                        attribute.ChangeFromString(null, value);

                        // load children
                        for (XmlNode childXmlNode = xmlNode.FirstChild; childXmlNode != null; childXmlNode = childXmlNode.NextSibling)
                        {
                            var matchingSerializer = FindMatchingRegisteredSerializer(childXmlNode);
                            if (null != matchingSerializer)
                            {
                                string itemName = matchingSerializer.Name;
                                // Children matched by any serializer other than the property
                                // serializer are ignored.
                                switch (itemName)
                                {
                                    case PropertySerializer._SERIALIZATOR_NAME:
                                        {
                                            string propertyId = propertySerializer.ReadItemId(childXmlNode);

                                            // The property is looked up by the id read from the
                                            // child node, and the result is cast to the concrete
                                            // Attribute type before it is loaded.
                                            var property = (Attribute)attribute.GetProperty(propertyId);
                                            propertySerializer.Load(property, childXmlNode);
                                        }
                                        break;

                                }//switch
                            }
                        }//for i
                    }
                }
            }
        }
    }
}

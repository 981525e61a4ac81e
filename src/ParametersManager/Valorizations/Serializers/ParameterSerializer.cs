/*
 * Writes a parameter to a "Par" XML element and reads one back, handing each attribute to a child
 * AttributeSerializer registered at construction. Save emits only persisted parameters and stores
 * the id in a "setId" attribute. It then writes either every attribute held under its own id or
 * only the listed persistent attributes. Load walks the node's children, resolves each attribute
 * child on the parameter by the id read from it, and lets the attribute serializer fill it. Save
 * and Load both hold the instance lock for their whole run.
 */
using System.Xml;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Serializers
{
    /// <summary>
    /// Class in charge of serializing a parameter.
    /// </summary>
    internal sealed class ParameterSerializer : Serializer
    {
        #region ConstStruct

        /// <summary>
        /// Name of the parameter serializer.
        /// </summary>
        public const string _SERIALIZATOR_NAME = "Parameter";

        /// <summary>
        /// Name of the id attribute of the parameter node in serialization file.
        /// </summary>
        private const string _XML_PARAMETER_ID_ATTRIBUTE_NAME = "setId";

        /// <summary>
        /// Name of the root node of a parameter in xml.
        /// </summary>
        private const string _XML_PARAMETER_NODE_NAME = "Par";

        #endregion ConstStruct

        #region PrivateFields

        /// <summary>
        /// Serializer dedicated to attributes.
        /// </summary>
        private readonly AttributeSerializer attributeSerializer;

        #endregion PrivateFields

        #region ConstructorAndDestructor

        /// <summary>
        /// Constructor of the parameter serializer.
        /// </summary>
        /// <param name="mySerializationContext">Serialization context.</param>
        public ParameterSerializer(ISerializationContext mySerializationContext)
            :
            base(_SERIALIZATOR_NAME, mySerializationContext)
        {
            lock (lockObject)
            {
                SerializerXmlNodeName = _XML_PARAMETER_NODE_NAME;
                ItemXmlAttributeName = _XML_PARAMETER_ID_ATTRIBUTE_NAME;
                // The attribute serializer is registered as a child so that Load can find it among
                // the registered serializers for each child node.
                attributeSerializer = new AttributeSerializer(mySerializationContext);
                RegisterSerializator(attributeSerializer);
            }
        }

        #endregion ConstructorAndDestructor
        #region PublicServices

        /// <summary>
        /// Save the given parameter (call the good selected serialization for parameter child).
        /// </summary>
        /// <param name="parameter">Parameter to save.</param>
        /// <param name="persistentAttributes">Persistent attributes of the parameter to save.</param>
        /// <returns>Xml result of the operation.</returns>
        public XmlElement Save(IParameter parameter, string[] persistentAttributes)
        {
            lock (lockObject)
            {
                XmlElement result = null;
                // A null or non-persisted parameter yields null rather than an empty element, so
                // callers must check the result.
                if ((null != parameter) && (parameter.Persisted))
                {
                    result = CreateXmlSerializerElement();
                    XmlAttribute parId = CreateXmlAttribute(_XML_PARAMETER_ID_ATTRIBUTE_NAME);
                    parId.Value = parameter.Id;
                    result.SetAttributeNode(parId);
                    // A null list means every attribute is saved; an empty array writes an element
                    // holding only the id, with no attribute children.
                    if (null == persistentAttributes)
                    {
                        Dictionary<string, IExtendedAttribute> attributes = parameter.GetAttributes();
                        if (null != attributes)
                        {
                            foreach (KeyValuePair<string, IExtendedAttribute> pair in attributes)
                            {
                                IExtendedAttribute attribute = pair.Value;
                                // Only entries whose key equals the attribute's own id are
                                // written. For example, if the dictionary maps both "A" and "B" to
                                // an attribute whose id is "A", only the "A" entry is serialized.
                                if (attribute.Id == pair.Key)
                                {
                                    XmlElement attributeElement = attributeSerializer.Save(attribute);
                                    // The attribute serializer can return null, and such
                                    // attributes are left out of the element.
                                    if (null != attributeElement)
                                    {
                                        result.AppendChild(attributeElement);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Listed ids that the parameter does not resolve are skipped. A duplicated
                        // id in the list produces a duplicated child element.
                        foreach (string persistentAttribute in persistentAttributes)
                        {
                            IExtendedAttribute attribute = parameter.GetAttribute(persistentAttribute);
                            if (null != attribute)
                            {
                                XmlElement attributeElement;
                                // When an attribute is found under an id other than its own, the
                                // requested id is passed to the two-argument overload, which keeps
                                // the name the caller asked for.
                                if (persistentAttribute != attribute.Id)
                                {
                                    attributeElement = attributeSerializer.Save(attribute, persistentAttribute);
                                }
                                else
                                {
                                    attributeElement = attributeSerializer.Save(attribute);
                                }
                                if (null != attributeElement)
                                {
                                    result.AppendChild(attributeElement);
                                }
                            }
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Load the given xml serialiaztion node and fill the given parameter with its valorizations.
        /// </summary>
        /// <param name="parameter">Parameter to fill.</param>
        /// <param name="xmlNode">Xml node holding the parameter serialization to load.</param>
        public void Load(Parameters.Parameter parameter, XmlNode xmlNode)
        {
            lock (lockObject)
            {
                // Load does nothing when the node or the parameter is null.
                if ((null != xmlNode) && (null != parameter))
                {
                    // CanLoad decides whether this node belongs to this serializer; if not,
                    // nothing is read.
                    bool canLoad = CanLoad(xmlNode);
                    if (canLoad)
                    {
                        // Children are read in document order, and children that no registered
                        // serializer matches are ignored.
                        for (XmlNode xmlChild = xmlNode.FirstChild; null != xmlChild; xmlChild = xmlChild.NextSibling)
                        {
                            Serializer registeredSerializer = FindMatchingRegisteredSerializer(xmlChild);
                            if (null != registeredSerializer)
                            {
                                string serializerName = registeredSerializer.Name;
                                switch (serializerName)
                                {
                                    // Only attribute children are handled; other registered
                                    // serializer names have no effect.
                                    case "Attribute":
                                        string localId = attributeSerializer.ReadItemId(xmlChild);
                                        // The cast requires a concrete Attribute. An id the
                                        // parameter does not have gives null, which is then passed
                                        // on to the attribute serializer.
                                        Attributes.Attribute attribute = (Attributes.Attribute)parameter.GetAttribute(localId);
                                        attributeSerializer.Load(attribute, xmlChild);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion PublicServices
    }
}

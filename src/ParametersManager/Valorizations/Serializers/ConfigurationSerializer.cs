using System;
using System.Xml;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Loaders;
using ParametersManager.Descriptors;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Serializers
{
    /// <summary>
    /// Writes and reads a "Config" element whose "setId" holds the configuration id; the child
    /// elements are attributes and parameters.
    /// </summary>
    internal sealed class ConfigurationSerializer : Serializer
    {
        public const String _SERIALIZATOR_NAME = "Configuration";
        const String _XML_CONFIGURATION_ID_ATTRIBUTE_NAME = "setId";
        const String _XML_CONFIGURATION_NODE_NAME = "Config";

        readonly AttributeSerializer attributeSerializer;
        readonly ParameterSerializer parameterSerializer;

        public ConfigurationSerializer(ISerializationContext mySerializationContext)
            : base(_SERIALIZATOR_NAME, mySerializationContext)
        {
            // Child serializers are registered here so that Load can pick them by the child node.
            lock (lockObject)
            {
                SerializerXmlNodeName = _XML_CONFIGURATION_NODE_NAME;
                ItemXmlAttributeName = _XML_CONFIGURATION_ID_ATTRIBUTE_NAME;

                this.attributeSerializer = new AttributeSerializer(mySerializationContext);
                this.parameterSerializer = new ParameterSerializer(mySerializationContext);

                RegisterSerializator(attributeSerializer);
                RegisterSerializator(parameterSerializer);
            }
        }

        /// <summary>
        /// Save the specified initialized configuration object to an XmlElement answer.
        /// </summary>
        /// <param name="configuration">The configuration to save.</param>
        /// <returns>The Xml element saved if any</returns>
        public XmlElement Save(IConfiguration configuration)
        {
            // Initialize the awnser to null 
            XmlElement awnser = null;

            // Returns null for a null or non-persistent configuration, so the caller must handle a
            // missing element.
            lock (lockObject)
            {
                // As long as we have a non null initialized object and the configuration is persistent
                if ((configuration != null) && (configuration.IsPersistent))
                {
                    awnser = CreateXmlSerializerElement();

                    // Save the configuration id
                    XmlAttribute attribute = CreateXmlAttribute(_XML_CONFIGURATION_ID_ATTRIBUTE_NAME);
                    attribute.Value = configuration.Id;
                    awnser.SetAttributeNode(attribute);

                    // Save the attributes stored under their own id
                    IDictionary<String, IExtendedAttribute> attributesList = configuration.GetAttributes();
                    if (attributesList != null)
                    {
                        foreach (KeyValuePair<String, IExtendedAttribute> pair in attributesList)
                        {
                            IExtendedAttribute serializedAttribute = pair.Value;
                            // Entries stored under a key other than their own id are skipped, so
                            // an attribute is written once, under its own id.
                            if (serializedAttribute.Id == pair.Key)
                            {
                                // A child serializer may return null; the element is only appended
                                // when it is not null.
                                XmlElement attributeXmlElement = attributeSerializer.Save(serializedAttribute);
                                if (attributeXmlElement != null)
                                {
                                    awnser.AppendChild(attributeXmlElement);
                                }
                            }
                        }
                    }

                    // Save all parameters
                    IList<IParameter> paramsList = configuration.GetParameters();
                    foreach (IParameter param in paramsList)
                    {
                        // Only the attributes named by the configuration's persistent parameter
                        // attributes are written for each parameter.
                        XmlElement parameterXmlElement = parameterSerializer.Save(param, configuration.PersistentParameterAttributes);
                        if (parameterXmlElement != null)
                        {
                            awnser.AppendChild(parameterXmlElement);
                        }
                    }
                }
            }

            // Send back the answer
            return awnser;
        }

        /// <summary>
        /// Load the datas of the selected configuration using the datas existing in the XmlNode if any.
        /// </summary>
        /// <param name="configuration">The configuration to load.</param>
        /// <param name="xmlNode">The xmlElement whick could contain datas for the selected configuration.</param>
        public void Load(Configuration configuration, XmlNode xmlNode)
        {
            lock (lockObject)
            {
                // Null arguments and nodes of another kind are ignored without an error.
                if ((xmlNode != null) && (configuration != null))
                {
                    // As long as the node can be loaded by this serializer
                    if (CanLoad(xmlNode))
                    {
                        // Deserialize the corresponding sub xml nodes
                        for (XmlNode childNode = xmlNode.FirstChild; childNode != null; childNode = childNode.NextSibling)
                        {
                            // Find the corresponding matching node
                            Serializer childSerializer = FindMatchingRegisteredSerializer(childNode);

                            // As long as we have found a child serializer
                            if (childSerializer != null)
                            {
                                string serializerName = childSerializer.Name;

                                // Deserialize the attributes of the configuration
                                // And after that the parameters
                                switch (serializerName)
                                {
                                    case AttributeSerializer._SERIALIZATOR_NAME:

                                        String attributeId = attributeSerializer.ReadItemId(childNode);
                                        // The id read from the node is looked up in the
                                        // configuration; the cast assumes a concrete Attribute.
                                        Attribute attribute = (Attribute)configuration.GetAttribute(attributeId);
                                        attributeSerializer.Load(attribute, childNode);
                                        break;

                                    case ParameterSerializer._SERIALIZATOR_NAME:

                                        String parameterId = parameterSerializer.ReadItemId(childNode);
                                        // Ids of unknown parameters are passed on to the parameter
                                        // serializer as looked up.
                                        Parameter parameter = (Parameter)configuration.GetParameter(parameterId);
                                        parameterSerializer.Load(parameter, childNode);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

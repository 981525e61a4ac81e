/*
 * Writes a group to an XML element and reads it back, always under the lockObject shared through
 * Serializer. Attributes go to an AttributeSerializer registered in the constructor, while
 * parameter membership is stored in GrpPar child elements built here. Load relies on the same
 * element and attribute names that Save writes. It also needs the parameter manager from the
 * serialization context to turn saved paths back into parameters.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Serializers
{
    /// <summary>
    /// Saves a persistent group: its own attributes, and its parameters as local id and full path,
    /// so that parameters added at run time come back into the group.
    /// </summary>
    internal sealed class GroupSerializer : Serializer
    {
        public const String _SERIALIZATOR_NAME = "Group";
        /// <summary>
        /// These names make up the saved format; Load finds elements and values only by these exact
        /// names.
        /// </summary>
        const String _XML_GROUP_ID_ATTRIBUTE_NAME = "setId";
        const String _XML_GROUP_NODE_NAME = "Grp";
        const String _XML_PARAMETER_NODE_NAME = "GrpPar";
        const String _XML_PARAMETER_LOCAL_ID_ATTRIBUTE_NAME = "localId";
        const String _XML_PARAMETER_PATH_ATTRIBUTE_NAME = "path";

        readonly AttributeSerializer attributeSerializer;

        public GroupSerializer(ISerializationContext mySerializationContext)
            : base(_SERIALIZATOR_NAME, mySerializationContext)
        {
            lock (lockObject)
            {
                SerializerXmlNodeName = _XML_GROUP_NODE_NAME;
                ItemXmlAttributeName = _XML_GROUP_ID_ATTRIBUTE_NAME;

                this.attributeSerializer = new AttributeSerializer(mySerializationContext);
                // Registration lets FindMatchingRegisteredSerializer in Load recognise attribute
                // elements among the children of a group node.
                RegisterSerializator(attributeSerializer);
            }
        }

        public XmlElement Save(IGroup group)
        {
            XmlElement groupNode = null;

            lock (lockObject)
            {
                // Null or non-persistent groups give null, and nothing is written.
                if ((group != null) && group.IsPersistent)
                {
                    groupNode = CreateXmlSerializerElement();
                    // The group id is written under setId, the same name the constructor gave to
                    // ItemXmlAttributeName.
                    groupNode.SetAttribute(_XML_GROUP_ID_ATTRIBUTE_NAME, group.Id);

                    IDictionary<String, IExtendedAttribute> attributesList = group.GetAttributes();
                    if (attributesList != null)
                    {
                        foreach (KeyValuePair<String, IExtendedAttribute> pair in attributesList)
                        {
                            // An attribute for which the AttributeSerializer returns null is left
                            // out of the group node.
                            XmlElement attributeXmlElement = attributeSerializer.Save(pair.Value);
                            if (attributeXmlElement != null)
                            {
                                groupNode.AppendChild(attributeXmlElement);
                            }
                        }
                    }

                    // Each parameter gives one GrpPar element. Example: local id Speed with a
                    // parameter whose Path is X gives GrpPar with localId Speed and path X.
                    foreach (KeyValuePair<String, IParameter> pair in group.GetParametersByLocalId())
                    {
                        XmlElement parameterNode = CreateXmlElement(_XML_PARAMETER_NODE_NAME);
                        parameterNode.SetAttribute(_XML_PARAMETER_LOCAL_ID_ATTRIBUTE_NAME, pair.Key);
                        parameterNode.SetAttribute(_XML_PARAMETER_PATH_ATTRIBUTE_NAME, pair.Value.Path);
                        groupNode.AppendChild(parameterNode);
                    }
                }
            }
            return groupNode;
        }

        /// <summary>
        /// Fills the attributes of the group, and adds the saved parameters that the group does not
        /// hold yet; a path that no longer leads to a parameter is skipped.
        /// </summary>
        public void Load(Group group, XmlNode xmlNode, Model.Model model)
        {
            lock (lockObject)
            {
                if ((group != null) && (xmlNode != null) && CanLoad(xmlNode))
                {
                    // Parameters the group already has are looked up here by local id, so a saved
                    // entry never replaces one that exists.
                    IDictionary<String, IParameter> parameters = group.GetParametersByLocalId();
                    for (XmlNode childNode = xmlNode.FirstChild; childNode != null; childNode = childNode.NextSibling)
                    {
                        if (FindMatchingRegisteredSerializer(childNode) == attributeSerializer)
                        {
                            // The id read from the child element picks which group attribute is
                            // filled; the cast requires the group to return an Attribute.
                            Attribute attribute = (Attribute)group.GetAttribute(attributeSerializer.ReadItemId(childNode));
                            attributeSerializer.Load(attribute, childNode);
                        }
                        else if (childNode.Name == _XML_PARAMETER_NODE_NAME)
                        {
                            String localId = _ReadAttributeValue(_XML_PARAMETER_LOCAL_ID_ATTRIBUTE_NAME, childNode);
                            String path = _ReadAttributeValue(_XML_PARAMETER_PATH_ATTRIBUTE_NAME, childNode);
                            // An element missing either value, or whose local id the group already
                            // has, is skipped.
                            if ((localId != null) && (path != null) && !parameters.ContainsKey(localId))
                            {
                                // The as cast turns an element found at that path that is not an
                                // IParameter into null, so it is not added.
                                IParameter parameter = Context.ParameterManagerPort.GetElement(path) as IParameter;
                                if (parameter != null)
                                {
                                    group.AddParameter(parameter, localId);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}

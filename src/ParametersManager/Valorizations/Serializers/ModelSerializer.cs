using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Descriptors.DataTypes;
using CommonTools.IO;

namespace ParametersManager.Valorizations.Serializers
{
    /// <summary>
    /// Serializer to serialize models.
    /// </summary>
    internal sealed class ModelSerializer : Serializer
    {
        /// <summary>
        /// Name of the serializer.
        /// </summary>
        public const string SERIALIZATOR_NAME = "Model";

        /// <summary>
        /// Name of the model ID attribute.
        /// </summary>
        public const string XML_MODEL_ID_ATTRIBUTE_NAME = "modelId";

        /// <summary>
        /// Name of modelDatanode.
        /// </summary>
        public const string XML_MODEL_NODE_NAME = "ModelData";

        /// <summary>
        /// Name of gzipped modelDatanode.
        /// </summary>
        public const string XML_ZIPPED_MODEL_NODE_NAME = "ZippedModelData";

        /// <summary>
        /// Embeded configuration serializer.
        /// </summary>
        private readonly ConfigurationSerializer configurationSerializer;

        /// <summary>
        /// Embeded group serializer.
        /// </summary>
        private readonly GroupSerializer groupSerializer;


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="mySerializationContext">Serialization context allowing linked elements hooks</param>
        public ModelSerializer(ISerializationContext mySerializationContext)
            : base(SERIALIZATOR_NAME, mySerializationContext)
        {
            lock (lockObject)
            {

                //Prepare serializer
                SerializerXmlNodeName = XML_MODEL_NODE_NAME;
                ItemXmlAttributeName = XML_MODEL_ID_ATTRIBUTE_NAME;

                //Register serializators of items
                configurationSerializer = new ConfigurationSerializer(mySerializationContext);
                groupSerializer = new GroupSerializer(mySerializationContext);

                //Register the serializer
                RegisterSerializator(configurationSerializer);
                RegisterSerializator(groupSerializer);
            }
        }

        #region Serializator

        /// <summary>
        /// Save an existing model to an XMLElement.
        /// </summary>
        /// <param name="model">Model to save</param>
        /// <returns>An XML element</returns>
        public XmlElement Save(IModel model)
        {
            XmlElement modelNode = null;

            lock (lockObject)
            {
                // Null or non-persistent models give null, and nothing is written.
                if (model != null && model.IsPersistent)
                {

                    //Prepare to serialize to XML. Create the container XML node.
                    modelNode = CreateXmlSerializerElement();

                    //Save the ID of the model as an attribute of the container XML node for the model
                    XmlAttribute modelIdAttribute = CreateXmlAttribute(XML_MODEL_ID_ATTRIBUTE_NAME);
                    modelIdAttribute.Value = model.Id;
                    modelNode.SetAttributeNode(modelIdAttribute);

                    //Save all the configurations
                    IList<IConfiguration> configurationList = model.GetConfigurations();
                    for (int i = 0, max = configurationList.Count; i < max; i++)
                    {
                        IConfiguration currentConfiguration = configurationList[i];

                        XmlElement configurationNode = configurationSerializer.Save(currentConfiguration);
                        // A child serializer may return null to skip an item, and nothing is
                        // appended for it.
                        if (configurationNode != null)
                        {
                            modelNode.AppendChild(configurationNode);
                        }
                    }

                    //Save all the groups
                    IList<IGroup> groupList = model.GetGroups();
                    for (int i = 0, max = groupList.Count; i < max; i++)
                    {
                        IGroup currentGroup = groupList[i];

                        XmlElement groupNode = groupSerializer.Save(currentGroup);
                        if (groupNode != null)
                        {
                            modelNode.AppendChild(groupNode);
                        }
                    }

                    // Only the inner XML is compressed, so the ModelData wrapper and its id
                    // attribute are not stored; the id is stored again on the zipped node.
                    string zipped = FilesManager.Compress(modelNode.InnerXml);

                    XmlElement zippedNode = CreateXmlElement(XML_ZIPPED_MODEL_NODE_NAME);
                    zippedNode.SetAttribute(XML_MODEL_ID_ATTRIBUTE_NAME, model.Id);
                    zippedNode.InnerText = zipped;

                    // The uncompressed node is thrown away, and callers receive only the
                    // ZippedModelData element.
                    modelNode = zippedNode;
                }
            }
            return modelNode;
        }

        /// <summary>
        /// Load the model into the specified model instance.
        /// </summary>
        /// <param name="model">Instance to be filled</param>
        /// <param name="xmlNode">XML Node to be used to fill the instance</param>
        public void Load(Model.Model model, XmlNode xmlNode)
        {
            lock (lockObject)
            {
                if (model != null && xmlNode != null)
                {
                    // This reads the child nodes directly, so it expects uncompressed ModelData
                    // and no zipped text.
                    bool isValid = CanLoad(xmlNode);
                    if (isValid)
                    {
                        for (XmlNode childNode = xmlNode.FirstChild; childNode != null; childNode = childNode.NextSibling)
                        {
                            // Children that no registered serializer matches are skipped without
                            // an error.
                            Serializer childSerializer = FindMatchingRegisteredSerializer(childNode);

                            if (childSerializer != null)
                            {
                                string serializerName = childSerializer.Name;

                                switch (serializerName)
                                {
                                    case "Configuration":
                                        //Read the id of the configuration
                                        string configurationId = configurationSerializer.ReadItemId(childNode);
                                        // Existing configurations are filled in, not created; an
                                        // id the model does not hold is passed on to Load as
                                        // whatever GetConfiguration returns for it.
                                        Configuration configuration = (Configuration)model.GetConfiguration(configurationId);

                                        //Fill the existing instance with informations coming from the XML element
                                        configurationSerializer.Load(configuration, childNode);
                                        break;

                                    case "Group":
                                        //Read the id of the group
                                        string groupId = groupSerializer.ReadItemId(childNode);
                                        Group group = (Group)model.GetGroup(groupId);

                                        //Fill the existing instance with informations coming from the XML element
                                        groupSerializer.Load(group, childNode, model);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
    }
}

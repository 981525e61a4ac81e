/*
 * Reads one configuration element from an XmlReader into a ConfigurationDescriptor, then walks the
 * nodes that follow and hands each one to one of four registered child loaders, chosen by loader
 * name. Attribute and parameter references are looked up in the model held by Context, added to
 * the configuration, and their subtrees are passed to the matching child loader. Those child
 * loaders call back into the setter methods here. The setters write into
 * Context.ConfigurationDescriptor, and some also depend on Context.AttributeDescriptor or
 * Context.ParameterDescriptor, which the loop sets before reading an element's subtree and clears
 * afterwards. The public members take lockObject, and because Monitor locks are reentrant,
 * callbacks made on the loading thread while LoadConfiguration holds the lock do not block.
 */
using System;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Loaders;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Implements both setter interfaces so the attribute and parameter reference loaders can push
    /// values they read back into the configuration being built.
    /// </summary>
    internal class ConfigurationBaseLoader : Loader, AttributeReferenceLoader.IPropertyDatasSetter, ParameterReferenceLoader.IAttributeDatasSetter
    {
        #region XML Tags

        /// <summary>
        /// Names of XML attributes read from the configuration element itself, not from its
        /// children.
        /// </summary>
        private const string _XML_CONFIGURATION_ID_ATTRIBUTE_NAME = "id";
        private const string _XML_CONFIGURATION_TEMPLATE_ID_ATTRIBUTE_NAME = "templateId";
        private const string _XML_CONFIGURATION_IS_PERSISTENT = "isPersistent";
        private const string _XML_CONFIGURATION_PERSISTENT_ATTRIBUTES = "persistentAttributes";

        #endregion

        #region Debug messages

        protected const string _DebugErrorMsgUnexpectedExternalLinkType = "{0}-{1} : can not manage the external link type \"{2}\".";

        #endregion
        #region Function Names

        protected const string _FunctionNameLoadConfigurationDatas = "LoadConfigurationDatas";

        #endregion

        #region Loaders

        private readonly AttributeReferenceLoader attributeReferenceLoader;
        private readonly ParameterReferenceLoader parameterReferenceLoader;
        private readonly SubConfigurationLoader subConfigurationLoader;
        private readonly AttributeLinkLoader attributeLinkLoader;

        /// <summary>
        /// Every child loader shares this loader's Context, which is how the current configuration,
        /// attribute and parameter reach them. Registering them lets FindMatchingRegisteredLoader
        /// pick one for each node in LoadConfigurationDatas.
        /// </summary>
        public ConfigurationBaseLoader(string myLoaderName, ILoadingContext myLoadingContext) : base(myLoaderName, myLoadingContext)
        {
            lock (lockObject)
            {
                ItemXmlAttributeName = _XML_CONFIGURATION_ID_ATTRIBUTE_NAME;

                attributeReferenceLoader = new AttributeReferenceLoader(Context);
                attributeLinkLoader = new AttributeLinkLoader(Context);
                parameterReferenceLoader = new ParameterReferenceLoader(Context);
                subConfigurationLoader = new SubConfigurationLoader(Context);

                // Only these two loaders get a back-reference; the sub-configuration and attribute
                // link elements are read directly in LoadConfigurationDatas.
                attributeReferenceLoader.PropertyDatasSetter = this;
                parameterReferenceLoader.AttributeDatasSetter = this;

                RegisterLoader(attributeReferenceLoader);
                RegisterLoader(parameterReferenceLoader);
                RegisterLoader(subConfigurationLoader);
                RegisterLoader(attributeLinkLoader);
            }
        }
        #endregion

        #region From loaders

        /// <summary>
        /// Configuration-level setters: they key only on attributeId, so unlike the setters below
        /// they need no current attribute or parameter in Context.
        /// </summary>
        public void SetAttributeDefaultValue(string attributeId, string attributeValue)
        {
            lock (lockObject)
            {
                Context.ConfigurationDescriptor.SetAttributeDefaultValue(attributeId, attributeValue);
            }
        }
        public void SetAttributeRange(string attributeId, string attributeRange)
        {
            lock (lockObject)
            {
                Context.ConfigurationDescriptor.SetAttributeRange(attributeId, attributeRange);
            }
        }
        /// <summary>
        /// Requires Context.ParameterDescriptor to be set, which holds only while a
        /// ParameterReference subtree is being loaded; outside that window the loop has reset it to
        /// null.
        /// </summary>
        public void SetAttributeExternalLinkData(string attributeId, ExternalLinkData linkData)
        {
            lock (lockObject)
            {
                Context.ConfigurationDescriptor.SetParameterAttributeExternalLinkData(Context.ParameterDescriptor.Id, attributeId, linkData);
            }
        }

        /// <summary>
        /// Like the other parameter-scoped setters, the link is recorded under the parameter
        /// currently being loaded.
        /// </summary>
        public void SetParameterLinkToAttribute(string localId, string path)
        {
            lock (lockObject)
            {
                Context.ConfigurationDescriptor.AddParameterLinkToAttribute(Context.ParameterDescriptor.Id, localId, path);
            }
        }
        public void SetParameterAttributeDefaultValue(string itemId, string value)
        {
            lock (lockObject)
            {
                Context.ConfigurationDescriptor.SetParameterAttributeDefaultValue(Context.ParameterDescriptor.Id, itemId, value);
            }
        }
        public void SetParameterAttributeRange(string itemId, string range)
        {
            lock (lockObject)
            {
                Context.ConfigurationDescriptor.SetParameterAttributeRange(Context.ParameterDescriptor.Id, itemId, range);
            }
        }
        /// <summary>
        /// Property setters are scoped to Context.AttributeDescriptor, so they are only valid while
        /// an AttributeReference subtree is being read.
        /// </summary>
        public void SetPropertyDefaultValue(string propertyId, string propertyValue)
        {
            lock (lockObject)
            {
                Context.ConfigurationDescriptor.SetPropertyDefaultValue(Context.AttributeDescriptor.Id, propertyId, propertyValue);
            }
        }
        public void SetPropertyRange(string propertyId, string propertyRange)
        {
            lock (lockObject)
            {
                Context.ConfigurationDescriptor.SetPropertyRange(Context.AttributeDescriptor.Id, propertyId, propertyRange);
            }
        }

        #endregion

        #region Configuration Loader Methods

        /// <summary>
        /// Returns the passed descriptor untouched, which may be null, when the reader is null,
        /// CanLoad rejects the node, or the id attribute is missing. A caller may pass an existing
        /// descriptor to have the element's content added to it. Example: id="" with a null
        /// descriptor returns null; id="" with a supplied descriptor loads the content into it
        /// without looking up a template.
        /// </summary>
        public ConfigurationDescriptor LoadConfiguration(ConfigurationDescriptor configurationDescriptor, System.Xml.XmlReader xmlReader)
        {
            lock (lockObject)
            {
                if (xmlReader != null)
                {
                    if (CanLoad(xmlReader))
                    {
                        var configurationId = ReadItemId(xmlReader);
                        // Both values are read from the current element before
                        // LoadConfigurationDatas advances the reader, after which these attributes
                        // can no longer be read.
                        var isPersistent = ReadIsPersistentFlag(xmlReader);
                        var persistentAttributes = ReadPersistentAttributes(xmlReader);
                        if (configurationId != null)
                        {
                            ConfigurationDescriptor templateConfigurationDescriptor = null;
                            var configurationIdIsNotEmpty = !string.IsNullOrEmpty(configurationId);
                            if (configurationIdIsNotEmpty)
                            {
                                // The template is only looked up for a non-empty id. A missing
                                // templateId leaves the template null.
                                var templateConfigurationId = ReadAttributeValue(_XML_CONFIGURATION_TEMPLATE_ID_ATTRIBUTE_NAME, xmlReader);
                                if (templateConfigurationId != null)
                                    templateConfigurationDescriptor = Context.ModelDescriptor.GetTemplateConfigurationDescriptor(templateConfigurationId);
                            }

                            // A new descriptor is built only when none was supplied. A supplied
                            // descriptor keeps its own id and persistence settings, and the values
                            // read above are not applied to it.
                            if (configurationDescriptor == null && configurationIdIsNotEmpty)
                                configurationDescriptor = new ConfigurationDescriptor(configurationId, isPersistent, persistentAttributes, templateConfigurationDescriptor);

                            // On lit le reste des balises pour récupérer le contenu de La configuration
                            if (configurationDescriptor != null)
                            {
                                // Context.ConfigurationDescriptor must be set during loading: the
                                // setter callbacks write into it, and the default public link path
                                // uses its Id. It is cleared once loading ends.
                                Context.ConfigurationDescriptor = configurationDescriptor;
                                LoadConfigurationDatas(configurationDescriptor, xmlReader);
                                Context.ConfigurationDescriptor = null;
                            }
                        }
                    }
                }
                return configurationDescriptor;
            }
        }

        /// <summary>
        /// Keeps calling Read until it returns false, so it consumes everything the reader still
        /// exposes. Nodes that no registered loader matches are passed over. The case labels must
        /// equal the Name values of the registered loaders, or those elements are ignored.
        /// </summary>
        private void LoadConfigurationDatas(ConfigurationDescriptor configurationDescriptor, System.Xml.XmlReader xmlReader)
        {
            while (xmlReader.Read())
            {
                var loader = FindMatchingRegisteredLoader(xmlReader);

                if (loader != null)
                {
                    var loaderName = loader.Name;

                    switch (loaderName)
                    {
                        case "AttributeReference":
                            {
                                // A null, empty or unknown attribute id skips the whole block. In
                                // that case the element's children are not consumed here and the
                                // outer loop reads them like any other node.
                                var attributeId = attributeReferenceLoader.ReadItemId(xmlReader);
                                if (attributeId != null)
                                {
                                    var idIsNotEmpty = !string.IsNullOrEmpty(attributeId);
                                    if (idIsNotEmpty)
                                    {
                                        var attributeDescriptor = (AttributeDescriptor)Context.ModelDescriptor.GetAttributeDescriptor(attributeId);
                                        if (attributeDescriptor != null)
                                        {
                                            // Set so that SetPropertyDefaultValue and
                                            // SetPropertyRange, called back from
                                            // attributeReferenceLoader, target this attribute.
                                            Context.AttributeDescriptor = attributeDescriptor;

                                            // DataType
                                            IDataType dataType = null;
                                            var dataTypeName = attributeReferenceLoader.ReadDataType(xmlReader);
                                            if (dataTypeName != null)
                                                dataType = Context.ModelDescriptor.GetDataType(dataTypeName);

                                            // The attribute is added before its default value,
                                            // range and link are set under the same id. A data
                                            // type name the model does not resolve is passed on as
                                            // whatever GetDataType returns.
                                            configurationDescriptor.AddAttribute(attributeId, attributeDescriptor, dataType);

                                            // DefaultValue
                                            var defaultValue = attributeReferenceLoader.ReadDefaultValue(xmlReader);
                                            if (defaultValue != null)
                                                configurationDescriptor.SetAttributeDefaultValue(attributeId, defaultValue);

                                            // Range
                                            var range = attributeReferenceLoader.ReadRange(xmlReader);
                                            if (range != null)
                                                configurationDescriptor.SetAttributeRange(attributeId, range);

                                            // External linking
                                            var externalLinkType = attributeReferenceLoader.ReadExternalLinkType(xmlReader);
                                            // A None link type produces no link data, so nothing
                                            // is set for it.
                                            var linkType = ExternalLinkData._GetLinkTypeFromString(externalLinkType);
                                            ExternalLinkData externalLinkData = null;
                                            switch (linkType)
                                            {
                                                case ExternalLinkData.LinkType.Public:
                                                    // An explicit publicLinkPath wins. Otherwise the
                                                    // path is built from four nodes: the owner of the
                                                    // parameter manager port, then the model, then this
                                                    // configuration, then the attribute id.
                                                    var linkPath = xmlReader.GetAttribute("publicLinkPath");
                                                    if (linkPath == null)
                                                    {
                                                        var myServiceNode = ElementPath._CreateNode("PMM", Context.ParameterManagerPort.Owner.Id);
                                                        var myModelNode = ElementPath._CreateNode("MDL", Context.ModelDescriptor.Id);
                                                        var myConfigurationNode = ElementPath._CreateNode("CFG", Context.ConfigurationDescriptor.Id);
                                                        var myAttributeNode = ElementPath._CreateNode("ATB", attributeId);
                                                        linkPath = ElementPath._CreatePathFromNodes(myServiceNode, myModelNode, myConfigurationNode, myAttributeNode);
                                                    }
                                                    externalLinkData = new ExternalLinkDataPublic(Context.DomainId, linkPath);
                                                    break;
                                                case ExternalLinkData.LinkType.Remote:
                                                    // Remote links take their path from a value read by
                                                    // the attribute reference loader; no default path is
                                                    // built for them.
                                                    linkPath = attributeReferenceLoader.ReadRemoteLinkPathType(xmlReader);
                                                    externalLinkData = new ExternalLinkDataRemote(linkPath);
                                                    break;
                                                case ExternalLinkData.LinkType.None:
                                                    break;
                                            }
                                            if (externalLinkData != null)
                                                configurationDescriptor.SetAttributeExternalLinkData(attributeId, externalLinkData);

                                            // Content
                                            var subReader = xmlReader.ReadSubtree();
                                            if (subReader.Read())
                                            {
                                                attributeReferenceLoader.LoadAttribute(attributeDescriptor, subReader);
                                            }
                                            subReader.Close();
                                            // Cleared so that later property callbacks cannot
                                            // attach to this attribute.
                                            Context.AttributeDescriptor = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case "AttributeLink":
                            {
                                var localId = attributeLinkLoader.ReadItemId(xmlReader);
                                var path = attributeLinkLoader.ReadPath(xmlReader);
                                // Both the local id and the path must be non-empty; if either is
                                // missing, the link is dropped without any message.
                                if (!(string.IsNullOrEmpty(localId) || string.IsNullOrEmpty(path)))
                                {
                                    configurationDescriptor.AddLinkToAttribute(localId, path);
                                }
                            }
                            break;
                        case "ParameterReference":
                            {
                                var paramId = parameterReferenceLoader.ReadItemId(xmlReader);
                                if (paramId != null)
                                {
                                    var idIsNotEmpty = !string.IsNullOrEmpty(paramId);
                                    if (idIsNotEmpty)
                                    {
                                        // Follows the attribute branch: an unknown parameter id
                                        // skips the element, and the parameter is added before its
                                        // subtree is read, so the parameter-scoped setters can
                                        // address it by id.
                                        var parameterDescriptor = (ParameterDescriptor)Context.ModelDescriptor.GetParameterDescriptor(paramId);
                                        if (parameterDescriptor != null)
                                        {
                                            Context.ParameterDescriptor = parameterDescriptor;

                                            configurationDescriptor.AddParameterDescriptor(parameterDescriptor);

                                            // Content
                                            var subReader = xmlReader.ReadSubtree();
                                            if (subReader.Read())
                                            {
                                                parameterReferenceLoader.LoadParameter(parameterDescriptor, subReader);
                                            }
                                            subReader.Close();

                                            Context.ParameterDescriptor = null;
                                        }
                                    }
                                }
                            }
                            break;
                        case "SubConfiguration":
                            {
                                var configurationId = subConfigurationLoader.ReadItemId(xmlReader);
                                if (configurationId != null)
                                {
                                    var idIsNotEmpty = !string.IsNullOrEmpty(configurationId);
                                    if (idIsNotEmpty)
                                    {
                                        // Sub-configurations are referenced by id only. The
                                        // descriptor comes from the model and is added as
                                        // returned, and the element's own content is not read
                                        // here.
                                        var configuration = (ConfigurationDescriptor)Context.ModelDescriptor.GetConfigurationDescriptor(configurationId);
                                        configurationDescriptor.AddSubConfigurationDescriptor(configuration);
                                    }
                                }
                            }
                            break;
                    }

                }
            }
        }
        /// <summary>
        /// A missing or unparsable value yields false. bool.TryParse matches "true" and "false"
        /// without regard to case, so "True" gives true while "1" or "yes" give false.
        /// </summary>
        public virtual bool ReadIsPersistentFlag(System.Xml.XmlReader xmlReader)
        {
            lock (lockObject)
            {
                var isPersistent = false;
                var isPersistentValue = ReadAttributeValue(_XML_CONFIGURATION_IS_PERSISTENT, xmlReader);
                bool.TryParse(isPersistentValue, out isPersistent);
                return isPersistent;
            }
        }

        /// <summary>
        /// The value is a semicolon-separated list. Empty entries are removed but entries are not
        /// trimmed: "a;;b;" gives ["a","b"] and "a; b" gives ["a"," b"]. A missing or empty value
        /// returns null rather than an empty array.
        /// </summary>
        public virtual string[] ReadPersistentAttributes(System.Xml.XmlReader xmlReader)
        {
            lock (lockObject)
            {
                string[] outputList = null;
                var persistentAttributeList = ReadAttributeValue(_XML_CONFIGURATION_PERSISTENT_ATTRIBUTES, xmlReader);
                if (!string.IsNullOrEmpty(persistentAttributeList))
                    outputList = persistentAttributeList.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                return outputList;
            }
        }
        #endregion
    }
}

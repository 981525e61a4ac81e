/*
 * Reads a parameter's XML node and its child attribute nodes, and hands each value it finds to an
 * externally assigned IAttributeDatasSetter keyed by attribute id. The constructor sets the node
 * name and id-attribute name the base Loader matches against, and registers one child loader for
 * attribute references and one for attribute links. LoadParameter checks the current node, looks
 * up the descriptor by id when the caller passes none, then LoadParameterDatas walks the reader
 * forward and dispatches each node by the name of the child loader that accepts it. Loading and
 * setter assignment take the same lockObject, and values are read but passed nowhere while no
 * setter is assigned.
 */
namespace ParametersManager.Descriptors.Loaders
{
    using System.Xml;

    using ParametersManager.Descriptors.Attributes;
    using ParametersManager.Descriptors.Parameters;
    using ParametersManager.Descriptors.RemoteAccess;
    using ParametersManager.Valorizations;

    internal class ParameterReferenceLoader : Loader
    {
        #region Constants

        /// <summary>
        /// Passed to the base constructor as this loader's name.
        /// </summary>
        public const string _LOADER_NAME = "ParameterReference";

        /// <summary>
        /// Set as ItemXmlAttributeName, so ReadItemId on a parameter node takes its id from this
        /// XML attribute.
        /// </summary>
        private const string _XML_PARAMETER_ID_ATTRIBUTE_NAME = "parameterId";

        /// <summary>
        /// Set as LoaderXmlNodeName, the element name this loader is set up to handle.
        /// </summary>
        private const string _XML_PARAMETER_NODE_NAME = "Parameter";

        protected const string _DebugErrorMsgUnexpectedExternalLinkType = "{0}-{1} : can not manage the external link type \"{2}\".";

        protected const string _FunctionNameLoadParameterDatas = "LoadParameterDatas";
        #endregion Constants

        #region Members

        private readonly AttributeReferenceLoader attributeReferenceLoader;
        private readonly AttributeLinkLoader attributeLinkLoader;
        /// <summary>
        /// Null until the AttributeDatasSetter property is assigned; every call on it below is
        /// guarded by a null check.
        /// </summary>
        IAttributeDatasSetter attributeDatasSetter;


        #endregion Members

        /// <summary>
        /// Receives the values read from the XML, keyed by attribute or item id; this loader calls
        /// it once per value found in an attribute reference or attribute link node.
        /// </summary>
        public interface IAttributeDatasSetter
        {
            void SetAttributeDefaultValue(string attributeId, string attributeValue);

            void SetAttributeRange(string attributeId, string attributeRange);

            void SetAttributeExternalLinkData(string attributeId, ExternalLinkData linkData);

            void SetParameterLinkToAttribute(string localId, string path);

            void SetParameterAttributeDefaultValue(string itemId, string value);

            void SetParameterAttributeRange(string itemId, string range);
        }

        public ParameterReferenceLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_PARAMETER_NODE_NAME;
                ItemXmlAttributeName = _XML_PARAMETER_ID_ATTRIBUTE_NAME;

                // Both child loaders are built with this loader's Context, the same object whose
                // AttributeDescriptor is set while an attribute reference is read.
                this.attributeReferenceLoader = new AttributeReferenceLoader(this.Context);
                this.attributeLinkLoader = new AttributeLinkLoader(this.Context);

                // Registration is what lets FindMatchingRegisteredLoader return these loaders for
                // child nodes in LoadParameterDatas.
                RegisterLoader(this.attributeReferenceLoader);
                RegisterLoader(this.attributeLinkLoader);
            }
        }

        /// <summary>
        /// Write-only; taking lockObject means the setter cannot be swapped while a load holding
        /// the same lock is running.
        /// </summary>
        public IAttributeDatasSetter AttributeDatasSetter { set { lock (lockObject) { this.attributeDatasSetter = value; } } }

        #region Methods

        /// <summary>
        /// Loads parameter datas
        /// </summary>
        public ParameterDescriptor LoadParameter(ParameterDescriptor parameterDescriptor, XmlReader xmlReader)
        {
            lock (this.lockObject)
            {
                // With a null reader the passed descriptor, possibly null, is returned unchanged.
                if (xmlReader != null)
                {
                    // When the reader is not on a node this loader accepts, nothing is read and
                    // the input descriptor is returned.
                    bool loaderCanLoadNode = CanLoad(xmlReader);
                    if (loaderCanLoadNode)
                    {
                        // Get parameter descriptor
                        if (null == parameterDescriptor)
                        {
                            string parameterId = ReadItemId(xmlReader);
                            if (null != parameterId)
                            {
                                // A missing id or a lookup that returns null leaves the descriptor
                                // null, so no data is loaded and null is returned.
                                parameterDescriptor = (ParameterDescriptor)Context.ModelDescriptor.GetParameterDescriptor(parameterId);
                            }
                        }

                        // if descriptor still null, exit
                        if (null != parameterDescriptor)
                        {
                            LoadParameterDatas(parameterDescriptor, xmlReader);
                        }
                    }
                }
                // Returns the caller's descriptor, the one found by id, or null.
                return parameterDescriptor;
            }
        }

        /// <summary>
        /// Loads parameter datas
        /// </summary>
        /// <param name="parameterDescriptor">The parameter to which load data</param>
        /// <param name="xmlReader">XmlReader pointing on a node that represents the parameter</param>
        private void LoadParameterDatas(ParameterDescriptor parameterDescriptor, XmlReader xmlReader)
        {
            // read parameter node
            bool readSucceeded = xmlReader.Read();
            // The loop runs until Read returns false, so it consumes the nodes after the parameter
            // element too and leaves the reader at the end of input.
            while (readSucceeded)
            {
                // Nodes that no registered child loader accepts are skipped.
                Loader loader = FindMatchingRegisteredLoader(xmlReader);
                if (null == loader)
                {
                    readSucceeded = xmlReader.Read();
                    continue;
                }

                string loaderName = loader.Name;
                // The cases compare against literal names, which must equal the Name of the
                // registered child loaders; a node matched by a loader with any other name is
                // passed over.
                switch (loaderName)
                {
                    case "AttributeReference":
                        {
                            // A null id and an empty id both skip this node before the context is
                            // touched.
                            string attributeId = this.attributeReferenceLoader.ReadItemId(xmlReader);
                            if (null == attributeId)
                            {
                                break;
                            }

                            // True means the id is empty, and the attribute is then skipped.
                            bool attributeIdEmpty = string.IsNullOrEmpty(attributeId);
                            if (attributeIdEmpty)
                            {
                                break;
                            }

                            // The id is resolved within this parameter only; an unknown id skips
                            // the node.
                            AttributeDescriptor attributeDescriptor = (AttributeDescriptor)parameterDescriptor.GetAttributeDescriptor (attributeId);
                            if (null == attributeDescriptor)
                            {
                                break;
                            }

                            // Set only after every early exit above, so the reset to null at the
                            // end of this case always runs once it is set.
                            this.Context.AttributeDescriptor = attributeDescriptor;

                            // Read attribute default value
                            string defaultValue = this.attributeReferenceLoader.ReadDefaultValue(xmlReader);
                            // A null default value means the node carries none, and the setter is
                            // not called.
                            if (null != defaultValue && null != this.attributeDatasSetter)
                            {
                                attributeDatasSetter.SetParameterAttributeDefaultValue(attributeId, defaultValue);
                            }

                            // Read attribute range on the fly
                            string readRange = this.attributeReferenceLoader.ReadRange(xmlReader);
                            if (null != readRange && null != this.attributeDatasSetter)
                            {
                                attributeDatasSetter.SetParameterAttributeRange(attributeId, readRange);
                            }

                            // Read external link data : link type : public or remote
                            string readLinkType = this.attributeReferenceLoader.ReadExternalLinkType(xmlReader);

                            // A missing or unrecognised link type string maps to None, so no link
                            // data is built.
                            ExternalLinkData.LinkType externallinkType = ExternalLinkData._GetLinkTypeFromString(readLinkType);
                            ExternalLinkData externalLinkData = null;
                            switch (externallinkType)
                            {
                                case ExternalLinkData.LinkType.Public:
                                    {
                                        // An explicit publicLinkPath attribute takes precedence
                                        // over the generated path.
                                        string readLinkPath = xmlReader.GetAttribute("publicLinkPath");
                                        if (null == readLinkPath)
                                        {
                                            // The generated path points to this attribute itself,
                                            // built from five nodes in order: PMM with the port
                                            // owner's id, MDL with the model id, CFG with the
                                            // configuration id, PRM with the parameter id and ATB
                                            // with the attribute id.
                                            string pmNode = ElementPath._CreateNode ("PMM", this.Context.ParameterManagerPort.Owner.Id);
                                            string mdlNode = ElementPath._CreateNode ("MDL", this.Context.ModelDescriptor.Id);
                                            string cfgNode = ElementPath._CreateNode ("CFG", this.Context.ConfigurationDescriptor.Id);
                                            string prmNode = ElementPath._CreateNode ("PRM", parameterDescriptor.Id);
                                            string atbNode = ElementPath._CreateNode ("ATB", attributeId);
                                            readLinkPath = ElementPath._CreatePathFromNodes(pmNode, mdlNode, cfgNode, prmNode, atbNode);
                                        }

                                        // The public link is tied to the context's own domain id.
                                        externalLinkData = new ExternalLinkDataPublic(Context.DomainId, readLinkPath);
                                    }
                                    break;

                                case ExternalLinkData.LinkType.Remote:
                                    {
                                        // ExternalLinkDataRemote splits a leading DMN node off
                                        // this path into its DomainId.
                                        string readLinkPath = this.attributeReferenceLoader.ReadRemoteLinkPathType(xmlReader);
                                        externalLinkData = new ExternalLinkDataRemote(readLinkPath);
                                    }
                                    break;

                                case ExternalLinkData.LinkType.None:
                                default:
                                    // No link defined
                                    break;
                            }

                            // With link type None, or without a setter, no link is reported.
                            if (null != externalLinkData && null != this.attributeDatasSetter)
                            {
                                // Like default value and range, this call is made only when a
                                // setter was assigned.
                                attributeDatasSetter.SetAttributeExternalLinkData(attributeId, externalLinkData);
                            }

                            // Cleared so that later nodes are not handled with this attribute
                            // still set in the shared context.
                            this.Context.AttributeDescriptor = null;
                        }
                        break;

                    case "AttributeLink":
                        {
                            string itemId = this.attributeLinkLoader.ReadItemId(xmlReader);
                            string path = this.attributeLinkLoader.ReadPath(xmlReader);

                            bool itemIdEmpty = string.IsNullOrEmpty(itemId);
                            bool pathEmpty = string.IsNullOrEmpty(path);
                            // A link is reported only when both the item id and the path are
                            // non-empty.
                            if ((itemIdEmpty == false) && (pathEmpty == false) && (null != this.attributeDatasSetter))
                            {
                                this.attributeDatasSetter.SetParameterLinkToAttribute(itemId, path);
                            }
                        }
                        break;
                }

                // Advances past the node just handled, whether or not it produced data.
                readSucceeded = xmlReader.Read();
            }
        }

        #endregion Methods
    }
}

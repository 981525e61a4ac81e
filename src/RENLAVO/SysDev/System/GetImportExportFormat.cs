/*
 * Works out which import format an XML buffer uses and returns it as a small XML reply, and also
 * accepts an active-protocol data item that is written into the supported-protocols setting. For
 * the format service, DecodeParameters classifies the buffer through GetImportFormat and returns
 * [success flag, format name]. ExecuteService passes that array through unchanged, and
 * EncodeResult turns the format name into an ImportFormat element. CommunicationProtocolId reads a
 * DtmItem element into Data and then writes the lowercased value into an attribute of the extra
 * parameter manager. That write is reached through Kernel, which must be set before SetDataItem
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using GroupHierarchyTools;
using Tools;
using Tools.Xml;
using RENLAVO.SysDev.Device;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Concrete service of the GetImportExportFormat service
    /// </summary>
    [DefaultService(true)]
    internal class GetImportExportFormat : InputService
    {
        /// <summary>
        /// These names are what the service hands back to callers; FORMAT_UNKNOWN is returned only
        /// when the loaded document has no root element.
        /// </summary>
        private const string FORMAT_UNKNOWN = "FORMAT_UNKNWOWN";
        private const string DEFAULT_IMPORT_EXPORT_FORMAT = "DefaultFormat";
        private const string MULTILOADER_FORMAT = "Loader";
        private const string CONVERSION_FORMAT = "Conversion";
        private const string PS2_IMPORT_FORMAT = "PS2Import";
        private const string IMPORT_FORMATID_ARGS = "formatId";
        private const string EXPORT_FORMATID_ARGS = "formatId";

        /// <summary>
        /// Held so DecodeParameters can show the import-error dialog through the owner's function
        /// manager.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;
        /// <summary>
        /// Default constructor of the service GetImportExportFormat
        /// </summary>
        /// <param name="serviceOwner">Systemdevice instance that provides this service</param>
        public GetImportExportFormat(SystemDeviceBrick serviceOwner)
            : base("GetImportExportFormat", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #region methods overridden from InputService
        /// <summary>
        /// Decode the service parameters
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            bool result = false;
            String returnBufferFormat = string.Empty;

            // A missing or non-string first parameter skips parsing and the dialog, so the result
            // is [false, ""].
            if (parameters.Length > 0 && parameters[0] is String)
            {
                String bufferToImport = (String)parameters[0];
                try
                {
                    returnBufferFormat = GetImportFormat(bufferToImport);
                    result = true;

                }
                catch (XmlException e)
                {
                    // Only XML parse errors are caught here; any other exception from
                    // GetImportFormat propagates to the caller.
                    kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.FATAL, e.Message
                    + "\tBUFFER IMPORT : "
                    + bufferToImport);
                }
                // The warning dialog follows the FATAL notification, so the user sees it whenever
                // a string buffer could not be parsed.
                if (!result)
                {
                    systemDevice.functionManager.DisplayMessageDialogBox(
                        new MsgConf(MsgIco.WARNING,
                            MsgStyle.DEFAULT,
                            MsgBt.OK,
                            Properties.Resources.MESSAGE_IMPORT_ERROR_TITLE),
                            new List<String>() { Properties.Resources.MESSAGE_IMPORT_ERROR }
                            );
                }
            }

            // EncodeResult reads the format from index 1. After a failure that slot holds the
            // empty string.
            return new object[] { result, returnBufferFormat };
        }

        /// <summary>
        /// Gets the format of the imported file
        /// </summary>
        /// <param name="buffer">Buffer to import</param>
        /// <returns></returns>
        public static String GetImportFormat(String buffer)
        {
            String result = FORMAT_UNKNOWN;

            XmlDocument xd = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the buffer are not
            // fetched while loading.
            xd.XmlResolver = null;
            xd.LoadXml(buffer);

            if (xd.DocumentElement != null)
            {
                //<SignalsWorkbench formatId="DefaultFormat">
                string formatOnAttribute = string.Empty;
                // A missing formatId attribute leaves formatOnAttribute empty, which falls through
                // to the default format below.
                XmlNode node = xd.DocumentElement.Attributes.GetNamedItem("formatId");
                if (node != null)
                {
                    formatOnAttribute = node.Value;
                }

                // If the loader version is greater or equals to 12.0, the save file has changed - we check the namespace
                XmlDocument xdCheckIndependentTagNamespace = new XmlDocument();
                // The root element's children are parsed as a separate document, so their first
                // element decides the namespace check. Several child elements, or none, make this
                // assignment throw; the namespace check is then skipped.
                bool innerIsLoaderNamespace = false;
                try
                {
                    xdCheckIndependentTagNamespace.InnerXml = xd.DocumentElement.InnerXml;
                    // Only the first inner element's namespace is tested, by prefix, so any
                    // namespace under that base path counts.
                    innerIsLoaderNamespace = xdCheckIndependentTagNamespace.DocumentElement != null
                        && xdCheckIndependentTagNamespace.DocumentElement.NamespaceURI.StartsWith("http://schemas.vendor.example/ML/configuration/");
                }
                catch (XmlException)
                {
                    innerIsLoaderNamespace = false;
                }
                // The namespace check takes precedence. For example, formatId="Conversion" with
                // children in the loader namespace yields "Loader", not "Conversion".
                if (formatOnAttribute == MULTILOADER_FORMAT || innerIsLoaderNamespace)
                {
                    result = MULTILOADER_FORMAT;
                }
                else if (formatOnAttribute == CONVERSION_FORMAT)
                {
                    result = CONVERSION_FORMAT;
                }
                else if (formatOnAttribute == PS2_IMPORT_FORMAT)
                {
                    result = PS2_IMPORT_FORMAT;
                }
                else
                {
                    // Any unrecognised formatId value, including an empty one, maps to
                    // DefaultFormat.
                    result = DEFAULT_IMPORT_EXPORT_FORMAT;
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the format of the exported file
        /// </summary>
        /// <param name="buffer">Buffer to export</param>
        /// <returns></returns>
        public static String GetExportFormat(String buffer)
        {
            String returnBufferFormat;

            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            xd.LoadXml(buffer);

            // Unlike GetImportFormat, a non-empty value is returned verbatim. For example,
            // formatId="Custom" gives "Custom" here but "DefaultFormat" on import.
            string formatAttribut = xd.DocumentElement.Attributes[EXPORT_FORMATID_ARGS].Value;
            if (!string.IsNullOrEmpty(formatAttribut))
            {

                returnBufferFormat = formatAttribut;
            }
            else
            {
                returnBufferFormat = DEFAULT_IMPORT_EXPORT_FORMAT;
            }

            return returnBufferFormat;
        }

        /// <summary>
        /// Execute the  service
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] ExecuteService(object[] parameters)
        {
            // Pass-through, so the decoded [success, format] array reaches EncodeResult unchanged.
            return parameters;
        }

        /// <summary>
        /// Encode the results
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            object[] results = new object[1];

            // Index 1 is the format name produced by DecodeParameters; the success flag at index 0
            // is not used.
            string paramFormat = parameters[1].ToString();

            StringBuilder sb = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, sb);
            Writing.StartBuffer(writer, "ImportFormat", null);
            // The attribute named success carries the format name, not a boolean. For example, a
            // loader buffer gives success="Loader", and a parse failure gives success="".
            writer.WriteAttributeString("success", paramFormat);
            Writing.CloseBuffer(writer);

            results[0] = sb.ToString();
            return results;
        }
        #endregion
    }


    /// <summary>
    /// Exposes a single device data item with a fixed id, name and type. Its SetDataItem both
    /// parses the incoming value and applies it to the environment's SupportedProtocols attribute.
    /// </summary>
    [DefaultService(true)]
    internal class CommunicationProtocolId : IDataAccessItem
    {
        private const string DataItemElement = "DtmItem";
        private const string IdAttribute = "id";
        private const string DataElement = "StringData";
        private const string stringAttribute = "string";
        public CommunicationProtocolId()
        {
        }
        /// <summary>
        /// Namespace used only when reading the DtmItem id attribute; the StringData string
        /// attribute is read without a namespace.
        /// </summary>
        private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
        #region IDataAccessItem Members

        /// <summary>
        /// Set through the Kernel property. While it is null, SetDataItem still parses the item but
        /// skips the protocol update.
        /// </summary>
        ArchitectureLayer.Architecture.IKernel kernel;
        public void SetDataItem(XmlReader dataItemReader)
        {

            if (dataItemReader != null)
            {
                // The reader must already be positioned on the DtmItem start element. Otherwise
                // Data keeps its previous value.
                if ((dataItemReader.NodeType == XmlNodeType.Element) && (dataItemReader.Name.Equals(DataItemElement)))
                {
                    if (dataItemReader.AttributeCount > 0)
                    {
                        // Without this id, the child elements are not read, so the update below
                        // uses whatever Data already held.
                        string itemId = dataItemReader.GetAttribute(IdAttribute, _NS_FDT_DATATYPES_SCHEMA);
                        Trace.Write("IDtmSingleInstanceDataAccess:Write: CommunicationProtocolId :SetDataItem() itemID: " + itemId);
                        if (!string.IsNullOrEmpty(itemId))
                        {
                            // Reads forward until the first matching StringData element with
                            // attributes; break stops there, so later siblings are ignored.
                            while (dataItemReader.Read())
                            {

                                if (dataItemReader.NodeType == XmlNodeType.Element)
                                {
                                    // The prefix is taken from the current element, so a
                                    // StringData element matches under whatever prefix it carries.
                                    string csvElemName = dataItemReader.Prefix + ":" + DataElement;
                                    if ((dataItemReader.Name.Equals(csvElemName)))
                                    {
                                        if (dataItemReader.AttributeCount > 0)
                                        {
                                            // If the element has attributes but none named string,
                                            // Data becomes null and the update below is skipped.
                                            this.Data = dataItemReader.GetAttribute(stringAttribute);
                                            Trace.Write("IDtmSingleInstanceDataAccess:Write: CommunicationProtocolId :SetDataItem() item data: " + this.Data);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs even when the reader was null or did not match, applying the last stored Data.
            try
            {
                //Update the communication settings
                string supportedProtocolsPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#SupportedProtocols";
                string StateManagementName = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
                if (null != kernel)
                {
                    if (null != kernel.DomainId)
                    {
                        // The extra parameter manager is located by prefixing the kernel's domain
                        // id to the fixed module path.
                        ParametersManager.Architecture.ParametersManagerBrick extraParametersManager = kernel.ElementsProvider.GetElement(kernel.DomainId + StateManagementName) as ParametersManager.Architecture.ParametersManagerBrick;
                        if (null != extraParametersManager)
                        {
                            ParametersManager.Valorizations.Attributes.IAttribute supportedProtocolsAttribute = extraParametersManager.GetElement(supportedProtocolsPath) as ParametersManager.Valorizations.Attributes.IAttribute;
                            if (null != supportedProtocolsAttribute)
                            {

                                if (!string.IsNullOrEmpty(this.Data))
                                {
                                    // Writing an allowed value of the attribute
                                    supportedProtocolsAttribute.ChangeFrom(this, this.Data.ToLowerInvariant());
                                    Trace.Write("IDtmSingleInstanceDataAccess:Write: CommunicationProtocolId :Set SupportedProtocols attribute: " + supportedProtocolsAttribute.AsString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.WARNING, "Error occured while setting communication parameters data.\r\nMessage:" + e.Message);
            }
        }
        /// <summary>
        /// Writes nothing, so reading this item back produces no content.
        /// </summary>
        public void GetDataItem(XmlWriter writer)
        {

        }

        public string Id
        {
            get
            {
                return "activeProtocolId";
            }
        }

        public string Name
        {
            get
            {
                return "activeProtocol";
            }
        }

        public string DataType
        {
            get
            {
                return "ascii";
            }
        }

        public string ItemType
        {
            get
            {
                return "specific";
            }
        }

        public string ItemKind
        {
            get
            {
                return "device";
            }
        }

        /// <summary>
        /// Holds the last string attribute read by SetDataItem, or a value set directly through the
        /// public setter.
        /// </summary>
        public string Data
        {
            get;set;
        }

        /// <summary>
        /// Public to set but private to read, so only this class uses the kernel it is given.
        /// </summary>
        public ArchitectureLayer.Architecture.IKernel Kernel
        {
            set
            {
                kernel = value;
            }
            private get
            {
                return kernel;
            }


        }

        #endregion

    }
}

/*
 * Converts XML messages for the Modbus TCP protocol between a PS3 format, whose elements start
 * with "MB", and an FDT format, whose requests are wrapped in an FDT root element with schema
 * namespaces. Each conversion reads an XmlReader forward-only and writes the result with an
 * XmlWriter into a StringBuilder, which is returned as a string. Transaction messages are routed
 * by element name through one delegate table that holds both request and response converters.
 * Process channels are fetched from an internal service through the CommunicationManager and
 * cached in two dictionaries keyed by channel id. GetChannels and GetBasicChannelParameter only
 * return data after SupportsProcessChannel or AppendChannelReference has filled that cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CommonTools.IO;
using Tools.Xml;
using TechnologicalKernel.Shared;

namespace TechnologicalKernel.Communication.Protocols
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    /// <summary>
    /// Implements IProtocolConvertor for one protocol id. Each instance keeps its own channel cache
    /// and parsed flag, so channel results are tied to the instance that fetched them.
    /// </summary>
    class ModbusTCPConvertor : IProtocolConvertor
    {
        #region protocol
        /// <summary>
        /// Returned by GetManagedProtocolId and written as the busCategory of BusInformation in
        /// AppendConnectionInfo. The same text is also a folder name in the connect and disconnect
        /// schema paths below.
        /// </summary>
        private const string protocolId = "59629a41-285f-11db-a98b-0800200c9a66";
        #endregion protocol

        #region FDT/DTM shemas namespaces constants
        private const string FDT_ROOT_ELT = "FDT";
        private const string _NS_FDT_PREFIX = "fdt";
        private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";

        /// <summary>
        /// Prefix and namespace pair handed to StartBuffer, so that attributes later written in
        /// _NS_FDT_DATATYPES_SCHEMA can use a prefix already declared on the root.
        /// </summary>
        private readonly KeyValuePair<string, string> dataTypeSchemaNS = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

        private const string O_MBDEVICE_SCHEMA = "x-schema:FDTModbusDeviceTypeIdentSchema.xml";
        private const string O_DEVICE_TYPE_IDENT_NS = "x-schema:DTMDeviceTypeIdentSchema.xml";
        private const string O_MBDEVICE_PREFIX = "mbdevice";
        private const string O_MBIDENT_SCHEMA = "x-schema:FDTModbusIdentSchema.xml";

        private const string O_MBADRESS_SCHEMA = "x-schema:FDTModbusAddressSchema.xml";
        private const string O_MBCOM_SCHEMA = "x-schema:FDTModbusCommunicationSchema.xml";
        private const string O_MBIDENT_PREFIX = "mbident";

        private const string O_MBADRESS_PREFIX = "mb";
        /// <summary>
        /// Uses the literal "mb", which matches O_MBADRESS_PREFIX. ToPs3ConnectionInfo looks for
        /// "mb:ModbusTCP" by qualified name, so that prefix must stay the same.
        /// </summary>
        private readonly KeyValuePair<string, string> addressSchemaNS = new KeyValuePair<string, string>("mb", O_MBADRESS_SCHEMA);
        #endregion FDT/DTM shemas namespaces constants

        #region converter delegate
        /// <summary>
        /// Each converter takes a reader that is on or before its message element and returns the
        /// converted XML text.
        /// </summary>
        private delegate string TransactionConvertor(XmlReader argument);
        /// <summary>
        /// Keys are element qualified names: PS3 request names such as
        /// "MBReadHoldingRegistersRequest" and FDT response names such as
        /// "ReadHoldingRegistersRsp". Both transaction entry points look up in this one table.
        /// </summary>
        private Dictionary<string, TransactionConvertor> transactionConvertors = null;
        #endregion converter delegate

        #region attributes
        private readonly FilesManager filesManager;
        private readonly string systemTag;
        private ModbusTCPProtocol protocol = null;
        private CommunicationManager communicationManager = null;

        /// <summary>
        /// Channel id to a complete FDT channel parameter document
        /// (FDTModbusChannelParameterSchema). Null until ParseChannelInfo succeeds at least once.
        /// </summary>
        private Dictionary<string, string> processChannels = null;
        /// <summary>
        /// Channel id to a smaller FDT basic channel document (FDTBasicChannelParameterSchema).
        /// Rebuilt by each ParseChannelInfo call alongside processChannels.
        /// </summary>
        private Dictionary<string, string> basicProcessChannels = null;
        /// <summary>
        /// Set by ParseProcessChannel and cleared at the end of AppendChannelReference, so each
        /// AppendChannelReference call fetches the channel list again.
        /// </summary>
        private bool parsed = false;
        #endregion attributes

        #region operations

        //Costruttore 
        public ModbusTCPConvertor(ModbusTCPProtocol protocol, FilesManager filesManager, string systemTag)
        {
            this.filesManager = filesManager;
            this.systemTag = systemTag;
            this.protocol = protocol;
            // One table serves both directions: entries named MB...Request are PS3 requests going
            // to FDT, and entries named ...Rsp are FDT responses going back to PS3.
            transactionConvertors = new Dictionary<string, TransactionConvertor>();
            transactionConvertors.Add("MBReadHoldingRegistersRequest", new TransactionConvertor(ToReadHoldingRegistersReq)); 
            transactionConvertors.Add("ReadHoldingRegistersRsp", new TransactionConvertor(ToReadHoldingRegistersRes));
            transactionConvertors.Add("MBWriteSingleRegisterRequest", new TransactionConvertor(ToWriteSingleRegisterReq));
            transactionConvertors.Add("WriteSingleRegisterRsp", new TransactionConvertor(ToWriteSingleRegisterRes));
            transactionConvertors.Add("MBWriteMultipleRegistersRequest", new TransactionConvertor(ToWriteMultipleRegistersReq));
            transactionConvertors.Add("WriteMultipleRegistersRsp", new TransactionConvertor(ToWriteMultipleRegistersRes));
            transactionConvertors.Add("MBReadDeviceIdentificationRequest", new TransactionConvertor(ToDeviceIdentificationReq));
            transactionConvertors.Add("ReadDeviceIdentificationRsp", new TransactionConvertor(ToDeviceIdentificationRes));
            transactionConvertors.Add("MBPrivateRequest", new TransactionConvertor(ToPrivateRequestReq));
            transactionConvertors.Add("PrivateModbusRsp", new TransactionConvertor(ToPrivateRequestRes));
            transactionConvertors.Add("MBDiagnosticsRequest", new TransactionConvertor(ToDiagnosticReq));
            transactionConvertors.Add("DiagnosticsRsp", new TransactionConvertor(ToDiagnosticRes));
            // An FDT exception response has no matching request. It is routed through
            // ToPs3TransactionResponse like any other response and becomes MBErrorResponse.
            transactionConvertors.Add("ModbusExceptionRsp", new TransactionConvertor(ToModbusError));
        }

        //Costruttore
        public ModbusTCPConvertor(ModbusTCPProtocol protocol, FilesManager filesManager, string systemTag, CommunicationManager communicationManager) : this(protocol, filesManager, systemTag)
        {
            // ParseProcessChannel reaches the internal service through this manager, so the
            // channel methods need an instance built with this constructor.
            this.communicationManager = communicationManager;
        }

        /// <summary>
        /// Turns a GetSupportedDevicesByModbusRet document into an FDT DeviceIdentifications
        /// element holding one DeviceIdentification. That element gets a fixed protocol node, a
        /// fixed protocol version, and a manufacturer, product code and software revision taken
        /// from the input.
        /// </summary>
        public string FromPS3DeviceIdentificationToFdt(string fromPS3DeviceIdentificationToFdt)
        {
            KeyValuePair<string, string> deviceSchemaNS = new KeyValuePair<string, string>(O_MBDEVICE_PREFIX, O_MBDEVICE_SCHEMA);
            KeyValuePair<string, string> identSchemaNS = new KeyValuePair<string, string>(O_MBIDENT_PREFIX, O_MBIDENT_SCHEMA);
            
            StringBuilder result = new StringBuilder();
            const string schemaMBDeviceIdent = "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetSupportedDevicesByModbusRet.xsd";
            // The reader is created with the GetSupportedDevicesByModbusRet schema path under the
            // data folder, so the input is read against that schema.
            XmlReader inputReader = CommonTools.CreateXmlReader(filesManager, fromPS3DeviceIdentificationToFdt, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, schemaMBDeviceIdent));
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, result);

            // If the root element is missing, nothing is written and the XmlException below is
            // thrown.
            bool foundRoot = inputReader.ReadToFollowing("GetSupportedDevicesByModbusRet");
            if (foundRoot)
            {
                // Opens the FDT root with the device type ident namespace as its main namespace
                // and declares the data type, device and ident prefixes. Later elements and
                // attributes in those namespaces rely on these declarations.
                CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT,
                             O_DEVICE_TYPE_IDENT_NS, dataTypeSchemaNS, deviceSchemaNS, identSchemaNS);
                outputWriter.WriteStartElement("DeviceIdentifications", O_MBDEVICE_SCHEMA);
                outputWriter.WriteStartElement("DeviceIdentification", O_MBDEVICE_SCHEMA);

                // The support level attribute is placed in the ident namespace, not the device
                // namespace of its element.
                outputWriter.WriteAttributeString("idDTMSupportLevel", O_MBIDENT_SCHEMA, "specificSupport");

                BuildBusProtocolNode(outputWriter);
                BuildProtocolVersion(outputWriter);

                // The reader only moves forward, so VendorName, ProductCode and MajorMinorRevision
                // must appear in this order. If one is missing, ReadToFollowing runs to the end
                // and the next Build method throws, because the reader is not on the expected
                // element.
                inputReader.ReadToFollowing("VendorName");
                BuildManufacturer(outputWriter, inputReader);
                inputReader.ReadToFollowing("ProductCode");
                BuildProductCode(outputWriter, inputReader);

                inputReader.ReadToFollowing("MajorMinorRevision");
                BuildSoftwareRevision(outputWriter, inputReader);

                // Closes the two elements opened above, innermost first, before CloseBuffer ends
                // the FDT root.
                outputWriter.WriteEndElement();     // DeviceIdentification
                outputWriter.WriteEndElement();     // DeviceIdentifications
            }
            else
            {
                throw new XmlException("Cannot find the 'GetSupportedDevicesByModbusRet' element.");
            }
            // CloseBuffer finishes the writer, and only then is the StringBuilder read.
            CommonTools.CloseBuffer(outputWriter);
            return result.ToString();
        }

        /// <summary>
        /// Writes an empty element with a single attribute. The element and the attribute can be in
        /// different namespaces: callers put elements in the device namespace and attributes in the
        /// ident namespace.
        /// </summary>
        private void WriteOneElementWithOneAttribute(XmlWriter outputWriter, string elementName, string elementNs, string attributeName, string attributNs, string attributeValue)
        {
            outputWriter.WriteStartElement(elementName, elementNs);
            outputWriter.WriteAttributeString(attributeName, attributNs, attributeValue);
            outputWriter.WriteEndElement();
        }

        private void BuildBusProtocolNode(XmlWriter outputWriter)
        {
            // Produces IdBusProtocol with protocolName="protocol_Modbus" in the ident namespace.
            // The value is fixed for every device.
            WriteOneElementWithOneAttribute(outputWriter, "IdBusProtocol", O_MBDEVICE_SCHEMA, "protocolName", O_MBIDENT_SCHEMA, "protocol_Modbus");
        }


        private void BuildProtocolVersion(XmlWriter outputWriter)
        {
            // The protocol version "1.1a" is fixed and does not come from the input.
            WriteOneElementWithOneAttribute(outputWriter, "IdBusProtocolVersion", O_MBDEVICE_SCHEMA, "protocolVersion", O_MBIDENT_SCHEMA, "1.1a");
        }

        /// <summary>
        /// Build a manufacturer node from a VendorName element on the inputReader.
        /// </summary>
        /// <param name="outputWriter">The writer on with the ident is writen.</param>
        /// <param name="inputReader">The reader that is was positionned on a 'VendorName' element.</param>
        private void BuildManufacturer(XmlWriter outputWriter, XmlReader inputReader)
        {
            // Guards the position contract with the caller, which is set by the ReadToFollowing
            // call just before.
            if (inputReader.LocalName != "VendorName")
            {
                throw new XmlException("The inputReader parameter must be positionned on the 'VendorName' element.");
            }

            // Read moves to the very next node, so Value or RegExpr must follow VendorName
            // directly. If any other node comes next, no IdManufacturer element is written.
            inputReader.Read();
            if (inputReader.Name == "Value")
            {
                // The attribute gets the text content of the Value element.
                string data = inputReader.ReadElementContentAsString();
                // For example, <VendorName><Value>X</Value></VendorName> becomes IdManufacturer
                // with vendorName="X". ReadElementContentAsString also moves the reader past the
                // Value end tag.
                WriteOneElementWithOneAttribute(outputWriter, "IdManufacturer", O_MBDEVICE_SCHEMA, "vendorName", O_MBIDENT_SCHEMA, data);
            }
            else if (inputReader.Name == "RegExpr")
            {
                // For a pattern instead of a fixed value, IdManufacturer has no attribute and
                // wraps a copy of the RegExpr element.
                outputWriter.WriteStartElement("IdManufacturer", O_MBDEVICE_SCHEMA);
                CopyMBRegExpr(inputReader, outputWriter);
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Build a manufacturer node from a ProductCode element on the inputReader.
        /// </summary>
        /// <param name="outputWriter">The writer on with the ident is writen.</param>
        /// <param name="inputReader">The reader that is was positionned on a 'ProductCode' element.</param>
        private void BuildProductCode(XmlWriter outputWriter, XmlReader inputReader)
        {
            if (inputReader.LocalName != "ProductCode")
            {
                throw new XmlException("The inputReader parameter must be positionned on the 'ProductCode' element.");
            }
            inputReader.Read();

            // This method checks LocalName, so a prefixed Value or RegExpr element also matches
            // here. BuildManufacturer checks Name, which includes any prefix.
            if (inputReader.LocalName == "Value")
            {
                string data = inputReader.ReadElementContentAsString();
                // The product code text becomes the productCode attribute of IdTypeID, in the
                // ident namespace.
                WriteOneElementWithOneAttribute(outputWriter, "IdTypeID", O_MBDEVICE_SCHEMA, "productCode", O_MBIDENT_SCHEMA, data);
            }
            else if (inputReader.LocalName == "RegExpr")
            {
                outputWriter.WriteStartElement("IdTypeID", O_MBDEVICE_SCHEMA);
                CopyMBRegExpr(inputReader, outputWriter);
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Build a manufacturer node from a MajorMinorRevision element on the inputReader.
        /// </summary>
        /// <param name="outputWriter">The writer on with the ident is writen.</param>
        /// <param name="inputReader">The reader that is was positionned on a 'MajorMinorRevision' element.</param>
        private void BuildSoftwareRevision(XmlWriter outputWriter, XmlReader inputReader)
        {
            if (inputReader.LocalName != "MajorMinorRevision")
            {
                throw new XmlException("The inputReader parameter must be positionned on the 'MajorMinorRevision' element.");
            }
            inputReader.Read();

            if (inputReader.LocalName == "Value")
            {
                string data = inputReader.ReadElementContentAsString();
                // The revision text is copied as-is into majorMinorRevision. Its format is not
                // checked here.
                WriteOneElementWithOneAttribute(outputWriter, "IdSoftwareRevision", O_MBDEVICE_SCHEMA, "majorMinorRevision", O_MBIDENT_SCHEMA, data);
            }
            else if (inputReader.LocalName == "RegExpr")
            {
                outputWriter.WriteStartElement("IdSoftwareRevision", O_MBDEVICE_SCHEMA);
                // Same RegExpr handling as for manufacturer and product code, wrapped in
                // IdSoftwareRevision.
                CopyMBRegExpr(inputReader, outputWriter);
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Copy a RegExpr node from source to destination
        /// </summary>
        /// <param name="source">Must be positioned on the 'RegExpr' element</param>
        /// <param name="destination"></param>
        private void CopyMBRegExpr(XmlReader source, XmlWriter destination)
        {
            // Name is the qualified name, so a prefixed RegExpr element fails this check and
            // throws.
            if (source.Name != "RegExpr")
            {
                throw new XmlException("Source must be positionned on the 'RegExpr' element.");
            }

            // Only the match and nomatch attributes are carried over, each only when present. Any
            // child content of the source RegExpr is not copied.
            destination.WriteStartElement("RegExpr", O_MBIDENT_SCHEMA);
            CommonTools.CopyAnAttributeIfExists(source, destination, "match", "match");
            CommonTools.CopyAnAttributeIfExists(source, destination, "nomatch", "nomatch");
            destination.WriteEndElement();
        }
       
        ///<summary>
        ///Get the identifier of the protocol managed by the convertor.
        ///</summary>
        ///<returns>The identifier of the managed protocol.</returns>
        public string GetManagedProtocolId()
        {
            return protocolId;
        }

        /// <summary>
        /// Builds an FDT ConnectRequest from a PS3 MBConnectRequest. The unitid, ipaddress and
        /// tcpport attributes become slaveAddress, tcpAddress and tcpPort on a ModbusTCP element in
        /// the address namespace.
        /// </summary>
        public string ToFdtConnectionRequest(XmlReader ps3ComRequest)
        {
            string schemaMBConnectRequest = "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/59629a41-285f-11db-a98b-0800200c9a66/MBConnectRequest.xsd";
            // The schema file is added only when the data folder is plain files and the reader
            // exposes its settings. Otherwise the request is read without it.
            if (!filesManager.DataFolderZipped)
            {
                if (ps3ComRequest.Settings != null)
                {
                    ps3ComRequest.Settings.Schemas.Add(null, Path.Combine(filesManager.DataFolderAbsolutePath, schemaMBConnectRequest));
                }
            }
            // If the reader is already on MBConnectRequest it is used as is. Otherwise the reader
            // skips forward to the first MBConnectRequest.
            if (ps3ComRequest.Name != "MBConnectRequest")
            {
                ps3ComRequest.ReadToFollowing("MBConnectRequest");
            }

            // GetAttribute reads from the element the reader is on, so the positioning above must
            // come first.
            string slaveAddress = ps3ComRequest.GetAttribute("unitid");
            string tcpAddress = ps3ComRequest.GetAttribute("ipaddress");
            string tcpPort = ps3ComRequest.GetAttribute("tcpport");


            StringBuilder result = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, result);
            // The communication schema is the root's main namespace, which is why ConnectRequest
            // is written without a namespace argument.
            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA, dataTypeSchemaNS, addressSchemaNS);
            outputWriter.WriteStartElement("ConnectRequest");
            // systemTag comes from the constructor, not from the request, and is written in the
            // FDT data types namespace.
            outputWriter.WriteAttributeString("systemTag", _NS_FDT_DATATYPES_SCHEMA, systemTag);
            // For example, tcpport="502" and unitid="1" give a ModbusTCP element with
            // tcpPort="502" and slaveAddress="1". The attribute order is tcpAddress, tcpPort,
            // slaveAddress.
            outputWriter.WriteStartElement("ModbusTCP", O_MBADRESS_SCHEMA);
            outputWriter.WriteAttributeString("tcpAddress", tcpAddress);
            outputWriter.WriteAttributeString("tcpPort", tcpPort);
            outputWriter.WriteAttributeString("slaveAddress", slaveAddress);
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            CommonTools.CloseBuffer(outputWriter);
            return result.ToString();
        }

        /// <summary>
        /// Turns an FDT ConnectResponse into a PS3 MBConnectResponse. The communicationReference of
        /// the response becomes connectionId, which later PS3 requests send back and which is
        /// mapped again to communicationReference.
        /// </summary>
        public string ToPs3ConnectionResponse(XmlReader fdtComResponse)
        {
            bool found = fdtComResponse.ReadToFollowing("ConnectResponse");
            string result;
            if (!found)
            {
                // If there is no ConnectResponse element, the result is an empty string, not an
                // XML document.
                result = "";
            }
            else
            {
                // ReadToFollowing compares qualified names, so only an unprefixed ConnectResponse
                // is found.
                string connectionId = fdtComResponse.GetAttribute("communicationReference");
                StringBuilder sb = new StringBuilder();
                XmlWriter toReturn = CommonTools.CreateXmlWriter(true, sb);
                toReturn.WriteStartElement("MBConnectResponse");
                toReturn.WriteAttributeString("connectionId", connectionId);
                toReturn.WriteEndElement();
                // PS3 responses have no FDT root and no StartBuffer, so the writer is flushed and
                // closed directly before the StringBuilder is read.
                toReturn.Flush(); toReturn.Close();
                result = sb.ToString();
            }
            return result;
        }

        /// <summary>
        /// Skips ahead to the first start element and passes the reader to the converter registered
        /// under that element's name. For example, a reader on &lt;MBWriteSingleRegisterRequest
        /// .../&gt; is handled by ToWriteSingleRegisterReq.
        /// </summary>
        public string ToFdtTransactionRequest(XmlReader ps3ComRequest)
        {
            string ps3MessageLocalName;
            bool EOF = true;
            // IsStartElement first skips declarations, whitespace and comments. The loop then
            // calls Read until a start element is reached, or Read returns false at the end of
            // input (the variable named EOF holds that return value).
            while ((!ps3ComRequest.IsStartElement()) && (EOF != false))
            {
                EOF = ps3ComRequest.Read();
            }
            ps3MessageLocalName = ps3ComRequest.Name;
            // If the name has no entry in transactionConvertors, the indexer throws
            // KeyNotFoundException.
            return transactionConvertors[ps3MessageLocalName](ps3ComRequest);
        }

        public string ToPs3TransactionResponse(XmlReader fdtComResponse)
        {
            string fdtMessageLocalName;
            bool EOF = true;
            // ReadStartElement consumes the outer start element, such as the FDT root, so the
            // search below lands on the response element inside it. If the reader is not on a
            // start element after skipping to content, it throws XmlException.
            fdtComResponse.ReadStartElement();
            while ((!fdtComResponse.IsStartElement()) && (EOF != false))
            {
                EOF = fdtComResponse.Read();
            }
            fdtMessageLocalName = fdtComResponse.Name;
            // Response names come from the FDT side, for example ReadHoldingRegistersRsp or
            // ModbusExceptionRsp.
            return transactionConvertors[fdtMessageLocalName](fdtComResponse);
        }

        /// <summary>
        /// Writes a complete BusInformation subtree into the caller's writer and leaves the writer
        /// open. The caller owns the surrounding document and must have the FDT data types
        /// namespace in scope for busCategory.
        /// </summary>
        public void AppendConnectionInfo(XmlWriter outputWriter, XmlReader ps3Information)
        {
            // The address attributes are read from the first MBAddress element after the reader's
            // current position.
            ps3Information.ReadToFollowing("MBAddress");
            string slaveAddress = ps3Information.GetAttribute("unitid");
            string tcpAddress = ps3Information.GetAttribute("ipaddress");
            string tcpPort = ps3Information.GetAttribute("tcpport");

            outputWriter.WriteStartElement("BusInformation");
            // busCategory is the protocol id constant, in the FDT data types namespace.
            outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, protocolId);
            outputWriter.WriteStartElement("UserDefinedBus");
            // Declares the address prefix on UserDefinedBus so that the ModbusTCP element below is
            // written with that prefix, whatever namespaces the caller's root declares.
            outputWriter.WriteAttributeString("xmlns", O_MBADRESS_PREFIX, null, O_MBADRESS_SCHEMA);
            outputWriter.WriteStartElement("ModbusTCP", O_MBADRESS_SCHEMA);
            outputWriter.WriteAttributeString("tcpAddress", tcpAddress);
            outputWriter.WriteAttributeString("tcpPort", tcpPort);
            outputWriter.WriteAttributeString("slaveAddress", slaveAddress);
            // Three end elements close ModbusTCP, UserDefinedBus and BusInformation, in that
            // order.
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Builds an FDT DisconnectRequest whose communicationReference is the PS3 connectionId. It
        /// uses the same positioning and optional schema rules as ToFdtConnectionRequest.
        /// </summary>
        public string ToFdtDisconnectionRequest(XmlReader ps3DisconnectRequest)
        {
            string schemaMBDisconnectRequest = "./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/59629a41-285f-11db-a98b-0800200c9a66/MBDisconnectRequest.xsd";
            if (!filesManager.DataFolderZipped)
            {
                if (ps3DisconnectRequest.Settings != null)
                {
                    ps3DisconnectRequest.Settings.Schemas.Add(null, Path.Combine(filesManager.DataFolderAbsolutePath, schemaMBDisconnectRequest));
                }
            }
            if (ps3DisconnectRequest.Name != "MBDisconnectRequest")
            {
                ps3DisconnectRequest.ReadToFollowing("MBDisconnectRequest");
            }
            // The value is passed through unchanged and not checked, so it must be the reference
            // returned earlier by the connect response.
            string connectionId = ps3DisconnectRequest.GetAttribute("connectionId");
            StringBuilder sb = new StringBuilder();
            XmlWriter disconnectRequest = CommonTools.CreateXmlWriter(true, sb);
            CommonTools.StartBuffer(disconnectRequest,
                                                  FDT_ROOT_ELT,
                                                  O_MBCOM_SCHEMA,
                                                  dataTypeSchemaNS,
                                                  addressSchemaNS);
            disconnectRequest.WriteStartElement("DisconnectRequest");
            disconnectRequest.WriteAttributeString("communicationReference", connectionId);
            disconnectRequest.WriteEndElement();
            CommonTools.CloseBuffer(disconnectRequest);
            return sb.ToString();
        }

        /// <summary>
        /// Turns an FDT DisconnectResponse into MBDisconnectResponse, copying
        /// communicationReference into connectionId. Like the other PS3 responses, it has no FDT
        /// root.
        /// </summary>
        public string ToPs3DisconnectionResponse(XmlReader fdtComResponse)
        {
            if (fdtComResponse.Name != "DisconnectResponse")
            {
                fdtComResponse.ReadToFollowing("DisconnectResponse");
            }
            string connectionId = fdtComResponse.GetAttribute("communicationReference");
            StringBuilder sb = new StringBuilder();
            XmlWriter disconnect = CommonTools.CreateXmlWriter(true, sb);
            disconnect.WriteStartElement("MBDisconnectResponse");
            disconnect.WriteAttributeString("connectionId", connectionId);
            disconnect.WriteEndElement();
            disconnect.Flush(); disconnect.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Builds an Abort document whose root element is Abort itself, in the communication
        /// namespace, instead of an FDT root. The PS3 connectionId is carried over as
        /// communicationReference.
        /// </summary>
        public string ToAbortRequest(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBAbortRequest")
            {
                ps3Request.ReadToFollowing("MBAbortRequest");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter abort = CommonTools.CreateXmlWriter(true, sb);
            CommonTools.StartBuffer(abort, 
                                                  "Abort",
                                                  O_MBCOM_SCHEMA);
            // The attribute is written straight after StartBuffer, so it lands on the still-open
            // Abort start tag.
            CommonTools.CopyAnAttribute(ps3Request,
                                        abort,
                                        "connectionId",
                                        "communicationReference");
            // CloseBuffer is not called here. XmlWriter.Close ends the open Abort element before
            // the text is read.
            abort.Flush();
            abort.Close();
            return sb.ToString();
        }
        /// <summary>
        /// Maps MBReadHoldingRegistersRequest to ReadHoldingRegistersReq. startAddress and quantity
        /// pass through unchanged, and connectionId becomes communicationReference.
        /// </summary>
        private string ToReadHoldingRegistersReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBReadHoldingRegistersRequest")
            {
                ps3Request.ReadToFollowing("MBReadHoldingRegistersRequest");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter writeReq = CommonTools.CreateXmlWriter(true, sb);
            // The attribute values are read before any output is written. For example,
            // startAddress="0" and quantity="4" are written unchanged as startAddress="0" and
            // quantity="4".
            string startAddress = ps3Request.GetAttribute("startAddress");
            string quantity = ps3Request.GetAttribute("quantity");
            string connectionId = ps3Request.GetAttribute("connectionId");
            CommonTools.StartBuffer(writeReq, FDT_ROOT_ELT, O_MBCOM_SCHEMA, 
                                                  dataTypeSchemaNS, 
                                                  addressSchemaNS);
            writeReq.WriteStartElement("ReadHoldingRegistersReq");
            writeReq.WriteAttributeString("communicationReference", connectionId);
            writeReq.WriteAttributeString("startAddress", startAddress);
            writeReq.WriteAttributeString("quantity", quantity);
            writeReq.WriteEndElement();
            CommonTools.CloseBuffer(writeReq);
            return sb.ToString();
        }

        /// <summary>
        /// Maps ReadHoldingRegistersRsp to MBReadHoldingRegistersResponse. The register values are
        /// carried as a single attribute string, with no parsing.
        /// </summary>
        private string ToReadHoldingRegistersRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "ReadHoldingRegistersRsp")
            {
                fdtResponse.ReadToFollowing("ReadHoldingRegistersRsp");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter Rsp = CommonTools.CreateXmlWriter(true, sb);
            Rsp.WriteStartElement("MBReadHoldingRegistersResponse");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "communicationReference", "connectionId");
            // The FDT registerValues attribute becomes the PS3 value attribute.
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "registerValues", "value");
            Rsp.WriteEndElement();
            Rsp.Flush(); Rsp.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Maps MBWriteSingleRegisterRequest to WriteSingleRegisterReq.
        /// </summary>
        private string ToWriteSingleRegisterReq(XmlReader ps3request)
        {
            if (ps3request.Name != "MBWriteSingleRegisterRequest")
            {
                ps3request.ReadToFollowing("MBWriteSingleRegisterRequest");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter writeReq = CommonTools.CreateXmlWriter(true, sb);
            CommonTools.StartBuffer(writeReq, FDT_ROOT_ELT, O_MBCOM_SCHEMA, 
                                                  dataTypeSchemaNS, 
                                                  addressSchemaNS);
            writeReq.WriteStartElement("WriteSingleRegisterReq");
            // This request carries the reference as communicationId, while the read and device
            // identification requests use connectionId. Each PS3 name is paired with the FDT
            // communicationReference.
            CommonTools.CopyAnAttribute(ps3request, writeReq, "communicationId", "communicationReference");
            // address becomes outputAddress, and value becomes singleRegister on the next line.
            CommonTools.CopyAnAttribute(ps3request, writeReq, "address", "outputAddress");
            CommonTools.CopyAnAttribute(ps3request, writeReq, "value", "singleRegister");
            writeReq.WriteEndElement();
            CommonTools.CloseBuffer(writeReq);
            return sb.ToString();
        }

        /// <summary>
        /// Only the reference is returned to PS3, as communicationId. No register data is echoed
        /// back.
        /// </summary>
        private string ToWriteSingleRegisterRes(XmlReader fdtResult)
        {
            if (fdtResult.Name != "WriteSingleRegisterRsp")
            {
                fdtResult.ReadToFollowing("WriteSingleRegisterRsp");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter Rsp = CommonTools.CreateXmlWriter(true, sb);
            Rsp.WriteStartElement("MBWriteSingleRegisterResponse");
            CommonTools.CopyAnAttribute(fdtResult, Rsp, "communicationReference", "communicationId");
            Rsp.WriteEndElement();
            Rsp.Flush(); Rsp.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Same shape as the single register write, except that startAddress becomes outputAddress
        /// and value becomes registerValues.
        /// </summary>
        private string ToWriteMultipleRegistersReq(XmlReader ps3request)
        {
            if (ps3request.Name != "MBWriteMultipleRegistersRequest")
            {
                ps3request.ReadToFollowing("MBWriteMultipleRegistersRequest");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter writeReq = CommonTools.CreateXmlWriter(true, sb);
            CommonTools.StartBuffer(writeReq, FDT_ROOT_ELT, O_MBCOM_SCHEMA, 
                                                  dataTypeSchemaNS, 
                                                  addressSchemaNS);
            writeReq.WriteStartElement("WriteMultipleRegistersReq");
            CommonTools.CopyAnAttribute(ps3request, writeReq, "communicationId", "communicationReference");
            CommonTools.CopyAnAttribute(ps3request, writeReq, "startAddress", "outputAddress");
            CommonTools.CopyAnAttribute(ps3request, writeReq, "value", "registerValues");
            writeReq.WriteEndElement();
            CommonTools.CloseBuffer(writeReq);
            return sb.ToString();
        }

        /// <summary>
        /// Like the single register response, only the communication reference is carried back.
        /// </summary>
        private string ToWriteMultipleRegistersRes(XmlReader fdtResult)
        {
            if (fdtResult.Name != "WriteMultipleRegistersRsp")
            {
                fdtResult.ReadToFollowing("WriteMultipleRegistersRsp");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter Rsp = CommonTools.CreateXmlWriter(true, sb);
            Rsp.WriteStartElement("MBWriteMultipleRegistersResponse");
            CommonTools.CopyAnAttribute(fdtResult, Rsp, "communicationReference", "communicationId");
            Rsp.WriteEndElement();
            Rsp.Flush(); Rsp.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Maps MBReadDeviceIdentificationRequest to ReadDeviceIdentificationReq. readDeviceCode
        /// becomes readDeviceIdCode, and objectId keeps its name.
        /// </summary>
        private string ToDeviceIdentificationReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBReadDeviceIdentificationRequest")
            {
                ps3Request.ReadToFollowing("MBReadDeviceIdentificationRequest");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter writeReq = CommonTools.CreateXmlWriter(true, sb);
            CommonTools.StartBuffer(writeReq, FDT_ROOT_ELT, O_MBCOM_SCHEMA, 
                                                  dataTypeSchemaNS, 
                                                  addressSchemaNS);
            writeReq.WriteStartElement("ReadDeviceIdentificationReq");
            CommonTools.CopyAnAttribute(ps3Request, writeReq, "connectionId", "communicationReference");
            CommonTools.CopyAnAttribute(ps3Request, writeReq, "readDeviceCode", "readDeviceIdCode");
            CommonTools.CopyAnAttribute(ps3Request, writeReq, "objectId", "objectId");
            writeReq.WriteEndElement();
            CommonTools.CloseBuffer(writeReq);
            return sb.ToString();
        }

        /// <summary>
        /// Copies the header attributes of ReadDeviceIdentificationRsp onto
        /// MBReadDeviceIdentificationResponse, then adds one IdentificationObject child for each
        /// IdentificationObject found later in the input.
        /// </summary>
        private string ToDeviceIdentificationRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "ReadDeviceIdentificationRsp")
            {
                fdtResponse.ReadToFollowing("ReadDeviceIdentificationRsp");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter Rsp = CommonTools.CreateXmlWriter(true, sb);
            Rsp.WriteStartElement("MBReadDeviceIdentificationResponse");
            // The attributes are read while the reader is still on the response element, before
            // the loop below moves it.
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "communicationReference", "connectionId");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "readDeviceIdCode", "readDeviceIdCode");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "conformityLevel", "conformityLevel");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "moreFollows", "moreFollows");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "nextObjectId", "nextObjectId");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "numberOfObjects", "numberOfObjects");
            // Read continues to the end of the input, not only to the end of the response element.
            // The IsStartElement check skips end tags, so a response with two IdentificationObject
            // children gives exactly two output children.
            while (fdtResponse.Read())
            {
                if (fdtResponse.Name == "IdentificationObject" && fdtResponse.IsStartElement())
                {
                    Rsp.WriteStartElement("IdentificationObject");
                    // Only objectId and objectValue are copied. Any other attributes or content of
                    // an IdentificationObject are left out.
                    CommonTools.CopyAnAttribute(fdtResponse, Rsp, "objectId","objectId");
                    CommonTools.CopyAnAttribute(fdtResponse, Rsp, "objectValue", "objectValue");
                    Rsp.WriteEndElement();
                }
            }
            Rsp.WriteEndElement();
            Rsp.Flush(); Rsp.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Maps MBPrivateRequest to PrivateModbusReq. The privateRequest payload is passed through
        /// as one attribute value and not interpreted.
        /// </summary>
        private string ToPrivateRequestReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBPrivateRequest")
            {
                ps3Request.ReadToFollowing("MBPrivateRequest");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter writeReq = CommonTools.CreateXmlWriter(true, sb);
            CommonTools.StartBuffer(writeReq, FDT_ROOT_ELT, O_MBCOM_SCHEMA, 
                                                  dataTypeSchemaNS, 
                                                  addressSchemaNS);
            writeReq.WriteStartElement("PrivateModbusReq");
            CommonTools.CopyAnAttribute(ps3Request, writeReq, "connectionId", "communicationReference");
            CommonTools.CopyAnAttribute(ps3Request, writeReq, "privateRequest", "privateRequest");
            writeReq.WriteEndElement();
            CommonTools.CloseBuffer(writeReq);
            return sb.ToString();
        }

        /// <summary>
        /// Maps PrivateModbusRsp back to MBPrivateResponse, with communicationReference renamed to
        /// connectionId and privateResponse unchanged.
        /// </summary>
        private string ToPrivateRequestRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "PrivateModbusRsp")
            {
                fdtResponse.ReadToFollowing("PrivateModbusRsp");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter Rsp = CommonTools.CreateXmlWriter(true, sb);
            Rsp.WriteStartElement("MBPrivateResponse");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "communicationReference", "connectionId");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "privateResponse", "privateResponse");
            Rsp.WriteEndElement();
            Rsp.Flush(); Rsp.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Maps MBDiagnosticsRequest to DiagnosticsReq. subFunction becomes diagnosticsSubFct, and
        /// data becomes diagnosticsData.
        /// </summary>
        private string ToDiagnosticReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBDiagnosticsRequest")
            {
                ps3Request.ReadToFollowing("MBDiagnosticsRequest");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter writeReq = CommonTools.CreateXmlWriter(true, sb);
            CommonTools.StartBuffer(writeReq, FDT_ROOT_ELT, O_MBCOM_SCHEMA, 
                                                  dataTypeSchemaNS, 
                                                  addressSchemaNS);
            writeReq.WriteStartElement("DiagnosticsReq");
            CommonTools.CopyAnAttribute(ps3Request, writeReq, "communicationId", "communicationReference");
            // The sub-function value is passed through as text and not checked against any list of
            // diagnostics codes.
            CommonTools.CopyAnAttribute(ps3Request, writeReq, "subFunction", "diagnosticsSubFct");
            CommonTools.CopyAnAttribute(ps3Request, writeReq, "data", "diagnosticsData");
            writeReq.WriteEndElement();
            CommonTools.CloseBuffer(writeReq);
            return sb.ToString();
        }

        /// <summary>
        /// Maps DiagnosticsRsp to MBDiagnosticsResponse, reversing the attribute renames made for
        /// the request.
        /// </summary>
        private string ToDiagnosticRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "DiagnosticsRsp")
            {
                fdtResponse.ReadToFollowing("DiagnosticsRsp");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter Rsp = CommonTools.CreateXmlWriter(true, sb);
            Rsp.WriteStartElement("MBDiagnosticsResponse");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "communicationReference", "communicationId");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "diagnosticsSubFct", "subFunction");
            // diagnosticsData is optional in the response, so it is copied only when present,
            // while the other two attributes are always copied.
            CommonTools.CopyAnAttributeIfExists(fdtResponse, Rsp, "diagnosticsData", "data");
            Rsp.WriteEndElement();
            Rsp.Flush(); Rsp.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Maps ModbusExceptionRsp to MBErrorResponse. Only the exception code is carried, so the
        /// PS3 error has no connection reference.
        /// </summary>
        private string ToModbusError(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "ModbusExceptionRsp")
            {
                fdtResponse.ReadToFollowing("ModbusExceptionRsp");
            }
            StringBuilder sb = new StringBuilder();
            XmlWriter Rsp = CommonTools.CreateXmlWriter(true, sb);
            Rsp.WriteStartElement("MBErrorResponse");
            CommonTools.CopyAnAttribute(fdtResponse, Rsp, "modbusExceptionCode", "modbusExceptionCode");
            Rsp.WriteEndElement();
            Rsp.Flush(); Rsp.Close();
            return sb.ToString();
        }
        #endregion operations

        /// <summary>
        /// Queries the internal service on every call, and the answer also refreshes the channel
        /// cache. True only if at least one channel was parsed.
        /// </summary>
        public bool SupportsProcessChannel()
        {
            bool result = false;
            ParseProcessChannel();
            // processChannels stays null when no channel list has ever been parsed, and that case
            // gives false.
            if (processChannels != null)
            {
                result = processChannels.Count > 0;
            }
            return result;
        }

        /// <summary>
        /// Writes one ChannelReference element for each cached channel into the caller's writer.
        /// Each one says the channel belongs to the Modbus TCP bus category and is used in
        /// processValue mode.
        /// </summary>
        public void AppendChannelReference(XmlWriter writer)
        {
            // If SupportsProcessChannel has just run, parsed is still true and the list fetched
            // there is reused, so the service is not called again.
            if (!parsed)
            {
                ParseProcessChannel();
            }
            if (processChannels != null && processChannels.Count > 0)
            {
                foreach (string channelId in processChannels.Keys)
                {
                    writer.WriteStartElement("ChannelReference", _NS_FDT_DATATYPES_SCHEMA);
                    // idref is the channel id, the same key used by GetBasicChannelParameter and
                    // GetChannels.
                    writer.WriteAttributeString("idref", channelId);

                    //Setting del channel info come un processValue 
                    writer.WriteStartElement("ChannelInformation", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteStartElement("BusCategories", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteStartElement("BusCategory", _NS_FDT_DATATYPES_SCHEMA);
                    // The bus category here is a literal string, written in a different letter
                    // case from protocolId.
                    writer.WriteAttributeString("busCategory", "59629A41-285F-11DB-A98B-0800200C9A66");
                    writer.WriteEndElement();
                    writer.WriteEndElement();

                    writer.WriteStartElement("ChannelModes", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteStartElement("ChannelMode", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("channelMode", "processValue");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    // This closes ChannelInformation. The next end element closes
                    // ChannelReference, keeping each channel's subtree balanced.
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
            }
            // Clearing the flag makes the next AppendChannelReference call ask the service again
            // for the current channel list.
            parsed = false;
        }

        /// <summary>
        /// Asks the GetModbusTCPChannels internal service for the channel list and, when it returns
        /// something usable, rebuilds both channel dictionaries.
        /// </summary>
        private void ParseProcessChannel()
        {
            string stringResult = String.Empty;
            string request = String.Empty;
            string result = communicationManager.servicesProvider.ExecuteInternalService("GetModbusTCPChannels", request);
            // Only this exact "notSupported" reply is treated as no channels. Any other text,
            // including a different error, is passed on for parsing.
            if (!"<Error type=\"notSupported\" />".Equals(result))
            {
                stringResult = result;
            }
            
            // When there is nothing to parse, processChannels and basicProcessChannels keep
            // whatever they held before.
            if (!String.IsNullOrEmpty(stringResult))
            {
                //parsa processChannels e basicProcessChannels
                processChannels = ParseChannelInfo(stringResult);
            }

            parsed = true;
        }

        /// <summary>
        /// Parses a ModbusTCPChannels document into channel id to FDT channel parameter documents.
        /// It fills basicProcessChannels with the basic documents as a side effect.
        /// </summary>
        private Dictionary<string, string>  ParseChannelInfo(string channelBuffer)
        {
            if (String.IsNullOrEmpty(channelBuffer))
            {
                return null;
            }
            Dictionary<string, string> result = null;
            // The basic dictionary is replaced before parsing starts, so it reflects only this
            // call, even if parsing stops early.
            basicProcessChannels = new Dictionary<string, string>();
            try
            {
                result = new Dictionary<string, string>();
                XmlDocument doc = new XmlDocument();
                // With no resolver, the document loads without fetching any external DTDs or
                // entities.
                doc.XmlResolver = null;
                doc.LoadXml(channelBuffer);
                // The path is relative to the document node, so only Channel elements directly
                // under a root named ModbusTCPChannels are selected. Any other root gives an empty
                // result.
                XmlNodeList nl = doc.SelectNodes(@"ModbusTCPChannels/Channel");
                foreach (XmlNode node in nl)
                {
                    // These eight attributes are required. If one is missing, the indexer returns
                    // null, .Value throws, and the catch below ends parsing with the channels
                    // added so far.
                    string id = node.Attributes["id"].Value;
                    string tag = node.Attributes["tag"].Value;
                    string quantity = node.Attributes["quantity"].Value;
                    string address = node.Attributes["address"].Value;
                    string signalType = node.Attributes["signalType"].Value;
                    string modbusDataTypes = node.Attributes["modbusDataTypes"].Value;
                    string dataType = node.Attributes["dataType"].Value;
                    string protectedByChannelAssignment = node.Attributes["protectedByChannelAssignment"].Value;
                    string bitPosition = String.Empty;
                    string bitOffset = String.Empty;
                    string iecDataType = String.Empty;
                    string descriptor = String.Empty;
                    string writeAccess = String.Empty;
                    string readAccess = String.Empty;
                    string nodeId = String.Empty;

                    // Optional attributes keep an empty string when absent, and the empty checks
                    // below then leave them out of the output.
                    foreach (XmlAttribute att in node.Attributes)
                    {
                        switch (att.Name)
                        { 
                            case "nodeId":
                                nodeId = att.Value;
                                break;
                            case "bitPosition":
                                bitPosition = att.Value;
                                break;
                            case "bitOffset":
                                bitOffset = att.Value;
                                break;
                            case "iecDataType":
                                iecDataType = att.Value;
                                break;
                            case "descriptor":
                                descriptor = att.Value;
                                break;
                            case "readAccess":
                                readAccess = att.Value;
                                break;
                            case "writeAccess":
                                writeAccess = att.Value;
                                break;
                            default:
                                break;
                        }
                    }

                    //Costruzione channel data
                    string ps3ChannelData = "";
                    StringBuilder bufferChannelData = new StringBuilder(ps3ChannelData);
                    XmlWriter writerChannelData = CommonTools.CreateXmlWriter(true, bufferChannelData);
                    const string CHANNEL_PARAMETER_XSD_SCHEMA = "x-schema:FDTModbusChannelParameterSchema.xml";
                    // Each channel gets its own writer and buffer, so each dictionary value is a
                    // standalone FDT document.
                    CommonTools.StartBuffer(writerChannelData
                                            , FDT_ROOT_ELT
                                            , CHANNEL_PARAMETER_XSD_SCHEMA
                                            , dataTypeSchemaNS
                                        );
                    writerChannelData.WriteStartElement("FDTChannelType");
                    writerChannelData.WriteStartElement("VersionInformation", _NS_FDT_DATATYPES_SCHEMA);
                    // The channel tag doubles as the name in VersionInformation.
                    writerChannelData.WriteAttributeString("name", tag);
                    writerChannelData.WriteEndElement();
                    writerChannelData.WriteEndElement();

                    // For example, a Channel with id="c1", tag="T1", address="100" and
                    // quantity="2" gives an FDTChannel with fdt-namespaced id "c1" and tag "T1",
                    // and a ModbusAccessData child with address="100" and quantity="2".
                    writerChannelData.WriteStartElement("FDTChannel");
                    writerChannelData.WriteAttributeString("nodeId", _NS_FDT_DATATYPES_SCHEMA, nodeId);
                    writerChannelData.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, tag);
                    writerChannelData.WriteAttributeString("id", _NS_FDT_DATATYPES_SCHEMA, id);
                    // protectedByChannelAssignment is written without a namespace, unlike the
                    // other FDTChannel attributes around it.
                    writerChannelData.WriteAttributeString("protectedByChannelAssignment", protectedByChannelAssignment);
                    writerChannelData.WriteAttributeString("dataType", _NS_FDT_DATATYPES_SCHEMA, dataType);
                    writerChannelData.WriteAttributeString("signalType", _NS_FDT_DATATYPES_SCHEMA, signalType);
                    if (!String.IsNullOrEmpty(iecDataType))
                    {
                        // iecDataType is also written without a namespace when present.
                        writerChannelData.WriteAttributeString("iecDataType", iecDataType);
                    }
                    if (!String.IsNullOrEmpty(descriptor))
                    {
                        writerChannelData.WriteAttributeString("descriptor", _NS_FDT_DATATYPES_SCHEMA, descriptor);
                    }

                    // ModbusAccessData is written as a child of FDTChannel, so it must be opened
                    // before FDTChannel is closed at the second end element below.
                    writerChannelData.WriteStartElement("ModbusAccessData");
                    writerChannelData.WriteAttributeString("modbusDataTypes", modbusDataTypes);
                    writerChannelData.WriteAttributeString("address", address);
                    writerChannelData.WriteAttributeString("quantity", quantity);
                    if (!String.IsNullOrEmpty(bitPosition))
                    {
                        writerChannelData.WriteAttributeString("bitPosition", _NS_FDT_DATATYPES_SCHEMA, bitPosition);
                    }
                    if (!String.IsNullOrEmpty(bitOffset))
                    {
                        writerChannelData.WriteAttributeString("bitOffset", _NS_FDT_DATATYPES_SCHEMA, bitOffset);
                    }
                    if (!String.IsNullOrEmpty(readAccess))
                    {
                        writerChannelData.WriteAttributeString("readAccess", _NS_FDT_DATATYPES_SCHEMA, readAccess);
                    }
                    if (!String.IsNullOrEmpty(writeAccess))
                    {
                        writerChannelData.WriteAttributeString("writeAccess", _NS_FDT_DATATYPES_SCHEMA, writeAccess);
                    }

                    writerChannelData.WriteEndElement();
                    writerChannelData.WriteEndElement();
                    CommonTools.CloseBuffer(writerChannelData);
                    // Dictionary.Add throws on a duplicate id, and the catch then stops parsing.
                    // Since this Add comes first, the duplicate never reaches the basic
                    // dictionary.
                    result.Add(id, bufferChannelData.ToString());


                    //Costruzione channel data basic
                    string ps3BasicChannelData = "";
                    StringBuilder bufferBasicChannelData = new StringBuilder(ps3BasicChannelData);
                    XmlWriter writerBasicChannelData = CommonTools.CreateXmlWriter(true, bufferBasicChannelData);
                    const string XSD_GENERIC_CA_SCHEMA = "x-schema:FDTBasicChannelParameterSchema.xml";
                    CommonTools.StartBuffer(writerBasicChannelData
                                            , FDT_ROOT_ELT
                                            , XSD_GENERIC_CA_SCHEMA
                                            , dataTypeSchemaNS
                                        );
                    writerBasicChannelData.WriteStartElement("FDTChannelType");
                    writerBasicChannelData.WriteStartElement("VersionInformation", _NS_FDT_DATATYPES_SCHEMA);
                    writerBasicChannelData.WriteAttributeString("name", tag);
                    writerBasicChannelData.WriteEndElement();
                    writerBasicChannelData.WriteEndElement();

                    // The basic document repeats only the nodeId, tag and id of the full channel,
                    // with no Modbus access data.
                    writerBasicChannelData.WriteStartElement("FDTBasicChannel");
                    writerBasicChannelData.WriteAttributeString("nodeId", _NS_FDT_DATATYPES_SCHEMA, nodeId);
                    writerBasicChannelData.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, tag);
                    writerBasicChannelData.WriteAttributeString("id", _NS_FDT_DATATYPES_SCHEMA, id);
                    writerBasicChannelData.WriteEndElement();
                    CommonTools.CloseBuffer(writerBasicChannelData);
                    // Both dictionaries receive the same id for each fully parsed channel, so
                    // their keys match unless parsing stops between the two Adds.
                    basicProcessChannels.Add(id, bufferBasicChannelData.ToString());
                    
                }
            }
            catch (Exception)
            {
            }
            // Any exception during loading or parsing is swallowed. The result is then the
            // channels added before the failure, or an empty dictionary if loading failed.
            return result;           
        }

        /// <summary>
        /// Looks up the basic channel document by the id written as idref in
        /// AppendChannelReference. It returns an empty string for an unknown id.
        /// </summary>
        public string GetBasicChannelParameter(string channelId)
        {
            if (basicProcessChannels.ContainsKey(channelId))
            {
                return basicProcessChannels[channelId];
            }
            else
            {
                return String.Empty;
            }
                    
        }


        /// <summary>
        /// Returns the cached dictionary object itself, not a copy. It holds whatever the most
        /// recent successful parse produced, or null if there was none.
        /// </summary>
        public Dictionary<string, string> GetChannels()
        {
            return processChannels;
        }
        /// <summary>
        /// Turns an FDT bus information fragment into a PS3 MBAddress element, the reverse of
        /// AppendConnectionInfo: tcpAddress, tcpPort and slaveAddress become ipaddress, tcpport and
        /// unitid.
        /// </summary>
        public string ToPs3ConnectionInfo(XmlReader fdtConnectionInfo)
        {
            // The first Read must land on the element that carries fdt:busCategory. GetAttribute
            // matches that qualified name, so the input must use the "fdt" prefix.
            fdtConnectionInfo.Read();
            string busCategory = fdtConnectionInfo.GetAttribute("fdt:busCategory");
            // ReadToFollowing matches the qualified name, so the ModbusTCP element must use the
            // "mb" prefix, as AppendConnectionInfo writes it.
            fdtConnectionInfo.ReadToFollowing("mb:ModbusTCP");
            StringBuilder result = new StringBuilder();
            XmlWriter writer = CommonTools.CreateXmlWriter(true, result);
            // StartBuffer leaves MBAddress open, so protocolId and the copied attributes are all
            // written onto it.
            CommonTools.StartBuffer(writer, "MBAddress", null);
            writer.WriteAttributeString("protocolId", busCategory);
            Tools.Xml.Writing.CopyAnAttribute(fdtConnectionInfo, writer, "tcpAddress", "ipaddress");
            Tools.Xml.Writing.CopyAnAttribute(fdtConnectionInfo, writer, "tcpPort", "tcpport");
            Tools.Xml.Writing.CopyAnAttribute(fdtConnectionInfo, writer, "slaveAddress", "unitid");
            CommonTools.CloseBuffer(writer);
            return result.ToString();
        }
    }
}

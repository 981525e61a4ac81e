/*
 * Translates Modbus serial messages between two XML vocabularies: elements prefixed with "MB" on
 * the PS3 side, and FDT documents that use the Modbus communication, address and identification
 * schemas. The constructor fills a dictionary that maps element names to converter methods. The
 * two transaction entry points skip to the first start element, look its name up in that
 * dictionary and call the matching converter. Each converter reads attributes from the source
 * element and writes a renamed element into its own StringBuilder. Output bound for FDT is opened
 * with StartBuffer inside an FDT root that declares its namespaces and finished with CloseBuffer.
 * Output bound for PS3 is a bare element finished with Flush and Close. Connection, disconnection,
 * abort, connection-info and device-identification messages have their own dedicated methods.
 * Apart from the fields set in the constructor, calls share no state.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CommonTools.IO;
using TechnologicalKernel.Shared;
using Tools.Xml;

namespace TechnologicalKernel.Communication.Protocols
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    /// <summary>
    /// Implements IProtocolConvertor for one protocol id. Every public conversion works on the
    /// reader it is given and returns the converted XML as a string.
    /// </summary>
    internal class ModbusSerialConvertor : IProtocolConvertor
    {
        /// <summary>
        /// GetManagedProtocolId returns this value, and AppendConnectionInfo writes it as the
        /// busCategory attribute. The same text is also a folder name in the connect and disconnect
        /// schema paths.
        /// </summary>
        private const string protocolId = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string FDT_ROOT_ELT = "FDT";

        /// <summary>
        /// Each converter takes a reader that is on its element or before it, and returns the
        /// converted element as an XML string.
        /// </summary>
        private delegate string TransactionConvertor(XmlReader argument);

        private const string _NS_FDT_PREFIX = "fdt";
        private const string _NS_FDT_DATATYPES_SCHEMA = @"x-schema:FDTDataTypesSchema.xml";
        /// <summary>
        /// This prefix and namespace pair is passed to StartBuffer for every document bound for
        /// FDT, so that "fdt"-qualified attributes such as systemTag have a declared prefix.
        /// </summary>
        KeyValuePair<string, string> dataTypeSchemaNS = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);

        private const string O_MBDEVICE_SCHEMA = @"x-schema:FDTModbusDeviceTypeIdentSchema.xml";
        private const string O_DEVICE_TYPE_IDENT_NS = @"x-schema:DTMDeviceTypeIdentSchema.xml";
        private const string O_MBDEVICE_PREFIX = "mbdevice";

        private const string O_MBIDENT_SCHEMA = @"x-schema:FDTModbusIdentSchema.xml";
        private const string O_MBADRESS_SCHEMA = @"x-schema:FDTModbusAddressSchema.xml";
        private const string O_MBCOM_SCHEMA = @"x-schema:FDTModbusCommunicationSchema.xml";

        private const string O_MBIDENT_PREFIX = "mbident";
        private const string O_MBADRESS_PREFIX = "mb";
        /// <summary>
        /// Declares the "mb" prefix for the Modbus address schema in the FDT root. The ModbusSerial
        /// element in connect requests is written in this namespace.
        /// </summary>
        KeyValuePair<string, string> addressSchemaNS = new KeyValuePair<string, string>(O_MBADRESS_PREFIX, O_MBADRESS_SCHEMA);

        /// <summary>
        /// Keys are element names exactly as XmlReader.Name reports them, so a prefixed element
        /// would not match. A name with no entry throws KeyNotFoundException at lookup.
        /// </summary>
        Dictionary<string, TransactionConvertor> transactionConvertors;

        private readonly FilesManager filesManager;

        /// <summary>
        /// Written as the systemTag attribute of each ConnectRequest that this instance builds.
        /// </summary>
        private readonly string systemTag;
        ModbusSerialProtocol protocol;

        #region Constructor
        public ModbusSerialConvertor(ModbusSerialProtocol protocol, FilesManager filesManager, string systemTag)
        {
            this.filesManager = filesManager;
            this.systemTag = systemTag;
            this.protocol = protocol;

            //Transaction convertors
            transactionConvertors = new Dictionary<string, TransactionConvertor>();
            // Request keys start with "MB" and response keys end with "Rsp". The names never
            // collide, so one dictionary serves both directions. Adding a duplicate key here would
            // throw ArgumentException in the constructor.
            transactionConvertors.Add("MBReadHoldingRegistersRequest", ToReadHoldingRegistersReq);
            transactionConvertors.Add("ReadHoldingRegistersRsp", ToReadHoldingRegistersRes);
            transactionConvertors.Add("MBWriteSingleRegisterRequest", ToWriteSingleRegisterReq);
            transactionConvertors.Add("WriteSingleRegisterRsp", ToWriteSingleRegisterRes);
            transactionConvertors.Add("MBWriteMultipleRegistersRequest", ToWriteMultipleRegistersReq);
            transactionConvertors.Add("WriteMultipleRegistersRsp", ToWriteMultipleRegistersRes);
            transactionConvertors.Add("MBReadDeviceIdentificationRequest", ToDeviceIdentificationReq);
            transactionConvertors.Add("ReadDeviceIdentificationRsp", ToDeviceIdentificationRes);
            transactionConvertors.Add("MBPrivateRequest", ToPrivateRequestReq);
            transactionConvertors.Add("PrivateModbusRsp", ToPrivateRequestRes);
            transactionConvertors.Add("MBDiagnosticsRequest", ToDiagnosticReq);
            transactionConvertors.Add("DiagnosticsRsp", ToDiagnosticRes);
            // An FDT exception reply is dispatched through ToPs3TransactionResponse like any other
            // response and becomes an MBErrorResponse.
            transactionConvertors.Add("ModbusExceptionRsp", ToModbusError);
        }
        #endregion

        /// <summary>
        /// Builds an FDT DeviceIdentifications document from a GetSupportedDevicesByModbusRet
        /// message. The reader is created against that message's XSD. VendorName, ProductCode and
        /// MajorMinorRevision are searched for in that order. ReadToFollowing only moves forward,
        /// so they must appear in that order in the input. If one is missing, the reader ends at
        /// end of file, its LocalName is empty and the matching Build method throws XmlException.
        /// </summary>
        public string FromPS3DeviceIdentificationToFdt(string fromPS3DeviceIdentificationToFdt)
        {
            var mbDeviceNS = new KeyValuePair<string, string>(O_MBDEVICE_PREFIX, O_MBDEVICE_SCHEMA);
            var mbIdentNS = new KeyValuePair<string, string>(O_MBIDENT_PREFIX, O_MBIDENT_SCHEMA);

            StringBuilder outputSb = new StringBuilder();

            XmlReader inputReader = CommonTools.CreateXmlReader(filesManager, fromPS3DeviceIdentificationToFdt,
																					true, true, true,
							Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetSupportedDevicesByModbusRet.xsd"));

            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            // Without this element nothing is written and the method throws instead of returning a
            // partial document.
            bool foundNode = inputReader.ReadToFollowing("GetSupportedDevicesByModbusRet");
            if (foundNode)
            {
                // The default namespace of the root is the device type identification schema. The
                // datatypes, Modbus device and Modbus identification prefixes are declared on the
                // root.
                CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_DEVICE_TYPE_IDENT_NS,
                    dataTypeSchemaNS, mbDeviceNS, mbIdentNS);

                outputWriter.WriteStartElement("DeviceIdentifications", O_MBDEVICE_SCHEMA);
                outputWriter.WriteStartElement("DeviceIdentification", O_MBDEVICE_SCHEMA);

                // The support-level attribute goes in the identification namespace, while its
                // element is in the Modbus device namespace.
                outputWriter.WriteAttributeString("idDTMSupportLevel", O_MBIDENT_SCHEMA, "specificSupport");

                // Protocol name and protocol version are constant entries. They are written before
                // any input value is read.
                this.BuildBusProtocolNode(outputWriter);
                this.BuildProtocolVersion(outputWriter);

                inputReader.ReadToFollowing("VendorName");
                this.BuildManufacturer(outputWriter, inputReader);

                inputReader.ReadToFollowing("ProductCode");
                this.BuildProductCode(outputWriter, inputReader);

                inputReader.ReadToFollowing("MajorMinorRevision");
                this.BuildSoftwareRevision(outputWriter, inputReader);

                // The first call closes DeviceIdentification and the second closes
                // DeviceIdentifications. CloseBuffer then finishes the FDT root.
                outputWriter.WriteEndElement();
                outputWriter.WriteEndElement();
            }
            else
            {
                throw new XmlException("Cannot find the 'GetSupportedDevicesByModbusRet' element.");
            }

            CommonTools.CloseBuffer(outputWriter);

            return outputSb.ToString();
        }

        /// <summary>
        /// Writes one empty element that carries a single namespaced attribute. For example,
        /// BuildBusProtocolNode produces IdBusProtocol with protocolName="protocol_Modbus".
        /// </summary>
        private void WriteOneElementWithOneAttribute(XmlWriter outputWriter, string elementName, string elementNs, string attributeName, string attributNs, string attributeValue)
        {
            outputWriter.WriteStartElement(elementName, elementNs);
            outputWriter.WriteAttributeString(attributeName, attributNs, attributeValue);
            outputWriter.WriteEndElement();
        }

        private void BuildBusProtocolNode(XmlWriter outputWriter)
        {
            this.WriteOneElementWithOneAttribute(outputWriter, "IdBusProtocol", O_MBDEVICE_SCHEMA, "protocolName", O_MBIDENT_SCHEMA, "protocol_Modbus");
        }

        private void BuildProtocolVersion(XmlWriter outputWriter)
        {
            this.WriteOneElementWithOneAttribute(outputWriter, "IdBusProtocolVersion", O_MBDEVICE_SCHEMA, "protocolVersion", O_MBIDENT_SCHEMA, "1.1a");
        }

        /// <summary>
        /// Precondition: the reader is on VendorName. Read() moves to the node that follows the
        /// start tag. If that node is neither Value nor RegExpr, no IdManufacturer element is
        /// written and no error is raised.
        /// </summary>
        private void BuildManufacturer(XmlWriter outputWriter, XmlReader inputReader)
        {
            if (inputReader.LocalName != "VendorName")
            {
                throw new XmlException("The inputReader parameter must be positionned on the 'VendorName' element.");
            }

            inputReader.Read(); // Pass at VendorName
            if (inputReader.Name == "Value")
            {
                // ReadElementContentAsString returns the text and moves past the Value end tag.
                // The later ReadToFollowing for ProductCode therefore starts from there.
                string vendorName = inputReader.ReadElementContentAsString();
                this.WriteOneElementWithOneAttribute(outputWriter, "IdManufacturer", O_MBDEVICE_SCHEMA, "vendorName", O_MBIDENT_SCHEMA, vendorName);
            }
            else if (inputReader.Name == "RegExpr")
            {
                // A pattern is written as an IdManufacturer element that wraps a copied RegExpr,
                // instead of a vendorName attribute.
                outputWriter.WriteStartElement("IdManufacturer", O_MBDEVICE_SCHEMA);
                this.CopyMBRegExpr(inputReader, outputWriter);
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Same pattern as BuildManufacturer, for the ProductCode input and the IdTypeID output. A
        /// Value child becomes a productCode attribute, and a RegExpr child is copied into
        /// IdTypeID.
        /// </summary>
        private void BuildProductCode(XmlWriter outputWriter, XmlReader inputReader)
        {
            if (inputReader.LocalName != "ProductCode")
            {
                throw new XmlException("The inputReader parameter must be positionned on the 'ProductCode' element.");
            }

            inputReader.Read(); // Pass at ProductCode
            if (inputReader.LocalName == "Value")
            {
                string productCode = inputReader.ReadElementContentAsString();
                this.WriteOneElementWithOneAttribute(outputWriter, "IdTypeID", O_MBDEVICE_SCHEMA, "productCode", O_MBIDENT_SCHEMA, productCode);
            }
            else if (inputReader.LocalName == "RegExpr")
            {
                outputWriter.WriteStartElement("IdTypeID", O_MBDEVICE_SCHEMA);
                this.CopyMBRegExpr(inputReader, outputWriter);
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Same pattern for MajorMinorRevision, which becomes IdSoftwareRevision with a
        /// majorMinorRevision attribute or a copied RegExpr.
        /// </summary>
        private void BuildSoftwareRevision(XmlWriter outputWriter, XmlReader inputReader)
        {
            if (inputReader.LocalName != "MajorMinorRevision")
            {
                throw new XmlException("The inputReader parameter must be positionned on the 'MajorMinorRevision' element.");
            }

            inputReader.Read(); //Pass at MajorMinorRevision
            if (inputReader.LocalName == "Value")
            {
                string softRevision = inputReader.ReadElementContentAsString();
                this.WriteOneElementWithOneAttribute(outputWriter, "IdSoftwareRevision", O_MBDEVICE_SCHEMA, "majorMinorRevision", O_MBIDENT_SCHEMA, softRevision);
            }
            else if (inputReader.LocalName == "RegExpr")
            {
                outputWriter.WriteStartElement("IdSoftwareRevision", O_MBDEVICE_SCHEMA);
                this.CopyMBRegExpr(inputReader, outputWriter);
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Re-creates RegExpr in the identification namespace and carries over only match and
        /// nomatch, each when present. The reader is not advanced, so the next ReadToFollowing
        /// continues from inside or after this element.
        /// </summary>
        private void CopyMBRegExpr(XmlReader source, XmlWriter destination)
        {
            if (source.Name != "RegExpr")
            {
                throw new XmlException("Source must be positionned on the 'RegExpr' element.");
            }

            destination.WriteStartElement("RegExpr", O_MBIDENT_SCHEMA);
            CommonTools.CopyAnAttributeIfExists(source, destination, "match", "match");
            CommonTools.CopyAnAttributeIfExists(source, destination, "nomatch", "nomatch");
            destination.WriteEndElement();
        }

        #region Implementation of IProtocolConvertor
        public string GetManagedProtocolId()
        {
            return protocolId;
        }

        /// <summary>
        /// Converts MBConnectRequest into an FDT ConnectRequest. It carries the instance's
        /// systemTag and the request's address attribute as the ModbusSerial slaveAddress.
        /// </summary>
        public string ToFdtConnectionRequest(XmlReader ps3ComRequest)
        {
            string xsdPath = Path.Combine(
                                                filesManager.DataFolderAbsolutePath,
                                                @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/59629a40-285f-11db-a98b-0800200c9a66/MBConnectRequest.xsd");
            // The schema path is added to the reader's settings only when DataFolderZipped is
            // false and the reader exposes settings.
            if (!filesManager.DataFolderZipped && ps3ComRequest.Settings != null)
            {
                ps3ComRequest.Settings.Schemas.Add(null, xsdPath);
            }

            // If the reader is already on MBConnectRequest it is not moved. Otherwise it searches
            // forward. If the element is absent, GetAttribute returns null and slaveAddress is
            // written with an empty value.
            if (ps3ComRequest.Name != "MBConnectRequest")
            {
                ps3ComRequest.ReadToFollowing("MBConnectRequest");
            }
            string slaveAddress = ps3ComRequest.GetAttribute("address");

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
                dataTypeSchemaNS, addressSchemaNS);

            outputWriter.WriteStartElement("ConnectRequest");
            // The attribute uses the datatypes namespace, which matches the "fdt" pair given to
            // StartBuffer above.
            outputWriter.WriteAttributeString("systemTag", _NS_FDT_DATATYPES_SCHEMA, systemTag);
            outputWriter.WriteStartElement("ModbusSerial", O_MBADRESS_SCHEMA);
            outputWriter.WriteAttributeString("slaveAddress", slaveAddress);
            outputWriter.WriteEndElement(); // ModbusSerial
            outputWriter.WriteEndElement(); // connectRequest

            CommonTools.CloseBuffer(outputWriter);

            return outputSb.ToString();
        }

        /// <summary>
        /// Converts an FDT ConnectResponse into MBConnectResponse, renaming communicationReference
        /// to connectionId. If there is no ConnectResponse, it returns an empty string instead of
        /// throwing.
        /// </summary>
        public string ToPs3ConnectionResponse(XmlReader fdtComResponse)
        {
            string outputResponse;

            bool found = fdtComResponse.ReadToFollowing("ConnectResponse");

            if (!found)
            {
                outputResponse = "";
            }
            else
            {
                string communicationReference = fdtComResponse.GetAttribute("communicationReference");

                StringBuilder outputSb = new StringBuilder();
                XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);
                outputWriter.WriteStartElement("MBConnectResponse");
                outputWriter.WriteAttributeString("connectionId", communicationReference);
                outputWriter.WriteEndElement();
                // Flush and Close push buffered output into the StringBuilder before it is read.
                // This output has no FDT root wrapper.
                outputWriter.Flush();
                outputWriter.Close();
                outputResponse = outputSb.ToString();
            }

            return outputResponse;
        }

        /// <summary>
        /// Dispatches a PS3 transaction request. IsStartElement first moves past whitespace,
        /// comments and declarations, so the loop usually ends on the first element without running
        /// its body. If the input ends first, Name is empty and the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public string ToFdtTransactionRequest(XmlReader ps3ComRequest)
        {
            for (bool isOk = true;
                        !ps3ComRequest.IsStartElement() && isOk;
                        isOk = ps3ComRequest.Read())
            {
            }

            string transactionRequestName = ps3ComRequest.Name;
            return transactionConvertors[transactionRequestName](ps3ComRequest);
        }

        /// <summary>
        /// Dispatches an FDT transaction response. ReadStartElement consumes the root start tag and
        /// throws XmlException if the current content is not an element. The loop then stops on the
        /// first child element. For example, with an FDT root that holds one
        /// WriteSingleRegisterRsp, the reader ends on WriteSingleRegisterRsp and that name selects
        /// ToWriteSingleRegisterRes.
        /// </summary>
        public string ToPs3TransactionResponse(XmlReader fdtComResponse)
        {
            bool isOk = true;
            fdtComResponse.ReadStartElement();

            for (; !fdtComResponse.IsStartElement() && isOk; isOk = fdtComResponse.Read())
            { }

            string transactionResponseName = fdtComResponse.Name;

            return transactionConvertors[transactionResponseName](fdtComResponse);
        }

        /// <summary>
        /// Writes a BusInformation fragment into the caller's writer, with no root and no Flush.
        /// The address attribute of MBAddress appears twice: once on SlaveAddress and once on the
        /// Modbus-specific ModbusSerial. This is the same shape as the sample in
        /// ToPs3ConnectionInfo.
        /// </summary>
        public void AppendConnectionInfo(XmlWriter outputWriter, XmlReader ps3Information)
        {
            ps3Information.ReadToFollowing("MBAddress");

            string address = ps3Information.GetAttribute("address");

            outputWriter.WriteStartElement("BusInformation");
            outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, protocolId);

            outputWriter.WriteStartElement("SlaveAddress");
            outputWriter.WriteAttributeString("slaveAddress", address);
            outputWriter.WriteEndElement(); // SlaveAddress

            outputWriter.WriteStartElement("UserDefinedBus");
            // Declares xmlns:mb on UserDefinedBus so that the ModbusSerial element below is
            // written with the "mb" prefix.
            outputWriter.WriteAttributeString("xmlns", O_MBADRESS_PREFIX, null, O_MBADRESS_SCHEMA);

            outputWriter.WriteStartElement("ModbusSerial", O_MBADRESS_SCHEMA);
            outputWriter.WriteAttributeString("slaveAddress", address);
            outputWriter.WriteEndElement(); // ModbusSerial

            outputWriter.WriteEndElement(); // UserDefinedBus

            outputWriter.WriteEndElement(); // BusInformation
        }

        /// <summary>
        /// This protocol has no process channels. The channel members return false, do nothing, or
        /// return empty values.
        /// </summary>
        public bool SupportsProcessChannel()
        {
            return false;
        }

        public void AppendChannelReference(XmlWriter writer)
        {
            // unused
        }

        public Dictionary<string, string> GetChannels()
        {
            return new Dictionary<string, string>();
        }

        public string GetBasicChannelParameter(string channelId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Converts FDT connection info into an MBAddress element with protocolId and address
        /// attributes. In the sample, slaveAddress 79 becomes address="79".
        /// </summary>
        public string ToPs3ConnectionInfo(XmlReader fdtConnectionInfo)
        {
            /*
             * <?xml version="1.0" encoding="UTF-8"?>
             * <FDT xmlns="x-schema:ConnectInfoSchema.xml" xmlns:fdt="x-schema:FDTDataTypesSchema.xml">
             *   <fdt:BusInformation fdt:busCategory="59629a40-285f-11db-a98b-0800200c9a66">
             *     <fdt:SlaveAddress slaveAddress="79"/>
             *     <mb:UserDefinedBus xmlns:mb="x-schema:FDTModbusAddressSchema.xml">
             *       <mb:ModbusSerial slaveAddress="79"/>
             *     </mb:UserDefinedBus>
             *   </fdt:BusInformation>
             * </FDT>
             */
            fdtConnectionInfo.Read(); //FDT
            // GetAttribute is given the qualified name and reads from the node reached after that
            // single Read().
            string protocolType = fdtConnectionInfo.GetAttribute("fdt:busCategory");
            // Matches on the qualified name, so the input must use the "mb" prefix for
            // ModbusSerial.
            fdtConnectionInfo.ReadToFollowing("mb:ModbusSerial");

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, "MBAddress", null);

              // No other element is open at this point, so the attributes land on the element that
              // StartBuffer opened.
              outputWriter.WriteAttributeString("protocolId", protocolType);
              Tools.Xml.Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter,
                            "slaveAddress", "address");

            CommonTools.CloseBuffer(outputWriter);

            return outputSb.ToString();
        }

        /// <summary>
        /// Converts MBDisconnectRequest into an FDT DisconnectRequest, renaming connectionId to
        /// communicationReference. Schema registration and the forward search follow
        /// ToFdtConnectionRequest.
        /// </summary>
        public string ToFdtDisconnectionRequest(XmlReader ps3DisconnectRequest)
        {
            string xsdPath = Path.Combine(
                                                filesManager.DataFolderAbsolutePath,
                                                @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/59629a40-285f-11db-a98b-0800200c9a66/MBDisconnectRequest.xsd");
            if (!filesManager.DataFolderZipped && ps3DisconnectRequest.Settings != null)
            {
                ps3DisconnectRequest.Settings.Schemas.Add(null, xsdPath);
            }

            if (ps3DisconnectRequest.Name != "MBDisconnectRequest")
            {
                ps3DisconnectRequest.ReadToFollowing("MBDisconnectRequest");
            }
            string dtmCommunicationReference = ps3DisconnectRequest.GetAttribute("connectionId");

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
                dataTypeSchemaNS, addressSchemaNS);

            outputWriter.WriteStartElement("DisconnectRequest");
            outputWriter.WriteAttributeString("communicationReference", dtmCommunicationReference);
            outputWriter.WriteEndElement(); // DisconnectRequest

            CommonTools.CloseBuffer(outputWriter);

            return outputSb.ToString();
        }

        /// <summary>
        /// Converts DisconnectResponse into MBDisconnectResponse. Unlike the connect response, a
        /// missing element does not give an empty string. GetAttribute returns null, and
        /// connectionId is written with an empty value.
        /// </summary>
        public string ToPs3DisconnectionResponse(XmlReader fdtComResponse)
        {
            if (fdtComResponse.Name != "DisconnectResponse")
            {
                fdtComResponse.ReadToFollowing("DisconnectResponse");
            }
            string communicationReference = fdtComResponse.GetAttribute("communicationReference");

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);
            outputWriter.WriteStartElement("MBDisconnectResponse");
            outputWriter.WriteAttributeString("connectionId", communicationReference);
            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }

        /// <summary>
        /// Builds an Abort root in the communication namespace that carries the connectionId as
        /// communicationReference.
        /// </summary>
        public string ToAbortRequest(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBAbortRequest")
            {
                ps3Request.ReadToFollowing("MBAbortRequest");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, "Abort", O_MBCOM_SCHEMA);

            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "connectionId", "communicationReference");

            // No explicit end element is written here. Close ends the still-open Abort element
            // before the text is read.
            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }
        #endregion

        #region  Transaction convertor
        /// <summary>
        /// Converts MBReadHoldingRegistersRequest into an FDT ReadHoldingRegistersReq. startAddress
        /// and quantity keep their names, and connectionId becomes communicationReference. The
        /// reader and the writer are independent, so attributes can be read before StartBuffer
        /// writes anything.
        /// </summary>
        private string ToReadHoldingRegistersReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBReadHoldingRegistersRequest")
            {
                ps3Request.ReadToFollowing("MBReadHoldingRegistersRequest");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            string startAddress = ps3Request.GetAttribute("startAddress");
            string quantity = ps3Request.GetAttribute("quantity");
            string communicationReference = ps3Request.GetAttribute("connectionId");

            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
                dataTypeSchemaNS, addressSchemaNS);

            outputWriter.WriteStartElement("ReadHoldingRegistersReq");
            outputWriter.WriteAttributeString("communicationReference", communicationReference);
            outputWriter.WriteAttributeString("startAddress", startAddress);
            outputWriter.WriteAttributeString("quantity", quantity);
            outputWriter.WriteEndElement(); //ReadHoldingRegistersReq

            CommonTools.CloseBuffer(outputWriter);
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts ReadHoldingRegistersRsp into MBReadHoldingRegistersResponse.
        /// communicationReference becomes connectionId and registerValues becomes value. There is
        /// no FDT root, and Close replaces CloseBuffer.
        /// </summary>
        private string ToReadHoldingRegistersRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "ReadHoldingRegistersRsp")
            {
                fdtResponse.ReadToFollowing("ReadHoldingRegistersRsp");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            outputWriter.WriteStartElement("MBReadHoldingRegistersResponse");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "communicationReference", "connectionId");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "registerValues", "value");
            outputWriter.WriteEndElement(); // MBReadHoldingRegistersResponse

            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts MBWriteSingleRegisterRequest. communicationId becomes communicationReference,
        /// address becomes outputAddress and value becomes singleRegister.
        /// </summary>
        private string ToWriteSingleRegisterReq(XmlReader ps3request)
        {
            if (ps3request.Name != "MBWriteSingleRegisterRequest")
            {
                ps3request.ReadToFollowing("MBWriteSingleRegisterRequest");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
                dataTypeSchemaNS, addressSchemaNS);

            outputWriter.WriteStartElement("WriteSingleRegisterReq");

            CommonTools.CopyAnAttribute(ps3request, outputWriter, "communicationId", "communicationReference");
            CommonTools.CopyAnAttribute(ps3request, outputWriter, "address", "outputAddress");
            CommonTools.CopyAnAttribute(ps3request, outputWriter, "value", "singleRegister");

            outputWriter.WriteEndElement(); //WriteSingleRegisterReq

            CommonTools.CloseBuffer(outputWriter);
            return outputSb.ToString();
        }

        /// <summary>
        /// The write reply carries only the reference, written back as communicationId.
        /// </summary>
        private string ToWriteSingleRegisterRes(XmlReader fdtResult)
        {
            if (fdtResult.Name != "WriteSingleRegisterRsp")
            {
                fdtResult.ReadToFollowing("WriteSingleRegisterRsp");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            outputWriter.WriteStartElement("MBWriteSingleRegisterResponse");
            CommonTools.CopyAnAttribute(fdtResult, outputWriter,
                "communicationReference", "communicationId");
            outputWriter.WriteEndElement(); // MBWriteSingleRegisterResponse

            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts MBWriteMultipleRegistersRequest. communicationId becomes
        /// communicationReference, startAddress becomes outputAddress and value becomes
        /// registerValues.
        /// </summary>
        private string ToWriteMultipleRegistersReq(XmlReader ps3request)
        {
            if (ps3request.Name != "MBWriteMultipleRegistersRequest")
            {
                ps3request.ReadToFollowing("MBWriteMultipleRegistersRequest");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
                dataTypeSchemaNS, addressSchemaNS);

            outputWriter.WriteStartElement("WriteMultipleRegistersReq");

            CommonTools.CopyAnAttribute(ps3request, outputWriter, "communicationId", "communicationReference");
            CommonTools.CopyAnAttribute(ps3request, outputWriter, "startAddress", "outputAddress");
            CommonTools.CopyAnAttribute(ps3request, outputWriter, "value", "registerValues");

            outputWriter.WriteEndElement(); //WriteMultipleRegistersReq

            CommonTools.CloseBuffer(outputWriter);
            return outputSb.ToString();
        }

        /// <summary>
        /// The write reply for multiple registers carries only the reference, written back as
        /// communicationId.
        /// </summary>
        private string ToWriteMultipleRegistersRes(XmlReader fdtResult)
        {
            if (fdtResult.Name != "WriteMultipleRegistersRsp")
            {
                fdtResult.ReadToFollowing("WriteMultipleRegistersRsp");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            outputWriter.WriteStartElement("MBWriteMultipleRegistersResponse");
            CommonTools.CopyAnAttribute(fdtResult, outputWriter,
                "communicationReference", "communicationId");
            outputWriter.WriteEndElement(); // MBWriteMultipleRegistersResponse

            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts MBReadDeviceIdentificationRequest. connectionId becomes communicationReference,
        /// readDeviceCode becomes readDeviceIdCode, and objectId keeps its name.
        /// </summary>
        private string ToDeviceIdentificationReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBReadDeviceIdentificationRequest")
            {
                ps3Request.ReadToFollowing("MBReadDeviceIdentificationRequest");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
                dataTypeSchemaNS, addressSchemaNS);

            outputWriter.WriteStartElement("ReadDeviceIdentificationReq");

            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "connectionId", "communicationReference");
            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "readDeviceCode", "readDeviceIdCode");
            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "objectId", "objectId");

            outputWriter.WriteEndElement(); //ReadDeviceIdentificationReq

            CommonTools.CloseBuffer(outputWriter);
            return outputSb.ToString();
        }

        /// <summary>
        /// Copies the header attributes of the response first, because the Read loop below moves
        /// the reader off the response element. communicationReference becomes connectionId, and
        /// the other attributes keep their names.
        /// </summary>
        private string ToDeviceIdentificationRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "ReadDeviceIdentificationRsp")
            {
                fdtResponse.ReadToFollowing("ReadDeviceIdentificationRsp");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            outputWriter.WriteStartElement("MBReadDeviceIdentificationResponse");

            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "communicationReference", "connectionId");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "readDeviceIdCode", "readDeviceIdCode");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "conformityLevel", "conformityLevel");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "moreFollows", "moreFollows");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "nextObjectId", "nextObjectId");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "numberOfObjects", "numberOfObjects");

            // The loop reads to the end of the input, not just to the end of the response element.
            // Every IdentificationObject start tag it meets, empty or not, becomes a child
            // element. For example, objects with objectId 0 and 1 give two children in that order.
            while (fdtResponse.Read())
            {
                if (fdtResponse.Name == "IdentificationObject" && fdtResponse.IsStartElement())
                {
                    outputWriter.WriteStartElement("IdentificationObject");

                    CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                        "objectId", "objectId");
                    CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                        "objectValue", "objectValue");

                    outputWriter.WriteEndElement(); // IdentificationObject
                }
            }

            outputWriter.WriteEndElement(); // MBReadDeviceIdentificationResponse

            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts MBPrivateRequest into PrivateModbusReq. connectionId becomes
        /// communicationReference and privateRequest keeps its name.
        /// </summary>
        private string ToPrivateRequestReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBPrivateRequest")
            {
                ps3Request.ReadToFollowing("MBPrivateRequest");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
                dataTypeSchemaNS, addressSchemaNS);

            outputWriter.WriteStartElement("PrivateModbusReq");

            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "connectionId", "communicationReference");
            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "privateRequest", "privateRequest");

            outputWriter.WriteEndElement(); //PrivateModbusReq

            CommonTools.CloseBuffer(outputWriter);
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts PrivateModbusRsp into MBPrivateResponse. communicationReference becomes
        /// connectionId and privateResponse keeps its name.
        /// </summary>
        private string ToPrivateRequestRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "PrivateModbusRsp")
            {
                fdtResponse.ReadToFollowing("PrivateModbusRsp");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            outputWriter.WriteStartElement("MBPrivateResponse");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "communicationReference", "connectionId");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "privateResponse", "privateResponse");
            outputWriter.WriteEndElement(); // MBPrivateResponse

            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts MBDiagnosticsRequest. communicationId becomes communicationReference,
        /// subFunction becomes diagnosticsSubFct and data becomes diagnosticsData.
        /// </summary>
        private string ToDiagnosticReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "MBDiagnosticsRequest")
            {
                ps3Request.ReadToFollowing("MBDiagnosticsRequest");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, O_MBCOM_SCHEMA,
                dataTypeSchemaNS, addressSchemaNS);

            outputWriter.WriteStartElement("DiagnosticsReq");

            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "communicationId", "communicationReference");
            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "subFunction", "diagnosticsSubFct");
            CommonTools.CopyAnAttribute(ps3Request, outputWriter, "data", "diagnosticsData");

            outputWriter.WriteEndElement(); //DiagnosticsReq

            CommonTools.CloseBuffer(outputWriter);
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts DiagnosticsRsp into MBDiagnosticsResponse, reversing the request names.
        /// diagnosticsData is copied only when present, so a reply without data produces no data
        /// attribute.
        /// </summary>
        private string ToDiagnosticRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "DiagnosticsRsp")
            {
                fdtResponse.ReadToFollowing("DiagnosticsRsp");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            outputWriter.WriteStartElement("MBDiagnosticsResponse");

            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "communicationReference", "communicationId");
            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "diagnosticsSubFct", "subFunction");
            CommonTools.CopyAnAttributeIfExists(fdtResponse, outputWriter,
                "diagnosticsData", "data");

            outputWriter.WriteEndElement(); // MBDiagnosticsResponse

            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }

        /// <summary>
        /// Converts ModbusExceptionRsp into MBErrorResponse. Only modbusExceptionCode is carried
        /// over, so the result holds no connection reference.
        /// </summary>
        private string ToModbusError(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "ModbusExceptionRsp")
            {
                fdtResponse.ReadToFollowing("ModbusExceptionRsp");
            }

            StringBuilder outputSb = new StringBuilder();
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, outputSb);

            outputWriter.WriteStartElement("MBErrorResponse");

            CommonTools.CopyAnAttribute(fdtResponse, outputWriter,
                "modbusExceptionCode", "modbusExceptionCode");

            outputWriter.WriteEndElement(); // MBErrorResponse

            outputWriter.Flush();
            outputWriter.Close();
            return outputSb.ToString();
        }
        #endregion
    }
}

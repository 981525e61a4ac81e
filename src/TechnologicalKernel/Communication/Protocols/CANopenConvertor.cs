/*
 * Translates between PS3-side CAN XML messages and FDT CANopen XML documents in both directions.
 * It covers device identification, connect, disconnect, abort, SDO download and upload
 * transactions, and bus connection information. Each conversion reads the incoming XmlReader
 * forward-only, writes a new document into a StringBuilder through an XmlWriter and returns the
 * text. Transaction messages are routed by their first element name through the delegate map built
 * in the constructor. Connection info comes from the EDS held by the CANopenProtocol.
 * AppendNetworkManagement stores the PS3 node id in lastNodeId before the PDO and parameter
 * writers read EDS defaults with it, and the process-channel methods reuse that node id and share
 * the processChannels map through the parsed flag.
 */
using EDSParser;
using EDSParser.EDS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CommonTools.IO;
using Tools;
using Tools.Xml;
using TechnologicalKernel.Shared;

namespace TechnologicalKernel.Communication.Protocols
{
	/// <summary>
	/// Implements IProtocolConvertor for the CANopen bus category given by protocolId. One instance
	/// keeps per-device state (lastNodeId, processChannels, parsed) between calls, so its output
	/// reflects whichever node id was set last.
	/// </summary>
	internal class CANopenConvertor : IProtocolConvertor
	{
		/// <summary>
		/// Converts one transaction message whose reader sits on or before its element, and returns
		/// the converted XML text.
		/// </summary>
		private delegate string TransactionConvertor(XmlReader argument);
		/// <summary>
		/// Keyed by element name. It holds both PS3 request names and FDT response names, so one
		/// map serves ToFdtTransactionRequest and ToPs3TransactionResponse; a name that is not a
		/// key makes the indexer throw KeyNotFoundException.
		/// </summary>
		private Dictionary<string, TransactionConvertor> transactionConvertors;

		/// <summary>
		/// Bus category written into the busCategory attributes and returned by
		/// GetManagedProtocolId; the same value appears as a folder name in the schema paths below.
		/// </summary>
		private const string protocolId = "5acf9421-8950-4d76-845d-0dba019a4944";
        private const string FDT_ROOT_ELT = "FDT";
        private const string _NS_FDT_PREFIX = "fdt";
        private const string _NS_FDT_DATATYPES_SCHEMA = "x-schema:FDTDataTypesSchema.xml";
        private const string O_CODEVICE_SCHEMA = "x-schema:FDTCANopenIdentSchema.xml";
		private const string O_DEVICE_TYPE_IDENT_NS = "x-schema:DTMDeviceTypeIdentSchema.xml";
        private const string O_CODEVICE_PREFIX = "canopenident";
        private const string O_COCOM_SCHEMA = "x-schema:FDTCANopenCommunicationSchema.xml";
        private const string O_COIDENT_PREFIX = "canopenident";
        private const string XMLNS_ATT = "xmlns";
        private const string O_CANOPEN_PARAM_PREFIX = "cop";
        private const string O_CANOPEN_PARAM_SCHEMA = "x-schema:FDTCANopenParameterSchema.xml";
		/// <summary>
		/// Namespace pair for the FDT data types schema, passed to the StartBuffer calls that open
		/// an FDT root and used for the fdt-namespaced attributes and elements below.
		/// </summary>
		private readonly KeyValuePair<string, string> dataTypeSchemaNS = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
		/// <summary>
		/// Supplies the data folder path and whether that folder is zipped, which decide where the
		/// XSD files are looked up.
		/// </summary>
		private readonly FilesManager filesManager;
		private readonly string systemTag;
		private CANopenProtocol protocol = null;
		/// <summary>
		/// Node id used whenever EDS objects are asked for attribute values. It starts at 1 and is
		/// replaced by AppendNetworkManagement with the nodeId read from the PS3 information, so
		/// lookups made before the first AppendConnectionInfo use node 1.
		/// </summary>
		private uint lastNodeId = 1;
		/// <summary>
		/// Process channel map filled by the EDS parser. It is null until SupportsProcessChannel or
		/// AppendChannelReference runs, and GetChannels hands it out as is.
		/// </summary>
		private Dictionary<string, string> processChannels = null;
		/// <summary>
		/// Set by ParseProcessChannel so the next AppendChannelReference reuses its map instead of
		/// parsing again; AppendChannelReference clears it afterwards.
		/// </summary>
		private bool parsed = false;

        /// <summary>
        /// Takes the protocol that supplies the current EDS and live parameter values; the four
        /// transaction convertors are registered here under the element names they handle.
        /// </summary>
        public CANopenConvertor(CANopenProtocol protocol, FilesManager filesManager, string systemTag)
		{
			this.filesManager = filesManager;
			this.systemTag = systemTag;
			this.protocol = protocol;
			// The keys must match the element names that the transaction methods stop on before
			// the lookup.
			transactionConvertors = new Dictionary<string, TransactionConvertor>();
			transactionConvertors.Add("CANSDODownloadRequest", ToSdoDownloadReq);
			transactionConvertors.Add("SDODownloadResponse", ToSdoDownloadRes);
			transactionConvertors.Add("CANSDOUploadRequest", ToSdoUploadReq);
			transactionConvertors.Add("SDOUploadResponse", ToSdoUploadRes);
		}

	    /// <summary>
	    /// Reads the match attribute of the first RegExpr after each identification element, in the
	    /// fixed order DeviceType, DeviceName, HardwareVersion, SoftwareVersion, Manufacturer,
	    /// ProductCode, RevisionNumber, and writes them into an FDT DeviceIdentifications document.
	    /// Because the reader only moves forward, the PS3 elements must come in this order; once a
	    /// ReadToFollowing finds nothing, the reader is at the end and every later value comes back
	    /// null.
	    /// </summary>
	    public string FromPS3DeviceIdentificationToFdt(string fromPS3DeviceIdentificationToFdt)
	    {
            KeyValuePair<string, string> coIdentNSDef = new KeyValuePair<string, string>(O_COIDENT_PREFIX, O_CODEVICE_SCHEMA);
            KeyValuePair<string, string> devTypeIdentNSDef = new KeyValuePair<string, string>("DeviceType", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");

            StringBuilder destString = new StringBuilder();
            XmlReader ps3Request = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(filesManager, fromPS3DeviceIdentificationToFdt, true, true, true);
            ps3Request.ReadToFollowing("DeviceType");
            ps3Request.ReadToFollowing("RegExpr");
            string deviceTypeId = ps3Request.GetAttribute("match");
            ps3Request.ReadToFollowing("DeviceName");
            ps3Request.ReadToFollowing("RegExpr");
            string deviceNameValue = ps3Request.GetAttribute("match");
            ps3Request.ReadToFollowing("HardwareVersion");
            ps3Request.ReadToFollowing("RegExpr");
            string hardwareVersionValue = ps3Request.GetAttribute("match");
            ps3Request.ReadToFollowing("SoftwareVersion");
            ps3Request.ReadToFollowing("RegExpr");
            string softwareVersionValue = ps3Request.GetAttribute("match");
            ps3Request.ReadToFollowing("Manufacturer");
            ps3Request.ReadToFollowing("RegExpr");
            string manufacturerValue = ps3Request.GetAttribute("match");
            ps3Request.ReadToFollowing("ProductCode");
            ps3Request.ReadToFollowing("RegExpr");
            string productCodeValue = ps3Request.GetAttribute("match");
            ps3Request.ReadToFollowing("RevisionNumber");
            ps3Request.ReadToFollowing("RegExpr");
            string revisionNumberValue = ps3Request.GetAttribute("match");
            XmlWriter outputWriter = TechnologicalKernel.Shared.CommonTools.CreateXmlWriter(true, destString);
            // Declares the data types, CANopen ident and device type ident namespaces on the FDT
            // root so the namespaced attributes below can be written with a URI alone.
            TechnologicalKernel.Shared.CommonTools.StartBuffer(outputWriter, FDT_ROOT_ELT, null, dataTypeSchemaNS, coIdentNSDef, devTypeIdentNSDef);
            outputWriter.WriteStartElement("DeviceIdentifications", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            // Passing a namespace URI instead of a prefix lets the writer reuse the prefix already
            // bound to that URI on the root.
            outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, protocolId);
			outputWriter.WriteStartElement("DeviceIdentification", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            outputWriter.WriteAttributeString("idDTMSupportLevel", O_CODEVICE_SCHEMA, "specificSupport");
			outputWriter.WriteStartElement("IdBusProtocol", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            outputWriter.WriteAttributeString("busProtocol", O_CODEVICE_SCHEMA, "protocol_CANopen");
            outputWriter.WriteEndElement();
			outputWriter.WriteStartElement("IdTypeID", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
			// The device type id goes straight into an attribute, while every other field is
			// wrapped in a RegExpr element.
			outputWriter.WriteAttributeString("deviceTypeId", _NS_FDT_DATATYPES_SCHEMA, deviceTypeId);
            outputWriter.WriteEndElement();
			outputWriter.WriteStartElement("IdDeviceName", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            WriteRegExprElement(outputWriter, deviceNameValue);
            outputWriter.WriteEndElement();
			outputWriter.WriteStartElement("IdHardwareVersion", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            WriteRegExprElement(outputWriter, hardwareVersionValue);
            outputWriter.WriteEndElement();
			outputWriter.WriteStartElement("IdSoftwareVersion", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            WriteRegExprElement(outputWriter, softwareVersionValue);
            outputWriter.WriteEndElement();
			outputWriter.WriteStartElement("IdManufacturer", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            WriteRegExprElement(outputWriter, manufacturerValue);
            outputWriter.WriteEndElement();
			outputWriter.WriteStartElement("IdProductCode", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            WriteRegExprElement(outputWriter, productCodeValue);
            outputWriter.WriteEndElement();
			outputWriter.WriteStartElement("IdRevision", "x-schema:FDTCANopenDeviceTypeIdentSchema.xml");
            WriteRegExprElement(outputWriter, revisionNumberValue);
            outputWriter.WriteEndElement();
            // These two end calls close DeviceIdentification and DeviceIdentifications; the FDT
            // root is left to CloseBuffer.
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            TechnologicalKernel.Shared.CommonTools.CloseBuffer(outputWriter);
            return destString.ToString();
	    }

        /// <summary>
        /// Writes a RegExpr element in the CANopen ident namespace whose match attribute carries
        /// the PS3 pattern text unchanged.
        /// </summary>
        private void WriteRegExprElement(XmlWriter outputWriter, string regExprValue)
        {
			outputWriter.WriteStartElement("RegExpr", O_CODEVICE_SCHEMA);
            outputWriter.WriteAttributeString("match", regExprValue);
            outputWriter.WriteEndElement();
        }

        public string GetManagedProtocolId()
		{
			return protocolId;
		}

        /// <summary>
        /// Builds an FDT ConnectRequest from a PS3 CANConnectRequest. nodeID is copied with
        /// CopyAnAttribute, while sdoTransmitId, sdoReceiveId and emcyCANId are copied only when
        /// present.
        /// </summary>
        public string ToFdtConnectionRequest(XmlReader ps3ComRequest)
        {
			//Indentifying the connect request
            string schemaPath = Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/5acf9421-8950-4d76-845d-0dba019a4944/CANConnectRequest.xsd");
            // The schema is registered only when the data folder is a plain folder, since
            // schemaPath points into it on disk, and only when the reader exposes settings.
            if(!filesManager.DataFolderZipped && ps3ComRequest.Settings != null)
            {
	            ps3ComRequest.Settings.Schemas.Add(null, schemaPath);
            }
            // Lets the caller pass a reader already on the request element or still before it.
            // ReadToFollowing is skipped in the first case because it reads forward first and
            // would pass over the current element.
            if(ps3ComRequest.Name != "CANConnectRequest")
            {
                ps3ComRequest.ReadToFollowing("CANConnectRequest");
            }
			StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, destString);
            Writing.StartBuffer(outputWriter, FDT_ROOT_ELT, O_COCOM_SCHEMA, dataTypeSchemaNS);
			outputWriter.WriteStartElement("ConnectRequest");

			Writing.CopyAnAttribute(ps3ComRequest, outputWriter, "nodeID", "nodeID");
			Writing.CopyAnAttributeIfExists(ps3ComRequest, outputWriter, "sdoTransmitId", "sdoTransmitId");
			Writing.CopyAnAttributeIfExists(ps3ComRequest, outputWriter, "sdoReceiveId", "sdoReceiveId");
			Writing.CopyAnAttributeIfExists(ps3ComRequest, outputWriter, "emcyCANId", "emcyCANId");
			Writing.CloseBuffer(outputWriter);
            return destString.ToString();
        }

        /// <summary>
        /// Returns an empty string when no ConnectResponse element follows. Otherwise it wraps the
        /// communicationReference in a bare CANConnectResponse with no FDT root.
        /// </summary>
        public string ToPs3ConnectionResponse(XmlReader fdtComResponse)
        {
            string connectionResponse = string.Empty;
            if (fdtComResponse.ReadToFollowing("ConnectResponse"))
            {
                string communicationReference = fdtComResponse.GetAttribute("communicationReference");
                StringBuilder destString = new StringBuilder();
                XmlWriter outputWriter = TechnologicalKernel.Shared.CommonTools.CreateXmlWriter(true, destString);
                outputWriter.WriteStartElement("CANConnectResponse");
                outputWriter.WriteAttributeString("communicationReference", communicationReference);
                outputWriter.WriteEndElement();
                outputWriter.Flush();
                outputWriter.Close();
                connectionResponse = destString.ToString();
            }
            return connectionResponse;
        }

        /// <summary>
        /// Skips the XML declaration, whitespace and other non-element nodes until it reaches a
        /// start element, then picks the convertor by that element's name.
        /// </summary>
        public string ToFdtTransactionRequest(XmlReader ps3ComRequest)
        {
            while (!ps3ComRequest.IsStartElement() && ps3ComRequest.Read());
            string nodeName = ps3ComRequest.Name;
            // A name outside the four keys throws KeyNotFoundException here.
            return this.transactionConvertors[nodeName](ps3ComRequest);
        }

        public string ToPs3TransactionResponse(XmlReader fdtComResponse)
        {
            // ReadStartElement consumes the enclosing root element, so the name that picks the
            // convertor is that of the first child, such as SDOUploadResponse.
            fdtComResponse.ReadStartElement();
            while (!fdtComResponse.IsStartElement() && fdtComResponse.Read());
            string nodeName = fdtComResponse.Name;
            return this.transactionConvertors[nodeName](fdtComResponse);
        }

        /// <summary>
        /// Maps a PS3 CANDisconnectRequest to an FDT DisconnectRequest that carries only
        /// communicationReference. Schema registration and positioning follow the same rules as
        /// ToFdtConnectionRequest.
        /// </summary>
        public string ToFdtDisconnectionRequest(XmlReader ps3DisconnectRequest)
        {
            string schemaPath = Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/Comm/5acf9421-8950-4d76-845d-0dba019a4944/CANDisconnectRequest.xsd");
            if (!filesManager.DataFolderZipped && ps3DisconnectRequest.Settings != null)
            {
                ps3DisconnectRequest.Settings.Schemas.Add(null, schemaPath);
            }
            if (ps3DisconnectRequest.Name != "CANDisconnectRequest")
            {
                ps3DisconnectRequest.ReadToFollowing("CANDisconnectRequest");
            }
            string communicationReference = ps3DisconnectRequest.GetAttribute("communicationReference");
            StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, destString);
            Writing.StartBuffer(outputWriter, FDT_ROOT_ELT, O_COCOM_SCHEMA, dataTypeSchemaNS);
			outputWriter.WriteStartElement("DisconnectRequest");
            outputWriter.WriteAttributeString("communicationReference", communicationReference);
            outputWriter.WriteEndElement();
            Writing.CloseBuffer(outputWriter);
            return destString.ToString();
        }

        /// <summary>
        /// Turns the FDT DisconnectResponse's communicationReference into a bare
        /// CANDisconnectResponse. If no DisconnectResponse is found, the reader is at the end and
        /// communicationReference comes back null.
        /// </summary>
        public string ToPs3DisconnectionResponse(XmlReader fdtComResponse)
        {
            if (fdtComResponse.Name != "DisconnectResponse")
            {
                fdtComResponse.ReadToFollowing("DisconnectResponse");
            }
            string communicationReference = fdtComResponse.GetAttribute("communicationReference");
            StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, destString);
            outputWriter.WriteStartElement("CANDisconnectResponse");
            outputWriter.WriteAttributeString("communicationReference", communicationReference);
            outputWriter.WriteEndElement();
            outputWriter.Flush();
            outputWriter.Close();
            return destString.ToString();
        }

        /// <summary>
        /// Produces an Abort root element in the CANopen communication namespace with the PS3
        /// communicationReference copied onto it; unlike the other FDT requests it has no FDT
        /// wrapper.
        /// </summary>
        public string ToAbortRequest(XmlReader ps3Request)
        {
            if (ps3Request.Name != "CANAbortRequest")
            {
                ps3Request.ReadToFollowing("CANAbortRequest");
            }
            StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, destString);
            Writing.StartBuffer(outputWriter, "Abort", O_COCOM_SCHEMA);
            TechnologicalKernel.Shared.CommonTools.CopyAnAttribute(ps3Request, outputWriter, "communicationReference", "communicationReference");
            outputWriter.Flush();
            outputWriter.Close();
            return destString.ToString();
        }

        /// <summary>
        /// Builds an FDT SDODownloadRequest. communicationReference and index are copied with
        /// CopyAnAttribute, while subIndex and transferType are copied only when present. The
        /// payload is the byteArray attribute of the PS3 fdtCommunicationData element, written
        /// inside an fdt-namespaced CommunicationData child.
        /// </summary>
        private string ToSdoDownloadReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "CANSDODownloadRequest")
            {
                ps3Request.ReadToFollowing("CANSDODownloadRequest");
            }
            StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, destString);
            Writing.StartBuffer(outputWriter, FDT_ROOT_ELT, O_COCOM_SCHEMA, dataTypeSchemaNS);
            outputWriter.WriteStartElement("SDODownloadRequest");
            Writing.CopyAnAttribute(ps3Request, outputWriter, "communicationReference", "communicationReference");
            Writing.CopyAnAttribute(ps3Request, outputWriter, "index", "index");
            Writing.CopyAnAttributeIfExists(ps3Request, outputWriter, "subIndex", "subIndex");
            Writing.CopyAnAttributeIfExists(ps3Request, outputWriter, "transferType", "transferType");
            outputWriter.WriteStartElement("CommunicationData", _NS_FDT_DATATYPES_SCHEMA);
			// The request element's attributes have already been copied, so moving the reader on
			// to the data element here cannot lose them.
			ps3Request.ReadToFollowing("fdtCommunicationData");
            Writing.CopyAnAttribute(ps3Request, outputWriter, "byteArray", "byteArray");
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            TechnologicalKernel.Shared.CommonTools.CloseBuffer(outputWriter);
            return destString.ToString();
        }

        /// <summary>
        /// Turns an FDT SDODownloadResponse into a PS3 CANSDODownloadResponse root carrying only
        /// communicationReference.
        /// </summary>
        private string ToSdoDownloadRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "SDODownloadResponse")
            {
                fdtResponse.ReadToFollowing("SDODownloadResponse");
            }
            StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, destString);
            Writing.StartBuffer(outputWriter, "CANSDODownloadResponse", null);
            Writing.CopyAnAttribute(fdtResponse, outputWriter, "communicationReference", "communicationReference");
            Writing.CloseBuffer(outputWriter);
            return destString.ToString();
        }

        /// <summary>
        /// Same as ToSdoDownloadReq but without a data payload; an upload request only names the
        /// object to read.
        /// </summary>
        private string ToSdoUploadReq(XmlReader ps3Request)
        {
            if (ps3Request.Name != "CANSDOUploadRequest")
            {
                ps3Request.ReadToFollowing("CANSDOUploadRequest");
            }
            StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, destString);
            Writing.StartBuffer(outputWriter, FDT_ROOT_ELT, O_COCOM_SCHEMA, dataTypeSchemaNS);
            outputWriter.WriteStartElement("SDOUploadRequest");
            Writing.CopyAnAttribute(ps3Request, outputWriter, "communicationReference", "communicationReference");
            Writing.CopyAnAttribute(ps3Request, outputWriter, "index", "index");
            Writing.CopyAnAttributeIfExists(ps3Request, outputWriter, "subIndex", "subIndex");
            Writing.CopyAnAttributeIfExists(ps3Request, outputWriter, "transferType", "transferType");
            outputWriter.WriteEndElement();
            TechnologicalKernel.Shared.CommonTools.CloseBuffer(outputWriter);
            return destString.ToString();
        }

        /// <summary>
        /// Builds a PS3 CANSDOUploadResponse with communicationReference and the byteArray returned
        /// by the device.
        /// </summary>
        private string ToSdoUploadRes(XmlReader fdtResponse)
        {
            if (fdtResponse.Name != "SDOUploadResponse")
            {
                fdtResponse.ReadToFollowing("SDOUploadResponse");
            }
            StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, destString);
            Writing.StartBuffer(outputWriter, "CANSDOUploadResponse", null);
            Writing.CopyAnAttribute(fdtResponse, outputWriter, "communicationReference", "communicationReference");
            // The name is matched as a qualified name, so the response must use the prefix fdt for
            // CommunicationData; with any other prefix the element is not found.
            fdtResponse.ReadToFollowing("fdt:CommunicationData");
            // The payload goes under the PS3 element name fdtCommunicationData, the same name
            // ToSdoDownloadReq reads from.
            outputWriter.WriteStartElement("fdtCommunicationData");
            Writing.CopyAnAttribute(fdtResponse, outputWriter, "byteArray", "byteArray");
            outputWriter.WriteEndElement();
            Writing.CloseBuffer(outputWriter);
            return destString.ToString();
        }

        /// <summary>
        /// Writes the BusInformation block of the connection info: a fixed slave address of 0, then
        /// a UserDefinedBus holding one CANopen DeviceList. Network management must be written
        /// before the device element, because it reads the node id into lastNodeId, which every EDS
        /// lookup in AppendDeviceElement then uses.
        /// </summary>
        public void AppendConnectionInfo(XmlWriter outputWriter, XmlReader ps3Information)
        {
            EDSFile currentEDS = this.protocol.GetCurrentEds();
			outputWriter.WriteStartElement("BusInformation");
            outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, protocolId);

            outputWriter.WriteStartElement("SlaveAddress");
            outputWriter.WriteAttributeString("slaveAddress", "0");
            outputWriter.WriteEndElement();
            outputWriter.WriteStartElement("UserDefinedBus");
            // Declares the prefix cop for the CANopen parameter schema on UserDefinedBus, so the
            // namespaced children below are written with that prefix.
            outputWriter.WriteAttributeString(XMLNS_ATT, O_CANOPEN_PARAM_PREFIX, null, O_CANOPEN_PARAM_SCHEMA);
            outputWriter.WriteStartElement("DeviceList", O_CANOPEN_PARAM_SCHEMA);
            AppendNetworkManagement(outputWriter, ps3Information, currentEDS);
            AppendDeviceElement(outputWriter, currentEDS);
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Device holds, in this order, the PDO communication parameters, the PDO mappings and the
        /// device parameter values.
        /// </summary>
        private void AppendDeviceElement(XmlWriter outputWriter, EDSFile edsFile)
        {
            outputWriter.WriteStartElement("Device", O_CANOPEN_PARAM_SCHEMA);
            this.WriteParameterList(outputWriter, edsFile);
            this.WriteMappingList(outputWriter, edsFile);
            this.WriteDeviceParamList(outputWriter, edsFile);
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Writes one PDOParameterList covering two index ranges of the sorted object dictionary:
        /// 5120–5631 (0x1400–0x15FF) and 6144–6655 (0x1800–0x19FF), the CANopen receive and
        /// transmit PDO communication parameter ranges. The list element is opened only on the
        /// first match, so a dictionary with no index in either range writes nothing.
        /// </summary>
        private void WriteParameterList(System.Xml.XmlWriter outputWriter, EDSFile edsFile)
        {
            bool openListNode = false;
            SortedDictionary<uint, CANIndex> dico = edsFile.ObjectsDictionary;
            SortedDictionary<uint, CANIndex>.Enumerator enumer = dico.GetEnumerator();
            // SortedDictionary enumerates in ascending key order, so one enumerator can skip to
            // each range start and stop at its end without revisiting keys.
            bool hasNext = enumer.MoveNext();
            //transmit only pdo parameters and pdo mappings
            while (hasNext && enumer.Current.Key < 5120)
            {
                hasNext = enumer.MoveNext();
            }
            while (hasNext && enumer.Current.Key <= 5631)
            {
                if (!openListNode)
                {
                    outputWriter.WriteStartElement("PDOParameterList", O_CANOPEN_PARAM_SCHEMA);
                    openListNode = true;
                }
                WritePDOParameterNode(outputWriter, enumer.Current.Value);
                hasNext = enumer.MoveNext();
            }

            // Continues from where the first range stopped, skipping the mapping indexes 5632–6143
            // that WriteMappingList handles.
            while (hasNext && enumer.Current.Key < 6144)
            {
                hasNext = enumer.MoveNext();
            }
            while (hasNext && enumer.Current.Key <= 6655)
            {
                if (!openListNode)
                {
                    outputWriter.WriteStartElement("PDOParameterList", O_CANOPEN_PARAM_SCHEMA);
                    openListNode = true;
                }
                WritePDOParameterNode(outputWriter, enumer.Current.Value);
                hasNext = enumer.MoveNext();
            }
            if (openListNode)
            {
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one PDOParameter with its name, the COB-ID from sub-index 1 and the transmission
        /// type from sub-index 2, each as a DataObject with value, minValue and maxValue. Default
        /// values are read for lastNodeId, and for the COB-ID the out flag from GetAttribute is
        /// written as dependsOnNodeId.
        /// </summary>
        private void WritePDOParameterNode(XmlWriter outputWriter, CANIndex pdoParameter)
        {
            string name;
            uint cobId;
            uint transmissionType;
            string defaultValue;
            bool dependsOn = false;
            outputWriter.WriteStartElement("PDOParameter", O_CANOPEN_PARAM_SCHEMA);
            name = pdoParameter.GetAttribute("ParameterName", this.lastNodeId);
            outputWriter.WriteAttributeString("index", pdoParameter.Index.ToString());
            outputWriter.WriteAttributeString("name", name);
                CANobject cobIdObj = pdoParameter.GetCANobject(1u);
            defaultValue = cobIdObj.GetAttribute("DefaultValue", this.lastNodeId, out dependsOn);
            outputWriter.WriteStartElement("COBId", O_CANOPEN_PARAM_SCHEMA);
            outputWriter.WriteAttributeString("dependsOnNodeId", ToFdtBooleanString(dependsOn));
            outputWriter.WriteStartElement("DataObject", O_CANOPEN_PARAM_SCHEMA);
            // uint.Parse accepts only a decimal string here; a null, empty or otherwise formatted
            // default value throws.
            cobId = uint.Parse(defaultValue);
            outputWriter.WriteAttributeString("value", cobId.ToString());
            // The range 0 to uint.MaxValue (4294967295) places no limit on the COB-ID.
            outputWriter.WriteAttributeString("minValue", 0.ToString());
            outputWriter.WriteAttributeString("maxValue", uint.MaxValue.ToString());
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            outputWriter.WriteStartElement("TransmissionType", O_CANOPEN_PARAM_SCHEMA);
            CANobject transmissionTypeObj = pdoParameter.GetCANobject(2u);
            defaultValue = transmissionTypeObj.GetAttribute("DefaultValue", this.lastNodeId);
            outputWriter.WriteStartElement("DataObject", O_CANOPEN_PARAM_SCHEMA);
            transmissionType = uint.Parse(defaultValue);
            outputWriter.WriteAttributeString("value", transmissionType.ToString());
            // The transmission type is bounded to a byte, 0 to 255.
            outputWriter.WriteAttributeString("minValue", ((byte)0).ToString());
            outputWriter.WriteAttributeString("maxValue", ((byte)255).ToString());
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Works like WriteParameterList but for the mapping ranges 5632–6143 (0x1600–0x17FF) and
        /// 6656–7167 (0x1A00–0x1BFF), gathered under one PDOMappingList written only when at least
        /// one index falls in them.
        /// </summary>
        private void WriteMappingList(XmlWriter outputWriter, EDSFile edsFile)
        {
            bool openListNode = false;
            SortedDictionary<uint, CANIndex> dico = edsFile.ObjectsDictionary;
            SortedDictionary<uint, CANIndex>.Enumerator enumer = dico.GetEnumerator();
            bool hasNext = enumer.MoveNext();
            //transmit only pdo parameters and pdo mappings
            while (hasNext && enumer.Current.Key < 5632)
            {
                hasNext = enumer.MoveNext();
            }
            while (hasNext && enumer.Current.Key <= 6143)
            {
                if (!openListNode)
                {
                    outputWriter.WriteStartElement("PDOMappingList", O_CANOPEN_PARAM_SCHEMA);
                    openListNode = true;
                }
                WritePDOMapping(outputWriter, enumer.Current.Value, edsFile);
                hasNext = enumer.MoveNext();
            }

            while (hasNext && enumer.Current.Key < 6656)
            {
                hasNext = enumer.MoveNext();
            }
            while (hasNext && enumer.Current.Key <= 7167)
            {
                if (!openListNode)
                {
                    outputWriter.WriteStartElement("PDOMappingList", O_CANOPEN_PARAM_SCHEMA);
                    openListNode = true;
                }
                WritePDOMapping(outputWriter, enumer.Current.Value, edsFile);
                hasNext = enumer.MoveNext();
            }
            if (openListNode)
            {
                outputWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Sub-index 0 holds the number of mapped entries; when it is null, empty or 0, nothing is
        /// written for this index. For each entry 1..n, the mapping value is split into the mapped
        /// object's index and sub-index, and the channels linked to that object are listed as
        /// ChannelReferences.
        /// </summary>
        private void WritePDOMapping(XmlWriter outputWriter, CANIndex pdoMappingParameter, EDSFile edsFile)
        {
            string subNumberValue;
            uint subNumberUint;
            subNumberValue = pdoMappingParameter.GetCANobject(0u).GetAttribute("DefaultValue", this.lastNodeId);
            if (!string.IsNullOrEmpty(subNumberValue))
            {
                subNumberUint = uint.Parse(subNumberValue);
                if (subNumberUint != 0)
                {
                    outputWriter.WriteStartElement("PDOMapping", O_CANOPEN_PARAM_SCHEMA);
                    outputWriter.WriteAttributeString("index", pdoMappingParameter.Index.ToString());
                    outputWriter.WriteAttributeString("pdoMappingValueSubIndex0", subNumberUint.ToString());
                    string value;
                    for (uint i = 1; i <= subNumberUint; i++)
                    {
                        CANobject currentObject = pdoMappingParameter.GetCANobject(i);
                        string parameterName = currentObject.GetAttribute("ParameterName", this.lastNodeId);
                        value = currentObject.GetAttribute("DefaultValue", this.lastNodeId);
                        uint pdoMappingValue = uint.Parse(value);
                        outputWriter.WriteStartElement("MappingEntry", O_CANOPEN_PARAM_SCHEMA);
                        outputWriter.WriteAttributeString("applicationObject", pdoMappingValue.ToString());
                        outputWriter.WriteAttributeString("name", parameterName);
                        // Example: mapping value 0x60000108 (1610613000) gives index (value &
                        // 0xFFFF0000) >> 16 = 0x6000 and subIndex (value & 0xFF00) >> 8 = 0x01;
                        // the low byte is not used here.
                        uint index = (pdoMappingValue & (uint)0xffff0000) >> 16;
                        uint subIndex = (pdoMappingValue & (uint)0xff00) >> 8;
                        // The mapped object is looked up in the whole EDS, not in the mapping
                        // index, so the channels listed belong to the application object.
                        CANobject canObject = edsFile.GetCANobject(index, subIndex);
                        List<string> processChannelIds = canObject.GetLinkedProcessChannels();
                        // ChannelReferences is written only when at least one channel is linked,
                        // so entries without channels have no such child.
                        if (processChannelIds.Count != 0)
                        {
                            outputWriter.WriteStartElement("ChannelReferences", _NS_FDT_DATATYPES_SCHEMA);
                            foreach (string curProcessChannelId in processChannelIds)
                            {
                                outputWriter.WriteStartElement("ChannelReference", _NS_FDT_DATATYPES_SCHEMA);
                                outputWriter.WriteAttributeString("idref", curProcessChannelId);
                                outputWriter.WriteEndElement();
                            }
                            outputWriter.WriteEndElement();
                        }
                        outputWriter.WriteEndElement();
                    }
                    outputWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Collects every object at index 7167 or above that has a DefaultValue, asks the protocol
        /// for their current values, and copies each returned Param into a DeviceParam, renaming
        /// value to deviceParamValue. Nothing is written when no object qualifies or when the
        /// protocol returns null or an empty string.
        /// </summary>
        private void WriteDeviceParamList(XmlWriter outputWriter, EDSFile edsFile)
        {
            //Prepare the request for parameter values
            SortedDictionary<uint, CANIndex> dico = edsFile.ObjectsDictionary;
            SortedDictionary<uint, CANIndex>.Enumerator enumer = dico.GetEnumerator();
            bool hasNext = enumer.MoveNext();
            // The keys are the objects to query, and only the keys are handed to the protocol.
            // Because the skip loop stops at the first key not below 7167, index 7167 itself is
            // included.
            Dictionary<CANobject, int> request = new Dictionary<CANobject, int>();
            //Parameters only for configuration indexes
            while (hasNext && enumer.Current.Key < 7167)
            {
                hasNext = enumer.MoveNext();
            }
            while (hasNext)
            {
                SortedDictionary<uint, CANobject>.Enumerator currIndexEnumer = enumer.Current.Value.GetEnumerator();
                while (currIndexEnumer.MoveNext())
                {
                    CANobject currentObject = currIndexEnumer.Current.Value;
                    string defaultValue = currentObject.GetAttribute("DefaultValue", this.lastNodeId);
                    if (defaultValue != null)
                    {
                        // int.Parse throws on a default value that is not a plain decimal integer,
                        // and the exception leaves both this method and AppendConnectionInfo.
                        request.Add(currentObject, int.Parse(defaultValue));
                    }
                }
                hasNext = enumer.MoveNext();
            }

            // get values for all parameters
            if (request.Count != 0)            
            {
                string paramValues = this.protocol.GetParametersValues(request.Keys);
                if (!string.IsNullOrEmpty(paramValues))
                {
                    XmlReader paramReader = Reading.CreateXmlReader(paramValues, true, true, true);
                    outputWriter.WriteStartElement("DeviceParamList", O_CANOPEN_PARAM_SCHEMA);
                    // Each Param in the reply becomes one DeviceParam; index, subIndex and value
                    // are taken from the reply's own attributes, not matched against the request.
                    while (paramReader.ReadToFollowing("Param"))
                    {
                        outputWriter.WriteStartElement("DeviceParam", O_CANOPEN_PARAM_SCHEMA);
                        Writing.CopyAnAttribute(paramReader, outputWriter, "index", "index");
                        Writing.CopyAnAttribute(paramReader, outputWriter, "subIndex", "subIndex");
                        Writing.CopyAnAttribute(paramReader, outputWriter, "value", "deviceParamValue");
                        outputWriter.WriteEndElement();
                    }
                    outputWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Parses the process channels again on every call and reports whether at least one exists.
        /// The parse also sets parsed, so the next AppendChannelReference reuses this map.
        /// </summary>
        public bool SupportsProcessChannel()
        {
            bool returnVal = false;
            this.ParseProcessChannel();
            if (this.processChannels != null)
            {
                returnVal = this.processChannels.Count > 0;
            }
            return returnVal;
        }

        /// <summary>
        /// Rebuilds processChannels from the current EDS for lastNodeId. The map is replaced rather
        /// than cleared, so a map returned earlier by GetChannels keeps its old contents.
        /// </summary>
        private void ParseProcessChannel()
        {
            EDSFile edsFile = this.protocol.GetCurrentEds();
            processChannels = new Dictionary<string, string>();
            EDSParser.EDSParser parser = new EDSParser.EDSParser();
            parser.GenerateProcessChannels(edsFile, processChannels, this.lastNodeId);
            parsed = true;
        }

        /// <summary>
        /// Returns an empty string for every channel id.
        /// </summary>
        public string GetBasicChannelParameter(string channelId)
        {
            return String.Empty;
        }

        /// <summary>
        /// Writes one ChannelReference per process channel id, each declaring the CANopen bus
        /// category and the processValue channel mode. Parsing is skipped when
        /// SupportsProcessChannel ran just before, and resetting parsed at the end makes the
        /// following call parse again.
        /// </summary>
        public void AppendChannelReference(XmlWriter writer)
        {
            if (!this.parsed)
            {
                EDSFile edsFile = this.protocol.GetCurrentEds();
                processChannels = new Dictionary<string, string>();
                EDSParser.EDSParser parser = new EDSParser.EDSParser();
                parser.GenerateProcessChannels(edsFile, processChannels, this.lastNodeId);
            }
            if (processChannels.Count > 0)
            {
                foreach (string processChannelId in processChannels.Keys)
                {
                    writer.WriteStartElement("ChannelReference", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("idref", processChannelId);
                    writer.WriteStartElement("ChannelInformation", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteStartElement("BusCategories", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteStartElement("BusCategory", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("busCategory", protocolId);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteStartElement("ChannelModes", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteStartElement("ChannelMode", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("channelMode", "processValue");
                    writer.WriteEndElement();
                    writer.WriteEndElement(); //ChannelModes
                    writer.WriteEndElement(); //ChannelInformation
                    writer.WriteEndElement(); //ChannelReference
                }
            }
            this.parsed = false;
        }

        /// <summary>
        /// Returns the map from the last parse, or null if no parse has run yet.
        /// </summary>
        public Dictionary<string, string> GetChannels()
        {
            return this.processChannels;
        }

        /// <summary>
        /// Reads one node forward and takes its nodeId attribute, so the reader must sit just
        /// before the element that carries it; a missing or non-decimal attribute makes uint.Parse
        /// throw. The value is kept in lastNodeId for all later EDS lookups, then written as
        /// canNodeID along with the EDS product flags.
        /// </summary>
        private void AppendNetworkManagement(XmlWriter outputWriter, XmlReader ps3Information, EDSFile currentEDS)
        {
            string nodeId;
            ps3Information.Read();
            nodeId = ps3Information.GetAttribute("nodeId");
            this.lastNodeId = uint.Parse(nodeId);
            // outuput content
            outputWriter.WriteStartElement("NetworkManagement", O_CANOPEN_PARAM_SCHEMA);
            outputWriter.WriteAttributeString("canNodeID", nodeId);
            // The flags use the 0/1 form from ToFdtBooleanString, and sdoRequestingDevice is
            // always written as 0.
            outputWriter.WriteAttributeString("lssSupported", ToFdtBooleanString(currentEDS.ProductReference.LssSupported));
            outputWriter.WriteAttributeString("groupMessaging", ToFdtBooleanString(currentEDS.ProductReference.GroupMessaging));
            outputWriter.WriteAttributeString("dynamicChannels", ToFdtBooleanString(currentEDS.ProductReference.DynamicChannelsSupported));
            outputWriter.WriteAttributeString("selfStartingDevice", ToFdtBooleanString(currentEDS.ProductReference.SimpleBootUpMaster));
            outputWriter.WriteAttributeString("bootUpSlave", ToFdtBooleanString(currentEDS.ProductReference.SimpleBootUpSlave));
            outputWriter.WriteAttributeString("sdoRequestingDevice", "0");

            outputWriter.WriteStartElement("SupportedBaudRates", O_CANOPEN_PARAM_SCHEMA);

            foreach (uint curBaudRate in currentEDS.ProductReference.SupportedBaudrates)
            {
                outputWriter.WriteStartElement("BaudRate", O_CANOPEN_PARAM_SCHEMA);
                // A baud rate of 125 is written as 125Kbps.
                outputWriter.WriteAttributeString("baudRateValue", curBaudRate.ToString() + "Kbps");
                outputWriter.WriteEndElement();
            }
            outputWriter.WriteEndElement();

            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Reverse of AppendConnectionInfo: NetworkManagement's canNodeID becomes nodeId, and each
        /// DeviceParam's deviceParamValue becomes a Param value. The Parameters element is always
        /// written, and stays empty when the FDT document has no DeviceParamList.
        /// </summary>
        public string ToPs3ConnectionInfo(XmlReader fdtConnectionInfo)
        {
            fdtConnectionInfo.Read();
            // Matching on local name plus the parameter schema URI makes the lookup independent of
            // the prefix the FDT side chose.
            fdtConnectionInfo.ReadToFollowing("NetworkManagement", O_CANOPEN_PARAM_SCHEMA);
            StringBuilder destString = new StringBuilder();
            XmlWriter outputWriter = TechnologicalKernel.Shared.CommonTools.CreateXmlWriter(true, destString);
            TechnologicalKernel.Shared.CommonTools.StartBuffer(outputWriter, "CANConnectionInfo", null);
            outputWriter.WriteAttributeString("protocolId", protocolId);
            Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter, "canNodeID", "nodeId");
            // Because the reader only moves forward, DeviceParamList must come after
            // NetworkManagement to be found.
            bool deviceParams = fdtConnectionInfo.ReadToFollowing("DeviceParamList", O_CANOPEN_PARAM_SCHEMA);
            outputWriter.WriteStartElement("Parameters");
            if (deviceParams)
            {
                while (fdtConnectionInfo.ReadToFollowing("DeviceParam", O_CANOPEN_PARAM_SCHEMA))
                {
                    outputWriter.WriteStartElement("Param");
                    Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter, "index", "index");
                    Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter, "subIndex", "subIndex");
                    Writing.CopyAnAttribute(fdtConnectionInfo, outputWriter, "deviceParamValue", "value");
                    outputWriter.WriteEndElement();
                }
            }
            outputWriter.WriteEndElement();
            TechnologicalKernel.Shared.CommonTools.CloseBuffer(outputWriter);
            return destString.ToString();
        }

        /// <summary>
        /// Maps true to "1" and false to "0", the boolean form written into FDT attributes.
        /// </summary>
        public static string ToFdtBooleanString(bool boolValue)
        {
            string returned = "0";
            if (boolValue)
            {
                returned = "1";
            }
            return returned;
        }
    }
}

/*
 * Handles CANopen requests for the communication manager. It reads the root element name of each
 * request XML and passes the whole string to the handler registered under that name in the
 * executors table. Timeouts come from a timeOut attribute on the request's root element, while
 * retry counts come from a transfer configuration loaded once in the constructor. The parsed
 * system EDS is cached and rebuilt from the SystemEDSFileProvider internal service after a
 * topology change sets the edsChanged flag. Register values are read through the
 * SystemGetParameters service, using an XML list of index and subIndex pairs.
 */
#region

using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using TechnologicalKernel.Shared;
using Tools.Xml;

#endregion


namespace TechnologicalKernel.Communication.Protocols
{
    /// <summary>
    ///   Protocol manager for CanOpen.
    /// </summary>
    internal class CANopenProtocol : Protocol
    {
        #region

        /// <summary>
        /// Registers the request handlers before anything can call ExecuteComRequest.
        /// Dictionary.Add throws if a name is added twice, so every registered request name must be
        /// distinct.
        /// </summary>
        public CANopenProtocol(CommunicationDataConvertor convertor, KernelInterfaces.Architecture.IMessageExecutor akMessenger, string systemTag, CommunicationManager communicationManager)
            : base(convertor, akMessenger, systemTag, communicationManager)
        {
            this.executors = new Dictionary<string, ComRequestExecutor>();
            this.executors.Add(CONNECT_ID_REQUEST, this.DoConnect);
            this.executors.Add(DISCONNECT_ID_REQUEST, this.DoDisconnect);
            // SDO download and upload requests are both routed to the same DoTransaction handler.
            this.executors.Add(SDO_DOWNLOAD_REQUEST, this.DoTransaction);
            this.executors.Add(SDO_UPLOAD_REQUEST, this.DoTransaction);

            // When a modification appears in topology , eds must be recomputed
            this.edsChanged = false;
            // Stored here because the timeout, EDS and parameter methods below reach FilesManager
            // and servicesProvider through this field.
            this.communicationManager = communicationManager;

            // The retry settings are read once from CanOpenTransferConfig.xml through
            // ReadDefaultTransferConfig and are not reloaded afterwards.
            this.CanOpenConfigParams = this.ReadDefaultTransferConfig(CAN_OPEN_CONNECTION_INFO_FILE);
        }

        #endregion CLASS METHODS

        #region Protocol Specific reimplemented services

        /// <summary>
        /// Returns the configured value whatever the request is; the connect and disconnect
        /// variants below also ignore their argument.
        /// </summary>
        public override int GetRetryNumber(string transactionRequest)
        {
            return this.CanOpenConfigParams.defaultRetryNumber;
        }

        public override int GetConnectRetryNumber(string transactionRequest)
        {
            return this.CanOpenConfigParams.defaultConnectRetryNumber;
        }

        public override int GetDisonnectRetryNumber(string transactionRequest)
        {
            return this.CanOpenConfigParams.defaultDisconnectRetryNumber;
        }

        #endregion Protocol Specific reimplemented services

        #region CONSTANTS

        #region Protocol Identity

        protected override string ProtocolId { get { return PROTOCOL_ID; } }
        /// <summary>
        /// Fixed identity string returned to the base class through ProtocolId.
        /// </summary>
        public const string PROTOCOL_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

        #endregion Protocol Identity

        #endregion CONSTANTS

        #region Request Identifiers

        /// <summary>
        /// These names are compared with the root element name of an incoming request in
        /// ExecuteComRequest. Only the four request constants are registered as executor keys in
        /// the constructor.
        /// </summary>
        public const string CONNECT_ID_REQUEST = "CANConnectRequest";
        public const string DISCONNECT_ID_REQUEST = "CANDisconnectRequest";
        public const string SDO_DOWNLOAD_REQUEST = "CANSDODownloadRequest";
        public const string SDO_DOWNLOAD_RES = "SDODownloadResponse";
        public const string SDO_UPLOAD_RES = "SDOUploadResponse";
        public const string SDO_UPLOAD_REQUEST = "CANSDOUploadRequest";

        #endregion Request Identifiers

        #region Timeouts

        #region connection

        /// <summary>
        /// Parses the arguments only to read the root element's timeOut attribute, then adds a 5000
        /// margin, so timeOut="3000" yields 8000. If the attribute is missing, int.Parse receives
        /// null and throws ArgumentNullException.
        /// </summary>
        public override int GetConnectTimeOut(string connectArgs)
        {
            string timeOutAttribute = "timeOut";
            XmlReader connectArgsReader = Shared.CommonTools.CreateXmlReader(this.communicationManager.FilesManager, connectArgs, true, true, true);
            // The first Read lands on the XML declaration when one is present. The second Read
            // then moves to the root element, whose attributes GetAttribute queries.
            connectArgsReader.Read();

            if (connectArgsReader.NodeType == XmlNodeType.XmlDeclaration)
                connectArgsReader.Read();

            string timeoutAttributeValue = connectArgsReader.GetAttribute(timeOutAttribute);
            return int.Parse(timeoutAttributeValue) + 5000; // Add a 5 seconds margin
        }

        /// <summary>
        /// Parses the same way as the connect timeout but returns timeOut unchanged, with no margin
        /// added.
        /// </summary>
        public override int GetDisconnectTimeOut(string disconnectArgs)
        {
            string timeOutAttribute = "timeOut";
            XmlReader disconnectArgsReader = Shared.CommonTools.CreateXmlReader(this.communicationManager.FilesManager, disconnectArgs, true, true, true);

            disconnectArgsReader.Read();

            if (disconnectArgsReader.NodeType == XmlNodeType.XmlDeclaration)
                disconnectArgsReader.Read();

            string timeoutAttributeValue = disconnectArgsReader.GetAttribute(timeOutAttribute);

            return int.Parse(timeoutAttributeValue);
        }

        #endregion connection

        #region transactions

        /// <summary>
        /// Unlike the connect and disconnect timeouts, a request without a timeOut attribute yields
        /// 0 instead of throwing.
        /// </summary>
        public override int GetTransactionTimeOut(string transactionRequest)
        {
            string timeOutAttribute = "timeOut";

            XmlReader transactionRequestReader = Shared.CommonTools.CreateXmlReader(this.communicationManager.FilesManager, transactionRequest, true, true, true);
            transactionRequestReader.Read();

            if (transactionRequestReader.NodeType == XmlNodeType.XmlDeclaration)
                transactionRequestReader.Read();

            string timeoutAttributeValue = transactionRequestReader.GetAttribute(timeOutAttribute);

            return timeoutAttributeValue == null ? 0 : int.Parse(timeoutAttributeValue);
        }

        #endregion transactions

        #endregion Timeouts

        #region COMMUNICATION SERVICES IMPLEMENTATION

        #region IProtocol interface implementation

        /// <summary>Execute a request passed in argument.
        /// <param name = "argument">Command XML string</param>
        /// <returns>Response XML string</returns>
        /// </summary>
        public override string ExecuteComRequest(string argument)
        {
            // The reader is used only to peek at the root element name; the handler receives the
            // original argument string.
            XmlReader xmlReader = Shared.CommonTools.CreateXmlReader(this.communicationManager.FilesManager, argument, true, true, true);

            xmlReader.Read();
            if (xmlReader.NodeType == XmlNodeType.XmlDeclaration)
                xmlReader.Read();

            string requestIdentifier = xmlReader.Name;
            // A root element name that was never registered makes the dictionary indexer throw
            // KeyNotFoundException.
            return (executors[requestIdentifier])(argument);
        }

        protected override IProtocolConvertor InstanciateConvertor()
        {
            // Gives the CANopen convertor this protocol, the files manager and the system tag.
            return new CANopenConvertor(this, this.communicationManager.FilesManager, systemTag);
        }
        #endregion

        #region Communication notification services
        #region Topology Notification

        /// <summary>
        /// Only marks the cached EDS as stale and ignores both arguments. The re-parse happens
        /// lazily on the next GetCurrentEds call.
        /// </summary>
        public override void OnTopologyChanged(string eventArgs, string absolutDataPath)
        {
            this.edsChanged = true;
        }
        #endregion
        #endregion
        #endregion

        #region CLASS METHODS

        #region TransferConfig

        /// <summary>
        /// File name handed to ReadDefaultTransferConfig in the constructor.
        /// </summary>
        private const string CAN_OPEN_CONNECTION_INFO_FILE = "CanOpenTransferConfig.xml";
        private Protocol.TransferConfigParams CanOpenConfigParams;
        private CommunicationManager communicationManager;
        #endregion

        #region EDS Management

        #region compute EDS
        /// <summary>
        /// Cache of the parsed EDS. While it is null, GetCurrentEds fetches and parses the EDS even
        /// if edsChanged is false.
        /// </summary>
        private EDSParser.EDSFile currentEDSFile;
        private bool edsChanged;

        /// <summary>
        /// Returns the cached EDS and re-parses the service output first when nothing is cached yet
        /// or a topology change has been flagged.
        /// </summary>
        public EDSParser.EDSFile GetCurrentEds()
        {
            if (this.currentEDSFile == null || this.edsChanged)
            {
                string eds = this.communicationManager.servicesProvider.ExecuteInternalService("SystemEDSFileProvider", String.Empty);
                // An empty reply, or one containing "<Error ", keeps the previous cache, which may
                // still be null. edsChanged then stays set, so the next call tries again.
                if (!string.IsNullOrEmpty(eds) && !eds.Contains("<Error "))
                {
                    EDSParser.EDSParser edsParser = new EDSParser.EDSParser();
                    this.currentEDSFile = edsParser.Parse(eds, this.communicationManager.FilesManager);
                    // Cleared only after a successful parse, so a failed fetch does not hide a
                    // pending topology change.
                    this.edsChanged = false;
                }
            }

            return this.currentEDSFile;
        }
        #endregion

        #region Read the value of the registers

        /// <summary>
        ///   Reads the values of the registers.
        /// </summary>
        /// <param name="parametersToGet"> the list of the registers</param>
        /// <returns>the value of registers in xml format</returns>
        public string GetParametersValues(IEnumerable<EDSParser.EDS.CANobject> parametersToGet)
        {
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriter outputWriter = Writing.CreateXmlWriter(true, true, stringBuilder);

            // Builds a GetParameters document with one Param element per object, holding its Index
            // and SubIndex as ToString text. An empty sequence yields a document with no Param
            // elements.
            Writing.StartBuffer(outputWriter, "GetParameters", null);
            foreach (EDSParser.EDS.CANobject parameter in parametersToGet)
            {
                outputWriter.WriteStartElement("Param");
                outputWriter.WriteAttributeString("index", parameter.Index.ToString());
                outputWriter.WriteAttributeString("subIndex", parameter.SubIndex.ToString());
                outputWriter.WriteEndElement();
            }
            Writing.CloseBuffer(outputWriter);

            // Call SystemGetParameters Service
            string regValues = this.communicationManager.servicesProvider.ExecuteInternalService("SystemGetParameters", stringBuilder.ToString());

            // The service reply is returned unchanged, without parsing or error checks.
            return regValues;
        }
        #endregion

        #endregion EDS Management



        #region Services infrastructure
        // internal delegate to pass request executor functions.
        private delegate string ComRequestExecutor(string argument);
        #endregion Services infrastructure

        #endregion CLASS METHODS

        #region ATTRIBUTES
        /// <summary>
        /// Maps a request root element name to its handler. Because the field is readonly, the
        /// table is created only in the constructor, which also fills it.
        /// </summary>
        private readonly Dictionary<string, ComRequestExecutor> executors;
        #endregion ATTRIBUTES
    }
}

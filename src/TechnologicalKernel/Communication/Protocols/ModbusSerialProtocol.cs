/*
 * Implements a Modbus serial protocol on top of the Protocol base class by routing XML requests to
 * handlers according to their root element name. The constructor builds the dispatch table and
 * loads default retry settings once from a transfer configuration file. The retry getters return
 * those stored values, while the timeout getters read a 'timeOut' attribute from the root element
 * of each XML argument. ExecuteComRequest reads the request's root name and invokes the matching
 * handler with the unchanged XML string. InstanciateConvertor supplies the Modbus-specific
 * convertor to the base class.
 */
using System;
using System.Collections.Generic;
using TechnologicalKernel.Shared;
using System.Xml;

namespace TechnologicalKernel.Communication.Protocols
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    class ModbusSerialProtocol : Protocol
    {
        private const string PROTOCOL_ID = "59629a40-285f-11db-a98b-0800200c9a66"; // Protocol public identifier
        public const string CONNECT_ID_REQUEST = "MBConnectRequest";
        public const string DISCONNECT_ID_REQUEST = "MBDisconnectRequest";
        public const string READ_HOLDING_REGISTERS_REQUEST = "MBReadHoldingRegistersRequest";
        public const string ABORT_REQUEST = "MBAbortRequest";
        public const string PRIVATE_REQUEST_REQUEST = "MBPrivateRequest";
        public const string PRIVATE_REQUEST_RESPONSE = "PrivateModbusRsp";
        public const string DEVICE_IDENTIFICATION_REQUEST = "MBReadDeviceIdentificationRequest";
        public const string WRITE_SINGLE_REGISTER_REQUEST = "MBWriteSingleRegisterRequest";
        public const string WRITE_SINGLE_REGISTER_RESPONSE = "WriteSingleRegisterRsp";
        public const string WRITE_MULTIPLE_REGISTER_REQUEST = "MBWriteMultipleRegistersRequest";
        public const string WRITE_MULTIPLE_REGISTER_RESPONSE = "WriteMultipleRegistersRsp";
        public const string READ_HOLDING_REGISTERS_RESPONSE = "ReadHoldingRegistersRsp";
        public const string DEVICE_IDENTIFICATION_RESPONSE = "ReadDeviceIdentificationRsp";
        public const string DIAGNOSTIC_REQUEST = "MBDiagnosticsRequest";
        public const string DIAGNOSTIC_RESPONSE = "DiagnosticsRsp";

        public const string MODBUS_ERROR = "ModbusExceptionRsp";
        private const string MODBUS_CONNECTION_INFO_FILE = "ModbusTransferConfig.xml";

        /// <summary>
        /// Each handler receives the complete XML request text, not only the parsed root name, and
        /// returns the response as a string.
        /// </summary>
        private delegate string ComRequestExecutor(string argument);
        /// <summary>
        /// Keyed by request root element names. Response names such as
        /// READ_HOLDING_REGISTERS_RESPONSE are not keys, so they cannot be dispatched.
        /// </summary>
        private readonly Dictionary<string, ComRequestExecutor> executors;
        private TransferConfigParams ModbusConfigParams;
        private CommunicationManager communicationManager;

        public ModbusSerialProtocol(CommunicationDataConvertor convertor, KernelInterfaces.Architecture.IMessageExecutor akMessenger, String systemTag, CommunicationManager communicationManager)
            : base(convertor, akMessenger, systemTag, communicationManager)
        {
            // Map the request to the good function
            executors = new Dictionary<string, ComRequestExecutor>();
            // Connect, disconnect and abort get their own handlers. The six register, private,
            // identification and diagnostic requests all share DoTransaction.
            executors.Add(CONNECT_ID_REQUEST, DoConnect);
            executors.Add(DISCONNECT_ID_REQUEST, DoDisconnect);
            executors.Add(READ_HOLDING_REGISTERS_REQUEST, DoTransaction);
            executors.Add(PRIVATE_REQUEST_REQUEST, DoTransaction);
            executors.Add(DEVICE_IDENTIFICATION_REQUEST, DoTransaction);
            executors.Add(WRITE_SINGLE_REGISTER_REQUEST, DoTransaction);
            executors.Add(WRITE_MULTIPLE_REGISTER_REQUEST, DoTransaction);
            executors.Add(ABORT_REQUEST, DoAbort);
            executors.Add(DIAGNOSTIC_REQUEST, DoTransaction);

            this.communicationManager = communicationManager;
            // Read once here and kept in a private field, so the retry counts of an existing
            // instance stay fixed for its lifetime.
            this.ModbusConfigParams = ReadDefaultTransferConfig(ModbusSerialProtocol.MODBUS_CONNECTION_INFO_FILE);
        }


        /// <summary>
        /// The request argument is ignored, so every transaction uses the same configured retry
        /// count.
        /// </summary>
        public override int GetRetryNumber(string transactionRequest)
        {
            return ModbusConfigParams.defaultRetryNumber;
        }

        public override int GetConnectRetryNumber(string transactionRequest)
        {
            return ModbusConfigParams.defaultConnectRetryNumber;
        }

        public override int GetDisonnectRetryNumber(string transactionRequest)
        {
            return ModbusConfigParams.defaultDisconnectRetryNumber;
        }

        protected override string ProtocolId
        {
            get { return PROTOCOL_ID; }
        }

        public override int GetConnectTimeOut(String connectArgs)
        {
            const String XPATH_CONNECT = "timeOut";
            // Attribut du message en entrée
            XmlReader reader = CommonTools.CreateXmlReader(communicationManager.FilesManager, connectArgs, true, true, true);
            // Recherche du premier element - on se positionne dessus
            reader.Read();
            // The first Read may stop on an XML declaration. A second Read then moves onto the
            // root element, whose attributes are read next.
            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                reader.Read();
            }
            // Recuperation de la valeur
            String timeOut = reader.GetAttribute(XPATH_CONNECT);

            // Int32.Parse throws if the root element has no 'timeOut' attribute or its value is
            // not an integer, unlike GetTransactionTimeOut, which falls back to 0.
            return Int32.Parse(timeOut);
        }

        public override int GetDisconnectTimeOut(String disconnectArgs)
        {
            const String XPATH_DISCONNECT = "timeOut";
            // Attribut du message en entrée
            XmlReader reader = CommonTools.CreateXmlReader(communicationManager.FilesManager, disconnectArgs, true, true, true);
            // Recherche du premier element - on se positionne dessus
            reader.Read();
            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                reader.Read();
            }
            // Recuperation de la valeur
            String timeOut = reader.GetAttribute(XPATH_DISCONNECT);
            // Same rule as the connect timeout: a missing attribute throws rather than defaulting.
            return Int32.Parse(timeOut);
        }

        public override int GetTransactionTimeOut(String transactionRequest)
        {
            const String XPATH_TRANSACTION = "timeOut";
            // Attribut du message en entrée
            XmlReader reader = CommonTools.CreateXmlReader(communicationManager.FilesManager, transactionRequest, true, true, true);
            // Recherche du premier element - on se positionne dessus
            reader.Read();
            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                reader.Read();
            }
            // Recuperation de la valeur
            String timeOut = reader.GetAttribute(XPATH_TRANSACTION);

            // A missing 'timeOut' attribute means 0. For example, <MBReadHoldingRegistersRequest
            // timeOut="500"/> gives 500.
            return timeOut == null ? 0 : Int32.Parse(timeOut);
        }

        public override String ExecuteComRequest(String argument)
        {
            // Attribut du message en entrée
            XmlReader reader = CommonTools.CreateXmlReader(communicationManager.FilesManager, argument, true, true, true);
            // Recherche du premier element - on se positionne dessus
            reader.Read();
            if (reader.NodeType == XmlNodeType.XmlDeclaration)
            {
                reader.Read();
            }
            // The root element name selects the handler. A name not in executors makes the
            // dictionary indexer throw KeyNotFoundException.
            String idMessage = reader.Name;
            return this.executors[idMessage].Invoke(argument);
        }

        protected override IProtocolConvertor InstanciateConvertor()
        {
            // A new convertor is created on each call, sharing this protocol's file manager and
            // system tag.
            return new ModbusSerialConvertor(this, communicationManager.FilesManager, systemTag);
        }

        public override void OnTopologyChanged(string eventsArgs, string absolutDataPath)
        {
            
        }
    }
}

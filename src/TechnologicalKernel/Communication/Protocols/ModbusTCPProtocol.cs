/*
 * Routes Modbus TCP requests, given as XML strings, to connect, disconnect, abort or transaction
 * handlers through a table of name-to-delegate entries filled in the constructor. It also supplies
 * the timeouts and retry counts for those requests. Timeouts come from the timeOut attribute on
 * each request's root element. Retry counts come from defaults loaded once at construction and are
 * the same for every request. ExecuteComRequest and the three timeout getters each parse their
 * argument afresh with a reader built from the communication manager's files manager. They share
 * no state beyond the executor table and the loaded defaults.
 */
#pragma warning disable 1591

namespace TechnologicalKernel.Communication.Protocols {
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using KernelInterfaces.Architecture;
    using Shared;
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    /// <summary>
    /// Modbus TCP protocol: picks the handler from the root element name of the request and reads
    /// its retry counts from the Modbus transfer config file.
    /// </summary>
    internal class ModbusTCPProtocol : Protocol {
        private const string PROTOCOL_ID = "59629a41-285f-11db-a98b-0800200c9a66";
        public const string CONNECT_ID_REQUEST = "MBConnectRequest";
        public const string DISCONNECT_ID_REQUEST = "MBDisconnectRequest";
        public const string READ_HOLDING_REGISTERS_REQUEST = "MBReadHoldingRegistersRequest";
        public const string ABORT_REQUEST = "MBAbortRequest";
        public const string PRIVATE_REQUEST_REQUEST = "MBPrivateRequest";
        /// <summary>
        /// The response and error names below are never registered in executors, so passing a
        /// response buffer to ExecuteComRequest throws KeyNotFoundException.
        /// </summary>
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
        private const String MODBUS_CONNECTION_INFO_FILE = "ModbusTransferConfig.xml";

        /// <summary>
        /// Each handler receives the complete request XML string, not a positioned reader, and
        /// returns its result as a string.
        /// </summary>
        private delegate string ComRequestExecutor(string argument);
        private readonly Dictionary<string, ComRequestExecutor> executors;

        private Protocol.TransferConfigParams ModbusConfigParams;
        public ModbusTCPProtocol(CommunicationDataConvertor convertor, IMessageExecutor akMessenger, string systemTag, CommunicationManager communicationManager)
            : base(convertor, akMessenger, systemTag, communicationManager) {
            this.executors = new Dictionary<string, ComRequestExecutor>();
            // Keys must match the root element names of incoming requests; unknown names make
            // ExecuteComRequest throw KeyNotFoundException.
            this.executors.Add(CONNECT_ID_REQUEST, new ComRequestExecutor(DoConnect));
            this.executors.Add(DISCONNECT_ID_REQUEST, new ComRequestExecutor(DoDisconnect));
            // Six request kinds share DoTransaction, so any difference between them must be worked
            // out by that handler from the argument itself.
            this.executors.Add(READ_HOLDING_REGISTERS_REQUEST, new ComRequestExecutor(DoTransaction));
            this.executors.Add(PRIVATE_REQUEST_REQUEST, new ComRequestExecutor(DoTransaction));
            this.executors.Add(DEVICE_IDENTIFICATION_REQUEST, new ComRequestExecutor(DoTransaction));
            this.executors.Add(WRITE_SINGLE_REGISTER_REQUEST, new ComRequestExecutor(DoTransaction));
            this.executors.Add(WRITE_MULTIPLE_REGISTER_REQUEST, new ComRequestExecutor(DoTransaction));
            this.executors.Add(ABORT_REQUEST, new ComRequestExecutor(DoAbort));
            this.executors.Add(DIAGNOSTIC_REQUEST, new ComRequestExecutor(DoTransaction));

            // The defaults are read once here; later edits to the config file are not seen by this
            // instance.
            ModbusConfigParams = ReadDefaultTransferConfig(MODBUS_CONNECTION_INFO_FILE);
        }

        /// <summary>
        /// The request is ignored, so every transaction gets the same retry count, and the same
        /// holds for connect and disconnect below.
        /// </summary>
        public override int GetRetryNumber(string transactionRequest) {
            return ModbusConfigParams.defaultRetryNumber;
        }
        public override int GetConnectRetryNumber(string transactionRequest) {
            return ModbusConfigParams.defaultConnectRetryNumber;
        }
        public override int GetDisonnectRetryNumber(string transactionRequest) {
            return ModbusConfigParams.defaultDisconnectRetryNumber;
        }


        protected override string ProtocolId {
            get { return PROTOCOL_ID; }
        }

        /// <summary>
        /// Reads the timeOut attribute of the root element; a missing attribute makes Int32.Parse
        /// throw.
        /// </summary>
        public override int GetConnectTimeOut(string connectArgs) {
            string attributeName = "timeOut";
            // For a root such as MBConnectRequest with timeOut="500", this returns 500.
            // Int32.Parse throws FormatException on non-numeric text and OverflowException outside
            // the int range.
            XmlReader reader = CommonTools.CreateXmlReader(this.communicationManager.FilesManager, connectArgs, true, true, true);
            reader.Read();
            if (reader.NodeType == XmlNodeType.XmlDeclaration) {
                reader.Read();
            }
            string timeOut = reader.GetAttribute(attributeName);
            return Int32.Parse(timeOut);
        }

        public override int GetDisconnectTimeOut(string disconnectArgs) {
            string attributeName = "timeOut";
            // The parsing matches GetConnectTimeOut, so a missing timeOut throws here instead of
            // falling back to 0 as in GetTransactionTimeOut.
            XmlReader reader = CommonTools.CreateXmlReader(this.communicationManager.FilesManager, disconnectArgs, true, true, true);
            reader.Read();
            if (reader.NodeType == XmlNodeType.XmlDeclaration) {
                reader.Read();
            }
            string timeOut = reader.GetAttribute(attributeName);
            return Int32.Parse(timeOut);
        }

        public override int GetTransactionTimeOut(string transactionRequest) {
            string attributeName = "timeOut";
            int retVal;
            XmlReader reader = CommonTools.CreateXmlReader(this.communicationManager.FilesManager, transactionRequest, true, true, true);
            reader.Read();
            if (reader.NodeType == XmlNodeType.XmlDeclaration) {
                reader.Read();
            }
            string timeOut = reader.GetAttribute(attributeName);
            // A transaction without a timeOut attribute gets 0, so the wait ends at once unless
            // the response has already arrived.
            if (timeOut == null) {
                retVal = 0;
            } else {
                // A present but non-numeric or out-of-range value still throws.
                retVal = Int32.Parse(timeOut);
            }
            return retVal;
        }

        public override string ExecuteComRequest(string argument) {
            string requestType;

            XmlReader reader = CommonTools.CreateXmlReader(this.communicationManager.FilesManager, argument, true, true, true);
            // Skips a leading XML declaration so the reader rests on the root element.
            reader.Read();
            if (reader.NodeType == XmlNodeType.XmlDeclaration) {
                reader.Read();
            }
            // XmlReader.Name is the qualified name, so a prefixed root such as mb:MBConnectRequest
            // will not match any key.
            requestType = reader.Name;

            // The reader is left unused, and the handler parses the original string again.
            return this.executors[ requestType ].Invoke(argument);
        }
        protected override IProtocolConvertor InstanciateConvertor() {
            return new ModbusTCPConvertor(this, this.communicationManager.FilesManager, this.systemTag, this.communicationManager);
        }


        /// <summary>
        /// This protocol does nothing when the topology changes.
        /// </summary>
        public override void OnTopologyChanged(string eventsArgs, string absolutDataPath) {
        }
    }
}

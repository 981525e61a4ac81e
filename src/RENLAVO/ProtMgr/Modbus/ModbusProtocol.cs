using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// Modbus protocol answering the device services' requests (READ_PARAMETER, WRITE_PARAMETER,
    /// WRITE_MULTIPLE_PARAMETERS, DIAGNOSTICS, ZALLANEX_IDENTIFICATION, UmasUpload, connect,
    /// disconnect, abort). At the bottom of its chain it hands each request to the frame through
    /// the "ComRequest" service; above another protocol (Modbus over CANopen) it sends PDUs
    /// through it. The user connection info is the MBAddress element of the frame.
    /// </summary>
    public abstract class ModbusProtocol : PhysicalProtocol
    {
        private const string _AddressElement = "MBAddress";

        /// <summary>
        /// Attributes of the address element and their values
        /// </summary>
        protected readonly Dictionary<string, string> connectionInfo = new Dictionary<string, string>();

        protected ModbusProtocol(string id, IKernel kernel, ProtocolsManagerBrick protocolManager)
            : base(id, kernel, protocolManager)
        {
            RegisterConnectRequest(new ModbusConnectRequest(kernel, this));
            RegisterDisconnectRequest(new ModbusDisconnectRequest(kernel, this));
            RegisterAbortRequest(new ModbusAbortRequest(kernel, this));
            RegisterRequest(new ReadParameterRequest(kernel, this));
            RegisterRequest(new WriteParameterRequest(kernel, this));
            RegisterRequest(new WriteMultipleParametersRequest(kernel, this));
            RegisterRequest(new DiagnosticsRequest(kernel, this));
            RegisterRequest(new IdentificationRequest(kernel, this));
            RegisterRequest(new UmasUploadRequest(kernel, this));
        }

        protected override bool CanAcceptRequest()
        {
            return true;
        }

        /// <summary>
        /// Connections are opened by the connect request; there is no default one.
        /// </summary>
        protected override bool ConnectDefault()
        {
            return false;
        }

        protected override bool DisconnectDefault()
        {
            return true;
        }

        protected override void AbortDefault()
        {
        }

        protected override ConnectionParams CreateConnectionParams(params object[] arguments)
        {
            return new ModbusConnectionParams(arguments);
        }

        // The system device's abort disconnects with a flag in place of an id: it names no connection.
        protected override string GetConnectionIdFromDisconnect(params object[] arguments)
        {
            return Convert.ToString(arguments[0]);
        }

        protected override string GetConnectionIdFromAbort(params object[] arguments)
        {
            return Convert.ToString(arguments[0]);
        }

        public override void SetUserConnectionInfo(XmlReader inputReader)
        {
            foreach (string name in new List<string>(connectionInfo.Keys))
            {
                string value = inputReader.GetAttribute(name);
                if (value != null)
                {
                    connectionInfo[name] = value;
                }
            }
        }

        public override string GetUserConnectionInfoAsXml()
        {
            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(buffer, new XmlWriterSettings { OmitXmlDeclaration = true });
            writer.WriteStartElement(_AddressElement);
            writer.WriteAttributeString("protocolId", Id);
            foreach (KeyValuePair<string, string> attribute in connectionInfo)
            {
                writer.WriteAttributeString(attribute.Key, attribute.Value);
            }
            writer.WriteEndElement();
            writer.Close();
            return buffer.ToString();
        }

        public override string GetDataToSave()
        {
            return GetUserConnectionInfoAsXml();
        }

        public override void LoadSavedData(string dataToLoad)
        {
            if (!string.IsNullOrEmpty(dataToLoad))
            {
                XmlReader reader = XmlReader.Create(new StringReader(dataToLoad));
                reader.MoveToContent();
                SetUserConnectionInfo(reader);
            }
        }
    }
}

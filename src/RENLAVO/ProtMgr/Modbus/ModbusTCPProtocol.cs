using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// Modbus TCP. Connection info: ip address, tcp port and unit id, set by the frame.
    /// </summary>
    public class ModbusTCPProtocol : ModbusProtocol
    {
        private const string MODBUS_TCP_ID = "59629a41-285f-11db-a98b-0800200c9a66";

        public ModbusTCPProtocol(IKernel kernel, ProtocolsManagerBrick protocolManager)
            : base(MODBUS_TCP_ID, kernel, protocolManager)
        {
            connectionInfo["ipaddress"] = string.Empty;
            connectionInfo["tcpport"] = "502";
            connectionInfo["unitid"] = "255";
        }

        /// <summary>
        /// { ip address, tcp port as an int, unit id as a short }
        /// </summary>
        public override object[] GetUserConnectionInfoAsObjects()
        {
            return new object[] { connectionInfo["ipaddress"], Int32.Parse(connectionInfo["tcpport"]), Int16.Parse(connectionInfo["unitid"]) };
        }
    }
}

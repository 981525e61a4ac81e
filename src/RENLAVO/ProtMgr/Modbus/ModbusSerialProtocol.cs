using System;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// Modbus serial line (also the Modbus of Modbus over CANopen). Connection info: the slave
    /// address.
    /// </summary>
    public class ModbusSerialProtocol : ModbusProtocol
    {
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        public ModbusSerialProtocol(IKernel kernel, ProtocolsManagerBrick protocolManager)
            : base(MODBUS_SL_ID, kernel, protocolManager)
        {
            connectionInfo["address"] = "1";
        }

        /// <summary>
        /// { slave address as a byte }
        /// </summary>
        public override object[] GetUserConnectionInfoAsObjects()
        {
            return new object[] { Byte.Parse(connectionInfo["address"]) };
        }
    }
}

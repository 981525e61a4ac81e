using System;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// "READ_PARAMETER": reads holding registers. Arguments { connection id, start address,
    /// register count, timeout }; returns { connection id, value as hex, 4 digits a register }.
    /// </summary>
    public class ReadParameterRequest : ModbusRequest
    {
        public ReadParameterRequest(IKernel kernel, Protocol owner)
            : base("READ_PARAMETER", "MBReadHoldingRegistersRequest", "MBReadHoldingRegistersResponse", kernel, owner)
        {
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            return new string[] { "connectionId", ToText(arguments[0]), "startAddress", ToText(arguments[1]), "quantity", ToText(arguments[2]), "timeOut", ToText(arguments[3]) };
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            return new object[] { response.GetAttribute("connectionId"), response.GetAttribute("value") };
        }

        protected override byte[] EncodePdu(object[] arguments)
        {
            return Pdu(0x03, Convert.ToInt32(arguments[1]), Convert.ToInt32(arguments[2]));
        }

        /// <summary>
        /// Function code, byte count, then the register bytes.
        /// </summary>
        protected override object[] DecodePdu(byte[] pdu)
        {
            byte[] values = new byte[pdu[1]];
            Array.Copy(pdu, 2, values, 0, values.Length);
            return new object[] { string.Empty, ToHex(values) };
        }
    }
}

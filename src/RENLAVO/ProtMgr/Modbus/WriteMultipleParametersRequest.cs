using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// "WRITE_MULTIPLE_PARAMETERS": writes consecutive registers. Arguments { connection id,
    /// start address, register values as decimal strings, timeout }; returns { connection id }.
    /// The values go out as hex, 4 digits a register.
    /// </summary>
    public class WriteMultipleParametersRequest : ModbusRequest
    {
        public WriteMultipleParametersRequest(IKernel kernel, Protocol owner)
            : base("WRITE_MULTIPLE_PARAMETERS", "MBWriteMultipleRegistersRequest", "MBWriteMultipleRegistersResponse", kernel, owner)
        {
        }

        private static string GetValues(object registers)
        {
            StringBuilder values = new StringBuilder();
            foreach (string register in (IEnumerable<string>)registers)
            {
                values.Append(UInt16.Parse(register).ToString("X4"));
            }
            return values.ToString();
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            return new string[] { "communicationId", ToText(arguments[0]), "startAddress", ToText(arguments[1]), "value", GetValues(arguments[2]), "timeOut", ToText(arguments[3]) };
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            return new object[] { response.GetAttribute("communicationId") };
        }

        /// <summary>
        /// Function code, start address, register count, byte count, then the register bytes.
        /// </summary>
        protected override byte[] EncodePdu(object[] arguments)
        {
            byte[] values = FromHex(GetValues(arguments[2]));
            byte[] header = Pdu(0x10, Convert.ToInt32(arguments[1]), values.Length / 2);
            byte[] pdu = new byte[header.Length + 1 + values.Length];
            header.CopyTo(pdu, 0);
            pdu[header.Length] = (byte)values.Length;
            values.CopyTo(pdu, header.Length + 1);
            return pdu;
        }

        protected override object[] DecodePdu(byte[] pdu)
        {
            return new object[] { string.Empty };
        }
    }
}

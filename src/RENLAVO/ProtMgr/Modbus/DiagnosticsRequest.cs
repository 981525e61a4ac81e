/*
 * Builds the Modbus diagnostics request in two forms: as XML attributes for an
 * MBDiagnosticsRequest message, and as a raw PDU with function code 0x08. It reads the answer back
 * from either an XML response or a raw PDU. Both paths share one argument order, with the
 * sub-function at index 1 and the hex data at index 2.
 */
using System;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// "DIAGNOSTICS": arguments { connection id, sub-function, data as hex, timeout }; returns
    /// { connection id, sub-function, data as hex }.
    /// </summary>
    public class DiagnosticsRequest : ModbusRequest
    {
        public DiagnosticsRequest(IKernel kernel, Protocol owner)
            : base("DIAGNOSTICS", "MBDiagnosticsRequest", "MBDiagnosticsResponse", kernel, owner)
        {
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            return new string[] { "communicationId", ToText(arguments[0]), "subFunction", ToText(arguments[1]), "data", ToText(arguments[2]), "timeOut", ToText(arguments[3]) };
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            return new object[] { response.GetAttribute("communicationId"), response.GetAttribute("subFunction"), response.GetAttribute("data") };
        }

        protected override byte[] EncodePdu(object[] arguments)
        {
            // Pdu builds the header from the function code and the sub-function. The decoded data
            // bytes are then appended right after it, whatever its length.
            byte[] header = Pdu(0x08, Convert.ToInt32(arguments[1]));
            byte[] data = FromHex(ToText(arguments[2]));
            byte[] pdu = new byte[header.Length + data.Length];
            header.CopyTo(pdu, 0);
            data.CopyTo(pdu, header.Length);
            return pdu;
        }

        /// <summary>
        /// Function code, sub-function word, then the data.
        /// </summary>
        protected override object[] DecodePdu(byte[] pdu)
        {
            // The first three bytes are the function code and the big-endian sub-function word, so
            // bytes 08 00 01 12 34 give sub-function "1" and two data bytes. A PDU shorter than
            // three bytes makes the length negative, and the allocation throws.
            byte[] data = new byte[pdu.Length - 3];
            Array.Copy(pdu, 3, data, 0, data.Length);
            // A PDU carries no connection id, so an empty string fills that slot and keeps the
            // result the same shape as DecodeResponse.
            return new object[] { string.Empty, ((pdu[1] << 8) | pdu[2]).ToString(), ToHex(data) };
        }
    }
}

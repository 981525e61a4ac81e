/*
 * Describes the single-register write in two forms: as XML attributes for an
 * MBWriteSingleRegisterRequest message, and as a raw PDU with function code 0x06 carrying the
 * address and the value.
 */
using System;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// "WRITE_PARAMETER": writes one register. Arguments { connection id, address, value as 4
    /// hex digits, timeout }; returns { connection id }.
    /// </summary>
    public class WriteParameterRequest : ModbusRequest
    {
        public WriteParameterRequest(IKernel kernel, Protocol owner)
            : base("WRITE_PARAMETER", "MBWriteSingleRegisterRequest", "MBWriteSingleRegisterResponse", kernel, owner)
        {
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            // The value is left-padded to four characters, so "1F" is sent as "001F". A longer
            // string is kept as it is.
            return new string[] { "communicationId", ToText(arguments[0]), "address", ToText(arguments[1]), "value", ToText(arguments[2]).PadLeft(4, '0'), "timeOut", ToText(arguments[3]) };
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            return new object[] { response.GetAttribute("communicationId") };
        }

        protected override byte[] EncodePdu(object[] arguments)
        {
            // The value text is parsed as hexadecimal, so "001F" becomes 31. Text that is not hex
            // makes Convert.ToInt32 throw a FormatException.
            return Pdu(0x06, Convert.ToInt32(arguments[1]), Convert.ToInt32(ToText(arguments[2]), 16));
        }

        protected override object[] DecodePdu(byte[] pdu)
        {
            // The PDU content is not read; only the empty connection id slot is returned, matching
            // the one-element shape of DecodeResponse.
            return new object[] { string.Empty };
        }
    }
}

/*
 * Builds a private request whose payload is assembled from the caller's middle arguments. It is
 * sent either as hex text in the privateRequest XML attribute or as raw bytes. GetAttributes
 * reuses EncodePdu, so both forms carry the same bytes. Both decoders return the connection id
 * slot followed by the reply bytes.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// "UmasUpload": a private request whose bytes are the caller's fields in order (a ushort as
    /// two big-endian bytes). Arguments { connection id, fields…, timeout }; returns
    /// { connection id, reply bytes }.
    /// </summary>
    public class UmasUploadRequest : ModbusRequest
    {
        public UmasUploadRequest(IKernel kernel, Protocol owner)
            : base("UmasUpload", "MBPrivateRequest", "MBPrivateResponse", kernel, owner)
        {
        }

        protected override byte[] EncodePdu(object[] arguments)
        {
            List<byte> bytes = new List<byte>();
            // Index 0 is the connection id and the last index is the timeout, so only the fields
            // between them become bytes.
            for (int index = 1; index < arguments.Length - 1; index++)
            {
                // A ushort adds its high byte first. Any other value adds only its low byte, so
                // the ushort 0x1234 gives 0x12 0x34 while the int 0x1234 gives 0x34. A value
                // outside 0 to 65535 makes Convert.ToUInt16 throw.
                if (arguments[index] is ushort)
                {
                    bytes.Add((byte)((ushort)arguments[index] >> 8));
                }
                bytes.Add((byte)Convert.ToUInt16(arguments[index]));
            }
            return bytes.ToArray();
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            return new string[] { "connectionId", ToText(arguments[0]), "privateRequest", ToHex(EncodePdu(arguments)), "timeOut", ToText(arguments[arguments.Length - 1]) };
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            // A missing privateResponse attribute is replaced by an empty string, so FromHex never
            // receives null.
            return new object[] { response.GetAttribute("connectionId"), FromHex(response.GetAttribute("privateResponse") ?? string.Empty) };
        }

        protected override object[] DecodePdu(byte[] pdu)
        {
            return new object[] { string.Empty, pdu };
        }
    }
}

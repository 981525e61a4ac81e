/*
 * Describes MB_DISCONNECT, which sends the connection id and timeout as XML attributes and has no
 * raw PDU form, since both PDU methods return null. A native-format reply is not parsed.
 * DecodeFromNativeFormat answers with requestOwner.Id in the slot where DecodeResponse puts the
 * connectionId attribute.
 */
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// Closes a connection: arguments { connection id, timeout }; returns { connection id }.
    /// </summary>
    public class ModbusDisconnectRequest : ModbusRequest
    {
        public ModbusDisconnectRequest(IKernel kernel, Protocol owner)
            : base("MB_DISCONNECT", "MBDisconnectRequest", "MBDisconnectResponse", kernel, owner)
        {
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            return new string[] { "connectionId", ToText(arguments[0]), "timeOut", ToText(arguments[1]) };
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            return new object[] { response.GetAttribute("connectionId") };
        }

        protected override byte[] EncodePdu(object[] arguments)
        {
            return null;
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            // The response bytes are never read, so any reply, including null or empty, yields the
            // same one-element result.
            return new object[] { requestOwner.Id };
        }

        protected override object[] DecodePdu(byte[] pdu)
        {
            return null;
        }
    }
}

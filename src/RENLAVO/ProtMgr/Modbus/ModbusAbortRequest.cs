/*
 * Describes the MB_ABORT request, which exists only in XML form. Its attributes carry just the
 * connection id, and its response decodes to an empty array. Both PDU methods return null, so this
 * request has no raw Modbus encoding.
 */
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// Drops a connection at once: arguments { connection id }.
    /// </summary>
    public class ModbusAbortRequest : ModbusRequest
    {
        public ModbusAbortRequest(IKernel kernel, Protocol owner)
            : base("MB_ABORT", "MBAbortRequest", "MBAbortResponse", kernel, owner)
        {
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            return new string[] { "connectionId", ToText(arguments[0]) };
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            return new object[0];
        }

        protected override byte[] EncodePdu(object[] arguments)
        {
            return null;
        }

        protected override object[] DecodePdu(byte[] pdu)
        {
            return null;
        }
    }
}

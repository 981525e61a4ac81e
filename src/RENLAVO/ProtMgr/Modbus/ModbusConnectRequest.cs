using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// Opens a connection: arguments { slave address, timeout } on a serial link or
    /// { ip address, tcp port, unit id, timeout } on TCP; returns { connection id }.
    /// </summary>
    public class ModbusConnectRequest : ModbusRequest
    {
        public ModbusConnectRequest(IKernel kernel, Protocol owner)
            : base("MB_CONNECT", "MBConnectRequest", "MBConnectResponse", kernel, owner)
        {
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            if (arguments.Length > 2)
            {
                return new string[] { "ipaddress", ToText(arguments[0]), "tcpport", ToText(arguments[1]), "unitid", ToText(arguments[2]), "timeOut", ToText(arguments[3]) };
            }
            return new string[] { "address", ToText(arguments[0]), "timeOut", ToText(arguments[1]) };
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            return new object[] { response.GetAttribute("connectionId") };
        }

        /// <summary>
        /// Above another protocol nothing is sent: Modbus uses the link of the protocol below,
        /// which opens its own default connection.
        /// </summary>
        protected override byte[] EncodePdu(object[] arguments)
        {
            return null;
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            return new object[] { requestOwner.Id };
        }

        protected override object[] DecodePdu(byte[] pdu)
        {
            return null;
        }
    }
}

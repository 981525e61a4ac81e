using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// A request of the Modbus protocols. Alone on its link it goes to the frame as the Modbus
    /// request XML of the "ComRequest" service (a root element with attributes); above another
    /// protocol (Modbus over CANopen) it goes as the Modbus PDU, function code then data.
    /// </summary>
    public abstract class ModbusRequest : SimpleRequestForPhysical
    {
        private const string _ErrorResponse = "MBErrorResponse";
        private const int _ExceptionFlag = 0x80;

        private readonly string requestElement;
        private readonly string responseElement;

        protected ModbusRequest(string id, string requestElement, string responseElement, IKernel kernel, Protocol owner)
            : base(id, kernel, owner)
        {
            this.requestElement = requestElement;
            this.responseElement = responseElement;
        }

        /// <summary>
        /// Attributes of the request element, as name then value, from the caller's arguments.
        /// </summary>
        protected abstract string[] GetAttributes(object[] arguments);

        /// <summary>
        /// Result for the caller, read from the response element the reader stands on.
        /// </summary>
        protected abstract object[] DecodeResponse(XmlReader response);

        /// <summary>
        /// Modbus PDU of the request, or null when the request sends nothing on a sub-protocol.
        /// </summary>
        protected abstract byte[] EncodePdu(object[] arguments);

        /// <summary>
        /// Result for the caller, read from the reply PDU (function code first).
        /// </summary>
        protected abstract object[] DecodePdu(byte[] pdu);

        public override string EncodeInPS3Format(object[] arguments)
        {
            StringBuilder buffer = new StringBuilder();
            XmlWriter writer = XmlWriter.Create(buffer, new XmlWriterSettings { OmitXmlDeclaration = true });
            writer.WriteStartElement(requestElement);
            string[] attributes = GetAttributes(arguments);
            for (int index = 0; index < attributes.Length; index += 2)
            {
                writer.WriteAttributeString(attributes[index], attributes[index + 1]);
            }
            writer.WriteEndElement();
            writer.Close();
            return buffer.ToString();
        }

        /// <summary>
        /// A Modbus exception reply gives null and leaves its code as the manager's last error
        /// code, where callers read it.
        /// </summary>
        public override object[] DecodePS3Format(string response)
        {
            if (string.IsNullOrEmpty(response))
            {
                return null;
            }
            XmlReader reader = XmlReader.Create(new StringReader(response));
            reader.MoveToContent();
            if (reader.Name == _ErrorResponse)
            {
                SetModbusError(reader.GetAttribute("modbusExceptionCode"), response);
                return null;
            }
            return reader.Name == responseElement ? DecodeResponse(reader) : null;
        }

        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            return EncodePdu(arguments);
        }

        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            if (response == null || response.Length == 0)
            {
                return null;
            }
            if ((response[0] & _ExceptionFlag) != 0)
            {
                SetModbusError(response.Length > 1 ? response[1].ToString(CultureInfo.InvariantCulture) : null, ToHex(response));
                return null;
            }
            return DecodePdu(response);
        }

        private void SetModbusError(string exceptionCode, string error)
        {
            requestOwner.ProtocolsManager.LastErrorCode = exceptionCode;
            requestOwner.ProtocolsManager.LastErrorDescription = "Modbus exception " + exceptionCode;
            requestOwner.ProtocolsManager.LastError = error;
        }

        #region Helpers

        protected static string ToText(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        protected static string ToHex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty);
        }

        protected static byte[] FromHex(string hex)
        {
            byte[] bytes = new byte[hex.Length / 2];
            for (int index = 0; index < bytes.Length; index++)
            {
                bytes[index] = Convert.ToByte(hex.Substring(index * 2, 2), 16);
            }
            return bytes;
        }

        /// <summary>
        /// Function code then 16-bit big-endian words.
        /// </summary>
        protected static byte[] Pdu(byte functionCode, params int[] words)
        {
            byte[] pdu = new byte[1 + words.Length * 2];
            pdu[0] = functionCode;
            for (int index = 0; index < words.Length; index++)
            {
                pdu[1 + index * 2] = (byte)(words[index] >> 8);
                pdu[2 + index * 2] = (byte)words[index];
            }
            return pdu;
        }

        #endregion
    }
}

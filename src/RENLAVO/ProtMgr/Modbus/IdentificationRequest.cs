using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Modbus
{
    /// <summary>
    /// "ZALLANEX_IDENTIFICATION": reads the device identification from object 0. Arguments
    /// { connection id, read device id code, timeout }; returns { connection id, read device id
    /// code, conformity level, more follows, next object id, number of objects, objects } where
    /// each object is { object id as 2 hex digits, value }.
    /// </summary>
    public class IdentificationRequest : ModbusRequest
    {
        public IdentificationRequest(IKernel kernel, Protocol owner)
            : base("ZALLANEX_IDENTIFICATION", "MBReadDeviceIdentificationRequest", "MBReadDeviceIdentificationResponse", kernel, owner)
        {
        }

        protected override string[] GetAttributes(object[] arguments)
        {
            return new string[] { "connectionId", ToText(arguments[0]), "readDeviceCode", ToText(arguments[1]), "objectId", "0", "timeOut", ToText(arguments[2]) };
        }

        private static string ToObjectId(string objectId)
        {
            int value;
            return int.TryParse(objectId, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value.ToString("X2") : objectId;
        }

        protected override object[] DecodeResponse(XmlReader response)
        {
            object[] result = new object[]
            {
                response.GetAttribute("connectionId"), response.GetAttribute("readDeviceIdCode"), response.GetAttribute("conformityLevel"),
                response.GetAttribute("moreFollows"), response.GetAttribute("nextObjectId"), response.GetAttribute("numberOfObjects"), null
            };
            List<string[]> objects = new List<string[]>();
            while (response.ReadToFollowing("IdentificationObject"))
            {
                objects.Add(new string[] { ToObjectId(response.GetAttribute("objectId")), response.GetAttribute("objectValue") });
            }
            result[6] = objects;
            return result;
        }

        protected override byte[] EncodePdu(object[] arguments)
        {
            return new byte[] { 0x2B, 0x0E, Convert.ToByte(arguments[1]), 0 };
        }

        /// <summary>
        /// 0x2B, 0x0E, code, conformity level, more follows, next object id, number of objects,
        /// then each object as id, length and bytes.
        /// </summary>
        protected override object[] DecodePdu(byte[] pdu)
        {
            List<string[]> objects = new List<string[]>();
            int index = 7;
            for (int count = 0; count < pdu[6]; count++)
            {
                objects.Add(new string[] { pdu[index].ToString("X2"), Encoding.ASCII.GetString(pdu, index + 2, pdu[index + 1]) });
                index += 2 + pdu[index + 1];
            }
            return new object[] { string.Empty, ToText(pdu[2]), ToText(pdu[3]), ToText(pdu[4]), ToText(pdu[5]), ToText(pdu[6]), objects };
        }
    }
}

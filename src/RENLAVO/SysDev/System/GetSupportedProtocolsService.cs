/*
 * Input service that reports the owner's physical protocols as XML. DecodeParameters ignores the
 * request. ExecuteService fetches the protocol names from the owner's protocol manager.
 * EncodeResult writes each name as a SupportedProtocol element under a GetSupportedProtocolsRet
 * root and returns the text as the single result.
 */
using System;
using System.Collections.Generic;
using System.Text;

using RENLAVO.SysDev.Architecture;
using System.Xml;
using System.Xml.Schema;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    class GetSupportedProtocolsService : InputService
    {
        const string DefaultCultureName = "en-US";
        public GetSupportedProtocolsService(DeviceBrick serviceOwner)
            : base("GetSupportedProtocols", serviceOwner)
        {

        }

        #region InputService Members

        protected override object[] DecodeParameters(object[] parameters)
        {
          
                // Every request gets the same reply, whatever arguments it carries.
                return new object[] { };
            
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            // The protocol list comes from the owner's protocol manager; an empty list gives a
            // root element with no children.
            ICollection<string> protocols = serviceOwner.ProtocolManager.GetPhysicalProtocolsList();

            return new object[] { protocols };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            StringBuilder bufferReturn = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, bufferReturn);
            Writing.StartBuffer(writer, "GetSupportedProtocolsRet", null);


            // This cast relies on ExecuteService having placed an ICollection<string> at index 0.
            ICollection<string> protocols = (ICollection<string>)parameters[0];

            // Writes one SupportedProtocol element per protocol, with the name in its id
            // attribute.
            foreach (String protocol in protocols)
            {
                writer.WriteStartElement("SupportedProtocol");
                // WriteAttributeString escapes special characters in the name. For example,
                // protocols "A" and "B" give two elements, with id="A" and id="B".
                writer.WriteAttributeString("id", protocol);
                writer.WriteEndElement();
            }

            Writing.CloseBuffer(writer);
            return new object[] { bufferReturn.ToString() };
        }

        #endregion
    }
}

/*
 * Handles a SetCurrentProtocol request through the InputService steps. DecodeParameters reads
 * protocolId from the SetCurrentProtocolArgs XML. ExecuteService hands it to
 * SystemDeviceBrick.SetWorkingProtocol. EncodeResult writes that call's boolean answer as the
 * accepted attribute of a SetCurrentProtocolRet XML string.
 */
using System;
using System.Text;
using System.Xml;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service that sets the communication protocol the frame has chosen as the working protocol of the system device,
    /// which loads the device services of that protocol.
    /// Input : SetCurrentProtocolArgs@protocolId
    /// Output : SetCurrentProtocolRet@accepted
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    internal class SetCurrentProtocolService : InputService
    {
        private SystemDeviceBrick systemDevice;

        public SetCurrentProtocolService(SystemDeviceBrick serviceOwner)
            : base("SetCurrentProtocol", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlReader setCurrentProtocolArgs = Tools.Xml.Reading.CreateXmlReader((string)parameters[0], true, true, true);
            object[] decodedParameters = null;
            // Unlike the other argument decoders, this one doesn't reject a missing protocolId
            // attribute: GetAttribute then returns null, and that null is passed on to
            // SetWorkingProtocol. Only a missing SetCurrentProtocolArgs element gives null
            // parameters.
            if (setCurrentProtocolArgs.ReadToFollowing("SetCurrentProtocolArgs"))
            {
                decodedParameters = new object[] { setCurrentProtocolArgs.GetAttribute("protocolId") };
            }
            setCurrentProtocolArgs.Close();
            return decodedParameters;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            bool accepted = this.systemDevice.SetWorkingProtocol((string)parameters[0]);
            return new object[] { accepted };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriter resultWr = Tools.Xml.Writing.CreateXmlWriter(true, true, builder);
            Tools.Xml.Writing.StartBuffer(resultWr, "SetCurrentProtocolRet", null);
            // bool.ToString gives "True" or "False" with a capital letter, so the attribute reads
            // accepted="True" or accepted="False".
            resultWr.WriteAttributeString("accepted", parameters[0].ToString());
            Tools.Xml.Writing.CloseBuffer(resultWr);
            return new object[] { builder.ToString() };
        }
    }
}

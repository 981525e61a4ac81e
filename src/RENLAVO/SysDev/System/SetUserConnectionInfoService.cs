/*
 * Passes an XML string unchanged to the owner's protocols manager as user connection info and
 * answers with an empty string.
 */
#region Using directives

using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;


#endregion

namespace RENLAVO.SysDev.System
{
    class SetUserConnectionInfoService : InputService
    {
        public SetUserConnectionInfoService(DeviceBrick serviceOwner)
            :base("SetUserConnectionInfo", serviceOwner)
        {
        }

        protected override object[] DecodeParameters(params object[] parameters)
        {
            // parameters is an xml doc
            return parameters; // NOTE : parameter will stay as xmlDoc. It will be decoded later
        }

        protected override object[] ExecuteService(params object[] parameters)
        {
            // parameters[0] must be the XML string; DecodeParameters leaves it untouched, so a
            // non-string value makes this cast throw.
            string strXml = (string)parameters[0];
            serviceOwner.ProtocolsManager.SetUserConnectionInfo(strXml);
            return new object[] { "" };
        }

        protected override object[] EncodeResult(params object[] parameters)
        {
            return new object[] { "" };
        }
    }
}

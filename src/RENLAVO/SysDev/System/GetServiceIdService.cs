/*
 * Answers a GetServiceId request in the three steps the InputService base drives. DecodeParameters
 * turns the GetServiceIdArgs XML into an int function id. ExecuteService asks the system device's
 * function manager for the service of that function. EncodeResult passes a string answer from the
 * manager on unchanged; any other answer yields a GetServiceIdRet document with an empty
 * serviceId.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service giving the id of the service (or screen) that executes a function of the functions list.
    /// Input : GetServiceIdArgs@functionId
    /// Output : GetServiceIdRet@serviceId
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    internal class GetServiceIdService : InputService
    {
        /// <summary>
        /// Typed owner kept so that ExecuteService can reach its functionManager.
        /// </summary>
        private SystemDeviceBrick systemDevice;

        public GetServiceIdService(SystemDeviceBrick serviceOwner)
            : base("GetServiceId", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            XmlReader getServiceIdArgs = Tools.Xml.Reading.CreateXmlReader((string)parameters[0], true, true, true);
            object[] decodedParameters = null;
            // Only the first GetServiceIdArgs element is read, and a missing element or a missing
            // functionId attribute leaves the result null. With invariant culture, a functionId
            // such as "12" becomes the int 12, while a non-numeric value makes Convert.ToInt32
            // throw.
            if (getServiceIdArgs.ReadToFollowing("GetServiceIdArgs"))
            {
                string functionIdStr = getServiceIdArgs.GetAttribute("functionId");
                if (functionIdStr != null)
                {
                    decodedParameters = new object[] { Convert.ToInt32(functionIdStr, CultureInfo.InvariantCulture) };
                }
            }
            getServiceIdArgs.Close();
            return decodedParameters;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            return new object[] { this.systemDevice.functionManager.GetFunctionService((int)parameters[0]) };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            // The functions manager answers the GetServiceIdRet document itself.
            if (parameters[0] is string)
            {
                return parameters;
            }
            StringBuilder builder = new StringBuilder();
            XmlWriter resultWr = Tools.Xml.Writing.CreateXmlWriter(true, true, builder);
            Tools.Xml.Writing.StartBuffer(resultWr, "GetServiceIdRet", null);
            // Without a function the service id is empty.
            resultWr.WriteAttributeString("serviceId", string.Empty);
            Tools.Xml.Writing.CloseBuffer(resultWr);
            return new object[] { builder.ToString() };
        }
    }
}

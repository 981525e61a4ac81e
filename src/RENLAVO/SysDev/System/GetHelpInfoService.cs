using System;

using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service to get the help documents of the DTM.
    /// Input : NO INPUT PARAMETER
    /// Output : string containing the GetHelpInfoRet xml read from GetHelpInfo.xml of the system device data
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class GetHelpInfoService : InputService
    {
        private const string _XmlFilePath = "GetHelpInfo.xml";

        private SystemDeviceBrick systemDevice;

        public GetHelpInfoService(SystemDeviceBrick serviceOwner)
            : base("GetHelpInfo", serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            return new object[] {};
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            return parameters;
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            String fullPathXML = systemDevice.Kernel.GetFullAbsoluteDataPath(systemDevice, _XmlFilePath);
            global::System.Xml.XmlDocument document = new global::System.Xml.XmlDocument();
            document = kernel.FilesManager.BuildXmlDocument(fullPathXML, document);
            return new object[] { document.InnerXml };
        }
    }
}

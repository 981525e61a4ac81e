#region Using directives

using System;
using System.Xml;
using System.Collections.Generic;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;



#endregion

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Get files that defines supported devices, given a protocol ID.
    /// </summary>
    [DefaultService(true)] // called from the any other ClassicETL device
    public class GetSupportedDevicesService : InputService
    {
        /* Check the given parameter xml;
         * its certainly useless to make a comparison because the commands subscribing
         * services come with a definned schema in Datamodel.xml.
         */
        private const string _SERVICE_SCHEMA_FILE = @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\GetSupportedDevicesArgs.xsd";



        // Get protocol ID from parameters
        private const string _XPathprotocolIdSelect = @"./GetSupportedDevicesArgs/@protocolId";
   
        private SystemDeviceBrick systemDevice;

        /* For now, to manage device types supported AND generation process (device files etc),
         * we hardcode the process here for given protocol id.
         * A typical device inclusion implies:
         * - change this map to add a new file
         * ATTENTION !! This file has to be put in the list of supplied files in RENLAVO.SysDev.Architecture.SystemDevice.RegisterPackagedDeviceFiles()
         * !!
         */
        private Dictionary<string, string> returnedFilesByProtocolId;



        /// <summary>
        /// Only protocol IDs listed in this map yield a file; any other ID gives an empty result.
        /// </summary>
        public GetSupportedDevicesService(SystemDeviceBrick serviceOwner)
            : base("GetSupporteddevices", serviceOwner)
        {
            this.systemDevice = serviceOwner;
            this.returnedFilesByProtocolId = new Dictionary<string, string>(2);
            
            // Keys are lower-case because DecodeParameters lower-cases the incoming ID before
            // lookup.
            this.returnedFilesByProtocolId.Add("5acf9421-8950-4d76-845d-0dba019a4944", "SupportedDevicesByCANopen.xml");
            this.returnedFilesByProtocolId.Add("59629a40-285f-11db-a98b-0800200c9a66", "SupportedDevicesByModbusSL.xml"); 
            this.returnedFilesByProtocolId.Add("59629a41-285f-11db-a98b-0800200c9a66", "SupportedDevicesByModbusTCP.xml");
        }




        /// <summary>
        /// Extracts the lower-cased protocol ID from the request xml.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        protected override object[] DecodeParameters(params object[] parameters)
        {
            XmlDocument xmlParameters = new XmlDocument();
            // LoadXml throws on malformed request text, so a bad request fails here rather than
            // returning empty.
            string strWholeRqst = (string) parameters[0];
            xmlParameters.LoadXml(strWholeRqst);
            object[] argTable = null;

            // The XPath selects the protocolId attribute of the root element; SelectSingleNode
            // returns null when it is absent.
            XmlNode selected = xmlParameters.SelectSingleNode(_XPathprotocolIdSelect);
            XmlAttribute protId = selected as XmlAttribute;
            if (protId != null)
            {
                // With no protocolId attribute argTable stays null, which EncodeResult then
                // indexes.
                argTable = new object[] { protId.Value.ToLower() };
            }
            return argTable;
        }



        protected override object[] ExecuteService(params object[] parameters)
        {
            // No work is done at execute time; the protocol ID flows straight through to
            // EncodeResult.
            return parameters;
        }



        protected override object[] EncodeResult(params object[] parameters)
        {
            string result = "";
            // The ID is already lower-cased, matching the map keys, e.g. an upper-case request
            // still finds its file.
            string protocolId = (string) parameters[0];
           
            if (this.returnedFilesByProtocolId.ContainsKey(protocolId))
            {
                string resultFile = this.returnedFilesByProtocolId[protocolId];
                // The file name is resolved to an absolute path under the system device's data
                // directory.
                string supportedDevicesSourcePath = systemDevice.Kernel.GetFullAbsoluteDataPath(systemDevice, resultFile);
                XmlDocument sketchXmlDoc = new XmlDocument();
                // Without a kernel the document stays empty and InnerXml yields an empty string.
                if (kernel != null)
                {
                    sketchXmlDoc = kernel.FilesManager.BuildXmlDocument(supportedDevicesSourcePath, sketchXmlDoc);
                }
                // An unknown protocol ID or empty document returns an empty string rather than an
                // error.
                result = sketchXmlDoc.InnerXml;
            }            
            
            return new object[] { result };
        }
    }
}

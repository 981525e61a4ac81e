using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using ArchitectureLayer;
using Tools.Xml;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
namespace RENLAVO.SysDev.System
{
    #region CLASS DECLARE - ImportLoaderData
    /// <summary>
    /// Service of systemdevice used to retrieve data from the loader to set the topology. 
    /// </summary>
    [DefaultServiceAttribute(true)]
    public class ImportLoaderData : SynchronousService
    {
        #region IMPLEMENTATION - CONST

        /// <summary>
        /// Names of device services this service calls through the system device.
        /// </summary>
        private const string _CheckCompatibilityData = "CheckCompatibilityData";
        private const string _LoaderConfigureDevices = "LoaderConfigureDevices";
        private const string _LoaderSetTopology      = "LoaderSetTopology";
        public const  string _ServiceId         = "ImportLoaderData";
        private const string _TopologyModel     = "MDL#Topology|CFG#Drive_Temp";

        #endregion

        #region [REGION CONST XML]
        //Used in the xml file to description to device tree assembled in the systemDevice
        private const string _ConfigFile          = "CfgFile";
        private const string _ConfigFile_Data     = "Data";
        private const string _ConfigFileAttribute_FileID    = "CfgFileID";
        private const string _DeviceCompatibilityData   = "DeviceCompatibilityData";
        private const string _DeviceConfigurationSlot   = "ConfigurationSlot";
        private const string _DeviceConfigurationSlotAttribute_SlotID = "ConfigurationSlotID";
        private const string _DeviceNode                = "Device";
        private const string _DeviceNodeAttribute_DeviceID   = "DeviceID";
        private const string _DeviceNodeAttribute_DeviceSlot = "DeviceSlot";
        private const string _SystemConfigFile              = "SystemConfigurationFile";
        //
        // Xml version of file sent to device to update configuration
        // 
        protected const	string _XmlFormatVersion = "http://schemas.vendor.example/ML/configuration/1.0";
        protected const string _XmlFormatVersionNamespace = "n1";
        #endregion

        private readonly SystemDeviceBrick systemDevice;

        #region CONSTRUCTOR - ImportLoaderData
        /// <summary>
        /// ImportLoaderData Constructor.
        /// </summary> 
        /// <param name="serviceOwner">Device that owns this service</param>
        public ImportLoaderData(SystemDeviceBrick serviceOwner)
            : base(_ServiceId, serviceOwner)
        {
            systemDevice = serviceOwner;
        }
        #endregion
        /// <summary>
        /// This method will be called when the service is executed.
        /// </summary> 
        /// <param name="argument">the argument</param>
        /// <returns>The result of the service</returns> 
        protected override object[] DoExecute(params object[] arguments)
        {
            Boolean acceptImportData = true;
            // arguments[0] is the XML content itself, not a file path.
            StringReader xmlContentReader  = new StringReader((string)arguments[0]);
            XmlReader reader         = XmlReader.Create(xmlContentReader);

            // Puts the device into topology edit mode before anything from the file is applied.
            systemDevice.PrepareForEditTopology(true);

                // parse and build the object model 
                string loaderConfigFileXmlVersion = GetLoaderConfigFileVersion(reader);
                // Uses the same reader, so parsing continues right after the
                // SystemConfigurationFile start element found by the version step.
                DeviceStructure loaderConfigData = GetConfigDataFromLoaderFile(reader, loaderConfigFileXmlVersion);
                
                // check if the data from the loader is compatible with the modelling
                CompatibilityTestResult testResult = CheckCompatibilityData(loaderConfigData);
                // Only Rejected stops the import. Every other compatibility result lets it
                // proceed.
                if (testResult == CompatibilityTestResult.Rejected)
                {
                    acceptImportData = false;
                }

                // if device and loader data are compatible, update the device topology
                if (acceptImportData)
                {
                    acceptImportData = SetTopologyPM(loaderConfigData);
                }

                // once the device topology is set, configure the devices
                // set the configuration data into the dataManagers
                if (acceptImportData)
                {
                    // The topology is applied before the devices are configured, so the
                    // configuration data targets the devices that now exist.
                    systemDevice.ApplyTopology(true);
                    object[] results = systemDevice.ExecuteSynchronousDeviceService(_LoaderConfigureDevices, loaderConfigData);
                    // results[0] must be a bool from the LoaderConfigureDevices service.
                    acceptImportData = (bool)results[0];
                }

        return new object[]{acceptImportData};
        }

        /// <summary>
        /// Parses the fileID given in loader configuration file and handles any leading zeroes
        /// </summary>
        /// <param name="fileID">the Loader CFGFILEID from xml</param>
        /// <returns>string with zeroes removed</returns>
        private static string parseFileID(string fileID)
        {
            // Strips leading zeroes per dot-separated part, e.g. "01.002.3" gives "1.2.3". A part
            // that is not an int throws FormatException, and a null id throws too.
            StringBuilder result = new StringBuilder();
            string[] dotDelimitedFileID = fileID.Split(new char[] { '.' });

            for (int idx = 0; idx < dotDelimitedFileID.Length; idx++)
            {
					result.Append(int.Parse(dotDelimitedFileID[idx]).ToString());

                if (idx < dotDelimitedFileID.Length - 1)
					result.Append(".");
				}
           return result.ToString();
		}


        /// <summary>
        /// Returns "n1" whenever a SystemConfigurationFile element is found, else "". It leaves the
        /// reader positioned on that element.
        /// </summary>
        public string GetLoaderConfigFileVersion(XmlReader reader)
        {
            string version = "";
            while (reader.Read()) // read the first start element of SystemDeviceLoaderConfigurationFile
            {
                if (reader.IsStartElement() &&
                    reader.LocalName == _SystemConfigFile)
                {
                    version = _XmlFormatVersionNamespace;
                    if (String.IsNullOrEmpty(reader.GetAttribute("n1:xmlns")))
                        break;
                    else
                    {
                        version = _XmlFormatVersionNamespace;
                        break;
                    }
                }
            }
            return version;
        }

        public DeviceStructure GetConfigDataFromLoaderFile(XmlReader reader, string version)
        {
            return ParseDeviceNode(reader, version);
        }

        /// <summary>
        /// The first Device element fills this structure. Each later Device is parsed by a
        /// recursive call on that element's subtree, so only the nodes nested in it belong
        /// to that call.
        /// </summary>
        public DeviceStructure ParseDeviceNode(XmlReader reader, string version)
        {
            DeviceStructure devStruct = new DeviceStructure();
            LoaderConfigWrapper currentConfigSlot = null;
            bool ignoreFirstNode = false;

            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    //parse XmlNode according to its tagName
                    switch (reader.LocalName)
                    {
                        case _DeviceNode:
                            if (ignoreFirstNode)
                            {
                                devStruct.SubDevices.Add(ParseDeviceNode(reader.ReadSubtree(), version));
                                break;
                            }
                            ignoreFirstNode = true;
                            devStruct.Slot = reader.GetAttribute(_DeviceNodeAttribute_DeviceSlot);
                            devStruct.DeviceID = reader.GetAttribute(_DeviceNodeAttribute_DeviceID);
                            break;
                        case _DeviceCompatibilityData:
                            // Moves to the text node inside the element. Its trimmed value becomes
                            // the compatibility data.
                            reader.Read();
                            devStruct.CompatibilityData = reader.Value.Trim();
                            break;
                        case _DeviceConfigurationSlot:
                            LoaderConfigWrapper configSlot = new LoaderConfigWrapper();
                            currentConfigSlot = configSlot;
                            devStruct.Configuration.Add(configSlot);
                            // A configuration slot collects every CfgFile that follows until the
                            // next slot.
                            currentConfigSlot.ConfigName = reader.GetAttribute(_DeviceConfigurationSlotAttribute_SlotID);
                            break;
                        case _ConfigFile:
                            // The id is normalized the same way as in parseFileID, so "01.2" and
                            // "1.2" map to the same key.
                            string fileID = parseFileID(reader.GetAttribute(_ConfigFileAttribute_FileID));
                            string data = "";
                            XmlReader innerXmlReader = reader.ReadSubtree();
                            while (innerXmlReader.Read())
                            {
                                if (innerXmlReader.IsStartElement() &&
                                    innerXmlReader.LocalName == _ConfigFile_Data)
                                {
                                   // With several Data elements only the last one is kept. With
                                   // none, the data stays "".
                                   innerXmlReader.Read();
                                   data = innerXmlReader.Value.Trim();
                                }
                            }
                            // Config files that appear before any ConfigurationSlot are dropped.
                            if (currentConfigSlot != null)
                            {
                                currentConfigSlot.ConfigFiles.Add(fileID, data);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return devStruct; 
        }

        public CompatibilityTestResult CheckCompatibilityData(DeviceStructure data)
        {
            //the first device checks that its own slot values are correct, first cetting in service DataToManage 
            object[] results = systemDevice.ExecuteSynchronousDeviceService(_CheckCompatibilityData, data.CompatibilityData);
            return (CompatibilityTestResult)results[0];
        }

        public bool SetTopologyPM(DeviceStructure data)
        {
            object[] results = systemDevice.ExecuteSynchronousDeviceService(_LoaderSetTopology, data);
            return (bool)results[0];
        }

    }
    #endregion
    /// <summary>
    /// Tree parsed from the loader file. Strings default to "" and lists to empty, so unset fields
    /// are never null.
    /// </summary>
    public class  DeviceStructure
    {
        public string Slot
        {
            get { return slot; }
            set { slot = value; }
        }
        public string DeviceID
        {
            get { return deviceID; }
            set { deviceID = value; }
        }
        public string CompatibilityData
        {
            get { return compatData; }
            set { compatData = value; }
        }
        public List<LoaderConfigWrapper> Configuration
        {
            get { return deviceConfiguration; }
            set { deviceConfiguration = value; }
        }
        public List<DeviceStructure> SubDevices
        {
            get { return subDevices; }
            set { subDevices = value; }
        }
        private string compatData = "";
        private List<LoaderConfigWrapper> deviceConfiguration = new List<LoaderConfigWrapper>();
        private string deviceID = "";
        private string slot = "";
        private List<DeviceStructure> subDevices = new List<DeviceStructure>();

    }

    public static class HexaTool
    {
        /// <summary>
        /// Converts a string representing a Hexa byte array to its 'native' byte array representation
        /// e.g 68656c6c6f => {0x68, 0x65, 0x6c, 0x6c, 0x6f};
        /// </summary>
        /// <param name="hexaString">Dynamic binary files => string containing the hexa number
        /// representing the binary file</param>
        /// <returns></returns>
        public static byte[] HexaStringToByteArray(string hexaString)
        {
            // An odd final character is ignored, e.g. "68656c6" gives 3 bytes.
            int inputLength = hexaString.Length/2;
            byte[] byteArray = new byte[inputLength];
            for(int i = 0; i < inputLength; i++)
            {
                // A pair that is not hexadecimal throws FormatException.
                byteArray[i] = byte.Parse(hexaString.Substring(i*2, 2),global::System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            return byteArray;
        }
        /// <summary>
        /// Converts an array of bytes to its hexadecimal string representation
        /// e.g. {0x68, 0x65, 0x6c, 0x6c, 0x6f} => 68656C6C6F
        /// </summary>
        /// <param name="byteArray">Dynamic binary files => byte array containing the binary file</param>
        /// <returns></returns>
        public static string ByteArrayToHexaString(byte[] byteArray)
        {
            string result = "";
            byte[] toConvert = new byte[1];
            for (int i = 0, l = byteArray.Length; i < l; i++)
            {
                toConvert[0] = byteArray[i];
                // For a single byte, BitConverter gives two uppercase hex digits with no dash,
                // e.g. 0x6c gives "6C".
                result += BitConverter.ToString(toConvert);
            }
            return result;
        }
    }
}

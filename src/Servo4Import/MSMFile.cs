/*
 * Exports a device's motion-sequence data-set configurations to XML and imports them back from an
 * XML DeviceData element or a BLCT1 file. Export resolves the DataSets configuration, appends
 * DeviceData and ModelData elements, then writes each data-set sub-configuration under ModelData.
 * Each import path first compares how many data sets the file holds with how many record subgroups
 * the device model exposes. It shows a warning dialog when the file holds more, naming the extra
 * ordinals that carry a configuration. The import then goes ahead whether or not the warning
 * appeared.
 */
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using Servo4Import.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;

namespace Servo4Import
{
    public class MSMFile : Servo4File
    {
        /// <summary>
        /// Passed to the base constructor, and also accepted by LoadCTConfiguration alongside
        /// this.configType.
        /// </summary>
        private const string MSM_CONFIGTYPE = "MSM";
        private const string MAIN_DATASETS_CONFIGURATION_PATH = "MDL#DeviceParameters|CFG#Main|CFG#DataSets";

        /// <summary>
        /// The same device supplies the parameter tree for export, the supported data-set count,
        /// the device ID for the XML lookup and the target of the import.
        /// </summary>
        private readonly DeviceBrick deviceBrick;

        public MSMFile(DeviceBrick mSMDeviceBrick)
            : base("MSMFile", MSM_CONFIGTYPE)
        {
            this.deviceBrick = mSMDeviceBrick;
        }

        /// <summary>
        /// Fails with a logged error when the path does not resolve to an IConfiguration; otherwise
        /// the result is whatever AppendMSMData returns.
        /// </summary>
        protected override bool AppendConfiguration()
        {
            var dataSetsConfiguration = this.deviceBrick.ParametersManager.GetElement(MAIN_DATASETS_CONFIGURATION_PATH) as IConfiguration;
            if (dataSetsConfiguration == null)
            {
                DebugError(MAIN_DATASETS_CONFIGURATION_PATH + " is not a valid configuration");
                return false;
            }

            var deviceDataElement = AppendDeviceDataElement(this.deviceBrick);
            var modelDataElement = AppendModelDataElement(deviceDataElement);
            return AppendMSMData(modelDataElement, dataSetsConfiguration);
        }

        /// <summary>
        /// Sub-configurations are written in enumeration order; the first failure returns false at
        /// once, leaving the sets already appended in the document.
        /// </summary>
        private bool AppendMSMData(XmlNode modelDataElement, IConfiguration dataSetsConfiguration)
        {
            if (dataSetsConfiguration == null)
            {
                return false;
            }

            foreach (var subConfiguration in dataSetsConfiguration.GetSubConfigurations())
            {
                if (AppendConfigurationData(modelDataElement, subConfiguration, subConfiguration.GetParameters()) == false)
                {
                    return false;
                }
            }

            return true;
        }

        protected override bool LoadXmlConfiguration()
        {
            // Matches DeviceData by its deviceId attribute; only the first match is used below.
            XmlNodeList list = this.configurationElement.SelectNodes("DeviceData[@deviceId='" + this.deviceBrick.DeviceId + "']");
            if ((list == null) || (list.Count <= 0))
            {
                DebugError("Configuration does not contain data for " + this.deviceBrick.DeviceId);
                return false;
            }

            XmlElement deviceData = (XmlElement)list[0];

            // The count check runs before the load and only informs the user; LoadDataInDevice is
            // reached regardless of the comparison.
            int dtmSupportedDataSetCount = GetDtmSupportedMSMDataSetsCount();
            object[] savedFileDataSetCount = GetMSMSavedFileDataSetConfigurationCount(deviceData, dtmSupportedDataSetCount);
            if ((savedFileDataSetCount != null) && (savedFileDataSetCount.Length == 2))
            {
                var count = (int)savedFileDataSetCount[0];
                var configuredDataSets = (string)savedFileDataSetCount[1];
                ShowMSMDataSetCofigurationVariation(count, dtmSupportedDataSetCount, configuredDataSets);
            }

            return LoadDataInDevice(this.deviceBrick, deviceData);
        }

        protected override bool LoadCTConfiguration()
        {
            var blct1File = new Blct1File();

            var isBlct1File = blct1File.ReadFromFile(this.filePath);
            if (isBlct1File == false)
            {
                DebugError("File \"" + this.filePath + "\" is not a BLCT1 file");
                return false;
            }

            var configurationType = blct1File.ConfiguratonType;
            // A mismatch is only logged here; unlike the safety import, loading continues.
            if ((configurationType != this.configType) && (configurationType != MSM_CONFIGTYPE))
            {
                DebugError("Configuration type is not MSM");
            }

            int dtmSupportedDataSetCount = GetDtmSupportedMSMDataSetsCount();
            object[] savedFileDataSetCount = GetMSMSavedFileDataSetConfigurationCount(blct1File, dtmSupportedDataSetCount);
            if ((savedFileDataSetCount != null) && (savedFileDataSetCount.Length == 2))
            {
                var count = (int)savedFileDataSetCount[0];
                var configuredDataSets = (string)savedFileDataSetCount[1];
                ShowMSMDataSetCofigurationVariation(count, dtmSupportedDataSetCount, configuredDataSets);
            }
            // The import's success is decided solely by LoadMSMData; the warning above has no
            // effect on it.
            return blct1File.LoadMSMData(this.deviceBrick);
        }

        // Returns the number of MSM datasets (DataSet1, DataSet2, ...) in the saved file
        private object[] GetMSMSavedFileDataSetConfigurationCount(object savedMSMFileData, int dtmSupportedDataSetCount)
        {
            // An array of 2 objects, first object : the number of datasets saved in file, second object : a string representation of the used datasets ordinals (ex.: {2,3,4})
            object[] MSMSavedFileData;
            // These defaults, count 0 and an empty string, are returned for null input and for XML
            // without a ModelData element.
            MSMSavedFileData = new object[2] { 0, string.Empty }; 
            if (savedMSMFileData == null) return MSMSavedFileData; 

            // Input is either a DeviceData XmlElement or a Blct1File; any other type leaves both
            // null and yields count 0 with an empty string.
            XmlElement savedConfigurationElement = null;
            Blct1File blct1File = null;
            if (savedMSMFileData is XmlElement) savedConfigurationElement = (XmlElement)savedMSMFileData;
            else if (savedMSMFileData is Blct1File) blct1File = (Blct1File)savedMSMFileData;

            var savedFileDataSetCount = 0;
            StringBuilder configuredDataSets = new StringBuilder();
            if (savedConfigurationElement != null)
            {
                XmlNodeList list = savedConfigurationElement.GetElementsByTagName(MODELDATA_XML_ELEMENT);
                // need data on only a single device
                if (list.Count <= 0)
                {
                    DebugError("No ModelData element in file \"" + this.filePath + "\" for device " + this.deviceBrick.DeviceId);
                    return MSMSavedFileData;
                }

                XmlElement modelDataNode = (XmlElement)list[0];
                var msmConfigurationList = modelDataNode.GetElementsByTagName("Config");
                // Every Config element counts as a saved data set, whether or not it has content.
                savedFileDataSetCount = msmConfigurationList.Count;
                // Ordinals are collected only when the file holds more sets than the device
                // supports; otherwise the builder stays empty.
                if (savedFileDataSetCount > dtmSupportedDataSetCount)
                {
                    configuredDataSets.Append("{");
                    foreach (XmlElement configElement in msmConfigurationList)
                    {
                        ushort datasetIndex;
                        string setID = configElement.GetAttribute(SETID_XML_ATTRIBUTE);
                        // For example "DataSet5" becomes "5"; an ID that does not parse as ushort
                        // is skipped.
                        var numericDataSetIndex = setID.Replace("DataSet", string.Empty);
                        // Ordinals are zero-based in this comparison: with 4 supported sets,
                        // DataSet4 and above are examined.
                        if (ushort.TryParse(numericDataSetIndex, out datasetIndex) && (datasetIndex >= dtmSupportedDataSetCount)) // find dataset ordinals >= dtmSupportedDataSetCount
                        {
                            if (configElement.ChildNodes.Count > 0)
                            {
                                var dataTypeParameterNode = configElement.SelectSingleNode("Par[@setId='ID_DATSET_DATATYPE']"); // parameter type (DATASET_DATATYPE)
                                if (dataTypeParameterNode != null) // check if configuration set has DATASET_DATATYPE (most probably saved with a firmware other that DTM)
                                { 
                                    var parameterConfigContent = (XmlElement)dataTypeParameterNode;
                                    if (parameterConfigContent.HasChildNodes)
                                    {
                                        var parameterSetValue = (XmlElement)parameterConfigContent.ChildNodes[0];
                                        if (parameterSetValue != null)
                                        {
                                            var dataSetMME_DATATYPE = parameterSetValue.GetAttribute(VALUE_XML_ATTRIBUTE);
                                            // A set missing the data-type parameter, or with no
                                            // child value, is not listed.
                                            if (!dataSetMME_DATATYPE.Equals("ID_ENUM_DATSET_DATATYPE_0")) // DATASET_DATATYPE != NONE, hence MME configuration saved
                                            {
                                                configuredDataSets.Append(datasetIndex.ToString(CultureInfo.InvariantCulture) + ",");
                                            }
                                        }
                                    }                                    
                                }
                            }
                        }
                    }
                }
            }
            else if (blct1File != null)
            {
                // The BLCT1 count is the number of MsmData entries, which are keyed by set
                // ordinal.
                savedFileDataSetCount = blct1File.MsmData.Count;
                if (savedFileDataSetCount > dtmSupportedDataSetCount)
                {
                    configuredDataSets.Append("{");
                    foreach (var msmSetIdParameterPair in blct1File.MsmData)
                    {
                        // Here only keys strictly greater than the supported count are examined:
                        // with 4 supported, key 4 is skipped and key 5 is checked.
                        if (msmSetIdParameterPair.Key > dtmSupportedDataSetCount)
                        {
                            var parameters = msmSetIdParameterPair.Value;
                            foreach (var parameter in parameters)
                            {
                                // The scan stops at the first parameter at address 11554, so a set
                                // without that parameter is never listed.
                                if (parameter.MbAddress.Equals((ushort)(11554)))
                                {
                                    if (parameter.Value.Equals("0")) break; // DATASET_DATATYPE == NONE, hence MME configuration not in use                           
                                    configuredDataSets.Append(msmSetIdParameterPair.Key + ",");
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Drops the trailing comma and closes the brace: with 4 supported sets and DataSets 4
            // and 5 configured, "{4,5," becomes "{4,5}". A lone "{" means nothing qualified, and
            // it is removed so the result is an empty string.
            if (configuredDataSets.Length > 1)
            {
                configuredDataSets.Remove(configuredDataSets.Length - 1, 1);
                configuredDataSets.Append("}");
            }
            else if (configuredDataSets.Length == 1)
            {
                configuredDataSets.Remove(configuredDataSets.Length - 1, 1);
            }

            MSMSavedFileData[0] = savedFileDataSetCount;
            MSMSavedFileData[1] = configuredDataSets.ToString();

            return MSMSavedFileData;
        }

        /// <summary>
        /// Returns the number of subgroups under the AllRecords group. If the path does not resolve
        /// to an IGroup it returns 0, so any file with saved sets then triggers the warning.
        /// </summary>
        private int GetDtmSupportedMSMDataSetsCount()
        {
            int dtmSupportedMSMDataSetCount = 0;
            var allRecordsGroup = this.deviceBrick.ParametersManager.GetElement(@"MDL#DeviceParameters|GRP#MSMDataSources|GRP#MSMDataSources.DataSets|GRP#MSMDataSources.AllRecords") as ParametersManager.Valorizations.Groups.IGroup;
            if (allRecordsGroup != null)
            {
                dtmSupportedMSMDataSetCount = allRecordsGroup.GetSubgroups().Count;
            }
            return dtmSupportedMSMDataSetCount;
        }

        private void ShowMSMDataSetCofigurationVariation(int msmSavedFileDataSetCount, int msmDtmSupportedDataSetCount, string configuredDataSets)
        {
            string message;
            if (this.deviceBrick == null) return; 

            // Only a file holding more sets than supported produces a dialog; fewer or equal
            // counts show nothing.
            if (msmSavedFileDataSetCount != msmDtmSupportedDataSetCount)
            {
                if (msmSavedFileDataSetCount > msmDtmSupportedDataSetCount)
                {
                    message = string.Empty;
                    // The third line stays empty when no extra ordinal carried a configuration.
                    if (!configuredDataSets.Equals(string.Empty)) message = string.Format(Resources.MotionSequences_AvailableCountMismatchMessage_Line3_Text, configuredDataSets);
                    IFunctionsProvider sysDevObjects = deviceBrick.functionManager;
                    var msgConf = new MsgConf(MsgIco.warning, MsgStyle.blue, MsgBt.ok, Resources.MotionSequences_AvailableCountMismatchMessage_Title_Text);
                    var msgLines = new List<string>() { Resources.MotionSequences_AvailableCountMismatchMessage_Line1_Text, string.Empty,
                    string.Format(Resources.MotionSequences_AvailableCountMismatchMessage_Line2_Text, msmSavedFileDataSetCount, msmDtmSupportedDataSetCount), string.Empty, 
                    message};
                    sysDevObjects.DisplayMessageDialogBox(msgConf, msgLines);
                }
            }
        }
    }
}

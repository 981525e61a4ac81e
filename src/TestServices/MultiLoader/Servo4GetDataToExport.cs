/*
 * Assembles the data a multiloader exports for one servo drive: a DeviceStructure holding a
 * compatibility string and one configuration whose files are hexadecimal text. DoExecute first
 * builds the compatibility data from the owner's topology attributes, which also sets the program
 * version. It then walks the subgroups of the multiloader files group on the first sub device.
 * Subgroups whose ids fall in a fixed range become dataset files through GetMSMFileData and the
 * rest become configuration files through GetConfigurationFileData; both encode each parameter as
 * a 16-digit address, type and value record. Any DataToExportException stops the export, is logged
 * and leaves the structure partly filled.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Descriptors;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace TestServices.MultiLoader
{
    /// <summary>
    /// This service gets data from temporary group to be exported to multiloader file.
    /// </summary>
    public class Servo4GetDataToExport : SynchronousService
    {
        /// <summary>
        /// Owner of the service; the compatibility data and the temporary topology attributes are
        /// read from its parameters manager.
        /// </summary>
        private readonly IDeviceBrick systemDevice;
        /// <summary>
        /// Set by DoExecute to the first sub device of the owner; the multiloader file groups are
        /// read from this device, not from systemDevice.
        /// </summary>
        private IDeviceBrick deviceBrick;
        /// <summary>
        /// Fixed identity written into every exported DeviceStructure and into its single
        /// configuration.
        /// </summary>
        private const string _DeviceID = "30C03";
        private const string _DeviceSlot = "0";
        private const string _ConfigModelId = "DeviceParameters";
        private const string _ConfigSlotID = "0";

        /// <summary>
        /// Each subgroup of this group becomes one exported file, stored under the subgroup id.
        /// </summary>
        private const string MULTILOADER_FILES_PATH = "MDL#DeviceParameters|GRP#MultiLoaderFiles";
        /// <summary>
        /// Attributes on a dataset file group giving how many datasets it holds and how many
        /// parameters make up each dataset; both are required.
        /// </summary>
        private const string MSM_FILE_DATASETS_AVAILABLE = "DataSetsAvailable";
        private const string MSM_FILE_ATTRIBUTES_AVAILABLE = "AttributesInDataSet";
        /// <summary>
        /// Temporary topology attributes read by GetCompatibilityData: the firmware, the drive
        /// reference, and the motor reference and family used to search the motor database.
        /// </summary>
        private const string DRIVE_FIRMWARE_VERSION_TEMP_PATH = "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware version";
        private const string DRIVE_REFERENCE_TEMP_PATH = "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference";
        private const string MOTOR_REFERENCE_TEMP_PATH = "MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Reference";
        private const string MOTOR_FAMILY_TEMP_PATH = "MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Family";
        private const string MODULE_NAME_ATT_ID = "Modulename";
        private const string MODULE_REFERENCE_ATT_ID = "Modulereference";
        /// <summary>
        /// Used by FindReferenceInGroup: the motor reference read from the drive is compared with
        /// Motorname, and the Motorreference value is what gets returned.
        /// </summary>
        private const string MOTOR_REFERENCE_ATT_ID = "Motorreference";
        private const string MOTOR_NAME_ATT_ID = "Motorname";
        /// <summary>
        /// Extended attribute holding the motor characteristics; its MOTACS_SENSTYPE property must
        /// be present for a motor match to count as complete.
        /// </summary>
        private const string MOTOR_CHARACTERSISTICS_ATT_ID = "Characteristics";
        private const string MOTOR_SENS_TYPE_ATTA_ID = "MOTACS_SENSTYPE";
        /// <summary>
        /// Attribute ids read from each parameter by BuildAddressDatatypeValue: the Modbus address
        /// and the value to export.
        /// </summary>
        private const string MB_ADDRESS_ATT_ID = "mbAddress";
        private const string VALUE_ATT_ID = "Value";
        /// <summary>
        /// Maps the end of a drive reference (its first 6 characters dropped) to the product type of the compatibility data.
        /// </summary>
        internal static readonly Dictionary<string, string> Drive2ProductID = new Dictionary<string, string>
        {
            { "UA5M3X", "0032" },  { "U01M3X", "0064" },  { "U02M3X", "00C8" },  { "U04M3X", "0190" },  { "U07M3X", "02EE" },  { "U10M3X", "03E8" },
            { "U15M3X", "05DC" },  { "U20M3X", "07D0" },  { "U30M3X", "0BB8" },  { "U45M3X", "1194" },  { "U55M3X", "157C" },  { "U75M3X", "1D4C" },
            { "UA5M1X", "0033" },  { "U01M1X", "0065" },  { "U02M1X", "00C9" },  { "U04M1X", "0191" },  { "U07M1X", "02EF" }
        };
        /// <summary>
        /// Maps the Id returned by GetAttributeDataTypeId to the 4-digit type code written in each
        /// parameter record; a value whose type Id is not listed here makes
        /// BuildAddressDatatypeValue throw.
        /// </summary>
        private readonly Dictionary<string, string> AttributeDataTypes = new Dictionary<string, string>
        {
            { "Int32", "0000" },
            { "UInt32", "0001" },
            { "Int16", "0002" },
            { "UInt16", "0003" },
            { "Bits8", "0004" },
            { "UBits8", "0005" }
        };

        /// <summary>
        /// Written into every configuration file header; GetCompatibilityData replaces it with the
        /// 4 version digits from the firmware string. Because it is a field, it keeps its initial
        /// value, or the value found by an earlier call on this instance, when the firmware
        /// attribute is missing or does not match.
        /// </summary>
        private string programVersion = "DEAD"; //Added for the dataset generation
        private string msmAttributeAddressWithDataTypes = string.Empty;

        public Servo4GetDataToExport(IArchitectureElement serviceOwner)
            : base("GetDataToExport", serviceOwner)
        {
            // The owner must implement IDeviceBrick; any other owner makes this cast throw
            // InvalidCastException.
            systemDevice = (IDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Declared outside the try so that the structure built so far is still returned when a
            // DataToExportException is caught.
            DeviceStructure deviceStructure = null;
            
            try
            {
                deviceStructure = new DeviceStructure();

                LoaderConfigWrapper loaderConfig = new LoaderConfigWrapper();

                // Only the first sub device enumerated is kept; the loop exits after one item.
                foreach (IDeviceBrick internalDevice in systemDevice.SubDevices.Values)
                {
                    deviceBrick = internalDevice;
                    break;
                }

                loaderConfig.ConfigName = _ConfigSlotID;
                deviceStructure.DeviceID = _DeviceID;
                deviceStructure.Slot = _DeviceSlot;

                // Must run before the file loop: it sets programVersion, which
                // GetConfigurationFileData writes into each configuration file header.
                deviceStructure.CompatibilityData = GetCompatibilityData();

                // When the group is missing, the cast yields null and the configuration is added
                // with no files.
                IGroup multiLoaderFilesGroup = deviceBrick.ParametersManager.GetElement(MULTILOADER_FILES_PATH) as IGroup;
                if (multiLoaderFilesGroup != null)
                {                    
                    // Running dataset number shared by all dataset file groups; GetMSMFileData
                    // advances it by each group's dataset count, so dataset keys keep counting up
                    // across files in subgroup order. With two groups of 3 datasets, the first
                    // uses 0000 to 0002 and the second 0003 to 0005.
                    int currentDatasetNumber = 0;

                    foreach (IGroup fileGroup in multiLoaderFilesGroup.GetSubgroups())
                    {
                        StringBuilder fileInHexa = new StringBuilder();
                        // Group ids are dot-separated numbers converted with Convert.ToUInt16.
                        // Example: 100.20.3 is a dataset file (first part 100, second above 19,
                        // third below 28), while 100.19.3 or 101.20.3 is a configuration file; the
                        // && chain stops converting at the first failing part.
                        String[] fileGroupId = fileGroup.Id.Split('.');

                        //Checking the dataset file group available
                        if (Convert.ToUInt16(fileGroupId[0]) == 100 && Convert.ToUInt16(fileGroupId[1]) > 19 && Convert.ToUInt16(fileGroupId[2]) < 28)
                        {
                            // Dataset file text is the dataset count and the per-dataset parameter
                            // count (4 hex digits each), then each dataset number followed by its
                            // concatenated 16-digit parameter records.
                            DatasetsFileStructureInHex datasetsFileDataInHex = GetMSMFileData(fileGroup, ref currentDatasetNumber);
                            fileInHexa.Append(datasetsFileDataInHex.NoOfDataSetsAvaialable).Append(datasetsFileDataInHex.NoOfAttributesInDataSet);

                            foreach (KeyValuePair<string, string> datasetNumberAndAttributesWithValues in datasetsFileDataInHex.DataSetNumbersWithAttributeValues)
                            {
                                fileInHexa.Append(datasetNumberAndAttributesWithValues.Key).Append(datasetNumberAndAttributesWithValues.Value);
                            }
                        }
                        else // Configuration file
                        {
                            // Replaces the empty builder with the count, version and parameter
                            // records built for a configuration file.
                            fileInHexa = GetConfigurationFileData(fileGroup);
                        }
                        // Each file is stored as one hex string under its group id.
                        loaderConfig.ConfigFiles.Add(fileGroup.Id, fileInHexa.ToString());
                    }
                }

                // Only reached when no exception was thrown, so a failed export returns a
                // structure without this configuration.
                deviceStructure.Configuration.Add(loaderConfig);
            }
            catch (DataToExportException dataNotExportableException)
            {
                // Only this exception type is caught and logged; other exceptions, such as a
                // FormatException from converting a group id part, leave the method.
                Servo4Debug.DebugOutput.WriteException(dataNotExportableException);
            }
            
            return new object[] { deviceStructure };
        }

        /// <summary>
        /// Gets data structures to be exported to the uma file
        /// </summary>
        /// <param name="msmFileGroup"></param>
        /// <param name="currentDataSetNumber"></param>
        /// <returns>Datasets file data in hex</returns>
        private DatasetsFileStructureInHex GetMSMFileData(ParametersManager.Valorizations.Groups.IGroup msmFileGroup,ref int currentDataSetNumber)
        {
            DatasetsFileStructureInHex msmFileData = new DatasetsFileStructureInHex();

            // Both header attributes are required; a missing one aborts the whole export through
            // DataToExportException.
            IAttribute datasetsAvailableAttribute = msmFileGroup.GetAttribute(MSM_FILE_DATASETS_AVAILABLE);
            if (datasetsAvailableAttribute != null)
            {
                // The count is written as 4 hex digits, e.g. 12 becomes 000C.
                msmFileData.NoOfDataSetsAvaialable = ConvertToHexString(datasetsAvailableAttribute.AsString(), 4);
            }
            else
            {
                throw new DataToExportException("Servo4GetDataToExport.GetMSMFileData: Missing attribute : " + MSM_FILE_DATASETS_AVAILABLE);
            }

            IAttribute  atributesAvailableAttribute = msmFileGroup.GetAttribute(MSM_FILE_ATTRIBUTES_AVAILABLE);
            if (atributesAvailableAttribute != null)
            {
                msmFileData.NoOfAttributesInDataSet = ConvertToHexString(atributesAvailableAttribute.AsString(), 4);
            }
            else
            {
                throw new DataToExportException("Servo4GetDataToExport.GetMSMFileData: Missing attribute : " + MSM_FILE_ATTRIBUTES_AVAILABLE);
            }
            
            msmFileData.DataSetNumbersWithAttributeValues = new Dictionary<string, string>();

            // The same attribute texts are parsed again as decimal numbers to drive the grouping
            // below.
            ushort currentDatasetsAvailable = Convert.ToUInt16(datasetsAvailableAttribute.AsString());
            ushort currentAttributesAvailablePerDataset = Convert.ToUInt16(atributesAvailableAttribute.AsString());
            int indexParamInDataSet = 0;
            int indexDataSet = 0;
            StringBuilder sbInHex = new StringBuilder();

            // Closes the dataset being built: stores its records under the 4-digit hex of base
            // plus index, clears the builder and restarts the parameter count for the next
            // dataset.
            Action<int> appendDatasetInformation = (baseNbDataset) =>
            {
                // With base 4 and indexDataSet 1 the key is 0005.
                msmFileData.DataSetNumbersWithAttributeValues.Add(ConvertToHexString((baseNbDataset + indexDataSet).ToString(), 4), sbInHex.ToString());
                sbInHex.Length = 0;
                indexDataSet++;
                indexParamInDataSet = 0;
            };
            
            foreach (IParameter param in msmFileGroup.GetParameters())
            {
                // A dataset is closed only when a further parameter arrives after a full one, so
                // the last dataset is never closed inside the loop.
                if (indexParamInDataSet >= currentAttributesAvailablePerDataset)
                {
                    appendDatasetInformation(currentDataSetNumber);
                }

                // Appends the parameter's 16-digit record to the current dataset; a parameter
                // without an address, a value or a known type throws.
                BuildAddressDatatypeValue(ref sbInHex, param);

                indexParamInDataSet++;
            }

            // Example with 2 datasets of 3 parameters: parameters 1 to 3 fill dataset 0, parameter
            // 4 closes it, parameters 4 to 6 fill dataset 1, and this check sees 3 and closes it,
            // giving indexDataSet 2, which matches the count. With 5 parameters the count here is
            // 2 and the export fails; with 9 parameters three datasets are closed and the dataset
            // count check fails.
            if (indexParamInDataSet == currentAttributesAvailablePerDataset)
            {
                appendDatasetInformation(currentDataSetNumber);
                if(indexDataSet != currentDatasetsAvailable)
                {
                    throw new DataToExportException("Missing datasets in the dataset UMAS file");
                }
            }
            else
            {
                throw new DataToExportException("Missing at least one attribute in the dataset");
            }

            // Moves the shared counter past this group's datasets, ready for the next dataset file
            // group.
            currentDataSetNumber = currentDataSetNumber + currentDatasetsAvailable;

            return msmFileData;
        }

        /// <summary>
        /// Gets data structures to be exported to the configuration file
        /// </summary>
        /// <param name="configurationFileGroup"></param>
        private StringBuilder GetConfigurationFileData(IGroup configurationFileGroup)
        {
            // Configuration file text: the parameter count in 4 hex digits, the 4-character
            // programVersion, then one 16-digit record per parameter in GetParameters order. Two
            // parameters give 4 + 4 + 32 = 40 characters.
            StringBuilder sbInHex = new StringBuilder();
            IList<IParameter> configFileParameters = configurationFileGroup.GetParameters();

            //Adding No of parameters available
            sbInHex.Append(ConvertToHexString(configFileParameters.Count.ToString(),4));

            //Appending program version
            sbInHex.Append(programVersion);
                
            foreach (IParameter param in configFileParameters)
            {
                BuildAddressDatatypeValue(ref sbInHex, param);
            }

            return sbInHex;
        }

        /// <summary>
        /// Builds the address, datatype and value set to be exported to Loader stream.
        /// </summary>
        /// <param name="stringBuilderToUpdate"></param>
        /// <param name="parameter"></param>
        private void BuildAddressDatatypeValue(ref StringBuilder stringBuilderToUpdate, IParameter parameter)
        {
            // Builds one record of address, type code and value; each check below throws on
            // failure, so a record is either appended whole or the export stops.
            ConfigurationFileParameterStructureInHex devStructInHex = new ConfigurationFileParameterStructureInHex();

            IAttribute mbAddressAttribute = parameter.GetAttribute(MB_ADDRESS_ATT_ID);
            if (mbAddressAttribute != null)
            {
                IAttribute valueAttribute = parameter.GetAttribute(VALUE_ATT_ID);
                if (valueAttribute != null)
                {
                    // Resolves the underlying type Id, such as the internal type of an enum, and
                    // maps it to the type code; Ids outside AttributeDataTypes are rejected.
                    string datatypeID = GetAttributeDataTypeId(valueAttribute);
                    string parameterDatatype;

                    // The address becomes 4 hex digits and the value 8. The value is parsed from
                    // its text as a decimal long, so text that does not parse gives 00000000 and
                    // -1 gives FFFFFFFF through ConvertToHexString.
                    if (AttributeDataTypes.TryGetValue(datatypeID, out parameterDatatype))
                    {
                        ////Address (4 hexa digits)
                        devStructInHex.ParameterAddress = ConvertToHexString(mbAddressAttribute.AsString(), 4);

                        ////Datatype (4 hexa digits)
                        devStructInHex.ParameterDataType = parameterDatatype;

                        ////value (8 hex digits)
                        devStructInHex.ParameterValue = ConvertToHexString(valueAttribute.AsObject().ToString(), 8);

                        devStructInHex.ParameterInfoValid = true;
                    }
                    else
                    {
                        throw new DataToExportException("Invalid attribute datatype");
                    }
                }
                else
                {
                    throw new DataToExportException("Invalid value attribute");
                }
            }
            else
            {
                throw new DataToExportException("Invalid address attribute");
            }

            if (devStructInHex.ParameterInfoValid)
            {
                // The appended length is measured to confirm the record is exactly 16 characters,
                // 4 + 4 + 8, the fixed width the dataset and configuration layouts are built from.
                int completeInfoLengthBeforeUpdate = stringBuilderToUpdate.Length;
                stringBuilderToUpdate.Append(devStructInHex.ParameterAddress).Append(devStructInHex.ParameterDataType).Append(devStructInHex.ParameterValue);
                int completeInfoLengthAfterUpdate = stringBuilderToUpdate.Length;

                if((completeInfoLengthAfterUpdate - completeInfoLengthBeforeUpdate) != 16)
                {
                    throw new DataToExportException("Invalid UMAS length for parameter");
                }
            }
            else
            {
                throw new DataToExportException("Invalid parameter info");
            }
        }

        /// <summary>
        /// Gets the address, datatype and value of the parameters in hex.
        /// </summary>
        /// <param name="parameters"> The parameters whose values have to be converted</param>
        private string GetParameterValuesInHex(IList<IParameter> parameters)
        {
            StringBuilder StbValueInHex = new StringBuilder();

            foreach (IParameter param in parameters)
            {
                BuildAddressDatatypeValue(ref StbValueInHex, param);
            }
            return StbValueInHex.ToString();
        }

        /// <summary>
        /// Contains functionality related to Programs number, version
        /// is taken from product reference and drive reference.
        /// </summary>
        private string GetCompatibilityData()
        {
            // Compatibility text: 0101, then for a matching firmware string 00 plus the 6-digit
            // program number and the version twice, then the 4-digit product type, then an 8-digit
            // motor id when both motor attributes exist.
            StringBuilder sbInHex = new StringBuilder();

            //Compatibility version.
            const string _Version1_0_CompatibilityVersion = "0101";
            // Stays 0000 when the reference is missing or unknown.
            string productType = "0000";

            var drive2ProductID = Drive2ProductID;

            sbInHex.Append(_Version1_0_CompatibilityVersion);


            // A missing or non-matching firmware attribute adds nothing here, so the text goes
            // straight from the compatibility version to the product type.
            IAttribute firmwareVersionAttribute = systemDevice.ParametersManager.GetElement(DRIVE_FIRMWARE_VERSION_TEMP_PATH) as IAttribute;
            if (firmwareVersionAttribute != null)
            {
                string productFirmware = firmwareVersionAttribute.AsString();
                if (!string.IsNullOrEmpty(productFirmware))
                {
                    // Example: P1234.56V01.02 gives program number parts 1234 and 56 and version
                    // parts 01 and 02; the pattern may match anywhere in the text.
                    const string pattern = @"P(?<majorProgNumber>\d{4}).(?<minorProgNumber>\d\d)V(?<majorVersion>\d\d)\.(?<minorVersion>\d\d)";
                    var myRegex = new Regex(pattern);
                    Match m = myRegex.Match(productFirmware);
                    if (m.Success)
                    {
                        GroupCollection groupCollect = m.Groups;
                        if (groupCollect != null)
                        {
                            // For that example this appends 00123456.
                            sbInHex.Append("00").Append(groupCollect["majorProgNumber"]).Append(groupCollect["minorProgNumber"]);
                            // Stores 0102 for the example; this also becomes the version in every
                            // configuration file header exported afterwards.
                            programVersion = groupCollect["majorVersion"].ToString() + groupCollect["minorVersion"].ToString();
                            // The version is appended twice, so the example adds 01020102.
                            sbInHex.Append(programVersion);
                            sbInHex.Append(programVersion);
                        }
                    }
                }
            }

            IAttribute productReferenceAttribute = systemDevice.ParametersManager.GetElement(DRIVE_REFERENCE_TEMP_PATH) as IAttribute;
            if (productReferenceAttribute != null)
            {
                string productRef = productReferenceAttribute.AsString();
                if (!string.IsNullOrEmpty(productRef))
                {
                    // Drops the first 6 characters and looks up the rest, e.g. XXXXXXU01M3X gives
                    // U01M3X, which is found in Drive2ProductID.
                    string strTemp = productRef.Substring(6, productRef.Length - 6);
                    // A failed TryGetValue sets productType to null, so it is set back to 0000.
                    if (!drive2ProductID.TryGetValue(strTemp, out productType))
                        productType = "0000";
                }
            }
            // Always appended, so the product type is present even when the drive reference is
            // missing.
            sbInHex.Append(productType);

            IAttribute motorReferenceAttribute = systemDevice.ParametersManager.GetElement(MOTOR_REFERENCE_TEMP_PATH) as IAttribute;

            IAttribute motorFamilyAttribute = systemDevice.ParametersManager.GetElement(MOTOR_FAMILY_TEMP_PATH) as IAttribute;
            // The motor id is only added when both motor attributes exist; otherwise the text ends
            // after the product type.
            if (motorFamilyAttribute != null && motorReferenceAttribute != null)
            {
                var strMotorRefFromTemp1 = motorReferenceAttribute.AsString();

                // The family value names a group in the motor database, e.g. family F looks up
                // MDL#Motordatabase|GRP#F.
                var motorTemp = systemDevice.ParametersManager.GetElement("MDL#Motordatabase|GRP#" + motorFamilyAttribute.AsString()) as IGroup;
                if (motorTemp != null)
                {
                    // Searches the family group and its subgroups for a parameter whose Motorname
                    // equals the motor reference.
                    var motorInfo = FindReferenceInGroupAndSubGroups(motorTemp, strMotorRefFromTemp1);
                    if (motorInfo != null && motorInfo.Length == 2) //Motor reference and motor characteristics
                    {
                        var motorRefInDatabase = motorInfo[0];
                        
                        // When no match is found the slot holds an empty string, which
                        // ConvertToHexString turns into 00000000; a numeric reference such as 300
                        // becomes 0000012C.
                        if (motorRefInDatabase != null) // Matching motor found
                            sbInHex.Append(ConvertToHexString(motorRefInDatabase, 8)); //Motor ID
                    }
                    else
                        sbInHex.Append("00000000"); //No motor connected.
                }
                else
                    sbInHex.Append("00000000"); //No motor found in the database.
            }

            return sbInHex.ToString();
        }

        /// <summary>
        /// To check if the motor is present in the passed group.
        /// </summary>
        /// <param name="group">Group in which motor should be searched.</param>
        /// <param name="referenceFromTemp">Motor reference read from the drive</param>
        /// <returns>Motor reference and motor sensor type</returns>
        private string[] FindReferenceInGroup(IGroup group, string referenceFromTemp)
        {
            // Returns the motor reference and the sensor type; both start empty and stay empty if
            // no parameter matches.
            string[] arrayToReturn = new string[2] { string.Empty, string.Empty};
            if (group != null)
            {
                foreach (IParameter motCharParameter in group.GetParameters())
                {
                    IAttribute motorNameAttribute = motCharParameter.GetAttribute(MOTOR_NAME_ATT_ID);
                    // The reference from the drive is compared with Motorname case-sensitively,
                    // and the first matching parameter ends the search.
                    if (motorNameAttribute != null && motorNameAttribute.AsString().Equals(referenceFromTemp))
                    {
                        IAttribute motorReferenceAttribute = motCharParameter.GetAttribute(MOTOR_REFERENCE_ATT_ID);
                        // A missing attribute stops the search with the slots filled so far: a
                        // match without Motorreference returns two empty strings, and one without
                        // the sensor type returns only the reference.
                        if (motorReferenceAttribute == null)
                            break;
                        arrayToReturn[0] = motorReferenceAttribute.AsString();

                        IExtendedAttribute characteristicsAttribute = motCharParameter.GetAttribute(MOTOR_CHARACTERSISTICS_ATT_ID);
                        if (characteristicsAttribute == null)
                            break;

                        // The sensor type is read as a property of the characteristics attribute,
                        // not as a separate attribute of the parameter.
                        IAttribute sensorTypeAttribute = characteristicsAttribute.GetProperty(MOTOR_SENS_TYPE_ATTA_ID);
                        if (sensorTypeAttribute == null)
                            break;
                        arrayToReturn[1] = sensorTypeAttribute.AsString();
                        break;
                    }
                }
            }

            return arrayToReturn;
        }

        /// <summary>
        /// To check if the motor is present in the passed group and its sub groups.
        /// </summary>
        /// <param name="motorFamilyGroup">Group in which motor should be searched.</param>
        /// <param name="motorReferenceFromTemp">Motor reference read from the drive</param>
        /// <returns>Motor reference and motor characteristics</returns>
        private string[] FindReferenceInGroupAndSubGroups(IGroup motorFamilyGroup, string motorReferenceFromTemp)
        {
            // Only a result with both slots filled counts as a hit; otherwise the subgroups are
            // tried and the last searched result is returned, which may be partial or empty.
            string[] arrayToReturn = new string[2] { string.Empty, string.Empty };
            if (motorFamilyGroup != null)
            {
                arrayToReturn = FindReferenceInGroup(motorFamilyGroup, motorReferenceFromTemp);

                if (arrayToReturn == null || string.IsNullOrEmpty(arrayToReturn[0]) || string.IsNullOrEmpty(arrayToReturn[1])) //If not found go for sub group and check with index as each sub group is a range.
                {
                    foreach (IGroup subGroup in motorFamilyGroup.GetSubgroups())
                    {
                        // A subgroup with no parameters is skipped together with its own
                        // subgroups.
                        if (subGroup.GetParameters().Count > 0) // Skiping the subgroups without parameter
                        {
                            // Each subgroup's own parameters are checked first; only on a miss are
                            // its subgroups searched recursively.
                            arrayToReturn = FindReferenceInGroup(subGroup, motorReferenceFromTemp);
                            if (arrayToReturn != null && (!string.IsNullOrEmpty(arrayToReturn[0]) && (!string.IsNullOrEmpty(arrayToReturn[1])))) 
                                break;
                            else if (subGroup.GetSubgroups().Count > 0)
                            {
                                foreach (IGroup subsubGroup in subGroup.GetSubgroups())
                                {
                                    // Deeper levels are searched until a complete hit is found.
                                    arrayToReturn = FindReferenceInGroupAndSubGroups(subsubGroup, motorReferenceFromTemp);
                                    if (arrayToReturn != null && !string.IsNullOrEmpty(arrayToReturn[0]) && !string.IsNullOrEmpty(arrayToReturn[1]))
                                        break;
                                }
                                // Leaves the outer loop too once a deeper level produced a
                                // complete hit.
                                if (arrayToReturn != null && !string.IsNullOrEmpty(arrayToReturn[0]) && !string.IsNullOrEmpty(arrayToReturn[1]))
                                    break;
                            }
                        }
                    }
                }
            }
            return arrayToReturn;
        }

        /// <summary>
        /// Converts the string to a hex string of the given width.
        /// </summary>
        /// <param name="str">string to be parsed to int and converted to hex.</param>
        /// <param name="padLeftWidth">padding the returned string to the left based on this argument if the number of digit available is less.</param>
        private static string ConvertToHexString( string str, int padLeftWidth)
        {
            // Parses the text as a decimal long and returns exactly padLeftWidth hex digits: short
            // values are zero padded and long ones keep only their last digits.
            string data = string.Empty;
            long convertedValue;
            if (long.TryParse(str , out convertedValue))
            {
                // Example: 300 gives 12C and, with width 4, 012C; X2 also ensures at least two
                // digits.
                string hexValue = convertedValue.ToString("X2").PadLeft(padLeftWidth, '0'); // To make upto 8 digits
                // Example: 70000 gives 11170, five digits, so width 4 keeps 1170; -1 gives sixteen
                // F digits and keeps FFFF.
                data = (hexValue.Length != padLeftWidth) ? (hexValue.Substring(hexValue.Length - padLeftWidth, padLeftWidth)) : hexValue;
            }

            // Text that is null, empty or not a whole number leaves data empty and yields width
            // zeros, e.g. 0000.
            if (data.Equals(string.Empty))
                return (data).PadLeft(padLeftWidth, '0'); //Default value - 0
            else
                return data;
        }

        /// <summary>
        /// Gets the data type of the specified attribute.
        /// </summary>
        /// <param name="Attribute"></param>
        /// <returns>Searches for the type.</returns>
        public static string GetAttributeDataTypeId(IAttribute Attribute)
        {
            IDataType dataType = null;
            // Checked in order: enum types and mixed types report their internal type, register
            // attributes report the type of their value, and any other attribute reports its own
            // data type.
            AbstractEnumType EnumDataType = Attribute.DataType as AbstractEnumType; // Checking for Enumerator
            if (EnumDataType != null)
                dataType = EnumDataType.GetInternalType();
            else
            {
                AbstractMixedType _AttributeDataType = Attribute.DataType as AbstractMixedType;
                if (_AttributeDataType != null)
                    dataType = _AttributeDataType.GetInternalType();
                else
                {
                    RegisterBaseAttribute _RegisterBaseAttribute = Attribute as RegisterBaseAttribute;
                    if (_RegisterBaseAttribute != null)
                        dataType = _RegisterBaseAttribute.Value.DataType;
                    else
                        dataType = Attribute.DataType;
                }
            }
            // This Id is the key looked up in AttributeDataTypes.
            return dataType.Id;
        }

        
        /// <summary>
        /// Thrown for missing or invalid export data; DoExecute catches it, logs it and returns
        /// what was built so far.
        /// </summary>
        public class DataToExportException : System.Exception
        {
            public DataToExportException(string message) : base(message)
            {
            }
        }
    }
}

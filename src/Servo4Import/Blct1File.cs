/*
 * Parses a text configuration file of "#Tag = value" header lines and "[Name]" sections into drive
 * identity strings and lists of ParameterRecord. ReadFromFile or ReadFromContent(string) produce
 * an array of lines for ReadFromContent(string[]). That method checks the format tag, derives the
 * identity fields, groups lines by section through GetSections, then fills the parameter, fault,
 * monitoring and motion sequence collections, each cleared first so a new read replaces the last.
 * SlotVersionInformation and SlotVersionAddresses are never added to here, so GetParameters can
 * only update entries a caller put there beforehand. LoadMSMData pushes the parsed motion sequence
 * data into a device's parameters manager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Servo4utils;
using Servo4Debug;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using Servo4CommonUtils;

namespace Servo4Import
{
    /// <summary>
    /// One instance can be read several times; the collections are reused rather than replaced, so
    /// references handed out by the properties stay valid across reads.
    /// </summary>
    public class Blct1File
    {
        /// <summary>
        /// Keyed by the number taken from each "FAULT_&lt;n&gt;" section name, moved to a free key
        /// when two names give the same number.
        /// </summary>
        private readonly Dictionary<int, List<ParameterRecord>> faults = new Dictionary<int, List<ParameterRecord>>();
        private readonly List<ParameterRecord> monitoredParameters = new List<ParameterRecord>();
        /// <summary>
        /// Keyed by the data set number in the first column of each motion sequence line; lines
        /// with the same number share one list.
        /// </summary>
        private readonly Dictionary<int, List<ParameterRecord>> msmData = new Dictionary<int, List<ParameterRecord>>();
        private List<ParameterRecord> parameters = new List<ParameterRecord>();

        public const string FILE_FORMAT_BLCT1 = "BLCT 1";
        public const string FILE_FORMAT_UNKNOWN = "UNKNOWN";
        public const string LXM32_MODEL_PREFIX = "LXM32";
        public const string SECTION_MONITORING = "Monitoring";
        public const string SECTION_MSM_DATA = "MotionSequenceData";
        public const string SECTION_PARAMETERS = "Parameter";
        public const string TAG_APP_PRG_NAME = "#AppPrgName";
        public const string TAG_APP_PRG_VERS = "#AppPrgVers";
        public const string TAG_CONFIG_TYPE = "#ConfigType";
        public const string TAG_DEV_DEV_NAME = "#DevDevName";
        public const string TAG_DEV_MODEL = "#DevModel";
        public const string TAG_DEV_MODULS = "#DevModuls";
        public const string TAG_DEV_MOT_TYPE = "#DevMotType";
        public const string TAG_DEV_PRG_NUMB = "#DevPrgNumb";
        public const string TAG_DEV_PRG_REV = "#DevPrgRev";
        public const string TAG_DEV_PRG_VERS = "#DevPrgVers";
        public const string TAG_FILE_FORMAT = "#FileFormat";
        public const string TAG_SAVE_DATE_TM = "#SaveDateTm";

        /// <summary>
        /// These hold whatever the last successful read set; a read that fails the format check
        /// leaves them untouched. A missing tag yields the text "UNKNOWN" rather than null.
        /// </summary>
        private string configuratonType;
        private string deviceProgramNumber;
        private string deviceProgramVersion;
        private string dtmFamily;
        private string firmwareVersion;
        private string motorType;
        private string reference;
        private string slot1Reference;
        private string slot2Reference;
        private string slot3Reference;

        public string ConfiguratonType
        {
            get
            {
                return configuratonType;
            }
        }

        public string DeviceProgramNumber
        {
            get
            {
                return deviceProgramNumber;
            }
        }

        public string DeviceProgramVersion
        {
            get
            {
                return deviceProgramVersion;
            }
        }

        public string DtmFamily
        {
            get
            {
                return dtmFamily;
            }
        }

        /// <summary>
        /// Returns the live dictionary, so caller changes are visible here and are wiped by the
        /// next read.
        /// </summary>
        public Dictionary<int, List<ParameterRecord>> Faults
        {
            get
            {
                return faults;
            }
        }

        public string FirmwareVersion
        {
            get
            {
                return firmwareVersion;
            }
        }

        public List<ParameterRecord> MonitoredParameters
        {
            get
            {
                return monitoredParameters;
            }
        }

        public string MotorType
        {
            get
            {
                return motorType;
            }
        }

        public Dictionary<int, List<ParameterRecord>> MsmData
        {
            get
            {
                return msmData;
            }
        }

        public List<ParameterRecord> Parameters
        {
            get
            {
                return parameters;
            }
        }

        /// <summary>
        /// Each entry's SlotVersionValue is overwritten by GetParameters when a parameter line's
        /// "index,subIndex" matches that entry's address.
        /// </summary>
        private Dictionary<string, SlotVersionInformation> slotVersionInformation = new Dictionary<string, SlotVersionInformation>();
        public Dictionary<string, SlotVersionInformation> SlotVersionInformation
        {
            get
            {
                return slotVersionInformation;
            }
        }

        /// <summary>
        /// Holds "index,subIndex" keys matched exactly against parameter lines; only lines in this
        /// list trigger a slot version update.
        /// </summary>
        private List<string> slotVersionAddresses = new List<string>();
        public List<string> SlotVersionAddresses
        {
            get
            {
                return slotVersionAddresses;
            }
        }

        public string Reference
        {
            get
            {
                return reference;
            }
        }

        public string Slot1Reference
        {
            get
            {
                return slot1Reference;
            }
        }

        public string Slot2Reference
        {
            get
            {
                return slot2Reference;
            }
        }

        public string Slot3Reference
        {
            get
            {
                return slot3Reference;
            }
        }

        public bool ReadFromContent(string fileContent)
        {
            // Splits only on Environment.NewLine, so other line endings stay inside one element;
            // empty entries are dropped, unlike ReadFromFile, which keeps blank lines for
            // GetSections to skip.
            var fileLines = fileContent.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            return this.ReadFromContent(fileLines);
        }

        public bool ReadFromContent(string[] fileContent)
        {
            // A missing tag returns "UNKNOWN", which fails this comparison and leads to the false
            // return below.
            string fileFormat = FindInFile(fileContent, TAG_FILE_FORMAT);
            if (fileFormat == FILE_FORMAT_BLCT1)
            {
                string devModel = FindInFile(fileContent, TAG_DEV_MODEL);
                // The prefix test is case-insensitive but the substring comes from the original
                // text, so "LXM32MD18" gives "M", "lxm32a" gives "a" and a bare "LXM32" gives an
                // empty family.
                if (devModel.ToUpper().StartsWith(LXM32_MODEL_PREFIX))
                {
                    dtmFamily = devModel.Substring(LXM32_MODEL_PREFIX.Length);
                    dtmFamily = dtmFamily.Length > 0 ? dtmFamily.Substring(0, 1) : string.Empty;
                }
                else
                {
                    dtmFamily = string.Empty;
                }
                configuratonType = FindInFile(fileContent, TAG_CONFIG_TYPE);
                reference = devModel;
                deviceProgramNumber = GetDeviceProgramNumber(fileContent);
                deviceProgramVersion = GetDeviceProgramVersion(fileContent);
                // With the helpers' examples this concatenates "P0123.45" and "V01.02" into
                // "P0123.45V01.02".
                firmwareVersion = deviceProgramNumber + deviceProgramVersion;
                motorType = FindInFile(fileContent, TAG_DEV_MOT_TYPE);
                // Twelve zeros are prefixed so that a short value is left-padded and the last
                // twelve characters are kept: "12345678" becomes "000012345678", giving slots
                // "0000", "1234" and "5678". When the tag is missing the text contains "UNKNOWN",
                // is not trimmed, and all three slots read "0000".
                string modules = "000000000000" + FindInFile(fileContent, TAG_DEV_MODULS);
                if (!modules.Contains(FILE_FORMAT_UNKNOWN))
                {
                    modules = modules.Substring(modules.Length - 12, 12);
                }
                slot1Reference = modules.Substring(0, 4);
                slot2Reference = modules.Substring(4, 4);
                slot3Reference = modules.Substring(8, 4);
                // A repeated section header makes GetSections throw, and the identity fields
                // assigned above stay set even though the collections are not refilled.
                var sections = GetSections(fileContent);
                GetParameters(sections);
                GetFaults(sections);
                GetMonitoring(sections);
                GetSynchronousErrors(sections);
                GetMotionSequenceData(sections);
                return true;
            }
            // Only a debug message is written; no field or collection is changed on this path.
            DebugOutput.WriteDebug("file format is wrong (expected/read) : " + FILE_FORMAT_BLCT1 + "/" + fileFormat);
            return false;
        }

        /// <summary>
        /// Read a drive's data from a configuration file.
        /// </summary>
        /// <param name="filePath">the path of the file to be imported.</param>
        /// <returns><c>true</c> if the file has been read, <c>false</c> otherwise.</returns>
        public bool ReadFromFile(string filePath)
        {
            // A missing file returns false without logging and without clearing earlier results.
            if (File.Exists(filePath))
            {
                var fileContent = File.ReadAllLines(filePath);
                return this.ReadFromContent(fileContent);
            }
            else
            {
                return false;
            }
        }

        public override string ToString()
        {
            // Builds nine newline-terminated lines in a fixed order; FirmwareVersion and the
            // collections are left out.
            string result = string.Empty;
            result += DeviceProgramNumber + Environment.NewLine;
            result += DeviceProgramVersion + Environment.NewLine;
            result += DtmFamily + Environment.NewLine;
            result += Reference + Environment.NewLine;
            result += MotorType + Environment.NewLine;
            result += Slot1Reference + Environment.NewLine;
            result += Slot2Reference + Environment.NewLine;
            result += Slot3Reference + Environment.NewLine;
            result += ConfiguratonType + Environment.NewLine;
            return result;
        }

        /// <summary>
        /// Get the value in the file for a given tag.
        /// </summary>
        /// <param name="fileContent">the file content</param>
        /// <param name="tag">the tag to find</param>
        /// <returns>the value in the file</returns>
        private static string FindInFile(string[] fileContent, string tag)
        {
            // The search covers every line, section content included, and stops at the first
            // match.
            int i = 0;
            bool wasFound = false;
            string tagValue = FILE_FORMAT_UNKNOWN;

            while (i < fileContent.Length && !wasFound)
            {
                string fileLine = fileContent[i];
                fileLine = fileLine.Trim();
                // After the tag, the trimmed remainder must begin with "=", so a longer tag
                // sharing this prefix does not match. For "  #DevModel = LXM32M " the result is
                // "LXM32M"; a tag line without "=" is passed over and the search goes on.
                if (fileLine.StartsWith(tag))
                {
                    string tagString = fileLine.Substring(tag.Length).Trim();
                    if (tagString.StartsWith("="))
                    {
                        tagValue = tagString.Substring(1).Trim();
                        wasFound = true;
                    }
                }
                i++;
            }
            return tagValue;
        }

        private static string GetDeviceProgramNumber(string[] fileContent)
        {
            // This default is returned when the text is missing, not hexadecimal or too large for
            // a uint.
            string result = "P0000.00";
            string programNumber = FindInFile(fileContent, TAG_DEV_PRG_NUMB);
            // Only a lowercase "0x" prefix is removed; HexNumber parsing accepts no prefix at all.
            if (programNumber.StartsWith("0x"))
            {
                programNumber = programNumber.Substring(2);
            }
            uint value;
            bool success = uint.TryParse(programNumber, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            if (success)
            {
                // The hex value is printed in decimal, and those decimal digits are split into
                // major and minor parts. For "0x3039" the value 12345 gives "12345", the major
                // part "0000"+"123" cut to "0123", the minor part "45", so "P0123.45".
                string programString = value.ToString(CultureInfo.InvariantCulture);
                string majorPart = "0000";
                // A one-digit decimal value such as 5 keeps both defaults and yields "P0000.00";
                // two digits such as 30 yield "P0000.30".
                if (programString.Length > 1)
                {
                    majorPart = majorPart + programString.Substring(0, programString.Length - 2);
                    // majorPart starts with four zeros, so this keeps its last four characters and
                    // drops higher digits.
                    if (majorPart.Length > 3)
                    {
                        majorPart = majorPart.Substring(majorPart.Length - 4, 4);
                    }
                }
                majorPart = "P" + majorPart;
                string minorPart = "00";
                if (programString.Length > 1)
                {
                    minorPart = programString.Substring(programString.Length - 2, 2);
                }
                result = majorPart + "." + minorPart;
            }
            return result;
        }

        private static string GetDeviceProgramVersion(string[] fileContent)
        {
            // Same scheme as GetDeviceProgramNumber with a two-digit major part: "0x66" is 102,
            // giving major "001" cut to "01" and minor "02", so "V01.02".
            string result = "V00.00";
            string programVersion = FindInFile(fileContent, TAG_DEV_PRG_VERS);
            if (programVersion.StartsWith("0x"))
            {
                programVersion = programVersion.Substring(2);
            }
            uint value;
            bool success = uint.TryParse(programVersion, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
            if (success)
            {
                string programString = value.ToString(CultureInfo.InvariantCulture);
                string majorPart = "00";
                if (programString.Length > 1)
                {
                    majorPart = majorPart + programString.Substring(0, programString.Length - 2);
                    if (majorPart.Length > 1)
                    {
                        majorPart = majorPart.Substring(majorPart.Length - 2, 2);
                    }
                }
                majorPart = "V" + majorPart;
                string minorPart = "00";
                if (programString.Length > 1)
                {
                    minorPart = programString.Substring(programString.Length - 2, 2);
                }
                result = majorPart + "." + minorPart;
            }
            return result;
        }

        /// <summary>
        /// Lines before the first header belong to no section and are dropped; content lines are
        /// stored trimmed and blank lines are skipped.
        /// </summary>
        private static Dictionary<string, List<string>> GetSections(string[] fileContent)
        {
            int lineIndex = 0;
            Dictionary<string, List<string>> sections = new Dictionary<string, List<string>>();
            List<string> section = null;
            while (lineIndex < fileContent.Length)
            {
                string fileLine = fileContent[lineIndex].Trim();
                // "[Parameter]" gives the key "Parameter"; names are case-sensitive, so
                // "[parameter]" would not be found by GetParameters.
                if (fileLine.StartsWith("[") && fileLine.EndsWith("]"))
                {
                    // This is a new section ID
                    string sectionId = fileLine.Substring(1, fileLine.Length - 2);
                    // Dictionary.Add throws ArgumentException on a repeated section name, which
                    // propagates out of ReadFromContent.
                    sections.Add(sectionId, new List<string>());
                    section = sections[sectionId];
                }
                else if (section != null && !string.IsNullOrEmpty(fileLine))
                {
                    // This is a line with some parameters
                    section.Add(fileLine);
                }
                lineIndex++;
            }
            return sections;
        }

        private static void GetSynchronousErrors(IDictionary<string, List<string>> sections)
        {
        }

        /// <summary>
        /// Fault records keep only index, subIndex and value. Any label column is ignored and
        /// stored as empty.
        /// </summary>
        private void GetFaults(IDictionary<string, List<string>> sections)
        {
            // Only sections whose name starts with "FAULT_" are read; all others, including
            // "Parameter", are ignored here.
            this.faults.Clear();
            foreach (string sectionName in sections.Keys)
            {
                if (sectionName.StartsWith("FAULT_"))
                {
                    string faultIdString = sectionName.Substring("FAULT_".Length);
                    int faultId;
                    // NumberStyles.Integer accepts a sign and surrounding spaces, so "FAULT_-2"
                    // gives -2; text that does not parse becomes -1.
                    if (!int.TryParse(faultIdString, NumberStyles.Integer, CultureInfo.InvariantCulture, out faultId))
                    {
                        faultId = -1;
                    }
                    // Negative ids move down and non-negative ids move up until free: "FAULT_3"
                    // and "FAULT_03" both parse to 3, and the one enumerated second is stored
                    // under 4; two unparsable names end up under -1 and -2.
                    if (faultId < 0)
                    {
                        // This is an unknown fault, find a new ID
                        while (this.faults.ContainsKey(faultId))
                        {
                            faultId--;
                        }
                    }
                    else
                    {
                        while (this.faults.ContainsKey(faultId))
                        {
                            faultId++;
                        }
                    }
                    var faultRecords = new List<ParameterRecord>();
                    this.faults.Add(faultId, faultRecords);
                    foreach (string line in sections[sectionName])
                    {
                        string index = string.Empty;
                        string subIndex = string.Empty;
                        string value = string.Empty;
                        string label = string.Empty;
                        // Split always returns at least one item, so index is always set; commas
                        // inside a value break it into separate items, and items after the third
                        // are ignored.
                        string[] lineItems = line.Split(new string[] { "," }, StringSplitOptions.None);
                        int nItems = lineItems.Length;
                        if (nItems > 0)
                        {
                            index = lineItems[0];
                        }
                        if (nItems > 1)
                        {
                            subIndex = lineItems[1];
                        }
                        if (nItems > 2)
                        {
                            value = lineItems[2];
                        }
                        ParameterRecord record = new ParameterRecord(index, subIndex, value, label);
                        faultRecords.Add(record);
                    }
                }
            }
        }

        /// <summary>
        /// Monitoring lines keep only index and subIndex. The value and label are always empty.
        /// </summary>
        private void GetMonitoring(IDictionary<string, List<string>> sections)
        {
            // Only the exact "Monitoring" section is read; if it is absent the list stays empty
            // after clearing.
            this.monitoredParameters.Clear();
            if (sections.ContainsKey(SECTION_MONITORING))
            {
                List<string> monitoringRecords = sections[SECTION_MONITORING];
                foreach (string line in monitoringRecords)
                {
                    string index = string.Empty;
                    string subIndex = string.Empty;
                    string value = string.Empty;
                    string label = string.Empty;
                    string[] lineItems = line.Split(new string[] { "," }, StringSplitOptions.None);
                    int nItems = lineItems.Length;
                    if (nItems > 0)
                    {
                        index = lineItems[0];
                    }
                    if (nItems > 1)
                    {
                        subIndex = lineItems[1];
                    }
                    ParameterRecord record = new ParameterRecord(index, subIndex, value, label);
                    monitoredParameters.Add(record);
                }
            }
        }

        private void GetMotionSequenceData(IDictionary<string, List<string>> sections)
        {
            this.msmData.Clear();
            if (sections.ContainsKey(SECTION_MSM_DATA))
            {
                List<string> mmsRecords = sections[SECTION_MSM_DATA];
                foreach (string line in mmsRecords)
                {
                    string dataSetId = "-1";
                    string index = string.Empty;
                    string subIndex = string.Empty;
                    string value = string.Empty;
                    string label = string.Empty;
                    // Motion sequence lines are space-separated. Column 4 is skipped, and the
                    // label is column 5 with its quotes removed. Consecutive spaces produce empty
                    // items that shift these positions.
                    string[] lineItems = line.Split(new string[] { " " }, StringSplitOptions.None);
                    int nItems = lineItems.Length;
                    if (nItems > 0)
                    {
                        dataSetId = lineItems[0];
                    }
                    int dataSetIndex;
                    // A first column that is not an integer ends up at -1 or below; LoadMSMData
                    // later skips every key below 1.
                    if (!int.TryParse(dataSetId, NumberStyles.Integer, CultureInfo.InvariantCulture, out dataSetIndex))
                    {
                        dataSetIndex = -1;
                    }
                    if (dataSetIndex < 0)
                    {
                        // not a valid data set id, find a new ID
                        while (this.faults.ContainsKey(dataSetIndex))
                        {
                            dataSetIndex--;
                        }
                    }
                    // Unlike GetFaults, repeated ids are not shifted: all lines with the same
                    // first column append to one list.
                    if (!this.msmData.ContainsKey(dataSetIndex))
                    {
                        this.msmData.Add(dataSetIndex, new List<ParameterRecord>());
                    }
                    if (nItems > 1)
                    {
                        index = lineItems[1];
                    }
                    if (nItems > 2)
                    {
                        subIndex = lineItems[2];
                    }
                    if (nItems > 3)
                    {
                        value = lineItems[3];
                    }
                    if (nItems > 5)
                    {
                        label = lineItems[5];
                        label = label.Trim('"');
                    }
                    ParameterRecord record = new ParameterRecord(index, subIndex, value, label);
                    this.msmData[dataSetIndex].Add(record);
                }
            }
        }

        /// <summary>
        /// Parameter lines are "index,subIndex,value,label". The label has surrounding double
        /// quotes removed.
        /// </summary>
        private void GetParameters(IDictionary<string, List<string>> sections)
        {
            // Only the exact "Parameter" section is used; items are not trimmed, so "1,2, 3" keeps
            // the value " 3".
            parameters.Clear();
            if (sections.ContainsKey(SECTION_PARAMETERS))
            {
                List<string> parameterRecords = sections[SECTION_PARAMETERS];

                foreach (string line in parameterRecords)
                {
                    string index = string.Empty;
                    string subIndex = string.Empty;
                    string value = string.Empty;
                    string label = string.Empty;
                    string[] lineItems = line.Split(new string[] { "," }, StringSplitOptions.None);
                    int nItems = lineItems.Length;
                    if (nItems > 0)
                    {
                        index = lineItems[0];
                    }
                    if (nItems > 1)
                    {
                        subIndex = lineItems[1];
                    }
                    if (nItems > 2)
                    {
                        value = lineItems[2];
                    }
                    if (nItems > 3)
                    {
                        label = lineItems[3];
                        // Trim removes every leading and trailing double quote, not just one pair.
                        label = label.Trim('"');
                    }
                    ParameterRecord record = new ParameterRecord(index, subIndex, value, label);
                    parameters.Add(record);

                        // The list lookup is an exact string match on "index,subIndex", for
                        // example "11,2".
                        if (this.SlotVersionAddresses != null
                            && this.SlotVersionAddresses.Contains(index + "," + subIndex))
                        {
                            string existingVersion = string.Empty;
                            string incomingVersion = string.Empty;

                            foreach (var kvp in this.slotVersionInformation)
                            {
                                // This test is substring containment on the entry's address text,
                                // and the loop stops at the first entry that passes.
                                if (!kvp.Value.SlotVersionAddress.Contains(index + "," + subIndex))
                                {
                                    continue;
                                }
                                existingVersion = kvp.Key;
                                // The raw value is left-padded with zeros to four characters: "12"
                                // becomes "0012", while "12345" is kept whole.
                                incomingVersion = value.PadLeft(4, '0');
                                break;
                            }

                            if (this.slotVersionInformation != null
                                && this.slotVersionInformation.ContainsKey(existingVersion))
                            {
                                // The entry's key is looked up again and its stored version
                                // replaced with the padded value.
                                this.slotVersionInformation[existingVersion].SlotVersionValue = incomingVersion;
                            }
                        }
                }
            }
        }

        /// <summary>
        /// Loads the motion sequence data in the LXM32 device.
        /// </summary>
        /// <param name="deviceBrick">the LXM32 device.</param>
        internal bool LoadMSMData(RENLAVO.SysDev.Architecture.DeviceBrick deviceBrick)
        {
            // Returns false before touching the device when no motion sequence lines were read.
            if(this.MsmData.Count == 0)
            {
                return false;
            }

            IParametersManagerPort driveManager = deviceBrick.ParametersManager;
            // All data sets are looked up under this one configuration; without it nothing is
            // written.
            IConfiguration configuration = driveManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#DataSets") as IConfiguration;
            if(configuration == null)
            {
                DebugOutput.WriteError("Servo4ImportFunction : MDL#DeviceParameters|CFG#Main|CFG#DataSets configuration does not exist in drive PM");
                return false;
            }
            // Maps each ushort MbAddress known to the device to its parameter id text, used below
            // to build "PRM#<id>|ATB#Value" paths.
            Dictionary<ushort, string> mbAddressToId = Servo4ImportFunction.BuildMSMMbAddressToParameterIdTable(driveManager);

            foreach(var item in this.MsmData)
            {
                // Keys are shifted down by one: key 1 targets "DataSet00", key 12 "DataSet11"; key
                // 0 and negative keys are logged and skipped.
                int srcId = item.Key - 1;
                if(srcId > -1)
                {
                    List<ParameterRecord> dataSet = item.Value;
                    string dataSetId = srcId.ToString();
                    // Only single-digit ids are padded, so 5 becomes "05" while 123 stays "123".
                    if(dataSetId.Length == 1)
                    {
                        dataSetId = dataSetId.PadLeft(2, '0');
                    }
                    IConfiguration dataSetCfg = configuration.GetSubConfiguration("DataSet" + dataSetId);
                    if(dataSetCfg != null)
                    {
                        foreach(ParameterRecord item2 in dataSet)
                        {
                            // Records whose MbAddress is not in the table are logged and skipped
                            // rather than stopping the import.
                            ushort mbAddress = item2.MbAddress;
                            if(mbAddressToId.ContainsKey(mbAddress))
                            {
                                var attribute = dataSetCfg.GetChild("PRM#" + mbAddressToId[mbAddress] + "|ATB#Value") as ParametersManager.Valorizations.Attributes.IAttribute;
                                if(attribute != null)
                                {
                                    // Values are parsed as Int64 with invariant culture; a value
                                    // that fails to parse is skipped without a log entry.
                                    var valueResult = Converters.GetInt64ValueInvariant(item2.Value);
                                    if(valueResult.Success)
                                    {
                                        // The file object is passed as the source of the change.
                                        attribute.ChangeFrom(this, valueResult.Value);
                                    }
                                }
                                else
                                {
                                    DebugOutput.WriteError("Servo4ImportFunction : DataSet" + dataSetId + " does not contain the attribute \"PRM#" + mbAddressToId[mbAddress] +
                                        "|ATB#Value\"");
                                }
                            }
                            else
                            {
                                DebugOutput.WriteError("Servo4ImportFunction : DataSet" + dataSetId + " : unknown imported parameter : I.SI=" 
                                    + item2.Index + "." + item2.SubIndex + " ,mb=" + item2.MbAddress);
                            }
                        }
                    }
                    else
                    {
                        DebugOutput.WriteError("Servo4ImportFunction : DataSet" + dataSetId + " configuration does not exist");
                    }
                }
                else
                {
                    DebugOutput.WriteError("Servo4ImportFunction : negative dataSetId not supported : " + srcId);
                }
            }

            // True here means only that the data sets were processed; individual failures above
            // are logged but do not change this result.
            return true;
        }
    }

    /// <summary>
    /// Pairs a fixed address text with a version value that GetParameters may overwrite during a
    /// read.
    /// </summary>
    public class SlotVersionInformation
    {
        public SlotVersionInformation(string slotVersionAddress, string slotVersionValue)
        {
            this._slotVersionAddress = slotVersionAddress;
            this._slotVersionValue = slotVersionValue;
        }

        private string _slotVersionAddress;
        public string SlotVersionAddress
        {
            get { return this._slotVersionAddress; }
        }

        private string _slotVersionValue;
        public string SlotVersionValue
        {
            get { return this._slotVersionValue; }
            set { this._slotVersionValue = value; }
        }
    }
}

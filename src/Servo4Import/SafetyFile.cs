/*
 * Exports a safety device's RAM and EEPROM parameter configurations to XML and imports them from
 * XML or a BLCT1 file. XML import goes through the shared LoadDataInDevice. BLCT1 import maps each
 * device parameter's bus address to its value attribute, searching both configurations
 * recursively. It then writes the file's values into matching attributes, but only for indices
 * 0x4A to 0x4D.
 */
namespace Servo4Import
{
    using RENLAVO.FM.Architecture;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Parameters;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Servo4CommonUtils;

    public class SafetyFile : Servo4File
    {
        private const string EEPROM_CONFIGURATION_ID = "EEPROM";
        private const string MAIN_CONFIGURATION_PATH = "MDL#DeviceParameters|CFG#Main";
        private const string NOMAAM_CONFIGTYPE = "NOMAAM";
        private const string NOMAM_CONFIGTYPE = "NOMAM";
        private const string RAM_CONFIGURATION_ID = "RAM";
        /// <summary>
        /// Source of the parameter tree, the device ID for the XML lookup, and the object passed to
        /// ChangeFrom on import.
        /// </summary>
        private readonly DeviceBrick eSM;

        public SafetyFile(DeviceBrick eSM)
            : base("SafetyFile", NOMAAM_CONFIGTYPE)
        {
            this.eSM = eSM;
        }

        /// <summary>
        /// Fails when the Main path is not an IConfiguration; otherwise appends DeviceData, then
        /// ModelData, then the safety data beneath it.
        /// </summary>
        protected override bool AppendConfiguration()
        {
            var mainConfiguration = this.eSM.ParametersManager.GetElement(MAIN_CONFIGURATION_PATH) as IConfiguration;
            if (mainConfiguration == null)
            {
                DebugError(MAIN_CONFIGURATION_PATH + " is not a valid configuration");
                return false;
            }

            var deviceDataElement = AppendDeviceDataElement(this.eSM);
            var modelDataElement = AppendModelDataElement(deviceDataElement);
            return AppendSafetyData(modelDataElement, mainConfiguration);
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
            // Accepts either this.configType or NOMAM; any other type fails the import before any
            // parameter is touched.
            if ((configurationType != this.configType) && (configurationType != NOMAM_CONFIGTYPE))
            {
                DebugError("Configuration type is not NOMAAM");
                return false;
            }

            return LoadParameters(blct1File);
        }

        protected override bool LoadXmlConfiguration()
        {
            // Only the first DeviceData element with this device's ID is loaded.
            XmlNodeList list = this.configurationElement.SelectNodes("DeviceData[@deviceId='" + this.eSM.DeviceId + "']");
            if ((list == null) || (list.Count <= 0))
            {
                DebugError("Configuration does not contain data for " + this.eSM.DeviceId);
                return false;
            }

            XmlElement deviceData = (XmlElement)list[0];
            return LoadDataInDevice(this.eSM, deviceData);
        }

        private bool AppendSafetyData(XmlNode modelDataElement, IConfiguration mainConfiguration)
        {
            // RAM is written before EEPROM, and a RAM failure returns before EEPROM is appended.
            var ramConfiguration = mainConfiguration.GetSubConfiguration(RAM_CONFIGURATION_ID);
            if (AppendConfigurationData(modelDataElement, ramConfiguration, ramConfiguration.GetParameters()) == false)
            {
                return false;
            }

            var eepromConfiguration = mainConfiguration.GetSubConfiguration(EEPROM_CONFIGURATION_ID);
            if (AppendConfigurationData(modelDataElement, eepromConfiguration, eepromConfiguration.GetParameters()) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks the configuration depth-first and fills the shared table. Parameters missing
        /// either attribute are skipped silently. An address of 0 is logged and not added. A
        /// repeated address is logged, and the first attribute stays in the table.
        /// </summary>
        private void BuildMbAddressToValueAttributeTable(IConfiguration configuration, IDictionary<ushort, IAttribute> valueAttributes)
        {
            UInt16Attribute mbAddressUInt16Attribute;
            IExtendedAttribute valueExtendedAttribute;
            UInt16 mbAddress;
            foreach (var parameter in configuration.GetParameters())
            {
                mbAddressUInt16Attribute = parameter.GetAttribute("mbAddress") as UInt16Attribute;
                valueExtendedAttribute = parameter.GetAttribute(VALUE_ATTRIBUTE_ID);

                if ((mbAddressUInt16Attribute != null) && (valueExtendedAttribute != null))
                {
                    mbAddress = mbAddressUInt16Attribute.Value;
                    if (mbAddress != 0)
                    {
                        if (valueAttributes.ContainsKey(mbAddress) == false)
                        {
                            valueAttributes.Add(mbAddress, valueExtendedAttribute);
                        }
                        else
                        {
                            DebugError("BuildMbAddressToValueAttributeTable : mbAddress already found (" + mbAddress + ")");
                        }
                    }
                    else
                    {
                        DebugError("BuildMbAddressToValueAttributeTable : mbAddress not set (0) in parameter " + parameter.Id);
                    }
                }
            }

            foreach (var subConfiguration in configuration.GetSubConfigurations())
            {
                this.BuildMbAddressToValueAttributeTable(subConfiguration, valueAttributes);
            }
        }

        private bool LoadParameters(Blct1File blct1File)
        {
            var mainConfiguration = this.eSM.ParametersManager.GetElement(MAIN_CONFIGURATION_PATH) as IConfiguration;
            if (mainConfiguration == null)
            {
                return false;
            }

            var mbAddressToValueAttribute = new Dictionary<UInt16, IAttribute>();
            var ramConfiguration = mainConfiguration.GetSubConfiguration(RAM_CONFIGURATION_ID);
            // RAM is mapped before EEPROM, so when both hold the same address the RAM attribute is
            // the one updated.
            BuildMbAddressToValueAttributeTable(ramConfiguration, mbAddressToValueAttribute);
            var eepromConfiguration = mainConfiguration.GetSubConfiguration(EEPROM_CONFIGURATION_ID);
            BuildMbAddressToValueAttributeTable(eepromConfiguration, mbAddressToValueAttribute);

            var parameters = blct1File.Parameters;
            foreach (var parameter in parameters)
            {
                var result = Converters.GetInt64ValueInvariant(parameter.Index);
                if (result.Success == true)
                {
                    var index = result.Value;
                    // Only indices 0x4A through 0x4D inclusive are imported; other indices, and
                    // indices that fail to parse, are skipped without a log entry.
                    if (((index >= 0x4A) && (index <= 0x4D)))
                    {
                        var mbAddress = parameter.MbAddress;
                        // The lookup uses the address ParameterRecord derived from its index and
                        // subindex, so it must match the device's mbAddress attribute exactly.
                        if (mbAddressToValueAttribute.ContainsKey(mbAddress) == true)
                        {
                            // A value that does not parse as an integer is skipped without
                            // logging.
                            result = Converters.GetInt64ValueInvariant(parameter.Value);
                            if (result.Success == true)
                            {
                                var indexDotSubIndex = parameter.Index + "." + parameter.SubIndex;
                                this.DebugInfo("LoadParameters : Importing " + parameter.Value + " in I.SI=" + indexDotSubIndex + " ,mb=" + parameter.MbAddress);
                                var attribute = mbAddressToValueAttribute[mbAddress];
                                // A rejected change is logged and the loop moves on to the next
                                // parameter.
                                var success = attribute.ChangeFrom(this.eSM, result.Value);
                                if (success == false)
                                {
                                    this.DebugError("LoadParameters : Could not change " + indexDotSubIndex + " from " + attribute.AsString() + " to " + parameter.Value);
                                }
                                else
                                {
                                    this.DebugInfo("IMPORT " + attribute.Parent.Id.PadRight(25) + " new Value is " + result.Value.ToString().PadLeft(11) + "(" + attribute.AsString() + ")");
                                }
                            }
                        }
                        else
                        {
                            this.DebugError("LoadParameters : Parameter does not exist in current device : I.SI=" + parameter.Index + "." + parameter.SubIndex + " ,mb=" + parameter.MbAddress);
                        }
                    }
                }
            }

            // Returns true whenever the Main configuration exists, even if every parameter was
            // skipped or rejected.
            return true;
        }
    }
}

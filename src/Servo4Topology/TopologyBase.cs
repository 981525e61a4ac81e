/*
 * Shared base for topology panels that read and format identification and rating data for a servo
 * drive and its motor from parameter managers. Once the KERNEL property has been set, the instance
 * holds the System device and its parameters manager; everything else is static and works only on
 * the parameters manager passed in. Text such as the axis name and motor serial number is split
 * across consecutive integer registers, two or four ASCII characters per register, and is read
 * back in the reverse order of writing. Drive and motor ratings are looked up in drive and motor
 * database paths built from references, and missing values become dash placeholders for display.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Reflection;

using GUIDeviceLibrary.TopologyPanel;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;


using RENLAVO.SysDev.Architecture;
using Servo4Debug;

using Servo4utils;

namespace Servo4Topology
{
    public class TopologyBase : TopologyPanel
    {
        #region DATA MEMBERS
        protected const string NAME_LEXIUM28 = "Lexium28";
        protected const string NAME_LEXIUM28E = "Lexium28E";
        protected const string NAME_LEXIUM26 = "Lexium26";
        protected const string NAME_LEXIUM28E_S = "Lexium28E-S";

        /// <summary>
        /// Motor reference prefixes whose database entries sit in a group named after the prefix;
        /// references with any other prefix are searched across all remaining subgroups.
        /// </summary>
        private readonly static List<string> lstMotorFamiliesPrefixToMotorPartNumbers = new List<string>() { "BCH", "ThirdParty" };

        protected const string REF_LEXIUM26 = "LXM26D";
        protected const string REF_LEXIUM28 = "LXM28A";
        protected const string REF_LEXIUM28E = "LXM28E";
        protected const string REF_LEXIUM28E_S = "LXM28E-S";

        protected const string PATH_DRIVE_FIRMWARE_NUMBER = "Drive_Firmware Number";
        protected const string PATH_DRIVE_FIRMWARE_VERSION = "Drive_Firmware version";
        protected const string PATH_DRIVE_REFERENCE = "Drive_Reference";
        protected const string PATH_MOTOR_FAMILY = "Motor_Family";
        protected const string PATH_MOTOR_REFERENCE = "Motor_Reference";
        /// <summary>
        /// Topology identification prefixes ending in "|", so appending "ATB#" plus an attribute
        /// name gives a full path.
        /// </summary>
        protected const string PATH_TOPOLOGY_DRIVE_IDENTIFICATION = "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|";
        protected const string PATH_TOPOLOGY_MOTOR_IDENTIFICATION = "MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|";

        /// <summary>
        /// Template for the axis-name registers; {0:D2} pads the index to two digits, so index 6
        /// gives ID_P9_06.
        /// </summary>
        private const string PATH_AXIS_NAME = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P9_{0:D2}|ATB#Value";
        private const string connectionInfoPath = "MDL#ConnectionDatabase|CFG#Infos|PRM#ModbusConnection|ATB#DriveSerialNumber";
        private const string PATH_MOT_SER_NUM = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P13_{0:D2}|ATB#Value";
        private const string motorSensTypePath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P13_03|ATB#EditedValue";
        /// <summary>
        /// Template taking a parameter id in {0} and pointing at that RAM parameter's EditedValue
        /// attribute.
        /// </summary>
        private const string RAM_ATTRIBUTE_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#{0}|ATB#EditedValue";
        private const string vendorInfoPath = "MDL#ConnectionDatabase|CFG#Infos|PRM#ModbusConnection|ATB#VendorName";

        #region Motor Characteristics
        protected const string ID_MOTACS_NNOM = "ID_P13_05";
        protected const string ID_MOTACS_TQNOM = "ID_P13_08";
        protected const string ID_MOTACS_NMAXMOTOR = "ID_P13_04";
        /// <summary>
        /// Absolute paths to the DisplayedValue of the RAM motor parameters whose ids are declared
        /// just above.
        /// </summary>
        protected const string ATB_MOTACS_NNOM = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P13_05|ATB#DisplayedValue"; //RatedSpeed 
        protected const string ATB_MOTACS_TQNOM = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P13_08|ATB#DisplayedValue"; //RatedTorque
        protected const string ATB_MOTACS_NMAXMOTOR = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P13_04|ATB#DisplayedValue"; //MaxSpeed
        #endregion

        protected bool m_onlineMode;

        protected SystemDeviceBrick system = null;

        /// <summary>
        /// Both bounds are inclusive register indices, so the axis name spans four registers (6 to
        /// 9) and the motor serial number spans five (27 to 31).
        /// </summary>
        private enum IndexAxisName { begin = 6, end = 9 };
        private enum IndexMotSerNum { begin = 27, end = 31 };
        // Topology provider
        protected const string TOPOLOGY_PROVIDER_PATH = "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel|";

        protected const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        protected const string CANOPEN_SL_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        protected const string MODBUS_TCP_SL_ID = "59629a41-285f-11db-a98b-0800200c9a66";


        protected string dtmName = String.Empty;

        //Name of topology folders
        protected const string PM_NAME_OF_DRIVECONFIG = "Drives";
        protected const string PM_NAME_OF_MOTORCONFIG = "Motors";
        protected const string PM_NAME_OF_DRIVEMODEL = "Drivedatabase";
        protected const string PM_NAME_OF_MOTORMODEL = "Motordatabase";
        protected const string PM_NAME_OF_MODULEMODEL = "Moduledatabase";

        protected const string PM_NAME_OF_ATTRIBUTE = "Characteristics";
        /// <summary>
        /// Maps a drive family name to the protocol ids it accepts; filled in the constructor, and
        /// a name missing from the map has no entry.
        /// </summary>
        protected System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>> protocolsSupportedByDtmID;
        #endregion
        #region CONSTRUCTOR

        protected TopologyBase()
        {
            // Lexium28E-S has no entry here, so a lookup with that name finds nothing.
            protocolsSupportedByDtmID = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>
                {
                    { NAME_LEXIUM28, new List<string>() { MODBUS_SL_ID, CANOPEN_SL_ID } },
                    { NAME_LEXIUM28E, new List<string>() { MODBUS_SL_ID, MODBUS_TCP_SL_ID } },
                    { NAME_LEXIUM26, new List<string>() { MODBUS_SL_ID } },
                };
        }
        #endregion

        #region PUBLIC FUNCTIONS

        /// <summary>
        /// When the KERNEL property arrives, the domain id, the System device and its parameters
        /// manager are captured before the base class handles the property. The base call runs for
        /// every property name, including KERNEL.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (propertyName.Equals("KERNEL"))
            {
                dtmName = kernel.DomainId;
                system = (SystemDeviceBrick)Servo4utils.ServoUtils.GetDevice(kernel, "System");

                // Until this runs, system stays null and GetValueInTopologyTempConfiguration
                // returns only empty strings.
                topologyPM = system.ParametersManager;
            }

            base.SetPropertyValue(propertyName, propertyValue);
        }

        /// <summary>
        /// Obtains the string stored in a topology attribute according to its path which is read in temp configuration topology.
        /// This path does not include module id.
        /// </summary>
        /// <param name="moduleId">Module id.</param>
        /// <param name="pathAttId">path of topology attribute without module id.</param>
        /// <returns>String in topopology attribute or empty if path is incorrect.</returns>
        internal string GetValueInTopologyTempConfiguration(string moduleId, string pathAttId)
        {
            if (string.IsNullOrEmpty(pathAttId) || string.IsNullOrEmpty(moduleId))
            {
                return string.Empty;
            }

            SystemDeviceBrick system = this.system;
            if (system != null)
            {
                // For moduleId "Drive" and pathAttId "Drive_Reference" this builds
                // MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference, the
                // same shape as the identification prefix constants.
                IAttribute attribute = system.ParametersManager.GetAttribute("MDL#Topology|CFG#" + moduleId + "_Temp|PRM#" + moduleId + "_Identification|ATB#" + pathAttId);
                if (attribute != null)
                {
                    return attribute.AsString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Rebuilds a string from count consecutive registers, starting at startIndex, by
        /// formatting the index into templatePath. Missing registers are skipped, and the pieces
        /// are concatenated in register order.
        /// </summary>
        public static string GetStringFromContiguousParameters(IParametersManagerPort pm, string templatePath, int startIndex, int count)
        {
            // Returns empty only when pm is null or the template holds neither "{0" nor "}"; a
            // template with just one of these passes the check.
            if (pm == null || (templatePath.Contains("{0") == false && templatePath.Contains("}") == false))
            {
                return string.Empty;
            }
            string name = string.Empty;
            for (int idx = startIndex; idx < startIndex + count; idx++)
            {
                string path = string.Format(templatePath, idx);

                IAttribute attr = pm.GetAttribute(path);
                if (attr != null)
                {
                    byte[] bytes = attr.AsBytes();
                    string subName = string.Empty;

                    // we can't use the deserialization process, cause the length can be 2 or 4 (depending if it's empty or not).
                    switch (bytes.Length)
                    {
                        case 2:
                        case 4:
                            for (int i = 0; i < bytes.Length; i++)
                            {
                                byte aByte = bytes[i];
                                // A zero byte ends decoding of this register, so later bytes in
                                // the same register are ignored.
                                if (aByte == 0)
                                {
                                    break;
                                }
                                if (aByte > 0x19 && aByte < 0x80)
                                {
                                    string str = System.Text.Encoding.ASCII.GetString(bytes, i, 1);
                                    // Each printable byte (0x20 to 0x7F) is put in front of the
                                    // text collected so far, so the array's last byte becomes the
                                    // first character. The bytes { 0x44, 0x43, 0x42, 0x41 } give
                                    // "ABCD".
                                    subName = str + subName;
                                }
                            }
                            break;
                    }
                    name += subName;
                }
            }
            return name;
        }

        /// <summary>
        /// Formats a value for a characteristics label: null or empty becomes "xxxxxx", the text is
        /// left-padded to six characters, and a non-null unit is appended after one space. ("3000",
        /// "rpm") gives "  3000 rpm".
        /// </summary>
        protected static string GetCharacteristicsLabelText(string newValue, string unit)
        {
            string strToDisplay = newValue;

            if (string.IsNullOrEmpty(strToDisplay))
            {
                strToDisplay = (newValue == null ? String.Empty : newValue.ToString());
            }

            if (string.IsNullOrEmpty(strToDisplay))
            {
                strToDisplay = "xxxxxx";
            }

            strToDisplay = strToDisplay.PadLeft(6);

            if (unit != null)
            {
                strToDisplay = strToDisplay + " " + unit;
            }

            return strToDisplay;
        }

        /// <summary>
        /// Writes the axis name into registers ID_P9_06 to ID_P9_09, the same four registers
        /// GetAxisName reads.
        /// </summary>
        protected static void SetAxisName(IParametersManagerPort pm, string stringToWrite)
        {
            SetStringToContiguousParameters(pm, PATH_AXIS_NAME, 6, 4, stringToWrite);
        }

        /// <summary>
        /// Splits stringToWrite across count consecutive registers, the reverse of
        /// GetStringFromContiguousParameters. Registers after the end of the string are written as
        /// 0, and missing registers are skipped without using any characters.
        /// </summary>
        protected static void SetStringToContiguousParameters(IParametersManagerPort pm, string templateForPath, int startIndex, int count, string stringToWrite)
        {
            if (pm == null || (templateForPath.Contains("{0") == false && templateForPath.Contains("}") == false))
            {
                return;
            }
            int nbCharPerReg = -1;
            int indexInName = 0;
            for (int idx = startIndex; idx < startIndex + count; idx++)
            {
                string path = string.Format(templateForPath, idx);

                IAttribute attr = pm.GetAttribute(path);

                if (attr != null)
                {
                    string subStr = string.Empty;
                    Type attType = attr.GetType();
                    // The first supported register type fixes the characters per register: four
                    // for a type name containing Int32, two for one containing Int16. Later
                    // registers keep that width whatever their own type.
                    if (attType.Name.Contains("Int32"))
                    {
                        nbCharPerReg = (nbCharPerReg < 0) ? 4 : nbCharPerReg;
                    }
                    else if (attType.Name.Contains("Int16"))
                    {
                        nbCharPerReg = (nbCharPerReg < 0) ? 2 : nbCharPerReg;
                    }
                    else
                    {
                        // An unsupported type stops the whole write, and registers already written
                        // keep their new values.
                        Servo4Debug.DebugOutput.WriteDebug(attType.Name + " : SetStringToContiguousParameters - data type not supported");
                        return;
                    }
                    if (indexInName >= stringToWrite.Length)
                    {
                        // Once the string is used up, the width drops to 0, subStr stays empty and
                        // every remaining register receives 0.
                        nbCharPerReg = 0;
                    }
                    else
                    {
                        if (indexInName + nbCharPerReg > stringToWrite.Length)
                        {
                            // The last piece is cut to the characters that are left, and this
                            // smaller width also applies to any later register. "ABCDEF" in Int32
                            // registers gives "ABCD", then "EF", then zeros.
                            nbCharPerReg = stringToWrite.Length - indexInName;
                        }

                        subStr = stringToWrite.Substring(indexInName, nbCharPerReg);
                        indexInName = indexInName + nbCharPerReg;
                    }
                    uint val = 0;
                    if (subStr != string.Empty)
                    {
                        byte[] bytes = System.Text.ASCIIEncoding.ASCII.GetBytes(subStr);
                        // The first character goes into the highest byte used: "ABCD" packs to
                        // 0x41424344 and "EF" to 0x4546. Bytes outside 0x20 to 0x7F leave their
                        // byte at zero.
                        for (int i = bytes.Length - 1; i >= 0; i--)
                        {
                            if (bytes[i] != 0 && bytes[i] > 0x19 && bytes[i] < 0x80)
                            {
                                int shift = (bytes.Length - 1 - i) * 8;
                                val |= ((uint)bytes[i]) << shift;
                            }
                        }
                    }
                    attr.ChangeFrom(null, val);
                }
            }
        }

        #region Drive characteristics

        /// <summary>
        /// Reads the four axis-name registers; count is end - begin + 1 = 4.
        /// </summary>
        public static string GetAxisName(IParametersManagerPort drivePM)
        {
            return GetStringFromContiguousParameters(drivePM, PATH_AXIS_NAME, (int)IndexAxisName.begin, (int)IndexAxisName.end - (int)IndexAxisName.begin + 1);
        }

        /// <summary>
        /// Maps a zero-based index 0 to 3 onto ID_P9_06 to ID_P9_09; index 2 gives ID_P9_08, and
        /// any index above 3 gives an empty string.
        /// </summary>
        public static string GetAxisNamePath(uint indexOfParameter)
        {
            if (indexOfParameter > (uint)(IndexAxisName.end - IndexAxisName.begin))//getting param from P9_06 to P9_09;
            {
                return string.Empty;
            }
            return string.Format(PATH_AXIS_NAME, (uint)IndexAxisName.begin + indexOfParameter);
        }

        /// <summary>
        /// Reads the drive serial number from the Modbus connection info of the given device; empty
        /// when the device or the attribute is missing.
        /// </summary>
        public static string GetDriveSerialNumber(DeviceBrick systemBrick)
        {
            string serNum = string.Empty;
            if (systemBrick != null)
            {
                IAttribute attribute = systemBrick.parametersManager.GetAttribute(connectionInfoPath);
                if (attribute != null)
                {
                    serNum = attribute.AsString();
                }

            }
            return serNum;
        }

        /// <summary>
        /// Reads five registers, ID_P13_27 to ID_P13_31, and trims surrounding whitespace from the
        /// result; a null manager gives an empty string.
        /// </summary>
        public static string GetMotorSerialNumber(IParametersManagerPort drivePM)
        {
            string content = string.Empty;
            if (drivePM != null)
            {
                content = GetStringFromContiguousParameters(drivePM, PATH_MOT_SER_NUM, (int)IndexMotSerNum.begin, (int)IndexMotSerNum.end - (int)IndexMotSerNum.begin + 1);                
                content = content.Trim();
            }
            return content;
        }
        /// <summary>
        /// Accepts a zero-based index 0 to 3 and returns the path of ID_P13_27 to ID_P13_30; larger
        /// indices give an empty string.
        /// </summary>
        public static string GetMotSerNumPath(uint indexOfParameter)
        {
            if (indexOfParameter > 3)//getting param from P13_27 to P13_30;
            {
                return string.Empty;
            }
            return string.Format(PATH_MOT_SER_NUM, (uint)IndexMotSerNum.begin + indexOfParameter);
        }

        public static string GetMotorFirmwareVersion(IParametersManagerPort drivePM, string motorReference)
        {
            // motor ref and its firmaware version depends on the motor type
            string currentMotorFamily = motorReference.Length > 2 ? motorReference.Substring(0, 3) : motorReference;

            if (!string.IsNullOrEmpty(currentMotorFamily))
            {
                // These three prefixes are treated as the ThirdParty family, the same mapping used
                // in GetMotorParameterFromMotorReference.
                if (currentMotorFamily == "S04" || currentMotorFamily == "S06" || currentMotorFamily == "S08")
                    currentMotorFamily = "ThirdParty";
            }

            // Only BCH and ThirdParty motors return the EditedValue of ID_P13_03; other families,
            // a null manager or a missing attribute all give "---".
            if (lstMotorFamiliesPrefixToMotorPartNumbers.Contains(currentMotorFamily))
            {
                if (drivePM != null)
                {
                    IAttribute att = drivePM.GetAttribute(motorSensTypePath);

                    if (att != null)
                    {
                        return att.AsString();
                    }
                }
                
            }
            return "---";
        }

        /// <summary>
        /// True only when the device is non-null and its SubDevices has an entry under that key.
        /// </summary>
        public static bool IsDeviceLoaded (DeviceBrick systemBrick, string device)
        {
            if (systemBrick != null && systemBrick.SubDevices.ContainsKey(device))
            {           
                return true;            
            }
            return false;
        }
        public static string GetDriveVendorName(DeviceBrick systemBrick)
        {
            string vendorName = string.Empty;
            if (systemBrick != null)
            {
                IAttribute attribute = systemBrick.parametersManager.GetAttribute(vendorInfoPath);
                if (attribute != null)
                {
                    vendorName = attribute.AsString();
                }
            }
            return vendorName;
        }
        #endregion
        #region Get Drive Characteristics

        /// <summary>
        /// Builds the drive database path from the reference and both firmware parts, with the
        /// number and version joined with no separator. Reference R, number N and version V give
        /// PRM#ID_R_NV, and the characteristic is read as a PPT under Characteristics.
        /// </summary>
        private static string GetDriveCharacteristic(IParametersManagerPort drivePM, string reference, string firmwareNumber, string firmwareVersion, string characteristic)
        {
            string path = string.Format("MDL#Drivedatabase|CFG#Drives|PRM#ID_{0}_{1}{2}|ATB#Characteristics|PPT#{3}",
                        reference, firmwareNumber, firmwareVersion, characteristic);

            if (drivePM != null)
            {
                IAttribute att = drivePM.GetAttribute(path);

                if (att != null)
                {
                    return att.AsString();
                }
            }
            return string.Empty;
        }

        #endregion

        #region Get Motor Characteristics

        /// <summary>
        /// An empty reference gives an empty string without a lookup; otherwise the reference is
        /// used directly as the motor parameter id in the motor database.
        /// </summary>
        private static string GetMotorCharacteristic(IParametersManagerPort drivePM, string reference, string characteristic)
        {
            if (!string.IsNullOrEmpty(reference))
            {
                string path = string.Format("MDL#Motordatabase|CFG#Motors|PRM#{0}|ATB#Characteristics|PPT#{1}",
                    reference, characteristic);

                if (drivePM != null)
                {
                    IAttribute att = drivePM.GetAttribute(path);

                    if (att != null)
                    {
                        return att.AsString();
                    }
                }
            }
            return string.Empty;
        }

        #endregion
        // DRIVE characteristics

        public static string GetDriveVoltage(IParametersManagerPort drivePM, string driveReference, string driveFirmwareNumber, string driveFirmwareVersion)
        {
            // Each drive getter passes its own characteristic key and a placeholder shown when the
            // value is missing.
            return GetDriveCharacteristicWithDefault(drivePM, driveReference, driveFirmwareNumber, driveFirmwareVersion, "DISPLAY_U_MAINS", "----- V");
        }

        public static string GetDisplayInterface(IParametersManagerPort drivePM, string driveReference, string driveFirmwareNumber, string driveFirmwareVersion)
        {
            return GetDriveCharacteristicWithDefault(drivePM, driveReference, driveFirmwareNumber, driveFirmwareVersion, "DISPLAY_INTERFACE", "-----------------------------");
        }

        public static string GetDisplayFeedbackType(IParametersManagerPort drivePM, string driveReference, string driveFirmwareNumber, string driveFirmwareVersion)
        {
            return GetDriveCharacteristicWithDefault(drivePM, driveReference, driveFirmwareNumber, driveFirmwareVersion, "DISPLAY_FEEDBACKTYPE", "-----------------------------");
        }

        public static string GetDrivePeakCurrent(IParametersManagerPort drivePM, string driveReference, string driveFirmwareNumber, string driveFirmwareVersion)
        {
            return GetDriveCharacteristicWithDefault(drivePM, driveReference, driveFirmwareNumber, driveFirmwareVersion, "DISPLAY_IMAX", "---- Arms");
        }

        public static string GetDriveNominalCurrent(IParametersManagerPort drivePM, string driveReference, string driveFirmwareNumber, string driveFirmwareVersion)
        {
            return GetDriveCharacteristicWithDefault(drivePM, driveReference, driveFirmwareNumber, driveFirmwareVersion, "DISPLAY_INOM", "---- Arms");
        }

        #region Get Drive Characteristics With Default

        /// <summary>
        /// A value that is found is left-padded to six characters with no unit added. A missing
        /// value returns defaultValue unchanged, so units appear only in the placeholders.
        /// </summary>
        public static string GetDriveCharacteristicWithDefault(IParametersManagerPort drivePM, string driveReference, string driveFirmwareNumber, string driveFirmwareVersion, string property, string defaultValue)
        {
            string value = GetDriveCharacteristic(drivePM, driveReference, driveFirmwareNumber, driveFirmwareVersion, property);
            if (string.IsNullOrEmpty(value))
            {
                value = defaultValue;
            }
            else
            {
                value = value.PadLeft(6);
            }

            return value;
        }

        #endregion

        #region Get Motor Characteristics With Default
        /// <summary>
        /// Resolves a motor reference to the id of its database parameter. If no parameter matches,
        /// the id stays empty, so the result is the "--- unit" placeholder.
        /// </summary>
        public static string GetMotorCharacteristicWithDefaultFromMotorReference(IParametersManagerPort drivePM, string motorReference, string property, string unitString)
        {
            string id = string.Empty;
            IParameter motorParameter = GetMotorParameterFromMotorReference(drivePM, motorReference);

            if (motorParameter != null)
            {
                id = motorParameter.Id;
            }

            return GetMotorCharacteristicWithDefault(drivePM, id, property, unitString);
        }

        /// <summary>
        /// Found values become the value padded to six characters, then a space and the unit;
        /// missing ones become "--- " plus the unit. ("1.27", "Nm") gives "  1.27 Nm".
        /// </summary>
        public static string GetMotorCharacteristicWithDefault(IParametersManagerPort drivePM, string motorId, string property, string unitString)
        {
            string value = GetMotorCharacteristic(drivePM, motorId, property);
            if (string.IsNullOrEmpty(value))
            {
                value = "--- " + unitString;
            }
            else
            {
                value = value.PadLeft(6) + " " + unitString;
            }

            return value;
        }

        #endregion

        #region Get Motor Characteristics With Default from Drive PM

        /// <summary>
        /// Shared reader for absolute attribute paths; a null manager, an empty path or a missing
        /// attribute all give an empty string.
        /// </summary>
        private static string GetAttributeValue(IParametersManagerPort drivePM, string attributePath)
        {
            string attributeValue = string.Empty;

            if (drivePM != null && !String.IsNullOrEmpty(attributePath))
            {
                IAttribute att = drivePM.GetAttribute(attributePath);

                if (att != null)
                {
                    attributeValue = att.AsString();
                }
            }

            return attributeValue;
        }

        public static string GetMotorRatedSpeed(IParametersManagerPort drivePM)
        {
            return GetAttributeValue(drivePM, ATB_MOTACS_NNOM);
        }

        public static string GetMotorRatedTorque(IParametersManagerPort drivePM)
        {
            return GetAttributeValue(drivePM, ATB_MOTACS_TQNOM);
        }

        public static string GetMotorMaximumSpeed(IParametersManagerPort drivePM)
        {
            return GetAttributeValue(drivePM, ATB_MOTACS_NMAXMOTOR);
        }

        #endregion

        #region Get Motor Parameters

        /// <summary>
        /// Scans the parameters of one group and returns the first one whose Motorname attribute
        /// equals the reference exactly; null if the group or a match is missing.
        /// </summary>
        private static IParameter GetMotorParameterFromMotorReference(IParametersManagerPort drivePM, string motorReference, string groupPath)
        {
            if (drivePM != null)
            {
                IGroup familyGroup = drivePM.GetElement(groupPath) as IGroup;

                if (familyGroup != null)
                {
                    foreach (IParameter param in familyGroup.GetParameters())
                    {
                        IExtendedAttribute motorNameAtt = param.GetAttribute("Motorname");

                        if (motorNameAtt != null && motorNameAtt.AsString() == motorReference)
                        {
                            return param;
                        }
                    }
                }
            }

            return null;
        }

        public static IParameter GetMotorParameterFromMotorReference(IParametersManagerPort drivePM, string motorReference)
        {
            
            IParameter retParam = null;
            // Uses the same three-character prefix rule, and the same S04/S06/S08 to ThirdParty
            // mapping, as GetMotorFirmwareVersion.
            string currentMotorPrefix = motorReference.Length > 2 ? motorReference.Substring(0, 3) : motorReference;

            if (!string.IsNullOrEmpty(currentMotorPrefix))
            {
                if (currentMotorPrefix == "S04" || currentMotorPrefix == "S06" || currentMotorPrefix == "S08")
                    currentMotorPrefix = "ThirdParty";
            }

            // BCH and ThirdParty references are searched only in their own group under GRP#All. A
            // miss there returns null without trying other groups.
            if (lstMotorFamiliesPrefixToMotorPartNumbers.Contains(currentMotorPrefix))
            {
                string groupPath = "MDL#Motordatabase|GRP#All|GRP#" + currentMotorPrefix;
                retParam = GetMotorParameterFromMotorReference(drivePM, motorReference, groupPath);
            }

            else
            if (drivePM != null)
            {
                // For any other prefix, every subgroup of GRP#All except BCH and ThirdParty is
                // scanned in order, and the first match wins.
                IGroup motorGroup = drivePM.GetElement("MDL#Motordatabase|GRP#All") as IGroup;

                if (motorGroup != null)
                {
                    foreach (IGroup subgroup in motorGroup.GetSubgroups())
                    {
                        if (!lstMotorFamiliesPrefixToMotorPartNumbers.Contains(subgroup.Id))
                        {
                            retParam = GetMotorParameterFromMotorReference(drivePM, motorReference, "MDL#Motordatabase|GRP#All|GRP#" + subgroup.Id);
                            if (retParam != null)
                                break; // Got the Required Param , Don't need to search in other sub groups
                        }
                    }
                }
            }

            return retParam;
        }

        /// <summary>
        /// Looks up the motor's rated output power characteristic. It returns "-------" when the
        /// device, the motor parameter or the value is missing, and otherwise the value followed by
        /// " kW".
        /// </summary>
        public static string GetMotorRatedOutputPower(DeviceBrick systemBrick, string motorReference)
        {
            string str = string.Empty;
            IParameter param = systemBrick != null ? TopologyBase.GetMotorParameterFromMotorReference(systemBrick.ParametersManager, motorReference) : null;
            if (param != null)
            {
                IAttribute attr = param.GetChild("ATB#Characteristics|PPT#MOTACS_RATPOW") as IAttribute;
                if (attr != null)
                {
                    str = attr.AsString();
                }
            }
            if (string.IsNullOrEmpty(str))
            {
                return "-------";
            }
            else
            {
                return str + " kW";
            }
        }
        #endregion


     
        public static string GetDTMVersion(IKernel kernel)
        {
           
            // Returned when no loaded assembly matches; a match becomes "V" plus the assembly
            // version and the extra version text read from its file location.
            string str = "-----";
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                // The match is a substring test on the assembly full name, and the first loaded
                // match wins. Built as one assembly, the DTM's kernel is in this one.
                if (assembly.FullName.Contains(kernel.DomainId + "Dtm.Kernel") || assembly == typeof(TopologyBase).Assembly)
                {
                    str = "V" + assembly.GetName().Version + " " + Servo4utils.ServoUtils.ExtraVersion(assembly.Location);
                    DebugOutput.WriteDebug(kernel.DomainId + "DTM Version " + str);
                    break;
                }
            }
            return str;
        }     
        #endregion
    }
}

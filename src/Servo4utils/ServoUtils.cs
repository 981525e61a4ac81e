using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace Servo4utils
{
    /// <summary>
    /// Helpers over the devices and the attributes of the servo drive models.
    /// </summary>
    public static partial class ServoUtils
    {
        /// <summary>
        /// The devices of a servo system: the system device and its drive.
        /// </summary>
        public enum DeviceType
        {
            System,
            Drive
        }

        private const string DEVICE_PREFIX = "DEV#";

        /// <summary>
        /// True when the value of the attribute is of a signed type (enums and registers give the
        /// value of their base type).
        /// </summary>
        public static bool IsAttributeSigned(this IAttribute attribute)
        {
            object value = attribute.AsObject();
            return value is sbyte || value is short || value is int || value is long
                || value is float || value is double || value is decimal;
        }

        /// <summary>
        /// The width in bits of the value of the attribute (8, 16, 32 or 64), 0 when not a number.
        /// </summary>
        public static int GetBitnessOfAttribute(this IAttribute attribute)
        {
            object value = attribute.AsObject();
            if (value is sbyte || value is byte) return 8;
            if (value is short || value is ushort) return 16;
            if (value is int || value is uint || value is float) return 32;
            if (value is long || value is ulong || value is double) return 64;
            return 0;
        }

        /// <summary>
        /// True when the text is not empty and holds hexadecimal digits only.
        /// </summary>
        public static bool OnlyHexInString(this string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach (char c in text)
            {
                if (!Uri.IsHexDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the device brick of the kernel whose device id is the given one ("Drive" and
        /// "DEV#Drive" name the same device), or null when the kernel holds none.
        /// </summary>
        public static DeviceBrick GetDevice(IKernel kernel, string deviceId)
        {
            if (kernel == null || deviceId == null)
            {
                return null;
            }
            string wanted = WithoutDevicePrefix(deviceId);
            foreach (DeviceBrick device in kernel.ElementsProvider.GetElements<DeviceBrick>())
            {
                if (device.DeviceId != null && WithoutDevicePrefix(device.DeviceId) == wanted)
                {
                    return device;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the found devices keyed by the requested ids; ids without a device are left out.
        /// </summary>
        public static Dictionary<string, DeviceBrick> GetDevices(IKernel kernel, string[] deviceIds)
        {
            Dictionary<string, DeviceBrick> devices = new Dictionary<string, DeviceBrick>();
            foreach (string deviceId in deviceIds)
            {
                DeviceBrick device = GetDevice(kernel, deviceId);
                if (device != null)
                {
                    devices[deviceId] = device;
                }
            }
            return devices;
        }

        private static string WithoutDevicePrefix(string deviceId)
        {
            return deviceId.StartsWith(DEVICE_PREFIX, StringComparison.Ordinal) ? deviceId.Substring(DEVICE_PREFIX.Length) : deviceId;
        }

        /// <summary>
        /// Returns the argument at the given index when it is a T, else the default value.
        /// </summary>
        public static T CheckArgumentAs<T>(this object[] arguments, T defaultValue, int index = 0)
        {
            if (arguments != null && index >= 0 && index < arguments.Length && arguments[index] is T)
            {
                return (T)arguments[index];
            }
            return defaultValue;
        }

        /// <summary>
        /// Gives the parameter name of a Modbus address: each parameter group holds 256 addresses
        /// and each parameter two registers, so address 0x0405 names "P4-02".
        /// </summary>
        public static void ModbusToIdxSid(uint mbAddress, out string idxsid)
        {
            idxsid = string.Format(CultureInfo.InvariantCulture, "P{0}-{1:00}", mbAddress / 256, (mbAddress % 256) / 2);
        }

        /// <summary>
        /// The program number of a firmware text "&lt;program number&gt;V&lt;version&gt;": the part before 'V'.
        /// </summary>
        public static string GetFirmwareNumber(string firmwareNumberAndVersion)
        {
            if (string.IsNullOrEmpty(firmwareNumberAndVersion))
            {
                return string.Empty;
            }
            int versionStart = firmwareNumberAndVersion.IndexOf('V');
            return versionStart < 0 ? firmwareNumberAndVersion : firmwareNumberAndVersion.Substring(0, versionStart);
        }

        /// <summary>
        /// The version of a firmware text "&lt;program number&gt;Vmajor.minor.revision.build", from the 'V'
        /// on, as the drive database ids hold it: the major form keeps three numbers (V1.4.1), the
        /// minor form all of them (V1.4.1.10).
        /// </summary>
        public static string GetFirmwareVersion(string firmwareNumberAndVersion, bool major)
        {
            if (string.IsNullOrEmpty(firmwareNumberAndVersion))
            {
                return string.Empty;
            }
            int versionStart = firmwareNumberAndVersion.IndexOf('V');
            string version = versionStart < 0 ? string.Empty : firmwareNumberAndVersion.Substring(versionStart);
            string[] numbers = version.Split('.');
            if (major && numbers.Length > 3)
            {
                version = string.Join(".", numbers, 0, 3);
            }
            return version;
        }

        /// <summary>
        /// Converts a version between its stored form (each number on two digits, "V01.04.01") and
        /// its displayed form ("V1.4.1"): toStoredForm true gives the stored form, false the displayed one.
        /// </summary>
        public static string GetFirmwareVersionFormatted(string version, bool toStoredForm)
        {
            if (string.IsNullOrEmpty(version))
            {
                return string.Empty;
            }
            bool withV = version.StartsWith("V", StringComparison.Ordinal);
            string[] numbers = (withV ? version.Substring(1) : version).Split('.');
            for (int i = 0; i < numbers.Length; i++)
            {
                int number;
                if (int.TryParse(numbers[i].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
                {
                    numbers[i] = number.ToString(toStoredForm ? "00" : "0", CultureInfo.InvariantCulture);
                }
            }
            return (withV ? "V" : string.Empty) + string.Join(".", numbers);
        }

        /// <summary>
        /// Copies the characteristics of a device module (a parameter of the drive or motor
        /// database) into the drive: each attribute "&lt;prefix&gt;Name" of the module gives its value
        /// to the parameter of the drive group groupId whose labelAttributeId attribute is "Name".
        /// </summary>
        public static void CopyDeviceModuleCharacteristicsToDriveParameters(IKernel kernel, IParameter moduleParameter, string prefix, string groupId, string labelAttributeId)
        {
            DeviceBrick drive = GetDevice(kernel, DeviceType.Drive.ToString());
            if (drive == null || moduleParameter == null)
            {
                return;
            }
            IGroup group = drive.ParametersManager.GetElement("MDL#DeviceParameters|GRP#" + groupId) as IGroup;
            if (group == null)
            {
                return;
            }
            Dictionary<string, IParameter> parametersByLabel = new Dictionary<string, IParameter>();
            foreach (IParameter parameter in group.GetParameters())
            {
                IAttribute label = parameter.GetAttribute(labelAttributeId);
                parametersByLabel[label != null ? label.AsString() : parameter.Id] = parameter;
            }
            foreach (KeyValuePair<string, IExtendedAttribute> characteristic in moduleParameter.GetAttributes())
            {
                IParameter target;
                if (characteristic.Key.StartsWith(prefix, StringComparison.Ordinal)
                    && parametersByLabel.TryGetValue(characteristic.Key.Substring(prefix.Length), out target))
                {
                    IAttribute value = target.GetAttribute("Value");
                    if (value != null)
                    {
                        value.ChangeFromString(null, characteristic.Value.AsString());
                    }
                }
            }
        }

        /// <summary>
        /// The product version of a file beside its assembly version, empty when it has none.
        /// </summary>
        public static string ExtraVersion(string path)
        {
            try
            {
                return FileVersionInfo.GetVersionInfo(path).ProductVersion ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }
}

/*
 * Checks a fixed-width compatibility string against the drive database. On success it stores the
 * matching reference, program number and firmware version in static fields. DoExecute clears those
 * fields, cuts the string into pieces and rejects any other format version. It then rebuilds the
 * program-number and firmware text and asks FindDriveReference for a database parameter that
 * matches both the product type and that firmware. The static fields are shared by all instances
 * and hold values only after an Accepted result.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System.Collections.Generic;

namespace TestServices.MultiLoader
{
    /// <summary>
    /// Service used by the LoaderApplication before it sets the topology: reads the compatibility
    /// data written by Servo4GetDataToExport (version 0101, program number, firmware versions,
    /// product type), accepts it when the drive database holds that drive, and keeps its reference,
    /// program number and version for Servo4LoaderSetTopology.
    /// </summary>
    public class Servo4CheckCompatibilityData : SynchronousService
    {
        private const string _Version1_0_CompatibilityVersion = "0101";
        private const string DRIVES_DATABASE_PATH = "MDL#Drivedatabase|CFG#Drives";

        internal static string productReference;
        internal static string programNumber;
        internal static string programVersion;

        private readonly IDeviceBrick systemDevice;

        public Servo4CheckCompatibilityData(IArchitectureElement serviceOwner)
           : base("CheckCompatibilityData", serviceOwner)
        {
            // A direct cast, so an owner that is not an IDeviceBrick throws here.
            systemDevice = (IDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Cleared first so a rejected run never leaves the previous drive's values behind.
            productReference = null;
            programNumber = null;
            programVersion = null;

            // A missing or non-string first argument becomes empty and is rejected by the length
            // check.
            string data = arguments.Length > 0 ? (arguments[0] as string ?? string.Empty).Trim() : string.Empty;
            // 24 is the sum of the piece widths 2+2+8+4+4+4, so every Substring below stays in
            // range; characters past 24 are ignored.
            if (data.Length < 24)
            {
                return new object[] { CompatibilityTestResult.Rejected };
            }
            CompatibilityData compatibility = new CompatibilityData
            {
                versionMajor = data.Substring(0, 2),
                versionMinor = data.Substring(2, 2),
                progNumber = data.Substring(4, 8),
                fwVersion = data.Substring(12, 4),
                oldFwVersion = data.Substring(16, 4),
                powerAmp = data.Substring(20, 4)
            };
            if (compatibility.versionMajor + compatibility.versionMinor != _Version1_0_CompatibilityVersion)
            {
                return new object[] { CompatibilityTestResult.Rejected };
            }

            // Written as "00" + 4 + 2 digits and 2 + 2 digits, from a firmware like P1234.56V01.02.
            string number = "P" + compatibility.progNumber.Substring(2, 4) + "." + compatibility.progNumber.Substring(6, 2);
            // Example: progNumber "00987654" and fwVersion "0305" give the lookup firmware
            // "P9876.54V03.05".
            string version = "V" + compatibility.fwVersion.Substring(0, 2) + "." + compatibility.fwVersion.Substring(2, 2);
            string reference = FindDriveReference(compatibility.powerAmp, number + version);
            if (reference == null)
            {
                return new object[] { CompatibilityTestResult.Rejected };
            }

            productReference = reference;
            programNumber = number;
            programVersion = version;
            return new object[] { CompatibilityTestResult.Accepted };
        }

        /// <summary>
        /// The reference of the drive database entry "ID_reference_firmware" whose reference ends
        /// with the product type's key; null when the database holds none.
        /// </summary>
        private string FindDriveReference(string productType, string firmware)
        {
            // A missing element, or one that is not an IConfiguration, yields null and therefore a
            // rejection.
            IConfiguration drives = systemDevice.ParametersManager.GetElement(DRIVES_DATABASE_PATH) as IConfiguration;
            if (drives == null)
            {
                return null;
            }
            // Only entries whose value equals the product type are tried, in the collection's
            // enumeration order; the first matching parameter wins.
            foreach (KeyValuePair<string, string> product in Servo4GetDataToExport.Drive2ProductID)
            {
                if (product.Value != productType)
                {
                    continue;
                }
                foreach (IParameter parameter in drives.GetParameters())
                {
                    string suffix = "_" + firmware;
                    if (parameter.Id.StartsWith("ID_") && parameter.Id.EndsWith(suffix))
                    {
                        // Strips "ID_" and the suffix. "ID_AB12_P9876.54V03.05" has 22 characters
                        // and a 15-character suffix, so Substring(3, 4) gives "AB12".
                        string reference = parameter.Id.Substring(3, parameter.Id.Length - 3 - suffix.Length);
                        // The reference must end with the entry's key, so "AB12" matches a key of
                        // "12" or "AB12".
                        if (reference.EndsWith(product.Key))
                        {
                            return reference;
                        }
                    }
                }
            }
            return null;
        }
    }
}

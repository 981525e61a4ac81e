/*
 * Updates the temporary topology of the owning device for a multiloader import. DoExecute sets the
 * CurrentUC state to LoaderAction and writes the drive reference and firmware taken from the
 * static values of Servo4CheckCompatibilityData. It then finds the drive database entry matching
 * both and copies its DeviceModuleToLoad, sets the motor topology and restores CurrentUC. Nothing
 * is changed when the first argument is not a DeviceStructure, and true is returned either way.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;

namespace TestServices.MultiLoader
{
    /// <summary>
    /// Service used by the LoaderApplication when we want to update a IDevice according to its identification.
    /// This idenfication is in the arguments of the command.
    /// </summary>
    public class Servo4LoaderSetTopology : SynchronousService
    {
        private readonly IDeviceBrick systemDevice;

        public Servo4LoaderSetTopology(IArchitectureElement serviceOwner)
           : base("LoaderSetTopology", serviceOwner)
        {
            // The owner must implement IDeviceBrick, or the cast throws InvalidCastException.
            systemDevice = (IDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The argument is tested with as, so an argument of another type skips all updates
            // instead of throwing.
            var deviceStructure = arguments[0] as DeviceStructure;
            if (deviceStructure != null)
            {
                //Set current axis name
                string strPathForAxisDevice = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";
                // CurrentUC is saved here, set to LoaderAction while the topology changes, and set
                // back to the saved value at the end of the update.
                IAttribute AttForAxisDevice = (IAttribute)systemDevice.ExtraDataParametersManager.GetElement(strPathForAxisDevice);
                var axisName = AttForAxisDevice.AsString();
                AttForAxisDevice.ChangeFromString(this, "LoaderAction");

                var productReference = Servo4CheckCompatibilityData.productReference;
                // An empty product reference leaves the drive attributes untouched, but the motor
                // topology is still set.
                if (!string.IsNullOrEmpty(productReference))
                {
                    var driveReferenceAttribute = systemDevice.ParametersManager.GetElement("MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference") as IAttribute;
                    if (driveReferenceAttribute != null)
                        driveReferenceAttribute.ChangeFromString(this, Servo4CheckCompatibilityData.productReference);

                    var firmwareVersionAttribute = systemDevice.ParametersManager.GetElement("MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware version") as IAttribute;
                    if (firmwareVersionAttribute != null)
                    {
                        // The firmware text is the program number followed directly by the program
                        // version, with no separator.
                        string firmware = Servo4CheckCompatibilityData.programNumber + Servo4CheckCompatibilityData.programVersion;
                        firmwareVersionAttribute.ChangeFromString(this, firmware);

                        // The reference is read back from the attribute after it was set, so
                        // reference R with firmware F gives ID_R_F, which must equal a drive
                        // database parameter Id exactly.
                        var uniqueDeviceId = "ID_" + driveReferenceAttribute.AsString() + "_" + firmware;
                        var driveConfiguration = systemDevice.ParametersManager.GetElement("MDL#Drivedatabase|CFG#Drives") as IConfiguration;

                        if (driveConfiguration != null)
                        {
                            foreach (var parameter in driveConfiguration.GetParameters())
                            {
                                // When the matching parameter has DeviceModuleToLoad, its value is
                                // written as a one-element list to the temporary drive attribute
                                // and the search ends; if the temporary attribute is missing, the
                                // search ends without a change.
                                if (parameter.Id.Equals(uniqueDeviceId))
                                {
                                    var drivedatabaseAttribute = parameter.GetAttribute("DeviceModuleToLoad");
                                    if (drivedatabaseAttribute != null)
                                    {
                                        var tempDriveAttribute = systemDevice.ParametersManager.GetElement("MDL#Topology|CFG#Drive_Temp|ATB#DeviceModuleToLoad") as IAttribute;
                                        if (tempDriveAttribute == null)
                                            break;

                                        var tempDesc = new List<string> { drivedatabaseAttribute.AsString() };
                                        tempDriveAttribute.ChangeFrom(this, tempDesc);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs whenever a DeviceStructure was passed, even when no product reference is
                // available.
                SetMotorTopology();
                AttForAxisDevice.ChangeFromString(this, axisName);
            }
            return new object[] { true };
        }

        /// <summary>
        /// Gets name,reference and DeviceModuleToLoad attribute values for motor device model.
        /// Whenever additional motors are added, this method need to be changed to return motor information.
        /// Motor information returned is name, reference and DeviceModuleToLoad attribute value and in a string array in the same order.
        /// DeviceModuleToLoad attribute value should point to a device model of Appname equal to Motor.
        /// </summary>
        /// <returns></returns>
        private object[] GetMotorInformation()
        {
            // Always returns the same three values, the family, the reference text and the device
            // module path, in the order SetMotorTopology reads them.
            return new object[] { "NoMotor", "No motor connected", "data\\Motor.NoMotor" };
        }

        /// <summary>
        /// Motor topology is set based upon the reference read from the drive.
        /// </summary>
        private void SetMotorTopology()
        {
            // The length check always passes with GetMotorInformation as shown.
            var motorInfo = GetMotorInformation();
            if (motorInfo != null && motorInfo.Length == 3)
            {
                var motorfamilyAttribute = systemDevice.ParametersManager.GetElement("MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Family") as IAttribute;
                // The family and reference written here are the Motor_Temp attributes that
                // Servo4GetDataToExport reads to pick the motor database group and the motor name
                // to match.
                motorfamilyAttribute.ChangeFromString(this, motorInfo[0].ToString());

                var motorreferenceAttribute = systemDevice.ParametersManager.GetElement("MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Reference") as IAttribute;
                if (motorreferenceAttribute != null)
                    motorreferenceAttribute.ChangeFromString(this, motorInfo[1].ToString());

                // The device module goes to the Motor_Temp configuration under System_Temp, a
                // different path from the one used for family and reference, and is written as a
                // one-element list.
                var deviceModuleAttribute = systemDevice.ParametersManager.GetElement("MDL#Topology|CFG#System_Temp|CFG#Motor_Temp|ATB#DeviceModuleToLoad") as IAttribute;
                if (deviceModuleAttribute != null)
                {
                    var newDeviceModule = new List<string> { motorInfo[2].ToString() };
                    deviceModuleAttribute.ChangeFrom(this, newDeviceModule);
                }
            }
        }

        /// <summary>
        /// To find motor in the passed group
        /// </summary>
        /// <param name="group">Group in which motor has to be found.</param>
        /// <param name="referenceFromTemp">Motor reference read from the drive</param>
        /// <returns></returns>
        private object[] FindReferenceInGroup(IGroup group, string referenceFromTemp)
        {
            object[] arrayToReturn = new Object[2];
            if (group != null)
            {
                foreach (IParameter motCharParameter in group.GetParameters())
                {
                    var modRefAttribute = motCharParameter.GetAttribute("Modulereference");
                    if (modRefAttribute != null)
                    {
                        if (modRefAttribute.AsString().Equals(referenceFromTemp))
                        {
                            var modNameAttribute = motCharParameter.GetAttribute("Modulename");
                            if (modNameAttribute != null)
                                arrayToReturn[0] = modNameAttribute.AsString();
                            var DeviceModuleToLoadAttribute = motCharParameter.GetAttribute("DeviceModuleToLoad");
                            if (DeviceModuleToLoadAttribute != null)
                                arrayToReturn[1] = new List<string> { DeviceModuleToLoadAttribute.AsString() };
                            break;
                        }
                    }
                }
            }

            return arrayToReturn;
        }
    }
}

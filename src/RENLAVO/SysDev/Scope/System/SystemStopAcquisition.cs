/*
 * Stops acquisition across a device tree. DoExecute walks the owner's direct sub-devices, and the
 * static helper recurses depth-first into each sub-device's own sub-devices before running the
 * per-device "DeviceStopAcquisition" service on devices that support the scope. Every result is a
 * two-element array of success flag and error text, and the first failure found stops the walk and
 * is passed back up. After the walk the scope state attribute is set to "STOPPED".
 */
#region Using directives

using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;

using RENLAVO.SysDev.Scope.ScopeInterface;
using RENLAVO.SysDev.Architecture;

using ParametersManager.Valorizations.Attributes;

#endregion

namespace RENLAVO.SysDev.Scope.System
{
    /// This acquisition stop fonction has the signature of a Scope brick synchronous service
    /// with some modified specialized argument type
    [DefaultService(true)]
    public class SystemStopAcquisition : SynchronousService
    {
        /// This constant must be synchronized with the services.xml file
        protected const string SERVICE_ID = "SystemStopAcquisition";

        /// <summary>
        /// Same text as the id of the device-level DeviceStopAcquisition service.
        /// </summary>
        protected const string SUB_DEVICE_SERVICE_ID = "DeviceStopAcquisition";

        /// Reference on the scope brick
        protected readonly DeviceBrick deviceBrick;

        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }

        protected bool bInitialized = false;


        public SystemStopAcquisition(IServiceOwner serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            // The cast throws InvalidCastException if the owner is not a DeviceBrick.
            deviceBrick = (DeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            if (!bInitialized)
            {
                scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                bInitialized = true;
            }

            object[] retVal = null;
            bool success = false;
            // Only direct sub-devices are visited here; deeper levels are handled by the
            // recursion. retVal keeps the last result, which after a break is the failing one.
            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                retVal = SystemStopAcquisition.CallDeviceStopAcquisitionOnSubDevice(subDevice, arguments);
                success = (bool)retVal[0];
                if (!success)
                {
                    break;
                }
            } 
            
            // retVal is null only when the owner has no sub-devices. The state becomes "STOPPED"
            // in every branch, and that case also returns false with a message carrying the slot
            // and device ids.
            if (retVal != null)
            {
                if ((bool)retVal[0])
                {
                    scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
                }
                else
                {
                    scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
                }
            }
            else
            {
                scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
                string strError = String.Format(RENLAVO.SysDev.Properties.Resources.SCOPE_SYSTEM_SERVICE_STOP_ACQUISITION, deviceBrick.SlotId, deviceBrick.DeviceId);
                retVal = new object[2] { false, strError };
            }

            return retVal;
        }

        // Static Method
        public static object[] CallDeviceStopAcquisitionOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            object[] retVal = null;
            bool success = false;
            object[] subRetVal = null;
            // parsing sub devices
            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                // Sub-devices are stopped before the device itself. The first failure is kept and
                // ends the loop, and the device's own result cannot replace it unless that call
                // returns null or fewer than two items.
                subRetVal = SystemStopAcquisition.CallDeviceStopAcquisitionOnSubDevice(subDevice, arguments);
                success = (bool)subRetVal[0];
                if (!success && retVal == null)
                {
                    retVal = subRetVal;
                    break;
                }
            }

            // Example: a sub-device fails with {false, "x"} and this device returns {true, ""};
            // the failure is kept. With no sub-device failure, this device's own result is
            // returned.
            if (deviceBrick.ScopeSupported)
            {
                subRetVal = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
                if (subRetVal != null)
                {
                    if (subRetVal.Length >= 2)
                    {
                        if (retVal == null)
                        {
                            retVal = subRetVal;
                        }
                        else if ((bool)retVal[0])
                        {
                            retVal = subRetVal;
                        }
                    }
                    else
                    {
                        // A result with fewer than two items, like a null one, becomes {false,
                        // message with slot and device ids}, replacing any sub-device failure.
                        string strError = String.Format(RENLAVO.SysDev.Properties.Resources.SCOPE_SYSTEM_SERVICE_STOP_ACQUISITION, deviceBrick.SlotId, deviceBrick.DeviceId);
                        retVal = new object[2] { false, strError };
                    }
                }
                else
                {
                    string strError = String.Format(RENLAVO.SysDev.Properties.Resources.SCOPE_SYSTEM_SERVICE_STOP_ACQUISITION, deviceBrick.SlotId, deviceBrick.DeviceId);
                    retVal = new object[2] { false, strError };
                }
            }
            else if (subRetVal != null)
            {
                retVal = subRetVal;
            }
            else
            {
                retVal = new object[2] { true, String.Empty };
            }

            return retVal;
        }
    }
}

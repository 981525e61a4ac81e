/*
 * Configures a scope acquisition over a device tree. DoExecute walks the owner brick's direct
 * sub-devices. For each one, the static CallDeviceConfigureScopeOnSubDevice first recurses
 * depth-first into the children, then runs "DeviceConfigureScope" on the brick itself if it
 * supports scope. Every result is an object array whose first element is a bool meaning
 * acquisition can go ahead, with a message second. The first false result ends the walk and is
 * passed upward unchanged.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.ProtMgr.Architecture;
using KernelInterfaces;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Properties;
using RENLAVO.SysDev.Scope.ScopeInterface;

namespace RENLAVO.SysDev.Scope.System
{
    /// 
    /// SystemConfigureScope class.
    /// 
    /// This class execute "SystemConfigureScope" DD service to parametrize
    /// and get physical configuration of the device
    /// 
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class SystemConfigureScope : SynchronousService
    {
        #region INTERFACE

        protected const String SERVICE_ID = "SystemConfigureScope";
        protected const string SUB_DEVICE_SERVICE_ID = "DeviceConfigureScope";
        #endregion

        #region ATTRIBUTES

        protected readonly DeviceBrick deviceBrick;

        private ScopeInterfaceAttributes scopeInterfaceAttrs;

        protected bool bInitialized;

        #endregion

        #region PROPERTIES

        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }

        #endregion

        #region CONSTRUCTOR

        public SystemConfigureScope(IServiceOwner serviceOwner)
            : base(SystemConfigureScope.SERVICE_ID, serviceOwner)
        {
            deviceBrick = (DeviceBrick)serviceOwner; 
        }

        #endregion

        #region METHODS

        protected override object[] DoExecute(params object[] arguments)
        {
            // The first argument is read only on the first call, and later calls reuse it. If that
            // argument is not a ScopeInterfaceAttributes, the field is set to null.
            if (!bInitialized)
            {
                scopeInterfaceAttrs = (arguments[0] as ScopeInterfaceAttributes);
                bInitialized = true;
            }

            object[] toReturn=null;

            // This flag indicate if acquisition can be launch
            bool bAcquisitionCanBeLaunched = false;

            foreach (IDeviceBrick subDeviceBrick in deviceBrick.SubDevices.Values)
            {
                // Execute SubConfigureScope for each Physical
                toReturn = CallDeviceConfigureScopeOnSubDevice(subDeviceBrick, arguments);

                // Only the result of the last visited sub-device is returned. If all of them
                // report true, that is the last sub-device's own array.
                bAcquisitionCanBeLaunched = (bool)(toReturn[0]);

                // If the result return false it is not possible to launch the acquisition
                if (!bAcquisitionCanBeLaunched)
                {
                    break;
                }
            }

            // This can only happen when the owner has no sub-devices, because the static method
            // always returns an array. In that case the scope state is set to "STOPPED" and a
            // false result with this brick's slot and device ids is returned.
            if (toReturn == null)
            {
                scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");

                string sDisplayedError = string.Format(Resources.SCOPE_SYSTEM_SERVICE_CONFIGURE_SCOPE, deviceBrick.SlotId, deviceBrick.DeviceId);
                toReturn = new object[] { false, sDisplayedError };
            }

            return toReturn;
        }

        #region STATIC METHODS
        
        /// <summary>
        /// Returns the result for deviceBrick and its whole subtree. Order of precedence: a failing
        /// child's result, then the brick's own DeviceConfigureScope result, then the last child's
        /// result, then {true, ""} for a leaf without scope support.
        /// </summary>
        public static object[] CallDeviceConfigureScopeOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            object[] toReturn = null;

            bool deviceConfigureScopeResult = false;

            object[] currentResult = null;

            foreach (IDeviceBrick subSubDeviceBrick in deviceBrick.SubDevices.Values)
            {
                currentResult = CallDeviceConfigureScopeOnSubDevice(subSubDeviceBrick, arguments);

                deviceConfigureScopeResult = (bool)(currentResult[0]);

                // The first child whose result is false is kept, and its remaining siblings are
                // not visited.
                if (!deviceConfigureScopeResult && toReturn==null)
                {
                    toReturn = currentResult;
                    break;
                }
            }

            // Tests if brick support scope. In this case, the brick have to
            // execute his configuration method (DeviceConfigureScope)
            if (deviceBrick.ScopeSupported)
            {
                // Execute DeviceConfigureScope service
                currentResult = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
                // A null reply, or one with fewer than two elements, is turned into a failure that
                // names this brick's slot and device ids.
                if (currentResult != null)
                {
                    if (currentResult.Length >= 2)
                    {
                        // toReturn is only non-null here when a child has already failed. Its
                        // first element is then false, so the child's failure is kept over this
                        // brick's own result.
                        if (toReturn == null)
                            toReturn = currentResult;
                        else if ((bool)(toReturn[0]))
                            toReturn = currentResult;
                    }
                    else
                    {
                        string sDisplayedError = string.Format(Resources.SCOPE_SYSTEM_SERVICE_CONFIGURE_SCOPE, deviceBrick.SlotId, deviceBrick.DeviceId);
                        toReturn = new object[] { false,  sDisplayedError };
                    }
                }
                else
                {
                    string sDisplayedError = string.Format(Resources.SCOPE_SYSTEM_SERVICE_CONFIGURE_SCOPE, deviceBrick.SlotId, deviceBrick.DeviceId);
                    toReturn = new object[] { false, sDisplayedError };
                }
            }
            else if (currentResult != null)
            {
                // The brick does not support scope, so this is the last child's result. If a child
                // failed, it is that failure, which toReturn already holds.
                toReturn = currentResult;
            }
            else
            {
                // A brick with no children and no scope support counts as success with an empty
                // message.
                toReturn = new object[]{true, string.Empty};
            }

            return toReturn;
        }
        #endregion

        #endregion 
    }
}

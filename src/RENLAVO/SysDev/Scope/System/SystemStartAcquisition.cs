/*
 * Starts acquisition across a tree of devices and records the outcome in the scope state.
 * DoExecute walks the owner's direct sub-devices and hands each one to the static helper. The
 * helper recurses depth-first and runs the "DeviceStartAcquisition" service on every
 * scope-supporting device whose children all succeeded. Every answer is an object array holding a
 * success flag first and a message second. The first failure stops the loop and asks each direct
 * sub-device to stop. The first call must pass a ScopeInterfaceAttributes as arguments[0], and
 * that object is cached for all later calls.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture.Attributes;

using RENLAVO.SysDev.Scope.ScopeInterface;
using ScopeAcquisitionState = ScopeGUI.ScopeStates;

namespace RENLAVO.SysDev.Scope.System
{
    [DefaultService(true)]
    public class SystemStartAcquisition : SynchronousService
    {
        #region services attributes ...

        protected const string SERVICE_ID = "SystemStartAcquisition";

        protected const string SUB_DEVICE_SERVICE_ID = "DeviceStartAcquisition";

        private const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        #endregion // services attributes

        #region private attributes ...

        /// <summary>
        /// Owner cast to DeviceBrick; construction throws InvalidCastException for any other owner
        /// type.
        /// </summary>
        protected readonly DeviceBrick deviceBrick;

        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs { get { return scopeInterfaceAttrs; } }

        /// <summary>
        /// Set after the first call, so arguments[0] of later calls is never re-read as scope
        /// attributes.
        /// </summary>
        protected bool bInitialized = false;
        #endregion // private attributes
        #region construction...

        public SystemStartAcquisition(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = (DeviceBrick)serviceOwner;
        }

        #endregion // constructeur
        #region protected methods ...

        protected override object[] DoExecute(params object[] arguments)
        {
            if (!bInitialized)
            {
                // With `as`, a wrong argument type leaves the field null while the flag is still
                // set, so the next line and every later call throw NullReferenceException.
                scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                bInitialized = true;
            }

            // Cleared on every call, before any sub-device is started.
            scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;

            object[] result = null;
            bool sucess = false;

            // result keeps the most recent sub-device answer. With sub-devices A and B, a failure
            // at A returns A's answer without visiting B, and success at both returns B's answer.
            foreach (IDeviceBrick device in deviceBrick.SubDevices.Values)
            {
                result = CallDeviceStartAcquisitionOnSubDevice(device, arguments);
                // The helper never returns null (see its branches), so result[0] is always present
                // here.
                sucess = (bool)result[0];
                if (!sucess)
                {
                    // Stop is sent to every direct sub-device, including those after the failing
                    // one that were never started.
                    StopAcquisition(arguments);
                    break;
                }
            }

            // result is still null only when the owner has no sub-devices at all.
            if (result != null)
            {
                if ((bool)result[0])
                {
                    scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionState.WAITING.ToString());
                }
                else
                {
                    scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionState.STOPPED.ToString());
                }
            }
            else
            {
                scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionState.STOPPED.ToString());
                string scopeStartAcquisitionFailed = string.Format(Properties.Resources.SCOPE_SYSTEM_SERVICE_START_ACQUISITION, deviceBrick.SlotId, deviceBrick.DeviceId);

                result = new object[] { false, scopeStartAcquisitionFailed };
            }
            return result;
        }

        #endregion // protected methods

        #region public methods ...

        /// <summary>
        /// Children are handled before the device itself, and the first failing child stops the
        /// walk and becomes the answer. A device without scope support returns its last child's
        /// answer, or {true, ""} when it has no children. A scope-supporting device runs its own
        /// service only when every child succeeded.
        /// </summary>
        public static object[] CallDeviceStartAcquisitionOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            object[] result = null;
            bool sucess = true;

            foreach (IDeviceBrick device in deviceBrick.SubDevices.Values)
            {
                result = CallDeviceStartAcquisitionOnSubDevice(device, arguments);
                sucess = (bool)result[0];
                if (!sucess)
                {
                    break;
                }
            }

            if (deviceBrick.ScopeSupported)
            {
                if (sucess)
                {
                    result = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);

                    if (result != null)
                    {
                        // Answers with fewer than two elements lack the flag/message pair expected
                        // by callers, so they are replaced by a failure with a formatted message;
                        // longer answers pass through unchanged.
                        if (result.Length < 2)
                        {
                            string scopeStartAcquisitionFailed = string.Format(Properties.Resources.SCOPE_START_ACQUISITION_FAILED, deviceBrick.SlotId, deviceBrick.DeviceId);

                            result = new object[] { false, scopeStartAcquisitionFailed };
                        }
                    }
                    else
                    {
                        string scopeStartAcquisitionFailed = string.Format(Properties.Resources.SCOPE_START_ACQUISITION_FAILED, deviceBrick.SlotId, deviceBrick.DeviceId);

                        result = new object[] { false, scopeStartAcquisitionFailed };
                    }
                }
            }
            else
            {
                // A non-scope device with children keeps the last child's answer here, so only a
                // childless one gets the default success.
                if (result == null)
                {
                    result = new object[] { true, string.Empty };
                }
            }
            return result;
        }

        #endregion // public methods

        #region private methods ...

        /// <summary>
        /// Each direct sub-device is asked to stop through the SystemStopAcquisition helper, and
        /// the answers are discarded.
        /// </summary>
        private void StopAcquisition(object[] arguments)
        {
            foreach (IDeviceBrick device in deviceBrick.SubDevices.Values)
            {
                SystemStopAcquisition.CallDeviceStopAcquisitionOnSubDevice(device, arguments);
            }
        }
        #endregion // private methods
    }
}

/*
 * Force-trigger-stop service for the tree of devices under its owner. DoExecute passes each direct
 * sub-device to the static recursive CallDeviceForceTriggerStopOnSubDevice. That method runs
 * DeviceForceTriggerStop on scope-capable devices and returns an array holding a bool flag and a
 * message. The combined outcome then sets the scope acquisition state. The
 * ScopeInterfaceAttributes captured on the first execution are reused by every later call.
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
    public class SystemForceTriggerStop : SynchronousService
    {
        #region services attributes ...

        protected const string SERVICE_ID = "SystemForceTriggerStop";

        protected const string SUB_DEVICE_SERVICE_ID = "DeviceForceTriggerStop";

        #endregion // services attributes

        #region private attributes ...

        /// <summary>
        /// The constructor casts the owner, so an owner that is not a DeviceBrick throws
        /// InvalidCastException.
        /// </summary>
        protected readonly DeviceBrick deviceBrick;

        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs { get { return scopeInterfaceAttrs; } }

        /// <summary>
        /// This is never reset, so the attributes from the first call stay in use.
        /// </summary>
        protected bool bInitialized = false;

        #endregion // private attributes

        #region constructors ...

        public SystemForceTriggerStop(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = (DeviceBrick)serviceOwner;
        }

        #endregion // constructeur

        #region protected methods ...

        protected override object[] DoExecute(params object[] arguments)
        {
            // As in start acquisition, the attributes come from the first call's arguments[0]
            // only.
            if (!bInitialized)
            {
                // The "as" cast yields null when arguments[0] is not ScopeInterfaceAttributes.
                scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                bInitialized = true;
            }

            object[] result = null;
            bool sucess = false;

            // Stops at the first failing sub-device; no rollback is done for sub-devices already
            // stopped.
            foreach (IDeviceBrick device in deviceBrick.SubDevices.Values)
            {
                result = CallDeviceForceTriggerStopOnSubDevice(device, arguments);
                // The static method never returns null, and its first entry is always a bool, so
                // this cast is checked on every path.
                sucess = (bool)result[0];
                if (!sucess)
                {
                    break;
                }
            }

            // On failure the scope state is left unchanged; READY is set only when every
            // sub-device succeeded.
            if (result != null)
            {
                // This is true only if the loop ran to completion. A break leaves the failing
                // sub-device's result here.
                if ((bool)result[0])
                {
                    scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionState.READY.ToString());
                }
            }
            else
            {
                // This branch runs only when the owner has no sub-devices. For example, zero
                // sub-devices sets STOPPED and returns {false, message}.
                scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionState.STOPPED.ToString());
                // The message is formatted with the owner's own SlotId and DeviceId, not those of
                // a sub-device.
                string scopeForceTriggerFailed = string.Format(Properties.Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_STOP, deviceBrick.SlotId, deviceBrick.DeviceId);

                result = new object[] { false, scopeForceTriggerFailed };
            }

            return result;
        }

        #endregion // protected methods

        #region public methods ...

        /// <summary>
        /// Same depth-first traversal as start acquisition: children first, then the parent's own
        /// DeviceForceTriggerStop when it supports scope.
        /// </summary>
        public static object[] CallDeviceForceTriggerStopOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            object[] result = null;
            // This starts true so that a device with no children still runs its own service.
            bool sucess = true;

            foreach (IDeviceBrick device in deviceBrick.SubDevices.Values)
            {
                result = CallDeviceForceTriggerStopOnSubDevice(device, arguments);
                sucess = (bool)result[0];
                if (!sucess)
                {
                    break;
                }
            }

            // If a child failed, this device skips its own service and passes the failing child's
            // result upward. For example, if child A succeeds and child B fails, B's result is
            // returned, the parent's service is not called, and siblings after B are never
            // visited.
            if (deviceBrick.ScopeSupported)
            {
                if (sucess)
                {
                    // A reply with two or more entries is returned unchanged. Its first entry is
                    // then cast to bool by the caller.
                    result = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);

                    if (result != null)
                    {
                        // A short reply becomes a failure that carries this device's own SlotId
                        // and DeviceId.
                        if (result.Length < 2)
                        {
                            string scopeForceTriggerFailed = string.Format(Properties.Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_STOP, deviceBrick.SlotId, deviceBrick.DeviceId);

                            result = new object[] { false, scopeForceTriggerFailed };

                        }
                    }
                    else
                    {
                        string scopeForceTriggerFailed = string.Format(Properties.Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_STOP, deviceBrick.SlotId, deviceBrick.DeviceId);

                        result = new object[] { false, scopeForceTriggerFailed };
                    }
                }
            }
            else
            {
                // Non-scope leaves report success, so they never block their parent.
                if (result == null)
                {
                    // A non-scope device that has children returns its last child's result
                    // instead, whether that is a success or a failure.
                    result = new object[] { true, string.Empty };
                }
            }
            return result;
        }

        #endregion // public methods
    }
}

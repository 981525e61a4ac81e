/*
 * Forces a trigger start across a device tree and moves the scope acquisition state to match.
 * DoExecute asks each direct sub-device through the recursive
 * CallDeviceForceTriggerStartOnSubDevice and stops at the first refusal. Within the helper, each
 * node's own sub-devices are asked before the node itself, and only scope-capable nodes run the
 * device service. On success DoExecute records the start time and sets TRIGGERING. With no
 * sub-devices it sets STOPPED and returns a failure message. Scope attributes come from the first
 * call's first argument and are kept for later calls.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using ChannelConfigAttributes = RENLAVO.SysDev.Scope.ScopeInterface.ChannelAttributes;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.Scope.System
{
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    public class SystemForceTriggerStart : SynchronousService
    {
        #region const
        protected const string SERVICE_ID = "SystemForceTriggerStart";
        protected const string SUB_DEVICE_SERVICE_ID = "DeviceForceTriggerStart";
        #endregion

        #region Member(s)
        //Scope Interface Attributes
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }

        protected readonly DeviceBrick deviceBrick;
        protected bool bInitialized = false;

        #endregion

        public SystemForceTriggerStart(IServiceOwner serviceOwner)
            :
            base("SystemForceTriggerStart", serviceOwner)
        {
            // The hard cast throws InvalidCastException if the owner is not a DeviceBrick.
            deviceBrick = (DeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {

            if (!bInitialized)
            {
                this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                bInitialized = true;
            }


            //First Check the sub-devices
            object[] result = null;
            bool bRetVal = false;
            // result ends up as the reply of the last sub-device asked, which is either the first
            // refusal or the last success.
            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                result = CallDeviceForceTriggerStartOnSubDevice(subDevice, arguments);
                bRetVal = (bool)result[0];
                if (!bRetVal)
                {
                    break;
                }
            }

            // Setup Scope Service
            if (result != null)
            {
                // A refusal from a sub-device is returned unchanged, with no state change.
                if ((bool)result[0])
                {
                    //submit configuration before call start service
                    string selectedScope = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
                    ScopeSubConfigAttributes currentScopeSubConfigAttrs = null;
                    // Looks up the sub-configuration named by the selected scope type, SlowScope
                    // or FastScope.
                    if (scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScope, out currentScopeSubConfigAttrs))
                    {
                        // Pan Variation Tresholds
                        List<PairDoubleAttribute> panVariations = new List<PairDoubleAttribute>();

                        //For Traces
                        for (int chan = 0; chan < 10; chan++)
                        {
                            // Both arrays are indexed 0 to 9, so each must hold at least ten
                            // channels.
                            ChannelConfigAttributes channelConfigAttrs = currentScopeSubConfigAttrs.ChannelsConfig.ChannelsArray[chan];
                            //Datas
                            ScopeTraceChannelLinkAttributes channelLink = scopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray[chan];
                            int traceId = channelLink.ActiveTraceAttr.Value;
                            if (channelLink.TracesAttrsDic.ContainsKey(traceId))
                            {
                                string traceName = channelLink.TracesAttrsDic[traceId].AsString();
                            }
                        }
                    }

                    // DateTime.Now.Ticks counts 100-nanosecond units, so dividing by 10 gives
                    // local-time microseconds since the DateTime epoch. For example, 10 ticks
                    // gives 1.0.
                    double recordingTimeDouble = DateTime.Now.Ticks / 10.0;
                    this.scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = recordingTimeDouble;

                    // The TRIGGERING state is set only after the start time is stored.
                    this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "TRIGGERING");
                }
            }
            else
            {
                // Reached only when the device has no sub-devices, because the recursive helper
                // never returns null.
                this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
                string msg = string.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_START,
                                          this.deviceBrick.SlotId,
                                          this.deviceBrick.DeviceId);
                result = new object[] {false, msg};
            }
          
            return result;

        }

        /// <summary>
        /// Walks depth-first: children are asked before this node, and the first child refusal
        /// stops the walk. Example: child A returns {true, ""} and child B returns {false, m}, so
        /// bRetVal is false. A scope-capable node then returns its own failure message instead of
        /// m, while a node without scope support passes m upward.
        /// </summary>
        public static object[] CallDeviceForceTriggerStartOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            //First Check the sub-devices
            object[] result = null;
            bool bRetVal = true;
            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                result = CallDeviceForceTriggerStartOnSubDevice(subDevice, arguments);
                bRetVal = (bool)result[0];
                if (!bRetVal)
                {
                    break;
                }
            }

            // Only scope-capable nodes run the device service. Other nodes forward their
            // children's result.
            if (deviceBrick.ScopeSupported)
            {
                if (bRetVal)
                {
                    result = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
                    // A null reply, or one with fewer than two elements, is replaced by a failure
                    // message, so callers can always read a status and a message.
                    if (result == null || result.Length < 2)
                    {
                        string msg = string.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_START,
                                                  deviceBrick.SlotId,
                                                  deviceBrick.DeviceId);
                        result = new object[] { false, msg };
                    }
                }
                else
                {
                    string msg = string.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_START,
                                               deviceBrick.SlotId,
                                               deviceBrick.DeviceId);
                    result = new object[] { false, msg };
                }
            }
            else
            {
                // A leaf without scope support reports success, so it never blocks its parent.
                if (result == null)
                {
                    result = new object[] { true, string.Empty };
                }
            }
            return result;
        }
    }
}

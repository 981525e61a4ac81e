/*
 * Runs a synchronous system-level service that gathers scope data from a device tree and then
 * advances a scope acquisition state machine. The first call keeps the ScopeInterfaceAttributes
 * passed in. Each call then has every sub-device tree run DeviceGetScopeData depth-first, stopping
 * at the first failure. After a successful gather, ProcessProductScopeState reads the current
 * state and requests the next one through ScopeStateNewAttr, evaluating trigger conditions and
 * reading displayed parameter settings once per waiting phase. A timer can defer the switch to
 * READY, sharing the waitingForStopDealy flag with the state handlers.
 */
using System;
using System.Collections.Generic;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.Scope.System
{
    /************************************************************************/
    /* Service SystemGetScopeData                                               */
    /************************************************************************/
    [DefaultServiceAttribute(true)]
    public class SystemGetScopeData : SynchronousService
    {
        private const string SERVICE_ID = "SystemGetScopeData";
        private const string SUB_DEVICE_SERVICE_ID = "DeviceGetScopeData";

        /// <summary>
        /// The owner is cast to the concrete DeviceBrick in the constructor; an owner of another
        /// type makes construction throw InvalidCastException.
        /// </summary>
        protected readonly DeviceBrick deviceBrick;

        private ScopeInterfaceAttributes scopeInterfaceAttrs;
        /// <summary>
        /// Null until the first DoExecute call sets it from arguments[0]; every state handler below
        /// requires it to be set.
        /// </summary>
        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get
            {
                return scopeInterfaceAttrs;
            }
        }

        /// <summary>
        /// Set on the first DoExecute; later calls keep the first attributes object even if they
        /// pass a different one.
        /// </summary>
        protected bool bInitialized = false;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so the READY request in
        /// stopDelayTimer_Elapsed can run at the same time as DoExecute.
        /// </summary>
        private global::System.Timers.Timer stopDelayTimer = new global::System.Timers.Timer();
        /// <summary>
        /// True while a stop trigger has fired and its delay is still running. It blocks
        /// re-evaluation of the stop conditions and is cleared by the STOPPED, NONE and WAITING
        /// handlers.
        /// </summary>
        private bool waitingForStopDealy = false;
        /// <summary>
        /// True once parameter settings have been read in the current WAITING phase, so they are
        /// read only once per phase; it is cleared when the state becomes STOPPED, TRIGGERING or
        /// NONE.
        /// </summary>
        private bool readOnce = false;

        public SystemGetScopeData(IServiceOwner serviceOwner)
            : base("SystemGetScopeData", serviceOwner)
        {
            deviceBrick = (DeviceBrick)serviceOwner;
            checkAuthorization = false;
            stopDelayTimer.Elapsed += new global::System.Timers.ElapsedEventHandler(stopDelayTimer_Elapsed);
        }

        public override bool BeforeExecute()
        {
            return true;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            if (!bInitialized)
            {
                // If the first argument is not a ScopeInterfaceAttributes the field stays null,
                // and bInitialized stops later calls from setting it.
                scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                bInitialized = true;
            }

            object[] result = null;
            bool bRes = false;

            // Top-level sub-devices are queried in dictionary order and the loop stops at the
            // first failure, so result then holds that failure; otherwise it holds the last
            // sub-device's result.
            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                result = CallDeviceGetScopeDataOnSubDevice(subDevice, arguments);
                bRes = (bool)result[0];
                if (!bRes)
                {
                    break;
                }
            }
            // A null result means there were no sub-devices, which is reported as a failure naming
            // this device's slot and device IDs.
            if (result != null)
            {
                // State processing runs only when the gathered result reports success.
                if ((bool)result[0])
                {
                    ProcessProductScopeState();
                }
            }
            else
            {
                string message = string.Format(RENLAVO.SysDev.Properties.Resources.SCOPE_SYSTEM_SERVICE_GET_SCOPE_DATA, deviceBrick.SlotId, deviceBrick.DeviceId);
                result = new object[] { false, message };
            }
            return result;
        }

        /// <summary>
        /// Works depth-first: children are queried before the device itself, and each result is an
        /// array holding the success flag first and a message second. A child failure wins over the
        /// device's own result. A device without scope support passes on its last child's result,
        /// or returns true with an empty message when it has no children. For example, a scope
        /// device whose child fails returns the child's failure even if its own call succeeds.
        /// </summary>
        public static object[] CallDeviceGetScopeDataOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            object[] result = null;
            bool bRes = false;
            object[] ret = null;

            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                ret = CallDeviceGetScopeDataOnSubDevice(subDevice, arguments);
                bRes = (bool)ret[0];
                // result is only set here, so below it is non-null only when a child failed; after
                // the break, ret also holds that same failure.
                if (!bRes && result == null)
                {
                    result = ret;
                    break;
                }
            }
            if(deviceBrick.ScopeSupported)
            {
                // A reply that is null or has fewer than two elements is replaced by a failure
                // message naming this device's slot and device IDs.
                ret = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
                if (ret != null)
                {
                    if (ret.Length >= 2)
                    {
                        if (result == null)
                        {
                            result = ret;
                        }
                        else
                        {
                            // This branch is reached only with a stored child failure, so
                            // result[0] is false and the child failure is kept.
                            if ((bool)result[0])
                            {
                                result = ret;
                            }
                        }
                    }
                    else
                    {
                        string message = string.Format(RENLAVO.SysDev.Properties.Resources.SCOPE_SYSTEM_SERVICE_GET_SCOPE_DATA, deviceBrick.SlotId, deviceBrick.DeviceId);
                        result = new object[] { false, message };
                    }
                }
                else
                {
                    string message = string.Format(RENLAVO.SysDev.Properties.Resources.SCOPE_SYSTEM_SERVICE_GET_SCOPE_DATA, deviceBrick.SlotId, deviceBrick.DeviceId);
                    result = new object[] { false, message };
                }
            }
            else if (ret != null)
            {
                result = ret;
            }
            else
            {
                // A leaf without scope support counts as success, so it does not stop the sibling
                // loop in the caller.
                result = new object[] { true, string.Empty };
            }
            return result;
        }

        /// <summary>
        /// Only the SlowScope type runs the full state machine. Any other type only reads settings
        /// while WAITING and resets readOnce in TRIGGERING, NONE and STOPPED. Each handler writes
        /// the requested next state to ScopeStateNewAttr, not to the current-state attribute.
        /// </summary>
        private void ProcessProductScopeState()
        {
            string scopeType = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            if (scopeType.Equals("SlowScope"))
            {
                string scopeStateCurrent = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();
                switch (scopeStateCurrent)
                {
                    case "STOPPED":
                        {
                            readOnce = false;
                            ProcessScopeStoppedState();
                            break;
                        }
                    case "WAITING":
                        {
                            bool keepTraceActivated = scopeInterfaceAttrs.ScopeAcquisition.KeepTraceActivatedAttr.AsBoolean();
                            // Settings are read once per waiting phase when trace keeping is on;
                            // the status is then set to the waiting text, replacing the
                            // read-settings text set during the read.
                            if (keepTraceActivated && !readOnce)
                            {
                                RetrieveParametersSettingsValues();
                                scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(RENLAVO.SysDev.Properties.Resources.SCOPE_STATE_WAITING);   
                            }
                            // The start-trigger check runs on every pass while waiting, whether or
                            // not settings were read in this pass.
                            ProcessScopeWaitingState();
                            break;
                        }
                    case "TRIGGERING":
                        {
                            readOnce = false;
                            ProcessScopeTriggeringState();
                            break;
                        }
                    case "READY":
                        {
                            // READY is handled only for SlowScope, where it moves on to WAITING or
                            // STOPPED depending on the trigger mode.
                            ProcessScopeReadyState();
                            break;
                        }
                    case "NONE":
                        {
                            readOnce = false;
                            ProcessScopeNoneState();
                            break;
                        }
                    default:
                        // Nothing to do.
                        break;
                }
            }
            else
            {
                string scopeStateCurrent = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();
                switch (scopeStateCurrent)
                {
                    case "WAITING":
                        {
                            bool keepTraceActivated = scopeInterfaceAttrs.ScopeAcquisition.KeepTraceActivatedAttr.AsBoolean();
                            if (keepTraceActivated && !readOnce)
                            {
                                RetrieveParametersSettingsValues();
                                scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(RENLAVO.SysDev.Properties.Resources.SCOPE_STATE_WAITING);   
                            }
                            break;
                        }
                    case "TRIGGERING":
                    case "NONE":
                    case "STOPPED":
                        {
                            readOnce = false;
                            break;
                        }
                    default:
                        // Nothing to do.
                        break;
                }
            }
        }

        /// <summary>
        /// Handles each channel link whose active trace is non-zero. It takes that trace's device
        /// names and parameter paths, paired by position, and resolves them through the device
        /// parameter tree. It then reads the distinct parameters from the sub-devices. Finally, it
        /// writes the attribute named by the mapped displayed-value setting into each trace's
        /// settings values at the matching index. Nothing happens when that attribute name is
        /// empty.
        /// </summary>
        private void RetrieveParametersSettingsValues()
        {
            List<ScopeTraceAttributes> ParametersSettingsDisplayedValuesFromActiveTrace = new List<ScopeTraceAttributes>();
            List<IParameter> RetrievedAllParametersFromDevice = new List<IParameter>();
            // For each trace, maps a position in the trace's path list to a parameter, so values
            // go back to the same positions even when some paths do not resolve.
            Dictionary<ScopeTraceAttributes, Dictionary<int, IParameter>> ParametersFromTrace = new Dictionary<ScopeTraceAttributes, Dictionary<int, IParameter>>();

            ScopeTraceChannelLinkAttributes[] ChannelsLinksArray = this.ScopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray;
            Dictionary<string, ScopeTraceAttributes> scopeTracesDictionary = ScopeInterfaceAttrs.ScopeTraces.TracesDic;
            ScopeGUI.tools.ITreeElement root = this.deviceBrick.DevicePMTree;
            string scopeDisplayedParametersMapValue = this.ScopeInterfaceAttrs.DeviceScopeAttributeMapping.MappedDisplayedValueAttr.Value;
            int iActiveTraceIndex = 0;
            string scopeTracesKeyFromActiveTrace = "";
            IList<string> ParameterDeviceNameListFromTrace = null;

            if ((!string.IsNullOrEmpty(scopeDisplayedParametersMapValue)))
            {
                foreach (ScopeTraceChannelLinkAttributes ScopeTraceChannelLink in ChannelsLinksArray)
                {
                    if (scopeInterfaceAttrs.ScopeAcquisition.NextActiveTraceAttr != null)
                    {
                        // The next active trace index is read inside the loop but is the same for
                        // every link; it stays 0 when the attribute is null.
                        iActiveTraceIndex = (int)scopeInterfaceAttrs.ScopeAcquisition.NextActiveTraceAttr.AsObject();
                    }
                    
                    if (ScopeTraceChannelLink.ActiveTraceAttr.Value != 0)
                    {

                        // A next index above 1 always wins; index 1 wins only when the link's
                        // active trace value is 4; otherwise the link's own active trace value is
                        // used. For example, next 3 gives TracesAttrsDic[3], next 1 with active 4
                        // gives TracesAttrsDic[1], and next 1 with active 2 gives
                        // TracesAttrsDic[2].
                        if (iActiveTraceIndex > 1)
                        {
                            scopeTracesKeyFromActiveTrace = ScopeTraceChannelLink.TracesAttrsDic[iActiveTraceIndex].Value;
                        }
                        else if (ScopeTraceChannelLink.ActiveTraceAttr.Value == 4 && iActiveTraceIndex == 1)
                        {
                            scopeTracesKeyFromActiveTrace = ScopeTraceChannelLink.TracesAttrsDic[iActiveTraceIndex].Value;
                        }
                        else
                        {
                            scopeTracesKeyFromActiveTrace = ScopeTraceChannelLink.TracesAttrsDic[ScopeTraceChannelLink.ActiveTraceAttr.Value].Value;
                        }

                        if (!string.IsNullOrEmpty(scopeTracesKeyFromActiveTrace))
                        {
                            ScopeTraceAttributes ScopeTrace;

                            if (scopeTracesDictionary.TryGetValue(scopeTracesKeyFromActiveTrace, out ScopeTrace))
                            {
                                ParametersSettingsDisplayedValuesFromActiveTrace.Add(ScopeTrace);
                                if (!ParametersFromTrace.ContainsKey(ScopeTrace))
                                {
                                    ParametersFromTrace[ScopeTrace] = new Dictionary<int, IParameter>();
                                }
                                ParameterDeviceNameListFromTrace = ScopeTrace.ParametersSettingsDeviceNamesAttr.Value;
                                IList<string> ParametersPathsFromTrace = ScopeTrace.ParametersSettingsPathsAttr.Value;
                                // A trace whose name and path lists differ in length gets no
                                // parameters, although it stays in the list of traces handled
                                // during write-back.
                                if (ParameterDeviceNameListFromTrace.Count == ParametersPathsFromTrace.Count)
                                {
                                    int iDisplayedParamsPathIndex = 0;
                                    foreach (string ScopeParameterDeviceName in ParameterDeviceNameListFromTrace)
                                    {
                                        string ScopeParameterPath = ParametersPathsFromTrace[iDisplayedParamsPathIndex];
                                        // An unknown device name, a node that is not a
                                        // parameters-manager port, or a path that does not resolve
                                        // to a parameter skips that index, so its value slot is
                                        // left unchanged.
                                        ScopeGUI.tools.ITreeElement subNode = root.GetChild(ScopeParameterDeviceName);
                                        if (subNode != null)
                                        {
                                            IParametersManagerPort devicePM = subNode.Element as IParametersManagerPort;
                                            if (devicePM != null)
                                            {
                                                //Actively read the parameter
                                                IParameter parameter = devicePM.GetElement(ScopeParameterPath) as IParameter;
                                                if (parameter != null)
                                                {
                                                    // Parameters are deduplicated by Id across all
                                                    // traces. The first instance found is stored for
                                                    // every index that refers to it, so each distinct
                                                    // parameter is read once and all of its indices
                                                    // share that object.
                                                    IParameter inRetrievedParameters = RetrievedAllParametersFromDevice.Find(p => p.Id == parameter.Id);
                                                    if (inRetrievedParameters == null)
                                                    {
                                                        RetrievedAllParametersFromDevice.Add(parameter);
                                                    }
                                                    ParametersFromTrace[ScopeTrace][iDisplayedParamsPathIndex] = inRetrievedParameters ?? parameter;
                                                }
                                            }
                                        }
                                        iDisplayedParamsPathIndex++;
                                    }
                                }
                            }
                        }
                    }
                }

                // The read is requested only when at least one parameter resolved, and the status
                // text is changed before it starts.
                if (RetrievedAllParametersFromDevice.Count > 0)
                {
                    this.ScopeInterfaceAttrs.ScopeAcquisition.StatusAttr.ChangeFrom(this, RENLAVO.SysDev.Properties.Resources.SCOPE_STATE_READ_SETTINGS_PARAM);
                    CallExecueReadParamOnSubDevices(deviceBrick, RetrievedAllParametersFromDevice);
                }

                // readOnce is set even when nothing resolved, so a WAITING phase whose settings
                // could not be resolved does not try again.
                readOnce = true;
                // This is assigned whenever a trace was found, and that is also the only case in
                // which the trace list below has entries.
                if (ParameterDeviceNameListFromTrace != null)
                {
                    foreach (ScopeTraceAttributes ScopeParam in ParametersSettingsDisplayedValuesFromActiveTrace)
                    {
                        // Values are written at the position of each parameter in the trace's own
                        // path list.
                        foreach (KeyValuePair<int, IParameter> ret in ParametersFromTrace[ScopeParam])
                        {
                            // Each resolved parameter's attribute with the mapped name is
                            // converted to text and stored at that parameter's index in the
                            // trace's values.
                            IAttribute displayedValueAttribute = ret.Value.GetAttribute(scopeDisplayedParametersMapValue);
                            string attributeValue = displayedValueAttribute.AsString();
                            ScopeParam.ParametersSettingsValuesAttr.SetItem(ret.Key, attributeValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Passes the whole list to every direct sub-device that offers ReadSynchronizedParameter;
        /// deeper descendants are not visited, and the cast in the foreach needs every sub-device
        /// to be a DeviceBrick.
        /// </summary>
        private void CallExecueReadParamOnSubDevices(DeviceBrick deviceBrick, IList<IParameter> listOfSettingsParameter)
        {
            foreach (DeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                if (subDevice.SynchronousServiceExists("ReadSynchronizedParameter"))
                {
                    UpdateSynchronizedAttribute updateAttribute = new UpdateSynchronizedAttribute(listOfSettingsParameter, kernel, subDevice);
                    updateAttribute.ExecuteReadParam();
                }
            }
        }

        /// <summary>
        /// Cancels any pending stop delay, so a later timer tick finds the flag cleared and
        /// requests nothing.
        /// </summary>
        private void ProcessScopeStoppedState()
        {
            stopDelayTimer.Stop();
            waitingForStopDealy = false;
        }

        /// <summary>
        /// Evaluates the start trigger, entry 0 of the selected trigger configuration; when it
        /// fires, it records the start time and requests TRIGGERING. A missing scope or trigger
        /// configuration entry leaves the state unchanged.
        /// </summary>
        private void ProcessScopeWaitingState()
        {
            bool triggered = false;
            string scopeStateCurrent = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();
            string scopeStateLast = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateLastAttr.AsString();
            string scopeType = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeSubConfigAttributes scopeSubConfig = null;
            bool selectedScopeExists = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(scopeType, out scopeSubConfig);
            if (selectedScopeExists)
            {
                //Check if the trigger conditions are OK for start triggering
                string triggerType = scopeSubConfig.TriggersConfig.SelectedDisplayAttr.AsString();
                ScopeTriggersSubConfigAttributes scopeTriggerSubConfig = null;
                selectedScopeExists = scopeSubConfig.TriggersConfig.TriggersSubConfigDic.TryGetValue(triggerType, out scopeTriggerSubConfig);
                if (selectedScopeExists)
                {
                    ScopeTriggersSubConfigAttributes scopeTriggers = scopeSubConfig.TriggersConfig.TriggersSubConfigDic[triggerType];

                    //Check if the trigger conditions are OK for start recording
                    ScopeTriggerAttributes scopeTrigger = scopeTriggers.ScopeTriggersArray[0];
                    triggered = CalculateTrigger(scopeTrigger.TriggerConditionsArray);

                    if (triggered)
                    {
                        // DateTime ticks are 100 ns, so dividing by 10 gives microseconds: one
                        // second, 10,000,000 ticks, becomes 1,000,000.
                        double time = global::System.DateTime.Now.Ticks / 10.0;
                        scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = time;
                        scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "TRIGGERING");
                    }
                }
            }
            // The pending stop delay is cancelled on every waiting pass, whether or not the start
            // trigger fired.
            stopDelayTimer.Stop();
            waitingForStopDealy = false;
        }

        /// <summary>
        /// Evaluates the stop trigger, entry 1, only in Auto, Single and StartStop modes, and
        /// requests READY either at once or after the configured delay; in any other mode this
        /// handler never requests READY.
        /// </summary>
        private void ProcessScopeTriggeringState()
        {
            bool triggered = false;
            string scopeType = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeSubConfigAttributes scopeSubConfig = null;
            bool selectedScopeExists = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(scopeType, out scopeSubConfig);
            if (selectedScopeExists)
            {
                string triggerType = scopeSubConfig.TriggersConfig.SelectedDisplayAttr.AsString();
                ScopeTriggersSubConfigAttributes scopeTriggerConfig = null;
                selectedScopeExists = scopeSubConfig.TriggersConfig.TriggersSubConfigDic.TryGetValue(triggerType, out scopeTriggerConfig);
                if (selectedScopeExists)
                {
                    string mode = scopeTriggerConfig.SelectedModeAttr.AsString();
                    if (mode.Equals("Auto") || mode.Equals("Single") || mode.Equals("StartStop"))
                    {
                        //Check if the trigger conditions are OK for stop triggering
                        if (!triggered && !waitingForStopDealy)
                        {
                            ScopeTriggerAttributes scopeTriggerAttrs = scopeTriggerConfig.ScopeTriggersArray[1];
                            triggered = CalculateTrigger(scopeTriggerAttrs.TriggerConditionsArray);
                            if (triggered)
                            {
                                double timeDelay = 0.0;
                                // A delay that is zero, negative or not a number requests READY at
                                // once, because triggered stays true.
                                if (double.TryParse(scopeTriggerAttrs.SelectedDelayAttr.AsObject().ToString(), out timeDelay) && timeDelay > 0.0)
                                {
                                    // Dividing by 1000 turns a delay value of 2500 into a 2.5 ms
                                    // interval; triggered is reset so that READY waits for the
                                    // timer.
                                    stopDelayTimer.Interval = timeDelay / 1000.0; //Timer.Interval is in ms
                                    stopDelayTimer.Start();
                                    waitingForStopDealy = true;
                                    triggered = false;
                                }
                            }
                        }
                    }
                }
            }
            if (triggered)
            {
                this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "READY");
            }
        }

        /// <summary>
        /// Stopping first keeps the auto-resetting timer from firing again, and the flag check
        /// drops the tick if a state handler has already cancelled the delay.
        /// </summary>
        private void stopDelayTimer_Elapsed(object sender, global::System.Timers.ElapsedEventArgs e)
        {
            stopDelayTimer.Stop();
            if (waitingForStopDealy)
            {
                this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "READY");
            }
        }

        /// <summary>
        /// In Auto mode the scope re-arms by returning to WAITING, in StartStop and Single it ends
        /// in STOPPED, and any other mode leaves READY unchanged.
        /// </summary>
        private void ProcessScopeReadyState()
        {
            string scopeType = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeSubConfigAttributes scopeSubConfig = null;
            bool selectedScopeExists = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(scopeType, out scopeSubConfig);
            if (selectedScopeExists)
            {
                string triggerType = scopeSubConfig.TriggersConfig.SelectedDisplayAttr.AsString();
                ScopeTriggersSubConfigAttributes scopeTriggerConfig = null;
                selectedScopeExists = scopeSubConfig.TriggersConfig.TriggersSubConfigDic.TryGetValue(triggerType, out scopeTriggerConfig);
                if (selectedScopeExists)
                {
                    string mode = scopeTriggerConfig.SelectedModeAttr.AsString();
                    if (mode.Equals("Auto"))
                    {
                        this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "WAITING");
                    }
                    else if (mode.Equals("StartStop") || mode.Equals("Single"))
                    {
                        this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
                    }
                }
            }
        }

        private void ProcessScopeNoneState()
        {
            stopDelayTimer.Stop();
            waitingForStopDealy = false;
        }

        /// <summary>
        /// Combines the selected conditions left to right, each joined to the previous selected one
        /// by that condition's link text. And and Or combine as usual; any other text forces false,
        /// though a later Or can still make the result true. Unselected conditions are skipped, and
        /// with none selected the result is false. For example: A true linked And, B unselected, C
        /// false linked Or, D true gives true And false, which is false, then false Or true, which
        /// is true.
        /// </summary>
        private bool CalculateTrigger(TriggerConditionAttributes[] triggerConditions)
        {
            bool trigger = false;
            string linkedWithNext = null;
            bool seeded = false;
            for (int conditionIndex = 0; conditionIndex < triggerConditions.Length; conditionIndex++)
            {
                TriggerConditionAttributes triggerCondition = triggerConditions[conditionIndex];
                if (triggerCondition.SelectedAttr.Value)
                {
                    // The first selected condition seeds the result.
                    if (!seeded)
                    {
                        trigger = triggerCondition.TriggeredAttr.Value;
                        seeded = true;
                    }
                    else if (linkedWithNext != null)
                    {
                        if (linkedWithNext.Equals("And"))
                        {
                            trigger = trigger & triggerCondition.TriggeredAttr.Value;
                        }
                        else if (linkedWithNext.Equals("Or"))
                        {
                            trigger = trigger | triggerCondition.TriggeredAttr.Value;
                        }
                        else
                        {
                            trigger = false;
                        }
                    }
                    // Read only from selected conditions, so the link of an unselected condition
                    // is never used.
                    linkedWithNext = triggerCondition.LinkWithNextConditionAttr.AsString();
                }
            }
            return trigger;
        }
    }
}

/*
 * Runs the scope acquisition loop of a system device, keeping a shared ScopeInterfaceAttributes
 * set in step with the device's scope services and with requests raised from the HMI. BeforeRun
 * must run first. It loads the attributes from the device's extra-data parameters manager, puts
 * the scope in STOPPED, clears pending HMI requests, and initialises the scope services of the
 * sub-device tree and then of the system. Each DoOneStep then polls SystemGetScopeData, applies
 * through ChangeState any state left in ScopeStateNewAttr, and handles at most one pending HMI
 * request. AfterRun returns to STOPPED, clears the requests and ends the same services.
 */
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Properties;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Scope.ScopeInterface;
using ScopeChannelAttributes = RENLAVO.SysDev.Scope.ScopeInterface.ChannelAttributes;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI;
using ScopeGUI.tools;
using System.Diagnostics;

namespace RENLAVO.SysDev.Scope
{
    [DefaultService(true)]
    public class ScopeSynchroService : AsynchronousServiceLoop
    {
        #region Members =================================================================
        /// <summary>
        /// Identifier handed to the base service loop.
        /// </summary>
        private const string SERVICE_ID = "ScopeSynchroService";
        /// <summary>
        /// Id of the synchronous service asked for formatted parameter values in GetCaptureData; it
        /// is used only when the services manager reports it registered.
        /// </summary>
        private const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        /// <summary>
        /// The owning device: its SubDevices tree supplies the device scope services that are
        /// initialised and ended, and it executes the system-level services on every step.
        /// </summary>
        private IDeviceBrick systemDevice;
        /// <summary>
        /// Parameters manager taken from the device's extra data in BeforeRun; the interface
        /// attributes are read from it.
        /// </summary>
        private IParametersManagerPort scopePM = null;
        /// <summary>
        /// Argument array passed to every synchronous device service call. It holds only the
        /// interface attributes, so services and this loop exchange results through them, such as
        /// the requested state read back from ScopeStateNewAttr.
        /// </summary>
        private object[] serviceArguments = null;
        /// <summary>
        /// Shared attribute set holding the HMI request attributes, the enable flags, the
        /// acquisition status and the configuration; every method below assumes BeforeRun has
        /// filled it.
        /// </summary>
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;

        /// <summary>
        /// Counts steps since construction, since nothing resets it between runs; incremented at
        /// the start of each DoOneStep.
        /// </summary>
        private ulong stepCount = 0;
        /// <summary>
        /// Configuration of the first ScopeGUIBrick found in BeforeRun; the duration handler writes
        /// the sampling duration into its active scope.
        /// </summary>
        private IScopeConfiguration iScopeConfiguration;
        /// <summary>
        /// Sub-configuration of the scope type selected when BeforeRun ran; it is null when the
        /// dictionary has no entry for that type and is not refreshed if the selection changes
        /// later.
        /// </summary>
        private ScopeSubConfigAttributes scopeSubConfiguration;

        /// <summary>
        /// Started in BeforeRun and restarted at the start of each step, so its elapsed time counts
        /// from the latest step start.
        /// </summary>
        private Stopwatch stopwatch = new Stopwatch();
        #endregion Members ==============================================================

        #region Constructor =============================================================
        /// <summary>
        /// Keeps the owner as the device whose services the loop drives; the base class receives
        /// the service id and the same owner.
        /// </summary>
        public ScopeSynchroService(IDeviceBrick serviceOwner)
             : base(SERVICE_ID, serviceOwner) 
        {
            this.systemDevice = serviceOwner;
        }
        #endregion Constructor ==========================================================

        #region Override (AsynchronousServiceLoop) methods ==============================
        /// <summary>
        /// Prepares the loop and returns the result of InitScopeServices; the setup after that call
        /// runs whatever the result is.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            bool result = false;

            stopwatch.Start();

            this.scopePM = this.systemDevice.ExtraDataParametersManager;
            // The attributes must be created and loaded before ChangeState and ResetHmiServices,
            // which both write into them.
            this.scopeInterfaceAttrs = new ScopeInterfaceAttributes(this.scopePM);
            this.scopeInterfaceAttrs.GetAttributes();

            this.serviceArguments = new object[] { this.scopeInterfaceAttrs };
            // Starts from STOPPED: start and configure are offered, stop and force trigger are
            // not, and both recording times are zeroed.
            this.ChangeState("STOPPED");
            // Clears any request left over from an earlier run so the first step does not execute
            // it.
            this.ResetHmiServices();
            result = this.InitScopeServices();

            // Exposes the same attribute instance through the device's ScopeInterface property.
            systemDevice.ScopeInterface = this.scopeInterfaceAttrs;

            IList<ScopeGUIBrick> bricks = kernel.ElementsProvider.GetElements<ScopeGUIBrick>();
            // Indexing the first element requires the element provider to return at least one
            // ScopeGUIBrick; only the first one's configuration is followed.
            iScopeConfiguration = bricks[0].ScopeConfiguration;

            string scopeType = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            // The selected scope type is the key into ScopeSubConfigDic; TryGetValue leaves
            // scopeSubConfiguration null when the key is missing, which skips the subscription
            // below.
            scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(scopeType, out scopeSubConfiguration);
            if (scopeSubConfiguration != null)
            {
                // Only a type whose name contains Fast, such as FastScope, forwards duration
                // changes to the GUI configuration; the handler is added once per run and removed
                // in AfterRun.
                if (scopeType.Contains("Fast"))
                {
                    scopeSubConfiguration.SelectedDurationAttr.ValueChanged += SelectedDurationAttr_ValueChanged;
                }
            }

            return result;
        }

        /// <summary>
        /// Copies a newly selected duration into the GUI's active sampling duration. The value's
        /// text is parsed with the current culture: for example, the text 2.5 gives 2.5, while text
        /// that does not parse leaves the duration as it was.
        /// </summary>
        private void SelectedDurationAttr_ValueChanged(object sender, IAttribute attribute)
        {
            if (iScopeConfiguration != null && attribute != null)
            {
                double duration = 0.0;
                if (double.TryParse(attribute.AsObject().ToString(), out duration))
                {
                    iScopeConfiguration.ActiveScope.Sampling.Duration = duration;
                }
            }
        }

        /// <summary>
        /// Shuts the loop down and returns an array holding a single true; the interrupted flag and
        /// the arguments are not read.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Removes the duration handler when both the GUI configuration and the
            // sub-configuration were obtained in BeforeRun.
            if (iScopeConfiguration != null && scopeSubConfiguration != null)
            {
                scopeSubConfiguration.SelectedDurationAttr.ValueChanged -= SelectedDurationAttr_ValueChanged;
            }
            
            this.ChangeState("STOPPED");
            // ChangeState(STOPPED) has just enabled start, so this line turns it off again: after
            // shutdown the HMI is offered configure but not start.
            this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
            this.ResetHmiServices();

            // Sub-device services are ended before the system services, the same order as
            // initialisation.
            this.EndScopeServices();

            return new object[] {true};
        }

        /// <summary>
        /// Runs one cycle of the loop, and the order of its steps matters. The device poll runs
        /// first, so its state is applied before any HMI request, and the state read before both is
        /// stored as the last state at the end. For example, if the scope was WAITING and the poll
        /// reports TRIGGERING, the step ends with TRIGGERING as the current state and WAITING as
        /// the last.
        /// </summary>
        protected override void DoOneStep()
        {
            this.stepCount++;
            this.stopwatch.Reset();
            this.stopwatch.Start();

            string oldScopeState = this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();

            this.UpdateScopeStateFromProductData();

            // HMI requests are skipped once StopRequired reports true.
            if (!this.StopRequired())
            {
                this.UpdateScopeStateFromHmi();
            }

            // Written after both updates, so the last state is the one from the start of the step
            // even when nothing changed.
            this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateLastAttr.ChangeFromString(this, oldScopeState);
        }
        #endregion Override (AsynchronousServiceLoop) methods ===========================

        #region Private methods =========================================================
        /// <summary>
        /// Turns off all five system service enable flags, so the HMI is offered none of the scope
        /// services.
        /// </summary>
        private void DisableScopeServices()
        {
            this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
            this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = false;
            this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
            this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
            this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
        }
        /// <summary>
        /// Same as DisableScopeServices, except that configure stays enabled.
        /// </summary>
        private void DisConnectScopeServices()
        {
            this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
            this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = false;
            this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = true;
            this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
            this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
        }

        /// <summary>
        /// Applies a named scope state to the enable flags and acquisition attributes, then records
        /// it as the current state. Known names are STOPPED, WAITING, TRIGGERING, READY and NONE.
        /// Any other name only zeroes the recording times, leaves the current state as it was and
        /// returns false. A null name changes nothing and returns true.
        /// </summary>
        private bool ChangeState(string newState)
        {
            bool result = true;

            // The previous state is read before the switch so that TRIGGERING and READY can tell a
            // fresh entry from a repeated one.
            string oldState = this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();

            if (newState != null)
            {
                switch (newState)
                {
                    // STOPPED offers start and configure, marks acquisition as not running,
                    // enables the start command and resets both recording times.
                    case "STOPPED":
                        this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = true;
                        this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = true;
                        this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
                        
                        this.scopeInterfaceAttrs.ScopeAcquisition.RemainingRecordingTimeAttr.Value = 0;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = 0;
                        this.scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = false;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = true;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = false;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_STOPPED);
                        break;
                    // WAITING marks acquisition as running and lets the HMI stop it or force the
                    // trigger to start.
                    case "WAITING":
                        this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = true;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = true;
                        this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;

                        this.scopeInterfaceAttrs.ScopeAcquisition.RemainingRecordingTimeAttr.Value = 0;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = 0;
                        this.scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = true;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = false;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = true;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_WAITING);
                        break;
                    // TRIGGERING offers stop and force-trigger-stop only.
                    case "TRIGGERING":
                        this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = true;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = true;
                        this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;

                        string type = this.scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
                        // Traces of the selected scope are cleared only when entering TRIGGERING
                        // with the slow scope, so re-applying TRIGGERING keeps them. The
                        // keep-trace flag, when present, is true only while ClearTracesData runs
                        // and is set false below in every case.
                        if ((newState != oldState) && (type == "SlowScope"))
                        {
                            //clean up traces values
                            if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt != null)
                                scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt.Value = true;
                            ClearTracesData();
                        }

                        //set process reuse current trace values to false
                        if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt != null)
                            scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt.Value = false;

                        this.scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = true;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = false;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = true;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_TRIGGERING);
                        // Capture values are refreshed every time TRIGGERING is applied with the
                        // slow scope, not only on entry.
                        if (type == "SlowScope")
                        {
                            GetCaptureData();
                        }
                        break;
                    // READY follows TRIGGERING, but traces are cleared on entry for the fast
                    // scope, no force trigger is offered and no capture data is read.
                    case "READY":
                        this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = true;
                        this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;

                        string type2 = this.scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
                        if ((newState != oldState) && type2=="FastScope")
                        {
                            //clean up traces values
                            if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt != null)
                                scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt.Value = true;    
                            ClearTracesData();
                        }

                        //set process reuse current trace values to false
                        if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt != null)
                            scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt.Value = false;

                        this.scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = true;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = false;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = true;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_READY);
                        break;
                    // NONE turns every acquisition flag off while stop stays offered; the
                    // recording times are left as they were.
                    case "NONE":
                        this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = true;
                        this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
                        this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;

                        this.scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = false;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = false;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = false;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_NONE);
                        break;
                    default:
                        this.scopeInterfaceAttrs.ScopeAcquisition.RemainingRecordingTimeAttr.Value = 0;
                        this.scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = 0;
                        result = false;
                        break;
                }

                // The current state attribute is written last, and only for a known state name.
                if (result)
                {
                    this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.ChangeFromString(this, newState);
                }
            }

            return result;
        }
        /// <summary>
        /// Updates Capture Datas form hmi parameter manager
        /// </summary>
        private void GetCaptureData()
        {
            // Name of the parameter attribute whose displayed value is captured for each
            // configured entry.
            string displayedValueAttributeName = this.scopeInterfaceAttrs.DeviceScopeAttributeMapping.MappedDisplayedValueAttr.Value;
            ITreeElement devicePMTree = systemDevice.DevicePMTree;

            string type = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeSubConfigAttributes scopeSubConfigAttributes = null;
            if (type == "Fast")
            {
                return;
            }
            // Nothing is captured when the selected type has no sub-configuration or its capture
            // flag is off.
            scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(type, out scopeSubConfigAttributes);

            if (scopeSubConfigAttributes != null)
            {
                bool enabled = scopeSubConfigAttributes.CaptureDataEnabledAttr.Value;
                if (!enabled) { return; }

                IList<string> dataNamesList = scopeSubConfigAttributes.CaptureDataDeviceNamesAttr.Value;
                IList<string> dataPathsList = scopeSubConfigAttributes.CaptureDataPathsAttr.Value;

                // Device names and parameter paths are paired by index; lists of different lengths
                // capture nothing.
                if (dataNamesList.Count == dataPathsList.Count)
                {
                    // count is the shared index into the path list and the captured value list. It
                    // advances for every name, so an entry whose device, parameters manager or
                    // parameter is missing keeps its previous captured value. For example, with
                    // names A and B where B is not found, only slot 0 is written.
                    int count = 0;
                    foreach (string deviceName in dataNamesList)
                    {
                        string path = dataPathsList[count];
                        ITreeElement device = devicePMTree.GetChild(deviceName);
                        if (device != null)
                        {
                            IParametersManagerPort devicePM = device.Element as IParametersManagerPort;
                            if (devicePM != null) 
                            {
                                IParameter parameter = devicePM.GetElement(path) as IParameter;
                                if (parameter!=null)
                                {
                                    IAttribute attribute = parameter.GetAttribute(displayedValueAttributeName);
                                    // The attribute's own text is the fallback value.
                                    string displayedValue = attribute.AsString();
                                    // When the parameters manager service is registered, its
                                    // displayed-value service is asked for the formatted text; an
                                    // exception or an empty result keeps the fallback.
                                    if (kernel.ServicesManager.SynchronousServiceRegistered(PARAMETERS_MANAGER_SERVICES_ID))
                                    {
                                        object[] results = null;
                                        try
                                        {
                                            results = kernel.ServicesManager.ExecuteInternalService(
                                                PARAMETERS_MANAGER_SERVICES_ID,
                                                PMServicesType.GetParameterDisplayedValue, attribute);
                                        }
                                        catch
                                        {
                                            results = null;
                                        }
                                        if (results != null && results.Length>0)
                                        {
                                            displayedValue = (string)results[0];
                                        }
                                    }
                                    scopeSubConfigAttributes.CaptureDataValuesAttr.SetItem(count, displayedValue);
                                }
                            }
                        }
                        count++;
                    }
                }
            }
        }

        /// <summary>
        /// Clear all traces of selected scope type
        /// </summary>
        private void ClearTracesData()
        {
            // Traces are reached through the channel links: each link's active trace id selects a
            // trace name in its dictionary, and that name keys the trace in TracesDic. A missing
            // id, name or trace skips that channel.
            string type = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeSubConfigAttributes scopeSubConfigAttributes = null; 
            bool found = scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(type,out scopeSubConfigAttributes);
            if (found)
            {
                // Exactly ten channels are visited, so ChannelsArray and ChannelsLinksArray each
                // need at least ten entries.
                for (int i=0;i< 10; i++) 
                {
                    ScopeChannelAttributes channelAttributes = scopeSubConfigAttributes.ChannelsConfig.ChannelsArray[i];
                    ScopeTraceChannelLinkAttributes channelLink = scopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray[i];
                    int linkedTraceId = channelLink.ActiveTraceAttr.Value;
                    if (channelLink.TracesAttrsDic.ContainsKey(linkedTraceId)) 
                    {
                        string traceName = channelLink.TracesAttrsDic[linkedTraceId].AsString();
                        if (scopeInterfaceAttrs.ScopeTraces.TracesDic.ContainsKey(traceName))
                        {
                            ScopeTraceAttributes trace = scopeInterfaceAttrs.ScopeTraces.TracesDic[traceName];
                            if (trace != null) 
                            {
                                trace.TraceAttr.Clear(this);
                            }
                        }
                    }
                }
            }
        }
            

        /// <summary>
        /// Init scope services
        /// </summary>
        private bool InitScopeServices()
        {
            // Returns false when the device or its sub-device map is null. Each sub-device tree is
            // initialised first, and the first failure stops both the loop and the system-level
            // initialisation. An empty map goes straight to the system services.
            bool result = false;
            
            if (this.systemDevice != null && this.systemDevice.SubDevices != null)
            {
                result = true;
                // Init subdevices services
                foreach (IDeviceBrick subDeviceBrick in this.systemDevice.SubDevices.Values)
                {
                    result &= this.InitSubDeviceScopeServices(subDeviceBrick);
                    if (!result) 
                    { 
                        break;
                    }
                }

                // Init system services
                if (result)
                {
                    result &= this.InitSystemScopeServices();
                }
            }
            return result;
        }
        /// <summary>
        /// Checks and initialises the six system services in a fixed order. Because result
        /// accumulates, once one service is missing none of the later ones is initialised even if
        /// it exists: a missing SystemStartAcquisition leaves the stop and force-trigger services
        /// uninitialised, while the first two are already initialised. Only the existence checks
        /// decide the returned value.
        /// </summary>
        private bool InitSystemScopeServices()
        {
            bool result = true;
            // System get scope data iService
            result &= this.systemDevice.SynchronousServiceExists("SystemGetScopeData");
            if (result) 
            { 
                this.systemDevice.InitSynchronousDeviceService("SystemGetScopeData"); 
            }

            // System configure scope iService
            result &= this.systemDevice.SynchronousServiceExists("SystemConfigureScope");
            if (result) 
            { 
                this.systemDevice.InitSynchronousDeviceService("SystemConfigureScope"); 
            }

            // System start acquisition iService
            result &= this.systemDevice.SynchronousServiceExists("SystemStartAcquisition");
            if (result) 
            {
                this.systemDevice.InitSynchronousDeviceService("SystemStartAcquisition");
            }

            // System stop acquisition iService
            result &= this.systemDevice.SynchronousServiceExists("SystemStopAcquisition");
            if (result)
            { 
                this.systemDevice.InitSynchronousDeviceService("SystemStopAcquisition"); 
            }

            // System force trigger start iService
            result &= this.systemDevice.SynchronousServiceExists("SystemForceTriggerStart");
            if (result)
            {
                this.systemDevice.InitSynchronousDeviceService("SystemForceTriggerStart"); 
            }

            // System force trigger stop iService
            result &= this.systemDevice.SynchronousServiceExists("SystemForceTriggerStop");
            if (result)
            {
                this.systemDevice.InitSynchronousDeviceService("SystemForceTriggerStop"); 
            }

            return result;
        }
        /// <summary>
        /// Initialises a device tree depth-first, children before the device itself, and stops at
        /// the first child that fails. A null device gives false. A device that supports scope must
        /// offer all six device services before any is initialised, and every initialisation must
        /// succeed. A device without scope support succeeds when its children do.
        /// </summary>
        private bool InitSubDeviceScopeServices(IDeviceBrick deviceBrick)
        {
            bool result = false;

            if (deviceBrick != null)
            {
                result = true;
                foreach (IDeviceBrick subDeviceBrick in deviceBrick.SubDevices.Values)
                {
                    result = this.InitSubDeviceScopeServices(subDeviceBrick);
                    if (!result) 
                    { 
                        break; 
                    }
                }
                if (result && deviceBrick.ScopeSupported)
                {
                    result &= deviceBrick.SynchronousServiceExists("DeviceStartAcquisition");
                    result &= deviceBrick.SynchronousServiceExists("DeviceStopAcquisition");
                    result &= deviceBrick.SynchronousServiceExists("DeviceGetScopeData");
                    result &= deviceBrick.SynchronousServiceExists("DeviceConfigureScope");
                    result &= deviceBrick.SynchronousServiceExists("DeviceForceTriggerStart");
                    result &= deviceBrick.SynchronousServiceExists("DeviceForceTriggerStop");

                    if (result)
                    {
                        result &= deviceBrick.InitSynchronousDeviceService("DeviceStartAcquisition");
                        result &= deviceBrick.InitSynchronousDeviceService("DeviceStopAcquisition");
                        result &= deviceBrick.InitSynchronousDeviceService("DeviceGetScopeData");
                        result &= deviceBrick.InitSynchronousDeviceService("DeviceConfigureScope");
                        result &= deviceBrick.InitSynchronousDeviceService("DeviceForceTriggerStart");
                        result &= deviceBrick.InitSynchronousDeviceService("DeviceForceTriggerStop");
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// End scope services
        /// </summary>
        private void EndScopeServices()
        {
            // Mirrors InitScopeServices, sub-device trees before the system, but every tree is
            // visited whatever the earlier outcomes were.
            if (this.systemDevice != null && this.systemDevice.SubDevices != null)
            {
                // End subdevices services
                foreach (IDeviceBrick subDeviceBrick in this.systemDevice.SubDevices.Values)
                {
                    this.EndSubDeviceScopeServices(subDeviceBrick);
                }

                // End system services
                this.EndSystemScopeServices();
            }
        }
        /// <summary>
        /// Ends each of the six system services that exists; result is reassigned for each one, so
        /// a missing service does not prevent ending the others.
        /// </summary>
        private void EndSystemScopeServices()
        {
            bool result = true;
            // System get scope data iService
            result = this.systemDevice.SynchronousServiceExists("SystemGetScopeData");
            if (result) 
            { 
                this.systemDevice.EndSynchronousDeviceService("SystemGetScopeData"); 
            }

            // System configure scope iService
            result = this.systemDevice.SynchronousServiceExists("SystemConfigureScope");
            if (result) 
            { 
                this.systemDevice.EndSynchronousDeviceService("SystemConfigureScope"); 
            }

            // System start acquisition iService
            result = this.systemDevice.SynchronousServiceExists("SystemStartAcquisition");
            if (result) 
            {
                this.systemDevice.EndSynchronousDeviceService("SystemStartAcquisition");
            }

            // System stop acquisition iService
            result = this.systemDevice.SynchronousServiceExists("SystemStopAcquisition");
            if (result)
            { 
                this.systemDevice.EndSynchronousDeviceService("SystemStopAcquisition"); 
            }

            // System force trigger start iService
            result = this.systemDevice.SynchronousServiceExists("SystemForceTriggerStart");
            if (result)
            {
                this.systemDevice.EndSynchronousDeviceService("SystemForceTriggerStart"); 
            }

            // System force trigger stop iService
            result = this.systemDevice.SynchronousServiceExists("SystemForceTriggerStop");
            if (result)
            {
                this.systemDevice.EndSynchronousDeviceService("SystemForceTriggerStop"); 
            }
        }
        /// <summary>
        /// Ends a device tree children-first, then ends each of the device's six scope services
        /// that exists when the device supports scope; a null device is ignored and nothing is
        /// returned.
        /// </summary>
        private void EndSubDeviceScopeServices(IDeviceBrick deviceBrick)
        {
            bool result = false;

            if (deviceBrick != null)
            {
                foreach (IDeviceBrick subDeviceBrick in deviceBrick.SubDevices.Values)
                {
                    this.EndSubDeviceScopeServices(subDeviceBrick);
                }
                if (deviceBrick.ScopeSupported)
                {
                    result = deviceBrick.SynchronousServiceExists("DeviceStartAcquisition");
                    if (result) 
                    { 
                        deviceBrick.EndSynchronousDeviceService("DeviceStartAcquisition"); 
                    }
                    result = deviceBrick.SynchronousServiceExists("DeviceStopAcquisition");
                    if (result) 
                    { 
                        deviceBrick.EndSynchronousDeviceService("DeviceStopAcquisition"); 
                    }
                    result = deviceBrick.SynchronousServiceExists("DeviceGetScopeData");
                    if (result) 
                    { 
                        deviceBrick.EndSynchronousDeviceService("DeviceGetScopeData"); 
                    }
                    result = deviceBrick.SynchronousServiceExists("DeviceConfigureScope");
                    if (result) 
                    { 
                        deviceBrick.EndSynchronousDeviceService("DeviceConfigureScope"); 
                    }
                    result = deviceBrick.SynchronousServiceExists("DeviceForceTriggerStart");
                    if (result) 
                    { 
                        deviceBrick.EndSynchronousDeviceService("DeviceForceTriggerStart"); 
                    }
                    result = deviceBrick.SynchronousServiceExists("DeviceForceTriggerStop");
                    if (result) 
                    { 
                        deviceBrick.EndSynchronousDeviceService("DeviceForceTriggerStop"); 
                    }
                }
            }
        }
        

        /// <summary>
        /// Handles at most one HMI request per step, chosen in the priority order stop, configure,
        /// start, force trigger start, force trigger stop. A request is pending while its attribute
        /// reads ExecuteServiceAsked, and lower-priority requests wait for later steps.
        /// </summary>
        private void UpdateScopeStateFromHmi()
        {
            // ScopeConfigChangedAttr stays true for a single step: it is cleared here and set
            // again only when a configure request has just been processed.
            if (this.scopeInterfaceAttrs.ScopeAcquisition.ScopeConfigChangedAttr.Value)
            {
                this.scopeInterfaceAttrs.ScopeAcquisition.ScopeConfigChangedAttr.Value = false;
            }
            
            if (this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionAttr.AsString().Equals("ExecuteServiceAsked"))
            {
                this.ProcessHmiScopeService(this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionAttr);
            }
            else if (this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeAttr.AsString().Equals("ExecuteServiceAsked"))
            {
                this.ProcessHmiScopeService(this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeAttr);
                this.scopeInterfaceAttrs.ScopeAcquisition.ScopeConfigChangedAttr.Value = true;
            }
            else if (this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionAttr.AsString().Equals("ExecuteServiceAsked"))
            {
                this.ProcessHmiScopeService(this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionAttr);
            }
            else if (this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartAttr.AsString().Equals("ExecuteServiceAsked"))
            {
                this.ProcessHmiScopeService(this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartAttr);
            }
            else if (this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopAttr.AsString().Equals("ExecuteServiceAsked"))
            {
                this.ProcessHmiScopeService(this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopAttr);
            }
        }
        /// <summary>
        /// Executes the system service whose id is the request attribute's Id and writes the
        /// outcome back into that attribute. Success is read from slot 0 of the result, and a
        /// failure message from slot 1. On success, a state other than NONE left in
        /// ScopeStateNewAttr is applied and then reset to NONE so it is used only once, and the
        /// request becomes ExecutionSucceeded. On failure, the service id and message go to the
        /// last-error attributes and the request becomes ExecutionFailed.
        /// </summary>
        private void ProcessHmiScopeService(IExtendedAttribute serviceAttr)
        {
            object[] results = null;
            try
            {
                results = this.systemDevice.ExecuteSynchronousDeviceService(serviceAttr.Id, this.serviceArguments);

                bool ok = (bool)results[0];
                if (ok)
                {
                    string state = this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.AsString();
                    if (!state.Equals("NONE")) 
                    {
                        this.ChangeState(state);
                        this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "NONE");
                    }
                    string resString = "ExecutionSucceeded";
                    serviceAttr.ChangeFromString(this, resString);
                }
                else
                {
                    string message = (string)results[1];

                    this.scopeInterfaceAttrs.ScopeAcquisition.LastErrorServiceAttr.ChangeFromString(this, serviceAttr.Id);
                    this.scopeInterfaceAttrs.ScopeAcquisition.LastErrorMessageAttr.ChangeFromString(this, message);

                    string resString = "ExecutionFailed";
                    serviceAttr.ChangeFromString(this, resString);
                }
            }
            catch (global::System.Exception e)
            {
                // Any exception, including a bad cast or a short result array, is reported to the
                // services manager and the request is set back to None, so it is dropped rather
                // than retried.
                this.kernel.ServicesManager.NotifyError(ErrorLevel.Error, "Hmi Scope Service Call error:" + e.Message);
                serviceAttr.ChangeFromString(this, "None");
            }
        }
        /// <summary>
        /// Sets all five request attributes to None, the value that UpdateScopeStateFromHmi treats
        /// as idle.
        /// </summary>
        private void ResetHmiServices()
        {
            this.scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionAttr.ChangeFromString(this, "None");
            this.scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeAttr.ChangeFromString(this, "None");
            this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionAttr.ChangeFromString(this, "None");
            this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartAttr.ChangeFromString(this, "None");
            this.scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopAttr.ChangeFromString(this, "None");
        }

        /// <summary>
        /// Polls SystemGetScopeData once per step with the shared arguments. On success it applies
        /// and consumes a pending state the same way ProcessHmiScopeService does. On failure it
        /// records the error, with the message taken from slot 1 or null when that slot is not a
        /// string, and the loop continues.
        /// </summary>
        private void UpdateScopeStateFromProductData()
        {
            try
            {
                object[] results = this.systemDevice.ExecuteSynchronousDeviceService("SystemGetScopeData", this.serviceArguments);

                bool ok = (bool)results[0];
                object data = results[1];

                if (ok)
                {
                    string state = this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.AsString();
                    if (!state.Equals("NONE")) 
                    {
                        this.ChangeState(state);
                        this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "NONE");
                    }
                }
                else
                {
                    string message = data as string;
                    this.scopeInterfaceAttrs.ScopeAcquisition.LastErrorServiceAttr.ChangeFromString(this, "SystemGetScopeData");
                    this.scopeInterfaceAttrs.ScopeAcquisition.LastErrorMessageAttr.ChangeFromString(this, message);
                }
            }
            catch
            {
                // Any exception, including a missing or malformed result, stops the service loop.
                this.Stop();
            }
        }
        

		#endregion Private methods ======================================================
    }
}

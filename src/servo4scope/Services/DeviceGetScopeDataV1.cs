/*
 * Keeps the scope acquisition state of the drive device in step with its scope status register
 * while the FastScope scope is selected. When the state is READY, it uploads the sampled data and
 * writes it into the scope trace attributes. The first DoExecute call captures the
 * ScopeInterfaceAttributes passed as its first argument, and every later call relies on that
 * object. Each call copies the device status into the new-state attribute and then dispatches on
 * the current-state string. Only READY does real work: it fetches a buffer through the
 * UmasUploadBegin device service, parses it with ScopeDataInterpreter and formats each linked
 * channel as time/value points.
 */
using ArchitectureLayer.Services;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace servo4scope.Services
{
    public class DeviceGetScopeDataV1: SynchronousService
    {
        /// <summary>
        /// Owning device. Its DeviceId decides whether the service acts at all, and its parameter
        /// manager and device services supply the data.
        /// </summary>
        protected readonly IDeviceBrick deviceBrick;
        /// <summary>
        /// Set once the first DoExecute has stored scopeInterfaceAttrs. It is never cleared, so the
        /// arguments of later calls are not read again.
        /// </summary>
        protected bool bInitialized;
        protected const string SERVICE_ID = "DeviceGetScopeData";

        private const string FSCOPE_BUFFERSIZE_PARAM = "FSCOPE_BUFFERSIZE";
        private const string FSCOPE_COMMAND_PARAM = "FSCOPE_COMMAND";
        private const string FSCOPE_DATATRANSFER_PARAM = "FSCOPE_DATATRANSFER";
        private const string FSCOPE_DELAYTRIG_PARAM = "FSCOPE_DELAYTRIG";
        private const string FSCOPE_FILTERTIME_PARAM = "FSCOPE_FILTERTIME";
        private const string FSCOPE_LOADR1_PARAM = "FSCOPE_LOADR1";
        private const string FSCOPE_LOADR2_PARAM = "FSCOPE_LOADR2";
        private const string FSCOPE_LOADR3_PARAM = "FSCOPE_LOADR3";
        private const string FSCOPE_LOADR4_PARAM = "FSCOPE_LOADR4";
        private const string FSCOPE_LOADRTRI_PARAM = "FSCOPE_LOADRTRI";
        private const string FSCOPE_NUMCHANNEL_PARAM = "FSCOPE_NUMCHANNEL";
        private const string FSCOPE_STATUS_PARAM = "FSCOPE_STATUS";
        private const string FSCOPE_THM_PARAM = "FSCOPE_THM";
        private const string FSCOPE_TIMEBASE_PARAM = "FSCOPE_TIMEBASE";
        private const string FSCOPE_TRIGMASK1_PARAM = "FSCOPE_TRIGMASK1";
        private const string FSCOPE_TRIGMASK2_PARAM = "FSCOPE_TRIGMASK2";
        private const string FSCOPE_TRIGOP_PARAM = "FSCOPE_TRIGOP";
        private const string FSCOPE_TRIGVAL1_PARAM = "FSCOPE_TRIGVAL1";
        private const string FSCOPE_TRIGVAL2_PARAM = "FSCOPE_TRIGVAL2";
        private const string FSCOPE_V1L_PARAM = "FSCOPE_V1L";
        private const string FSCOPE_V2L_PARAM = "FSCOPE_V2L";
        private const string FSCOPE_V3L_PARAM = "FSCOPE_V3L";
        private const string FSCOPE_VERSION_PARAM = "FSCOPE_VERSION";

        /// <summary>
        /// True from the start of a READY upload until any other state handler runs. It stops
        /// repeated READY calls from uploading again.
        /// </summary>
        private bool bProcessReadyStateActive;
        private IAttribute fScopeCommandAttr;
        /// <summary>
        /// Scope status register read by ReadScopeStatus. It stays null when the constructor
        /// returns early.
        /// </summary>
        private IAttribute fScopeStatusAttr;
        private IProtocolsManagerPort protocolsManager;
        private ScopeInterfaceAttributes scopeInterfaceAttrs;
        /// <summary>
        /// Both dictionaries are keyed by channel configuration index, 0 to 9, and are rebuilt at
        /// each upload. One maps to the parameter sampled on that channel, the other to that
        /// channel's trace link.
        /// </summary>
        private readonly Dictionary<int, IParameter> channelsParameters = new Dictionary<int, IParameter>();
        private readonly Dictionary<int, ScopeTraceChannelLinkAttributes> channelsTraceLinksAttrsDic = new Dictionary<int, ScopeTraceChannelLinkAttributes>();
        private Stopwatch globalStopwatch = new Stopwatch();
        private Stopwatch stopwatch = new Stopwatch();


        public DeviceGetScopeDataV1(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = serviceOwner;

            // Only a non-system owner whose DeviceId is DEV#Drive gets its scope attributes
            // resolved; other owners keep null fields.
            if ((serviceOwner is SystemDeviceBrick) || (serviceOwner.DeviceId != "DEV#Drive"))
                return;

            protocolsManager = deviceBrick.ProtocolsManager;
            fScopeCommandAttr = deviceBrick.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_11|ATB#Value") as IAttribute;
            fScopeStatusAttr = deviceBrick.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_15|ATB#Value") as IAttribute;

            //p10-11 FScopeCommand (scopeCommandAttr)
            //P10-15 FScopeStatus(Scope Status) (scopeStatusAttr)
        }

        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return scopeInterfaceAttrs; }
        }

        /// <summary>
        /// Never cancels, so every invocation goes on to DoExecute.
        /// </summary>
        public override bool BeforeExecute()
        {
            // true : sync service needs to be executed
            // false : sync service execution is canceled
            return true;
        }

        public override void EndExecute()
        {
        }

        /// <summary>
        /// Every path, including READY, returns the pair {true, empty string}.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            // Non-drive owners get the success pair without any scope attribute being touched.
            if (deviceBrick.DeviceId != "DEV#Drive")
                return new object[] { true, string.Empty };

            if (!bInitialized)
            {
                // Precondition: on the first call, arguments[0] must be the
                // ScopeInterfaceAttributes instance, which is then kept for all later calls.
                scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                bInitialized = true;
            }

            // The current state is read before ReadScopeStatus writes the new-state attribute, so
            // the switch acts on the state as it stood when this call began.
            string selectedScopeState = ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();

            globalStopwatch.Reset();
            globalStopwatch.Start();

            // Read Scope Parameter
            ReadScopeStatus();

            // Every non-READY handler clears the READY flag, so the next time READY is seen a
            // fresh upload is made.
            switch (selectedScopeState)
            {               
                case "STOPPED":
                    ProcesStoppedState();
                    break;
                case "WAITING":
                    ProcesWaitingState();
                    break;
                case "TRIGGERING":
                    ProcesTriggeringState();
                    break;
                case "READY":
                    return ProcesReadyState(arguments);
                case "NONE":
                    ProcesNoneState();
                    break;
                default:
                    break;
            }



            return new object[] { true, string.Empty };
        }

        private void AddDummyData()
        {
            Random rnd = new Random();

            channelsParameters.Clear();
            channelsTraceLinksAttrsDic.Clear();

            //Ne s'affiche que quand on choisit la ligne
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeSubConfigAttributes scopeSubConfigAttrs = null;
            bool bResult = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScope, out scopeSubConfigAttrs);
            if (bResult)
            {
                string selectedDisplay = scopeSubConfigAttrs.TriggersConfig.SelectedDisplayAttr.AsString();
                ScopeTriggersSubConfigAttributes triggersSubConfigAttrs = null;
                bResult = scopeSubConfigAttrs.TriggersConfig.TriggersSubConfigDic.TryGetValue(selectedDisplay, out triggersSubConfigAttrs);

                if (bResult)
                {
                    for (int i = 0; i < 10; i++)
                    {
                        ChannelAttributes channelAttrs = scopeSubConfigAttrs.ChannelsConfig.ChannelsArray[i];

                        if (channelAttrs.ParameterDeviceName.AsString().Equals(deviceBrick.DeviceId))
                        {
                            IParameter parameter = deviceBrick.ParametersManager.GetElement(channelAttrs.ParameterPath.AsString()) as IParameter;
                            if (parameter != null)
                            {
                                ScopeTraceChannelLinkAttributes traceChannelLinkAttrs = ScopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray[i];

                                channelsTraceLinksAttrsDic.Add(i, traceChannelLinkAttrs);
                                channelsParameters.Add(i, parameter);
                            }
                        }
                    }



                    foreach (int key in channelsParameters.Keys)
                    {
                        IParameter parameter = channelsParameters[key];

                        ScopeTraceChannelLinkAttributes traceChannelLinkAttrs = channelsTraceLinksAttrsDic[key];
                        int selectedTraceId = traceChannelLinkAttrs.ActiveTraceAttr.Value;

                        if (traceChannelLinkAttrs.TracesAttrsDic.ContainsKey(selectedTraceId))
                        {
                            string selectedTrace = traceChannelLinkAttrs.TracesAttrsDic[selectedTraceId].AsString();
                            ScopeTraceAttributes traceAttr = ScopeInterfaceAttrs.ScopeTraces.TracesDic[selectedTrace];

                            if (traceAttr != null)
                            {
                                for (int i = 0; i < 10; i++)
                                {
                                    string content = String.Format(CultureInfo.InvariantCulture, "+{{({0};{1})}}", i, rnd.Next(250));
                                    traceAttr.TraceAttr.ChangeFromString(this, content);
                                }
                            }
                        }
                    }
                }

            }
       }

        private void GetDeviceConcernedData()
        {
            bool found;

            ////Initialize Stopwatch
            stopwatch.Reset();
            stopwatch.Start();

            //Ne s'affiche que quand on choisit la ligne
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeSubConfigAttributes scopeSubConfigAttrs = null;
            found = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScope, out scopeSubConfigAttrs);
            if (found)
            {
                string selectedDisplay = scopeSubConfigAttrs.TriggersConfig.SelectedDisplayAttr.AsString();
                ScopeTriggersSubConfigAttributes triggersSubConfigAttrs = null;
                found = scopeSubConfigAttrs.TriggersConfig.TriggersSubConfigDic.TryGetValue(selectedDisplay, out triggersSubConfigAttrs);

                if (found)
                {
                 
                    TriggerConditionAttributes[] triggerConditionsAttrsArray = triggersSubConfigAttrs.ScopeTriggersArray[0].TriggerConditionsArray;
                    TriggerConditionAttributes[] triggerConditionsAttrsArray2 = triggersSubConfigAttrs.ScopeTriggersArray[1].TriggerConditionsArray;

                    for (int i = 0; i < 10; i++)
                    {
                        ChannelAttributes channelAttrs = scopeSubConfigAttrs.ChannelsConfig.ChannelsArray[i];

                        if (channelAttrs.ParameterDeviceName.AsString().Equals(deviceBrick.DeviceId))
                        {
                            IParameter parameter = deviceBrick.ParametersManager.GetElement(channelAttrs.ParameterPath.AsString()) as IParameter;                         
                        }
                    }

                    // Trigger1 
                    for (int i = 0; i < 10; i++)
                    {
                        if (triggerConditionsAttrsArray[i].ParameterDeviceName.AsString().Equals(deviceBrick.DeviceId))
                        {
                            IParameter parameter = deviceBrick.ParametersManager.GetElement(
                                triggerConditionsAttrsArray[i].ParameterPath.AsString()) as IParameter;
                        }
                    }
                    // Trigger2
                    for (int i = 0; i < 10; i++)
                    {
                        if (triggerConditionsAttrsArray2[i].ParameterDeviceName.AsString().Equals(deviceBrick.DeviceId))
                        {
                            IParameter parameter = deviceBrick.ParametersManager.GetElement(
                                 triggerConditionsAttrsArray2[i].ParameterPath.AsString()) as IParameter;
                        }
                    }

                }
            }
        }

        private void ProcesNoneState()
        {
            bProcessReadyStateActive = false;
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            if (selectedScope.Equals("FastScope"))
            {

            }
        }

        /// <summary>
        /// Uploads at most once while the state stays READY. The flag is set before the upload, so
        /// a failed or empty upload is not retried until another state clears the flag.
        /// </summary>
        private object[] ProcesReadyState(params object[] arguments)
        {
            if (bProcessReadyStateActive.Equals(true))
                return new object[] { true, string.Empty }; ;

            bProcessReadyStateActive = true;
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();

            if (selectedScope.Equals("FastScope"))
            {
                // Runs only when the owner exposes the UmasUploadBegin service; otherwise the
                // method just returns the success pair.
                if (deviceBrick.SynchronousServiceExists("UmasUploadBegin"))
                {
                    //sourceAdress,destAdress,block, index, length
                    object[] parameters = new object[] { (byte)0x64, (byte)0x64, (byte)0x00, (byte)0x00, (ushort) 200 };
                    // The second element of the reply is expected to hold the uploaded bytes.
                    object[] result= deviceBrick.ExecuteSynchronousDeviceService("UmasUploadBegin", parameters);

                    // A reply needs at least two elements, and element 0 is not inspected. A null
                    // or shorter reply leaves the traces unchanged.
                    if ((result != null) && (result.Length > 1))
                    {
                        // data
                        byte[] bytearray = result[1] as byte[];
                        if (bytearray == null)
                            return new object[] { true, string.Empty };

                        // Buffers of 10 bytes or fewer are ignored. Larger ones are parsed, and
                        // ScopeDataInterpreter still rejects anything shorter than its 48-byte
                        // header.
                        if (bytearray.GetLength(0) > 10)
                        {
                            UpdateScopeData((byte[])result[1]);
                        }

                    }
                }
            }

            return new object[] { true, string.Empty };
        }

        private void ProcesStoppedState()
        {
            // Leaving READY re-arms the one-shot upload in ProcesReadyState.
            bProcessReadyStateActive = false;
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            if (selectedScope.Equals("FastScope"))
            {

            }

        }

        private void ProcesTriggeringState()
        {
            bProcessReadyStateActive = false;
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            if (selectedScope.Equals("FastScope"))
            {

            }

        }

        private void ProcesWaitingState()
        {
            bProcessReadyStateActive = false;
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            if (selectedScope.Equals("FastScope"))
            {

            }
        }

        /// <summary>
        /// Maps device status 0 to 3 onto the codes written to ScopeStateNewAttr, and only while
        /// FastScope is selected. For example, status 3 writes 0 and status 0 writes 1. Any value
        /// outside 0 to 3 changes nothing.
        /// </summary>
        private void ReadScopeStatus()
        {
            
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            if (selectedScope.Equals("FastScope"))
            {

                // Convert.ToInt64 accepts whichever numeric type the attribute holds, and the
                // range check keeps unknown statuses out of the switch.
                long result =  Convert.ToInt64(fScopeStatusAttr.AsObject());

                if ( (result <= 3) && (result >= 0))
                {
                    // set Scopestate
                    switch (result)
                    {
                        case 0:
                            scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFrom(this, 1); //STOPPED 
                            break;
                        case 1:
                            scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFrom(this, 2); //WAITING
                            break;
                        case 2:
                            scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFrom(this,  3); //TRIGGERING
                            break;
                        case 3:
                            scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFrom(this, 0); //READY
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Rebuilds the channel maps from the selected scope and display configuration, parses the
        /// upload, then writes one trace string per linked channel.
        /// </summary>
        private void UpdateScopeData(byte[] bytearray)
        {
            // The maps are cleared before parsing, so a failed parse returns with both maps empty
            // and no trace touched.
            channelsParameters.Clear();
            channelsTraceLinksAttrsDic.Clear();

            ScopeDataInterpreter scopeDataInterpreter = new ScopeDataInterpreter();

            bool bResult = scopeDataInterpreter.Interprete(bytearray);

            if (bResult != true)
                return;

            // Remove trigger pos offset on x-axis

            short triggerDelay = scopeDataInterpreter.Trigger.TriggerDelay;
            uint samplingTimeConfigurationParamater = scopeDataInterpreter.Trigger.SamplingTime;
            double samplingTime;
            // The raw sampling value is divided by 1000 to get the x-axis step, so 250 gives 0.25.
            // The value 62 is special-cased to 0.0625 instead of the 0.062 the division would
            // give.
            if (samplingTimeConfigurationParamater == 62)
            {
                samplingTime = 0.0625;
            }
            else
            {
                samplingTime = (double)samplingTimeConfigurationParamater / 1000;
            }


            //Ne s'affiche que quand on choisit la ligne
            string selectedScope = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeSubConfigAttributes scopeSubConfigAttrs = null;
            // Looks up the selected scope name and then that scope's selected display. If either
            // key is missing, nothing is written; the display settings serve only as this gate.
            bResult = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScope, out scopeSubConfigAttrs);
            if (bResult)
            {
                string selectedDisplay = scopeSubConfigAttrs.TriggersConfig.SelectedDisplayAttr.AsString();
                ScopeTriggersSubConfigAttributes triggersSubConfigAttrs = null;
                bResult = scopeSubConfigAttrs.TriggersConfig.TriggersSubConfigDic.TryGetValue(selectedDisplay, out triggersSubConfigAttrs);

                if (bResult)
                {
                    // Scans all ten configuration channels. A channel with no device name is
                    // skipped, one naming this device is resolved here, and any other name is
                    // looked up as a separate device through ServoUtils.GetDevice.
                    for (int i = 0; i < 10; i++)
                    {
                        ChannelAttributes channelAttrs = scopeSubConfigAttrs.ChannelsConfig.ChannelsArray[i];

                        string deviceName = channelAttrs.ParameterDeviceName.AsString();

                        if (deviceName == string.Empty)
                            continue; // No Parameter


                        IParameter parameter = null;
                        // myDevice
                        if (deviceName.Equals(deviceBrick.DeviceId))
                        {
                            parameter = deviceBrick.ParametersManager.GetElement(channelAttrs.ParameterPath.AsString()) as IParameter;
                        }

                        // My device not found, can be axes
                        else
                        {
                            // Device
                            DeviceBrick device = ServoUtils.GetDevice(kernel, deviceName);
                            if (device != null)
                            {
                                parameter = device.ParametersManager.GetElement(channelAttrs.ParameterPath.AsString()) as IParameter;

                            }

                        }

                        // Channels whose path does not resolve to an IParameter are left out of
                        // both maps and so get no data.
                        if (parameter != null)
                        {
                            ScopeTraceChannelLinkAttributes traceChannelLinkAttrs = ScopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray[i];

                            channelsTraceLinksAttrsDic.Add(i, traceChannelLinkAttrs);
                            channelsParameters.Add(i, parameter);
                        }
                    }

                    // channelNumber pairs the n-th map entry, in the dictionary's enumeration
                    // order, with the n-th uploaded channel. It advances even when no trace is
                    // active, so later entries stay aligned.
                    int channelNumber = 0;
                    foreach (var kvp in channelsParameters)
                    {
                        int key = kvp.Key;
                        IParameter parameter = channelsParameters[key];

                        // Work with IParameter and not with IAttribute because "adapt_link" define a specific Value attribute that is not the general "Value"
                        IAttribute parameterValueAttribute = parameter.GetAttribute("Value");

                        ScopeTraceChannelLinkAttributes traceChannelLinkAttrs = channelsTraceLinksAttrsDic[key];
                        // Only the trace chosen by the link's ActiveTraceAttr receives data. An id
                        // missing from TracesAttrsDic skips this channel.
                        int selectedTraceId = traceChannelLinkAttrs.ActiveTraceAttr.Value;

                        if (traceChannelLinkAttrs.TracesAttrsDic.ContainsKey(selectedTraceId))
                        {
                            string selectedTrace = traceChannelLinkAttrs.TracesAttrsDic[selectedTraceId].AsString();
                            // The trace name taken from the link is looked up in the global trace
                            // dictionary.
                            ScopeTraceAttributes traceAttr = ScopeInterfaceAttrs.ScopeTraces.TracesDic[selectedTrace];
                            

                            if (traceAttr != null)
                            {
                                // Stops once every uploaded channel has been used, so extra
                                // configured channels receive nothing.
                                if (channelNumber >= scopeDataInterpreter.NumberOfChannels)
                                    break;
                                // Each uploaded channel holds NumberOfPoints values, so each trace
                                // gets that many points.
                                uint[] points = scopeDataInterpreter.Channels[channelNumber].Points;
                                uint samplingTimeFactor = scopeDataInterpreter.Trigger.SamplingTime;

                                List<double> doubleValues = new List<double>();
                                // Signedness comes from the parameter's Value attribute, not from
                                // the upload.
                                bool signed = ServoUtils.IsAttributeSigned(parameterValueAttribute);

                                foreach (var uintValue in points)
                                {
                                    double localDouble = 0;
                                    if (signed == true)
                                    {
                                        // Reinterprets the 32 bits as a signed integer, so
                                        // 0xFFFFFFFF becomes -1, while the unsigned branch would
                                        // give 4294967295.
                                        byte[] signedArray = BitConverter.GetBytes(uintValue);
                                        localDouble = BitConverter.ToInt32(signedArray, 0);
                                    }
                                    else
                                    {
                                        localDouble = (double)uintValue;
                                    }

                                    doubleValues.Add(localDouble);
                                }

                                string[] st;
                                // Special case for Register
                                if (parameterValueAttribute.ToString().Contains("Register"))
                                {
                                    // Register attributes skip display formatting and get the raw
                                    // number in invariant culture, so 258 becomes the text 258.
                                    List<string> stringValues = new List<string>();
                                    foreach (var d in doubleValues)
                                    {
                                        stringValues.Add(d.ToString(CultureInfo.InvariantCulture));
                                    }
                                    st = stringValues.ToArray();
                                }
                                else
                                {

                                    // All other parameters have their values formatted by
                                    // ParametersUtils.GetDisplayedValues, in invariant culture and
                                    // as plain values.
                                    st = ParametersUtils.GetDisplayedValues(parameterValueAttribute,
                                    doubleValues.ToArray(), false, CultureInfo.InvariantCulture, ParametersUtils.FormatType.VALUE);
                                }
                                        // A null result leaves this channel's trace as it was.
                                        if (st != null)
                                {
                                    StringBuilder stringBuilder = new StringBuilder();
                                    for (int i = 0; i < st.Length; i++)
                                    {
                                        // Each point becomes (time;value), with time shifted so
                                        // that the trigger sample sits at zero. With triggerDelay
                                        // 100 and samplingTime 0.25, index 0 gives -25 and index
                                        // 100 gives 0. The trailing separator is removed
                                        // afterwards.
                                        stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "({0};{1})§", (i - triggerDelay) * samplingTime, st[i]);
                                    }
                                    stringBuilder.Remove(stringBuilder.Length - 1, 1);
                                    // The whole point list goes in braces as one string, for
                                    // example {(-25;3)§(-24.75;7)}.
                                    traceAttr.TraceAttr.ChangeFromString(this, "{" + stringBuilder.ToString() + "}");
                                }
                            }
                        }
                        channelNumber++;
                    }

                }
            }
        }
    }
}

/*
 * Builds the responses for a scaling screen and pushes rescale status events to it.
 * TreatCurrentRequest routes each UI request to a builder that fills a dictionary. Enum lists of
 * units, multiplication factors and mechanical functions come from the drive's parameter
 * descriptors, while factor values, fractions and mechanical inputs are read over Modbus when a
 * connection id is held. The System device's Synchronized attribute drives the shared state: on
 * "YES" the connection id is fetched and two rescale status parameters are slow-monitored, with
 * their changes forwarded as HMI events; on "NO" the id is cleared and the monitoring stopped.
 * InitializePresenter must run before any request, since it creates the Modbus helper and resolves
 * the devices, and ReleasePresenter undoes its subscriptions.
 */
namespace Servo4SketchViewBusinessPresenters.Scaling {
	using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Servo4utils;
    using KernelInterfaces.Techno;
    using GUILibraryInterfaces;
    using Servo4UIMessagesLibrary.ScalingSpecificMessages;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Architecture;
    using RENLAVO.SysDev.Architecture;
    using ArchitectureLayer;
    using RENLAVO.Servo4Modbus;
    using UIMessagesLibrary.UISpecificMessages;
    using Servo4CommonUtils;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Descriptors.DataTypes.Enums;
    using Servo4GraphicsControlsBusinessPresenter;
    using ParametersManager.Valorizations.Parameters;

    /// <summary>
    /// panelId, kernel and NotifyHMIEventOccured are not declared here and come from the base
    /// class; every Modbus read and event push goes through fields set in InitializePresenter and
    /// HookToNotifyStatus.
    /// </summary>
    public class ScalingSketchMainBusinessPresenter : GenericSketchViewBusinessPresenter {
        #region private attributes
        /// <summary>
        /// Monitors parameters of the drive device; the group started in HookToNotifyStatus and
        /// stopped in UnhookRescaleStatus is registered under the key "ScalingStatus".
        /// </summary>
        private Servo4utils.SlowMonitoring slowMonitoring;
        /// <summary>
        /// Empty while the system is not synchronized, and every Modbus read in this class is
        /// skipped then; the numerator and denominator reads fall back to project values and the
        /// other reads return zero.
        /// </summary>
        private string mConnectionId = "";
        /// <summary>
        /// Paths of the rescale info and rescale error info parameters; their order decides which
        /// handler each monitored value gets.
        /// </summary>
        private IList<string> listToMonitor;
        /// <summary>
        /// Created in InitializePresenter, so any request handled before it would find this null.
        /// </summary>
        private Servo4Modbus _mServo4Modbus;
        /// <summary>
        /// Drive device used for Modbus reads and offline attribute lookups; GetAttribute fetches
        /// it again if it is null.
        /// </summary>
        private IDeviceBrick _mdrive;
        /// <summary>
        /// System device, used here just to find the Synchronized attribute.
        /// </summary>
        private IDeviceBrick _mSystem;

        /// <summary>
        /// Source of the "YES"/"NO" state that hooks and unhooks the rescale status monitoring;
        /// null when the system has no such attribute.
        /// </summary>
        private IAttribute attribSynchronizedMode;
        /// <summary>
        /// Value attributes of the two monitored parameters, kept so their handlers can be
        /// detached; they keep their references after detaching until the next "YES" replaces them.
        /// </summary>
        private IAttribute attribUsrRescaleInfoValue;
        private IAttribute attribUsrRescaleErrInfoValue;
        #endregion

        #region service methods

        /// <summary>
        /// Monitoring does not start here; it begins only once the Synchronized attribute reports
        /// "YES".
        /// </summary>
        public override bool InitializePresenter(string panelId) {
            this.panelId = panelId;
            // A fresh Modbus helper per presenter; every read and the connection id lookup in
            // HookToNotifyStatus go through it.
            _mServo4Modbus = new Servo4Modbus();
            // If this yields null, GetAttribute tries the lookup again on each offline read.
            _mdrive = ServoUtils.GetDevice(kernel, "Drive");
            _mSystem = ServoUtils.GetDevice(kernel, "System");

            // When this attribute is missing, the screen never hooks the rescale status and all
            // reads use the offline values.
            attribSynchronizedMode = _mSystem.ExtraDataParametersManager.GetAttribute(
                "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            slowMonitoring = new SlowMonitoring((DeviceBrick)_mdrive);
            // The first path is the rescale info parameter and the second the rescale error info
            // parameter, both RAM parameters of the drive.
            listToMonitor = (new List<string>() {
                "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALEINFO",
                "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALERRINFO" });
            if (attribSynchronizedMode != null) {
                // The handler is not called here, so the state at start-up is applied on the next
                // change, or when a GetSysnchronizedStateRequest replays it.
                attribSynchronizedMode.ValueChanged += SynchronizedModeValueChanged;
            }
            return true;
        }


        /// <summary>
        /// Runs on every change of the system's Synchronized attribute, and also on demand from
        /// NotifySynchronizedState.
        /// </summary>
        void SynchronizedModeValueChanged(object sender, IAttribute attribute) {
            //  Hook / UnHook to the event regarding the synchonized state indication
            HookToNotifyStatus(attribute.AsString());
            //  Notify UI
            NotifyHMIEventOccured(
                new HMIEventMessage(this.panelId, "SYNCHRONIZED_STATE", attribute.AsString())
            );
        }

        /// <summary>
        /// Sends the two-entry string array built by GetErrorStatusInfo as the RescaleErrInfo
        /// payload, not the raw value; both entries are null when no parameter is in error.
        /// </summary>
        void NotifyRescalingErrInfoToHMI(IAttribute attribute) {
            //  Notify UI
            NotifyHMIEventOccured(
                new HMIEventMessage(this.panelId, "RescaleErrInfo", GetErrorStatusInfo(attribute.AsObject()))
            );
        }

        /// <summary>
        /// Returns a two-entry array of parameter name with unit and instance text; either entry
        /// stays null when that part is absent or the value does not convert to Int64.
        /// </summary>
        private string[] GetErrorStatusInfo(object errInfo) {
            // Both entries start null and are filled only on the paths below.
            string[] errorInfo = new string[2];
            // A value that does not convert to Int64 gives a result with both entries null.
            ConvertionResult convertResult = Converters.GetInt64ValueInvariant(errInfo);
            if (convertResult.Success) {
                // The lower 16 bits hold the Modbus address of the parameter that failed
                // rescaling; an address of 0 means no parameter is in error, and both entries of
                // the result then stay null.
                long parameterAddress = convertResult.Value & 0xFFFF;
                if (parameterAddress != 0) {
                    // The lookup result is split on ':' and only its first field is used as the
                    // name.
                    string[] parameterInfo = _mServo4Modbus.getParmeterInfobyModbusAddress(parameterAddress.ToString(CultureInfo.InvariantCulture)).Split(new string[] { ":" }, StringSplitOptions.None);
                    // The unit is looked up with the same decimal address text as the name, so
                    // both describe the same register.
                    string unit = _mServo4Modbus.GetParameterUnitsByModbusAddress(parameterAddress.ToString(CultureInfo.InvariantCulture));
                    if (parameterInfo.Length > 0) {
                        // Name and unit are joined with one space, so a name "X" with unit "Y"
                        // gives "X Y"; an empty or null unit leaves "X " with a trailing space.
                        errorInfo[0] = parameterInfo[0] + " " + unit; // Name
                    }

                    // The upper 16 bits are cast to short, so a word of 0xFFFF reads as -1 and
                    // means no instance is reported; for example 0x0003_0612 gives instance 3 and
                    // address 0x0612 (1554).
                    short instanceNumber = (short)((convertResult.Value & 0xFFFF0000) >> 16);
                    // Example: 0xFFFF_0612 gives address 1554 and instance -1, so the first entry
                    // is filled and the second stays null.
                    if (instanceNumber != -1) {
                        // The leading space is part of the text: instance 3 gives " MSM #3".
                        errorInfo[1] = string.Format(" MSM #{0}", instanceNumber); // MSM instance
                    }
                }
            }
            return errorInfo;
        }

        /// <summary>
        /// Passes the raw attribute object as the RescaleInfo payload, with no decoding, unlike the
        /// error info.
        /// </summary>
        void NotifyRescalingInfoToHMI(IAttribute attribute) {
            //  Notify UI
            NotifyHMIEventOccured(
                new HMIEventMessage(this.panelId, "RescaleInfo", attribute.AsObject())
            );
        }


        /// <summary>
        /// The sender is ignored; the attribute argument carries the new error info value.
        /// </summary>
        void UsrRescaleErrInfoValueChanged(object sender, IAttribute attribute) {
            NotifyRescalingErrInfoToHMI(attribute);
        }

        /// <summary>
        /// Forwards each change of the rescale info value to the screen as it arrives.
        /// </summary>
        void UsrRescaleInfoValueChanged(object sender, IAttribute attribute) {
            NotifyRescalingInfoToHMI(attribute);
        }

        /// <summary>
        /// Only "YES" and "NO" are acted on; any other state leaves the subscriptions and the
        /// connection id as they are.
        /// </summary>
        private void HookToNotifyStatus(string synchronizedState) {
            // Each "YES" first detaches the handlers and stops the monitoring from any earlier
            // "YES", so a repeated "YES" with no "NO" in between leaves a single handler.
            if (synchronizedState == "YES") {
                UnhookRescaleStatus();
                if (string.IsNullOrEmpty(mConnectionId)) {
                    // The connection id is fetched once per synchronized period; all the Modbus
                    // reads below are skipped while it is empty.
                    mConnectionId = _mServo4Modbus.getConnectionId(_mdrive);
                }
                if (slowMonitoring != null) {
                    // The enumerator is read in the order of listToMonitor, so the first value is
                    // the rescale info and the second the rescale error info; reordering that list
                    // swaps the two handlers.
                    IEnumerator<IParameter> en = slowMonitoring.MonitorParameters("ScalingStatus", listToMonitor as List<string>).Values.GetEnumerator();
                    if (en != null) {
                        // The result of MoveNext is not checked; Current is tested for null in its
                        // place.
                        en.MoveNext();
                        if (en.Current != null) {
                            // Takes the "Value" attribute of the first monitored parameter, the
                            // rescale info, and subscribes to its changes.
                            attribUsrRescaleInfoValue = en.Current.GetAttribute("Value");
                            if (attribUsrRescaleInfoValue != null) {
                                attribUsrRescaleInfoValue.ValueChanged += UsrRescaleInfoValueChanged;
                                // The current value is pushed right away so the screen shows the
                                // status without waiting for the first change.
                                NotifyRescalingInfoToHMI(attribUsrRescaleInfoValue);
                            }
                        }
                        // Advances to the second monitored parameter, the rescale error info.
                        en.MoveNext();
                        if (en.Current != null) {
                            attribUsrRescaleErrInfoValue = en.Current.GetAttribute("Value");
                            if (attribUsrRescaleErrInfoValue != null) {
                                attribUsrRescaleErrInfoValue.ValueChanged += UsrRescaleErrInfoValueChanged;
                                // Pushes the current error info at once, decoded through
                                // GetErrorStatusInfo just as later changes are.
                                NotifyRescalingErrInfoToHMI(attribUsrRescaleErrInfoValue);
                            }
                        }
                    }
                }
            }
            // A separate test rather than else-if; a state is never both strings, so at most one
            // branch runs per call.
            if (synchronizedState == "NO") {
                // Clearing the id makes the scaling factor reads fall back to the offline
                // parameter values and the other reads return their defaults.
                mConnectionId = string.Empty;

                // Detaches the rescale handlers and stops the monitoring group started by the last
                // "YES".
                UnhookRescaleStatus();
            }
        }

        /// <summary>
        /// Each step checks for null, so it also works when nothing was hooked yet, for example on
        /// a "NO" before any "YES" or on release.
        /// </summary>
        private void UnhookRescaleStatus() {
            if (attribUsrRescaleInfoValue != null) {
                attribUsrRescaleInfoValue.ValueChanged -= UsrRescaleInfoValueChanged;
            }
            if (attribUsrRescaleErrInfoValue != null) {
                attribUsrRescaleErrInfoValue.ValueChanged -= UsrRescaleErrInfoValueChanged;
            }
            if (slowMonitoring != null) {
                // Stops the monitoring group registered under the same "ScalingStatus" key
                // used when hooking.
                slowMonitoring.UnmonitorParameters("ScalingStatus");
            }
        }

        /// <summary>
        /// Unsubscribes from the synchronized state, detaches the rescale handlers and stops the
        /// monitoring.
        /// </summary>
        public override bool ReleasePresenter() {
            // Unsubscribing from the state first keeps a later state change from hooking the
            // monitoring again after it has been stopped below.
            if (attribSynchronizedMode != null) {
                attribSynchronizedMode.ValueChanged -= SynchronizedModeValueChanged;
            }
            UnhookRescaleStatus();
            return true;
        }

        /// <summary>
        /// Returns null for any request type not listed here.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request) {
            // Stays null when no branch matches, which is what callers get for unknown requests.
            UiResponseMessage response = null;
            if (request is GetMechanicalFunctionsRequest) {
                response = GetMechanicalFunctions();
            } else if (request is GetPositionMFRequest) {
                response = GetPositionMultiplicationFactors();
            } else if (request is GetPositionUnitsRequest) {
                // The unit requests pass the request itself, because each carries the mechanics id
                // that selects the parameter; the other builders take no input.
                response = GetPositionUnits(request);
            } else if (request is GetVelocityMFRequest) {
                response = GetVelocityMultiplicationFactors();
            } else if (request is GetVelocityUnitsRequest) {
                response = GetVelocityUnits(request);
            } else if (request is GetAccelerationMFRequest) {
                response = GetAccelerationMultiplicationFactors();
            } else if (request is GetAccelerationUnitsRequest) {
                response = GetAccelerationUnits(request);
            } else if (request is GetActiveMechanicsRequest) {
                response = GetActiveMechanics();
            } else if (request is RetrieveMechanicalInputsRequest) {
                response = RetrieveMechanicalInputs();
            } else if (request is RetrieveScalingFractionsRequest) {
                response = RetrieveScalingFractions();
            } else if (request is RetrieveScalingFactorsRequest) {
                response = RetrieveScalingFactors();
            } else if (request is GetSysnchronizedStateRequest) {
                // Unlike the other requests, this one changes state, since answering it replays
                // the Synchronized value through the hook logic.
                response = NotifySynchronizedState();
            } else if (request is RetrieveScalingFactorLimitsRequest) {
                response = RetrieveScalingFactorLimits();
            }
            return response;
        }

        private UiResponseMessage NotifySynchronizedState() {
            GetSysnchronizedStateResponse response = new GetSysnchronizedStateResponse(this.panelId);
            // Reported as "NO" when the system has no Synchronized attribute.
            response.state = "NO";
            if (attribSynchronizedMode != null) {
                // Replays the current state through the change handler, so asking for the state
                // also hooks or unhooks the monitoring and sends a SYNCHRONIZED_STATE event.
                SynchronizedModeValueChanged(this, attribSynchronizedMode);
                // The state is read after the replay, so the response matches the value that was
                // just used for hooking.
                response.state = attribSynchronizedMode.AsString();
            }
            return response;
        }

        /// <summary>
        /// Each value is "0" when there is no connection or the read gives no data; the keys are
        /// the parameter names without the "ID_" prefix.
        /// </summary>
        private UiResponseMessage RetrieveScalingFractions() {
            // Six entries, one per read below; the keys are distinct, so no Add throws.
            IDictionary<string, string> scalingFractions = new Dictionary<string, string>();

            RetrieveScalingFractionsResponse retrieveScalingFractionsResponse = new RetrieveScalingFractionsResponse(this.panelId);

            // Each helper performs its own Modbus read, so one request costs six reads while
            // connected and none while disconnected.
            KeyValuePair<string, string> positionMFPair = RetrievePositionMF();
            scalingFractions.Add(positionMFPair.Key, positionMFPair.Value);

            KeyValuePair<string, string> positionUnitsPair = RetrievePositionUnits();
            scalingFractions.Add(positionUnitsPair.Key, positionUnitsPair.Value);

            KeyValuePair<string, string> velocityMFPair = RetrieveVelocityMF();
            scalingFractions.Add(velocityMFPair.Key, velocityMFPair.Value);

            KeyValuePair<string, string> velocityUnitsPair = RetrieveVelocityUnits();
            scalingFractions.Add(velocityUnitsPair.Key, velocityUnitsPair.Value);

            KeyValuePair<string, string> accelerationMFPair = RetrieveAccelerationMF();
            scalingFractions.Add(accelerationMFPair.Key, accelerationMFPair.Value);

            KeyValuePair<string, string> accelerationUnitsPair = RetrieveAccelerationUnits();
            scalingFractions.Add(accelerationUnitsPair.Key, accelerationUnitsPair.Value);

            retrieveScalingFractionsResponse.scalingFractions = scalingFractions;

            return retrieveScalingFractionsResponse;
        }

        /// <summary>
        /// Position multiplication factor at Modbus address 1636; "0" when not connected or when
        /// the read returns no value.
        /// </summary>
        private KeyValuePair<string, string> RetrievePositionMF() {
            string usrpmf = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // The fourth argument is used as the parameter name, the third as its Modbus
                // address; element 1 of the result holds the value as hex text.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1636", "MOTION_USRPMF");
                // A result needs at least two elements and a non-null second one before it is
                // used; otherwise the default stays.
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    // The hex text is converted to an integer and written with the invariant
                    // culture, so the returned text does not depend on the UI culture.
                    usrpmf = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            }
            return new KeyValuePair<string, string>("MOTION_USRPMF", usrpmf);
        }

        /// <summary>
        /// Position units at 1638, read the same way as the factor at 1636.
        /// </summary>
        private KeyValuePair<string, string> RetrievePositionUnits() {
            string usrppu = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1638", "MOTION_USRPPU");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    usrppu = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            }
            return new KeyValuePair<string, string>("MOTION_USRPPU", usrppu);
        }

        /// <summary>
        /// Velocity factor at 1640; the six fraction reads use the even addresses 1636 to 1646 in
        /// the order position, velocity, acceleration, with the factor before the units.
        /// </summary>
        private KeyValuePair<string, string> RetrieveVelocityMF() {
            string usrvmf = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1640", "MOTION_USRVMF");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    usrvmf = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            }
            return new KeyValuePair<string, string>("MOTION_USRVMF", usrvmf);
        }

        /// <summary>
        /// Velocity units at 1642.
        /// </summary>
        private KeyValuePair<string, string> RetrieveVelocityUnits() {
            string usrvpu = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1642", "MOTION_USRVPU");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    usrvpu = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            }
            return new KeyValuePair<string, string>("MOTION_USRVPU", usrvpu);
        }

        /// <summary>
        /// Acceleration factor at 1644.
        /// </summary>
        private KeyValuePair<string, string> RetrieveAccelerationMF() {
            string usramf = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1644", "MOTION_USRAMF");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    usramf = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            }
            return new KeyValuePair<string, string>("MOTION_USRAMF", usramf);
        }

        /// <summary>
        /// Acceleration units at 1646, the last of the six fraction reads.
        /// </summary>
        private KeyValuePair<string, string> RetrieveAccelerationUnits() {
            string usrapu = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1646", "MOTION_USRAPU");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    usrapu = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            }
            return new KeyValuePair<string, string>("MOTION_USRAPU", usrapu);
        }

        /// <summary>
        /// Each limit is 0 when its MaxValue attribute is missing or does not parse as an invariant
        /// integer.
        /// </summary>
        private UiResponseMessage RetrieveScalingFactorLimits() {
            RetrieveScalingFactorLimitsResponse retrieveScalingFactorLimitsResponse = new RetrieveScalingFactorLimitsResponse(this.panelId);

            IDictionary<string, int> scalingFactorLimits = new Dictionary<string, int>();

            // The limits come from the EEPROM parameters' MaxValue attributes of the project, so
            // they need no connection and are the same online and offline.
            IParametersManagerPort parameterManager = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            IAttribute posnMaxAttr = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSNUM|ATB#MaxValue");
            IAttribute posdMaxAttr = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSDENOM|ATB#MaxValue");
            IAttribute velnMaxAttr = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDNUM|ATB#MaxValue");
            IAttribute veldMaxAttr = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDDENOM|ATB#MaxValue");
            IAttribute accnMaxAttr = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPNUM|ATB#MaxValue");
            IAttribute accdMaxAttr = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPDENOM|ATB#MaxValue");
            // One variable is reused for all six limits and reset to 0 before each; int.TryParse
            // also writes 0 on failure, so the reset matters when an attribute is null and the
            // previous limit would otherwise carry over.
            int maxValue = 0;
            if (posnMaxAttr != null) {
                // NumberStyles.Integer allows a leading sign and surrounding white space;
                // "2147483647" parses, while "4294967295" overflows int and gives 0.
                int.TryParse(posnMaxAttr.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out maxValue);
            }
            // The keys match those of RetrieveScalingFactors, so each factor and its limit share a
            // key.
            scalingFactorLimits.Add("MOTION_NORMPOSNUM", maxValue);
            maxValue = 0;
            if (posdMaxAttr != null) {
                int.TryParse(posdMaxAttr.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out maxValue);
            }
            scalingFactorLimits.Add("MOTION_NORMPOSDENOM", maxValue);
            maxValue = 0;
            if (velnMaxAttr != null) {
                int.TryParse(velnMaxAttr.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out maxValue);
            }
            scalingFactorLimits.Add("MOTION_SCALSPEEDNUM", maxValue);
            maxValue = 0;
            if (veldMaxAttr != null) {
                int.TryParse(veldMaxAttr.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out maxValue);
            }
            scalingFactorLimits.Add("MOTION_SCALSPEEDDENOM", maxValue);
            maxValue = 0;
            if (accnMaxAttr != null) {
                int.TryParse(accnMaxAttr.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out maxValue);
            }
            scalingFactorLimits.Add("MOTION_SCALRAMPNUM", maxValue);
            maxValue = 0;
            if (accdMaxAttr != null) {
                int.TryParse(accdMaxAttr.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out maxValue);
            }
            scalingFactorLimits.Add("MOTION_SCALRAMPDENOM", maxValue);
            retrieveScalingFactorLimitsResponse.scalingFactorLimits = scalingFactorLimits;

            return retrieveScalingFactorLimitsResponse;
        }

        private UiResponseMessage RetrieveScalingFactors() {
            IDictionary<string, string> scalingFactors = new Dictionary<string, string>();

            RetrieveScalingFactorsResponse retrieveScalingFactorsResponse = new RetrieveScalingFactorsResponse(this.panelId);
            // Each numerator and denominator is read separately, online over Modbus or offline
            // from the project, as decided per call by mConnectionId.
            scalingFactors.Add("MOTION_NORMPOSNUM", RetrievePositionNumerator());
            scalingFactors.Add("MOTION_NORMPOSDENOM", RetrievePositionDenominator());
            scalingFactors.Add("MOTION_SCALSPEEDNUM", RetrieveVelocityNumerator());
            scalingFactors.Add("MOTION_SCALSPEEDDENOM", RetrieveVelocityDenominator());
            scalingFactors.Add("MOTION_SCALRAMPNUM", RetrieveAccelerationNumerator());
            scalingFactors.Add("MOTION_SCALRAMPDENOM", RetrieveAccelerationDenominator());

            retrieveScalingFactorsResponse.scalingFactors = scalingFactors;

            return retrieveScalingFactorsResponse;
        }

        /// <summary>
        /// Online, the value is read from the drive over Modbus; offline, it comes from the EEPROM
        /// parameter of the project, and it is "0" if neither gives a value.
        /// </summary>
        private string RetrievePositionNumerator() {
            string normposn = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // Position numerator at Modbus address 1552; its denominator sits just below it at
                // 1550.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1552", "MOTION_NORMPOSNUM");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    normposn = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            } else {
                // The offline path goes through GetAttribute, which retries the drive lookup if
                // needed.
                IAttribute attribute = GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSNUM|ATB#Value");
                if (attribute != null) {
                    // The offline text is returned as the attribute formats it, without the hex
                    // conversion of the online path.
                    normposn = attribute.AsString();
                }
            }
            return normposn;
        }

        private string RetrievePositionDenominator() {
            string normposd = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // Position denominator at 1550, read like the numerator.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1550", "MOTION_NORMPOSDENOM");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    normposd = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            } else {
                IAttribute attribute = GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSDENOM|ATB#Value");
                if (attribute != null) {
                    normposd = attribute.AsString();
                }
            }
            return normposd;
        }

        private string RetrieveVelocityNumerator() {
            string scalspeedn = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // Velocity numerator at 1604; its denominator is at 1602.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1604", "MOTION_SCALSPEEDNUM");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    scalspeedn = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            } else {
                IAttribute attribute = GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDNUM|ATB#Value");
                if (attribute != null) {
                    scalspeedn = attribute.AsString();
                }
            }
            return scalspeedn;
        }

        private string RetrieveVelocityDenominator() {
            string scalspeedd = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // Velocity denominator at 1602, below its numerator as for position.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1602", "MOTION_SCALSPEEDDENOM");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    scalspeedd = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            } else {
                IAttribute attribute = GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDDENOM|ATB#Value");
                if (attribute != null) {
                    scalspeedd = attribute.AsString();
                }
            }
            return scalspeedd;
        }

        private string RetrieveAccelerationNumerator() {
            string scalrampn = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // Acceleration numerator at 1634; its denominator is at 1632.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1634", "MOTION_SCALRAMPNUM");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    scalrampn = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            } else {
                IAttribute attribute = GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPNUM|ATB#Value");
                if (attribute != null) {
                    scalrampn = attribute.AsString();
                }
            }
            return scalrampn;
        }

        private string RetrieveAccelerationDenominator() {
            string scalrampd = "0";
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // Acceleration denominator at 1632, the last of the six factor reads.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, "1632", "MOTION_SCALRAMPDENOM");
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    scalrampd = Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture);
                }
            } else {
                IAttribute attribute = GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPDENOM|ATB#Value");
                if (attribute != null) {
                    scalrampd = attribute.AsString();
                }
            }
            return scalrampd;
        }

        /// <summary>
        /// Returns eight entries, DEVICE_MECHVAR1 to DEVICE_MECHVAR8, each 0 when it cannot be
        /// read.
        /// </summary>
        private UiResponseMessage RetrieveMechanicalInputs() {
            // Values are ushort, so each input ranges from 0 to 65535.
            IDictionary<string, ushort> mechanicalInputs = new Dictionary<string, ushort>();

            RetrieveMechanicalInputsResponse retrieveMechanicalInputResponse = new RetrieveMechanicalInputsResponse(this.panelId);

            // Indexes 0 to 7 map to keys DEVICE_MECHVAR1 to DEVICE_MECHVAR8, each read separately,
            // so a connected request costs eight reads.
            for (ushort idx = 0; idx < 8; idx++) {
                KeyValuePair<string, ushort> mechanicalInput = RetrieveMechanicalInput(idx);
                // Each index gives a distinct key, so Add never meets a duplicate.
                mechanicalInputs.Add(mechanicalInput.Key, mechanicalInput.Value);
            }
            retrieveMechanicalInputResponse.mechanicalInputs = mechanicalInputs;
            return retrieveMechanicalInputResponse;
        }

        private KeyValuePair<string, ushort> RetrieveMechanicalInput(ushort idx) {
            ushort mechVar = 0;
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // The registers are two addresses apart: index 0 reads 1358, index 1 reads 1360,
                // up to index 7 at 1372.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, (ScalingInputConstants._MECHANICAL_INPUT_BASE_MB_ADDRESS + (idx * 2)).ToString(CultureInfo.InvariantCulture), "DEVICE_MECHVAR" + (idx + 1));
                if ((myData != null) && (myData.Length > 1) && (myData[1] != null)) {
                    // A value outside 0..65535, or a negative one, fails to parse and leaves 0.
                    ushort.TryParse(Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture), NumberStyles.None, CultureInfo.InvariantCulture, out mechVar);
                }
            }
            // The key is 1-based: index 0 gives "DEVICE_MECHVAR1".
            return new KeyValuePair<string, ushort>("DEVICE_MECHVAR" + (idx + 1), mechVar);
        }


        /// <summary>
        /// Reads DEVICE_MECHVAR1 at address 1358 as the active mechanics; it stays 0 when not
        /// connected.
        /// </summary>
        private UiResponseMessage GetActiveMechanics() {
            ushort mechanicalInput1 = 0;
            UiResponseMessage response = new GetActiveMechanicsResponse(panelId);
            GetActiveMechanicsResponse responseComplete = (GetActiveMechanicsResponse)response;
            responseComplete.activeMechanics = 0;
            if (!string.IsNullOrEmpty(this.mConnectionId)) {
                // Reads the same register as index 0 of RetrieveMechanicalInput, under the same
                // name.
                object[] myData = this._mServo4Modbus.GetOneParameter(_mdrive, this.mConnectionId, ScalingInputConstants._MECHANICAL_INPUT_BASE_MB_ADDRESS.ToString(CultureInfo.InvariantCulture), "DEVICE_MECHVAR" + 1);
                if (myData != null) {
                    // Unlike the other reads, only null is checked here, so a result with fewer
                    // than two elements would throw.
                    ushort.TryParse(Converters.ConvertHexToInt(myData[1].ToString()).ToString(CultureInfo.InvariantCulture), NumberStyles.None, CultureInfo.InvariantCulture, out mechanicalInput1);
                }
                // Assigned even if parsing failed, in which case ushort.TryParse has set the value
                // to 0.
                responseComplete.activeMechanics = mechanicalInput1;
            }
            return response;
        }

        /// <summary>
        /// The mechanics id picks the configuration, parameter and attribute; an unknown id gives
        /// empty names, the lookup path then finds nothing and the unit list is empty.
        /// </summary>
        private UiResponseMessage GetAccelerationUnits(UiRequestMessage request) {
            // The cast relies on TreatCurrentRequest calling this only for a
            // GetAccelerationUnitsRequest.
            GetAccelerationUnitsRequest accUnitsReq = (GetAccelerationUnitsRequest)request;
            ushort mechanicsId = accUnitsReq.mechanicsId;
            // The three lookups take the same id and type; for id 3 they give
            // "GearBelt1_AccUnits", "GearBelt1_USRAPU" and "GearBelt1_Resolution".
            string parameterName = GetParametersByMechanics(mechanicsId, ResolutionType.Acceleration);
            string attribute = GetAttributeByMechancis(mechanicsId, ResolutionType.Acceleration);
            string configurationName = GetConfigurationByMechanics(mechanicsId, ResolutionType.Acceleration);

            UiResponseMessage response = new GetAccelerationUnitsResponse(panelId);
            GetAccelerationUnitsResponse responseReal = (GetAccelerationUnitsResponse)response;
            responseReal.accelerationUnits = new Dictionary<string, string>();

            IParametersManagerPort parameterManager = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            // For id 3 the path is
            // "MDL#DeviceParameters|CFG#GearBelt1_Resolution|PRM#GearBelt1_AccUnits|ATB#GearBelt1_USRAPU";
            // for id 0 it ends in "CFG#EEPROM|PRM#ID_MOTION_USRAPU|ATB#Value".
            IAttribute accUnits = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#" + configurationName + "|PRM#" + parameterName + "|ATB#" + attribute);
            if (accUnits != null) {
                // The attribute's data type is assumed to be an Int16 enum; any other type makes
                // the cast throw.
                IEnumerable<string> enumValues = ((EnumType<System.Int16>)accUnits.DataType).GetDisplayedValues();
                EnumType<System.Int16> enumAccUnits = (EnumType<System.Int16>)accUnits.DataType;
                foreach (string displayedText in enumValues) {
                    // Each displayed text is mapped to its code, and the code to the enum value
                    // used as key, so the map runs from numeric value text to shown text.
                    string itemCode = enumAccUnits.GetCodeFromDisplayedValue(displayedText);
                    // Keyed by the enum's numeric value as text; two entries with the same value
                    // would make Add throw.
                    responseReal.accelerationUnits.Add(
                        enumAccUnits.GetValueByCode(itemCode).AsString(),
                        displayedText);
                }
            }
            return response;
        }

        private UiResponseMessage GetAccelerationMultiplicationFactors() {
            // The factor choices come from the EEPROM parameter's enum, not from the drive, so
            // they are listed whether or not a connection is held.
            string parameterName = "ID_MOTION_USRAMF";

            UiResponseMessage response = new GetAccelerationMFResponse(panelId);
            GetAccelerationMFResponse responseRealtype = (GetAccelerationMFResponse)response;

            responseRealtype.accelerationMFs = new Dictionary<string, string>();

            IParametersManagerPort parameterManager = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            // Unlike the unit lookups, nothing here is null-checked, so a missing model,
            // configuration, parameter or attribute throws.
            IExtendedAttribute usramfAttribute = parameterManager.GetModel("DeviceParameters").GetConfiguration("EEPROM").GetParameter(parameterName).GetAttribute("Value");
            IEnumerable<string> enumValues = ((EnumType<System.Int16>)usramfAttribute.DataType).GetDisplayedValues();
            EnumType<System.Int16> enumAcceleratioMF = (EnumType<System.Int16>)usramfAttribute.DataType;
            foreach (string displayedText in enumValues) {
                string itemCode = enumAcceleratioMF.GetCodeFromDisplayedValue(displayedText);
                // Keyed by the enum value text with the displayed text as value, the same shape as
                // the unit lists.
                responseRealtype.accelerationMFs.Add(
                    enumAcceleratioMF.GetValueByCode(itemCode).AsString(),
                    displayedText);
            }
            return response;
        }

        private UiResponseMessage GetVelocityUnits(UiRequestMessage request) {
            // The cast relies on TreatCurrentRequest calling this only for a
            // GetVelocityUnitsRequest.
            GetVelocityUnitsRequest velUnitsReq = (GetVelocityUnitsRequest)request;
            ushort mechanicsId = velUnitsReq.mechanicsId;
            string parameterName = GetParametersByMechanics(mechanicsId, ResolutionType.Velocity);
            string attribute = GetAttributeByMechancis(mechanicsId, ResolutionType.Velocity);
            string configurationName = GetConfigurationByMechanics(mechanicsId, ResolutionType.Velocity);

            UiResponseMessage response = new GetVelocityUnitsResponse(panelId);
            GetVelocityUnitsResponse responseReal = (GetVelocityUnitsResponse)response;
            responseReal.velocityUnits = new Dictionary<string, string>();

            IParametersManagerPort parameterManager = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            // For id 10 the path is
            // "MDL#DeviceParameters|CFG#LinearMotor_Resolution|PRM#LinearMotor_VelUnits|ATB#LinearMotor_USRVPU".
            IAttribute velUnits = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#" + configurationName + "|PRM#" + parameterName + "|ATB#" + attribute);
            if (velUnits != null) {
                IEnumerable<string> enumValues = ((EnumType<System.Int16>)velUnits.DataType).GetDisplayedValues();
                EnumType<System.Int16> enumVelUnits = (EnumType<System.Int16>)velUnits.DataType;
                foreach (string displayedText in enumValues) {
                    string itemCode = enumVelUnits.GetCodeFromDisplayedValue(displayedText);
                    responseReal.velocityUnits.Add(
                        enumVelUnits.GetValueByCode(itemCode).AsString(),
                        displayedText);
                }
            }
            return response;
        }

        private UiResponseMessage GetVelocityMultiplicationFactors() {
            // Same steps as the acceleration factors, over the ID_MOTION_USRVMF parameter.
            string parameterName = "ID_MOTION_USRVMF";

            UiResponseMessage response = new GetVelocityMFResponse(panelId);
            GetVelocityMFResponse responseRealtype = (GetVelocityMFResponse)response;

            responseRealtype.velocityMFs = new Dictionary<string, string>();

            IParametersManagerPort parameterManager = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            // Not null-checked, as in the other factor lists, so a missing link in the chain
            // throws.
            IExtendedAttribute usrvmfAttribute = parameterManager.GetModel("DeviceParameters").GetConfiguration("EEPROM").GetParameter(parameterName).GetAttribute("Value");
            IEnumerable<string> enumValues = ((EnumType<System.Int16>)usrvmfAttribute.DataType).GetDisplayedValues();
            EnumType<System.Int16> enumVelocityMF = (EnumType<System.Int16>)usrvmfAttribute.DataType;
            foreach (string displayedText in enumValues) {
                string itemCode = enumVelocityMF.GetCodeFromDisplayedValue(displayedText);
                responseRealtype.velocityMFs.Add(
                    enumVelocityMF.GetValueByCode(itemCode).AsString(),
                    displayedText);
            }
            return response;
        }

        /// <summary>
        /// The result is keyed by the enum value, with the code and displayed text as the pair;
        /// this enum is UInt16, unlike the Int16 unit and factor enums.
        /// </summary>
        private UiResponseMessage GetMechanicalFunctions() {
            UiResponseMessage response = new GetMechanicalFunctionsResponse(this.panelId);
            GetMechanicalFunctionsResponse responseReal = (GetMechanicalFunctionsResponse)response;
            responseReal.mechanicalFunctions = new Dictionary<string, KeyValuePair<string, string>>();

            IParametersManagerPort parameterManager = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            // The list is taken from the "Mechanical_Functions" attribute of the
            // "Scaling_Mechanics" parameter in the "Scaling" configuration.
            IExtendedAttribute mechanicsAttribute = parameterManager.GetModel("DeviceParameters")
                .GetConfiguration("Scaling").GetParameter("Scaling_Mechanics").GetAttribute("Mechanical_Functions");

            IEnumerable<string> enumValues = ((EnumType<System.UInt16>)mechanicsAttribute.DataType).GetDisplayedValues();
            foreach (string displayedText in enumValues) {
                // Each item's code and value are taken from the same enum, cast afresh for each
                // call.
                string itemCode = ((EnumType<System.UInt16>)mechanicsAttribute.DataType).GetCodeFromDisplayedValue(displayedText);
                string itemValue = ((EnumType<System.UInt16>)mechanicsAttribute.DataType).GetValueByCode(itemCode).AsString();
                // Dictionary.Add throws if two displayed texts resolve to the same value.
                responseReal.mechanicalFunctions.Add(itemValue, new KeyValuePair<string, string>(itemCode, displayedText));
            }
            return response;
        }

        private UiResponseMessage GetPositionMultiplicationFactors() {
            // Position factor choices come from ID_MOTION_USRPMF in EEPROM, read the same way as
            // the velocity and acceleration factors.
            string parameterName = "ID_MOTION_USRPMF";

            UiResponseMessage response = new GetPositionMFResponse(panelId);
            GetPositionMFResponse responseRealtype = (GetPositionMFResponse)response;

            responseRealtype.positionMFs = new Dictionary<string, string>();

            IParametersManagerPort parameterManager = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            IExtendedAttribute usrpmfAttribute = parameterManager.GetModel("DeviceParameters").GetConfiguration("EEPROM").GetParameter(parameterName).GetAttribute("Value");
            IEnumerable<string> enumValues = ((EnumType<System.Int16>)usrpmfAttribute.DataType).GetDisplayedValues();
            EnumType<System.Int16> enumPositionMF = (EnumType<System.Int16>)usrpmfAttribute.DataType;
            foreach (string displayedText in enumValues) {
                string itemCode = enumPositionMF.GetCodeFromDisplayedValue(displayedText);
                responseRealtype.positionMFs.Add(
                    enumPositionMF.GetValueByCode(itemCode).AsString(),
                    displayedText);
            }
            return response;
        }

        private UiResponseMessage GetPositionUnits(UiRequestMessage request) {
            // The cast relies on TreatCurrentRequest calling this only for a
            // GetPositionUnitsRequest.
            GetPositionUnitsRequest positionUnitsReq = (GetPositionUnitsRequest)request;
            ushort mechanicsId = positionUnitsReq.mechanicsId;
            string parameterName = GetParametersByMechanics(mechanicsId, ResolutionType.Position);
            string attribute = GetAttributeByMechancis(mechanicsId, ResolutionType.Position);
            string configurationName = GetConfigurationByMechanics(mechanicsId, ResolutionType.Position);

            UiResponseMessage response = new GetPositionUnitsResponse(panelId);
            GetPositionUnitsResponse responseReal = (GetPositionUnitsResponse)response;
            responseReal.positionUnits = new Dictionary<string, string>();

            IParametersManagerPort parameterManager = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            // For id 0 the path is
            // "MDL#DeviceParameters|CFG#EEPROM|PRM#ID_MOTION_USRPPU|ATB#Value".
            IAttribute posUnits = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#" + configurationName + "|PRM#" + parameterName + "|ATB#" + attribute);
            if (posUnits != null) {
                IEnumerable<string> enumValues = ((EnumType<System.Int16>)posUnits.DataType).GetDisplayedValues();
                EnumType<System.Int16> enumPosUnits = (EnumType<System.Int16>)posUnits.DataType;
                foreach (string displayedText in enumValues) {
                    string itemCode = enumPosUnits.GetCodeFromDisplayedValue(displayedText);
                    responseReal.positionUnits.Add(
                        enumPosUnits.GetValueByCode(itemCode).AsString(),
                        displayedText);
                }
            }
            return response;
        }

        /// <summary>
        /// Mechanics 0 uses the plain EEPROM parameters; ids other than 0, 3, 4, 6, 9 and 10 give
        /// an empty name.
        /// </summary>
        private string GetConfigurationByMechanics(ushort mechanicsId, ResolutionType resolutionType) {
            // Empty for unknown ids, so the path built by the unit methods then holds "CFG#"
            // followed by nothing.
            string configurationName = string.Empty;
            // Covers the same ids as GetParametersByMechanics and GetAttributeByMechancis.
            switch (mechanicsId) {
                case 0:
                    configurationName = "EEPROM";
                    break;
                case 3:
                    configurationName = "GearBelt1_Resolution";
                    break;
                case 4:
                    configurationName = "Lexium_Linear_Motion_Resolution";
                    break;
                case 6:
                    configurationName = "Spindle_Axis_Resolution";
                    break;
                case 9:
                    configurationName = "Rotary_Table_Resolution";
                    break;
                case 10:
                    configurationName = "LinearMotor_Resolution";
                    break;
                default:
                    break;
            }
            return configurationName;
        }

        /// <summary>
        /// These three lookups must cover the same ids, because their results are combined into one
        /// attribute path.
        /// </summary>
        private string GetParametersByMechanics(ushort mechanicsId, ResolutionType resolutionType) {
            string parameterName = string.Empty;
            // Within a known id the resolution type picks one of three names; any other
            // ResolutionType value leaves the name empty.
            switch (mechanicsId) {
                case 0:
                    if (resolutionType == ResolutionType.Position) {
                        parameterName = "ID_MOTION_USRPPU";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        parameterName = "ID_MOTION_USRVPU";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        parameterName = "ID_MOTION_USRAPU";
                    }
                    break;
                case 3:
                    if (resolutionType == ResolutionType.Position) {
                        parameterName = "GearBelt1_PosUnits";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        parameterName = "GearBelt1_VelUnits";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        parameterName = "GearBelt1_AccUnits";
                    }
                    break;
                case 4:
                    if (resolutionType == ResolutionType.Position) {
                        parameterName = "Lexium_Linear_Motion_PosUnits";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        parameterName = "Lexium_Linear_Motion_VelUnits";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        parameterName = "Lexium_Linear_Motion_AccUnits";
                    }
                    break;
                case 6:
                    if (resolutionType == ResolutionType.Position) {
                        parameterName = "SpindleAxis_PosUnits";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        parameterName = "SpindleAxis_VelUnits";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        parameterName = "SpindleAxis_AccUnits";
                    }
                    break;
                case 9:
                    if (resolutionType == ResolutionType.Position) {
                        parameterName = "RotaryTable_PosUnits";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        parameterName = "RotaryTable_VelUnits";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        parameterName = "RotaryTable_AccUnits";
                    }
                    break;
                case 10:
                    if (resolutionType == ResolutionType.Position) {
                        parameterName = "LinearMotor_PosUnits";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        parameterName = "LinearMotor_VelUnits";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        parameterName = "LinearMotor_AccUnits";
                    }
                    break;
                default:
                    break;
            }
            return parameterName;
        }
        /// <summary>
        /// Mechanics 0 stores units in the parameter's "Value" attribute, the other mechanics in a
        /// named attribute of a shared units parameter.
        /// </summary>
        private string GetAttributeByMechancis(ushort mechanicsId, ResolutionType resolutionType) {
            string attributeName = string.Empty;
            // For id 0 the resolution type is ignored and "Value" is returned for position,
            // velocity and acceleration alike.
            switch (mechanicsId) {
                case 0:
                    attributeName = "Value";
                    break;
                case 3:
                    if (resolutionType == ResolutionType.Position) {
                        attributeName = "GearBelt1_USRPPU";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        attributeName = "GearBelt1_USRVPU";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        attributeName = "GearBelt1_USRAPU";
                    }
                    break;
                case 4:
                    if (resolutionType == ResolutionType.Position) {
                        attributeName = "LexiumLinearMotion_USRPPU";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        attributeName = "LexiumLinearMotion_USRVPU";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        attributeName = "LexiumLinearMotion_USRAPU";
                    }
                    break;
                case 6:
                    if (resolutionType == ResolutionType.Position) {
                        attributeName = "SpindleAxis_USRPPU";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        attributeName = "SpindleAxis_USRVPU";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        attributeName = "SpindleAxis_USRAPU";
                    }
                    break;
                case 9:
                    if (resolutionType == ResolutionType.Position) {
                        attributeName = "RotaryTable_USRPPU";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        attributeName = "RotaryTable_USRVPU";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        attributeName = "RotaryTable_USRAPU";
                    }
                    break;
                case 10:
                    if (resolutionType == ResolutionType.Position) {
                        attributeName = "LinearMotor_USRPPU";
                    } else if (resolutionType == ResolutionType.Velocity) {
                        attributeName = "LinearMotor_USRVPU";
                    } else if (resolutionType == ResolutionType.Acceleration) {
                        attributeName = "LinearMotor_USRAPU";
                    }
                    break;
                default:
                    break;
            }
            return attributeName;
        }

        /// <summary>
        /// Fetches the drive again if it was not found at start-up; returns null when there is
        /// still no drive.
        /// </summary>
        private IAttribute GetAttribute(string attributePath) {
            IAttribute attribute = null;
            // The lookup is retried on every call while the drive is still missing.
            if (_mdrive == null) {
                _mdrive = ServoUtils.GetDevice(kernel, "Drive");
            }
            if (_mdrive != null) {
                // The path is resolved against the drive's ParametersManager, the project side
                // rather than the Modbus link.
                attribute = _mdrive.ParametersManager.GetAttribute(attributePath);
            }
            return attribute;
        }
        #endregion
    }
}

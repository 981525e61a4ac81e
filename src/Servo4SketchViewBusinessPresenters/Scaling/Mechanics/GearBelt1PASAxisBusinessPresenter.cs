/*
 * Answers UI requests for an axis scaling panel. TreatCurrentRequest routes each request type to a
 * handler that either reads enumerations and configurations from the drive's parameter model or
 * writes scaling data to the drive over Modbus. InitializePresenter must run first: it creates the
 * Modbus helper and looks up the Drive and System devices and the connection id that every
 * download and read method shares. ApplyScaling runs a fixed handshake: send an initialize command
 * and check the rescale info register, download fractions, factors and eight mechanical inputs in
 * that order, then send an execute command and check the register again. Any failed step stops the
 * sequence, raises an error event and marks the response unsuccessful.
 */
namespace Servo4SketchViewBusinessPresenters.Scaling.Mechanics
{
    using KernelInterfaces;
    using KernelInterfaces.Techno;
    using ParametersManager;
    using ParametersManager.Descriptors.DataTypes.Enums;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Parameters;
    using Servo4CommonUtils;
    using Servo4UIMessagesLibrary.ScalingSpecificMessages;
    using Servo4UIMessagesLibrary.UISpecificMessages;
    using Servo4utils;
    using RENLAVO.SysDev.Architecture;
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// Holds no state of its own beyond the Modbus helper, devices, connection id and attribute
    /// subscription set up in InitializePresenter; each request handler rebuilds its data from the
    /// drive on every call.
    /// </summary>
    public class GearBelt1PASAxisBusinessPresenter : MechanicsBaseBusinessPresenter
    {
        /// <summary>
        /// Stores the panel id that every response and error event is tagged with, then prepares
        /// the Modbus connection state; always returns true, even when the Synchronized attribute
        /// is not found.
        /// </summary>
        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;

            _mServo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();
            _mdrive = ServoUtils.GetDevice(kernel, "Drive");
            _mSystem = ServoUtils.GetDevice(kernel, "System");
            // The connection id is looked up from the drive device, so the drive must be fetched
            // before this call; later downloads pass both values together.
            _mConnectionId = _mServo4Modbus.getConnectionId(_mdrive);

            //event manager: subscribe to SynchronizedMode attribute value change event
            attribSynchronizedMode = _mSystem.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            // When the System device has no such attribute, no handler is attached and the
            // presenter still initializes; ReleasePresenter makes the same null check before
            // detaching.
            if (attribSynchronizedMode != null)
                attribSynchronizedMode.ValueChanged += SynchronizedModeValueChanged;

            return true;
        }

        /// <summary>
        /// Only detaches the Synchronized value-change handler; the Modbus helper and device
        /// references are left as they are. Always returns true.
        /// </summary>
        public override bool ReleasePresenter()
        {
            if (attribSynchronizedMode != null)
                attribSynchronizedMode.ValueChanged -= SynchronizedModeValueChanged;
            
            return true;
        }

        /// <summary>
        /// Dispatches on the runtime type of the request; a request matching none of the five types
        /// gets a null response rather than an error.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage resp = null;

            if (request is ApplyScalingRequest)
            {
                resp = ApplyScaling(request);
            }
            else if (request is GetLinearMotionSystemListRequest)
            {
                resp = GetLinearMotionSystemList();
            }
            else if (request is GetLinearMotionReferenceRequest)
            {
                resp = GetLinearMotionReferences();
            }
            else if (request is GetLoadTypeRequest)
            {
                resp = GetLoadTypes();
            }
            else if (request is RefreshDeviceDataRequest)
            {
                resp = RefreshDeviceData();
            }
            return resp;
        }

        /// <summary>
        /// Builds one LinearMotionReference per reference parameter across all LinearMotionSystem
        /// sub-configurations, each entry carrying its parent configuration's name, id, image and
        /// AppData label.
        /// </summary>
        private UiResponseMessage GetLinearMotionReferences()
        {
            // These locals live outside the loop, so a sub-configuration lacking one of the
            // attributes below keeps the value read from the previous sub-configuration.
            string axisModeLabel = "";
            string referenceName = "";
            string referenceId = "";
            string referenceValue = "";
            string linearMotionSystemName = "";
            string linearMotionSystemId = "";
            string imgName = "";
            string appDataLabel = "";

            GetLinearMotionReferenceResponse resp = new GetLinearMotionReferenceResponse(panelId);
            resp.LinearMotionReferences = new List<LinearMotionReference>();

            IDeviceBrick drive = ServoUtils.GetDevice(kernel, "Drive");
            IList<IConfiguration> allConfigsList = drive.ParametersManager.GetModel("DeviceParameters").GetConfiguration("LinearMotionSystem").GetSubConfigurations();

            foreach (IConfiguration currentConfig in allConfigsList)
            {
                // The prefix selects which label attribute is read from each parameter further
                // down, so it must be read before the parameter loop.
                IExtendedAttribute prefixAttribute = currentConfig.GetAttribute("ReferenceLabel_Prefix");
                if (prefixAttribute != null)
                {
                    axisModeLabel = prefixAttribute.AsString();
                }

                IExtendedAttribute imgNameAttribute = currentConfig.GetAttribute("ImageName");
                if (imgNameAttribute != null)
                {
                    imgName = imgNameAttribute.AsString();
                }

                IExtendedAttribute appDataLabelAttribute = currentConfig.GetAttribute("AppDataLabel");
                if (appDataLabelAttribute != null)
                {
                    appDataLabel = appDataLabelAttribute.AsString();
                }

                IExtendedAttribute configNameAttribute = currentConfig.GetAttribute("ConfigurationName");
                if (configNameAttribute != null)
                {
                    linearMotionSystemName = configNameAttribute.AsDisplayedValue();
                    // The attribute stores an enumeration code; the displayed value gives the
                    // human-readable name, while mapping the code through the enumeration type
                    // yields the value whose string form serves as the id.
                    linearMotionSystemId = ((EnumType<ushort>)configNameAttribute.DataType).GetValueByCode(configNameAttribute.AsString()).AsString();
                }

                IList<IParameter> refParameters = currentConfig.GetParameters();
                if (refParameters != null)
                {
                    foreach (IParameter refParam in refParameters)
                    {
                        // The label attribute name is built from the prefix, e.g. a prefix of
                        // "Rot" looks up "Rot_ReferenceLabel"; parameters lacking that attribute
                        // or a ReferenceValue are skipped.
                        IExtendedAttribute refLabelAttribute = refParam.GetAttribute(axisModeLabel + "_ReferenceLabel");
                        IExtendedAttribute refValueAttribute = refParam.GetAttribute("ReferenceValue");
                        if ((refLabelAttribute != null) && (refValueAttribute != null))
                        {
                            referenceName = refLabelAttribute.AsDisplayedValue();
                            // Same code-to-id mapping as for the configuration name, giving each
                            // reference a stable id alongside its displayed name.
                            referenceId = ((EnumType<ushort>)refLabelAttribute.DataType).GetValueByCode(refLabelAttribute.AsString()).AsString();
                            referenceValue = refValueAttribute.AsString();
                            ((List<LinearMotionReference>)resp.LinearMotionReferences).Add(new LinearMotionReference { LinearMotionSystemName = linearMotionSystemName, LinearMotionSystemId = linearMotionSystemId, ReferenceName = referenceName, ReferenceId = referenceId, ReferenceValue = referenceValue, ImageName = imgName, AppDataLabel = appDataLabel });
                        }
                    }
                }
            }

            return resp;
        }

        /// <summary>
        /// Returns a dictionary from each sub-configuration's raw ConfigurationName to its
        /// AppDataLabel, one entry per LinearMotionSystem sub-configuration.
        /// </summary>
        private UiResponseMessage GetLinearMotionSystemList()
        {
            // Declared outside the loop, so a missing attribute reuses the previous
            // sub-configuration's value.
            string appDataLabel = "";
            string configurationName = "";

            GetLinearMotionSystemListResponse resp = new GetLinearMotionSystemListResponse(panelId);
            resp.listOfLinearMotionSystem = new Dictionary<string, string>();

            IDeviceBrick drive = ServoUtils.GetDevice(kernel, "Drive");
            IList<IConfiguration> allConfigsList = drive.ParametersManager.GetModel("DeviceParameters").GetConfiguration("LinearMotionSystem").GetSubConfigurations();

            foreach (IConfiguration currentConfig in allConfigsList)
            {
                IExtendedAttribute appDataLabelAttribute = currentConfig.GetAttribute("AppDataLabel");
                if (appDataLabelAttribute != null)
                {
                    appDataLabel = appDataLabelAttribute.AsString();
                }

                IExtendedAttribute configNameAttribute = currentConfig.GetAttribute("ConfigurationName");
                if (configNameAttribute != null)
                {
                    configurationName = configNameAttribute.AsString();
                }
                // Dictionary.Add throws ArgumentException when two sub-configurations yield the
                // same configuration name.
                resp.listOfLinearMotionSystem.Add(configurationName, appDataLabel);
            }

            return resp;
        }

        /// <summary>
        /// Lists the LoadType enumeration of the ApplicationInputs configuration as a dictionary
        /// from enumeration value id to displayed text.
        /// </summary>
        private UiResponseMessage GetLoadTypes()
        {
            GetLoadTypeResponse resp = new GetLoadTypeResponse(panelId);
            resp.loadTypes = new Dictionary<string, string>();

            IDeviceBrick drive = ServoUtils.GetDevice(kernel, "Drive");
            IExtendedAttribute attr = drive.ParametersManager.GetModel("DeviceParameters").GetConfiguration("ApplicationInputs").GetAttribute("LoadType");
            IEnumerable<string> displayedValues = ((EnumType<ushort>)attr.DataType).GetDisplayedValues();
            foreach (string loadType in displayedValues)
            {
                // Each displayed text is mapped back to its code and then to its enumeration
                // value, so the dictionary key is the value's string form rather than the code.
                string loadTypeCode = ((EnumType<ushort>)attr.DataType).GetCodeFromDisplayedValue(loadType);
                string loadTypeId = ((EnumType<ushort>)attr.DataType).GetValueByCode(loadTypeCode).AsString();
                resp.loadTypes.Add(loadTypeId, loadType);
            }

            return resp;
        }

        /// <summary>
        /// Runs the full rescaling handshake; the response starts as successful and is turned false
        /// by the first failing step, after which no further step is attempted.
        /// </summary>
        private UiResponseMessage ApplyScaling(UiRequestMessage request)
        {
            ApplyScalingResponse uiResp = new ApplyScalingResponse(panelId) { scalingSuccessful = true };

            //Rescale cmd = 1 : initialize the drive for downloading mechanicals
            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_INITIALIZE);
            //wait for some time before reading the response.
            object[] resp = ReadRescalingInfo();

            // state remains 0 unless the response has a second element that parses as a 16-bit
            // integer.
            short state = 0;
            if (resp != null && resp.Length > 1)
            {
                // The drive's state is read from element 1 of the returned array; TryParse sets
                // state to 0 when the text does not parse.
                Int16.TryParse(resp[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out state);
            }

            // Only after the drive reports a successful initialize are the scaling values sent,
            // and they are sent in the order fractions, factors, mechanical inputs.
            if (state == ScalingInputConstants._USRRESCALEINFO_INITIALIZE_SUCCESS)
            {
                if (DownloadScalingFractions(request))
                {
                    if (DownloadScalingFactors(request))
                    {
                        if (DownloadMechanicalInputs(request))
                        {
                            //Rescale cmd = 2 : Calculate motion systems params
                            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_EXECUTE_RESCALE);
                            //wait for some time before reading the response.
                            resp = ReadRescalingInfo();
                            // Reset so that a null or too-short second response cannot leave the
                            // earlier initialize result in state and be judged against the
                            // rescaling success code.
                            state = 0;
                            if (resp != null && resp.Length > 1)
                            {
                                Int16.TryParse(resp[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out state);
                            }

                            // Any state other than the rescaling success code, including the 0
                            // left by an unreadable response, counts as failure.
                            if (state != ScalingInputConstants._USRRESCALEINFO_RESCALING_SUCCESS)//Drive not in "STATE_COMPLETED" state
                            {
                                NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Error while executing rescaling in the drive" });
                                uiResp.scalingSuccessful = false;
                            }
                        }
                        else
                        {
                            NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Error while downloading mechanical inputs to the drive" });
                            uiResp.scalingSuccessful = false;
                        }
                    }
                    else
                    {
                        NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Error while downloading scaling factors to the drive" });
                        uiResp.scalingSuccessful = false;
                    }
                }
                else
                {
                    NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Error while downloading scaling fractions to the drive" });
                    uiResp.scalingSuccessful = false;
                }
            }
            else
            {
                NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Failed to initialize drive for rescaling" });
                uiResp.scalingSuccessful = false;
            }

            return uiResp;
        }

        /// <summary>
        /// Execute rescaling command in the drive
        /// </summary>
        void ExecuteRescalingCommand(long usrRescaleCmd)
        {
            // Writes the command value to the register at address "1064"; the boolean result of
            // the download is discarded, so failures show up only through the following info read.
            _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1064", usrRescaleCmd, "PARAM_USRRESCALECMD");
        }

        /// <summary>
        /// Read rescaling info from drive
        /// </summary>
        object[] ReadRescalingInfo()
        {
            // Blocks the calling thread for one second before each read, so a full ApplyScaling
            // run waits at least two seconds.
            System.Threading.Thread.Sleep(1000);
            return _mServo4Modbus.GetOneParameter(_mdrive, _mConnectionId, "1066", "PARAM_USRRESCALEINFO");
        }

        /// <summary>
        /// Download Mechanical params to the drive
        /// </summary>
        /// <param name="request"></param>
        bool DownloadMechanicalInputs(UiRequestMessage request)
        {
            // Starts true and is ANDed with each download result, so all eight inputs are always
            // attempted and the method returns false if any single download failed.
            bool downloadResult = true;
            
            for (ushort i = 0; i < 8; i++)
            {
                // Inputs sit at every second address from the base: for i = 3 the address is base
                // + 6 and the value comes from key DEVICE_MECHVAR4, so keys run DEVICE_MECHVAR1 to
                // DEVICE_MECHVAR8.
                string address = (ScalingInputConstants._MECHANICAL_INPUT_BASE_MB_ADDRESS + (i * 2)).ToString(CultureInfo.InvariantCulture);
                long value = ((ApplyScalingRequest)request).mechanicalInputs["DEVICE_MECHVAR" + (i + 1)];
                string resourceKey = "DEVICE_MECHVAR" + (i + 1);
                downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, address, value, resourceKey);
            }
            return downloadResult;
        }

        /// <summary>
        /// Sends three numerator/denominator pairs for position, speed and ramp, each pair at two
        /// consecutive even addresses; all six are attempted and the result is true only if every
        /// download succeeded.
        /// </summary>
        bool DownloadScalingFactors(UiRequestMessage request)
        {
            bool downloadResult = true;
            long mMotionNormPosNum = 0;
            long mMotionScalSpdNum = 0;
            long mMotionScalRmpNum = 0;
            long mMotionNormPosDen = 0;
            long mMotionScalSpdDen = 0;
            long mMotionScalRmpDen = 0;

            //Norm position denominator
            mMotionNormPosDen = ((ApplyScalingRequest)request).scalingFactors["MOTION_NORMPOSDENOM"];
            // Each denominator is downloaded before its numerator, at the lower address of the
            // pair.
            downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1550", mMotionNormPosDen, "MOTION_NORMPOSDENOM");
            
            //Norm position numerator
            mMotionNormPosNum = ((ApplyScalingRequest)request).scalingFactors["MOTION_NORMPOSNUM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1552", mMotionNormPosNum, "MOTION_NORMPOSNUM");
            
            //Scal speed denominator
            mMotionScalSpdDen = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALSPEEDDENOM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1602", mMotionScalSpdDen, "MOTION_SCALSPEEDDENOM");
            
            //Scal speed numerator
            mMotionScalSpdNum = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALSPEEDNUM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1604", mMotionScalSpdNum, "MOTION_SCALSPEEDNUM");
            
            //Scal ramp denominator
            mMotionScalRmpDen = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALRAMPDENOM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1632", mMotionScalRmpDen, "MOTION_SCALRAMPDENOM");
            
            //Scal ramp numerator
            mMotionScalRmpNum = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALRAMPNUM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1634", mMotionScalRmpNum, "MOTION_SCALRAMPNUM");
            return downloadResult;
        }

        /// <summary>
        /// Parses six fraction values from text and downloads them to the even addresses 1636 to
        /// 1646 in order; later values are still attempted after an earlier parse or download
        /// failure.
        /// </summary>
        bool DownloadScalingFractions(UiRequestMessage request)
        {
            bool downloadResult = true;
            short mMotionUsrApu = 0;
            short mMotionUsrVmf = 0;
            short mMotionUsrAmf = 0;
            short mMotionUsrPmf = 0;
            short mMotionUsrPpu = 0;
            short mMotionUsrVpu = 0;

            // A value that does not parse as a 16-bit integer, including one outside
            // -32768..32767, is not sent and makes the download report failure.
            if (Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRPMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out mMotionUsrPmf))
                downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1636", mMotionUsrPmf, "MOTION_USRPMF");
            else
                downloadResult = false;
            
            // From here on the same parse-then-download pattern repeats, with each address two
            // above the previous one.
            if (Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRPPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out mMotionUsrPpu))
                downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1638", mMotionUsrPpu, "MOTION_USRPPU");
            else
                downloadResult = false;
            
            if (Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRVMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out mMotionUsrVmf))
                downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1640", mMotionUsrVmf, "MOTION_USRVMF");
            else
                downloadResult = false;
            
            if (Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRVPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out mMotionUsrVpu))
                downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1642", mMotionUsrVpu, "MOTION_USRVPU");
            else
                downloadResult = false;
            
            if (Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRAMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out mMotionUsrAmf))
                downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1644", mMotionUsrAmf, "MOTION_USRAMF");
            else
                downloadResult = false;
            
            if (Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRAPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out mMotionUsrApu))
                downloadResult &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1646", mMotionUsrApu, "MOTION_USRAPU");
            else
                downloadResult = false;
            // True only when all six values parsed and every download succeeded.
            return downloadResult;
        }
    }
}

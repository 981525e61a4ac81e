/*
 * Drives the gear-belt mechanics scaling screen by writing scaling data to the servo drive over
 * Modbus, using the helper and devices held in MechanicsBaseBusinessPresenter. InitializePresenter
 * fills those shared fields and subscribes the base-class synchronized-mode handler, which keeps
 * the connection identifier current; ReleasePresenter removes that subscription. ApplyScaling runs
 * a fixed sequence: an initialize command, a status read, the scaling fractions, the scaling
 * factors, the eight mechanical inputs, an execute command and a final status read. The sequence
 * stops at the first failed stage and raises an error event for it. Load types are read from the
 * drive's enum parameter description, and data refresh is delegated to the base class.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using KernelInterfaces.Techno;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;
using Servo4UIMessagesLibrary.UISpecificMessages;
using Servo4CommonUtils;
using Servo4utils;

namespace Servo4SketchViewBusinessPresenters.Scaling.Mechanics
{
    public class GearBelt1BusinessPresenter : MechanicsBaseBusinessPresenter
    {
        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;

            // The Modbus helper and the Drive device must both exist before the connection
            // identifier is requested from them below.
            this._mServo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();
            this._mdrive = ServoUtils.GetDevice(kernel, "Drive");
            this._mSystem = ServoUtils.GetDevice(kernel, "System");

            _mConnectionId = this._mServo4Modbus.getConnectionId(_mdrive);

            // When the synchronized-mode attribute is found, its changes clear or restore
            // _mConnectionId through the base-class handler. When it is not found, the identifier
            // obtained here is kept.
            attribSynchronizedMode = _mSystem.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");

            if (attribSynchronizedMode != null)
                attribSynchronizedMode.ValueChanged += SynchronizedModeValueChanged;

            return true;
        }

        public override bool ReleasePresenter()
        {
            // Detaches the same handler that was attached at initialization. The null check
            // mirrors the one there, so an attribute that was never found is skipped.
            if (attribSynchronizedMode != null)
                attribSynchronizedMode.ValueChanged -= SynchronizedModeValueChanged;

            return true;
        }

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            // Any other request type yields a null response.
            UiResponseMessage response = null;
            if (request is ApplyScalingRequest)
            {
                response = ApplyScaling(request as ApplyScalingRequest);
            }
            else if (request is GetLoadTypeRequest)
            {
                // GetLoadTypes and RefreshDeviceData ignore the request's contents; only its type
                // matters.
                response = GetLoadTypes();
            }
            else if (request is RefreshDeviceDataRequest)
            {
                response = RefreshDeviceData();
            }

            return response;
        }

        private UiResponseMessage GetLoadTypes()
        {
            // The dictionary maps each enum value, as text, to its displayed label. Dictionary.Add
            // throws on a repeated key, so two labels resolving to the same value would end the
            // call with an exception.
            UiResponseMessage response = new GetLoadTypeResponse(panelId) { loadTypes = new Dictionary<string, string>() };
            // The LoadType attribute is looked up afresh on each call, from the DeviceParameters
            // model and the ApplicationInputs configuration. Its data type is cast to an EnumType
            // of ushort, and any other type makes the cast throw.
            IExtendedAttribute attLoadType = ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetModel("DeviceParameters").GetConfiguration("ApplicationInputs").GetAttribute("LoadType");
            IEnumerable<string> displayedValues = ((EnumType<ushort>)attLoadType.DataType).GetDisplayedValues();

            foreach (string displayedValue in displayedValues)
            {
                // Each displayed label is turned back into its code and the code into its value,
                // so the key is the enum's underlying value rendered as a string.
                string code = ((EnumType<ushort>)attLoadType.DataType).GetCodeFromDisplayedValue(displayedValue);
                string value = ((EnumType<ushort>)attLoadType.DataType).GetValueByCode(code).AsString();
                (response as GetLoadTypeResponse).loadTypes.Add(value, displayedValue);
            }
            return response;
        }

        private UiResponseMessage ApplyScaling(UiRequestMessage request)
        {
            //Init responsefor ApplyScaling
            ApplyScalingResponse response = new ApplyScalingResponse(panelId) { scalingSuccessful = true };

            // Step-1: Initialize Rescaling in the drive
            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_INITIALIZE);
            // The status word is read from index 1 of the returned array. A null or one-element
            // array, or text that does not parse as Int16, leaves the value at 0, which is then
            // compared with the initialize-success constant.
            Object[] usrRescaleInfoValue = ReadRescalingInfo();
            Int16 integerUsrRescaleInfoValue = 0;
            if ((usrRescaleInfoValue != null) && (usrRescaleInfoValue.Length > 1))
                Int16.TryParse(usrRescaleInfoValue[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out integerUsrRescaleInfoValue);
            // Each later stage runs only if the previous one succeeded, so a failure stops the
            // sequence at that stage and raises that stage's own error message. Values already
            // written by earlier stages stay in the drive.
            if (integerUsrRescaleInfoValue == ScalingInputConstants._USRRESCALEINFO_INITIALIZE_SUCCESS)
            {
                // Step-2: Download the scaling fractions
                if (DownloadScalingFractions(request))
                {
                    // Step-3: Download the scaling factors
                    if (DownloadScalingFactors(request))
                    {
                        // Step-4: Download the mechanical Inputs
                        if (DownloadMechanicalInputs(request))
                        {
                            // All the parameters are succesfully downloaded to drive... proceed to next step
                            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_EXECUTE_RESCALE);
                            // The second status read uses the same index-1 rule.
                            // integerUsrRescaleInfoValue is reset first so the initialize result
                            // cannot carry over when this reply is missing.
                            Object[] scaleDriveValue = ReadRescalingInfo();
                            integerUsrRescaleInfoValue = 0;
                            if ((scaleDriveValue != null) && (scaleDriveValue.Length > 1))
                                Int16.TryParse(scaleDriveValue[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out integerUsrRescaleInfoValue);
                            if (integerUsrRescaleInfoValue != ScalingInputConstants._USRRESCALEINFO_RESCALING_SUCCESS)
                            {
                                // All error events use the same code text and differ only in their
                                // message, which names the failed stage.
                                NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Error while executing rescaling in the drive" });
                                response.scalingSuccessful = false;
                            }
                            else
                            {
                                // Rescaling is successfully done in the drive...no further processing needed
                            }
                        }
                        else
                        {
                            NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Error while downloading mechanical inputs to the drive" });
                            response.scalingSuccessful = false;
                        }
                    }
                    else
                    {
                        NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Error while downloading scaling factors to the drive" });
                        response.scalingSuccessful = false;
                    }
                }
                else
                {
                    NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Error while downloading scaling fractions to the drive" });
                    response.scalingSuccessful = false;
                }
            }
            else
            {
                NotifyHMIEventOccured(new ShowErrorEventMessage(panelId) { errorCode = "0x00", errorText = "Failed to initialize drive for rescaling" });
                response.scalingSuccessful = false;
            }

            return response;
        }

        private void ExecuteRescalingCommand(long usrRescaleCmd)
        {
            // The command word goes to address 1064. ApplyScaling sends it twice, first with the
            // initialize command and later with the execute-rescale command.
            this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1064", usrRescaleCmd, "PARAM_USRRESCALECMD");
        }

        private Object[] ReadRescalingInfo()
        {
            // Blocks the calling thread for one second before reading address 1066, so a fully
            // successful ApplyScaling spends at least two seconds in these waits.
            Thread.Sleep(1000);
            return this._mServo4Modbus.GetOneParameter(this._mdrive, this._mConnectionId, "1066", "PARAM_USRRESCALEINFO");
        }

        private Boolean DownloadMechanicalInputs(UiRequestMessage  request)
        {
            //computation of address
            bool result = true;
            // Writes eight values at addresses two apart, starting at the mechanical-input base:
            // for i = 3 the address is base + 6 and the key is DEVICE_MECHVAR4. The &= keeps
            // writing after a failed write, so all eight are attempted and the result is false if
            // any one failed.
            for (UInt16 i = 0; i < 8; i++)
            {
                string address = (ScalingInputConstants._MECHANICAL_INPUT_BASE_MB_ADDRESS + i * 2).ToString(CultureInfo.InvariantCulture);
                //Gets the value to be downloaded
                long mechanicalInputValue = ((request as ApplyScalingRequest).mechanicalInputs)["DEVICE_MECHVAR" + (i + 1)];
                string parameterName = "DEVICE_MECHVAR" + (i + 1);
                
                result &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, address, mechanicalInputValue, parameterName);
            }                
            return result;
        }
     
        private bool DownloadScalingFactors(UiRequestMessage  request)
        {
            // Six factors are written in a fixed order, each pair denominator before numerator, at
            // addresses 1550/1552, 1602/1604 and 1632/1634. The &= lets every write run and
            // reports false if any one failed.
            bool retVal = true;
            long motionNormalizedPosDenominator = 0;
            long motionNormalizedPosNumerator = 0;
            long motionscalingSpeedDenominator = 0;
            long motionscalingSpeedNumerator = 0;
            long motionscalingRampDenominator = 0;
            long motionscalingRampNumerator = 0;

            //it is getting the value from the screen
            motionNormalizedPosDenominator = ((request as ApplyScalingRequest).scalingFactors)["MOTION_NORMPOSDENOM"];
            //its is calling the function to set the parameter in the drive
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1550", motionNormalizedPosDenominator, "MOTION_NORMPOSDENOM");

            //it is getting the value from the screen
            motionNormalizedPosNumerator = ((request as ApplyScalingRequest).scalingFactors)["MOTION_NORMPOSNUM"];
            //its is calling the function to set the parameter in the drive
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1552", motionNormalizedPosNumerator, "MOTION_NORMPOSNUM");

            //it is getting the value from the screen
             motionscalingSpeedDenominator = ((request as ApplyScalingRequest).scalingFactors)["MOTION_SCALSPEEDDENOM"];
             //its is calling the function to set the parameter in the drive
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1602", motionscalingSpeedDenominator, "MOTION_SCALSPEEDDENOM");

            //it is getting the value from the screen
             motionscalingSpeedNumerator = ((request as ApplyScalingRequest).scalingFactors)["MOTION_SCALSPEEDNUM"];
             //its is calling the function to set the parameter in the drive
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1604", motionscalingSpeedNumerator, "MOTION_SCALSPEEDNUM");

            //it is getting the value from the screen
             motionscalingRampDenominator = ((request as ApplyScalingRequest).scalingFactors)["MOTION_SCALRAMPDENOM"];
             //its is calling the function to set the parameter in the drive
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1632", motionscalingRampDenominator, "MOTION_SCALRAMPDENOM");

            //it is getting the value from the screen
            motionscalingRampNumerator = ((request as ApplyScalingRequest).scalingFactors)["MOTION_SCALRAMPNUM"];
            //its is calling the function to set the parameter in the drive
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1634", motionscalingRampNumerator, "MOTION_SCALRAMPNUM");

            return retVal;
        }

        private bool DownloadScalingFractions(UiRequestMessage request)
        {
            // Fractions arrive as strings and are parsed to Int16. Non-numeric text, or a number
            // outside -32768..32767 such as "40000", stops the download and returns false before
            // that value is written.
            bool retVal = true;
            //1636 MOTION_USRPMF
            Int16 motionUserPMF = 0;
            //1638 MOTION_USRPPU
            Int16 motionUserPPU = 0;  
            //1640 MOTION_USRVMF
            Int16 motionUserVMF = 0;
            //1642 MOTION_USRVPU
            Int16 motionUserVPU = 0;
            //1644 MOTION_USRAMF
            Int16 motionUserAMF = 0;
            //1646 MOTION_USRAPU
            Int16 motionUserAPU = 0;


            //position scale fraction
            if (!Int16.TryParse(((request as ApplyScalingRequest).scalingFractions)["MOTION_USRPMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out motionUserPMF)) return false;
            // Each fraction is parsed just before its own write. When a later one fails to parse,
            // the earlier ones have already been sent to the drive: for example, MOTION_USRPMF and
            // MOTION_USRPPU when MOTION_USRVMF is rejected. A failed write, unlike a parse
            // failure, does not stop the remaining writes.
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1636", motionUserPMF, "MOTION_USRPMF");

            //position scale unit
            if (!Int16.TryParse(((request as ApplyScalingRequest).scalingFractions)["MOTION_USRPPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out motionUserPPU)) return false;
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1638", motionUserPPU, "MOTION_USRPPU");

            //speed scale fraction
            if (!Int16.TryParse(((request as ApplyScalingRequest).scalingFractions)["MOTION_USRVMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out motionUserVMF)) return false;
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1640", motionUserVMF, "MOTION_USRVMF");

            //speed scale unit
            if (!Int16.TryParse(((request as ApplyScalingRequest).scalingFractions)["MOTION_USRVPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out motionUserVPU)) return false;
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1642", motionUserVPU, "MOTION_USRVPU");

            //acceleration scale fraction  user accel
            if (!Int16.TryParse(((request as ApplyScalingRequest).scalingFractions)["MOTION_USRAMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out motionUserAMF)) return false;
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1644", motionUserAMF, "MOTION_USRAMF");

            //acceleration scale unit user accel
            if (!Int16.TryParse(((request as ApplyScalingRequest).scalingFractions)["MOTION_USRAPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out motionUserAPU)) return false;
            retVal &= this._mServo4Modbus.DownloadOneParameter(this._mdrive, this._mConnectionId, "1646", motionUserAPU, "MOTION_USRAPU");

            // True only when all six values parsed and every write reported success.
            return retVal;
        }
    }
}

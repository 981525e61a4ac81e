/*
 * Applies a user scaling to a linear-motor drive over Modbus and also answers device-refresh
 * requests. InitializePresenter resolves the drive and system devices, creates the Modbus helper,
 * takes the drive's connection id and subscribes to the system's Synchronized attribute.
 * ReleasePresenter removes that subscription. An apply request runs a fixed handshake with the
 * drive. First it writes the initialize command to register 1064 and waits, then reads register
 * 1066. Next it writes the scaling fractions, the scaling factors and eight mechanical inputs,
 * then the execute command, and reads 1066 again. Each stage runs only if the previous one
 * succeeded, and the first failure raises one error event and marks the response unsuccessful.
 */
using System;
using System.Globalization;
using System.Threading;
using KernelInterfaces.Techno;
using Servo4UIMessagesLibrary.UISpecificMessages;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;
using Servo4CommonUtils;
using RENLAVO.Servo4Modbus;
using ParametersManager.Valorizations.Attributes;

namespace Servo4SketchViewBusinessPresenters.Scaling.Mechanics
{
    public class LinearMotorBusinessPresenter : MechanicsBaseBusinessPresenter
    {
        /* ---------------------------------------------------------------------
        // Methods
        // ---------------------------------------------------------------------
        */
        public override bool InitializePresenter(string panelId)
        {
            // The panel id is stored first because every response and error event built later is
            // tagged with it.
            this.panelId = panelId;

            this._mServo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();
            this._mdrive = Servo4utils.ServoUtils.GetDevice(this.kernel, "Drive");
            this._mSystem = Servo4utils.ServoUtils.GetDevice(this.kernel, "System");
            // The connection id is derived from the drive device, so the drive must be resolved
            // before this call. Every later read and write reuses this same device and id.
            this._mConnectionId = _mServo4Modbus.getConnectionId(_mdrive);

            // The path addresses the Synchronized applicative state on the system device. When no
            // such attribute exists, initialization still returns true and the presenter simply
            // receives no change notifications.
            this.attribSynchronizedMode = this._mSystem.ExtraDataParametersManager.GetAttribute(
                "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            if (this.attribSynchronizedMode != null)
            {
                // Register for modifications of Synchronized gate-slot signal
                this.attribSynchronizedMode.ValueChanged += new IAttributeValueChangedHandler(this.SynchronizedModeValueChanged);
            }
            // Initialization reports success unconditionally; a missing Synchronized attribute is
            // not treated as an error.
            return true;
        }

        public override bool ReleasePresenter()
        {
            if (this.attribSynchronizedMode != null)
            {
                // A freshly built delegate removes the one added in InitializePresenter because
                // delegates with the same target and method compare equal. If nothing was
                // subscribed, the removal has no effect.
                this.attribSynchronizedMode.ValueChanged -= new IAttributeValueChangedHandler(this.SynchronizedModeValueChanged);
            }
            return true;
        }

        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            // Request types other than the two handled here fall through, so the method returns
            // null and callers must accept a null response.
            UiResponseMessage response = null;
            if (request is ApplyScalingRequest)
            {
                // Only ApplyScalingRequest instances reach ApplyScaling, which is why the helpers
                // below can cast the request to that type.
                response = ApplyScaling(request);
            }
            else if (request is RefreshDeviceDataRequest)
            {
                response = RefreshDeviceData();
            }
            return response;
        }


        private UiResponseMessage ApplyScaling(UiRequestMessage request)
        {

            // The response starts as successful and each failure branch below clears the flag. A
            // failed apply therefore raises exactly one error event, and the returned response is
            // never null.
            ApplyScalingResponse response = new ApplyScalingResponse(this.panelId)
            {
                scalingSuccessful = true
            }; //Return

            // Step 1: Initialize drive for rescaling usrRescaleCmd = 1
            // Send $1064 = 1
            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_INITIALIZE);

            // Wait and read PARAM_USRRESCALEINFO: $1066
            object[] datas = ReadRescalingInfo();
            // A null reply, a reply with fewer than two elements, or a second element that does
            // not parse as a 16-bit integer all leave result at 0. That 0 is then compared against
            // the expected status like any real drive answer.
            short result = 0;
            if ( datas != null && datas.Length > 1)
                short.TryParse(datas[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);

            // Check drive response for PARAM_USRRESCALEINFO
            //If drive result = 4 (MODBUS_RESULT_USR_RESCALE_READY – Ready to compute new values after USRRESCALECMD = 1)
            if (result == ScalingInputConstants._USRRESCALEINFO_INITIALIZE_SUCCESS)
            {
                // Then download user inputs: PARAM_USRPMF $1636, PARAM_USRPPU $1638, PARAM_USRVMF $1640,
                // PARAM_USRVPU $1642, PARAM_USRAMF $1644, PARAM_USRAPU $1646

                if (DownloadScalingFractions(request))
                {

                    //	Then download scaling factors:
                    //	MOTION_NORMPOSDENOM $1550, MOTION_NORMPOSNUM $1552, MOTION_SCALSPEEDDENOM $1602,
                    //	MOTION_SCALSPEEDNUM $1604,	MOTION_SCALRAMPDENOM $1632, MOTION_SCALRAMPNUM $1634
                    if (DownloadScalingFactors(request))
                    {
                        // Then download mechanical inputs : DEVICE_MECHVAR1…8 $1358 … $1372
                        if (DownloadMechanicalInputs(request))
                        {
                            // Step 2: Execute rescaling
                            // Send $1064 = 2
                            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_EXECUTE_RESCALE);

                            // Wait and read PARAM_USRRESCALEINFO: $1066
                            datas = ReadRescalingInfo();
                            // result is reset because the TryParse below is skipped when the read
                            // returns too little, and the value left from the initialize check
                            // must not be reused.
                            result = 0;
                            if (datas != null && datas.Length > 1)
                                short.TryParse(datas[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result);

                            // Check drive response for PARAM_USRRESCALEINFO
                            if (result != ScalingInputConstants._USRRESCALEINFO_RESCALING_SUCCESS)
                            {
                                // The execute stage is judged only by the status read back from
                                // register 1066; none of the parameters written earlier are read
                                // back for verification.
                                NotifyHMIEventOccured(
                                    new ShowErrorEventMessage(this.panelId)
                                    {
                                        errorCode = "0x00",
                                        errorText = "Error while executing rescaling in the drive"
                                    });
                                response.scalingSuccessful = false;
                            }
                        }
                        else //Failed to download mechanical inputs
                        {
                            NotifyHMIEventOccured(
                                new ShowErrorEventMessage(this.panelId)
                                {
                                    errorCode = "0x00",
                                    errorText = "Error while downloading mechanical inputs to the drive"
                                });
                            response.scalingSuccessful = false;
                        }
                    }
                    else//Failed to download scaling factors
                    {
                        NotifyHMIEventOccured(
                            new ShowErrorEventMessage(this.panelId)
                            {
                                errorCode = "0x00",
                                errorText = "Error while downloading scaling factors to the drive"
                            });
                        response.scalingSuccessful = false;
                    }
                }
                else//Failed to download scaling fractions
                {
                    NotifyHMIEventOccured(
                        new ShowErrorEventMessage(this.panelId)
                        {
                            errorCode = "0x00",
                            errorText = "Error while downloading scaling fractions to the drive"
                        });
                    response.scalingSuccessful = false;
                }
            }
            else//Failed to initialize drive for rescaling
            {
                NotifyHMIEventOccured(
                    new ShowErrorEventMessage(this.panelId)
                    {
                        errorCode = "0x00",
                        errorText = "Failed to initialize drive for rescaling"
                    });
                response.scalingSuccessful = false;
            }
            return response;
        }
        /// <summary>
        /// The write's own result is discarded; whether the command took effect is judged only from
        /// the status read that follows it.
        /// </summary>
        private void ExecuteRescalingCommand(long usrRescaleCmd)
        {
            _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1064", usrRescaleCmd, "PARAM_USRRESCALECMD");
        }

        private object[] ReadRescalingInfo()
        {
            // The fixed one-second pause gives the drive time to act on the preceding command
            // before its status is read. It blocks the calling thread, so a full apply spends at
            // least two seconds here.
            Thread.Sleep(1000);
            return _mServo4Modbus.GetOneParameter(this._mdrive, _mConnectionId, "1066", "PARAM_USRRESCALEINFO");
        }

        private bool DownloadMechanicalInputs(UiRequestMessage request)
        {
            bool downloadResult = true;
            for (UInt16 i = 0; i < 8; i++)
            {
                // Each mechanical input takes two register addresses, so the address steps by 2.
                // If the base is 1358, as the caller's comment states, i = 0 writes
                // DEVICE_MECHVAR1 to 1358, i = 3 writes DEVICE_MECHVAR4 to 1364, and i = 7 writes
                // DEVICE_MECHVAR8 to 1372.
                string registerAddress = (ScalingInputConstants._MECHANICAL_INPUT_BASE_MB_ADDRESS + i * 2).ToString(CultureInfo.InvariantCulture);
                // The dictionary key is built from the same one-based index as the register name,
                // so the request must carry entries DEVICE_MECHVAR1 through DEVICE_MECHVAR8.
                long parameterValue = ((ApplyScalingRequest)request).mechanicalInputs["DEVICE_MECHVAR" + (i + 1)];
                string registerName = "DEVICE_MECHVAR" + (i + 1);
                // &= evaluates its right side even after an earlier failure, so all eight inputs
                // are always attempted and any single failed write makes the method return false.
                downloadResult &= _mServo4Modbus.DownloadOneParameter(
                    _mdrive,
                    _mConnectionId,
                    registerAddress,
                    parameterValue,
                    registerName);
            }
            return downloadResult;
        }
        private bool DownloadScalingFactors(UiRequestMessage request)
        {
            // The values are written as denominator-then-numerator pairs for position, speed and
            // ramp. Because &= does not short-circuit, a failed write never stops the remaining
            // ones; it only turns the final result false.
            bool downloadResult = true;
            long normPosNum = 0;
            long scalSpeedNum = 0;
            long scalRampNum = 0;
            long normPosdenom = 0;
            long scalSpeedDenom = 0;
            long scalRampDenom = 0;
            // The request's scalingFactors must hold all six MOTION_ keys used below.
            normPosdenom = ((ApplyScalingRequest)request).scalingFactors["MOTION_NORMPOSDENOM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1550", normPosdenom, "MOTION_NORMPOSDENOM");
            normPosNum = ((ApplyScalingRequest)request).scalingFactors["MOTION_NORMPOSNUM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1552", normPosNum, "MOTION_NORMPOSNUM");
            scalSpeedDenom = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALSPEEDDENOM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1602", scalSpeedDenom, "MOTION_SCALSPEEDDENOM");
            scalSpeedNum = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALSPEEDNUM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1604", scalSpeedNum, "MOTION_SCALSPEEDNUM");
            scalRampDenom = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALRAMPDENOM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1632", scalRampDenom, "MOTION_SCALRAMPDENOM");
            scalRampNum = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALRAMPNUM"];
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1634", scalRampNum, "MOTION_SCALRAMPNUM");
            return downloadResult;
        }
        private bool DownloadScalingFractions(UiRequestMessage request)
        {
            // The fractions arrive as strings and are sent as Int16. Empty, non-numeric or
            // out-of-range text such as "40000" fails TryParse and stops the download with a
            // false result.
            bool downloadResult = true;
            Int16 usrpmf = 0;
            Int16 usrvmf = 0;
            Int16 usramf = 0;
            Int16 usrppu = 0;
            Int16 usrvpu = 0;
            Int16 usrapu = 0;
            // Fractions parsed before a failing one have already been written to the drive, so a
            // false result can leave the drive holding a partial set of new fractions.
            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRPMF"],
                NumberStyles.Integer, CultureInfo.InvariantCulture, out usrpmf)) return false;
            // A failed write, unlike a failed parse, is only recorded, and the next fraction is
            // still parsed and sent.
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1636", usrpmf, "MOTION_USRPMF");
            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRPPU"],
                NumberStyles.Integer, CultureInfo.InvariantCulture, out usrppu)) return false;
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1638", usrppu, "MOTION_USRPPU");
            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRVMF"],
                NumberStyles.Integer, CultureInfo.InvariantCulture, out usrvmf)) return false;
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1640", usrvmf, "MOTION_USRVMF");
            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRVPU"],
                NumberStyles.Integer, CultureInfo.InvariantCulture, out usrvpu)) return false;
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1642", usrvpu, "MOTION_USRVPU");
            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRAMF"],
                NumberStyles.Integer, CultureInfo.InvariantCulture, out usramf)) return false;
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1644", usramf, "MOTION_USRAMF");
            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRAPU"],
                NumberStyles.Integer, CultureInfo.InvariantCulture, out usrapu)) return false;
            downloadResult &= _mServo4Modbus.DownloadOneParameter(this._mdrive, _mConnectionId, "1646", usrapu, "MOTION_USRAPU");
            // The result is true only when all six parses succeeded and all six writes reported
            // success.
            return downloadResult;
        }
    }
}

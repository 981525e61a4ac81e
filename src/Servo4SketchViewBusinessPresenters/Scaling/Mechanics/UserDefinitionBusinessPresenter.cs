/*
 * Handles scaling-panel requests for a user-defined mechanics view. It runs an initialize,
 * download and execute rescale handshake with the drive device, and the downloads are driven by
 * the dictionaries carried in the request. InitializePresenter must run before any request,
 * because it sets up the Modbus helper, the Drive and System devices, the connection id, and the
 * Synchronized-mode subscription that ReleasePresenter removes. ApplyScaling writes the initialize
 * command and checks element 1 of the drive's info reply. It then downloads fractions, a fixed set
 * of factors and the mechanical inputs in that order, and writes the execute command only when all
 * three succeed. Fractions and mechanical inputs are sent for whatever keys the request holds,
 * with each address looked up in ScalingFractionsAddressMap or MechnaicalInputsAddressMap.
 */
using System;
using KernelInterfaces;
using System.Threading;
using KernelInterfaces.Techno;
using System.Globalization;
using KernelInterfaces;
using ParametersManager.Descriptors;
using RENLAVO.Servo4Modbus;
using Servo4UIMessagesLibrary;
using Servo4UIMessagesLibrary.ScalingSpecificMessages;
using Servo4UIMessagesLibrary.UISpecificMessages;
using Servo4CommonUtils;
using ParametersManager.Valorizations.Attributes;
using Servo4utils;

namespace Servo4SketchViewBusinessPresenters.Scaling.Mechanics
{
    /// <summary>
    /// Relies on inherited members for panelId, kernel, the device and connection fields, the
    /// synchronized-mode handler, RefreshDeviceData and event raising.
    /// </summary>
    public class UserDefinitionBusinessPresenter : MechanicsBaseBusinessPresenter
    {
        #region IUiBusinessPresenter

        /// <summary>
        /// Initializes the instance of the UserDefinitionBusinessPresenter.
        /// </summary>
        /// <param name="panelId"></param>
        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;
            _mServo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();
            _mdrive = ServoUtils.GetDevice(kernel, "Drive");
            _mSystem = ServoUtils.GetDevice(kernel, "System");
            _mConnectionId = _mServo4Modbus.getConnectionId(_mdrive);

            // A null attribute leaves the presenter unsubscribed, and ReleasePresenter checks for
            // the same null.
            attribSynchronizedMode = _mSystem.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            if (attribSynchronizedMode != null)
            {
                attribSynchronizedMode.ValueChanged += new IAttributeValueChangedHandler(SynchronizedModeValueChanged);
            }
            return true;
        }

        /// <summary>
        /// Relase operation – when the view is deselected. 
        /// </summary>
        public override bool ReleasePresenter()
        {
            if (attribSynchronizedMode != null)
            {
                // Removing a new delegate over the same target and method detaches the handler
                // attached in InitializePresenter.
                attribSynchronizedMode.ValueChanged -= new IAttributeValueChangedHandler(SynchronizedModeValueChanged);
            }
            return true;
        }

        /// <summary>
        /// Only two request types are handled here, and anything else gets a null response.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage retVal = null;
            if (request is ApplyScalingRequest)
            {
                retVal = ApplyScaling(request);
            }
            else if (request is RefreshDeviceDataRequest)
            {
                retVal = RefreshDeviceData();
            }
            return retVal;
        }

        #endregion


        private UiResponseMessage ApplyScaling(UiRequestMessage request)
        {
            ApplyScalingResponse responsemessage = new ApplyScalingResponse(panelId)
            {
                scalingSuccessful = true
            };

            /* Execute the rescaling command */
            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_INITIALIZE);
            
            // Stays 0 when the reply is null, too short, or not an Int16, so initialization then
            // counts as failed unless the success constant is itself matched.
            short rescaleInfoResultSignal = 0;
            object[] rescalingInfo = ReadRescalingInfo();
            if (rescalingInfo != null && rescalingInfo.Length > 1)
            {
                Int16.TryParse(rescalingInfo[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out rescaleInfoResultSignal);
            }
            if (rescaleInfoResultSignal == ScalingInputConstants._USRRESCALEINFO_INITIALIZE_SUCCESS)
            {
                /* Download the fractions and scaling factors */
                if (DownloadScalingFractions((ApplyScalingRequest)request) == true)
                {
                    if (DownloadScalingFactors((ApplyScalingRequest)request) == true)
                    {
                        /* Download MECHVAR paramters*/
                        if (DownloadMechanicalInputs((ApplyScalingRequest)request) == true)
                        {
                            /* Execute rescaling in the drive */
                            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_EXECUTE_RESCALE);

                            // Cleared so the initialize signal is not reused if the second reply
                            // is missing or unparsable.
                            rescaleInfoResultSignal = 0;
                            object[] rescalingResult = ReadRescalingInfo();

                            if (rescalingResult != null && rescalingResult.Length > 1)
                            {
                                Int16.TryParse(rescalingResult[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out rescaleInfoResultSignal);
                            }


                            // Anything but the rescaling-success constant, including a 0 from a
                            // failed read, is reported as an execution error.
                            if (rescaleInfoResultSignal != ScalingInputConstants._USRRESCALEINFO_RESCALING_SUCCESS)
                            {
                                NotifyHMIEventOccured(new UiEventMessage[]
                                                        {
                                                            new ShowErrorEventMessage(panelId)
                                                            {
                                                                errorCode="0x00",
                                                                errorText="Error while executing rescaling in the drive"
                                                            }
                                                        });
                                responsemessage.scalingSuccessful = false;
                            }
                        }
                        else
                        {
                            /* Downloading MECHVAR parameters failed */
                            NotifyHMIEventOccured(new UiEventMessage[]
                                                    {
                                                        new ShowErrorEventMessage(panelId)
                                                        {
                                                            errorCode="0x00",
                                                            errorText="Error while downloading mechanical inputs to the drive"
                                                        }
                                                    });
                            responsemessage.scalingSuccessful = false;
                        }
                    }
                    else
                    {
                        /* Downloading scaling factors failed */
                        NotifyHMIEventOccured(new UiEventMessage[]
                                                {
                                                    new ShowErrorEventMessage(panelId)
                                                    {
                                                        errorCode="0x00",
                                                        errorText="Error while downloading scaling factors to the drive"
                                                    }
                                                });
                        responsemessage.scalingSuccessful = false;
                    }
                }
                else
                {
                    /* Downloading scaling fractions failed */
                    NotifyHMIEventOccured(new UiEventMessage[]
                                            {
                                                new ShowErrorEventMessage(panelId)
                                                {
                                                    errorCode="0x00",
                                                    errorText="Error while downloading scaling fractions to the drive"
                                                }
                                            });
                    responsemessage.scalingSuccessful = false;
                }
            }
            else
            {
                /* Rescaling failed*/
                NotifyHMIEventOccured(new UiEventMessage[]
                                        {
                                            new ShowErrorEventMessage(panelId)
                                            {
                                                errorCode="0x00",
                                                errorText="Failed to initialize drive for rescaling"
                                            }
                                        });
                responsemessage.scalingSuccessful = false;
            }
            
            return responsemessage;
        }

        /// <summary>
        /// The command write's return value is ignored, and its effect is judged only by the info
        /// read that follows.
        /// </summary>
        private void ExecuteRescalingCommand(long usrRescaleCmd)
        {
            /* Write rescaling command */
            _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1064", usrRescaleCmd,
                                                    "PARAM_USRRESCALECMD");
        }

        /// <summary>
        /// Sends each entry of scalingFractions in dictionary enumeration order, using the address
        /// mapped to its key. A null request or a null dictionary returns false without writing
        /// anything.
        /// </summary>
        private bool DownloadScalingFractions(ApplyScalingRequest request)
        {
            ushort value = 0;
            bool success = true;
            bool ok = false;
            // A new address map is built on each call. A key that is absent from
            // FractionsAddressMap throws KeyNotFoundException.
            ScalingFractionsAddressMap scalingFractionsAddressMap = new ScalingFractionsAddressMap();
            if(request != null && request.scalingFractions != null )
            {
                foreach (var item in request.scalingFractions)
                {
                    if (!String.IsNullOrEmpty(item.Value))
                    {
                        // NumberStyles.None accepts digits only. For example, "12" and "65535"
                        // parse, while "+12", "-1", " 12" and "65536" fail.
                        ok = UInt16.TryParse(item.Value, NumberStyles.None, CultureInfo.InvariantCulture, out value);
                        // A value that fails to parse makes success false and stops at once.
                        if(ok)
                        {
                            // A failed write clears success but does not break the loop, so later
                            // fractions are still sent.
                            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                                    scalingFractionsAddressMap.FractionsAddressMap[item.Key],
                                                                    value, item.Key);
                        }
                        else
                        {
                            success = false;
                            break;
                        }
                    }
                    else
                    {
                        // An empty or null value also ends the loop, and fractions written before
                        // it remain on the drive.
                        success = false;
                        break;
                    }
                }

            }
            else
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Unlike the other two downloads, the request and its dictionary are not null-checked
        /// here, and each of the six keys must be present or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private bool DownloadScalingFactors(ApplyScalingRequest request)
        {
            bool success = true;

            long posnum = 0;
            long speednum = 0;
            long ramnum = 0;
            long posden = 0;
            long speedden = 0;
            long ramden = 0;

            // Pairs are written in a fixed order (position, speed, ramp), each with the
            // denominator before the numerator, whatever the result of earlier writes.
            posden = request.scalingFactors["MOTION_NORMPOSDENOM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1550",
                                                           posden, "MOTION_NORMPOSDENOM");

 
            posnum = request.scalingFactors["MOTION_NORMPOSNUM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1552",
                                                           posnum, "MOTION_NORMPOSNUM");


  
            speedden = request.scalingFactors["MOTION_SCALSPEEDDENOM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1602",
                                                           speedden, "MOTION_SCALSPEEDDENOM");

            speednum = request.scalingFactors["MOTION_SCALSPEEDNUM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1604",
                                                           speednum, "MOTION_SCALSPEEDNUM");

        
            ramden = request.scalingFactors["MOTION_SCALRAMPDENOM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1632",
                                                           ramden, "MOTION_SCALRAMPDENOM");

            ramnum = request.scalingFactors["MOTION_SCALRAMPNUM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1634",
                                                           ramnum, "MOTION_SCALRAMPNUM");

       


            
            // True only if all six writes returned true.
            return success;
        }

        /// <summary>
        /// Writes every entry of mechanicalInputs, taking its address from the map value converted
        /// to an invariant-culture string. An empty dictionary returns true with no writes, and a
        /// null one returns false.
        /// </summary>
        private bool DownloadMechanicalInputs(ApplyScalingRequest request)
        {
            bool success = true;
            MechnaicalInputsAddressMap mechnaicalInputsAddressMap = new MechnaicalInputsAddressMap();
            if (request != null && request.mechanicalInputs != null)
            {
                foreach (var item in request.mechanicalInputs)
                {
                    // A key missing from MechanicalInputsAddressMap throws KeyNotFoundException. A
                    // failed write only clears success and does not stop the loop.
                    success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                            mechnaicalInputsAddressMap.MechanicalInputsAddressMap[item.Key].ToString(CultureInfo.InvariantCulture), item.Value, item.Key);
                }

            }
            else
            {
                success = false;
            }
            return success;
        }

        private object[] ReadRescalingInfo()
        {
            // Blocks the caller for one second before every read, so each status read lags its
            // command write by at least that long.
            Thread.Sleep(1000);
            /* Read rescaling info */
            return _mServo4Modbus.GetOneParameter(_mdrive, _mConnectionId, "1066", "PARAM_USRRESCALEINFO");
        }

        /// <summary>
        /// Wraps the message in a single ShowErrorEventMessage for this panel, with error code
        /// "0x0", and raises it through NotifyHMIEventOccured.
        /// </summary>
        private void NotifyError(string errorMessage)
        {
            UiEventMessage[] notifications = new UiEventMessage[]
            {
                new ShowErrorEventMessage(panelId)
                {
                    errorCode = "0x0",
                    errorText = errorMessage
                }
            };
            NotifyHMIEventOccured(notifications);
        }


    }
}

/*
 * Handles scaling-panel requests for a spindle-axis view: it writes scaling values from an
 * ApplyScalingRequest to the drive device and runs a two-phase rescale handshake with it.
 * InitializePresenter must run first, because it creates the Modbus helper, finds the Drive and
 * System devices and the connection id that every later read and write uses, and subscribes to the
 * Synchronized-mode attribute that ReleasePresenter unsubscribes from. TreatCurrentRequest routes
 * each request by its type. ApplyScaling writes an initialize command and checks the drive's info
 * reply. It then downloads fractions, factors and eight mechanical inputs in that order, and only
 * when all three succeed does it write the execute command and check the reply again. Each failing
 * stage raises one error event for the panel and marks the response unsuccessful.
 */
using System;
using System.Collections.Generic;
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
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using Servo4utils;
using Linker;

namespace Servo4SketchViewBusinessPresenters.Scaling.Mechanics
{
    /// <summary>
    /// Uses panelId, kernel, the device and connection fields, SynchronizedModeValueChanged,
    /// RefreshDeviceData and NotifyHMIEventOccured without declaring them, so they come from the
    /// inherited presenter types.
    /// </summary>
    public class SpindleAxisBusinessPresenter : MechanicsBaseBusinessPresenter
    {
        #region IUiBusinessPresenter

        /// <summary>
        /// Initializes the instance of the SpindleAxisBusinessPresenter.
        /// </summary>
        /// <param name="panelId"></param>
        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;
            // Each initialization makes a new Modbus helper, and every drive read and write in
            // this class goes through it.
            _mServo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();
            _mdrive = ServoUtils.GetDevice(kernel, "Drive");
            _mSystem = ServoUtils.GetDevice(kernel, "System");
            // The connection id is fetched once here and reused by every later download and read,
            // so requests handled before initialization have no connection to use.
            _mConnectionId = _mServo4Modbus.getConnectionId(_mdrive);
            // The attribute is looked up by path on the System device's extra-data parameters. If
            // the lookup gives null, no handler is attached, and ReleasePresenter skips the
            // removal.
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
                // A freshly built delegate still detaches the handler added in
                // InitializePresenter, because delegate equality compares the target and the
                // method, not the instance.
                attribSynchronizedMode.ValueChanged -= new IAttributeValueChangedHandler(SynchronizedModeValueChanged);
            }
            return true;
        }

        /// <summary>
        /// Requests are tested by type in this order. Any other request type gets a null response.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            UiResponseMessage retVal = null;
            if (request is ApplyScalingRequest)
            {
                retVal = ApplyScaling(request);
            }
            else if (request is GetLoadTypeRequest)
            {
                retVal = GetLoadTypes();
            }
            else if (request is RefreshDeviceDataRequest)
            {
                retVal = RefreshDeviceData();
            }

            return retVal;
        }

        #endregion

        /// <summary>
        /// Builds a map from each load type's stored value string to its displayed label, so the
        /// panel can show labels and send values back.
        /// </summary>
        private UiResponseMessage GetLoadTypes()
        {
            UiResponseMessage response = new GetLoadTypeResponse(panelId);
            ((GetLoadTypeResponse)response).loadTypes = new Dictionary<string,string>();
            // The Drive device is looked up again here instead of using _mdrive. The attribute's
            // DataType must be EnumType<ushort>, or the casts below throw InvalidCastException.
            IExtendedAttribute loadTypeIdentifier = ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetModel("DeviceParameters").GetConfiguration("ApplicationInputs").GetAttribute("LoadType");

            IEnumerable<string> loadTypes = ((EnumType<ushort>)loadTypeIdentifier.DataType).GetDisplayedValues();

            // Each displayed label is turned into its code, and the code into its value. For
            // example, a label whose code maps to value 3 is added as the entry "3" to label.
            foreach (string item in loadTypes)
            {
                string code = ((EnumType<ushort>)loadTypeIdentifier.DataType).GetCodeFromDisplayedValue(item);
                string loadTypeValue = ((EnumType<ushort>)loadTypeIdentifier.DataType).GetValueByCode(code).AsString();
                ((GetLoadTypeResponse)response).loadTypes.Add(loadTypeValue, item);
            }
            return response;
        }
        
        private UiResponseMessage ApplyScaling(UiRequestMessage request)
        {
            // Starts as successful. Each failure branch below sets the flag to false and raises
            // its own error event.
            ApplyScalingResponse responsemessage = new ApplyScalingResponse(panelId)
            {
                scalingSuccessful = true
            };

            /* Execute the rescaling command */
            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_INITIALIZE);
            
            // The reply is read after ReadRescalingInfo's one-second wait following the initialize
            // command.
            object[] rescaleInfoResult = ReadRescalingInfo();
            
            // Keeps 0 when the reply is null, has fewer than two elements, or element 1 does not
            // parse as Int16. That 0 is then compared with the success constant, and the TryParse
            // result itself is ignored.
            short rescaleInfoResultSignal = 0;
            if (rescaleInfoResult != null && rescaleInfoResult.Length > 1)
            {
                // Only element 1 of the reply is used as the status signal.
                Int16.TryParse(rescaleInfoResult[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out rescaleInfoResultSignal);
            }
            // Each stage runs only if the one before it returned true, so a failure skips all
            // later writes. Values already written by earlier stages stay on the drive.
            if (rescaleInfoResultSignal == ScalingInputConstants._USRRESCALEINFO_INITIALIZE_SUCCESS)
            {
                /* Download the fractions and scaling factors */
                if (DownloadScalingFractions(request) == true)
                {
                    // Scaling factors are written only after every fraction has parsed and
                    // downloaded.
                    if (DownloadScalingFactors(request) == true)
                    {
                        /* Download MECHVAR paramters*/
                        if (DownloadMechanicalInputs(request) == true)
                        {
                            /* Execute rescaling in the drive */
                            ExecuteRescalingCommand(ScalingInputConstants._USRRESCALECMD_EXECUTE_RESCALE);
                            
                            // Second status read, again after a one-second wait, this time
                            // following the execute command.
                            object[] rescalingInfo = ReadRescalingInfo();

                            // Reset so the earlier initialize signal cannot count as the rescaling
                            // result if this read gives nothing parsable.
                            rescaleInfoResultSignal = 0;
                            if (rescalingInfo != null && rescalingInfo.Length > 1)
                            {
                                Int16.TryParse(rescalingInfo[1].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out rescaleInfoResultSignal);
                            }


                            // Any signal other than the rescaling-success constant fails here,
                            // including the 0 left by a missing or unparsable reply.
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
        /// Writes the command value under the PARAM_USRRESCALECMD name. The write's return value is
        /// discarded, so a failed write shows up only through the info read that follows.
        /// </summary>
        private void ExecuteRescalingCommand(long usrRescaleCmd)
        {
            /* Write rescaling command */
            _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1064", usrRescaleCmd,
                                                    "PARAM_USRRESCALECMD");
        }

        private object[] ReadRescalingInfo()
        {
            // Blocks the calling thread for one second on every call, so the read comes at least
            // that long after the preceding command write. A fully successful ApplyScaling
            // therefore waits about two seconds.
            Thread.Sleep(1000);
            /* Read rescaling info */
            return _mServo4Modbus.GetOneParameter(_mdrive, _mConnectionId, "1066",
                                                                            "PARAM_USRRESCALEINFO");
        }

        private bool DownloadMechanicalInputs(UiRequestMessage request)
        {
            bool success = true;
            // Eight inputs. For i = 0 the address is base + 0 and the name is DEVICE_MECHVAR1, and
            // for i = 7 it is base + 14 and DEVICE_MECHVAR8, so addresses step by two.
            for (ushort i = 0; i < 8; i++)
            {
                string addressParam = (ScalingInputConstants._MECHANICAL_INPUT_BASE_MB_ADDRESS + i * 2).ToString(CultureInfo.InvariantCulture);
                // The request's mechanicalInputs must hold every key from DEVICE_MECHVAR1 to
                // DEVICE_MECHVAR8, or the indexer throws KeyNotFoundException partway through,
                // after some inputs are already written.
                long value = ((ApplyScalingRequest)request).mechanicalInputs["DEVICE_MECHVAR" + (i + 1)];
                string nameParam = "DEVICE_MECHVAR" + (i + 1);
                // With &=, a failed write does not stop the loop. The remaining inputs are still
                // written, and the result is true only if all eight writes returned true.
                success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, addressParam, value, nameParam);
            }
            return success;
        }

        /// <summary>
        /// Writes six factors in fixed pairs (position, speed, ramp), each with the denominator
        /// first. Every write is attempted even after an earlier one fails, and the result is the
        /// AND of all six.
        /// </summary>
        private bool DownloadScalingFactors(UiRequestMessage request)
        {
            bool success = true;

            long posnum = 0;
            long speednum = 0;
            long ramnum = 0;
            long posden = 0;
            long speedden = 0;
            long ramden = 0;

            // Each key must be present in scalingFactors, or the indexer throws
            // KeyNotFoundException and the writes after it do not happen.
            posden = ((ApplyScalingRequest)request).scalingFactors["MOTION_NORMPOSDENOM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1550",
                                                           posden, "MOTION_NORMPOSDENOM");

            posnum = ((ApplyScalingRequest)request).scalingFactors["MOTION_NORMPOSNUM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId, "1552",
                                                           posnum, "MOTION_NORMPOSNUM");

            speedden = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALSPEEDDENOM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1602",
                                                           speedden, "MOTION_SCALSPEEDDENOM");

            speednum = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALSPEEDNUM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1604",
                                                           speednum, "MOTION_SCALSPEEDNUM");

            ramden = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALRAMPDENOM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1632",
                                                           ramden, "MOTION_SCALRAMPDENOM");

            ramnum = ((ApplyScalingRequest)request).scalingFactors["MOTION_SCALRAMPNUM"];
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1634",
                                                           ramnum, "MOTION_SCALRAMPNUM");

            return success;
        }

        /// <summary>
        /// Fraction strings are parsed as Int16. An unparsable or out-of-range string stops the
        /// download before that value is written, and the download reports failure.
        /// </summary>
        private bool DownloadScalingFractions(UiRequestMessage request)
        {
            // The six fractions are written in order: position, then speed, then ramp, each
            // multiplier before its per-unit value.
            bool success = true;

            short posfrac = 0;
            short speedfrac = 0;
            short ramfrac = 0;
            short posunittime = 0;
            short speedunittime = 0;
            short ramunittime = 0;

            // For example, "40000" exceeds Int16's 32767 limit and returns false before its write,
            // while "-3" parses and is sent. Values written before the failing one remain on the
            // drive.
            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRPMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out posfrac)) return false;
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1636",
                                                           posfrac, "MOTION_USRPMF");

            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRPPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out posunittime)) return false;
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1638",
                                                           posunittime, "MOTION_USRPPU");


            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRVMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out speedfrac)) return false;
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1640",
                                                           speedfrac, "MOTION_USRVMF");

            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRVPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out speedunittime)) return false;
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1642",
                                                           speedunittime, "MOTION_USRVPU");

            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRAMF"], NumberStyles.Integer, CultureInfo.InvariantCulture, out ramfrac)) return false;
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1644",
                                                           ramfrac, "MOTION_USRAMF");

            if (!Int16.TryParse(((ApplyScalingRequest)request).scalingFractions["MOTION_USRAPU"], NumberStyles.Integer, CultureInfo.InvariantCulture, out ramunittime)) return false;
            success &= _mServo4Modbus.DownloadOneParameter(_mdrive, _mConnectionId,
                                                           "1646",
                                                           ramunittime, "MOTION_USRAPU");

            // True only if every value parsed and every write returned true.
            return success;
        }


    }
}

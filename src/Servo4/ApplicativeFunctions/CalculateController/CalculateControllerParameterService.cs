/*
 * Sets the controller-result parameter of the drive to 1, then runs three drive services in order:
 * download of that parameter, upload of the motor control parameter group, and save to EEPROM.
 * Each step's success is folded into one boolean, returned as the only element of the result
 * array.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using Servo4Debug;

namespace Servo4.ApplicativeFunctions.CalculateController
{
    internal class CalculateControllerParameterService : SynchronousService
    {
        private const string _ArgumentFirstUpload = "MDL#DeviceParameters|GRP#PM.Group.DRIVE|GRP#PM.Group.DRIVE.MOTORCONTROL";
        private const string _SaveToEEPROMServiceId = "SaveToEEPROM";
        private const string _UploadMSMServiceId = "UploadMSM";
        private const string _UploadParameterSetServiceId = "UploadParameterSet";
        private DeviceBrick drive;
        private IAttribute param_CTLRES_attribute;

        public CalculateControllerParameterService(IServiceOwner serviceOwner) :
            base("CalculateControllerService", serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Starts as false, which is what is returned when the owner is not a DeviceBrick or
            // the attribute path does not resolve.
            object[] executionResult, result = new object[1] { false };
            if (this.drive == null)
            {
                // Resolved once and cached; an owner that is not a DeviceBrick leaves it null, and
                // the lookup is repeated on the next call.
                this.drive = this.owner as DeviceBrick;
            }

            if (this.drive != null)
            {
                this.param_CTLRES_attribute = drive.parametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_CTRLRES|ATB#Value");
            }

            if (this.param_CTLRES_attribute != null)
            {
                // The write's outcome seeds the running result, which the later steps can only
                // lower.
                result[0] = this.param_CTLRES_attribute.ChangeFrom(this, 1);
                // The attribute's parent parameter is sent to the device, so the new value is on
                // the drive before the following upload and save.
                executionResult = this.drive.ExecuteSynchronousDeviceService("DownloadParameter", new object[] { this.param_CTLRES_attribute.Parent });
                if (executionResult != null)
                {
                    // The && keeps the result false once any step has failed, yet the later
                    // services still run. For example, a failed download followed by a successful
                    // upload and save still yields false. A null reply counts as failure.
                    result[0] = (bool)result[0] && (bool)executionResult[0];
                }
                else
                {
                    result[0] = false;
                }

                executionResult = this.drive.ExecuteSynchronousDeviceService(CalculateControllerParameterService._UploadParameterSetServiceId, new object[] { CalculateControllerParameterService._ArgumentFirstUpload });
                if (executionResult != null)
                {
                    result[0] = (bool)result[0] && (bool)executionResult[0];
                }
                else
                {
                    result[0] = false;
                }

                executionResult = this.drive.ExecuteSynchronousDeviceService(CalculateControllerParameterService._SaveToEEPROMServiceId, new object[0]);
                if (executionResult != null)
                {
                    result[0] = (bool)result[0] && (bool)executionResult[0];
                }
                else
                {
                    result[0] = false;
                }
            }

            return result;
        }
    }
}

/*
 * Performs the CopyTwoToOne copy on the drive. It writes 2 to the same PARASETCOPY value that the
 * one-to-two service uses, downloads that parameter, and then uploads the group at the controller
 * set 1 path. Each step's bool is ANDed into result[0], and a null service reply forces false.
 * When there is no drive or the parameter is missing, { false } comes back unchanged.
 */
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Operations;
using System.IO;

using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;


namespace Servo4.ApplicativeFunctions.CopyControllerSet
{
    public class CopyTwoToOneService : SynchronousService
    {
        /// <summary>
        /// Path of the controller set 1 parameter group.
        /// </summary>
        private const string _GroupMotorContolPath = "MDL#DeviceParameters|GRP#PM.Group.DRIVE|GRP#PM.Group.DRIVE.MOTORCONTROL|" +
                                                        "GRP#PM.Group.DRIVE.MOTORCONTROL.CONTROLLER.SET1";

        /// <summary>
        /// The link to the device brick.
        /// </summary>
        private DeviceBrick drive;

        /// <summary>
        /// Looked up again on every call once the drive has been cached.
        /// </summary>
        private IAttribute param_PARASETCOPY_attribute;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public CopyTwoToOneService(IServiceOwner serviceOwner)
            : base("CopyTwoToOneService", serviceOwner)
        {
        }


        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result, objects;
            int _value;

            // Stays { false } when the drive or the attribute cannot be found.
            result = new object[] { false };

            if (this.drive == null)
            {
                this.drive = base.owner as DeviceBrick;
            }

            if (this.drive != null)
            {
                this.param_PARASETCOPY_attribute = drive.parametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_CTRLG_PARASETCOPY|ATB#Value");
            }
            if (this.param_PARASETCOPY_attribute != null)
            {
                _value = 2;

                // The change result must be a bool, as must the first slot of each service reply,
                // since all of them are cast to bool below.
                result[0] = this.param_PARASETCOPY_attribute.ChangeFrom(this, _value);

                // Sends the whole parameter that holds the changed value.
                objects = drive.ExecuteSynchronousDeviceService("DownloadParameter", this.param_PARASETCOPY_attribute.Parent);
                if (objects != null)
                    result[0] = (bool)result[0] && (bool)objects[0];
                else
                    result[0] = false;

                // This step runs regardless of earlier failures. Example: change true, download
                // null and upload { true } still give { false }.
                objects = drive.ExecuteSynchronousDeviceService("UploadParameterSet", _GroupMotorContolPath);
                if (objects != null)
                    result[0] = (bool)result[0] && (bool)objects[0];
                else
                    result[0] = false;
            }
            return result;
        }

    }
}

/*
 * Performs the CopyOneToTwo copy on the drive in three synchronous steps. It writes 1 to the
 * PARASETCOPY value, downloads that parameter, and then uploads the parameter group at the
 * controller set 2 path. result[0] ends as the AND of the three step results, and a null reply
 * from a device service counts as false. Without a drive or without the parameter, the result
 * stays { false }.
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
    public class CopyOneToTwoService : SynchronousService
    {
        /// <summary>
        /// Path of the controller set 2 parameter group.
        /// </summary>
        private const string _GroupMotorContolPath = "MDL#DeviceParameters|GRP#PM.Group.DRIVE|GRP#PM.Group.DRIVE.MOTORCONTROL|" +
                                                        "GRP#PM.Group.DRIVE.MOTORCONTROL.CONTROLLER.SET2";

        /// <summary>
        /// The link to the device brick.
        /// </summary>
        private DeviceBrick drive;

        /// <summary>
        /// Looked up again on each call once the drive is known.
        /// </summary>
        private IAttribute param_PARASETCOPY_attribute;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public CopyOneToTwoService(IServiceOwner serviceOwner)
            : base("CopyOneToTwoService", serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result, objects;
            int _value;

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
                _value = 1;

                // ChangeFrom must return a bool, because result[0] is cast to bool below. Each
                // service reply must likewise carry a bool in its first slot, or the cast throws
                // InvalidCastException.
                result[0] = this.param_PARASETCOPY_attribute.ChangeFrom(this, _value);

                // Parent is the parameter that holds the changed value, so the whole parameter is
                // sent.
                objects = drive.ExecuteSynchronousDeviceService("DownloadParameter", this.param_PARASETCOPY_attribute.Parent);
                if(objects != null)
                    result[0] = (bool)result[0] && (bool)objects[0];
                else
                    result[0] = false;

                // The upload runs even if the write or the download failed; the failure only shows
                // in result[0]. Example: ChangeFrom true, download { true } and upload null give {
                // false }.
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

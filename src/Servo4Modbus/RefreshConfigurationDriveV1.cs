/*
 * Uploads only the refresh parameter group from the drive. It reuses the upload machinery under
 * the RefreshConfigurationDevice service id. The count and the transfer use the same group id, so
 * progress totals agree with the parameters read.
 */
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using Servo4Debug;

namespace Servo4Modbus
{
    public class RefreshConfigurationDriveV1 : UploadDevice
    {
        private const string REFRESH_GROUP_ID = "ModbusSL_RefreshDevice";

        private const string SERVICE_ID = "RefreshConfigurationDevice";

        public RefreshConfigurationDriveV1(RENLAVO.SysDev.Architecture.DeviceBrick serviceOwner) :
            base(SERVICE_ID, serviceOwner)
        {
            // Appears in the overall timing log written by the transfer base.
            ActionId = "Refresh";
        }

        protected override long GetNumberOfParametersToTransfer()
        {
            return GetDeviceParametersCount(this.device.ParametersManager, REFRESH_GROUP_ID);
        }

        protected override bool LaunchTransfer(string connectionId, long totalNumberOfParameters, ref long currentCount)
        {
            // The final false skips the fault-history upload.
            return DoUploadConfiguration(connectionId, totalNumberOfParameters, ref currentCount, REFRESH_GROUP_ID, false);
        }
    }
}

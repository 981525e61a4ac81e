using ArchitectureLayer.Services;

namespace Servo4Modbus
{
    /// <summary>
    /// The system's upload: the transfer sequence of TransferSystem over the UploadDevice service of
    /// each device.
    /// </summary>
    public class UploadSystem : TransferSystem
    {
        public UploadSystem(IServiceOwner serviceOwner)
            : base(serviceOwner, "UploadSystem", UploadDevice.UPLOADDEVICE_SERVICEID)
        {
        }
    }
}

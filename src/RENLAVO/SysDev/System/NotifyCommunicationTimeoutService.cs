using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service notified by the technological kernel when the frame communication timed out or was refused:
    /// the protocols manager is put in timeout, which the running synchronisation services see and which takes the DTM offline.
    /// Input : arguments[0] = the error description
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    internal class NotifyCommunicationTimeoutService : SynchronousService
    {
        private SystemDeviceBrick systemDevice;

        public NotifyCommunicationTimeoutService(SystemDeviceBrick serviceOwner)
            : base("NotifyCommunicationTimeout", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            this.systemDevice.ProtocolManager.SetTimeoutFlag(true);
            return new object[] { string.Empty };
        }
    }
}

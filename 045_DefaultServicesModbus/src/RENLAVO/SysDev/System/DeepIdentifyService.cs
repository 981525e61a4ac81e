using ArchitectureLayer.Services;
using ArchitectureLayer.Valorizations.Parameters;
using ArchitectureLayer.Protocols;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Protocols.Masters;
using ArchitectureLayer.Events;
using ArchitectureLayer.Services.Attributes;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using ArchitectureLayer.Protocols.Attributes;
using ArchitectureLayer.Architecture.Route;
using ArchitectureLayer.Protocols.Exceptions;
using DefaultServicesModbus.Common;
using RENLAVO.DefaultServicesModbus.Common;
using KernelInterfaces.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Registered as a default service; it makes no device request and always reports success.
    /// </summary>
    [DefaultService(true)]
    public class DeepIdentifyService : SynchronousService
    {
        private const string SERVICE_ID = "UpdateTopologyFromPhysical";

        public DeepIdentifyService(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        }

        /// <summary>
        /// Arguments are ignored and the result is always a single true.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { true };
        }
    }
}

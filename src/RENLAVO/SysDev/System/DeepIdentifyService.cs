/*
 * Default synchronous service registered under the ID UpdateTopologyFromPhysical, whose execution
 * ignores its arguments and reports success.
 */
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;
using DefaultServicesModbus.Common;
using RENLAVO.DefaultServicesModbus.Common;
using KernelInterfaces.Architecture;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    public class DeepIdentifyService : SynchronousService
    {
        private const string SERVICE_ID = "UpdateTopologyFromPhysical";

        public DeepIdentifyService(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        }

        /// <summary>
        /// The result array holds exactly one element, true, whatever arguments are passed.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { true };
        }
    }
}

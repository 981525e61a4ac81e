/*
 * Runs the "Identify" system function. Without an active protocol it only posts the DTM_IS_OFFLINE
 * resource as an information-level error and reports failure. Otherwise it runs the internal
 * UpdateTopologyFromPhysical service, and it reports success only when that service returns a
 * first result that is the boolean true.
 */
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// System function "Identify": reads the topology of the connected device and makes it the project topology
    /// (service "UpdateTopologyFromPhysical"). It needs a working protocol.
    /// </summary>
    [DefaultService(false)]
    internal class IdentifyService : FunctionService
    {
        private const string _UpdateTopologyFromPhysicalServiceId = "UpdateTopologyFromPhysical";

        private readonly SystemDeviceBrick systemDevice;

        public IdentifyService(SystemDeviceBrick serviceOwner)
            : base("SystemFunctions", "Identify", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        protected override bool ExecuteFunction()
        {
            bool identified = false;
            if (this.systemDevice.ProtocolManager.GetActiveProtocol() == null)
            {
                this.kernel.ServicesManager.NotifyError(ErrorLevel.Information, Resources.DTM_IS_OFFLINE);
            }
            else
            {
                object[] result = this.kernel.ServicesManager.ExecuteInternalService(_UpdateTopologyFromPhysicalServiceId);
                // A null or empty result, or a first element that isn't a bool, counts as not
                // identified, so a result such as { "true" } holding a string gives false.
                identified = (result != null) && (result.Length > 0) && (result[0] is bool) && (bool)result[0];
            }
            return identified;
        }
    }
}

/*
 * Runs the "RemoveProjectCompare" system function once. It first calls the internal
 * RemoveProjectCompare_DTM service when SynchronousServiceRegistered reports it. Then, whether or
 * not that service exists, it sets the function's Status.enabled to "false" and Status.hidden to
 * "true" through the function manager and always returns true.
 */
using RENLAVO.SysDev.Device;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.SysDev.System;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
    internal class RemoveProjectCompare : RENLAVO.SysDev.Device.FunctionService
    {
        public const string SERVICE_ID = "RemoveProjectCompare";

        private const string DTM_SERVICE_ID = "RemoveProjectCompare_DTM";

        private readonly SystemDeviceBrick systemDevice = null;

        public RemoveProjectCompare(IArchitectureElement serviceOwner)
            : base("SystemFunctions", "RemoveProjectCompare", serviceOwner)
        {
            // The owner must be a SystemDeviceBrick, because the as cast leaves systemDevice null
            // otherwise and ExecuteFunction dereferences it without a check.
            systemDevice = serviceOwner as SystemDeviceBrick;
        }

        /// <summary>
        /// Runs the DTM-side service only when it is registered, then disables and hides this
        /// function so it cannot be run a second time.
        /// </summary>
        protected override bool ExecuteFunction()
        {
            IServicesManager servicesManager = kernel.ServicesManager;
            // Checking registration first means ExecuteInternalService is never called for a
            // service the DTM side doesn't provide.
            if (servicesManager.SynchronousServiceRegistered(DTM_SERVICE_ID))
            {
                servicesManager.ExecuteInternalService(DTM_SERVICE_ID);
            }

            systemDevice.functionManager.ChangeFunctionState("SystemFunctions", SERVICE_ID, "Status.enabled", "false");
            systemDevice.functionManager.ChangeFunctionState("SystemFunctions", SERVICE_ID, "Status.hidden", "true");

            return true;
        }
    }
}

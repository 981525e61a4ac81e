/*
 * Rewrites the configured topology from the physical device through Servo4UpdateTopologyHelper in
 * create/modify context. The public constructor registers the service under its own id. The
 * protected constructor lets derived services, such as the topology check, reuse UpdateTopology
 * under their own id. The result is a one-element array with the update outcome.
 */
using RENLAVO.SysDev.Architecture;
using Servo4utils;

namespace RENLAVO.Servo4Modbus
{
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class UpdateTopologyFromPhysical : Servo4SynchronousService
    {
        private const string SERVO4_MODBUS_UPDATE_TOPOLOGY_FROM_PHYSICAL_ID = "UpdateTopologyFromPhysical";

        private readonly Servo4UpdateTopologyHelper updateTopologyHelper;

        public UpdateTopologyFromPhysical(DeviceBrick serviceOwner) :
            base(SERVO4_MODBUS_UPDATE_TOPOLOGY_FROM_PHYSICAL_ID, serviceOwner)
        {
            updateTopologyHelper = new Servo4UpdateTopologyHelper(SERVO4_MODBUS_UPDATE_TOPOLOGY_FROM_PHYSICAL_ID, serviceOwner);
        }

        /// <summary>
        /// Builds the helper with the derived service's id, so its work is attributed to that
        /// service.
        /// </summary>
        protected UpdateTopologyFromPhysical (string serviceId, DeviceBrick serviceOwner) :
            base(serviceId, serviceOwner)
        {
            updateTopologyHelper = new Servo4UpdateTopologyHelper(serviceId, serviceOwner);
        }

        protected override object[] ExecuteService(object[] arguments)
        {
            var isUpdateSilently = false;
            // The silent flag sits inside a nested array passed as the first argument, for example
            // { new object[] { true } }. If the nested array is missing, the update runs.
            var nestedArguments = ServoUtils.CheckArgumentAs(arguments, default(object[]), 0);
            if (nestedArguments != null)
            {
                isUpdateSilently = ServoUtils.CheckArgumentAs(nestedArguments, false, 0); 
            }

            bool isUpdated = true;
            // A silent call skips the update entirely and still reports true.
            if (!isUpdateSilently)
            {
                isUpdated = UpdateTopology();
            }

            return new object[] { isUpdated };
        }

        protected bool UpdateTopology()
        {
            return updateTopologyHelper.UpdateTopology(UpdateTopologyContext.CREATE_MODIFY_TOPOLOGY);
        }
    }
}

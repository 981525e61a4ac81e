/*
 * Runs in two modes chosen by the first argument. The ForceUpdateTopology tag only stores the
 * second argument as a flag for the next call. Any other call connects and compares the physical
 * topology with the configured one through the helper, then disconnects. If the topology is
 * supported but differs and the flag is set, the inherited UpdateTopology rewrites the configured
 * topology. While DownloadServiceAsync runs with a supported DTM, a mismatch is reported as a
 * match. The flag is cleared after each check, and the result is [supported, matches].
 */
using RENLAVO.SysDev.Architecture;
using Servo4Debug;
using Servo4utils;

namespace RENLAVO.Servo4Modbus
{
    [ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
    public class CheckPhysicalTopology : UpdateTopologyFromPhysical
    {
        public const string FORCEUPDATETOPOLOGY_TAG = "ForceUpdateTopology";

        public const string SERVO4_MODBUS_CHECK_PHYSICAL_TOPOPLOGY_ID = "CheckPhysicalTopology";

        /// <summary>
        /// Set only by a ForceUpdateTopology call and reset at the end of every check, so one
        /// request affects a single check.
        /// </summary>
        private bool forceUpdateTopologyIfTopologyDoesNotMatch;

        /// <summary>
        /// A second helper built with this service's id; the base class keeps its own private
        /// helper, which UpdateTopology uses.
        /// </summary>
        private readonly Servo4UpdateTopologyHelper updateTopologyHelper;

        public CheckPhysicalTopology(DeviceBrick serviceOwner) :
            base(SERVO4_MODBUS_CHECK_PHYSICAL_TOPOPLOGY_ID, serviceOwner)
        {
            updateTopologyHelper = new Servo4UpdateTopologyHelper(SERVO4_MODBUS_CHECK_PHYSICAL_TOPOPLOGY_ID, serviceOwner);
        }

        protected override object[] ExecuteService(object[] arguments)
        {
            var commandOrId = ServoUtils.CheckArgumentAs(arguments, string.Empty, 0);
            if (commandOrId == FORCEUPDATETOPOLOGY_TAG)
            {
                forceUpdateTopologyIfTopologyDoesNotMatch = ServoUtils.CheckArgumentAs(arguments, false, 1);
                // Returns null without resetting the flag, so the following check call still sees
                // it.
                return null;
            }

            // check physical topology matches configured one
            var topologySupported = SupportedResult.NotSupportedTopology;
            var result = m_Servo4Modbus.Connect(m_deviceBrick);

            // The Modbus reference is handed to the helper even when the connection failed.
            updateTopologyHelper.SetServo4ModbusReference(m_Servo4Modbus);
            if (!string.IsNullOrEmpty(result))
            {
                topologySupported = updateTopologyHelper.CheckTopology(result, false);
                m_Servo4Modbus.Disconnect(m_deviceBrick);

                if (topologySupported.Supported && !topologySupported.Matches 
                    && forceUpdateTopologyIfTopologyDoesNotMatch)
                {
                    topologySupported.Matches = UpdateTopology();
                }

                // During an asynchronous download, a mismatched topology is accepted if the
                // domain's DTM is supported.
                if (kernel.ServicesManager.IsRunning("DownloadServiceAsync")
                    && !topologySupported.Matches
                    && updateTopologyHelper.CheckDtm(kernel.DomainId).Supported)
                {
                    DebugOutput.WriteDebug("CheckPhysicalTopology: forced topologySupported.Matches to true");
                    // This replaces the whole result object, not just its Matches field.
                    topologySupported = SupportedResult.SupportedTopology;
                }
            }

            // restores the default value
            forceUpdateTopologyIfTopologyDoesNotMatch = false;
            // When the connection failed, the NotSupportedTopology values are returned unchanged.
            return new object[] { topologySupported.Supported, topologySupported.Matches };
        }
    }
}

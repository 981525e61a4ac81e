using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Services;

namespace DefaultServicesModbus.Common
{
    /// Service which checks whether the operation is allowed.
    public class CheckOperationAllowed : SynchronousService
    {
        /// <summary>Service ID.</summary>
        private const string SERVICE_ID = "CheckOperationAllowed";

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        public CheckOperationAllowed(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        }

        /// <summary>
        /// Execute service.
        /// </summary>
        /// <param name="arguments">Service arguments.</param>
        protected override object[] DoExecute(params object[] arguments)
        {
            // No check is made; every operation is reported as allowed, whatever the arguments.
            return new object[] { true };
        }
    }
}

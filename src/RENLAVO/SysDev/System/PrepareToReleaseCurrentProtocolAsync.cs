using System.Threading;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;


namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Concrete implementation of asynchronous service PrepareToReleaseCurrentProtocolAsync
    /// </summary>
    public class PrepareToReleaseCurrentProtocolAsync : AsynchronousService
    {
         /// <summary>
         /// the service ID
         /// </summary>
         public const string SERVICE_ID = "PrepareToReleaseCurrentProtocolAsync";

        private readonly SystemDeviceBrick systemDevice;
        private bool result;

        /// <summary>
        /// Default constructor of the service PrepareToReleaseCurrentProtocolAsync
        /// </summary>
        /// <param name="serviceOwner">Device DTM instance that provides this service</param>
        public PrepareToReleaseCurrentProtocolAsync(SystemDeviceBrick serviceOwner)
            : base("PrepareToReleaseCurrentProtocolAsync", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        #region public methods
       /// <summary>
       /// Called before The execution of the service,
       /// </summary>
       /// <param name="arguments">Arguments for the service</param>
       /// <returns>True if OK else False</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Always accepts the run; the result is produced only in OnRun and read back in
            // AfterRun.
            return true;
        }

        /// <summary>
        /// Called after the execution of the service,
        /// </summary>
        /// <param name="interupted">Indicates if service has been interupted</param>
        /// <param name="arguments">Arguments for the service</param>
        /// <returns>Returns result of the service</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            //  Result of service 
            return new object[] { result };
        }

        /// <summary>
        /// Executes the service
        /// </summary>
        protected override void OnRun(params object[] arguments)
        {
            ManualResetEvent arrividerciSignal = null;
            // The completion signal is optional; without a ManualResetEvent as the first argument,
            // the service runs but signals nobody.
            if (arguments != null && arguments.Length >= 1 && arguments[0] is ManualResetEvent)
            {
                arrividerciSignal = arguments[0] as ManualResetEvent;
            }

            // This service is used in case of offline only from PS1/PS2.
           
            kernel.ServicesManager.ExecuteInternalService("OnConnectionAborted", new object[] { string.Empty });

            result = systemDevice.protocolsManager.RequestToReleaseProtocol();
            if (arrividerciSignal != null)
            {
                // Signal the DTM about the completion of the service
                arrividerciSignal.Set();
            }
        }
        #endregion
    }
}

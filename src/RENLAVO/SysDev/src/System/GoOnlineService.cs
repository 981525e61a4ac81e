using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using System.Diagnostics;
using System.Threading;

namespace RENLAVO.SysDev.src.System
{
    /// <summary>
    /// Go Online  
    /// </summary>
    [DefaultService(true)]
    internal class GoOnlineService : RENLAVO.SysDev.System.InputService, IAsynchronousServiceLauncher
    {
        #region fields
        private SystemDeviceBrick systemDevice;
        private ManualResetEvent connectFinishedEvent = null;
        #endregion
        #region constructeur

        /// <summary>
        /// Initializes a new instance of the <see cref="GoOnlineService"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public GoOnlineService(SystemDeviceBrick serviceOwner)
            : base("GoOnlineService", serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        #endregion

        /// <summary>
        /// Decodes the service parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            return parameters;
        }

        /// <summary>
        /// Executes the function of the service.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns></returns>
        protected override object[] ExecuteService(object[] arguments)
        {
            // Always returns null; the service's effect is the connection it starts.
            object[] result = null;
            if (systemDevice == null)
            {
                return result;
            }
            
            // pas de connexion automatique pour PS3 dans SoMachine dont loader non supporté
            string fdtContainerName = string.Empty;
            IAttribute fdtContainerNameAtt = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name");
            if (fdtContainerNameAtt != null && !string.IsNullOrEmpty(fdtContainerNameAtt.AsString()))
            {
                fdtContainerName = fdtContainerNameAtt.AsString();
            }
            Trace.WriteLine("GoOnlineService:: FDT COntainer name: " + fdtContainerName);
            // No automatic connection when the host container is named "SoMachine".
            if (fdtContainerName.Equals("SoMachine"))
            {
                return result;
            }

            Trace.WriteLine("GoOnlineService:: Executing GoOnlineService");

            // With a topology already present it connects directly. Otherwise it identifies the
            // device first and blocks until that chain finishes. Nothing runs for PS3 FDT.
            if (systemDevice != null && systemDevice.TopologyCreated && !systemDevice.IsPS3FDT())
                systemDevice.functionManager.ExecuteFunctionId("Connect", this);
            else if (systemDevice != null && !systemDevice.IsPS3FDT())
            {
                ManualResetEvent waitEvent = new ManualResetEvent(false);
                connectFinishedEvent = waitEvent;
                systemDevice.functionManager.ExecuteFunctionId("DeepIdentify", this);
                // Waits without a timeout; it is released only by the DeepIdentify or Connect
                // callback below.
                waitEvent.WaitOne();
            }
            return result;
        }

        /// <summary>
        /// Library specific method : encode service result
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            return parameters;
        }

        #region Implementation IAsynchronousServiceLauncher

        /// <summary>
        /// Notify service execution success or failed.
        /// </summary>
        /// <param name="serviceId">The service id</param>
        /// <param name="owner">The service owner</param>
        /// <param name="result">The service result</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            if (!string.IsNullOrEmpty(serviceId) && serviceId.Equals("DeepIdentify"))
            {
                // After identification, a topology now in place leads straight into Connect, and
                // the wait stays blocked until Connect completes.
                if (systemDevice.TopologyCreated)
                    systemDevice.functionManager.ExecuteFunctionId("Connect", this);
                else
                {
                    connectFinishedEvent.Set();
                    // Cleared so a later Connect notification from outside this chain does not
                    // touch a finished wait.
                    connectFinishedEvent = null;
                }                
            }
            else if (!string.IsNullOrEmpty(serviceId) && serviceId.Equals("Connect") && connectFinishedEvent != null)
            {
                connectFinishedEvent.Set();
                connectFinishedEvent = null;
            }
        }

        #endregion    
    }
}

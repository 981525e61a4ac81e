/*
 * Runs a download as an asynchronous service and reports its end as an OnDownloadFinished event.
 * BeforeRun stores the invoke id and subscribes to the owner's TopologyApplied event and to the
 * Synchronized state attribute; each handler sets a ManualResetEvent that OnRun can wait on, and
 * AfterRun unsubscribes both. OnRun may first wait for the topology, then, depending on the
 * Synchronized value, either runs the permission and physical checks or waits for synchronization
 * to end. When the download is allowed, it locks the protocol and starts the DownloadSystem
 * service with this object as launcher. NotifyAsynchronousServiceExecutionFinished, also called
 * directly on failure, releases the lock, raises the event and re-enables user actions.
 */
using System;
using System.Text;
using System.Xml;
using Tools.Xml;
using System.Threading;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.SysDev.Properties;
using ParametersManager.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace RENLAVO.SysDev.System
{
    public class DownloadServiceAsync : AsynchronousService, IAsynchronousServiceLauncher
    {
        #region Constants and Enums

        public const string SERVICE_ID = "DownloadServiceAsync";

        // Path to Synchronized variable
        private const string SYNCHRONIZED_PARAM_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        #endregion Constants and Enums

        #region Fields
        private readonly SystemDeviceBrick systemDevice;
        /// <summary>
        /// Caller-supplied id, copied into the invokeId attribute of the DownloadFinished XML so
        /// the receiver can match the event to its request.
        /// </summary>
        private string downloadInvokeId;
        private IAttribute synchronizedAtt;
        /// <summary>
        /// Set by the TopologyApplied handler; nulled in AfterRun so that late notifications are
        /// ignored.
        /// </summary>
        private ManualResetEvent topologyAppliedEvent;
        /// <summary>
        /// Set only when Synchronized changes to "YES"; OnRun waits on it while the value is
        /// "SYNCHRONIZING".
        /// </summary>
        private ManualResetEvent synchroStateChangedEvent;
        #endregion Fields

        public DownloadServiceAsync(SystemDeviceBrick serviceOwner)
            : base("DownloadServiceAsync", serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // arguments[0] must be the invoke id string.
            downloadInvokeId = (string)arguments[0];
            topologyAppliedEvent = new ManualResetEvent(false);
            systemDevice.TopologyApplied += new TopologyApplied(systemDevice_TopologyApplied);
            synchroStateChangedEvent = new ManualResetEvent(false);
            synchronizedAtt = systemDevice.extraDataParametersManager.GetAttribute(SYNCHRONIZED_PARAM_PATH);
            // Both ManualResetEvents stay set once signalled, so a change that arrives before
            // OnRun reaches its wait is still seen.
            synchronizedAtt.ValueChanged += new IAttributeValueChangedHandler(synchronizedAtt_ValueChanged);
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            if (systemDevice != null)
            {
                // Unsubscribing with a new delegate works because delegates to the same method on
                // the same instance compare equal.
                systemDevice.TopologyApplied -= new TopologyApplied(systemDevice_TopologyApplied);
                synchronizedAtt.ValueChanged -= new IAttributeValueChangedHandler(synchronizedAtt_ValueChanged);
            }
            topologyAppliedEvent = null;
            return new object[]{};
        }

        protected override void OnRun(params object[] arguments)
        {
            bool checkOK = false;
            bool downloadAllowed = false;

            if (!systemDevice.TopologyCreated)
            {
                string fdtToolNamePath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";
                IAttribute fdtToolNameAtt = systemDevice.extraDataParametersManager.GetAttribute(fdtToolNamePath);
                // Only tools other than PS3 and "SoMachine" need the applied topology; it is
                // waited on for up to 10 s, and on timeout the method reports a failed download
                // and returns.
                if (!systemDevice.IsPS3FDT() && fdtToolNameAtt != null && !fdtToolNameAtt.AsString().Equals("SoMachine"))
                {
                    // Wait for the topology to be applied
                    bool topologyApplied = topologyAppliedEvent != null && topologyAppliedEvent.WaitOne(10000);
                    if (!topologyApplied)
                    {
                        NotifyAsynchronousServiceExecutionFinished("", null, new object[] { false });
                        return;
                    }
                }
            }

            // Any value other than "NO" takes the else branch, including "SYNCHRONIZING" and
            // "YES".
            if (synchronizedAtt.AsString() == "NO")
            {
                // Undone by the false call at the end of
                // NotifyAsynchronousServiceExecutionFinished.
                systemDevice.ChangeUserActionsStateDuringTransfer(true);

                //Check connection protocol
                object[] operationAllowedResult = kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed", new object[] { "Download" });
                if (operationAllowedResult != null && operationAllowedResult.Length > 0)
                {
                    checkOK = (bool)operationAllowedResult[0];
                }

                if (checkOK)
                {
                    object[] arrayArgument = new object[] { systemDevice };

                    //Check if scope config is changed or not
                    object[] resultCheckPhysicalRef = systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalReference", arrayArgument);
                    if (resultCheckPhysicalRef != null && resultCheckPhysicalRef.Length > 0)
                    {
                        bool checkPhysicalRefOk = (bool)resultCheckPhysicalRef[0];
                        if (checkPhysicalRefOk)
                        {
                            // Check if the cards are reconnected
                            object[] resultCheckPhysicalTopo = systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalTopology", arrayArgument);
                            // Needs two results: [0] says whether the check succeeded and [1]
                            // whether the device is reconnected; both must be true to allow the
                            // download.
                            if (resultCheckPhysicalTopo != null && resultCheckPhysicalTopo.Length > 1)
                            {
                                bool checkPhysicalTopoSuccessful = (bool)resultCheckPhysicalTopo[0];
                                bool isDeviceReconnected = (bool)resultCheckPhysicalTopo[1];
                                if (checkPhysicalTopoSuccessful)
                                {
                                    if (isDeviceReconnected)
                                    {
                                        //succesfull CheckPhysicalTopology,is to compare the device currently connected with the one stored in project
                                        //succesfull CheckPhysicalReference,is to compare the device stored in project with the same device in donwload cache
                                        downloadAllowed = true;
                                    }
                                }
                            }
                        }
                    }
                }

                // Any failed check ends the service at once with success false, which also raises
                // OnDownloadFinished.
                if (!checkOK || !downloadAllowed)
                {
                    NotifyAsynchronousServiceExecutionFinished("", null, new object[] { false });
                }
            }
            else
            {
                // Wait for the end of the synchronization
                while (synchronizedAtt.AsString().Equals("SYNCHRONIZING"))
                {
                    if (synchroStateChangedEvent != null && synchroStateChangedEvent.WaitOne(1000))
                    {
                        break;
                    }
                }

                // If synchronization ended with any value other than "YES", downloadAllowed stays
                // false.
                if (synchronizedAtt.AsString().Equals("YES"))
                {
                    object[] resultOperationAllowed = kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed", new object[] { "Download" });
                    if (resultOperationAllowed != null && resultOperationAllowed.Length > 0)
                    {
                        downloadAllowed = (bool)resultOperationAllowed[0];
                    }
                }
            }

            // A failed protocol lock or a failed DownloadSystem start is reported as a finished
            // download with success false.
            if (downloadAllowed)
            {
                //launch download
                if (!LaunchDownload())
                {
                    NotifyAsynchronousServiceExecutionFinished("", null, new object[] { false });
                }
                return;
            }

            // Reached whenever downloadAllowed is false in either branch, including after a
            // failure has already been reported above.
            kernel.ServicesManager.NotifyError(ErrorLevel.Error, Resources.NOT_SUPPORTED_IN_SYNCHRONIZED);
        }

        private void synchronizedAtt_ValueChanged(object sender, IAttribute attribute)
        {
            // Only "YES" signals; a change to any other value is picked up when the wait loop
            // re-reads the attribute each second.
            if (attribute.AsString() == "YES" && synchroStateChangedEvent != null)
            {
                synchroStateChangedEvent.Set();
            }
        }

        private void systemDevice_TopologyApplied()
        {
            if (topologyAppliedEvent != null)
            {
                topologyAppliedEvent.Set();
            }
        }

        /// <summary>
        /// Launch download
        /// </summary>
        /// <returns>False If the protocol is in busy state ; True if the transfert was launched</returns>
        private bool LaunchDownload()
        {
            // The lock is taken before DownloadSystem starts and is released in
            // NotifyAsynchronousServiceExecutionFinished; this object is handed to DownloadSystem
            // as its launcher so that callback can run.
            bool isSuccessfull = systemDevice.ProtocolManager.LockProtocol();

            if (isSuccessfull)
            {
                isSuccessfull = systemDevice.ExecuteAsynchronousDeviceService("DownloadSystem", this);
            }

            return isSuccessfull;
        }

		/// <summary>
		/// Inherited from IAsynchronousServiceLauncher
		/// </summary>
		/// <param name="serviceId"></param>
		/// <param name="owner"></param>
		/// <param name="result"></param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // result[0] must be a bool; every call in this class passes a one-element array
            // holding one.
            systemDevice.ProtocolManager.ReleaseProtocolLock();
            
			bool success = (bool)result[0];

            // Notify generic application about the end of transfert
            StringBuilder stringBuilder = new StringBuilder();
            XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, stringBuilder);
            Writing.StartBuffer(xmlWriter, "DownloadFinished", null);
            // For invoke id "42" and a failed run, the element gets invokeId="42" and
            // success="False", because bool.ToString capitalises.
            xmlWriter.WriteAttributeString("invokeId", downloadInvokeId);
            xmlWriter.WriteAttributeString("success", success.ToString());
            Writing.CloseBuffer(xmlWriter);

            systemDevice.Kernel.ServicesManager.NotifyEvent("OnDownloadFinished", stringBuilder.ToString());
            systemDevice.ChangeUserActionsStateDuringTransfer(false);
        }
    }
}

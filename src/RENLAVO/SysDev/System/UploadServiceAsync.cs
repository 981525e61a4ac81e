using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using System.Xml;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Provides service to allow asynchronous system upload
    /// </summary>
    public class UploadServiceAsync : AsynchronousService, IAsynchronousServiceLauncher
    {
        #region internal constants

        /// <summary>Upload service name/ID</summary>
        public const string SERVICE_ID = "UploadServiceAsync";
        /// <summary>
        /// Applicative synchronization state read by OnRun. The values it compares against are
        /// "NO", "SYNCHRONIZING" and "YES".
        /// </summary>
        private const string SYNCHRONIZED_PARAM_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        #endregion


        #region internal variables

        private readonly SystemDeviceBrick systemDevice;
        private string uploadInvokeId = null;
        private Stopwatch uploadWatch;
        private IAttribute synchronizedAtt = null;

        /// <summary>
        /// Manual-reset events stay signalled once set. A topology-applied or synchronized signal
        /// raised before OnRun starts waiting is therefore not lost.
        /// </summary>
        private ManualResetEvent topologyAppliedEvent = null;
        private ManualResetEvent synchroStateChangedEvent = null;

        #endregion


        #region constructors
        
        /// <summary>
        /// Creates an instance of UploadServiceAsync
        /// </summary>
        /// <param name="serviceOwner">device that owns this service</param>
        public UploadServiceAsync(SystemDeviceBrick serviceOwner) : base (SERVICE_ID, serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        #endregion


        #region AsynchronousService overrides

        ///<summary>
        ///Called before running
        ///</summary>
        public override bool BeforeRun(params object[] arguments)
        {
            uploadWatch = new Stopwatch();
            // arguments[0] must be the invoke id string. It is echoed back in the UploadFinished
            // notification so the caller can match the answer.
            uploadInvokeId = (string)arguments[0];

            topologyAppliedEvent = new ManualResetEvent(false);
            // Subscribed here, before OnRun, so a TopologyApplied raised between BeforeRun and the
            // wait still sets the event.
            systemDevice.TopologyApplied += new TopologyApplied(systemDevice_TopologyApplied);


            synchroStateChangedEvent = new ManualResetEvent(false);
            synchronizedAtt = systemDevice.extraDataParametersManager.GetAttribute(SYNCHRONIZED_PARAM_PATH);
            // The attribute must exist at this path, since ValueChanged is subscribed and later
            // read without a null check.
            synchronizedAtt.ValueChanged += synchronizedAtt_ValueChanged;

            return true;
        }
        /// <summary>
        ///Called after running
        /// </summary>
        /// <param name="interupted">true if service was interupted</param>
        /// <param name="arguments">arguments</param>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            if (systemDevice != null)
            {
                systemDevice.TopologyApplied -= new TopologyApplied(systemDevice_TopologyApplied);
                // Detaches the handlers attached in BeforeRun, so a later run does not signal this
                // run's events.
                synchronizedAtt.ValueChanged -= synchronizedAtt_ValueChanged;
            }

            topologyAppliedEvent = null;

            return new object[] { };
        }
        ///<summary>
        ///Method used to be overriden to implement specific processing when running service.
        ///</summary>
        protected override void OnRun(params object[] arguments)
        {
            uploadWatch.Reset();
            uploadWatch.Start();

            object[] systemDeviceArg = new object[] { systemDevice };

            bool operationAllowed = false;
            bool uploadRequired = false;
            bool appliedTopologyChanged = false;

            //first wait that the topology has been applied
            if (systemDevice.TopologyCreated == false)
            {
                // The wait below applies only when the tool is not PS3 FDT and its identification
                // is present and is not "SoMachine".
                const string FIDELIO_TOOL_ID = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#Name";
                IAttribute FdtToolIdentificationAtt = systemDevice.extraDataParametersManager.GetAttribute(FIDELIO_TOOL_ID);
                if ((systemDevice.IsPS3FDT() == false) && (FdtToolIdentificationAtt != null) &&
                    (FdtToolIdentificationAtt.AsString().Equals("SoMachine") == false))
                {
                    //the FDTMN may send a upload request before the topology has been applied
                    //in this case we have to wait the end of a apply topology before uploading
                    bool appliedTopologyTerminated = (topologyAppliedEvent != null)
                                                     && (topologyAppliedEvent.WaitOne(10000));
                    // The wait lasts at most 10 seconds. On timeout the method reports
                    // success=false and returns.
                    if (appliedTopologyTerminated == false)
                    {
                        NotifyAsynchronousServiceExecutionFinished("", null, new object[] {false});
                        return;
                    }
                }
            }

            //Check if synchronized state was available.
            if (synchronizedAtt.AsString() == "NO")
            {
                //applicative state is NO
                systemDevice.ChangeUserActionsStateDuringTransfer(true);

                //and check if a upload is mandatory
                object[] getResult = kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed", new object[] { "Upload" });
                // A null or empty result leaves operationAllowed false, so no upload is done.
                if ((getResult != null) && (getResult.Length > 0))
                    operationAllowed = (bool)getResult[0];

                if (operationAllowed)
                {
                    //next if upload is allowed check the reference and topology inconsistency
                    getResult = systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalReference", systemDeviceArg);
                    if ((getResult != null) && (getResult.Length > 0))
                    {
                        bool referenceOk = (bool)getResult[0];
                        if (referenceOk)
                        {
                            getResult = systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalTopology", systemDeviceArg);
                            // Two values are needed: [0] is whether the check itself succeeded,
                            // and [1] is whether the topology changed.
                            if ((getResult != null) && (getResult.Length > 1))
                            {
                                bool success = (bool)getResult[0]; //check that checkPhysical Topology was ok
                                if (success)
                                {
                                    bool topologyChanged = (bool)getResult[1]; //the return value
                                    appliedTopologyChanged = topologyChanged;
                                    // The flag is wrapped in a nested array so the service
                                    // receives a single object[] argument.
                                    object[] update_parameters = new object[] { new object[] { topologyChanged } };
                                    object[] updateTopologyResult = systemDevice.ExecuteSynchronousDeviceService("UpdateTopologyFromPhysical", update_parameters);
                                    if ((updateTopologyResult != null) && (updateTopologyResult.Length > 0))
                                    {
                                        // The update service's answer replaces the check result.
                                        // The upload runs only if the update reports a change.
                                        topologyChanged = (bool)updateTopologyResult[0];
                                    }
                                    uploadRequired = topologyChanged;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                //applicative state state could be filled at this moment or will certainly be filled soon 
                //so wait the end of the application state initialization
                while (synchronizedAtt.AsString().Equals("SYNCHRONIZING"))
                {
                    // Polls once per second. The handler signals only on "YES", so a move to "NO"
                    // ends the loop through the while condition at the next poll.
                    if ((synchroStateChangedEvent != null) && (synchroStateChangedEvent.WaitOne(1000)))
                        break;
                }

                //once synchronized, check if the upload is allowed
                if (synchronizedAtt.AsString().Equals("YES"))
                {
                    object[] getResult = kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed", new object[] { "Upload" });
                    if ((getResult != null) && (getResult.Length > 0))
                    {
                        // In the synchronized branch the drive proxy fill is always requested.
                        appliedTopologyChanged = true;
                        uploadRequired = (bool)getResult[0];
                    }
                }
            }

            // When no upload is needed, the same completion path reports success=false with an
            // empty service id.
            if ((uploadRequired == false) || (this.LaunchUpload(appliedTopologyChanged) == false))
                NotifyAsynchronousServiceExecutionFinished("", null, new object[] {false});
        }

        /// <summary>
        /// The protocol stays locked for the whole asynchronous upload and is released in
        /// NotifyAsynchronousServiceExecutionFinished. Returns false if the lock or the launch
        /// fails.
        /// </summary>
        bool LaunchUpload(bool fillDriveProxyRequired)
        {
            //Lock the protocol for all the upload process
            bool result = systemDevice.ProtocolManager.LockProtocol();

            //run asynchrone upload
            if (result)
                result = systemDevice.ExecuteAsynchronousDeviceService("UploadSystem", this, fillDriveProxyRequired);

            return result;
        }
        #endregion

        void synchronizedAtt_ValueChanged(object sender, IAttribute attribute)
        {
            // Only the "YES" value wakes OnRun. Other changes are picked up by its polling.
            if ((attribute.AsString() == "YES") && (synchroStateChangedEvent != null))
            {
                synchroStateChangedEvent.Set();
            }
        }

        void systemDevice_TopologyApplied()
        {
            if (topologyAppliedEvent != null)
            {
                topologyAppliedEvent.Set();
            }
        }

        #region IAsynchronousLauncher implementation

        /// <summary>
        /// Called when asynchroneous task is achieved with the result as parameter
        /// </summary>
        /// <param name="serviceId">service Id</param>
        /// <param name="owner">the owner</param>
        /// <param name="result">the asynchronous results to be returned to the caller of service</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // Timing is stopped only for the real upload completion, not for the direct no-upload
            // path.
            if (serviceId == "UploadSystem")
                uploadWatch.Stop();

            systemDevice.ProtocolManager.ReleaseProtocolLock();

            // notify ending of the upload
            bool success = (bool)result[0];

            // Produces for example <UploadFinished invokeId="..." success="True"/>. bool.ToString
            // gives "True" or "False".
            StringBuilder uploadFinishedString = new StringBuilder();
            /* <UploadFinished success="true"/> */
            XmlWriter writer = Writing.CreateXmlWriter(true, true, uploadFinishedString);
            Writing.StartBuffer(writer, "UploadFinished", null);
            writer.WriteAttributeString("invokeId", this.uploadInvokeId);
            writer.WriteAttributeString("success", success.ToString());
            Writing.CloseBuffer(writer);

            systemDevice.Kernel.ServicesManager.NotifyEvent("OnUploadFinished", uploadFinishedString.ToString());

            // Re-enables the user actions that were disabled while the state was "NO".
            systemDevice.ChangeUserActionsStateDuringTransfer(false);
        }
        #endregion
    }


}

/*
 * Disconnects by winding down the device's background synchronization. BeforeRun arms a fresh
 * completion event, clears the reported flag and looks up the "Synchronized" state attribute.
 * ExecuteFunction then, only if that attribute reads YES, asks each running synchronization
 * service to stop, blocks until all confirm, and waits, within a timeout, for the attribute to
 * turn NO. The value-changed handler and the warm-start check both signal the shared
 * ManualResetEvent that ends that wait, and AfterRun reports whether this stop-and-wait path ran.
 */
using System;
using System.Collections.Generic;
using System.Threading;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.src.System;


using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;


namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// The disconnect service
    /// </summary>
    [DefaultService(false)]
    internal class DisconnectService : FunctionService, IAsynchronousServiceLauncher
    {
        #region const
        /// <summary>
        /// Identifiers of the asynchronous device services stopped on disconnect; the same five are
        /// checked again to detect a warm start with nothing left running.
        /// </summary>
        private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";
        private const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";
        private const string COMMAND_SYNCHRO_SERVICE_ID = "CommandSynchroService";
        private const string SCOPE_SYNCHRO_SERVICE_ID = "ScopeSynchroService";
        private const string CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID = "CheckForDrivePresence";
        /// <summary>
        /// Attribute whose YES/NO value tells whether synchronization is active: services are only
        /// stopped when it reads YES, and the final wait ends when it changes to NO.
        /// </summary>
        private const string SYNCHRO_ATT_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        private const string SYNCHRO_ON = "YES";
        private const string SYNCHRO_OFF = "NO";
        #endregion
        #region const
        private readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;
        #endregion

        #region fields
        /// <summary>
        /// The synchro att
        /// </summary>
        private IAttribute syncrhroAtt = null;
        /// <summary>
        /// The synchro finished
        /// </summary>
        private ManualResetEvent synchroFinished = null;
        /// <summary>
        /// Returned by AfterRun; set only after the stop-and-wait path completes, so it stays false
        /// when synchronization was already off.
        /// </summary>
        private bool servicesEnded;
        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DisconnectService"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public DisconnectService(RENLAVO.SysDev.Architecture.SystemDeviceBrick serviceOwner)
            : base("SystemFunctions", "Disconnect", serviceOwner)//FM
        {
            this.systemDevice = serviceOwner;
            this.servicesEnded = false;
        }
        #endregion

        /// <summary>
        /// Befores the run.
        /// </summary>
        /// <param name="arguments">The parameters.</param>
        /// <returns>
        ///   <c>true</c> always
        /// </returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // A new unsignaled event per run, so a NO signal left from an earlier disconnect
            // cannot end this run's wait early.
            synchroFinished = new ManualResetEvent(false);
            servicesEnded = false;
            syncrhroAtt = systemDevice.extraDataParametersManager.GetAttribute(SYNCHRO_ATT_PATH);
            return true;
        }

        /// <summary>
        /// Afters the run.
        /// </summary>
        /// <param name="interupted">if set to <c>true</c> [interupted].</param>
        /// <param name="arguments">The parameters.</param>
        /// <returns></returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { servicesEnded };
        }

        /// <summary>
        /// Executes the function after check.
        /// </summary>
        protected override bool ExecuteFunction()
        {
            // timeout wait "Synchro == NO"
            const int ALL_SERVICE_TIMEOUT = 30000;
            // Timeouts in milliseconds: 15 s while a warm start is in progress, 30 s otherwise.
            const int ALL_SERVICE_TIMEOUT_WARM_START = 15000;
            
            // Subscribing before reading the value means a switch to NO between the read and the
            // wait still sets the manual-reset event, so the later WaitOne returns at once.
            syncrhroAtt.ValueChanged += new IAttributeValueChangedHandler(syncrhroAtt_ValueChanged);

            string syncAttValue = syncrhroAtt.AsString();
            if (syncAttValue == SYNCHRO_ON)
            {
                ManualResetEvent synchroStateEvt = new ManualResetEvent(false);
                ManualResetEvent monitoringSynchroStateEvt = new ManualResetEvent(false);
                ManualResetEvent commandSynchroStateEvt = new ManualResetEvent(false);
                ManualResetEvent scopeSynchroStateEvt = new ManualResetEvent(false);
                ManualResetEvent checkForDrivePresenceStateEvt = new ManualResetEvent(false);
                List<EventWaitHandle> runningServices = new List<EventWaitHandle>();

                // Each service gets its own event, passed to its stop request, and joins the wait
                // list only if it was running, so idle services never hold the wait.
                if (systemDevice.IsServiceRunning(STATES_SYNCHRO_SERVICE_ID))
                {
                    runningServices.Add(synchroStateEvt);
                    systemDevice.StopAsynchronousDeviceService(STATES_SYNCHRO_SERVICE_ID, synchroStateEvt);
                }
                if (systemDevice.IsServiceRunning(MONITORING_SYNCHRO_SERVICE_ID))
                {
                    runningServices.Add(monitoringSynchroStateEvt);
                    systemDevice.StopAsynchronousDeviceService(MONITORING_SYNCHRO_SERVICE_ID, monitoringSynchroStateEvt);
                }
                if (systemDevice.IsServiceRunning(COMMAND_SYNCHRO_SERVICE_ID))
                {
                    runningServices.Add(commandSynchroStateEvt);
                    systemDevice.StopAsynchronousDeviceService(COMMAND_SYNCHRO_SERVICE_ID, commandSynchroStateEvt);
                }
                if (systemDevice.IsServiceRunning(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID))
                {
                    runningServices.Add(checkForDrivePresenceStateEvt);
                    systemDevice.StopAsynchronousDeviceService(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID, checkForDrivePresenceStateEvt);
                }
                // The scope service is only stopped when the device supports scope.
                if (systemDevice.ScopeSupported)
                {
                    if (systemDevice.IsServiceRunning(SCOPE_SYNCHRO_SERVICE_ID))
                    {
                        runningServices.Add(scopeSynchroStateEvt);
                        systemDevice.StopAsynchronousDeviceService(SCOPE_SYNCHRO_SERVICE_ID, scopeSynchroStateEvt);
                    }
                }

                // WaitHandle.WaitAll throws on an empty array, hence the count check; otherwise it
                // blocks with no timeout until every stop request has signaled.
                if (runningServices.Count > 0)
                    WaitHandle.WaitAll(runningServices.ToArray());

                // The timeout choice calls IsAllServicesStoppedInWarmStartMode before the wait
                // starts, and that call may already set synchroFinished, so during a warm start
                // with all five services stopped the wait returns immediately.
                bool resWait;
                // Timeout before continue regarding the mode: Warm start or not.
                lock (synchroFinished)
                    resWait = synchroFinished.WaitOne(
                        IsAllServicesStoppedInWarmStartMode() ? ALL_SERVICE_TIMEOUT_WARM_START : ALL_SERVICE_TIMEOUT, false);

                // Set whether the wait ended by signal or by timeout; the wait result is not read.
                servicesEnded = true;
            }

            // A new delegate over the same instance method compares equal to the one added above,
            // so this removes that subscription.
            syncrhroAtt.ValueChanged -= new IAttributeValueChangedHandler(syncrhroAtt_ValueChanged);

            return true;
        }
        
        private IAttribute warmStartInProgressAtt;
        private const string _WARM_START_IN_PROGRESS = "MDL#Environment|CFG#ApplicativeStates|ATB#WarmStartInProgress";

        /// <summary>
        /// Determines whether a warm start is in progress.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if a warm start is in progress; otherwise, <c>false</c>.
        /// </returns>
        private bool IsWarmStartInProgress()
        {
            bool isWarmStarting = false;
            // Looked up lazily and cached; while the lookup returns null it is retried on each
            // call and the answer stays false.
            if (warmStartInProgressAtt == null)
                warmStartInProgressAtt = systemDevice.extraDataParametersManager.GetAttribute(_WARM_START_IN_PROGRESS);
            if (warmStartInProgressAtt != null)
                isWarmStarting = warmStartInProgressAtt.AsBoolean();
            return isWarmStarting;
        }

        /// <summary>
        /// Determines whether [is all services stopped in warm start mode].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is all services stopped in warm start mode] [the specified system device]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsAllServicesStoppedInWarmStartMode()
        {
            bool allServiceStopped = false;

            // Is Warm start
            if (IsWarmStartInProgress())
            {
                // Unlike the stop sequence, this checks the scope service without regard to
                // ScopeSupported.
                if(!this.systemDevice.IsServiceRunning(STATES_SYNCHRO_SERVICE_ID)
                    && !this.systemDevice.IsServiceRunning(MONITORING_SYNCHRO_SERVICE_ID)
                    && !this.systemDevice.IsServiceRunning(COMMAND_SYNCHRO_SERVICE_ID)
                    && !this.systemDevice.IsServiceRunning(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID)
                    && !this.systemDevice.IsServiceRunning(SCOPE_SYNCHRO_SERVICE_ID))
                {
                    this.synchroFinished.Set();
                }
                // True for any warm start, even with services still running, in which case it only
                // selects the shorter timeout.
                allServiceStopped = true;
            }
            return allServiceStopped;
        }



        private delegate bool StopService(string serviceId);

        #region implementation IAsynchronousServiceLauncher

        /// <summary>
        /// Notify service execution success or failed
        /// </summary>
        /// <param name="serviceId">The service id</param>
        /// <param name="owner">The service owner</param>
        /// <param name="result">The service result</param>
        void IAsynchronousServiceLauncher.NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {}

        /// <summary>
        /// Raised on each change of the synchro attribute; any value other than NO is ignored.
        /// </summary>
        private void syncrhroAtt_ValueChanged(object sender, IAttribute attribute)
        {
            string valSyncAtt = attribute.AsString();
            if (valSyncAtt == SYNCHRO_OFF)
            {
                this.synchroFinished.Set();
            }
        }
        #endregion implementation IAsynchronousServiceLauncher
    }
}

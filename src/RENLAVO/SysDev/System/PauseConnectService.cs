/*
 * Pauses the owner's background synchronization services and blocks until each has confirmed. The
 * running ones among the states, monitoring, command and drive-presence services are paused, plus
 * the scope service when scope is supported. Each gets a fresh ManualResetEvent passed to Pause,
 * and the method then waits on those events. Returns a one-element array holding true once all of
 * them are set.
 */
using System.Threading;
using System.Collections.Generic;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    [DefaultService(false)]
    public class PauseConnectService : SynchronousService
    {
        private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";
        private const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";
        private const string COMMAND_SYNCHRO_SERVICE_ID = "CommandSynchroService";
        private const string SCOPE_SYNCHRO_SERVICE_ID = "ScopeSynchroService";
        private const string CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID = "CheckForDrivePresence";

        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Reset to false at the start of each call and set to true only after the wait has
        /// finished.
        /// </summary>
        private bool servicesPaused;

        public PauseConnectService(SystemDeviceBrick serviceOwner)
            : base("PauseConnect", serviceOwner)
        {
            systemDevice = serviceOwner;
            servicesPaused = false;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            servicesPaused = false;

            ManualResetEvent statesPauseEvent = new ManualResetEvent(false);
            ManualResetEvent monitoringPauseEvent = new ManualResetEvent(false);
            ManualResetEvent commandPauseEvent = new ManualResetEvent(false);
            ManualResetEvent scopePauseEvent = new ManualResetEvent(false);
            ManualResetEvent checkDrivePausedEvent = new ManualResetEvent(false);

            // Holds only the events of services actually paused, so WaitAll waits for nothing
            // else.
            List<EventWaitHandle> listEvents = new List<EventWaitHandle>();

            if (systemDevice.IsServiceRunning(STATES_SYNCHRO_SERVICE_ID))
            {
                listEvents.Add(statesPauseEvent);
                kernel.ServicesManager.Pause(STATES_SYNCHRO_SERVICE_ID, statesPauseEvent);
            }
            if (systemDevice.IsServiceRunning(MONITORING_SYNCHRO_SERVICE_ID))
            {
                listEvents.Add(monitoringPauseEvent);
                kernel.ServicesManager.Pause(MONITORING_SYNCHRO_SERVICE_ID, monitoringPauseEvent);
            }
            if (systemDevice.IsServiceRunning(COMMAND_SYNCHRO_SERVICE_ID))
            {
                listEvents.Add(commandPauseEvent);
                kernel.ServicesManager.Pause(COMMAND_SYNCHRO_SERVICE_ID, commandPauseEvent);
            }
            if (systemDevice.IsServiceRunning(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID))
            {
                listEvents.Add(checkDrivePausedEvent);
                kernel.ServicesManager.Pause(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID, checkDrivePausedEvent);
            }

            // The scope service is considered only when the owner supports scope.
            if (systemDevice.ScopeSupported && systemDevice.IsServiceRunning(SCOPE_SYNCHRO_SERVICE_ID))
            {
                listEvents.Add(scopePauseEvent);
                kernel.ServicesManager.Pause(SCOPE_SYNCHRO_SERVICE_ID, scopePauseEvent);
            }

            // WaitHandle.WaitAll rejects an empty array, so when no service is running the wait is
            // skipped and the call returns at once.
            if (listEvents.Count > 0)
            {
                // Waits with no timeout until every paused service's event is set.
                WaitHandle.WaitAll(listEvents.ToArray());
            }

            servicesPaused = true;

            return new object[] { servicesPaused };
        }
    }
}

/*
 * Resumes the connection's background synchronization services and blocks until each one has
 * signalled that it resumed. Each resumed service receives its own ManualResetEvent through
 * ServicesManager.Continue, and all the events are collected for a single WaitAll. The scope
 * service is included only for a system device that supports scope. Once every collected event is
 * set, the call returns {true}.
 */
using System.Threading;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
	///<summary>
	/// Resumes the synchronization services once the connection goes on
	///</summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
	public class ContinueConnectService :SynchronousService
	{
		#region Member(s)	
		/// <summary>
		/// Service ids passed to ServicesManager.Continue below.
		/// </summary>
		const string STATES_SYNCHRO_SERVICE_ID="StatesSynchro";
		const string MONITORING_SYNCHRO_SERVICE_ID="Monitoring";
		const string COMMAND_SYNCHRO_SERVICE_ID="CommandSynchroService";
		const string SCOPE_SYNCHRO_SERVICE_ID="ScopeSynchroService";
		const string CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID="CheckForDrivePresence";

		/// <summary>
		/// The service owner : the device brick
		/// </summary>
		private IDeviceBrick deviceBrick;
		#endregion Member(s)

		/// <summary>
		/// Constructor of the class
		/// </summary>
		/// <param name="serviceOwner">Service owner</param>
		public ContinueConnectService(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
			: base("ContinueConnect", (IServiceOwner)serviceOwner)
		{
			// The hard cast throws if the owner is not an IDeviceBrick, and the base constructor's
			// cast to IServiceOwner has the same requirement.
			this.deviceBrick = (IDeviceBrick)serviceOwner;
		}


		///<summary>
		/// Executes service's underlying code</summary>
		///<overrides>ArchitectureLayer.Services.SynchronousService.DoExecute</overrides>
		///<param name="parameters">Execution parameters</param>
		///<returns>Execution results</returns>
		protected override object[] DoExecute(params object[] arguments)
		{
			// Each event starts unset. The wait below ends only after every event handed to
			// Continue has been set.
			ManualResetEvent stateSynchroServiceContinued = new ManualResetEvent(false);
			ManualResetEvent monitoringSynchroServiceContinued = new ManualResetEvent(false);
			ManualResetEvent commandSynchroServiceContinued = new ManualResetEvent(false);
			ManualResetEvent scopeSynchroServiceContinued = new ManualResetEvent(false);
			ManualResetEvent checkDrivePresenceServiceContinued = new ManualResetEvent(false);

			List<EventWaitHandle> synchroServiceContinuedList = new List<EventWaitHandle>();

			// State synchronization
			synchroServiceContinuedList.Add(stateSynchroServiceContinued);
			kernel.ServicesManager.Continue(STATES_SYNCHRO_SERVICE_ID, stateSynchroServiceContinued);

			// Monitoring synchronization
			synchroServiceContinuedList.Add(monitoringSynchroServiceContinued);
			kernel.ServicesManager.Continue(MONITORING_SYNCHRO_SERVICE_ID, monitoringSynchroServiceContinued);

			// Command synchronization
			synchroServiceContinuedList.Add(commandSynchroServiceContinued);
			kernel.ServicesManager.Continue(COMMAND_SYNCHRO_SERVICE_ID, commandSynchroServiceContinued);

			// Check Drive Presence Service
			synchroServiceContinuedList.Add(checkDrivePresenceServiceContinued);
			kernel.ServicesManager.Continue(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID, checkDrivePresenceServiceContinued);

			// Scope synchronization
			SystemDeviceBrick systemDevice = this.deviceBrick as SystemDeviceBrick;
			// For any other owner, or one without scope support, the scope event is never added,
			// so the wait does not depend on it.
			if (systemDevice != null && systemDevice.ScopeSupported)
			{
				synchroServiceContinuedList.Add(scopeSynchroServiceContinued);
				kernel.ServicesManager.Continue(SCOPE_SYNCHRO_SERVICE_ID, scopeSynchroServiceContinued);
			}

			// Wait until all the synchronous service are over.
			if (synchroServiceContinuedList.Count > 0)
			{
				// WaitAll has no timeout here, so this call blocks until every listed event is
				// set. WaitAll with several handles throws NotSupportedException on an STA thread.
				WaitHandle.WaitAll(synchroServiceContinuedList.ToArray());
			}

			return new object[] { true };
		}
	}
}

/*
 * Runs the "Connect" system function: it decides whether the device may enter connected mode,
 * marks the synchronization attributes, and starts several asynchronous device synchronization
 * services with itself as their launcher. BeforeRun is expected to run first, to cache the
 * connection status attribute and decide whether the command service is used; ExecuteFunction then
 * calls CanLaunchUpload, which gates on warm start, another DTM holding the synchronized mode, the
 * active protocol and the physical reference and topology checks. Each launched service reports
 * back through NotifyAsynchronousServiceExecutionFinished, which sets its completion flag under a
 * lock, watches for a protocol timeout that triggers Disconnect, and, once all five flags are set,
 * runs the after-synchronization service and resets the states. AfterRun reports whether the
 * services were started.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Properties;
using System;
using RENLAVO.SysDev.Scope.ScopeInterface;
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Built on the owning system device, it also receives the completion notices of every service
    /// it launches.
    /// </summary>
    [DefaultService (false)]
    internal class ConnectService : FunctionService, IAsynchronousServiceLauncher
    {
        private const string BEFORE_SYNCHRO_SERVICE_ID = "BeforeConnectedMode";
        private const string AFTER_SYNCHRO_SERVICE_ID = "AfterConnectedMode";
        private const string CHK_REF_SERVICE_ID = "CheckPhysicalReference";
        private const string CHK_TOPO_SERVICE_ID = "CheckPhysicalTopology";

        private const string STATES_SYNCHRO_SERVICE_ID = "StatesSynchro";
        private const string MONITORING_SYNCHRO_SERVICE_ID = "Monitoring";
        private const string COMMAND_SYNCHRO_SERVICE_ID = "CommandSynchroService";
        private const string SCOPE_SYNCHRO_SERVICE_ID = "ScopeSynchroService";
        private const string CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID = "CheckForDrivePresence";
        private const string CONNECT_ACTION = "ConnectToDevice";
        private const string CREATE_ONLINE_ACTION = "CreateProjectOnlineAction";

        /// <summary>
        /// Boolean attribute read by IsWarmStartInProgress; while it is true, the synchronization
        /// attributes are left untouched.
        /// </summary>
        private const string _WARM_START_IN_PROGRESS = "MDL#Environment|CFG#ApplicativeStates|ATB#WarmStartInProgress";
   
        /// <summary>
        /// Values written to the DTMSynchronizedMode attribute, while the Synchronized attribute
        /// takes the numeric SynchronizedState values.
        /// </summary>
        private const string NOTSYNCHRONIZED = "NotSynchronized";
        private const string SYNCHRONIZED = "Synchronized";
        private const string SYNCHRONIZING = "Synchronizing";

        private const string FREQ_ATT_PATH = "FIXME";
        private const int commandSynchroFrequencyMultiplicator = 2;

        /// <summary>
        /// Set to 2 by CanLaunchUpload and passed to the states, monitoring and scope services.
        /// </summary>
        private int synchroFrequency;

        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Returned by AfterRun; true only once every launch in ExecuteFunction has been attempted
        /// after a successful StatesSynchro start.
        /// </summary>
        private bool servicesStarted;

        /// <summary>
        /// One completion flag per launched service; each is set when the service reports back or
        /// when it fails to launch or is not launched at all.
        /// </summary>
        private bool statesSynchroFinished = false;
        private bool monitoringFinished = false;
        private bool commandFinished = false;
        private bool scopeSynchroFinished = false;
        private bool checkForDrivePresenceFinished = false;


        private IAttribute synchronizedAtt;
        private IAttribute dtmSynchronizedModeAtt;
        /// <summary>
        /// Latched true by the first timeout seen in a completion notice and cleared by
        /// CanLaunchUpload when the upload is allowed.
        /// </summary>
        private bool connectionLost;
        private IAttribute connectedAtt;
        private IAttribute warmStartInProgressAtt;
        /// <summary>
        /// Starts true and is only ever cleared, by BeforeRun, when the command panel is not the
        /// configured use.
        /// </summary>
        private bool launchCommand = true;

		/// <summary>
		/// Cast to uint before being written, so No is 0, Yes is 1 and Synchronizing is 2.
		/// </summary>
		private enum SynchronizedState
		{
			No = 0,
			Yes,
			Synchronizing
		};

		/// <summary>
		/// Default constructor
		/// </summary>
		/// <param name="serviceOwner"></param>
		public ConnectService(SystemDeviceBrick serviceOwner)
			: base("SystemFunctions", "Connect", serviceOwner)
		{
			this.systemDevice = serviceOwner;
			this.servicesStarted = false;
		}

        /// <summary>
        /// Initialize the execution of the service
        /// <para>During the connect we don't need to start the Command if we are not in command panel mode</para>
        /// </summary>
        /// <param name="arguments">void</param>
        /// <returns></returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Any name other than "CommandPanel" switches off the command synchro service for this
            // and later runs.
            IAttribute att = systemDevice.extraDataParametersManager.GetAttribute(
                    "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CommandPanelUses|ATB#Name");
            if (att.AsString() != "CommandPanel")
            {
                launchCommand = false;
            }
            if (connectedAtt == null)
            {
                connectedAtt = systemDevice.extraDataParametersManager.GetAttribute(
                    "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value");
            }
            return true;
        }

		public bool CanLaunchUpload(params object[] arguments)
		{
			bool canLaunchUpload = true;
			bool launchWizard = false;
			// Id of the extra-data parameter model, built from the kernel domain id, from which
			// the current use case is read.
			string deviceParameterModelId = this.kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
			string currentUCKeyword = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";
			ParametersManager.Architecture.ParametersManagerBrick extraDataPM = this.kernel.ElementsProvider.GetElement<ParametersManager.Architecture.ParametersManagerBrick>(deviceParameterModelId);
			IAttribute currentUC = (IAttribute)extraDataPM.GetElement(currentUCKeyword); 
			string currentUCString = currentUC.AsString();

			// WarmStart is detected : FdtSynchronizedDTM and DTMSynchronizedMode attributes should not be modified (and updated)
			if (!IsWarmStartInProgress())
			{
				const string fdtSynchronizedDTMAttributeId = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#FDTSynchronizedDTM";
				IAttribute fdtSynchronizedDTMAttribute = (IAttribute)extraDataPM.GetElement(fdtSynchronizedDTMAttributeId);
				// Cached on first use; while it stays null, the other-DTM check and the
				// DTMSynchronizedMode updates are skipped.
				if (dtmSynchronizedModeAtt == null)
				{
					dtmSynchronizedModeAtt = systemDevice.extraDataParametersManager.GetAttribute(
						"MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#DTMSynchronizedMode");
				}
				if ((fdtSynchronizedDTMAttribute != null) && (dtmSynchronizedModeAtt != null))
				{
					string fdtSynchronizedDTMValue = fdtSynchronizedDTMAttribute.AsString();
					if (!string.IsNullOrEmpty(fdtSynchronizedDTMValue))
					{
						string dtmId = this.kernel.InformationsManager.GetDtmId();
						// A different DTM id (compared case-insensitively) means another DTM holds
						// the synchronized mode; returning here skips the reset block at the end,
						// so ExecuteFunction starts nothing.
						if (!fdtSynchronizedDTMValue.Equals(dtmId, StringComparison.InvariantCultureIgnoreCase))
						{
							dtmSynchronizedModeAtt.ChangeFrom(this, NOTSYNCHRONIZED);
							kernel.ServicesManager.NotifyError(ErrorLevel.Information, Resources.MESSAGE_ANOTHER_DTM_IN_SYNC_MODE);
							return false;
						}
					}
				}
				if (this.synchronizedAtt == null)
				{
					this.synchronizedAtt = systemDevice.extraDataParametersManager.GetAttribute(
						"MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
				}
				// Marks the attempt as in progress (value 2) before any protocol check;
				// ExecuteFunction later overwrites it with Yes, or the end of this method sets it
				// back to No.
				synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.Synchronizing);
				if (dtmSynchronizedModeAtt != null)
				{
					dtmSynchronizedModeAtt.ChangeFrom(this, SYNCHRONIZING);
				}
			}

            this.synchroFrequency = 2;
            // Clearing the flag here means the IsInTimeout test at the end only sees a timeout
            // raised after this point.
            this.systemDevice.ProtocolManager.SetTimeoutFlag(false);
            bool ret = false;
            

			// A null active protocol is treated as offline: nothing is checked and the states are
			// reset below.
			string protocolId = this.systemDevice.ProtocolManager.GetActiveProtocol();

			if (protocolId != null)
			{
				// When the current use case already is the connect or online-creation action, the
				// permission and physical checks are skipped and canLaunchUpload stays true.
				if (!currentUCString.EndsWith(CONNECT_ACTION) && !currentUCString.EndsWith(CREATE_ONLINE_ACTION))
				{
					object[] checkArguments = new object[] { systemDevice };
					object[] operationAllowedResult = this.kernel.ServicesManager.ExecuteInternalService("CheckOperationAllowed",
					new object[] { "Connect" });
					// A null or empty answer leaves launchWizard false, which blocks the upload.
					if (operationAllowedResult != null && operationAllowedResult.Length > 0)
					{
						launchWizard = (bool)operationAllowedResult[0];
					}
					if (launchWizard)
					{
						// The reference check is expected to return a bool as its first element;
						// it is cast without a length check.
						object[] objPhyRef = systemDevice.ExecuteSynchronousDeviceService(CHK_REF_SERVICE_ID, checkArguments);
						bool canLaunchWizard = (bool)objPhyRef[0];
						 canLaunchUpload = canLaunchWizard;
						if (canLaunchWizard)
						{
							object[] objPhyTopo = systemDevice.ExecuteSynchronousDeviceService(CHK_TOPO_SERVICE_ID, checkArguments);
							// Fewer than two elements counts as no answer; otherwise either false
							// value blocks the upload unless UpdateTopologyFromPhysical returns
							// true as its first element.
							if ((objPhyTopo != null) && (objPhyTopo.Length > 1))
							{
								bool topoRefEquals = (bool)objPhyTopo[0];
								bool physicalTopologyActivatedExists = (bool)objPhyTopo[1];
								if (!topoRefEquals || !physicalTopologyActivatedExists)
								{
									canLaunchUpload = false;

									// If the physical topology does not correspond to the project topology
									// generate a new project based on the physical topology, replace the project within the DTM, 
									// and let the user relaunch the 'connect to device' service

									const string serviceId = "UpdateTopologyFromPhysical";
									object[] result = this.kernel.ServicesManager.ExecuteInternalService(serviceId);
									if (result != null && result.Length > 0 && result[0] is bool && (bool)result[0])
									{
										canLaunchUpload = true;
									}

								}
							}
							else
							{
								canLaunchUpload = false; // no return code
							}
						}
						else
						{
							canLaunchUpload = false;
						}

					}
					else
					{
						canLaunchUpload = false;
					}
				}

                if (canLaunchUpload)
                {
                    // ret becomes true only when the before-synchronization service returns
                    // exactly one element, cast to bool; any other shape leaves it false and
                    // resets the states below.
                    object[] services = this.kernel.ServicesManager.ExecuteInternalService(BEFORE_SYNCHRO_SERVICE_ID, (IServiceOwner)systemDevice);
                    if (services != null && services.Length == 1)
                    {
                        ret = (bool)services[0];
                    }
                    // Re-arms timeout detection for this connection in the notification handler.
                    connectionLost = false;
                }
 
			}
			else
			{
                canLaunchUpload = false;
				this.kernel.ServicesManager.NotifyError(ErrorLevel.Information, Resources.DTM_IS_OFFLINE);
			}
			// Operator precedence makes this ((!canLaunchUpload || !ret) && dtmSynchronizedModeAtt != null)
			// || IsInTimeout(), so a timeout resets the states even when the upload was allowed.
			if ((!canLaunchUpload || !ret) && dtmSynchronizedModeAtt != null || this.systemDevice.protocolsManager.IsInTimeout())
			{
				if (!IsWarmStartInProgress())
				{
					synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.No);
					dtmSynchronizedModeAtt.ChangeFrom(this, NOTSYNCHRONIZED); // connection supposed to be in error, e.g: no response
				}
			}

		    return ret;
		}

		/// <summary>
		/// Method to determine if WarmStart is detected (into LaunchCommonservices, Connect, Disconnect)
		/// </summary>
		/// <returns>true if WarmStart is detected</returns>
		private bool IsWarmStartInProgress()
		{
			bool bWarmStart = false;

			// Fetched lazily and retried while null; a missing attribute counts as no warm start.
			if (warmStartInProgressAtt == null)
			{
				warmStartInProgressAtt = systemDevice.extraDataParametersManager.GetAttribute(_WARM_START_IN_PROGRESS);
			}
			if (warmStartInProgressAtt != null)
			{
				bWarmStart = warmStartInProgressAtt.AsBoolean();
			}

			return bWarmStart;
		}

        /// <summary>
        /// Status information of the information services
        /// </summary>
        /// <param name="interupted">void</param>
        /// <param name="arguments"> void</param>
        /// <returns></returns>
		public override object[] AfterRun(bool interupted, params object[] arguments)
		{
			// Reports only whether the services were started, whatever the interrupted flag says.
			return new object[] {servicesStarted};
		}

        /// <summary>
        /// Execute the service to synchronize the DTM
        /// </summary>
        /// <returns>true if the service is started</returns>
		protected override bool ExecuteFunction()
		{
			// Reset first, so a refused CanLaunchUpload makes AfterRun report false.
			this.servicesStarted = false;
			if (this.CanLaunchUpload())
			{
                // Notifications stay off while attributes change and services launch, and are
                // re-enabled on both exits that follow.
                systemDevice.FunctionManager.EnableNotifications(false);
				// WarmStart is detected : FdtSynchronizedDTM and DTMSynchronizedMode attributes should not be modified (and updated)
				if (!IsWarmStartInProgress())
				{
					this.synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.Yes);
					if (dtmSynchronizedModeAtt != null)
					{
						dtmSynchronizedModeAtt.ChangeFrom(this, SYNCHRONIZED);
					}
				}

                // Every completion flag is cleared before the services are launched.
                statesSynchroFinished = false;
                scopeSynchroFinished = false;
			    monitoringFinished = false;
			    commandFinished = false;
			    checkForDrivePresenceFinished = false;
					// Exec sync. services
			    bool succeed = this.systemDevice.ExecuteAsynchronousDeviceService(STATES_SYNCHRO_SERVICE_ID,
			                                                                      this,
			                                                                      this.synchroFrequency);

			    // Local copy of the field, with the same value, used for the monitoring and scope
			    // launches.
			    int synchroFrequency = this.synchroFrequency;
			    // If StatesSynchro cannot start, no other service is launched, the states return
			    // to No and NotSynchronized, and false is returned.
			    if (!succeed)
			    {
			        if (!IsWarmStartInProgress())
			        {
			            this.synchronizedAtt.ChangeFrom(this, (uint) SynchronizedState.No);
			            if (dtmSynchronizedModeAtt != null)
			            {
			                dtmSynchronizedModeAtt.ChangeFrom(this, NOTSYNCHRONIZED);
			            }
			        }
                    systemDevice.FunctionManager.EnableNotifications(true);
			        statesSynchroFinished = true;
					return this.servicesStarted;
			    }
			    else
			    {
			        // A launch that fails marks its flag at once, so completion only waits for
			        // services actually running; for example, with monitoring failing and scope
			        // unsupported, it waits for states, command and drive presence.
			        if (
			            !this.systemDevice.ExecuteAsynchronousDeviceService(MONITORING_SYNCHRO_SERVICE_ID,
			                                                                this,
			                                                                synchroFrequency))
			        {
			            monitoringFinished = true;
			        }
			        // The command service gets this fixed value instead of synchroFrequency.
			        const int COMMAND_SYNCHRO_DEFAULT = 1000;
			        if (launchCommand)
			        {
			            if (
			                !this.systemDevice.ExecuteAsynchronousDeviceService(COMMAND_SYNCHRO_SERVICE_ID, this,
			                                                                    COMMAND_SYNCHRO_DEFAULT))
			            {
			                commandFinished = true;
			            }
			        }
			        else
			        {
			            commandFinished = true;
			        }
			        // Exec async. services
			        if (
			            !this.systemDevice.ExecuteAsynchronousDeviceService(CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID, this))
			        {
			            checkForDrivePresenceFinished = true;
			        }
			        // Sync info service for scope
			        if (this.systemDevice.ScopeSupported)
			        {
			            if (
			                !this.systemDevice.ExecuteAsynchronousDeviceService(SCOPE_SYNCHRO_SERVICE_ID, this,
			                                                                    synchroFrequency))
			            {
			                scopeSynchroFinished = true;
			            }
			        }
			        else
			        {
			            scopeSynchroFinished = true;
			        }
			        this.servicesStarted = true;
			        // The protocol is locked once the launches are done; the notification handler
			        // releases it when all five flags are set.
			        this.systemDevice.protocolsManager.LockProtocol();
                    systemDevice.FunctionManager.EnableNotifications(true);
			    }

				
			}

            return this.servicesStarted;
            
           
		}

        /// <summary>
        /// Notification of the end of the execution of a asynchronous service.
        /// </summary>
        /// <param name="serviceId">Identifier of the service</param>
        /// <param name="owner">Owner of the service</param>
        /// <param name="result">Results of the asynchronous service execution.</param>
        public void NotifyAsynchronousServiceExecutionFinished(String serviceId, ArchitectureLayer.Services.IServiceOwner owner, object[] result)
        {
            // Notifications are off for the whole handler and re-enabled at its end on both
            // branches.
            systemDevice.FunctionManager.EnableNotifications(false);
            if (serviceId != "Disconnect")
            {
                // Serializes the flag update, the timeout check and the completion check against
                // other calls on this instance.
                lock (this)
                {
                    switch (serviceId)
                    {
                        // Unknown service ids set no flag but still go through the timeout and
                        // completion checks.
                        case STATES_SYNCHRO_SERVICE_ID:
                            statesSynchroFinished = true;
                            break;
                        case MONITORING_SYNCHRO_SERVICE_ID:
                            monitoringFinished = true;
                            break;
                        case COMMAND_SYNCHRO_SERVICE_ID:
                            commandFinished = true;
                            break;
                        case SCOPE_SYNCHRO_SERVICE_ID:
                            scopeSynchroFinished = true;
                            break;
                        case CHECK_FOR_DRIVE_PRESENCE_SERVICE_ID:
                            checkForDrivePresenceFinished = true;
                            break;
                        default:
                            break;
                    }
                    // Once latched, later notices do not repeat the status change, the Disconnect
                    // launch or the message until CanLaunchUpload clears it.
                    if (!connectionLost)
                    {
                        connectionLost = systemDevice.protocolsManager.IsInTimeout();
                        if (connectionLost)
                        {
                            if (connectedAtt != null)
                            {
                                connectedAtt.ChangeFrom(this, (uint)ConnectionParameter.ConnectionStatus.ConnectionLost);
                            }
                            // If connection is lost (timeout), start the disconnect service to handle this state
                            if (!this.kernel.ServicesManager.IsRunning("Disconnect"))
                            {
                                // This instance is passed as launcher; a notice carrying the id
                                // "Disconnect" is handled by the else branch below.
                                this.systemDevice.functionManager.ExecuteFunctionId("Disconnect", this);
                            }
                            kernel.ServicesManager.NotifyError(ErrorLevel.Information, String.Format(Resources.CONNECTION_LOST, kernel.SystemTag));
                        }
                    }
                    // During a warm start the after-synchronization steps are skipped even when
                    // every flag is set.
                    if (!IsWarmStartInProgress() && statesSynchroFinished && monitoringFinished && commandFinished
                        && scopeSynchroFinished && checkForDrivePresenceFinished)
                    {
                        // Launch treatments to be done after the synchronization
                        this.systemDevice.ProtocolManager.ReleaseProtocolLock();
                        // Runs with the system device as owner; its result is not read.
                        this.kernel.ServicesManager.ExecuteInternalService(AFTER_SYNCHRO_SERVICE_ID, (IServiceOwner)systemDevice);
                        // Synchronization is finished
                        synchronizedAtt.ChangeFrom(this, (uint)SynchronizedState.No);
                        // Update DTMSynchronizedMode attribute	
                        if (dtmSynchronizedModeAtt != null)
                        {
                            dtmSynchronizedModeAtt.ChangeFrom(this, NOTSYNCHRONIZED);
                        }
                        // Clears the timeout so the next connect attempt starts without it;
                        // CanLaunchUpload clears it as well.
                        this.systemDevice.protocolsManager.SetTimeoutFlag(false);
                    }
                }
            }
            else
            {
                // The disconnection was caused by loss of connection to the device
                if (connectedAtt != null && connectionLost)
                {
                    // Re-applies ConnectionLost when the disconnect followed a timeout caught by
                    // this handler.
                    connectedAtt.ChangeFrom(this, (uint)ConnectionParameter.ConnectionStatus.ConnectionLost);
                }
            }
            systemDevice.FunctionManager.EnableNotifications(true);
        }

	}
}

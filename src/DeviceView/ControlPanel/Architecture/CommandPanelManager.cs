/*
 * Registers control panel states and commands by Id, starts the polling service that watches them,
 * and passes each change it reports to every registered object with that Id.
 * CommandPanelManagerEvents is the state shared with that service: the manager adds one monitored
 * entry per new Id and hooks two handlers, and the service reads the lists and calls the handlers.
 * A command change runs each matching Command's service synchronously and hands it the result.
 * Commands should be registered before LaunchMonitoreService, since the service snapshots their
 * values only when it starts.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using DeviceView.ControlPanel.Common;


namespace DeviceView.ControlPanel.Architecture
{
    /// <summary>
    /// The manager fills these lists and the polling service reads them on each step; the service
    /// calls the two handlers.
    /// </summary>
    public class CommandPanelManagerEvents
    {
        // List of states to monitore
        public List<MonitoredState> statesListToMonitore = new List<MonitoredState>();
        // List of commands to monitore
        public List<MonitoredCommand> commandsListToMonitore = new List<MonitoredCommand>();
        // Event state changed
        public IStateValueChangedHandler stateChanged;
        // Event command changed
        public ICommandValueChangedHandler commandChanged;
    }

    /// <summary>
    /// This class provides the control panel manager interface.
    /// </summary>
    public class CommandPanelManager : ICommandPanelManager, IAsynchronousServiceLauncher
    {
        public CommandPanelManagerEvents commandManagerEvents;

        private const string SERVICE_ID = "CommandManagerService";
        /// <summary>
        /// This is passed as the service's wait between steps and must stay a ushort, because the
        /// service unboxes it as one.
        /// </summary>
        private const ushort synchroFrequency = 200; // 200 ms

        public IKernel Kernel { get; set; }
        public SystemDeviceBrick SystemDevice { get; set; }
        public IParametersManagerPort SystemExtraDataPM { get; set; }

        /// <summary>
        /// Dictionary of states to monitore.
        /// </summary>
        private Dictionary<string, List<State>> dicoZoneIdStates = new Dictionary<string, List<State>>();

        /// <summary>
        /// Dictionary of commands to monitore.
        /// </summary>
        private Dictionary<string, List<Command>> dicoZoneIdsCommands = new Dictionary<string, List<Command>>();

        public CommandPanelManager(SystemDeviceBrick systemDevice)
        {
            Kernel = systemDevice.Kernel;
            SystemDevice = systemDevice;
            SystemExtraDataPM = systemDevice.ExtraDataParametersManager;

            //attribute values attribution to COMMAND programm
            IAttribute Attribute = SystemExtraDataPM.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CommandPanelUses|ATB#Name");
            // The attribute is optional: if the path is absent, nothing is written.
            if (Attribute != null)
                Attribute.ChangeFromString(this, "ControlPanel");

            // Initialization of the events
            commandManagerEvents = new CommandPanelManagerEvents();
            // The handlers are hooked here, before the service can start, because the service
            // calls them without checking for null.
            commandManagerEvents.stateChanged += notifyStateChanged;
            commandManagerEvents.commandChanged += notifyCommandChanged;
        }

        public void Release()
        {
            // The service is stopped with the same identifier that LaunchMonitoreService starts it
            // with; the handlers are unhooked afterwards.
            SystemDevice.StopAsynchronousDeviceService(SERVICE_ID);
            commandManagerEvents.stateChanged -= notifyStateChanged;
            commandManagerEvents.commandChanged -= notifyCommandChanged;
        }

        /// <summary>
        /// States are grouped by Id, and only the first state of an Id gets a monitored entry,
        /// built on its own attribute. Example: for A and B both with Id "Z1", only A's attribute
        /// is polled, yet a change copies the value to both and calls stateChanged on each.
        /// </summary>
        public void RegisterZoneIdStates(List<State> states)
        {
            List<State> statesLocal;
            foreach (State state in states)
            {
                if (dicoZoneIdStates.ContainsKey(state.Id))
                {
                    statesLocal = dicoZoneIdStates[state.Id];
                    statesLocal.Add(state);
                    dicoZoneIdStates[state.Id] = statesLocal;
                }
                else
                {
                    dicoZoneIdStates.Add(state.Id, new List<State>() { state });
                    commandManagerEvents.statesListToMonitore.Add(new MonitoredState(state.Id, state.attribute));
                }
            }
        }

        /// <summary>
        /// This works like RegisterZoneIdStates: each command Id gets one monitored entry on the
        /// first command's attribute, and later commands with that Id only join the dispatch list.
        /// </summary>
        public void RegisterServiceIdCommands(List<Command> commands)
        {
            List<Command> commandsLocal;
            foreach (Command command in commands)
            {
                if (dicoZoneIdsCommands.ContainsKey(command.Id))
                {
                    commandsLocal = dicoZoneIdsCommands[command.Id];
                    commandsLocal.Add(command);
                    dicoZoneIdsCommands[command.Id] = commandsLocal;
                }
                else
                {
                    dicoZoneIdsCommands.Add(command.Id, new List<Command>() { command });
                    commandManagerEvents.commandsListToMonitore.Add(new MonitoredCommand(command.Id, command.attribute));
                }
            }
        }

        private void notifyStateChanged(Object sender, MonitoredState state)
        {
            String stateID = state.Id;
            // Each monitored entry is added together with its dictionary key, so this lookup finds
            // it.
            List<State> states = dicoZoneIdStates[stateID];
            foreach (State stateStore in states)
            {
                stateStore.value = state.value;
                stateStore.stateChanged(this);
            }
        }
        private void notifyCommandChanged(Object sender, MonitoredCommand command)
        {
            String commandID = command.Id;

            List<Command> commands = dicoZoneIdsCommands[commandID];
            foreach (Command commandStore in commands)
            {
                // This runs inside the service's step, once per command with this Id, even when
                // two commands share a ServiceId.
                object[] commandResult = LaunchCommandService(commandStore.ServiceId);
                commandStore.commandChanged(this, commandResult);
            }
        }

        public bool LaunchMonitoreService()
        {
            // The two trailing arguments are the pair BeforeRun expects: the ushort wait time and
            // the shared events object.
            SystemDevice.ExecuteAsynchronousDeviceService(SERVICE_ID, this, synchroFrequency, commandManagerEvents);
            return true;
        }

        public object[] LaunchCommandService(string serviceId)
        {
            Kernel.ServicesManager.SynchronousServiceRegistered(serviceId);
            // The service is registered as synchronous first; its result array goes back to the
            // caller.
            return Kernel.ServicesManager.ExecuteInternalService(serviceId);
        }

        // Retreive zones ID from XML
        public List<string> RetreiveDicoZoneIDControl(IParametersManagerPort ParameterManagerToUse)
        {
            List<string> dicoZoneIDControl = new List<string>();

            // Read the configuration thanks to PM API
            IConfiguration Configuration = ParameterManagerToUse.GetElement("MDL#ExtraDataPM|CFG#CommandPanelZones") as IConfiguration;

            // If this configuration is missing, the result is an empty list.
            if (Configuration != null)
            {
                // Read the list of parameters
                foreach (IParameter Parameter in Configuration.GetParameters())
                {
                    // Each parameter's panelId text is added in the order returned, duplicates
                    // included.
                    IAttribute Attribute = Parameter.GetAttribute("panelId");

                    String Value = Attribute.AsString();

                    // Store the value
                    dicoZoneIDControl.Add(Value);
                }
            }

            return dicoZoneIDControl;
        }

        #region IAsynchronousServiceLauncher

        /// <summary>
        /// Nothing is done when the polling service finishes, and its result is ignored.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }
        #endregion IAsynchronousServiceLauncher
    }

}

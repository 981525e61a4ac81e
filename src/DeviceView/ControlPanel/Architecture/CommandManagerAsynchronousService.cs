/*
 * Polls the attributes listed in a shared CommandPanelManagerEvents object at a fixed wait time,
 * and raises its stateChanged and commandChanged delegates when they change. BeforeRun must run
 * first: it takes the wait time and the shared object from its arguments, then snapshots every
 * command's current value. Each DoOneStep checks states before commands. A text value fires on any
 * change, while a Boolean command fires on "True" and is written back to "False".
 */
using System;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using DeviceView.ControlPanel.Common;

namespace DeviceView.ControlPanel.Architecture
{
    /// <summary>
    /// Asynchronous service monitoring the control panel states and commands.
    /// </summary>
    public class CommandManagerAsynchronousService : AsynchronousServiceLoop
    {
        /// <summary>
        /// Must stay equal to the identifier CommandPanelManager uses to start and stop this
        /// service.
        /// </summary>
        private const string SERVICE_ID = "CommandManagerService";
        /// <summary>
        /// The lists and handlers inside are filled by CommandPanelManager; this field is set only
        /// in BeforeRun, and every step reads it.
        /// </summary>
        private CommandPanelManagerEvents commandPanelManagerEvents;

        /// <summary>
        /// Constructs instance.
        /// </summary>
        public CommandManagerAsynchronousService(IDeviceBrick serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        }

        /// <summary>
        /// Prepares service run.
        /// </summary>
        /// <param name="arguments">Arguments needed for the service.</param>
        /// <returns>A boolean to indicate if all is ok.</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            if (arguments != null && arguments.Length == 2)
            {
                // The (ushort) cast unboxes, so the argument must be a boxed ushort exactly; a
                // boxed int 200 would throw InvalidCastException.
                ushort refreshFrequency = (ushort)arguments[0];
                ChangeWaitTime(refreshFrequency);
                
                commandPanelManagerEvents = (CommandPanelManagerEvents)arguments[1];
            }

            // Commands already set at start are therefore not reported as changes; states get no
            // such snapshot.
            InitializeCommandsValues();

            return true;
        }

        /// <summary>
        /// Ends service run.
        /// </summary>
        /// <param name="interupted">Boolean to indicate if the service has been stopped by the user.</param>
        /// <param name="arguments">Arguments needed for the service.</param>
        /// <returns>Return.</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] { true };
        }

        /// <summary>
        /// Executes a service step.
        /// </summary>
        protected override void DoOneStep()
        {
            ReadAllStates();

            ReadAllCommands();
        }

        private void ReadAllStates()
        {
            ushort indice;
            for (indice = 0; indice < commandPanelManagerEvents.statesListToMonitore.Count; indice++)
            {
                MonitoredState monitoredState = commandPanelManagerEvents.statesListToMonitore[indice];
                String currentValue = monitoredState.attribute.AsString();
                String storedValue = monitoredState.value;
                // If changed send event
                if (storedValue != currentValue)
                {
                    // The stored value is updated before the event. monitoredState is the same
                    // object as the list entry, so handlers see the new value and the next step
                    // finds no difference.
                    commandPanelManagerEvents.statesListToMonitore[indice].value = currentValue;
                    commandPanelManagerEvents.stateChanged(this, monitoredState);
                }
            }
        }

        private void ReadAllCommands()
        {
            ushort indice;
            for (indice = 0; indice < commandPanelManagerEvents.commandsListToMonitore.Count; indice++)
            {
                // ATB string type
                MonitoredCommand monitoredCommand = commandPanelManagerEvents.commandsListToMonitore[indice];
                String currentValue = monitoredCommand.attribute.AsString();
                // ATB Boolean type
                if (monitoredCommand.attribute.DataType.Id == "Boolean")
                {
                    // The == comparison is case-sensitive, so only the exact text "True" fires.
                    if (currentValue == Boolean.TrueString)
                    {
                        commandPanelManagerEvents.commandChanged(this, monitoredCommand);
                        // Writing "False" after the handler returns makes the attribute a one-shot
                        // trigger: it fires once per time it is set to True, and the stored value
                        // is never used for it.
                        commandPanelManagerEvents.commandsListToMonitore[indice].attribute.ChangeFromString(this, Boolean.FalseString);
                    }
                }
                else
                {
                    String storedValue = monitoredCommand.value;
                    // If changed send event
                    if (storedValue != currentValue)
                    {
                        commandPanelManagerEvents.commandsListToMonitore[indice].value = currentValue;
                        commandPanelManagerEvents.commandChanged(this, monitoredCommand);
                    }
                }
            }
        }

        private void InitializeCommandsValues()
        {
            ushort indice;
            for (indice = 0; indice < commandPanelManagerEvents.commandsListToMonitore.Count; indice++)
            {
                MonitoredCommand monitoredCommand = commandPanelManagerEvents.commandsListToMonitore[indice];
                String currentValue = monitoredCommand.attribute.AsString();
                commandPanelManagerEvents.commandsListToMonitore[indice].value = currentValue;
            }
        }
    }
}

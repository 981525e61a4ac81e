using System.Collections.Generic;
using ParametersManager.Architecture;

namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// Registers the states and commands of the command panel zones and runs their monitoring.
    /// </summary>
    public interface ICommandPanelManager
    {
        void RegisterZoneIdStates(List<State> states);
        void RegisterServiceIdCommands(List<Command> commands);
        bool LaunchMonitoreService();
        object[] LaunchCommandService(string serviceId);
        List<string> RetreiveDicoZoneIDControl(IParametersManagerPort ParameterManagerToUse);
        void Release();
    }
}

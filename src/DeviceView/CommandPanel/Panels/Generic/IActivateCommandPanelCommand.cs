/*
 * Command that adds a settable ICommandPanelActivationManager to the ICommand contract.
 */
using DeviceView.CommandPanel.Commands.Generic;

namespace DeviceView.CommandPanel.Panels.Generic
{
    public interface IActivateCommandPanelCommand : ICommand
    {
        ICommandPanelActivationManager CommandPanelActivationManager { get;set;}
    }
}

/*
 * Lets a command or component receive the ICommandTool it works with.
 */
using DeviceView.CommandPanel.Panels.Generic;

namespace DeviceView.CommandPanel.Commands.Generic
{
    public interface ICommandToolCustomer
    {
        ICommandTool Tool { get; set; }
    }
}

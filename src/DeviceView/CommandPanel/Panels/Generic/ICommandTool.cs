using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Panels.Generic
{
    /// <summary>
    /// What a command panel hands to its commands: the kernel, the owning architecture element,
    /// the registered commands, data shared between commands, dialog boxes and data paths.
    /// </summary>
    public interface ICommandTool
    {
        IKernel Kernel { get; set; }
        IArchitectureElement ArchitectureElementOwner { get; set; }
        IDictionary<string, ICommand> Commands { get; set; }
        IDictionary<string, object> CommandData { get; set; }

        int DisplayModalDialogBox(string panelId, params object[] userData);
        string GetFullAbsoluteDataPathFromCommandPanelOwner(string dataRelativePath);
        string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath);
    }
}

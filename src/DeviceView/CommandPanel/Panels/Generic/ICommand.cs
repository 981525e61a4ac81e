using System.Windows.Forms;

namespace DeviceView.CommandPanel.Panels.Generic
{
    /// <summary>
    /// A command shown in a command panel: its control takes one column of the panel, and the
    /// panel tells it each step of its own life.
    /// </summary>
    public interface ICommand
    {
        string Id { get; }
        string Title { get; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        Control Control { get; }
        ICommandTool Tool { get; set; }

        void Initialize();
        void Release();
        void LoadConfiguration(string configurationFilePath);

        void CommandPanelIsInitialized();
        void CommandPanelIsGoingToBeReleased();
        void CommandPanelIsGoingToBeDisplayed();
        void CommandPanelIsGoingToBeHidden();
        void CommandPanelIsGoingToBeActivated();
        void CommandPanelIsGoingToBeDeactivated();
    }
}

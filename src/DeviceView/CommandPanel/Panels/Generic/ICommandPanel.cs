using System.Windows.Forms;

namespace DeviceView.CommandPanel.Panels.Generic
{
    /// <summary>
    /// A command panel, as hosted alone or by a multi command panel.
    /// </summary>
    public interface ICommandPanel
    {
        string Title { get; }
        event CommandPanelTitleChangeDelegate TitleChanged;
        event CommandPanelActivatedChangeDelegate ActivatedChanged;

        bool IsInitialized { get; }
        bool IsReleased { get; }
        bool Enabled { get; set; }
        bool Visible { get; set; }
        Control CommandPanelControl { get; }

        void Initialize();
        void Release();
        void LoadConfiguration(string configurationFilePath);
        void OnReadyToRelease();
        bool RequestToReleaseScreen();
    }
}

/*
 * Holds the settings panel width and whether the channel, trigger, settings and capture panels are
 * shown; the constructor sets the defaults.
 */
namespace ScopeGUI
{
  public class UserPreference
  {
    public UserPreference()
    {
      SettingPanelWidth = 100;
      ChannelVisible = true;
      TriggerVisible = true;
      SettingsVisible = true;
      CaptureVisible = false;
    }

    public int SettingPanelWidth { get; set; }
    public bool ChannelVisible { get; set; }
    public bool TriggerVisible { get; set; }
    public bool SettingsVisible { get; set; }
    public bool CaptureVisible { get; set; }
  }
}

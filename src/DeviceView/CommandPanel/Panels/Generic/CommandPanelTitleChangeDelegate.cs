/*
 * Notification carrying the new title string, with no return value.
 */
namespace DeviceView.CommandPanel.Panels.Generic
{
    public delegate void CommandPanelTitleChangeDelegate(string title);
}

/*
 * Notification carrying the new activated flag, with no return value.
 */
namespace DeviceView.CommandPanel.Panels.Generic
{
    public delegate void CommandPanelActivatedChangeDelegate(bool activated);
}

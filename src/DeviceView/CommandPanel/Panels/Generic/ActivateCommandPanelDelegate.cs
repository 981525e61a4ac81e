/*
 * Callback that receives a requested state and answers with a bool.
 */
namespace DeviceView.CommandPanel.Panels.Generic
{
    public delegate bool ActivateCommandPanelDelegate(bool state);
}

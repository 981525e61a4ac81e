namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// Raised on a zone's State once its value has been refreshed by the command panel manager.
    /// </summary>
    public delegate void ZoneStateValueChangedHandler(object sender);
}

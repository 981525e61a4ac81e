namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// Raised by the monitoring loop when a monitored command attribute is set.
    /// </summary>
    public delegate void ICommandValueChangedHandler(object sender, MonitoredCommand command);
}

namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// Raised by the monitoring loop when a monitored state attribute reads a new value.
    /// </summary>
    public delegate void IStateValueChangedHandler(object sender, MonitoredState state);
}

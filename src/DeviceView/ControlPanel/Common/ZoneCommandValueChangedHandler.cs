namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// Raised on a zone's Command with the result of the command's service.
    /// </summary>
    public delegate void ZoneCommandValueChangedHandler(object sender, object[] result);
}

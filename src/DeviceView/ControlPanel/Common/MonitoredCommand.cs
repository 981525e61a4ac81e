using ParametersManager.Valorizations.Attributes;

namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// One command attribute polled by CommandManagerAsynchronousService, with the last value read.
    /// </summary>
    public class MonitoredCommand
    {
        public string Id;
        public IAttribute attribute;
        public string value;

        public MonitoredCommand(string id, IAttribute attribute)
        {
            this.Id = id;
            this.attribute = attribute;
        }
    }
}

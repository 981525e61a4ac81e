using ParametersManager.Valorizations.Attributes;

namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// One state attribute polled by CommandManagerAsynchronousService, with the last value read.
    /// </summary>
    public class MonitoredState
    {
        public string Id;
        public IAttribute attribute;
        public string value;

        public MonitoredState(string id, IAttribute attribute)
        {
            this.Id = id;
            this.attribute = attribute;
        }
    }
}

using ParametersManager.Valorizations.Attributes;

namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// A state a zone follows: the attribute read by the monitoring loop, its last value as text
    /// and the handler raised once the value has changed.
    /// </summary>
    public class State
    {
        public string Id;
        public IAttribute attribute;
        public string path;
        public string value;
        public ZoneStateValueChangedHandler stateChanged;

        public State(string id, IAttribute attribute, string path, string value)
        {
            this.Id = id;
            this.attribute = attribute;
            this.path = path;
            this.value = value;
        }
    }
}

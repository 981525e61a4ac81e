using ParametersManager.Valorizations.Attributes;

namespace DeviceView.ControlPanel.Common
{
    /// <summary>
    /// A command a zone sends: the attribute the zone sets, the internal service that carries the
    /// command out and the handler that receives the service's result.
    /// </summary>
    public class Command
    {
        public string Id;
        public IAttribute attribute;
        public string path;
        public string ServiceId;
        public ZoneCommandValueChangedHandler commandChanged;

        public Command(string id, IAttribute attribute, string path, string serviceId)
        {
            this.Id = id;
            this.attribute = attribute;
            this.path = path;
            this.ServiceId = serviceId;
        }
    }
}

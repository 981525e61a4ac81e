/*
 * Passes the given XML node name to the boolean state component base as its configuration root
 * node name, so each switch state component reads its own XML element.
 */
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.Switch
{
    public class SwitchCommandStateInterfaceComponentBase : DeviceView.CommandPanel.Commands.Generic.InterfaceComponent.CommandBooleanStateInterfaceComponentBase
    {
        public SwitchCommandStateInterfaceComponentBase(string rootXmlNodeName, IKernel kernel) :
            base(kernel)
        {
            this.ConfigurationRootNodeName = rootXmlNodeName;
        }
    }
}

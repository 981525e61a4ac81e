/*
 * Contract for a panel that applies a topology on request and reports data changes with whether
 * the topology can be applied.
 */
using System.Windows.Forms;

using GUILibraryInterfaces.BaseClassContainer;

using GUIDeviceLibrary.TopologyPanel.TopologyControl;

namespace GUIDeviceLibrary.TopologyPanel
{
    public interface ITopologyPanel
    {
        void ApplyTopology(object sender);

        event TopologyDataChangedDelegate TopologyDataChanged;
    }
}

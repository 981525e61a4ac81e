/*
 * Contract for a topology editor. Callers set the edition mode, link or unlink its widgets through
 * a TopologyPanel, reset its values, and subscribe to a change event. The device settings
 * collection is shown in the designer under the topology settings category and serialized by
 * content.
 */
using GUILibraryInterfaces.BaseClassContainer;
using System.ComponentModel;


namespace GUIDeviceLibrary.TopologyPanel
{
    public interface ITopologyControl
    {

        void SetTopologyMode(TopologyControl.TopologyEditionMode edtionMode);

        void LinkTopologyInterface(bool link, TopologyPanel topologyPanel);

        void ReInitialize();

        event TopologyControlAsChangedHandler topologyAsChangedHandler;
        

        #region Settings control

        [Category(TopologyControl.TopologyControl.TOPOLOGY_SETTINGS_CATEGORY_NAME)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        GUIDeviceLibrary.TopologyPanel.TopologyControl.DeviceSettingsCollection DeviceSettingsCollection { get; set; }


        #endregion
    }
}

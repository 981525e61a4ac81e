/*
 * Parameterless, void callback signature for a main device parameter value change.
 */
namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    public delegate void MainDeviceParameterValueChangedHandler();
}

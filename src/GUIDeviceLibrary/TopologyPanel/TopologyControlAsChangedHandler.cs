/*
 * Callback signature that reports whether the topology can currently be applied.
 */
namespace GUIDeviceLibrary.TopologyPanel
{
    public delegate void TopologyControlAsChangedHandler(bool TopologyCanBeApplyed);
}

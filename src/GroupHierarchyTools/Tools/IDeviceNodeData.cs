/*
 * Node data for device nodes, adding a read-only device id.
 */
namespace GroupHierarchyTools.Tools
{
	public interface IDeviceNodeData : IHierarchyNodeData
	{
		string DeviceId
		{
			get;
		}
	}
}

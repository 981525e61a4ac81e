/*
 * Node data for group nodes, adding a read-only group id.
 */
namespace GroupHierarchyTools.Tools
{
	public interface IGroupNodeData : IHierarchyNodeData
	{
		string GroupId
		{
			get;
		}
	}
}

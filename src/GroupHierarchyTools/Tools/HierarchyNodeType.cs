/*
 * Kinds of hierarchy node; None is the default zero value.
 */
namespace GroupHierarchyTools.Tools
{
	public enum HierarchyNodeType
	{
		None,
		Device,
		Group,
	}
}

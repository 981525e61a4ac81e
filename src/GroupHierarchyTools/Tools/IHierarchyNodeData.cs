/*
 * Tree node contract: a display label, a selection flag and a read-only kind. It also has a
 * settable parent and a child list with add, remove and clear operations.
 */
using System.Collections.Generic;

namespace GroupHierarchyTools.Tools
{
	public interface IHierarchyNodeData
	{
		string MyLabel
		{
			get;
			set;
		}
		bool IsSelected
		{
			get;
			set;
		}
		HierarchyNodeType NodeType
		{
			get;
		}
		IHierarchyNodeData Parent{get;set;}
		IList<IHierarchyNodeData> Childs{get;}
		void AddChild(IHierarchyNodeData child);
		void RemoveChild(IHierarchyNodeData child);
		void RemoveChilds();
	}
}

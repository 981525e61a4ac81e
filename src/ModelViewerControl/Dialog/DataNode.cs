using System.Collections.Generic;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;

namespace ModelViewerControl.Dialog
{
	/// <summary>
	/// Tree node of the model viewer: it shows a label, is named after the path of its element,
	/// and holds the attribute sets (by element id, then by attribute id) that the attributes
	/// list shows when the node is selected.
	/// </summary>
	internal abstract class DataNode : TreeNode
	{
		/// <summary>
		/// Attribute sets of the node: element id, then attribute id
		/// </summary>
		protected internal readonly Dictionary<string, Dictionary<string, IAttribute>> attributes = new Dictionary<string, Dictionary<string, IAttribute>>();

		/// <summary>
		/// Creates a node showing label, named after path
		/// </summary>
		protected DataNode(string label, string path)
			: base(label)
		{
			this.Name = path;
		}

		/// <summary>
		/// Recursive function to build the children node of this node
		/// </summary>
		public abstract void BuildChildNodes();

		/// <summary>
		/// Adds a child node
		/// </summary>
		public void AddChild(DataNode child)
		{
			this.Nodes.Add(child);
		}
	}
}

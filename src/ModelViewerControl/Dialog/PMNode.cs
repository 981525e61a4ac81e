using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;

namespace ModelViewerControl.Dialog
{
	/// <summary>
	/// Node type for Parameters Manager
	/// </summary>
	internal class PMNode : DataNode
	{
		private readonly IParametersManagerPort parametersManager = null;

		/// <summary>
		/// Public constructor for PMNodeType
		/// </summary>
		public PMNode(IParametersManagerPort myParametersManager) : base("Root", myParametersManager.Id)
		{
			this.parametersManager = myParametersManager;
		}

		/// <summary>
		/// Recursive function to build the children node of this node
		/// </summary>
		public override void BuildChildNodes()
		{
			// add models
			foreach (var mdl in this.parametersManager.GetModels())
			{
				// Each model's full subtree, configurations then groups, is built before it is
				// attached to the root.
				var node = new MDLNode(mdl);
				node.BuildChildNodes();
				this.AddChild(node);
			}
		}
	}
}

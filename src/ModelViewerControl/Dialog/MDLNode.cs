using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;

namespace ModelViewerControl.Dialog
{
	/// <summary>
	/// Node type for Model
	/// </summary>
	internal class MDLNode : DataNode
	{
		private readonly IModel model = null;

		/// <summary>
		/// Public constructor for MDLNodeType
		/// </summary>
		public MDLNode(IModel model) : base("Model : " + model.Id, model.Path)
		{
			this.model = model;
		}

		/// <summary>
		/// Recursive function to build the children node of this node
		/// </summary>
		public override void BuildChildNodes()
		{
			// add configurations
			foreach (var config in this.model.GetRootConfigurations())
			{
				// Configurations are added before groups, so they come first among this model's
				// children.
				var node = new CFGNode(config);
				// The child subtree is built before AddChild, which makes the whole build
				// depth-first.
				node.BuildChildNodes();
				this.AddChild(node);
			}

			// add groups
			foreach (var grp in this.model.GetRootGroups())
			{
				var node = new GRPNode(grp);
				node.BuildChildNodes();
				this.AddChild(node);
			}
		}
	}
}

/*
 * A group tree node that builds its child nodes recursively and records attribute sets for the
 * group and its parameters in the base attributes dictionary, keyed by id.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;

namespace ModelViewerControl.Dialog
{
	/// <summary>
	/// Node type for Group
	/// </summary>
	internal class GRPNode : DataNode
	{
		private readonly IGroup group = null;

		/// <summary>
		/// Public constructor for GRPNodeType
		/// </summary>
		public GRPNode(IGroup group)
			: base("Group : " + group.Id, group.Path)
		{
			this.group = group;
		}

		/// <summary>
		/// Recursive function to build the children node of this node
		/// </summary>
		public override void BuildChildNodes()
		{
			// add sub groups
			foreach (var subgroup in this.group.GetSubgroups())
			{
				var node = new GRPNode(subgroup);
				// Each subgroup builds its whole subtree before it is added, so the tree is built
				// depth first.
				node.BuildChildNodes();
				this.AddChild(node);
			}

			// add the group's own attributes, then its parameters
			var attributesSet = new Dictionary<string, IAttribute>();
			// A constant "Id" attribute holding the group id goes in first, so a group attribute
			// named "Id" is skipped by the ContainsKey check below.
			IExtendedAttribute idAttr = new StringAttribute(new StringType(), "Id", false, this.group.Id);
			attributesSet.Add(idAttr.Id, idAttr);
			var attr = this.group.GetAttributes();
			if (attr != null)
			{
				foreach (var attrValue in attr)
				{
					if (!attributesSet.ContainsKey(attrValue.Key))
					{
						attributesSet.Add(attrValue.Key, attrValue.Value);
					}
				}
			}
			// The group's entry uses the indexer, so it replaces any set already stored under that
			// id.
			attributes[this.group.Id] = attributesSet;
			foreach (var param in this.group.GetParameters())
			{
				var newAttributeSet = new Dictionary<string, IAttribute>();
				// Each parameter gets the same constant "Id" attribute first, holding the
				// parameter id.
				idAttr = new StringAttribute(new StringType(), "Id", false, param.Id);
				newAttributeSet.Add(idAttr.Id, idAttr);
				var existingAttributes = param.GetAttributes();
				if (existingAttributes != null)
				{
					foreach (var attributeInSet in existingAttributes)
					{
						if (!newAttributeSet.ContainsKey(attributeInSet.Key))
						{
							newAttributeSet.Add(attributeInSet.Key, attributeInSet.Value);
						}
					}
				}

				// Unlike the group entry, a parameter id that is already present keeps its first
				// set. Group and parameter ids share one key space, so the same id on both means
				// only one of them is stored.
				if (!attributes.ContainsKey(param.Id))
				{
					attributes.Add(param.Id, newAttributeSet);
				}
			}
		}
	}
}

using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace ModelViewerControl.Dialog
{
	/// <summary>
	/// Node type for Configuration
	/// </summary>
	internal class CFGNode : DataNode
	{
		private readonly IConfiguration configuration = null;

		/// <summary>
		/// Public constructor for CFGNodeType
		/// </summary>
		public CFGNode(IConfiguration configuration)
			: base("Config : " + configuration.Id, configuration.Path)
		{
			this.configuration = configuration;
		}

		/// <summary>
		/// Recursive function to build the children node of this node
		/// </summary>
		public override void BuildChildNodes()
		{
			// add configurations
			foreach (var config in this.configuration.GetSubConfigurations())
			{
				var node = new CFGNode(config);
				// Built depth-first: each subtree is complete before it is attached.
				node.BuildChildNodes();
				this.AddChild(node);
			}

			// add parameters
			var attributesSet = new Dictionary<string, IAttribute>();
			// A synthetic Id attribute comes first; the configuration's own
			// "Id" entry, if any, is dropped.
			IExtendedAttribute idAttr = new StringAttribute(new StringType(), "Id", false, this.configuration.Id);
			attributesSet.Add(idAttr.Id, idAttr);
			var attr = this.configuration.GetAttributes();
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
			// Add throws if this configuration's Id is already a key in attributes.
			attributes.Add(this.configuration.Id, attributesSet);
			foreach (var param in this.configuration.GetParameters())
			{
				var newAttributeSet = new Dictionary<string, IAttribute>();
				idAttr = new StringAttribute(new StringType(), "Id", false, param.Id);
				newAttributeSet.Add(idAttr.Id, idAttr);
				var existingAttributes = param.GetAttributes();
				if (existingAttributes != null)
				{
					foreach (var attributeInSet in existingAttributes)
					{
						// A parameter's own "Id" entry is dropped, so the Id cell shows param.Id.
						if (!newAttributeSet.ContainsKey(attributeInSet.Key))
						{
							newAttributeSet.Add(attributeInSet.Key, attributeInSet.Value);
						}
					}
				}
				
				// When a parameter Id repeats an existing key, the first set is kept.
				if (!attributes.ContainsKey(param.Id))
				{
					attributes.Add(param.Id, newAttributeSet);
				}
			}
		}
	}
}

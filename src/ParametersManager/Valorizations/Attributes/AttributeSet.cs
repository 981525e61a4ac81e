using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// Conteneur d'attributs.
	/// </summary>
	public class AttributeSet : Element
	{
		#region private fields
		/// <summary>
		/// This stays null until the first AddAttribute call.
		/// </summary>
		private ElementDictionary<Attribute> attributes;
		#endregion

		#region constructor
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="myId">Identifiant de la famille.</param>
		public AttributeSet(string myId, IAttributeSetDescriptor attributeSetDescriptor)
			: base(myId)
		{
		}
		#endregion

		#region protected properties
		/// <summary>
		/// Gets or sets the attributes of this instance.
		/// </summary>
		protected ElementDictionary<Attribute> MyAttributes
		{
			get { return this.attributes; }
			set { this.attributes = value; }
		}
		#endregion

		#region public methods
		/// <summary>Gets the attributes.</summary>
		public virtual Dictionary<string, IExtendedAttribute> GetAttributes()
		{
			// The result is null, not empty, when no attribute has been added.
			Dictionary<string, IExtendedAttribute> extendedAttributes = null;

			if (this.attributes != null)
			{
				// The dictionary is copied under a lock on itself, so the caller gets a snapshot.
				// Two attributes with the same Id would make Add throw.
				lock(this.attributes)
				{
					extendedAttributes = new Dictionary<string, IExtendedAttribute>();
					foreach(Attribute element in this.attributes.Values)
					{
						extendedAttributes.Add(element.Id, element);
					}
				}
			}
			return extendedAttributes;
		}

		/// <summary>Gets the attribute.</summary>
		/// <value>The attribute.</value>
		/// <param name="attributeId">value.</param>
		public virtual IExtendedAttribute GetAttribute(string attributeId)
		{
			IExtendedAttribute returnedAttribute = null;

			if ((this.attributes != null) && (attributeId != null))
			{
				bool success = this.attributes.ContainsKey(attributeId);
				if (success)
				{
					returnedAttribute = this.attributes[attributeId];
				}
			}
			return returnedAttribute;
		}
		/// <summary>Ajoute un attribut.</summary>
		/// <param name="attribute">Attribut à ajouter.</param>
		public virtual void AddAttribute(Attribute attribute)
		{
			if (attribute != null)
			{
				if (this.attributes == null)
				{
					this.attributes = new ElementDictionary<Attribute>();
				}
				// A duplicate is ignored and keeps its first parent.
				lock(this.attributes)
				{
					bool success = this.attributes.ContainsKey(attribute);
					if (!success)
					{
						this.attributes.Add(attribute);
						attribute.Parent = this;
					}
				}
			}
		}
		#endregion

		#region ITreeNode Membres
		/// <summary>
		/// Recalcule les chemins d'accès aux objets.
		/// </summary>
		public override string UpdatePathes()
		{
			// Parent must be set before the path is built, otherwise this throws
			// NullReferenceException.
			return ElementPath._CreatePath(this.Parent.Path, "PRM", this.Id);
		}
        #endregion

        #region IAttributeSetDescriptor Membres
        /// <summary>
        /// Gets the descriptor.
        /// </summary>
        /// <returns></returns>
        public IAttributeSetDescriptor GetDescriptor()
        {
            return null;
        }
        #endregion
    }
}

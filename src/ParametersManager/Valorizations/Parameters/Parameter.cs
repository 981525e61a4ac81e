using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.Parameters;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Parameters
{
    /// <summary>
    /// Implementation of the IParameter interface
    /// </summary>
    internal sealed class Parameter : AttributeSet, IParameter, IElement
    {
        #region Properties
        /// <summary>
        /// Get the template ID of the parameter.
        /// </summary>
        public string TemplateId
        {
            get;
            private set;
        }

        private Dictionary<string, IExtendedAttribute> linkedAttributes = null;
        private Dictionary<string, IExtendedAttribute> LinkedAttributes
        {
            get
            {
                // Locking on the field itself throws ArgumentNullException while it is still null,
                // so callers check the field for null before using this property.
                lock (linkedAttributes)
                {
                    return linkedAttributes;
                }
            }
            set
            {
                lock (linkedAttributes)
                {
                    linkedAttributes = value;
                }
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="myId">ID of the new parameter</param>
        /// <param name="myDescriptor">Descriptor of the base parameter of this new parameter</param>
        public Parameter(string myId, IParameterDescriptor myDescriptor)
            : base(myId, myDescriptor)
        {
            // A descriptor without a template leaves TemplateId null.
            if (myDescriptor.GetTemplate() != null)
            {
                TemplateId = myDescriptor.GetTemplate().Id;
            }

            Persisted = myDescriptor.IsPersistent;
        }
        #endregion

        #region IParameter Members
        /// <summary>
        /// Get the descriptor of the parameter.
        /// </summary>
        /// <returns>Null, the descriptor is not available</returns>
        public IParameterDescriptor GetDescriptor()
        {
            // Callers always get null here, even though the constructor was given a descriptor.
            return null;
        }
        #endregion

        #region override of AttributeSet
        /// <summary>
        /// Get a child element of the parameter, using its path.
        /// </summary>
        /// <param name="childPath">Path of the child element</param>
        /// <returns>The requested child element, null if not found</returns>
        public override IElement GetChild(string childPath)
        {
            IElement result = null;

            string nodeToParse = ElementPath._GetFirstNode(childPath);
            string elementType = ElementPath._GetFirstElementType(nodeToParse);
            string elementId = ElementPath._GetFirstElementId(nodeToParse);

            switch (elementType)
            {
                case "ATB":
                    bool parentTargeted = false;
                    if (MyAttributes != null)
                    {
                        // Own attributes are looked up first, so an own attribute hides a linked
                        // one with the same id.
                        parentTargeted = MyAttributes.ContainsKey(elementId);
                    }
                    if (parentTargeted)
                    {
                        result = MyAttributes[elementId];
                    }
                    else if (linkedAttributes != null && LinkedAttributes.ContainsKey(elementId))
                    {
                        result = LinkedAttributes[elementId];
                    }
                    break;
            }

            if (result != null)
            {
                // The rest of the path is resolved on the found child. For example, a path of two
                // nodes takes the attribute from the first node and resolves the second node
                // inside it.
                childPath = ElementPath._RemoveFirstNode(childPath);
                if (!string.IsNullOrEmpty(childPath))
                    result = result.GetChild(childPath);
            }

            return result;
        }

        /// <summary>
        /// Get the attributes of the parameter.
        /// </summary>
        /// <returns>The list of attributes</returns>
        public override Dictionary<string, IExtendedAttribute> GetAttributes()
        {
            Dictionary<string, IExtendedAttribute> result = null;

            Dictionary<string, IExtendedAttribute> parentAttributes = base.GetAttributes();
            if (parentAttributes != null)
            {
                // A copy is returned, so callers that change it do not change the parameter's own
                // attributes.
                result = new Dictionary<string, IExtendedAttribute>(parentAttributes);
            }

            if (linkedAttributes != null)
            {
                lock (linkedAttributes)
                {
                    if (parentAttributes == null)
                    {
                        result = new Dictionary<string, IExtendedAttribute>();
                    }
                    foreach(KeyValuePair<string, IExtendedAttribute> pair in linkedAttributes)
                    {
                        // An own attribute hides a linked one with the same id.
                        if (!result.ContainsKey(pair.Key))
                        {
                            result.Add(pair.Key, pair.Value);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get an attribute of the parameter.
        /// </summary>
        /// <param name="attributeId">Id of the requested attribute</param>
        /// <returns>The requested attribute, null if not found</returns>
        public override IExtendedAttribute GetAttribute(string attributeId)
        {
            IExtendedAttribute result = base.GetAttribute(attributeId);
            if (result == null && linkedAttributes != null && LinkedAttributes.ContainsKey(attributeId))
            {
                result = LinkedAttributes[attributeId];
            }
            return result;
        }

        /// <summary>
        /// Add a linked attribute to the parameter.
        /// </summary>
        /// <param name="localId">The local id of the attribute</param>
        /// <param name="attribute">The linked attribute to add</param>
        public void AddAttribute(string localId, Attribute attribute)
        {
            if (linkedAttributes == null)
            {
                // The dictionary is created lazily, so the locking property can be used only after
                // this point.
                linkedAttributes = new Dictionary<string, IExtendedAttribute>();
            }

            // A duplicate local id is ignored, and the first attribute added under that id is
            // kept.
            if (!LinkedAttributes.ContainsKey(localId))
            {
                LinkedAttributes.Add(localId, attribute);
            }
        }
        #endregion

        #region IPersistentElement Members

        private bool persisted = true;

        /// <summary>
        /// Determines whether the parameter is persisted.
        /// </summary>
        /// <returns>True if the parameter is persisted; otherwise, false.</returns>
        public bool Persisted
        {
            get
            {
                return persisted;
            }
            set
            {
                persisted = value;
            }
        }

        #endregion
    }
}

/*
 * Leaf node of an operation tree that stands for one attribute: executing it yields the same
 * attribute instance it holds, its type is that attribute's data type, and it reports the
 * attribute as an input.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
    internal class AttributeOperation : IOperationNode
    {
        private readonly IAttribute internalAttribute;

        public AttributeOperation(IAttribute attribute)
        {
            internalAttribute = attribute;
        }
        
        #region Implement IOperationNode

        public IAttribute Execute()
        {
            return internalAttribute;
        }

        public IDataType GetReturnType()
        {
            return internalAttribute.DataType;
        }

        /// <summary>
        /// The Contains check keeps one entry per attribute, so a condition that reads A twice
        /// indexes its rule under A once, and the rule runs once per change.
        /// </summary>
        public void GetInputAttributes(List<IAttribute> inputAttributes)
        {
            if (!inputAttributes.Contains(internalAttribute))
            {
                inputAttributes.Add(internalAttribute);
            }
        }

        #endregion
    }
}

/*
 * Leaf of an operation template that stands for one named dependency argument; BuildNew resolves
 * that name in the bound-argument map and yields an AttributeOperation over the attribute found.
 */
using System;
using System.Collections.Generic;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Loading
{
    internal class AttributePattern : IOperationDefinition
    {
        private readonly string argPatternName;

        public AttributePattern(string attributeName)
        {
            this.argPatternName = attributeName;
        }

        #region Implement IOperationDefinition

        public string AttributeName
        {
            get { return argPatternName; }
        }

        #endregion
        
        #region Implement IPatternArg

        /// <summary>
        /// An unbound name throws ArgumentException, which DependencyPattern rewraps as a failure
        /// to build the condition or the action.
        /// </summary>
        public IOperationNode BuildNew(Dictionary<string, IAttribute> attributesArgs)
        {
            if (!attributesArgs.ContainsKey(argPatternName))
            {
                throw new ArgumentException("Unable to get the '" + argPatternName + "' attributes.");
            }
            IAttribute attribute = attributesArgs[argPatternName];
            return new AttributeOperation(attribute);
        }
        
        #endregion
    }
}

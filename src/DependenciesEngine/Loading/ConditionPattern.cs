/*
 * Wraps a parsed operation definition. Each BuildNew call turns it into a fresh operation node
 * bound to the given named argument attributes and returns that node inside a new Condition.
 */
using System.Collections.Generic;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Loading
{
    class ConditionPattern
    {
        private readonly IOperationDefinition internalOperation;

        public ConditionPattern(IOperationDefinition operationDefinition)
        {
            internalOperation = operationDefinition;
        }

        public Condition BuildNew(Dictionary<string, IAttribute> attributesArgs)
        {
            IOperationNode op = internalOperation.BuildNew(attributesArgs);
            return new Condition(op);
        }
    }
}

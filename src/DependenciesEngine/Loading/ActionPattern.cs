/*
 * Template for an action made of a single operation: BuildNew instantiates the wrapped
 * OperationPattern against the bound attributes and wraps the resulting node in a new Action.
 */
using System.Collections.Generic;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;
using Action=DependenciesEngine.Runtime.Action;

namespace DependenciesEngine.Loading
{
    internal class ActionPattern
    {
        private readonly OperationPattern internalOperation;

        public ActionPattern(OperationPattern operation)
        {
            internalOperation = operation;
        }

        /// <summary>
        /// Each call builds fresh nodes, so built actions never share operation trees.
        /// </summary>
        public Action BuildNew(Dictionary<string, IAttribute> attributesArgs)
        {
            return new Action(new IOperationNode[1]
                                              {
                                                  internalOperation.BuildNew(attributesArgs)
                                              });
        }
    }
}

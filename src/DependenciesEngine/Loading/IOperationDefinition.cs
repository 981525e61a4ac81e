/*
 * Contract for parsed definitions that build a runtime operation node from named argument
 * attributes.
 */
using System.Collections.Generic;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Loading
{
    interface IOperationDefinition
    {
        IOperationNode BuildNew(Dictionary<string, IAttribute> attributesArgs);
    }
}

/*
 * Runtime node of an operation tree: it executes to an attribute, reports its result type, and
 * fills a caller-supplied list with its input attributes.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
    interface IOperationNode
    {
        IAttribute Execute();
        IDataType GetReturnType();
        void GetInputAttributes(List<IAttribute> inputAttributes);
    }
}

/*
 * Boolean guard of a dependency: Check executes the operation tree and reads the result with
 * AsBoolean. GetInputAttributes lists the attributes in that tree, which are the ones the engine
 * subscribes to, so attributes read only by actions never trigger the rule.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
    internal class Condition
    {
        private readonly IOperationNode internalOperation;

        public Condition(IOperationNode operationNode)
        {
            internalOperation = operationNode;
        }

        public bool Check()
        {
            IAttribute returnedValue = internalOperation.Execute();
            return returnedValue.AsBoolean();
        }

        public IEnumerable<IAttribute> GetInputAttributes()
        {
            List<IAttribute> inputAttributes = new List<IAttribute>();
            internalOperation.GetInputAttributes(inputAttributes);
            return inputAttributes;
        }
    }
}

/*
 * Inner node of an operation tree: it holds an operation and argument nodes, which are attribute
 * leaves or further OperationNodes. Execute evaluates the arguments depth-first, left to right,
 * and passes their results as an array to the operation. Its return type is the operation's
 * declared return type.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Runtime
{
    internal class OperationNode : IOperationNode
    {
        private readonly IOperation operation;
        private readonly List<IOperationNode> arguments;
        /// <summary>
        /// Created empty by the constructor; GetInputAttributes adds its entries before those found
        /// in the arguments.
        /// </summary>
        private IList<IAttribute> directAttributes;

        public OperationNode(IOperation internalOperation, params IOperationNode[] operationArguments)
        {
            operation = internalOperation;
            arguments = new List<IOperationNode>();
            directAttributes = new List<IAttribute>();
            AddArguments(operationArguments);
        }

        /// <summary>
        /// Appends after any arguments already present; this order is the order in which the
        /// operation receives its values.
        /// </summary>
        public void AddArguments(params IOperationNode[] operationArguments)
        {
            foreach (IOperationNode argument in operationArguments)
            {
                arguments.Add(argument);
            }
        }
        
        #region Implement IOperationNode

        public IAttribute Execute()
        {
            List<IAttribute> operationArguments = new List<IAttribute>();
            foreach (IOperationNode argument in arguments)
            {
                operationArguments.Add(argument.Execute());
            }
            return operation.Execute(operationArguments.ToArray());
        }

        public IDataType GetReturnType()
        {
            return operation.ReturnType;
        }

        public void GetInputAttributes(List<IAttribute> inputAttributes)
        {
            // The recursion reaches every leaf below this node, and each attribute leaf adds its
            // attribute only if it is not already listed.
            inputAttributes.AddRange(directAttributes);
            foreach (IOperationNode argument in arguments)
            {
                argument.GetInputAttributes(inputAttributes);
            }
        }
        
        #endregion
    }
}

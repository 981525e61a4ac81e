/*
 * Template for an operation call whose arguments are further templates, forming a tree with
 * AttributePattern leaves. BuildNew builds the arguments depth-first, then picks the operation
 * overload from the data provider by name and by the arguments' return types.
 */
using System;
using System.Collections.Generic;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations;
using DependenciesEngine.Runtime;
using ParametersManager.Valorizations.Attributes;

namespace DependenciesEngine.Loading
{
    internal class OperationPattern : IOperationDefinition
    {
        private readonly string name;
        private readonly DataProvider provider;
        /// <summary>
        /// Argument order matters: it sets both the overload lookup and the order in which the
        /// built node evaluates its arguments.
        /// </summary>
        private readonly List<IOperationDefinition> patternArgs;

        public OperationPattern(DataProvider provider, string operationName)
        {
            this.provider = provider;
            name = operationName;
            patternArgs = new List<IOperationDefinition>();
        }

        public void AddArgument(IOperationDefinition patternArg)
        {
            patternArgs.Add(patternArg);
        }

        #region Implement IPatternArg

        /// <summary>
        /// Example: for an operation named op whose arguments are an attribute of type T1 and a
        /// sub-operation returning T2, the lookup is GetOperation("op", [T1, T2]), and the
        /// resulting node evaluates its arguments in that same order.
        /// </summary>
        public IOperationNode BuildNew(Dictionary<string, IAttribute> attributesArgs)
        {
            IOperationNode subOperationNode = null;

            List<IDataType> argumentsTypes = new List<IDataType>();
            List<IOperationNode> argumentsList = new List<IOperationNode>();
            //Build all sub operations (args)
            foreach (IOperationDefinition patternArg in patternArgs)
            {
                //Create a new instance for each argument
                subOperationNode = patternArg.BuildNew(attributesArgs);
                argumentsList.Add(subOperationNode);
                //Remember all arguments data types
                argumentsTypes.Add(subOperationNode.GetReturnType());
            }
            //Check if the operation exists (overload)
            IOperation operation = provider.GetOperation(name, argumentsTypes.ToArray());
            // A null result means no overload matches these argument types; the exception names
            // the operation but not the types.
            if (operation == null)
            {
                throw new Exception("Cannot get the operation with name '" + name + "' with the given arguments.");
            }
            //Create the new node with the operation and the arguments
            return new OperationNode(operation, argumentsList.ToArray());
        }

        #endregion
    }
}

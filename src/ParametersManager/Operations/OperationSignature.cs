/*
 * Names an operation and the argument types it takes. SupportsSignature matches another signature
 * by equal name and argument count, then asks each own argument type whether it supports the type
 * at the same position.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations
{
    /// <exclude />
    public class OperationSignature
    {
        protected readonly IList<IDataType> arguments;
        protected readonly string name;

        public OperationSignature(string operationName, params IDataType[] operationArguments)
        {
            name = operationName;
            // The params array is copied into a new list, while Arguments exposes that list
            // itself, so callers can change it.
            arguments = new List<IDataType>(operationArguments);
        }

        public string Name
        {
            get { return name; }
        }

        public IList<IDataType> Arguments
        {
            get { return arguments; }
        }

        public virtual bool SupportsSignature(OperationSignature signature)
        {
            bool supports = name.Equals(signature.Name);
            if (supports)
            {
                supports = arguments.Count == signature.Arguments.Count;
            }
            if (supports)
            {
                // Stops at the first position whose own type rejects the other type. With matching
                // names and no arguments, the loop is skipped and the result is true.
                for (int i = 0; i < arguments.Count; i++)
                {
                    IDataType dataType = arguments[i];
                    IDataType otherArgument = signature.Arguments[i];
                    supports = dataType.SupportsType(otherArgument);
                    if (!supports)
                    {
                        break;
                    }
                }
            }
            return supports;
        }
    }
}

/*
 * Base for two-operand comparison signatures that return a Boolean, built with one argument type
 * used for both operands. SupportsSignature checks the name, the argument count and that the count
 * is two, then hands both given types to CheckArguments. Subclasses perform the comparison itself
 * in ExecuteComparison.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Comparison
{
    internal abstract class ComparisonOperationSignature : OperationSignatureBase
    {
        private readonly IDataType argumentType;

        internal ComparisonOperationSignature(IDataType argumentType, string operationName)
            : base(BooleanTypeFactory._BooleanType, operationName, argumentType, argumentType)
        {
            this.argumentType = argumentType;
        }

        public IDataType ArgumentType
        {
            get { return argumentType; }
        }

        public override bool SupportsSignature(OperationSignature signature)
        {
            // Checks run in sequence and stop at the first failure, so signature.Arguments is only
            // indexed once its count is known to be two.
            bool supports = name.Equals(signature.Name);
            if (supports)
            {
                supports = arguments.Count == signature.Arguments.Count;
            }
            if (supports)
            {
                supports = arguments.Count == Operation.TwoArguments;
            }
            if (supports)
            {
                IDataType arg1 = signature.Arguments[0];
                IDataType arg2 = signature.Arguments[1];
                supports = CheckArguments(arg1, arg2);
            }
            return supports;
        }

        public abstract bool ExecuteComparison(IAttribute firstOperand, IAttribute secundOperand);

        public virtual bool CheckArguments(IDataType argument1, IDataType argument2)
        {
            bool supports;
            // Both given types must share an Id, and then the stored argument type must support
            // that type; for example, (A, A) passes only if arguments[0].SupportsType(A).
            supports = argument1.Id.Equals(argument2.Id);
            if (supports)
            {
                supports = this.arguments[0].SupportsType(argument1);
            }
            return supports;
        }
    }
}

/*
 * Provides Equal for mixed types over a given base type by reusing a numeric comparison signature.
 * The constructor takes that signature's argument type, CheckArguments accepts only pairs of
 * MixedType<BaseType>, and ExecuteComparison passes both operands to the wrapped signature
 * unchanged.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Mixed;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Comparison
{
    internal sealed class EqualMixedOperationSignature<BaseType>
        : EqualOperationSignature<BaseType>
        where BaseType : System.IComparable
    {
        private readonly ComparisonOperationSignature internalNumericOperationSignature;

        public EqualMixedOperationSignature(ComparisonOperationSignature internalNumericOperationSignature)
            : base(internalNumericOperationSignature.ArgumentType)
        {
            this.internalNumericOperationSignature = internalNumericOperationSignature;
        }

        public override bool CheckArguments(IDataType argument1, IDataType argument2)
        {
            // Both arguments must be MixedType of this same BaseType, so a mixed type paired with
            // a plain numeric type is rejected.
            bool argumentsAreValid = false;
            // Mixed Types are used to generate signature.
            if (argument1 is MixedType<BaseType>
                && argument2 is MixedType<BaseType>)
            {
                argumentsAreValid = true;
            }

            return argumentsAreValid;
        }

        public override bool ExecuteComparison(IAttribute firstOperand, IAttribute secundOperand)
        {
            // Two listening mixed attributes don't make anything different than simple numeric one.
            return internalNumericOperationSignature.
                    ExecuteComparison(firstOperand, secundOperand);
        }
    }
}

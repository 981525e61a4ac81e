/*
 * Adapts an existing numeric comparison signature to mixed types. Argument checking accepts only a
 * pair of MixedType<BaseType> types, and the comparison itself is handed unchanged to the wrapped
 * numeric signature.
 */
namespace ParametersManager.Operations.Comparison.Mixed
{
    using System;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Descriptors.DataTypes.Mixed;
    using ParametersManager.Valorizations.Attributes;

    internal sealed class MixedCompareOperationSignature<BaseType, OperationType>
        : ComparisonOperationSignature
    where
        BaseType : IComparable
    where
        OperationType : Operation, new()
    {
        #region fields

        /// <summary>
        /// The numeric signature that performs the actual comparison; it is set once in the
        /// constructor.
        /// </summary>
        private readonly ComparisonOperationSignature internalNumericOperationSignature;

        #endregion fields

        #region Lifecycle

        public MixedCompareOperationSignature(string operationName, ComparisonOperationSignature internalNumericOperationSignature, MixedType<BaseType> argumentType)
            : base(argumentType, operationName)
        {
            this.internalNumericOperationSignature = internalNumericOperationSignature;
        }

        #endregion Lifecycle

        /// <summary>
        /// Both arguments must be MixedType types with this BaseType; a null argument or any other
        /// type, including a plain numeric type, gives false.
        /// </summary>
        public override bool CheckArguments(IDataType argument1, IDataType argument2)
        {
            bool result = false;

            MixedType<BaseType> firstMixedType = argument1 as MixedType<BaseType>;
            MixedType<BaseType> secondMixedType = argument2 as MixedType<BaseType>;

            if (firstMixedType != null && secondMixedType != null)
            {
                result = true;
            }

            return result;
        }

        public override bool ExecuteComparison(IAttribute firstOperand, IAttribute secundOperand)
        {
            // The operands reach the inner signature unchanged, so their AsObject values must
            // satisfy that signature's casts.
            return this.internalNumericOperationSignature.ExecuteComparison(firstOperand, secundOperand);
        }

        public override Operation NewOperation()
        {
            return new OperationType();
        }
    }
}

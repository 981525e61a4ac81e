/*
 * Comparison signature for enum types over BaseType. It accepts any pair of EnumType<BaseType>
 * arguments and hands the actual comparison to a wrapped numeric signature, passing the enum
 * attributes unchanged. NewOperation builds an OperationType instance through the new()
 * constraint.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ParametersManager.Operations.Comparison.Enum
{
    internal sealed class EnumCompareOperationSignature<BaseType, OperationType> : ComparisonOperationSignature
        where BaseType : IComparable
        where OperationType : Operation, new()
    {
        private ComparisonOperationSignature internalNumericOperationSignature;

        public EnumCompareOperationSignature(string operationName, ComparisonOperationSignature internalNumericOperationSignature, EnumType<BaseType> argumentType)
            : base(argumentType, operationName)
        {
            this.internalNumericOperationSignature = internalNumericOperationSignature;
        }

        public override bool ExecuteComparison(IAttribute firstOperand, IAttribute secundOperand)
        {
            // The as casts yield null for operands that are not EnumAttribute<BaseType>, and those
            // nulls go straight to the inner signature.
            EnumAttribute<BaseType> firstEnumOperand = firstOperand as EnumAttribute<BaseType>;
            EnumAttribute<BaseType> secondEnumOperand = secundOperand as EnumAttribute<BaseType>;
            return internalNumericOperationSignature.ExecuteComparison(firstEnumOperand, secondEnumOperand);
        }

        /// <summary>
        /// Replaces the base Id check: any two EnumType&lt;BaseType&gt; values pass, even when
        /// their Ids differ, and the stored argument type is not consulted.
        /// </summary>
        public override bool CheckArguments(IDataType argument1, IDataType argument2)
        {
            bool returnValue = false;
            if (argument1 is EnumType<BaseType> && argument2 is EnumType<BaseType>)
            {
                returnValue = true;
            }
            return returnValue;
        }

        public override Operation NewOperation()
        {
            return new OperationType();
        }
    }
}

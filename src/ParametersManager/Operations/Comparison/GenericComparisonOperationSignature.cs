/*
 * Implements comparison signatures generically: each operand's value is cast to BaseType, the two
 * are compared with CompareTo, and a subclass's ComputeResult turns the integer result into the
 * boolean answer.
 */
namespace ParametersManager.Operations.Comparison
{
    using System;
    using Valorizations.Attributes;
    using Descriptors.DataTypes;

    internal abstract class ComparisonOperationSignature<BaseType, OperationType> : ComparisonOperationSignature
        where BaseType : IComparable
        where OperationType : Operation, new()
    {
        internal ComparisonOperationSignature(IDataType argumentType, string operationName)
            : base(argumentType, operationName)
        { }

        public override bool ExecuteComparison(IAttribute firstOperand, IAttribute secundOperand)
        {
            // The cast throws InvalidCastException when an operand's value is not a BaseType;
            // comparing 3 with 5 gives a negative CompareTo result for ComputeResult to interpret.
            BaseType value1 = (BaseType)firstOperand.AsObject();
            BaseType value2 = (BaseType)secundOperand.AsObject();
            int comparisonResult = value1.CompareTo(value2);
            bool result = this.ComputeResult(comparisonResult);
            return result;
        }

        public override Operation NewOperation()
        {
            return new OperationType();
        }
        
        protected abstract bool ComputeResult(int comparisonResult);
    }
}

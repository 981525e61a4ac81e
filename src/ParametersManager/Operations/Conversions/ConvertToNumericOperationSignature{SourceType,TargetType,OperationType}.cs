using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
    /// <summary>
    /// Conversion of a numeric or boolean value to another numeric type.
    /// </summary>
    internal class ConvertToNumericOperationSignature<SourceType, TargetType, OperationType> : ConvertToNumericOperationSignature
        where SourceType : IConvertible
        where TargetType : IConvertible
        where OperationType : Operation, new()
    {
        public ConvertToNumericOperationSignature(IDataType sourceType, IDataType targetType, String operationName)
            : base(sourceType, targetType, operationName)
        {
        }

        public override Operation NewOperation()
        {
            return new OperationType();
        }

        public override IConvertible Convert(IAttribute sourceOperand)
        {
            // A value that does not fit the target type throws OverflowException.
            return (IConvertible)((SourceType)sourceOperand.AsObject()).ToType(typeof(TargetType), CultureInfo.InvariantCulture);
        }
    }
}

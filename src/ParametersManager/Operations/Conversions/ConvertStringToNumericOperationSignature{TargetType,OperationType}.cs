using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
    /// <summary>
    /// Conversion of a text to a numeric type, parsed with the invariant culture.
    /// </summary>
    internal sealed class ConvertStringToNumericOperationSignature<TargetType, OperationType> : ConvertToNumericOperationSignature<string, TargetType, OperationType>
        where TargetType : IConvertible
        where OperationType : Operation, new()
    {
        public ConvertStringToNumericOperationSignature(IDataType targetType, String operationName)
            : base(StringTypeFactory._StringType, targetType, operationName)
        {
        }

        public override IConvertible Convert(IAttribute sourceOperand)
        {
            // A text that is not a number of the target type throws.
            return (IConvertible)System.Convert.ChangeType(sourceOperand.AsString(), typeof(TargetType), CultureInfo.InvariantCulture);
        }
    }
}

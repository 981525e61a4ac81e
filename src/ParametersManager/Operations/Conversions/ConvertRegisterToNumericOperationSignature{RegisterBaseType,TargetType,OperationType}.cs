using System;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions
{
    /// <summary>
    /// Conversion of a register to a numeric type: the value of the register, whose CLR type is
    /// RegisterBaseType, is converted as a number.
    /// </summary>
    internal sealed class ConvertRegisterToNumericOperationSignature<RegisterBaseType, TargetType, OperationType> : ConvertToNumericOperationSignature<RegisterBaseType, TargetType, OperationType>
        where RegisterBaseType : IConvertible
        where TargetType : IConvertible
        where OperationType : Operation, new()
    {
        public ConvertRegisterToNumericOperationSignature(IDataType sourceType, IDataType targetType, String operationName)
            : base(sourceType, targetType, operationName)
        {
        }
    }
}

/*
 * Signature that converts an internal Int16 enum attribute to Int16. The value is passed through
 * unchanged as an IConvertible, and new operations are ConvertToInt16 instances.
 */
namespace ParametersManager.Operations.Conversions.FromEnum
{
    using System;
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Valorizations.Attributes;

    internal sealed class FromEnumToInt16 : ConvertToNumericOperationSignature
    {
        private const string OPERATION_NAME = "ConvertToInt16";

        public FromEnumToInt16()
            :base(InternalEnumInt16Type._Type, Int16TypeFactory._Int16Type, OPERATION_NAME) {}

        public override Operation NewOperation()
        {
            return new ConvertToInt16();
        }

        public override IConvertible Convert(IAttribute sourceOperand)
        {
            // The cast requires the operand's AsObject value to implement IConvertible.
            return (IConvertible)sourceOperand.AsObject();
        }
    }
}

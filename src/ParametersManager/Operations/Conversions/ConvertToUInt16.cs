/*
 * Conversion to UInt16 that registers, in order, signatures for these sources: Int16, UInt32,
 * Int32, string, Boolean, enum, mixed and UInt16 register. ConvertToNumeric uses the first
 * signature whose source type supports the operand, so this order decides which one runs when
 * sources overlap.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.Conversions.FromEnum;
using ParametersManager.Operations.Conversions.FromMixed;

namespace ParametersManager.Operations.Conversions
{
    internal sealed class ConvertToUInt16 : ConvertToNumeric
    {
        private const string _OperationName = "ConvertToUInt16";

        public ConvertToUInt16()
            : base(UInt16TypeFactory._UInt16Type, _OperationName)
        {
            AddSignature(new ConvertToNumericOperationSignature<short, ushort, ConvertToUInt16>(
                Int16TypeFactory._Int16Type, UInt16TypeFactory._UInt16Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<uint, ushort, ConvertToUInt16>(
                UInt32TypeFactory._UInt32Type, UInt16TypeFactory._UInt16Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<int, ushort, ConvertToUInt16>(
                Int32TypeFactory._Int32Type, UInt16TypeFactory._UInt16Type, _OperationName));
            // The string signature takes only the target type; its source type is set inside that
            // signature.
            AddSignature(new ConvertStringToNumericOperationSignature<ushort, ConvertToUInt16>(
                UInt16TypeFactory._UInt16Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<bool, ushort, ConvertToUInt16>(
                BooleanTypeFactory._BooleanType, UInt16TypeFactory._UInt16Type, _OperationName));
            AddSignature(new FromEnumToUInt16());
            AddSignature(new FromMixedToUInt16());
            // Its source, InternalRegisterUInt16Type, supports every RegisterUInt16Type, so
            // registers with any Id convert through this signature.
            AddSignature(new ConvertRegisterToNumericOperationSignature<ushort, ushort, ConvertToUInt16>(
                InternalRegisterUInt16Type._Type, UInt16TypeFactory._UInt16Type, _OperationName));
        }
    }
}

/*
 * Conversion operation to UInt32. The base receives the UInt32 target type and the operation name,
 * and the constructor adds one signature per accepted source: Int16, UInt16, Int32, string and
 * Boolean, the FromEnumToUInt32 and FromMixedToUInt32 signatures, and the internal
 * Register<UInt32> type.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.Conversions.FromEnum;
using ParametersManager.Operations.Conversions.FromMixed;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Operations.Conversions {
    internal sealed class ConvertToUInt32 : ConvertToNumeric {
        private const string _OperationName = "ConvertToUInt32";

        public ConvertToUInt32()
            : base(UInt32TypeFactory._UInt32Type, _OperationName) {
            // Each numeric signature pairs a source descriptor with the UInt32 descriptor, and its
            // first two type arguments match them; here short goes with Int16 and uint goes with
            // UInt32.
            AddSignature(new ConvertToNumericOperationSignature<short, uint, ConvertToUInt32>(Int16TypeFactory._Int16Type, UInt32TypeFactory._UInt32Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<ushort, uint, ConvertToUInt32>(UInt16TypeFactory._UInt16Type, UInt32TypeFactory._UInt32Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<int, uint, ConvertToUInt32>(Int32TypeFactory._Int32Type, UInt32TypeFactory._UInt32Type, _OperationName));
            AddSignature(new ConvertStringToNumericOperationSignature<uint, ConvertToUInt32>(UInt32TypeFactory._UInt32Type, _OperationName));
            AddSignature(new ConvertToNumericOperationSignature<bool, uint, ConvertToUInt32>(BooleanTypeFactory._BooleanType, UInt32TypeFactory._UInt32Type, _OperationName));
            AddSignature(new FromEnumToUInt32());
            AddSignature(new FromMixedToUInt32());
            AddSignature(new ConvertRegisterToNumericOperationSignature<uint, uint, ConvertToUInt32>(InternalRegisterUInt32Type._Type, UInt32TypeFactory._UInt32Type, _OperationName));
        }
    }
}

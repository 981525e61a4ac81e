/*
 * Equality comparison. The constructor passes one shared static signature list to
 * ComparisonOperation, which tries the signatures in array order and uses the first that accepts
 * the operand types.
 */
using System;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.Comparison.Enum;
using ParametersManager.Operations.Conversions.FromEnum;

namespace ParametersManager.Operations.Comparison
{
    internal sealed class EqualOperation : ComparisonOperation
    {
        public const string _EqualOperationName = "Equal";

        /// <summary>
        /// The four integer signatures are kept as fields because the enum and mixed signatures
        /// below are built around them.
        /// </summary>
        internal static readonly EqualOperationSignature<Int16> s_int16EqualSignature = new EqualOperationSignature<Int16>(Int16TypeFactory._Int16Type);

        internal static readonly EqualOperationSignature<Int32> s_int32EqualSignature = new EqualOperationSignature<Int32>(Int32TypeFactory._Int32Type);

        internal static readonly EqualOperationSignature<UInt16> s_uint16EqualSignature = new EqualOperationSignature<UInt16>(UInt16TypeFactory._UInt16Type);

        internal static readonly EqualOperationSignature<UInt32> s_uint32EqualSignature = new EqualOperationSignature<UInt32>(UInt32TypeFactory._UInt32Type);

        /// <summary>
        /// The array order is the matching order in Execute: plain same-type signatures come first,
        /// then enum, mixed, list and register ones. A pair of types accepted by an earlier entry
        /// never reaches a later one.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray =
        {
            s_int16EqualSignature,
            s_int32EqualSignature,
            s_uint16EqualSignature,
            s_uint32EqualSignature,
            new EqualOperationSignature<Boolean>(BooleanTypeFactory._BooleanType),
            new EqualOperationSignature<String>(StringTypeFactory._StringType),
            new EnumCompareOperationSignature<Int16, EqualOperation>(_EqualOperationName, s_int16EqualSignature, InternalEnumInt16Type._Type),
            new EnumCompareOperationSignature<Int32, EqualOperation>(_EqualOperationName, s_int32EqualSignature, InternalEnumInt32Type._Type),
            new EnumCompareOperationSignature<UInt16, EqualOperation>(_EqualOperationName, s_uint16EqualSignature, InternalEnumUInt16Type._Type),
            new EnumCompareOperationSignature<UInt32, EqualOperation>(_EqualOperationName, s_uint32EqualSignature, InternalEnumUInt32Type._Type),
            new EqualMixedOperationSignature<Int16>(s_int16EqualSignature),
            new EqualMixedOperationSignature<Int32>(s_int32EqualSignature),
            new EqualMixedOperationSignature<UInt16>(s_uint16EqualSignature),
            new EqualMixedOperationSignature<UInt32>(s_uint32EqualSignature),
            new EqualListOperationSignature(),
            new EqualRegisterOperationSignature()
        };

        /// <summary>
        /// Every instance shares the same static array, so nothing in the list is built per
        /// instance.
        /// </summary>
        public EqualOperation()
            : base(s_OperationSignatureBaseArray)
        {
        }
    }
}

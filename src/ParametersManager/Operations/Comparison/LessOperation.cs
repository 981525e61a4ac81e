/*
 * Defines the Less comparison operation as a fixed table of signatures that the constructor hands
 * to the ComparisonOperation base. Four LessOperationSignature instances cover short, int, ushort
 * and uint, each tied to its data type. The enum and mixed signatures reuse those same four
 * instances, each paired with the internal enum or mixed type of the same width.
 * LessOperationSignature only supplies ComputeResult, which turns a signed comparison result into
 * the boolean outcome.
 */
namespace ParametersManager.Operations.Comparison
{
    using System;

    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Operations.Comparison.Enum;
    using ParametersManager.Operations.Comparison.Mixed;
    using ParametersManager.Operations.Conversions.FromEnum;
    using ParametersManager.Operations.Conversions.FromMixed;

    /// <summary>
    /// Definition of the Less operation.
    /// </summary>
    internal sealed class LessOperation : ComparisonOperation
    {
        /// <summary>
        /// The same name is given to every signature in the table: the plain ones through the
        /// LessOperationSignature constructor and the enum and mixed ones directly.
        /// </summary>
        public const String _LessOperationName = "Less";

        /// <summary>
        /// Constructor of the LessOperation class.
        /// </summary>
        public LessOperation() : base(LessOperation.s_OperationSignatureBaseArray)
        {
        }

        /// <summary>
        /// The operation for short type.
        /// </summary>
        internal static readonly LessOperationSignature<short> s_int16LessSignature =
            new LessOperationSignature<short>(Int16TypeFactory._Int16Type);

        /// <summary>
        /// The operation for int type.
        /// </summary>
        internal static readonly LessOperationSignature<int> s_int32LessSignature =
            new LessOperationSignature<int>(Int32TypeFactory._Int32Type);

        /// <summary>
        /// Unsigned 16-bit signature, which the UInt16 enum and mixed entries of the table also
        /// reuse.
        /// </summary>
        internal static readonly LessOperationSignature<ushort> s_uint16LessSignature =
            new LessOperationSignature<ushort>(UInt16TypeFactory._UInt16Type);

        /// <summary>
        /// The operation for unsigned int type.
        /// </summary>
        internal static readonly LessOperationSignature<uint> s_uint32LessSignature =
            new LessOperationSignature<uint>(UInt32TypeFactory._UInt32Type);

        /// <summary>
        /// Static fields initialize in textual order, so this array must stay below the four
        /// signature fields; if it moved above them, it would capture null entries. The constructor
        /// reads it, so it is filled before any instance is built.
        /// </summary>
        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray = 
        {
            s_int16LessSignature,
            s_int32LessSignature,
            s_uint16LessSignature,
            s_uint32LessSignature,
            new EnumCompareOperationSignature<short, LessOperation>(_LessOperationName, s_int16LessSignature, InternalEnumInt16Type._Type),
            new EnumCompareOperationSignature<int, LessOperation>(_LessOperationName, s_int32LessSignature, InternalEnumInt32Type._Type),
            new EnumCompareOperationSignature<ushort, LessOperation>(_LessOperationName, s_uint16LessSignature, InternalEnumUInt16Type._Type),
            new EnumCompareOperationSignature<uint, LessOperation>(_LessOperationName, s_uint32LessSignature, InternalEnumUInt32Type._Type),
            new MixedCompareOperationSignature<short, LessOperation>(_LessOperationName, s_int16LessSignature, InternalMixedInt16Type._Type),
            new MixedCompareOperationSignature<int, LessOperation>(_LessOperationName, s_int32LessSignature, InternalMixedInt32Type._Type),
            new MixedCompareOperationSignature<ushort, LessOperation>(_LessOperationName, s_uint16LessSignature, InternalMixedUInt16Type._Type),
            new MixedCompareOperationSignature<uint, LessOperation>(_LessOperationName, s_uint32LessSignature, InternalMixedUInt32Type._Type)
        };
    }

    /// <summary>
    /// Describes a Less operation signature.
    /// </summary>
    /// <typeparam name="BaseType">Type of data.</typeparam>
    internal sealed class LessOperationSignature<BaseType> : ComparisonOperationSignature<BaseType, LessOperation>
        where BaseType : IComparable
    {
        /// <summary>
        /// Constructor of the LessOperationSignature class.
        /// </summary>
        /// <param name="argumentType">Type of the argument.</param>
        internal LessOperationSignature(IDataType argumentType)
            : base(argumentType, LessOperation._LessOperationName)
        {
        }

        /// <summary>
        /// Compute comparison result.
        /// </summary>
        /// <param name="comparisonResult">Result of the comparison.</param>
        /// <returns>The result sign.</returns>
        protected override bool ComputeResult(Int32 comparisonResult)
        {
            // Only a negative result yields true, so equal operands give false: for example, -1
            // gives true, while 0 and 1 give false.
            return comparisonResult < 0;
        }
    }
}

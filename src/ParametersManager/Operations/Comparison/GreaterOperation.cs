/*
 * Defines the Greater comparison for Int16, Int32, UInt16 and UInt32, and for the enum and mixed
 * types built on them. Each base type gets one GreaterOperationSignature, which the enum and mixed
 * signatures reuse. GreaterOperation passes the whole array to its base, and the signature only
 * turns a comparison result into true or false.
 */
using System;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.Comparison.Enum;
using ParametersManager.Operations.Comparison.Mixed;
using ParametersManager.Operations.Conversions.FromEnum;
using ParametersManager.Operations.Conversions.FromMixed;

namespace ParametersManager.Operations.Comparison
{
	/// <summary>
	/// The four base signatures are declared before the array because static fields initialize in
	/// textual order; if they were listed after it, the array would hold null entries.
	/// </summary>
	internal sealed class GreaterOperation : ComparisonOperation
	{
		#region internal class constants;

		#region signatures definition:

		// Int16:
		internal static readonly GreaterOperationSignature<Int16> s_int16GreaterSignature
					= new GreaterOperationSignature<Int16>(Int16TypeFactory._Int16Type);

		// Int32:
		internal static readonly GreaterOperationSignature<Int32> s_int32GreaterSignature
					= new GreaterOperationSignature<Int32>(Int32TypeFactory._Int32Type);

		// UInt16:
		internal static readonly GreaterOperationSignature<UInt16> s_uint16GreaterSignature
					= new GreaterOperationSignature<UInt16>(UInt16TypeFactory._UInt16Type);

		// UInt32:
		internal static readonly GreaterOperationSignature<UInt32> s_uint32GreaterSignature
					= new GreaterOperationSignature<UInt32>(UInt32TypeFactory._UInt32Type);

		// all signatures:
		internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray
			= new OperationSignatureBase[]
			{
				s_int16GreaterSignature,
				s_int32GreaterSignature,
				s_uint16GreaterSignature,
				s_uint32GreaterSignature,

				// enums:
				new EnumCompareOperationSignature<Int16,  GreaterOperation>(_GreaterOperationName, s_int16GreaterSignature,    InternalEnumInt16Type._Type),
				new EnumCompareOperationSignature<Int32,  GreaterOperation>(_GreaterOperationName, s_int32GreaterSignature,    InternalEnumInt32Type._Type),
				new EnumCompareOperationSignature<UInt16, GreaterOperation>(_GreaterOperationName, s_uint16GreaterSignature,   InternalEnumUInt16Type._Type),
				new EnumCompareOperationSignature<UInt32, GreaterOperation>(_GreaterOperationName, s_uint32GreaterSignature,   InternalEnumUInt32Type._Type),
				
				// mixed:
				new MixedCompareOperationSignature<Int16,  GreaterOperation>(_GreaterOperationName, s_int16GreaterSignature,  InternalMixedInt16Type._Type),
				new MixedCompareOperationSignature<Int32,  GreaterOperation>(_GreaterOperationName, s_int32GreaterSignature,  InternalMixedInt32Type._Type),
				new MixedCompareOperationSignature<UInt16, GreaterOperation>(_GreaterOperationName, s_uint16GreaterSignature, InternalMixedUInt16Type._Type),
				new MixedCompareOperationSignature<UInt32, GreaterOperation>(_GreaterOperationName, s_uint32GreaterSignature, InternalMixedUInt32Type._Type)
			};
		#endregion

		#endregion

		/// <summary>
		/// Because this is a const, the static initializers above can use it even though it is
		/// declared after them.
		/// </summary>
		public const string _GreaterOperationName = "Greater";

		#region instantiation and initialisation:

		/// <summary>
		/// Every instance shares the one static signature array.
		/// </summary>
		public GreaterOperation()
			: base(GreaterOperation.s_OperationSignatureBaseArray)
		{
			
		}
		#endregion

		#region public class methods:

		#endregion
	}

	/// <summary>
	/// BaseType must implement IComparable, and the operation name given to the base is always
	/// "Greater".
	/// </summary>
	internal sealed class GreaterOperationSignature<BaseType> :
		ComparisonOperationSignature<BaseType, GreaterOperation>
		where BaseType : IComparable
	{
		#region constructor:

		internal GreaterOperationSignature(IDataType argumentType)
			: base(argumentType, GreaterOperation._GreaterOperationName)
		{ }
		#endregion

		/// <summary>
		/// True only for a positive comparison result: a result of 1 gives true, while 0 or -1
		/// gives false.
		/// </summary>
		protected override bool ComputeResult(int comparisonResult)
		{
			// not > : <= : == : <
			return (comparisonResult > 0);
		}
	}
}

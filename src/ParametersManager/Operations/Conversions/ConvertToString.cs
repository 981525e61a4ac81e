/*
 * Converts one attribute of a supported type into a constant string attribute. Execute picks the
 * first signature whose source type supports the operand's type, takes the text from the operand's
 * own AsString, and wraps it with ConvertResult. The signatures decide only which types are
 * accepted.
 */
using System;
using System.Text;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations.Conversions.FromEnum;
using ParametersManager.Operations.Conversions.FromMixed;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
	internal sealed class ConvertToString : Operation
	{
		#region class constants:

		/// <summary>
		/// Also serves as the prefix of each result attribute's id.
		/// </summary>
		internal static readonly	string					_OperationName				= "ConvertToString";

		#region signatures definition:

		// all signatures:
		internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray
			= new OperationSignatureBase[]
			{
				// Boolean:
				new ConvertToStringOperationSignature(BooleanTypeFactory._BooleanType),

				// Int16:
				new ConvertToStringOperationSignature(Int16TypeFactory._Int16Type),

				// Int32:
				new ConvertToStringOperationSignature(Int32TypeFactory._Int32Type),

				// UInt16:
				new ConvertToStringOperationSignature(UInt16TypeFactory._UInt16Type),

				// UInt32:
				new ConvertToStringOperationSignature(UInt32TypeFactory._UInt32Type),

				// lists:
				new ConvertToStringOperationSignature(ListType._ListType),

				// enums:
				new ConvertToStringOperationSignature(InternalEnumInt16Type._Type),
				new ConvertToStringOperationSignature(InternalEnumInt32Type._Type),
				new ConvertToStringOperationSignature(InternalEnumUInt16Type._Type),
				new ConvertToStringOperationSignature(InternalEnumUInt32Type._Type),

				// mixed:
				new ConvertToStringOperationSignature(InternalMixedInt16Type._Type),
				new ConvertToStringOperationSignature(InternalMixedUInt16Type._Type),
				new ConvertToStringOperationSignature(InternalMixedInt32Type._Type),
				new ConvertToStringOperationSignature(InternalMixedUInt32Type._Type)
			};
		#endregion

		#endregion

		/// <summary>
		/// All instances share the static signature array, and its order decides which signature
		/// matches first.
		/// </summary>
		public ConvertToString()
			: base(s_OperationSignatureBaseArray)
		{ }

		#region private class methods:

		#region operation result:

		/// <summary>
		/// Names the result from the operation name and the operand id and makes it constant. An
		/// operand with id "Speed" holding 12 yields "ConvertToString_Speed" with value "12". The
		/// as cast gives null if the string type returns another attribute class.
		/// </summary>
		private static IAttribute ConvertResult(string result, string FirstOperand)
		{
			return StringTypeFactory._StringType.InstantiateAttribute((_OperationName + "_" + FirstOperand), true, result) as StringAttribute;
		}
		#endregion

		#endregion

		#region public class methods:

		/// <summary>
		/// Only operands[0] is read: an empty array throws IndexOutOfRangeException, while a null
		/// entry or an unsupported type throws OperandsNotValidException.
		/// </summary>
		public override IAttribute Execute(params IAttribute[] operands)
		{
			// as we should have been called with one operand:
			IAttribute firstOperand = operands[0];
			if ((firstOperand == null))
			{
				throw new OperandsNotValidException();
			}

			// verify that the type of the first operand is compatible with the one our operation signature is restricted to:
			IDataType firstOperandType = firstOperand.DataType;
			bool found = false;
			string result = "";
			// Each stored signature is cast to ConvertToStringOperationSignature, and the loop
			// stops at the first match.
			foreach (ConvertToStringOperationSignature operationSignature in this.operationSignatures)
			{
				if (operationSignature.SourceType.SupportsType(firstOperandType))
				{
					found = true;
					result                   = operationSignature.Convert(firstOperand);
					break;
				}
			}
			if (!found)
			{
				// the specified operant does not match our restrictions:
				throw new OperandsNotValidException();
			}
			return ConvertResult(result, firstOperand.Id);
		}
		#endregion
	}

	internal sealed class ConvertToStringOperationSignature : OperationSignatureBase
	{
		private readonly IDataType sourceType;

		#region constructor:

		/// <summary>
		/// Passes the string type, the operation name and the source type to the base, and keeps
		/// the source type for the matching in Execute.
		/// </summary>
		internal ConvertToStringOperationSignature(IDataType sourceType)
			: base(StringTypeFactory._StringType, ConvertToString._OperationName, sourceType)
		{
			this.sourceType = sourceType;
		}

		public IDataType SourceType
		{
			get
			{
				return sourceType;
			}
		}
		#endregion

		/// <summary>
		/// Returns a fresh ConvertToString built over the same shared signatures.
		/// </summary>
		public override Operation NewOperation()
		{
			return new ConvertToString();
		}

		/// <summary>
		/// Ignores the signature's source type and returns the operand's own text.
		/// </summary>
		public string Convert(IAttribute sourceOperand)
		{
			return sourceOperand.AsString();
		}
	}
}

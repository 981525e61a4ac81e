/*
 * Lists the conversions that produce a list of Int32: from lists of strings, Int16, UInt16 and
 * UInt32, and from a plain string.
 */
using System;
using System.Linq;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
	/// <summary>
	/// The behaviour comes from ConvertToList; this class only supplies its signature array.
	/// </summary>
	internal sealed class ConvertToInt32List : ConvertToList
	{
		#region class constants

		/// <summary>
		/// Passed to each signature below as its operation name.
		/// </summary>
		internal const string _OperationName = "ConvertToInt32List";

		#region signatures definition:

		// all signatures:
		internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray
			= new OperationSignatureBase[]
			{
				// strings:
				new ConvertToListSignature<string,	Int32,	ConvertToInt32List>(ListTypeFactory._ListOfStringsType,	ListTypeFactory._ListOfInt32Type, _OperationName),
				// Int16:
				new ConvertToListSignature<Int16,	Int32,	ConvertToInt32List>(ListTypeFactory._ListOfInt16Type,	ListTypeFactory._ListOfInt32Type, _OperationName),
				// UInt16:
				new ConvertToListSignature<UInt16,	Int32,	ConvertToInt32List>(ListTypeFactory._ListOfUInt16Type,	ListTypeFactory._ListOfInt32Type, _OperationName),
				// UInt32:
				new ConvertToListSignature<UInt32,	Int32,	ConvertToInt32List>(ListTypeFactory._ListOfUInt32Type,	ListTypeFactory._ListOfInt32Type, _OperationName),
				
				// from string:
				new ConvertFromStringToListSignature<Int32,	ConvertToInt32List>(ListTypeFactory._ListOfInt32Type, _OperationName)
			};
		#endregion

		#endregion

		/// <summary>
		/// Each instance is built over the same static signature array.
		/// </summary>
		public ConvertToInt32List()
			: base(s_OperationSignatureBaseArray)
		{ }
	}
}

/*
 * Holds an enum value stored as UInt32, converting input through UInt64 before narrowing it; a
 * negative number makes Convert.ToUInt64 throw OverflowException.
 */
using System;

using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes.Enum
{
	public sealed class UInt32EnumAttribute : EnumAttribute<UInt32>
	{
		public UInt32EnumAttribute(IDataType myDataType, String myId, Boolean asConstant, String myInitialValue)
			: base(myDataType, myId, asConstant, myInitialValue)
		{ }

		protected override UInt32 ConvertFromObject(Object value)
		{
			return (UInt32)Convert.ToUInt64(value, System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}

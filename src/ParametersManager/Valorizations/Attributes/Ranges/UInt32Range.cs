/*
 * A numeric range over UInt32 values that defaults to the full span from 0 to 4294967295. It
 * converts checked values to UInt32 and steps to neighbouring values.
 */
using System;
using System.Linq;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
	internal sealed class UInt32Range : NumericRange
	{
		public UInt32Range()
			: base(UInt32.MinValue, UInt32.MaxValue)
		{ }

		public UInt32Range(IComparable min, IComparable max)
			: base(min, max)
		{ }

		/// <summary>
		/// Strings parse with NumberStyles.Any and the invariant culture, so "1,000" becomes 1000;
		/// other values go through Convert.ToUInt32. When conversion fails, the original object is
		/// returned unchanged.
		/// </summary>
		protected override Object ConvertToRangeType(Object valueToCheck)
		{
			Object result;
			System.String valueAsString = valueToCheck as System.String;
			if (valueAsString != null)
			{
				UInt32 uint32Value = 0;
				bool parseOk = UInt32.TryParse(valueAsString, System.Globalization.NumberStyles.Any,
					System.Globalization.CultureInfo.InvariantCulture, out uint32Value);
				if (parseOk)
				{
					result = uint32Value;
				}
				else
				{
					result = valueToCheck;
				}
			}
			else
			{
				try
				{
					result = Convert.ToUInt32(valueToCheck);
				}
				catch (Exception)
				{
					result = valueToCheck;
				}
			}
			return result;
		}

		protected override NumericRange CreateNumericRange(IComparable max, IComparable min)
		{
			return new UInt32Range(min, max);
		}

		/// <summary>
		/// The unboxing cast accepts only a boxed UInt32: 7u gives 6, while a boxed Int32 throws
		/// and yields 0.
		/// </summary>
		protected override IComparable GetPreviousValue(object value)
		{
			UInt32 result;
			try
			{
				result = (UInt32)value - 1;
			}
			catch (Exception)
			{
				// invalid cast, the submitted object is of the wrong type:
				result = 0;
			}
			return result;
		}

		protected override IComparable GetNextValue(object value)
		{
			UInt32 result;
			try
			{
				result = (UInt32)value + 1;
			}
			catch (Exception)
			{
				// invalid cast, the submitted object is of the wrong type:
				result = 0;
			}
			return result;
		}
	}
}

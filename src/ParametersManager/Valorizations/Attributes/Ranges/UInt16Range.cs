using System;
using System.Globalization;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
	/// <summary>
	/// Range of UInt16 values.
	/// </summary>
	internal sealed class UInt16Range : NumericRange
	{
		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="UInt16Range"/> class.
		/// </summary>
		public UInt16Range()
			: base(UInt16.MinValue, UInt16.MaxValue)
		{
		}

		/// <summary>
		/// Constructor.
		/// Initializes a new instance of class.
		/// </summary>
		/// <param name="min">value.</param>
		/// <param name="max">value.</param>
		public UInt16Range(IComparable min, IComparable max)
			: base(min, max)
		{ }
		#endregion

		/// <summary>
		/// Converts to range type.
		/// </summary>
		/// <param name="valueToCheck">The value to check.</param>
		/// <returns></returns>
		protected override Object ConvertToRangeType(object valueToCheck)
		{
			object temp;

			// Strings are parsed with the invariant culture and NumberStyles.Any. Text outside
			// UInt16, such as "70000", fails and is returned unchanged.
			string valueString = valueToCheck as string;
			if (valueString != null)
			{
				UInt16 itemValue = 0;
				bool success = UInt16.TryParse(valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out itemValue);
				if (success == true)
				{
					temp = itemValue;
				}
				else
				{
					temp = valueToCheck;
				}
			}
			else
			{
				// Other inputs go through Convert.ToUInt16. Overflow or a failed cast returns the
				// original object, so range checks on it give false.
				try
				{
					temp = Convert.ToUInt16(valueToCheck);
				}
				catch
				{
					temp = valueToCheck;
				}
			}
			return temp;
		}

		/// <summary>
		/// Creates the numeric range.
		/// </summary>
		/// <param name="max">The max.</param>
		/// <param name="min">The min.</param>
		/// <returns></returns>
		protected override NumericRange CreateNumericRange(IComparable max, IComparable min)
		{
			return new UInt16Range(min, max);
		}

		/// <summary>
		/// Gets the previous value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		protected override IComparable GetPreviousValue(Object value)
		{
			UInt16 temp;
			try
			{
				// UInt16.MinValue - 1 wraps to 65535. A value that is not a boxed UInt16 fails the
				// cast and yields 0.
				temp = (UInt16)((UInt16)value - 1);
			}
			catch
			{
				temp = 0;
			}
			return temp;
		}

		/// <summary>
		/// Gets the next value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		protected override IComparable GetNextValue(Object value)
		{
			UInt16 temp;
			try
			{
				// UInt16.MaxValue + 1 wraps to 0. A value that is not a boxed UInt16 yields 0.
				temp = (UInt16)((UInt16)value + 1);
			}
			catch
			{
				temp = 0;
			}
			return temp;
		}
	}
}

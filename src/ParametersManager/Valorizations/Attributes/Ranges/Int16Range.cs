using System;
using System.Globalization;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
	/// <summary>
	/// Positive Int16 Range.
	/// </summary>
	sealed internal class Int16Range : NumericRange
	{
		#region constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Int16Range"/> class.
		/// </summary>
		public Int16Range()
			: base(Int16.MinValue, Int16.MaxValue)
		{
		}

		/// <summary>
		/// Constructor.
		/// Initializes a new instance of class.
		/// </summary>
		/// <param name="min">value.</param>
		/// <param name="max">value.</param>
		public Int16Range(IComparable min, IComparable max)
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

			// Strings are parsed with the invariant culture and NumberStyles.Any, so "1,000" gives
			// 1000. Text outside Int16, such as "40000", fails and is returned unchanged.
			string valueString = valueToCheck as string;
			if (valueString != null)
			{
				Int16 itemValue = 0;
				bool success = Int16.TryParse(valueString, NumberStyles.Any, CultureInfo.InvariantCulture, out itemValue);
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
				// Other inputs go through Convert.ToInt16. Overflow or a failed cast returns the
				// original object, so range checks on it give false.
				try
				{
					temp = Convert.ToInt16(valueToCheck);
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
			return new Int16Range(min, max);
		}

		/// <summary>
		/// Gets the previous value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		protected override IComparable GetPreviousValue(Object value)
		{
			Int16 temp;
			try
			{
				// In an unchecked context Int16.MinValue - 1 wraps to 32767. A value that is not a
				// boxed Int16 fails the cast and yields 0.
				temp = (Int16)((Int16)value - 1);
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
			Int16 temp;
			try
			{
				// In an unchecked context Int16.MaxValue + 1 wraps to -32768. A value that is not
				// a boxed Int16 yields 0.
				temp = (Int16)((Int16)value + 1);
			}
			catch
			{
				temp = 0;
			}
			return temp;
		}
	}
}

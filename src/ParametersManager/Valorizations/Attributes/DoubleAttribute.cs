/*
 * Holds a double parameter value, parses and formats it with the invariant culture or as a
 * hexadecimal IEEE 754 bit pattern, and steps it up or down. The setter and parsers here go
 * through ChangeValue. ChangeValue stores the value under the instance lock and calls
 * NotifyValueChanged only when the new value differs from the stored one.
 */
using System;
using System.Globalization;
using System.Linq;

using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
	public class DoubleAttributeConstants
	{
		#region public class constants

		public const string StringHexadecimalFormat = "{0:x}";
		#endregion
	}

	public sealed class DoubleAttribute : Attribute, IIncrementable
	{
		#region private fields

		private double internalValue;
		#endregion

		#region constructors

		public DoubleAttribute(IDataType type, String myId, Boolean asConstant, String initialValue)
			: base(type, myId, asConstant, initialValue)
		{
			// The value keeps its default of 0 when the initial text does not parse.
			ChangeValueFromString(null, initialValue);
		}
		#endregion

		#region public class properties

		public double Value
		{
			get
			{
				return InternalValue;
			}
			set
			{
				ChangeValue(null, value);
			}
		}

		private double InternalValue
		{
			get
			{
				lock (this)
				{
					return internalValue;
				}
			}

			set
			{
				lock (this)
				{
					internalValue = value;
				}
			}
		}
		#endregion

		#region private class methods

		private void ChangeValue(object sender, double newValue)
		{
			// Assigning the value already held raises no notification.
			if (InternalValue != newValue)
			{
				InternalValue = newValue;

				NotifyValueChanged(sender);
			}
		}
		#endregion

		#region public class methods
		/// <summary>
		/// Formats the IEEE 754 bit pattern of the value, since "x" is not a valid format for a double.
		/// </summary>
		public override String AsHexString()
		{
			// The value 1.0 has the bits 0x3FF0000000000000 and is written as "3ff0000000000000".
			return (string.Format(CultureInfo.InvariantCulture, DoubleAttributeConstants.StringHexadecimalFormat, BitConverter.DoubleToInt64Bits(InternalValue)));
		}

		public override String AsString()
		{
			return InternalValue.ToString(CultureInfo.InvariantCulture);
		}

		protected override bool From(object sender, object value)
		{
			try
			{
				// Any conversion failure, such as a non-numeric string, returns false and leaves
				// the value unchanged.
				this.ChangeValue(sender, Convert.ToDouble(value, CultureInfo.InvariantCulture));
				return true;
			}
			catch
			{
				return false;
			}
		}

		protected override bool FromString(object sender, string value)
		{
			return (ChangeValueFromString(sender, value));
		}

		private bool ChangeValueFromString(object sender, string value)
		{
			double parsedValue;
			// A ',' is not taken as a thousands separator when the current culture uses it as the
			// decimal separator, as in DoubleType.CanParse.
			NumberStyles styles = NumberStyles.Any;
			if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == CultureInfo.InvariantCulture.NumberFormat.NumberGroupSeparator)
				styles &= ~NumberStyles.AllowThousands;
			// Under a culture that writes "1,5" for one and a half, the cleared flag makes that
			// text fail instead of parsing as 15; under other cultures "1,000" parses as 1000.
			bool result = double.TryParse(value, styles, CultureInfo.InvariantCulture, out parsedValue);
			if (result)
			{
				ChangeValue(sender, parsedValue);
			}
			return result;
		}

		/// <summary>
		/// Reads the IEEE 754 bit pattern that AsHexString writes, and returns false on failure.
		/// </summary>
		protected override bool FromHexString(object sender, string value)
		{
			try
			{
				// Reads the text back as a 64-bit hexadecimal integer and reinterprets its bits,
				// so "3ff0000000000000" gives 1.0 again. Bad digits or overflow land in the catch.
				double newValue = BitConverter.Int64BitsToDouble(Convert.ToInt64(value, 16));
				ChangeValue(sender, newValue);
				return true;
			}
			catch
			{
				return false;
			}
		}
		public override Object AsObject()
		{
			return InternalValue;
		}

		#region IIncrementable Members:

		public bool Increment(Object sender, object step)
		{
			return AddStep(sender, step, /*add =*/ true);
		}

		public bool Decrement(Object sender, object step)
		{
			return AddStep(sender, step, /*add =*/ false);
		}

		/// <summary>
		/// Converts the step to double, adds it to or subtracts it from the stored value, and hands
		/// the boxed result to ChangeFrom. A step that cannot be converted returns false with no
		/// change. With value 2.5 and step 1, Increment gives 3.5 and Decrement gives 1.5.
		/// </summary>
		private bool AddStep(Object sender, object step, bool add)
		{
			bool ok = true;
			double stepAsDouble = 0.0;
			try
			{
				stepAsDouble = Convert.ToDouble(step);
			}
			catch (Exception)
			{
				ok            = false;
			}
			Object stepEffect = null;
			if (ok)
			{
				try
				{
					if (add)
					{
						stepEffect = internalValue + stepAsDouble;
					}
					else
					{
						stepEffect = internalValue - stepAsDouble;
					}
				}
				catch (Exception)
				{
					ok = false;
				}
			}
			if (ok)
			{
				ok = ChangeFrom(sender, stepEffect);
			}
			return ok;
		}
		#endregion
		#endregion
	}
}

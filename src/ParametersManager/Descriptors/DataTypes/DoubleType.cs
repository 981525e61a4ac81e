using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;


namespace ParametersManager.Descriptors.DataTypes
{
	public class DoubleTypeConstants
	{
		#region Constants
		public static readonly string _Name;
		public static readonly string _Range;
		public static readonly Range _DefaultRange;
		#endregion
		/// <summary>
		/// _DefaultRange builds a DoubleType, whose constructor reads _Name and _Range; those two
		/// are assigned first so the constructor does not read nulls.
		/// </summary>
		static DoubleTypeConstants()
		{
			_Name = "Double";
			// Uses "E" format with the invariant culture, so the range text stays the same on
			// every machine, for example "[-1.797693E+308;1.797693E+308]".
			_Range = "[" + double.MinValue.ToString("E", CultureInfo.InvariantCulture) + ";" + double.MaxValue.ToString("E", CultureInfo.InvariantCulture) + "]";
            _DefaultRange = new Range(new DoubleType());
		}
	}

	/// <summary>
	/// Managed class for a double precision floating point.
	/// </summary>
    public sealed class DoubleType : DataType
	{
		/// <summary>
		/// Builds a basic Double data type.
		/// </summary>
		public DoubleType(): base(DoubleTypeConstants._Name, "0", DoubleTypeConstants._Range)
		{
			// Nothing to do
		}

		#region IDataTypeConstants Membres

		public override string GetRange()
		{
			return DoubleTypeConstants._Range;
		}

		public override Range GetDefaultRange()
		{
			return DoubleTypeConstants._DefaultRange;
		}
		/// <summary>
		/// Instanciates a Double attribute.
		/// </summary>
		/// <param name="attributeId">The attribute identifier.</param>
		/// <param name="asConstant">Tells in the attribute is a constant.</param>
		/// <param name="initialValue">The initial value.</param>
		/// <returns>The instantiated attribute.</returns>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new DoubleAttribute(this, attributeId, asConstant, initialValue);
		}

		#endregion

		/// <summary>
		/// Tells if the passed value might be parsed (i.e. converted to a Double).
		/// </summary>
		/// <remarks>
		/// Checks the IDataType.CanParse.
		/// </remarks>
		/// <param name="value">The string to parse.</param>
		/// <returns><e>true</e> if the string can be converted, else <e>false</e>.</returns>
		public override bool CanParse(string value)
		{
			// Uses the same styles and invariant culture as ParseStringValue; a ',' is not taken as
			// a thousands separator when the current culture uses it as the decimal separator.
			double value64;
			NumberStyles styles = NumberStyles.Any;
			if (CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == CultureInfo.InvariantCulture.NumberFormat.NumberGroupSeparator)
				styles &= ~NumberStyles.AllowThousands;
			return double.TryParse(value, styles, CultureInfo.InvariantCulture, out value64);
		}

        #region IDataType Membres

        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            return new DoubleRange((IComparable)minValue, (IComparable)maxValue);
        }

        public override object ParseStringValue(string valueToParse)
        {
            double parsedValue;
            // NumberStyles.Any with the invariant culture accepts thousands separators, exponents
            // and a '.' decimal point; a string that does not parse yields 0.
            bool result = double.TryParse(valueToParse,
                                           NumberStyles.Any,
                                           CultureInfo.InvariantCulture,
                                           out parsedValue);

            return parsedValue;
        }

        #endregion
    }
}

using System;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	#region Class UInt16TypeConstants

	/// <summary>
	/// Shared name, range text and default range for the UInt16 data type.
	/// </summary>
	public class UInt16TypeConstants
	{
		public const string _Name = "UInt16";

        /// <summary>
        /// Built at run time with the invariant culture so the text reads "+[0;65535]" whatever the
        /// thread culture is.
        /// </summary>
        public static readonly string _Range = "+[" + UInt16.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";"
												+ UInt16.MaxValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + "]";

        /// <summary>
        /// Creates a UInt16Type inside a static initializer, so the default range exists once per
        /// process.
        /// </summary>
        public static readonly Range _DefaultRange = new Range(new UInt16Type());
    }

	#endregion

	#region Class UInt16Type

	/// <summary>
	/// Full complete class description see dotnet help/html/15323fea-2fd8-4ea8-9a52-a3f1a889f211.htm
	/// </summary>
	public sealed class UInt16Type : DataType
	{
		#region Constructor - destructor

		/// <summary>
		/// Constructeur
		/// </summary>
		public UInt16Type()
			: base(UInt16TypeConstants._Name, "0", UInt16TypeConstants._Range)
		{
		}
		#endregion

		#region Property
		public override String GetRange() { return UInt16TypeConstants._Range; }
		public override Range GetDefaultRange() { return UInt16TypeConstants._DefaultRange; }

		#endregion

		#region IDataType implementation
		/// <summary>
		/// Fonction d'instanciation
		/// </summary>
		/// <param name="attributeId"></param>
		/// <param name="asConstant"></param>
		/// <param name="initialValue"></param>
		/// <returns></returns>
		public override Attribute InstantiateAttribute(String attributeId, Boolean asConstant, String initialValue)
		{
			return new UInt16Attribute(this, attributeId, asConstant, initialValue);
		}
		/// <summary>
		/// Specifies if the value can be parsed
		/// </summary>
		/// <param name="value">Attribute value</param>
		/// <returns>True if the value is correct otherwise false</returns>
		public override Boolean CanParse(String value)
		{
			// Only the success flag counts; the parsed value is thrown away.
			UInt16 valueAsUInt16;

			// TryParse follows the current culture, and null, empty, negative or over-65535 text
			// returns false.
			return UInt16.TryParse(value, out valueAsUInt16);
		}
		/// <summary>
		/// Create a numeric range for this specific type
		/// </summary>
		/// <param name="minValue">Minimum value</param>
		/// <param name="maxValue">Maximum value</param>
		/// <returns>New range</returns>
		public override NumericRange CreateValueRange(Object minValue, Object maxValue)
		{
			// Both bounds are cast to IComparable, so a bound that does not implement it throws
			// InvalidCastException.
			return new UInt16Range((IComparable)minValue, (IComparable)maxValue);
		}
        /// <summary>
        /// Parse a string value and return a value ready to use by a sttribute
        /// </summary>
        /// <param name="valueToParse">Value to convert</param>
        /// <returns>Converted value</returns>
        public override Object ParseStringValue(String valueToParse)
        {
            UInt16 valueAsUint16;

            // The success flag is never read.
            Boolean success = UInt16.TryParse(valueToParse, out valueAsUint16);

            // Text that cannot be parsed comes back as 0, just like the text "0", so callers must
            // check CanParse first to tell the two apart.
            return valueAsUint16;
        }
        #endregion

    }
	#endregion
}

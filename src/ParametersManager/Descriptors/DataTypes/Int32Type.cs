/*
 * Describes the signed 32-bit integer configuration type. It returns the Int32 range constants,
 * creates Int32Attribute instances passed this type, checks and parses text with int.TryParse, and
 * builds Int32Range objects from given bounds.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
    public sealed class Int32Type : DataType
    {
        /// <summary>
        /// The default value is "0".
        /// </summary>
        public Int32Type()
            : base(Int32TypeConstants._Name, "0", Int32TypeConstants._Range)
        {
        }

        #region IDataType Membres

        public override string GetRange()
        {
            return Int32TypeConstants._Range;
        }

        /// <summary>
        /// Unlike GetRange, which returns the range as text, this returns a Range object.
        /// </summary>
        public override Range GetDefaultRange()
        {
            return Int32TypeConstants._DefaultRange;
        }

        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            return new Int32Attribute(this, attributeId, asConstant, initialValue);
        }

        public override bool CanParse(string value)
        {
            int parsedValue;
            // Uses the current culture, so group separators or signs can be accepted or rejected
            // depending on the locale.
            return int.TryParse(value, out parsedValue);
        }

        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            // Both bounds are cast to IComparable, so a bound that does not implement it throws
            // InvalidCastException before any range is built.
            return new Int32Range((System.IComparable) minValue, (System.IComparable) maxValue);
        }

        public override object ParseStringValue(string valueToParse)
        {
            // Unparsable text yields 0.
            int returned;
            // The success flag is not read, so overflowing text such as "2147483648" also comes
            // back as 0.
            bool parsingResult = int.TryParse(valueToParse, out returned);
            return returned;
        }

        #endregion
    }
}

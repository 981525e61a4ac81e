/*
 * Describes the 16-bit signed integer data type: its name, default value "0" and range text, how
 * strings are checked and parsed, and which attribute and range classes represent its values.
 * Int16TypeConstants holds the shared range text and default range, and Int16Type returns those
 * shared objects instead of building new ones.
 */
using System;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
    public class Int16TypeConstants
    {
        #region public class constants

        public const string _Name = "Int16";

        /// <summary>
        /// Formatted with the invariant culture, so the text is "+[-32768;32767]" on every machine.
        /// </summary>
        public static readonly string _Range
                            = (("+[" + Int16.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture) + ";"
                             + Int16.MaxValue.ToString(System.Globalization.CultureInfo.InvariantCulture)) + "]");

        /// <summary>
        /// Declared after _Range because the Int16Type constructor reads _Range while this class is
        /// still initializing; if this line came first, the constructor would see null.
        /// </summary>
        public static readonly Range _DefaultRange = new Range(new Int16Type());
        #endregion
    }

    public sealed class Int16Type : DataType
    {
        #region constructors:

        public Int16Type()
            : base(Int16TypeConstants._Name, "0", Int16TypeConstants._Range)
        { }
        #endregion

        #region public class methods

        public override System.String GetRange()
        {
            return Int16TypeConstants._Range;
        }

        public override Range GetDefaultRange()
        {
            return Int16TypeConstants._DefaultRange;
        }

        public override ParametersManager.Valorizations.Attributes.Attribute InstantiateAttribute(String attributeId, Boolean asConstant, String initialValue)
        {
            return new Int16Attribute(this, attributeId, asConstant, initialValue);
        }


        public override Boolean CanParse(string value)
        {
            short dataValue;
            // Uses the default integer parsing of the current culture, so "-5" passes while
            // "40000" fails on overflow.
            return Int16.TryParse(value, out dataValue);
        }

        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            return new Int16Range((IComparable)minValue, (IComparable)maxValue);
        }

        public override object ParseStringValue(string valueToParse)
        {
            short result;
            bool ok =  Int16.TryParse(valueToParse, out result);
            return result;
        }
        #endregion
    }
}

/*
 * Describes the list data type whose items are Int16 values. It is registered under the id
 * "List<Int16>" and borrows its range text and default range from the single Int16 type. Whole
 * list strings are checked by ListOfInt16Attribute._CanParse and become ListOfInt16Attribute
 * instances, while single item texts are parsed with Int16.TryParse.
 */
using System;
using System.Collections.Generic;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

 namespace ParametersManager.Descriptors.DataTypes
{
    public sealed class ListOfInt16Type : GenericListType
    {
        public ListOfInt16Type()
            : base(ListOfInt16TypeConstants._ListTypeId, String.Empty, ListOfInt16TypeConstants._ListRange)
        {
        }

        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            return new ListOfInt16Attribute(this, attributeId, asConstant, initialValue);
        }

        public override string GetRange()
        {
            return ListOfInt16TypeConstants._ListRange;
        }

        public override Range GetDefaultRange()
        {
            return ListOfInt16TypeConstants._ListDefaultRange;
        }

        public override bool CanParse(string value)
        {
            return ListOfInt16Attribute._CanParse(value);
        }

        /// <summary>
        /// Both bounds are cast to IComparable, so a bound object that does not implement it throws
        /// InvalidCastException here.
        /// </summary>
        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            return new Int16Range((IComparable)minValue, (IComparable)maxValue);
        }

        public override object ParseStringValue(string valueToParse)
        {
            // Int16.TryParse leaves result at 0 when the text does not parse, so text such as
            // "abc" or "40000" yields a boxed 0.
            Int16 result;
            Boolean success = Int16.TryParse(valueToParse, out result);
            return result;
        }
    }

    public class ListOfInt16TypeConstants
    {
        public const string _ListTypeId = "List<Int16>";
        /// <summary>
        /// Sharing the Int16 range text gives every list item the same bounds as a single Int16
        /// value.
        /// </summary>
        public static readonly string _ListRange = Int16TypeConstants._Range;
        public ListOfInt16TypeConstants()
        {
        }
        public static readonly ParametersManager.Valorizations.Attributes.Ranges.Range _ListDefaultRange = Int16TypeConstants._DefaultRange;
    }
}

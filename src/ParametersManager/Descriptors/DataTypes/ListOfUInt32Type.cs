/*
 * Describes the "List<UInt32>" data type. It reuses the UInt32 type's range string and default
 * range for its items, creates ListOfUInt32Attribute instances, and builds UInt32Range bounds.
 * Parsing is handed to ListOfUInt32Attribute for validation, while ParseStringValue turns one
 * string into one uint.
 */
namespace ParametersManager.Descriptors.DataTypes
{
    using System;
    using Valorizations.Attributes;
    using Valorizations.Attributes.Ranges;

    public class ListOfUInt32TypeConstants
    {
        public const string _ListTypeId = "List<UInt32>";

        /// <summary>
        /// Taken from UInt32TypeConstants, so a list's range is the same as a single UInt32 value's
        /// range.
        /// </summary>
        public static readonly string _ListRange = UInt32TypeConstants._Range;

        public static readonly ParametersManager.Valorizations.Attributes.Ranges.Range _ListDefaultRange = UInt32TypeConstants._DefaultRange;
    }

    public sealed class ListOfUInt32Type : GenericListType
    {
        public ListOfUInt32Type()
            : base(ListOfUInt32TypeConstants._ListTypeId, String.Empty, ListOfUInt32TypeConstants._ListRange) { }

        public override string GetRange()
        {
            return ListOfUInt32TypeConstants._ListRange;
        }

        public override ParametersManager.Valorizations.Attributes.Ranges.Range GetDefaultRange()
        {
            return ListOfUInt32TypeConstants._ListDefaultRange;
        }

        public override ParametersManager.Valorizations.Attributes.Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            // The new attribute keeps a reference to this type, along with its id, its constant
            // flag and its initial text.
            return new ListOfUInt32Attribute(this, attributeId, asConstant, initialValue);
        }

        public override bool CanParse(string value)
        {
            return ListOfUInt32Attribute._CanParse(value);
        }

        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            // Both bounds are cast to IComparable, so a value that does not implement it throws
            // InvalidCastException.
            return new UInt32Range((System.IComparable)minValue, (System.IComparable)maxValue);
        }

        public override Object ParseStringValue(String valueToParse)
        {
            uint parsedResult;
            // The TryParse result is ignored, and a failed parse leaves 0. For example, "42" gives
            // 42, while "abc" and "-1" both give 0.
            UInt32.TryParse(valueToParse, out parsedResult);
            return parsedResult;
        }
    }
}

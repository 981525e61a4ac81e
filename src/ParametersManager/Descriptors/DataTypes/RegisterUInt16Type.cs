/*
 * Register type for 16-bit unsigned values. It reports the UInt16 range and default range, creates
 * RegisterUInt16Attribute instances, and parses values with ushort.TryParse.
 */
using ParametersManager.Descriptors.DataTypes.Registers;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
    internal class RegisterUInt16Type : RegisterDataTypeTemplate<ushort>
    {
        public RegisterUInt16Type(string myId)
            : base(myId, UInt16TypeConstants._Range)
        { }

        #region IDataType Membres

        /// <summary>
        /// Returns the UInt16 constant instead of the stored range, which the template base never
        /// sets.
        /// </summary>
        public override string GetRange()
        {
            return UInt16TypeConstants._Range;
        }

        public override Range GetDefaultRange()
        {
            return UInt16TypeConstants._DefaultRange;
        }

        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            return new RegisterUInt16Attribute(this, attributeId, asConstant, initialValue);
        }

        public override bool TryParse(string inValue, out ushort outValue)
        {
            // Uses ushort.TryParse: "65535" parses, while "65536", "-1" and "" fail.
            return ushort.TryParse(inValue, out outValue);
        }

        public override object ParseStringValue(string valueToParse)
        {
            ushort returned;
            bool parsingResult = ushort.TryParse(valueToParse, out returned);
            // On unparseable input this returns 0, because ushort.TryParse sets its out value to
            // zero when it fails.
            return returned;
        }

        public override NumericRange CreateValueRange(object minValue, object maxValue)
        {
            // Both bounds are cast to IComparable, so a non-comparable argument throws
            // InvalidCastException.
            return new UInt16Range((System.IComparable) minValue, (System.IComparable) maxValue);
        }

        #endregion
    }
}

/*
 * Register data type over uint. It reports the UInt32 range constants, parses text with
 * uint.TryParse under the current culture, builds UInt32Range value ranges and creates
 * RegisterUInt32Attribute instances bound to itself.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes {
    internal class RegisterUInt32Type : RegisterDataTypeTemplate<uint> {
        public RegisterUInt32Type(string myId) : base(myId, UInt32TypeConstants._Range) { }

        public override string GetRange() {
            return UInt32TypeConstants._Range;
        }

        public override Range GetDefaultRange() {
            return UInt32TypeConstants._DefaultRange;
        }

        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue) {
            return new RegisterUInt32Attribute(this, attributeId, asConstant, initialValue);
        }

        public override bool TryParse(string inValue, out uint outValue) {
            return uint.TryParse(inValue, out outValue);
        }

        /// <summary>
        /// Both bounds are cast to IComparable, so non-null arguments must implement it.
        /// </summary>
        public override NumericRange CreateValueRange(object minValue, object maxValue) {
            return new UInt32Range((System.IComparable) minValue, (System.IComparable) maxValue);
        }

        /// <summary>
        /// Text that does not parse yields 0, the value TryParse leaves in its out argument, boxed
        /// as uint; for example "abc" and "-1" both give 0.
        /// </summary>
        public override object ParseStringValue(string valueToParse) {
            uint parsedValue;
            bool result = uint.TryParse(valueToParse, out parsedValue);

            return parsedValue;
        }
    }
}

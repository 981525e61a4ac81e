/*
 * Stores a list of Int32 values as an attribute whose text form uses "{" and "}" around the items,
 * "§" between them and "+" as the append marker. A single shared converter turns items to and from
 * text: items are written in invariant culture, and an unparseable item raises ArgumentException.
 * _CanParse checks a string by running the converter and catching that exception.
 */
using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes {
    public sealed class ListOfInt32Attribute : ListTemplateAttribute<Int32> {
        /// <summary>
        /// These tokens are public, so other code can build or split list strings that this
        /// converter accepts.
        /// </summary>
        public const string _ListAppendFormat = "+";
        public const string _ListStartFormat = "{";
        public const string _ListEndFormat = "}";
        public const string _ItemSeparator = "§";
        /// <summary>
        /// Built once; {0} receives the rejected item text, e.g. "abc" gives "abc should be a
        /// number in range [-2147483648;2147483647].".
        /// </summary>
        private static readonly string _ErrorMsgBadValue = "{0} should be a number in range [" + Int32.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + Int32.MaxValue.ToString(CultureInfo.InvariantCulture) + "].";

        private sealed class Int32ListConverter : ListTemplateAttribute<Int32>.ListConverter {
            public Int32ListConverter() {
                ListStringFormatData = new ListTemplateAttribute<Int32>.ListStringFormatDataClass();
                ListStringFormatData.ListAppendFormat = _ListAppendFormat;
                ListStringFormatData.ListStartFormat = _ListStartFormat;
                ListStringFormatData.ListEndFormat = _ListEndFormat;
                ListStringFormatData.ListItemSeparator = _ItemSeparator;
            }

            public override string ConvertItemToString(int item) {
                return item.ToString(CultureInfo.InvariantCulture);
            }

            public override ConvertStringToItemResult ConvertStringToItem(string itemValue) {
                ConvertStringToItemResult returnValue = new ConvertStringToItemResult();

                int newInt32;

                // Text outside the Int32 range, such as "2147483648", fails TryParse just like
                // non-numeric text.
                returnValue.IsValid = int.TryParse(itemValue, out newInt32);
                if (returnValue.IsValid) {
                    returnValue.Item = newInt32;
                } else {
                    // Because a bad item throws, a result with IsValid false is never returned;
                    // callers must catch ArgumentException, as _CanParse does.
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadValue, itemValue));
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Static and shared by every instance; the converter keeps only its format settings, set
        /// once in its constructor.
        /// </summary>
        private static readonly Int32ListConverter _StringListConverter = new Int32ListConverter();

        public ListOfInt32Attribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(_StringListConverter, type, myId, asConstant, initialValue) {
        }

        /// <summary>
        /// Parse a string and verify if it is parseable in a liste of Int32.
        /// </summary>
        /// <param name="value">String we want to verify </param>
        public static bool _CanParse(string value) {
            // Relies on the converter's parse with the true flag to report validity; an item
            // error from ConvertStringToItem gives false.
            try {
                ListConverter.ListData returnValue = _StringListConverter.ConvertStringToListData(value, true);

                return returnValue.IsValid;
            } catch (ArgumentException) {
                return false;
            }
        }
    }
}

/*
 * Stores a list of UInt16 values for an attribute. Its string form uses "{" and "}" as bounds, "§"
 * between items and "+" as the append marker. A single converter shared by all instances turns
 * each item to and from text, and the base class uses it for the whole list. Items that do not
 * parse throw ArgumentException, and _CanParse turns that exception into false.
 */
using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    public sealed class ListOfUInt16Attribute : ListTemplateAttribute<UInt16>
    {
        public const string _ListAppendFormat = "+";
        public const string _ListStartFormat = "{";
        public const string _ListEndFormat = "}";
        public const string _ItemSeparator = "§";
        /// <summary>
        /// Built once. {0} receives the rejected item text, and the bounds are formatted with the
        /// invariant culture as 0 and 65535.
        /// </summary>
        private static readonly string _ErrorMsgBadValue = "{0} should be a number in range [" 
            + ushort.MinValue.ToString(CultureInfo.InvariantCulture)
            + ";" 
            + ushort.MaxValue.ToString(CultureInfo.InvariantCulture)
            + "].";

        /// <summary>
        /// Shared by every instance and by _CanParse; its only state is the format data set in its
        /// constructor.
        /// </summary>
        private static readonly UInt16ListConverter _StringListConverter = new UInt16ListConverter();

        private class UInt16ListConverter : ListConverter
        {
            public UInt16ListConverter()
            {
                this.ListStringFormatData = new ListStringFormatDataClass();
                this.ListStringFormatData.ListAppendFormat = _ListAppendFormat;
                this.ListStringFormatData.ListStartFormat = _ListStartFormat;
                this.ListStringFormatData.ListEndFormat = _ListEndFormat;
                this.ListStringFormatData.ListItemSeparator = _ItemSeparator;
            }


            /// <summary>
            /// Uses the invariant culture so that item text does not depend on the current locale.
            /// </summary>
            public override string ConvertItemToString(UInt16 item)
            {
                return item.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// UInt16.TryParse without a culture argument uses the current culture and integer
            /// style. "65536" or "-1" therefore throws ArgumentException with "65536 should be a
            /// number in range [0;65535].", so any returned result has IsValid true.
            /// </summary>
            public override ConvertStringToItemResult ConvertStringToItem(string itemValue)
            {
                ConvertStringToItemResult result = new ConvertStringToItemResult();
                UInt16 convertedValue;
                result.IsValid = UInt16.TryParse(itemValue, out convertedValue);
                if (result.IsValid)
                {
                    result.Item = convertedValue;
                }
                else
                {
                    string message = string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadValue, itemValue);
                    throw new ArgumentException(message);
                }
                return result;
            }
        }

        public ListOfUInt16Attribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(_StringListConverter, type, myId, asConstant, initialValue)
        {
        }

        /// <summary>
        /// Checks the delimiters. It returns false when an item is not a
        /// UInt16 in range 0 to 65535.
        /// </summary>
        public static bool _CanParse(string value)
        {
            try
            {
                // An item conversion failure throws ArgumentException and becomes false in the
                // catch below. Other exception types propagate, and listData.IsValid reports
                // problems the converter signals without throwing.
                ListConverter.ListData listData = _StringListConverter.ConvertStringToListData(value, true);
                return listData.IsValid;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using System.Globalization;

    using ParametersManager.Descriptors.DataTypes;

    /// <summary>
    /// Describes an attribute whose value is a list of UInt32.
    /// </summary>
    public sealed class ListOfUInt32Attribute : ListTemplateAttribute<UInt32>
    {
        /// <summary>
        /// This const is using for checking the list is not empty
        /// </summary>
        public const String _ListAppendFormat = "+";

        /// <summary>
        /// This const is using like opening bracket.
        /// </summary>
        public const String _ListStartFormat = "{";

        /// <summary>
        /// This const is using like closing bracket.
        /// </summary>
        public const String _ListEndFormat = "}";

        /// <summary>
        /// This const is using for sepearate value in list.
        /// </summary>
        public const String _ItemSeparator = "§";

        /// <summary>
        /// Error message if bad value.
        /// </summary>
        private static readonly String _ErrorMsgBadValue = "{0} should be a number in range [" + UInt32.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + UInt32.MaxValue.ToString(CultureInfo.InvariantCulture) + "].";

        /// <summary>
        /// List converter.
        /// </summary>
        private static readonly UInt32ListConverter _StringListConverter = new UInt32ListConverter();

        /// <summary>
        /// List converter of UInt32.
        /// </summary>
        private class UInt32ListConverter : ListConverter
        {
            /// <summary>
            /// Constructor of the UInt32ListConverter class.
            /// </summary>
            public UInt32ListConverter()
            {
                this.ListStringFormatData = new ListStringFormatDataClass();
                // Lists are written as "+{1§2§3}": "+" marks a non-empty list, braces enclose the
                // items and "§" separates them.
                this.ListStringFormatData.ListAppendFormat = _ListAppendFormat;
                this.ListStringFormatData.ListStartFormat = _ListStartFormat;
                this.ListStringFormatData.ListEndFormat = _ListEndFormat;
                this.ListStringFormatData.ListItemSeparator = _ItemSeparator;
            }

            /// <summary>
            /// Convert an item to string.
            /// </summary>
            /// <param name="item">Item to convert to string.</param>
            /// <returns>Item string.</returns>
            public override String ConvertItemToString(UInt32 item)
            {
                // Uses the invariant culture, so the written text does not depend on the machine's
                // locale settings.
                return item.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Convert string to item.
            /// </summary>
            /// <param name="itemValue">Item string value.</param>
            /// <returns>Item value.</returns>
            public override ConvertStringToItemResult ConvertStringToItem(String itemValue)
            {
                ConvertStringToItemResult result = new ConvertStringToItemResult();

                // Convert string to item, return false if impossible.
                UInt32 listItem;
                // UInt32.TryParse follows the current culture, and rejects negative numbers and
                // values above 4294967295.
                result.IsValid = UInt32.TryParse(itemValue, out listItem);

                if (result.IsValid)
                {
                    result.Item = listItem;
                }
                else
                {
                    // An invalid item throws with the allowed range in the message instead of
                    // returning a result that is not valid.
                    throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadValue, itemValue));
                }

                return result;
            }
        }

        /// <summary>
        /// Constructor of the ListOfUInt32Attribute class.
        /// </summary>
        /// <param name="type">Type of attribute.</param>
        /// <param name="myId">Id of attribute.</param>
        /// <param name="asConstant">True if the attribute will be instanciated like a const, false otherwise.</param>
        /// <param name="initialValue">The initial value of the attribute.</param>
        public ListOfUInt32Attribute(IDataType type, String myId, Boolean asConstant, String initialValue)
            : base(_StringListConverter, type, myId, asConstant, initialValue)
        {
        }

        /// <summary>
        /// Verify if this type can parse a string value.
        /// </summary>
        /// <param name="value">The string to test.</param>
        /// <returns>True if the string can be parse, false otherwise.</returns>
        public static Boolean _CanParse(String value)
        {
            // The second argument is passed as true; the list is valid only when every item
            // converts.
            try
            {
                ListTemplateAttribute<UInt32>.ListConverter.ListData listData = _StringListConverter.ConvertStringToListData(value,true);

                return listData.IsValid;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}

using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes {
    /// <summary>
    /// Managed class for an attribute of List<short>.
    /// </summary>
    public sealed class ListOfInt16Attribute : ListTemplateAttribute<short> {
        #region Constants

        public const string _ListAppendFormat = "+";

        public const string _ListStartFormat = "{";

        public const string _ListEndFormat = "}";

        public const string _ItemSeparator = "§";

        private static readonly string _ErrorMsgBadValue = "{0} should be a number in range [" + short.MinValue.ToString(CultureInfo.InvariantCulture) + ";" + short.MaxValue.ToString(CultureInfo.InvariantCulture) + "].";

        #endregion

        /// <summary>
        /// Builds a List(Of short) attribute.
        /// </summary>
        /// <param name="type">The descriptor of the attribute.</param>
        /// <param name="myId">The attribute identifier.</param>
        /// <param name="asConstant">Tells in the attribute is a constant.</param>
        /// <param name="initialValue">The initial value.</param>
        public ListOfInt16Attribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(_StringListConverter, type, myId, asConstant, initialValue) {
            // Nothing to do.
        }

        #region IValue Membres

        /// <summary>
        /// Check the capacity to convert a string to a List(Of short).
        /// </summary>
        /// <param name="value">The string to parse.</param>
        /// <remarks>OverRides the corresponding IValue property.</remarks>
        /// <returns><e>true</e> if the string has the correct format.</returns>
        public static bool _CanParse(string value) {
            // Passing true makes the converter report validity; an item error from
            // ConvertStringToItem gives false.
            try {
                ListConverter.ListData result = _StringListConverter.ConvertStringToListData(value, true);
                return result.IsValid;
            } catch (ArgumentException) {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Must be declared before any use in static code; the constructor gets it when an
        /// attribute is built, after static initialization has run.
        /// </summary>
        private static readonly Int16ListConverter _StringListConverter = new Int16ListConverter();

        /// <summary>
        /// The list text is written as {a§b§c}; a leading "+" is the append format.
        /// </summary>
        private class Int16ListConverter : ListConverter {
            public Int16ListConverter() {
                this.ListStringFormatData = new ListStringFormatDataClass();
                this.ListStringFormatData.ListAppendFormat = _ListAppendFormat;
                this.ListStringFormatData.ListStartFormat = _ListStartFormat;
                this.ListStringFormatData.ListEndFormat = _ListEndFormat;
                this.ListStringFormatData.ListItemSeparator = _ItemSeparator;
            }

            #region ConvertStringToItem members

            public override string ConvertItemToString(short item) {
                return item.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// An invalid item throws instead of returning IsValid false, so callers get the bad
            /// value in the message.
            /// </summary>
            public override ConvertStringToItemResult ConvertStringToItem(string itemValue) {
                ConvertStringToItemResult result = new ConvertStringToItemResult();
                short value;
                result.IsValid = short.TryParse(itemValue, out value);
                if (result.IsValid) {
                    result.Item = value;
                } else {
                    // For example "40000" fails, because it is outside [-32768;32767].
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadValue, itemValue));
                }
                return result;
            }

            #endregion
        }
    }
}

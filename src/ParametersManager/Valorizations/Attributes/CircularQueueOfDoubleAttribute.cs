/*
 * Circular queue attribute of doubles. One shared static converter gives the template base class
 * the string format and the conversion of single items. The constructor then parses the initial
 * string through that converter.
 */
using System;
using System.Globalization;

using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Circular queue attribute whose items are doubles. As a string it looks like {item§item}
    /// with '+' as the append marker; items are written with the invariant culture.
    /// </summary>
    public sealed class CircularQueueOfDoubleAttribute : CircularQueueTemplateAttribute<double>
    {
        /// <summary>
        /// A single converter serves every attribute and _CanParse; it holds only the format
        /// constants set in its constructor.
        /// </summary>
        private static readonly CircularQueueOfDoubleConverter _StringCircularQueueConverter = new CircularQueueOfDoubleConverter();

        public class CircularQueueOfDoubleConverter : CircularQueueConverter
        {
            public CircularQueueOfDoubleConverter()
            {
                CircularQueueStringFormatData = new CircularQueueStringFormatDataClass();
                CircularQueueStringFormatData.CircularQueueAppendFormat = _CircularQueueAppendFormat;
                CircularQueueStringFormatData.CircularQueueStartFormat = _CircularQueueStartFormat;
                CircularQueueStringFormatData.CircularQueueEndFormat = _CircularQueueEndFormat;
                CircularQueueStringFormatData.CircularQueueItemSeparator = _ItemSeparator;
            }

            /// <summary>
            /// The R round-trip format with the invariant culture writes text that parses back to
            /// the same double; 1.5 is always written as 1.5, never as 1,5.
            /// </summary>
            public override string ConvertItemToString(double item)
            {
                return item.ToString("R", CultureInfo.InvariantCulture);
            }

            public override ConvertStringToItemResult ConvertStringToItem(string itemValue)
            {
                double item;
                // When parsing fails, TryParse leaves item at 0 and isValid false, so the caller
                // can reject the text.
                bool isValid = double.TryParse(itemValue, NumberStyles.Float, CultureInfo.InvariantCulture, out item);
                return new ConvertStringToItemResult(isValid, item);
            }
        }

        public const string _CircularQueueAppendFormat = "+";
        public const string _CircularQueueStartFormat = "{";
        public const string _CircularQueueEndFormat = "}";
        public const string _ItemSeparator = "§";

        public CircularQueueOfDoubleAttribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(_StringCircularQueueConverter, type, myId, asConstant, initialValue)
        {
            // The initial string is applied once the base constructor has run, with this attribute
            // as the sender.
            ChangeValueFromString(this, initialValue);
        }

        /// <summary>
        /// No synthetic attribut
        /// </summary>
        public override object AsObject()
        {
            return null;
        }

        public static bool _CanParse(string value)
        {
            // Parses with the shared converter and keeps only the IsValid flag, so no attribute is
            // created.
            CircularQueueConverter.CircularQueueData circularQueueData = _StringCircularQueueConverter.ConvertStringToCircularQueueData(value, true);
            return circularQueueData.IsValid;
        }
    }
}

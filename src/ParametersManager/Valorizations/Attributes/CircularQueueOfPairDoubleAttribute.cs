/*
 * An attribute whose value is a circular queue of double pairs. It is converted to and from text
 * by a nested converter that uses "{" and "}" as delimiters, "+" for appends and "§" between
 * items, and that parses each item with PairDoubleAttribute.TryParse. A static converter instance
 * serves _CanParse and the base constructor. Each instance then installs its own converter before
 * applying its initial value.
 */
using System;
using System.Globalization;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizations.Attributes
{
    public sealed class CircularQueueOfPairDoubleAttribute : CircularQueueTemplateAttribute<PairDoubleAttribute>
    {
        #region Messages d'erreur

        private static readonly string _ErrorMsgBadValue;

        #endregion

        #region Static Fields
        private static readonly CircularQueueOfPairDoubleConverter _StringCircularQueueConverter;

        #endregion

        public class CircularQueueOfPairDoubleConverter : CircularQueueConverter
        {
            public CircularQueueOfPairDoubleConverter()
            {
                CircularQueueStringFormatData = new CircularQueueStringFormatDataClass();
                CircularQueueStringFormatData.CircularQueueAppendFormat = _CircularQueueAppendFormat;
                CircularQueueStringFormatData.CircularQueueStartFormat = _CircularQueueStartFormat;
                CircularQueueStringFormatData.CircularQueueEndFormat = _CircularQueueEndFormat;
                CircularQueueStringFormatData.CircularQueueItemSeparator = _ItemSeparator;
            }

            public override string ConvertItemToString(PairDoubleAttribute item)
            {
                return item.AsString();
            }

            public override ConvertStringToItemResult ConvertStringToItem(string itemValue)
            {
                var result = new ConvertStringToItemResult();
                // This placeholder is overwritten through the out parameter of TryParse. Item is
                // only assigned when parsing succeeds.
                var paDouble = new PairDoubleAttribute(new PairDoubleType(), "", false, "(0;0)", false);
                result.IsValid = PairDoubleAttribute.TryParse(itemValue, out paDouble);
                if (result.IsValid)
                {
                    result.Item = paDouble;
                }
                return result;
            }
        }

        public const string _CircularQueueAppendFormat = "+";
        public const string _CircularQueueStartFormat = "{";
        public const string _CircularQueueEndFormat = "}";
        public const string _ItemSeparator = "§";

        internal const string _CircularQueueMaxSizeStart = "[";
        internal const string _CircularQueueQueueMaxSizeEnd = "]";

        /// <summary>
        /// The shared static converter goes to the base constructor. The per-instance converter is
        /// assigned before ChangeValueFromString, so initialValue is parsed through it.
        /// </summary>
        public CircularQueueOfPairDoubleAttribute(IDataType type, string myId, bool asConstant, string initialValue) : base(_StringCircularQueueConverter, type, myId, asConstant, initialValue)
        {
            MyCircularQueueConverter = new CircularQueueOfPairDoubleConverter();
            ChangeValueFromString(this, initialValue);
        }
        static CircularQueueOfPairDoubleAttribute()
        {
            // Formatting the double limits with the invariant culture keeps the message text the
            // same whatever the current culture is.
            _ErrorMsgBadValue = "{0} should be a PairDoubleAttribut (value of pair in range [" + String.Format(CultureInfo.InvariantCulture, "{0:E}", double.MinValue) + ";" + String.Format(CultureInfo.InvariantCulture, "{0:E}", double.MaxValue) + "].";
            _StringCircularQueueConverter = new CircularQueueOfPairDoubleConverter();
        }

        /// <summary>
        /// No synthetic attribut
        /// </summary>
        /// <returns></returns>
        public override object AsObject()
        {
            return null;
        }
        
        public static bool _CanParse(string value)
        {
            // Only the validity of the parse is returned; the parsed queue data is discarded.
            CircularQueueConverter.CircularQueueData circularQueueData = _StringCircularQueueConverter.ConvertStringToCircularQueueData(value, true);
            return circularQueueData.IsValid;
        }

    }
}

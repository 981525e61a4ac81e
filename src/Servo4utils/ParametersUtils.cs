using System;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace Servo4utils
{
    /// <summary>
    /// Conversions of the drive parameters between their raw value (what the drive holds) and the
    /// texts shown (display mode, with the unit) and typed (edit mode, the number alone).
    /// A numeric parameter may be scaled by its attributes "ScaleFactor" (displayed = raw * factor)
    /// and "Decimals" (displayed = raw / 10^decimals, shown with that many digits).
    /// Enumerations, registers, texts and booleans keep the displayed value of their attribute.
    /// </summary>
    public static class ParametersUtils
    {
        /// <summary>
        /// How numbers are written. Default, Standard and Traditional write the parameter's
        /// digits; Round drops trailing zeros; ManipulationFormat writes full precision without
        /// unit, for calculations; VALUE writes the number without unit even in display mode.
        /// </summary>
        public enum FormatType
        {
            DEFAULT,
            Default = DEFAULT,
            Round,
            Standard,
            Traditional,
            ManipulationFormat,
            VALUE
        }

        public const string SCALE_FACTOR_ATTRIBUTE = "ScaleFactor";
        public const string DECIMALS_ATTRIBUTE = "Decimals";
        public const string UNIT_LABEL_ATTRIBUTE = "UnitLabel";

        private const NumberStyles EDITED_NUMBER_STYLES = NumberStyles.Float | NumberStyles.AllowThousands;

        #region Display and edit texts

        public static string GetDisplayModeValue(IAttribute attribute, CultureInfo culture)
        {
            return GetDisplayModeValue(attribute, null, culture, FormatType.Default);
        }

        public static string GetDisplayModeValue(IAttribute attribute, IAttribute unitAttribute, CultureInfo culture, FormatType format = FormatType.Default)
        {
            return FormatValue(attribute, attribute.AsObject(), attribute.AsDisplayedValue(), true, unitAttribute, culture, format);
        }

        public static string GetEditModeValue(IAttribute attribute, IAttribute unitAttribute, CultureInfo culture, FormatType format = FormatType.Default)
        {
            // A register is edited in the form of its bits and fields.
            string edited = attribute is RegisterBaseAttribute ? ((RegisterBaseAttribute)attribute).AsEditedValue() : attribute.AsDisplayedValue();
            return FormatValue(attribute, attribute.AsObject(), edited, false, unitAttribute, culture, format);
        }

        /// <summary>
        /// The display (displayMode true) or edit text of a value of the attribute: value is its
        /// raw value; when null, displayedValue is read as the raw value of a numeric attribute.
        /// </summary>
        public static string GetDisplayedValue(IAttribute attribute, bool displayMode, string displayedValue, object value, CultureInfo culture, IAttribute unitAttribute)
        {
            return FormatValue(attribute, value ?? displayedValue, displayedValue, displayMode, unitAttribute, culture, FormatType.Default);
        }

        /// <summary>
        /// The texts of raw values of the attribute, as GetDisplayedValue gives them one by one.
        /// </summary>
        public static string[] GetDisplayedValues(IAttribute attribute, double[] values, bool displayMode, CultureInfo culture, FormatType format)
        {
            string[] texts = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                texts[i] = FormatValue(attribute, values[i], values[i].ToString(culture), displayMode, null, culture, format);
            }
            return texts;
        }

        #endregion

        #region From edit texts to raw values

        /// <summary>
        /// The raw value, as invariant text, that an edit text gives; null when the text is not a
        /// number of a numeric attribute. Other attributes give the text unchanged.
        /// </summary>
        public static string GetRawStringValue(IAttribute attribute, string editModeValue, CultureInfo culture)
        {
            if (!IsNumeric(attribute))
            {
                return editModeValue;
            }
            double displayed;
            if (!TryParseEdited(attribute, null, editModeValue, culture, out displayed))
            {
                return null;
            }
            return RawText(attribute, displayed / Factor(attribute));
        }

        /// <summary>
        /// Writes an edit text into the attribute; false when the text is not valid or the
        /// attribute refuses the value.
        /// </summary>
        public static bool WriteEditModeValue(object sender, IAttribute attribute, IAttribute unitAttribute, string editModeValue, CultureInfo culture, FormatType format = FormatType.Default)
        {
            if (attribute == null || editModeValue == null)
            {
                return false;
            }
            if (!IsNumeric(attribute))
            {
                return attribute.ChangeFromDisplayedString(sender, editModeValue.Trim());
            }
            double displayed;
            if (!TryParseEdited(attribute, unitAttribute, editModeValue, culture, out displayed))
            {
                return false;
            }
            object raw = TypedRawValue(attribute, RawText(attribute, displayed / Factor(attribute)));
            return raw != null && (attribute.Range == null || attribute.Range.IsInRange(raw)) && attribute.ChangeFrom(sender, raw);
        }

        public static string GetEditModeIncrementedValue(IAttribute attribute, IAttribute unitAttribute, string oldEditModeValue, CultureInfo culture, double step, FormatType format = FormatType.Default)
        {
            return GetSteppedValue(attribute, unitAttribute, oldEditModeValue, culture, step, format);
        }

        public static string GetEditModeDecrementedValue(IAttribute attribute, IAttribute unitAttribute, string oldEditModeValue, CultureInfo culture, double step, FormatType format = FormatType.Default)
        {
            return GetSteppedValue(attribute, unitAttribute, oldEditModeValue, culture, -step, format);
        }

        /// <summary>
        /// The edit text moved by step (in displayed units); null when the text is not a number or
        /// the result leaves the range of the attribute.
        /// </summary>
        private static string GetSteppedValue(IAttribute attribute, IAttribute unitAttribute, string oldEditModeValue, CultureInfo culture, double step, FormatType format)
        {
            double displayed;
            if (!IsNumeric(attribute) || !TryParseEdited(attribute, unitAttribute, oldEditModeValue, culture, out displayed))
            {
                return null;
            }
            string raw = RawText(attribute, (displayed + step) / Factor(attribute));
            if (!IsRawInRange(attribute, raw))
            {
                return null;
            }
            return FormatValue(attribute, raw, raw, false, unitAttribute, culture, format);
        }

        #endregion

        #region Helpers

        private static string FormatValue(IAttribute attribute, object rawValue, string displayedValue, bool displayMode, IAttribute unitAttribute, CultureInfo culture, FormatType format)
        {
            double raw;
            if (!IsNumeric(attribute) || !TryToDouble(rawValue, out raw))
            {
                return displayedValue;
            }
            culture = culture ?? CultureInfo.InvariantCulture;
            double displayed = raw * Factor(attribute);
            int decimals = Decimals(attribute);
            string text;
            if (format == FormatType.ManipulationFormat)
            {
                text = displayed.ToString("R", culture);
            }
            else if (decimals < 0)
            {
                // No digits given: the number as it is, without exponent or trailing zeros.
                text = displayed.ToString("0.##########", culture);
            }
            else if (format == FormatType.Round)
            {
                text = Math.Round(displayed, decimals).ToString("0." + new string('#', Math.Max(decimals, 1)), culture);
            }
            else
            {
                text = displayed.ToString("F" + decimals, culture);
            }
            string unit = UnitOf(attribute, unitAttribute);
            if (displayMode && format != FormatType.VALUE && format != FormatType.ManipulationFormat && unit.Length > 0)
            {
                text += " " + unit;
            }
            return text;
        }

        private static bool IsNumeric(IAttribute attribute)
        {
            if (attribute == null || attribute is IEnumAttribute || attribute is RegisterBaseAttribute)
            {
                return false;
            }
            object value = attribute.AsObject();
            return value is sbyte || value is byte || value is short || value is ushort || value is int
                || value is uint || value is long || value is ulong || value is float || value is double || value is decimal;
        }

        private static bool IsIntegral(IAttribute attribute)
        {
            object value = attribute.AsObject();
            return !(value is float || value is double || value is decimal);
        }

        private static bool TryToDouble(object value, out double number)
        {
            if (value is string)
            {
                return double.TryParse((string)value, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
            }
            try
            {
                number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                number = 0;
                return false;
            }
        }

        private static bool TryParseEdited(IAttribute attribute, IAttribute unitAttribute, string editModeValue, CultureInfo culture, out double displayed)
        {
            displayed = 0;
            if (editModeValue == null)
            {
                return false;
            }
            string text = editModeValue;
            string unit = UnitOf(attribute, unitAttribute);
            if (unit.Length > 0)
            {
                text = text.Replace(unit, string.Empty);
            }
            return double.TryParse(text.Trim(), EDITED_NUMBER_STYLES, culture ?? CultureInfo.InvariantCulture, out displayed);
        }

        /// <summary>
        /// The raw value as invariant text, rounded to a whole number for integer attributes.
        /// </summary>
        private static string RawText(IAttribute attribute, double raw)
        {
            if (IsIntegral(attribute))
            {
                return Math.Round(raw, MidpointRounding.AwayFromZero).ToString("F0", CultureInfo.InvariantCulture);
            }
            return raw.ToString("R", CultureInfo.InvariantCulture);
        }

        private static bool IsRawInRange(IAttribute attribute, string raw)
        {
            object typedValue = TypedRawValue(attribute, raw);
            return typedValue != null && (attribute.Range == null || attribute.Range.IsInRange(typedValue));
        }

        /// <summary>
        /// The raw text as a value of the attribute's type; null when it overflows that type.
        /// </summary>
        private static object TypedRawValue(IAttribute attribute, string raw)
        {
            try
            {
                return Convert.ChangeType(raw, attribute.AsObject().GetType(), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static IAttribute ScalingAttribute(IAttribute attribute, string attributeId)
        {
            IParameter parameter = attribute.Parent as IParameter;
            IAttribute scaling = parameter != null ? parameter.GetAttribute(attributeId) : null;
            return scaling ?? attribute.GetProperty(attributeId);
        }

        /// <summary>
        /// The digits after the point, -1 when the parameter gives none.
        /// </summary>
        private static int Decimals(IAttribute attribute)
        {
            IAttribute decimalsAttribute = ScalingAttribute(attribute, DECIMALS_ATTRIBUTE);
            int decimals;
            if (decimalsAttribute != null && int.TryParse(decimalsAttribute.AsString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out decimals) && decimals >= 0)
            {
                return decimals;
            }
            return -1;
        }

        private static double Factor(IAttribute attribute)
        {
            double factor = Math.Pow(10, -Math.Max(Decimals(attribute), 0));
            IAttribute factorAttribute = ScalingAttribute(attribute, SCALE_FACTOR_ATTRIBUTE);
            double scale;
            if (factorAttribute != null && double.TryParse(factorAttribute.AsString(), NumberStyles.Float, CultureInfo.InvariantCulture, out scale) && scale != 0)
            {
                factor *= scale;
            }
            return factor;
        }

        private static string UnitOf(IAttribute attribute, IAttribute unitAttribute)
        {
            IAttribute unit = unitAttribute;
            if (unit == null && attribute != null)
            {
                IParameter parameter = attribute.Parent as IParameter;
                unit = parameter != null ? parameter.GetAttribute(UNIT_LABEL_ATTRIBUTE) : null;
            }
            return unit != null ? (unit.AsDisplayedValue() ?? string.Empty).Trim() : string.Empty;
        }

        #endregion
    }
}

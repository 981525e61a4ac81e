/*
 * Attribute holding a list of strings written as "{a§b}", with "+" as the append marker. A private
 * converter configured with these markers is shared by _CanParse and every instance, and it passes
 * item text through unchanged. Range checking treats each range value as a regular expression.
 * Forbidden patterns are tested first, and any match rejects the item. An item that survives is
 * accepted only if it matches at least one allowed pattern.
 */
using System;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    public sealed class ListOfStringsAttribute : ListTemplateAttribute<String>
    {
        public const string _ListAppendFormat = "+";
        public const string _ListStartFormat = "{";
        public const string _ListEndFormat = "}";

        public const String _ItemSeparator = "§";

        /// <summary>
        /// One static converter serves every instance, so its format settings must not vary per
        /// attribute.
        /// </summary>
        static readonly StringsListConverter _StringListConverter = new StringsListConverter();

        public ListOfStringsAttribute(IDataType type, String myId, Boolean asConstant, String initialValue)
            : base(_StringListConverter, type, myId, asConstant, initialValue)
        {
        }

        public static Boolean _CanParse(String value)
        {
            // Only IsValid is read; the parsed items themselves are discarded.
            ListConverter.ListData listData = _StringListConverter.ConvertStringToListData(value, true);
            return listData.IsValid;
        }

        /// <summary>
        /// With range checking off or no range set, every item passes. For forbidden "^tmp" and
        /// allowed "^[a-z]+$", "tmpfile" fails, "log" passes and "Log1" fails.
        /// </summary>
        protected override bool IsInRange(String listItem)
        {
            bool result = true;
            if ((RangeCheckRequired) && (Range != null))
            {
                // Analyse the forbidden values first
                foreach (SetRange forbidden in Range.ForbiddenValues)
                {
                    // Check if the test is valid with the items of the given Regular expression
                    foreach (String expressionString in forbidden.Values)
                    {
                        // The Regex is built anew for each pattern on each call, and a malformed
                        // pattern throws ArgumentException from here. Match is unanchored, so the
                        // pattern "ab" matches "xaby".
                        System.Text.RegularExpressions.Regex expression = new System.Text.RegularExpressions.Regex(expressionString);
                        System.Text.RegularExpressions.Match matcher = expression.Match(listItem);
                        if (matcher.Success)
                        {
                            // Stop the forbidden testing
                            result = false;
                            break;
                        }
                    }

                    // Stop the testing if the result is already false
                    if (result == false)
                    {
                        break;
                    }
                }

                // Analyse the allowed values if necessary
                if (result == true)
                {
                    // Since we found no forbidden item in the given string,
                    // Exit if there are no allowed values
                    result = false;
                    // An empty AllowedValues leaves result false, so a range with only forbidden
                    // values rejects every item.
                    foreach (SetRange allowed in Range.AllowedValues)
                    {
                        // Check if the test is valid with the items of the expression
                        foreach (String expressionString in allowed.Values)
                        {
                            System.Text.RegularExpressions.Regex expression = new System.Text.RegularExpressions.Regex(expressionString);
                            System.Text.RegularExpressions.Match matcher = expression.Match(listItem);
                            if (matcher.Success)
                            {
                                result = true;
                                break;
                            }
                        }

                        // Stop the allowed testing if the result is already true
                        if (result == true)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }

        private class StringsListConverter : ListConverter
        {
            public StringsListConverter()
            {
                // The format data must exist before its four markers are set.
                ListStringFormatData = new ListStringFormatDataClass();

                ListStringFormatData.ListAppendFormat = _ListAppendFormat;
                ListStringFormatData.ListStartFormat = _ListStartFormat;
                ListStringFormatData.ListEndFormat = _ListEndFormat;
                ListStringFormatData.ListItemSeparator = _ItemSeparator;
            }

            public override string ConvertItemToString(string item)
            {
                return item;
            }

            public override ConvertStringToItemResult ConvertStringToItem(string itemValue)
            {
                // Item conversion never fails, so any item text is kept exactly as written.
                return new ConvertStringToItemResult(true, itemValue);
            }
        }
    }
}

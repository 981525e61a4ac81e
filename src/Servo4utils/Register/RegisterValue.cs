/*
 * Turns a register's edited text into either a plain unsigned number or an ordered list of bit and
 * field entries, and writes it back in two forms. InitializeFromString fills one of the two
 * stores, and both output properties choose their form by whether the entry list is empty.
 * AsEditedValue rebuilds the "type#id#text" form joined by '|', which InitializeFromString can
 * read again. AsDisplayedValue gives a short comma-separated view.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Servo4utils.Register
{
    /// <summary>
    /// The edited value of a register parameter: either a plain unsigned number, or its bits and
    /// fields written "BIT#Id#True|False" and "REG#Id#number", separated by '|'.
    /// </summary>
    public class RegisterValue
    {
        public const string BIT_TYPE = "BIT";
        public const string FIELD_TYPE = "REG";

        /// <summary>
        /// Entries in the order they appear in the text; empty means the register is a plain number
        /// held in plainValue.
        /// </summary>
        private readonly List<InnerValue> values = new List<InnerValue>();
        /// <summary>
        /// Starts as "0", so an instance that has never read a text shows 0 in both forms.
        /// </summary>
        private string plainValue = "0";

        /// <summary>
        /// Returns the live list, so entries added or removed here change both output properties.
        /// </summary>
        public IList<InnerValue> Values
        {
            get { return values; }
        }

        /// <summary>
        /// Reads a register text; false when it is neither form.
        /// </summary>
        public bool InitializeFromString(string text)
        {
            // Cleared first so every false return leaves Values empty; a null text still keeps the
            // earlier plainValue.
            values.Clear();
            if (text == null)
            {
                return false;
            }
            uint number;
            // NumberStyles.None accepts digits only, so "+5", "-1" and hex are refused, and " 007
            // " is stored as "7". A number above uint.MaxValue fails here, and then fails below
            // because it has no '#'.
            if (uint.TryParse(text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                plainValue = number.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            foreach (string part in text.Split('|'))
            {
                // Blank parts are skipped, so a trailing '|' is accepted, but an empty text yields
                // no entries and returns false.
                if (part.Trim().Length == 0)
                {
                    continue;
                }
                string[] items = part.Split('#');
                bool bit;
                if (items.Length != 3)
                {
                    values.Clear();
                    return false;
                }
                string type = items[0].Trim();
                string id = items[1].Trim();
                string value = items[2].Trim();
                // bool.TryParse ignores case, so "true" is accepted and written back as "True".
                if (type == BIT_TYPE && bool.TryParse(value, out bit))
                {
                    values.Add(new BitValue(id, bit));
                }
                else if (type == FIELD_TYPE && uint.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                {
                    // Keeps the trimmed digits as they were typed, so "007" stays "007"; the
                    // parsed number only validates them.
                    values.Add(new FieldValue(id, value));
                }
                else
                {
                    values.Clear();
                    return false;
                }
            }
            return values.Count > 0;
        }

        /// <summary>The register text, in the form it was read.</summary>
        public string AsEditedValue
        {
            get
            {
                if (values.Count == 0)
                {
                    return plainValue;
                }
                List<string> parts = new List<string>();
                foreach (InnerValue value in values)
                {
                    // Example: Run=True and Speed=12 give "BIT#Run#True|REG#Speed#12".
                    parts.Add(value.Type + "#" + value.Id + "#" + value.Text);
                }
                return string.Join("|", parts.ToArray());
            }
        }

        /// <summary>The register as shown: the ids of the set bits and "Id(value)" of the fields,
        /// separated by ','.</summary>
        public string AsDisplayedValue
        {
            get
            {
                if (values.Count == 0)
                {
                    return plainValue;
                }
                List<string> parts = new List<string>();
                foreach (InnerValue value in values)
                {
                    if (value is FieldValue)
                    {
                        parts.Add(value.Id + "(" + value.Text + ")");
                    }
                    else if (((BitValue)value).BoolValue)
                    {
                        parts.Add(value.Id);
                    }
                }
                // Cleared bits are left out, so "BIT#A#True|BIT#B#False|REG#F#3" shows "A,F(3)".
                return string.Join(",", parts.ToArray());
            }
        }
    }
}

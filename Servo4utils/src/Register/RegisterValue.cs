using System.Collections.Generic;
using System.Globalization;

namespace Servo4utils.Register
{
    /// <summary>
    /// The edited value of a register parameter: either a plain unsigned number, or its bits and
    /// fields written "BIT:Id=0|1" and "FIELD:Id=number", separated by ';'.
    /// </summary>
    public class RegisterValue
    {
        public const string BIT_TYPE = "BIT";
        public const string FIELD_TYPE = "FIELD";

        private readonly List<InnerValue> values = new List<InnerValue>();
        private string plainValue = "0";

        public IList<InnerValue> Values
        {
            get { return values; }
        }

        /// <summary>
        /// Reads a register text; false when it is neither form.
        /// </summary>
        public bool InitializeFromString(string text)
        {
            values.Clear();
            if (text == null)
            {
                return false;
            }
            uint number;
            if (uint.TryParse(text.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                plainValue = number.ToString(CultureInfo.InvariantCulture);
                return true;
            }
            foreach (string part in text.Split(';'))
            {
                if (part.Trim().Length == 0)
                {
                    continue;
                }
                int typeEnd = part.IndexOf(':');
                int idEnd = part.IndexOf('=');
                if (typeEnd < 0 || idEnd < typeEnd)
                {
                    values.Clear();
                    return false;
                }
                string type = part.Substring(0, typeEnd).Trim();
                string id = part.Substring(typeEnd + 1, idEnd - typeEnd - 1).Trim();
                string value = part.Substring(idEnd + 1).Trim();
                if (type == BIT_TYPE && (value == "0" || value == "1"))
                {
                    values.Add(new BitValue(id, value == "1"));
                }
                else if (type == FIELD_TYPE && uint.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out number))
                {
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
                    parts.Add(value.Type + ":" + value.Id + "=" + value.Text);
                }
                return string.Join(";", parts.ToArray());
            }
        }

        /// <summary>The register as shown: "Id=value" pairs separated by spaces.</summary>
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
                    parts.Add(value.Id + "=" + value.Text);
                }
                return string.Join(" ", parts.ToArray());
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;


namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
    /// <summary>
    /// This class is used to compare and sort alphanumeric strings
    /// It can extract the numeric part of a string to sort using it numeric value
    /// </summary>
    internal sealed class AlphaNumericString : IComparable
    {
        /// <summary>
        /// Complete string entered
        /// </summary>
        public string String { get; private set; }

        /// <summary>
        /// Parse the string part to extract the numeric value, returns NaN if cannot be parsed
        /// </summary>
        public double Number
        {
            get
            {
                double d;
                // NumberStyles.Any allows a sign, a decimal point, thousands separators, an
                // exponent and currency symbols under the invariant culture. For example, "1,000"
                // parses as 1000, while letters give NaN.
                if (!double.TryParse(this.String, NumberStyles.Any, CultureInfo.InvariantCulture, out d))
                    d = double.NaN;
                return d;
            }
        }

        /// <summary>
        /// Creates an empty alphanumeric string
        /// </summary>
        public AlphaNumericString()
        {
            // String is never null: null or empty input leaves it as string.Empty.
            String = string.Empty;
        }

        /// <summary>
        /// Creates an alphanumeric string from the given string
        /// </summary>
        /// <param name="str">String to be encapsulated</param>
        public AlphaNumericString(string str) : this()
        {
            if (!string.IsNullOrEmpty(str))
                String = str;
        }

        #region IComparable Members

        /// <summary>
        /// Implementation of the IComparable interface
        /// </summary>
        /// <param name="obj">Object to be compared</param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            int iCompareValue = 0;

            if (obj is string)
            {
                // Comparing with a raw string is an ordinal-by-culture text comparison, with no
                // numeric handling.
                iCompareValue = String.CompareTo(obj);
            }
            else if (obj is AlphaNumericString)
            {
                AlphaNumericString alphaNumStr = (AlphaNumericString)obj;
                // Numeric ordering applies only when both sides parse as numbers. For example, "9"
                // comes before "10" numerically, while "a9" against "10" falls back to text order.
                if (double.IsNaN(this.Number) || double.IsNaN(alphaNumStr.Number))
                    iCompareValue = this.String.CompareTo(alphaNumStr.String);
                else
                    iCompareValue = this.Number.CompareTo(alphaNumStr.Number);
            }
            else
            {
                // A null obj lands here and throws ArgumentException.
                throw (new ArgumentException());
            }

            return iCompareValue;
        }

        #endregion

        /// <summary>
        /// Extract all the sub-strings a string is composed of to sort on its numeric and alphanumeric part
        /// </summary>
        /// <param name="str">String to be split</param>
        /// <returns></returns>
        public static AlphaNumericString[] Split(string str)
        {
            System.Collections.Generic.List<AlphaNumericString> list = new System.Collections.Generic.List<AlphaNumericString>();
            // Splitting on digits, '-' and '.' leaves only the non-numeric runs. The loop below
            // recovers the numeric runs as the gaps between them.
            char[] splitOnNumberChars = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '-', '.', };

            if (!string.IsNullOrEmpty(str))
            {
                int pos = 0;
                int newPos;
                // For "ab12cd", the entries are "ab" and "cd". The loop emits "ab", then "12",
                // then "cd".
                string[] numberSequences = str.Split(splitOnNumberChars, StringSplitOptions.RemoveEmptyEntries);

                // If the string is entirely digits, '-' and '.', it is returned as a single piece.
                if (numberSequences.Length == 0)
                    list.Add((AlphaNumericString)str);
                foreach (string numberSequence in numberSequences)
                {
                    // The search starts at pos, so a repeated text run matches its next occurrence
                    // rather than the first one.
                    newPos = str.IndexOf(numberSequence, pos);
                    if (newPos != pos)
                    {
                        list.Add((AlphaNumericString)str.Substring(pos, newPos - pos));
                        pos = newPos;
                    }
                    list.Add((AlphaNumericString)numberSequence);
                    pos += numberSequence.Length;
                }
                // This adds a trailing numeric run, for example the "3" in "x3".
                if (pos < str.Length)
                    list.Add((AlphaNumericString)str.Substring(pos, str.Length - pos));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Converts a string into an alphanumeric string
        /// </summary>
        /// <param name="str">String to be converted</param>
        /// <returns></returns>
        public static implicit operator AlphaNumericString(string str)
        {
            return new AlphaNumericString(str);
        }
    }
}

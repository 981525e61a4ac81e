using System.Text;
using System.Globalization;

namespace ParametersManager
{
    /// <summary>
    /// Class in charge of defining utilities used internaly in the parameters manager.
    /// </summary>
    public static class Utilities
    {
        #region ConstStruct

        /// <summary>
        /// Format of one byte written as two hexadecimal digits.
        /// </summary>
        private const string _StringHexadecimalFormat = "X2";

        /// <summary>
        /// Initial capacity of the builder used for the hexadecimal conversion.
        /// </summary>
        private const int _HexStringConversionStringMinLength = 256;

        #endregion ConstStruct

        #region PublicServices

        /// <summary>
        /// Return the hexadecimal representation of the Unicode bytes of the given string.
        /// </summary>
        /// <param name="standardValue">String to convert.</param>
        /// <returns>Hexadecimal string.</returns>
        public static string _ConvertToHexString(string standardValue)
        {
            // The capacity is only a starting size; the builder grows for longer input.
            StringBuilder sb = new StringBuilder(_HexStringConversionStringMinLength);
            // UTF-16 uses two bytes per character, so each character becomes four hex digits; "A"
            // gives "4100".
            byte[] ba = Encoding.Unicode.GetBytes(standardValue);
            foreach (byte b in ba)
            {
                sb.Append(b.ToString(_StringHexadecimalFormat, CultureInfo.InvariantCulture));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Return the string represented by the given hexadecimal string.
        /// </summary>
        /// <param name="hexadecimalValue">Hexadecimal string.</param>
        /// <returns>String represented by the given hexadecimal string.</returns>
        public static string _ConvertFromHexString(string hexadecimalValue)
        {
            string result = string.Empty;
            if (null != hexadecimalValue)
            {
                // An odd trailing digit is dropped, because the loop stops before a pair that
                // would run past the end.
                byte[] ba = new byte[hexadecimalValue.Length / 2];
                int i;
                int j = 0;
                for (i = 0; i < (hexadecimalValue.Length - 1); i += 2)
                {
                    ba[j] = System.Convert.ToByte(hexadecimalValue.Substring(i, 2), 16);
                    j++;
                }
                // The bytes are decoded as UTF-16, the counterpart of _ConvertToHexString; a null
                // input returns an empty string.
                result = Encoding.Unicode.GetString(ba);
            }
            return result;
        }

        #endregion PublicServices
        
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;


namespace Servo4CommonUtils
{
    /// <summary>
    /// Pairs a parse outcome with its number. Value is meaningful only when Success is true.
    /// </summary>
    public class ConvertionResult
    {
        protected bool success;
        protected Int64 value;


        /// <summary>
        /// Leaves Success false and Value 0.
        /// </summary>
        public ConvertionResult()
        { 
        }
        public ConvertionResult(bool success)
        {
            this.success = success;
        }
        public ConvertionResult(bool success , Int64 value)
        {
            this.success = success;
            this.value = value;
        }

        public bool Success
        {
            get { return success; }
        }

        public Int64 Value
        {
            get { return this.value; }
        }


    }
    
    public static class Converters
    {
        /// <summary>
        /// This function will convert a binary value represented as a string to its corresponding Int64 value also represented as a string.
        /// </summary>
        public static string ConvertBinaryFormatValueToInt64(string binaryValue)
        {
            // Accepts only 0 and 1 digits, so "1010" gives "10" and empty text gives "". A leading
            // 1 in a 64-digit input gives a negative two's-complement value. More than 64 digits
            // makes Convert throw OverflowException. Regex.IsMatch throws on null.
            if (Regex.IsMatch(binaryValue, "^[01]+$"))
            {
                return Convert.ToInt64(binaryValue, 2).ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// This function will convert a a number of HEX format ie. 0xABCD (represetned as a string) to its corresponding Int64   
        /// value.
        /// </summary>
        /// <param name="hexValue">Hex number  ie. 0xABCD (represetned as a string</param>
        /// <returns>Int64 value of Hex number</returns>

        public static ConvertionResult ConvertHexFormatValueToInt64(string hexValue)
        {
            Int64 actualValue = 0;
            bool isSuccess = false;
            // for a valid input... ie. either 0x or 0X followed by any hex decimal value
            if (!String.IsNullOrEmpty(hexValue) && Regex.IsMatch(hexValue, "^0[xX][a-fA-F0-9]+$"))
            {
                
                // Drops the first two characters before parsing. NumberStyles.HexNumber does not
                // accept a "0x" prefix.
                string substring = hexValue.Remove(0, 2);

                // "1F" parses to 31. Sixteen digits starting at 8 or above read as negative Int64
                // values, and more than sixteen digits fail.
                isSuccess = Int64.TryParse(substring, System.Globalization.NumberStyles.HexNumber,
                    null /* IFormatProvider */, out actualValue);
            }

            // On failure Value stays 0.
            return new ConvertionResult(isSuccess, actualValue);
        }

        /// <summary>
        /// This function will convert a short value to its coresponding binary representation as a string.
        /// </summary>
        public static string ConvertShortToBinary(Int16 int16Value)
        {
             // Negative values come out in 16-bit two's complement, so -1 gives sixteen 1s.
             // Positives are padded, so 5 gives "0000000000000101".
             return Convert.ToString(int16Value, 2).PadLeft(16, '0');
        }

         /// <summary>
        /// This function will convert a ushort value to its coresponding binary representation as a string.
        /// </summary>
        public static string ConvertUshortToBinary(UInt16 uint16Value)
        {
            // 5 gives "0000000000000101", and 65535 gives sixteen 1s.
            return Convert.ToString(uint16Value,2).PadLeft(16, '0');
        }

        /// <summary>
        /// This function will convert string of decimals to its corresponding Decimal value.
        /// </summary>
        /// <param name="intValue">string with decimal number</param>
        /// <returns>Decimal</returns>
        public static decimal ConvertIntToDecimal(string intValue)
        {
            decimal result;
            // Integer style allows a sign and surrounding spaces but no decimal point, so "1.5"
            // fails. A failed parse returns 0, which is indistinguishable from "0".
            decimal.TryParse(intValue,NumberStyles.Integer,CultureInfo.InvariantCulture,out result);
            return result;

            

        }
        /// <summary>
        /// This function will convert string of hexdecimal to its corresponding Integer value.
        /// </summary>
        /// <param name="hex">string with hexdecimal number</param>
        /// <returns>hex numerical value in integer</returns>
        public static int ConvertHexToInt(string hex)
        {
            int result = 0;
            // Text is read as 32-bit two's complement, so "FFFFFFFF" gives -1. A "0x" prefix or
            // more than eight digits fails, and failure returns 0.
            int.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);
                        
            return result;

        }

        /// <summary>
        /// This function will convert string of hexdecimal to its corresponding UInteger value.
        /// </summary>
        /// <param name="hex">string with hexdecimal number</param>
        /// <returns>hex numerical value in UInt</returns>
        public static uint ConvertHexToUInt(string hex)
        {
            UInt32 result = 0;
            // "FFFFFFFF" gives 4294967295. A failed parse returns 0.
            UInt32.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out result);

            return result;

        }

        /// <summary>
        /// This function will convert string of hexdecimal to its corresponding int or Uint value
        /// depending upon the signed flag
        /// </summary>
        /// <param name="hex">string with hexdecimal number</param>
        /// <returns>hex numerical value in long</returns>
        public static long ConvertHexToIntUint(string hex, bool signed)
        {
            // The same text reads differently by flag: "FFFFFFFF" is -1 signed and 4294967295
            // unsigned. The long return holds both ranges.
            if (!signed)
                return ConvertHexToUInt(hex);
            else
                return ConvertHexToInt(hex);
        }

         /// <summary>
        /// This function will convert a decimal string to hex, read as int or Uint
        /// depending upon its sign
        /// </summary>
        /// <param name="decimalValue">string with decimal value</param>
        /// <returns>hex representation of decimal number</returns>
        /// Eg:  -1 is  converted to 0xFFFFFFFF,
        ///      1 is converted to   0x1
        public static string ConvertIntToHex(string decimalValue)
        {
            int resultInt;
            uint resultUInt;


            // A leading "-" selects the signed path, so "-1" gives "0xFFFFFFFF" and "1" gives
            // "0x1". Text that fails to parse gives "0x0". A null argument throws on StartsWith.
            if (decimalValue.StartsWith("-"))
            {
                resultInt = 0;
                int.TryParse(decimalValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out resultInt);
                return ("0x" + (resultInt.ToString("X")));
            }
            else
            {
                resultUInt = 0;
                uint.TryParse(decimalValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out resultUInt);
                return ("0x" + (resultUInt.ToString("X")));
            }
        }

        /// <summary>
        /// Parses the given value as an integer number using the given culture.
        /// </summary>
        /// <param name="value">actual value returned from drive</param>
        /// <param name="culture">culture for locale</param>
        /// <returns>actual embedded value as long</returns>
        public static ConvertionResult GetInt64Value(object value, CultureInfo culture)
        {
            Int64 actualNumericValue = 0;
            bool isSuccess = false;
            
            // Null gives Success false. Other objects are parsed from their ToString text. Integer
            // style rejects group separators and decimal points, so "1,000" fails in any culture.
            if (value != null)
            {
                // An enumeration value stands for its number, not for its name.
                if (value is Enum) value = Convert.ToInt64(value, culture);
                isSuccess = Int64.TryParse(value.ToString(), System.Globalization.NumberStyles.Integer, culture, out actualNumericValue);
            }

            return new ConvertionResult(isSuccess, actualNumericValue);
        }

        /// <summary>
        /// Parses the given value as an integer number using the invariant culture.
        /// </summary>
        /// <param name="value">actual value returned from drive</param>
        /// <returns>actual embedded value as long</returns>
        public static ConvertionResult GetInt64ValueInvariant(object value )
        {
            // Fixed culture, so parsing does not depend on the machine's regional settings.
            return GetInt64Value(value, CultureInfo.InvariantCulture);
        }
    }
}

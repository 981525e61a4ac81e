using System;
using System.Text;
using System.Xml;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using Tools.Xml;
using System.Globalization;

namespace RENLAVO.CANProt
{
	/// <summary>
	/// Utilities class. Contains useful static methods.
	/// </summary>
	internal class Utilities
	{
		#region Properties

		#region Constants
		/// <summary>
		/// en-US culture info.
		/// </summary>
		public readonly static CultureInfo _DefaultCulture = new CultureInfo(DefaultCultureName);

		/// <summary>
		/// Default CultureName
		/// </summary>
		public const string DefaultCultureName = "en-US";
		#endregion // Constants
		#endregion // Properties

		#region Methods
		/// <summary>
		/// Creates the root element of the XML document to be used to store arguments.
		/// The root element has the name passed in parameters.
		/// </summary>
		/// <param name="rootName">The name of the root element of the document</param>
		/// <returns>Root element of the document</returns>
		public static XmlElement CreateRootXmlElement(string rootName)
		{
			XmlDocument document = new XmlDocument();

			XmlElement xmlRoot = document.CreateElement(rootName);

			document.AppendChild(xmlRoot);

			return xmlRoot;
		}

		/// <summary>
		/// Convert an object into an int. 
		/// </summary>
		/// <param name="value">The object to convert</param>
		/// <returns>Corresponding int</returns>
		internal static int ConvertIntoInt(object value)
		{
			// A fixed en-US culture keeps number parsing independent of the machine's locale.
			return Convert.ToInt32(value, _DefaultCulture);
		}

		/// <summary>
		/// Convert an object into a string
		/// </summary>
		/// <param name="value">The object to convert</param>
		/// <returns>Corresponding string</returns>
		internal static string ConvertIntoString(object value)
		{
			return Convert.ToString(value, _DefaultCulture);
		}

		/// <summary>
		/// Convert a byte[] into a hexadecimal String
		/// </summary>
		/// <param name="tab">the byte[] to convert</param>
		/// <returns>The corresponding string</returns>
		internal static string ConvertBytesTabToStringHex(byte[] tab)
		{
			StringBuilder builder = new StringBuilder(tab.Length * 2);
			foreach (byte currentElement in tab)
			{
				// Two uppercase hex digits per byte, e.g. {0x0A, 0xFF} gives "0AFF".
				builder.Append(currentElement.ToString("X2"));
			}

			return builder.ToString();
		}

		/// <summary>
		/// Convert a hexadecimal String into a byte[]
		/// </summary>
		/// <param name="tab">the string to convert</param>
		/// <returns>The corresponding byte[]</returns>
		internal static byte[] ConvertStringHexToBytesTab(string tab)
		{
			// An odd trailing character is ignored, e.g. "0AF" gives {0x0A}.
			byte[] result = new byte[tab.Length / 2];

			for (int i = 0; i < (tab.Length - 1); i += 2)
			{
				string str = tab.Substring(i, 2);
				result[i / 2] = byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
			}

			return result;
		}


		/// <summary>
		/// Convert a hexadecimal String into a String of the corresponding characters
		/// </summary>
		/// <param name="tab">the string to convert</param>
		/// <returns>The corresponding string</returns>
		internal static string ConvertBytesTabToString(string tab)
		{
			StringBuilder result = new StringBuilder(tab.Length / 2);

			for (int i = 0; i < (tab.Length - 1); i += 2)
			{
				string str = tab.Substring(i, 2);
				byte currentByte = byte.Parse(str, System.Globalization.NumberStyles.HexNumber);
				// Each byte maps to the character with that code, e.g. "4142" gives "AB".
				result.Append((char)currentByte);
			}

			return result.ToString();
		}

		/// <summary>
		/// Convert an object into a UShort
		/// </summary>
		/// <param name="value">the object</param>
		/// <returns>Corresponding UShort</returns>
		internal static ushort ConvertIntoUShort(object value)
		{
			return System.Convert.ToUInt16(value, _DefaultCulture);
		}

		/// <summary>
		/// Convert an object into a Byte
		/// </summary>
		/// <param name="value">The object to convert</param>
		/// <returns>Corresponding byte</returns>
		internal static byte ConvertIntoByte(object value)
		{
			return System.Convert.ToByte(value, _DefaultCulture);
		}

		/// <summary>
		/// Convert an object into a boolean
		/// </summary>
		/// <param name="value">The object to convert</param>
		/// <returns>Corresponding boolean</returns>
		internal static bool ConvertIntoBoolean(object value)
		{
			return System.Convert.ToBoolean(value, _DefaultCulture);
		}

		/// <summary>
		/// Gets the bits 7 to 0 of the parameter
		/// </summary>
		/// <param name="code">the original code</param>
		/// <returns>the bits 7 to 0 of the original code</returns>
		public static byte GetLeastSignificantByte(ushort code)
		{
			return (byte)(code & 0xFF);
		}


		/// <summary>
		/// Gets the bits 15 to 8 of the parameter
		/// </summary>
		/// <param name="code">the original code</param>
		/// <returns>the bits 15 to 8 of the original code</returns>
		public static byte GetMostSignificantByte(ushort code)
		{
			byte temp = (byte)(code >> 8);
			return (byte)(temp & 0xFF);
		}

		/// <summary>
		/// Concatenate 2 bytes into a ushort
		/// </summary>
		/// <param name="firstByte">First byte: most significant</param>
		/// <param name="secondByte">Second byte: less significant</param>
		/// <returns>The ushort corresponding to the 2 bytes</returns>
		public static ushort _GetWord(byte firstByte, byte secondByte)
		{

			return (ushort)(firstByte << 8 | secondByte);
		}

		/// <summary>
		/// Concatenate 2 ushorts into an int, the first shifted by 8 bits
		/// </summary>
		/// <param name="firstUShort">First value: most significant</param>
		/// <param name="secondUShort">Second value: less significant</param>
		/// <returns>the two values as an Int32</returns>
		public static int _GetWord(ushort firstUShort, ushort secondUShort)
		{
			// The first value is shifted by 8 only, so the halves overlap when the second exceeds
			// 0xFF: (1, 0x100) gives 0x100.
			return ((firstUShort << 8) | secondUShort);
		}

		/// <summary>
		/// Gets a part of a char array
		/// </summary>
		/// <param name="charArray">the entire array</param>
		/// <param name="d1min">the start position in the first dimension</param>
		/// <param name="d1max">the end position in the first dimension</param>
		/// <returns>the part of the char array</returns>
		public static char[] _CutCharArray(char[] charArray, int d1min, int d1max)
		{
			char[] returnCharArray;
			// The range is inclusive: the array holds d1max - d1min + 1 chars; e.g. 2..4 copies
			// chars 2, 3 and 4 into a 3-char array.
			if (d1max - d1min + 1 > 0)
			{
				returnCharArray = new char[d1max - d1min + 1];
				for (int i = 0; i <= d1max - d1min; i++)
				{
					returnCharArray[i] = charArray[d1min + i];
				}
			}
			else
			{
				returnCharArray = null;
			}

			return returnCharArray;
		}

		/// <summary>
		/// Converts a 2 character hexadecimal string into a byte
		/// </summary>
		/// <param name="hex">a 2 character hexadecimal string</param>
		/// <returns>the converted hexadecimal string</returns>
		private static byte HexToByte(string hex)
		{
			if (hex.Length > 2 || hex.Length <= 0)
			{
				throw new ArgumentException("hex must be 1 or 2 characters in length");
			}
			return byte.Parse(hex, System.Globalization.NumberStyles.HexNumber);
		}

		/// <summary>
		/// Converts a hexadecimal string into an array of bytes
		/// </summary>
		/// <param name="hexString">hexadecimal string</param>
		/// <returns>an array of bytes that was the hexadecimal string</returns>
		public static byte[] GetBytes(string hexString)
		{
			byte[] returnBytes = new byte[0];
			if (hexString != null)
			{
				// Odd length drops the final character, e.g. "ABC" gives {0xAB}; null input gives
				// an empty array.
				int numBytes = hexString.Length / 2;
				returnBytes = new byte[numBytes];
				for (int x = 0, i = 0; i < returnBytes.Length; i++)
				{
					char[] result = new[] { hexString[x], hexString[x + 1] };
					string tempString = new string(result);

					returnBytes[i] = HexToByte(tempString);
					x += 2;
				}
			}
			return returnBytes;
		}
		#endregion // Methods
	}
}

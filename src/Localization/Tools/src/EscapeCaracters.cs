/*
 * Escapes and unescapes special characters for two text formats: an XML-style entity form used in
 * the CSV files and a hash-code form used for Sisulizer text. Both lists of replacement pairs are
 * static and are built on first use by any of the four public methods. Unescaping leaves any
 * string containing not_Def_ unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Localization.Tools.src
{
    public class EscapeCaracters
    {

        /// <summary>
        /// Set after both lists are filled; each public method checks it first and builds the lists
        /// on first use.
        /// </summary>
        static bool IsListContruct = false;
        static List<SpecialCar> listSpecCarSem = new List<SpecialCar>();
        static List<SpecialCar> listSpecCarSisulizer = new List<SpecialCar>();

        static void ConstructList()
        {
            // Order matters for escaping. # is doubled before any code is written, so existing
            // hashes are not mistaken for codes. CRLF is replaced before a lone LF, so it becomes
            // a single #n. The #c#l entry only affects unescaping, because every LF is already
            // gone by the time it is applied.
            listSpecCarSisulizer.Add(new SpecialCar("#", "##"));
            listSpecCarSisulizer.Add(new SpecialCar("\r\n", "#n"));
            listSpecCarSisulizer.Add(new SpecialCar("\n", "#n"));
            listSpecCarSisulizer.Add(new SpecialCar("\n", "#c#l"));
            listSpecCarSisulizer.Add(new SpecialCar("\t", "#t"));
            listSpecCarSisulizer.Add(new SpecialCar("\0", "#0"));

            // "&" is not escaped here, so an original "&#xA;" in the text would be unescaped into
            // a newline.
            listSpecCarSem.Add(new SpecialCar("\n", "&#xA;"));
            listSpecCarSem.Add(new SpecialCar("\r", "&#xD;"));
            listSpecCarSem.Add(new SpecialCar("\t", "&#x9;"));
            listSpecCarSem.Add(new SpecialCar("\"", "&quot;"));


            IsListContruct = true;
        }

        /// <summary>
        /// Applies the pairs in list order with plain Replace. Example: a&lt;tab&gt;b"c becomes
        /// a&amp;#x9;b&amp;quot;c.
        /// </summary>
        public static string EscapeSemFormat(string line)
        {
            if (IsListContruct == false)
                ConstructList();

            foreach (SpecialCar carSpec in listSpecCarSem)
            {
                line = line.Replace(carSpec.Origine, carSpec.Encode);
            }
            return line;
        }

        public static string EscapeSisulizer(string line)
        {
            if (IsListContruct == false)
                ConstructList();

            foreach (SpecialCar carSpec in listSpecCarSisulizer)
            {
                line = line.Replace(carSpec.Origine, carSpec.Encode);
            }
            return line;
        }

        /// <summary>
        /// Each Replace works on the output of the one before, in list order.
        /// </summary>
        public static string UnEscapeSemFormat(string line)
        {
            if (IsListContruct == false)
                ConstructList();

            if (line.Contains("not_Def_") == false)
            {
                foreach (SpecialCar carSpec in listSpecCarSem)
                {
                    line = line.Replace(carSpec.Encode, carSpec.Origine);
                }
            }
            return line;

        }

        /// <summary>
        /// Decodes in a single left-to-right pass, so text produced by one pair is never scanned
        /// again by another.
        /// </summary>
        public static string UnEscapeSisulizer(string line)
        {
            if (IsListContruct == false)
                ConstructList();

            if (line.Contains("not_Def_") == false)
            {
                line = UnEscapeSinglePass(line, listSpecCarSisulizer);
            }
            return line;

        }

        /// <summary>
        /// At each position, the first pair in list order whose code matches wins and the scan
        /// skips the whole code; with no match, one character is copied. Example with the Sisulizer
        /// list: a##nb gives a#nb, because ## is tried before #n. #n alone gives CRLF, the first
        /// pair listing that code, and #c#l gives LF.
        /// </summary>
        private static string UnEscapeSinglePass(string line, List<SpecialCar> list)
        {
            StringBuilder result = new StringBuilder();
            int i = 0;
            while (i < line.Length)
            {
                int found = -1;
                for (int k = 0; k < list.Count; k++)
                {
                    string enc = list[k].Encode;
                    // Empty codes are skipped, and a code is tried only if it fits in the text
                    // that remains.
                    if (enc.Length > 0 && i + enc.Length <= line.Length
                        && string.CompareOrdinal(line, i, enc, 0, enc.Length) == 0)
                    {
                        found = k;
                        break;
                    }
                }
                if (found >= 0)
                {
                    result.Append(list[found].Origine);
                    i += list[found].Encode.Length;
                }
                else
                {
                    result.Append(line[i]);
                    i++;
                }
            }
            return result.ToString();
        }


    }
}

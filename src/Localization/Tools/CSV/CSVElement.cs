/*
 * Holds one localization label (its source file, path, default text, comment and six translations)
 * and converts it to and from one tab-separated line. The two-argument constructor picks a parser
 * by import kind. A translated CSV row has fields in the order file, path, default, comment,
 * English, French, German, Spanish, Italian, Chinese. An FMK row gives its six translations in a
 * different order. ToString writes the translated-CSV layout and escapes the text fields with
 * EscapeCaracters, so FromStringTranslated can read its output back. Rows with an empty default
 * text are reported to StatTrad.
 */
using System;
using System.Collections.Generic;

namespace Localization.Tools.CSV
{
    public class CSVElement
    {
        public string           fileName = "";
        public string           Module = "";
        public string           Path = "";
        public string           Default = "";
        public string           Comment = "";
        public string           Provider = "";

        /// <summary>
        /// Holds one slot per Langues value, indexed by the enum's integer value (English is 0,
        /// Chinese is 5).
        /// </summary>
        List<string> translation = new List<string>();

        /// <summary>
        /// Tells the two-argument constructor which parser to run.
        /// </summary>
        public enum TypeImport
        {
            ImportFMK,
            ImportTranslatedCSV
        }
        
        /// <summary>
        /// Each member's integer value is its index in translation, and FromStringTranslated and
        /// ToString use this same column order.
        /// </summary>
        public enum Langues
        {
            English,
            French,
            German,
            Spanish,
            Italian,
            Chinese
        }

        /// <summary>
        /// Maps a language to its culture: zh-cn for Chinese, two-letter neutral cultures for the
        /// others, and null for any value outside the six members.
        /// </summary>
        public static System.Globalization.CultureInfo Langue(Langues lang)
        {
            switch (lang)
            {
                case Langues.Chinese:
                    return new System.Globalization.CultureInfo("zh-cn");
                case Langues.Italian:
                    return new System.Globalization.CultureInfo("it");
                case Langues.Spanish:
                    return new System.Globalization.CultureInfo("es");
                case Langues.German:
                    return new System.Globalization.CultureInfo("de");
                case Langues.French:
                    return new System.Globalization.CultureInfo("fr");
                case Langues.English:
                    return new System.Globalization.CultureInfo("en");
                default:
                    break;
            }
            return null;
        }


        /// <summary>
        /// Seeds six empty strings so every Langues index can be read or written before any
        /// parsing; the parsing constructor chains here for that reason.
        /// </summary>
        public CSVElement()
        {
            translation.Add("");
            translation.Add("");
            translation.Add("");
            translation.Add("");
            translation.Add("");
            translation.Add("");            
        }

        /// <summary>
        /// Any TypeImport value other than the two listed leaves every field at its initial value.
        /// </summary>
        public CSVElement(TypeImport type, string line)
            :this()
        {
            switch(type)
            {
                case TypeImport.ImportFMK :
                    FromStringFMK(line);
                    break;
                case TypeImport.ImportTranslatedCSV:
                    FromStringTranslated(line);
                    break;
                default :
                    break;
            }
        }


        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        /// <summary>
        /// Returns the text stored at the enum's index; it stays empty until it is set.
        /// </summary>
        public string Translation(Langues lang)
        {
            if ((int)lang > translation.Count)
            {
                new Exception("Problem in nb langages !");
                return "";
            }
            return translation[(int)lang];
        }

        public void Translation(Langues lang, string label)
        {
            if ((int)lang > translation.Count)
            {
                new Exception("Problem in nb langages !");
                return;
            }
            translation[(int)lang] = label;
        }


        /// <summary>
        /// Every double quote is stripped first, which removes the quoting that ToString writes.
        /// Quotes inside values survive only because ToString writes them as &amp;quot;, which
        /// UnEscapeSemFormat turns back into a quote. A row with four or fewer fields is shown in a
        /// message box, logged to the console and otherwise ignored. Example: a six-field row fills
        /// English and French and leaves the other four translations empty.
        /// </summary>
        private void FromStringTranslated(string line)
        {
            line = line.Replace("\"", "");
            string[] result = line.Split('\t');
            if (result.Length <= 4)
            {
                System.Windows.Forms.MessageBox.Show("Error in CSV file : \n\n  " + line);
                System.Console.WriteLine("Error =>  " + line);
                return;
            }
            int i = 0;
            FileName = result[i++];
            Path = result[i++];
            Default  = src.EscapeCaracters.UnEscapeSemFormat(result[i++]);
            Comment  = src.EscapeCaracters.UnEscapeSemFormat(result[i++]);
            // Labels with an empty default are counted under their path and file name.
            if (Default == "")
            {
                StatTrad.AddLabelSansDefaut(Path, FileName);
            }

            if (result.Length > 4)
                Translation(Langues.English, src.EscapeCaracters.UnEscapeSemFormat(result[i++]));
            if (result.Length > 5)
                Translation(Langues.French, src.EscapeCaracters.UnEscapeSemFormat(result[i++]));
            if (result.Length > 6)
                Translation(Langues.German, src.EscapeCaracters.UnEscapeSemFormat(result[i++]));
            if (result.Length > 7)
                Translation(Langues.Spanish, src.EscapeCaracters.UnEscapeSemFormat(result[i++]));
            if (result.Length > 8)
                Translation(Langues.Italian, src.EscapeCaracters.UnEscapeSemFormat(result[i++]));
            if (result.Length > 9)
                Translation(Langues.Chinese, src.EscapeCaracters.UnEscapeSemFormat(result[i++]));
            // An eleventh column is reported in a message box but not stored; the ten fields
            // already read are kept.
            if( result.Length > 10)
                System.Windows.Forms.MessageBox.Show("Problème de format, too much columns ! \n" + line);

        }


        /// <summary>
        /// Column 0 is skipped and column 1 is the default. Columns 2 to 7 hold English, French,
        /// Italian, Spanish, Chinese and German, an order that differs from Langues. Text is
        /// unescaped with the Sisulizer rules. Fewer than eight columns shows a message and leaves
        /// the element empty. Path is not read from the row, so it keeps whatever value it already
        /// had.
        /// </summary>
        private void FromStringFMK(string line)
        {            
            string[] result = line.Split('\t');
            if (result.Length < 8)
            {
                System.Windows.Forms.MessageBox.Show("Error in FMK file : \n\n  " + line);
                System.Console.WriteLine("Error =>  " + line);
                return;
            }
            int i = 0;
         
            i = 1;
           
            Default         = src.EscapeCaracters.UnEscapeSisulizer (result[i++]);
            Comment = "";
            Provider = "";

            // Labels lacking a default are counted with Path and the fixed file name FMK.
            if (Default == "")
            {
                StatTrad.AddLabelSansDefaut(Path, "FMK");
            }
            
            Translation(Langues.English, src.EscapeCaracters.UnEscapeSisulizer(result[i++]));
            Translation(Langues.French, src.EscapeCaracters.UnEscapeSisulizer(result[i++]));
            Translation(Langues.Italian, src.EscapeCaracters.UnEscapeSisulizer(result[i++]));
            Translation(Langues.Spanish, src.EscapeCaracters.UnEscapeSisulizer(result[i++]));
            Translation(Langues.Chinese, src.EscapeCaracters.UnEscapeSisulizer(result[i++]));
            Translation(Langues.German, src.EscapeCaracters.UnEscapeSisulizer(result[i++]));
            // After the seven columns read, i is 8, so any ninth column triggers the message; the
            // parsed values are kept.
            if (result.Length > i)
                System.Windows.Forms.MessageBox.Show("Problème de format, too much columns ! \n" + line);

        }


        /// <summary>
        /// Produces ten quoted, tab-separated fields in the order FromStringTranslated reads. Only
        /// the default, comment and translations go through EscapeSemFormat; the file name and path
        /// are written as they are.
        /// </summary>
        public override string ToString()
        {
            string StringFmk = "\"";
            StringFmk += FileName + "\"" + '\t' + "\"";
            StringFmk += Path + "\"" + '\t' + "\"";
            StringFmk += src.EscapeCaracters.EscapeSemFormat(Default) + "\"" + '\t' + "\"";
            StringFmk += src.EscapeCaracters.EscapeSemFormat(Comment) + "\"" + '\t' + "\"";

            StringFmk += src.EscapeCaracters.EscapeSemFormat(Translation(Langues.English)) + "\"" + '\t' + "\"";
            StringFmk += src.EscapeCaracters.EscapeSemFormat(Translation(Langues.French)) + "\"" + '\t' + "\"";
            StringFmk += src.EscapeCaracters.EscapeSemFormat(Translation(Langues.German)) + "\"" + '\t' + "\"";
            StringFmk += src.EscapeCaracters.EscapeSemFormat(Translation(Langues.Spanish)) + "\"" + '\t' + "\"";
            StringFmk += src.EscapeCaracters.EscapeSemFormat(Translation(Langues.Italian)) + "\"" + '\t' + "\"";
            StringFmk += src.EscapeCaracters.EscapeSemFormat(Translation(Langues.Chinese)) + "\"" ;
            return StringFmk;

        }

        /// <summary>
        /// Overwrites all six translations with the other element's values and leaves file name,
        /// path, default and comment untouched.
        /// </summary>
        internal void CopyTranslation(CSVElement element)
        {
            Translation(Langues.English, element.Translation(Langues.English));
            Translation(Langues.French, element.Translation(Langues.French));
            Translation(Langues.German, element.Translation(Langues.German));
            Translation(Langues.Spanish, element.Translation(Langues.Spanish));
            Translation(Langues.Italian, element.Translation(Langues.Italian));
            Translation(Langues.Chinese, element.Translation(Langues.Chinese));
        }
    }
}

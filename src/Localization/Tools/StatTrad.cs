/*
 * Collects statistics of a localization run in static lists of EltLabel, one list per category,
 * shared by every caller in the process. Each Add method creates an entry and drops it when the
 * list already holds that code; some methods instead merge a language into the existing entry's
 * comment. Clear resets most of the lists between runs, and DisplayResultDialog shows the counts
 * of seven of them in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Localization.Tools
{
    public class StatTrad
    {
        /// <summary>
        /// Static and shared: entries added from any part of the program stay here until Clear
        /// runs.
        /// </summary>
        public static List<EltLabel> listFileAdded = new List<EltLabel>();
        public static List<EltLabel> listFileExclu = new List<EltLabel>();
        public static List<EltLabel> listFileNoProviderID = new List<EltLabel>();
        public static List<EltLabel> listLabelFiltrer = new List<EltLabel>();
        public static List<EltLabel> listLabelNotInFilterAltitrad = new List<EltLabel>();
        public static List<EltLabel> listLabelNotTranslateAltitrad = new List<EltLabel>();
        public static List<EltLabel> listLabelNotTranslateSisulizer = new List<EltLabel>();
        public static List<EltLabel> listLabelSansValDefaut = new List<EltLabel>();
        public static List<EltLabel> listLabelTranslateAltitrad = new List<EltLabel>();
        public static List<EltLabel> listLabelTranslateSisulizer = new List<EltLabel>();
        public static List<EltLabel> listResourceError = new List<EltLabel>();
        public static List<EltLabel> listLabelNotTranslateCSV = new List<EltLabel>();

        /// <summary>
        /// Empties every list except listResourceError, whose entries survive this call.
        /// </summary>
        public static void Clear()
        {
            listFileNoProviderID.Clear();
            listFileAdded.Clear();
            listLabelSansValDefaut.Clear();
            listLabelFiltrer.Clear();
            listLabelTranslateSisulizer.Clear();
            listLabelNotTranslateSisulizer.Clear();
            listLabelTranslateAltitrad.Clear();
            listLabelNotTranslateAltitrad.Clear();
            listLabelNotInFilterAltitrad.Clear();
            listFileExclu.Clear();
            listLabelNotTranslateCSV.Clear();
        }

        /// <summary>
        /// Adds a code unless an entry with the same code already exists. The check is a linear
        /// scan comparing code with ==, so it is case-sensitive and its cost grows with the list.
        /// The other single-key Add methods follow the same pattern.
        /// </summary>
        public static void AddFileNoProviderID(String code)
        {
            EltLabel elt = new EltLabel(code);
            foreach (EltLabel eltTmp in listFileNoProviderID) { if (eltTmp.code == code) { return; } }
            listFileNoProviderID.Add(elt);
        }

        public static void AddFileAdded(String code)
        {
            EltLabel elt = new EltLabel(code);
            foreach (EltLabel eltTmp in listFileAdded) { if (eltTmp.code == code) { return; } }
            listFileAdded.Add(elt);
        }

        /// <summary>
        /// The comment of the first entry for a code is kept; a later call with the same code and a
        /// different comment is ignored.
        /// </summary>
        public static void AddLabelSansDefaut(String code, String comment)
        {
            EltLabel elt = new EltLabel(code, comment);
            foreach (EltLabel eltTmp in listLabelSansValDefaut) { if (eltTmp.code == code) { return; } }
            listLabelSansValDefaut.Add(elt);
        }

        public static void AddLabelFiltrer(String code)
        {
            EltLabel elt = new EltLabel(code);
            foreach (EltLabel eltTmp in listLabelFiltrer) { if (eltTmp.code == code) { return; } }
            listLabelFiltrer.Add(elt);
        }

        public static void AddLabelTranslateSisulizer(String code, String trad)
        {
            EltLabel elt = new EltLabel(code, trad);
            foreach (EltLabel eltTmp in listLabelTranslateSisulizer) { if (eltTmp.code == code) { return; } }
            listLabelTranslateSisulizer.Add(elt);
        }

        /// <summary>
        /// Keeps one entry per code and lists the missing languages in its comment, separated by ",
        /// ". Example: calls with ("A","de"), then ("A","it"), then ("A","de") leave one entry "A"
        /// whose comment is "de, it".
        /// </summary>
        public static void AddLabelNotTranslateSisulizer(String code, String lang)
        {
            EltLabel elt = new EltLabel(code, lang);
            foreach (EltLabel eltTmp in listLabelNotTranslateSisulizer)
            {
                if (eltTmp.code == code)
                {
                    // Contains is a substring test, so a language already present as part of
                    // longer text in the comment counts as listed and is not appended.
                    if (!eltTmp.comment.Contains(lang)) { eltTmp.comment = eltTmp.comment + ", " + lang; }
                    return;
                }
            }
            listLabelNotTranslateSisulizer.Add(elt);
        }

        /// <summary>
        /// Merges languages like the Sisulizer variant, but the separator is a comma with no space,
        /// giving "de,it".
        /// </summary>
        public static void AddLabelNotTranslateCSV(String code, String lang)
        {
            EltLabel elt = new EltLabel(code, lang);
            foreach (EltLabel eltTmp in listLabelNotTranslateCSV)
            {
                if (eltTmp.code == code)
                {
                    if (!eltTmp.comment.Contains(lang)) { eltTmp.comment = eltTmp.comment + "," + lang; }
                    return;
                }
            }
            listLabelNotTranslateCSV.Add(elt);
        }

        public static void AddLabelTranslateAltitrad(String code, String trad)
        {
            EltLabel elt = new EltLabel(code, trad);
            foreach (EltLabel eltTmp in listLabelTranslateAltitrad) { if (eltTmp.code == code) { return; } }
            listLabelTranslateAltitrad.Add(elt);
        }

        /// <summary>
        /// Collect missing translations and their language
        /// </summary>
        /// <param name="code">ID of the missing translation</param>
        /// <param name="lang">language of the missing translation</param>
        public static void AddLabelNotTranslateAltitrad(String code, String lang)
        {
            EltLabel elt = new EltLabel(code, lang);
            foreach (EltLabel eltTmp in listLabelNotTranslateAltitrad)
            {
                if (eltTmp.code == code)
                {
                    // Unlike the Sisulizer and CSV variants there is no Contains check here, so a
                    // repeated language is appended again: ("A","de") twice gives "de,de".
                    eltTmp.comment = eltTmp.comment + "," + lang;
                    return;
                }
            }
            listLabelNotTranslateAltitrad.Add(elt);
        }

        /// <summary>
        /// Duplicates are judged on the pair of code and language, so one code can have one entry
        /// per language, each holding a single language in its comment.
        /// </summary>
        public static void AddLabelNotInFilterAltitrad(String code, String lang)
        {
            EltLabel elt = new EltLabel(code, lang);
            foreach (EltLabel eltTmp in listLabelNotInFilterAltitrad)
            {
                if (eltTmp.code == code && eltTmp.comment == lang) { return; }
            }
            listLabelNotInFilterAltitrad.Add(elt);
        }

        public static void AddFileExclu(String code)
        {
            EltLabel elt = new EltLabel(code);
            foreach (EltLabel eltTmp in listFileExclu) { if (eltTmp.code == code) { return; } }
            listFileExclu.Add(elt);
        }

        /// <summary>
        /// Only seven lists are reported; the added-file, filtered, not-in-filter, CSV and
        /// resource-error lists do not appear. Each count is a number of distinct codes.
        /// </summary>
        public static void DisplayResultDialog()
        {
            MessageBox.Show("Stat File without Provider : " + listFileNoProviderID.Count +
                "\nStat label sans defaut : " + listLabelSansValDefaut.Count +
                "\nStat label traduit Sisulizer: " + listLabelTranslateSisulizer.Count +
                "\nStat label non traduit Sisulizer: " + listLabelNotTranslateSisulizer.Count +
                "\nStat label traduit altitrad: " + listLabelTranslateAltitrad.Count +
                "\nStat label non traduit altitrad : " + listLabelNotTranslateAltitrad.Count +
                "\nStat File Exclu : " + listFileExclu.Count, "Statistique", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

    }

    /// <summary>
    /// Entry stored in the StatTrad lists. code is the key used for duplicate checks, and comment
    /// carries the second value the Add method passed: a comment, a translation or a list of
    /// languages.
    /// </summary>
    public class EltLabel
    {

        public bool paramDrive = false;
        public bool traduitCh = false;
        public bool traduitDe = false;
        public bool traduitEn = false;
        public bool traduitEs = false;
        public bool traduitFr = false;
        public bool traduitIt = false;
        public string code = "";
        public string comment = "";

        public EltLabel(String _code)
        {
            this.code = _code;
        }

        public EltLabel(String _code, String _comment)
        {
            this.code = _code;
            this.comment = _comment;
        }
    }

}

/*
 * Reads a Sisulizer project XML file and collects its translations into a Translations store keyed
 * by attribute id and language LCID. Translated, untranslated and unmapped entries are reported to
 * StatTrad. LoadFile must succeed before extractSisulizerStrings, which uses the loaded document.
 * Each translation is mapped to provider ids through CfgFile.pmProviderMap and passed to
 * addTranslation. addTranslation rewrites the id into a normalized key and keeps only the first
 * text stored for each key and LCID. getTranslation reads from that store.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace Localization.Tools.src.Sisulizer
{
    public class SlpLoader
    {
        XmlDocument slpDocument;
        /// <summary>
        /// Replaced by . to turn absolute source names into the relative form used in reports.
        /// </summary>
        string dtmRootDir;

        string slpFileName = "";
        /// <summary>
        /// Filled by addTranslation and emptied at each LoadFile.
        /// </summary>
        LocalizationTools.Translations listTranslation = new LocalizationTools.Translations();
        
        public SlpLoader(string filename, string dtmRootDir_p)
        {
            slpFileName = filename;
            this.dtmRootDir = dtmRootDir_p;
        }

        /// <summary>
        /// Clears earlier translations before loading, so each load starts a fresh store. Any load
        /// error is shown in a message box and returns false.
        /// </summary>
        public bool LoadFile()
        {
            try
            {
                listTranslation.Clear();
                slpDocument = new XmlDocument();
                slpDocument.Load(slpFileName);                
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.ToString() ,"error");
                return false;
            }
            return true;
        }


        /// <summary>
        /// extract all translations in slpFile and store them in the translation dictionary,
        /// then report the strings that are not translated
        /// </summary>
        public void extractSisulizerStrings()
        {
            // An empty file name ends extraction immediately.
            if (slpFileName == "")
            {
                return;
            }                

            // Selects every lang element of every row in sources whose name contains xml.4slp; the
            // source name is the file path used below.
            XmlNodeList translations = slpDocument.SelectNodes("//source[contains(@name,'xml.4slp')]/row/lang");
            
            foreach (XmlNode translation in translations)
            {
                string original = translation.ParentNode.ParentNode.Attributes["name"].Value;
                string moduleName = extractModuleName(original);
                string attModuleId = retrieveAttModuleId(original);
                // The lang element's id attribute holds a language name, which LangName2LCID turns
                // into an LCID.
                int lcid = LocalizationTools.AltitradData.DriveDictionary.LangName2LCID[translation.Attributes["id"].Value];
                string id = translation.ParentNode.Attributes["id"].Value;
                string translatedString = translation.InnerText;

                // When there are no providers, the file path is reported relative to dtmRootDir
                // and without .4slp, and this translation is skipped.
                List<string> providersId = CfgFile.pmProviderMap.GetListOfProvider(original);
                if (providersId.Count == 0)
                {
                    StatTrad.AddFileNoProviderID(original.Replace(dtmRootDir, ".").Replace(".4slp", ""));

                    continue;
                }
                
                LocalizationTools.SlpGenerator.ConvertSisulizerString(ref translatedString);
                // Collapses each ## in the row id to #; for example, CFG##A becomes CFG#A.
                id = id.Replace("##", "#");

                // Makes one call per provider. addTranslation stores only when its key and LCID
                // are not yet present, so a later provider that produces the same key adds
                // nothing.
                foreach (string providerId in providersId)
                {
                    // ajout de la translation de la chaine trouvée dans la dictionnaire de translation (dédoublonnage)
                    addTranslation(moduleName, providerId, attModuleId, lcid, id, translatedString);
                }
                


                // Reported after conversion: an empty result counts as untranslated, with the LCID
                // as text, and anything else counts as translated.
                if (translatedString == "")
                {                    
                    StatTrad.AddLabelNotTranslateSisulizer(id, lcid.ToString());
                }
                else
                {
                    StatTrad.AddLabelTranslateSisulizer(id, translatedString);
                }
            }

            // extract all string untranslated in report
            string id2;
            // Second pass: for each language name, reports rows that have no lang element for it,
            // skipping rows marked excluded. This pass matches any source name containing 4slp and
            // reports the language by name rather than by LCID.
            foreach (string lang in LocalizationTools.AltitradData.DriveDictionary.LangName2LCID.Keys)
            {
                // break ends the whole loop, so ch and every language name enumerated after it are
                // not checked.
                if (lang == "ch")
                {
                    break;
                }

                translations = slpDocument.SelectNodes(string.Format("//source[contains(@name,'4slp')]/row[not(@excluded) and not(./lang[@id = '{0}'])]", lang));
                foreach (XmlNode item in translations)
                {
                    id2 = item.Attributes["id"].Value;
                    id2 = id2.Replace("##", "#");
                    StatTrad.AddLabelNotTranslateSisulizer(id2, lang);
                }
            }
        }

        /// <summary>
        /// Return attModuleId (ex : CFG#{driveId}LocalizationRootMenu)
        /// return empty string if original4SLPFile doesn't have attModuleId
        /// (ex : original4SLPFile : from .\TCVC2\Config\model.4slp)
        /// </summary>
        /// <param name="original4SLPFile"></param>
        /// <returns></returns>
        public static string retrieveAttModuleId(string original4SLPFile)
        {
            // remove ".\", "\" and ".4slp" from original4SLPFile and convert it in lower case
            original4SLPFile = original4SLPFile.Replace(".\\", "\\").Replace(".4slp", "").ToLower();
            // Example: .\TCVC2\Config\model.4slp becomes \tcvc2\config\model before the lookup, so
            // only keys in that lower-case form can match.
            if (CfgFile.pmModuleIdMap.ContainsKey(original4SLPFile))
            {
                return CfgFile.pmModuleIdMap[original4SLPFile];
            }
            return "";
        }


        /// <summary>
        /// extract module name from the folder following "data"
        /// </summary>
        /// <param name="folderName"></param>
        /// <returns></returns>
        public static string extractModuleName(string folderName)
        {
            // Splits on backslash and returns, in upper case, the segment after the first segment
            // equal to data (case-sensitive). Example: C:\dtm\data\tcvc\a.xml.4slp gives TCVC.
            // With no data segment, IndexOf gives -1 and the first segment is returned. If data is
            // the last segment, the index falls past the list and ArgumentOutOfRangeException is
            // thrown.
            List<string> folderSplit = new List<string>(folderName.Split(new string[] { "\\" }, StringSplitOptions.None));

            int dataIndex   = folderSplit.IndexOf("data");
            string moduleName = folderSplit[dataIndex + 1];
            return moduleName.ToUpper();
        }
        
        /// <summary>
        /// Add translation in private Translations object
        /// 
        /// </summary>
        /// <param name="moduleName">ex : TCVC</param>
        /// <param name="attProvider">att provider</param>
        /// <param name="attModuleId">only attModuleId without att provider ex : CFG#{driveId}LocalizationRootMenu (if exist else return empty string)</param>
        /// <param name="lcid">language id</param>
        /// <param name="attributeId">med, poff, CFG#{driveId}Functions... have to update translatable contents</param>
        /// <param name="translatedString">Translation of attributeId</param>
        public void addTranslation(string moduleName, string attProvider, string attModuleId, int lcid, string attributeId, string translatedString)
        {
            // Branches are tested in order and the first matching condition decides the key, so an
            // id containing both TYP# and GRP#Safety| follows the TYP# rule. Every branch stores
            // only when the key and LCID pair is absent, so the first text seen is the one kept.
            string newAttributeId;

            // remove the part between |CFG# and |PRM# from attributeId
            int prefixIndex = attributeId.IndexOf("|CFG#");
            int prefixIndex2 = attributeId.IndexOf("|PRM#");
            if (prefixIndex != -1 && prefixIndex2 != -1)
            {
                // Cuts out the part from |CFG# up to |PRM#. Example: A|CFG#X|PRM#Y is stored as
                // A|PRM#Y.
                newAttributeId = attributeId.Substring(0, prefixIndex) + attributeId.Substring(prefixIndex2, attributeId.Length - prefixIndex2);

                if( listTranslation.ContainsKeys(newAttributeId, lcid) == false)
                {
                    listTranslation.Add(newAttributeId, lcid, translatedString);
                    return;
                }
            }
            // remove _Label attribute id to CFG#|TYP#_Label (only attribute id which have CFG#{driveId}
            else if( attributeId.Contains("TYP#") )
            {
                // Drops _Label and everything after it; for example, CFG#A|TYP#B_Label becomes
                // CFG#A|TYP#B. Ids with TYP# but no _Label are stored whole.
                int labelIndex = attributeId.IndexOf("_Label");
                if (labelIndex != -1)
                {
                    newAttributeId = attributeId.Substring(0, labelIndex);
                    if (listTranslation.ContainsKeys(newAttributeId, lcid) == false)
                    {
                        listTranslation.Add(newAttributeId, lcid, translatedString);
                        return;
                    }
                }
                else if (listTranslation.ContainsKeys(attributeId, lcid) == false)
                {
                    listTranslation.Add(attributeId, lcid, translatedString);
                }
            }
            // all safety functions are stored in the same menu, hence group label should be exported.
            else if (attributeId.Contains("GRP#Safety|"))
            {
                if (listTranslation.ContainsKeys(attributeId, lcid) == false)
                {
                    listTranslation.Add(attributeId, lcid, translatedString);
                    return;
                }
            }
            else if (attributeId.Contains("CFG#{moduleId}Functions|"))
            {
                // Keeps the id from the marker onward. CFG#DriveV1Functions| is preferred when
                // present; otherwise CFG#{moduleId}Functions| is used, which the branch condition
                // guarantees is there. Example: X|CFG#{moduleId}Functions|F becomes
                // CFG#{moduleId}Functions|F.
                prefixIndex = attributeId.IndexOf("CFG#DriveV1Functions|");
                if (prefixIndex != -1)
                {
                    newAttributeId = attributeId.Substring(prefixIndex, attributeId.Length - prefixIndex);
                    if (listTranslation.ContainsKeys(newAttributeId, lcid) == false)
                    {
                        listTranslation.Add(newAttributeId, lcid, translatedString);
                        return;
                    }
                }
                else
                {
                    prefixIndex = attributeId.IndexOf("CFG#{moduleId}Functions|");
                    if (prefixIndex != -1)
                    {
                        newAttributeId = attributeId.Substring(prefixIndex, attributeId.Length - prefixIndex);
                        if (listTranslation.ContainsKeys(newAttributeId, lcid) == false)
                        {
                            listTranslation.Add(newAttributeId, lcid, translatedString);
                            return;
                        }
                    }
                }

            }
            else if (attributeId.Contains("CFG#SystemFunctions|"))
            {
                if (listTranslation.ContainsKeys(attributeId, lcid) == false)
                {
                    listTranslation.Add(attributeId, lcid, translatedString);
                    return;
                }
            }
            else if (attributeId.Contains("GRP#FaultDataSources|"))
            {
                // Keeps the id from the last GRP#FaultDataSources onward, dropping any leading
                // part.
                prefixIndex = attributeId.LastIndexOf("GRP#FaultDataSources");
                if (prefixIndex != -1)
                {
                    newAttributeId = attributeId.Substring(prefixIndex, attributeId.Length - prefixIndex);
                    if (listTranslation.ContainsKeys(newAttributeId, lcid) == false)
                    {
                        listTranslation.Add(newAttributeId, lcid, translatedString);
                        return;
                    }
                }
            }
            else if (attributeId.Contains("WidgetLabel"))
            {
                // Keeps the id from the last GRP# onward; a WidgetLabel id with no GRP# stores
                // nothing.
                prefixIndex = attributeId.LastIndexOf("GRP#");
                if (prefixIndex != -1)
                {
                    newAttributeId = attributeId.Substring(prefixIndex, attributeId.Length - prefixIndex);
                    if (listTranslation.ContainsKeys(newAttributeId, lcid) == false)
                    {
                        listTranslation.Add(newAttributeId, lcid, translatedString);
                        return;
                    }
                }
            }
            // si les ids sont dejà remplacés, il ajoute pas une deuxieme fois
            else if( listTranslation.ContainsKeys(attributeId, lcid) == false)
            {
                listTranslation.Add(attributeId, lcid, translatedString);
            }
            
           
        }

        /// <summary>
        /// Returns the stored text when the exact key and LCID pair exists; otherwise it calls
        /// Translations.Contains and returns its string result as is.
        /// </summary>
        public string getTranslation(string attributeId, int lcid)
        {
            if (listTranslation.ContainsKeys(attributeId, lcid))
            {
                return listTranslation[attributeId, lcid];
            }
            else
            {
                return listTranslation.Contains(attributeId, lcid);
            }
        }
    }
}

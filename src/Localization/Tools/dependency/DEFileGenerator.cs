/*
 * Builds localized dependency XML files, one per module, language and provider group, from
 * translated labels. Translations come from three sources: a Sisulizer project file, a drive
 * dictionary consulted while attributes and enum types of each model file are filtered, and a CSV
 * of labels (given to the second constructor). Every source funnels into addTranslation, which
 * adds "Set" operations to in-memory documents held in moduleLang2Doc. generateFiles then writes
 * those documents under dtmRootDir. The static CfgFile configuration (drive name, provider map,
 * module id map, language provider) must be loaded before any source is read, and the StatTrad
 * counters record translated and missing labels along the way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LocalizationTools;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Localization.Tools.CSV;
using System.Windows.Forms;
using Localization.Tools.Filter;
using AltitradData = LocalizationTools.AltitradData;

namespace Localization.Tools.dependency
{
    /// <summary>
    /// Acts as the model handler and as both the parameter and attribute filter for the extraction.
    /// Its accepts methods record translations as a side effect of deciding what passes.
    /// </summary>
    public class DEFileGenerator:IModelHandler,IParameterFilter,IAttributeFilter
    {
        /// <summary>
        /// Both constructors set this to true, so addTranslation groups Set operations under one
        /// conditional App per document.
        /// </summary>
        bool withOptimisation;
        /// <summary>
        /// Template loaded lazily by generateDefaultDocument from data\DELanguageDefinition.xml
        /// next to the executable, then reused for every new document.
        /// </summary>
        XmlDocument deFileBase = null;
        /// <summary>
        /// Only the SLP constructor creates this; it stays null in the CSV constructor, so the
        /// attribute filter rejects everything and no enum translations are produced.
        /// </summary>
        AltitradData.DriveDictionary driveDictionary;
        string dtmRootDir;
        CSVManager dtmLabelTranslate = null;
        bool withDevicePM;
        string languageDefinitionName = null;
        ILog logger = null;
        /// <summary>
        /// Key is "module/lcid_driveNameProvider#firstPathSegment" (see addTranslation), and the
        /// value is the document that accumulates that key's Set operations until generateFiles
        /// saves it.
        /// </summary>
        private IDictionary<string, XmlDocument> moduleLang2Doc = new Dictionary<string, XmlDocument>();
        XmlDocument slpDocument = null;
        string slpFile;
        /// <summary>
        /// Prepended to every provider id in keys, defaultProvider and language conditions; the SLP
        /// constructor leaves it empty.
        /// </summary>
        public string driveName = "";

        #region Constructeurs
        /// <summary>
        /// Loads the drive dictionaries and the Sisulizer file right away; translations are only
        /// gathered later by generateDeFiles.
        /// </summary>
        public DEFileGenerator(string slpFile_p,IList<string> driveDicosFileNames_p, string dtmRootDir_p,bool withDevicePM_p, ILog logger_p)
        {
            logger = logger_p;
            slpFile = slpFile_p;
            dtmRootDir = dtmRootDir_p;
            // CfgFile is not loaded here; generateDeFiles loads it before any lookup in the
            // provider or module id maps.
            withOptimisation = true;
            withDevicePM = withDevicePM_p;
            driveDictionary = new AltitradData.DriveDictionary();
            driveDictionary.addDictionaries(driveDicosFileNames_p);
            // XmlDocument.Load throws here if the file is missing or malformed, so construction
            // fails.
            loadSlpFile();
        }

        /// <summary>
        /// Translates a whole CSV of labels inside the constructor itself; generateDeFiles must
        /// still be called to load config, run the other sources and write files.
        /// </summary>
        public DEFileGenerator(string dtmRootDir_p, string _driveName, CSVManager dtmLabel, bool withDevicePM_p)
        {
            logger = null;
            slpFile = ""; ;
            dtmRootDir = dtmRootDir_p;
            dtmLabelTranslate = dtmLabel;
            driveName = _driveName;
            withOptimisation = true;
            withDevicePM = withDevicePM_p;
            // CfgFile is static, so this drive name affects every later user of the configuration.
            CfgFile.driveName = driveName;
            // If configuration fails to load, the generator is left with no translations at all.
            if (false == CfgFile.loadCfgFiles()) return;

            foreach (CSVElement labelElem in dtmLabelTranslate.Labels)
            {
                // Mutates the CSV element in place, so the stored file name becomes relative to
                // dtmRootDir.
                labelElem.FileName = labelElem.FileName.Replace(dtmRootDir_p, "");
                
                // Only labels belonging to XML model files are translated; others are ignored.
                if (labelElem.FileName.IndexOf(".xml", StringComparison.OrdinalIgnoreCase) < 0) continue;
                string moduleName = extractModuleName(labelElem.FileName);
                // Each label is duplicated for every provider mapped to its file; a file with no
                // provider is counted and skipped.
                List<string> lst = CfgFile.pmProviderMap.GetListOfProvider(labelElem.FileName.Replace(dtmRootDir, "."));
                string moduleId = retrieveAttModuleId(labelElem.FileName.Replace(dtmRootDir, "."));
                if (lst.Count == 0)
                {
                    StatTrad.AddFileNoProviderID(labelElem.FileName);
                    continue;
                }
                foreach (string attProvider in lst)
                {
                    bool isNoTrans = false;
                    // Builds a semicolon list of the missing languages, with English contributing
                    // no separator: missing French and German gives ";Fr;De", missing English and
                    // Italian gives "En;It".
                    string langNoTrans = "";
                    if (labelElem.Translation(CSVElement.Langues.English) == "")
                    {
                        isNoTrans = true;
                        langNoTrans += "En";
                    }
                    if (labelElem.Translation(CSVElement.Langues.French) == "")
                    {
                        isNoTrans = true;
                        langNoTrans += ";Fr";
                    }
                    if (labelElem.Translation(CSVElement.Langues.German) == "")
                    {
                        isNoTrans = true;
                        langNoTrans += ";De";
                    }
                    if (labelElem.Translation(CSVElement.Langues.Spanish) == "")
                    {
                        isNoTrans = true;
                        langNoTrans += ";Sp";
                    }
                    if (labelElem.Translation(CSVElement.Langues.Italian) == "")
                    {
                        isNoTrans = true;
                        langNoTrans += ";It";
                    }
                    if (labelElem.Translation(CSVElement.Langues.Chinese) == "")
                    {
                        isNoTrans = true;
                        langNoTrans += ";Ch";
                    }
                    // Empty translations are dropped inside addTranslation, so only the languages
                    // counted as missing above produce no Set operation.
                    addTranslation(moduleName, attProvider, moduleId, 1033, labelElem.Path, labelElem.Translation(CSVElement.Langues.English));
                    addTranslation(moduleName, attProvider, moduleId, 1036, labelElem.Path, labelElem.Translation(CSVElement.Langues.French));
                    addTranslation(moduleName, attProvider, moduleId, 1031, labelElem.Path, labelElem.Translation(CSVElement.Langues.German));
                    addTranslation(moduleName, attProvider, moduleId, 1034, labelElem.Path, labelElem.Translation(CSVElement.Langues.Spanish));
                    addTranslation(moduleName, attProvider, moduleId, 1040, labelElem.Path, labelElem.Translation(CSVElement.Langues.Italian));
                    addTranslation(moduleName, attProvider, moduleId, 2052, labelElem.Path, labelElem.Translation(CSVElement.Langues.Chinese));
                    if (isNoTrans)
                        StatTrad.AddLabelNotTranslateCSV(labelElem.Path, langNoTrans);
                }
            }
        }
        #endregion // constructor

        #region IAttributeFilter Members

        /// <summary>
        /// Per attribute of an accepted parameter: finds the attribute's translations in the drive
        /// dictionary and, when found, adds one Set per language that has them. customData_p must
        /// be the {moduleName, provider, moduleId} array built in handleModel.
        /// </summary>
        public bool accepts(ParametersManager.Valorizations.Attributes.IExtendedAttribute att_p, object customData_p)
        {
            if (customData_p == null)
                throw new ArgumentNullException("customData_p");
            // Attributes without a parent parameter, or a generator without a dictionary, are
            // rejected.
            if (att_p.Parent == null)
                return false;
            if (driveDictionary == null)
                return false;


            string paramName = att_p.Parent.Id;
            string attL0Name = att_p.Id;
            bool isDeviceMonitoring = false;
            Translations trans = null;
            string realParamName;

            //Traitement des menus
            IAttribute attMenu = att_p.GetProperty("MenuCode");
            // A non-blank MenuCode makes the attribute a menu label, looked up by menu code
            // instead of parameter id.
            if (attMenu != null && attMenu.AsString().Trim().Length > 0)
            {
                trans = driveDictionary.findMenuTranslations(att_p, attMenu.AsString());
                realParamName = attMenu.AsString();
            }
            //Traitement des Groupes de Monitoring device
            else if ("area1Value".Equals(attL0Name)
                && att_p.Path.Contains(@"|GRP#Monitoring.TVMonitoring.DeviceParametersNode|GRP#Monitoring.TVMonitoring.")
                && !att_p.Path.Contains("ATS22" //Il faut exclure les paramètres panel ATS 22 qui ont le même path !!
                )
                )
            {
                // Device monitoring group values are translated with the parameter's LongLabel,
                // and the parameter name comes from the group path rather than the parent id.
                attL0Name = "LongLabel";
                // Relies on the group segment sitting at a fixed position in the path; see
                // extractParamNameFromMonitoringGroup.
                paramName = extractParamNameFromMonitoringGroup(att_p.Path);
                trans = driveDictionary.findParamOrBitFieldTranslations(att_p, paramName, "LongLabel");
                isDeviceMonitoring = true;
                realParamName = paramName;
            }
            else //Traitement des paramètres
            {
                trans = driveDictionary.findParamOrBitFieldTranslations(att_p, paramName, attL0Name);
                realParamName = paramName;
            }

            IAttribute att = att_p.GetProperty("Category");
            //Parameter found
            if (trans != null)
            {
                // Order matters: index 0 is the module name, 1 the provider and 2 the module id,
                // as packed by handleModel.
                string[] moduleProvider = customData_p as string[];

                string attModuleName = moduleProvider[0];
                string attProvider = moduleProvider[1];
                string attModuleId = moduleProvider[2];
                // This is the two characters backslash and t, not a tab character.
                string path = "\\t"; /* Unit tab */

                string stringToAdd;
                foreach (int attLang in AltitradData.DriveDictionary.LangName2LCID.Values)
                {
                    if (trans.ContainsKeys(attL0Name, attLang))
                    {
                        // Monitoring labels are prefixed with the parameter name, for example
                        // "XYZ\t> Some label" for parameter XYZ; other attributes keep the
                        // dictionary text as is.
                        stringToAdd = isDeviceMonitoring ? (paramName + path + "> " + trans[attL0Name, attLang]) : trans[attL0Name, attLang];
                        addTranslation(attModuleName, attProvider, attModuleId, attLang, att_p.Path, stringToAdd);
                        StatTrad.AddLabelTranslateAltitrad(realParamName, stringToAdd);
                    }
                    else
                    {
                        StatTrad.AddLabelNotTranslateAltitrad(realParamName, attLang.ToString());
                    }
                }
            }
            else if(att != null && "Drive".Equals(att.AsString()))
            {
                // Attributes of the Drive category that the dictionary lacks are counted as absent
                // for all languages ("*").
                StatTrad.AddLabelNotInFilterAltitrad(realParamName, "*");
            }

            // Acceptance depends only on finding translations, even if no language had a usable
            // string.
            return !(trans == null);
        }
        #endregion

        #region IModelHandler Members

        /// <summary>
        /// For each provider of the model file, runs an attribute extraction that uses this object
        /// as both filters, so the accepts methods add the translations, then adds enum labels from
        /// the same file.
        /// </summary>
        public void handleModel(IModel model_p, string fileName_p)
        {

            string moduleName = extractModuleName(fileName_p);
            // Provider lookup uses the path with dtmRootDir replaced by ".", the form used as map
            // keys.
            List<string> lst = CfgFile.pmProviderMap.GetListOfProvider(fileName_p.Replace(dtmRootDir,"."));
            if (lst.Count == 0)
            {
                StatTrad.AddFileNoProviderID(fileName_p.Replace(dtmRootDir, "."));
                return;
            }
            string moduleId = retrieveAttModuleId(fileName_p.Replace(dtmRootDir, "."));
            foreach (string attProvider in lst)
            {
                // This array is what both accepts overloads receive as customData_p; its element
                // order is fixed.
                object custData = new string[] { moduleName, attProvider,moduleId};

                //Création d'une instance de extratAttribute
                AttributesExtractor attributeExtractor = new AttributesExtractor(ConsoleLog.INSTANCE, custData);
                //Ajout d'un filtre custom
                attributeExtractor.setAttributeFilter(this);
                // The parameter filter decides which parameters have their attributes examined at
                // all.
                attributeExtractor.setParamFilter(this);
                //Lancement de l'extraction des attribut
                attributeExtractor.extractAttributesFromModel(model_p);
                //Appel à generateEnumTranslation
                generateEnumTranslations(fileName_p, moduleName, attProvider, moduleId, model_p.Id);
            }
        }
        #endregion

        #region IParamFilter Members

        /// <summary>
        /// Returns true only when the dictionary holds a parameter, bit field or menu translation
        /// for the parameter id; every other path, including any exception, returns false.
        /// </summary>
        public bool accepts(ParametersManager.Valorizations.Parameters.IParameter param_p, object customData_p)
        {
            if (customData_p == null)
                throw new ArgumentNullException("customData_p");
            try
            {
                if (driveDictionary != null && driveDictionary.hasParameterOrBitFieldOrMenuTranslation(param_p.Id))
                    return true;

                if (param_p.GetAttributes() != null)
                    foreach (IExtendedAttribute att in param_p.GetAttributes().Values)
                    {
                        if (att.GetProperty("MenuCode") != null)
                        {
                            return false;
                        }
                    }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Runs generation with no downloadable directories, so files are written only when
        /// withDevicePM is false.
        /// </summary>
        public void generateDeFiles()
        {
            List<string> listDirByDependency = new List<string>();
            generateDeFiles(listDirByDependency);
        }
        
        /// <summary>
        /// Collects all translations and then writes the files; listDirByDependency lists path
        /// fragments whose language files may be saved when withDevicePM is true.
        /// </summary>
        public void generateDeFiles(List<string> listDirByDependency)
        {
            CfgFile.driveName = driveName;
            // Configuration must be loaded first, because every source reads the provider and
            // module id maps.
            if (false == CfgFile.loadCfgFiles()) return;

            // Sisulizer strings are added before dictionary strings, so within a document their
            // Set operations come first; files are written only after every source has filled
            // moduleLang2Doc.
            extractSisulizerStrings();
            extractDicoDriveStrings();
            generateFiles(listDirByDependency);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Loads every XML model under dtmRootDir\data, except those the exclusion rule drops,
        /// handing each to the loader that was given this object as its handler.
        /// </summary>
        private void extractDicoDriveStrings()
        {
            PMLoader loadingManager = new PMLoader(this, ConsoleLog.INSTANCE);
            FileGrabber grabber = new FileGrabber(Path.Combine(dtmRootDir, "data"), "*.xml", logger);
            grabber.FileExclusion = FileExclusion.excludeFile;

            // The try surrounds the whole loop, so one failing file shows a message box and stops
            // all files after it.
            try
            {
                foreach (string fileName in grabber.grabFiles())
                {
                    loadingManager.loadModel(fileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "error");
            }
        }

        /// <summary>
        /// Adds a translation for each lang entry of the Sisulizer project, then counts rows
        /// lacking a language.
        /// </summary>
        private void extractSisulizerStrings()
        {
            // The CSV constructor sets an empty slpFile and never loads slpDocument, so this
            // source is skipped there.
            if (slpFile == "") return;

            // Selects every translated entry under sources whose name contains "xml.4slp"; the
            // source name is the file, the row id is the attribute path and the lang id names the
            // language.
            XmlNodeList list = slpDocument.SelectNodes("//source[contains(@name,'xml.4slp')]/row/lang");

            foreach (XmlNode lang in list)
            {
                string fileName      = lang.ParentNode.ParentNode.Attributes["name"].Value;
                string moduleName    = extractModuleName(fileName);
                string moduleId = retrieveAttModuleId(fileName);
                // A lang id that is not a key of LangName2LCID throws KeyNotFoundException here.
                int    attLang       = AltitradData.DriveDictionary.LangName2LCID[lang.Attributes["id"].Value];
                string attL0Name     = lang.ParentNode.Attributes["id"].Value;
                string translatedStr = lang.InnerText;
                // Unlike the other sources, the provider map is queried with the source name as
                // stored in the project.
                List<string> lst = CfgFile.pmProviderMap.GetListOfProvider(fileName);
                if (lst.Count == 0)
                {
                    StatTrad.AddFileNoProviderID(fileName.Replace(dtmRootDir,".").Replace(".4slp",""));
                    continue;
                }

                // Converts the Sisulizer text in place before it is stored or counted.
                SlpGenerator.ConvertSisulizerString(ref translatedStr);

                // Row ids store "#" doubled; collapsing it gives the attribute path used in the
                // dependency files.
                attL0Name = attL0Name.Replace("##", "#");
                foreach (string attProvider in lst)
                {
                    //Ajout de la traduction
                    addTranslation(moduleName, attProvider, moduleId, attLang, attL0Name, translatedStr);
                }
                if (translatedStr == "")
                {
                    StatTrad.AddLabelNotTranslateSisulizer(attL0Name, attLang.ToString());
                }
                else
                {
                    StatTrad.AddLabelTranslateSisulizer(attL0Name, translatedStr);
                }
            }

            // Second pass: counts, per language, non-excluded rows under any "4slp" source that
            // have no entry at all for that language, recorded with the language name rather than
            // its LCID.
            foreach (string lang in AltitradData.DriveDictionary.LangName2LCID.Keys)
            {
                // The loop ends at "ch", so that key and any key enumerated after it are not
                // checked.
                if (lang == "ch")
                    break;
                list = slpDocument.SelectNodes(string.Format("//source[contains(@name,'4slp')]/row[not(@excluded) and not(./lang[@id = '{0}'])]",lang));
                foreach (XmlNode node in list)
                {
                    string key = node.Attributes["id"].Value;
                    key = key.Replace("##", "#");
                    StatTrad.AddLabelNotTranslateSisulizer(key, lang);
                }
            }
        }

        /// <summary>
        /// Normalizes the project file name and looks it up in the module id map, returning "" when
        /// absent; for example ".\data\ABC\m.xml.4slp" becomes "\data\abc\m.xml".
        /// </summary>
        private string retrieveAttModuleId(string original4SLPFile)
        {
            original4SLPFile = original4SLPFile.Replace(@".\", @"\").Replace(".4slp", "").ToLower();
            if(CfgFile.pmModuleIdMap.ContainsKey(original4SLPFile))
            {
                return CfgFile.pmModuleIdMap[original4SLPFile];
            }
            return "";
        }

        /// <summary>
        /// Returns the upper-cased path segment right after the segment exactly equal to "data";
        /// for "C:\dtm\data\abc\m.xml" that is "ABC". Without such a segment IndexOf gives -1 and
        /// the first segment is used.
        /// </summary>
        private string extractModuleName(string folderName)
        {

            List<string> pathSplited = new List<string>(folderName.Split(new string[] { @"\" }, System.StringSplitOptions.None));
            int moduleFolder = pathSplited.IndexOf("data");
            string moduleName = pathSplited[moduleFolder + 1];
            return moduleName.ToUpper();
        }

        private void loadSlpFile()
        {
            slpDocument = new XmlDocument();
            slpDocument.Load(slpFile);
        }

        /// <summary>
        /// Writes each collected document to dtmRootDir\data\&lt;module&gt;\lang\&lt;rest of
        /// key&gt;.xml, creating the folder as needed.
        /// </summary>
        private void generateFiles(List<string> listDirByDependency)
        {
            foreach (string key in moduleLang2Doc.Keys)
            {
                // The part after the first "/" is the whole lcid_provider#segment text, so it
                // becomes the file name.
                string[] globalKey = key.Split('/');
                string moduleName = globalKey[0];
                string lcid = globalKey[1];

                string path = string.Format("{0}\\data\\{1}\\lang", dtmRootDir, moduleName);
                Directory.CreateDirectory(path);
                string fileName = string.Format("{0}\\{1}.xml",path,lcid);

                XmlDocument doc = moduleLang2Doc[key];

                // A file counts as downloadable when its path contains one of the listed fragments
                // as given or upper-cased.
                bool isPMDownloadable = false;
                foreach (string dirPath in listDirByDependency)
                {
                    if (fileName.Contains(dirPath) || fileName.Contains(dirPath.ToUpper()))
                    {
                        isPMDownloadable = true;
                    }
                }
                // With withDevicePM set, only downloadable files are saved; the others are built
                // but discarded.
                if (!withDevicePM || isPMDownloadable)
                {
                    try
                    {
                        doc.Save(fileName);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }

            } //foreach
        } //generateFiles

        /// <summary>
        /// Adds one translated string for an attribute path to the document chosen by module,
        /// language and provider, creating the document on first use.
        /// </summary>
        private void addTranslation(string moduleName, string attProvider, string attModuleId, int lcid, string attributeId, string translatedString)
        {
            // Blank translations never create a document or operation.
            if (translatedString.Trim().Length == 0) return;

            if (true == withOptimisation)
            {
                // The key keeps only the attribute path up to the first "|"; a path with no "|"
                // makes IndexOf return -1 and Substring throws.
                int paramLimit = attributeId.IndexOf('|');
                
                string key = moduleName
                    + "/"
                    + lcid
                    + "_"
                    + driveName
                    + attProvider
                    + "#"
                    + attributeId.Substring(0,paramLimit);
                // For example module "ABC", lcid 1033, empty driveName, provider "P" and path
                // "MDL#M1|TYP#T" give key "ABC/1033_P#MDL#M1"; any "{moduleId}" placeholder
                // becomes "DEV#" plus the module id ("DEV#" alone when none was found).
                key = key.Replace("{moduleId}", "DEV#" + attModuleId);

                XmlDocument doc;
                // The default document is built with driveName+provider, which becomes its
                // defaultProvider and App group.
                if (moduleLang2Doc.ContainsKey(key) == false)
                    moduleLang2Doc.Add(key, generateDefaultDocument(lcid, driveName+attProvider));

                doc = moduleLang2Doc[key];
                // Each translation is a Set operation pairing the attribute path, with the same
                // placeholder substitution, with a String constant.
                XmlNode opNode = XmlUtils.generateElement(doc, "Operation", null, new string[] { "name", "Set" });

                doc.SelectSingleNode("/Dependencies/Applications/App/Action").AppendChild(opNode);

                XmlNode attributeNode = XmlUtils.generateElement(doc, "Attribute", null, new string[] { "path", attributeId.Replace("{moduleId}", "DEV#" + attModuleId) });
                XmlNode constantNode = XmlUtils.generateElement(doc, "Constant", null, new string[] { "type", "String", "value", translatedString });
                opNode.AppendChild(attributeNode);
                opNode.AppendChild(constantNode);
                doc.SelectSingleNode("/Dependencies/Applications/App/Action").AppendChild(opNode);
            }
            else
            {
                string key = moduleName
                    + "/"
                    + lcid;
                XmlDocument doc;
                if (!moduleLang2Doc.ContainsKey(key))
                    moduleLang2Doc.Add(key, generateDefaultDocument(lcid, ""));

                doc = moduleLang2Doc[key];

                XmlNode appNode = XmlUtils.generateElement(doc, "AppRef", null, new string[] { "group", "", "ref", languageDefinitionName });

                XmlNode attributeNode1 = XmlUtils.generateElement(doc, "Attribute", null, new string[] { "provider",driveName+CfgFile.languageProvider, "path", CfgFile.currentLanguageAttribut });
                XmlNode constantNode1 = XmlUtils.generateElement(doc, "Constant", null, new string[] { "type", "String", "value", lcid.ToString() });
                XmlNode attributeNode2 = XmlUtils.generateElement(doc, "Attribute", null, new string[] { "provider",driveName+ attProvider, "path", attributeId.Replace("{moduleId}", "DEV#" + attModuleId) });
                XmlNode constantNode2 = XmlUtils.generateElement(doc, "Constant", null, new string[] { "type", "String", "value", translatedString });
                appNode.AppendChild(attributeNode1);
                appNode.AppendChild(constantNode1);
                appNode.AppendChild(attributeNode2);
                appNode.AppendChild(constantNode2);

                doc.SelectSingleNode("/Dependencies/Applications").AppendChild(appNode);
            }
        }

        /// <summary>
        /// Copies the template's first node and adds Applications; in the optimised layout a single
        /// App holds a Condition testing the current language against lcid and an empty Action that
        /// addTranslation fills.
        /// </summary>
        private XmlDocument generateDefaultDocument(int lcid, string moduleId)
        {
            XmlDocument doc = new XmlDocument();

            // The template is loaded once, on first use, from the executable's folder; a missing
            // file throws here.
            if (deFileBase == null)
            {
                deFileBase = new XmlDocument();
                deFileBase.Load(new DirectoryInfo(Application.ExecutablePath).Parent.FullName + "\\data\\DELanguageDefinition.xml");
                languageDefinitionName = deFileBase.SelectSingleNode("//Definition/@name").Value;
            }

            if (!withOptimisation)
            {
                // Localized attribute
                doc.AppendChild(doc.ImportNode(deFileBase.FirstChild, true));
                doc.SelectSingleNode("/Dependencies").AppendChild(XmlUtils.generateElement(doc, "Applications", null));
            }
            else
            {
                doc.AppendChild(doc.ImportNode(deFileBase.FirstChild, true));
                doc.SelectSingleNode("/Dependencies")
                    .AppendChild(XmlUtils.generateElement(doc, 
                                                          "Applications", 
                                                          null, 
                                                          new string[] { "defaultProvider", moduleId }
                                                         )
                                );
                // The group is lcid plus "_" plus every "#" segment but the last: "ATV#PRV#X" with
                // lcid 1036 gives "1036_ATV#PRV", and a value without "#" gives just "1036_".
                string[] moduleIdList = moduleId.Split(new char[] { '#' });
                string group = lcid + "_";
                for (int i = 0; i < moduleIdList.Length-1; i++)
                {
                    if(i!=0)
                        group += "#";
                    group +=moduleIdList[i];
                }

                XmlNode appNode = XmlUtils.generateElement(doc, "App", null, new string[] { "group", group });
                doc.SelectSingleNode("/Dependencies/Applications").AppendChild(appNode);
                // These paths select the first App, which is the only one in a new document.
                doc.SelectSingleNode("/Dependencies/Applications/App").AppendChild(XmlUtils.generateElement(doc, "Condition"));
                XmlNode opNode = XmlUtils.generateElement(doc, "Operation", null, new string[] { "name", "Equal" });
                doc.SelectSingleNode("/Dependencies/Applications/App/Condition").AppendChild(opNode);
                XmlNode attributeNode = XmlUtils.generateElement(doc, "Attribute", null, new string[] { "provider", driveName+CfgFile.languageProvider, "path", CfgFile.currentLanguageAttribut });
                XmlNode constantNode = XmlUtils.generateElement(doc, "Constant", null, new string[] { "type", "String", "value", lcid.ToString() });
                doc.SelectSingleNode("/Dependencies/Applications/App/Condition/Operation").AppendChild(attributeNode);
                doc.SelectSingleNode("/Dependencies/Applications/App/Condition/Operation").AppendChild(constantNode);
                doc.SelectSingleNode("/Dependencies/Applications/App").AppendChild(XmlUtils.generateElement(doc, "Action"));
            }

            return doc;
        }

        /// <summary>
        /// Reloads the model file as raw XML and adds ShortLabel translations for the enum values
        /// of Drive-category enum and mixed data types.
        /// </summary>
        void generateEnumTranslations(string fileName_p, string moduleName_p,string providerId_p, string moduleId , string modelId_p)
        {
            if (driveDictionary == null ) return;

            try
            {
                XmlDocument fileToAnalyseXMLDoc = new XmlDocument();
                fileToAnalyseXMLDoc.Load(fileName_p);

                // The XPath already requires category "Drive", so categoryText below is always
                // "Drive".
                XmlNodeList plcBrickList = fileToAnalyseXMLDoc.SelectNodes("/Model/DataTypes/*[(name()='EnumDataType' or name()='MixedDataType') and (@category='Drive')]");
                foreach (XmlNode plcBrick in plcBrickList)
                {
                    string enumTypeId = plcBrick.Attributes["id"].Value;
                    string typeName   = plcBrick.Attributes["typeName"].Value; 
                    string secondaryEnumTypeId = enumTypeId;
                    // Strips a "typeName_" prefix for the dictionary lookup: id "Speed_Mode" with
                    // typeName "Speed" gives "Mode".
                    if (enumTypeId.StartsWith(typeName + "_"))
                    {
                        secondaryEnumTypeId = enumTypeId.Substring((typeName + "_").Length);
                    }


                    //Pour chaque enum rencontrée
                    foreach (XmlNode enumId in plcBrick.SelectNodes("Enum/@id"))
                    {
                        string enumValueId = enumId.Value;

                        string key = "";
                        //Rajout de la ShortLabel dans les fichiers DE
                        Translations translations;
                        string categoryText;
                        // Mixed types are looked up under their enumTypeRefId; if that attribute
                        // is missing the exception ends processing of this file.
                        if (typeName == "Mixed")
                        {
                            //Ce sera le vrai "secondaryEnumTypeId"
                            string enumPrimaryTypeId = plcBrick.Attributes["enumTypeRefId"].Value;

                            //le mixed doit retomber dans les enums du dico primaire
                            translations = driveDictionary.findEnumTranslations(enumPrimaryTypeId, enumValueId);
                            key = enumPrimaryTypeId + "#" + enumValueId;
                            categoryText = plcBrick.Attributes["category"].Value;
                        }
                        else
                        {
                            translations = driveDictionary.findEnumTranslations(secondaryEnumTypeId, enumValueId);
                            key = secondaryEnumTypeId + "#" + enumValueId;
                            categoryText = plcBrick.Attributes["category"].Value;
                        }

                        if (translations != null)
                        {
                            // The label path keeps the full enum type id, and its first segment
                            // "MDL#model" becomes the document key's suffix in addTranslation.
                            string attLabelId = string.Format("MDL#{0}|TYP#{1}|ATB#{2}", modelId_p, enumTypeId, (enumValueId + "_Label"));
                            foreach (int attLang in AltitradData.DriveDictionary.LangName2LCID.Values)
                            {
                                if (translations.ContainsKeys("ShortLabel", attLang))
                                {
                                    //Ajout de la translation
                                    addTranslation(moduleName_p, providerId_p, moduleId,attLang, attLabelId, translations["ShortLabel", attLang]);
                                    StatTrad.AddLabelTranslateAltitrad(key, translations["ShortLabel", attLang]);
                                }
                                else
                                {
                                    StatTrad.AddLabelNotTranslateAltitrad(key, attLang.ToString());
                                }
                            }
                        }
                        else
                        {
                            // Because of the XPath filter, every enum value without translations
                            // is counted as absent for all languages.
                            if ("Drive".Equals(categoryText))
                            {
                                StatTrad.AddLabelNotInFilterAltitrad(key, "*");
                            }
                        }
                    } //foreach enum
                } //foreach EnumType

            }
          catch (Exception)
            {
                // Any error shows a message naming the file and abandons the rest of that file's
                // enum types.
                MessageBox.Show("Error during parsing file : " + fileName_p + "\nCheck mixed element !", "Error");            }
        }

        /// <summary>
        /// Takes the sixth "|" segment of the path and returns its third "." part:
        /// "GRP#Monitoring.TVMonitoring.XYZ" gives "XYZ". Paths with fewer parts throw
        /// IndexOutOfRangeException.
        /// </summary>
        string extractParamNameFromMonitoringGroup(string groupName_p)
        {
            groupName_p = groupName_p.Split('|')[5];
            groupName_p = groupName_p.Split('.')[2];
            return groupName_p;
        }
        #endregion
    }
}

/*
 * Produces per-language copies of model XML files by filling label and default-value attributes
 * from drive dictionaries and a loaded translation project. UpdatePMFiles runs the whole process:
 * it loads the configuration files and extracts the project strings. It then loads every model
 * through PMLoader with this object as model handler, so handleModel and the two accepts filters
 * feed dictionary translations into SlpLoader and StatTrad. Next it reloads each eligible model
 * file once per language, applies template, enumeration and menu translations, and saves the
 * result beside the source with the language id appended. The attributeLocalizable and templates
 * lists are shared state, rebuilt for each document before its attributes are translated.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Localization.Tools;
using Localization.Tools.Filter;
using Localization.Tools.src.PM;
using Localization.Tools.src.Sisulizer;
using LocalizationTools;
using LocalizationTools.AltitradData;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace Localization.Tools.dependency 
{
    /// <summary>
    /// Acts as the model handler and as both parameter and attribute filter for
    /// AttributesExtractor; the filters receive the three-string customData array built in
    /// handleModel.
    /// </summary>
    public class PMUpdator : IModelHandler, IParameterFilter, IAttributeFilter
    {



        private XmlDocument deFileBase;
        /// <summary>
        /// Set only by the first constructor; when it is null, both accepts methods return false.
        /// </summary>
        private DriveDictionary driveDictionary;
        /// <summary>
        /// Copied into CfgFile.driveName at the start of UpdatePMFiles, before the configuration
        /// files are loaded.
        /// </summary>
        public string driveName="";
        private string               dtmRootDir;
        private ILog                 logger;
        /// <summary>
        /// Left null when the project file fails to load, and never set by the second constructor;
        /// in both cases UpdatePMFiles stops right after loading the configuration files.
        /// </summary>
        private SlpLoader            slpLoader;
        /// <summary>
        /// Attributes the current document declares localizable; cleared and rebuilt by
        /// TranslationByTemplate for each document and language.
        /// </summary>
        private List<PMAttribute>    attributeLocalizable= new List<PMAttribute >();
        /// <summary>
        /// Templates of the current document with their localizable attributes, rebuilt together
        /// with attributeLocalizable.
        /// </summary>
        private List<PMTemplate>    templates = new List<PMTemplate>();

     

        /// <summary>
        /// Loads every drive dictionary file and the translation project; a failed project load
        /// leaves slpLoader null instead of throwing.
        /// </summary>
        public PMUpdator(String slpFile_p, IList<String> driveDicosFileNames_p, String dtmRootDir_p, ILog logger_p)
        {
            logger = logger_p;
            dtmRootDir = dtmRootDir_p;
            driveDictionary = new DriveDictionary();
            driveDictionary.addDictionaries(driveDicosFileNames_p);
            slpLoader = new SlpLoader(slpFile_p, dtmRootDir_p);
            if (!slpLoader.LoadFile()) 
                slpLoader = null;
        }

        /// <summary>
        /// Sets only the root directory and the drive name; the label manager and the optim flag
        /// are not stored, and logger, dictionary and loader stay null.
        /// </summary>
        public PMUpdator(string dtmRootDir_p, string _driveName,Localization.Tools.CSV.CSVManager dtmLabel,bool optim)
        {
            logger = null;
            dtmRootDir = dtmRootDir_p;
            driveName=_driveName;
        }



        #region IAttributeFilter Members

        /// <summary>
        /// Accepts an attribute when a dictionary translation exists for it, and for each language
        /// that has one adds it to the project under the branch, category and leaf given in
        /// customData.
        /// </summary>
        public bool accepts(IExtendedAttribute att_p, object customData_p)
        {
            if (customData_p == null)
            {
                throw new ArgumentNullException("customData_p");
            }
            // An attribute without a parent has no owner id to look up, so it is rejected.
            if (att_p.Parent == null) return false;

            if (driveDictionary == null) return false;
           
            String paramOrEnumTypeName = att_p.Parent.Id;
            String attributeName = att_p.Id;
            bool isAMonitoringParameter = false;
            // Le nom du label ne peut pas etre le meme que celui d'un parametre drive.

            // Ici on traite le cas des labels lies aux menu.
            Translations translations = null;
            string _nameOfCurrentPM;
            // patch for LL20093 : PM memorise les labels du parameter area1Value inseree dans les menu Monitoring
            //car LL20093 et LL20094 sont les memes au fond (problème causé par le filtrage sur l'ancien nom du groupe monitoring)
            IAttribute menuAttr = att_p.GetProperty("MenuCode");
            // A non-blank MenuCode property takes priority: translations are looked up by menu
            // code, and that code also names the attribute in the statistics.
            if (menuAttr != null && menuAttr.AsString().Trim().Length > 0)
            {
                translations = driveDictionary.findMenuTranslations(att_p, menuAttr.AsString());
                _nameOfCurrentPM = menuAttr.AsString();
            }
            else if ("area1Value".Equals(attributeName)
                && att_p.Path.Contains("|GRP#Monitoring.TVMonitoring.DeviceParametersNode|GRP#Monitoring.TVMonitoring.")
                && !(att_p.Path.Contains("ATS22")))
            {
                // Monitoring area1Value attributes are looked up as the LongLabel of the parameter
                // named in the group path, so both this lookup and the later
                // translations[attributeName, lcid] read LongLabel.
                attributeName = "LongLabel";
                paramOrEnumTypeName = extractParamNameFromMonitoringGroup(att_p.Path);
                translations = driveDictionary.findParamOrBitFieldTranslations(att_p, paramOrEnumTypeName, "LongLabel");
                isAMonitoringParameter = true;
                _nameOfCurrentPM = paramOrEnumTypeName;
            }
            else
            {
                // Default case: the owner's id and the attribute's own id are the lookup keys.
                translations = driveDictionary.findParamOrBitFieldTranslations(att_p, paramOrEnumTypeName, attributeName);
                _nameOfCurrentPM = paramOrEnumTypeName;
            }
     
            IAttribute attrCategory = att_p.GetProperty("Category");

            if (translations != null)
            {
                // customData is the array built in handleModel: drive module name, provider id and
                // module id, in that order.
                string branch = (customData_p as string[])[0];
                string category = (customData_p as string[])[1];
                string leaf = (customData_p as string[])[2];
                // Verbatim string, so it holds a backslash followed by t, not a tab character.
                string pmPath = @"\t";

                // Every known language is tried, and each one yields either a project entry plus a
                // translated statistic or a not-translated statistic.
                foreach (int lcid in DriveDictionary.LangName2LCID.Values)
                {
                    if (translations.ContainsKeys(attributeName, lcid))
                    {
                        // patch for LL20093 : ajoute un label dont la valeur = NAME_PARAM\tLIBELLE
                        //C'est comme ca que je retrouve le parametre dans Asterios pour modifier le LL20094 qui est faux au fond
                        string labelTranslation = (isAMonitoringParameter ? paramOrEnumTypeName + pmPath + "> " + translations[attributeName, lcid] : translations[attributeName, lcid]);
                        // For monitoring parameters the stored text is prefixed with the parameter
                        // name: name XYZ and translation Speed give XYZ\t> Speed, with a literal
                        // backslash-t.
                        slpLoader.addTranslation(branch, category, leaf, lcid, att_p.Path, labelTranslation);
                        StatTrad.AddLabelTranslateAltitrad(_nameOfCurrentPM,labelTranslation);
                    }
                    else
                    {
                       
                        StatTrad.AddLabelNotTranslateAltitrad(_nameOfCurrentPM, lcid.ToString());
                     
                    }
                }
            }
           else if (attrCategory != null &&"Drive".Equals(attrCategory.AsString()))
            {
                // Drive-category attributes with no translation at all are recorded under language
                // * as outside the filter.
                StatTrad.AddLabelNotInFilterAltitrad(_nameOfCurrentPM, "*");

            }

            // The return value decides whether AttributesExtractor stores the attribute.
            return translations != null;
        }

        #endregion

        #region IModelHandler Members

        /// <summary>
        /// Called for each model file. It finds the provider ids mapped to the file and runs one
        /// attribute extraction per provider, each with its own customData, so one model can be
        /// added to the project several times under different categories.
        /// </summary>
        public void handleModel(IModel model_p, string fileName_p)
        {
         
            // Bug 274 : On n'extrait les PM que pour les dossiers pour lesquels il n'existe pas parametres dans un autre dossier .
             string drive = SlpLoader.extractModuleName(fileName_p);
             List<string> pmProviderIDs = CfgFile.pmProviderMap.GetListOfProvider(fileName_p.Replace(dtmRootDir, "."));

             // A file with no mapped provider is recorded in the statistics and skipped.
             if (pmProviderIDs.Count == 0)
             {
                 StatTrad.AddFileNoProviderID(fileName_p.Replace(dtmRootDir, "."));
                 return;
             }

            String attModuleId = SlpLoader.retrieveAttModuleId(fileName_p.Replace(dtmRootDir, "."));
             
            foreach (string prodIdETO in pmProviderIDs)
            {  
                // Element order matters: accepts reads index 0 as branch, 1 as category and 2 as
                // leaf.
                object customData_p = new string[] { drive, prodIdETO, attModuleId };
              
                    // The extractor's collected strings are not read here; the work is done
                    // through the accepts callbacks on this object.
                    AttributesExtractor attsExtractor = new AttributesExtractor(ConsoleLog.INSTANCE, customData_p);
                    attsExtractor.setAttributeFilter(this);
                    attsExtractor.setParamFilter(this);
                    attsExtractor.extractAttributesFromModel(model_p);
                   
            }


        }

        #endregion

        #region IParameterFilter Members

        /// <summary>
        /// Lets a parameter's attributes through only when the dictionary knows a translation for
        /// the parameter id; every other path, including an exception from the model, returns
        /// false.
        /// </summary>
        public bool accepts(IParameter param_p, object customData_p)
        {
            if (customData_p == null)
            {
                throw new ArgumentNullException("customData_p");
            }
            try
            {
                if (driveDictionary != null
                    && driveDictionary.hasParameterOrBitFieldOrMenuTranslation(param_p.Id))
                {
                    return true;
                }
                Dictionary<string, IExtendedAttribute> attrs_ = param_p.GetAttributes();
                if (attrs_ != null)
                {
                    foreach (IExtendedAttribute attr_ in attrs_.Values)
                    {
                            if (attr_.GetProperty("MenuCode") != null)
                                return false;

                    }
                }
            }
            catch (Exception)
            { // parameter might be tagged Custom in the attributes
                return false;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Entry point for the whole run; listDirByDependency holds path fragments of folders whose
        /// files are left out.
        /// </summary>
        public void UpdatePMFiles(List<string> listDirByDependency)
        {
            // Must be set before loadCfgFiles; a failed load or an unloaded project ends the run
            // without writing any file.
            CfgFile.driveName = driveName;
            if (!CfgFile.loadCfgFiles()) return;
            if (slpLoader == null)
            {
                return;
            }
           
            // Project strings are extracted first, then every model is loaded with this object as
            // handler, which feeds dictionary translations into the project through accepts.
            slpLoader.extractSisulizerStrings();
            extractDicoDriveStrings();
            List<string> fileList = new List<string>();

            logger.Log("Grabbing model files");

            // Candidates are all XML files under dtmRootDir\data that FileExclusion does not
            // exclude.
            FileGrabber modelGrabber = new FileGrabber(Path.Combine(dtmRootDir, "data"), "*.xml", logger);
            modelGrabber.FileExclusion = (delegate(string p)
                  {
                      return FileExclusion.excludeFile(p);
                  });
            fileList.AddRange(modelGrabber.grabFiles());
            
            // Recherche les fichiers par dependance entre dossier

            fileList = fileList.FindAll(delegate(string filePath)
            {
                // Keeps only files that parse as XML and contain a Model element.
                return fileDocument(filePath);
            });

            foreach (string line in fileList)
            {
                // Paths containing any of these three substrings are skipped.
                if (line.Contains("4slp") || line.Contains("_10")|| line.Contains("_20"))
                    continue;

                bool findtheResult=false;
                // Plain substring test: a file is skipped when its path contains any entry of
                // listDirByDependency anywhere.
                foreach (string dependDrive in listDirByDependency)
                {
                    if (line.Contains(dependDrive))
                    {
                        findtheResult = true;
                    }
                }

                if (findtheResult)
                {
                        continue;
                }

                // The file is reloaded for every language, so each output starts from the
                // untranslated source and not from the previous language's result.
                foreach (int i in DriveDictionary.LangName2LCID.Values)
                {
                    try
                    {
                        XmlDocument Document = new XmlDocument();
                        Document.Load(line);
             
                        bool save = false;
                        // The output name cuts the path at its first .xml and appends the language
                        // id: C:\dtm\data\model.xml with 1036 gives C:\dtm\data\model_1036.xml.
                        string newName = line.Substring(0, line.IndexOf(".xml")) + "_" + i + ".xml";

                        // Template translation runs without a model id, and its result is saved at
                        // once when anything changed.
                        save |= TranslationByTemplate(Document, i,null);
                        if (save) Document.Save(newName);

                        // The enumeration and menu passes need the root Model id; they edit the
                        // same document, so a second save rewrites the file with all edits.
                        XmlNode nodeModel = Document.SelectSingleNode("/Model");
                        bool save2 = false;
                        if (nodeModel != null)
                        {
                            string model = nodeModel.Attributes["id"].Value;
                            save2 |= TranslationOfEnumerate(Document, i, model);
                            save2 |= TranslationOfMenuMonitoring(Document, i, model);

                            if (save2) Document.Save(newName);

                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure affects only this file and language, and the loops go on.
                        logger.Log("Error processing " + line + " for lcid " + i + ": " + ex);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the defaultValue of each Attribute child of a top-level group with the
        /// LongLabel of the menu code found in that attribute's MenuCode property, creating
        /// defaultValue when it is absent. Groups without an id-like attribute value are skipped,
        /// and model is not used.
        /// </summary>
        private bool TranslationOfMenuMonitoring(XmlDocument document, int lcid, string model)
        {
            bool changed = false;

            XmlNodeList Groups = document.SelectNodes("/Model/Groups/Group");
            if (Groups != null)
            {
                foreach (XmlNode Group in Groups)
                {
                    // FindNodeId returns the attribute's name, not its value, so the value is read
                    // in a second step.
                    string ID = FindNodeId(Group);
                    string Value = "";
                    if (ID != "")
                    {
                        Value = Group.Attributes[ID].Value;
                    }

                    if (Value != "" && Group.ChildNodes.Count>0)
                    {
                        foreach(XmlNode T in Group.ChildNodes)
                        {

                            if (T.Name == "Attribute")
                            {
                                string newLabel = "";
                                // The first child whose id-like attribute value is MenuCode
                                // supplies the code through its defaultValue.
                                foreach(XmlNode P in T.ChildNodes)
                                {
                                        string _id = FindNodeId(P);
                                        if (P.Attributes!=null && P.Attributes[_id].Value == "MenuCode")
                                        {
                                            newLabel =FindTranslationMenu(P.Attributes["defaultValue"].Value, lcid);
                                            break;
                                        }
                                }

                                // An empty result means there is no translation for this language,
                                // so the existing defaultValue is kept.
                                if (newLabel != "")
                                {
                                    changed = true;
                                    if (T.Attributes["defaultValue"] != null)
                                    {
                                        T.Attributes["defaultValue"].Value = newLabel;
                                    }
                                    else
                                    {
                                        XmlAttribute node = document.CreateAttribute("defaultValue");
                                        node.Value = newLabel;
                                        T.Attributes.Append(node);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Fills each enumeration value's label attribute for the language and creates the
        /// attribute if it is missing. A comment child has no attributes, so it is skipped.
        /// </summary>
        private bool TranslationOfEnumerate(XmlDocument document, int lcid, string model)
        {
            bool changed = false;

            XmlNodeList Enumerates = document.SelectNodes("/Model/DataTypes/EnumDataType");
            if (Enumerates != null)
            {
                foreach (XmlNode Enumerate in Enumerates)
                {
                    // The enum type id and each value's id are the lookup keys; FindTranslation
                    // supplies the fallback chain.
                    string Id = Enumerate.Attributes["id"].Value;

                    if (Enumerate.ChildNodes.Count > 0)
                    {
                        foreach (XmlNode T in Enumerate.ChildNodes)
                        {
                            if (T.Attributes == null)
                                continue;
                            string attId = T.Attributes["id"].Value;
                            string label = FindTranslation(model, Id, attId, lcid);
                            // Only a non-empty translation marks the document as changed.
                            if (label != "")
                            {
                                changed = true;
                                if (T.Attributes["label"] == null)
                                {
                                    XmlAttribute node = document.CreateAttribute("label");
                                    node.Value = label;
                                    T.Attributes.Append(node);
                                }
                                else
                                {
                                    T.Attributes["label"].Value = label;
                                }
                            }
                        }
                    }
                }
            }
            return changed;
        }

        /// <summary>
        /// Reads the LongLabel of a menu code for one language and records the hit or miss in
        /// StatTrad; a miss returns the empty string.
        /// </summary>
        private string FindTranslationMenu(string code, int lcid)
        {
            Translations translations = driveDictionary.findMenuTranslations(null, code);

            if (translations != null && translations.ContainsKeys("LongLabel", lcid))
            {
                StatTrad.AddLabelTranslateAltitrad(code, translations["LongLabel", lcid]);
                return translations["LongLabel", lcid];
            }

            StatTrad.AddLabelNotTranslateAltitrad(code, lcid.ToString());

            return string.Empty;
        }

        /// <summary>
        /// Tries five sources in order and returns the first non-empty one, or the empty string:
        /// the dictionary by parameter or bit field, the dictionary's enum ShortLabel, the project
        /// under the model's PRM key, then under its TYP key, and finally a key without the model
        /// prefix.
        /// </summary>
        private string FindTranslation(string model, string Id, string attId, int lcid)
        {
            Translations translations = driveDictionary.findParamOrBitFieldTranslations(null, Id, attId);

            if (translations != null && translations.ContainsKeys(attId, lcid))
            {
                StatTrad.AddLabelTranslateAltitrad(attId, translations[attId, lcid]);
                return translations[attId, lcid];
            }
            
            // The test is Contains, not StartsWith, but the first five characters are cut off:
            // Enum_Speed gives Speed.
            if (Id.Contains("Enum_"))
            {
                string parentId = Id.Substring(5, Id.Length - 5);
                translations = driveDictionary.findEnumTranslations(parentId, attId);
                if (translations != null && translations.ContainsKeys("ShortLabel", lcid))
                {
                    StatTrad.AddLabelTranslateAltitrad(attId, translations["ShortLabel", lcid]);
                    return translations["ShortLabel", lcid];
                }
            }

            // Model M, Id P and attId LongLabel give the key MDL#M|PRM#P|ATB#LongLabel.
            string sisuKey = "MDL#" + model + "|PRM#" + Id + "|ATB#" + attId;
            string translate = slpLoader.getTranslation(sisuKey, lcid);
            if (translate != "")
            {
                StatTrad.AddLabelTranslateSisulizer(attId, translate);
            }
           

            if (translate == "")
            {
                // Same key with TYP# in place of PRM#.
                sisuKey = "MDL#" + model + "|TYP#" + Id + "|ATB#" + attId;
                translate = slpLoader.getTranslation(sisuKey, lcid);
                if (translate == "")
                    translate = FindTranslationContain(Id, attId, lcid);
                else
                {
                    StatTrad.AddLabelTranslateSisulizer(attId, translate);
                }
            }


            return translate;
        }


        /// <summary>
        /// Looks up the project key #Id|ATB#attId, such as #ACC|ATB#LongLabel for Id ACC, and
        /// records the hit or miss; template and relevance translations use only this lookup.
        /// </summary>
        private string FindTranslationContain(string Id, string attId, int lcid)
        {
            string sisuKey = "#" + Id + "|ATB#" + attId;
            string translate = slpLoader.getTranslation(sisuKey, lcid);
            if (translate != "")
            {
                StatTrad.AddLabelTranslateSisulizer(attId, translate);
            }
            else
            {
                StatTrad.AddLabelNotTranslateSisulizer(Id + " : " + attId, lcid.ToString());
            }
            return translate;

        }

        /// <summary>
        /// Rebuilds the shared attribute and template lists for this document, then translates
        /// parameters, groups and configurations in that order. Any exception stops the remaining
        /// passes and is swallowed, and the method returns whatever was flagged before it.
        /// </summary>
        private bool TranslationByTemplate(XmlDocument document, int lcid, string model)
        {
            bool changed = false;

            attributeLocalizable.Clear();
            templates.Clear();

            try
            {
                // Order matters: BuildTemplateList keeps only attributes already in
                // attributeLocalizable.
                BuildAttributeList(document);
                BuildTemplateList(document);

                // The // prefix selects at any depth, so nested Parameters lists are included too.
                XmlNodeList Parameters = document.SelectNodes("//Parameters/Parameter");
                if (Parameters != null)
                {
                    changed |= TranslateAttribute(document, Parameters, lcid);
                }

                Parameters = document.SelectNodes("//Groups/Group");
                if (Parameters != null)
                {
                    changed |= TranslateAttribute(document, Parameters, lcid);
                }

                Parameters = document.SelectNodes("//Configurations/Configuration");
                if (Parameters != null)
                {
                    changed |= TranslateAttribute(document, Parameters, lcid);
                }
            }
            catch (Exception)
            {
                
            }
            return changed;
        }

            /// <summary>
            /// For each node, first fills the attributes its template declares, adding missing
            /// Attribute children. It then fills every child whose attributeId is localizable. For
            /// children carrying parameterId, it fills their own Attribute children, looked up
            /// under that parameter id.
            /// </summary>
            private bool TranslateAttribute(XmlDocument document, XmlNodeList list, int lcid)
        {
            bool changed = false;
            string ID = "";
            foreach (XmlNode XmlNode in list)
            {
                bool templateId = true;
                // Nodes without an id-like attribute are skipped; ID then switches from the
                // attribute's name to its value, which is the lookup key.
                ID = FindNodeId(XmlNode);

                if (string.IsNullOrEmpty(ID))
                    continue;

                ID = XmlNode.Attributes[ID].Value;
                if (XmlNode.Attributes["templateId"] != null)
                {
                    string templateName = XmlNode.Attributes["templateId"].Value;
                    // Only the first template with a matching name is used.
                    foreach (PMTemplate template in templates)
                    {
                        if (template.name == templateName)
                        {
                            foreach (PMAttribute templateAttr in template.Attributes)
                            {
                                bool change = false;
                                // The first child whose attributeId matches the template attribute
                                // is updated; change records the match even when no translation is
                                // found, so no duplicate child is added.
                                foreach (XmlNode AttributeOfParam in XmlNode.ChildNodes)
                                {
                                    if (AttributeOfParam.Attributes != null
                                        && AttributeOfParam.Attributes["attributeId"] != null
                                        && templateAttr.name == AttributeOfParam.Attributes["attributeId"].Value)
                                    {
                                        string label = FindTranslationContain(ID, templateAttr.name, lcid);
                                        if (label != "")
                                        {
                                            if (AttributeOfParam.Attributes["defaultValue"] != null)
                                            {
                                                AttributeOfParam.Attributes["defaultValue"].Value = label;
                                            }
                                            else
                                            {
                                                XmlAttribute node = document.CreateAttribute("defaultValue");
                                                node.Value = label;
                                                AttributeOfParam.Attributes.Append(node);
                                            }
                                            changed = true;
                                        }
                                        change = true;
                                        break;
                                    }
                                }
                                // With no matching child, an Attribute element carrying
                                // attributeId and the translation as defaultValue is appended, but
                                // only when a translation exists.
                                if (change == false)
                                {
                                    string label = FindTranslationContain(ID, templateAttr.name, lcid);
                                    if (label != "")
                                    {
                                        XmlNode element = document.CreateNode(XmlNodeType.Element,"Attribute",null);
                                        XmlAttribute node = document.CreateAttribute("attributeId");
                                        node.Value = templateAttr.name;
                                        element.Attributes.Append(node);

                                        node = document.CreateAttribute("defaultValue");
                                        node.Value = label;
                                        element.Attributes.Append(node);
                                        XmlNode.AppendChild(element);
                                        changed = true;
                                    }
                                }
                            }
                            break;
                        }
                    }
                }
                // Second pass over all children; children already handled through the template are
                // looked up again when their attributeId is also in attributeLocalizable.
                foreach (XmlNode AttributeOfParam in XmlNode.ChildNodes)
                {
                    if (AttributeOfParam.Attributes != null 
                        && AttributeOfParam.Attributes["attributeId"] != null)
                    {
                        foreach (PMAttribute attr in attributeLocalizable)
                        {
                            if (attr.name == AttributeOfParam.Attributes["attributeId"].Value)
                            {
                                //le Attribut est traduisible , qu'il soit traduisible ou non , on met a jour sa valeur par defaut a chaque fois.
                                if (IsLocalizable(AttributeOfParam))
                                    templateId = true;

                                if (templateId == true && ID != "")
                                {
                                    string label = FindTranslationContain(ID, attr.name, lcid);
                                    if (label != "")
                                    {
                                        if (AttributeOfParam.Attributes["defaultValue"] != null)
                                        {
                                            AttributeOfParam.Attributes["defaultValue"].Value = label;
                                        }
                                        else
                                        {
                                            XmlAttribute node = document.CreateAttribute("defaultValue");
                                            node.Value = label;
                                            AttributeOfParam.Attributes.Append(node);
                                        }
                                    }
                                }
                                changed = true;
                                break;
                            }
                        }
                    }
                    else if(AttributeOfParam.Attributes != null 
                        && AttributeOfParam.Attributes["parameterId"] != null)
                    {
                        // A child with parameterId refers to another parameter, so its nested
                        // attributes are translated under that parameter's id and not the node's.
                        foreach(XmlNode RelevanceAttribute in AttributeOfParam.ChildNodes)
                        {
                            if (RelevanceAttribute.Attributes != null
                                && RelevanceAttribute.Attributes["attributeId"] != null)
                            {
                                foreach (PMAttribute relAttr in attributeLocalizable)
                                {
                                    if(relAttr.name == RelevanceAttribute.Attributes["attributeId"].Value)
                                    {
                                        // An empty parameterId skips the lookup.
                                        if (AttributeOfParam.Attributes["parameterId"].Value != "")
                                        {
                                            string label = FindTranslationContain(AttributeOfParam.Attributes["parameterId"].Value, relAttr.name, lcid);
                                            if (label != "")
                                            {
                                                if (RelevanceAttribute.Attributes["defaultValue"] != null)
                                                {
                                                    RelevanceAttribute.Attributes["defaultValue"].Value = label;
                                                }
                                                else
                                                {
                                                    XmlAttribute node = document.CreateAttribute("defaultValue");
                                                    node.Value = label;
                                                    RelevanceAttribute.Attributes.Append(node);
                                                }
                                            }
                                        }
                                        changed = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return changed;
        }


        /*
         * Build the list of templates
         */
        private void BuildTemplateList(XmlDocument document)
        {
            // Each Template element becomes a PMTemplate named by the value of its id-like
            // attribute.
            XmlNodeList Attributes = document.SelectNodes("//Template");
            if (Attributes != null)
            {
                string ID = "";
                foreach (XmlNode XmlNode in Attributes)
                {
                    ID = FindNodeId(XmlNode);
                    ID = XmlNode.Attributes[ID].Value;
                    PMTemplate template = new PMTemplate(ID);
                    // A base template named by templateId is attached only when it appears earlier
                    // in the document, since only templates already added are searched.
                    if (XmlNode.Attributes["templateId"] != null)
                    {
                        string templateName = XmlNode.Attributes["templateId"].Value;
                        foreach (PMTemplate t in templates)
                        {
                            if (t.name == templateName)
                            {
                                template.AddTemplate(t);
                                break;
                            }
                        }
                    }
                    if (ID != "")
                    {
                        foreach (XmlNode AttributeOfParam in XmlNode.ChildNodes)
                        {
                            ID = FindNodeId(AttributeOfParam);
                            if (ID != "")
                            {
                                // Only attributes declared localizable are kept, each with the
                                // IsLocalizable flag read from the template's own child.
                                foreach (PMAttribute attr in attributeLocalizable)
                                {
                                    if (attr.name == AttributeOfParam.Attributes[ID].Value)
                                    {
                                        PMAttribute thea = new PMAttribute(attr.name, IsLocalizable(AttributeOfParam));
                                        template.AddAttribute(thea);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // A template is added even when it has no id or no attributes.
                    templates.Add(template);
                }
            }
        }

        /*
         * Build the list of translatables attributes
         */

        private void BuildAttributeList(XmlDocument document)
        {
            XmlNodeList Attributes = null;
            XmlNode Attribut = document.SelectSingleNode("//Attributes");
            if (Attribut != null)
            {
                // The // prefix searches from the document root, so Attribute elements under every
                // Attributes element are collected, not only those under the first one.
                Attributes = Attribut.SelectNodes("//Attributes/Attribute");
                if (Attributes != null)
                {
                    string Name = "";
                    string ID = "";
                    foreach (XmlNode XmlNode in Attributes)
                    {
                        ID = FindNodeId(XmlNode);
                        if (ID != "")
                        {
                            Name = XmlNode.Attributes[ID].Value;
                            // Only attributes flagged IsLocalizable true are recorded.
                            if (IsLocalizable(XmlNode))
                            {
                                attributeLocalizable.Add(new PMAttribute(Name, true));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name of the first attribute whose lowercased name contains id, such as id,
        /// attributeId or templateId, so attribute order decides which one wins. Comment nodes and
        /// elements without such an attribute give the empty string.
        /// </summary>
        private string FindNodeId(XmlNode XmlNode)
        {
            string ID = "";
            if (XmlNode.NodeType == XmlNodeType.Comment)
                return string.Empty;
            foreach (XmlNode node in XmlNode.Attributes)
            {
                if (node.Name.ToLower().Contains("id"))
                {
                    ID = node.Name;
                    break;
                }
            }
            return ID;
        }

        /// <summary>
        /// True when a Property child whose id-like attribute has the value IsLocalizable carries
        /// defaultValue true in any letter case.
        /// </summary>
        public bool IsLocalizable(XmlNode node)
        {
            foreach (XmlNode nodeproperty in node.ChildNodes)
            {
                if (nodeproperty.Name == "Property")
                {
                    string ID = FindNodeId(nodeproperty);
                    if (nodeproperty.Attributes[ID].Value == "IsLocalizable" && nodeproperty.Attributes["defaultValue"].Value.ToLower() == "true")
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when the file loads as XML and has at least one Model element anywhere, and
        /// false on load errors. The result is logged for every file.
        /// </summary>
        public  bool fileDocument(String filePath)
        {
            bool findxmlTags = false;
            try
            {
                XmlDocument XmlDoc = new XmlDocument();
                XmlDoc.Load(filePath);
                findxmlTags = XmlDoc.GetElementsByTagName("Model").Count>0;
            }
            catch (Exception)
            {
                findxmlTags = false;
            }
            logger.Log("Model " + findxmlTags + " for " + filePath);
            return findxmlTags;
        }

        /// <summary>
        /// Loads every model under dtmRootDir\data with a PMLoader given this object as handler. An
        /// exception stops the loop for all remaining files and is shown in a message box.
        /// </summary>
        private void extractDicoDriveStrings()
        {
            // For default value
            PMLoader loader = new PMLoader(this, ConsoleLog.INSTANCE);

            FileGrabber modelGrabber = new FileGrabber(Path.Combine(dtmRootDir, "data"), "*.xml", logger);
            modelGrabber.FileExclusion = (delegate(string p)
                  {
                      return FileExclusion.excludeFile(p);
                  });
try
{
            foreach (string file in modelGrabber.grabFiles())
            {
                        loader.loadModel(file);
            }
           }
catch (Exception e)
{
    System.Windows.Forms.MessageBox.Show(e.ToString(),"error");
}
        }

        /// <summary>
        /// Takes the sixth |-separated segment of the path and returns its third .-separated part:
        /// the segment GRP#Monitoring.TVMonitoring.X gives X.
        /// </summary>
        private static String extractParamNameFromMonitoringGroup(String groupName_p)
        {
            // Family Monitoring
            groupName_p = groupName_p.Split('|')[5];

            // the Param 
            groupName_p = groupName_p.Split('.')[2];
            return groupName_p;
        }
    }
}

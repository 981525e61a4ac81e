/*
 * Keeps one current language in a translations attribute and loads per-language dependency rule
 * files into the dependencies engine as the models they target appear. AddTranslationsFromFiles
 * parses file names into a language, provider and model map, subscribes to the ModelLoaded event
 * of each parameters-manager provider the kernel lists, and loads the rules whose models already
 * exist; OnModelLoaded loads the others as their models arrive. SetCurrentLanguage picks the
 * closest supported culture, unloads the old language's rule groups, loads the new ones, then
 * updates the attribute and the culture. Nothing is loaded until Activate sets isStarted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using DependenciesEngine;

using GUIManager.Architecture;
using ArchitectureLayer.Languages;

namespace CommonDomain.LanguagesManager
{
    internal struct PendingTranslation
    {
        public string ownerId;
        public string rules;
        public Boolean isBuffer;
        public int langId;

        public PendingTranslation(string ownerId, string rules, Boolean isBuffer, int langId)
        {
            this.isBuffer = isBuffer;
            this.ownerId = ownerId;
            this.langId = langId;
            this.rules = rules;
        }
    }

    /// <summary>
    /// One rule file for one model; isLoaded records whether it is loaded for the current language,
    /// so ApplyTranslations and OnModelLoaded never load it twice, and a language switch resets it
    /// to false so a later switch back loads it again.
    /// </summary>
    internal class Rule {
        public string fileName;
        public string modelName;
        public bool isLoaded;

        public Rule(string fileName, string modelName) {
            this.fileName = fileName;
            this.modelName = modelName;
            this.isLoaded = false;
        }
    }

    public class LanguagesManager : FunctionalPort, ILanguagesManager, IAccessible
    {       

        private bool isStarted = false;

        private readonly Dictionary<int, int> supportedLanguages;
        /// <summary>
        /// Translations attribute holding the current language as an LCID string; it is both the
        /// persisted setting and the old language that ApplyTranslations compares against before
        /// unloading.
        /// </summary>
        private IAttribute currentLanguage;

        private IDependenciesEngine dependenciesEngine;

        private IGUICulturePort guiCulturePort;

        private bool isPaused;
        /// <summary>
        /// While isPaused is set, SetCurrentLanguage only stores its argument here, so the last
        /// request made during the pause wins.
        /// </summary>
        private int pendingLanguageChange;

        IKernel kernel;
        
        // Provider information used to load rules
        int iterNumberOfPendingTranslations;
        Dictionary<int, PendingTranslation> pendingTranslations = new Dictionary<int, PendingTranslation>();
        Dictionary<string, IParametersManagerPort> parameterManagerPortMap;
        /// <summary>
        /// Rules keyed by language id string (a file name's first four characters), then provider
        /// id, then model name; each model keeps at most one Rule, the first one stored.
        /// </summary>
        Dictionary<string, Dictionary<string, Dictionary<string, Rule>>> dependenciesFilesByLangByProviderByModel;

        private const string CURRENT_CULTURE_ATT_PATH = "MDL#LanguagesConfig|CFG#config|PRM#currentCulture|ATB#val";

        public LanguagesManager(IArchitectureElement portOwner, IKernel kernel)
            : base(portOwner)
        {
            this.supportedLanguages = new Dictionary<int, int>();
            this.kernel = kernel;
            this.isPaused = false;
            this.iterNumberOfPendingTranslations = 0;
            this.parameterManagerPortMap = new Dictionary<string, IParametersManagerPort>();
            this.dependenciesFilesByLangByProviderByModel = new Dictionary<string, Dictionary<string, Dictionary<string, Rule>>>();
        }

        public void Initialize(IParametersManagerPort translationsPm, 
            IDependenciesEngine dependenciesEngine, string currentLanguageId,
            IGUICulturePort guiCulturePort)
        {
            this.dependenciesEngine = dependenciesEngine;
            
            this.guiCulturePort = guiCulturePort;

            // When a saved id is given it overwrites the attribute's value; the resulting value
            // must parse as an integer, or Int32.Parse throws.
            this.currentLanguage = translationsPm.GetAttribute(CURRENT_CULTURE_ATT_PATH);
            if (currentLanguageId != null) {
                currentLanguage.ChangeFromString(this, currentLanguageId);
            }

            // Initialize is meant to run once per instance: a second call would throw here,
            // because Add rejects a key that is already present.
            this.supportedLanguages.Add(Int32.Parse(currentLanguage.AsString()), 1);
        }            

        /// <summary>
        /// Loads the rule of a model that appears after translations were applied, only when
        /// started, when the current language has a rule for this provider and this model, and when
        /// that rule isn't loaded yet. Example: current language '1033', provider P loads model M
        /// with an unloaded rule, so its file is loaded and marked loaded.
        /// </summary>
        void OnModelLoaded(IParametersManagerPort sender, IModel loadedModel) {
            
            string languageId = currentLanguage.AsString();
            if (languageId != null && languageId != "" 
                && dependenciesFilesByLangByProviderByModel.ContainsKey(languageId)
               && dependenciesFilesByLangByProviderByModel[languageId].ContainsKey(sender.PMId)
               && dependenciesFilesByLangByProviderByModel[languageId][sender.PMId].ContainsKey(loadedModel.Id) 
                && isStarted 
                && !dependenciesFilesByLangByProviderByModel[languageId][sender.PMId][loadedModel.Id].isLoaded) {
                string fileName = dependenciesFilesByLangByProviderByModel[languageId][sender.PMId][loadedModel.Id].fileName;
                dependenciesEngine.LoadDependenciesFile(fileName, true);
                dependenciesFilesByLangByProviderByModel[languageId][sender.PMId][loadedModel.Id].isLoaded = true;
            }
        }


        public void Pause(bool newState) {

            // Pausing clears isStarted; Pause(false) does not set it again, only Activate does, so
            // rule loading stays off after a resume until Activate is called.
            if ( newState == true ) {
                this.isStarted = false;
            }

            if (isPaused && !newState) {
                SetCurrentLanguage(this.pendingLanguageChange);
            }
            isPaused = newState;                                    
     
        }

        /// <summary>
        /// Rule maps are kept; provider subscriptions, the references and the
        /// supported-language set are dropped.
        /// </summary>
        protected override void DoRelease()
        {            
            foreach (IParametersManagerPort port in parameterManagerPortMap.Values) {
                // Removing with a new delegate instance still unsubscribes, because delegate
                // removal matches by target and method.
                port.ModelLoaded -= new ModelLoadedHandler(OnModelLoaded);
            }
            parameterManagerPortMap.Clear();
            currentLanguage = null;
            dependenciesEngine = null;
            currentLanguage = null;
            this.supportedLanguages.Clear();
        }

        public IEnumerable<int> GetSupportedLanguages()
        {
            return ReadSupportedLangFromDB();
        }


        /// <summary>
        /// Takes the last segment of each key, split on '/' or '\\', as an LCID and skips keys
        /// whose last segment isn't an integer. Example: 'Languages/1036' gives 1036.
        /// </summary>
        private IList<int> ReadSupportedLangFromDB() {
            List<string> keys = this.kernel.GetPS3DBSubPropertiesKeys("Languages");
            List<int> localId = new List<int>();
            foreach (string id in keys) {
                string[] items = id.Split(new char[] {'/', '\\'}, StringSplitOptions.RemoveEmptyEntries);
                string input = items[items.Length - 1];
                int langId;
                bool isParsed = Int32.TryParse(input, out langId);
                if ( isParsed ) {
                    localId.Add(langId);
                }
            }
            return localId;
        }

        /// <summary>
        /// These subscriptions are what let OnModelLoaded load rules for models that providers load
        /// later.
        /// </summary>
        private void RefreshParameterManagerPortMap() {
            IEnumerable<ParametersManager.Architecture.ParametersManagerBrick> parameterManagerBricks = kernel.ElementsProvider.GetElements<ParametersManager.Architecture.ParametersManagerBrick>();
            foreach (ParametersManager.Architecture.ParametersManagerBrick parameterManagerBrick in parameterManagerBricks) {
                // Subscribes each provider once; RemoveTranslation unsubscribes and clears this map,
                // so a refresh after that subscribes ModelLoaded again on providers still present.
                if ( !parameterManagerPortMap.ContainsKey(parameterManagerBrick.parameterManagerPort.PMId) ) {
                    parameterManagerPortMap.Add(parameterManagerBrick.parameterManagerPort.PMId, parameterManagerBrick.parameterManagerPort);
                    parameterManagerBrick.parameterManagerPort.ModelLoaded += new ModelLoadedHandler(OnModelLoaded);
                }
            }
        }

        public void SetCurrentLanguage(int languageId)
        {
            if (!isPaused)
            {                                     
                bool languageFound;                
                languageId = GetSupportedLanguageToUse(languageId, out languageFound);

                this.guiCulturePort.SupendUI();

                // This must run before the attribute changes: ApplyTranslations reads the
                // attribute as the old language whose rule groups it unloads.
                ApplyTranslations(languageId.ToString(CultureInfo.InvariantCulture));

                currentLanguage.ChangeFromString(Owner, languageId.ToString(CultureInfo.InvariantCulture));
                
                CultureInfo cultureInfo = CultureInfo.GetCultureInfo(languageId);
                
                // The GUI culture changes only when a supported match was found; the services
                // culture changes even for the fallback.
                if ( languageFound ) {
                    this.guiCulturePort.ChangeUICulture(cultureInfo);                    
                }

                this.kernel.ServicesManager.ChangeUICulture(cultureInfo);

                this.guiCulturePort.ResumeUI();
            }
            else {
                pendingLanguageChange = languageId;
            }
        }

        /// <summary>
        /// Scans the kernel's languages in their listed order and takes the first that equals the
        /// requested culture, has it as parent, or shares its parent. Without a match it falls back
        /// to LCID 1033 if listed, else LCID 9, and reports languageFound as false. An LCID that
        /// .NET doesn't know makes CultureInfo.GetCultureInfo throw.
        /// </summary>
        private int GetSupportedLanguageToUse(int newLanguageId, out bool languageFound) {
            int targetId = 1033;            
            IList<int> supportedLanguages = new List<int>(GetSupportedLanguages());

            CultureInfo newCulture = CultureInfo.GetCultureInfo(newLanguageId);
            languageFound = false;
            foreach (int imgLanguageId in supportedLanguages) {

                CultureInfo imgCulture = CultureInfo.GetCultureInfo(imgLanguageId);
                if (imgCulture.LCID == newCulture.LCID || imgCulture.Parent.LCID == newCulture.LCID) {
                    targetId = imgCulture.LCID;
                    languageFound = true;
                    break;
                } else
                    if (imgCulture.Parent.LCID == newCulture.Parent.LCID) {
                        targetId = imgCulture.LCID;
                        languageFound = true;
                        break;
                    }
            }

            if (!languageFound) {
                if (supportedLanguages.Contains(1033)) {
                    targetId = 1033;
                } else {
                    targetId = 9;
                }
            }

            return targetId;
        }        

        private int GetNewPendingId() {
            // Post-increment, so successive calls return 0, 1, 2 and so on.
            return iterNumberOfPendingTranslations++;
        }

        public void AddTranslationsFromFiles(string ownerId, string[] rulesPath)
        {  
            string MODEL_SEPARATOR = "#MDL";
            if (rulesPath != null)
            {
                foreach (string path in rulesPath)
                {
                    
                    string fileName = Path.GetFileNameWithoutExtension(path);

                    // File names are laid out as a four-digit language id, one separator
                    // character, the provider id, '#MDL', one separator character and the model
                    // name. Example: '1033_A#B#MDL_Model' gives language '1033', provider 'A#B',
                    // model 'Model'.
                    string languageIdStr = fileName.Substring(0, 4);
                    int modelSeparatorIdx = fileName.IndexOf(MODEL_SEPARATOR);
                    int languageId;

                    // Names without '#MDL' after index 0, or whose first four characters aren't an
                    // integer, are skipped.
                    if (modelSeparatorIdx > 0 && Int32.TryParse(languageIdStr, out languageId)) {

                        // In the example '#MDL' sits at index 8, so the provider starts at index 5
                        // with length 8 − 4 − 1 = 3, and the model starts at 8 + 4 + 1 = 13.
                        string providerName = fileName.Substring(5, modelSeparatorIdx - MODEL_SEPARATOR.Length - 1);
                        string dependenciesModelName = fileName.Substring(modelSeparatorIdx + MODEL_SEPARATOR.Length + 1);

                        // A second file for the same language, provider and model is ignored; the
                        // first path stays.
                        StoreRules(languageIdStr, providerName, new Rule(path, dependenciesModelName));
                    }
                }

                // Providers are refreshed before applying, so newly present providers count; rules
                // whose models aren't loaded yet wait for OnModelLoaded.
                this.RefreshParameterManagerPortMap();

                ApplyTranslations(currentLanguage.AsString());
            }
        }

        private void StoreRules(string languageId, string provider, Rule rule) {
            if (!dependenciesFilesByLangByProviderByModel.ContainsKey(languageId)) {
                dependenciesFilesByLangByProviderByModel.Add(languageId, new Dictionary<string, Dictionary<string, Rule>>());
            }
            if (!dependenciesFilesByLangByProviderByModel[languageId].ContainsKey(provider)) {
                dependenciesFilesByLangByProviderByModel[languageId].Add(provider, new Dictionary<string, Rule>());
            }
            if ( !dependenciesFilesByLangByProviderByModel[languageId][provider].ContainsKey(rule.modelName) ) {
                dependenciesFilesByLangByProviderByModel[languageId][provider].Add(rule.modelName, rule);
            }
            
        }

        private void ApplyTranslations(string newLanguage) {
            // Does nothing before Activate or when no rule file was stored for newLanguage; in
            // that case the old language's rules also stay loaded.
            if (this.isStarted && 
                dependenciesFilesByLangByProviderByModel.ContainsKey(newLanguage)) {

                this.guiCulturePort.SupendUI();

                // Old rules are unloaded only on an actual change; applying the same language
                // again just loads the rules still marked unloaded.
                if (currentLanguage.AsString() != newLanguage)
                {
                    string oldLanguage = currentLanguage.AsString();
                    
                    if (dependenciesFilesByLangByProviderByModel.ContainsKey(oldLanguage)) {
                        foreach (KeyValuePair<string, Dictionary<string, Rule>> loadedPmId in dependenciesFilesByLangByProviderByModel[oldLanguage]) {
                            // Group id is the old language, '_', and the provider id cut before
                            // its last '#': provider 'A#B' under '1033' gives '1033_A'.
                            string rulesGroupId = oldLanguage + '_' + loadedPmId.Key.Substring(0, loadedPmId.Key.LastIndexOf("#"));
                            this.dependenciesEngine.UnloadDependenciesFromGroup(rulesGroupId);
                            foreach (KeyValuePair<string, Rule> rule in loadedPmId.Value) {
                                rule.Value.isLoaded = false;
                            }
                        }
                    }
                }

                foreach ( KeyValuePair<string, Dictionary<string, Rule>> rulesOfPm in dependenciesFilesByLangByProviderByModel[newLanguage] ) {
                    foreach ( KeyValuePair<string, Rule> rule in rulesOfPm.Value ) {
                        // A rule loads only if its provider is subscribed, it isn't loaded yet and
                        // the provider already holds its model; otherwise OnModelLoaded loads it
                        // when the model arrives.
                        if ( parameterManagerPortMap.ContainsKey(rulesOfPm.Key) && !rule.Value.isLoaded && parameterManagerPortMap[rulesOfPm.Key].GetModel( rule.Value.modelName) != null ) {                                                    
                            this.dependenciesEngine.LoadDependenciesFile(rule.Value.fileName, true);
                            rule.Value.isLoaded = true;
                        }
                    }                    
                }

                this.guiCulturePort.ResumeUI();
            }
        }
        
        public void AddTranslationsFromBuffer(int languageId, string rulesBuffer, string ownerId)
        {
            // Buffer rules are loaded at once and only when started and languageId is the current
            // language; otherwise the buffer is dropped, since nothing here stores it for later.
            if (this.isStarted && this.currentLanguage.AsString() == languageId.ToString())
            {
                this.guiCulturePort.SupendUI();
                this.dependenciesEngine.LoadDependencies(rulesBuffer, true, ownerId);

                this.guiCulturePort.ResumeUI();
            }
        } 
        
        /// <summary>
        /// Unloads one rule group, then rebuilds the subscriptions from scratch; rule maps of
        /// providers no longer present are emptied but keep their key, and rules of the remaining
        /// providers keep their isLoaded flags.
        /// </summary>
        public void RemoveTranslation(string rulesGroupId)
        {
            if (this.dependenciesEngine != null) {                
                this.dependenciesEngine.UnloadDependenciesFromGroup(rulesGroupId);
            }

            foreach (IParametersManagerPort port in parameterManagerPortMap.Values) {
                port.ModelLoaded -= new ModelLoadedHandler(OnModelLoaded);
            }
            parameterManagerPortMap.Clear();
            this.RefreshParameterManagerPortMap();

            foreach (KeyValuePair<string, Dictionary<string, Dictionary<string, Rule>>> rulesOfLangByPm in dependenciesFilesByLangByProviderByModel) {
                foreach ( KeyValuePair<string, Dictionary<string, Rule>> rulesByModelOfPm in rulesOfLangByPm.Value) {
                    if ( !parameterManagerPortMap.ContainsKey(rulesByModelOfPm.Key)) {
                        dependenciesFilesByLangByProviderByModel[rulesOfLangByPm.Key][rulesByModelOfPm.Key].Clear();                        
                    }
                }
            
            }
        }
        
        public string GetCurrentLanguageId()
        {
            return this.currentLanguage.AsString();
        }

        /// <summary>
        /// The only place where isStarted becomes true; it applies the current language's rules,
        /// which no earlier call loads.
        /// </summary>
        public void Activate()
        {
            this.isStarted = true;
            if(this.currentLanguage != null) {
                ApplyTranslations(this.currentLanguage.AsString());
            }
        }

    }
}

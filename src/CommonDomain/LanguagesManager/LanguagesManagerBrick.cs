/*
 * Hosts the languages manager as a brick: it creates the manager when loaded, hands it the three
 * consumed ports, stores the current language id in saved data and forwards each ILanguagesManager
 * call to it. The id read in LoadingData reaches the manager through Initializing, so it only
 * takes effect when LoadingData runs first. Start and Stop map to Pause(false) and Pause(true),
 * while rule loading only begins when Activate is called.
 */
using System.Collections.Generic;
using System.Xml;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;

using ParametersManager.Architecture;
using DependenciesEngine;
using ArchitectureLayer.Architecture.Attributes;

using GUIManager.Architecture;
using ArchitectureLayer.Languages;


namespace CommonDomain.LanguagesManager
{
    public class LanguagesManagerBrick : Brick, ILanguagesManager, IAccessible
    {
        private const string LM_SAVED_DATA_ROOT_NODE = "LanguagesSavedData";
        private const string LM_SAVED_DATA_CURRENT_LANGUAGE = "current";

        private const string TRANSLATION_PM_PORT_ID = "TranslationsPm";
        private const string DEPENDENCIES_ENGINE_PORT_ID = "DependenciesEngine";
        private const string LANGUAGES_MANAGER_PORT_ID = "LanguagesManager";
        private const string GUI_MANAGER_PORT_ID = "GuiManager";

        #region Consumed ports references
        /// <summary>
        /// ParametersManagerPort Consumed Port reference
        /// </summary>        
        [ConsumedPort(TRANSLATION_PM_PORT_ID, InitializationRequired.Yes)]
        public IParametersManagerPort translationPm;

        /// <summary>
        /// DependenciesManagerPort Consumed Port reference
        /// </summary>
        [ConsumedPort(DEPENDENCIES_ENGINE_PORT_ID, InitializationRequired.Yes)]
        public IDependenciesEngine dependenciesEngine;

        /// <summary>
        /// GuiManagerPort Consumed Port reference
        /// </summary>
        [ConsumedPort(GUI_MANAGER_PORT_ID, InitializationRequired.Yes)]
        public IGUICulturePort guiManager;
        #endregion

        #region Provided ports references

        /// <summary>
        /// LanguagesManager Provided Port reference
        /// </summary>
        [ProvidedPort(LANGUAGES_MANAGER_PORT_ID)]        
        public LanguagesManager languagesManager;

        #endregion
        
        /// <summary>
        /// Null until LoadingData runs; a null id leaves the translations attribute's stored value
        /// as the current language.
        /// </summary>
        private string savedLanguageId;

        public LanguagesManagerBrick()
        {
            savedLanguageId = null;
        }

        protected override void Initializing()
        {
            this.languagesManager.Initialize(this.translationPm, this.dependenciesEngine, this.savedLanguageId, this.guiManager);

            this.dependenciesEngine.RegisterAttributeProvider(this.translationPm);
        }

        protected override void LoadingData(XmlElement dataElement)
        {
            // Reads the element that Saving writes: a LanguagesSavedData child carrying the id in
            // its 'current' attribute.
            XmlElement languagesSavedData = dataElement[LM_SAVED_DATA_ROOT_NODE];
            this.savedLanguageId = languagesSavedData.GetAttribute(LM_SAVED_DATA_CURRENT_LANGUAGE);
        }

        protected override void Releasing()
        {
            
        }

        protected override void Saving(XmlElement savedDataElement)
        {
            string currentLanguage = this.languagesManager.GetCurrentLanguageId();

            // The element is created from the owner document because AppendChild rejects nodes
            // that belong to another document.
            XmlElement languagesSavedDataElement = savedDataElement.OwnerDocument.CreateElement(LM_SAVED_DATA_ROOT_NODE);
            languagesSavedDataElement.SetAttribute(LM_SAVED_DATA_CURRENT_LANGUAGE, currentLanguage);

            savedDataElement.AppendChild(languagesSavedDataElement);
        }

        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
        }

        public override void BeforeRelease()
        {
        }

        /// <summary>
        /// Resuming does not restart rule loading: Stop cleared the manager's started flag, and
        /// only Activate sets it again.
        /// </summary>
        public override void Start()
        {
            this.languagesManager.Pause(false);
        }

        public override void Stop()
        {
            this.languagesManager.Pause(true);
        }

        protected override void OnLoadContext(XmlElement elementContext)
        {
        }

        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }

        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            // The manager only exists from here on, so Loading must come before Initializing and
            // before any forwarded call.
            this.languagesManager = new LanguagesManager(this, this.kernel);
        }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        #region ILanguagesManager Members

        public IEnumerable<int> GetSupportedLanguages()
        {
            return this.languagesManager.GetSupportedLanguages();
        }

        public void SetCurrentLanguage(int languageId)
        {
            this.languagesManager.SetCurrentLanguage(languageId);
        }

        public void AddTranslationsFromFiles(string ownerId, string[] rulesPath)
        {
            this.languagesManager.AddTranslationsFromFiles(ownerId, rulesPath);
        }

        public void AddTranslationsFromBuffer(int languageId, string rulesBuffer, string ownerId)
        {
            this.languagesManager.AddTranslationsFromBuffer(languageId, rulesBuffer, ownerId);
        }

        /// <summary>
        /// The owner id is passed on as the id of the rule group to unload.
        /// </summary>
        public void RemoveTranslation(string ownerId)
        {
            this.languagesManager.RemoveTranslation(ownerId);
        }

        public string GetCurrentLanguageId()
        {
            return this.languagesManager.GetCurrentLanguageId();
        }

        public void Activate()
        {
            this.languagesManager.Activate();
        }
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Xml;

using KernelInterfaces.Architecture;

using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Architecture.Constants;
using ArchitectureLayer.Services;
using ArchitectureLayer.HMI;
using ArchitectureLayer.Properties;


namespace ArchitectureLayer.Architecture
{    
    /// <summary>
    /// Base of loaded architecture elements. The expected order is Load, then LoadContext, then
    /// Initialize. PrepareToRelease drops the owner and kernel, so FullId and Kernel are unusable
    /// after it runs.
    /// </summary>
    public abstract class ArchitectureElement : IArchitectureElement, IServiceOwner, IAccessible
	{

        // ------------
        // CONSTANTES 
        // ------------

        public const string _ELEMENT_VERSION_ATTRIBUTE_NAME = "version";
        /// <summary>
        /// Attribute on saved data. When it is missing or empty, CheckDataCompatibility treats it
        /// as 1.0.0.0.
        /// </summary>
        public const string _COMPATIBILITY_VERSION_ATTRIBUTE_NAME = "compatibilityVersion";
        /// <summary>
        /// Message template with %1 for the saved version and %2 for the supported version.
        /// </summary>
        private const string _EXCEPTION_DATA_VERSION_GREATER = "version (" + ConstantMessages._MESSAGE_ARG1 + ") is greater than the  supported version(" + ConstantMessages._MESSAGE_ARG2 + ")";

        internal const string _ELEMENT_NAME_ATTRIBUTE_NAME = "name";
        /// <summary>
        /// Read from the configuration into dataCompatibilityVersion, which is the highest saved
        /// format this element accepts.
        /// </summary>
        internal const string _ELEMENT_COMPAT_VERSION_ATTRIBUTE_NAME = "savedFormatVersion";
        internal const string _ELEMENT_ELEMENT_VERSION_ATTRIBUTE_NAME = "savedElementVersion";
        /// <summary>
        /// Used by Initialize when LoadContext has not supplied a context.
        /// </summary>
        private const string _EXCEPTION_CONTEXT_NOT_SET = "Element (" + ConstantMessages._MESSAGE_ARG1 + ") context not set";
        

        // ---------------
        // ATTRIBUTS  
        // ---------------

		/// <summary>
		/// Attribut version		
		/// </summary>
        protected Version elementVersion = new Version("1.0.0.0");

        /// <summary>
        /// Attribut version (memorisee dans le serialize)		
        /// </summary>
        protected Version savedElementVersion = new Version("1.0.0.0");

        /// <summary>
        /// Attribut compatibility version		
        /// </summary>
        protected Version dataCompatibilityVersion = new Version("1.0.0.0");

        /// <summary>
        /// Attribut compatibility version (memorisee dans le serialize)
        /// </summary>
        protected Version savedCompatibilityVersion = new Version("1.0.0.0");

		/// <summary>
		/// L'id est attribué
		/// </summary>
		protected string id;

        /// <summary>
        /// Le composant possède une liste de convertisseurs
        /// </summary>
        protected SerializationConverterInformationsList converterInformations;

        /// <summary>
        /// Domaine propriétaire de ce composant
        /// </summary>
        protected IArchitectureElementOwner elementOwner;

        /// <summary>
        /// Instance de contrôle du kernel
        /// </summary>
        protected IKernel kernel;

        /// <summary>
        /// Nom du composant (par opposition à son identifiant)
        /// </summary>
        protected string name;

        /// <summary>
        /// Condition pour informer que le composant a déjà été initialisé
        /// </summary>
        protected bool isAlreadyInitialized;

        /// <summary>
        /// Contexte de ce composant
        /// Le contexte est rempli suite à l'appel de LoadContext
        /// </summary>
        protected XmlElement context = null;

        /// <summary>
        /// Le chargement du contexte du composant à été appeléee
        /// </summary>
        protected bool isContextLoaded;

        /// <summary>
        /// Dossier Data utilisé par les éléments 
        /// </summary>
        private string dataFolderRelativePath = ".";
		
        
        // ------------------------
        // METHODES ABSTRAITES
        // ------------------------

		public abstract void BeforeRelease();
		/// <summary>
		/// The abstract members below are the hooks that each concrete element must implement.
		/// </summary>
		public abstract void PrepareToInitialize();
        public abstract void Save(XmlElement parentData);
        public abstract void SetConsumedPort(string consumedPortId, IFunctionalPort functionalPort);
        public abstract void Start();
        public abstract void Stop();
        public abstract void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations);
        public abstract void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList);
        public abstract void NotifyDomainRemoved(string removedRemoteDomainId);

        protected abstract void OnLoad(XmlDocument architectureElementConfiguration);
        protected abstract void OnInitialize();
        protected abstract void OnLoadData(XmlElement elementSavedData);
        protected abstract void OnLoadContext(XmlElement elementContext);
        protected abstract void OnPrepareToRelease();        

		#region IArchitectureElement Members
		
        /// <summary>
        /// Propriété Id en lecture/écriture
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Built as owner FullId + "#" + id. For example, an owner "D1" and id "E2" give "D1#E2".
        /// This throws once PrepareToRelease has cleared the owner.
        /// </summary>
        public string FullId
        {
            get
            {
                return elementOwner.FullId + "#" + id;
            }
        }

        public Version ElementVersion
        {
            get
            {
                return elementVersion;
            }
        }

        public Version SavedElementVersion
        {
            get
            {
                return savedElementVersion;
            }
        }
        public Version DataCompatibilityVersion
        {
            get
            {
                return dataCompatibilityVersion;
            }
        }
        public Version SavedCompatibilityVersion
        {
            get
            {
                return savedCompatibilityVersion;
            }
        }

        public IArchitectureElementOwner ArchitectureOwner
        {
            get
            {
                return elementOwner;
            }
        }

        public string DataFolderRelativePath
        {
            get
            {
                return dataFolderRelativePath;
            }
        }

        public IKernel Kernel
        {
            get
            {
                return kernel;
            }
        }

        /// <summary>
        /// Charge les paramètres de l'élément
        /// </summary>
        /// <param name="architectureElementOwner">
        /// Elément parent du présent élément.
        /// </param>
        /// <param name="kernelInstance">
        /// Instance de contrôle du kernel.
        /// </param>
        /// <param name="architectureElementId">
        /// Identifiant de l'élément d'architecture.
        /// </param>
        /// <param name="architectureElementConfiguration">
        /// Document de configuration de l'élément.
        /// </param>
        /// <param name="dtFolderRelativePath">
        /// Chemin relatif (ou absolu) du dossier de persistance de l'élément.
        /// </param>
        public void Load(IArchitectureElementOwner architectureElementOwner, IKernel kernelInstance, string architectureElementId, XmlDocument architectureElementConfiguration, string dtFolderRelativePath)
		{
			// On informe l'objet de son domaine
			id = architectureElementId;
			elementOwner = architectureElementOwner;
			kernel = kernelInstance;
            dataFolderRelativePath = dtFolderRelativePath;
            // The converters without an end version end at the element's format version, so it is read first.
            LoadElementInformations(architectureElementConfiguration.DocumentElement);
            LoadConverterInformations(architectureElementConfiguration.DocumentElement);
            // The subclass hook runs last, after the ids, the owner and the versions are in place.
            OnLoad(architectureElementConfiguration);
		}


        public virtual bool CheckDataCompatibility(XmlElement dataToCheck)
		{
			bool isDataCompatible = true;

            // Assignation des valeurs de DataVersion au composant
            string versionAttribute = XmlUtils.GetSafeAttribute(dataToCheck, ArchitectureElement._ELEMENT_VERSION_ATTRIBUTE_NAME);
            // new Version throws when the attribute is not a valid version string.
            savedElementVersion = new Version(versionAttribute);
            string compatibilityVersionAttribute = dataToCheck.GetAttribute(ArchitectureElement._COMPATIBILITY_VERSION_ATTRIBUTE_NAME);
            // Older data without the attribute is treated as format 1.0.0.0.
            compatibilityVersionAttribute = string.IsNullOrEmpty(compatibilityVersionAttribute) ? "1.0.0.0" : compatibilityVersionAttribute;
            savedCompatibilityVersion = new Version(compatibilityVersionAttribute);

			// Si version DTE supérieure à celle supportée
			if(savedCompatibilityVersion.CompareTo(DataCompatibilityVersion) > 0)
			{
				isDataCompatible = false;
                // Notification sur le module  dictionnaire des messages d'erreur
                ErrorMessage message = null;                
                message = new ErrorMessage(this, false, ErrorMessage.MessageType.ERRROR, Resources.ERROR_DURING_LOADING_OF_DATA_FULLID.Replace(ConstantMessages._MESSAGE_ARG1, FullId) + " " + Resources.EXCEPTION_DATA_VERSION_GREATER.Replace(ConstantMessages._MESSAGE_ARG1, savedCompatibilityVersion.ToString()).Replace(ConstantMessages._MESSAGE_ARG2, DataCompatibilityVersion.ToString()));
                // The first message includes the FullId. The second one below includes the kernel
                // domain id, so the owner and kernel must still be set here.
                elementOwner.NotifyErrorMessage(message);
                // Notification sur le module Errors vers la boite magique erreur deboggage
                // Il semble que l'on soit au chargement du topologie a l'initialisation du kernel, donc le service de debug n'est pas disponible.
                message = new ErrorMessage(this, false, ErrorMessage.MessageType.ERRROR, "ERROR:"
                                                                                         + Resources.ERROR_DURING_LOADING_OF_DATA + '\n'
                                                                                         + Resources.EXCEPTION_DATA_VERSION_GREATER.Replace(ConstantMessages._MESSAGE_ARG1, savedCompatibilityVersion.ToString()).Replace(ConstantMessages._MESSAGE_ARG2, DataCompatibilityVersion.ToString())
                                                                                         + '\n' + Resources.PLEASE_DOWNLOAD_DTM_MESSAGE.Replace(ConstantMessages._MESSAGE_ARG1, kernel.DomainId)
                                                                                        );
                elementOwner.NotifyErrorMessage(message);
			}
			return isDataCompatible;
		}

		/// <summary>
		/// Initialise l'élément. 
		/// Doit être appelée avant chaque démarrage de l'élément.
		/// </summary>
        /// <exception cref="System.Exception">
        /// contexte de l'élément non disponible.
        /// </exception>
        public void Initialize()
        {
            // Runs at most once per instance. The flag is never reset in this class, so a second
            // Initialize does nothing.
            if (!isAlreadyInitialized)
            {
                if (context == null)
                {
                    // A context is required. LoadContext must have been called with a non-null
                    // element first.
                    throw new Exception(_EXCEPTION_CONTEXT_NOT_SET.Replace(ConstantMessages._MESSAGE_ARG1, this.FullId));
                }
                // The flag is set before OnInitialize runs, so a hook that throws is not retried
                // by a later call.
                isAlreadyInitialized = true;
                OnInitialize();
            }
        }

        public void PostInitialize()
        {
            OnPostInitialize();
        }

        public void LoadData(XmlElement elementData)
        {
            OnLoadData(elementData);
        }

        public void PostLoadData()
        {
            OnPostLoadData();
        }
        

        /// <summary>
        /// Libère l'élément. Appelée avant chaque arrêt de l'élément.
        /// </summary>
		public void PrepareToRelease()
		{
			OnPrepareToRelease();
			// Releasing the context and references means Initialize will throw if the element is
			// loaded again without a new LoadContext.
			context = null;
            // Throws NullReferenceException if Load was never called, because
            // converterInformations is only created there.
            converterInformations.Clean();
            elementOwner = null;
            kernel = null;
		}

        /// <summary>
        /// Charge le contexte d'utilisation (configuration des IHM, chemin utilisables...)
        /// </summary>
        /// <param name="elementContext">Configuration utilisée par l'élément.</param>
        public void LoadContext(XmlElement elementContext)
        {
            context = elementContext;
            OnLoadContext(elementContext);
        }
		
        
        /// <summary>
        /// Registers this element in the ElementsProviders.
        /// </summary>
        /// <param name="contextElement">XmlElement defining the context of the element</param>
        public void RegisterElement(XmlNode contextElement)
        {
            List<string> serviceFamilies = new List<string>();

            // Recupération des services du composant en parcourant ses familles
            foreach(XmlNode child in contextElement.ChildNodes)
            {
                // Only the first "Families" child is read. Each family must carry an "id"
                // attribute, or indexing it throws.
                if (child.Name == "Families")
                {
                    foreach (XmlNode family in child.ChildNodes)
                    {
                        // getting family role id ... it must be unique within the topo file (CDF)
                        string familyRoleId = family.Attributes["id"].Value;
                        serviceFamilies.Add(familyRoleId);
                    }
                    break;
                }
            }

            // Enregistrement du composant dans le fournisseur d'élements mutualisés
            kernel.ElementsProvider.RegisterElement(this.FullId, this, serviceFamilies);
        }


        #endregion

        #region Private methods

        /// <summary>
        /// Lit les paramètres de l'element.
        /// Si l'un des paramètres n'est pas renseigné la version
        /// courante de l'element est assignée. 
        /// </summary>
        /// <param name="architectureElementConfiguration">
        /// Configuration de l'élément d'architecture.
        /// </param>
        private void LoadElementInformations(XmlElement architectureElementConfiguration)
        {
            // new Version throws when the returned attribute text is not a valid version.
            string elementFormatVersion = XmlUtils.GetSafeAttribute(architectureElementConfiguration, _ELEMENT_COMPAT_VERSION_ATTRIBUTE_NAME);                
            dataCompatibilityVersion = new Version(elementFormatVersion);
            
            string elementVersion = XmlUtils.GetSafeAttribute(architectureElementConfiguration, _ELEMENT_ELEMENT_VERSION_ATTRIBUTE_NAME);            
            this.elementVersion = new Version(elementVersion);
        }

        private void LoadConverterInformations(XmlElement topology)
        {
                converterInformations = new SerializationConverterInformationsList();
                converterInformations.Load(topology, DataCompatibilityVersion, kernel.GetFullAbsoluteBinPath(String.Empty));
        }

        #endregion

        #region Virtual methods

        protected virtual void OnPostInitialize()
        {
        }
        
        protected virtual void OnPostLoadData()
        {
        }
        #endregion

    }
}

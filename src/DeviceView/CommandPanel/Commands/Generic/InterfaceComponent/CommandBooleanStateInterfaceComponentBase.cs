using System;
using System.Xml;
using Tools.Xml;
using DeviceView.CommandPanel.Commands.Generic.Component;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// Classe de base pour les gestionnaire de commandes dont les composants de commandes se comportent comme des états. Ils sont associés à un attribut booléen du conteneur de paramètres qui symbolise l'état "actif" du composant et lancent un service sur entrée et sortie d'état. Les composants de commandes liés à des services effectuent des tâches définies par l'utilisateur.
    /// </summary>
    public class CommandBooleanStateInterfaceComponentBase : CommandBooleanInterfaceComponentBase
	{
        #region Constantes

        /// <summary> nom de la fonction de chargement des paramètres de la racine du fichier de configuration.</summary>
        const string _FunctionNameLoadRootDataConfiguration = "LoadRootDataConfiguration";
        /// <summary> Message d'erreur de convertion de la donnée.</summary>
        const string _ErrorMsgCanNotConvertStringToData = "{0}-{1} : can not convert string \"{2}\" to value of type \"{3}\" for data \"{4}\".";

        /// <summary> nom de l'attribut : défini la valeur par défaut de l'état.</summary> 
        const string _DefaultActivatedXmlAttributeName = "defaultActivated";
        /// <summary> nom de l'attribut : identifiant du service appelé à l'entrée de l'état. </summary>
        const string _EnterStateServiceIdXmlAttributeName = "enterStateServiceId";
        /// <summary> nom de l'attribut : identifiant du service appelé à la sortie de l'état.</summary>
        const string _LeaveStateServiceIdXmlAttributeName = "leaveStateServiceId";

        #endregion

        #region Champs

        string stateActivatedServiceId;
        string stateDeactivatedServiceId;
        bool stateActivatedServiceLaunchAllowed = true;
        bool stateDeactivatedServiceLaunchAllowed = true;

        #endregion

        #region Constructeurs

		/// <summary>
		/// Constructeur usuel.
		/// </summary>
		/// <param name="kernel">  référence sur le kernel.</param>
        public CommandBooleanStateInterfaceComponentBase( IKernel kernel)
            : base(kernel)
        {
            // Each instance subscribes to the shared root-read event, so the default state is
            // applied every time the configuration root is read.
            RootXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler( LoadRootDataConfiguration);
        }
        ~CommandBooleanStateInterfaceComponentBase()
        {
            // Unsubscribes only at finalization, so an instance can still receive root-read events
            // until it is collected.
            RootXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler( LoadRootDataConfiguration);
        }

        #endregion

        #region Méthodes

        /// <summary>
        /// Picks the service from the current value: true runs the enter-state service, false runs
        /// the leave-state service.
        /// </summary>
        protected override void LaunchValueChangeService()
        {
            if( GetValue())
            {
                LaunchStateActivatedService();
            }
            else
            {
                LaunchStateDeactivatedService();
            }
        }

        #region Propriétés

		
		/// <summary>
		/// Indique si la lancement du service "activated" est autorisé.
		/// </summary>
        public bool StateActivatedServiceLaunchAllowed
        {
            get
            {
                // Unlike the deactivated flag, this one also needs GetEnabled(), so a disabled
                // element never runs its enter-state service.
                return stateActivatedServiceLaunchAllowed && GetEnabled(); 
            }
            set
            {
                stateActivatedServiceLaunchAllowed = value;
            }
        }
        /// <summary>
        /// identifiant du service activé.
        /// </summary>
        public string StateActivatedServiceId
        {
            get
            {
                return stateActivatedServiceId;
            }
            set
            {
                stateActivatedServiceId = value;
            }
        }

		/// <summary>
		/// Appel du service associé au passage de l'état à actif.
		/// </summary>
        protected virtual void LaunchStateActivatedService()
        {
            if (StateActivatedServiceLaunchAllowed)
            {
                // A null or empty id means no service is configured, and nothing is run.
                if (!String.IsNullOrEmpty(StateActivatedServiceId))
                {
                    Tool.Kernel.ServicesManager.ExecuteInternalService(
                        StateActivatedServiceId, Tool.CommandData, GetValue());
                }
            }
        }

		/// <summary>
		/// Indique si la lancement du service "desactivated" est autorisé.
		/// </summary>
        public bool StateDeactivatedServiceLaunchAllowed
        {
            get
            {
                return stateDeactivatedServiceLaunchAllowed;
            }
            set
            {
                stateDeactivatedServiceLaunchAllowed = value;
            }
        }
        /// <summary>
        /// identifiant du service "desactivé".
        /// </summary>
        public string StateDeactivatedServiceId
        {
            get
            {
                return stateDeactivatedServiceId;
            }
            set
            {
                stateDeactivatedServiceId = value;
            }
        }
		/// <summary>
		/// Lancement du service d'état désactivé.
		/// </summary>
        protected virtual void LaunchStateDeactivatedService()
        {
            if (StateDeactivatedServiceLaunchAllowed)
            {
                if (!String.IsNullOrEmpty(StateDeactivatedServiceId))
                {
                    Tool.Kernel.ServicesManager.ExecuteInternalService(
                        StateDeactivatedServiceId, Tool.CommandData, GetValue());
                }
            }
        }


        #endregion


        /// <summary>
        /// Chargement de la racine du fichier de configuration.
        /// </summary>
        /// <param name="configurationReader">lecteur du fichier de configuration.</param>
        public virtual void LoadRootDataConfiguration( XmlReader configurationReader )
        {
            string loadAttributeValue = configurationReader[ _DefaultActivatedXmlAttributeName];
            // A missing or empty defaultActivated attribute leaves the current value unchanged.
            if( !String.IsNullOrEmpty(loadAttributeValue))
            {
                bool boolValue = false;
                try
                {
                    // Boolean.Parse accepts only "True" or "False", case-insensitive, with
                    // surrounding spaces allowed; "1" or "yes" throw FormatException.
                    boolValue = Boolean.Parse( loadAttributeValue);
                }
                catch (FormatException formatException)
                {
                    // When a Tool is set, the error is reported and the value falls back to false;
                    // without one, the exception goes to the caller.
                    if (Tool != null)
                    {
                        Tool.Kernel.ServicesManager.NotifyError( ErrorLevel.Error, formatException.Message);
                    }
                    else
                    {
                        throw formatException;
                    }
                }
                // Runs after a parse error that was reported too, so an unreadable value sets the
                // state to false.
                SetValue( this, boolValue);
            }
        }

		/// <summary>
		/// Recherche dans les données de configuration un identifiant de service à lancer par le gestionnaire de commande.
		/// </summary>
		/// <param name="configurationReader"> lecteur de configuration.</param>
        public override void LoadBehaviourDataServiceDataConfiguration(
            XmlReader configurationReader)
        {
            string stateServiceId = configurationReader[_EnterStateServiceIdXmlAttributeName];
            // Null means the attribute is absent and the current id is kept; an empty value is
            // stored, which turns the service off.
            if( stateServiceId != null)
            {
                StateActivatedServiceId = stateServiceId;
            }

            stateServiceId = configurationReader[_LeaveStateServiceIdXmlAttributeName];
            if( stateServiceId != null)
            {
                StateDeactivatedServiceId = stateServiceId;
            }
        }

        #endregion
	}
}

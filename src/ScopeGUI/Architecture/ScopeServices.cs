using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ScopeGUI.Controller;
using ScopeGUI.Services;
using ParametersManager.Services;
using ScopeGUI.IView;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ScopeGUI.ScopeData;
using RENLAVO.FM;
namespace ScopeGUI.Architecture
{
using System;
using System.Collections.Generic;
using System.Xml;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Properties;

/// <summary>
    /// Gestion des services Scope
    /// </summary>
    public class ScopeServices : IScopeServices
    {
        #region READONLY FIELDS

        /// <summary>
        /// Nom du paramètre fonctionnel "Enable" d'un attribut
        /// </summary>
        private const string _Property_Enable_Id = "Enable";

        /// <summary>
        /// Nom du paramètre fonctionnel "ProcessKeepTrace" d'un attribut
        /// </summary>
        private const string _Property_ProcessKeepTrace_Id
            = "ProcessKeepTrace";

        /// <summary>
        ///  Nom du service "ConfigureScope"
        /// </summary>
        private const string _ServiceConfigureScope = "SystemConfigureScope";

        /// <summary>
        ///  Nom du service "GetScopeData"
        /// </summary>
        private const string _ServiceGetScopeData = "SystemGetScopeData";

        /// <summary>
        ///  Nom du service "StartAcquisition"
        /// </summary>
        private const string _ServiceStartAcquisition = "SystemStartAcquisition";

        /// <summary>
        ///  Nom du service "ForceTriggerStart"
        /// </summary>
        private const string _ServiceStartForceTrigger = "SystemForceTriggerStart";

        /// <summary>
        ///  Nom du service "StopAcquisition"
        /// </summary>
        private const string _ServiceStopAcquisition = "SystemStopAcquisition";

        /// <summary>
        ///  Nom du service "ForceTriggerStop"
        /// </summary>
        private const string _ServiceStopForceTrigger = "SystemForceTriggerStop";
        #endregion

        #region CONSTANTS

        /// <summary>
        /// Nom de la configuration contenant les services utilisés par le capture De donnees
        /// </summary>
        private const string CONFIG_NAME_SCOPE_SERVICES = "ScopeServices";

        /// <summary>
        /// Label to notify the host an execution service has been asked
        /// </summary>
        public const string HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED = "ExecuteServiceAsked";

        /// <summary>
        /// Label to notify the host that an execution of a service has failed
        /// </summary>
        public const string HMI_SERVICE_STATE_EXECUTION_HAS_FAILED = "ExecutionFailed";

        /// <summary>
        /// Label to notify the host that an execution of a service has succeeded
        /// </summary>
        public const string HMI_SERVICE_STATE_EXECUTION_HAS_SUCCEEDED = "ExecutionSucceeded";

        /// <summary>
        /// Label to notify the host that the execution of a service is ready
        /// </summary>
        public const string HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE = "PrepareToExecuteService";

        /// <summary>
        /// Label to notify the host that no execution of a service is asked
        /// </summary>
        public const string HMI_SERVICE_STATE_NONE = "None";

        /// <summary>
        /// Nom du modèle Scope
        /// </summary>
        private const string SCOPE_MODEL_NAME = "ExtraDataPM";
        #endregion

        #region READ-ONLY FIELDS

        /// <summary>
        ///  Attribut contrôlant le service "SystemConfigureScope"
        /// </summary>
        private readonly UInt32EnumAttribute systemConfigureScopeAttr;

        /// <summary>
        ///  Attribut contrôlant le service "SystemForceTriggerStart"
        /// </summary>
        private readonly UInt32EnumAttribute systemForceTriggerStartAttr;

        /// <summary>
        ///  Attribut contrôlant le service "SystemForceTriggerStop"
        /// </summary>
        private readonly UInt32EnumAttribute systemForceTriggerStopAttr;

        /// <summary>
        ///  Attribut contrôlant le service "SystemStartAcquisition"
        /// </summary>
        private readonly UInt32EnumAttribute systemStartAcquisitionAttr;

        /// <summary>
        ///  Attribut contrôlant le service "SystemStopAcquisition"
        /// </summary>
        private readonly UInt32EnumAttribute systemStopAcquisitionAttr;

        /// <summary>
        /// le paramètre fonctionnel de l'attribut systemScopeConfigureAttr
        /// </summary>
        private bool configureEnable;
        #endregion

        /// <summary>
        /// Flag to notify the capture mode is in forcee triggered start mode
        /// </summary>
        private bool forceStartEnable;

        /// <summary>
        /// Flag to notify the capture mode is in forcee triggered stop mode
        /// </summary>
        private bool forceStopEnable;

        /// <summary>
        /// le paramètre fonctionnel de l'attribut systemScopeStartAttr
        /// </summary>
        private bool startEnable;
        /// <summary>
        /// This is the kernel used both to show the failure dialog and to reach the services
        /// manager for the OnParameterChanged notification.
        /// </summary>
        private readonly IKernel kernel;

        /// <summary>
        /// le paramètre fonctionnel de l'attribut systemScopeStopAttr
        /// </summary>
        private bool stopEnable;

        /// <summary>
        /// Gestionnaire de services partagé entre les différents composants
        /// </summary>
        private readonly ServiceManager servicesManager;

        /// <summary>
        /// le paramètre fonctionnel "ProcessKeepTrace" de l'attribut systemScopeStartAttr
        /// </summary>
        private bool processKeepTrace;

        /// <summary>
        /// Constructor of the ScopeServices class
        /// </summary>
        /// <param name="scopeGUIBrick">
        /// GUI to communicate with services
        /// </param>
        public ScopeServices(ScopeGUIBrick scopeGUIBrick)
        {
            // When the ExtraDataPM model is absent, every attribute stays null and every flag
            // stays false. The action methods below dereference these attributes without checking
            // them.
            IModel modelParametersManager =
                scopeGUIBrick.scopeParametersManagerPort.GetModel(SCOPE_MODEL_NAME);

            this.kernel = scopeGUIBrick.Kernel;

            this.servicesManager = scopeGUIBrick.ServicesManager;

            if (modelParametersManager != null)
            {
                // Each service is looked up by name in the "ScopeServices" configuration. The "as"
                // cast leaves the field null when the attribute is missing or is not a
                // UInt32EnumAttribute.
                IConfiguration configuration =
                    modelParametersManager.GetConfiguration(CONFIG_NAME_SCOPE_SERVICES);

                this.systemStartAcquisitionAttr =
                    configuration.GetAttribute(_ServiceStartAcquisition) as UInt32EnumAttribute;

                this.systemStopAcquisitionAttr =
                    configuration.GetAttribute(_ServiceStopAcquisition) as UInt32EnumAttribute;

                this.systemConfigureScopeAttr =
                    configuration.GetAttribute(_ServiceConfigureScope) as UInt32EnumAttribute;

                this.systemForceTriggerStartAttr =
                    configuration.GetAttribute(_ServiceStartForceTrigger) as UInt32EnumAttribute;

                this.systemForceTriggerStopAttr =
                    configuration.GetAttribute(_ServiceStopForceTrigger) as UInt32EnumAttribute;

                // initialise les evenements
                if (this.systemStartAcquisitionAttr != null)
                {
                    // One shared handler watches the state value of all five services. It shows
                    // failures and relays the prepare step of StartAcquisition.
                    this.systemStartAcquisitionAttr.ValueChanged += this.systemServiceAttr_ValueChanged;

                    IAttribute attribute =
                        this.systemStartAcquisitionAttr.GetProperty(_Property_Enable_Id);
                    if (attribute != null)
                    {
                        // The flag is seeded from the current value before subscribing. The
                        // getters are therefore correct before the first ValueChanged event, and
                        // that first event is the only thing that raises ScopeStartEnable.
                        this.startEnable = attribute.AsBoolean();
                        attribute.ValueChanged += this.StartEnableChanged;
                    }

                    attribute = this.systemStartAcquisitionAttr.GetProperty(_Property_ProcessKeepTrace_Id);
                    if (attribute != null)
                    {
                        // ProcessKeepTrace is read from the same start-acquisition attribute as
                        // its Enable property.
                        processKeepTrace = attribute.AsBoolean();
                        attribute.ValueChanged += this.ProcessKeepTraceChanged;
                    }
                }

                if (this.systemStopAcquisitionAttr != null)
                {
                    this.systemStopAcquisitionAttr.ValueChanged += this.systemServiceAttr_ValueChanged;
                    IAttribute attribute =
                        this.systemStopAcquisitionAttr.GetProperty(_Property_Enable_Id);
                    if (attribute != null)
                    {
                        this.stopEnable = attribute.AsBoolean();
                        attribute.ValueChanged += this.StopEnableChanged;
                    }
                }

                if (this.systemConfigureScopeAttr != null)
                {
                    this.systemConfigureScopeAttr.ValueChanged += this.systemServiceAttr_ValueChanged;

                    IAttribute attribute =
                        this.systemConfigureScopeAttr.GetProperty(_Property_Enable_Id);
                    if (attribute != null)
                    {
                        // Unlike the other services, the configure flag starts as true whenever
                        // the Enable property exists, whatever that property currently holds.
                        // Until ConfigureEnableChanged fires, ConfigureEnable reports true.
                        this.configureEnable = true;
                        attribute.ValueChanged += this.ConfigureEnableChanged;
                    }
                }

                if (this.systemForceTriggerStartAttr != null)
                {
                    this.systemForceTriggerStartAttr.ValueChanged +=
                        this.systemServiceAttr_ValueChanged;

                    IAttribute attribute =
                        this.systemForceTriggerStartAttr.GetProperty(_Property_Enable_Id);
                    if (attribute != null)
                    {
                        this.forceStartEnable = attribute.AsBoolean();
                        attribute.ValueChanged += this.ForceTriggerStartEnableChanged;
                    }
                }

                if (this.systemForceTriggerStopAttr != null)
                {
                    this.systemForceTriggerStopAttr.ValueChanged +=
                        this.systemServiceAttr_ValueChanged;

                    IAttribute attribute =
                        this.systemForceTriggerStopAttr.GetProperty(_Property_Enable_Id);
                    if (attribute != null)
                    {
                        this.forceStopEnable = attribute.AsBoolean();
                        attribute.ValueChanged += this.ForceTriggerStopEnableChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the start of scope is enable or not
        /// </summary>
        public bool StartEnable
        {
            get { return this.startEnable; }
        }

        /// <summary>
        /// Gets a value indicating whether the stop of scope is enable or not
        /// </summary>
        public bool StopEnable
        {
            get { return this.stopEnable; }
        }

        /// <summary>
        /// Gets a value indicating whether the force trigger start is enable or not
        /// </summary>
        public bool ForceStartEnable
        {
            get { return this.forceStartEnable; }
        }

        /// <summary>
        /// Gets a value indicating whether the force trigger stop is enable or not
        /// </summary>
        public bool ForceStopEnable
        {
            get { return this.forceStopEnable; }
        }

        /// <summary>
        /// Gets a value indicating whether the scope configuration is enable or not
        /// </summary>
        public bool ConfigureEnable
        {
            get { return this.configureEnable; }
        }

        #region Evenements

        /// <summary>
        /// Evenement sur l'enabilité de service ScopeStart
        /// </summary>
        public event EventHandler<ScopeStateEnableEventArgs> ScopeStartEnable = (e, n) => { };

        /// <summary>
        /// Evenement sur l'enabilité de service ScopeStop
        /// </summary>
        public event EventHandler<ScopeStateEnableEventArgs> ScopeStopEnable = (e, n) => { };

        /// <summary>
        /// Evenement sur l'enabilité de service ScopeConfigure
        /// </summary>
        public event EventHandler<ScopeStateEnableEventArgs> ScopeConfigureEnable = (e, n) => { };

        /// <summary>
        /// Evenement sur l'enabilité de service ScopeForceTriggerStart
        /// </summary>
        public event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStartEnable
            = (e, n) => { };

        /// <summary>
        /// Evenement sur l'enabilité de service ScopeForceTriggerStop
        /// </summary>
        public event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStopEnable
            = (e, n) => { };

        /// <summary>
        /// Event to start acquisition
        /// </summary>
        public event EventHandler<PrepareToExecuteEventArgs> PrepareToExecute = (e, n) => { };

        /// <summary>
        /// Evenement levé lorsque le paramètre ProcessKeepTrace devient actif
        /// </summary>
        public event EventHandler<ScopeStateEnableEventArgs> ProcessKeepTrace = (e, n) => { };
        #endregion

        #region Méthodes appelées par les vues

        /// <summary>
        /// Prepare the execution of the service "StartAcquisiton"
        /// </summary>
        public void PrepareStartAcquisition()
        {
            // This sets only the prepare state. The shared value-changed handler turns it into
            // PrepareToExecute, and StartAcquisition sends the actual request.
            this.systemStartAcquisitionAttr.ChangeFromString(
                this, HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE);
        }

        /// <summary>
        /// Execute the service "StartAcquisiton"
        /// </summary>
        public void StartAcquisition()
        {
            this.systemStartAcquisitionAttr.ChangeFromString(
                this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
        }

        /// <summary>
        /// Execute the service "StopAcquisiton"
        /// </summary>
        public void StopAcquisition()
        {
            this.systemStopAcquisitionAttr.ChangeFromString(
                this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
        }

        /// <summary>
        /// Execute the service "ConfigureScope"
        /// </summary>
        public void ConfigureScope()
        {
            // The request is written first, and listeners are notified of the parameter change
            // only after that.
            this.systemConfigureScopeAttr.ChangeFromString(
                this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);

            // On notifie au FDT que les paramètres ont changé
            NotifyToFDTOnParameterChanged();
        }

        /// <summary>
        /// Service "GetScopeData" : aucune action
        /// </summary>
        public void GetScopeData()
        {
        }

        /// <summary>
        /// Execute the service "ForceTriggerStart"
        /// </summary>
        public void ForceTriggerStart()
        {
            this.systemForceTriggerStartAttr.ChangeFromString(
                this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
        }

        /// <summary>
        /// Execute the service "ForceTriggerStop"
        /// </summary>
        public void ForceTriggerStop()
        {
            this.systemForceTriggerStopAttr.ChangeFromString(
                this, HMI_SERVICE_STATE_EXECUTE_SERVICE_ASKED);
        }
        #endregion

        #region  Méthodes Observateur

        /// <summary>
        /// update service parameters
        /// </summary>
        /// <param name="sender">
        /// sender -
        /// </param>
        /// <param name="attribute">
        /// parameter updated -
        /// </param>
        private void systemServiceAttr_ValueChanged(object sender, IAttribute attribute)
        {
            // Only UInt32EnumAttribute values are handled here. Other attribute types are ignored.
            UInt32EnumAttribute update = attribute as UInt32EnumAttribute;
            if (update != null)
            {
                // A success needs no user feedback. Only failures and the start-acquisition
                // prepare state produce a reaction.
                if (update.AsString() == HMI_SERVICE_STATE_EXECUTION_HAS_SUCCEEDED)
                {
                    return;
                }
                else if (update.AsString() == HMI_SERVICE_STATE_EXECUTION_HAS_FAILED)
                {
                    // The error text is taken from the scope configuration's acquisition at the
                    // moment the failure is seen. If that service is missing, the failure is
                    // silently dropped.
                    var scopeCfg = this.servicesManager.GetService<IScopeConfiguration>();
                    if (scopeCfg != null)
                    {
                        var error = scopeCfg.Acquisition.LastErrorMessage;
                        var serviceError = scopeCfg.Acquisition.LastErrorService;
                        MsgConf msgConf = new MsgConf(MsgIco.INFO, MsgStyle.OK_ONLY, MsgBt.Bt1, Resources.Message_Title_Info);
                        // The dialog receives the failing service name first, then the error
                        // message.
                        List<string> listeString = new List<string> { serviceError, error };
                        DialogService.DisplayMessageDialogBox(msgConf, kernel, listeString);
                    }
                }
                else if (update.AsString() == HMI_SERVICE_STATE_PREPARE_TO_EXECUTE_SERVICE
                    && update.Id.Equals(_ServiceStartAcquisition, StringComparison.InvariantCultureIgnoreCase))
                {
                    this.PrepareToExecute(this, new PrepareToExecuteEventArgs(update.Id));
                }
            }
        }

        /// <summary>
        /// Changement de valeur de StartEnable
        /// </summary>
        /// <param name="sender">
        /// sender -
        /// </param>
        /// <param name="attribute">
        /// Attribut -
        /// </param>
        private void StartEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                this.startEnable = attribute.AsBoolean();
                this.ScopeStartEnable(this, new ScopeStateEnableEventArgs(this.startEnable));
            }
        }

        /// <summary>
        /// Changement de valeur de ProcessKeepTrace
        /// </summary>
        /// <param name="sender">
        /// sender -
        /// </param>
        /// <param name="attribute">
        /// Attribut -
        /// </param>
        private void ProcessKeepTraceChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                this.processKeepTrace = attribute.AsBoolean();
                // The event is raised only when the value becomes true. Changes to false update
                // the field but notify no one.
                if (processKeepTrace)
                {
                    this.ProcessKeepTrace(this, new ScopeStateEnableEventArgs(this.processKeepTrace));
                }
                
            }
        }

        /// <summary>
        /// Changement de valeur de StopEnable
        /// </summary>
        /// <param name="sender">
        /// sender -
        /// </param>
        /// <param name="attribute">
        /// Attribut -
        /// </param>
        private void StopEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                this.stopEnable = attribute.AsBoolean();
                this.ScopeStopEnable(this, new ScopeStateEnableEventArgs(this.stopEnable));
            }
        }

        /// <summary>
        /// Changement de valeur de ConfigureEnable
        /// </summary>
        /// <param name="sender">
        /// sender -
        /// </param>
        /// <param name="attribute">
        /// Attribut -
        /// </param>
        private void ConfigureEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                // From this point the configure flag follows the attribute value, replacing the
                // initial true set in the constructor.
                this.configureEnable = attribute.AsBoolean();
                this.ScopeConfigureEnable(this, new ScopeStateEnableEventArgs(this.configureEnable));
            }
        }

        /// <summary>
        /// Change the force trigger start property
        /// </summary>
        /// <param name="sender">
        /// Sender of the message -
        /// </param>
        /// <param name="attribute">
        /// Attribut -
        /// </param>
        private void ForceTriggerStartEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                this.forceStartEnable = attribute.AsBoolean();
                this.ScopeForceTriggerStartEnable(
                    this,
                    new ScopeStateEnableEventArgs(this.forceStartEnable));
            }
        }

        /// <summary>
        /// Change the force trigger stop property
        /// </summary>
        /// <param name="sender">
        /// Sender of the message -
        /// </param>
        /// <param name="attribute">
        /// Attribut -
        /// </param>
        private void ForceTriggerStopEnableChanged(object sender, IAttribute attribute)
        {
            if (attribute != null)
            {
                this.forceStopEnable = attribute.AsBoolean();
                this.ScopeForceTriggerStopEnable(
                    this, new ScopeStateEnableEventArgs(this.forceStopEnable));
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// This method notifies the FDT that a change has occured in Parameters
        /// </summary>
        private void NotifyToFDTOnParameterChanged()
        {
            // On notifie le FDT du changement de paramètres
            XmlDocument messageXml = new XmlDocument();
            // The payload is a single empty element. It is serialized through InnerXml as
            // "<OnParameterChanged />".
            XmlElement rootElt = messageXml.CreateElement("OnParameterChanged");
            messageXml.AppendChild(rootElt);
            // The event name and the root element name must match the name that listeners
            // subscribe to.
            this.kernel.ServicesManager.NotifyEvent("OnParameterChanged", messageXml.InnerXml);
        }
        #endregion
    }
}

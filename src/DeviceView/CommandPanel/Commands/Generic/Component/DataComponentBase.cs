/*
 * Keeps one typed value for a command-panel component and keeps it in step with three outside
 * parties: a parameter attribute found by path through the kernel's elements provider, an entry in
 * the command tool's CommandData, and an internal service run through the kernel's services
 * manager. Configuration arrives as XML. The root reader hands five child nodes (value, attribute,
 * command, service and state data) to the Load...Configuration handlers, and Update then resolves
 * the attribute and syncs the value. Value changes that pass the Initialized, Enabled, sender and
 * equality checks in the protected SetValue are copied in and passed to OnValueChanged. It writes
 * the attribute, refreshes CommandData, launches the service and raises ValueChanged, in that
 * order. Initialize must run before configuration, because the attribute path, the attribute and
 * the read mode are ignored until Initialized is true.
 */
using System;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Services;
using DeviceView.CommandPanel.Commands.Generic.Component;
using DeviceView.CommandPanel.Panels.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using Tools.Xml;
using static Tools.Xml.CustomNodeReader;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// Derived classes supply equality, string parsing and the two copy operations for DataType;
    /// the binding, command-data, service and configuration logic is shared here and can be refined
    /// through the virtual members.
    /// </summary>
    public abstract class DataComponentBase<DataType> : IComponent, ICommandToolCustomer
    {
        #region Constantes

        // ------------------------------
        // Noms d'appel des fonctions
        // pour la mise au point :
        // ------------------------------

        private const string _FunctionNameOnValueAttributeChanged = "OnValueAttributeChanged";
        private const string _FunctionNameValueAttributeValueChanged = "ValueAttributeValueChanged";

        private const string _FunctionNameUpdateAttribute = "UpdateAttribute";

        private const string _FunctionNameLaunchValueChangedService = "LaunchValueChangedService";

        private const string _FunctionNameLoadAttributeDataConfiguration = "LoadAttributeDataConfiguration";

        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";

        private const string _FunctionNameSetValueFromObject = "SetValueFromObject";
        private const string _FunctionNameUpdateValueFromAttribute = "UpdateValueFromAttribute";
        

        // ------------------------------
        // Noms des paramètres
        // pour la mise au point :
        // ------------------------------

        private const string _ParameterNameConfigurationReader = "configurationReader";

        // ------------------------------------
        // Messages d'erreur pour la mise au point :
        // ------------------------------------

        private const string _ErrorMsgCanNotConvertValueFromAttribute =
            "{0}-{1} : can not convert the value from the attribute \"{2}\" to the type \"{3}\"."
            ;

        private const string _ErrorMsgCanNotConvertValueToType =
            "{0}-{1} : can not convert the value \"{2}\" to the type \"{3}\"."
            ;

        private const string _ErrorMsgCanNotConvertObjectToValue =
            "{0}-{1} : can not convert object \"{2}\" of type \"{3}\" to the value type \"{4}\"."
            ;

        private const string _ErrorMsgNoTool =
            "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one."
            ;

        private const string _ErrorMsgCanNotRetrieveAttributeFromFullPath =
            "{0}-{1} : can not retrieve the attribute with full path \"{2}\"."
            ;

        private const string _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath =
            "{0}-{1} : can not retrieve the attribute relative path from full path \"{2}\"."
            ;

        private const string _ErrorMsgCanNotRetrieveParametersManagerFromPath =
            "{0}-{1} : can not retrieve the parameters manager from attribute path \"{2}\"."
            ;

        private const string _ErrorMsgParameterCanNotBeNull =
            "{0}-{1} : parameter \"{2}\" can not be null."
            ;
            
        // --------------------------------------
        // Noms des branches
        // pour la fabrication de la configuration :
        // --------------------------------------

        private const string _RootXmlNodeName = "DataComponentBaseConfiguration";

        /// <summary>
        /// Names of the child nodes under the DataComponentBaseConfiguration root and of the XML
        /// attributes each Load...Configuration handler reads from them; XmlReader's indexer
        /// matches these names exactly, so a misspelt or differently cased attribute is simply
        /// absent.
        /// </summary>
        private const string _ValueDataXmlNodeName = "ValueData";
        private const string _ValueDataDefaultValueXmlAttributeName = "defaultValue";

        /// <summary>
        /// Read by LoadAttributeDataConfiguration; valueAttribute holds the full path whose first
        /// node names a ParametersManagerBrick and whose remaining nodes locate the attribute
        /// inside that brick, as UpdateAttribute splits it.
        /// </summary>
        private const string _AttributeDataXmlNodeName = "AttributeData";
        private const string _AttributeDataValueAttributeXmlAttributeName = "valueAttribute";
        private const string _AttributeDataReadFromAttributeXmlAttributeName = "readFromAttribute";
        private const string _AttributeDataUpdateAttributeFromValueXmlAttributeName = "updateAttributeFromValue";
        private const string _AttributeDataUpdateValueFromAttributeXmlAttributeName = "updateValueFromAttribute";
        private const string _AttributeDataUpdateWithDefaultValueIfNoAttributeXmlAttributeName = "updateWithDefaultValueIfNoAttribute";

        /// <summary>
        /// Read by LoadCommandDataConfiguration; valueCommandDataId becomes the key under which
        /// this component keeps its entry in Tool.CommandData.
        /// </summary>
        private const string _CommandDataXmlNodeName = "CommandData";
        private const string _CommandDataValueCommandDataIdXmlAttributeName = "valueCommandDataId";
        private const string _CommandDataUpdateValueCommandDataXmlAttributeName = "updateValueCommandData";
        private const string _CommandDataDisableValueCommandDataIfNoAttributeXmlAttributeName = "disableValueCommandDataIfNoAttribute";
        
        /// <summary>
        /// Read by LoadServiceDataConfiguration; valueChangedServiceId names the internal service
        /// that LaunchValueChangedService runs after value changes and activation.
        /// </summary>
        private const string _ServiceDataXmlNodeName = "ServiceData";
        private const string _ServiceDataValueChangedServiceIdXmlAttributeName = "valueChangedServiceId";
        private const string _ServiceDataUseValueChangedServiceXmlAttributeName = "useValueChangedService";
        private const string _ServiceDataUseValueChangedServiceIfNoAttributeXmlAttributeName = "useValueChangedServiceIfNoAttribute";

        /// <summary>
        /// Read by LoadStateDataConfiguration to set the Enabled and Activated properties, whose
        /// setters run their change hooks immediately.
        /// </summary>
        private const string _StateDataXmlNodeName = "StateData";
        private const string _StateDataEnabledXmlAttributeName = "enabled";
        private const string _StateDataActivatedXmlAttributeName = "activated";

        #endregion

        #region Classes internes

        /// <summary>
        /// Payload of ValueChanged; OnValueChanged fills it with the result of ExternalCopyValue,
        /// so handlers receive whatever copy the derived class produces rather than the stored
        /// field.
        /// </summary>
        public class ValueChangedEventArguments : EventArgs
        {
            private readonly DataType dataValue;

            public ValueChangedEventArguments(DataType value)
            {
                this.dataValue = value;
            }

            public DataType DataValue
            {
                get { return this.dataValue; }
            }
        }
        #endregion

        #region Attributs

        // Attributs du composant
        // ----------------------
        private bool initialized = false;
        /// <summary>
        /// Enabled gates value flow between this component, its attribute and the value setters;
        /// Activated adds a second gate for the CommandData entry and service launches. Both start
        /// false, so nothing flows until state data or a caller turns them on.
        /// </summary>
        private bool enabled = false;
        private bool activated = false;

        // Valeur du composant :
        // ---------------------
        private DataType defaultValue;
        /// <summary>
        /// Both values are handed out only through ExternalCopyValue by the public accessors and
        /// replaced through InternalCopyValue, which is also given the current stored value.
        /// </summary>
        private DataType value;

        // Attribut lié à la valeur :
        // --------------------------
        private string valueAttributeFullPath;
        /// <summary>
        /// The path comes from configuration and UpdateAttribute resolves it into valueAttribute.
        /// hasSubscribeToAttribute records whether ValueAttributeValueChanged is currently hooked
        /// on that attribute, so unhooking happens only when a hook exists.
        /// </summary>
        private IAttribute valueAttribute = null;
        private bool hasSubscribeToAttribute = false;
        /// <summary>
        /// When true the component polls instead of listening: GetValue re-reads the attribute on
        /// each call and no change subscription is kept.
        /// </summary>
        private bool readFromAttributeValue = false;
        /// <summary>
        /// Direction switches, all true by default: write this component's value into the
        /// attribute, take the attribute's value into this component, and fall back to the default
        /// value when no attribute is bound.
        /// </summary>
        private bool updateAttributeFromValueAllowed = true;
        private bool updateValueFromAttributeAllowed = true;
        private bool updateValueWithDefaultIfNoAttributeAllowed = true;

        // Valeur de commande lié à la valeur :
        // ------------------------------------
        private string valueCommandDataId = null;
        /// <summary>
        /// While the id is null no CommandData entry is written; the two flags let
        /// UpdateValueCommandData stop writing, or remove the entry while no attribute is bound.
        /// </summary>
        private bool updateValueCommandDataAllowed = true;
        private bool disableValueCommandDataIfNoAttributeAllowed = true;

        // Service de notification de changement de valeur :
        // --------------------------------------------------
        private string valueChangedServiceId = null;
        /// <summary>
        /// The service launch is skipped while the id is null or empty; when the IfNoAttribute flag
        /// is false a bound attribute is also required.
        /// </summary>
        private bool valueChangedServiceAllowed = true;
        private bool valueChangedServiceIfNoAttributeAllowed = true;

        // Lecteurs xml
        // ------------
        private readonly CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider;
        /// <summary>
        /// One reader per XML node; each provider pairs a reader with its node name, and the
        /// constructor registers the five child providers on the root reader.
        /// </summary>
        private readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName valueDataXmlReaderProvider;
        private readonly CustomNodeReader valueDataXmlReader = new CustomNodeReader(_ValueDataXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName attributeDataXmlReaderProvider;
        private readonly CustomNodeReader attributeDataXmlReader = new CustomNodeReader(_AttributeDataXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName commandDataXmlReaderProvider;
        private readonly CustomNodeReader commandDataXmlReader = new CustomNodeReader(_CommandDataXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName serviceDataXmlReaderProvider;
        private readonly CustomNodeReader serviceDataXmlReader = new CustomNodeReader(_ServiceDataXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName stateDataXmlReaderProvider;
        private readonly CustomNodeReader stateDataXmlReader = new CustomNodeReader(_StateDataXmlNodeName);

        // Sender de cet objet
        // -------------------
        private readonly InternalSenderTool internalSenderTool;
        /// <summary>
        /// The tool supplies CommandData and the kernel used for error reports and service
        /// launches; it may be null, in which case cast failures are rethrown and no entry or
        /// service is touched.
        /// </summary>
        private ICommandTool tool = null;

        // Processus de sécurité des mises à jour :
        // ----------------------------------------
        private bool forbidExternalManagement = false;
        /// <summary>
        /// ForbidExternalManagement is raised by Update for its duration so UpdateValueCommandData
        /// and LaunchValueChangedService do nothing while values settle. The two IsInitialized
        /// flags make the first SetValue and the first ValueAttribute assignment after Initialize
        /// go through even when the new value equals the current one.
        /// </summary>
        private bool valueIsInitialized = false;
        private bool valueAttributeIsInitialized = false;

        // Le kernel :
        // -----------
        private readonly IKernel kernel;

        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// Builds the XML reader tree: the root reader gets the five child providers, and each
        /// child reader's RootRead event calls the matching Load...Configuration handler, which
        /// reads its settings from the XmlReader it receives.
        /// </summary>
        protected DataComponentBase(IKernel kernel)
        {
            this.kernel = kernel;

            #region Création et enregistrement des lecteurs

            // Création du sender
            // ------------------
            this.internalSenderTool = new InternalSenderTool(this);
            // The sender tool is registered as an internal sender, alongside the attribute
            // registered later, and several internal updates pass it as sender, such as the
            // default-value fallback and attribute polling.
            this.internalSenderTool.RegisterInternalSender(this.internalSenderTool);

            // Création des fournisseurs de lecteur
            // ------------------------------------
            this.rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.RootXmlReader, _RootXmlNodeName);
            this.valueDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.ValueDataXmlReader, _ValueDataXmlNodeName);
            this.attributeDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.AttributeDataXmlReader, _AttributeDataXmlNodeName);
            this.commandDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandDataXmlReader, _CommandDataXmlNodeName);
            this.serviceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.ServiceDataXmlReader, _ServiceDataXmlNodeName);
            this.stateDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.StateDataXmlReader, _StateDataXmlNodeName);

            // Enregistrement des lecteurs
            // ---------------------------
            this.RootXmlReader.RegisterChildReader(this.ValueDataXmlReaderProvider);
            this.RootXmlReader.RegisterChildReader(this.AttributeDataXmlReaderProvider);
            this.RootXmlReader.RegisterChildReader(this.CommandDataXmlReaderProvider);
            this.RootXmlReader.RegisterChildReader(this.ServiceDataXmlReaderProvider);
            this.RootXmlReader.RegisterChildReader(this.StateDataXmlReaderProvider);

            // Enregistrement des gestionnaires
            // --------------------------------
            this.ValueDataXmlReader.RootRead += this.LoadValueDataConfiguration;
            // Handlers are public virtual, so a derived class that overrides one still receives it
            // through these subscriptions.
            this.AttributeDataXmlReader.RootRead += this.LoadAttributeDataConfiguration;
            this.CommandDataXmlReader.RootRead += this.LoadCommandDataConfiguration;
            this.ServiceDataXmlReader.RootRead += this.LoadServiceDataConfiguration;
            this.StateDataXmlReader.RootRead += this.LoadStateDataConfiguration;

            #endregion 
        }

        /// <summary>
        /// Release clears ValueAttribute only if the component is still initialized, because the
        /// setter is gated; the five configuration handlers are then detached from their readers.
        /// </summary>
        ~DataComponentBase()
        {
            this.Release();
            this.ValueDataXmlReader.RootRead -= this.LoadValueDataConfiguration;
            this.AttributeDataXmlReader.RootRead -= this.LoadAttributeDataConfiguration;
            this.CommandDataXmlReader.RootRead -= this.LoadCommandDataConfiguration;
            this.ServiceDataXmlReader.RootRead -= this.LoadServiceDataConfiguration;
            this.StateDataXmlReader.RootRead -= this.LoadStateDataConfiguration;
        }

        #endregion

        #region Properties

        // Le sender de cet objet :
        // ------------------------
        protected InternalSenderTool InternalSenderTool
        {
            get { return this.internalSenderTool; }
        }

        // Processus de sécurité des mises à jour :
        // ----------------------------------------

        protected bool ForbidExternalManagement
        {
            get { return this.forbidExternalManagement; }
            set { this.forbidExternalManagement = value; }
        }

        /// <summary>
        /// Reset to false by Initialize and Release; SetValue treats false as a change, so the next
        /// accepted value always runs the change path once.
        /// </summary>
        protected bool ValueIsInitialized
        {
            get { return this.valueIsInitialized; }
            set { this.valueIsInitialized = value; }
        }

        /// <summary>
        /// Reset by Initialize; while false the ValueAttribute setter runs its full change path
        /// even for the same reference, including null.
        /// </summary>
        protected bool ValueAttributeIsInitialized
        {
            get { return this.valueAttributeIsInitialized; }
            set { this.valueAttributeIsInitialized = value; }
        }

        #region Conteneurs

        protected IKernel Kernel
        {
            get { return this.kernel; }
        }

        #endregion

        #endregion

        #region Composant :

        #region Evènements

        /// <summary>
        /// Raised last in OnValueChanged, after the attribute, CommandData and service have been
        /// updated.
        /// </summary>
        public event ComponentValueChangedDelegate ValueChanged;

        #endregion

        #region Properties

        #region Valeur

        #region DefaultValue

        /// <summary>
        /// Raw access without copying; DefaultValue wraps this with the two copy methods.
        /// </summary>
        protected DataType InternalDefaultValue
        {
            get { return this.defaultValue; }
            set { this.defaultValue = value; }
        }

        #endregion

        #region Value

        /// <summary>
        /// Raw field access: assigning here bypasses SetValue, so no attribute write, CommandData
        /// refresh, service launch or event follows.
        /// </summary>
        protected DataType InternalValue
        {
            get { return this.value; }
            set { this.value = value; }
        }

        #endregion

        #endregion

        #endregion

        #endregion

        #region Manipulations abstraites

        #region ValueType

        /// <summary>
        /// ValuesAreEquals decides whether SetValue runs the change path; ConvertValueFromString
        /// parses the defaultValue XML attribute.
        /// </summary>
        public abstract bool ValuesAreEquals(DataType value1, DataType value2);
        public abstract DataType ConvertValueFromString(string valueString);

        /// <summary>
        /// ExternalCopyValue produces what callers and event handlers receive; InternalCopyValue
        /// produces what is stored, given the incoming value and the current stored one.
        /// </summary>
        protected abstract DataType ExternalCopyValue(DataType value);
        protected abstract DataType InternalCopyValue(DataType value, DataType internalValue);

        #endregion

        #endregion

        #region Manipulation virtuelles
        /// <summary>
        /// Setting it only stores the default. The component value takes it only when
        /// OnValueAttributeChanged finds no attribute, or when
        /// UpdateValueWithDefaultIfNoAttributeAllowed is switched on with no attribute bound.
        /// </summary>
        public virtual DataType DefaultValue
        {
            get { return this.ExternalCopyValue(this.InternalDefaultValue); }
            set { this.InternalDefaultValue = this.InternalCopyValue(value, this.InternalDefaultValue); }
        }

        #region ObjectValue

        /// <summary>
        /// Goes through GetValue, so in read-from-attribute mode this also re-reads the attribute
        /// and returns the external copy boxed.
        /// </summary>
        public virtual Object GetValueAsObject()
        {
            return this.GetValue();
        }

        #endregion

        #region Value

        /// <summary>
        /// In read-from-attribute mode each call first pulls the attribute's value through
        /// UpdateValueFromAttribute. That may run the full change path and raise ValueChanged
        /// before the copy is returned.
        /// </summary>
        public virtual DataType GetValue()
        {
            // Mise à jour de la valeur :
            // --------------------------
            if (this.ReadFromAttributeValue)
            {
                // The sender tool is passed because UpdateValueFromAttribute ignores calls whose
                // sender is this component.
                this.UpdateValueFromAttribute(this.InternalSenderTool);
            }

            // return copied value :
            // ---------------------
            return this.ExternalCopyValue(this.InternalValue);
        }

        #region Set Value

        /// <summary>
        /// Unboxes newValue with a direct cast, so a boxed value must already be DataType: with
        /// DataType double, a boxed int 5 fails. A failed cast is reported through the tool and
        /// false is returned, or the exception is rethrown when no tool is set.
        /// </summary>
        public virtual bool SetValueFromObject(object sender, object newValue)
        {
            bool result = false;

            try
            {
                DataType castedNewValue = (DataType) newValue;

                result = this.SetValue(sender, castedNewValue);
            }
            catch (InvalidCastException exception)
            {
                // Cast failures are reported here as WARNING, while attribute read failures
                // elsewhere in this class are reported as FAILURE.
                if (this.Tool != null)
                {
                    this.Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.WARNING, exception.Message);
                }
                else
                {
                    throw exception;
                }
            }


            return result;
        }

        /// <summary>
        /// Marks the change as not coming from the attribute, so OnValueChanged may also write the
        /// new value to the bound attribute.
        /// </summary>
        public virtual bool SetValue(object sender, DataType newValue)
        {
            return this.SetValue(sender, newValue, false);
        }

        /// <summary>
        /// Returns true whenever the component is initialized and enabled, even when nothing
        /// changed or the sender is this component; false means the value was refused. A call whose
        /// sender is this component is accepted but stores and notifies nothing.
        /// </summary>
        protected virtual bool SetValue(object sender, DataType newValue, bool fromAttribute)
        {
            bool result = false;

            // Si activé et initialisation effectuée :
            // ---------------------------------------

            if (this.Initialized && this.Enabled)
            {
                // Mise à jour interne :
                // ---------------------
                if (sender != this)
                {
                    // With the stored value 3 and newValue 3 right after Initialize,
                    // ValueIsInitialized is false so the change path runs once; a second SetValue
                    // of 3 then does nothing.
                    bool valueChanged = !this.ValuesAreEquals(this.InternalValue, newValue) ||
                                        !this.ValueIsInitialized;

                    if (valueChanged)
                    {
                        this.ValueIsInitialized = true;

                        // The stored copy, not the caller's object, is what the attribute write,
                        // CommandData, service and event below receive.
                        this.InternalValue = this.InternalCopyValue(newValue, this.InternalValue);
                        this.OnValueChanged(sender, this.InternalValue, fromAttribute);
                    }
                }

                // Valeur valide :
                // ---------------
                result = true;
            }

            return result;
        }

        /// <summary>
        /// The attribute is written first, then CommandData and the service read the value through
        /// GetValue, and listeners are told last. When the change came from the attribute's own
        /// event, the write-back is skipped so the attribute does not receive its value again.
        /// </summary>
        protected virtual void OnValueChanged(object sender, DataType newValue, bool fromAttribute)
        {
            // Mise à jour de l'attribut :
            if (!fromAttribute)
            {
                this.UpdateAttributeFromValue(sender, newValue);
            }

            // Mise à jour de la commande :
            this.UpdateValueCommandData();

            // Lancement du service de notification :
            this.LaunchValueChangedService();

            // Notification de l'évènement
            // ---------------------------
            if (this.ValueChanged != null)
            {
                // Listeners get a fresh external copy, and the sender is passed through
                // GetSenderForOutside before the event is raised.
                ValueChangedEventArguments args = new ValueChangedEventArguments(this.ExternalCopyValue(newValue));

                this.ValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), args);
            }
        }

        #endregion

        #endregion

        #region EnabledChanged

        /// <summary>
        /// Toggling Enabled in either direction reruns Update. When disabled, Update only refreshes
        /// CommandData, which then removes this component's entry because Enabled is false.
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
            this.Update();
        }

        #endregion

        #region ActivatedChanged

        /// <summary>
        /// Activating adds or refreshes the CommandData entry and launches the service once;
        /// deactivating removes the entry and launches nothing.
        /// </summary>
        protected virtual void OnActivatedChanged()
        {
            // Mise à jour de la commande:
            this.UpdateValueCommandData();

            // Lancement du service de notification :
            if (this.Activated)
            {
                this.LaunchValueChangedService();
            }
        }

        #endregion

        #endregion

        #region Attribut :

        #region Evènements

        #region ValueAttributeChanged

        /// <summary>
        /// Raised by the ValueAttribute setter each time the bound attribute is replaced, including
        /// by null.
        /// </summary>
        public delegate void ValueAttributeChangedDelegate(object sender, IAttribute attribute);

        public event ValueAttributeChangedDelegate ValueAttributeChanged;

        #endregion

        #endregion

        #region Properties

        #region ValueAttributeFullPath

        /// <summary>
        /// Ignored before Initialize, so LoadConfiguration must follow Initialize for a configured
        /// path to be kept. A change re-resolves the attribute through UpdateAttribute. Setting
        /// null over a null or empty path counts as no change, while setting an empty string over
        /// null does count.
        /// </summary>
        public string ValueAttributeFullPath
        {
            get
            {
                return this.valueAttributeFullPath;
            }
            set
            {
                // Condition d'exécution
                // ---------------------
                if (this.Initialized)
                {
                    // Si la valeur chemin de l'attribut change :
                    // ------------------------------------------
                    bool valueChanged = true;

                    if (value != null)
                    {
                        // String.Equals is ordinal and case-sensitive, so a path that differs only
                        // in letter case counts as a change.
                        valueChanged = !value.Equals(this.ValueAttributeFullPath);
                    }
                    else
                    {
                        valueChanged = !String.IsNullOrEmpty(this.ValueAttributeFullPath);
                    }

                    if (valueChanged)
                    {
                        // Mise à jour de la valeur du chemin :
                        // ------------------------------------
                        this.valueAttributeFullPath = value;

                        // Mettre à jour l'attribut en fonction du chemin renvoyé :
                        // --------------------------------------------------------
                        this.UpdateAttribute();
                    }
                }
            }
        }

        #endregion

        #region ValueAttribute

        /// <summary>
        /// Ignored before Initialize. On a change it detaches from the old attribute only if a
        /// subscription was recorded, registers the new one as an internal sender, and subscribes
        /// unless in read-from-attribute mode. It then raises ValueAttributeChanged and runs
        /// OnValueAttributeChanged to pull the new value or fall back to the default.
        /// </summary>
        public virtual IAttribute ValueAttribute
        {
            get
            {
                return this.valueAttribute;
            }
            set
            {
                // Condition d'exécution
                // ---------------------
                if (this.Initialized)
                {
                    // Si l'attribut change :
                    // ----------------------
                    bool valueHasChanged = !ReferenceEquals(this.ValueAttribute, value) ||
                                           !this.ValueAttributeIsInitialized;

                    if (valueHasChanged)
                    {
                        this.ValueAttributeIsInitialized = true;

                        // The field still holds the previous attribute here; it is overwritten
                        // only after the old event handler has been removed.
                        if (this.valueAttribute != null
                            && this.HasSubscribeToAttribute)
                        {
                            // Suppression du sender de l'ancien attribut
                            // ------------------------------------------
                            this.InternalSenderTool.UnregisterInternalSender(this.valueAttribute);

                            // Désabonnement de l'ancien attribut :
                            // ------------------------------------
                            this.valueAttribute.ValueChanged -= this.ValueAttributeValueChanged;
                        }

                        // Si non nul, modification
                        // ------------------------
                        if (value != null)
                        {
                            // Nouvelle valeur d'attribut
                            // --------------------------
                            this.valueAttribute = value;

                            // Mise à jour du sender de l'attribut
                            // -----------------------------------
                            this.InternalSenderTool.RegisterInternalSender(this.valueAttribute);

                            // S'il ne fonctionne pas en lecteur d'attribut :
                            // ----------------------------------------------
                            if (!this.ReadFromAttributeValue)
                            {
                                // Abonnement au changement de l'attribut :
                                // ----------------------------------------
                                this.valueAttribute.ValueChanged += this.ValueAttributeValueChanged;
                                // The recorded subscription tells ReadFromAttributeValue and the
                                // next replacement whether there is a handler to remove.
                                this.HasSubscribeToAttribute = true;
                            }
                            else
                            {
                                this.HasSubscribeToAttribute = false;
                            }
                        }
                        else
                        {
                            this.valueAttribute = null;
                            this.HasSubscribeToAttribute = false;
                        }

                        // Notification externe de changement d'attribut :
                        // ------------------------------------------------

                        if (this.ValueAttributeChanged != null)
                        {
                            // Listeners get the new attribute, possibly null, with a sender mapped
                            // from this component.
                            this.ValueAttributeChanged(
                                this.InternalSenderTool.GetSenderForOutside(this),
                                this.ValueAttribute
                            );
                        }

                        // Notification interne de changement d'attribut :
                        // ------------------------------------------------

                        this.OnValueAttributeChanged(this.ValueAttribute);
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while Enabled. A bound attribute's value is applied with the attribute as
        /// sender, so UpdateAttributeFromValue skips writing it back. With no attribute, the
        /// default is applied when UpdateValueWithDefaultIfNoAttributeAllowed is true.
        /// </summary>
        protected virtual void OnValueAttributeChanged(IAttribute newValueAttribute)
        {
            // Si activé :
            // -----------
            if (this.Enabled)
            {
                if (newValueAttribute != null)
                {
                    // Mise à jour de la valeur avec l'attribut :
                    // ------------------------------------------

                    try
                    {
                        // This flag gates only the read: with it off the attribute is still bound
                        // and subscribed, but the current value is kept.
                        if (this.UpdateValueFromAttributeAllowed)
                        {
                            DataType newValue = this.ReadValueFromAttribute(this.ValueAttribute);

                            this.SetValue(this.valueAttribute, newValue);
                        }
                    }
                    catch (InvalidCastException exception)
                    {
                        if (this.Tool != null)
                        {
                            this.Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.FAILURE, exception.Message);
                        }
                        else
                        {
                            throw exception;
                        }
                    }
                }

                else if (this.UpdateValueWithDefaultIfNoAttributeAllowed)
                {
                    // Mise à jour de la valeur avec les valeurs par défaut :
                    // ------------------------------------------------------

                    this.SetValue(this.InternalSenderTool, this.InternalDefaultValue);
                }
            }
        }


        /// <summary>
        /// Writes only while enabled, allowed and bound, and only when the sender is neither this
        /// component nor the attribute itself; those sender checks keep a value from going back to
        /// where it came from.
        /// </summary>
        protected virtual void UpdateAttributeFromValue(object sender, DataType newValue)
        {
            // Condition d'exécution :
            // -----------------------
            if (this.Enabled
                && sender != this
                && this.UpdateAttributeFromValueAllowed
                && this.ValueAttribute != null
                && sender != this.ValueAttribute)
            {
                // Mise à jour de la valeur :
                // --------------------------
                this.WriteValueToAttribute(this.InternalSenderTool.GetSenderForOutside(sender), this.ValueAttribute, newValue);
            }
        }

        /// <summary>
        /// Does nothing while disabled, disallowed, called with this component as sender, or
        /// without a bound attribute. The value is applied through the two-argument SetValue with
        /// the caller's sender. A failed cast is reported as FAILURE, or rethrown when no tool is
        /// set.
        /// </summary>
        protected virtual void UpdateValueFromAttribute(object sender)
        {
            // Condition d'exécution :
            // -----------------------
            if (this.Enabled
                && sender != this
                && this.UpdateValueFromAttributeAllowed
                )
            {
                // Mise à jour de l'attribut :
                // ---------------------------
                try
                {
                    if (this.ValueAttribute != null)
                    {
                        DataType newValue = this.ReadValueFromAttribute(this.ValueAttribute);

                        this.SetValue(sender, newValue);
                    }
                }
                catch (InvalidCastException exception)
                {
                    if (this.Tool != null)
                    {
                        this.Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.FAILURE, exception.Message);
                    }
                    else
                    {
                        throw exception;
                    }
                }
            }
        }

        /// <summary>
        /// Only the ValueAttribute and ReadFromAttributeValue setters change it, through the
        /// private setter.
        /// </summary>
        protected bool HasSubscribeToAttribute
        {
            get { return this.hasSubscribeToAttribute; }
            private set { this.hasSubscribeToAttribute = value; }
        }

        /// <summary>
        /// Ignored before Initialize. Switching to true removes the change subscription; switching
        /// to false restores it when an attribute is bound. The field is stored before the branch,
        /// so the branch sees the new mode.
        /// </summary>
        public bool ReadFromAttributeValue
        {
            get { return this.readFromAttributeValue; }
            set
            {
                // S'il y a eu modification
                // -------------------------
                if (this.Initialized)
                {
                    bool valueHasChanged = this.ReadFromAttributeValue != value;

                    this.readFromAttributeValue = value;

                    if (valueHasChanged)
                    {
                        // Si nous sommes dans l'attente de lire depuis l'attribut :
                        // ---------------------------------------------------------
                        if (this.ReadFromAttributeValue)
                        {
                            // Si nous sommes abonné, il faut se désabonner :
                            // ----------------------------------------------
                            if (this.ValueAttribute != null
                                && this.HasSubscribeToAttribute)
                            {
                                this.ValueAttribute.ValueChanged -= this.ValueAttributeValueChanged;
                                this.HasSubscribeToAttribute = false;
                            }
                        }
                        else
                        {
                            // Si nous ne sommes pas abonné :
                            // ------------------------------
                            if (this.ValueAttribute != null
                                && !this.HasSubscribeToAttribute)
                            {
                                // Subscribing does not read the attribute, so the value catches up
                                // only on the attribute's next change or the next Update.
                                this.ValueAttribute.ValueChanged += this.ValueAttributeValueChanged;
                                this.HasSubscribeToAttribute = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while disabled, so a value assigned before Enabled is true is dropped; switching
        /// it on calls UpdateAttributeFromValue with the current value.
        /// </summary>
        public bool UpdateAttributeFromValueAllowed
        {
            get { return this.updateAttributeFromValueAllowed; }
            set
            {
                if (this.Enabled)
                {
                    bool valueHasChanged = this.UpdateAttributeFromValueAllowed != value;

                    this.updateAttributeFromValueAllowed = value;

                    if (valueHasChanged && this.UpdateAttributeFromValueAllowed)
                    {
                        this.UpdateAttributeFromValue(this, this.InternalValue);
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while disabled; switching it on immediately tries to pull the attribute's value
        /// into the component.
        /// </summary>
        public bool UpdateValueFromAttributeAllowed
        {
            get { return this.updateValueFromAttributeAllowed; }
            set
            {
                if (this.Enabled)
                {
                    bool valueHasChanged = this.UpdateValueFromAttributeAllowed != value;

                    this.updateValueFromAttributeAllowed = value;

                    if (valueHasChanged && this.UpdateValueFromAttributeAllowed)
                    {
                        this.UpdateValueFromAttribute(this.InternalSenderTool);
                    }
                }
            }
        }

        /// <summary>
        /// Applied whatever Enabled or Initialized are; switching it on with no bound attribute
        /// offers the default to SetValue, which still accepts it only when initialized and
        /// enabled.
        /// </summary>
        public bool UpdateValueWithDefaultIfNoAttributeAllowed
        {
            get { return this.updateValueWithDefaultIfNoAttributeAllowed; }
            set
            {
                bool valueHasChanged = this.UpdateValueWithDefaultIfNoAttributeAllowed != value;

                this.updateValueWithDefaultIfNoAttributeAllowed = value;

                if (valueHasChanged
                    && this.UpdateValueWithDefaultIfNoAttributeAllowed
                    && this.ValueAttribute == null)
                {
                    // DefaultValue returns an ExternalCopyValue copy, which SetValue copies again
                    // with InternalCopyValue before storing.
                    this.SetValue(this.InternalSenderTool, this.DefaultValue);
                }
            }
        }
        #endregion

        #endregion

        #region Méthodes

        /// <summary>
        /// Resolves the path in two steps: the first node names a ParametersManagerBrick in the
        /// kernel's elements provider, and the rest is looked up inside that brick. A failed step
        /// leaves attribute null, which is still assigned, so an unresolvable path unbinds the
        /// current attribute. An empty path or a disabled component leaves the binding untouched.
        /// </summary>
        protected void UpdateAttribute()
        {
            // Récupération de l'élément contenant l'attribut :
            // ------------------------------------------------
            ElementsProvider elementsProvider = this.Kernel.ElementsProvider;

            // Si nous somme activé :
            // ----------------------
            if (this.Enabled)
            {
                // Si le chemin n'est pas null ou vide :
                // -------------------------------------
                bool keepGoing = !String.IsNullOrEmpty(this.ValueAttributeFullPath);

                if (keepGoing)
                {
                    // Reset valeur de l'attribut
                    // --------------------------
                    IAttribute attribute = null;

                    // Retrouver le gestionnaire de paramètre :
                    // ----------------------------------------
                    string parameterManagerName =
                            ElementPath._GetFirstNode(this.ValueAttributeFullPath);

                    // ElementPath decides what counts as the first node; an empty result ends the
                    // lookup and the binding is cleared.
                    keepGoing = !String.IsNullOrEmpty(parameterManagerName);

                    if (keepGoing)
                    {
                        // A missing name or a null brick from GetElement both leave attribute
                        // null.
                        if (elementsProvider.ContainsElement(parameterManagerName))
                        {
                            ParametersManagerBrick parametersManagerBrick
                                = elementsProvider.GetElement<ParametersManagerBrick>(parameterManagerName);

                            if (parametersManagerBrick != null)
                            {                                
                                // Retrouver l'attribut
                                // --------------------

                                string attributeRelativePath =
                                    ElementPath._RemoveFirstNode(this.ValueAttributeFullPath);

                                keepGoing = !String.IsNullOrEmpty(attributeRelativePath);

                                if (keepGoing)
                                {
                                    // An element found at the relative path that is not an
                                    // IAttribute also yields null through the as cast.
                                    attribute = parametersManagerBrick.GetElement(attributeRelativePath) as IAttribute;
                                }
                            }
                        }
                    }

                    this.ValueAttribute = attribute;
                }
            }
        }

        /// <summary>
        /// A plain cast: a boxed attribute value must be DataType itself, otherwise the
        /// InvalidCastException reaches the callers' catch blocks.
        /// </summary>
        protected virtual DataType ConvertValueFromAttributeValue(object attributeValue)
        {
            DataType value;

            // Pour le moment on suppose que l'attribut est de type DataType

            value = (DataType) attributeValue;

            return value;
        }

        /// <summary>
        /// Two overridable steps: fetch the raw object with GetAttributeValue, then convert it with
        /// ConvertValueFromAttributeValue.
        /// </summary>
        protected virtual DataType ReadValueFromAttribute(IAttribute attribute)
        {
            // Valeur en fonction du type d'attribut :
            // ---------------------------------------

            object attributeValue = this.GetAttributeValue(attribute);
            DataType value = this.ConvertValueFromAttributeValue(attributeValue);

            // Retourner la valeur :
            // ---------------------

            return value;
        }

        protected virtual object GetAttributeValue(IAttribute attribute)
        {
            return attribute.AsObject();
        }

        /// <summary>
        /// Mirror of the read path: the default passes the value through unchanged, and
        /// WriteValueToAttribute hands the result to SetAttributeValue.
        /// </summary>
        protected virtual object ConvertValueToAttributeValue(DataType value)
        {
            return value;
        }

        protected virtual void WriteValueToAttribute(object sender, IAttribute attribute, DataType value)
        {
            object attributeValue = this.ConvertValueToAttributeValue(value);

            this.SetAttributeValue(sender, attribute, attributeValue);
        }

        protected virtual void SetAttributeValue(object sender, IAttribute attribute, object value)
        {
            // The sender arrives already mapped by UpdateAttributeFromValue through
            // GetSenderForOutside.
            attribute.ChangeFrom(sender, value);
        }

        /// <summary>
        /// Handler on the bound attribute's ValueChanged. It passes fromAttribute true so the new
        /// value is not written back to the attribute that raised the event, and it ignores events
        /// whose sender is this component.
        /// </summary>
        private void ValueAttributeValueChanged(object sender, IAttribute attribute)
        {
            // Si cet objet compte parmi les objets actifs :
            // ---------------------------------------------
            if (this.Enabled && sender != this)
            {
                // Mise à jour de la valeur de la variable :
                // -----------------------------------------

                try
                {
                    if (this.UpdateValueFromAttributeAllowed)
                    {
                        DataType value = this.ReadValueFromAttribute(attribute);

                        this.SetValue(sender, value, true);
                    }
                }
                catch (InvalidCastException exception)
                {
                    if (this.Tool != null)
                    {
                        this.Tool.Kernel.ServicesManager.NotifyError(ErrorLevel.FAILURE, exception.Message);
                    }
                    else
                    {
                        throw exception;
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Commande :

        #region Properties

        #region ValueCommandDataId

        /// <summary>
        /// Changing the id removes the entry under the old id from Tool.CommandData, then
        /// UpdateValueCommandData writes or removes under the new one. Unlike the attribute path,
        /// this setter works before Initialize and while disabled.
        /// </summary>
        public string ValueCommandDataId
        {
            get
            {
                return this.valueCommandDataId;
            }
            set
            {
                // Si changement :
                // ---------------
                bool valueHasChanged = false;

                // Null and empty are handled as in ValueAttributeFullPath: null over an empty id
                // is no change, an empty string over null is a change.
                if (value != null)
                    valueHasChanged = !value.Equals(this.ValueCommandDataId);
                else
                    valueHasChanged = !String.IsNullOrEmpty(this.ValueCommandDataId);

                if (valueHasChanged)
                {
                    // Supprimer l'ancienne valeur du tool :
                    // -------------------------------------
                    if (this.ValueCommandDataId != null
                        && this.Tool != null)
                    {
                        // The old entry is removed whatever the state flags are, even while
                        // ForbidExternalManagement is set.
                        bool containsAlready = this.Tool.CommandData.ContainsKey(this.ValueCommandDataId);

                        if (containsAlready)
                        {
                            this.Tool.CommandData.Remove(this.ValueCommandDataId);
                        }
                    }

                    // Remplacer la valeur :
                    // ---------------------
                    this.valueCommandDataId = value;

                    // Mettre à jour des données de Commandes
                    // --------------------------------------
                    this.UpdateValueCommandData();
                }
            }
        }

        #endregion

        #endregion

        #region Virtual

        /// <summary>
        /// Keeps at most one entry, keyed by ValueCommandDataId, in Tool.CommandData. It holds
        /// GetValueCommandData() only when enabled, activated and allowed, and either an attribute
        /// is bound or DisableValueCommandDataIfNoAttributeAllowed is false; otherwise an existing
        /// entry is removed. Example: with both flags true and no attribute, the entry is removed,
        /// and binding an attribute re-adds it only once something calls this again, such as a
        /// value change or Update.
        /// </summary>
        protected virtual void UpdateValueCommandData()
        {
            // Si nous avons le droit de modifier les valeurs de commandes
            // -----------------------------------------------------------

            if (!this.ForbidExternalManagement)
            {
                // Si nous disposons d'un tool :
                // -----------------------------
                if (this.ValueCommandDataId != null && this.Tool != null)
                {
                    // Si l'objet est activé 
                    // ---------------------
                    bool needTodelete = true;

                    // Si nous contenons déjà le tool :
                    // --------------------------------
                    bool containsAlready = this.Tool.CommandData.ContainsKey(this.ValueCommandDataId);

                    // Si le composant est activé :
                    // ----------------------------
                    if (this.Enabled && this.Activated)
                    {
                        // Si la modification est permise :
                        // --------------------------------
                        if (this.UpdateValueCommandDataAllowed)
                        {
                            // Si la disponibilité est vérifiée :
                            // ----------------------------------
                            if (!this.DisableValueCommandDataIfNoAttributeAllowed
                                || this.ValueAttribute != null)
                            {
                                // Si il contient déjà l'élément :
                                // -------------------------------
                                object valueCommandData = this.GetValueCommandData();

                                if (this.Tool.CommandData.ContainsKey(this.ValueCommandDataId))
                                {
                                    this.Tool.CommandData[this.ValueCommandDataId] = valueCommandData;
                                }
                                else
                                {
                                    this.Tool.CommandData.Add(this.ValueCommandDataId, valueCommandData);
                                }

                                needTodelete = false;
                            }
                        }
                    }

                    // Si l'élément est toujours là, il faut le supprimer :
                    // ----------------------------------------------------

                    if (needTodelete)
                    {
                        if (containsAlready)
                        {
                            this.Tool.CommandData.Remove(this.ValueCommandDataId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the result of GetValue, an external copy that in read-from-attribute mode is also
        /// a fresh read.
        /// </summary>
        protected virtual object GetValueCommandData()
        {
            return this.GetValue();
        }

        #region UpdateValueCommandDataAllowed

        /// <summary>
        /// Only a real change is stored, and it re-evaluates the CommandData entry immediately.
        /// </summary>
        public bool UpdateValueCommandDataAllowed
        {
            get { return this.updateValueCommandDataAllowed; }
            set
            {
                // If value has changed :
                // ----------------------

                bool valueHasChanged = this.UpdateValueCommandDataAllowed != value;

                if (valueHasChanged)
                {
                    this.updateValueCommandDataAllowed = value;
                    this.UpdateValueCommandData();
                }
            }
        }

        #endregion

        #region DisableValueCommandDataIfNoAttributeAllowed

        /// <summary>
        /// Only a real change is stored, and it re-evaluates the CommandData entry immediately;
        /// false lets the entry exist without a bound attribute.
        /// </summary>
        public bool DisableValueCommandDataIfNoAttributeAllowed
        {
            get { return this.disableValueCommandDataIfNoAttributeAllowed; }

            set
            {
                // If value has changed
                // --------------------

                bool valueHasChanged = this.DisableValueCommandDataIfNoAttributeAllowed != value;

                if (valueHasChanged)
                {
                    this.disableValueCommandDataIfNoAttributeAllowed = value;
                    this.UpdateValueCommandData();
                }
            }
        }

        #endregion

        #endregion

        #endregion

        #region Service :

        #region Properties

        #region ValueChangedServiceId

        /// <summary>
        /// Plain setters for the three service settings: changing them launches nothing, they are
        /// read at the next LaunchValueChangedService.
        /// </summary>
        public string ValueChangedServiceId
        {
            get { return this.valueChangedServiceId; }
            set { this.valueChangedServiceId = value; }
        }

        #endregion

        #region ValueChangedServiceAllowed

        public bool ValueChangedServiceAllowed
        {
            get { return this.valueChangedServiceAllowed; }
            set { this.valueChangedServiceAllowed = value; }
        }

        #endregion

        #region ValueChangedServiceIfNoAttributeAllowed

        public bool ValueChangedServiceIfNoAttributeAllowed
        {
            get { return this.valueChangedServiceIfNoAttributeAllowed; }
            set { this.valueChangedServiceIfNoAttributeAllowed = value; }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Runs the named internal service with Tool.CommandData and the current value. That
        /// requires enabled, activated, outside Update's ForbidExternalManagement window, a
        /// non-empty id and launching allowed. It also needs a bound attribute unless the
        /// IfNoAttribute flag is true. Without a tool it does nothing.
        /// </summary>
        protected virtual void LaunchValueChangedService()
        {
            // Si le lanceur est activé :
            // --------------------------
            if (this.Enabled && this.Activated)
            {
                if (!this.ForbidExternalManagement)
                {
                    // Si c'est autorisé à lancer des services :
                    // -----------------------------------------
                    bool keepGoing = !String.IsNullOrEmpty(this.ValueChangedServiceId);

                    if (keepGoing && this.ValueChangedServiceAllowed)
                    {
                        // Si il reste à autoriser que les opérations de services ne
                        // soient permises qu'en présence de l'attribut.
                        // ----------------------------------------------------------
                        if (this.ValueChangedServiceIfNoAttributeAllowed || this.ValueAttribute != null)
                        {
                            // Lancer le service interne associé :
                            // -----------------------------------

                            if (this.Tool != null)
                            {
                                // When called from OnValueChanged, CommandData has already been
                                // refreshed, so the collection handed to the service carries the
                                // new value under this component's id when that entry is kept.
                                this.Tool.Kernel.ServicesManager.ExecuteInternalService(
                                    this.ValueChangedServiceId,
                                    this.Tool.CommandData,
                                    this.GetValue()
                                    );
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion

        #region Configuration :

        #region ValueData

        /// <summary>
        /// A missing or empty defaultValue keeps the current default; otherwise the derived
        /// ConvertValueFromString parses it, and nothing here catches what it throws.
        /// </summary>
        public virtual void LoadValueDataConfiguration(XmlReader configurationReader)
        {
            // Default value :
            // ---------------
            string xmlDefaultValue = configurationReader[_ValueDataDefaultValueXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlDefaultValue))
            {
                this.DefaultValue = this.ConvertValueFromString(xmlDefaultValue);
            }
        }

        #endregion

        #region AttributeData

        /// <summary>
        /// Each flag is applied only when present and accepted by Boolean.TryParse, which ignores
        /// case and surrounding spaces: "True" works, "1" or "yes" is ignored. The path is set
        /// last, so the read mode and update flags are already in place when the path setter
        /// resolves and reads the attribute.
        /// </summary>
        public virtual void LoadAttributeDataConfiguration(XmlReader configurationReader)
        {
            // Valeur de lecture seule :
            // -------------------------
            string xmlReadFromAttributeValue = configurationReader[_AttributeDataReadFromAttributeXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlReadFromAttributeValue))
            {
                bool boolReadFromAttributeValue;

                if (Boolean.TryParse(xmlReadFromAttributeValue, out boolReadFromAttributeValue))
                {
                    // Like the path, ReadFromAttributeValue is ignored before Initialize, and the
                    // two Allowed flags that follow are ignored while disabled.
                    this.ReadFromAttributeValue = boolReadFromAttributeValue;
                }
            }

            // Valeurs autorisant la lecture/écriture :
            // ----------------------------------------
            string xmlIsValueEditable = configurationReader[_AttributeDataUpdateAttributeFromValueXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlIsValueEditable))
            {
                bool boolIsValueEditable;

                if (Boolean.TryParse(xmlIsValueEditable, out boolIsValueEditable))
                {
                    this.UpdateAttributeFromValueAllowed = boolIsValueEditable;
                }
            }

            string xmlIsValueFromAttributeUpdateable = configurationReader[_AttributeDataUpdateValueFromAttributeXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlIsValueFromAttributeUpdateable))
            {
                bool boolIsValueFromAttributeUpdateable;

                if (Boolean.TryParse(xmlIsValueFromAttributeUpdateable, out boolIsValueFromAttributeUpdateable))
                {
                    this.UpdateValueFromAttributeAllowed = boolIsValueFromAttributeUpdateable;
                }
            }

            string xmlIsValueWithDefaultUpdateable = configurationReader[_AttributeDataUpdateWithDefaultValueIfNoAttributeXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlIsValueWithDefaultUpdateable))
            {
                bool boolIsValueWithDefaultUpdateable;

                if (Boolean.TryParse(xmlIsValueWithDefaultUpdateable, out boolIsValueWithDefaultUpdateable))
                {
                    this.UpdateValueWithDefaultIfNoAttributeAllowed = boolIsValueWithDefaultUpdateable;
                }
            }

            // Valeur attribut :
            // -----------------
            string xmlValueAttribute = configurationReader[_AttributeDataValueAttributeXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlValueAttribute))
            {
                this.ValueAttributeFullPath = xmlValueAttribute;
            }
        }

        #endregion

        #region CommandData

        /// <summary>
        /// The flags are set before the id, so the UpdateValueCommandData run by the id setter
        /// already sees the configured flags.
        /// </summary>
        public virtual void LoadCommandDataConfiguration(XmlReader configurationReader)
        {
            // Données gérées par le tool :
            // ----------------------------

            string xmlUpdateValueCommandData = configurationReader[_CommandDataUpdateValueCommandDataXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlUpdateValueCommandData))
            {
                bool boolUpdateValueCommandData;

                if (Boolean.TryParse(xmlUpdateValueCommandData, out boolUpdateValueCommandData))
                {
                    this.UpdateValueCommandDataAllowed = boolUpdateValueCommandData;
                }
            }

            string xmlDisableValueCommandDataIfNoAttribute = configurationReader[_CommandDataDisableValueCommandDataIfNoAttributeXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlDisableValueCommandDataIfNoAttribute))
            {
                bool boolDisableValueCommandDataIfNoAttribute;

                if (Boolean.TryParse(xmlDisableValueCommandDataIfNoAttribute, out boolDisableValueCommandDataIfNoAttribute))
                {
                    this.DisableValueCommandDataIfNoAttributeAllowed = boolDisableValueCommandDataIfNoAttribute;
                }
            }

            string xmlValueCommandDataId = configurationReader[_CommandDataValueCommandDataIdXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlValueCommandDataId))
            {
                this.ValueCommandDataId = xmlValueCommandDataId;
            }
        }

        #endregion

        #region ServiceData

        /// <summary>
        /// Same present-and-parseable rule as the other loaders; the id goes straight into the
        /// field, which its plain property setter would also do.
        /// </summary>
        public virtual void LoadServiceDataConfiguration(XmlReader configurationReader)
        {
            string xmlUseValueChangedService =
                configurationReader[_ServiceDataUseValueChangedServiceXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlUseValueChangedService))
            {
                bool boolUseValueChangedService;
                if (
                    Boolean.TryParse(xmlUseValueChangedService,
                        out boolUseValueChangedService))
                {
                    this.ValueChangedServiceAllowed = boolUseValueChangedService;
                }
            }

            string xmlUseValueChangedServiceIfNoAttribute =
                configurationReader[_ServiceDataUseValueChangedServiceIfNoAttributeXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlUseValueChangedServiceIfNoAttribute))
            {
                bool boolUseValueChangedServiceIfNoAttribute;
                if (
                    Boolean.TryParse(xmlUseValueChangedServiceIfNoAttribute,
                        out boolUseValueChangedServiceIfNoAttribute))
                {
                    this.ValueChangedServiceIfNoAttributeAllowed = boolUseValueChangedServiceIfNoAttribute;
                }
            }

            string xmlValueChangedServiceId = configurationReader[_ServiceDataValueChangedServiceIdXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlValueChangedServiceId))
            {
                this.valueChangedServiceId = xmlValueChangedServiceId;
            }
        }

        #endregion

        #region StateData

        /// <summary>
        /// Assigning Enabled or Activated runs their change hooks at once, so reading StateData can
        /// trigger Update, CommandData changes and a service launch in the middle of loading.
        /// </summary>
        public virtual void LoadStateDataConfiguration(XmlReader configurationReader)
        {
            string xmlEnabled = configurationReader[_StateDataEnabledXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlEnabled))
            {
                bool boolEnabled;

                if (Boolean.TryParse(xmlEnabled, out boolEnabled))
                {
                    // Turning Enabled on here runs Update before later nodes are read;
                    // LoadConfiguration runs Update again once all nodes are read.
                    this.Enabled = boolEnabled;
                }
            }

            string xmlActivated = configurationReader[_StateDataActivatedXmlAttributeName];

            if (!String.IsNullOrEmpty(xmlActivated))
            {
                bool boolActivated;

                if (Boolean.TryParse(xmlActivated, out boolActivated))
                {
                    this.Activated = boolActivated;
                }
            }
        }

        #endregion

        #endregion

        #region Outils :

        #region Tool

        /// <summary>
        /// Plain setter: assigning a tool does not create or move the CommandData entry; that waits
        /// for the next UpdateValueCommandData.
        /// </summary>
        public ICommandTool Tool
        {
            get
            {
                return this.tool;
            }
            set
            {
                this.tool = value;
            }
        }
        #endregion

        #endregion

        #region IComponent

        #region Initialize

        /// <summary>
        /// Must precede configuration. It opens the Initialized gate checked by SetValue and by the
        /// path, attribute and read-mode setters. It also clears both first-time flags, so the next
        /// value and attribute assignments notify even when unchanged.
        /// </summary>
        public virtual void Initialize()
        {
            this.Initialized = true;

            this.ValueIsInitialized = false;
            this.ValueAttributeIsInitialized = false;
        }

        /// <summary>
        /// The attribute is cleared while still initialized, so the setter detaches, notifies with
        /// null and, if enabled, may apply the default before the gate closes;
        /// ValueAttributeIsInitialized stays as it is until the next Initialize.
        /// </summary>
        public virtual void Release()
        {
            this.ValueAttribute = null;

            this.Initialized = false;

            this.ValueIsInitialized = false;
        }

        public bool Initialized
        {
            get { return this.initialized; }
            protected set { this.initialized = value; }
        }

        #endregion

        #region State

        /// <summary>
        /// Only a real change is stored and runs OnEnabledChanged, which reruns Update.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                bool valueHasChanged = this.Enabled != value;

                if (valueHasChanged)
                {
                    this.enabled = value;
                    this.OnEnabledChanged();
                }
            }
        }

        /// <summary>
        /// Only a real change is stored and runs OnActivatedChanged, which refreshes CommandData
        /// and launches the service on activation.
        /// </summary>
        public bool Activated
        {
            get
            {
                return this.activated;
            }
            set
            {
                bool valueHasChanged = this.Activated != value;

                if (valueHasChanged)
                {
                    this.activated = value;
                    this.OnActivatedChanged();
                }
            }
        }

        #endregion

        #region Configuration

        /// <summary>
        /// The root reader passes the child nodes to the Load...Configuration handlers; Update then
        /// resolves the attribute and syncs everything once with the final settings.
        /// </summary>
        public virtual void LoadConfiguration(XmlReader configurationReader)
        {
            this.RootXmlReader.Read(configurationReader);

            this.Update();
        }

        /// <summary>
        /// While enabled it resolves the attribute from the path, pulls its value, then offers the
        /// value to the attribute. ForbidExternalManagement is set meanwhile, so those changes
        /// neither touch CommandData nor launch the service. After clearing the flag it refreshes
        /// CommandData once and, when enabled, launches the service once, which still requires
        /// Activated.
        /// </summary>
        protected virtual void Update()
        {
            // Pas de management externe :
            // ---------------------------
            this.ForbidExternalManagement = true;

            // Mise à jour des paramètres :
            // ----------------------------
            if (this.Enabled)
            {
                // The attribute is resolved first so the pull below reads from the binding for the
                // current path.
                this.UpdateAttribute();
                this.UpdateValueFromAttribute(this.InternalSenderTool);
                this.UpdateAttributeFromValue(this, this.InternalValue);
            }

            // Management externe :
            // --------------------
            this.ForbidExternalManagement = false;
            // CommandData is refreshed after the flag is cleared, which also removes the entry
            // when the component is disabled or deactivated.
            this.UpdateValueCommandData();


            // Lancement du service de notification :
            if (this.Enabled)
            {
                this.LaunchValueChangedService();
            }
        }

        #endregion

        #endregion

        #region Xml CustomNodeReaders

        #region Root
        
        /// <summary>
        /// The root reader and its provider, which pairs it with the DataComponentBaseConfiguration
        /// name, are exposed read-only; the constructor builds and wires them.
        /// </summary>
        public CustomNodeReader RootXmlReader
        {
            get { return this.rootXmlReader; }
        }

        public CustomNodeReader.StaticReaderProviderFromName RootXmlReaderProvider
        {
            get { return this.rootXmlReaderProvider; }
        }
        #endregion

        #region ValueDataXmlReader

        /// <summary>
        /// The child readers are public, so other code can attach further RootRead handlers next to
        /// the ones the constructor registers.
        /// </summary>
        public CustomNodeReader ValueDataXmlReader
        {
            get { return this.valueDataXmlReader; }
        }

        public CustomNodeReader.StaticReaderProviderFromName ValueDataXmlReaderProvider
        {
            get { return this.valueDataXmlReaderProvider; }
        }

        #endregion

        #region AttributeData

        public CustomNodeReader AttributeDataXmlReader
        {
            get { return this.attributeDataXmlReader; }
        }

        public CustomNodeReader.StaticReaderProviderFromName AttributeDataXmlReaderProvider
        {
            get { return this.attributeDataXmlReaderProvider; }
        }
        #endregion

        #region CommandDataXmlReader

        public CustomNodeReader CommandDataXmlReader
        {
            get { return this.commandDataXmlReader; }
        }

        public CustomNodeReader.StaticReaderProviderFromName CommandDataXmlReaderProvider
        {
            get { return this.commandDataXmlReaderProvider; }
        }

        #endregion

        #region ServiceDataXmlReader

        public CustomNodeReader ServiceDataXmlReader
        {
            get { return this.serviceDataXmlReader; }
        }

        public CustomNodeReader.StaticReaderProviderFromName ServiceDataXmlReaderProvider
        {
            get { return this.serviceDataXmlReaderProvider; }
        }
        #endregion

        #region StateDataXmlReader

        public CustomNodeReader StateDataXmlReader
        {
            get { return this.stateDataXmlReader; }
        }

        public CustomNodeReader.StaticReaderProviderFromName StateDataXmlReaderProvider
        {
            get { return this.stateDataXmlReaderProvider; }
        }
        #endregion
        #endregion
    }
}

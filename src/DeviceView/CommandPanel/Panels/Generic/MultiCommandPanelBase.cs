/*
 * Hosts several child command panels in one WinForms functional panel and builds them from an XML
 * configuration file. A tree of CustomNodeReader objects mirrors the expected XML nesting, and
 * each reader's RootRead event calls one loading method here. Those methods resolve attribute
 * paths into IAttribute bindings for title, enabled and visible state, and look child panels up by
 * id through the base GetPanel. The bindings work both ways, and per-property flags keep a value
 * pushed from an attribute from being written back to it. Activation changes from any child are
 * copied into IsActive. Release then releases only the children this panel initialized.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using System.Collections.Generic;

using ArchitectureLayer.Architecture;

using GUILibraryInterfaces.FunctionalPanel;

using Tools.Xml;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;

using Syncfusion.Windows.Forms.Tools;


namespace DeviceView.CommandPanel.Panels.Generic
{
	/// <summary>
	/// Description résumée de MultiCommandPanelBase.
	/// </summary>
	public class MultiCommandPanelBase : FunctionalPanel,
		KernelInterfaces.Techno.IScreenContainer,
        ICommandPanel
	{
        #region Constants
        private const string _FunctionNameEnabledAttributeValueChanged = "EnabledAttributeValueChanged";
        private const string _FunctionNameEnabledAttribute = "EnabledAttribute";
        private const string _FunctionNameVisibleAttributeValueChanged = "VisibleAttributeValueChanged";
        private const string _FunctionNameVisibleAttribute = "VisibleAttribute";
        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
        private const string _FunctionNameRelease = "Release";
        private const string _FunctionNameSetPropertyValue = "SetPropertyValue";

        private const string _FunctionNameLoadRootDataConfiguration = "LoadRootDataConfiguration";

        private const string _FunctionNameLoadCommandPanelConfigurationData = "LoadCommandPanelConfigurationData";


        private const string _FunctionNameLoadBehaviourDataInterfaceDataConfiguration = "LoadBehaviourDataInterfaceDataConfiguration";
        private const string _FunctionNameGetAttribute = "GetAttribute";

        private const string _ParameterNameConfigurationReader = "configurationReader";

        /// <summary>
        /// Format templates in which the first two placeholders form a dash-separated prefix and
        /// the later placeholders carry the specific name, id, path or type.
        /// </summary>
        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
        private const string _ErrorMsgCanNotFindAttribute = "{0}-{1} : can not find the attribute \"{2}\".";
        private const string _ErrorMsgCanNotGetValueTypeFromAttribute = "{0}-{1} : can not get a \"{2}\" value type from the attribute \"{3}\".";
        private const string _ErrorMsgIsAlreadyReleased = "{0}-{1} : command panel \"{2}\" is already released.";
        private const string _ErrorMsgPropertyHasBadType = "{0}-{1} : the given property value for \"{2}\" has the bad type \"{3}\" : type \"{4}\" is expected.";
        private const string _ErrorMsgNoConfigurationReader = "{0}-{1} : no configuration reader has been provided. Use \"ConfigurationXmlReader\" accessor to provide one.";
        private const string _ErrorMsgCanNotGetCommandPanel = "{0}-{1} : can not get the command panel of id \"{2}\".";
        private const string _ErrorMsgInvalidCommandPanelId = "{0}-{1} : invalid command panel id : \"{2}\".";
        private const string _ErrorMsgCanNotRetrieveParametersManagerFromPath = "{0}-{1} : can not retrieve the parameters manager from attribute path \"{2}\".";
        private const string _ErrorMsgCanNotRetrieveParametersManagerFromId = "{0}-{1} : can not retrieve the parameters manager with id \"{2}\".";
        private const string _ErrorMsgCanNotRetrieveAttributeRelativePathFromFullPath = "{0}-{1} : can not retrieve the attribute relative path from full path \"{2}\".";
        private const string _ErrorMsgCanNotRetrieveAttributeFromFullPath = "{0}-{1} : can not retrieve the attribute with full path \"{2}\".";
        private const string _ErrorMsgCanNotGetCommandPanelConfigurationFileFullPath = "{0}-{1} : can not get the configuration file full path for the command panel \"{2}\".";

        /// <summary>
        /// Relative path, resolved through the kernel by ConfigurationXsdFilePath with no owning
        /// element, then used to validate files opened by LoadConfiguration(string).
        /// </summary>
        private const string _CommandPanelConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Panels\Generic\MultiCommandPanelBaseConfigurationSchema.xsd";

        /// <summary>
        /// Element and attribute names that the constructor gives to the readers and that the
        /// loading methods look up, so renaming one changes which XML the panel accepts.
        /// </summary>
        private const string _RootXmlNodeName = "MultiCommandPanelDescription";
        private const string _RootTitleXmlAttributeName = "titleAttributeFullPath";
        private const string _BehaviourDataXmlNodeName = "BehaviourData";
        private const string _BehaviourDataInterfaceDataXmlNodeName = "InterfaceData";
        private const string _BehaviourDataInterfaceDataEnabledAttributeFullPathXmlAttributeName = "enabledAttributeFullPath";
        private const string _BehaviourDataInterfaceDataVisibleAttributeFullPathXmlAttributeName = "visibleAttributeFullPath";
        private const string _CommandPanelDescriptionsXmlNodeName = "CommandPanelDescriptions";
        private const string _CommandPanelDescriptionsCommandPanelDescriptionXmlNodeName = "CommandPanelDescription";
        private const string _CommandPanelDescriptionsCommandPanelDescriptionCommandIdXmlAttributeName = "id";
        private const string _CommandPanelDescriptionsCommandPanelDescriptionCommandConfigurationFilePathXmlAttributeName = "configurationFilePath";



        /// <summary>
        /// This variable is used to identify PropertyId in the function SetPropertyValue
        /// </summary>
        public const string _ArchitectureElementOwnerGuiPropertyId = "ARCHITECTURE_ELEMENT_OWNER";
        /// <summary>
        /// This variable is used to identify PropertyId in the function SetPropertyValue
        /// </summary>
        public const string _InitializeGuiPropertyId = "INITIALIZE";
        /// <summary>
        /// This variable is used to identify PropertyId in the function SetPropertyValue
        /// </summary>
        public const string _ReleaseGuiPropertyId = "RELEASE";
        /// <summary>
        /// This variable is used to identify PropertyId in the function SetPropertyValue
        /// </summary>
        public const string _ConfigureGuiPropertyId = "CONFIGURE";

        #endregion Constants


		#region VariablesMembres
        /// <summary>
        /// Disposed by Dispose only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;



        /// <summary>
        /// Starts as an empty string, so the first Title assignment of any non-empty text counts as
        /// a change and runs OnTitleChanged.
        /// </summary>
        private string title;

        /// <summary>
        /// The bound attribute, if any, plus a flag that is true only while Title is being set from
        /// that attribute, so UpdateTitleAttribute does not echo the value back.
        /// </summary>
        private IAttribute titleAttribute;
        private bool titleChangedFromAttribute;

        /// <summary>
        /// This class's own enabled flag, defaulting to false; the base control's Enabled is hidden
        /// by the property below and is not touched here.
        /// </summary>
        private bool enabled;

        /// <summary>
        /// While enabledChangedFromAttribute is true, UpdateEnabledAttribute skips the write-back,
        /// in the same way as for the title.
        /// </summary>
        private IAttribute enabledAttribute;
        private bool enabledChangedFromAttribute;

        /// <summary>
        /// This class's own visible flag, defaulting to false; it is kept apart from the base
        /// control's Visible, just as enabled is.
        /// </summary>
        private bool visible;

        /// <summary>
        /// Same binding and echo-suppression pair as for enabled, applied to visibility.
        /// </summary>
        private IAttribute visibleAttribute;
        private bool visibleChangedFromAttribute;

        /// <summary>
        /// Set through SetPropertyValue; LoadCommandPanelConfigurationData passes it to the kernel
        /// as the base for resolving child configuration file paths.
        /// </summary>
        private IArchitectureElement architectureElementOwner;

        /// <summary>
        /// Exposed through IsInitialized and IsReleased, both with protected setters; Release sets
        /// isReleased so that later calls do nothing.
        /// </summary>
        private bool isInitialized;
        private bool isReleased;


        /// <summary>
        /// Holds only the descriptors of panels this instance initialized (IsManaged true), keyed
        /// by panel id; Release walks these values.
        /// </summary>
        private readonly Dictionary<string, CommandPanelDescripor> commandPanelDescriptors;
        /// <summary>
        /// Every child panel found while loading, in document order, whether or not this instance
        /// initialized it; exposed read-only through CommandPanels.
        /// </summary>
        private readonly List<ICommandPanel> commandPanels;
        /// <summary>
        /// One lookup helper shared by every descriptor; its delegate is pointed at base.GetPanel
        /// in the constructor.
        /// </summary>
        private readonly CommandPanelDescriptorTools commandPanelDescriptorTools;

        /// <summary>
        /// Mirrors the last activation state reported by any child panel.
        /// </summary>
        private bool isActive = false;


        #region ReaderDefinition
        /// <summary>
        /// The reader that LoadConfiguration(XmlReader) hands the document to; the constructor sets
        /// it to RootXmlReader, and subclasses may replace it.
        /// </summary>
        private Tools.Xml.CustomNodeReader configurationXmlReader;


        /// <summary>
        /// Each reader matches one XML element name, and each provider pairs a reader with that
        /// name so a parent reader can pass matching child elements to it.
        /// </summary>
        private readonly Tools.Xml.CustomNodeReader rootXmlReader;
        private readonly Tools.Xml.CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider;


        private readonly Tools.Xml.CustomNodeReader behaviourDataXmlReader;
        private readonly Tools.Xml.CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider;

        private readonly Tools.Xml.CustomNodeReader behaviourDataInterfaceDataXmlReader;
        private readonly Tools.Xml.CustomNodeReader.StaticReaderProviderFromName behaviourDataInterfaceDataXmlReaderProvider;


        private readonly Tools.Xml.CustomNodeReader commandPanelDescriptionsXmlReader;
        private readonly Tools.Xml.CustomNodeReader.StaticReaderProviderFromName commandPanelDescriptionsXmlReaderProvider;


        private readonly Tools.Xml.CustomNodeReader commandPanelDescriptionXmlReader;
        private readonly Tools.Xml.CustomNodeReader.StaticReaderProviderFromName commandPanelDescriptionXmlReaderProvider;
        #endregion ReaderDefinition
        #endregion VariablesMembres


        #region Interfaces
        /// <summary>
        /// Libération des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			// Usual dispose pattern: managed components are released only on an explicit Dispose,
			// never from finalization.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Code généré par le Concepteur de composants
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // MultiCommandPanelBase
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "MultiCommandPanelBase";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.Size = new System.Drawing.Size(1010, 120);
            this.ResumeLayout(false);

		}
		#endregion
        #endregion Interfaces


        #region Construction
        /// <summary>
        /// Construit un panel de commande prêt à être utilisé.
        /// </summary>
        protected MultiCommandPanelBase()
            : base()
        {
            // The collections are created before the readers are linked, because the RootRead
            // handlers clear and fill them.
            this.title = string.Empty;

            this.commandPanelDescriptors = new Dictionary<string, CommandPanelDescripor>();
            this.commandPanels = new List<ICommandPanel>();
            this.commandPanelDescriptorTools = new CommandPanelDescriptorTools();




            #region ReaderInstanciation
            // One reader per element of the expected layout: the root, the
            // CommandPanelDescriptions list, each CommandPanelDescription, BehaviourData and its
            // InterfaceData.
            this.rootXmlReader = new CustomNodeReader(_RootXmlNodeName);

            this.behaviourDataXmlReader = new CustomNodeReader(_BehaviourDataXmlNodeName);
            this.behaviourDataInterfaceDataXmlReader = new CustomNodeReader(_BehaviourDataInterfaceDataXmlNodeName);

            this.commandPanelDescriptionsXmlReader = new CustomNodeReader(_CommandPanelDescriptionsXmlNodeName);


            this.commandPanelDescriptionXmlReader = new CustomNodeReader(_CommandPanelDescriptionsCommandPanelDescriptionXmlNodeName);

            #endregion ReaderInstanciation

            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();


            // Descriptors resolve panels through commandPanelDescriptorTools.GetPanel, which calls
            // this delegate, so no descriptor may look up a panel before this assignment.
            this.commandPanelDescriptorTools.GetPanelDelegate = base.GetPanel;


            #region ReaderConstruction
            // The root provider keeps the root node name; the ConfigurationXmlReader setter and
            // CommandPanelConfigurationRootNodeName retarget it later.
            this.rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.RootXmlReader, _RootXmlNodeName);

            this.commandPanelDescriptionsXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandPanelDescriptionsXmlReader, _CommandPanelDescriptionsXmlNodeName);

            this.behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataXmlReader, _BehaviourDataXmlNodeName);
            this.behaviourDataInterfaceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataInterfaceDataXmlReader, _BehaviourDataInterfaceDataXmlNodeName);

            this.commandPanelDescriptionXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandPanelDescriptionXmlReader, _CommandPanelDescriptionsCommandPanelDescriptionXmlNodeName);
            #endregion ReaderConstruction


            #region ReaderLinking
            // Builds the expected nesting: the root holds CommandPanelDescriptions and
            // BehaviourData, CommandPanelDescriptions holds CommandPanelDescription entries, and
            // BehaviourData holds InterfaceData.
            this.RootXmlReader.RegisterChildReader(this.commandPanelDescriptionsXmlReaderProvider);
            this.RootXmlReader.RegisterChildReader(this.behaviourDataXmlReaderProvider);

            this.commandPanelDescriptionsXmlReader.RegisterChildReader(this.commandPanelDescriptionXmlReaderProvider);


            this.behaviourDataXmlReader.RegisterChildReader(this.behaviourDataInterfaceDataXmlReaderProvider);



            //Make this work when only the configuration is loaded
            this.ConfigurationXmlReader = this.RootXmlReader;

            //Readers events association
            this.RootXmlReader.RootRead += this.LoadRootDataConfiguration;
            // The list-level handler clears the collections and the per-entry handler adds each
            // panel, so reading a new description list rebuilds the children from empty.
            this.commandPanelDescriptionsXmlReader.RootRead += this.LoadCommandPanelsConfigurationData;

            this.CommandPanelDescriptionXmlReader.RootRead += this.LoadCommandPanelConfigurationData;

            this.behaviourDataInterfaceDataXmlReader.RootRead += this.LoadBehaviourDataInterfaceDataConfiguration;
            #endregion ReaderLinking

        }
		#endregion Construction

        #region Destructeur
        /// <summary>
        /// Destructor called to notify the instance is being destruct
        /// It removes callbacks registration
        /// </summary>
        ~MultiCommandPanelBase()
        {
            // Detaches the four RootRead handlers that the constructor attached.
            this.RootXmlReader.RootRead -= this.LoadRootDataConfiguration;
            this.commandPanelDescriptionsXmlReader.RootRead -= this.LoadCommandPanelsConfigurationData;
            this.CommandPanelDescriptionXmlReader.RootRead -= this.LoadCommandPanelConfigurationData;
            this.behaviourDataInterfaceDataXmlReader.RootRead -= this.LoadBehaviourDataInterfaceDataConfiguration;
        }
        #endregion Destructeur

        protected IList<ICommandPanel> CommandPanels
        {
            get
            {
                // AsReadOnly returns a wrapper over the live list, so later loads and clears show
                // through it, but callers cannot add or remove entries.
                return this.commandPanels.AsReadOnly();
            }
        }


        /// <summary>
        /// Gets the kernel
        /// </summary>
        protected IKernel Kernel
        {
            get
            {
                // Fetched on every access from the base property bag under the key "KERNEL"; the
                // `as` cast yields null when the value is missing or is not an IKernel.
                return this.GetPropertyValue("KERNEL") as IKernel;
            }
        }

        /// <summary>
        /// Gets or sets the current architecture owner (the architecture element which owns this command panel)
        /// </summary>
        protected IArchitectureElement ArchitectureElementOwner
        {
            get
            {
                return this.architectureElementOwner;
            }
            set
            {
                this.architectureElementOwner = value;
            }
        }


        /// <summary>
        /// Splits the full path into its first node, which is the id of a parameters manager
        /// registered with the kernel, and the rest, which is the attribute path inside that
        /// manager. It returns null if the first node is empty, the id is unknown, the manager
        /// lookup gives null, the remaining path is empty, or the element found is not an
        /// IAttribute.
        /// </summary>
        protected IAttribute GetAttribute(string attributeFullPath)
        {
            IAttribute returned = null;

            string parametersManagerId = ElementPath._GetFirstNode(attributeFullPath);
            bool isNotStringEmpty = !string.IsNullOrEmpty(parametersManagerId);
            //Checks the 1rst node is valid
            if (isNotStringEmpty)
            {
                //Checks the parameters manager exists
                bool contains = this.Kernel.ElementsProvider.ContainsElement(parametersManagerId);
                // Existence is checked before the typed GetElement call, so an unknown id simply
                // gives a null result.
                if (contains)
                {
                    ParametersManagerBrick parameterManagerBrick = this.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(parametersManagerId);
                    //Checks the parameters manager is valid
                    if (parameterManagerBrick != null)
                    {
                        string attributeRelativePath = ElementPath._RemoveFirstNode(attributeFullPath);

                        isNotStringEmpty = !string.IsNullOrEmpty(attributeRelativePath);
                        if (isNotStringEmpty)
                        {
                            // The `as` cast turns an element that is not an attribute into null
                            // instead of throwing.
                            returned = parameterManagerBrick.GetElement(attributeRelativePath) as ParametersManager.Valorizations.Attributes.IAttribute;
                        }
                    }
                }
            }

            // A null result handed to the TitleAttribute, EnabledAttribute or VisibleAttribute
            // setters unbinds any previously bound attribute.
            return returned;
        }


        protected bool IsActive
        {
            get
            {
                return this.isActive;
            }
            set
            {
                // Assigning the current value again does nothing, so ActivatedChanged fires only
                // on a real transition.
                bool change = this.IsActive != value;
                if (change)
                {
                    this.isActive = value;
                    this.OnActivatedChanged();
                }
            }
        }

        protected virtual void OnActivatedChanged()
        {
            // The null check covers the case where no handler has subscribed yet.
            if (this.ActivatedChanged != null)
            {
                //Trigger the event
                this.ActivatedChanged(this.IsActive);
            }
        }


        /// <summary>
        /// Defines the configuration XSD schema file path
        /// </summary>
        protected virtual string ConfigurationXsdFilePath
        {
            get
            {
                // Passes a null owner, so the schema path is resolved without an element-specific
                // base, unlike child configuration paths.
                return this.Kernel.GetFullAbsoluteDataPath(null, _CommandPanelConfigurationXsdPath);
            }
        }

        /// <summary>
        /// Opens the file through Reading.CreateXmlReaderFromFile, checked against
        /// ConfigurationXsdFilePath, and hands it to the reader tree; both true flags are passed
        /// through unchanged. The using block disposes the reader even if loading throws.
        /// </summary>
        public virtual void LoadConfiguration(string configurationFilePath)
        {
            string configurationXsdFilePath = this.ConfigurationXsdFilePath;
            using (XmlReader configurationReader = Reading.CreateXmlReaderFromFile(configurationFilePath, true, true, configurationXsdFilePath))
            {
                // Moves the reader onto the first node before the reader tree sees it.
                configurationReader.Read();
                this.LoadConfiguration(configurationReader);

                configurationReader.Close();
            }
        }
        #region Xml Configuration loading
        /// <summary>
        /// Charge la configuration d'après lea configuration xml sous forme du XmlReader fourni
        /// </summary>
        /// <param name="configurationReader">Le XmlReader sur la configuration xml à utiliser</param>
        protected virtual void LoadConfiguration(XmlReader configurationReader)
        {
            // Goes through ConfigurationXmlReader, not RootXmlReader directly, so a subclass that
            // swaps the top-level reader changes what is parsed.
            this.ConfigurationXmlReader.Read(configurationReader);
        }

        /// <summary>
        /// A missing or empty titleAttributeFullPath leaves the current title binding alone. A path
        /// that does not resolve binds null, which unbinds the previous attribute but keeps the
        /// current Title text.
        /// </summary>
        protected virtual void LoadRootDataConfiguration(XmlReader configurationReader)
        {
            string value = configurationReader[_RootTitleXmlAttributeName];

            bool isNotStringEmpty = !string.IsNullOrEmpty(value);
            if (isNotStringEmpty)
            {
			    IAttribute titleAttribute = this.GetAttribute(value);
                this.TitleAttribute = titleAttribute;
            }
        }

        /// <summary>
        /// The enabled and visible paths are handled independently, so either one may be omitted;
        /// each follows the same missing-versus-unresolved rule as the title.
        /// </summary>
        protected virtual void LoadBehaviourDataInterfaceDataConfiguration(XmlReader configurationReader)
        {
            string value = configurationReader[_BehaviourDataInterfaceDataEnabledAttributeFullPathXmlAttributeName];

            bool isNotStringEmpty = !string.IsNullOrEmpty(value);
            if (isNotStringEmpty)
            {
                IAttribute enabledAttribute = this.GetAttribute(value);
                this.EnabledAttribute = enabledAttribute;
            }

            value = configurationReader[_BehaviourDataInterfaceDataVisibleAttributeFullPathXmlAttributeName];

            isNotStringEmpty = !string.IsNullOrEmpty(value);
            if (isNotStringEmpty)
            {
                IAttribute visibleAttribute = this.GetAttribute(value);
                this.VisibleAttribute = visibleAttribute;
            }
        }

        /// <summary>
        /// Clears both collections when a CommandPanelDescriptions element is read, so the
        /// CommandPanelDescription entries that follow rebuild them.
        /// </summary>
        protected virtual void LoadCommandPanelsConfigurationData(XmlReader configurationReader)
        {
            this.commandPanelDescriptors.Clear();
            this.commandPanels.Clear();
        }

        /// <summary>
        /// Loads the configuration data using the supplied XmlReader
        /// </summary>
        /// <param name="configurationReader">The XmlReader used to read the configuration data</param>
        protected virtual void LoadCommandPanelConfigurationData(XmlReader configurationReader)
        {
            // An entry without an id is skipped entirely.
            string commandPanelId = configurationReader[_CommandPanelDescriptionsCommandPanelDescriptionCommandIdXmlAttributeName];

            bool isNotStringEmpty = !string.IsNullOrEmpty(commandPanelId);
            if (isNotStringEmpty)
            {
                // A new descriptor is made for each entry, all sharing one tools object; the panel
                // itself is resolved lazily when CommandPanel is first read.
                var commandPanelDescriptor = new CommandPanelDescripor(commandPanelId, this.commandPanelDescriptorTools);
                // Unmanaged by default: a panel that is already initialized is only referenced
                // here, and Release leaves it to whoever initialized it.
                commandPanelDescriptor.IsManaged = false;

                string commandPanelConfigurationFilePath = configurationReader[_CommandPanelDescriptionsCommandPanelDescriptionCommandConfigurationFilePathXmlAttributeName];

                // Null when GetPanel finds no panel with this id or finds one that is not an
                // ICommandPanel; such an entry is then ignored.
                ICommandPanel commandPanel = commandPanelDescriptor.CommandPanel;
                if (commandPanel != null)
                {
                    //1rst step : initialize the command panel if needed
                    if (!commandPanel.IsInitialized)
                    {
                        // This instance claims only panels that are not yet initialized. It marks
                        // the descriptor managed and stores it, where a repeated id overwrites the
                        // earlier descriptor. It then initializes the panel before loading its
                        // configuration.
                        commandPanelDescriptor.IsManaged = true;
                        this.commandPanelDescriptors[commandPanelId] = commandPanelDescriptor;
                        commandPanel.Initialize();


                        isNotStringEmpty = !string.IsNullOrEmpty(commandPanelConfigurationFilePath);
                        if (isNotStringEmpty)
                        {
                            // The child's file path is resolved relative to the owning
                            // architecture element. An empty configurationFilePath or an empty
                            // resolved path leaves the child initialized but not configured.
                            string commandPanelConfigurationFileFullPath = this.Kernel.GetFullAbsoluteDataPath(this.ArchitectureElementOwner, commandPanelConfigurationFilePath);

                            isNotStringEmpty = !string.IsNullOrEmpty(commandPanelConfigurationFileFullPath);
                            if (isNotStringEmpty)
                            {
                                commandPanel.LoadConfiguration(commandPanelConfigurationFileFullPath);
                            }
                        }
                    }

                    //2nd step : add the command panel in the command panel collection
                    this.commandPanels.Add(commandPanel);

                    //Links the command panel ActivatedChanged event
                    commandPanel.ActivatedChanged += this.CommandPanelActivatedChangeHandler;
                    // Every child listed here starts disabled, whatever state it had before.
                    commandPanel.Enabled = false;
                }
            }
        }
        #endregion Xml Configuration loading


        #region Title
        /// <summary>
        /// Moves the ValueChanged subscription from the old attribute to the new one, then copies
        /// the attribute's text into Title with the echo flag set. Setting null only unbinds and
        /// leaves Title as it is.
        /// </summary>
        protected IAttribute TitleAttribute
        {
            get
            {
                return this.titleAttribute;
            }
            set
            {
                if (this.titleAttribute != null)
                {
                    this.titleAttribute.ValueChanged -= this.TitleAttributeValueChanged;
                }

                this.titleAttribute = value;

                if (this.titleAttribute != null)
                {
                    this.titleAttribute.ValueChanged += this.TitleAttributeValueChanged;

                    this.titleChangedFromAttribute = true;
                    this.Title = this.titleAttribute.AsString();
                    this.titleChangedFromAttribute = false;
                }
            }
        }


        /// <summary>
        /// Updates the title attribute value after a title interface change
        /// </summary>
        protected virtual void UpdateTitleAttribute()
        {
            // Writes back only when the change did not come from the attribute itself.
            if ((this.titleAttribute != null) && !this.titleChangedFromAttribute)
            {
                // Passes this panel as the sender, which TitleAttributeValueChanged checks so it
                // can ignore the resulting notification.
                this.titleAttribute.ChangeFromString(this, this.Title);
            }
        }

        /// <summary>
        /// Updates the title interface after a title change
        /// </summary>
        protected virtual void UpdateTitleInterface()
        {
        }

        /// <summary>
        /// Refreshes the screen first, then the bound attribute, and only then notifies
        /// TitleChanged subscribers, so they see both already updated.
        /// </summary>
        protected virtual void OnTitleChanged(EventArgs eventArguments)
        {
            this.UpdateTitleInterface();
            this.UpdateTitleAttribute();

            if (this.TitleChanged != null)
            {
                //Triggers the event
                this.TitleChanged(this.Title);
            }
        }
        #endregion Title


        #region Enabled
        /// <summary>
		/// Gets or sets whether the panel is enabled
		/// </summary>
		public virtual bool Enabled
		{
			get
			{
				return this.enabled;
			}
			set
			{
                // Only a real change stores the value and runs OnEnabledChanged; since the field
                // defaults to false, setting false first does nothing.
                bool change = this.Enabled != value;
				if (change)
				{
					this.enabled = value;
					this.OnEnabledChanged(new EventArgs());
				}
			}
		}


        protected IAttribute EnabledAttribute
        {
            get
            {
                return this.enabledAttribute;
            }
            set
            {
                if (this.enabledAttribute != null)
                {
                    this.enabledAttribute.ValueChanged -= this.EnabledAttributeValueChanged;
                }

                this.enabledAttribute = value;

                if (this.enabledAttribute != null)
                {
                    this.enabledAttribute.ValueChanged += this.EnabledAttributeValueChanged;

                    bool enabled;
                    // bool.TryParse accepts "true" or "false" in any letter case, so "True"
                    // enables the panel. Text such as "1" or "yes" fails to parse and leaves
                    // Enabled unchanged, although the subscription stays in place.
                    bool result = bool.TryParse(this.enabledAttribute.AsString(), out enabled);
                    if (result)
                    {
                        this.enabledChangedFromAttribute = true;
                        this.Enabled = enabled;
                        this.enabledChangedFromAttribute = false;
                    }
                }
            }
        }

        protected virtual void UpdateEnabledAttribute()
        {
            if ((this.enabledAttribute != null) && !this.enabledChangedFromAttribute)
            {
                // bool.ToString gives "True" or "False", which the TryParse calls in this class
                // read back correctly.
                string valueString = this.Enabled.ToString();
                this.enabledAttribute.ChangeFromString(this, valueString);
            }
        }

        /// <summary>
        /// Updates the enabled interface after an enabled change
        /// </summary>
        protected virtual void UpdateEnabledInterface()
        {
        }

		/// <summary>
		/// Unlike the title, no public event is raised here; the only effects are the screen hook
		/// and the attribute write-back.
		/// </summary>
		protected virtual void OnEnabledChanged(EventArgs eventArguments)
		{
            this.UpdateEnabledInterface();
            this.UpdateEnabledAttribute();
		}
		#endregion Enabled


		#region Visible
        /// <summary>
        /// Gets or sets whether the panel is visible
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return this.visible;
            }
            set
            {
                // Same change-only rule as Enabled; the backing field starts false.
                bool change = this.Visible != value;
                if (change)
                {
                    this.visible = value;
                    this.OnVisibleChanged(new EventArgs());
                }
            }
        }


        protected IAttribute VisibleAttribute
        {
            get
            {
                return this.visibleAttribute;
            }
            set
            {
                if (this.visibleAttribute != null)
                {
                    this.visibleAttribute.ValueChanged -= this.VisibleAttributeValueChanged;
                }

                this.visibleAttribute = value;

                if (this.visibleAttribute != null)
                {
                    this.visibleAttribute.ValueChanged += this.VisibleAttributeValueChanged;

                    bool visible;
                    // Same parsing rule as for enabled: only "true" or "false", in any letter
                    // case, changes Visible.
                    bool result = bool.TryParse(this.visibleAttribute.AsString(), out visible);
                    if (result)
                    {
                        this.visibleChangedFromAttribute = true;
                        this.Visible = visible;
                        this.visibleChangedFromAttribute = false;
                    }
                }
            }
        }

        protected virtual void UpdateVisibleAttribute()
        {
            if ((this.visibleAttribute != null) && !this.visibleChangedFromAttribute)
            {
                // Written as "True" or "False", which the parser above accepts.
                string valueString = this.Visible.ToString();
                this.visibleAttribute.ChangeFromString(this, valueString);
            }
        }

        /// <summary>
        /// Updates the visible interface after a visible change
        /// </summary>
        protected virtual void UpdateVisibleInterface()
        {
        }

        protected virtual void OnVisibleChanged(EventArgs eventArguments)
        {
            // Screen hook first, then the attribute write-back; no public event is raised for
            // visibility.
            this.UpdateVisibleInterface();
            this.UpdateVisibleAttribute();
        }
        #endregion Visible


        #region Attribute handling
        /// <summary>
        /// Ignores notifications whose sender is this panel, which is the sender this class passes
        /// to ChangeFromString. Any other source updates Title with the echo flag set.
        /// </summary>
        private void TitleAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                this.titleChangedFromAttribute = true;
                this.Title = attribute.AsString();
                this.titleChangedFromAttribute = false;
            }
        }


        /// <summary>
        /// Text that does not parse as a boolean is ignored, so Enabled keeps its previous value.
        /// </summary>
        private void EnabledAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                bool enabled;
                bool result = bool.TryParse(attribute.AsString(), out enabled);
                if (result)
                {
                    this.enabledChangedFromAttribute = true;
                    this.Enabled = enabled;
                    this.enabledChangedFromAttribute = false;
                }
            }
        }

        /// <summary>
        /// Same rule as for enabled: notifications from this panel or with text that does not parse
        /// change nothing.
        /// </summary>
        private void VisibleAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                bool visible;
                bool result = bool.TryParse(attribute.AsString(), out visible);
                if (result)
                {
                    this.visibleChangedFromAttribute = true;
                    this.Visible = visible;
                    this.visibleChangedFromAttribute = false;
                }
            }
        }
        #endregion Attribute handling

        /// <summary>
        /// Every child's report overwrites IsActive, so the most recent report from any child wins.
        /// IsActive raises this panel's own ActivatedChanged only when the value actually flips.
        /// </summary>
        protected virtual void CommandPanelActivatedChangeHandler(bool activated)
        {
            this.IsActive = activated;
        }


        #region ICommandPanel member definition
        /// <summary>
        /// INITIALIZE, RELEASE and CONFIGURE are handled here only and are not forwarded. The owner
        /// key is stored only when its value is an IArchitectureElement, yet it is still forwarded
        /// to the base class. CONFIGURE does nothing unless its value is a string path. Every other
        /// key goes straight to the base implementation.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            bool passToBaseClass = true;

            switch (propertyName)
            {
                case _ArchitectureElementOwnerGuiPropertyId:
                    if (propertyValue != null)
                    {
                        if (propertyValue is IArchitectureElement)
                        {
                            this.ArchitectureElementOwner = (IArchitectureElement)propertyValue;
                        }
                    }
                    break;

                case _InitializeGuiPropertyId:
                    this.Initialize();
                    passToBaseClass = false;
                    break;

                case _ReleaseGuiPropertyId:
                    this.Release();
                    passToBaseClass = false;
                    break;

                case _ConfigureGuiPropertyId:
                    if (propertyValue != null)
                    {
                        if (propertyValue is string)
                        {
                            this.LoadConfiguration((string)propertyValue);
                        }
                    }
                    passToBaseClass = false;
                    break;
            }

            if (passToBaseClass)
            {
                base.SetPropertyValue(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Read or write the command panel title
        /// </summary>
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                // Strings are compared by value, so assigning identical text raises nothing; null
                // and "" count as different values.
                bool change = this.Title != value;
                if (change)
                {
                    this.title = value;

                    this.OnTitleChanged(new EventArgs());
                }
            }
        }

        /// <summary>
        /// Templated event type standing for a command panel title change
        /// </summary>
        public event CommandPanelTitleChangeDelegate TitleChanged;


        public bool IsInitialized
        {
            get
            {
                return this.isInitialized;
            }
            protected set
            {
                this.isInitialized = value;
            }
        }

        public bool IsReleased
        {
            get
            {
                return this.isReleased;
            }
            protected set
            {
                this.isReleased = value;
            }
        }

        /// <summary>
        /// Does nothing here; subclasses supply initialization and can report it through the
        /// protected IsInitialized setter.
        /// </summary>
        public virtual void Initialize()
        {
        }

        public virtual void Release()
        {
            // The guard makes repeated calls harmless; the flag is set only after every managed
            // child has been released.
            if (!this.IsReleased)
            {
                // Only descriptors in the dictionary, which are the managed ones, are visited;
                // panels that were merely referenced are left alone.
                foreach (CommandPanelDescripor commandPanelDescriptor in this.commandPanelDescriptors.Values)
                {
                    if (commandPanelDescriptor.IsManaged)
                    {
                        ICommandPanel commandPanel = commandPanelDescriptor.CommandPanel;

                        // The handler is detached before releasing the child, so a final
                        // activation change from it cannot reach this panel.
                        commandPanel.ActivatedChanged -= this.CommandPanelActivatedChangeHandler;

                        commandPanel.Release();
                    }
                }

                this.IsReleased = true;
            }
        }

        public Control CommandPanelControl
        {
            get
            {
                // The panel is itself the control that callers embed.
                return this;
            }
        }

        /// <summary>
        /// Templated event type standing for a command panel activation change
        /// </summary>
        public event CommandPanelActivatedChangeDelegate ActivatedChanged;



        /// <summary>
        /// Function called when panel must release all its elements
        /// Some things are done here before entirely releasing panel
        /// </summary>
        public virtual void OnReadyToRelease()
        {
        }

        /// <summary>
        /// Function called to know if if panel can be released
        /// If NO, release is not allowed
        /// </summary>
        public virtual bool RequestToReleaseScreen()
        {
            // Always allows release unless a subclass overrides this.
            return true;
        }

        #endregion ICommandPanel member definition


        protected CustomNodeReader ConfigurationXmlReader
        {
            get
            {
                return this.configurationXmlReader;
            }
            set
            {
                // Also points the root provider at the new reader, so a parent reader that uses
                // this provider parses with the replacement.
                this.configurationXmlReader = value;

                this.rootXmlReaderProvider.SetReader(this.configurationXmlReader);
            }
        }

        protected string CommandPanelConfigurationRootNodeName
        {
            get
            {
                // The element name the root provider matches; it starts as
                // MultiCommandPanelDescription, and subclasses may rename it.
                return this.rootXmlReaderProvider.NodeName;
            }
            set
            {
                this.rootXmlReaderProvider.NodeName = value;
            }
        }

        protected CustomNodeReader RootXmlReader
        {
            get
            {
                return this.rootXmlReader;
            }
        }

        protected CustomNodeReader.IReaderProvider RootXmlReaderProvider
        {
            get
            {
                return this.rootXmlReaderProvider;
            }
        }


        protected CustomNodeReader BehaviourDataXmlReader
        {
            get
            {
                return this.behaviourDataXmlReader;
            }
        }

        protected CustomNodeReader BehaviourDataInterfaceDataXmlReader
        {
            get
            {
                return this.behaviourDataInterfaceDataXmlReader;
            }
        }

        protected CustomNodeReader CommandPanelDescriptionsXmlReader
        {
            get
            {
                return this.commandPanelDescriptionsXmlReader;
            }
        }

        protected CustomNodeReader CommandPanelDescriptionXmlReader
        {
            get
            {
                return this.commandPanelDescriptionXmlReader;
            }
        }



        /// <summary>
        /// Wraps one configured child id. It caches the resolved panel and records whether this
        /// container initialized it and so owns its release.
        /// </summary>
        private class CommandPanelDescripor
        {
            private const string _FunctionNameCommandPanel = "CommandPanel";

            private const string _ErrorMsgCanNotGetCommandPanel = "{0}-{1} : can not get the command panel of id \"{2}\".";

            private readonly ITools tools;

            private readonly string commandPanelId;
            private ICommandPanel commandPanel;

            /// <summary>
            /// The @ prefix makes this a verbatim identifier, so the field's name is just
            /// "managed".
            /// </summary>
            private bool @managed;



            public CommandPanelDescripor(string commandPanelId, ITools tools)
            {
                this.commandPanelId = commandPanelId;
                this.tools = tools;
            }

            public string CommandPanelId
            {
                get
                {
                    return this.commandPanelId;
                }
            }

            public ICommandPanel CommandPanel
            {
                get
                {
                    // Looks the panel up only while none is cached, so a failed lookup is tried
                    // again on the next access, while a success is kept.
                    if ((this.commandPanel == null) && (this.tools != null))
                    {
                        this.commandPanel = this.tools.GetPanel(this.commandPanelId) as ICommandPanel;
                    }
                    return this.commandPanel;
                }
            }

            public bool IsManaged
            {
                get
                {
                    return this.@managed;
                }
                set
                {
                    this.@managed = value;
                }
            }


            /// <summary>
            /// Lookup abstraction that lets descriptors find panels by id without depending on the
            /// container class.
            /// </summary>
            public interface ITools
            {
                GUILibraryInterfaces.BaseClassContainer.IPanelContainer GetPanel(string thePanelId);
            }
        }

        /// <summary>
        /// Adapter that forwards panel lookups to a delegate, which must be assigned before
        /// GetPanel is called; the containing panel sets it to base.GetPanel in its constructor.
        /// </summary>
        private class CommandPanelDescriptorTools : CommandPanelDescripor.ITools
        {
            public delegate GUILibraryInterfaces.BaseClassContainer.IPanelContainer GetPanelDelegateDefinition(string thePanelId);

            private GetPanelDelegateDefinition getPanelDelegate = null;



            public GetPanelDelegateDefinition GetPanelDelegate
            {
                get
                {
                    return this.getPanelDelegate;
                }
                set
                {
                    this.getPanelDelegate = value;
                }
            }


            public GUILibraryInterfaces.BaseClassContainer.IPanelContainer GetPanel(string thePanelId)
            {
                // Invokes the delegate directly, with no null check of its own.
                return this.getPanelDelegate(thePanelId);
            }
        }
    }
}

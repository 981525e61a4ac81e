/*
 * Abstract base for a command shown in a command panel. The constructor links a tree of XML node
 * readers so that one configuration document fills several parts: the interface component (title,
 * colours, enabled, visible), the extra-data list, the behaviour request-state data, and a
 * custom-data hook for subclasses. A tool assigned through Tool is passed to every registered tool
 * customer. Initialize and Release run the registered interface components and both component
 * managers through their lifecycle. Title, colour, enabled and visible changes are relayed to the
 * graphical interface that a subclass creates in Initialize. Request-state changes are forwarded
 * to the abstract OnCommandRequestStateChanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Xml;

using ParametersManager;
using ParametersManager.Valorizations.Attributes;

using CommonTools.IO;

using Architecture = ArchitectureLayer.Architecture;

using DeviceView.CommandPanel.Commands.Generic.Component;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using DeviceView.CommandPanel.Panels.Generic;

using Tools.Xml;


namespace DeviceView.CommandPanel.Commands.Generic
{
	public abstract class CommandBase : ICommand, ICommandToolCustomer
	{
		private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
		private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";
		private const string _FunctionNameCommandRequestStateChangedHandler = "CommandRequestStateChangedHandler";
		
		private const string _ParameterNameConfigurationReader = "configurationReader";
		private const string _ParameterNameEventArguments = "eventArguments";
		
		private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
		private const string _ErrorMsgNoConfigurationReader = "{0}-{1} : no configuration reader has been provided. Use \"ConfigurationXmlReader\" accessor to provide one.";
		private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
		private const string _ErrorMsgBadParamaterType = "{0}-{1} : parameter \"{2}\" has type \"{3}\", type \"{4}\" is expected.";
		
		private const string _CommandRequestStateComponentId = "CommandRequestStateDataComponent";
		
		/// <summary>
		/// Integer codes stored in the request-state data component through CommandRequestState; 0
		/// is the null state and -1 the error state.
		/// </summary>
		protected const int _CommandRequestStateError = -1;
		protected const int _CommandRequestStatePending = 1;
		protected const int _CommandRequestStateExecuted = 2;
		protected const int _CommandRequestStateNull = 0;
		
		/// <summary>
		/// Relative schema path that ConfigurationXsdFilePath resolves through the tool; without a
		/// tool, the resolved path is null.
		/// </summary>
		private const string _CommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Generic\CommandBaseConfigurationSchema.xsd";
		/// <summary>
		/// The expected XML is a CommandConfiguration root holding CommandCommonData and
		/// CommandCustomData. CommandCommonData in turn holds ExtraDataList and BehaviourData, and
		/// BehaviourData holds RequestStateData.
		/// </summary>
		private const string _RootXmlNodeName = "CommandConfiguration";
		private const string _CommonDataXmlNodeName = "CommandCommonData";
		private const string _CommonDataBehaviourDataXmlNodeName = "BehaviourData";
		private const string _CommonDataBehaviourDataRequestDataXmlNodeName = "RequestStateData";
		private const string _CustomDataXmlNodeName = "CommandCustomData";
		
		/// <summary>
		/// Each ExtraData element under ExtraDataList is identified by its extraDataId attribute
		/// and describes one typed component, using one of the five element names below.
		/// </summary>
		private const string _CommonDataExtraDataListXmlNodeName = "ExtraDataList";
		private const string _CommonDataExtraDataListExtraDataXmlNodeName = "ExtraData";
		private const string _CommonDataExtraDataListExtraDataComponentIdXmlAttributeName = "extraDataId";
		private const string _CommonDataExtraDataListExtraDataBooleanDataXmlNodeName = "BooleanData";
		private const string _CommonDataExtraDataListExtraDataEnumYesNoDataXmlNodeName = "EnumYesNoData";
		private const string _CommonDataExtraDataListExtraDataStringDataXmlNodeName = "StringData";
		private const string _CommonDataExtraDataListExtraDataColorStringDataXmlNodeName = "ColorStringData";
		private const string _CommonDataExtraDataListExtraDataUnsignedShortDataXmlNodeName = "UnsignedShortData";
		
		private readonly string id;
		
		/// <summary>
		/// Holds the title, colours, enabled and visible state; the Title, Enabled and Visible
		/// members read from it and write to it.
		/// </summary>
		private readonly CommandInterfaceComponentBase commandInterfaceComponent;
		
		// Shared
		private ICommandBaseGraphicalInterface graphicalInterface = null;
		/// <summary>
		/// Initial values are pushed into the interface component by the constructor, so a command
		/// starts disabled and visible.
		/// </summary>
		private bool enabled = false;
		private bool visible = true;
		private ICommandTool tool = null;
		/// <summary>
		/// Registered in CommandDataComponentManager under a fixed id and filled from the
		/// RequestStateData node.
		/// </summary>
		private readonly IntegerDataComponentDefault commandRequestStateDataComponent;
		private bool useCommandRequest = true;
	
		/// <summary>
		/// Ordered and free of duplicates; the Initialize, Update and Release loops visit the
		/// components in registration order.
		/// </summary>
		private readonly List<IInterfaceComponent> interfaceComponents = new List<IInterfaceComponent>();
		/// <summary>
		/// Extra-data components are filled by extraDataComponentLoader; command data components
		/// hold the request state. Both managers are tool customers.
		/// </summary>
		private readonly ComponentManager extraDataComponentManager = new ComponentManager();
		private readonly ComponentManager commandDataComponentManager = new ComponentManager();
		
		// From Kernel
		protected Architecture.IKernel kernel = null;
		
		/// <summary>
		/// Title picture selection stays inactive until UseTitlePictureUpdate is set to true.
		/// </summary>
		private bool useTitlePictureUpdate = false;
		private Image titlePictureCommandDisabled = null;
		private Image titlePictureCommandEnabled = null;
		private Image titlePictureUnknownState = null;
		private IAttribute titlePictureAttribute = null;
		/// <summary>
		/// Maps the string form of TitlePictureAttribute's value to the picture shown while the
		/// command is enabled.
		/// </summary>
		private IDictionary<string, Image> titlePictures = null;
		
		// XML Reader
		// Shared
		private CustomNodeReader configurationXmlReader = null;
		
		private readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);
		
		private CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider = null;
		
		private readonly CustomNodeReader behaviourDataXmlReader = new CustomNodeReader(_CommonDataBehaviourDataXmlNodeName);
		
		private CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider = null;
		
		private readonly CustomNodeReader customDataXmlReader = new CustomNodeReader(_CustomDataXmlNodeName);
		
		private CustomNodeReader.StaticReaderProviderFromName customDataXmlReaderProvider = null;
		
		private readonly ComponentLoader extraDataComponentLoader;
		
		/// <summary>
		/// Objects that receive the current tool on registration and whenever Tool is assigned.
		/// </summary>
		private readonly IList<ICommandToolCustomer> commandToolCustomers = new List<ICommandToolCustomer>();
		
		private readonly InternalSenderTool internalSenderTool;
		
		/// <summary>
		/// Statement order matters: the components and loaders must exist before their reader
		/// providers are registered, and rootXmlReaderProvider must exist before
		/// ConfigurationXmlReader is assigned at the end.
		/// </summary>
		protected CommandBase(string commandId, Architecture.IKernel kernel)
		{
			this.id = commandId;
			
			this.kernel = kernel;
			
			this.commandInterfaceComponent = new CommandInterfaceComponentBase(this.kernel);
			
			this.commandRequestStateDataComponent = new IntegerDataComponentDefault(this.kernel);
			
			this.extraDataComponentLoader = new ComponentLoader(this.kernel);
			
			this.internalSenderTool = new InternalSenderTool(this);

			// Registers the sender tool itself as an internal sender, alongside the interface
			// components and the graphical interface added later.
			this.InternalSenderTool.RegisterInternalSender(this.InternalSenderTool);
			
			// Reading the CommandCustomData node calls the LoadCustomConfiguration hook, which is
			// how subclasses read their own settings.
			this.CustomDataXmlReader.RootRead += LoadCustomConfiguration;
			
			// Registration also makes the interface component a tool customer and an internal
			// sender.
			this.RegisterInterfaceComponent(this.CommandInterfaceComponent);
			
			// Registering the managers lets Tool assignments reach the components they hold.
			this.RegisterCommandToolCustomer(this.ExtraDataComponentManager);
			this.RegisterCommandToolCustomer(this.CommandDataComponentManager);
			
			// The interface component's reader matches CommandCommonData, so the common data sits
			// under that element.
			this.CommandInterfaceComponent.ConfigurationRootNodeName = CommandBase._CommonDataXmlNodeName;
			
			this.CommandInterfaceComponent.SetEnabled(this, this.enabled);
			this.CommandInterfaceComponent.SetVisible(this, this.visible);
			
			// The request-state component reads RequestStateData, which sits under BehaviourData.
			this.CommandRequestStateDataComponent.RootXmlReaderProvider.NodeName = CommandBase._CommonDataBehaviourDataRequestDataXmlNodeName;
			this.CommandDataComponentManager.Add(CommandBase._CommandRequestStateComponentId, this.CommandRequestStateDataComponent);
			
			// The loader adds each ExtraData component it reads to ExtraDataComponentManager; the
			// following lines name the element for each supported data type.
			this.ExtraDataComponentLoader.ComponentManager = this.ExtraDataComponentManager;
			this.ExtraDataComponentLoader.RootXmlReaderProvider.NodeName = CommandBase._CommonDataExtraDataListXmlNodeName;
			this.ExtraDataComponentLoader.ComponentContainerXmlReaderProvider.NodeName = CommandBase._CommonDataExtraDataListExtraDataXmlNodeName;
			this.ExtraDataComponentLoader.ComponentIdXmlAttributeName = CommandBase._CommonDataExtraDataListExtraDataComponentIdXmlAttributeName;
			this.ExtraDataComponentLoader.BoolDataComponentDescriptorXmlReaderProvider.NodeName = CommandBase._CommonDataExtraDataListExtraDataBooleanDataXmlNodeName;
			this.ExtraDataComponentLoader.EnumYesNoDataComponentDescriptorXmlReaderProvider.NodeName = CommandBase._CommonDataExtraDataListExtraDataEnumYesNoDataXmlNodeName;
			this.ExtraDataComponentLoader.StringDataComponentDescriptorXmlReaderProvider.NodeName = CommandBase._CommonDataExtraDataListExtraDataStringDataXmlNodeName;
			this.ExtraDataComponentLoader.ColorStringDataComponentDescriptorXmlReaderProvider.NodeName = CommandBase._CommonDataExtraDataListExtraDataColorStringDataXmlNodeName;
			this.ExtraDataComponentLoader.UnsignedShortDataComponentDescriptorXmlReaderProvider.NodeName = CommandBase._CommonDataExtraDataListExtraDataUnsignedShortDataXmlNodeName;
			
			// Each value change of the request state reaches OnCommandRequestStateChanged through
			// CommandRequestStateChangedHandler.
			this.CommandRequestStateDataComponent.ValueChanged += this.CommandRequestStateChangedHandler;
			
			// Each provider binds a reader to the node name it should match;
			// ConfigurationRootNodeName can later rename the root node.
			this.rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.RootXmlReader, CommandBase._RootXmlNodeName);
			this.customDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CustomDataXmlReader, CommandBase._CustomDataXmlNodeName);
			this.behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.BehaviourDataXmlReader, CommandBase._CommonDataBehaviourDataXmlNodeName);
			
			// ExtraDataList and BehaviourData are children of CommandCommonData, while
			// CommandCommonData and CommandCustomData are children of the root.
			this.CommandInterfaceComponent.RootXmlReader.RegisterChildReader(this.ExtraDataComponentLoader.RootXmlReaderProvider);
			
			this.RootXmlReader.RegisterChildReader(this.CommandInterfaceComponent.RootXmlReaderProvider);
			this.RootXmlReader.RegisterChildReader(this.customDataXmlReaderProvider);
			
			this.CommandInterfaceComponent.RootXmlReader.RegisterChildReader(this.BehaviourDataXmlReaderProvider);
			this.BehaviourDataXmlReader.RegisterChildReader(this.CommandRequestStateDataComponent.RootXmlReaderProvider);
			
			// The setter dereferences rootXmlReaderProvider, so this assignment must come after it
			// is created.
			this.ConfigurationXmlReader = this.RootXmlReader;
		}
		
		/// <summary>
		/// Runs at garbage collection: it calls Release, then drops the sender registration, tool
		/// customers, interface components and both event subscriptions.
		/// </summary>
		~CommandBase()
		{
			this.Release();
			
			this.InternalSenderTool.UnregisterInternalSender();
			
			this.UnregisterCommandToolCustomers();
			
			this.interfaceComponents.Clear();
			
			this.CommandRequestStateDataComponent.ValueChanged -= this.CommandRequestStateChangedHandler;
			
			this.CustomDataXmlReader.RootRead -= LoadCustomConfiguration;
		}
		
		
		/// <summary>
		/// Receives the new integer value each time the request-state component raises ValueChanged
		/// with integer value-change arguments.
		/// </summary>
		protected abstract void OnCommandRequestStateChanged(object sender, int requestState);
		
		public abstract void LaunchCommand(params object[] arguments);
		
		protected InternalSenderTool InternalSenderTool
		{
			get
			{
				return this.internalSenderTool;
			}
		}
		
		/// <summary>
		/// A component already in the list is ignored. A new one gets the current tool at once and
		/// becomes an internal sender.
		/// </summary>
		protected void RegisterInterfaceComponent(IInterfaceComponent interfaceComponent)
		{
			bool isRegistered = this.interfaceComponents.Contains(interfaceComponent);
			
			if(!isRegistered)
			{
				this.interfaceComponents.Add(interfaceComponent);
				
				this.RegisterCommandToolCustomer(interfaceComponent);
				
				this.InternalSenderTool.RegisterInternalSender(interfaceComponent);
			}
		}
		
		/// <summary>
		/// The count is read once, so a component registered during the loop is not initialized by
		/// this pass.
		/// </summary>
		protected void InitializeInterfaceComponents()
		{
			for(int i = this.interfaceComponents.Count, j = 0; j < i; j++)
			{
				this.interfaceComponents[j].Initialize();
			}
		}
		
		protected void ReleaseInterfaceComponents()
		{
			for(int i = this.interfaceComponents.Count, j = 0; j < i; j++)
			{
				this.interfaceComponents[j].Release();
			}
		}
		
		/// <summary>
		/// Called after configuration loading and before the panel is displayed, so that components
		/// reflect their loaded data.
		/// </summary>
		protected void UpdatesInterfaceComponents()
		{
			for(int i = this.interfaceComponents.Count, j = 0; j < i; j++)
			{
				this.interfaceComponents[j].Update();
			}
		}
		
		protected virtual CommandInterfaceComponentBase CommandInterfaceComponent
		{
			get
			{
				return this.commandInterfaceComponent;
			}
		}
		
		protected virtual ICommandBaseGraphicalInterface GraphicalInterface
		{
			get
			{
				return this.graphicalInterface;
			}
		}
		
		protected bool UseCommandRequest
		{
			get
			{
				return this.useCommandRequest;
			}
			
			set
			{
				this.useCommandRequest = value;
			}
		}
		
		/// <summary>
		/// The setter writes only when the value differs, so repeating the current code does not
		/// reach the data component.
		/// </summary>
		protected int CommandRequestState
		{
			get
			{
				return this.CommandRequestStateDataComponent.GetValue();
			}
			
			set
			{
				bool mustUpdate = this.CommandRequestState != value;
				
				if(mustUpdate)
				{
					this.CommandRequestStateDataComponent.SetValue(this, value);
				}
			}
		}
		
		/// <summary>
		/// Event arguments of another type are ignored, and no notification is raised for them.
		/// </summary>
		private void CommandRequestStateChangedHandler(object sender, EventArgs eventArguments)
		{
			DataComponentBase<int>.ValueChangedEventArguments castEventArguments = eventArguments as DataComponentBase<int>.ValueChangedEventArguments;
			
			if(castEventArguments != null)
			{
				this.OnCommandRequestStateChanged(sender, castEventArguments.DataValue);
			}
		}
		
		protected ComponentManager ExtraDataComponentManager
		{
			get
			{
				return this.extraDataComponentManager;
			}
		}
		
		protected ComponentManager CommandDataComponentManager
		{
			get
			{
				return this.commandDataComponentManager;
			}
		}
		
		protected IntegerDataComponentDefault CommandRequestStateDataComponent
		{
			get
			{
				return this.commandRequestStateDataComponent;
			}
		}
		
		protected ComponentLoader ExtraDataComponentLoader
		{
			get
			{
				return this.extraDataComponentLoader;
			}
		}
		
		/// <summary>
		/// Assigning the tool, null included, passes it to every registered customer. Customers
		/// registered later receive it in RegisterCommandToolCustomer.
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
		    	
		    	for(int i = this.commandToolCustomers.Count, j = 0; j < i; j++)
		    	{
		    		this.commandToolCustomers[j].Tool = this.Tool;
		    	}
		    }
		}
		
		// From ICommand
		public virtual Control Control
		{
			// Returns null before Initialize, after Release, or when CreateGraphicalInterface
			// returned null.
			get
			{
				Control control = null;
				
				if(this.GraphicalInterface != null)
				{
					control = this.GraphicalInterface.Control; 
				}
				
				return control;
			}
		}
		
		public string Id
		{
			get
			{
				return this.id;
			}
		}
		
		/// <summary>
		/// The title lives in the interface component; setting it raises TitleValueChanged, which
		/// updates the graphical interface once Initialize has subscribed.
		/// </summary>
		public virtual string Title
		{
			get
			{
				return this.CommandInterfaceComponent.GetTitleValue();
			}
			
			protected set
			{
				this.CommandInterfaceComponent.SetTitleValue(this, value);
			}
		}
		
		public virtual bool Enabled
		{
			get
			{
				return this.enabled;
			}
			
			// There is no change check, so every write enables and activates the data components,
			// updates the interface component and recomputes the title picture.
			set
			{
				this.enabled = value;
				
				this.CommandDataComponentManager.EnabledComponents(value);
				this.CommandDataComponentManager.ActivateComponents(value);
				
				this.CommandInterfaceComponent.SetEnabled(this, this.enabled);
				
				this.UpdateTitlePicture();
			}
		}
		
		public virtual bool Visible
		{
			get
			{
				return this.visible;
			}
			
			// Updates the interface component, which reaches the graphical interface through
			// VisibleChanged, then recomputes the title picture.
			set
			{
				this.visible = value;
				
				this.CommandInterfaceComponent.SetVisible(this, this.visible);
				
				this.UpdateTitlePicture();
			}
		}
		
		/// <summary>
		/// Returns null until a tool is assigned; LoadConfiguration(string) then passes that null
		/// in its schema list.
		/// </summary>
		protected virtual string ConfigurationXsdFilePath
		{
			get
			{
				string fullAbsoluteDataPath = null;
				
				if(this.Tool != null)
				{
					fullAbsoluteDataPath = Tool.GetFullAbsoluteDataPath(null, CommandBase._CommandConfigurationXsdPath);
				}
				
				return fullAbsoluteDataPath;
			}
		}
		
		/// <summary>
		/// Opens the file through the kernel's files manager with the schema path, then delegates
		/// to the XmlReader overload. The using block disposes the reader even if reading throws.
		/// </summary>
		public virtual void LoadConfiguration(string configurationFilePath)
		{
			string configurationXsdFilePath = this.ConfigurationXsdFilePath;
			
			using(XmlReader configurationReader = Tools.Xml.Reading.CreateXmlReaderFromFile(this.kernel.FilesManager, configurationFilePath, true, true, new string[]{configurationXsdFilePath}))
			{
				this.LoadConfiguration(configurationReader);
				
				configurationReader.Close();
			}
		}
		
		// From ICommand
		public virtual void Initialize()
		{
			this.InitializeInterfaceComponents();
			
			this.ExtraDataComponentManager.InitializeComponents();
			this.CommandDataComponentManager.InitializeComponents();
			
			this.graphicalInterface = this.CreateGraphicalInterface();
			
			this.CommandInterfaceComponent.TitleValueChanged += this.UpdateTitleValueInterface;
			this.commandInterfaceComponent.TitleBackColorChanged += this.UpdateTitleBackColorInterface;
			this.commandInterfaceComponent.TitleForeColorChanged += this.UpdateTitleForeColorInterface;
			this.CommandInterfaceComponent.EnabledChanged += this.UpdateEnabledInterface;
			this.CommandInterfaceComponent.VisibleChanged += this.UpdateVisibleInterface;
			
			if(this.GraphicalInterface != null)
			{
				this.InternalSenderTool.RegisterInternalSender(this.GraphicalInterface);
				this.GraphicalInterface.Initialize();
			}
			
			this.UpdateInterface();
		}
		
		protected abstract ICommandBaseGraphicalInterface CreateGraphicalInterface();
		
		/// <summary>
		/// Undoes Initialize roughly in reverse: it unsubscribes, releases and clears the graphical
		/// interface, and then releases the data components and interface components.
		/// </summary>
		public virtual void Release()
		{
			this.CommandInterfaceComponent.TitleValueChanged -= this.UpdateTitleValueInterface;
			this.commandInterfaceComponent.TitleBackColorChanged -= this.UpdateTitleBackColorInterface;
			this.commandInterfaceComponent.TitleForeColorChanged -= this.UpdateTitleForeColorInterface;
			this.CommandInterfaceComponent.EnabledChanged -= this.UpdateEnabledInterface;
			this.CommandInterfaceComponent.VisibleChanged -= this.UpdateVisibleInterface;
			
			if(this.GraphicalInterface != null)
			{
				this.GraphicalInterface.Release();
				this.graphicalInterface = null;
			}
			
			this.CommandDataComponentManager.ReleaseComponents();
			
			this.ExtraDataComponentManager.ReleaseComponents();
			
			this.ReleaseInterfaceComponents();
		}
		
		public virtual void CommandPanelIsInitialized()
		{
		}
		
		public virtual void CommandPanelIsGoingToBeReleased()
		{
		}
		
		/// <summary>
		/// Refreshes the components and the title picture just before the panel is shown.
		/// </summary>
		public virtual void CommandPanelIsGoingToBeDisplayed()
		{
			this.UpdatesInterfaceComponents();
			this.UpdateTitlePicture();
		}
		
		public virtual void CommandPanelIsGoingToBeHidden()
		{
		}
		
		public virtual void CommandPanelIsGoingToBeActivated()
		{
			this.UpdateTitlePicture();
		}
		
		public virtual void CommandPanelIsGoingToBeDeactivated()
		{
		}
		
		/// <summary>
		/// Reading walks the reader tree, which fills every registered part and calls
		/// LoadCustomConfiguration on CommandCustomData; then the components are refreshed.
		/// </summary>
		public virtual void LoadConfiguration(System.Xml.XmlReader configurationReader)
		{
			this.ConfigurationXmlReader.Read(configurationReader);
			
			this.UpdatesInterfaceComponents();
		}
		
		/// <summary>
		/// Empty by default. It receives the reader that CustomDataXmlReader passes when its node
		/// is read.
		/// </summary>
		public virtual void LoadCustomConfiguration(System.Xml.XmlReader configurationReader)
		{
		}
		
		/// <summary>
		/// Replays every current value with this command as sender, so the sender check in each
		/// handler passes and the new control matches the stored state.
		/// </summary>
		protected virtual void UpdateInterface()
		{
			this.UpdateTitleValueInterface(this, this.CommandInterfaceComponent.GetTitleValue());
			this.UpdateTitleBackColorInterface(this, this.CommandInterfaceComponent.GetTitleBackColor());
			this.UpdateTitleForeColorInterface(this, this.commandInterfaceComponent.GetTitleForeColor());
			this.UpdateEnabledInterface(this, this.CommandInterfaceComponent.GetEnabled());
			this.UpdateVisibleInterface(this, this.CommandInterfaceComponent.GetVisible());
		}
		
		/// <summary>
		/// The sender check keeps a change raised by the graphical interface from being written
		/// back to it; a null title is shown as an empty string.
		/// </summary>
		protected virtual void UpdateTitleValueInterface(object sender, string title)
		{
			if(this.CommandInterfaceComponent.TitleInterfaceUpdateAllowed && this.GraphicalInterface != null && sender != this.GraphicalInterface)
			{
				if(title == null)
				{
					title = string.Empty;
				}
				
				this.GraphicalInterface.Title = title;
			}
		}
		
		/// <summary>
		/// Color.Empty counts as "no colour set" and leaves the current colour unchanged; the same
		/// holds for the fore colour below.
		/// </summary>
		protected virtual void UpdateTitleBackColorInterface(object sender, Color color)
		{
			if(this.CommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				bool mustUpdate = !color.Equals(Color.Empty);
			
				if(mustUpdate && this.GraphicalInterface != null && sender != this.GraphicalInterface)
				{
					this.GraphicalInterface.TitleBackColor = color;
				}
			}
		}
		
		protected virtual void UpdateTitleForeColorInterface(object sender, Color color)
		{
			if(this.CommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				bool mustUpdate = !color.Equals(Color.Empty);
				
				if(mustUpdate && this.GraphicalInterface != null && sender != this.GraphicalInterface)
				{
					this.GraphicalInterface.TitleForeColor = color;
				}
			}
		}
		
		/// <summary>
		/// Applies the change only when the interface component allows it, a graphical interface
		/// exists and the change did not come from it.
		/// </summary>
		protected virtual void UpdateEnabledInterface(object sender, bool enabled)
		{
			if(this.commandInterfaceComponent.EnabledInterfaceUpdateAllowed && this.GraphicalInterface != null && sender != this.GraphicalInterface)
			{
				this.GraphicalInterface.Enabled = enabled;
			}
		}
		
		protected virtual void UpdateVisibleInterface(object sender, bool visible)
		{
			if(this.commandInterfaceComponent.VisibleInterfaceUpdateAllowed && this.GraphicalInterface != null && sender != this.GraphicalInterface)
			{
				this.GraphicalInterface.Visible = visible;
			}
		}
		
		/// <summary>
		/// Defaults to false; while false, UpdateTitlePicture leaves the current picture untouched.
		/// </summary>
		protected bool UseTitlePictureUpdate
		{
			get
			{
				return this.useTitlePictureUpdate;
			}
			
			set
			{
				this.useTitlePictureUpdate = value;
			}
		}
		
		/// <summary>
		/// Reads and writes go to the graphical interface, so a write before Initialize or after
		/// Release is dropped and a read returns null.
		/// </summary>
		protected Image TitlePicture
		{
			get
			{
				Image image = null;
				
				if(this.GraphicalInterface != null)
				{
					image = this.GraphicalInterface.TitlePicture;
				}
				
				return image;
			}
			
			set
			{
				if(this.GraphicalInterface != null)
				{
					this.GraphicalInterface.TitlePicture = value;
				}
			}
		}
		
		/// <summary>
		/// Returns false and ignores writes when there is no graphical interface.
		/// </summary>
		protected bool TitlePictureVisible
		{
			get
			{
				bool visible = false;
				
				if(this.GraphicalInterface != null)
				{
					visible = this.GraphicalInterface.TitlePictureVisible;
				}
				
				return visible;
			}
			
			set
			{
				if(this.GraphicalInterface != null)
				{
					this.GraphicalInterface.TitlePictureVisible = value;
				}
			}
		}
		
		/// <summary>
		/// Each of the three picture setters recomputes the shown picture at once.
		/// </summary>
		protected Image TitlePictureCommandDisabled
		{
			get
			{
				return this.titlePictureCommandDisabled;
			}
			
			set
			{
				this.titlePictureCommandDisabled = value;
				
				this.UpdateTitlePicture();
			}
		}
		
		protected Image TitlePictureCommandEnabled
		{
			get
			{
				return this.titlePictureCommandEnabled;
			}
			
			set
			{
				this.titlePictureCommandEnabled = value;
				
				this.UpdateTitlePicture();
			}
		}
		
		protected Image TitlePictureUnknownState
		{
			get
			{
				return this.titlePictureUnknownState;
			}
			
			set
			{
				this.titlePictureUnknownState = value;
				
				this.UpdateTitlePicture();
			}
		}
		
		protected IAttribute TitlePictureAttribute
		{
			get
			{
				return this.titlePictureAttribute;
			}
			
			// Moves the ValueChanged subscription to the new attribute, so only the current
			// attribute triggers updates; assigning one does not refresh the picture by itself.
			set
			{
				if(this.titlePictureAttribute != null)
				{
					this.titlePictureAttribute.ValueChanged -= this.TitlePictureAttributeHandler;
				}
				
				this.titlePictureAttribute = value;
				
				if(this.titlePictureAttribute != null)
				{
					this.titlePictureAttribute.ValueChanged += this.TitlePictureAttributeHandler;
				}
			}
		}
		
		private void TitlePictureAttributeHandler(object sender, IAttribute attribute)
		{
			this.UpdateTitlePicture();
		}
		
		/// <summary>
		/// The default key is the value's ToString(); subclasses can override this to map values to
		/// the TitlePictures keys.
		/// </summary>
		protected virtual string GetTitlePictureAttributeValue(IAttribute attribute)
		{
			string value = null;
			
			if(attribute != null)
			{
				value = attribute.AsObject().ToString();
			}
			
			return value;
		}
		
		/// <summary>
		/// Disabled commands get the disabled picture. Enabled commands without an attribute get
		/// the enabled picture. With an attribute, the unknown-state picture is shown unless the
		/// key is found: for example, a key "2" present in TitlePictures shows that entry. A null
		/// image clears the picture.
		/// </summary>
		protected virtual void UpdateTitlePicture()
		{
			if(this.UseTitlePictureUpdate)
			{
				Image image = null;
				
				if(!this.Enabled)
				{
					image = this.TitlePictureCommandDisabled;
				}
				else
				{
					image = this.TitlePictureCommandEnabled;
					
					if(this.TitlePictureAttribute != null)
					{
						image = this.TitlePictureUnknownState;
						
						string key = this.GetTitlePictureAttributeValue(this.TitlePictureAttribute);
						if(key != null && this.TitlePictures != null)
						{
							bool isTitle = this.TitlePictures.ContainsKey(key);
							if(isTitle)
							{
								image = this.TitlePictures[key];
							}
						}
					}
				}
				
				this.TitlePicture = image;
			}
		}
		
		/// <summary>
		/// Assigning the dictionary does not refresh the picture; the next UpdateTitlePicture uses
		/// it.
		/// </summary>
		public IDictionary<string, Image> TitlePictures
		{
			get
			{
				return this.titlePictures;
			}
			
			set
			{
				this.titlePictures = value;
			}
		}
		
		/// <summary>
		/// A new customer receives the current tool before it is added; a customer already in the
		/// list keeps its tool and is not added twice.
		/// </summary>
		protected void RegisterCommandToolCustomer(ICommandToolCustomer commandToolCustomer)
		{
			bool isRegistered = this.commandToolCustomers.Contains(commandToolCustomer);
			
			if(!isRegistered)
			{
				commandToolCustomer.Tool = this.Tool;
				
				this.commandToolCustomers.Add(commandToolCustomer);
			}
		}
		
		/// <summary>
		/// Removal leaves the customer's last tool in place; it only stops receiving later
		/// assignments.
		/// </summary>
		protected void UnregisterCommandToolCustomer(ICommandToolCustomer commandToolCustomer)
		{
			bool isRegistered = this.commandToolCustomers.Contains(commandToolCustomer);
			
			if(isRegistered)
			{
				this.commandToolCustomers.Remove(commandToolCustomer);
			}
		}
		
		protected void UnregisterCommandToolCustomers()
		{
			this.commandToolCustomers.Clear();
		}
		
		// XML Reader
		protected CustomNodeReader ConfigurationXmlReader
		{
			get
			{
				return this.configurationXmlReader;
			}
			
			set
			{
				this.configurationXmlReader = value;
				
				this.rootXmlReaderProvider.SetReader(this.configurationXmlReader);
			}
		}
		
		/// <summary>
		/// Changes the element name the root provider matches; it defaults to CommandConfiguration.
		/// </summary>
		protected string ConfigurationRootNodeName
		{
			get
			{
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
		
		protected CustomNodeReader.IReaderProvider BehaviourDataXmlReaderProvider
		{
			get
			{
				return this.behaviourDataXmlReaderProvider;
			}
		}
		
		protected CustomNodeReader CustomDataXmlReader
		{
			get
			{
				return this.customDataXmlReader;
			}
		}
		
		protected CustomNodeReader.StaticReaderProviderFromName CustomDataXmlReaderProvider
		{
			get
			{
				return this.customDataXmlReaderProvider;
			}
		}
	}
}

#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Xml;

using RENLAVO.FM.Architecture;


using GUILibraryInterfaces.FunctionalPanel;
using KernelInterfaces.Techno;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

using Tools.Collection;
using Tools.Xml;

#endregion

namespace DeviceView.CommandPanel.Panels.Generic
{
	/// <summary>
	///   Base component for command panel.  
	/// <para>
	///   Usage : 
	///   <ul>
	///     <li>
	///	      Inherit this class to implement a command panel.
	///	      Define the commands.
	///       Implement the abstract <see cref="RegisterCommands"/>
	///	      method to register the desired commands.
	///	    </li>
	///     <li>
	///       Choose a unique abstract command panel identifier 
	///	      in the corresponding panel guiId.
	///	    </li>
	///   </ul>
	/// </para>
	/// </summary>
	public abstract class CommandPanelBase : FunctionalPanel, IScreenContainer, ICommandPanel, ICommandPanelActivationManager 
	{
		// function name
		private const string _FunctionNameRegisterCommand = "RegisterCommand";
		private const string _FunctionNameVisibleAttributeValueChanged = "VisibleAttributeValueChanged";
		private const string _FunctionNameVisibleAttribute = "VisibleAttribute";
		private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
		private const string _FunctionNameInitialize = "Initialize";
		private const string _FunctionNameRelease = "Release";
		private const string _FunctionNameSetPropertyValue = "SetPropertyValue";
		private const string _FunctionNameAddCommandGraphicalInterfaces = "AddCommandGraphicalInterfaces";
		private const string _FunctionNameLoadRootDataConfiguration = "LoadRootDataConfiguration";
		private const string _FunctionNameLoadCommandConfigurationData = "LoadCommandConfigurationData";
		private const string _FunctionNameLoadBehaviourDataInterfaceDataConfiguration = "LoadBehaviourDataInterfaceDataConfiguration";
		private const string _FunctionNameLoadBehaviourDataSafetyDataConfiguration = "LoadBehaviourDataSafetyDataConfiguration";
		private const string _FunctionNameActiveStateAttribute = "ActiveStateAttribute";
		private const string _FunctionNameGetActivationAllowedAttributeValue = "GetActivationAllowedAttributeValue";
		private const string _FunctionNameGetEnabledAttributeValue = "GetEnabledAttributeValue";
		private const string _FunctionNameDisplayedPanelServiceId = "DisplayedPanelServiceId";
		private const string _FunctionNameDestroyLayout = "DestroyLayout";
		private const string _FunctionNameLoadBehaviourDataServiceDataConfiguration = "LoadBehaviourDataServiceDataConfiguration";

		// parameter name
		private const string _ParameterNameCommand = "command";
		private const string _ParameterNameConfigurationReader = "configurationReader";
		/// <summary>
		///	  Parameter can not be null error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>parameter name</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
		/// <summary>
		///	  A command of the same id is already registered error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>command id</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgCommandIsAlreadyRegistered = "{0}-{1} : a command of id \"{2}\" is already registered.";
		/// <summary>
		///	  Can not find the attribute full path error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>attribute path</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgCanNotFindAttribute = "{0}-{1} : can not find the attribute \"{2}\".";
		/// <summary>
		///	  Can not get a value type from the attribute error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>type of the value type</item>
		///	    <item>attribute path</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgCanNotGetValueTypeFromAttribute = "{0}-{1} : can not get a \"{2}\" value type from the attribute \"{3}\".";
		/// <summary>
		///	  Commmand is not registered error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>command identifer</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgCommandNotRegistered = "{0}-{1} : command \"{2}\" is not registered.";
		/// <summary>
		///	  Already initialized error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>command panel guiId</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgIsAlreadyInitialized = "{0}-{1} : command panel \"{2}\" is already initialized.";
		/// <summary>
		///	  Already released error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>command panel guiId</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgIsAlreadyReleased = "{0}-{1} : command panel \"{2}\" is already released.";
		/// <summary>
		///	  Bad property type for value error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>the property name</item>
		///	    <item>the property type</item>
		///	    <item>the expected type</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgPropertyHasBadType = "{0}-{1} : the given property value for \"{2}\" has the bad type \"{3}\" : type \"{4}\" is expected.";
		/// <summary>
		///	  Can not retrieve command graphical interface error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	    <item>failing command identifier</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgCanNotRetrieveCommandGraphicalInterface = "{0}-{1} : can not retrieve the graphical interface for the command \"{2}\".";
		/// <summary>
		///	  No configuration reader error message.
		///	  <list type="number">
		///	    <item>function name</item>
		///	    <item>component id</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgNoConfigurationReader = "{0}-{1} : no configuration reader has been provided. Use \"ConfigurationXmlReader\" accessor to provide one.";
		/// <summary>
		///	  Configuration xml attribute is missing.
		///	  <list type="number">
		///	    <item>function name, </item>
		///	    <item>component id, </item>
		///	    <item>attribute name</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgConfigurationXmlAttributeIsMissing = "{0}-{1} : configuration attribute \"{2}\" is missing.";
		/// <summary>
		///	  Can not find the full path for the file relative path error message.
		///	  <list type="number">
		///	    <item>function name, </item>
		///	    <item>component id, </item>
		///	    <item>the file relative path</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgCanNotFindFileFullPathFromRelativePath = "{0}-{1} : can not find the full path for the file relative path \"{2}\".";
		/// <summary>
		///	  Only one activate command panel command is allowed error message.
		///	  <list type="number">
		///		<item>function name, </item>
		///		<item>component id, </item>
		///		<item>the file relative path</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgOnlyOneActivateCommandPanelCommandAllowed = "{0}-{1} : only one activate command panel command is allowed, can not use command \"{2}\".";
		/// <summary>
		///	  Can not change the active service while is active error message.
		///	  <list type="number">
		///		<item>function name, </item>
		///		<item>component id, </item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgCanNotChangeActiveServiceWhileActive = "{0}-{1} : can not change the active service while command panel is active.";
		/// <summary>
		///	  The active service has not been ended message.
		///	  <list type="number">
		///		<item>function name, </item>
		///		<item>component id, </item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgActiveServiceShouldBeEnded = "{0}-{1} : the active service should be ended but is not.";
		/// <summary>
		///	  Can not get the time from the active state service data error message.
		///	  <list type="number">
		///		<item>function name, </item>
		///		<item>component id, </item>
		///		<item>the service data</item>
		///	  </list>
		/// </summary>
		private const string _ErrorMsgCanNotGetActiveServiceStepTimeFromData = "{0}-{1} : can not get the active service step time from the data \"{2}\".";

		/// <summary>
		///	  Default active state service step time.
		/// </summary>
		private const int _ActiveStateServiceDefaultStepTime = 4000;

		/// <summary>
		///   Identifier of the first activation danger screen.
		/// </summary>
		private const string _FirstActivationDangerScreenGuiId = "DeviceView.CommandPanel.FirstActivationDangerScreen";

		/// <summary>
		///   User choice OK value.
		/// </summary>
		public const int _UserChoiceOk = 1;
		/// <summary>
		///   User choice CANCEL value.
		/// </summary>
		public const int _UserChoiceCancel = 0;

		/// <summary>
		///   Enumerate Yes NO YES id.
		/// </summary>
		protected const string _EnumYesNoYesId = "YES";
		/// <summary>
		///   Enumerate Yes No NO id.
		/// </summary>
		protected const string _EnumYesNoNoId = "NO";

		/// <summary>
		///    Path of the command panel configuration data.
		/// </summary>
		private const string _CommandPanelConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Panels\Generic\CommandPanelBaseConfigurationSchema.xsd";

		/// <summary>
		///    Root's xml node name.
		/// </summary>
		private const string _RootXmlNodeName = "CommandPanelDescription";

		/// <summary>
		///    Root's title attribute full path xml attribute name.
		/// </summary>
		private const string _RootTitleXmlAttributeName = "titleAttributeFullPath";


		/// <summary>
		///   Behaviour data xml node name.
		/// </summary>
		private const string _BehaviourDataXmlNodeName = "BehaviourData";
		/// <summary>
		///   Behaviour data interface data's xml node name.
		/// </summary>
		private const string _BehaviourDataInterfaceDataXmlNodeName = "InterfaceData";
		/// <summary>
		///   Behaviour data interface data's enabled allowed attribute full path xml attribute name.
		/// </summary>
		private const string _BehaviourDataInterfaceDataEnabledAttributeFullPathXmlAttributeName = "enabledAttributeFullPath";
		/// <summary>
		///   Behaviour data interface data's visible allowed attribute full path xml attribute name.
		/// </summary>
		private const string _BehaviourDataInterfaceDataVisibleAttributeFullPathXmlAttributeName = "visibleAttributeFullPath";
		/// <summary>
		///   Behaviour data state data's xml node name.
		/// </summary>
		private const string _BehaviourDataStateDataXmlNodeName = "StateData";
		/// <summary>
		///   Behaviour data state data's active state attribute full path xml attribute name.
		/// </summary>
		private const string _BehaviourDataStateDataActiveStateAttributeFullPathXmlAttributeName = "activeStateAttributeFullPath";
		/// <summary>
		///   Behaviour data state data's activation allowed attribute full path xml attribute name.
		/// </summary>
		private const string _BehaviourDataStateDataActivationAllowedAttributeFullPathXmlAttributeName = "activationAllowedAttributeFullPath";
		/// <summary>
		///   Behaviour data safety data's xml node name.
		/// </summary>
		private const string _BehaviourDataSafetyDataXmlNodeName = "SafetyData";
		/// <summary>
		///   Behaviour data safety data's first state activation danger text file path xml attribute name.
		/// </summary>
		private const string _BehaviourDataSafetyDataFirstStateActivationDangerTextFilePathXmlAttributeName = "firstActivationDangerTextFilePathAttributeFullPath";
		/// <summary>
		///   Behaviour data service data's xml node name.
		/// </summary>
		private const string _BehaviourDataServiceDataXmlNodeName = "ServiceData";
		/// <summary>
		///   Behaviour data service data's displayed panel service id xml attribute name.
		/// </summary>
		private const string _BehaviourDataServiceDataDisplayedPanelServiceIdXmlAttributeName = "displayedPanelServiceId";
		/// <summary>
		///   Behaviour data service data's displayed panel service step time xml attribute name.
		/// </summary>
		private const string _BehaviourDataServiceDataDisplayedPanelServiceStepTimeXmlAttributeName = "displayedPanelServiceStepTime";
		/// <summary>
		///   Behaviour data service data's displayed panel service data xml attribute name.
		/// </summary>
		private const string _BehaviourDataServiceDataDisplayedPanelServiceDataXmlAttributeName = "displayedPanelServiceData";


		/// <summary>
		///   Command descriptions xml node name.
		/// </summary>
		private const string _CommandDescriptionsXmlNodeName = "CommandDescriptions";
		/// <summary>
		///   Command description's xml node name.
		/// </summary>
		private const string _CommandDescriptionsCommandDescriptionXmlNodeName = "CommandDescription";
        /// <summary>
        ///   Command id's attribute xml name.
        /// </summary>
        private const string _CommandDescriptionsCommandDescriptionCommandIdXmlAttributeName = "id";
        /// <summary>
        ///   Attribute full path attribute name.
        /// </summary>
        private const string _CommandDescriptionsCommandDescriptionCommandConfigurationFilePathXmlAttributeName = "configurationFilePath";

		/// <summary>
		///   Architecture element owner functional identifier.
		/// </summary>
        public const String _ArchitectureElementOwnerGuiPropertyId = "ARCHITECTURE_ELEMENT_OWNER";
		/// <summary>
		///	  Command panel functions manager functional property identifier.
		/// </summary>
		private const String _CommandPanelFunctionsManagerFunctionalPropertyId = "FUNCTIONS_MANAGER";
		/// <summary>
		///   SetKernelGuiPropertyId value.
		/// </summary>
		public const String _SetKernelGuiPropertyId = "KERNEL";
		/// <summary>
		///   InitializeGuiPropertyId value.
		/// </summary>
        public const String _InitializeGuiPropertyId = "INITIALIZE";
		/// <summary>
		///   ReleaseGuiPropertyId value.
		/// </summary>
		public const String _ReleaseGuiPropertyId = "RELEASE";
		/// <summary>
		///   ConfigureGuiPropertyId value.
		/// </summary>
		public const String _ConfigureGuiPropertyId = "CONFIGURE";
		/// <summary>
		///  Show command panel cration function name.
		/// </summary>
		private const string _ShowCommandPanelFunction = "CommandPanelDisplay";
		/// <summary>
		///  Disconnect function name.
		/// </summary>
		private const string _DisconnectFunction = "Disconnect";

        #region Components

        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel;

		/// <summary>
		///   Release the resources used by the component.
		/// </summary>
		/// <param name="disposing">True if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			// A panel disposed before the system device's RELEASE reached it releases its commands
			// here, so that no command is left bound to its interface components.
			if (disposing)
			{
				this.LaunchRelease();
			}
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		///   Create and lay out the child controls.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 1;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(1006, 116);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// CommandPanelBase
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.Controls.Add(this.tableLayoutPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "CommandPanelBase";
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.Size = new System.Drawing.Size(1006, 116);
			this.ResumeLayout(false);
		}

		#endregion

		/// <summary>
		///   Operation state attribute.
		/// </summary>
		private IAttribute activeStateAttribute;
		/// <summary>
		///    True if the active state has been changed from the attribute.
		/// </summary>
		private bool activeStateChangedFromAttribute;
		/// <summary>
		///   Activation allowed attribute.
		/// </summary>
		private IAttribute activationAllowedAttribute;

		/// <summary>
		///    Title attribute.
		/// </summary>
		private IAttribute titleAttribute;
		/// <summary>
		///    Displayed title.
		/// </summary>
		private string title = string.Empty;
        /// <summary>
        ///    True if the title has been changed from the attribute.
        /// </summary>
        private bool titleChangedFromAttribute;

		/// <summary>
		///   Enabled attribute.
		/// </summary>
		private IAttribute enabledAllowedAttribute;
		/// <summary>
		///    Displayed enabled.
		/// </summary>
		private bool enabled = true;

		/// <summary>
		///    Visible attribute.
		/// </summary>
		private IAttribute visibleAttribute;
		/// <summary>
		///    True if the visible has been changed from the attribute.
		/// </summary>
		private bool visibleChangedFromAttribute;

		#region - Private -

		/// <summary>
		///   Command data.
		/// </summary>
		private readonly Dictionary<String, Object> commandData = new Dictionary<string,object>();
		/// <summary>
		///   Registered commands.
		/// </summary>
		private readonly Dictionary<String, ICommand> registeredCommands = new Dictionary<string,ICommand>();
		/// <summary>
		///   Commands order.
		/// </summary>
		private readonly List<ICommand> commandsOrder = new List<ICommand>();
		/// <summary>
		///    Command tool.
		/// </summary>
		private readonly DefaultCommandTool commandTool = new DefaultCommandTool();

		/// <summary>
		///  True if the component is initialized.
		/// </summary>
		private bool isInitialized = false;
		/// <summary>
		///  True if the component is released.
		/// </summary>
		private bool isReleased = false;

		/// <summary>
		///   The activate command panel command.
		/// </summary>
		private IActivateCommandPanelCommand activateCommandPanelCommand;
		/// <summary>
		///    True if the command panel is active.
		/// </summary>
		private bool isActive = false;
		/// <summary>
		///  True if the command panel has been activated at least once.
		/// </summary>
        private bool activationhasBeenRequested = false;
		/// <summary>
		///   True to allow to activate the command panel, false to deny.
		/// </summary>
        private bool activateCommandPanelAllowed = true;
		/// <summary>
		///   True to allow to enable the command panel, false to deny.
		/// </summary>
		private bool enabledCommandPanelAllowed = true;

		/// <summary>
		///  External activation request validator.
		/// </summary>
		private ActivationRequestValidatorDelegate externalActivationRequestValidator;

		/// <summary>
		///   Displayed panel service identifier.
		/// </summary>
		private String displayedPanelServiceId = null;
		/// <summary>
		///   Active state service step time.
		/// </summary>
		private int activeStateServiceStepTime = _ActiveStateServiceDefaultStepTime;
		/// <summary>
		///   Active service launcher.
		/// </summary>
		private ActiveServiceLauncher activeServiceLauncher = new ActiveServiceLauncher();
		/// <summary>
		///   Active service data.
		/// </summary>
		private String activeStateServiceData = null;

		/// <summary>
		///    First activation danger text file path.
		/// </summary>
		private string firstActivationDangerTextFilePath = null;
		/// <summary>
		///    First activation danger text file path attribute.
		/// </summary>
		private IAttribute firstActivationDangerTextFilePathAttribute;

		/// <summary>
		///    Configuration xml node reader.
		/// </summary>
		private CustomNodeReader configurationXmlReader;

		/// <summary>
		///    Root xml node reader.
		/// </summary>
		private readonly CustomNodeReader rootXmlReader = new CustomNodeReader(_RootXmlNodeName);
		/// <summary>
		///    Root xml reader provider.
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider;

		/// <summary>
		///    Behaviour data xml node reader.
		/// </summary>
		private readonly CustomNodeReader behaviourDataXmlReader = new CustomNodeReader(_BehaviourDataXmlNodeName);
		/// <summary>
		///    Behaviour data xml reader provider.
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataXmlReaderProvider;
		/// <summary>
		///    Behaviour data interface data xml node reader.
		/// </summary>
		private readonly CustomNodeReader behaviourDataInterfaceDataXmlReader = new CustomNodeReader(_BehaviourDataInterfaceDataXmlNodeName);
		/// <summary>
		///    Behaviour data interface data xml reader provider.
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataInterfaceDataXmlReaderProvider;
		/// <summary>
		///    Behaviour data state data xml node reader.
		/// </summary>
		private readonly CustomNodeReader behaviourDataStateDataXmlReader = new CustomNodeReader(_BehaviourDataStateDataXmlNodeName);
		/// <summary>
		///    Behaviour data state data xml reader provider.
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataStateDataXmlReaderProvider;
		/// <summary>
		///    Behaviour data safety data xml node reader.
		/// </summary>
		private readonly CustomNodeReader behaviourDataSafetyDataXmlReader = new CustomNodeReader(_BehaviourDataSafetyDataXmlNodeName);
		/// <summary>
		///    Behaviour data safety data xml reader provider.
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataSafetyDataXmlReaderProvider;
		/// <summary>
		///    Behaviour data service data xml node reader.
		/// </summary>
		private readonly CustomNodeReader behaviourDataServiceDataXmlReader = new CustomNodeReader(_BehaviourDataServiceDataXmlNodeName);
		/// <summary>
		///    Behaviour data service data xml reader provider.
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName behaviourDataServiceDataXmlReaderProvider;

		/// <summary>
		///    Command descriptions xml node reader.
		/// </summary>
		private readonly CustomNodeReader commandDescriptionsXmlReader = new CustomNodeReader(_CommandDescriptionsXmlNodeName);
		/// <summary>
		///    Command descriptions xml reader provider.
		/// </summary>
		private CustomNodeReader.StaticReaderProviderFromName commandConfigurationsXmlReaderProvider;
		/// <summary>
		///    Command description xml node reader.
		/// </summary>
		private readonly CustomNodeReader commandDescriptionXmlReader = new CustomNodeReader(_CommandDescriptionsCommandDescriptionXmlNodeName);
		/// <summary>
		///    Command description xml reader provider.
		/// </summary>
		private CustomNodeReader.StaticReaderProviderFromName commandConfigurationXmlReaderProvider;

		#endregion

		/// <summary>
		///   Constructor.
		/// </summary>
		protected CommandPanelBase()
		{
			// The command tool sees registered commands through a read-only wrapper over the same
			// dictionary, so commands registered later are visible to it without re-assigning.
			this.CommandTool.Commands = new ReadOnlyGenericDictionary<string, ICommand>(this.RegisteredCommands);
			this.CommandTool.CommandData = this.commandData;

			// Must run before the table layout is touched below, since the table layout panel is
			// created here.
			this.InitializeComponent();

			// One row at 100 percent and growth by columns: each command control added later
			// becomes a new column, laid out left to right in registration order.
			this.tableLayoutPanel.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;

			// Each reader is paired with a provider that finds it by node name; the providers are
			// what get registered as children, so the tree below is root, then command
			// descriptions and behaviour data, then their children.
			this.rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.RootXmlReader, _RootXmlNodeName);
			this.commandConfigurationsXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandDescriptionsXmlReader, _CommandDescriptionsXmlNodeName);
			this.behaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataXmlReader, _BehaviourDataXmlNodeName);
			this.behaviourDataStateDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataStateDataXmlReader, _BehaviourDataStateDataXmlNodeName);
			this.behaviourDataSafetyDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataSafetyDataXmlReader, _BehaviourDataSafetyDataXmlNodeName);
			this.behaviourDataServiceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataServiceDataXmlReader, _BehaviourDataServiceDataXmlNodeName);
			this.behaviourDataInterfaceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.behaviourDataInterfaceDataXmlReader, _BehaviourDataInterfaceDataXmlNodeName);
			this.commandConfigurationXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.CommandDescriptionXmlReader, _CommandDescriptionsCommandDescriptionXmlNodeName);

			// The root reader only dispatches to these two children; a new top-level configuration
			// node needs its own provider registered here.
			this.RootXmlReader.RegisterChildReader(this.commandConfigurationsXmlReaderProvider);
			this.RootXmlReader.RegisterChildReader(this.behaviourDataXmlReaderProvider);

			this.commandDescriptionsXmlReader.RegisterChildReader(this.commandConfigurationXmlReaderProvider);

			this.behaviourDataXmlReader.RegisterChildReader(this.behaviourDataInterfaceDataXmlReaderProvider);
			// Interface, state, safety and service data are all children of the behaviour data
			// node, not of the root.
			this.BehaviourDataXmlReader.RegisterChildReader(this.behaviourDataStateDataXmlReaderProvider);
			this.BehaviourDataXmlReader.RegisterChildReader(this.behaviourDataSafetyDataXmlReaderProvider);
			this.BehaviourDataXmlReader.RegisterChildReader(this.behaviourDataServiceDataXmlReaderProvider);

			// Goes through the setter so the root provider also points at the root reader; a
			// subclass replacing the configuration reader later re-points that provider.
			this.ConfigurationXmlReader = this.RootXmlReader;

			// Handlers are attached after the tree is built; each fires when its node is reached
			// while reading, so the order of these lines does not set the loading order, the file
			// does.
			this.RootXmlReader.RootRead += this.LoadRootDataConfiguration;
			this.CommandDescriptionXmlReader.RootRead += this.LoadCommandConfigurationData;
			this.behaviourDataInterfaceDataXmlReader.RootRead += this.LoadBehaviourDataInterfaceDataConfiguration;
			this.behaviourDataStateDataXmlReader.RootRead += this.LoadBehaviourDataStateDataConfiguration;
			this.behaviourDataSafetyDataXmlReader.RootRead += this.LoadBehaviourDataSafetyDataConfiguration;
			this.behaviourDataServiceDataXmlReader.RootRead += this.LoadBehaviourDataServiceDataConfiguration;
		}

        /// <summary>
        ///   Destroyer.
        /// </summary>
        ~CommandPanelBase()
        {
          // Mirrors the subscriptions made in the constructor; the readers are owned by this
          // instance.
          this.RootXmlReader.RootRead -= this.LoadRootDataConfiguration;
          this.CommandDescriptionXmlReader.RootRead -= this.LoadCommandConfigurationData;
          this.behaviourDataInterfaceDataXmlReader.RootRead -= this.LoadBehaviourDataInterfaceDataConfiguration;
          this.behaviourDataStateDataXmlReader.RootRead -= this.LoadBehaviourDataStateDataConfiguration;
          this.behaviourDataSafetyDataXmlReader.RootRead -= this.LoadBehaviourDataSafetyDataConfiguration;
          this.behaviourDataServiceDataXmlReader.RootRead -= this.LoadBehaviourDataServiceDataConfiguration;
        }


		#region Public

		#region Title
		/// <summary>
		///   Title.
		/// </summary>
		public String Title
		{
			get
			{
				return this.title;
			}

			set
			{
				// Setting the same title raises nothing, so the attribute is not written back and
				// TitleChanged is not raised for a no-op.
				bool changed = (this.Title != value);
				if (changed)
				{
					this.title = value;
					this.OnTitleChanged(new EventArgs());
				}
			}
		}

		/// <summary>
		///   Delegate used to trigger the title changed event.
		/// </summary>
		public event CommandPanelTitleChangeDelegate TitleChanged;

		/// <summary>
		///   Get the command panel control.
		/// </summary>
		public virtual System.Windows.Forms.Control CommandPanelControl
		{
			get
			{
				return this;
			}
		}
		#endregion

		#region IActivateCommmand
		/// <summary>
		///   Get the registered commands.
		/// </summary>
		protected Dictionary<String, ICommand> RegisteredCommands
		{
			get
			{
				return this.registeredCommands;
			}
		}

		/// <summary>
		///    Get the command tool.
		/// </summary>
		protected DefaultCommandTool CommandTool
		{
			get
			{
				return this.commandTool;
			}
		}

		/// <summary>
		///   Get or set the kernel reference.
		/// </summary>
		protected IKernel Kernel
		{
			get
			{
				return this.kernel;
			}

			set
			{
				// The command tool keeps its own kernel reference; both must be set together or
				// commands resolve attributes against a different kernel than the panel.
				this.kernel = value;
				this.CommandTool.Kernel = this.Kernel;
			}
		}

		/// <summary>
		///    Get or set the architecture element owner.
		/// </summary>
		protected IArchitectureElement ArchitectureElementOwner
		{
			get
			{
				return this.CommandTool.ArchitectureElementOwner;
			}

			set
			{
				this.CommandTool.ArchitectureElementOwner = value;
			}
		}

		/// <summary>
		///   True if the component is initialized.
		/// </summary>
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

		/// <summary>
		///   True if the component is released.
		/// </summary>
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
		///  True to tell if the activation has been requested since command panel has been started.
		/// </summary>
		protected bool ActivationhasBeenRequested
		{
			get
			{
				return this.activationhasBeenRequested;
			}
		}

		/// <summary>
		///   Get the activate command panel command.
		/// </summary>
		protected IActivateCommandPanelCommand ActivateCommandPanelCommand
		{
			get
			{
				return this.activateCommandPanelCommand;
			}
		}
		
		/// <summary>
		///   Get or set the activate command panel command enabled.
		///   Only true if the activate command panel command is set.
		/// </summary>
		protected bool ActivateCommandPanelCommandEnabled
		{
			get
			{
				// Without an activate command this reads as false and writes are dropped, so
				// callers need not check for one.
				bool enabled = false;
				if (this.ActivateCommandPanelCommand != null)
				{
					enabled = this.ActivateCommandPanelCommand.Enabled;
				}
				return enabled;
			}

			set
			{
				if (this.ActivateCommandPanelCommand != null)
				{
					this.ActivateCommandPanelCommand.Enabled = value;
				}
			}
		}

		/// <summary>
		///    Get or set the whether activate command panel allowed is set or not.
		/// </summary>
		protected bool ActivateCommandPanelAllowed
		{
			get
			{
				return this.activateCommandPanelAllowed;
			}

			private set
			{
				// OnActivationAllowedChanged runs only on a real change; it may force the panel
				// inactive and recomputes the activate command enabled state.
				bool changed = (this.ActivateCommandPanelAllowed != value);
				if (changed)
				{
					this.activateCommandPanelAllowed = value;
					this.OnActivationAllowedChanged();
				}
			}
		}

		/// <summary>
		///    Get or set the whether enabled command panel allowed or not.
		/// </summary>
		protected bool EnabledCommandPanelAllowed
		{
			get
			{
				return this.enabledCommandPanelAllowed;
			}

			private set
			{
				// On a real change the displayed enabled state is recomputed from both the local
				// flag and this allowed flag.
				bool changed = (this.EnabledCommandPanelAllowed != value);
				if (changed)
				{
					this.enabledCommandPanelAllowed = value;
					this.OnEnabledAllowedChanged();
				}
			}
		}


		/// <summary>
		///    Compute the enabled state of the activate command.
		/// </summary>
		protected virtual bool ComputeActivateCommandPanelCommandEnabled()
		{
			// Subclasses may add conditions, but the base rule is only the allowed flag.
			return this.ActivateCommandPanelAllowed;
		}
		#endregion

		#region ICommandPanelActivationManager implementation
		/// <summary>
		///    Request the command panel activation.
		/// </summary>
		/// <param name="activate">State wanted for activation, true to activate, false to deactivate.</param>
		/// <returns>True if the activation is accepted or delayed.</returns>
		public bool RequestActivation(bool activate)
		{
			// Returns false without any effect when the request would not change the state, the
			// panel is not initialized, hidden or disabled, or activation is not allowed;
			// deactivation ignores the allowed flag.
			bool result = false;

			// A request for the current state is refused so the danger screen and the validator
			// are never run for a no-op.
			bool isRequestEffectiveChange = activate != this.isActive;
			bool mayCommandPanelBeActivated = this.isInitialized;
			bool isCommandPanelEnabled = this.Visible && this.Enabled;
			bool isActivationAllowedIfActivateIsTrue = this.ActivateCommandPanelAllowed || !activate;

			bool mayRequestBeConsidered = isRequestEffectiveChange && mayCommandPanelBeActivated && isCommandPanelEnabled && isActivationAllowedIfActivateIsTrue;
			if (mayRequestBeConsidered)
			{
				bool firstActivationValidated = true;

				// if a safety screen is to be displayed
				if (activate && (!this.ActivationhasBeenRequested))
				{

					firstActivationValidated = this.DisplayFirstActivationDangerScreen();
					if (firstActivationValidated)
					{
						this.activationhasBeenRequested = true;
					}
				}

				// if first activation is validated
				if (firstActivationValidated == true)
				{
					// external validation
					result = this.ValidateActivationRequest(activate);
				}
			}

			return result;
		}

		/// <summary>
		///    Indicate whether the control is enabled.
		/// </summary>
		public bool IsEnabled
		{
			get
			{
				return this.Enabled;
			}
		}

		/// <summary>
		///    Indicate whether the command panel is active.
		/// </summary>
		public bool IsActive
		{
			get 
			{
				return this.isActive;
			}

			protected set
			{
				// Writes before initialization are ignored. Activation also needs the panel
				// visible; deactivation is always let through.
				if (this.isInitialized)
				{
					if (this.Visible || (!value))
					{
						// compute the wanted enabled status
						if ((!this.ActivateCommandPanelAllowed) || (!this.Enabled))
						{
							value = false;
						}

						// check whether it is different from the current status
						bool effectiveChangeHasBeenRequested = value != this.IsActive;
						// Commands are notified before the state flips, so during the notification
						// IsActive still holds the old value.
						if (effectiveChangeHasBeenRequested)
						{
							// for each command
							foreach (ICommand command in this.RegisteredCommands.Values)
							{
								if(value)
								{
									command.CommandPanelIsGoingToBeActivated();
								}
								else
								{
									command.CommandPanelIsGoingToBeDeactivated();
								}
							}

							// change the state
							this.isActive = value;
							// Raised only on a real change.
							this.OnActivatedChanged();
						}

						// update command tool
						this.EnableCommands(this.IsActive, false);
					}
				}
			}
		}

		/// <summary>
		///   External validation of an activation request.
		/// </summary>
		/// <param name="wantedActiveState">The wanted command panel state.</param>
		protected virtual bool ValidateActivationRequest(bool wantedActiveState)
		{
			bool result = true;

			if (this.ActivationRequestValidator != null)
			{
					// With no validator set, every request that reached this point is accepted.
					result = this.ActivationRequestValidator(wantedActiveState);
			}

			return result;
		}

		/// <summary>
		///   Process active state changed.
		/// </summary>
		protected virtual void OnActivatedChanged()
		{
			#region functional properties

			// get the functions manager
			IFunctionsProvider functionsManager = this.GetPropertyValue(_CommandPanelFunctionsManagerFunctionalPropertyId) as IFunctionsProvider;
			if (functionsManager != null)
			{
				if (this.IsActive)
				{
					// While active, the panel display and disconnect functions are disabled so the
					// panel cannot be switched or the device disconnected mid-operation; they come
					// back on deactivation.
					functionsManager.DisableFunctions(_ShowCommandPanelFunction, _DisconnectFunction);
				}
				else
				{
					functionsManager.EnableFunctions(_ShowCommandPanelFunction, _DisconnectFunction);
				}
			}
			#endregion

			// update the attribute value
			this.UpdateActiveStateAttribute();

			// trigger the event
			if (this.ActivatedChanged != null)
			{
				this.ActivatedChanged(this.IsActive);
			}
		}

		/// <summary>
		///   Delegate used to trigger the activated changed event.
		/// </summary>
		public event CommandPanelActivatedChangeDelegate ActivatedChanged;
		/// <summary>
		///  Delegate to validate an activation request.
		/// </summary>
		public ActivationRequestValidatorDelegate ActivationRequestValidator
		{
			get 
			{
				return this.externalActivationRequestValidator;
			}

			set 
			{
				this.externalActivationRequestValidator = value;
			}
		}

		#endregion - Service -
		
		/// <summary>
		///    Get or set the service identifier.
		/// </summary>
		protected String DisplayedPanelServiceId
		{
			get
			{
				return this.displayedPanelServiceId;
			}

			set
			{
				// Changes while active are silently dropped so the running service identifier
				// stays fixed.
				if (!this.IsActive)
				{
					this.displayedPanelServiceId = value;
				}
			}
		}

		#region Active state service
		/// <summary>
		///    Get or set the active state service step time.
		/// </summary>
		protected int ActiveStateServiceStepTime
		{
			get
			{
				return this.activeStateServiceStepTime;
			}

			set
			{
				// In milliseconds per the default of 4000; no range is checked here.
				this.activeStateServiceStepTime = value;
			}
		}

		/// <summary>
		///    Get or set the active state service data.
		/// </summary>
		protected String ActiveStateServiceData
		{
			get
			{
				return this.activeStateServiceData;
			}

			set
			{
				this.activeStateServiceData = value;
			}
		}
		#endregion
		#endregion

		#region - Interface -

		/// <summary>
		///   Register the commands of the panel.
		/// </summary>
		protected abstract void RegisterCommands();

		/// <summary>
		///   Launch the initialization of the panel :
		///   <ul>
		///     <li>register commands</li>
		///     <li>initialize commands</li>
		///     <li>notify initialization end</li>
		///   </ul>
		///   Does nothing if the panel is already initialized.
		/// </summary>
		protected void LaunchInitialization()
		{
			if (!this.IsInitialized)
			{
				// make initialization
				this.Initialize();
				// Commands are told initialization ended only after every command was initialized.
				this.NotifyInitializationEnd();
			}
		}

		/// <summary>
		///   Enable the command panel commands behaviour.
		/// </summary>
		/// <param name="enable">True to enable the commands, false to disable.</param>
		/// <param name="enableActivateCommand">True to enable the activate command too.</param>
		protected void EnableCommands(bool enable, bool enableActivateCommand)
		{
			if (this.IsInitialized)
			{
				foreach (ICommand command in this.RegisteredCommands.Values)
				{
					// The activate command is skipped unless asked for, so disabling commands
					// never also disables the way to activate the panel.
					if ((command != this.ActivateCommandPanelCommand) || enableActivateCommand)
					{
						command.Enabled = enable;
					}
				}
			}
		}

		/// <summary>
		///   Initialize the commands.
		///   Does nothing if the panel is already initialized.
		/// </summary>
		public virtual void Initialize()
		{
			if (!this.IsInitialized)
			{
				// register commands
				this.RegisterCommands();

				// for each command
				bool isActivateCommand;
				foreach (ICommand command in this.RegisteredCommands.Values)
				{
					// check whether it is the activate command panel command or not
					isActivateCommand = command is IActivateCommandPanelCommand;
					// Only the first activate command found is kept and given this panel as its
					// manager; any further one is disabled but still initialized. Dictionary order
					// decides which is first.
					if (isActivateCommand)
					{
						// if no activate command has been kept yet
						if (this.ActivateCommandPanelCommand == null)
						{
							this.activateCommandPanelCommand = (command as IActivateCommandPanelCommand);
							this.ActivateCommandPanelCommand.CommandPanelActivationManager = this;
						}
						else
						{
							// disable this command
							command.Enabled = false;
						}
					}

					// initialize the command
					command.Initialize();
				}

				// initialize activate state
				if (this.ActivateCommandPanelCommand != null)
				{
					// Set before IsInitialized, because EnableCommands below skips the activate
					// command and would not set it.
					this.ActivateCommandPanelCommandEnabled = this.ComputeActivateCommandPanelCommandEnabled();
				}

				// change state
				this.IsInitialized = true;

				// sets the behaviour
				this.EnableCommands(false, false);
			}
		}

		/// <summary>
		///   Notifies commands that command panel has been initialized.
		/// </summary>
		protected void NotifyInitializationEnd()
		{
			foreach (ICommand command in this.RegisteredCommands.Values)
			{
				command.CommandPanelIsInitialized();
			}
		}

		/// <summary>
		///   Launch the release of the panel.
		///   <ul>
		///     <li>notify release start</li>
		///     <li>release</li>
		///	  </ul>
		/// </summary>
		protected void LaunchRelease()
		{
			if (!this.IsReleased)
			{
				// notify release start
				this.NotifyReleaseStart();

				// make release
				this.Release();
			}
		}

		/// <summary>
		///   Release command panel component.
		///   Clears registered commands.
		///   Does nothing if it is already released.
		/// </summary>
		public virtual void Release()
		{
			if (!this.IsReleased)
			{
				// behaviour
				this.EnableCommands(false, false);

				// release commands
				foreach (ICommand command in this.RegisteredCommands.Values)
				{
					// Each command is released before the registry is cleared; after that this
					// panel holds no command.
					command.Release();
				}

				// clear registred commnads
				this.RegisteredCommands.Clear();

				// clear commands order
				this.commandsOrder.Clear();

				// update state
				this.IsReleased = true;
			}
		}

		/// <summary>
		///   Notifies commands that command panel is going to be released.
		/// </summary>
		protected void NotifyReleaseStart()
		{
			foreach (ICommand command in this.RegisteredCommands.Values)
			{
				command.CommandPanelIsGoingToBeReleased();
			}
		}

		/// <summary>
		///   Register a command.
		///	  Can not register same command identifier twice.
		///   Does nothing if the command is null.
		/// </summary>
		/// <param name="command">The command to register.</param>
		protected void RegisterCommand(ICommand command)
		{
			if (command != null)
			{
				// A second command with an existing id is ignored without error, and a null
				// command is ignored.
				bool commandIsAlreadyRegisterd = this.RegisteredCommands.ContainsKey(command.Id);
				if (!commandIsAlreadyRegisterd)
				{
					// store the command
					this.RegisteredCommands.Add(command.Id, command);

					// store the commands order
					this.commandsOrder.Add(command);

					// sets the tool
					command.Tool = this.CommandTool;
				}
			}
		}
		#endregion

		#region - Internal -

		/// <summary>
		///   Get an attribute from the given path.
		/// </summary>
		/// <param name="attributeFullPath">The full path to the attribute.</param>
		/// <returns>The desired attribute.</returns>
		protected IAttribute GetAttribute(string attributeFullPath)
		{
			return ElementPath.GetAttribute(attributeFullPath, this.kernel);
		}

		/// <summary>
		///   Add graphical interfaces of the commands to the component container.
		/// </summary>
		private void AddCommandGraphicalInterfaces()
		{
			this.SuspendLayout();
            // Layout is suspended on both controls so adding many command controls triggers one
            // layout pass.
            this.tableLayoutPanel.SuspendLayout();

			Control graphicalInterface;
			foreach (ICommand command in this.RegisteredCommands.Values)
			{
				// get the command UI,
				graphicalInterface = command.Control;
				// Commands without a control are registered but take no column.
				if (graphicalInterface != null)
				{
					// add the command UI
                    this.tableLayoutPanel.Controls.Add(graphicalInterface);
				}
			}

            this.tableLayoutPanel.ResumeLayout();
			this.ResumeLayout();
		}

		/// <summary>
		///    Remove graphical interfaces of the commands from the component container.
		/// </summary>
		private void RemoveCommandGraphicalInterfaces()
		{
			if (this.InvokeRequired)
			{
				// Marshalled synchronously to the UI thread so controls are gone before
				// DestroyLayout continues.
				this.Invoke(new SetVoidDelegate(this.RemoveCommandGraphicalInterfaces));
			}
			else
			{
				this.SuspendLayout();
				this.tableLayoutPanel.SuspendLayout();

                // Removes the controls without disposing them; commands keep ownership of their
                // controls.
                this.tableLayoutPanel.Controls.Clear();

				this.tableLayoutPanel.ResumeLayout();
				this.ResumeLayout();
			}
		}

		/// <summary>
		///  Display the first activation danger screen content.
		/// </summary>
		private bool DisplayFirstActivationDangerScreen()
		{
			bool userChoiceOk = false;
			// Anything other than the OK value, including cancel, counts as refusal.
			int userChoice = this.CommandTool.DisplayModalDialogBox(_FirstActivationDangerScreenGuiId, this.FirstActivationDangerTextFilePath);
			if (userChoice == _UserChoiceOk)
			{
				userChoiceOk = true;
			}
			return userChoiceOk;
		}

		/// <summary>
		///  Get the configuration xsd path.
		/// </summary>
		protected virtual string ConfigurationXsdFilePath
		{
			get
			{
				return this.CommandTool.GetFullAbsoluteDataPath(null, _CommandPanelConfigurationXsdPath);
			}
		}

		/// <summary>
		///   Load the configuration.
		/// </summary>
		/// <param name="configurationFilePath">The file to read containing the configuration.</param>
		public virtual void LoadConfiguration(String configurationFilePath)
		{
			string configurationSchemaFilePath = this.ConfigurationXsdFilePath;
			// The reader is validated against the schema path; a file that does not match will
			// fail while reading.
			using (XmlReader configurationReader = Reading.CreateXmlReaderFromFile(configurationFilePath, true, true, configurationSchemaFilePath))
			{
				this.LoadConfiguration(configurationReader);
				configurationReader.Close();
			}
		}

		/// <summary>
		///   Load the configuration.
		/// </summary>
		/// <param name="configurationReader">The xml reader containing the configuration to read.</param>
		protected virtual void LoadConfiguration(XmlReader configurationReader)
		{
			this.ConfigurationXmlReader.Read(configurationReader);
		}

		/// <summary>
		///    Load root configuration.
		/// </summary>
		/// <param name="configurationReader">Xml reader of the configuration with the current position to read.</param>
		protected virtual void LoadRootDataConfiguration(XmlReader configurationReader)
		{
			// title
			String titleAttributeFullPath = configurationReader[_RootTitleXmlAttributeName];
			// A missing or empty path leaves any earlier title attribute in place.
			bool titleAttributeSet = !String.IsNullOrEmpty(titleAttributeFullPath);
			if (titleAttributeSet)
			{
				IAttribute titleAttribute = this.GetAttribute(titleAttributeFullPath);
				this.TitleAttribute = titleAttribute;
			}
		}

		/// <summary>
		///    Load behaviour data interface data configuration.
		/// </summary>
		/// <param name="configurationReader">Xml reader of the configuration with the current position to read.</param>
		protected virtual void LoadBehaviourDataInterfaceDataConfiguration(XmlReader configurationReader)
		{
			//	enabled allowed
			String enabledAttributeFullPath = configurationReader[_BehaviourDataInterfaceDataEnabledAttributeFullPathXmlAttributeName];
			bool enabledAttributeSet = !String.IsNullOrEmpty(enabledAttributeFullPath);
			if (enabledAttributeSet)
			{
				IAttribute enabledAttribute = this.GetAttribute(enabledAttributeFullPath);
				this.EnabledAllowedAttribute = enabledAttribute;
			}

			//	visible allowed
			String visibleAttributeFullPath = configurationReader[_BehaviourDataInterfaceDataVisibleAttributeFullPathXmlAttributeName];
			bool visibleAttributeSet = !String.IsNullOrEmpty(visibleAttributeFullPath);
			if (visibleAttributeSet)
			{
				IAttribute visibleAttribute = this.GetAttribute(visibleAttributeFullPath);
				this.VisibleAttribute = visibleAttribute;
			}
		}

		/// <summary>
		///    Load state data interface data configuration.
		/// </summary>
		/// <param name="configurationReader">Xml reader of the configuration with the current position to read.</param>
		protected virtual void LoadBehaviourDataStateDataConfiguration(XmlReader configurationReader)
		{
			//	state
			String activeStateAttributeFullPath = configurationReader[_BehaviourDataStateDataActiveStateAttributeFullPathXmlAttributeName];
			bool activeStateAttributeSet = !String.IsNullOrEmpty(activeStateAttributeFullPath);
			if (activeStateAttributeSet)
			{
				IAttribute activeStateAttribute = this.GetAttribute(activeStateAttributeFullPath);
				this.ActiveStateAttribute = activeStateAttribute;
			}

			//	activation allowed
			String activationAllowedAttributeFullPath = configurationReader[_BehaviourDataStateDataActivationAllowedAttributeFullPathXmlAttributeName];
			bool activationAllowedAttributeSet = !String.IsNullOrEmpty(activationAllowedAttributeFullPath);
			if (activationAllowedAttributeSet)
			{
				IAttribute activationAllowedAttribute = this.GetAttribute(activationAllowedAttributeFullPath);
				this.ActivationAllowedAttribute = activationAllowedAttribute;
			}
		}

		/// <summary>
		///    Load behaviour data safety data configuration.
		/// </summary>
		/// <param name="configurationReader">Xml reader of the configuration with the current position to read.</param>
		protected virtual void LoadBehaviourDataSafetyDataConfiguration(XmlReader configurationReader)
		{
			// text file path
			String firstStateActivationDangerTextFilePathAttributeFullPath = configurationReader[_BehaviourDataSafetyDataFirstStateActivationDangerTextFilePathXmlAttributeName];
			bool firstStateActivationDangerTextFilePathAttributeSet = !String.IsNullOrEmpty(firstStateActivationDangerTextFilePathAttributeFullPath);
			if (firstStateActivationDangerTextFilePathAttributeSet)
			{
				IAttribute attribute = this.GetAttribute(firstStateActivationDangerTextFilePathAttributeFullPath);
				this.FirstActivationDangerTextFilePathAttribute = attribute;
			}
		}

		/// <summary>
		///    Load behaviour data service data configuration.
		/// </summary>
		/// <param name="configurationReader">Xml reader of the configuration with the current position to read.</param>
		protected virtual void LoadBehaviourDataServiceDataConfiguration(XmlReader configurationReader)
		{
			//	displayed panel service
			String displayedPanelServiceId = configurationReader[_BehaviourDataServiceDataDisplayedPanelServiceIdXmlAttributeName];
			bool displayedPanelServiceSet = !String.IsNullOrEmpty(displayedPanelServiceId);
			if (displayedPanelServiceSet)
			{
				this.DisplayedPanelServiceId = displayedPanelServiceId;
			}

			//	step time
			String displayedPanelServiceStepTime = configurationReader[_BehaviourDataServiceDataDisplayedPanelServiceStepTimeXmlAttributeName];
			bool displayedPanelServiceStepTimeSet = !String.IsNullOrEmpty(displayedPanelServiceStepTime);
			if (displayedPanelServiceStepTimeSet)
			{
				Int32 parsedStepTime;
				// Invariant culture so the number parses the same on every locale; an unparsable
				// value keeps the previous step time, 4000 by default.
				displayedPanelServiceStepTimeSet = Int32.TryParse(displayedPanelServiceStepTime, NumberStyles.Integer, CultureInfo.InvariantCulture, out parsedStepTime);
				if (displayedPanelServiceStepTimeSet)
				{
					this.ActiveStateServiceStepTime = parsedStepTime;
				}
			}

			//	data
			String displayedPanelServiceData = configurationReader[_BehaviourDataServiceDataDisplayedPanelServiceDataXmlAttributeName];
			// Unlike the other fields this is always assigned, so a missing attribute resets the
			// data to null.
			this.ActiveStateServiceData = displayedPanelServiceData;
		}

		/// <summary>
		///   Load command configuration data.
		/// </summary>
		/// <param name="configurationReader">Xml reader of the configuration with the current position to read.</param>
        protected virtual void LoadCommandConfigurationData(XmlReader configurationReader)
        {
            String commandId = configurationReader[_CommandDescriptionsCommandDescriptionCommandIdXmlAttributeName];
            // Each check reuses this flag: a missing id, missing path or unresolved absolute path
            // all skip the command without error.
            bool commandIdSet = !String.IsNullOrEmpty(commandId);
            if (commandIdSet)
            {
                String commandConfigurationFilePath = configurationReader[_CommandDescriptionsCommandDescriptionCommandConfigurationFilePathXmlAttributeName];
                commandIdSet = !String.IsNullOrEmpty(commandConfigurationFilePath);
                if (commandIdSet)
                {
                    String absoluteCommandConfigurationFilePath = this.CommandTool.GetFullAbsoluteDataPathFromCommandPanelOwner(commandConfigurationFilePath);
                    commandIdSet = !String.IsNullOrEmpty(absoluteCommandConfigurationFilePath);
                    if (commandIdSet)
                    {
                        // Descriptions for ids that are not registered are ignored, so
                        // configuration must be read after RegisterCommands.
                        bool commandIsRegistered = this.RegisteredCommands.ContainsKey(commandId);
                        if (commandIsRegistered)
                        {
                            ICommand concernedCommand = this.RegisteredCommands[commandId];
                            concernedCommand.LoadConfiguration(absoluteCommandConfigurationFilePath);
                        }
                    }
                }
            }
        }
		#endregion

		#region - State -

		/// <summary>
		///   Active state attribute.
		/// </summary>
		protected IAttribute ActiveStateAttribute
		{
			get 
			{
				return this.activeStateAttribute;
			}

			set 
			{
				// remove previous attribute management
				if (this.activeStateAttribute != null)
				{
					this.activeStateAttribute.ValueChanged -= this.ActiveStateAttributeValueChanged;
				}
				// The old attribute is dropped first, so a value that does not parse as a boolean
				// leaves no active state attribute at all.
				this.activeStateAttribute = null;

				if (value != null)
				{
					bool boolValue;
					bool valueParsed = Boolean.TryParse(value.AsString(), out boolValue);
					if (valueParsed)
					{
						// registers to value changed
						this.activeStateAttribute = value;
						this.activeStateAttribute.ValueChanged += this.ActiveStateAttributeValueChanged;
						// Applying the parsed value can activate the panel immediately, subject to
						// the IsActive rules, and writes the value back to the attribute.
						this.IsActive = boolValue;
					}
				}
			}
		}

		/// <summary>
		///    Get the activation allowed attribute value.
		/// </summary>
		/// <returns>The desired attribute value or false if it can not be retrieved.</returns>
		protected bool GetActivationAllowedAttributeValue()
		{
			bool result = false;

			if (this.ActivationAllowedAttribute != null)
			{
				string attributeValueStr = this.ActivationAllowedAttribute.AsString();
				bool attributeValue;
				// Accepts "true"/"false" in any case, then YES or NO in any case, for example
				// "yes" gives true; anything else, including a null-free unknown text, gives
				// false.
				bool attributeValueParsed = Boolean.TryParse(attributeValueStr, out attributeValue);

				// try to parse it as to YesNo enumerate value.
				if (!attributeValueParsed)
				{
					bool tryYes = attributeValueStr.ToUpper().Equals(_EnumYesNoYesId);
					if (tryYes)
					{
						attributeValue = true;
						attributeValueParsed = true;
					}
					
					if (!attributeValueParsed)
					{
						bool tryNo = attributeValueStr.ToUpper().Equals(_EnumYesNoNoId);
						if (tryNo)
						{
							attributeValue = false;
							attributeValueParsed = true;
						}
					}
				}

				if (attributeValueParsed)
				{
					result = attributeValue;
				}
				
			}

			return result;
		}

		/// <summary>
		///    Get the enabled attribute value.
		/// </summary>
		/// <returns>The desired attribute value or false if it can not be retrieved.</returns>
		protected bool GetEnabledAttributeValue()
		{
			bool result = false;

			if (this.EnabledAllowedAttribute != null)
			{
				String attributeValueStr = this.EnabledAllowedAttribute.AsString();
				bool attributeValue;
				// Same parsing as for activation allowed: booleans first, then YES or NO, else
				// false.
				bool attributeValueParsed = Boolean.TryParse(attributeValueStr, out attributeValue);



				// try to parse it as to YesNo enumerate value.
				if (!attributeValueParsed)
				{
					bool tryYes = attributeValueStr.ToUpper().Equals(_EnumYesNoYesId);
					if (tryYes)
					{
						attributeValue = true;
						attributeValueParsed = true;
					}
					
					if (!attributeValueParsed)
					{
						bool tryNo = attributeValueStr.ToUpper().Equals(_EnumYesNoNoId);
						if (tryNo)
						{
							attributeValue = false;
							attributeValueParsed = true;
						}
					}
				}



				if (attributeValueParsed)
				{
					result = attributeValue;
				}

				
			}

			return result;
		}

		/// <summary>
		///   Activation allowed attribute.
		/// </summary>
		protected IAttribute ActivationAllowedAttribute
		{
			get 
			{
				return this.activationAllowedAttribute;
			}

			set 
			{
				// remove previous attribute management
				if (this.activationAllowedAttribute != null)
				{
					this.activationAllowedAttribute.ValueChanged -= this.ActivationAllowedAttributeValueChanged;
				}
				// Cleared before the new attribute is set so a null value also drops the old
				// subscription.
				this.activationAllowedAttribute = null;

				if (value != null)
				{
					// registers to value changed
					this.activationAllowedAttribute = value;
					this.activationAllowedAttribute.ValueChanged += this.ActivationAllowedAttributeValueChanged;
					// Reading the current value at once means an attribute holding false forces
					// the panel inactive.
					this.ActivateCommandPanelAllowed = this.GetActivationAllowedAttributeValue();
				}
			}
		}

		/// <summary>
		///   Update active state attribute with the current graphical state.
		/// </summary>
		protected virtual void UpdateActiveStateAttribute()
		{
			if ((this.ActiveStateAttribute != null) && (!this.activeStateChangedFromAttribute))
			{
				// Written as "True" or "False", which the boolean parser on the attribute side
				// reads back.
				String attributeValue = this.IsActive.ToString();

				this.ActiveStateAttribute.ChangeFromString(this, attributeValue);
			}
		}

		/// <summary>
		///   Process the activation allowed change.
		/// </summary>
		protected virtual void OnActivationAllowedChanged()
		{
			// Losing the permission ends an ongoing activation immediately.
			if (!this.ActivateCommandPanelAllowed && this.IsActive)
			{
				this.IsActive = false;
			}
			this.ActivateCommandPanelCommandEnabled = this.ComputeActivateCommandPanelCommandEnabled();
		}

		/// <summary>
		///   Process the enabled change.
		/// </summary>
		protected virtual void OnEnabledAllowedChanged()
		{
			this.UpdateEnabled();
		}
		#endregion

		#region - Title -

		/// <summary>
		///   Get the title attribute.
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
					// The flag stops the title change from being written back to the attribute it
					// came from.
					this.titleChangedFromAttribute = true;
					this.Title = this.titleAttribute.AsString();
					this.titleChangedFromAttribute = false;
				}
			}
		}

		/// <summary>
		///   Update the title attribute.
		/// </summary>
		protected virtual void UpdateTitleAttribute()
		{
			if ((this.titleAttribute != null) && (!this.titleChangedFromAttribute))
			{
				this.titleAttribute.ChangeFromString(this, this.Title);
			}
		}

		/// <summary>
		///   Update the title label.
		/// </summary>
		protected virtual void UpdateTitleInterface()
		{
		}

		/// <summary>
		///   Manage title changed.
		/// </summary>
		/// <param name="eventArguments">Argument data.</param>
		protected virtual void OnTitleChanged(EventArgs eventArguments)
		{
			this.UpdateTitleInterface();
			this.UpdateTitleAttribute();

			if (this.TitleChanged != null)
			{
                    this.TitleChanged(this.Title);
			}
		}
		#endregion

		#region - Enabled -

		/// <summary>
		///   Set or retrieve whether the component is enabled.
		/// </summary>
		public new Boolean Enabled
		{
			get
			{
				return base.Enabled;
			}

			set 
			{
				// The requested value is kept apart from the allowed flag; the control is enabled
				// only when both are true.
				this.enabled = value;
				this.UpdateEnabled();
			}
		}

		/// <summary>
		///   Get the enabled allowed attribute.
		/// </summary>
		protected IAttribute EnabledAllowedAttribute
		{
			get 
			{
				return this.enabledAllowedAttribute;
			}

			set 
			{
				if (this.enabledAllowedAttribute != null)
				{
					this.enabledAllowedAttribute.ValueChanged -= this.EnabledAllowedAttributeValueChanged;
				}

				this.enabledAllowedAttribute = value;

				if (this.enabledAllowedAttribute != null)
				{
					this.enabledAllowedAttribute.ValueChanged += this.EnabledAllowedAttributeValueChanged;
					this.EnabledCommandPanelAllowed = this.GetEnabledAttributeValue();
				}
			}
		}		

		/// <summary>
		///   Update the content of the interface when the component is enabled state changed.
		/// </summary>
		protected virtual void UpdateEnabledInterface()
		{
		}

		/// <summary>
		///   Called when enable state is changed. 
		///   Can be overriden by the inherited classes to act on the enable state change.
		/// </summary>
		/// <param name="enabled">Enabled state.</param>
		protected virtual void OnEnabledChanged(bool enabled)
		{
			this.UpdateEnabledInterface();
			// Disallowing the panel deactivates it. A disable from the local flag alone is handled
			// by IsActive refusing activation, not here.
			if (!this.EnabledCommandPanelAllowed && this.IsActive)
			{
				this.IsActive = false;
			}
			this.ActivateCommandPanelCommandEnabled = this.ComputeActivateCommandPanelCommandEnabled();
		}
		#endregion

		#region - Visible -

		/// <summary>
		///   Get or set whether the command panel is visible.
		/// </summary>
		public new Boolean Visible
		{
			get
			{
				return base.Visible;
			}

			set 
			{
				this.SetVisible(value);
			}
		}

		/// <summary>
		///   Visible attribute.
		/// </summary>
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

					bool visibleAttributeValue;
				    // A value that is not a boolean keeps the subscription but leaves visibility
				    // unchanged.
				    bool visibleAttributeValueDefined = Boolean.TryParse(this.visibleAttribute.AsString(), out visibleAttributeValue);
					if (visibleAttributeValueDefined)
					{
						// Guarded so applying the attribute does not write the same value back.
						this.visibleChangedFromAttribute = true;
						this.Visible = visibleAttributeValue;
						this.visibleChangedFromAttribute = false;
					}
				}
			}
		}

		/// <summary>
		///   Update the visible attribute.
		/// </summary>
		protected virtual void UpdateVisibleAttribute()
		{
			if ((this.visibleAttribute != null) && (!this.visibleChangedFromAttribute))
			{
				String attributeValue = this.Visible.ToString();

				this.visibleAttribute.ChangeFromString(this, attributeValue);
			}
		}

		/// <summary>
		///   Update the visible interface.
		/// </summary>
		protected virtual void UpdateVisibleInterface()
		{
		}

		/// <summary>
		///   Manage visible changed.
		/// </summary>
		/// <param name="eventArguments">Argument data.</param>
		protected override void OnVisibleChanged(EventArgs eventArguments)
		{
			base.OnVisibleChanged(eventArguments);
			this.UpdateVisibleInterface();
			this.UpdateVisibleAttribute();

			// if a service is running
			bool displayerPanelServiceIdDefined = !String.IsNullOrEmpty(this.DisplayedPanelServiceId);
			// Becoming visible with a service id marks the service as running; it stays so until
			// the launcher is notified of its end.
			if (displayerPanelServiceIdDefined && this.Visible)
			{
				this.activeServiceLauncher.IsFinished = false;
			}
		}
		#endregion

		#region - Events and events handlers -

		/// <summary>
		///   Callback used to manage the title attribute value changed.
		/// </summary>
		private void TitleAttributeValueChanged(object sender, IAttribute attribute)
		{
			// Changes this panel made itself are ignored to avoid a write-back loop.
			if (sender != this)
			{
				this.titleChangedFromAttribute = true;

				this.Title = attribute.AsString();

				this.titleChangedFromAttribute = false;
			}
		}

		/// <summary>
		///   Callback used to manage the enabled allowed attribute value changed.
		/// </summary>
		private void EnabledAllowedAttributeValueChanged(object sender, IAttribute attribute)
		{
			if (sender != this)
			{
				this.EnabledCommandPanelAllowed = this.GetEnabledAttributeValue();
			}
		}

		/// <summary>
		///   Callback used to manage the visible attribute value changed.
		/// </summary>
		private void VisibleAttributeValueChanged(object sender, IAttribute attribute)
		{
			if (sender != this)
			{
				bool attributeValue;
				bool result = Boolean.TryParse(attribute.AsString(), out attributeValue);
				if (result)
				{
					this.visibleChangedFromAttribute = true;
					this.Visible = attributeValue;
					this.visibleChangedFromAttribute = false;
				}
			}
		}

		/// <summary>
		///   Callback used to manage the active state attribute value changed.
		/// </summary>
		private void ActiveStateAttributeValueChanged(object sender, IAttribute attribute)
		{
			if (sender != this)
			{
				bool attributeValue;
				bool result = Boolean.TryParse(attribute.AsString(), out attributeValue);
				if (result)
				{
					this.activeStateChangedFromAttribute = true;
					this.IsActive = attributeValue;
					this.activeStateChangedFromAttribute = false;
				}
			}
		}

		/// <summary>
		///   Callback used to manage the activation allowed attribute value changed.
		/// </summary>
		private void ActivationAllowedAttributeValueChanged(object sender, IAttribute attribute)
		{
			// The attribute check ignores notifications from an attribute that has since been
			// replaced.
			if ((sender != this) && (attribute == this.ActivationAllowedAttribute))
			{
				this.ActivateCommandPanelAllowed = this.GetActivationAllowedAttributeValue();
			}
		}
		#endregion

		#region - Functions manager -

		/// <summary>
		///   Set functional properties handling.
		/// </summary>
		/// <param name="propertyName">Functional property name.</param>
		/// <param name="propertyValue">Value to set to the property of the given name.</param>
		public override void SetPropertyValue(String propertyName, Object propertyValue)
		{
			bool callBaseImplementation = true;

			switch (propertyName)
			{
				case _SetKernelGuiPropertyId:
					if (propertyValue != null)
					{
						bool propertyValueIsKernel = propertyValue is IKernel;
						if (propertyValueIsKernel)
						{
							this.Kernel = (propertyValue as IKernel);
						}
					}
					break;

				case _ArchitectureElementOwnerGuiPropertyId:
					if (propertyValue != null)
					{
						bool propertyValueIsArchitectureElement = propertyValue is IArchitectureElement;
						if (propertyValueIsArchitectureElement)
						{
							this.ArchitectureElementOwner = (propertyValue as IArchitectureElement);
						}
					}
					break;

				case _InitializeGuiPropertyId:
					this.LaunchInitialization();
					// Initialization, release and configuration are handled here only; the base
					// never sees them.
					callBaseImplementation = false;
					break;

				case _ReleaseGuiPropertyId:
					this.LaunchRelease();
					callBaseImplementation = false;
					break;

				case _ConfigureGuiPropertyId:
					if (propertyValue != null)
					{
						bool propertyValueIsString = propertyValue is String;
						if (propertyValueIsString)
						{
							// A non-string value is ignored without error.
							this.LoadConfiguration(propertyValue as String);
						}
					}
					callBaseImplementation = false;
					break;

				default:
					break;
			}

			// call base implementation
			if (callBaseImplementation)
			{
				base.SetPropertyValue(propertyName, propertyValue);
			}
		}
		#endregion

		#region - View layout management -

		/// <summary>
		///  Build the display for the given evolution context.
		/// </summary>
		/// <param name="context">The targeted context.</param>
		public override void BuildLayout(String context)
		{
			base.BuildLayout(context);

			// add command graphical interfaces
			this.AddCommandGraphicalInterfaces();

            // notify
			foreach (ICommand command in this.RegisteredCommands.Values)
			{
				command.CommandPanelIsGoingToBeDisplayed();
			}

			// behaviour
			this.ActivateCommandPanelCommandEnabled = this.ComputeActivateCommandPanelCommandEnabled();
			// Every command but the activate command starts disabled each time the layout is
			// built.
			this.EnableCommands(false, false);

			// manage deactivation since command panel may have been created and destroyed during evolution
			this.IsActive = false;
		}

		/// <summary>
		///  Destroy the layout associated to the current evolution context.
		///	  All the components managed by the current evolution context
		///	  should be destroyded within this method.
		/// </summary>
		public override void DestroyLayout()
		{
			// behaviour
			this.IsActive = false;
			this.EnableCommands(false, false);

			// notify
			foreach (ICommand command in this.RegisteredCommands.Values)
			{
				command.CommandPanelIsGoingToBeHidden();
			}

			// remove command graphical interfaces
			this.RemoveCommandGraphicalInterfaces();

			// Base destruction runs last, after the command controls are removed.
			base.DestroyLayout();
		}

		/// <summary>
		///    Called when the screen is ready to be released.
		/// </summary>
		public virtual void OnReadyToRelease()
		{
		}

		/// <summary>
		///    Call when the screen layout is going to be destroyed. This interface gives the opportunity
		///	   to the screen to allow or not this operation.
		/// </summary>
        /// <returns>True to accept, false to decline.</returns>
		public virtual bool RequestToReleaseScreen()
		{
			return true;
		}
		#endregion

		#region - First activation danger -

		/// <summary>
		///    Get or set the first activation danger text file path attribute.
		/// </summary>
		protected IAttribute FirstActivationDangerTextFilePathAttribute
		{
			get
			{
				return this.firstActivationDangerTextFilePathAttribute;
			}

			set
			{
				if (this.firstActivationDangerTextFilePathAttribute != null)
				{
					this.firstActivationDangerTextFilePathAttribute.ValueChanged -= this.FirstActivationDangerTextFilePathAttributeValueChanged;
				}

				this.firstActivationDangerTextFilePathAttribute = null;
				// Reset so a null attribute leaves no stale path for the danger screen.
				this.FirstActivationDangerTextFilePath = null;

				if (value != null)
				{
					this.firstActivationDangerTextFilePathAttribute = value;
					this.firstActivationDangerTextFilePathAttribute.ValueChanged += this.FirstActivationDangerTextFilePathAttributeValueChanged;

					string commandRelativeFilePath = this.firstActivationDangerTextFilePathAttribute.AsString();
					// The attribute holds a relative path; it is resolved against the panel
					// owner's data folder.
					string absoluteFilePath = this.commandTool.GetFullAbsoluteDataPathFromCommandPanelOwner(commandRelativeFilePath);
					this.FirstActivationDangerTextFilePath = absoluteFilePath;
				}
			}
		}

		/// <summary>
		///    Get or set the first activation danger text file path.
		/// </summary>
		protected string FirstActivationDangerTextFilePath
		{
			get
			{
				return this.firstActivationDangerTextFilePath;
			}

			set
			{
				this.firstActivationDangerTextFilePath = value;
			}
		}

		/// <summary>
		///   Callback used to manage the first activation danger text file path attribute value changed.
		/// </summary>
		/// <param name="sender">The object which changed the value.</param>
		/// <param name="attribute">The changed attribute.</param>
		private void FirstActivationDangerTextFilePathAttributeValueChanged(object sender, IAttribute attribute)
		{
			if (sender != this)
			{
				string commandRelativeFilePath = attribute.AsString();
				string absoluteFilePath = this.commandTool.GetFullAbsoluteDataPathFromCommandPanelOwner(commandRelativeFilePath);
				this.FirstActivationDangerTextFilePath = absoluteFilePath;
			}
		}
		#endregion

        #region - Xml Readers -

		/// <summary>
		///    Get or set the configuration xml reader.
		/// </summary>
		protected CustomNodeReader ConfigurationXmlReader
		{
			get 
			{ 
				return this.configurationXmlReader; 
			}

			set 
			{ 
				this.configurationXmlReader = value;
				// The root provider must follow the configuration reader, or reading would start
				// from the old root.
				this.rootXmlReaderProvider.SetReader(this.configurationXmlReader);
			}
		}

		/// <summary>
		///   Get or set configured root node name.
		/// </summary>
		protected String CommandPanelConfigurationRootNodeName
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

		/// <summary>
		///    Get the xml reader for the root node.
		/// </summary>
		protected CustomNodeReader RootXmlReader
		{
			get
			{
				return this.rootXmlReader;
			}
		}

		/// <summary>
		///    Get the xml reader provider for the root node.
		/// </summary>
		protected CustomNodeReader.IReaderProvider RootXmlReaderProvider
		{
			get
			{
				return this.rootXmlReaderProvider;
			}
		}

		/// <summary>
		///    Get the xml configuration behaviour data node reader.
		/// </summary>
		protected CustomNodeReader BehaviourDataXmlReader
		{
			get
			{
				return this.behaviourDataXmlReader;
			}
		}

		/// <summary>
		///    Get the xml configuration behaviour data interface data node reader.
		/// </summary>
		protected CustomNodeReader BehaviourDataInterfaceDataXmlReader
		{
			get
			{
				return this.behaviourDataInterfaceDataXmlReader;
			}
		}

		/// <summary>
		///    Get the xml configuration behaviour state data node reader.
		/// </summary>
		protected CustomNodeReader BehaviourDataStateDataXmlReader
		{
			get
			{
				return this.behaviourDataStateDataXmlReader;
			}
		}

		/// <summary>
		///    Get the xml configuration behaviour safety data node reader.
		/// </summary>
		protected CustomNodeReader BehaviourDataSafetyDataXmlReader
		{
			get
			{
				return this.behaviourDataSafetyDataXmlReader;
			}
		}

		/// <summary>
		///    Get the xml configuration behaviour service data node reader.
		/// </summary>
		protected CustomNodeReader BehaviourDataServiceDataXmlReader
		{
			get
			{
				return this.behaviourDataServiceDataXmlReader;
			}
		}

		/// <summary>
		///    Get the xml configuration commands configurations node reader.
		/// </summary>
		protected CustomNodeReader CommandDescriptionsXmlReader
		{
			get
			{
				return this.commandDescriptionsXmlReader;
			}
		}

		/// <summary>
		///    Get the xml configuration command configuration node reader.
		/// </summary>
		protected CustomNodeReader CommandDescriptionXmlReader
		{
			get
			{
				return this.commandDescriptionXmlReader;
			}
		}
		#endregion

		#region - Private -

        #region UI

        /// <summary>
        ///  Helper to set if it is necessary in the UI context the component enabled state.
        /// </summary>
        protected void UpdateEnabled()
        {
            if (this.InvokeRequired)
            {
                // Queued asynchronously, so the enabled state is not yet updated when this returns
                // from a worker thread.
                this.BeginInvoke(new SetVoidDelegate(this.UpdateEnabled));
                return;
            }

            // Only the combined value drives the control, and OnEnabledChanged runs only on a real
            // change.
            bool compEnabled = (this.enabled && this.EnabledCommandPanelAllowed);
            bool changed = (this.Enabled != compEnabled);
            if (changed)
            {
                base.Enabled = compEnabled;

                this.OnEnabledChanged(compEnabled);
            }
        }

		/// <summary>
		///  Helper to set if it is necessary in the UI context the component visible state.
		/// </summary>
        protected void SetVisible(bool visible)
        {
            if (this.InvokeRequired)
            {
                SetBoolDelegate visibleCall = new SetBoolDelegate(this.SetVisible);
                // Synchronous, unlike UpdateEnabled, so visibility is set on return.
                this.Invoke(visibleCall, new object[] {visible});
                return;
            }

            bool change = this.Visible != visible;
            if (change)
            {
                base.Visible = visible;
            }
        }
        #endregion

		/// <summary>
		///  Set void delegate.
		/// </summary>
        protected delegate void SetVoidDelegate();
		/// <summary>
		///  Set boolean delegate.
		/// </summary>
        protected delegate void SetBoolDelegate(bool value);
		#endregion
		
		#region Nested types
		/// <summary>
		/// Tracks whether the displayed panel service is still running; it starts finished.
		/// </summary>
		private class ActiveServiceLauncher : IAsynchronousServiceLauncher
		{
			private bool isFinished = true;
			/// <summary>
			///    Get or set if the service is finished.
			/// </summary>
			public bool IsFinished
			{
				get
				{
					return this.isFinished;
				}

				set
				{
					this.isFinished = value;
				}
			}


			/// <summary>
			///    Marks the service as finished.
			/// </summary>
			/// <param name="serviceId">Identifier of the service which has just ended.</param>
			/// <param name="owner">Identifier of the service owner.</param>
			/// <param name="result">Array storing the results of the service.</param>
			public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
			{
				this.isFinished = true;
			}
		}
		#endregion
	}
}

#region Using directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using ArchitectureLayer.Architecture;
using Tools;
using Tools.Xml;
using ParametersManager;

using DeviceView;
using DeviceView.CommandPanel;
using DeviceView.CommandPanel.Commands;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;

#endregion

namespace DeviceView.CommandPanel.Commands.Generic.Switch
{
	/// <summary>
	/// Summary description for SwitchCommand.
	/// </summary>
	public abstract class SwitchCommand : CommandBase
	{
		#region Delegates

		/// <summary>
		/// Delegate for Switch command state event
		/// </summary>
		/// <param name="sender">the senser of the event</param>
		/// <param name="state">the state value</param>
		public delegate void StateEventHandler(object sender, bool state);

		#endregion

		#region Enums

		/// <summary>
		/// State modes for the Switch command
		/// </summary>
		public enum CommandModes { Switch, ThreeStates, FourStates };

		#endregion

		#region Properties

		private const string _FunctionNameGraphicalInterface = "GraphicalInterface";

		private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";

		private const string _ErrorMsgBadCommandGraphicalInterfaceType =
			"{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
		private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

		/// <summary>
		/// Default activation for the first state. Can be overriden by a derived implementation.
		/// </summary>
		protected const bool _FirstStateActivatedDefault = false;

		/// <summary>
		/// Default activation for the second state. Can be overriden by a derived implementation.
		/// </summary>
		protected const bool _SecondStateActivatedDefault = false;

		/// <summary>
		/// Xsd configuration file path 
		/// </summary>
		protected const string _SwitchCommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Generic\Switch\SwitchCommandConfigurationSchema.xsd";

		/// <summary>
		/// Root node name for configuration.
		/// </summary>
		/// <remarks>It is the same as the xsd element name for the Xml configuration (named "root-name" for commodity)</remarks>
		private const string _RootXmlNodeName = "SwitchCommandConfiguration";

		/// <summary>
		/// Node name for the switch common state data in Xml configuration
		/// </summary>
		private const string _SwitchGenericDataXmlNodeName = "GenericData";

		/// <summary>
		/// Node name for the switch mode in the switch common state data Xml configuration
		/// </summary>
		private const string _SwitchBehaviourDataXmlNodeName = "BehaviourData";

		/// <summary>
		/// Attribute name of the switch mode in the switch common state data Xml configuration
		/// </summary>
		private const string _SwitchBehaviourSwitchModeXmlAttributeName = "mode";

		/// <summary>
		/// Node name for the switch first state data in Xml configuration
		/// </summary>
		private const string _FirstStateDataXmlNodeName = "FirstStateData";

		/// <summary>
		/// Node name for the switch second state data in Xml configuration
		/// </summary>
		private const string _SecondStateDataXmlNodeName = "SecondStateData";

		/// <summary>
		/// Attribute name of the switch mode "Switch" value in the switch common state data Xml configuration
		/// </summary>
		private const string _SwitchCommandModeXmlValueName = "Switch";

		/// <summary>
		/// Attribute name of the switch mode "3 states" value in the switch common state data Xml configuration
		/// </summary>
		private const string _3StatesCommandModeXmlValueName = "3 states";

		/// <summary>
		/// Attribute name of the switch mode "4 states" value in the switch common state data Xml configuration
		/// </summary>
		private const string _4StatesCommandModeXmlValueName = "4 states";

		/// <summary>
		/// Field corresponding to <see cref="CommandMode"/> property.
		/// </summary>
		private CommandModes commandMode = CommandModes.Switch;

		/// <summary>
		/// Restoring a previous command state in progress
		/// </summary>
		private bool restoringPreviousCommandState;

		/// <summary>
		/// The previous activated value of the first state
		/// </summary>
		private bool previousFirstStateActivated;

		/// <summary>
		/// The previous activated value of the second state
		/// </summary>
		private bool previousSecondStateActivated;

		/// <summary>
		/// Field corresponding to <see cref="FirstStateCommandInterfaceComponent"/> property.
		/// </summary>
		private readonly SwitchCommandStateInterfaceComponentBase firstStateCommandInterfaceComponent;

		/// <summary>
		/// Field corresponding to <see cref="FirstStateIsActivated"/> property.
		/// </summary>
		private bool firstStateActivated;

		/// <summary>
		/// Active the first state currently
		/// </summary>
		private bool activatingFirstState;

		/// <summary>
		/// Field corresponding to <see cref="SecondStateCommandInterfaceComponent"/> property.
		/// </summary>
		private readonly SwitchCommandStateInterfaceComponentBase secondStateCommandInterfaceComponent;

		/// <summary>
		/// Field corresponding to <see cref="SecondStateIsActivated"/> property.
		/// </summary>
		private bool secondStateActivated;

		/// <summary>
		/// Active the second state currently
		/// </summary>
		private bool activatingSecondState;

		/// <summary>
		/// Tells if the first state is internally enabled.
		/// </summary>
		/// <remarks>
		/// This attribute is like <see cref="InterfaceComponent.CommandInterfaceComponentBase.Enabled"/> property of the 
		/// <see cref="FirstStateCommandInterfaceComponent"/>, but it is inited to true and no event is triggered after its modification.
		/// The <see cref="FirstStateEnabled"/> is the aggregation of this field and of the <see cref="InterfaceComponent.CommandInterfaceComponentBase.Enabled"/>
		/// property.
		/// </remarks>
		private bool firstStateInternalEnabled = true;

		/// <summary>
		/// Tells if the second state is internally enabled.
		/// </summary>
		/// <remarks>
		/// This attribute is like <see cref="InterfaceComponent.CommandInterfaceComponentBase.Enabled"/> property of the 
		/// <see cref="SecondStateCommandInterfaceComponent"/>, but it is inited to true and no event is triggered after its modification.
		/// The <see cref="SecondStateEnabled"/> is the aggregation of this field and of the <see cref="InterfaceComponent.CommandInterfaceComponentBase.Enabled"/>
		/// property.
		/// </remarks>
		private bool secondStateInternalEnabled = true;

		#region State changed events

		/// <summary>
		/// First state changed event
		/// </summary>
		private StateEventHandler firstStateChangedEvent;

		/// <summary>
		/// Second state changed event
		/// </summary>
		private StateEventHandler secondStateChangedEvent;

		#endregion

		#region Xml attribute

		/// <summary>
		/// Xml reader for specific state data
		/// </summary>
		private readonly CustomNodeReader genericDataXmlReader = new CustomNodeReader(SwitchCommand._SwitchGenericDataXmlNodeName);

		/// <summary>
		/// Xml reader for specific state data
		/// </summary>
		private readonly CustomNodeReader genericDataBehaviourDataXmlReader = new CustomNodeReader(
			SwitchCommand._SwitchBehaviourDataXmlNodeName);

		/// <summary>
		/// Xml reader provider for specific state data
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName genericDataXmlReaderProvider;

		/// <summary>
		/// Xml reader provider for switch mode data
		/// </summary>
		private readonly CustomNodeReader.StaticReaderProviderFromName genericDataBehaviourDataXmlReaderProvider;

		#endregion

		/// <summary>
		/// Gets the graphical interface corresponding to this command generic type
		/// </summary>
		/// <remarks>
		/// Used also internally instead of the base 
		/// <see cref="CommandBase.GraphicalInterface"/> 
		/// accessor because of using specific interfaces.
		/// </remarks>
		protected virtual ISwitchCommandGraphicalInterface GraphicalInterface
		{
			get
			{
				ISwitchCommandGraphicalInterface switchCommandGraphicalInterface = null;
				// Null when there is no base interface, or when it does not implement
				// ISwitchCommandGraphicalInterface. Every caller checks for null.
				ICommandBaseGraphicalInterface commandBaseGraphicalInterface = base.GraphicalInterface;
				if (commandBaseGraphicalInterface != null)
				{
					switchCommandGraphicalInterface = commandBaseGraphicalInterface as ISwitchCommandGraphicalInterface;
				}

				return switchCommandGraphicalInterface;
			}
		}

		/// <summary>
		/// State mode of this command
		/// </summary>
		/// <remarks>
		/// By default, it is "Switch" mode.
		/// </remarks>
		public CommandModes CommandMode
		{
			get { return commandMode; }
			set
			{
				commandMode = value;
				// The mode may be set before a graphical interface exists. Initialize pushes it
				// again in that case.
				if (GraphicalInterface != null)
				{
					GraphicalInterface.CommandMode = commandMode;
				}
			}
		}

		/// <summary>
		/// Gets the state title pictures for specific Switch commands
		/// </summary>
		protected virtual IDictionary<SwitchCommandGraphicalState, Image> GetStateTitlePictures()
		{
			return null;
		}

		/// <summary>
		/// Sets the previous state value
		/// </summary>
		protected void SetPreviousStates()
		{
			// Rollback point used by RestorePreviousStates when an external request fails.
			previousFirstStateActivated = FirstStateIsActivated();
			previousSecondStateActivated = SecondStateIsActivated();
		}

		/// <summary>
		/// Restores the previous state value
		/// </summary>
		private void RestorePreviousStates()
		{
			// Keep this set for both calls; clearing it between them would let the second call be
			// blocked by a pending request.
			restoringPreviousCommandState = true;
			ActivateFirstState(this, previousFirstStateActivated);
			ActivateSecondState(this, previousSecondStateActivated);
			restoringPreviousCommandState = false;
		}

		#endregion

		#region FirstState

		/// <summary>
		/// Get The command interface component of the first state of this switch command
		/// </summary>
		protected SwitchCommandStateInterfaceComponentBase FirstStateCommandInterfaceComponent
		{
			get { return firstStateCommandInterfaceComponent; }
		}

		/// <summary>
		/// Event raised when the state of the first state are updated
		/// </summary>
		public event StateEventHandler FirstStateChanged
		{
			add { firstStateChangedEvent += value; }
			remove { firstStateChangedEvent -= value; }
		}

		/// <summary>
		/// Activates or not the first state
		/// </summary>
		/// <param name="sender">the function that has called this method</param>
		/// <param name="activate">Activate the first state if activate equals true, deactivate it otherwise</param>
		public virtual void ActivateFirstState(object sender, bool activate)
		{
			// Re-entrancy guard. In Switch and ThreeStates modes this method calls
			// ActivateSecondState, which calls back here; the flag ends that loop after one round
			// trip.
			if (!activatingFirstState)
			{
				// Take the rollback snapshot only at the outermost call, before any field changes.
				// A nested call from the second state would overwrite it with a half-applied pair.
				// With command requests on, the snapshot is taken when a request is confirmed
				// (state 2) instead.
				if (!activatingSecondState && !UseCommandRequest)
				{
					SetPreviousStates();
				}
				activatingFirstState = true;
				
				// The change is applied only when the value really differs. The state must also be
				// enabled, unless this command or the state's own component is the sender, so
				// internal linking still works while the state is disabled. When command requests
				// are used, nothing may be pending (state 0), except during a restore.
				Boolean activateInternalState = ((firstStateActivated != activate)
					&& (FirstStateEnabled || (sender == this) || (sender == FirstStateCommandInterfaceComponent))
					&& ((CommandRequestState == _CommandRequestStateNull) || (restoringPreviousCommandState) || (!UseCommandRequest)));

				if (activateInternalState)
				{
					firstStateActivated = activate;
					// Switch mode keeps the pair exclusive and exhaustive: first on means second
					// off. Example: ActivateFirstState(x, true) gives first=true, second=false.
					if (CommandMode == CommandModes.Switch)
					{
						ActivateSecondState(this, !activate);
					}
					else if (CommandMode == CommandModes.ThreeStates && firstStateActivated)
					{
						// ThreeStates only forbids both being on. Turning the first state off
						// leaves the second as it is, so both may be off. FourStates links
						// nothing.
						ActivateSecondState(this, false);
					}

					// Skip the echo back to the component that reported the change, or it would
					// raise ValueChanged again.
					if (sender != FirstStateCommandInterfaceComponent)
					{
						FirstStateCommandInterfaceComponent.SetValue(this, firstStateActivated);
					}
				}

				// Runs even when the change was refused, so a control that toggled itself is
				// pushed back to the real value. It is skipped when the control itself is the
				// sender.
				if ((sender != GraphicalInterface) && (GraphicalInterface != null))
				{
					UpdateFirstStateActivatedInterface(this, firstStateActivated);
				}

				if (activateInternalState)
				{
					// Raised after the fields and the control are updated, so handlers read the
					// final pair. In Switch mode the linked state's event fires first, from the
					// nested call.
					if (firstStateChangedEvent != null)
					{
						firstStateChangedEvent(InternalSenderTool.GetSenderForOutside(sender), firstStateActivated);
					}

					// Only a change from outside starts an external request. Internal linking and
					// restore must not, or a restore would lock the command again.
					if ((sender != this) && (!restoringPreviousCommandState))
					{
						if (UseCommandRequest)
						{
							// External command request only
							CommandRequestState = _CommandRequestStatePending;
						}
					}
				}

				activatingFirstState = false;
			}
		}

		/// <summary>
		/// Tells if the first state is activated or not
		/// </summary>
		/// <returns>true if the first state is activated, false otherwise</returns>
		public Boolean FirstStateIsActivated()
		{
			return firstStateActivated;
		}

		/// <summary>
		/// Udates the "FirstStateActivated" command interface 
		/// </summary>
		protected virtual void UpdateFirstStateActivatedInterface(object sender, Boolean value)
		{
			if ((GraphicalInterface != null) && (sender != GraphicalInterface))
			{
				GraphicalInterface.ActivateFirstState(sender, value);
			}
		}

		/// <summary>
		/// Udates the "FirstStateLabel" command interface 
		/// </summary>
		protected virtual void UpdateFirstStateLabelInterface(object sender, string title)
		{
			// Title, label and colour updates are suppressed when the component forbids them.
			if (FirstStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				if ((sender != GraphicalInterface) && (GraphicalInterface != null))
				{
					if (title == null)
					{
						// The control never receives a null label; a null title shows as empty.
						title = string.Empty;
					}
					GraphicalInterface.FirstStateLabel = title;
				}
			}
		}

		/// <summary>
		/// Udates the first state <see cref="System.Windows.Forms.Control.BackColor"/> command interface 
		/// </summary>
		protected virtual void UpdateFirstStateBackColorInterface(object sender, System.Drawing.Color color)
		{
			if (FirstStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				// Color.Empty means "no colour configured" and keeps the control's current colour.
				if (!color.Equals(System.Drawing.Color.Empty))
				{
					if ((sender != GraphicalInterface) && (GraphicalInterface != null))
					{
						GraphicalInterface.FirstStateBackColor = color;
					}
				}
			}
		}

		/// <summary>
		/// Udates the first state <see cref="System.Windows.Forms.Control.ForeColor"/> command interface 
		/// </summary>
		protected virtual void UpdateFirstStateForeColorInterface(object sender, System.Drawing.Color color)
		{
			if (FirstStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				if (!color.Equals(System.Drawing.Color.Empty))
				{
					if ((sender != GraphicalInterface) && (GraphicalInterface != null))
					{
						GraphicalInterface.FirstStateForeColor = color;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the first state activation state
		/// </summary>
		public bool FirstStateEnabled
		{
			// A state counts as enabled only when both the component and the internal request lock
			// allow it.
			get { return FirstStateCommandInterfaceComponent.GetEnabled() && FirstStateInternalEnabled; }
			protected set { FirstStateCommandInterfaceComponent.SetEnabled(this, value); }
		}

		/// <summary>
		/// Gets or sets the first state activation state
		/// </summary>
		protected bool FirstStateInternalEnabled
		{
			get { return firstStateInternalEnabled; }
			set
			{
				// No interface update when the value is unchanged. When it changes, the aggregated
				// value is sent, not the raw flag.
				bool changed = !(FirstStateInternalEnabled.Equals(value));
				if (changed)
				{
					firstStateInternalEnabled = value;

					UpdateFirstStateEnabledInterface(this, FirstStateEnabled);
				}
			}
		}

		/// <summary>
		/// Udates the "FirstStateEnabled" command interface 
		/// </summary>
		protected virtual void UpdateFirstStateEnabledInterface(object sender, Boolean enabled)
		{
			if ((GraphicalInterface != null) && (sender != GraphicalInterface))
			{
				GraphicalInterface.FirstStateEnabled = enabled;
			}
		}

		/// <summary>
		/// Gets or sets the first state visibility state
		/// </summary>
		public bool FirstStateVisible
		{
			get { return FirstStateCommandInterfaceComponent.GetVisible(); }
			protected set { FirstStateCommandInterfaceComponent.SetVisible(this, value); }
		}

		/// <summary>
		/// Udates the "FirstStateVisible" command interface 
		/// </summary>
		protected virtual void UpdateFirstStateVisibleInterface(object sender, Boolean visible)
		{
			if ((GraphicalInterface != null) && (sender != GraphicalInterface))
			{
				GraphicalInterface.FirstStateVisible = visible;
			}
		}
		#endregion

		#region SecondState

		/// <summary>
		/// Get The command interface component of the second state of this switch command
		/// </summary>
		protected SwitchCommandStateInterfaceComponentBase SecondStateCommandInterfaceComponent
		{
			get { return secondStateCommandInterfaceComponent; }
		}

		/// <summary>
		/// Event raised when the state of the second state are updated
		/// </summary>
		public event StateEventHandler SecondStateChanged
		{
			add { secondStateChangedEvent += value; }
			remove { secondStateChangedEvent -= value; }
		}

		/// <summary>
		/// Activates or not the second state
		/// </summary>
		/// <param name="sender">the function that has called this method</param>
		/// <param name="activate">Activate the second state if activate equals true, deactivate it otherwise</param>
		public virtual void ActivateSecondState(object sender, bool activate)
		{
			if (!activatingSecondState)
			{
				if (!activatingFirstState && !UseCommandRequest)
				{
					SetPreviousStates();
				}
				activatingSecondState = true;

				Boolean activateInternalState = ((secondStateActivated != activate)
					&& (SecondStateEnabled || (sender == this) || (sender == SecondStateCommandInterfaceComponent))
					&& ((CommandRequestState == _CommandRequestStateNull) || (restoringPreviousCommandState) || (!UseCommandRequest)));

				if (activateInternalState)
				{
					secondStateActivated = activate;
					if (CommandMode == CommandModes.Switch)
					{
						ActivateFirstState(this, !activate);
					}
					else if (CommandMode == CommandModes.ThreeStates && secondStateActivated)
					{
						ActivateFirstState(this, false);
					}

					if (sender != SecondStateCommandInterfaceComponent)
					{
						SecondStateCommandInterfaceComponent.SetValue(this, secondStateActivated);
					}
				}

				if ((sender != GraphicalInterface) && (GraphicalInterface != null))
				{
					UpdateSecondStateActivatedInterface(this, secondStateActivated);
				}

				if (activateInternalState)
				{
					if (secondStateChangedEvent != null)
					{
						secondStateChangedEvent(InternalSenderTool.GetSenderForOutside(sender), secondStateActivated);
					}

					if ((sender != this) && (!restoringPreviousCommandState))
					{
						if (UseCommandRequest)
						{
							// External command request only
							CommandRequestState = _CommandRequestStatePending;
						}
					}
				}

				activatingSecondState = false;
			}
		}

		/// <summary>
		/// Tells if the second state is activated or not
		/// </summary>
		/// <returns>true if the second state is activated, false otherwise</returns>
		public Boolean SecondStateIsActivated()
		{
			return secondStateActivated;
		}

		/// <summary>
		/// Udates the "SecondStateActivated" command interface 
		/// </summary>
		protected virtual void UpdateSecondStateActivatedInterface(object sender, Boolean value)
		{
			if ((GraphicalInterface != null) && (sender != GraphicalInterface))
			{
				GraphicalInterface.ActivateSecondState(sender, value);
			}
		}

		/// <summary>
		/// Udates the "SecondState" command interface 
		/// </summary>
		protected virtual void UpdateSecondStateLabelInterface(object sender, string label)
		{
			if (SecondStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				if ((sender != GraphicalInterface) && (GraphicalInterface != null))
				{
					if (label == null)
					{
						label = string.Empty;
					}
					GraphicalInterface.SecondStateLabel = label;
				}
			}
		}

		/// <summary>
		/// Udates the second state <see cref="System.Windows.Forms.Control.BackColor"/> command interface 
		/// </summary>
		protected virtual void UpdateSecondStateBackColorInterface(object sender, System.Drawing.Color color)
		{
			if (SecondStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				if (!color.Equals(System.Drawing.Color.Empty))
				{
					if ((sender != GraphicalInterface) && (GraphicalInterface != null))
					{
						GraphicalInterface.SecondStateBackColor = color;
					}
				}
			}
		}

		/// <summary>
		/// Udates the second state <see cref="System.Windows.Forms.Control.ForeColor"/> command interface 
		/// </summary>
		protected virtual void UpdateSecondStateForeColorInterface(object sender, System.Drawing.Color color)
		{
			if (SecondStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				if (!color.Equals(System.Drawing.Color.Empty))
				{
					if ((sender != GraphicalInterface) && (GraphicalInterface != null))
					{
						GraphicalInterface.SecondStateForeColor = color;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the second state activation state
		/// </summary>
		public bool SecondStateEnabled
		{
			get { return SecondStateCommandInterfaceComponent.GetEnabled() && SecondStateInternalEnabled; }
			protected set { SecondStateCommandInterfaceComponent.SetEnabled(this, value); }
		}

		/// <summary>
		/// Gets or sets the second state activation state
		/// </summary>
		protected bool SecondStateInternalEnabled
		{
			get { return secondStateInternalEnabled; }
			set
			{
				bool changed = !(SecondStateInternalEnabled.Equals(value));
				if (changed)
				{
					secondStateInternalEnabled = value;

					UpdateSecondStateEnabledInterface(this, SecondStateEnabled);
				}
			}
		}

		/// <summary>
		/// Udates the "SecondStateEnabled" command interface 
		/// </summary>
		protected virtual void UpdateSecondStateEnabledInterface(object sender, Boolean enabled)
		{
			if ((GraphicalInterface != null) && (sender != GraphicalInterface))
			{
				GraphicalInterface.SecondStateEnabled = enabled;
			}
		}

		/// <summary>
		/// Gets or sets the second state visibility state
		/// </summary>
		public bool SecondStateVisible
		{
			get { return SecondStateCommandInterfaceComponent.GetVisible(); }
			protected set { SecondStateCommandInterfaceComponent.SetVisible(this, value); }
		}

		/// <summary>
		/// Udates the "SecondStateVisible" command interface 
		/// </summary>
		protected virtual void UpdateSecondStateVisibleInterface(object sender, Boolean visible)
		{
			if ((GraphicalInterface != null) && (sender != GraphicalInterface))
			{
				GraphicalInterface.SecondStateVisible = visible;
			}
		}
		#endregion

		#region Interface

		/// <summary>
		/// Updates all the command interfaces
		/// </summary>
		protected override void UpdateInterface()
		{
			base.UpdateInterface();

			// Titles and colours are pushed before activation and enabled state, so each state is
			// shown in full in one pass.
			UpdateFirstStateLabelInterface(this, FirstStateCommandInterfaceComponent.GetTitleValue());
			UpdateFirstStateBackColorInterface(this, FirstStateCommandInterfaceComponent.GetTitleBackColor());
			UpdateFirstStateForeColorInterface(this, FirstStateCommandInterfaceComponent.GetTitleForeColor());
			UpdateFirstStateActivatedInterface(this, FirstStateIsActivated());
			UpdateFirstStateEnabledInterface(this, FirstStateEnabled);
			UpdateFirstStateVisibleInterface(this, FirstStateCommandInterfaceComponent.GetVisible());
			
			UpdateSecondStateLabelInterface(this, SecondStateCommandInterfaceComponent.GetTitleValue());
			UpdateSecondStateBackColorInterface(this, SecondStateCommandInterfaceComponent.GetTitleBackColor());
			UpdateSecondStateForeColorInterface(this, SecondStateCommandInterfaceComponent.GetTitleForeColor());
			UpdateSecondStateActivatedInterface(this, SecondStateIsActivated());
			UpdateSecondStateEnabledInterface(this, SecondStateEnabled);
			UpdateSecondStateVisibleInterface(this, SecondStateCommandInterfaceComponent.GetVisible());
		}

		/// <summary>
		/// Handler for "FirstStateChanged"
		/// </summary>
		/// <param name="sender">the caller object</param>
		private void FirstStateChangedHandler(object sender, Boolean state)
		{
			// Skip notifications this command raised itself; the change is already applied.
			if (sender != this)
			{
				ActivateFirstState(sender, state);
			}
		}

		/// <summary>
		/// Handler for "SecondStateChanged"
		/// </summary>
		/// <param name="sender">the caller object</param>
		private void SecondStateChangedHandler(object sender, Boolean state)
		{
			if (sender != this)
			{
				ActivateSecondState(sender, state);
			}
		}

		#endregion

		#region Configuration


		/// <summary>
		/// Xsd configuration file path
		/// </summary>
		protected override string ConfigurationXsdFilePath
		{
			get
			{
				string xsdConfigurationPath = null;

				if (Tool != null)
				{
					// Null without a Tool, because the relative schema path cannot be resolved.
					xsdConfigurationPath = Tool.GetFullAbsoluteDataPath(null, _SwitchCommandConfigurationXsdPath);
				}

				return xsdConfigurationPath;
			}
		}
		#endregion
		
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="commandId">the command Id</param>
		/// <param name="kernel"> the kernel object reference</param>
		protected SwitchCommand(string commandId, IKernel kernel)
			: base(commandId, kernel)
		{
			// Each state component reads its own child node, FirstStateData or SecondStateData, of
			// the custom data.
			firstStateCommandInterfaceComponent = new SwitchCommandStateInterfaceComponentBase(SwitchCommand._FirstStateDataXmlNodeName, kernel);
			secondStateCommandInterfaceComponent = new SwitchCommandStateInterfaceComponentBase(SwitchCommand._SecondStateDataXmlNodeName, kernel);

			RegisterInterfaceComponent(FirstStateCommandInterfaceComponent);
			RegisterInterfaceComponent(SecondStateCommandInterfaceComponent);

			// Read Xml node "BehaviourData"
			genericDataBehaviourDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(ReadSwitchModeDataConfiguration);

			// Read Xml node "GenericData" and son "BehaviourData"
			genericDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(genericDataXmlReader,
			                                                                                 SwitchCommand._SwitchGenericDataXmlNodeName);
			genericDataBehaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(
				genericDataBehaviourDataXmlReader, SwitchCommand._SwitchBehaviourDataXmlNodeName);
			// BehaviourData is read only as a child of GenericData, which is itself read under the
			// custom data node.
			GenericDataXmlReader.RegisterChildReader(genericDataBehaviourDataXmlReaderProvider);
			CustomDataXmlReader.RegisterChildReader(genericDataXmlReaderProvider);

			CustomDataXmlReader.RegisterChildReader(FirstStateCommandInterfaceComponent.RootXmlReaderProvider);
			CustomDataXmlReader.RegisterChildReader(SecondStateCommandInterfaceComponent.RootXmlReaderProvider);

			ConfigurationRootNodeName = SwitchCommand._RootXmlNodeName;
		}

		/// <summary>
		/// dtor
		/// </summary>
		~SwitchCommand()
		{
			genericDataBehaviourDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(ReadSwitchModeDataConfiguration);
		}

		/// <summary>
		/// Initializes of the command
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			// Component changes feed back into Activate*State with the component as sender. That
			// bypasses the enabled check, and the component does not get its own value echoed
			// back.
			FirstStateCommandInterfaceComponent.ValueChanged += new CommandValueInterfaceComponentBase<Boolean>.ValueEventHandler(FirstStateChangedHandler);
			FirstStateCommandInterfaceComponent.TitleValueChanged += new CommandInterfaceComponentBase.TitleValueEventHandler(UpdateFirstStateLabelInterface);
			FirstStateCommandInterfaceComponent.TitleForeColorChanged +=
				new CommandInterfaceComponentBase.ColorEventHandler(UpdateFirstStateForeColorInterface);
			FirstStateCommandInterfaceComponent.TitleBackColorChanged +=
				new CommandInterfaceComponentBase.ColorEventHandler(UpdateFirstStateBackColorInterface);
			FirstStateCommandInterfaceComponent.EnabledChanged += new CommandInterfaceComponentBase.EnabledEventHandler(UpdateFirstStateEnabledInterface);
			FirstStateCommandInterfaceComponent.VisibleChanged += new CommandInterfaceComponentBase.VisibleEventHandler(UpdateFirstStateVisibleInterface);

			SecondStateCommandInterfaceComponent.ValueChanged += new CommandValueInterfaceComponentBase<Boolean>.ValueEventHandler(SecondStateChangedHandler);
			SecondStateCommandInterfaceComponent.TitleValueChanged += new CommandInterfaceComponentBase.TitleValueEventHandler(UpdateSecondStateLabelInterface);
			SecondStateCommandInterfaceComponent.TitleForeColorChanged +=
				new CommandInterfaceComponentBase.ColorEventHandler(UpdateSecondStateForeColorInterface);
			SecondStateCommandInterfaceComponent.TitleBackColorChanged +=
				new CommandInterfaceComponentBase.ColorEventHandler(UpdateSecondStateBackColorInterface);
			SecondStateCommandInterfaceComponent.EnabledChanged += new CommandInterfaceComponentBase.EnabledEventHandler(UpdateSecondStateEnabledInterface);
			SecondStateCommandInterfaceComponent.VisibleChanged += new CommandInterfaceComponentBase.VisibleEventHandler(UpdateSecondStateVisibleInterface);

			if (GraphicalInterface != null)
			{
				GraphicalInterface.CommandMode = CommandMode;
				// Entered and Left share one handler, because the bool argument carries the new
				// state.
				GraphicalInterface.FirstStateEntered += new SwitchCommandStateEventHandler(FirstStateChangedHandler);
				GraphicalInterface.FirstStateLeft += new SwitchCommandStateEventHandler(FirstStateChangedHandler);
				GraphicalInterface.SecondStateEntered += new SwitchCommandStateEventHandler(SecondStateChangedHandler);
				GraphicalInterface.SecondStateLeft += new SwitchCommandStateEventHandler(SecondStateChangedHandler);
				GraphicalInterface.StateTitlePictures = GetStateTitlePictures();
			}

			// Snapshot taken after wiring, so a failed first request returns to the initial pair.
			SetPreviousStates();
		}

		/// <summary>
		/// Destroy the "CommandBaseGraphicalInterface" panel
		/// </summary>
		public override void Release()
		{
			if (GraphicalInterface != null)
			{
				// Removing a new delegate instance works because delegates compare by target and
				// method.
				GraphicalInterface.FirstStateEntered -= new SwitchCommandStateEventHandler(FirstStateChangedHandler);
				GraphicalInterface.FirstStateLeft -= new SwitchCommandStateEventHandler(FirstStateChangedHandler);
				GraphicalInterface.SecondStateEntered -= new SwitchCommandStateEventHandler(SecondStateChangedHandler);
				GraphicalInterface.SecondStateLeft -= new SwitchCommandStateEventHandler(SecondStateChangedHandler);
			}

			FirstStateCommandInterfaceComponent.ValueChanged -= new CommandValueInterfaceComponentBase<Boolean>.ValueEventHandler(FirstStateChangedHandler);
			FirstStateCommandInterfaceComponent.TitleValueChanged -= new CommandInterfaceComponentBase.TitleValueEventHandler(UpdateFirstStateLabelInterface);
			FirstStateCommandInterfaceComponent.TitleForeColorChanged -=
				new CommandInterfaceComponentBase.ColorEventHandler(UpdateFirstStateForeColorInterface);
			FirstStateCommandInterfaceComponent.TitleBackColorChanged -=
				new CommandInterfaceComponentBase.ColorEventHandler(UpdateFirstStateBackColorInterface);
			FirstStateCommandInterfaceComponent.EnabledChanged -= new CommandInterfaceComponentBase.EnabledEventHandler(UpdateFirstStateEnabledInterface);
			FirstStateCommandInterfaceComponent.VisibleChanged -= new CommandInterfaceComponentBase.VisibleEventHandler(UpdateFirstStateVisibleInterface);

			SecondStateCommandInterfaceComponent.ValueChanged -= new CommandValueInterfaceComponentBase<Boolean>.ValueEventHandler(SecondStateChangedHandler);
			SecondStateCommandInterfaceComponent.TitleValueChanged -= new CommandInterfaceComponentBase.TitleValueEventHandler(UpdateSecondStateLabelInterface);
			SecondStateCommandInterfaceComponent.TitleForeColorChanged -=
				new CommandInterfaceComponentBase.ColorEventHandler(UpdateSecondStateForeColorInterface);
			SecondStateCommandInterfaceComponent.TitleBackColorChanged -=
				new CommandInterfaceComponentBase.ColorEventHandler(UpdateSecondStateBackColorInterface);
			SecondStateCommandInterfaceComponent.EnabledChanged -= new CommandInterfaceComponentBase.EnabledEventHandler(UpdateSecondStateEnabledInterface);
			SecondStateCommandInterfaceComponent.VisibleChanged -= new CommandInterfaceComponentBase.VisibleEventHandler(UpdateSecondStateVisibleInterface);

			base.Release();
		}

		/// <summary>
		/// Callback method called when the browse control will be returned as active/selected control (before the 
		/// get activated event on the CommandPanel control itself).
		/// </summary>
		/// <remarks>
		/// <para>See <see cref="CommandPanelIsGoingToBeActivated"/> doc for more details.</para>
		/// </remarks>
		public override void CommandPanelIsGoingToBeActivated()
		{
			base.CommandPanelIsGoingToBeActivated();

			// Refresh the rollback point each time the panel is activated.
			SetPreviousStates();
		}

		/// <summary>
		/// Enables or disables the command
		/// </summary>
		/// <remarks>Provides access to the "activate/deactivate" command mechanism </remarks>
		public override Boolean Enabled
		{
			set
			{
				base.Enabled = value;

				// Reads the getter after the base setter, so both states follow the value the base
				// stored.
				FirstStateCommandInterfaceComponent.SetEnabled(this, Enabled);
				SecondStateCommandInterfaceComponent.SetEnabled(this, Enabled);
			}
		}

		/// <summary>
		/// Gets or sets the command visiblity state.
		/// </summary>
		/// <remarks>The way to active/deactivate the command is done along here</remarks>
		public override Boolean Visible
		{
			set
			{
				bool visibleValue = value;

				base.Visible = visibleValue;
				// Both state components follow the visibility the base stored.
				FirstStateCommandInterfaceComponent.SetVisible(this, Visible);
				SecondStateCommandInterfaceComponent.SetVisible(this, Visible);
			}
		}

		#region External Command Request Management

		/// <summary>
		/// The external command request value has been changed
		/// </summary>
		/// <param name="sender">the external command request changer</param>
		/// <param name="requestState">the command request value</param>
		protected override void OnCommandRequestStateChanged(object sender, Int32 requestState)
		{
			if (UseCommandRequest)
			{
				switch (requestState)
				{
						// Disable the command
					case _CommandRequestStatePending:

						FirstStateInternalEnabled = false;
						SecondStateInternalEnabled = false;
						break;

						// Set the state
					case _CommandRequestStateExecuted:
						// State 2: the request succeeded. The current pair becomes the new
						// rollback point before the gate is reopened.
						SetPreviousStates();
						CommandRequestState = _CommandRequestStateNull;
						break;

						// Enable the command again
					case _CommandRequestStateNull:

						FirstStateInternalEnabled = true;
						SecondStateInternalEnabled = true;
						break;

						// Error while external command have to be done. Restore the command properly.
					case _CommandRequestStateError:

						// State -1: the request failed. Return to the last confirmed pair, then
						// reopen the gate.
						RestorePreviousStates();
						CommandRequestState = _CommandRequestStateNull;
						break;
				}

				// Update interface
				UpdateFirstStateEnabledInterface(this, FirstStateEnabled);
				UpdateSecondStateEnabledInterface(this, SecondStateEnabled);
			}
		}

		#endregion

		#region Xml attribute

		/// <summary>
		/// Gets if the specific switch generic state data xml reader
		/// </summary>
		protected CustomNodeReader GenericDataXmlReader
		{
			get { return genericDataXmlReader; }
		}

		/// <summary>
		/// Gets if the specific switch generic state data xml reader provider
		/// </summary>
		protected CustomNodeReader.StaticReaderProviderFromName GenericDataXmlReaderProvider
		{
			get { return genericDataXmlReaderProvider; }
		}

		/// <summary>
		/// Gets if the specific switch behaviour data xml reader
		/// </summary>
		protected CustomNodeReader GenericDataBehaviourDataXmlReader
		{
			get { return genericDataBehaviourDataXmlReader; }
		}

		/// <summary>
		/// Gets if the specific switch behaviour data xml reader provider
		/// </summary>
		protected CustomNodeReader.StaticReaderProviderFromName GenericDataBehaviourDataXmlReaderProvider
		{
			get { return genericDataBehaviourDataXmlReaderProvider; }
		}

		/// <summary>
		/// Reads the xml configuration corresponding the switch mode
		/// </summary>
		/// <param name="switchDataReader">switch behaviour data xml reader</param>
		protected virtual void ReadSwitchModeDataConfiguration(XmlReader switchDataReader)
		{
			// Mode
			string commandModeValue = switchDataReader[_SwitchBehaviourSwitchModeXmlAttributeName];
			// A missing, empty or unknown mode leaves the current mode, Switch by default.
			if (!string.IsNullOrEmpty(commandModeValue))
			{
				switch (commandModeValue)
				{
					case _SwitchCommandModeXmlValueName:
						{
							CommandMode = CommandModes.Switch;
							break;
						}
					case _3StatesCommandModeXmlValueName:
						{
							// Sets the property, so an existing graphical interface receives the
							// mode here. Initialize pushes the mode later.
							CommandMode = CommandModes.ThreeStates;
							break;
						}
					case _4StatesCommandModeXmlValueName:
						{
							CommandMode = CommandModes.FourStates;
							break;
						}
					default:
						{
							break;
						}
				}
			}
		}
		#endregion
	}
}

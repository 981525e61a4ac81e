/*
 * Hosts a device view made of referenced sub-panels stacked in a one-column table layout, plus a
 * topology panel used while the device topology is not yet initialized. The constructor saves each
 * sub-panel's designed row height so a row can drop to zero when its panel is hidden and be
 * restored later. BuildLayout moves itself onto the UI thread, resolves two parameter attributes,
 * applies the ShowArea setting, and builds either the topology panel or every sub-panel. It then
 * syncs row heights and command panel visibility. On the first build only, it removes the capture
 * and position-register tabs whose functions are not checked on the device. Handlers attached to
 * attributes and sub-panels are detached in Unload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

using Tools.Xml;

using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.FunctionalPanel;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

namespace Servo4DeviceView
{
	public partial class Servo4DeviceView : FunctionalPanel, IScreenContainer
	{
		#region Constant data

		/// <summary>
		/// Function model ids are passed to FunctionManager.GetFunctionState; the matching panel
		/// ids are searched for inside each tab page.
		/// </summary>
		public const string CAPTURE_FUNCTION_MODEL_ID = "TabCaptureFunction";
		public const string CAPTURE_PANEL_ID = "TabPositionCapturePanel";

		public const string POSITION_REGISTER_FUNCTION_MODEL_ID = "TabPositionRegisterFunction";
		public const string POSITION_REGISTER_PANEL_ID = "TabPositionRegisterPanel";

		/// <summary>
		/// Tab ids given to the remove-tab service; they differ from the panel ids used to find the
		/// page.
		/// </summary>
		private const string TAB_CAPTURE_PANEL_ID = "TabPositionCapture";
		private const string TAB_POSITION_REGISTER_PANEL_ID = "TabPositionRegister";

		#endregion

		#region Local data

		/// <summary>
		/// Resolved once, on the first RetrieveCommandDisplayFunctionHiddenAttribute call that
		/// finds it null; its handler is spliced in ahead of existing subscribers.
		/// </summary>
		private IAttribute commandDisplayFunctionHiddenAttribute;
		/// <summary>
		/// Its boolean value decides whether commandPanelContainer is shown.
		/// </summary>
		private IAttribute commandPanelShowHideAttribute;

		/// <summary>
		/// Set through SetPropertyValue("FdtName"); the value "SoMachine" makes the view force the
		/// hidden attribute to false.
		/// </summary>
		private string fdtName;

		/// <summary>
		/// Set before the device lookup, so if that lookup fails the tab pruning is not attempted
		/// again on later builds.
		/// </summary>
		private bool firstBuildLayoutDone;
		private ISystemDevice systemDevice;

		private string deviceId = string.Empty;
		/// <summary>
		/// Keyed by each container inside mainLayout; topologyPanelContainer sits directly on the
		/// view and so has no entry.
		/// </summary>
		private readonly Dictionary<Control, PanelData> panelDatas = new Dictionary<Control, PanelData>();

		#endregion

		#region Constructors

		public Servo4DeviceView()
		{
			InitializeComponent();

			// Must follow InitializeComponent because it reads mainLayout's child controls and row
			// styles.
			InitializePanelData();
		}

		#endregion

		#region Instance methods

		#region BuildLayout override

		public override void BuildLayout(string context)
		{
			// When called off the UI thread, the build is queued with BeginInvoke and this call
			// returns before any work is done.
			if (InvokeRequired)
			{
				Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView: InvokeRequired");
				MethodInvoker d = delegate
				                             {
					                             BuildLayout(context);
				                             };
				BeginInvoke(d);
				return;
			}

			// The attribute has to be resolved first, because the SoMachine override does nothing
			// while it is null.
			RetrieveCommandDisplayFunctionHiddenAttribute();
			UpdateCommandDisplayFunctionHiddenAttributeAgainstSoMachine(this);

			Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView: topologyPanelContainer.ReferencedPanel.SetPropertyValue()");

			// Clears the dialog result so topologyPanelContainer_VisibleChanged does not act on a
			// button from an earlier session.
			topologyPanelContainer.ReferencedPanel.SetPropertyValue("LastSelectedButton", string.Empty);

			Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView: ApplyShowArea()");
			ApplyShowArea(GetPresenterPropertyValue("ShowArea"));

			Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView: base.BuildLayout(context)");
			base.BuildLayout(context);
			Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView: this.SuspendLayout()");
			// Paired with the ResumeLayout and PerformLayout below, so visibility and row changes
			// are laid out together.
			SuspendLayout();

			if (systemDevice == null)
			{
				systemDevice = GetPropertyValue("SYSTEM_DEVICE") as ISystemDevice;
			}

			// With no topology yet, only the topology panel is built; the sub-panels are built
			// later from topologyPanelContainer_VisibleChanged once OK is chosen.
			if (! systemDevice.IsTopologyInitialized)
			{
				Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView: this.topologyPanelContainer.Visible = true");
				topologyPanelContainer.Visible = true;
				Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView: this.topologyPanelContainer.BuildLayout(context)");
				topologyPanelContainer.BuildLayout(context);
			}
			else
			{
				topologyPanelContainer.Visible = false;

				foreach (var panelData in panelDatas.Values)
				{
					Servo4Debug.DebugOutput.WriteDebug(string.Format("BuildLayout for SubPanel [{0}]",
					                                                 panelData.RelatedPanel.PanelId));
					panelData.RelatedPanel.BuildLayout(context);
				}
			}

			Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView: this.UpdatePanelsVisibleState()");

			// Row heights are resynced after the build, because building can change the
			// sub-panels' Visible state.
			UpdatePanelsVisibleState();

			// Null arguments are fine here, since the handler reads only the stored
			// commandPanelShowHideAttribute.
			UpdateCommandPanelVisibility(null, null);


			ResumeLayout();
			PerformLayout();


			if (! firstBuildLayoutDone)
			{
				firstBuildLayoutDone = true;

				// When the element is not a DeviceBrick, deviceId stays empty and the tab pruning
				// is skipped for good.
				ArchitectureLayer.Architecture.Brick element = kernel.ElementsProvider.GetElement(kernel.DomainId+"#DEV#Drive#DeviceModule.DD.Device") as ArchitectureLayer.Architecture.Brick;
				if (element is DeviceBrick)
				{
					deviceId = ((DeviceBrick) element).DeviceId;
				}
				else
				{
					return;
				}

				DeviceView.TabsPanel.TabsPanel tabspanel = GetPanel("DeviceView.TabsPanel") as DeviceView.TabsPanel.TabsPanel;
				TabControl tabControl = null;
				if (tabspanel != null)
				{
					tabControl = GetControlFromName("tabControl", tabspanel) as TabControl;
				}

				if (tabControl == null)
				{
					return;
				}

				// A tab is removed only when its page contains the function's panel and the
				// function's Status.checked value is false.
				foreach (TabPage page in tabControl.TabPages)
				{
					// hide tab if function is not in device

					if (IsPanelChildOf(CAPTURE_PANEL_ID, page))
					{
						var captureExist = (bool)((SystemDeviceBrick)systemDevice).FunctionManager.GetFunctionState("DEV#DriveFunctions", CAPTURE_FUNCTION_MODEL_ID, "Status.checked");
						if (!captureExist)
						{
							HideTabPanel(TAB_CAPTURE_PANEL_ID);
						}
					}

					if (IsPanelChildOf(POSITION_REGISTER_PANEL_ID, page))
					{
						var positionRegExist = (bool)((SystemDeviceBrick)systemDevice).FunctionManager.GetFunctionState("DEV#DriveFunctions", POSITION_REGISTER_FUNCTION_MODEL_ID, "Status.checked");
						if (!positionRegExist)
						{
							HideTabPanel(TAB_POSITION_REGISTER_PANEL_ID);
						}
					}
				}

			}

		}

		#endregion

		#region DestroyLayout override

		/// <summary>
		/// Tears down the topology panel and every sub-panel before the base panel.
		/// </summary>
		public override void DestroyLayout()
		{
			topologyPanelContainer.DestroyLayout();

			foreach (var panelData in panelDatas.Values)
			{
				panelData.RelatedPanel.DestroyLayout();
			}

			base.DestroyLayout();
		}

		#endregion

		#region OnPresenterPropertyChanged override

		/// <summary>
		/// Only ShowArea is handled; any other presenter property is ignored here.
		/// </summary>
		public override void OnPresenterPropertyChanged(string propertyName, string propertyValue)
		{
			if (propertyName == "ShowArea")
			{
				ApplyShowArea(propertyValue);
			}
		}

		#endregion

		#region IScreenContainer implementation

		public void OnReadyToRelease()
		{
		}

		/// <summary>
		/// Always returns true, so the screen can be released at any time.
		/// </summary>
		public bool RequestToReleaseScreen()
		{
			return true;
		}

		#endregion

		#region SetPropertyValue override

		/// <summary>
		/// FdtName is kept locally and forwarded to the command panel if one is already loaded;
		/// commandPanelContainer_ControlAdded forwards it to a panel that arrives later. Every call
		/// also tries to resolve the attributes, which happens at most once.
		/// </summary>
		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			if (propertyName == "FdtName")
			{
				if (commandPanelContainer.ReferencedPanel != null)
				{
					commandPanelContainer.ReferencedPanel.SetPropertyValue(propertyName, propertyValue);
				}
				fdtName = propertyValue as string ?? string.Empty;
			}
			else
			{
				base.SetPropertyValue(propertyName, propertyValue);
			}
			RetrieveCommandDisplayFunctionHiddenAttribute();
		}

		#endregion

		#region Unload override

		/// <summary>
		/// Detaches the handlers added in InitializePanelData and
		/// RetrieveCommandDisplayFunctionHiddenAttribute before the base unload.
		/// </summary>
		public override void Unload()
		{
			foreach (PanelData panelData in panelDatas.Values)
			{
				panelData.RelatedPanel.VisibleChanged -= RelatedPanel_VisibleChanged;
			}
			if (commandDisplayFunctionHiddenAttribute != null)
			{
				commandDisplayFunctionHiddenAttribute.ValueChanged -= commandDisplayFunctionHiddenAttribute_ValueChanged;
			}
			if (commandPanelShowHideAttribute != null)
			{
				commandPanelShowHideAttribute.ValueChanged -= UpdateCommandPanelVisibility;
			}
			base.Unload();
		}

		#endregion

		#endregion

		#region Instance methods

		#region Specific methods

		/// <summary>
		/// Saves each container's row height from mainLayout's row styles. For example, the
		/// identification row keeps 108, while the tabs row keeps 100 because its style is a 100
		/// percent row.
		/// </summary>
		private void InitializePanelData()
		{
			foreach (var control in mainLayout.Controls)
			{
				var referencedPanelContainer = control as ReferencedPanelContainer;
				if (referencedPanelContainer != null)
				{
					var panelData = new PanelData(referencedPanelContainer)
						{BackupHeight = mainLayout.RowStyles[mainLayout.GetRow(referencedPanelContainer)].Height};
					panelData.RelatedPanel.VisibleChanged += RelatedPanel_VisibleChanged;
					panelDatas.Add(referencedPanelContainer, panelData);
				}
			}
			commandPanelContainer.ControlAdded += commandPanelContainer_ControlAdded;
		}

		private void RetrieveCommandDisplayFunctionHiddenAttribute()
		{
			if (commandDisplayFunctionHiddenAttribute == null)
			{
				IParametersManagerPort parametersManagerPort = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.CD.ParameterModel").parameterManagerPort;

				commandDisplayFunctionHiddenAttribute = parametersManagerPort.GetAttribute("MDL#SystemFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#hidden");
				// Uses reflection so this handler runs before any handler that is already
				// subscribed.
				InsertHandlerAtTheBegining(commandDisplayFunctionHiddenAttribute);

				commandPanelShowHideAttribute = parametersManagerPort.GetAttribute("MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#checked");
				commandPanelShowHideAttribute.ValueChanged += UpdateCommandPanelVisibility;
			}
		}

		private void UpdateCommandDisplayFunctionHiddenAttributeAgainstSoMachine(object sender)
		{
			// For SoMachine, each resolve or value change sets the hidden attribute back to false,
			// passing the original sender through.
			if (fdtName == "SoMachine")
			{
				// change the value since so machine wan't displayed inside the view
				if (commandDisplayFunctionHiddenAttribute != null)
				{
					commandDisplayFunctionHiddenAttribute.ChangeFrom(sender, false);
				}
			}
		}

		/// <summary>
		/// Reads the value attribute of the first Identification element and then of the next
		/// Status element, each through bool.Parse. For example, Identification value="false" with
		/// Status value="true" hides only the identification row. A null setting shows both.
		/// </summary>
		private void ApplyShowArea(string showArea)
		{
			if (showArea != null)
			{
				System.Xml.XmlReader rdr = Reading.CreateXmlReader(showArea, true, true, true, new string[0]);
				rdr.ReadToFollowing("Identification");
				identificationPanelContainer.Visible = bool.Parse(rdr.GetAttribute("value"));
				rdr.ReadToFollowing("Status");
				statusBarPanelContainer.Visible = bool.Parse(rdr.GetAttribute("value"));
				rdr.Close();
			}
			else
			{
				identificationPanelContainer.Visible = true;
				statusBarPanelContainer.Visible = true;
			}
		}

		/// <summary>
		/// Reads the private ValueChanged backing field of the concrete Attribute class and
		/// rebuilds its invocation list with this view's handler first; for example, [A, B] becomes
		/// [handler, A, B]. When the field is null, nothing is attached.
		/// </summary>
		private void InsertHandlerAtTheBegining(IAttribute attributeToModify)
		{
			Type type = typeof (ParametersManager.Valorizations.Attributes.Attribute);
			FieldInfo privateValueChangedField = type.GetField("ValueChanged", BindingFlags.NonPublic | BindingFlags.Instance);
			object valueChangedObject = privateValueChangedField.GetValue(attributeToModify);
			if (valueChangedObject != null)
			{
				MulticastDelegate valueChangedDelegate = (MulticastDelegate) valueChangedObject;
				Delegate[] handlers = valueChangedDelegate.GetInvocationList();
				var newArrayOfDelegates = new List<Delegate> {new IAttributeValueChangedHandler(commandDisplayFunctionHiddenAttribute_ValueChanged)};
				foreach (Delegate del in handlers)
				{
					newArrayOfDelegates.Add(del);
				}
				MulticastDelegate updatedDelegate = (MulticastDelegate) Delegate.Combine(newArrayOfDelegates.ToArray());
				privateValueChangedField.SetValue(attributeToModify, updatedDelegate);
			}
		}

		/// <summary>
		/// Queued onto the UI thread when raised from another thread. The panel is shown and
		/// refreshed when the attribute is true, and hidden otherwise.
		/// </summary>
		private void UpdateCommandPanelVisibility(object sender, IAttribute attribute)
		{
			if (InvokeRequired)
			{
				Servo4Debug.DebugOutput.WriteDebug("Servo4DeviceView.UpdateCommandPanelVisibility: InvokeRequired");
				MethodInvoker d = delegate
				                  {
					                  UpdateCommandPanelVisibility(sender, attribute);
				                  };
				BeginInvoke(d);
				return;
			}

			if (commandPanelShowHideAttribute.AsBoolean())
			{
				commandPanelContainer.Visible = true;
				commandPanelContainer.Refresh();
			}
			else
			{
				commandPanelContainer.Visible = false;
			}
		}

		/// <summary>
		/// Passes the device id and tab id to the tabs panel's internal remove-tab service.
		/// </summary>
		private void HideTabPanel(string tabPanelId)
		{
			kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.RemoveTab", new object[] { deviceId, tabPanelId});
		}

		/// <summary>
		/// A hidden panel's row is set to 0 and a visible one gets its saved height back. For
		/// example, when the status bar is hidden, row 5 goes from 25 to 0.
		/// </summary>
		private void UpdatePanelsVisibleState()
		{
			foreach (PanelData panelData in panelDatas.Values)
			{
				int rowNumber = mainLayout.GetRow(panelData.RelatedPanel);
				mainLayout.RowStyles[rowNumber].Height = panelData.RelatedPanel.Visible ? panelData.BackupHeight : 0;

			}
		}

		/// <summary>
		/// Searches depth first and returns true on the first ReferencedPanelContainer, at any
		/// depth, whose referenced id matches.
		/// </summary>
		private static bool IsPanelChildOf(string panelId, Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				var panel = control as ReferencedPanelContainer;
				if (panel != null)
				{
					if (panel.PSReferencedPanelId.identifierPanel == panelId)
					{
						return true;
					}
				}
				var result = IsPanelChildOf(panelId, control);
				if (result)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Checks the direct children by Name first, then searches each child's subtree in order;
		/// returns null when no control matches or the parent is null.
		/// </summary>
		private static Control GetControlFromName(string name, Control parentControl)
		{
			if (parentControl == null)
			{
				return null;
			}

			if (parentControl.Controls.ContainsKey(name))
			{
				return parentControl.Controls[name];
			}

			foreach (Control control in parentControl.Controls)
			{
				Control ctrl = GetControlFromName(name, control);
				if (ctrl != null)
				{
					return ctrl;
				}
			}

			return null;
		}

		#endregion

		#region Event methods

		private void commandDisplayFunctionHiddenAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			UpdateCommandDisplayFunctionHiddenAttributeAgainstSoMachine(sender);
		}

		private void RelatedPanel_VisibleChanged(object sender, EventArgs e)
		{
			UpdatePanelsVisibleState();
		}

		private void commandPanelContainer_ControlAdded(object sender, ControlEventArgs e)
		{
			var functionalPanel = e.Control as FunctionalPanel;
			if (functionalPanel != null)
			{
				functionalPanel.SetPropertyValue("FdtName", fdtName);
			}
			// The container's visibility follows the visibility of the panel just added to it.
			commandPanelContainer.Visible = commandPanelContainer.ReferencedPanel.Visible;
		}

	    /// <summary>
	    /// Turns on scrolling for a child layout named tableLayoutPanel1 when an added tab panel
	    /// has one.
	    /// </summary>
	    private void tabsPanelContainer_ControlAdded(object sender, ControlEventArgs e)
		{
			var control = e.Control;

			if (control.Controls.ContainsKey("tableLayoutPanel1"))
			{
				var c = control.Controls["tableLayoutPanel1"] as TableLayoutPanel;
				if (c != null)
				{
					c.AutoScroll = true;
				}
			}
		}

	    /// <summary>
	    /// Reacts to the topology dialog closing: Cancel unloads the whole view, OK builds every
	    /// sub-panel with an empty context, and any other value does nothing.
	    /// </summary>
	    private void topologyPanelContainer_VisibleChanged(object sender, EventArgs e)
		{
			var lastButton = (string)topologyPanelContainer.ReferencedPanel.GetPropertyValue("LastSelectedButton");
			if (lastButton == "Cancel")
			{
				RequestToUnload();
			}
			else if (lastButton == "OK")
			{
				foreach (PanelData panelData in panelDatas.Values)
				{
					panelData.RelatedPanel.BuildLayout(string.Empty);
				}
			}
		}

		#endregion

		private void updateOnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Runs the base size handling later through BeginInvoke; before the handle exists the base
		/// method is not called at all.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			if ((IsHandleCreated))
            {
			    MethodInvoker d = delegate
			    {
			        this.updateOnSizeChanged(e);
			    };
                BeginInvoke(d);
            }
		}

	    #endregion
	}
}

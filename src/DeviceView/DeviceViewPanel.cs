/*
 * Hosts a device screen made of referenced sub-panel containers placed in a table layout, and
 * switches between a topology screen and the normal device view. BuildLayout checks whether the
 * system device's topology is initialized and shows one mode or the other. Hidden sub-panels get
 * their table row collapsed to height zero, and shown ones get back the row height saved when the
 * panel was built. The constructor must create the containers, record them, place them in the
 * table and then subscribe to their visibility changes, in that order. Two parameter-manager
 * attributes, fetched on the first SetPropertyValue call, decide whether the command panel is
 * shown, and Unload detaches from them.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Linker;
using KernelInterfaces.Techno;
using GUILibraryInterfaces.Common;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using GUILibraryInterfaces.BaseClassContainer;
using ParametersManager.Architecture;

namespace DeviceView
{
	/// <summary>
	/// Implements IScreenContainer without vetoing anything: RequestToReleaseScreen returns true
	/// and OnReadyToRelease does nothing.
	/// </summary>
	public class DeviceViewPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel, IScreenContainer
	{
		#region Constants

		// For PS 1.1
		const string SHOW_HIDE_IDENTIFICATION_AREA_PROPERTY = "ShowHideIdentificationArea";

		/// <summary>
		/// Appended to kernel.DomainId to form the element key used to fetch the
		/// ParametersManagerBrick that owns the command panel attributes.
		/// </summary>
		const string functionsDataProvider = "#FunctionModule#FunctionModule.CD.ParameterModel";

		// For PS 3.3 Fdt
		const string IS_PS33FDT_PROPERTY = "IsPS3Fdt";
		const string FDT_NAME_PROPERTY = "FdtName";

		/// <summary>
		/// When this property is set while the screen is in Topology mode, SetPropertyValue
		/// rebuilds the whole layout.
		/// </summary>
		const string TOPOLOGY_CHANGED = "TopologyChanged";
		const int _DeviceViewSubPanelDefaultWidth = 1016;
		const int _DeviceViewSubPanelLeftLocation = 0;
		const int _DeviceViewSubPanelTopLocation = 0;

		// Correspond to the space between the main panel and each subpanel
		const int _SpaceBetweenSubPanels = 8;

		const int _LayoutPanelDefaultWidth = 1016;

		const int _IdentificationPanelDefaultHeight = 100;
		const int _IdentificationPanelTabIndex = 0;
		const int _IdentificationPanelColumnIndex = 0;
		const int _IdentificationPanelRowIndex = 0;

		const int _ToolsBarPanelDefaultHeight = 30;
		const int _ToolBarsPanelTabIndex = 1;
		const int _ToolBarsPanelColumnIndex = 0;
        const int _ToolBarsPanelRowIndex = 1;

		const int _TabsPanelDefaultHeight = 290;
		const int _TabsPanelTabIndex = 2;
		const int _TabsPanelColumnIndex = 0;
		/// <summary>
		/// Row 0 of the nested tabsPanelTableLayoutPanel, not of the main table; that nested table
		/// itself sits in row 2 of mainTableLayoutPanel.
		/// </summary>
		const int _TabsPanelRowIndex = 0;

		const int _CommandPanelDefaultHeight = 110;
		const int _CommandPanelTabIndex = 3;
		const int _CommandPanelColumnIndex = 0;
        const int _CommandPanelRowIndex = 3;

		const int _StatusBarPanelDefaultHeight = 25;
		const int _StatusBarPanelTabIndex = 4;
		const int _StatusBarPanelcolumnIndex = 0;
        const int _StatusBarPanelRowIndex = 4;


		// Error messages
		protected const string _FunctionNameBuildLayout = "BuildLayout";
		protected const string _ErrorMsgCanTGetSubPanelScreen = "{0}-{1} : can't get the sub panel screen of id : \"{2}\".";
		#endregion

		#region Private Classes
		/// <summary>
		/// Pairs a sub-panel with the control that occupies its main-table row, plus that row's
		/// saved height. For the tabs panel the row owner is the nested tabsPanelTableLayoutPanel,
		/// because the container itself lives inside that table.
		/// </summary>
		private class SubPanelData
		{
			private readonly Control control;
			/// <summary>
			/// Filled by InitializeSubPanelsData and written back to the row style whenever
			/// ShowSubPanel shows the panel.
			/// </summary>
			private float heightBackup;
			private readonly Control mainTableLayoutPanelChild;

			public SubPanelData(Control myControl, Control myMainTableLayoutPanelChild)
			{
				control = myControl;
				mainTableLayoutPanelChild = myMainTableLayoutPanelChild;
			}

			public Control MyControl
			{
				get { return control; }
			}

			public float HeightBackup
			{
				get { return heightBackup; }
				set { heightBackup = value; }
			}

			public Control MainTableLayoutPanelChild
			{
				get { return mainTableLayoutPanelChild; }
			}
		}
		#endregion

		#region Attributes
		/// <summary>
		/// Read from the "SYSTEM_DEVICE" property on the first BuildLayout and reused by later
		/// builds.
		/// </summary>
		protected RENLAVO.SysDev.Architecture.ISystemDevice systemDevice;
		private ReferencedPanelContainer identificationPanelContainer;
		private ReferencedPanelContainer statusBarPanelContainer;
		private ReferencedPanelContainer commandPanelContainer;
		private ReferencedPanelContainer topologyPanelContainer;
		private ReferencedPanelContainer tabsPanelContainer;
		private ReferencedPanelContainer toolbarsPanelContainer;

		/// <summary>
		/// Keeps AssignCustomComponents from adding the containers to the tables and overwriting
		/// the saved row heights a second time.
		/// </summary>
		private bool customComponentsAreAssigned;

		/// <summary>
		/// The topology container is deliberately absent, so the visibility loop and the all-panel
		/// build and destroy loops leave it alone; it is handled separately.
		/// </summary>
		private readonly Dictionary<Control, SubPanelData> subPanelsData = new Dictionary<Control, SubPanelData>();

		private IAttribute fdtName;

		/// <summary>
		/// Both attributes are resolved lazily on the first SetPropertyValue call. The command
		/// panel is visible only when the "checked" attribute is true and the "hidden" one is
		/// false.
		/// </summary>
		private IAttribute commandDisplayFunctionHiddenAttribute;
		private IAttribute commandPanelShowHideAttribute;
		private delegate void UpdateCommandPanelVisibilityDelegate();

		/// <summary>
		/// Stays NoMode until the first BuildLayout, becomes Topology while the device topology is
		/// uninitialized, and DeviceView after that or after the topology dialog returns OK.
		/// </summary>
		protected DisplayMode currentDisplayMode = DisplayMode.NoMode;
		/// <summary>
		/// Set by the topology branch of BuildLayout so that DestroyLayout also tears down the
		/// topology and status bar containers.
		/// </summary>
		private bool topologyPanelBuilt = false;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel mainTableLayoutPanel;
		private GUILibraryInterfaces.DialogBox.TableLayoutPanelAdv tabsPanelTableLayoutPanel;
		#endregion

		#region Constructor
		/// <summary>
		/// The order matters: InitializeComponent creates the tables that
		/// InitializeCustomComponents touches, and CreateSubPanelsData needs the containers.
		/// AssignCustomComponents must place the containers before reading their row heights.
		/// </summary>
		public DeviceViewPanel()
		{
			InitializeComponent();

			InitializeCustomComponents();
			CreateSubPanelsData();
			AssignCustomComponents();
			SubscribeToSubPanels();
		}
		#endregion

		#region Command Panel Visibility Managing

		private void UpdateCommandPanelVisibility(object sender, IAttribute attribute)
		{
			// Attribute change events may arrive on a non-UI thread. The update is posted to the
			// view's thread instead of touching Visible directly (under Mono a container whose
			// handle is not created yet never requires an invoke, and showing it from that thread
			// created the command panel's windows there, which then never painted).
			if (InvokeRequired)
				BeginInvoke(
					new UpdateCommandPanelVisibilityDelegate(UpdateCommandPanelVisibilityEvent));
			else
				UpdateCommandPanelVisibilityEvent();
		}

		/// <summary>
		/// Example: checked = true and hidden = false shows and repaints the panel, while checked =
		/// true and hidden = true hides it.
		/// </summary>
		private void UpdateCommandPanelVisibilityEvent()
		{
			if (commandPanelShowHideAttribute.AsBoolean() && !commandDisplayFunctionHiddenAttribute.AsBoolean())
			{
				commandPanelContainer.Visible = true;
				commandPanelContainer.Refresh();
			}
			else
			{
				commandPanelContainer.Visible = false;
			}
		}
		#endregion

		#region Controls data
		private void CreateSubPanelsData()
		{
			subPanelsData.Add(
				identificationPanelContainer,
				new SubPanelData(identificationPanelContainer, identificationPanelContainer));
			subPanelsData.Add(
				toolbarsPanelContainer,
				new SubPanelData(toolbarsPanelContainer, toolbarsPanelContainer));
			// The second argument is the nested table, so row lookups for the tabs panel resolve
			// to main-table row 2.
			subPanelsData.Add(
				tabsPanelContainer,
				new SubPanelData(tabsPanelContainer, tabsPanelTableLayoutPanel));
			subPanelsData.Add(
				commandPanelContainer,
				new SubPanelData(commandPanelContainer, commandPanelContainer));
			subPanelsData.Add(
				statusBarPanelContainer,
				new SubPanelData(statusBarPanelContainer, statusBarPanelContainer));
		}

		private void InitializeSubPanelsData()
		{
			foreach (SubPanelData subPanelData in subPanelsData.Values)
			{
				// Must run after the containers are added to the tables. GetRow returns -1 for a
				// control that is not in the table, and RowStyles[-1] would fail. The heights come
				// from the resources applied in InitializeComponent.
				subPanelData.HeightBackup = mainTableLayoutPanel.RowStyles[mainTableLayoutPanel.GetRow(subPanelData.MainTableLayoutPanelChild)].Height;
			}
		}
		#endregion

		#region Initializing

		private void InitializeCustomComponents()
		{
			identificationPanelContainer = new ReferencedPanelContainer();
			toolbarsPanelContainer = new ReferencedPanelContainer();
			tabsPanelContainer = new ReferencedPanelContainer();
			commandPanelContainer = new ReferencedPanelContainer();
			statusBarPanelContainer = new ReferencedPanelContainer();
			topologyPanelContainer = new ReferencedPanelContainer();

			// 
			// identificationPanelContainer
			// 
			identificationPanelContainer.Dock = DockStyle.Fill;
			identificationPanelContainer.Name = "identificationPanelContainer";
			identificationPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.IdentificationPanel";
			identificationPanelContainer.TabIndex = _IdentificationPanelTabIndex;

			// 
			// toolbarsPanelContainer
			// 
			toolbarsPanelContainer.Dock = DockStyle.Fill;
			// Starts hidden; BuildLayout's device-view branch or an OK from the topology dialog
			// makes it visible.
			toolbarsPanelContainer.Visible = false;
			toolbarsPanelContainer.Name = "toolbarsPanelContainer";
			toolbarsPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.ToolBarsPanel";
			toolbarsPanelContainer.TabIndex = _ToolBarsPanelTabIndex;

			// 
			// tabsPanelContainer
			// 
			tabsPanelContainer.Dock = DockStyle.Fill;
			tabsPanelContainer.Name = "tabsPanelContainer";
			tabsPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.TabsPanel";
			tabsPanelContainer.TabIndex = _TabsPanelTabIndex;

			// 
			// commandPanelContainer
			// 
			commandPanelContainer.Dock = DockStyle.Fill;
			commandPanelContainer.Name = "commandPanelContainer";
			commandPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.GenericCommandPanel";
			commandPanelContainer.TabIndex = _CommandPanelTabIndex;

			// 
			// statusBarPanelContainer
			// 
			statusBarPanelContainer.Dock = DockStyle.Fill;
			statusBarPanelContainer.Name = "statusBarPanelContainer";
			statusBarPanelContainer.PSReferencedPanelId.identifierPanel = "DeviceView.StatusBarPanel";
			statusBarPanelContainer.TabIndex = _StatusBarPanelTabIndex;

			// 
			// Add each main subpanel to DeviceViewPanel control 
			// 
			Controls.Add(identificationPanelContainer);
			// These containers are added to this control first and then re-parented into table
			// cells by AssignCustomComponents. Adding a control to a new parent's Controls removes
			// it from the old one.
			Controls.Add(toolbarsPanelContainer);
			Controls.Add(tabsPanelContainer); // In TabsPanelTableLayoutPanel > Row 0
			Controls.Add(commandPanelContainer);
			Controls.Add(statusBarPanelContainer);

			// 
			// topologyPanelContainer
			// 
			topologyPanelContainer.Dock = DockStyle.Fill;
			topologyPanelContainer.Name = "topologyPanelContainer";
			topologyPanelContainer.PSReferencedPanelId.identifierPanel = "CreateTopologyDialog";
			// Leaving the topology screen is driven from this handler rather than from
			// BuildLayout.
			topologyPanelContainer.VisibleChanged += topologyPanelContainer_VisibleChanged;

			Controls.Add(topologyPanelContainer);

			mainTableLayoutPanel.Dock = DockStyle.Fill;
			// Kept hidden until BuildLayout picks a display mode.
			mainTableLayoutPanel.Visible = false;

			Dock = DockStyle.Fill;

		}

		/// <summary>
		/// Fires on both showing and hiding, and acts on the topology panel's "LastSelectedButton"
		/// value. "Cancel" unloads the screen, "OK" rebuilds every sub-panel with an empty context
		/// and enters DeviceView mode, and any other value, including the empty one BuildLayout
		/// sets before showing, does nothing.
		/// </summary>
		private void topologyPanelContainer_VisibleChanged(object sender, EventArgs e)
		{
			String buttonClicked = String.Empty;
			if (topologyPanelContainer.ReferencedPanel != null)
			{
				buttonClicked = (string)topologyPanelContainer.ReferencedPanel.GetPropertyValue("LastSelectedButton");
			}

			if (buttonClicked == "Cancel")
			{
				// Unload the screen
				RequestToUnload();
			}
			else if (buttonClicked == "OK")
			{
				// Force reloading
				foreach (DeviceViewPanel.SubPanelData subPanelData in subPanelsData.Values)
				{
					((IPanelContainer)subPanelData.MyControl).BuildLayout("");
				}

				currentDisplayMode = DisplayMode.DeviceView;
				toolbarsPanelContainer.Visible = true;
				mainTableLayoutPanel.Visible = true;
				tabsPanelTableLayoutPanel.Visible = true;

				// The toolbar and tabs are visible again at this point, so their rows get their
				// saved heights back.
				UpdateSubPanelsShowedState();
			}
		}

		private void AssignCustomComponents()
		{
			if (customComponentsAreAssigned)
				return;

			// Suspending layout here batches the five cell insertions and the row-height reads
			// into one layout pass at PerformLayout.
			SuspendLayout();
			mainTableLayoutPanel.Controls.Add(identificationPanelContainer, _IdentificationPanelColumnIndex, _IdentificationPanelRowIndex);
			mainTableLayoutPanel.Controls.Add(toolbarsPanelContainer, _ToolBarsPanelColumnIndex, _ToolBarsPanelRowIndex);
			tabsPanelTableLayoutPanel.Controls.Add(tabsPanelContainer, _TabsPanelColumnIndex, _TabsPanelRowIndex);
			mainTableLayoutPanel.Controls.Add(commandPanelContainer, _CommandPanelColumnIndex, _CommandPanelRowIndex);
			mainTableLayoutPanel.Controls.Add(statusBarPanelContainer, _StatusBarPanelcolumnIndex, _StatusBarPanelRowIndex);

			// Shares column 0, row 1 with the toolbar; BuildLayout widens it to three rows in
			// Topology mode.
			mainTableLayoutPanel.Controls.Add(topologyPanelContainer, 0,1);

			InitializeSubPanelsData();
			tabsPanelTableLayoutPanel.AutoScroll = true;
			ResumeLayout();
			PerformLayout();

			customComponentsAreAssigned = true;
		}
		#endregion

		#region Sub panels visibilities managing
		private void UpdateSubPanelsShowedState()
		{
			foreach (SubPanelData subPanelData in subPanelsData.Values)
			{
				// Each row follows its own panel's current Visible flag, so one visibility change
				// re-evaluates every row.
				ShowSubPanel(subPanelData, subPanelData.MyControl.Visible);
			}
		}

		private void ShowSubPanel(SubPanelData subPanelData, bool show)
		{
			int subPanelRow = mainTableLayoutPanel.GetRow(subPanelData.MainTableLayoutPanelChild);

			if (show)
			{
				// Restores the height saved at construction. Example: a row saved at 100 goes to 0
				// while hidden and back to 100 when shown.
				mainTableLayoutPanel.RowStyles[subPanelRow].Height = subPanelData.HeightBackup;
			}
			else
			{
				// topologyPanelContainer is the only panel displayed when current display mode is  Topology
				if (currentDisplayMode == DisplayMode.Topology && (subPanelData.MyControl.Name == tabsPanelContainer.Name || subPanelData.MyControl.Name == toolbarsPanelContainer.Name))
					return;

				// In Topology mode the hidden toolbar, tabs and command rows keep their heights,
				// because those rows 1 to 3 are the space the spanning topology panel fills; the
				// test compares control names.
				if (currentDisplayMode == DisplayMode.Topology && subPanelData.MyControl.Name == commandPanelContainer.Name)
					return;

				mainTableLayoutPanel.RowStyles[subPanelRow].Height = 0;
			}
		}

		void SubPanelVisibleChanged(object sender, EventArgs eventArgs)
		{
			UpdateSubPanelsShowedState();
		}
		#endregion

		#region Events subscription/unsubscription
		private void SubscribeToSubPanels()
		{
			foreach (SubPanelData subPanelData in subPanelsData.Values)
			{
				// Any sub-panel visibility change recomputes all row heights through
				// UpdateSubPanelsShowedState.
				subPanelData.MyControl.VisibleChanged += SubPanelVisibleChanged;
			}

            // Set ourselves visible / not visible
            commandPanelContainer.ControlAdded += new ControlEventHandler(commandPanelContainer_ControlAdded);
		}

        void commandPanelContainer_ControlAdded(object sender, ControlEventArgs e)
        {
            // Relies on ReferencedPanel being set once a child is added. Copying its Visible flag
            // raises VisibleChanged, which then updates the rows.
            commandPanelContainer.Visible = commandPanelContainer.ReferencedPanel.Visible;
        }

		private void UnsubscribeToSubPanels()
        { 
			foreach (SubPanelData subPanelData in subPanelsData.Values)
			{
				subPanelData.MyControl.VisibleChanged -= SubPanelVisibleChanged;
			}
		}
		#endregion

		#region IFunctionalPanel override
		/// <summary>
		/// The identification-area and PS3 attributes are registered with the Linker under a
		/// "PMId|Path" key; for example PMId "A" and Path "B" give "A|B". "RELOAD_COMMANDPANEL" is
		/// forwarded to the command panel, and other names go to the base class.
		/// </summary>
		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			if (propertyName == SHOW_HIDE_IDENTIFICATION_AREA_PROPERTY)
			{
				IAttribute attribute = (IAttribute)propertyValue;
				base.Linker.RegisterLink(SHOW_HIDE_IDENTIFICATION_AREA_PROPERTY, attribute.PMId + "|" + attribute.Path);
			}
			else if (propertyName == IS_PS33FDT_PROPERTY)
			{
				IAttribute attribute = (IAttribute)propertyValue;
				base.Linker.RegisterLink(IS_PS33FDT_PROPERTY, attribute.PMId + "|" + attribute.Path);
			}
			else if (propertyName == TOPOLOGY_CHANGED)
			{
				if (currentDisplayMode == DisplayMode.Topology)
			    {
					BuildLayout("");
				}
			}
			else
				if (propertyName == "RELOAD_COMMANDPANEL")
			{
				if (commandPanelContainer != null && commandPanelContainer.ReferencedPanel != null)
				{
					commandPanelContainer.ReferencedPanel.ApplyProperty(propertyName, propertyValue);
				}
			}
			else
			{
				base.SetPropertyValue(propertyName, propertyValue);
			}

			// Runs after whatever property is set first, so the command attributes exist before
			// BuildLayout or Unload uses them.
			if (commandDisplayFunctionHiddenAttribute == null)
			{
				IParametersManagerPort parameterManager = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + functionsDataProvider).parameterManagerPort;

				commandDisplayFunctionHiddenAttribute =
					 parameterManager.GetAttribute("MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#hidden");
				commandDisplayFunctionHiddenAttribute.ValueChanged += UpdateCommandPanelVisibility;

				commandPanelShowHideAttribute =
					 parameterManager.GetAttribute("MDL#SystemFunctions|CFG#SystemFunctions|CFG#SystemDeviceFunctions|CFG#CommandPanelDisplay|PRM#Status|ATB#checked");
				commandPanelShowHideAttribute.ValueChanged += UpdateCommandPanelVisibility;
			}
		}
		#endregion 

		#region IFunctionalPanel empty methods implementation
		public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
		{
		}

		/// <summary>
		/// Only "ShowArea" is handled; other presenter properties are ignored.
		/// </summary>
		public override void OnPresenterPropertyChanged(string propertyName, string propertyValue)
		{
			if (propertyName == "ShowArea")
			{
				ApplyShowArea(propertyValue);
			}
		}

		/// <summary>
		/// ReadToFollowing only moves forward, so the Identification element must come before
		/// Status. bool.Parse accepts "true" or "false" in any case and throws on other text. It
		/// throws on null too, which is what GetAttribute yields when an element is missing. A null
		/// string shows both areas.
		/// </summary>
		private void ApplyShowArea(string showArea)
		{
			if (showArea != null)
			{
				var reader = Tools.Xml.Reading.CreateXmlReader(showArea, true, true, true);

				reader.ReadToFollowing("Identification");
				identificationPanelContainer.Visible = bool.Parse(reader.GetAttribute("value"));

				reader.ReadToFollowing("Status");
				statusBarPanelContainer.Visible = bool.Parse(reader.GetAttribute("value"));

				reader.Close();
			}
			else
			{
				identificationPanelContainer.Visible = true;
				statusBarPanelContainer.Visible = true;
			}
		}
		#endregion 

		#region IScreenContainer methods implementation

		public void OnReadyToRelease()
		{
		}

		// Called when selecting a device in the tree node.
		public bool RequestToReleaseScreen()
		{
			return true;
		}
		#endregion

		/// <summary>
		/// Off the UI thread the call is re-posted with the same context and returns at once; the
		/// posted call runs the body. ShowArea is re-applied before the base build so that
		/// visibility matches the presenter.
		/// </summary>
		public override void BuildLayout(string context)
		{
			// GUI update must always be in the same thread as 
			if (InvokeRequired)
			{
				BeginInvoke((MethodInvoker)delegate
				{
					BuildLayout(context);
				}
				);
				return;
			}
			// This is necessary, if we change the ShowHideIdentification area in an XML file which does not receive the MessageWriteActions message,
			// the parameter manager value of identification panel visibility attribute is not updated.
			ApplyShowArea(GetPresenterPropertyValue("ShowArea"));
			
			base.BuildLayout(context);

			this.SuspendLayout();

			if (systemDevice == null)
			{
				// Fetched once and cached for later rebuilds.
				systemDevice = (RENLAVO.SysDev.Architecture.ISystemDevice)GetPropertyValue("SYSTEM_DEVICE");
			}

			// Check the topology status
			if (!systemDevice.IsTopologyInitialized)
			{
				// SystemDeviceSimulation cannot initialize topology
				// Default state of topology panel is not validated (Canceled) = ""
				// Need to set state to ""
				topologyPanelContainer.ReferencedPanel.SetPropertyValue("LastSelectedButton", String.Empty);

				// Records that the topology container was built so that DestroyLayout releases it.
				topologyPanelBuilt = true;

				topologyPanelContainer.BuildLayout(context);
				currentDisplayMode = DisplayMode.Topology;
				// In this branch only the topology and status bar containers are built; the other
				// sub-panels stay unbuilt.
				statusBarPanelContainer.BuildLayout(context);

				mainTableLayoutPanel.Visible = true;
				topologyPanelContainer.Visible = true;
				tabsPanelTableLayoutPanel.Visible = false;

				// Starting at row 1 with span 3 covers rows 1, 2 and 3: the toolbar, tabs table
				// and command rows.
				mainTableLayoutPanel.SetRowSpan(topologyPanelContainer, 3);  // Span rows 1:3 
			}
			else
			{
				topologyPanelContainer.Visible = false;
				toolbarsPanelContainer.Visible = true;

                mainTableLayoutPanel.Visible = true;
				tabsPanelTableLayoutPanel.Visible = true;

				// Builds all five recorded sub-panels, the status bar included.
				foreach (SubPanelData subPanelData in subPanelsData.Values)
				{
					((IPanelContainer)subPanelData.MyControl).BuildLayout(context);
				}

				currentDisplayMode = DisplayMode.DeviceView;
			}

			// Row heights are computed after every Visible flag for the chosen mode is set.
			UpdateSubPanelsShowedState();

            // The arguments are unused. Since this code already runs on the UI thread, the
            // visibility update happens immediately.
            UpdateCommandPanelVisibility(null, null);

			ResumeLayout();
			PerformLayout();
		}

		/// <summary>
		/// Destroys every recorded sub-panel, then the topology container if the topology branch
		/// built it, and clears the flag for the next build.
		/// </summary>
		public override void DestroyLayout()
		{
			foreach (SubPanelData subPanelData in subPanelsData.Values)
			{
				((IPanelContainer)subPanelData.MyControl).DestroyLayout();
			}

			if (topologyPanelBuilt)
			{
				topologyPanelContainer.DestroyLayout();
				statusBarPanelContainer.DestroyLayout();
				topologyPanelBuilt = false;
			}

			base.DestroyLayout();
		}

		public override void Unload()
		{
			// These handlers were attached in SetPropertyValue, so Unload expects at least one
			// property to have been set first.
			commandDisplayFunctionHiddenAttribute.ValueChanged -= UpdateCommandPanelVisibility;
			commandPanelShowHideAttribute.ValueChanged -= UpdateCommandPanelVisibility;

			base.Linker.UnRegisterLink(SHOW_HIDE_IDENTIFICATION_AREA_PROPERTY);
			base.Linker.UnRegisterLink(FDT_NAME_PROPERTY);

			UnsubscribeToSubPanels();

			base.Unload();
		}

		/// <summary>
		/// Once the handle exists, base handling is posted to the message queue and runs after the
		/// current event. Before that, size changes are not passed to the base class.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			// Unlike DistriPaSimplePackagePanel, no need to run TableLayoutPanel's RowStyle.Height size changes.
			// Sizes are updated using right-anchored docking in tableLayoutPanel.
			// In addition, XML property contains Height values for panel sizes.

			if (IsHandleCreated)
			{
				this.BeginInvoke((MethodInvoker)delegate
				{
					base.OnSizeChanged(e);
				}
				);
			}
		}

		#region Code généré par le Concepteur de Windows Form

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceView.DeviceViewPanel));
            this.mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tabsPanelTableLayoutPanel = new GUILibraryInterfaces.DialogBox.TableLayoutPanelAdv();
            this.mainTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainTableLayoutPanel
            // 
            resources.ApplyResources(this.mainTableLayoutPanel, "mainTableLayoutPanel");
            this.mainTableLayoutPanel.Controls.Add(this.tabsPanelTableLayoutPanel, 0, 2);
            this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
            // 
            // tabsPanelTableLayoutPanel
            // 
            resources.ApplyResources(this.tabsPanelTableLayoutPanel, "tabsPanelTableLayoutPanel");
            this.tabsPanelTableLayoutPanel.Name = "tabsPanelTableLayoutPanel";
            // 
            // DeviceViewPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainTableLayoutPanel);
            this.Name = "DeviceViewPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.mainTableLayoutPanel.ResumeLayout(false);
            this.mainTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Tells ShowSubPanel which hidden rows to keep, and tells TOPOLOGY_CHANGED handling
		/// whether to rebuild.
		/// </summary>
		protected enum DisplayMode
		{
			NoMode,
			DeviceView,
			Topology
		}
	}

}

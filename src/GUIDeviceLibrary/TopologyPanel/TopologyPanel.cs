/*
 * Panel for editing a system device's topology in creation or modification mode, with an
 * OK/Cancel/Help strip at the bottom. BuildLayout reads the device, mode and topology parameter
 * port from properties and sets EditionMode, which decides whether the strip and a border show. It
 * also binds a boolean attribute from an extra-data parameter model to the OK button's enabled
 * state, and DestroyLayout undoes this. OK clicks and a presenter "ButtonPressed" value of "OK"
 * both reach ApplyTopology, which runs the ClickingButtonOK hook before the device applies its
 * topology. Button visibility changes choose a DialogBoxStyle, and OnPaint places the visible
 * buttons by that style.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;
using GUILibrary.Controls.Syncfusion;
using GUILibraryInterfaces.Common;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace GUIDeviceLibrary.TopologyPanel
{
	public class TopologyPanel : PSDialogBoxGeneric, ITopologyPanel
	{
		public const string TOPOLOGY_SETTINGS_CATEGORY_NAME = "ToplogySettings";
		protected const string WIZARD_BUTTON_PRESSED_EVENT = "ButtonPressed";
		protected const string WIZARD_BUTTON_OK = "OK";

		/// <summary>
		/// Path inside the extra-data parameter model to the attribute whose boolean value enables
		/// or disables the OK button.
		/// </summary>
		const string TOPOLOGY_OK_BUTTON_STATE_VALUE_ATT_PATH = 
			"MDL#Environment|CFG#States|CFG#ApplicativeStates"
			+ "|PRM#Topology_OK_Button_State|ATB#value";

		private IContainer components;
		public Panel panelTopologyActions;
		protected PSButton psButtonHelp;
		protected PSButton psButtonCancel;
		protected PSButton psButtonOK;

		protected IParametersManagerPort topologyPM;
		protected TopologyControl.TopologyEditionMode currentTopologyMode;
		protected ISystemDevice systemDevice;
		protected bool creationModeActivated;
		protected bool useWizards;

		private ParametersManagerBrick envPM;
		private IAttribute topology_OK_Button_State_ValueAtt;

		/// <summary>
		/// Pixel gap OnPaint leaves between adjacent buttons.
		/// </summary>
		private int spaceInterButtons = 6;
		/// <summary>
		/// Recomputed by ButtonVisibleChanged whenever a button's visibility changes.
		/// </summary>
		private DialogBoxStyle dialogBoxStyle = DialogBoxStyle.OkHelpCancel;
		private string extraDataPM = "";

		public IParametersManagerPort TopologyPM 
		{
			get { return topologyPM; }
		}

		public TopologyPanel()
		{
			InitializeComponent();

			dialogBoxStyle = DialogBoxStyle.OkHelpCancel;

			psButtonOK.VisibleChanged += ButtonVisibleChanged;
			psButtonCancel.VisibleChanged += ButtonVisibleChanged;
			psButtonHelp.VisibleChanged += ButtonVisibleChanged;
			panelTopologyActions.Paint += panelTopologyActions_Paint;
		}

		/// <summary>
		/// Reads the stored attribute's boolean, so the OK button follows every later change of the
		/// model value.
		/// </summary>
		void Topology_OK_Button_State_ValueChanged(object sender, IAttribute attribute)
		{
			BooleanAttribute val = (BooleanAttribute)attribute;

			SetOKButtonState(topology_OK_Button_State_ValueAtt.AsBoolean());
		}

		void panelTopologyActions_Paint(object sender, PaintEventArgs e)
		{
			ControlPaint.DrawBorder3D(e.Graphics, 0, 5, Width, 1, Border3DStyle.Etched, Border3DSide.Top);
		}

		public override void BuildLayout(string context)
		{
			this.BringToFront();

			// Inputs are read only while systemDevice is null, so that happens on first layout and
			// again after DestroyLayout clears it.
			if (systemDevice == null)
			{
				systemDevice = (ISystemDevice)GetPropertyValue("SYSTEM_DEVICE");
				creationModeActivated = ((string)GetPropertyValue("MODE") == "Create");
				topologyPM = (IParametersManagerPort)GetPropertyValue("TOPOLOGY_PM");

				var useWizardsString = GetPresenterPropertyValue(WIZARD_BUTTON_PRESSED_EVENT);
				if (useWizardsString != null)
				{
					// bool.Parse throws unless the string is "true" or "false", in any letter
					// case.
					useWizards = bool.Parse(useWizardsString);
				}
			}

			// The three buttons are hidden only when the device is PS3FDT and the panel is
			// creating; in every other case they show.
			psButtonCancel.Visible = !systemDevice.IsPS3FDT() || !creationModeActivated;
			psButtonHelp.Visible = !systemDevice.IsPS3FDT() || !creationModeActivated;
			psButtonOK.Visible = !systemDevice.IsPS3FDT() || !creationModeActivated;

			// The EditionMode setter runs ApplyTopologyMode, which dereferences systemDevice, so
			// it must come after the device is assigned above.
			EditionMode = creationModeActivated ? TopologyControl.TopologyEditionMode.Creation : TopologyControl.TopologyEditionMode.Modification;

			systemDevice.PrepareForEditTopology(creationModeActivated);

			// The model key is built from the kernel's domain id; if no such element exists, the
			// OK button keeps its current state.
			extraDataPM = kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel";
			this.envPM = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(extraDataPM);
			if (this.envPM != null)
			{
				this.topology_OK_Button_State_ValueAtt = (IAttribute)this.envPM.GetElement(TOPOLOGY_OK_BUTTON_STATE_VALUE_ATT_PATH);

				if (this.topology_OK_Button_State_ValueAtt != null)
				{
					this.topology_OK_Button_State_ValueAtt.ValueChanged += Topology_OK_Button_State_ValueChanged;

					// ValueChanged only reports later changes, so the current value is applied
					// once here.
					this.SetOKButtonState(topology_OK_Button_State_ValueAtt.AsBoolean());
				}
			}
		}

		public override void DestroyLayout()
		{
			base.DestroyLayout();

			// Detaches the handler so the attribute stops driving a panel whose layout is gone.
			if (this.topology_OK_Button_State_ValueAtt != null)
			{
				this.topology_OK_Button_State_ValueAtt.ValueChanged -= Topology_OK_Button_State_ValueChanged;
			}

			topologyPM = null;
			systemDevice = null;
		}

		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			// The value must be a bool; it enables or disables all three buttons together and is
			// still passed on to the base.
			if (propertyName == "EDITING_MODE")
			{
				psButtonCancel.Enabled = (bool)propertyValue;
				psButtonHelp.Enabled = (bool)propertyValue;
				psButtonOK.Enabled = (bool)propertyValue;
			}

			base.SetPropertyValue(propertyName, propertyValue);
		}

		public void ApplyTopology(object sender)
		{
			Cursor = Cursors.WaitCursor;

			ClickingButtonOK();

			systemDevice.ApplyTopology(creationModeActivated);

			Cursor = Cursors.Default;
		}

		public void SetOKButtonState(bool state)
		{
			psButtonOK.Enabled = state;
		}

		public virtual event TopologyDataChangedDelegate TopologyDataChanged;

		/// <summary>
		/// Wizard presses arrive as presenter properties; "OK" applies the topology and unloads
		/// with an OK result, and any other value is ignored.
		/// </summary>
		public override void OnPresenterPropertyChanged(string propertyName, string propertyValue)
		{
			if (propertyName == WIZARD_BUTTON_PRESSED_EVENT)
			{
				switch (propertyValue)
				{
					case WIZARD_BUTTON_OK:
						ApplyTopology(null);
						OnButtonOKClick();          
						break;
				}
			}
			else
			{
				// Calls the base setter directly, so this class's EDITING_MODE handling is skipped
				// and the value stays a string.
				base.SetPropertyValue(propertyName, propertyValue);
			}
		}

		/// <summary>
		/// Buttons are told apart by Tag ("OK", "Cancel", "Help"); the first block runs the action
		/// hooks, the second either unloads through the container owner or, standalone, records the
		/// tag and hides the panel.
		/// </summary>
		void OnButtonClick(object sender, System.EventArgs e)
		{
			if (sender is PSButton)
			{
				var button = (PSButton)sender;
				var tag = button.Tag.ToString();

				if (tag == psButtonOK.Tag.ToString())
				{
					ApplyTopology(null);
				}
				else if (tag == psButtonCancel.Tag.ToString())
				{
					ClickingButtonCancel();
				}
				else if (tag == psButtonHelp.Tag.ToString() && PanelContainerOwner == null)
				{
					OnButtonHelpClick();
				}

				if (PanelContainerOwner != null)
				{
					if (tag == psButtonOK.Tag.ToString())
					{
						OnButtonOKClick();
					}
					else if (tag == psButtonHelp.Tag.ToString())
					{
						OnButtonHelpClick();
					}
					else if (tag == psButtonCancel.Tag.ToString())
					{
						OnButtonCancelClick();
					}
				}
				else
				{
					UpdatePropertyValue("LastSelectedButton", tag);

					if (tag == psButtonOK.Tag.ToString() || tag == psButtonCancel.Tag.ToString())
					{
						Visible = false;
					}
				}
			}
		}

		void OnButtonOKClick()
		{
			RequestToUnload();
			// Result slot 0 receives a one-element array holding the dialog result.
			Result[0] = new object[] { DialogBoxResult.OK };
		}

		/// <summary>
		/// Hook for subclasses, run by ApplyTopology before the device applies its topology.
		/// </summary>
		protected virtual void ClickingButtonOK()
		{
		}

		void OnButtonCancelClick()
		{
			RequestToUnload();
			Result[0] = new object[] { DialogBoxResult.Cancel };
		}

		protected virtual void ClickingButtonCancel()
		{
		}

		protected virtual void OnButtonHelpClick()
		{
		}

		#region Execution Context

		#region EditionMode

		/// <summary>
		/// Obtient/Définit le flag activant le mode de Création/Modification de l'IHM
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Category(TOPOLOGY_SETTINGS_CATEGORY_NAME)]
		[Browsable(true)]
		public TopologyControl.TopologyEditionMode EditionMode
		{
			get { return currentTopologyMode; }
			set
			{
				currentTopologyMode = value;
				ApplyTopologyMode();
			}
		}

		protected virtual void ApplyTopologyMode()
		{
			// The strip is hidden only when creating, the device is PS3FDT and wizards are on,
			// where the wizard sends OK through OnPresenterPropertyChanged.
			if (currentTopologyMode == TopologyControl.TopologyEditionMode.Modification || !systemDevice.IsPS3FDT() || !this.useWizards)
			{
				panelTopologyActions.Visible = true;
			}
			else if (this.useWizards)
			{
				panelTopologyActions.Visible = false;
			}

			// A 3D border is drawn only while creating for a device that is not PS3FDT.
			if ((currentTopologyMode == TopologyControl.TopologyEditionMode.Creation) && !systemDevice.IsPS3FDT())
			{
				BorderStyle = BorderStyle.Fixed3D;
			}
			else
			{
				BorderStyle = BorderStyle.None;
			}
		}

		#endregion

		#endregion

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(TopologyPanel));
			this.panelTopologyActions = new Panel();
			this.psButtonHelp = new PSButton();
			this.psButtonCancel = new PSButton();
			this.psButtonOK = new PSButton();
			this.panelTopologyActions.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTopologyActions
			// 
			this.panelTopologyActions.Controls.Add(this.psButtonHelp);
			this.panelTopologyActions.Controls.Add(this.psButtonCancel);
			this.panelTopologyActions.Controls.Add(this.psButtonOK);
			resources.ApplyResources(this.panelTopologyActions, "panelTopologyActions");
			this.panelTopologyActions.Name = "panelTopologyActions";
			// 
			// psButtonHelp
			// 
			this.psButtonHelp.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
			this.psButtonHelp.EVTClick.ActionType = ActionType.None;
			this.psButtonHelp.EVTClick.SynchronousServiceId = "";
			resources.ApplyResources(this.psButtonHelp, "psButtonHelp");
			this.psButtonHelp.Name = "psButtonHelp";
			this.psButtonHelp.PSBitmap.AttributeName = "";
			this.psButtonHelp.PSBitmap.AttributeType = "";
			this.psButtonHelp.PSBitmap.Operation = OperationValue.None;
			this.psButtonHelp.PSEnabled.AttributeName = "";
			this.psButtonHelp.PSEnabled.AttributeType = "";
			this.psButtonHelp.PSEnabled.Operation = OperationValue.None;
			this.psButtonHelp.PSLabel.AttributeName = "";
			this.psButtonHelp.PSLabel.AttributeType = "";
			this.psButtonHelp.PSLabel.Operation = OperationValue.None;
			this.psButtonHelp.PSToolTip.AttributeName = "";
			this.psButtonHelp.PSToolTip.AttributeType = "";
			this.psButtonHelp.PSToolTip.Operation = OperationValue.None;
			this.psButtonHelp.PSVisible.AttributeName = "";
			this.psButtonHelp.PSVisible.AttributeType = "";
			this.psButtonHelp.PSVisible.Operation = OperationValue.None;
			this.psButtonHelp.Tag = "Help";
			this.psButtonHelp.UseVisualStyle = false;
			this.psButtonHelp.Click += new System.EventHandler(this.OnButtonClick);
			// 
			// psButtonCancel
			// 
			this.psButtonCancel.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
			this.psButtonCancel.EVTClick.ActionType = ActionType.None;
			this.psButtonCancel.EVTClick.SynchronousServiceId = "";
			resources.ApplyResources(this.psButtonCancel, "psButtonCancel");
			this.psButtonCancel.Name = "psButtonCancel";
			this.psButtonCancel.PSBitmap.AttributeName = "";
			this.psButtonCancel.PSBitmap.AttributeType = "";
			this.psButtonCancel.PSBitmap.Operation = OperationValue.None;
			this.psButtonCancel.PSEnabled.AttributeName = "";
			this.psButtonCancel.PSEnabled.AttributeType = "";
			this.psButtonCancel.PSEnabled.Operation = OperationValue.None;
			this.psButtonCancel.PSLabel.AttributeName = "";
			this.psButtonCancel.PSLabel.AttributeType = "";
			this.psButtonCancel.PSLabel.Operation = OperationValue.None;
			this.psButtonCancel.PSToolTip.AttributeName = "";
			this.psButtonCancel.PSToolTip.AttributeType = "";
			this.psButtonCancel.PSToolTip.Operation = OperationValue.None;
			this.psButtonCancel.PSVisible.AttributeName = "";
			this.psButtonCancel.PSVisible.AttributeType = "";
			this.psButtonCancel.PSVisible.Operation = OperationValue.None;
			this.psButtonCancel.Tag = "Cancel";
			this.psButtonCancel.UseVisualStyle = false;
			this.psButtonCancel.Click += new System.EventHandler(this.OnButtonClick);
			// 
			// psButtonOK
			// 
			this.psButtonOK.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2003;
			this.psButtonOK.ComboEditBackColor = Color.White;
			this.psButtonOK.EVTClick.ActionType = ActionType.None;
			this.psButtonOK.EVTClick.SynchronousServiceId = "";
			resources.ApplyResources(this.psButtonOK, "psButtonOK");
			this.psButtonOK.Name = "psButtonOK";
			this.psButtonOK.PSBitmap.AttributeName = "";
			this.psButtonOK.PSBitmap.AttributeType = "";
			this.psButtonOK.PSBitmap.Operation = OperationValue.None;
			this.psButtonOK.PSEnabled.AttributeName = "";
			this.psButtonOK.PSEnabled.AttributeType = "";
			this.psButtonOK.PSEnabled.Operation = OperationValue.None;
			this.psButtonOK.PSLabel.AttributeName = "";
			this.psButtonOK.PSLabel.AttributeType = "";
			this.psButtonOK.PSLabel.Operation = OperationValue.None;
			this.psButtonOK.PSToolTip.AttributeName = "";
			this.psButtonOK.PSToolTip.AttributeType = "";
			this.psButtonOK.PSToolTip.Operation = OperationValue.None;
			this.psButtonOK.PSVisible.AttributeName = "";
			this.psButtonOK.PSVisible.AttributeType = "";
			this.psButtonOK.PSVisible.Operation = OperationValue.None;
			this.psButtonOK.Tag = WIZARD_BUTTON_OK;
			this.psButtonOK.UseVisualStyle = false;
			this.psButtonOK.Click += new System.EventHandler(this.OnButtonClick);
			// 
			// TopologyPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.panelTopologyActions);
			this.Name = "TopologyPanel";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = OperationValue.None;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = OperationValue.None;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = OperationValue.None;
			this.panelTopologyActions.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// ButtonVisibleChanged passes null to reposition the buttons without painting.
			if (e != null)
			{
				base.OnPaint(e);
			}
			psButtonHelp.Top = psButtonCancel.Top = psButtonOK.Top;

			switch (dialogBoxStyle)
			{
				case DialogBoxStyle.OkHelp:
					// Centres the pair by their widths alone, then places Help one gap to the
					// right of OK.
					psButtonOK.Left = (Width - (psButtonOK.Width + psButtonHelp.Width)) / 2;
					psButtonHelp.Left = psButtonOK.Right + spaceInterButtons;
					break;
				case DialogBoxStyle.Ok:
					psButtonOK.Left = (Width - psButtonOK.Width) / 2;
					break;
				case DialogBoxStyle.OkHelpCancel:
					// With Width 300, buttons 75 wide and gap 6: (300 - 225 + 6) / 2 = 40, so OK
					// spans 40–115, Cancel starts at 121 and Help at 202.
					psButtonOK.Left = (Width - (psButtonOK.Width + psButtonCancel.Width + psButtonHelp.Width) + spaceInterButtons) / 2;
					psButtonCancel.Left = psButtonOK.Right + spaceInterButtons;
					psButtonHelp.Left = psButtonCancel.Right + spaceInterButtons;
					psButtonCancel.Top = psButtonHelp.Top = psButtonOK.Top;
					break;
				case DialogBoxStyle.OkCancel:
					psButtonOK.Left = (Width - (psButtonOK.Width + psButtonCancel.Width)) / 2;
					psButtonCancel.Left = psButtonOK.Right + spaceInterButtons;
					psButtonCancel.Top = psButtonOK.Top;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Checks run from fewest to most buttons, so the last true one wins; if OK is hidden, the
		/// previous style stays.
		/// </summary>
		private void ButtonVisibleChanged(object sender, System.EventArgs e)
		{
			if (psButtonOK.Visible)
			{
				dialogBoxStyle = DialogBoxStyle.Ok;
			}

			if (psButtonOK.Visible && psButtonHelp.Visible)
			{
				dialogBoxStyle = DialogBoxStyle.OkHelp;
			}

			if (psButtonOK.Visible && psButtonCancel.Visible)
			{
				dialogBoxStyle = DialogBoxStyle.OkCancel;
			}

			if (psButtonOK.Visible && psButtonCancel.Visible && psButtonHelp.Visible)
			{
				dialogBoxStyle = DialogBoxStyle.OkHelpCancel;
			}

			OnPaint(null);
		}
	}
}

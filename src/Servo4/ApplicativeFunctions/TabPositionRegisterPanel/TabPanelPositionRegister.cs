/*
 * Provides a panel for setting up the position register channels of a drive device and shows the
 * status of each channel. When the "KERNEL" property is set, SetPropertyValue finds the device
 * brick and creates a PositionRegisterDataManager. InitPanel then hides the second channel and
 * halves the panel width if fewer than two channels are reported. BuildLayout reads the display
 * texts, binds each parameter-backed control to its parameter, subscribes to attribute changes and
 * shows the current status bits. DestroyLayout removes the attribute subscriptions. Every control
 * update goes through helpers that use BeginInvoke to move the work to the UI thread when called
 * from another thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Servo4GraphicControls.Base;
using Servo4GraphicControls.Combos;
using Servo4GraphicControls.Edit;
using Servo4GraphicControls.Labels;
using Servo4utils;
using Servo4CommonUtils;

namespace Servo4.ApplicativeFunctions.TabPositionRegisterPanel 
{
	public partial class TabPanelPositionRegister : FunctionalPanel, IAsynchronousServiceLauncher
	{
		#region Delegates
		/// <summary>
		/// These delegates let each helper hand itself to BeginInvoke, so the same method runs
		/// again on the UI thread.
		/// </summary>
		protected delegate void ChangeControlTextDelegate(Control control, string text);
		private delegate void ChangePanelSizeDelegate();
		protected delegate void SetEnableDelegate(Control control, bool state);
		protected delegate void SetVisibleDelegate(Control control, bool state);
		#endregion

		#region Fields
		public const uint SYNCHRONIZED_STATE = 1;
		protected const string PANEL_ID = "TabPositionRegisterPanel";
		protected const string _TAB_ID = "TabPositionRegister";
		protected ChangeControlTextDelegate changeControlTextDelegate;
		protected SetEnableDelegate setEnableDelegate;
		protected SetVisibleDelegate setVisibleDelegate;
		private readonly ChangePanelSizeDelegate changePanelSizeDelegate;
		private IAttribute attributePregStatus;
		private IAttribute attributeStatusOne;
		private IAttribute attributeStatusZero;
		private IAttribute closeLabelAttribute;
		private IAttribute commandLabel;
		private IAttribute configurationLabel;
		private DeviceBrick deviceBrick;
		/// <summary>
		/// The manager is null until a device brick is found, and it is set back to null by
		/// DestroyLayout.
		/// </summary>
		private PositionRegisterDataManager manager;
		private IParameter parameterPregStatus;
		private IAttribute statusLabel;
		/// <summary>
		/// These texts are shown for a set or a clear status bit; they stay empty until their
		/// attributes are read in BuildLayout.
		/// </summary>
		private string OneValueStatusString = String.Empty;
		private string zeroValueStatusString = String.Empty;
		#endregion

		public TabPanelPositionRegister()
		{
			InitializeComponent();

			// The delegates are created only after InitializeComponent, but before any marshalled
			// call can need them.
			changeControlTextDelegate = new ChangeControlTextDelegate (ChangeControlText);
			setEnableDelegate = new SetEnableDelegate (SetEnable);
			setVisibleDelegate = new SetVisibleDelegate(SetVisible);
			changePanelSizeDelegate = new ChangePanelSizeDelegate(ChangePanelSize);
		}

		#region Override methodes
		/// <summary>
		/// A new manager is created on every call when the device brick is known. Without a device,
		/// only the base layout is built, and no label, control or subscription is set up.
		/// </summary>
		public override void BuildLayout(string context)
		{
			if (deviceBrick != null)
			{
				manager = new PositionRegisterDataManager(deviceBrick);
			}
			else
			{
				base.BuildLayout (context);
				return;
			}

			// InitGroupBoxLabel uses these three label attributes without a null check, so their
			// paths must resolve.
			configurationLabel = manager.DeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister|PRM#ConfigurationLabel|ATB#area1Value");
			commandLabel       = manager.DeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister|PRM#CommandLabel|ATB#area1Value");
			statusLabel 	   = manager.DeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister|PRM#StatusLabel|ATB#area1Value");
			closeLabelAttribute	= manager.DeviceBrick.ExtraDataParametersManager.GetAttribute("MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#InformationMessages|PRM#CloseLabel|ATB#area1Value");

			// The order matters: the label attributes above must be read before the group box
			// texts and the close button text are applied.
			InitGroupBoxLabel ();
			InitComponents (Controls);
			InitCloseButton ();

			attributeStatusZero = manager.DeviceBrick.ExtraDataParametersManager.GetAttribute (
				"MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister|PRM#RegisterStatusZeroLabel|ATB#area1Value");

			// Each status text attribute is optional; when it is present it is cached now and kept
			// current by attributeStatusText_ValueChanged.
			if (attributeStatusZero != null)
			{
				attributeStatusZero.ValueChanged += attributeStatusText_ValueChanged;
				zeroValueStatusString = attributeStatusZero.AsDisplayedValue();
			}

			attributeStatusOne = manager.DeviceBrick.ExtraDataParametersManager.GetAttribute (
				"MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister|PRM#RegisterStatusOneLabel|ATB#area1Value");

			if (attributeStatusOne != null)
			{
				attributeStatusOne.ValueChanged += attributeStatusText_ValueChanged;
				OneValueStatusString = attributeStatusOne.AsDisplayedValue();
			}

			// This runs after both status texts are cached so the first label text uses them; it
			// relies on parameterPregStatus, which InitPanel sets when the kernel arrives.
			InitStatus ();

			base.BuildLayout (context);
		}

		/// <summary>
		/// Handlers are removed from attributes owned by the device's parameter managers, so that
		/// those attributes no longer call into this panel.
		/// </summary>
		public override void DestroyLayout()
		{
			if (attributePregStatus != null) attributePregStatus.ValueChanged -= attributePregStatus_ValueChanged;
			if (attributeStatusZero != null) attributeStatusZero.ValueChanged -= attributeStatusText_ValueChanged;
			if (attributeStatusOne != null) attributeStatusOne.ValueChanged  -= attributeStatusText_ValueChanged;

			UnInitGroupBoxes();
			UnInitCloseButton ();

			manager = null;
			base.DestroyLayout();
		}

		/// <summary>
		/// The device service calls this when an asynchronous download finishes; it enables both
		/// download buttons again, going through SetEnable so the change also works off the UI
		/// thread.
		/// </summary>
		public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, Object[] result)
		{
            SetEnable(button1, true);
            SetEnable(button2, true);
		}

		/// <summary>
		/// The base class handles the property first; only "KERNEL" also triggers the device lookup
		/// and the panel setup.
		/// </summary>
		public override void SetPropertyValue(string propertyName, object propertyValue) 
		{
			base.SetPropertyValue(propertyName, propertyValue);

			switch (propertyName)
			{
				case "KERNEL": {
					kernel = propertyValue as IKernel;
					InstanciateDeviceBrick(kernel);

					if (deviceBrick != null)
					{
						manager = new PositionRegisterDataManager(deviceBrick);
						InitPanel();
					}

					break;
				}

				default: {
					break;
				}
			}
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// This clears the function's "Status.checked" state by passing false.ToString(), which is
		/// "False".
		/// </summary>
		protected void CloseDialogBox()
		{
			SystemDeviceBrick sysDevices = deviceBrick.ParentDevice as SystemDeviceBrick;
			sysDevices.functionManager.ChangeFunctionState("DEV#DriveFunctions",
				                                                      "TabPositionRegisterFunction",
				                                                      "Status.checked",
				                                                      false.ToString());
		}
		#endregion

		#region Private methods
		/// <summary>
		/// This is a depth-first search. A control that implements IControlProperties is added and
		/// its children are not searched; any other control is searched through its children. For
		/// example, groupBox1 leads to tableLayoutPanel2 and then to its labels, combos and edits.
		/// Any exception raised while searching a child collection is ignored.
		/// </summary>
		private static List<IControlProperties> GetPanelsControls(ControlCollection controls)
		{
			List<IControlProperties> list = new List<IControlProperties>();

			foreach (Control control in controls)
			{
				IControlProperties properties = control as IControlProperties;

				if (properties != null)
				{
					list.Add(control as IControlProperties);
				}
				else
				{
					try
					{
						list.AddRange(GetPanelsControls(control.Controls));
					}
					catch{}
				}
			}

			return list;
		}

		private void ChangeControlText(Control control, string text)
		{
			if (InvokeRequired)
			{
				BeginInvoke (changeControlTextDelegate, control, text);
			}
			else
			{
				control.Text = text;
			}
		}

		private void ChangePanelSize()
		{
			// Only the width is halved: 800 by 600 becomes 400 by 600.
			Size = new Size(Size.Width/2, Size.Height);
		}

		/// <summary>
		/// This gathers the parameters behind every bound control in one group box and sends them
		/// in a single asynchronous download.
		/// </summary>
		private void DownloadConfiguration(GroupBox groupBox)
		{
			List<IParameter> parameterList = new List<IParameter>();
			bool opComputing = false;

			foreach (IControlProperties control in GetPanelsControls(groupBox.Controls))
			{
				IParameter param = manager.DeviceBrick.ParametersManager.GetElement (
					control.ParameterFullPath) as IParameter;

				// A label, a combo and an edit can share one path, so a parameter the list already
				// contains is skipped. Paths that resolve only in the extra data manager give null
				// here and are left out.
				if (param != null && parameterList.Contains(param) == false)
				{
					parameterList.Add(param);
				}
			}
			
			// The service result is treated as "started": when it is true, both download buttons
			// stay disabled until the finish notification arrives.
			opComputing = manager.DeviceBrick.ExecuteAsynchronousDeviceService ("StartSynchronous", this, "DownloadParameterSet", parameterList);
			SetEnable (button1, !opComputing);
            SetEnable(button2, !opComputing);
		}

		private byte GetPregStatusHexaValue(IAttribute pregStatusAttribute)
		{
			// If parsing fails, 0xFF is returned. That sets both low bits, so both channel labels
			// then show the "one" text. A hex string above FF overflows and gives this same
			// fallback.
			byte ret = 0xFF;

			try
			{
				// Convert.ToByte(string, 16) parses the text as hex, so "0A" gives 0x0A and "10"
				// gives 0x10.
				ret = Convert.ToByte(pregStatusAttribute.AsHexString(), 16);
			}
			catch (Exception e)
			{
				DebugOutput.WriteException(e);
			}

			return ret;
		}

		/// <summary>
		/// These three group boxes hold the configuration, command and status of channel 2.
		/// </summary>
		private void HideSecondChannel()
		{
			SetVisible (groupBox2, false);
			SetVisible (groupBox4, false);
			SetVisible (groupBox6, false);
		}

		/// <summary>
		/// After subscribing, the handler is called once so the button text is set right away
		/// instead of waiting for a change.
		/// </summary>
		private void InitCloseButton ()
		{
			if (closeLabelAttribute != null)
			{
				closeLabelAttribute.ValueChanged +=	closeLabelAttribute_ValueChanged;
				closeLabelAttribute_ValueChanged (this, closeLabelAttribute);
			}
		}

		/// <summary>
		/// Each control's path is looked up first in the device parameters and then in the extra
		/// data. Only a BaseControl whose parameter is found is initialized. Combos are also linked
		/// to SendValueToDrive. An exception stops the loop for all controls that remain, and it is
		/// logged.
		/// </summary>
		private void InitComponents(ControlCollection controls)
		{
			try
			{
				//get the list of all IControlProperties objects
				List<IControlProperties> controlList = GetPanelsControls(controls);

				//for all the IControlProperties object initialize it's widget value
				foreach (IControlProperties control in controlList)
				{
					IParameter param = null;

					param = manager.DeviceBrick.ParametersManager.GetElement(control.ParameterFullPath) as IParameter;

					if (param == null)
					{
						param = manager.DeviceBrick.ExtraDataParametersManager.GetElement (
							control.ParameterFullPath) as IParameter;
					}

					if (control is BaseControl && param != null)
					{
						((BaseControl)control).InitializeFromParameter(param);

						//if control is a combo then it should link to a variable handler for up and download.
						if (control is ComboControl)
						{
							((BaseControl)control).ValueChanged += SendValueToDrive;
						}
					}
				}
			}
			catch (Exception e)
			{
				DebugOutput.WriteException(e);
			}
		}

		/// <summary>
		/// Each label attribute gives the title for two group boxes, one for each channel, so each
		/// attribute has two handlers.
		/// </summary>
		private void InitGroupBoxLabel()
		{
			ChangeControlText (groupBox1,configurationLabel.AsDisplayedValue());
			configurationLabel.ValueChanged += groupBox1Text_ValueChanged;

			ChangeControlText (groupBox2,configurationLabel.AsDisplayedValue());
			configurationLabel.ValueChanged += groupBox2Text_ValueChanged;

			ChangeControlText (groupBox3,commandLabel.AsDisplayedValue());
			commandLabel.ValueChanged += groupBox3Text_ValueChanged;

			ChangeControlText (groupBox4, commandLabel.AsDisplayedValue());
			commandLabel.ValueChanged += groupBox4Text_ValueChanged;

			ChangeControlText (groupBox5, statusLabel.AsDisplayedValue());
			statusLabel.ValueChanged += groupBox5Text_ValueChanged;

			ChangeControlText (groupBox6, statusLabel.AsDisplayedValue());
			statusLabel.ValueChanged += groupBox6Text_ValueChanged;
		}

		private void InitPanel()
		{
			if (manager != null)
			{
				parameterPregStatus = manager.DeviceBrick.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_STATUS") as IParameter;

				if (manager.AvailableChannelsAttribute != null)
				{
					// A channel count below 2, such as 1, hides channel 2 and halves the width. A
					// failed conversion leaves the full two-channel layout.
					ConvertionResult uintValue = Converters.GetInt64ValueInvariant (manager.AvailableChannelsAttribute.AsObject());
					if (uintValue.Success == true && uintValue.Value < 2)
					{
						HideSecondChannel();

						// The resize is sent to the UI thread when needed, because
						// SetPropertyValue may be called from another thread.
						if (InvokeRequired)
						{
							BeginInvoke(changePanelSizeDelegate);
						}
						else
						{
							ChangePanelSize();
						}
					}
				}
			}
		}

		/// <summary>
		/// The handler is attached before the first read, so the labels show the current register
		/// status and follow later changes.
		/// </summary>
		private void InitStatus()
		{
			if (parameterPregStatus != null)
			{
				attributePregStatus = parameterPregStatus.GetAttribute("Value");
				attributePregStatus.ValueChanged += attributePregStatus_ValueChanged;
			}

			if (attributePregStatus != null)
			{
				SetPregStatusLabel(GetPregStatusHexaValue(attributePregStatus));
			}
		}

		private void InstanciateDeviceBrick(IKernel kernel)
		{
			//get the reference to the device
			deviceBrick = kernel.ElementsProvider.GetElement (kernel.DomainId + "#DEV#Drive#DeviceModule.DD.Device") as DeviceBrick;
		}

		/// <summary>
		/// A value change is written to the drive at once only for combos marked SendValueToDevice.
		/// In this layout those are the two RAM start combos; the EEPROM combos are sent by the
		/// download buttons.
		/// </summary>
		private void SendValueToDrive(object sender, bool changeIsOk)
		{
			if (changeIsOk)
			{
				ComboControl control = sender as ComboControl;
				
				if (control != null)
				{
					IParameter param = manager.DeviceBrick.ParametersManager.GetElement(control.ParameterFullPath) as IParameter;
					
					if (param != null && control.SendValueToDevice)
					{
						manager.DeviceBrick.ExecuteAsynchronousDeviceService ("StartSynchronous", this, "DownloadParameter", param);
					}
				}
			}
		}

		private void SetEnable(Control control, bool state)
		{
			if (InvokeRequired)
			{
				BeginInvoke (setEnableDelegate, control, state);
			}
			else
			{
				control.Enabled = state;
			}
		}

		/// <summary>
		/// Bit 0 holds the status of channel 1 and bit 1 holds channel 2. For example, 0x02 shows
		/// the zero text for channel 1 and the one text for channel 2.
		/// </summary>
		private void SetPregStatusLabel(byte statusValue)
		{
			// First channel status
			if ((statusValue & 0x01) == 1)
			{
				ChangeControlText (PositionRegister1label, OneValueStatusString);
			}
			else
			{
				ChangeControlText (PositionRegister1label, zeroValueStatusString);
			}

			// Second channel status
			if ((statusValue & 0x02) == 2)
			{
				ChangeControlText (PostionRegister2Label, OneValueStatusString);
			}
			else
			{
				ChangeControlText (PostionRegister2Label, zeroValueStatusString);
			}
		}

		private void SetVisible(Control control, bool state)
		{
			if (InvokeRequired)
			{
				BeginInvoke (setVisibleDelegate, control, state);
			}
			else
			{
				control.Visible = state;
			}
		}

		private void UnInitCloseButton ()
		{
			if (closeLabelAttribute != null)
			{
				closeLabelAttribute.ValueChanged -= closeLabelAttribute_ValueChanged;
			}
		}

		/// <summary>
		/// Every subscription made in InitGroupBoxLabel is removed here.
		/// </summary>
		private void UnInitGroupBoxes ()
		{
			configurationLabel.ValueChanged -= groupBox1Text_ValueChanged;
			configurationLabel.ValueChanged -= groupBox2Text_ValueChanged;
			commandLabel.ValueChanged -= groupBox3Text_ValueChanged;
			commandLabel.ValueChanged -= groupBox4Text_ValueChanged;
			statusLabel.ValueChanged -= groupBox5Text_ValueChanged;
			statusLabel.ValueChanged -= groupBox6Text_ValueChanged;
		}

		/// <summary>
		/// This removes the SendValueToDrive link from each combo found under the given controls.
		/// </summary>
		private void UnloadLinkOnCombo(ControlCollection controls)
		{
			List<IControlProperties> list = GetPanelsControls(controls);

			foreach (IControlProperties control in list)
			{
				if (control is BaseControl && control is ComboControl)
				{
					((BaseControl)control).ValueChanged -= SendValueToDrive;
				}
			}
		}
		#endregion

		#region Event handlers

		void attributePregStatus_ValueChanged(object sender, IAttribute attribute)
		{
			SetPregStatusLabel(GetPregStatusHexaValue(attribute));
		}

		/// <summary>
		/// When either status text changes, both cached texts are read again and the current status
		/// is applied once more, so the labels pick up the new wording.
		/// </summary>
		void attributeStatusText_ValueChanged(object sender, IAttribute attribute)
		{
			// Each attribute is read only when it exists; only the one that raised the event
			// is certain to be non-null.
			if (attributeStatusZero != null) zeroValueStatusString = attributeStatusZero.AsDisplayedValue();
			if (attributeStatusOne != null) OneValueStatusString = attributeStatusOne.AsDisplayedValue();
			attributePregStatus_ValueChanged (this, attributePregStatus);
		}

		/// <summary>
		/// Each download button sends only its own channel's configuration group: button1 sends
		/// groupBox1 and button2 sends groupBox2.
		/// </summary>
		private void button1_Click(System.Object sender, System.EventArgs e)
		{
			DownloadConfiguration(groupBox1);
		}

		void button2_Click(object sender, EventArgs e)
		{
			DownloadConfiguration(groupBox2);
		}

		private void button3_Click(object sender, EventArgs e)
		{
			CloseDialogBox ();
		}

		/// <summary>
		/// The close button's caption follows the close label attribute.
		/// </summary>
		private void closeLabelAttribute_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeControlText (button3, attribute.AsDisplayedValue());
		}

		/// <summary>
		/// The six group box handlers below copy the displayed value of the changed attribute into
		/// their own group box title.
		/// </summary>
		void groupBox1Text_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeControlText (groupBox1, attribute.AsDisplayedValue());
		}

		void groupBox2Text_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeControlText (groupBox2, attribute.AsDisplayedValue());
		}

		void groupBox3Text_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeControlText (groupBox3, attribute.AsDisplayedValue());
		}

		void groupBox4Text_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeControlText (groupBox4, attribute.AsDisplayedValue());
		}

		void groupBox5Text_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeControlText (groupBox5, attribute.AsDisplayedValue());
		}

		void groupBox6Text_ValueChanged(object sender, IAttribute attribute)
		{
			ChangeControlText (groupBox6, attribute.AsDisplayedValue());
		}
		#endregion
	}
}

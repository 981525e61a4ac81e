/*
 * Runs a basic auto-tune cycle on the drive and is the base class for the comfort and
 * machine-cycle panels. Subclasses pick their tuning mode by overriding vATMODEID_PATH. OnStart
 * reads that mode through valueATMODE and downloads it to the drive's mode parameter, and OnStop
 * downloads CANCEL. During a run, the drive's progress attribute raises ValueChanged, and
 * UpdateValueLabel turns each value into a clamped progress-bar position. Once progress reaches
 * 100, it also triggers one upload of the tuned parameter group. InitializeFromConf resolves the
 * attributes these paths rely on, and Destroy detaches the progress handler.
 */
using System;
using System.Windows.Forms;

using static Linker.Linker;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using GUILibraryInterfaces.LinkerWidgetToPM;

using Servo4CommandServices;
using Servo4utils.Services;
using Servo4GraphicControls.Labels;

namespace Servo4.OpModes.AutoTune
{
	public class AutoTuneEasyPanel : AutoTuneSubPanel
	{
		protected const string PROGRESSBAR_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_34|ATB#Value";
		protected const string HDTUNEIGRAV_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_35|ATB#Value";
		protected const string ATMODE_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P2_32|ATB#Value";
		public const string ATMODEID_PATH = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeManualTuning|CFG#OpModeManualTuningEasy|PRM#ID_ATUNE|ATB#AtModeId";
		/// <summary>
		/// Declared with new, so it hides an inherited member of the same name. OnStart casts a
		/// member to uint and writes that number to the drive, and valueATMODE accepts only numbers
		/// defined here.
		/// </summary>
		public new enum ATMODE : uint
		{
			//Same as in DeviceParameters.mac from PowerTune extension
			//Do not change unless required to
			CANCEL = 0,
			EASYTUNING = 1,
			COMFORTUNING_MinimumSettlingTime_w_Antivibration = 2,
			COMFORTUNING_MinimumPositionTrackingError_w_Antivibration = 3,
			COMFORTUNING_MinimumSettlingTime_wo_Antivibration = 52,
			COMFORTUNING_MinimumPositionTrackingError_wo_Antivibration = 53,
			AUTOADAPTIVETUNING_MinimumSettlingTime_w_Antivibration = 5,
			AUTOADAPTIVETUNING_MinimumPositionTrackingError_w_Antivibration = 6,
			AUTOADAPTIVETUNING_MinimumSettlingTime_wo_Antivibration = 55,
			AUTOADAPTIVETUNING_MinimumPositionTrackingError_wo_Antivibration = 56
		}

		/// <summary>
		/// Each subclass overrides this so that the shared valueATMODE reads the AtModeId from that
		/// subclass's own configuration section.
		/// </summary>
		protected virtual string vATMODEID_PATH { get { return ATMODEID_PATH; } }

		protected BooleanAttribute updateMotorParametersRequiredAttribute;
		protected IAttribute ATModeAttribute;

		protected const string UPDATEMOTORPARAMETERSREQUIRED_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#UpdateMotorParametersRequired";

		/// <summary>
		/// UpdateValueLabel reads this without a null check, which is why InitializeFromConf calls
		/// it only after the lookup succeeded.
		/// </summary>
		UInt32Attribute progressAttribute;

		//--- Access to ATMODE value
		public ATMODE valueATMODE
		{
			// Returns CANCEL when the configuration attribute is missing or holds a number that is
			// not a defined ATMODE member. In that case OnStart writes CANCEL to the drive.
			get
			{
				IAttribute tuningModeAttribute = commandManager.DriveDevicePM.GetAttribute(vATMODEID_PATH);
				if (tuningModeAttribute != null)
					if (Enum.IsDefined(typeof(ATMODE), tuningModeAttribute.AsObject())) return (ATMODE)tuningModeAttribute.AsObject();
				return ATMODE.CANCEL;
			}
		}

		protected bool bUpdateMotorParametersRequired
		{
			// With no backing attribute the flag reads as true and writes are dropped, so every
			// progress event at or above 100 then triggers a parameter upload.
			get
			{
				if (updateMotorParametersRequiredAttribute == null)
					return true;
				else
					return updateMotorParametersRequiredAttribute.AsBoolean();
			}
			set
			{
				if (updateMotorParametersRequiredAttribute != null)
					updateMotorParametersRequiredAttribute.ChangeFrom(this, value);
			}
		}

		public AutoTuneEasyPanel()
		{
			InitializeComponent();
		}

		public override void Destroy()
		{
			// Detaching before the base teardown keeps progress events from reaching a destroyed
			// panel. Clearing the field lets a later InitializeFromConf resolve and subscribe
			// again.
			if (progressAttribute != null) progressAttribute.ValueChanged -= progressAttribute_ValueChanged;
			progressAttribute = null;

			base.Destroy();
		}

		public override void InitializeFromConf(ParametersManager.Valorizations.Configurations.IConfiguration opModeConf, ICommandPanel cmdPanel,
			ICommandManager cmdManager)
		{
			base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);

			progressAttribute = commandManager.DriveDevicePM.GetAttribute(PROGRESSBAR_PATH) as UInt32Attribute;
			if (progressAttribute != null) progressAttribute.ValueChanged += progressAttribute_ValueChanged;

			// Binds each designer label to the device parameter named in its ParameterFullPath. A
			// blank path or an element lookup that returns null leaves that label unbound.
			if (hdTuneLabelControl != null && !string.IsNullOrEmpty(hdTuneLabelControl.ParameterFullPath))
			{
				ParametersManager.Valorizations.Parameters.IParameter parameter = (ParametersManager.Valorizations.Parameters.IParameter)commandManager.DriveDevicePM.GetElement(hdTuneLabelControl.ParameterFullPath);
				if (parameter != null) hdTuneLabelControl.InitializeFromParameter(parameter);
			}

			if (postTuneStatusLabelControl!=null && !string.IsNullOrEmpty(postTuneStatusLabelControl.ParameterFullPath))
			{
				ParametersManager.Valorizations.Parameters.IParameter parameter = (ParametersManager.Valorizations.Parameters.IParameter)commandManager.DriveDevicePM.GetElement(postTuneStatusLabelControl.ParameterFullPath);
				if (parameter != null) postTuneStatusLabelControl.InitializeFromParameter(parameter);
			}

			// The mode and flag attributes are looked up only while still null, so repeated
			// initialization keeps the first instances found. progressAttribute is cleared by
			// Destroy and so is resolved afresh each time.
			if (ATModeAttribute == null)
				ATModeAttribute = commandManager.DriveDevicePM.GetAttribute(ATMODE_PATH);

			if (updateMotorParametersRequiredAttribute == null)
				updateMotorParametersRequiredAttribute = commandManager.SystemExtraDataPM.GetAttribute(UPDATEMOTORPARAMETERSREQUIRED_PATH)
					as BooleanAttribute;

			// Shows the current progress at once instead of waiting for the next change event.
			if (progressAttribute != null) UpdateValueLabel();
		}

		//---------------------------------------------------------------------
		//--- Required functions from AutoTuneSubPanel
		//---------------------------------------------------------------------
		protected override void PreCondition()
		{
			//--- Set HD tuning intensity to value 0 before we start or we get "command not loaded no exist" message
			if (commandManager.Drive.parametersManager.GetAttribute(HDTUNEIGRAV_PATH) is IAttribute hdTuningIntensityAttribute)
			{
				hdTuningIntensityAttribute.ChangeFromString(this, "0");
				commandManager.DownloadParameterSynchronously(hdTuningIntensityAttribute);
			}
		}

		protected override TableLayoutPanel GetPanelLayout()
		{
			// Hands the designer's controlsLayout to the base class through this override.
			return controlsLayout;
		}

		//--- Allow start even if tuning is disabled, because it is what we want to allow
		protected override bool IsStartAllowedWhenDisabled()
		{
			return true;
		}

		protected override void OnStart()
		{
			// The mode is downloaded asynchronously only when ChangeFrom returns true. If the
			// attribute was never resolved, nothing is sent.
			if (ATModeAttribute != null && ATModeAttribute.ChangeFrom(this, (uint)valueATMODE))
				commandManager.DownloadParameterAsynchronously(ATModeAttribute, this);
		}

		protected override bool OnStop()
		{
			// Writes CANCEL the same way, and returns true even when the attribute is missing and
			// nothing is sent.
			if (ATModeAttribute != null && ATModeAttribute.ChangeFrom(this, (uint)ATMODE.CANCEL))
				commandManager.DownloadParameterAsynchronously(ATModeAttribute, this);
			return true;
		}

		/// <summary>
		/// Value is unsigned, so the lower branch matches only 0. Example: a value of 57 sets the
		/// bar to 57 and re-arms the flag. A later 100 or 130 sets the bar to 100, clears the flag
		/// and uploads once. Further events at 100 do nothing more until an in-between value
		/// arrives again.
		/// </summary>
		void UpdateValueLabel()
		{
			// resolve a problem with FS3200
			if (progressAttribute.Value >= 100)
				ChangeValue(progressBar, 100);
			else if (progressAttribute.Value <= 0)
				ChangeValue(progressBar, 0);
			else
			{
				ChangeValue(progressBar, (int)progressAttribute.Value);
				// Motor control parameters must be updated when
				// 99% has been reached, means only one time
				bUpdateMotorParametersRequired = true;
			}

			// The flag is cleared before the refresh, so the upload happens once per climb to 100
			// when the flag attribute exists.
			if (progressAttribute.Value >= 100 && bUpdateMotorParametersRequired)
			{
				bUpdateMotorParametersRequired = false;
				RefreshMotorControlParameters();
			}
		}

		//---------------------------------------------------------------------
		//--- Interface ValueChanged
		//---------------------------------------------------------------------
		void autoTuneLabelAttribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			UpdateValueLabel();
		}

		//---------------------------------------------------------------------
		//--- required functions
		//---------------------------------------------------------------------
		void RefreshMotorControlParameters()
		{
			// Starts the drive's UploadParameterSet service on the tuned parameter group. Its only
			// caller is UpdateValueLabel, once progress reaches 100.
			ServiceStarter.Start(commandManager.Drive, "UploadParameterSet", "MDL#DeviceParameters|GRP#ModbusSL_TunedParameters");
		}

		void progressAttribute_ValueChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
		{
			UpdateValueLabel();
		}

		public override void NotifyDownloadFinished(ParametersManager.Valorizations.Attributes.IAttribute localAttribute, bool downloadSuccessful)
		{
			
		}

		//--- Generic Panel methods
		protected override void Dispose(bool disposing)
		{
			// Disposes this class's own designer container before the base class disposes its own.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		void InitializeComponent()
		{
			this.controlsLayout = new System.Windows.Forms.TableLayoutPanel();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.zeroPercentLabel = new System.Windows.Forms.Label();
			this.tuningStatusLabel = new System.Windows.Forms.Label();
			this.hdTuneLabelControl = new Servo4GraphicControls.Labels.LabelControl();
			this.centPercentLabel = new System.Windows.Forms.Label();
			this.postTuneStatusLabelControl = new Servo4GraphicControls.Labels.LabelControl();
			this.controlsLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// controlsLayout
			// 
			this.controlsLayout.ColumnCount = 4;
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 130F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.controlsLayout.Controls.Add(this.progressBar, 1, 2);
			this.controlsLayout.Controls.Add(this.zeroPercentLabel, 1, 3);
			this.controlsLayout.Controls.Add(this.tuningStatusLabel, 0, 0);
			this.controlsLayout.Controls.Add(this.hdTuneLabelControl, 0, 1);
			this.controlsLayout.Controls.Add(this.centPercentLabel, 3, 3);
			this.controlsLayout.Controls.Add(this.postTuneStatusLabelControl, 1, 0);
			this.controlsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlsLayout.Location = new System.Drawing.Point(0, 0);
			this.controlsLayout.Name = "controlsLayout";
			this.controlsLayout.RowCount = 4;
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 65F));
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 35F));
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.controlsLayout.Size = new System.Drawing.Size(355, 119);
			this.controlsLayout.TabIndex = 0;
			// 
			// progressBar
			// 
			this.progressBar.Anchor = System.Windows.Forms.AnchorStyles.Left|System.Windows.Forms.AnchorStyles.Right;
			this.progressBar.BackColor = System.Drawing.Color.Silver;
			this.controlsLayout.SetColumnSpan(this.progressBar, 3);
			this.progressBar.ForeColor = System.Drawing.Color.FromArgb(134, 134, 134);
			this.progressBar.Location = new System.Drawing.Point(140, 87);
			this.progressBar.Margin = new System.Windows.Forms.Padding(10, 2, 10, 2);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(205, 12);
			this.progressBar.TabIndex = 0;
			// 
			// zeroPercentLabel
			// 
			this.zeroPercentLabel.AutoSize = true;
			this.zeroPercentLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this.zeroPercentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.zeroPercentLabel.Location = new System.Drawing.Point(133, 103);
			this.zeroPercentLabel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.zeroPercentLabel.Name = "zeroPercentLabel";
			this.zeroPercentLabel.Size = new System.Drawing.Size(27, 13);
			this.zeroPercentLabel.TabIndex = 1;
			this.zeroPercentLabel.Text = "0 %";
			// 
			// tuningStatusLabel
			// 
			this.tuningStatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.tuningStatusLabel.AutoSize = true;
			this.tuningStatusLabel.Location = new System.Drawing.Point(92, 40);
			this.tuningStatusLabel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.tuningStatusLabel.Name = "tuningStatusLabel";
			this.tuningStatusLabel.Size = new System.Drawing.Size(35, 13);
			this.tuningStatusLabel.TabIndex = 3;
			this.tuningStatusLabel.Tag = "ATB#Label0";
			this.tuningStatusLabel.Text = "label0";
			// 
			// hdTuneLabelControl
			// 
			this.hdTuneLabelControl.AttributeId = "DisplayedValue";
			this.hdTuneLabelControl.AutoSize = true;
			this.hdTuneLabelControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.hdTuneLabelControl.Location = new System.Drawing.Point(3, 57);
			this.hdTuneLabelControl.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.hdTuneLabelControl.Name = "hdTuneLabelControl";
			this.hdTuneLabelControl.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_28";
			this.controlsLayout.SetRowSpan(this.hdTuneLabelControl, 3);
			this.hdTuneLabelControl.Size = new System.Drawing.Size(124, 60);
			this.hdTuneLabelControl.TabIndex = 4;
			this.hdTuneLabelControl.Tag = "";
			this.hdTuneLabelControl.Text = "P9-28 value";
			this.hdTuneLabelControl.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.hdTuneLabelControl.TextPosition = System.Windows.Forms.AnchorStyles.None;
			// 
			// centPercentLabel
			// 
			this.centPercentLabel.AutoSize = true;
			this.centPercentLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.centPercentLabel.Location = new System.Drawing.Point(311, 103);
			this.centPercentLabel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.centPercentLabel.Name = "centPercentLabel";
			this.centPercentLabel.Size = new System.Drawing.Size(41, 13);
			this.centPercentLabel.TabIndex = 2;
			this.centPercentLabel.Text = "100 %";
			// 
			// postTuneStatusLabelControl
			// 
			this.postTuneStatusLabelControl.AttributeId = "DisplayedValue";
			this.postTuneStatusLabelControl.AutoSize = true;
			this.controlsLayout.SetColumnSpan(this.postTuneStatusLabelControl, 3);
			this.postTuneStatusLabelControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.postTuneStatusLabelControl.Location = new System.Drawing.Point(133, 2);
			this.postTuneStatusLabelControl.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
			this.postTuneStatusLabelControl.Name = "postTuneStatusLabelControl";
			this.postTuneStatusLabelControl.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_30";
			this.controlsLayout.SetRowSpan(this.postTuneStatusLabelControl, 2);
			this.postTuneStatusLabelControl.Size = new System.Drawing.Size(219, 81);
			this.postTuneStatusLabelControl.TabIndex = 4;
			this.postTuneStatusLabelControl.Tag = "";
			this.postTuneStatusLabelControl.Text = "P9-30 value";
			this.postTuneStatusLabelControl.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			this.postTuneStatusLabelControl.TextPosition = System.Windows.Forms.AnchorStyles.None;
			// 
			// AutoTuneEasyPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.controlsLayout);
			this.Name = "AutoTuneEasyPanel";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Null;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Null;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Null;
			this.Size = new System.Drawing.Size(355, 119);
			this.controlsLayout.ResumeLayout(false);
			this.controlsLayout.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel controlsLayout;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Label zeroPercentLabel;
		private System.Windows.Forms.Label centPercentLabel;
		private System.Windows.Forms.Label tuningStatusLabel;
		private Servo4GraphicControls.Labels.LabelControl hdTuneLabelControl;
		private Servo4GraphicControls.Labels.LabelControl postTuneStatusLabelControl;
	}
}

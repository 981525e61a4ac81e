/*
 * Hosts whichever auto-tune sub-panel matches the selected tuning type. Setting the AUTOTUNETYPE
 * property unloads the current sub-panel. It then loads the one named by the matching
 * sub-configuration's PanelId into the single layout cell, initialized with that
 * sub-configuration. On initialization it marks a panel named AutoTuneTabPanel as active and
 * activates the drive's AutoTune tab. Destroy clears that mark and destroys the loaded sub-panel.
 */
using System;
using RENLAVO.SysDev.Architecture;
using System.Collections.Generic;
using System.Windows.Forms;

using static Linker.Linker;
using Servo4.CommandPanel;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.LinkerWidgetToPM;

using Servo4CommandServices;

namespace Servo4.OpModes
{
	public class AutoTunePanel : OpModePanel
	{
		private const string PROPERTY_LOAD_ON_USER_ACTION = "LOAD_ON_USER_ACTION";
		public const string PROPERTY_AUTOTUNETYPE = "AUTOTUNETYPE";

		GUILibraryInterfaces.BaseClassContainer.IPanelContainer autotuneTabPanel;

		/// <summary>
		/// The one sub-panel currently placed in controlsLayout. It is null when none is loaded,
		/// including after a lookup that found nothing.
		/// </summary>
		private OpModePanel currentSubPanel = null;

		public AutoTunePanel()
		{
			InitializeComponent();
		}

		public override void Destroy()
		{
			if (autotuneTabPanel != null)
				autotuneTabPanel.SetPropertyValue("AUTOTUNE_OPMODE_ACTIVE", false);

			UnloadCurrentSubPanel();

			base.Destroy();
		}

		public override void InitializeFromConf(ParametersManager.Valorizations.Configurations.IConfiguration opModeConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
		{
			base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);

			autotuneTabPanel = GetPanel("AutoTuneTabPanel");
			if (autotuneTabPanel != null)
				autotuneTabPanel.SetPropertyValue("AUTOTUNE_OPMODE_ACTIVE", true);

			SelectTuningTab();
		}

		void SelectTuningTab()
		{
			kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.ActivateTab", "DEV#Drive", "AutoTune");
		}

		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			base.SetPropertyValue(propertyName, propertyValue);

			if (propertyName == PROPERTY_AUTOTUNETYPE)
			{
				// The value is converted with the invariant culture. The old sub-panel is removed
				// even when no panel exists for the new type, which leaves the layout empty.
				string newPanelId = Convert.ToString(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
					ChangeSubPanel(newPanelId);
			}
		}

		protected override TableLayoutPanel GetPanelLayout()
		{
			return controlsLayout;
		}

		void ChangeSubPanel(string newPanelId)
		{
			UnloadCurrentSubPanel();
			LoadSubPanel(newPanelId);
		}

		//--- Load the subpanel based on the AutoTune type selection
		void LoadSubPanel(string autoTunetype)
		{
			// When called from another thread, the method re-runs itself through Invoke, so the
			// layout is changed only on the control's own thread.
			if (InvokeRequired)
			{
				this.Invoke(new Action<string>(LoadSubPanel), autoTunetype);
				return;
			}

			// The tuning type becomes a sub-configuration name. For example, Comfort gives
			// OpModeManualTuningComfort, the same section whose AtModeId the comfort panel reads.
			string selectedPanelName = "OpModeManualTuning" + autoTunetype;
			if (this.opModeConfiguration == null) return;

			ParametersManager.Valorizations.Configurations.IConfiguration subOpModeConf = this.opModeConfiguration.GetSubConfiguration(selectedPanelName);

			if (subOpModeConf != null)
			{
				ParametersManager.Valorizations.Attributes.IExtendedAttribute panelIdAttribute = subOpModeConf.GetAttribute("PanelId");

				if (panelIdAttribute != null)
				{
					string newPanelId = panelIdAttribute.AsString();
					OpModePanel loadSubPanel = GetPanel(newPanelId) as OpModePanel;

					if (loadSubPanel != null)
					{
						// The sub-panel is initialized with its own sub-configuration before it is
						// placed at cell (0,0) and docked to fill it.
						loadSubPanel.InitializeFromConf(subOpModeConf, commandPanel, commandManager);
						controlsLayout.Controls.Add(loadSubPanel, 0, 0);
						loadSubPanel.Dock = DockStyle.Fill;
						currentSubPanel = loadSubPanel;
					}
				}
			}
		}

		void UnloadCurrentSubPanel()
		{
			if (InvokeRequired)
			{
				Invoke(new Action(UnloadCurrentSubPanel));
				return;
			}
			if (currentSubPanel != null)
			{
				// The sub-panel is destroyed first, which for the auto-tune panels detaches their
				// progress handler. It is then removed from the layout and forgotten.
				currentSubPanel.Destroy();
				controlsLayout.Controls.Remove(currentSubPanel);
				currentSubPanel = null;
			}
		}

		//--- Generic Panel methods
		protected override void Dispose(bool disposing)
		{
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
			this.SuspendLayout();
			// 
			// controlsLayout
			// 
			this.controlsLayout.ColumnCount = 1;
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.controlsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.controlsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.controlsLayout.Location = new System.Drawing.Point(0, 0);
			this.controlsLayout.Margin = new System.Windows.Forms.Padding(0);
			this.controlsLayout.Name = "controlsLayout";
			this.controlsLayout.RowCount = 1;
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.controlsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.controlsLayout.Size = new System.Drawing.Size(371, 317);
			this.controlsLayout.TabIndex = 0;
			// 
			// AutoTunePanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.controlsLayout);
			this.Name = "AutoTunePanel";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Null;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Null;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Null;
			this.ResumeLayout(false);
		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel controlsLayout;
	}
}

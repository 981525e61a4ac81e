/*
 * Popup that hosts one global-gain autotune tab panel filling its whole area, and passes the
 * kernel, configuration and teardown calls on to that panel.
 */
using Servo4.TabPanel;
using ParametersManager.Valorizations.Configurations;
namespace Servo4.Popups
{
    public class AutotuneGlobalGainAdjPopup : Servo4.Popups.AutoTuneGenericPopup
    {
        private System.ComponentModel.IContainer components = null;
        private Servo4.TabPanel.AutoTuneTabPanelGlobalGainAdj autoTuneTabPanelGlobalGainAdj1;

        public AutotuneGlobalGainAdjPopup()
        {
            InitializeComponent();
        }

        public override void InitializeFromConf(IConfiguration zoneConf, Servo4.ICommandPanel cmdPanel, Servo4CommandServices.ICommandManager cmdManager)
        {
            // The panel gets the kernel before its own configuration step runs.
            autoTuneTabPanelGlobalGainAdj1.SetKernel(kernel);
            autoTuneTabPanelGlobalGainAdj1.InitializeFromConf(zoneConf, cmdPanel, cmdManager);
        }

        public override void Destroy()
        {
            autoTuneTabPanelGlobalGainAdj1.Destroy();
        }


        protected override void Dispose(bool disposing)
        {
            // The container is released only on an explicit dispose, but the base cleanup runs in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }




        /// <summary>
        /// Child index 0 puts the panel at the front of the z-order.
        /// </summary>
        private void InitializeComponent()
        {
            this.autoTuneTabPanelGlobalGainAdj1 = new Servo4.TabPanel.AutoTuneTabPanelGlobalGainAdj();
            this.SuspendLayout();
            // 
            // autoTuneTabPanelGlobalGainAdj1
            // 
            this.autoTuneTabPanelGlobalGainAdj1.CanBeClosed = true;
            this.autoTuneTabPanelGlobalGainAdj1.DisplayWarningBeforeClosing = false;
            this.autoTuneTabPanelGlobalGainAdj1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.autoTuneTabPanelGlobalGainAdj1.Location = new System.Drawing.Point(0, 0);
            this.autoTuneTabPanelGlobalGainAdj1.Name = "autoTuneTabPanelGlobalGainAdj1";
            this.autoTuneTabPanelGlobalGainAdj1.PanelContainerOwner = null;
            this.autoTuneTabPanelGlobalGainAdj1.PropertyObjectType = null;
            this.autoTuneTabPanelGlobalGainAdj1.PSBackColor.AttributeName = "";
            this.autoTuneTabPanelGlobalGainAdj1.PSBackColor.AttributeType = "";
            this.autoTuneTabPanelGlobalGainAdj1.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.autoTuneTabPanelGlobalGainAdj1.PSVisible.AttributeName = "";
            this.autoTuneTabPanelGlobalGainAdj1.PSVisible.AttributeType = "";
            this.autoTuneTabPanelGlobalGainAdj1.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.autoTuneTabPanelGlobalGainAdj1.PSWidgetIdentifer.AttributeName = "";
            this.autoTuneTabPanelGlobalGainAdj1.PSWidgetIdentifer.AttributeType = "";
            this.autoTuneTabPanelGlobalGainAdj1.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.autoTuneTabPanelGlobalGainAdj1.Size = new System.Drawing.Size(772, 487);
            this.autoTuneTabPanelGlobalGainAdj1.TabIndex = 1;
            // 
            // AutotuneGlobalGainAdjPopup
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.autoTuneTabPanelGlobalGainAdj1);
            this.Name = "AutotuneGlobalGainAdjPopup";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.Size = new System.Drawing.Size(772, 487);
            this.Controls.SetChildIndex(this.autoTuneTabPanelGlobalGainAdj1, 0);
            this.ResumeLayout(false);

        }
    }
}

namespace Operate.HMI
{
    partial class OperatePanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(OperatePanel));
            this.splitContainerOperate = new System.Windows.Forms.SplitContainer();
            this.splitContainerOperateMonitoringIO = new System.Windows.Forms.SplitContainer();
            this.grpMonitoring = new System.Windows.Forms.GroupBox();
            this.pnlMonitoring = new System.Windows.Forms.Panel();
            this.flowLayoutPanelMonitoring = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlAddMonitoringParameter = new System.Windows.Forms.Panel();
            this.lblMonitoringStatus = new System.Windows.Forms.Label();
            this.btnAddMonitoringParameter = new System.Windows.Forms.Button();
            this.grpIO = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanelIO = new System.Windows.Forms.FlowLayoutPanel();
            this.grpSettings = new System.Windows.Forms.GroupBox();
            this.pnlSettings = new System.Windows.Forms.Panel();
            this.flowLayoutPanelSettings = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlAddSettingParameter = new System.Windows.Forms.Panel();
            this.lblSettingsStatus = new System.Windows.Forms.Label();
            this.btnAddSettingParameter = new System.Windows.Forms.Button();
            this.splitContainerOperate.Panel1.SuspendLayout();
            this.splitContainerOperate.Panel2.SuspendLayout();
            this.splitContainerOperate.SuspendLayout();
            this.splitContainerOperateMonitoringIO.Panel1.SuspendLayout();
            this.splitContainerOperateMonitoringIO.Panel2.SuspendLayout();
            this.splitContainerOperateMonitoringIO.SuspendLayout();
            this.grpMonitoring.SuspendLayout();
            this.pnlMonitoring.SuspendLayout();
            this.pnlAddMonitoringParameter.SuspendLayout();
            this.grpIO.SuspendLayout();
            this.grpSettings.SuspendLayout();
            this.pnlSettings.SuspendLayout();
            this.pnlAddSettingParameter.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerOperate
            // 
            resources.ApplyResources(this.splitContainerOperate, "splitContainerOperate");
            this.splitContainerOperate.Name = "splitContainerOperate";
            // 
            // splitContainerOperate.Panel1
            // 
            this.splitContainerOperate.Panel1.Controls.Add(this.splitContainerOperateMonitoringIO);
            // 
            // splitContainerOperate.Panel2
            // 
            this.splitContainerOperate.Panel2.Controls.Add(this.grpSettings);
            // 
            // splitContainerOperateMonitoringIO
            // 
            resources.ApplyResources(this.splitContainerOperateMonitoringIO, "splitContainerOperateMonitoringIO");
            this.splitContainerOperateMonitoringIO.Name = "splitContainerOperateMonitoringIO";
            // 
            // splitContainerOperateMonitoringIO.Panel1
            // 
            this.splitContainerOperateMonitoringIO.Panel1.Controls.Add(this.grpMonitoring);
            // 
            // splitContainerOperateMonitoringIO.Panel2
            // 
            this.splitContainerOperateMonitoringIO.Panel2.Controls.Add(this.grpIO);
            // 
            // grpMonitoring
            // 
            this.grpMonitoring.Controls.Add(this.pnlMonitoring);
            this.grpMonitoring.Controls.Add(this.pnlAddMonitoringParameter);
            resources.ApplyResources(this.grpMonitoring, "grpMonitoring");
            this.grpMonitoring.Name = "grpMonitoring";
            this.grpMonitoring.TabStop = false;
            // 
            // pnlMonitoring
            // 
            this.pnlMonitoring.Controls.Add(this.flowLayoutPanelMonitoring);
            resources.ApplyResources(this.pnlMonitoring, "pnlMonitoring");
            this.pnlMonitoring.Name = "pnlMonitoring";
            // 
            // flowLayoutPanelMonitoring
            // 
            resources.ApplyResources(this.flowLayoutPanelMonitoring, "flowLayoutPanelMonitoring");
            this.flowLayoutPanelMonitoring.Name = "flowLayoutPanelMonitoring";
            // 
            // pnlAddMonitoringParameter
            // 
            this.pnlAddMonitoringParameter.Controls.Add(this.lblMonitoringStatus);
            this.pnlAddMonitoringParameter.Controls.Add(this.btnAddMonitoringParameter);
            resources.ApplyResources(this.pnlAddMonitoringParameter, "pnlAddMonitoringParameter");
            this.pnlAddMonitoringParameter.Name = "pnlAddMonitoringParameter";
            // 
            // lblMonitoringStatus
            // 
            resources.ApplyResources(this.lblMonitoringStatus, "lblMonitoringStatus");
            this.lblMonitoringStatus.Name = "lblMonitoringStatus";
            // 
            // btnAddMonitoringParameter
            // 
            this.btnAddMonitoringParameter.BackgroundImage = global::Operate.HMI.Properties.Resources.add;
            resources.ApplyResources(this.btnAddMonitoringParameter, "btnAddMonitoringParameter");
            this.btnAddMonitoringParameter.Name = "btnAddMonitoringParameter";
            this.btnAddMonitoringParameter.UseVisualStyleBackColor = true;
            this.btnAddMonitoringParameter.Click += new System.EventHandler(this.OnAddMonitoringControlClick);
            // 
            // grpIO
            // 
            this.grpIO.Controls.Add(this.flowLayoutPanelIO);
            resources.ApplyResources(this.grpIO, "grpIO");
            this.grpIO.Name = "grpIO";
            this.grpIO.TabStop = false;
            // 
            // flowLayoutPanelIO
            // 
            resources.ApplyResources(this.flowLayoutPanelIO, "flowLayoutPanelIO");
            this.flowLayoutPanelIO.Name = "flowLayoutPanelIO";
            // 
            // grpSettings
            // 
            this.grpSettings.Controls.Add(this.pnlSettings);
            this.grpSettings.Controls.Add(this.pnlAddSettingParameter);
            resources.ApplyResources(this.grpSettings, "grpSettings");
            this.grpSettings.Name = "grpSettings";
            this.grpSettings.TabStop = false;
            // 
            // pnlSettings
            // 
            this.pnlSettings.Controls.Add(this.flowLayoutPanelSettings);
            resources.ApplyResources(this.pnlSettings, "pnlSettings");
            this.pnlSettings.Name = "pnlSettings";
            // 
            // flowLayoutPanelSettings
            // 
            resources.ApplyResources(this.flowLayoutPanelSettings, "flowLayoutPanelSettings");
            this.flowLayoutPanelSettings.Name = "flowLayoutPanelSettings";
            // 
            // pnlAddSettingParameter
            // 
            this.pnlAddSettingParameter.Controls.Add(this.lblSettingsStatus);
            this.pnlAddSettingParameter.Controls.Add(this.btnAddSettingParameter);
            resources.ApplyResources(this.pnlAddSettingParameter, "pnlAddSettingParameter");
            this.pnlAddSettingParameter.Name = "pnlAddSettingParameter";
            // 
            // lblSettingsStatus
            // 
            resources.ApplyResources(this.lblSettingsStatus, "lblSettingsStatus");
            this.lblSettingsStatus.Name = "lblSettingsStatus";
            // 
            // btnAddSettingParameter
            // 
            this.btnAddSettingParameter.BackgroundImage = global::Operate.HMI.Properties.Resources.add;
            resources.ApplyResources(this.btnAddSettingParameter, "btnAddSettingParameter");
            this.btnAddSettingParameter.Name = "btnAddSettingParameter";
            this.btnAddSettingParameter.UseVisualStyleBackColor = true;
            this.btnAddSettingParameter.Click += new System.EventHandler(this.OnAddSettingControlClick);
            // 
            // OperatePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainerOperate);
            this.Name = "OperatePanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NONE;
            this.splitContainerOperate.Panel1.ResumeLayout(false);
            this.splitContainerOperate.Panel2.ResumeLayout(false);
            this.splitContainerOperate.ResumeLayout(false);
            this.splitContainerOperateMonitoringIO.Panel1.ResumeLayout(false);
            this.splitContainerOperateMonitoringIO.Panel2.ResumeLayout(false);
            this.splitContainerOperateMonitoringIO.ResumeLayout(false);
            this.grpMonitoring.ResumeLayout(false);
            this.pnlMonitoring.ResumeLayout(false);
            this.pnlMonitoring.PerformLayout();
            this.pnlAddMonitoringParameter.ResumeLayout(false);
            this.pnlAddMonitoringParameter.PerformLayout();
            this.grpIO.ResumeLayout(false);
            this.grpSettings.ResumeLayout(false);
            this.pnlSettings.ResumeLayout(false);
            this.pnlAddSettingParameter.ResumeLayout(false);
            this.pnlAddSettingParameter.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.SplitContainer splitContainerOperate;
        private System.Windows.Forms.SplitContainer splitContainerOperateMonitoringIO;
        private System.Windows.Forms.GroupBox grpMonitoring;
        private System.Windows.Forms.Panel pnlAddMonitoringParameter;
        internal System.Windows.Forms.Button btnAddMonitoringParameter;
        internal System.Windows.Forms.FlowLayoutPanel flowLayoutPanelMonitoring;
        private System.Windows.Forms.GroupBox grpIO;
        internal System.Windows.Forms.FlowLayoutPanel flowLayoutPanelIO;
        private System.Windows.Forms.GroupBox grpSettings;
        private System.Windows.Forms.Panel pnlAddSettingParameter;
        internal System.Windows.Forms.Button btnAddSettingParameter;
        internal System.Windows.Forms.FlowLayoutPanel flowLayoutPanelSettings;
        private System.Windows.Forms.Panel pnlMonitoring;
        private System.Windows.Forms.Panel pnlSettings;
        private System.Windows.Forms.Label lblMonitoringStatus;
        private System.Windows.Forms.Label lblSettingsStatus;
    }
}

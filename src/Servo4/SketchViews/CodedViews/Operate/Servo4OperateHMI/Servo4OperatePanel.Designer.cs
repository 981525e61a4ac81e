namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMI
{
    partial class Servo4OperatePanel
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
            var componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(Servo4OperatePanel));
            this.splitContainerOperate = new System.Windows.Forms.SplitContainer();
            this.splitContainerOperateMonitoringIO = new System.Windows.Forms.SplitContainer();
            this.grpMonitoring = new System.Windows.Forms.GroupBox();
            this.pnlMonitoring = new System.Windows.Forms.Panel();
            this.flowLayoutPanelMonitoring = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlAddMonitoringParameter = new System.Windows.Forms.Panel();
            this.btnAddMonitoringParameter = new System.Windows.Forms.Button();
            this.grpIO = new System.Windows.Forms.GroupBox();
            this.pnlIO = new System.Windows.Forms.Panel();
            this.flowLayoutPanelIO = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlAddIOParameter = new System.Windows.Forms.Panel();
            this.btnAddIOParameter = new System.Windows.Forms.Button();
            this.splitContainerOperateSettings = new System.Windows.Forms.SplitContainer();
            this.grpSettings = new System.Windows.Forms.GroupBox();
            this.pnlSettings = new System.Windows.Forms.Panel();
            this.flowLayoutPanelSettings = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlAddSettingParameter = new System.Windows.Forms.Panel();
            this.btnAddSettingParameter = new System.Windows.Forms.Button();
            this.grpDirectAcess = new System.Windows.Forms.GroupBox();
            this.pnlDirectAccess = new System.Windows.Forms.Panel();
            this.flowLayoutPanelDirectAccess = new System.Windows.Forms.FlowLayoutPanel();
            this.pnlDirectAccessFunction = new System.Windows.Forms.Panel();
            this.grpDirectAccessInner = new System.Windows.Forms.GroupBox();
            this.pnlDirectAccessInner = new System.Windows.Forms.Panel();
            this.lblSearchStatus = new System.Windows.Forms.Label();
            this.lblHexValue = new System.Windows.Forms.Label();
            this.lblRawValue = new System.Windows.Forms.Label();
            this.txtHexValue = new System.Windows.Forms.TextBox();
            this.txtRawValue = new System.Windows.Forms.TextBox();
            this.lblModbusAddress = new System.Windows.Forms.Label();
            this.txtModbusAddress = new System.Windows.Forms.TextBox();
            this.btnMonitor = new System.Windows.Forms.Button();
            this.btnWrite = new System.Windows.Forms.Button();
            this.btnRead = new System.Windows.Forms.Button();
            this.MyNameSpace = new System.Windows.Forms.Label();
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
            this.pnlIO.SuspendLayout();
            this.pnlAddIOParameter.SuspendLayout();
            this.splitContainerOperateSettings.Panel1.SuspendLayout();
            this.splitContainerOperateSettings.Panel2.SuspendLayout();
            this.splitContainerOperateSettings.SuspendLayout();
            this.grpSettings.SuspendLayout();
            this.pnlSettings.SuspendLayout();
            this.pnlAddSettingParameter.SuspendLayout();
            this.grpDirectAcess.SuspendLayout();
            this.pnlDirectAccess.SuspendLayout();
            this.pnlDirectAccessFunction.SuspendLayout();
            this.grpDirectAccessInner.SuspendLayout();
            this.pnlDirectAccessInner.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainerOperate
            // 
            componentResourceManager.ApplyResources(this.splitContainerOperate, "splitContainerOperate");
            this.splitContainerOperate.Name = "splitContainerOperate";
            // 
            // splitContainerOperate.Panel1
            // 
            this.splitContainerOperate.Panel1.Controls.Add(this.splitContainerOperateMonitoringIO);
            // 
            // splitContainerOperate.Panel2
            // 
            this.splitContainerOperate.Panel2.Controls.Add(this.splitContainerOperateSettings);
            // 
            // splitContainerOperateMonitoringIO
            // 
            componentResourceManager.ApplyResources(this.splitContainerOperateMonitoringIO, "splitContainerOperateMonitoringIO");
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
            componentResourceManager.ApplyResources(this.grpMonitoring, "grpMonitoring");
            this.grpMonitoring.Name = "grpMonitoring";
            this.grpMonitoring.TabStop = false;
            // 
            // pnlMonitoring
            // 
            componentResourceManager.ApplyResources(this.pnlMonitoring, "pnlMonitoring");
            this.pnlMonitoring.Controls.Add(this.flowLayoutPanelMonitoring);
            this.pnlMonitoring.Name = "pnlMonitoring";
            // 
            // flowLayoutPanelMonitoring
            // 
            componentResourceManager.ApplyResources(this.flowLayoutPanelMonitoring, "flowLayoutPanelMonitoring");
            this.flowLayoutPanelMonitoring.Name = "flowLayoutPanelMonitoring";
            // 
            // pnlAddMonitoringParameter
            // 
            this.pnlAddMonitoringParameter.Controls.Add(this.btnAddMonitoringParameter);
            componentResourceManager.ApplyResources(this.pnlAddMonitoringParameter, "pnlAddMonitoringParameter");
            this.pnlAddMonitoringParameter.Name = "pnlAddMonitoringParameter";
            // 
            // btnAddMonitoringParameter
            // 
            componentResourceManager.ApplyResources(this.btnAddMonitoringParameter, "btnAddMonitoringParameter");
            this.btnAddMonitoringParameter.Name = "btnAddMonitoringParameter";
            this.btnAddMonitoringParameter.UseVisualStyleBackColor = true;
            this.btnAddMonitoringParameter.Click += new System.EventHandler(this.MonitoringAddButtonClick);
            // 
            // grpIO
            // 
            this.grpIO.Controls.Add(this.pnlIO);
            this.grpIO.Controls.Add(this.pnlAddIOParameter);
            componentResourceManager.ApplyResources(this.grpIO, "grpIO");
            this.grpIO.Name = "grpIO";
            this.grpIO.TabStop = false;
            // 
            // pnlIO
            // 
            componentResourceManager.ApplyResources(this.pnlIO, "pnlIO");
            this.pnlIO.Controls.Add(this.MyNameSpace);
            this.pnlIO.Controls.Add(this.flowLayoutPanelIO);
            this.pnlIO.Name = "pnlIO";
            // 
            // flowLayoutPanelIO
            // 
            componentResourceManager.ApplyResources(this.flowLayoutPanelIO, "flowLayoutPanelIO");
            this.flowLayoutPanelIO.Name = "flowLayoutPanelIO";
            // 
            // pnlAddIOParameter
            // 
            this.pnlAddIOParameter.Controls.Add(this.btnAddIOParameter);

            componentResourceManager.ApplyResources(this.pnlAddIOParameter, "pnlAddIOParameter");
            this.pnlAddIOParameter.Name = "pnlAddIOParameter";
            // 
            // btnAddIOParameter
            // 
            this.btnAddIOParameter.BackgroundImage = global::Servo4.SketchViews.Properties.Resources.add;
            componentResourceManager.ApplyResources(this.btnAddIOParameter, "btnAddIOParameter");
            this.btnAddIOParameter.Name = "btnAddIOParameter";
            this.btnAddIOParameter.UseVisualStyleBackColor = true;
            this.btnAddIOParameter.Click += new System.EventHandler(this.IoAddButtonClick);
            // 
            // splitContainerOperateSettings
            // 
            componentResourceManager.ApplyResources(this.splitContainerOperateSettings, "splitContainerOperateSettings");
            this.splitContainerOperateSettings.Name = "splitContainerOperateSettings";
            // 
            // splitContainerOperateSettings.Panel1
            // 
            this.splitContainerOperateSettings.Panel1.Controls.Add(this.grpSettings);
            // 
            // splitContainerOperateSettings.Panel2
            // 
            this.splitContainerOperateSettings.Panel2.Controls.Add(this.grpDirectAcess);
            // 
            // grpSettings
            // 
            this.grpSettings.Controls.Add(this.pnlSettings);
            this.grpSettings.Controls.Add(this.pnlAddSettingParameter);
            componentResourceManager.ApplyResources(this.grpSettings, "grpSettings");
            this.grpSettings.Name = "grpSettings";
            this.grpSettings.TabStop = false;
            // 
            // pnlSettings
            // 
            componentResourceManager.ApplyResources(this.pnlSettings, "pnlSettings");
            this.pnlSettings.Controls.Add(this.flowLayoutPanelSettings);
            this.pnlSettings.Name = "pnlSettings";
            // 
            // flowLayoutPanelSettings
            // 
            componentResourceManager.ApplyResources(this.flowLayoutPanelSettings, "flowLayoutPanelSettings");
            this.flowLayoutPanelSettings.Name = "flowLayoutPanelSettings";
            // 
            //pnlAddSettingParameter
            // 
            this.pnlAddSettingParameter.Controls.Add(this.btnAddSettingParameter);
            componentResourceManager.ApplyResources(this.pnlAddSettingParameter, "pnlAddSettingParameter");
            this.pnlAddSettingParameter.Name = "pnlAddSettingParameter";
            // 
            // btnAddSettingParameter
            // 
            componentResourceManager.ApplyResources(this.btnAddSettingParameter, "btnAddSettingParameter");
            this.btnAddSettingParameter.Name = "btnAddSettingParameter";
            this.btnAddSettingParameter.UseVisualStyleBackColor = true;
            this.btnAddSettingParameter.Click += new System.EventHandler(this.SettingAddButtonClick);
            // 
            // grpDirectAcess
            // 
            this.grpDirectAcess.Controls.Add(this.pnlDirectAccess);
            this.grpDirectAcess.Controls.Add(this.pnlDirectAccessFunction);
            componentResourceManager.ApplyResources(this.grpDirectAcess, "grpDirectAcess");
            this.grpDirectAcess.Name = "grpDirectAcess";
            this.grpDirectAcess.TabStop = false;
            // 
            // pnlDirectAccess
            // 
            componentResourceManager.ApplyResources(this.pnlDirectAccess, "pnlDirectAccess");
            this.pnlDirectAccess.Controls.Add(this.flowLayoutPanelDirectAccess);
            this.pnlDirectAccess.Name = "pnlDirectAccess";
            // 
            // flowLayoutPanelDirectAccess
            // 
            componentResourceManager.ApplyResources(this.flowLayoutPanelDirectAccess, "flowLayoutPanelDirectAccess");
            this.flowLayoutPanelDirectAccess.Name = "flowLayoutPanelDirectAccess";
            // 
            // pnlDirectAccessFunction
            // 
            this.pnlDirectAccessFunction.AllowDrop = true;
            this.pnlDirectAccessFunction.Controls.Add(this.grpDirectAccessInner);
            componentResourceManager.ApplyResources(this.pnlDirectAccessFunction, "pnlDirectAccessFunction");
            this.pnlDirectAccessFunction.Name = "pnlDirectAccessFunction";
            // 
            // grpDirectAccessInner
            // 
            this.grpDirectAccessInner.Controls.Add(this.pnlDirectAccessInner);
            this.grpDirectAccessInner.Controls.Add(this.btnMonitor);
            this.grpDirectAccessInner.Controls.Add(this.btnWrite);
            this.grpDirectAccessInner.Controls.Add(this.btnRead);
            componentResourceManager.ApplyResources(this.grpDirectAccessInner, "grpDirectAccessInner");
            this.grpDirectAccessInner.Name = "grpDirectAccessInner";
            this.grpDirectAccessInner.TabStop = false;
            // 
            // pnlDirectAccessInner
            // 
            this.pnlDirectAccessInner.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.pnlDirectAccessInner.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlDirectAccessInner.Controls.Add(this.lblSearchStatus);
            this.pnlDirectAccessInner.Controls.Add(this.lblHexValue);
            this.pnlDirectAccessInner.Controls.Add(this.lblRawValue);
            this.pnlDirectAccessInner.Controls.Add(this.txtHexValue);
            this.pnlDirectAccessInner.Controls.Add(this.txtRawValue);
            this.pnlDirectAccessInner.Controls.Add(this.lblModbusAddress);
            this.pnlDirectAccessInner.Controls.Add(this.txtModbusAddress);
            componentResourceManager.ApplyResources(this.pnlDirectAccessInner, "pnlDirectAccessInner");
            this.pnlDirectAccessInner.Name = "pnlDirectAccessInner";
            // 
            // lblSearchStatus
            // 
            componentResourceManager.ApplyResources(this.lblSearchStatus, "lblSearchStatus");
            this.lblSearchStatus.Name = "lblSearchStatus";
            // 
            // lblHexValue
            // 
            componentResourceManager.ApplyResources(this.lblHexValue, "lblHexValue");
            this.lblHexValue.Name = "lblHexValue";
            // 
            // lblRawValue
            // 
            componentResourceManager.ApplyResources(this.lblRawValue, "lblRawValue");
            this.lblRawValue.Name = "lblRawValue";
            // 
            // txtHexValue
            // 
            componentResourceManager.ApplyResources(this.txtHexValue, "txtHexValue");
            this.txtHexValue.Name = "txtHexValue";
            this.txtHexValue.TabStop = false;
            // 
            // txtRawValue
            // 
            componentResourceManager.ApplyResources(this.txtRawValue, "txtRawValue");
            this.txtRawValue.Name = "txtRawValue";
            // 
            // lblModbusAddress
            // 
            componentResourceManager.ApplyResources(this.lblModbusAddress, "lblModbusAddress");
            this.lblModbusAddress.Name = "lblModbusAddress";
            // 
            // txtModbusAddress
            // 
            componentResourceManager.ApplyResources(this.txtModbusAddress, "txtModbusAddress");
            this.txtModbusAddress.Name = "txtModbusAddress";
            this.txtModbusAddress.TextChanged += new System.EventHandler(this.DirectAccessTxtModbusAddressTextChanged);
            this.txtModbusAddress.Validated += new System.EventHandler(this.DirectAccessTxtModbusAddressValidated);
            this.txtModbusAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DirectAccessTxtModbusAddressKeyDown);
            // 
            // btnMonitor
            // 
            componentResourceManager.ApplyResources(this.btnMonitor, "btnMonitor");
            this.btnMonitor.Name = "btnMonitor";
            this.btnMonitor.UseVisualStyleBackColor = true;
            this.btnMonitor.Click += new System.EventHandler(this.DirectAccessMonitorButtonClick);
            // 
            // btnWrite
            // 
            componentResourceManager.ApplyResources(this.btnWrite, "btnWrite");
            this.btnWrite.Name = "btnWrite";
            this.btnWrite.UseVisualStyleBackColor = true;
            this.btnWrite.Click += new System.EventHandler(this.DirectAccessWriteButtonClick);
            // 
            // btnRead
            // 
            componentResourceManager.ApplyResources(this.btnRead, "btnRead");
            this.btnRead.Name = "btnRead";
            this.btnRead.UseVisualStyleBackColor = true;
            this.btnRead.Click += new System.EventHandler(this.DirectAccessReadButtonClick);
            // 
            // MyNameSpace
            // 
            componentResourceManager.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            // 
            // Servo4OperatePanel
            // 
            componentResourceManager.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainerOperate);
            this.Name = "Servo4OperatePanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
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
            this.grpIO.ResumeLayout(false);
            this.pnlIO.ResumeLayout(false);
            this.pnlIO.PerformLayout();
            this.pnlAddIOParameter.ResumeLayout(false);
            this.splitContainerOperateSettings.Panel1.ResumeLayout(false);
            this.splitContainerOperateSettings.Panel2.ResumeLayout(false);
            this.splitContainerOperateSettings.ResumeLayout(false);
            this.grpSettings.ResumeLayout(false);
            this.pnlSettings.ResumeLayout(false);
            this.pnlSettings.PerformLayout();
            this.pnlAddSettingParameter.ResumeLayout(false);
            this.grpDirectAcess.ResumeLayout(false);
            this.pnlDirectAccess.ResumeLayout(false);
            this.pnlDirectAccess.PerformLayout();
            this.pnlDirectAccessFunction.ResumeLayout(false);
            this.grpDirectAccessInner.ResumeLayout(false);
            this.pnlDirectAccessInner.ResumeLayout(false);
            this.pnlDirectAccessInner.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

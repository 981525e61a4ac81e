namespace Servo4.SketchViews.CodedViews.Scaling
{
    partial class ScalingMainSketch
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScalingMainSketch));
            this.MechanicsPanelContainer = new System.Windows.Forms.Panel();
            this.labelControl11 = new Servo4GraphicControls.Labels.LabelControl();
            this.cmbMechanicsSelection = new Servo4GraphicControls.Combos.ComboControl();
            this.btnRescale = new Servo4GraphicControls.Button.AdvButton(this.components);
            this.chkNoRescale = new System.Windows.Forms.CheckBox();
            this.lblScaleErrorInfo = new System.Windows.Forms.Label();
            this.lblScaleInfo = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.headerPanel = new System.Windows.Forms.Panel();
            this.labelControl2 = new Servo4GraphicControls.Labels.LabelControl();
            this.leftMenuePanel = new System.Windows.Forms.Panel();
            this.statusSubPanel = new System.Windows.Forms.Panel();
            this.labelControl1 = new Servo4GraphicControls.Labels.LabelControl();
            this.MyNameSpace = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.headerPanel.SuspendLayout();
            this.leftMenuePanel.SuspendLayout();
            this.statusSubPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // MechanicsPanelContainer
            // 
            this.MechanicsPanelContainer.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.MechanicsPanelContainer, "MechanicsPanelContainer");
            this.MechanicsPanelContainer.Name = "MechanicsPanelContainer";
            // 
            // labelControl11
            // 
            this.labelControl11.AttributeId = "area1Value";
            resources.ApplyResources(this.labelControl11, "labelControl11");
            this.labelControl11.BackColor = System.Drawing.Color.White;
            this.labelControl11.Name = "labelControl11";
            this.labelControl11.ParameterFullPath = "";
            this.labelControl11.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelControl11.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // cmbMechanicsSelection
            // 
            this.cmbMechanicsSelection.AttributeId = "Scaling_Mechanics";
            this.cmbMechanicsSelection.ComboBackColor = System.Drawing.SystemColors.Window;
            this.cmbMechanicsSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMechanicsSelection.FormattingEnabled = true;
            resources.ApplyResources(this.cmbMechanicsSelection, "cmbMechanicsSelection");
            this.cmbMechanicsSelection.Name = "cmbMechanicsSelection";
            this.cmbMechanicsSelection.ParameterFullPath = "MDL#ExtraDataPM|CFG#SketchViews|CFG#Scaling|PRM#Scaling_Mechanics";
            this.cmbMechanicsSelection.SendValueToDevice = false;
            this.cmbMechanicsSelection.ValueChanged += new Servo4GraphicControls.Base.BaseControl.ValueChangedHandler(this.cmbMechanicsSelection_ValueChanged);
            // 
            // btnRescale
            // 
            this.btnRescale.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            this.btnRescale.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.None;
            this.btnRescale.ComboEditBackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.btnRescale, "btnRescale");
            this.btnRescale.Name = "btnRescale";
            this.btnRescale.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
            this.btnRescale.UseVisualStyle = true;
            this.btnRescale.Click += new System.EventHandler(this.btnRescale_Click);
            // 
            // chkNoRescale
            // 
            resources.ApplyResources(this.chkNoRescale, "chkNoRescale");
            this.chkNoRescale.Name = "chkNoRescale";
            this.chkNoRescale.UseVisualStyleBackColor = true;
            // 
            // lblScaleErrorInfo
            // 
            resources.ApplyResources(this.lblScaleErrorInfo, "lblScaleErrorInfo");
            this.lblScaleErrorInfo.Name = "lblScaleErrorInfo";
            // 
            // lblScaleInfo
            // 
            resources.ApplyResources(this.lblScaleInfo, "lblScaleInfo");
            this.lblScaleInfo.Name = "lblScaleInfo";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.WhiteSmoke;
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.headerPanel, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.leftMenuePanel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.MechanicsPanelContainer, 1, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // headerPanel
            // 
            this.headerPanel.Controls.Add(this.labelControl2);
            resources.ApplyResources(this.headerPanel, "headerPanel");
            this.headerPanel.Name = "headerPanel";
            // 
            // labelControl2
            // 
            this.labelControl2.AttributeId = "area1Value";
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.ParameterFullPath = "";
            this.labelControl2.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelControl2.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // leftMenuePanel
            // 
            this.leftMenuePanel.Controls.Add(this.statusSubPanel);
            this.leftMenuePanel.Controls.Add(this.labelControl11);
            this.leftMenuePanel.Controls.Add(this.cmbMechanicsSelection);
            resources.ApplyResources(this.leftMenuePanel, "leftMenuePanel");
            this.leftMenuePanel.Name = "leftMenuePanel";
            this.tableLayoutPanel1.SetRowSpan(this.leftMenuePanel, 2);
            // 
            // statusSubPanel
            // 
            this.statusSubPanel.Controls.Add(this.lblScaleInfo);
            this.statusSubPanel.Controls.Add(this.lblScaleErrorInfo);
            this.statusSubPanel.Controls.Add(this.chkNoRescale);
            this.statusSubPanel.Controls.Add(this.labelControl1);
            this.statusSubPanel.Controls.Add(this.btnRescale);
            resources.ApplyResources(this.statusSubPanel, "statusSubPanel");
            this.statusSubPanel.Name = "statusSubPanel";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.AttributeId = "area1Value";
            this.labelControl1.BackColor = System.Drawing.Color.White;
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.ParameterFullPath = "";
            this.labelControl1.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.labelControl1.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            this.MyNameSpace.Tag = "";
            // 
            // ScalingMainSketch
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ScalingMainSketch";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.none;
            resources.ApplyResources(this, "$this");
            this.tableLayoutPanel1.ResumeLayout(false);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.leftMenuePanel.ResumeLayout(false);
            this.leftMenuePanel.PerformLayout();
            this.statusSubPanel.ResumeLayout(false);
            this.statusSubPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel MechanicsPanelContainer;
        private Servo4GraphicControls.Labels.LabelControl labelControl11;
        private Servo4GraphicControls.Combos.ComboControl cmbMechanicsSelection;
        private Servo4GraphicControls.Button.AdvButton btnRescale;
        private System.Windows.Forms.Label lblScaleErrorInfo;
        private System.Windows.Forms.Label lblScaleInfo;
        private System.Windows.Forms.CheckBox chkNoRescale;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel headerPanel;
        private System.Windows.Forms.Panel leftMenuePanel;
        private System.Windows.Forms.Panel statusSubPanel;
        private Servo4GraphicControls.Labels.LabelControl labelControl1;
        private Servo4GraphicControls.Labels.LabelControl labelControl2;
        private System.Windows.Forms.Label MyNameSpace;
    }
}

namespace Servo4.TabPanel
{
    partial class AutoTuneTabPanelComfort
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false</param>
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
            this.typeOfMoveGroupBox = new System.Windows.Forms.GroupBox();
            this.typeOfMoveLayout = new System.Windows.Forms.TableLayoutPanel();
            moveSmoothModeComboControl = new Servo4GraphicControls.Combos.Servo4ComboControl();
            moveSmoothLpfhzEditControl = new Servo4GraphicControls.Edit.EditControl();
            moveSmoothAvgEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.hdTuneNegVcruiseEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.hdTuneCycleComboControl = new Servo4GraphicControls.Combos.Servo4ComboControl();
            this.hdTuneDistPosEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.hdTuneDistNegEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.hdTunePosVcruiseEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.hdTuneAccEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.hdTuneDecEditControl = new Servo4GraphicControls.Edit.EditControl();
            this.typeOfMovementPictureBox = new System.Windows.Forms.PictureBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.ZAxeCheckBox = new Servo4GraphicControls.Radio.CheckBoxControl();
            this.ZAxeLabel = new System.Windows.Forms.Label();
            this.flowLayoutPanelForSCurve = new System.Windows.Forms.FlowLayoutPanel();
            this.setSCurveCheckBox = new Servo4GraphicControls.Radio.CheckBoxControl();
            this.setSCurveLabel = new System.Windows.Forms.Label();
            this.lblHint = new System.Windows.Forms.Label();
            this.optimizationCriteriaGroupBox = new System.Windows.Forms.GroupBox();
            this.ATModeServo4ComboControl = new Servo4GraphicControls.Combos.Servo4ComboControl();
            this.typeOfMoveGroupBox.SuspendLayout();
            this.typeOfMoveLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.typeOfMovementPictureBox)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanelForSCurve.SuspendLayout();
            this.optimizationCriteriaGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // typeOfMoveGroupBox
            // 
            this.typeOfMoveGroupBox.Controls.Add(this.typeOfMoveLayout);
            this.typeOfMoveGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.typeOfMoveGroupBox.Location = new System.Drawing.Point(0, 0);
            this.typeOfMoveGroupBox.Name = "typeOfMoveGroupBox";
            this.typeOfMoveGroupBox.Size = new System.Drawing.Size(595, 310);
            this.typeOfMoveGroupBox.TabIndex = 0;
            this.typeOfMoveGroupBox.TabStop = false;
            this.typeOfMoveGroupBox.Tag = "ATB#Label0";
            this.typeOfMoveGroupBox.Text = "$$Type of movement";
            // 
            // typeOfMoveLayout
            // 
            this.typeOfMoveLayout.AutoSize = true;
            this.typeOfMoveLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.typeOfMoveLayout.ColumnCount = 3;
            this.typeOfMoveLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.typeOfMoveLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.typeOfMoveLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.typeOfMoveLayout.Controls.Add(moveSmoothModeComboControl, 0, 8);
            this.typeOfMoveLayout.Controls.Add(moveSmoothLpfhzEditControl, 0, 7);
            this.typeOfMoveLayout.Controls.Add(moveSmoothAvgEditControl, 0, 6);
            this.typeOfMoveLayout.Controls.Add(this.hdTuneNegVcruiseEditControl, 1, 4);
            this.typeOfMoveLayout.Controls.Add(this.hdTuneCycleComboControl, 0, 0);
            this.typeOfMoveLayout.Controls.Add(this.hdTuneDistPosEditControl, 0, 1);
            this.typeOfMoveLayout.Controls.Add(this.hdTuneDistNegEditControl, 0, 2);
            this.typeOfMoveLayout.Controls.Add(this.hdTunePosVcruiseEditControl, 1, 3);
            this.typeOfMoveLayout.Controls.Add(this.hdTuneAccEditControl, 1, 1);
            this.typeOfMoveLayout.Controls.Add(this.hdTuneDecEditControl, 1, 2);
            this.typeOfMoveLayout.Controls.Add(this.typeOfMovementPictureBox, 2, 0);
            this.typeOfMoveLayout.Controls.Add(this.flowLayoutPanel1, 0, 4);
            this.typeOfMoveLayout.Controls.Add(this.flowLayoutPanelForSCurve, 0, 5);
            this.typeOfMoveLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.typeOfMoveLayout.Location = new System.Drawing.Point(3, 16);
            this.typeOfMoveLayout.Name = "typeOfMoveLayout";
            this.typeOfMoveLayout.RowCount = 10;
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.typeOfMoveLayout.Size = new System.Drawing.Size(589, 291);
            this.typeOfMoveLayout.TabIndex = 0;
            moveSmoothModeComboControl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            moveSmoothModeComboControl.AutoSize = true;
            this.typeOfMoveLayout.SetColumnSpan(moveSmoothModeComboControl, 2);
            moveSmoothModeComboControl.Dock = System.Windows.Forms.DockStyle.Fill;
            moveSmoothModeComboControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            moveSmoothModeComboControl.EnabledPropertyId = "ReadOnly";
            moveSmoothModeComboControl.LabelAttributeId = "Mnemo";
            moveSmoothModeComboControl.Location = new System.Drawing.Point(30, 205);
            moveSmoothModeComboControl.Margin = new System.Windows.Forms.Padding(30, 0, 0, 0);
            moveSmoothModeComboControl.MinimumSize = new System.Drawing.Size(150, 25);
            moveSmoothModeComboControl.Name = "moveSmoothModeComboControl";
            moveSmoothModeComboControl.SelectedItemBaseDisplayedValue = null;
            moveSmoothModeComboControl.Size = new System.Drawing.Size(376, 25);
            moveSmoothModeComboControl.TabIndex = 14;
            moveSmoothModeComboControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P8_34";
            moveSmoothModeComboControl.ValueAttributeId = "Value";
            moveSmoothModeComboControl.ValueChanged += moveSmoothModeComboControl_ValueChanged;
            moveSmoothLpfhzEditControl.AutoSize = true;
            moveSmoothLpfhzEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            moveSmoothLpfhzEditControl.EnabledPropertyId = "ReadOnly";
            moveSmoothLpfhzEditControl.LabelAttributeId = "Mnemo";
            moveSmoothLpfhzEditControl.Location = new System.Drawing.Point(30, 180);
            moveSmoothLpfhzEditControl.Margin = new System.Windows.Forms.Padding(30, 0, 0, 0);
            moveSmoothLpfhzEditControl.MinimumSize = new System.Drawing.Size(150, 25);
            moveSmoothLpfhzEditControl.Name = "moveSmoothLpfhzEditControl";
            moveSmoothLpfhzEditControl.ReadOnly = false;
            moveSmoothLpfhzEditControl.Size = new System.Drawing.Size(176, 25);
            moveSmoothLpfhzEditControl.TabIndex = 13;
            moveSmoothLpfhzEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P8_33";
            moveSmoothLpfhzEditControl.UnitAttributeId = "UnitLabel";
            moveSmoothLpfhzEditControl.UsingColumn = false;
            moveSmoothLpfhzEditControl.ValueAttributeId = "Value";
            moveSmoothLpfhzEditControl.ValueChanged += moveSmoothLpfhzEditControl_ValueChanged;
            moveSmoothAvgEditControl.AutoSize = true;
            moveSmoothAvgEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            moveSmoothAvgEditControl.EnabledPropertyId = "ReadOnly";
            moveSmoothAvgEditControl.LabelAttributeId = "Mnemo";
            moveSmoothAvgEditControl.Location = new System.Drawing.Point(30, 155);
            moveSmoothAvgEditControl.Margin = new System.Windows.Forms.Padding(30, 0, 0, 0);
            moveSmoothAvgEditControl.MinimumSize = new System.Drawing.Size(150, 25);
            moveSmoothAvgEditControl.Name = "moveSmoothAvgEditControl";
            moveSmoothAvgEditControl.ReadOnly = false;
            moveSmoothAvgEditControl.Size = new System.Drawing.Size(176, 25);
            moveSmoothAvgEditControl.TabIndex = 12;
            moveSmoothAvgEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P8_32";
            moveSmoothAvgEditControl.UnitAttributeId = "UnitLabel";
            moveSmoothAvgEditControl.UsingColumn = false;
            moveSmoothAvgEditControl.ValueAttributeId = "Value";
            moveSmoothAvgEditControl.ValueChanged += moveSmoothAvgEditControl_ValueChanged; 
            this.hdTuneNegVcruiseEditControl.AutoSize = true;
            this.hdTuneNegVcruiseEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdTuneNegVcruiseEditControl.EnabledPropertyId = "";
            this.hdTuneNegVcruiseEditControl.LabelAttributeId = "Mnemo";
            this.hdTuneNegVcruiseEditControl.Location = new System.Drawing.Point(206, 100);
            this.hdTuneNegVcruiseEditControl.Margin = new System.Windows.Forms.Padding(0);
            this.hdTuneNegVcruiseEditControl.MinimumSize = new System.Drawing.Size(150, 25);
            this.hdTuneNegVcruiseEditControl.Name = "hdTuneNegVcruiseEditControl";
            this.hdTuneNegVcruiseEditControl.ReadOnly = false;
            this.hdTuneNegVcruiseEditControl.Size = new System.Drawing.Size(200, 29);
            this.hdTuneNegVcruiseEditControl.TabIndex = 6;
            this.hdTuneNegVcruiseEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_29_BBBB";
            this.hdTuneNegVcruiseEditControl.UnitAttributeId = "UnitLabel";
            this.hdTuneNegVcruiseEditControl.UsingColumn = false;
            this.hdTuneNegVcruiseEditControl.ValueAttributeId = "Value";
            // 
            // hdTuneCycleComboControl
            // 
            this.hdTuneCycleComboControl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.hdTuneCycleComboControl.AutoSize = true;
            this.typeOfMoveLayout.SetColumnSpan(this.hdTuneCycleComboControl, 2);
            this.hdTuneCycleComboControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdTuneCycleComboControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.hdTuneCycleComboControl.EnabledPropertyId = "ReadOnly";
            this.hdTuneCycleComboControl.LabelAttributeId = "Mnemo";
            this.hdTuneCycleComboControl.Location = new System.Drawing.Point(0, 0);
            this.hdTuneCycleComboControl.Margin = new System.Windows.Forms.Padding(0);
            this.hdTuneCycleComboControl.MinimumSize = new System.Drawing.Size(150, 25);
            this.hdTuneCycleComboControl.Name = "hdTuneCycleComboControl";
            this.hdTuneCycleComboControl.SelectedItemBaseDisplayedValue = null;
            this.hdTuneCycleComboControl.Size = new System.Drawing.Size(406, 25);
            this.hdTuneCycleComboControl.TabIndex = 0;
            this.hdTuneCycleComboControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_20";
            this.hdTuneCycleComboControl.ValueAttributeId = "Value";
            this.hdTuneCycleComboControl.ValueChanged += hdTuneCycleComboControl_ValueChanged;
            // 
            // hdTuneDistPosEditControl
            // 
            this.hdTuneDistPosEditControl.AutoSize = true;
            this.hdTuneDistPosEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdTuneDistPosEditControl.EnabledPropertyId = "";
            this.hdTuneDistPosEditControl.LabelAttributeId = "Mnemo";
            this.hdTuneDistPosEditControl.Location = new System.Drawing.Point(0, 25);
            this.hdTuneDistPosEditControl.Margin = new System.Windows.Forms.Padding(0);
            this.hdTuneDistPosEditControl.MinimumSize = new System.Drawing.Size(200, 25);
            this.hdTuneDistPosEditControl.Name = "hdTuneDistPosEditControl";
            this.hdTuneDistPosEditControl.ReadOnly = false;
            this.hdTuneDistPosEditControl.Size = new System.Drawing.Size(206, 25);
            this.hdTuneDistPosEditControl.TabIndex = 1;
            this.hdTuneDistPosEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_26";
            this.hdTuneDistPosEditControl.UnitAttributeId = "UnitLabel";
            this.hdTuneDistPosEditControl.UsingColumn = false;
            this.hdTuneDistPosEditControl.ValueAttributeId = "Value";
            this.hdTuneDistPosEditControl.ValueChanged += hdTuneDistPosEditControl_ValueChanged;
            // 
            // hdTuneDistNegEditControl
            // 
            this.hdTuneDistNegEditControl.AutoSize = true;
            this.hdTuneDistNegEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdTuneDistNegEditControl.Enabled = false;
            this.hdTuneDistNegEditControl.EnabledPropertyId = "";
            this.hdTuneDistNegEditControl.LabelAttributeId = "Mnemo";
            this.hdTuneDistNegEditControl.Location = new System.Drawing.Point(0, 50);
            this.hdTuneDistNegEditControl.Margin = new System.Windows.Forms.Padding(0);
            this.hdTuneDistNegEditControl.MinimumSize = new System.Drawing.Size(150, 25);
            this.hdTuneDistNegEditControl.Name = "hdTuneDistNegEditControl";
            this.hdTuneDistNegEditControl.ReadOnly = false;
            this.hdTuneDistNegEditControl.Size = new System.Drawing.Size(206, 25);
            this.hdTuneDistNegEditControl.TabIndex = 2;
            this.hdTuneDistNegEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_27";
            this.hdTuneDistNegEditControl.UnitAttributeId = "UnitLabel";
            this.hdTuneDistNegEditControl.UsingColumn = false;
            this.hdTuneDistNegEditControl.ValueAttributeId = "Value";
            this.hdTuneDistNegEditControl.ValueChanged += hdTuneDistNegEditControl_ValueChanged;
            // 
            // hdTunePosVcruiseEditControl
            // 
            this.hdTunePosVcruiseEditControl.AutoSize = true;
            this.hdTunePosVcruiseEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdTunePosVcruiseEditControl.EnabledPropertyId = "";
            this.hdTunePosVcruiseEditControl.LabelAttributeId = "Mnemo";
            this.hdTunePosVcruiseEditControl.Location = new System.Drawing.Point(206, 75);
            this.hdTunePosVcruiseEditControl.Margin = new System.Windows.Forms.Padding(0);
            this.hdTunePosVcruiseEditControl.MinimumSize = new System.Drawing.Size(150, 25);
            this.hdTunePosVcruiseEditControl.Name = "hdTunePosVcruiseEditControl";
            this.hdTunePosVcruiseEditControl.ReadOnly = false;
            this.hdTunePosVcruiseEditControl.Size = new System.Drawing.Size(200, 25);
            this.hdTunePosVcruiseEditControl.TabIndex = 5;
            this.hdTunePosVcruiseEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_29_AAAA";
            this.hdTunePosVcruiseEditControl.UnitAttributeId = "UnitLabel";
            this.hdTunePosVcruiseEditControl.UsingColumn = false;
            this.hdTunePosVcruiseEditControl.ValueAttributeId = "Value";
            // 
            // hdTuneAccEditControl
            // 
            this.hdTuneAccEditControl.AutoSize = true;
            this.hdTuneAccEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdTuneAccEditControl.EnabledPropertyId = "";
            this.hdTuneAccEditControl.LabelAttributeId = "Mnemo";
            this.hdTuneAccEditControl.Location = new System.Drawing.Point(206, 25);
            this.hdTuneAccEditControl.Margin = new System.Windows.Forms.Padding(0);
            this.hdTuneAccEditControl.MinimumSize = new System.Drawing.Size(200, 25);
            this.hdTuneAccEditControl.Name = "hdTuneAccEditControl";
            this.hdTuneAccEditControl.ReadOnly = false;
            this.hdTuneAccEditControl.Size = new System.Drawing.Size(200, 25);
            this.hdTuneAccEditControl.TabIndex = 3;
            this.hdTuneAccEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_31_AAAA";
            this.hdTuneAccEditControl.UnitAttributeId = "UnitLabel";
            this.hdTuneAccEditControl.UsingColumn = false;
            this.hdTuneAccEditControl.ValueAttributeId = "Value";
            // 
            // hdTuneDecEditControl
            // 
            this.hdTuneDecEditControl.AutoSize = true;
            this.hdTuneDecEditControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hdTuneDecEditControl.EnabledPropertyId = "";
            this.hdTuneDecEditControl.LabelAttributeId = "Mnemo";
            this.hdTuneDecEditControl.Location = new System.Drawing.Point(206, 50);
            this.hdTuneDecEditControl.Margin = new System.Windows.Forms.Padding(0);
            this.hdTuneDecEditControl.MinimumSize = new System.Drawing.Size(150, 25);
            this.hdTuneDecEditControl.Name = "hdTuneDecEditControl";
            this.hdTuneDecEditControl.ReadOnly = false;
            this.hdTuneDecEditControl.Size = new System.Drawing.Size(200, 25);
            this.hdTuneDecEditControl.TabIndex = 4;
            this.hdTuneDecEditControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_31_BBBB";
            this.hdTuneDecEditControl.UnitAttributeId = "UnitLabel";
            this.hdTuneDecEditControl.UsingColumn = false;
            this.hdTuneDecEditControl.ValueAttributeId = "Value";
            // 
            // typeOfMovementPictureBox
            // 
            this.typeOfMovementPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top)));
            this.typeOfMovementPictureBox.Location = new System.Drawing.Point(422, 3);
            this.typeOfMovementPictureBox.Name = "typeOfMovementPictureBox";
            this.typeOfMoveLayout.SetRowSpan(this.typeOfMovementPictureBox, 9);
            this.typeOfMovementPictureBox.Size = new System.Drawing.Size(150, 119);
            this.typeOfMovementPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.typeOfMovementPictureBox.TabIndex = 7;
            this.typeOfMovementPictureBox.TabStop = false;
            this.typeOfMovementPictureBox.Tag = "ATB#Label1";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.ZAxeCheckBox);
            this.flowLayoutPanel1.Controls.Add(this.ZAxeLabel);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Right;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(3, 103);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(200, 23);
            this.flowLayoutPanel1.TabIndex = 10;
            // 
            // ZAxeCheckBox
            // 
            this.ZAxeCheckBox.AutoSize = true;
            this.ZAxeCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.ZAxeCheckBox.Checked = false;
            this.ZAxeCheckBox.CheckedValue = "1";
            this.ZAxeCheckBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.ZAxeCheckBox.LabelAttributeId = "LongLabel";
            this.ZAxeCheckBox.Location = new System.Drawing.Point(3, 3);
            this.ZAxeCheckBox.MinimumSize = new System.Drawing.Size(20, 15);
            this.ZAxeCheckBox.Name = "ZAxeCheckBox";
            this.ZAxeCheckBox.ShowTitle = false;
            this.ZAxeCheckBox.Size = new System.Drawing.Size(20, 15);
            this.ZAxeCheckBox.TabIndex = 8;
            this.ZAxeCheckBox.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_35";
            this.ZAxeCheckBox.UncheckedValue = "0";
            this.ZAxeCheckBox.ValueAttributeId = "Value";
            this.ZAxeCheckBox.CheckedChanged += ZAxeCheckBox_CheckedChanged;
            // 
            // ZAxeLabel
            // 
            this.ZAxeLabel.AutoSize = true;
            this.ZAxeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ZAxeLabel.Location = new System.Drawing.Point(29, 0);
            this.ZAxeLabel.MinimumSize = new System.Drawing.Size(120, 15);
            this.ZAxeLabel.Name = "ZAxeLabel";
            this.ZAxeLabel.Size = new System.Drawing.Size(120, 21);
            this.ZAxeLabel.TabIndex = 9;
            this.ZAxeLabel.Tag = "ATB#Label3";
            this.ZAxeLabel.Text = "$$Label3";
            this.ZAxeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanelForSCurve
            // 
            this.flowLayoutPanelForSCurve.Controls.Add(this.setSCurveCheckBox);
            this.flowLayoutPanelForSCurve.Controls.Add(this.setSCurveLabel);
            this.flowLayoutPanelForSCurve.Location = new System.Drawing.Point(3, 132);
            this.flowLayoutPanelForSCurve.Name = "flowLayoutPanelForSCurve";
            this.flowLayoutPanelForSCurve.Size = new System.Drawing.Size(200, 20);
            this.flowLayoutPanelForSCurve.TabIndex = 11;
            // 
            // setSCurveCheckBox
            // 
            this.setSCurveCheckBox.AutoSize = true;
            this.setSCurveCheckBox.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.setSCurveCheckBox.Checked = false;
            this.setSCurveCheckBox.CheckedValue = "1";
            this.setSCurveCheckBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.setSCurveCheckBox.LabelAttributeId = "LongLabel";
            this.setSCurveCheckBox.Location = new System.Drawing.Point(3, 3);
            this.setSCurveCheckBox.MinimumSize = new System.Drawing.Size(20, 15);
            this.setSCurveCheckBox.Name = "setSCurveCheckBox";
            this.setSCurveCheckBox.ShowTitle = false;
            this.setSCurveCheckBox.Size = new System.Drawing.Size(20, 15);
            this.setSCurveCheckBox.TabIndex = 8;
            this.setSCurveCheckBox.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_23";
            this.setSCurveCheckBox.UncheckedValue = "0";
            this.setSCurveCheckBox.ValueAttributeId = "Value";
            this.setSCurveCheckBox.CheckedChanged += setSCurveCheckBox_CheckedChanged;
            // 
            // setSCurveLabel
            // 
            this.setSCurveLabel.AutoSize = true;
            this.setSCurveLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.setSCurveLabel.Location = new System.Drawing.Point(29, 0);
            this.setSCurveLabel.MinimumSize = new System.Drawing.Size(120, 15);
            this.setSCurveLabel.Name = "setSCurveLabel";
            this.setSCurveLabel.Size = new System.Drawing.Size(120, 21);
            this.setSCurveLabel.TabIndex = 9;
            this.setSCurveLabel.Tag = "ATB#Label5";
            this.setSCurveLabel.Text = "$$Label5";
            this.setSCurveLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblHint
            // 
            this.lblHint.AutoSize = true;
            this.lblHint.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblHint.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.lblHint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHint.Location = new System.Drawing.Point(0, 310);
            this.lblHint.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(541, 24);
            this.lblHint.TabIndex = 2;
            this.lblHint.Tag = "ATB#Label4";
            this.lblHint.Text = "$$Click Start button in the command panel to activate the tuning.";
            this.lblHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // optimizationCriteriaGroupBox
            // 
            this.optimizationCriteriaGroupBox.AutoSize = true;
            this.optimizationCriteriaGroupBox.Controls.Add(this.ATModeServo4ComboControl);
            this.optimizationCriteriaGroupBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.optimizationCriteriaGroupBox.Location = new System.Drawing.Point(595, 0);
            this.optimizationCriteriaGroupBox.MinimumSize = new System.Drawing.Size(350, 0);
            this.optimizationCriteriaGroupBox.Name = "optimizationCriteriaGroupBox";
            this.optimizationCriteriaGroupBox.Size = new System.Drawing.Size(350, 310);
            this.optimizationCriteriaGroupBox.TabIndex = 1;
            this.optimizationCriteriaGroupBox.TabStop = false;
            this.optimizationCriteriaGroupBox.Tag = "ATB#Label2";
            this.optimizationCriteriaGroupBox.Text = "$$Optimization criteria";
            // 
            // ATModeServo4ComboControl
            // 
            this.ATModeServo4ComboControl.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.None;
            this.ATModeServo4ComboControl.AutoSize = true;
            this.ATModeServo4ComboControl.BaseAttributeForFillingEnumeration = "CFG#Main|CFG#RAM|PRM#ID_P2_32|ATB#Value";
            this.ATModeServo4ComboControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.ATModeServo4ComboControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ATModeServo4ComboControl.EnabledPropertyId = "ReadOnly";
            this.ATModeServo4ComboControl.LabelAttributeId = "Mnemo";
            this.ATModeServo4ComboControl.Location = new System.Drawing.Point(3, 16);
            this.ATModeServo4ComboControl.Margin = new System.Windows.Forms.Padding(0);
            this.ATModeServo4ComboControl.MinimumSize = new System.Drawing.Size(150, 25);
            this.ATModeServo4ComboControl.Name = "ATModeServo4ComboControl";
            this.ATModeServo4ComboControl.SelectedItemBaseDisplayedValue = null;
            this.ATModeServo4ComboControl.Size = new System.Drawing.Size(344, 25);
            this.ATModeServo4ComboControl.TabIndex = 1;
            this.ATModeServo4ComboControl.Tag = "MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Zones|CFG#OpModeZone|CFG#OpModeMan" +
    "ualTuning|CFG#OpModeManualTuningComfort|PRM#ID_ATUNE_COMFORT";
            this.ATModeServo4ComboControl.ValueAttributeId = "Value";
            this.ATModeServo4ComboControl.ValueChanged += new Servo4GraphicControls.Base.CommandControl.ValueChangedHandler(this.ATModeServo4ComboControl_ValueChanged);
            // 
            // AutoTuneTabPanelComfort
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.typeOfMoveGroupBox);
            this.Controls.Add(this.optimizationCriteriaGroupBox);
            this.Controls.Add(this.lblHint);
            this.Name = "AutoTuneTabPanelComfort";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Affectation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Affectation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Affectation;
            this.Size = new System.Drawing.Size(945, 334);
            this.typeOfMoveGroupBox.ResumeLayout(false);
            this.typeOfMoveGroupBox.PerformLayout();
            this.typeOfMoveLayout.ResumeLayout(false);
            this.typeOfMoveLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.typeOfMovementPictureBox)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanelForSCurve.ResumeLayout(false);
            this.flowLayoutPanelForSCurve.PerformLayout();
            this.optimizationCriteriaGroupBox.ResumeLayout(false);
            this.optimizationCriteriaGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox typeOfMoveGroupBox;
        private System.Windows.Forms.TableLayoutPanel typeOfMoveLayout;
        private Servo4GraphicControls.Combos.Servo4ComboControl hdTuneCycleComboControl;
        private Servo4GraphicControls.Combos.Servo4ComboControl moveSmoothModeComboControl;
        private Servo4GraphicControls.Edit.EditControl hdTuneDistPosEditControl;
        private Servo4GraphicControls.Edit.EditControl hdTuneDistNegEditControl;
        private Servo4GraphicControls.Edit.EditControl hdTunePosVcruiseEditControl;
        private Servo4GraphicControls.Edit.EditControl hdTuneAccEditControl;
        private Servo4GraphicControls.Edit.EditControl hdTuneDecEditControl;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.GroupBox optimizationCriteriaGroupBox;
        private System.Windows.Forms.PictureBox typeOfMovementPictureBox;
        private Servo4GraphicControls.Edit.EditControl hdTuneNegVcruiseEditControl;
        private Servo4GraphicControls.Combos.Servo4ComboControl ATModeServo4ComboControl;
        private Servo4GraphicControls.Radio.CheckBoxControl ZAxeCheckBox;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label ZAxeLabel;

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelForSCurve;
        private Servo4GraphicControls.Radio.CheckBoxControl setSCurveCheckBox;
        private System.Windows.Forms.Label setSCurveLabel;
        private Servo4GraphicControls.Edit.EditControl moveSmoothLpfhzEditControl;
        private Servo4GraphicControls.Edit.EditControl moveSmoothAvgEditControl;
    }
}

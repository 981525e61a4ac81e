namespace Servo4Topology
{
    partial class InformationTopologyPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        public System.Windows.Forms.DataGridView grid;
        public System.Windows.Forms.Label labelAxisName;
        public System.Windows.Forms.Label labelStructure;
        public System.Windows.Forms.Label labelConfigurations;
        public System.Windows.Forms.TextBox labelAxisNameValue;
        private Syncfusion.Windows.Forms.ButtonAdv applyAxisNameButton;
        public System.Windows.Forms.Label labelDTMVersion;
        public System.Windows.Forms.Label labelDTMVersionValue;
        private System.Windows.Forms.Label MyNameSpace;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.DataGridView driveMotorSettingsGrid;
        public System.Windows.Forms.Label labelInterface;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnDevice;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnReference;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSerialNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFwNumber;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFwVersion;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnVendorName;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InformationTopologyPanel));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            this.grid = new System.Windows.Forms.DataGridView();
            this.ColumnDevice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnReference = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSerialNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFwNumber = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFwVersion = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnVendorName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelStructure = new System.Windows.Forms.Label();
            this.labelConfigurations = new System.Windows.Forms.Label();
            this.labelAxisNameValue = new System.Windows.Forms.TextBox();
            this.labelAxisName = new System.Windows.Forms.Label();
            this.applyAxisNameButton = new Syncfusion.Windows.Forms.ButtonAdv();
            this.labelDTMVersion = new System.Windows.Forms.Label();
            this.labelDTMVersionValue = new System.Windows.Forms.Label();
            this.MyNameSpace = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.driveMotorSettingsGrid = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.labelInterface = new System.Windows.Forms.Label();
            this.panelTopologyActions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.driveMotorSettingsGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTopologyActions
            // 
            resources.ApplyResources(this.panelTopologyActions, "panelTopologyActions");
            this.psButtonHelp.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.ACTION_TYPE_UNKNOWN;
            this.psButtonHelp.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonHelp, "psButtonHelp");
            this.psButtonHelp.PSBitmap.AttributeName = "";
            this.psButtonHelp.PSBitmap.AttributeType = "";
            this.psButtonHelp.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonHelp.PSEnabled.AttributeName = "";
            this.psButtonHelp.PSEnabled.AttributeType = "";
            this.psButtonHelp.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonHelp.PSLabel.AttributeName = "";
            this.psButtonHelp.PSLabel.AttributeType = "";
            this.psButtonHelp.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonHelp.PSToolTip.AttributeName = "";
            this.psButtonHelp.PSToolTip.AttributeType = "";
            this.psButtonHelp.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonHelp.PSVisible.AttributeName = "";
            this.psButtonHelp.PSVisible.AttributeType = "";
            this.psButtonHelp.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonCancel.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.ACTION_TYPE_UNKNOWN;
            this.psButtonCancel.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonCancel, "psButtonCancel");
            this.psButtonCancel.PSBitmap.AttributeName = "";
            this.psButtonCancel.PSBitmap.AttributeType = "";
            this.psButtonCancel.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonCancel.PSEnabled.AttributeName = "";
            this.psButtonCancel.PSEnabled.AttributeType = "";
            this.psButtonCancel.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonCancel.PSLabel.AttributeName = "";
            this.psButtonCancel.PSLabel.AttributeType = "";
            this.psButtonCancel.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonCancel.PSToolTip.AttributeName = "";
            this.psButtonCancel.PSToolTip.AttributeType = "";
            this.psButtonCancel.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonCancel.PSVisible.AttributeName = "";
            this.psButtonCancel.PSVisible.AttributeType = "";
            this.psButtonCancel.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonOK.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.ACTION_TYPE_UNKNOWN;
            this.psButtonOK.EVTClick.SynchronousServiceId = "";
            resources.ApplyResources(this.psButtonOK, "psButtonOK");
            this.psButtonOK.PSBitmap.AttributeName = "";
            this.psButtonOK.PSBitmap.AttributeType = "";
            this.psButtonOK.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonOK.PSEnabled.AttributeName = "";
            this.psButtonOK.PSEnabled.AttributeType = "";
            this.psButtonOK.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonOK.PSLabel.AttributeName = "";
            this.psButtonOK.PSLabel.AttributeType = "";
            this.psButtonOK.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonOK.PSToolTip.AttributeName = "";
            this.psButtonOK.PSToolTip.AttributeType = "";
            this.psButtonOK.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.psButtonOK.PSVisible.AttributeName = "";
            this.psButtonOK.PSVisible.AttributeType = "";
            this.psButtonOK.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            // 
            // grid
            // 
            this.grid.AllowUserToAddRows = false;
            this.grid.AllowUserToDeleteRows = false;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.ColumnHeader;
            this.grid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.grid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.grid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.grid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnDevice,
            this.ColumnReference,
            this.ColumnSerialNumber,
            this.ColumnFwNumber,
            this.ColumnFwVersion,
            this.ColumnVendorName});
            this.grid.EnableHeadersVisualStyles = false;
            this.grid.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            resources.ApplyResources(this.grid, "grid");
            this.grid.MultiSelect = false;
            this.grid.Name = "grid";
            this.grid.ReadOnly = true;
            this.grid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.grid.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.grid.RowHeadersVisible = false;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Courier New", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.grid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.grid.ColumnHeadersHeightChanged += new System.EventHandler(this.grid_ColumnHeadersHeightChanged);
            this.grid.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.grid_ColumnWidthChanged);
            this.grid.RowHeightChanged += new System.Windows.Forms.DataGridViewRowEventHandler(this.grid_RowHeightChanged);
            // 
            // ColumnDevice
            // 
            this.ColumnDevice.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnDevice, "ColumnDevice");
            this.ColumnDevice.Name = "ColumnDevice";
            this.ColumnDevice.ReadOnly = true;
            this.ColumnDevice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnReference
            // 
            this.ColumnReference.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnReference, "ColumnReference");
            this.ColumnReference.Name = "ColumnReference";
            this.ColumnReference.ReadOnly = true;
            this.ColumnReference.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnSerialNumber
            // 
            this.ColumnSerialNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnSerialNumber, "ColumnSerialNumber");
            this.ColumnSerialNumber.Name = "ColumnSerialNumber";
            this.ColumnSerialNumber.ReadOnly = true;
            this.ColumnSerialNumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnFwNumber
            // 
            this.ColumnFwNumber.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnFwNumber, "ColumnFwNumber");
            this.ColumnFwNumber.Name = "ColumnFwNumber";
            this.ColumnFwNumber.ReadOnly = true;
            this.ColumnFwNumber.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnFwVersion
            // 
            this.ColumnFwVersion.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnFwVersion, "ColumnFwVersion");
            this.ColumnFwVersion.Name = "ColumnFwVersion";
            this.ColumnFwVersion.ReadOnly = true;
            this.ColumnFwVersion.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnVendorName
            // 
            this.ColumnVendorName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.ColumnVendorName, "ColumnVendorName");
            this.ColumnVendorName.Name = "ColumnVendorName";
            this.ColumnVendorName.ReadOnly = true;
            this.ColumnVendorName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // labelStructure
            // 
            resources.ApplyResources(this.labelStructure, "labelStructure");
            this.labelStructure.ForeColor = System.Drawing.Color.DodgerBlue;
            this.labelStructure.Name = "labelStructure";
            // 
            // labelConfigurations
            // 
            this.labelConfigurations.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelConfigurations, "labelConfigurations");
            this.labelConfigurations.ForeColor = System.Drawing.Color.DodgerBlue;
            this.labelConfigurations.Name = "labelConfigurations";
            // 
            // labelAxisNameValue
            // 
            resources.ApplyResources(this.labelAxisNameValue, "labelAxisNameValue");
            this.labelAxisNameValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelAxisNameValue.Name = "labelAxisNameValue";
            // 
            // labelAxisName
            // 
            this.labelAxisName.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelAxisName, "labelAxisName");
            this.labelAxisName.ForeColor = System.Drawing.Color.DodgerBlue;
            this.labelAxisName.Name = "labelAxisName";
            // 
            // applyAxisNameButton
            // 
            this.applyAxisNameButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
            resources.ApplyResources(this.applyAxisNameButton, "applyAxisNameButton");
            this.applyAxisNameButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.applyAxisNameButton.ForeColor = System.Drawing.Color.Black;
            this.applyAxisNameButton.Name = "applyAxisNameButton";
            this.applyAxisNameButton.UseVisualStyle = true;
            this.applyAxisNameButton.UseVisualStyleBackColor = false;
            this.applyAxisNameButton.Click += new System.EventHandler(this.applyAxisNameButton_Click);
            // 
            // labelDTMVersion
            // 
            this.labelDTMVersion.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelDTMVersion, "labelDTMVersion");
            this.labelDTMVersion.ForeColor = System.Drawing.Color.DodgerBlue;
            this.labelDTMVersion.Name = "labelDTMVersion";
            // 
            // labelDTMVersionValue
            // 
            this.labelDTMVersionValue.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelDTMVersionValue, "labelDTMVersionValue");
            this.labelDTMVersionValue.ForeColor = System.Drawing.SystemColors.ControlText;
            this.labelDTMVersionValue.Name = "labelDTMVersionValue";
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.ForeColor = System.Drawing.Color.Black;
            this.MyNameSpace.Name = "MyNameSpace";
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.DodgerBlue;
            this.label1.Name = "label1";
            // 
            // driveMotorSettingsGrid
            // 
            this.driveMotorSettingsGrid.AllowUserToAddRows = false;
            this.driveMotorSettingsGrid.AllowUserToDeleteRows = false;
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            dataGridViewCellStyle5.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(242)))), ((int)(((byte)(242)))), ((int)(((byte)(242)))));
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.driveMotorSettingsGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
            this.driveMotorSettingsGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCellsExceptHeader;
            this.driveMotorSettingsGrid.BackgroundColor = System.Drawing.SystemColors.Control;
            this.driveMotorSettingsGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.driveMotorSettingsGrid.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            this.driveMotorSettingsGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(204)))), ((int)(((byte)(204)))), ((int)(((byte)(204)))));
            dataGridViewCellStyle6.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            dataGridViewCellStyle6.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.driveMotorSettingsGrid.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.driveMotorSettingsGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.driveMotorSettingsGrid.ColumnHeadersVisible = false;
            this.driveMotorSettingsGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
            this.driveMotorSettingsGrid.EnableHeadersVisualStyles = false;
            this.driveMotorSettingsGrid.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            resources.ApplyResources(this.driveMotorSettingsGrid, "driveMotorSettingsGrid");
            this.driveMotorSettingsGrid.MultiSelect = false;
            this.driveMotorSettingsGrid.Name = "driveMotorSettingsGrid";
            this.driveMotorSettingsGrid.ReadOnly = true;
            this.driveMotorSettingsGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            dataGridViewCellStyle7.Font = new System.Drawing.Font("Arial", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.driveMotorSettingsGrid.RowHeadersDefaultCellStyle = dataGridViewCellStyle7;
            this.driveMotorSettingsGrid.RowHeadersVisible = false;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            dataGridViewCellStyle8.Font = new System.Drawing.Font("Courier New", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle8.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(230)))), ((int)(((byte)(230)))));
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.driveMotorSettingsGrid.RowsDefaultCellStyle = dataGridViewCellStyle8;
            this.driveMotorSettingsGrid.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.driveMotorSettingsGrid.ColumnHeadersHeightChanged += new System.EventHandler(this.grid_ColumnHeadersHeightChanged);
            this.driveMotorSettingsGrid.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.grid_ColumnWidthChanged);
            this.driveMotorSettingsGrid.RowHeightChanged += new System.Windows.Forms.DataGridViewRowEventHandler(this.grid_RowHeightChanged);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // labelInterface
            // 
            this.labelInterface.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.labelInterface, "labelInterface");
            this.labelInterface.ForeColor = System.Drawing.Color.DodgerBlue;
            this.labelInterface.Name = "labelInterface";
            // 
            // InformationTopologyPanel
            // 
            this.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.labelDTMVersion);
            this.Controls.Add(this.applyAxisNameButton);
            this.Controls.Add(this.labelDTMVersionValue);
            this.Controls.Add(this.labelAxisName);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelInterface);
            this.Controls.Add(this.labelConfigurations);
            this.Controls.Add(this.driveMotorSettingsGrid);
            this.Controls.Add(this.grid);
            this.Controls.Add(this.labelStructure);
            this.Controls.Add(this.labelAxisNameValue);
            this.ForeColor = System.Drawing.Color.WhiteSmoke;
            this.Name = "InformationTopologyPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.OPERATION_VOID;
            this.Controls.SetChildIndex(this.labelAxisNameValue, 0);
            this.Controls.SetChildIndex(this.labelStructure, 0);
            this.Controls.SetChildIndex(this.grid, 0);
            this.Controls.SetChildIndex(this.driveMotorSettingsGrid, 0);
            this.Controls.SetChildIndex(this.labelConfigurations, 0);
            this.Controls.SetChildIndex(this.labelInterface, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.labelAxisName, 0);
            this.Controls.SetChildIndex(this.panelTopologyActions, 0);
            this.Controls.SetChildIndex(this.labelDTMVersionValue, 0);
            this.Controls.SetChildIndex(this.applyAxisNameButton, 0);
            this.Controls.SetChildIndex(this.labelDTMVersion, 0);
            this.Controls.SetChildIndex(this.MyNameSpace, 0);
            this.panelTopologyActions.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.driveMotorSettingsGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

namespace Servo4.TabPanel
{
    partial class AutoTuneTabPanelMachineCycle
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tuningStatusTableLayoutPanel;
        private System.Windows.Forms.PictureBox tuningPictureBox;
        private System.Windows.Forms.Label lblHint;
        private System.Windows.Forms.GroupBox optimisationCriteriaGroupBox;
        protected internal Servo4GraphicControls.Combos.Servo4ComboControl ATModeServo4ComboControl;
        private System.Windows.Forms.GroupBox tuningStatusGroupBox;
        private System.Windows.Forms.RichTextBox tuningStatusRichTextBox;
        private Servo4GraphicControls.Edit.EditControl externalProfileValTextBox;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label orLabel;
        private System.Windows.Forms.Button discardButton;
        private Servo4GraphicControls.RichTextBox.RichTextBoxControl tuningInfoRichTextBox;
        private Servo4GraphicControls.Labels.LabelControl tuningResultPrmLabel;
        private Servo4GraphicControls.Labels.LabelControl tuningResultValLabel;
        private Servo4GraphicControls.Labels.LabelControl tuningResultLblLabel;
        private Servo4GraphicControls.Labels.LabelControl tuningInfoPrmlabel;
        private System.Windows.Forms.FlowLayoutPanel tuningProgressFlowLayoutPanel;
        private Servo4GraphicControls.Labels.LabelControl tuningProgressPrmLabel;
        private Servo4GraphicControls.Labels.LabelControl tuningProgressLblLabel;
        private System.Windows.Forms.FlowLayoutPanel tuningResultFlowLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel tuningInfoFlowLayoutPanel;
        private Servo4GraphicControls.Labels.LabelControl tuningInfoLblLabel;
        private System.Windows.Forms.FlowLayoutPanel externalProfileFlowLayoutPanel;
        private Servo4GraphicControls.Labels.LabelControl externalProfilePrmlabel;
        private System.Windows.Forms.Label zeroPercentLabel;
        private System.Windows.Forms.Label hundredPercentLabel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoTuneTabPanelMachineCycle));
            this.tuningStatusTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tuningStatusRichTextBox = new System.Windows.Forms.RichTextBox();
            this.tuningPictureBox = new System.Windows.Forms.PictureBox();
            this.externalProfileFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.externalProfilePrmlabel = new Servo4GraphicControls.Labels.LabelControl();
            this.externalProfileValTextBox = new Servo4GraphicControls.Edit.EditControl();
            this.tuningResultFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.tuningResultLblLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.tuningResultPrmLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.tuningProgressFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.tuningProgressPrmLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.tuningProgressLblLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.zeroPercentLabel = new System.Windows.Forms.Label();
            this.hundredPercentLabel = new System.Windows.Forms.Label();
            this.tuningResultValLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.saveButton = new System.Windows.Forms.Button();
            this.orLabel = new System.Windows.Forms.Label();
            this.discardButton = new System.Windows.Forms.Button();
            this.tuningInfoFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.tuningInfoPrmlabel = new Servo4GraphicControls.Labels.LabelControl();
            this.tuningInfoLblLabel = new Servo4GraphicControls.Labels.LabelControl();
            this.tuningInfoRichTextBox = new Servo4GraphicControls.RichTextBox.RichTextBoxControl();
            this.lblHint = new System.Windows.Forms.Label();
            this.ATModeServo4ComboControl = new Servo4GraphicControls.Combos.Servo4ComboControl();
            this.optimisationCriteriaGroupBox = new System.Windows.Forms.GroupBox();
            this.tuningStatusGroupBox = new System.Windows.Forms.GroupBox();
            this.tuningStatusTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tuningPictureBox)).BeginInit();
            this.externalProfileFlowLayoutPanel.SuspendLayout();
            this.tuningResultFlowLayoutPanel.SuspendLayout();
            this.tuningProgressFlowLayoutPanel.SuspendLayout();
            this.tuningInfoFlowLayoutPanel.SuspendLayout();
            this.optimisationCriteriaGroupBox.SuspendLayout();
            this.tuningStatusGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // tuningStatusTableLayoutPanel
            // 
            this.tuningStatusTableLayoutPanel.AutoSize = true;
            this.tuningStatusTableLayoutPanel.ColumnCount = 8;
            this.tuningStatusTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tuningStatusTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tuningStatusTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tuningStatusTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tuningStatusTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tuningStatusTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tuningStatusTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tuningStatusTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tuningStatusTableLayoutPanel.Controls.Add(this.tuningStatusRichTextBox, 1, 0);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.tuningPictureBox, 7, 0);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.externalProfileFlowLayoutPanel, 0, 1);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.tuningResultFlowLayoutPanel, 0, 3);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.tuningProgressFlowLayoutPanel, 0, 4);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.progressBar, 0, 5);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.zeroPercentLabel, 0, 6);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.hundredPercentLabel, 2, 6);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.tuningResultValLabel, 4, 4);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.saveButton, 4, 6);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.orLabel, 5, 6);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.discardButton, 6, 6);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.tuningInfoFlowLayoutPanel, 0, 7);
            this.tuningStatusTableLayoutPanel.Controls.Add(this.tuningInfoRichTextBox, 1, 8);
            this.tuningStatusTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tuningStatusTableLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.tuningStatusTableLayoutPanel.Name = "tuningStatusTableLayoutPanel";
            this.tuningStatusTableLayoutPanel.RowCount = 9;
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tuningStatusTableLayoutPanel.Size = new System.Drawing.Size(769, 387);
            this.tuningStatusTableLayoutPanel.TabIndex = 0;
            // 
            // tuningStatusRichTextBox
            // 
            this.tuningStatusTableLayoutPanel.SetColumnSpan(this.tuningStatusRichTextBox, 6);
            this.tuningStatusRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tuningStatusRichTextBox.Enabled = false;
            this.tuningStatusRichTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tuningStatusRichTextBox.Location = new System.Drawing.Point(30, 3);
            this.tuningStatusRichTextBox.Name = "tuningStatusRichTextBox";
            this.tuningStatusRichTextBox.ReadOnly = true;
            this.tuningStatusRichTextBox.Size = new System.Drawing.Size(488, 96);
            this.tuningStatusRichTextBox.TabIndex = 0;
            this.tuningStatusRichTextBox.Tag = "ATB#Label7";
            this.tuningStatusRichTextBox.Text = resources.GetString("tuningStatusRichTextBox.Text");
            // 
            // tuningPictureBox
            // 
            this.tuningPictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.tuningPictureBox.Location = new System.Drawing.Point(547, 3);
            this.tuningPictureBox.Name = "tuningPictureBox";
            this.tuningStatusTableLayoutPanel.SetRowSpan(this.tuningPictureBox, 9);
            this.tuningPictureBox.Size = new System.Drawing.Size(195, 145);
            this.tuningPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.tuningPictureBox.TabIndex = 0;
            this.tuningPictureBox.TabStop = false;
            this.tuningPictureBox.Tag = "ATB#Label1";
            // 
            // externalProfileFlowLayoutPanel
            // 
            this.tuningStatusTableLayoutPanel.SetColumnSpan(this.externalProfileFlowLayoutPanel, 7);
            this.externalProfileFlowLayoutPanel.Controls.Add(this.externalProfilePrmlabel);
            this.externalProfileFlowLayoutPanel.Controls.Add(this.externalProfileValTextBox);
            this.externalProfileFlowLayoutPanel.Location = new System.Drawing.Point(3, 105);
            this.externalProfileFlowLayoutPanel.Name = "externalProfileFlowLayoutPanel";
            this.externalProfileFlowLayoutPanel.Size = new System.Drawing.Size(515, 31);
            this.externalProfileFlowLayoutPanel.TabIndex = 13;
            // 
            // externalProfilePrmlabel
            // 
            this.externalProfilePrmlabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.externalProfilePrmlabel.AttributeId = "Mnemo";
            this.externalProfilePrmlabel.AutoSize = true;
            this.externalProfilePrmlabel.Location = new System.Drawing.Point(3, 10);
            this.externalProfilePrmlabel.Name = "externalProfilePrmlabel";
            this.externalProfilePrmlabel.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_26";
            this.externalProfilePrmlabel.Size = new System.Drawing.Size(97, 13);
            this.externalProfilePrmlabel.TabIndex = 0;
            this.externalProfilePrmlabel.Text = "externalProfilePrm";
            this.externalProfilePrmlabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.externalProfilePrmlabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // externalProfileValTextBox
            // 
            this.externalProfileValTextBox.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.externalProfileValTextBox.EnabledPropertyId = "ReadOnly";
            this.externalProfileValTextBox.LabelAttributeId = "LongLabel";
            this.externalProfileValTextBox.Location = new System.Drawing.Point(106, 3);
            this.externalProfileValTextBox.Name = "externalProfileValTextBox";
            this.externalProfileValTextBox.ReadOnly = false;
            this.externalProfileValTextBox.Size = new System.Drawing.Size(397, 27);
            this.externalProfileValTextBox.TabIndex = 1;
            this.externalProfileValTextBox.Tag = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_26";
            this.externalProfileValTextBox.UnitAttributeId = "UnitLabel";
            this.externalProfileValTextBox.UsingColumn = false;
            this.externalProfileValTextBox.ValueAttributeId = "DisplayedValue";
            this.externalProfileValTextBox.ValueChanged += new Servo4GraphicControls.Base.CommandControl.ValueChangedHandler(this.externalProfileValTextBox_ValueChanged);
            // 
            // tuningResultFlowLayoutPanel
            // 
            this.tuningStatusTableLayoutPanel.SetColumnSpan(this.tuningResultFlowLayoutPanel, 7);
            this.tuningResultFlowLayoutPanel.Controls.Add(this.tuningResultLblLabel);
            this.tuningResultFlowLayoutPanel.Controls.Add(this.tuningResultPrmLabel);
            this.tuningResultFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.tuningResultFlowLayoutPanel.Location = new System.Drawing.Point(3, 142);
            this.tuningResultFlowLayoutPanel.Name = "tuningResultFlowLayoutPanel";
            this.tuningResultFlowLayoutPanel.Size = new System.Drawing.Size(515, 22);
            this.tuningResultFlowLayoutPanel.TabIndex = 11;
            // 
            // tuningResultLblLabel
            // 
            this.tuningResultLblLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.tuningResultLblLabel.AttributeId = "LongLabel";
            this.tuningResultLblLabel.AutoSize = true;
            this.tuningResultLblLabel.Location = new System.Drawing.Point(426, 3);
            this.tuningResultLblLabel.Name = "tuningResultLblLabel";
            this.tuningResultLblLabel.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_18";
            this.tuningResultLblLabel.Size = new System.Drawing.Size(86, 13);
            this.tuningResultLblLabel.TabIndex = 8;
            this.tuningResultLblLabel.Text = "tuningResultLbl";
            this.tuningResultLblLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.tuningResultLblLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // tuningResultPrmLabel
            // 
            this.tuningResultPrmLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.tuningResultPrmLabel.AttributeId = "Mnemo";
            this.tuningResultPrmLabel.AutoSize = true;
            this.tuningResultPrmLabel.Location = new System.Drawing.Point(330, 3);
            this.tuningResultPrmLabel.Name = "tuningResultPrmLabel";
            this.tuningResultPrmLabel.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_18";
            this.tuningResultPrmLabel.Size = new System.Drawing.Size(90, 13);
            this.tuningResultPrmLabel.TabIndex = 8;
            this.tuningResultPrmLabel.Text = "tuningResultPrm";
            this.tuningResultPrmLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.tuningResultPrmLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // tuningProgressFlowLayoutPanel
            // 
            this.tuningProgressFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tuningStatusTableLayoutPanel.SetColumnSpan(this.tuningProgressFlowLayoutPanel, 4);
            this.tuningProgressFlowLayoutPanel.Controls.Add(this.tuningProgressPrmLabel);
            this.tuningProgressFlowLayoutPanel.Controls.Add(this.tuningProgressLblLabel);
            this.tuningProgressFlowLayoutPanel.Location = new System.Drawing.Point(3, 172);
            this.tuningProgressFlowLayoutPanel.Name = "tuningProgressFlowLayoutPanel";
            this.tuningProgressFlowLayoutPanel.Size = new System.Drawing.Size(307, 22);
            this.tuningProgressFlowLayoutPanel.TabIndex = 10;
            // 
            // tuningProgressPrmLabel
            // 
            this.tuningProgressPrmLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tuningProgressPrmLabel.AttributeId = "Mnemo";
            this.tuningProgressPrmLabel.AutoSize = true;
            this.tuningProgressPrmLabel.Location = new System.Drawing.Point(3, 3);
            this.tuningProgressPrmLabel.Name = "tuningProgressPrmLabel";
            this.tuningProgressPrmLabel.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_34";
            this.tuningProgressPrmLabel.Size = new System.Drawing.Size(101, 13);
            this.tuningProgressPrmLabel.TabIndex = 0;
            this.tuningProgressPrmLabel.Text = "tuningProgressPrm";
            this.tuningProgressPrmLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.tuningProgressPrmLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // tuningProgressLblLabel
            // 
            this.tuningProgressLblLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tuningProgressLblLabel.AttributeId = "LongLabel";
            this.tuningProgressLblLabel.AutoSize = true;
            this.tuningProgressLblLabel.Location = new System.Drawing.Point(110, 3);
            this.tuningProgressLblLabel.Name = "tuningProgressLblLabel";
            this.tuningProgressLblLabel.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_34";
            this.tuningProgressLblLabel.Size = new System.Drawing.Size(97, 13);
            this.tuningProgressLblLabel.TabIndex = 1;
            this.tuningProgressLblLabel.Text = "tuningProgressLbl";
            this.tuningProgressLblLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.tuningProgressLblLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // progressBar
            // 
            this.progressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tuningStatusTableLayoutPanel.SetColumnSpan(this.progressBar, 3);
            this.progressBar.Location = new System.Drawing.Point(3, 200);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(210, 14);
            this.progressBar.TabIndex = 2;
            // 
            // zeroPercentLabel
            // 
            this.zeroPercentLabel.AutoSize = true;
            this.zeroPercentLabel.Location = new System.Drawing.Point(3, 217);
            this.zeroPercentLabel.Name = "zeroPercentLabel";
            this.zeroPercentLabel.Size = new System.Drawing.Size(21, 13);
            this.zeroPercentLabel.TabIndex = 14;
            this.zeroPercentLabel.Text = "0%";
            // 
            // hundredPercentLabel
            // 
            this.hundredPercentLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.hundredPercentLabel.AutoSize = true;
            this.hundredPercentLabel.Location = new System.Drawing.Point(180, 217);
            this.hundredPercentLabel.Name = "hundredPercentLabel";
            this.hundredPercentLabel.Size = new System.Drawing.Size(33, 13);
            this.hundredPercentLabel.TabIndex = 15;
            this.hundredPercentLabel.Text = "100%";
            this.hundredPercentLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // tuningResultValLabel
            // 
            this.tuningResultValLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.tuningResultValLabel.AttributeId = "DisplayedValue";
            this.tuningResultValLabel.AutoSize = true;
            this.tuningStatusTableLayoutPanel.SetColumnSpan(this.tuningResultValLabel, 3);
            this.tuningResultValLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tuningResultValLabel.Location = new System.Drawing.Point(343, 172);
            this.tuningResultValLabel.Margin = new System.Windows.Forms.Padding(5, 5, 5, 5);
            this.tuningResultValLabel.Name = "tuningResultValLabel";
            this.tuningResultValLabel.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_18";
            this.tuningResultValLabel.Size = new System.Drawing.Size(147, 20);
            this.tuningResultValLabel.TabIndex = 8;
            this.tuningResultValLabel.Text = "tuningResultVal";
            this.tuningResultValLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.tuningResultValLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(316, 220);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(69, 21);
            this.saveButton.TabIndex = 3;
            this.saveButton.Tag = "ATB#Label3";
            this.saveButton.Text = "$$Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // orLabel
            // 
            this.orLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.orLabel.AutoSize = true;
            this.orLabel.Location = new System.Drawing.Point(391, 224);
            this.orLabel.Name = "orLabel";
            this.orLabel.Size = new System.Drawing.Size(28, 13);
            this.orLabel.TabIndex = 4;
            this.orLabel.Tag = "ATB#Label5";
            this.orLabel.Text = "$$or";
            // 
            // discardButton
            // 
            this.discardButton.Location = new System.Drawing.Point(425, 220);
            this.discardButton.Name = "discardButton";
            this.discardButton.Size = new System.Drawing.Size(69, 21);
            this.discardButton.TabIndex = 5;
            this.discardButton.Tag = "ATB#Label6";
            this.discardButton.Text = "$$Discard";
            this.discardButton.UseVisualStyleBackColor = true;
            this.discardButton.Click += new System.EventHandler(this.discardButton_Click);
            // 
            // tuningInfoFlowLayoutPanel
            // 
            this.tuningStatusTableLayoutPanel.SetColumnSpan(this.tuningInfoFlowLayoutPanel, 7);
            this.tuningInfoFlowLayoutPanel.Controls.Add(this.tuningInfoPrmlabel);
            this.tuningInfoFlowLayoutPanel.Controls.Add(this.tuningInfoLblLabel);
            this.tuningInfoFlowLayoutPanel.Location = new System.Drawing.Point(3, 247);
            this.tuningInfoFlowLayoutPanel.Name = "tuningInfoFlowLayoutPanel";
            this.tuningInfoFlowLayoutPanel.Size = new System.Drawing.Size(488, 22);
            this.tuningInfoFlowLayoutPanel.TabIndex = 12;
            // 
            // tuningInfoPrmlabel
            // 
            this.tuningInfoPrmlabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.tuningInfoPrmlabel.AttributeId = "Mnemo";
            this.tuningInfoPrmlabel.AutoSize = true;
            this.tuningInfoPrmlabel.Location = new System.Drawing.Point(3, 3);
            this.tuningInfoPrmlabel.Name = "tuningInfoPrmlabel";
            this.tuningInfoPrmlabel.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_30";
            this.tuningInfoPrmlabel.Size = new System.Drawing.Size(78, 13);
            this.tuningInfoPrmlabel.TabIndex = 9;
            this.tuningInfoPrmlabel.Text = "tuningInfoPrm";
            this.tuningInfoPrmlabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.tuningInfoPrmlabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // tuningInfoLblLabel
            // 
            this.tuningInfoLblLabel.AttributeId = "LongLabel";
            this.tuningInfoLblLabel.AutoSize = true;
            this.tuningInfoLblLabel.Location = new System.Drawing.Point(87, 3);
            this.tuningInfoLblLabel.Name = "tuningInfoLblLabel";
            this.tuningInfoLblLabel.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_30";
            this.tuningInfoLblLabel.Size = new System.Drawing.Size(74, 13);
            this.tuningInfoLblLabel.TabIndex = 10;
            this.tuningInfoLblLabel.Text = "tuningInfoLbl";
            this.tuningInfoLblLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.tuningInfoLblLabel.TextPosition = System.Windows.Forms.AnchorStyles.None;
            // 
            // tuningInfoRichTextBox
            // 
            this.tuningInfoRichTextBox.AttributeId = "Value";
            this.tuningInfoRichTextBox.AutoSize = true;
            this.tuningStatusTableLayoutPanel.SetColumnSpan(this.tuningInfoRichTextBox, 6);
            this.tuningInfoRichTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tuningInfoRichTextBox.Enabled = false;
            this.tuningInfoRichTextBox.Location = new System.Drawing.Point(30, 275);
            this.tuningInfoRichTextBox.MinimumSize = new System.Drawing.Size(400, 109);
            this.tuningInfoRichTextBox.Name = "tuningInfoRichTextBox";
            this.tuningInfoRichTextBox.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P9_30";
            this.tuningInfoRichTextBox.ReadOnly = true;
            this.tuningInfoRichTextBox.Size = new System.Drawing.Size(488, 109);
            this.tuningInfoRichTextBox.TabIndex = 7;
            this.tuningInfoRichTextBox.Text = "$$Insufficient motion. if it happends when easy tuning was used, it is recommended" +
                " to use comfort tuning.\nIf it happend when comfort tuning was used, it is recomm" +
                "anded to define longer motion";
            this.tuningInfoRichTextBox.TextPosition = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            // 
            // lblHint
            // 
            this.lblHint.AutoSize = true;
            this.lblHint.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.lblHint.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F);
            this.lblHint.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.lblHint.Location = new System.Drawing.Point(0, 406);
            this.lblHint.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.lblHint.Name = "lblHint";
            this.lblHint.Size = new System.Drawing.Size(636, 24);
            this.lblHint.TabIndex = 36;
            this.lblHint.Tag = "ATB#Label4";
            this.lblHint.Text = "$$Please push the Start button in the command panel to activate the tuning.";
            this.lblHint.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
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
            this.ATModeServo4ComboControl.ValueAttributeId = "Value";
            // 
            // optimisationCriteriaGroupBox
            // 
            this.optimisationCriteriaGroupBox.AutoSize = true;
            this.optimisationCriteriaGroupBox.Controls.Add(this.ATModeServo4ComboControl);
            this.optimisationCriteriaGroupBox.Dock = System.Windows.Forms.DockStyle.Right;
            this.optimisationCriteriaGroupBox.Location = new System.Drawing.Point(775, 0);
            this.optimisationCriteriaGroupBox.MinimumSize = new System.Drawing.Size(350, 0);
            this.optimisationCriteriaGroupBox.Name = "optimisationCriteriaGroupBox";
            this.optimisationCriteriaGroupBox.Size = new System.Drawing.Size(350, 406);
            this.optimisationCriteriaGroupBox.TabIndex = 37;
            this.optimisationCriteriaGroupBox.TabStop = false;
            this.optimisationCriteriaGroupBox.Tag = "ATB#Label2";
            this.optimisationCriteriaGroupBox.Text = "$$Optimization criteria";
            // 
            // tuningStatusGroupBox
            // 
            this.tuningStatusGroupBox.Controls.Add(this.tuningStatusTableLayoutPanel);
            this.tuningStatusGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tuningStatusGroupBox.Location = new System.Drawing.Point(0, 0);
            this.tuningStatusGroupBox.Name = "tuningStatusGroupBox";
            this.tuningStatusGroupBox.Size = new System.Drawing.Size(775, 406);
            this.tuningStatusGroupBox.TabIndex = 1;
            this.tuningStatusGroupBox.TabStop = false;
            this.tuningStatusGroupBox.Tag = "ATB#Label0";
            this.tuningStatusGroupBox.Text = "$$Tuning status";
            // 
            // AutoTuneTabPanelMachineCycle
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tuningStatusGroupBox);
            this.Controls.Add(this.optimisationCriteriaGroupBox);
            this.Controls.Add(this.lblHint);
            this.Name = "AutoTuneTabPanelMachineCycle";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Disable;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Disable;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Disable;
            this.Size = new System.Drawing.Size(1125, 430);
            this.tuningStatusTableLayoutPanel.ResumeLayout(false);
            this.tuningStatusTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tuningPictureBox)).EndInit();
            this.externalProfileFlowLayoutPanel.ResumeLayout(false);
            this.externalProfileFlowLayoutPanel.PerformLayout();
            this.tuningResultFlowLayoutPanel.ResumeLayout(false);
            this.tuningResultFlowLayoutPanel.PerformLayout();
            this.tuningProgressFlowLayoutPanel.ResumeLayout(false);
            this.tuningProgressFlowLayoutPanel.PerformLayout();
            this.tuningInfoFlowLayoutPanel.ResumeLayout(false);
            this.tuningInfoFlowLayoutPanel.PerformLayout();
            this.optimisationCriteriaGroupBox.ResumeLayout(false);
            this.optimisationCriteriaGroupBox.PerformLayout();
            this.tuningStatusGroupBox.ResumeLayout(false);
            this.tuningStatusGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}

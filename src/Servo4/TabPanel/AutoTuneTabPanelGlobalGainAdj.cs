/*
 * A panel that lets the user adjust one drive parameter, the global gain, and write it back. The
 * up/down editor is bound through its designer Tag to the ID_P8_04 parameter. InitializeFromConf
 * links two picture boxes to bitmap entries, resolves the drive device from the kernel, and starts
 * an upload so that the editor shows the drive's value. The Apply button starts a download of that
 * same parameter. Both transfers are started through ServiceStarter by service name, with the
 * parameter wrapped in an object array.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using RENLAVO.SysDev.Architecture;

using ParametersManager;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


using Servo4.OpModes.AutoTune;

using Servo4CommandServices;

using Servo4utils;
using Servo4utils.Services;

namespace Servo4.TabPanel
{
    /// <summary>
    /// Description of AutoTuneTabPanelGlobalGainAdj.
    /// </summary>
    public class AutoTuneTabPanelGlobalGainAdj : AutoTuneTabSubPanel
    {
        /// <summary>
        /// This field is assigned only in InitializeFromConf, and it is the target device for both
        /// the upload and the download services.
        /// </summary>
        private DeviceBrick drive;
        private IContainer components;
        private GroupBox FineTuneControlLoopGroupBox;
        private TableLayoutPanel tableLayoutPanel1;
        private PictureBox GlobalGainAdj1PictureBox;
        /// <summary>
        /// Its Tag binds it to ID_P8_04, and ValueAttribute.Parent is the parameter object handed
        /// to both services.
        /// </summary>
        private Servo4GraphicControls.Numeric.Servo4UpDownFactorEditControl globalGainUpDown;
        private Button applyButton;
        private PictureBox GlobalGainAdj2PictureBox;
        public AutoTuneTabPanelGlobalGainAdj()
        {
            InitializeComponent();
        }
        /// <summary>
        /// This override, like Destroy and DestroyLayout, only forwards to the base class and adds
        /// no behaviour of its own.
        /// </summary>
        public override void BuildLayout(string context) {
            base.BuildLayout(context);

        }

        public override void Destroy() {
            base.Destroy();
        }

        public override void DestroyLayout() {
            base.DestroyLayout();
        }

        public override void InitializeFromConf(IConfiguration opModeConf, ICommandPanel cmdPanel, ICommandManager cmdManager) {
            base.InitializeFromConf(opModeConf, cmdPanel, cmdManager);
            
            //ajout des liaisons pour les bitmap associés aux commandes
            RegisterBitmapLink(GlobalGainAdj1PictureBox, "Label1");
            // Each picture box takes its bitmap from the entry named here, which matches the ATB
            // tag given in the designer.
            RegisterBitmapLink(GlobalGainAdj2PictureBox, "Label2");
            
            // Apply depends on this field, so the button is only meaningful once
            // InitializeFromConf has run.
            drive = ServoUtils.GetDevice(kernel, "DEV#Drive");
            
            // This reads the gain from the drive so the editor opens with the drive's current
            // value. The parameter passed is the parent of the control's value attribute.
            ServiceStarter.Start(drive, "UploadParameter", new object[] { globalGainUpDown.ValueAttribute.Parent });
        }

        void applyButton_Click(object sender, EventArgs e) {
            // This writes back the same parameter that was read during initialization. Edits in
            // the up/down control reach the drive only through this button.
            ServiceStarter.Start(drive, "DownloadParameter", new object[] { globalGainUpDown.ValueAttribute.Parent });
        }

        #region Component Designer generated code
        protected override void Dispose(bool disposing) {
            if (disposing && (null != components)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The table has two equal columns and three auto-sized rows. The gain editor sits top-left
        /// with Apply below it. The first picture spans rows one and two on the right, and the
        /// second picture fills the third row on the right.
        /// </summary>
        private void InitializeComponent()
        {
            this.FineTuneControlLoopGroupBox = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.globalGainUpDown = new Servo4GraphicControls.Numeric.Servo4UpDownFactorEditControl();
            this.GlobalGainAdj1PictureBox = new System.Windows.Forms.PictureBox();
            this.applyButton = new System.Windows.Forms.Button();
            this.GlobalGainAdj2PictureBox = new System.Windows.Forms.PictureBox();
            this.FineTuneControlLoopGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GlobalGainAdj1PictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GlobalGainAdj2PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // FineTuneControlLoopGroupBox
            // 
            this.FineTuneControlLoopGroupBox.Controls.Add(this.tableLayoutPanel1);
            this.FineTuneControlLoopGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.FineTuneControlLoopGroupBox.Location = new System.Drawing.Point(0, 0);
            this.FineTuneControlLoopGroupBox.Name = "FineTuneControlLoopGroupBox";
            this.FineTuneControlLoopGroupBox.Size = new System.Drawing.Size(768, 437);
            this.FineTuneControlLoopGroupBox.TabIndex = 35;
            this.FineTuneControlLoopGroupBox.TabStop = false;
            this.FineTuneControlLoopGroupBox.Tag = "ATB#Label0";
            this.FineTuneControlLoopGroupBox.Text = "$$Fine tune control loop";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Controls.Add(this.globalGainUpDown, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.GlobalGainAdj1PictureBox, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.applyButton, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.GlobalGainAdj2PictureBox, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(762, 418);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // globalGainUpDown
            // 
            this.globalGainUpDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this.globalGainUpDown.LabelAttributeId = "ShortLabel";
            this.globalGainUpDown.Location = new System.Drawing.Point(0, 0);
            this.globalGainUpDown.Margin = new System.Windows.Forms.Padding(0);
            this.globalGainUpDown.Name = "globalGainUpDown";
            this.globalGainUpDown.ReadOnly = false;
            this.globalGainUpDown.Size = new System.Drawing.Size(381, 87);
            this.globalGainUpDown.TabIndex = 1;
            this.globalGainUpDown.Tag = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P8_04";
            this.globalGainUpDown.UnitAttributeId = "UnitLabel";
            this.globalGainUpDown.UpDownFactor = 1.1D;
            this.globalGainUpDown.UpDownStep = 50D;
            this.globalGainUpDown.UsingColumn = false;
            this.globalGainUpDown.ValueAttributeId = "Value";
            // 
            // GlobalGainAdj1PictureBox
            // 
            this.GlobalGainAdj1PictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.GlobalGainAdj1PictureBox.Location = new System.Drawing.Point(436, 3);
            this.GlobalGainAdj1PictureBox.Name = "GlobalGainAdj1PictureBox";
            this.tableLayoutPanel1.SetRowSpan(this.GlobalGainAdj1PictureBox, 2);
            this.GlobalGainAdj1PictureBox.Size = new System.Drawing.Size(271, 197);
            this.GlobalGainAdj1PictureBox.TabIndex = 0;
            this.GlobalGainAdj1PictureBox.TabStop = false;
            this.GlobalGainAdj1PictureBox.Tag = "ATB#Label1";
            // 
            // applyButton
            // 
            this.applyButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.applyButton.Location = new System.Drawing.Point(115, 125);
            this.applyButton.Name = "applyButton";
            this.applyButton.Size = new System.Drawing.Size(150, 40);
            this.applyButton.TabIndex = 2;
            this.applyButton.Tag = "ATB#Label3";
            this.applyButton.Text = "$$Apply";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // GlobalGainAdj2PictureBox
            // 
            this.GlobalGainAdj2PictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.GlobalGainAdj2PictureBox.Location = new System.Drawing.Point(436, 206);
            this.GlobalGainAdj2PictureBox.Name = "GlobalGainAdj2PictureBox";
            this.GlobalGainAdj2PictureBox.Size = new System.Drawing.Size(271, 211);
            this.GlobalGainAdj2PictureBox.TabIndex = 3;
            this.GlobalGainAdj2PictureBox.TabStop = false;
            this.GlobalGainAdj2PictureBox.Tag = "ATB#Label2";
            // 
            // AutoTuneTabPanelGlobalGainAdj
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.FineTuneControlLoopGroupBox);
            this.Name = "AutoTuneTabPanelGlobalGainAdj";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET_VALUE;
            this.Size = new System.Drawing.Size(768, 437);
            this.FineTuneControlLoopGroupBox.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GlobalGainAdj1PictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GlobalGainAdj2PictureBox)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}

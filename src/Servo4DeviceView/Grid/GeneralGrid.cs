/*
 * Builds two WinForms panels that each show a Servo4Grid below a banner of icons with the labels
 * "non persistent" and "need reboot". Each panel hands its grid to the base class through the
 * overridden GridPanel property. GeneralGrid sets sizes and positions in code. InitialWizardGrid
 * reads its layout from resources and adds a control-mode combo tied to one device parameter path.
 * Both build all child controls in InitializeComponent, which the constructor calls.
 */
using System.Windows.Forms;
using DeviceView.TabsPanel;
using ParametersManager;
using Syncfusion.Windows.Forms.Tools;
using System.Drawing;
using System.Xml.Serialization;
using Syncfusion.Windows.Forms;

namespace Servo4DeviceView.Grid
{
    internal class GeneralGrid : BaseFunctionalPanelForGrid
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.PictureBox nonPersistentPictureBox;
        private Servo4Grid gridPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelBanner;
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// The label is hidden and zero wide, so its namespace text takes no space in the layout.
        /// </summary>
        private System.Windows.Forms.Label MyNameSpace;

        public GeneralGrid()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// The base class reaches the grid only through this property. It returns null until
        /// InitializeComponent has run, including during the base constructor.
        /// </summary>
        protected override Servo4Grid GridPanel { get { return this.gridPanel; } }

        protected override void Dispose(bool disposing)
        {
            // The container is only disposed when disposing is true; a finalizer-driven call goes
            // straight to the base.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is added before the top-docked banner because WinForms docks later-added
        /// controls first, so the filled grid takes only the space left below the banner.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label labelNeedReboot_Text;
            System.Windows.Forms.Label labelNonPersistent_Text;
            this.nonPersistentPictureBox = new System.Windows.Forms.PictureBox();
            this.gridPanel = new Servo4Grid();
            this.flowLayoutPanelBanner = new System.Windows.Forms.FlowLayoutPanel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.MyNameSpace = new System.Windows.Forms.Label();
            labelNeedReboot_Text = new System.Windows.Forms.Label();
            labelNonPersistent_Text = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.nonPersistentPictureBox)).BeginInit();
            this.flowLayoutPanelBanner.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // nonPersistentPictureBox
            // 
            this.nonPersistentPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.nonPersistentPictureBox.Image = global::Servo4DeviceView.Properties.Resources.Volatile;
            this.nonPersistentPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.nonPersistentPictureBox.Location = new System.Drawing.Point(3, 3);
            this.nonPersistentPictureBox.Name = "nonPersistentPictureBox";
            this.nonPersistentPictureBox.Size = new System.Drawing.Size(20, 20);
            this.nonPersistentPictureBox.TabIndex = 2;
            this.nonPersistentPictureBox.TabStop = false;
            // 
            // gridPanel
            // 
            this.gridPanel.CanBeClosed = true;
            this.gridPanel.DisplayWarningBeforeClosing = false;
            this.gridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridPanel.Location = new System.Drawing.Point(0, 26);
            this.gridPanel.Name = "gridPanel";
            this.gridPanel.PanelContainerOwner = null;
            this.gridPanel.PropertyObjectType = null;
            this.gridPanel.PSBackColor.AttributeName = "";
            this.gridPanel.PSBackColor.AttributeType = "";
            this.gridPanel.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.gridPanel.PSVisible.AttributeName = "";
            this.gridPanel.PSVisible.AttributeType = "";
            this.gridPanel.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.gridPanel.PSWidgetIdentifer.AttributeName = "";
            this.gridPanel.PSWidgetIdentifer.AttributeType = "";
            this.gridPanel.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.gridPanel.Size = new System.Drawing.Size(404, 356);
            this.gridPanel.TabIndex = 5;
            // 
            // labelNeedReboot_Text
            // 
            labelNeedReboot_Text.AutoSize = true;
            labelNeedReboot_Text.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            labelNeedReboot_Text.Location = new System.Drawing.Point(154, 0);
            labelNeedReboot_Text.Name = "labelNeedReboot_Text";
            labelNeedReboot_Text.Padding = new System.Windows.Forms.Padding(0, 5, 0, 2);
            labelNeedReboot_Text.Size = new System.Drawing.Size(64, 20);
            labelNeedReboot_Text.TabIndex = 1;
            labelNeedReboot_Text.Text = "need reboot";
            labelNeedReboot_Text.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // flowLayoutPanelBanner
            // 
            this.flowLayoutPanelBanner.Controls.Add(this.nonPersistentPictureBox);
            this.flowLayoutPanelBanner.Controls.Add(labelNonPersistent_Text);
            this.flowLayoutPanelBanner.Controls.Add(this.pictureBox1);
            this.flowLayoutPanelBanner.Controls.Add(labelNeedReboot_Text);
            this.flowLayoutPanelBanner.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanelBanner.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanelBanner.Name = "flowLayoutPanelBanner";
            this.flowLayoutPanelBanner.Size = new System.Drawing.Size(404, 26);
            this.flowLayoutPanelBanner.TabIndex = 4;
            // 
            // labelNonPersistent_Text
            // 
            labelNonPersistent_Text.AutoSize = true;
            labelNonPersistent_Text.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            labelNonPersistent_Text.Location = new System.Drawing.Point(29, 0);
            labelNonPersistent_Text.Name = "labelNonPersistent_Text";
            labelNonPersistent_Text.Padding = new System.Windows.Forms.Padding(0, 5, 20, 2);
            labelNonPersistent_Text.Size = new System.Drawing.Size(93, 20);
            labelNonPersistent_Text.TabIndex = 1;
            labelNonPersistent_Text.Text = "non persistent";
            labelNonPersistent_Text.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pictureBox1.Image = global::Servo4DeviceView.Properties.Resources.NeedReboot;
            this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.pictureBox1.Location = new System.Drawing.Point(128, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(20, 20);
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // MyNameSpace
            // 
            this.MyNameSpace.Dock = System.Windows.Forms.DockStyle.Right;
            this.MyNameSpace.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.MyNameSpace.Location = new System.Drawing.Point(404, 0);
            this.MyNameSpace.Name = "MyNameSpace";
            this.MyNameSpace.Size = new System.Drawing.Size(0, 382);
            this.MyNameSpace.TabIndex = 6;
            this.MyNameSpace.Text = "Servo4DeviceView.Grid";
            this.MyNameSpace.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.MyNameSpace.Visible = false;
            // 
            // GeneralGrid
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridPanel);
            this.Controls.Add(this.flowLayoutPanelBanner);
            this.Controls.Add(this.MyNameSpace);
            this.Name = "GeneralGrid";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.Size = new System.Drawing.Size(404, 382);
            ((System.ComponentModel.ISupportInitialize)(this.nonPersistentPictureBox)).EndInit();
            this.flowLayoutPanelBanner.ResumeLayout(false);
            this.flowLayoutPanelBanner.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }


    /// <summary>
    /// This has the same grid and banner as GeneralGrid plus a control-mode selector. Sizes,
    /// positions and label texts come from the resource file.
    /// </summary>
    internal class InitialWizardGrid : BaseFunctionalPanelForGrid
    {
        private System.ComponentModel.IContainer components = null;
        private Servo4Grid gridPanelInitialWizard;
        private System.Windows.Forms.Label MyNameSpace;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelBanner;
        /// <summary>
        /// Its ParameterFullPath and AttributeId are set in InitializeComponent, with
        /// SendValueToDevice set to false.
        /// </summary>
        private Servo4GraphicControls.Combos.ComboControl comboBoxControlMode;
        private System.Windows.Forms.PictureBox nonPersistentPictureBox;
        private System.Windows.Forms.PictureBox pictureBox1;

        public InitialWizardGrid()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// This returns null until InitializeComponent has run.
        /// </summary>
        protected override Servo4Grid GridPanel { get { return this.gridPanelInitialWizard; } }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// ApplyResources sets each control's properties from resource entries keyed by that
        /// control's name. The banner's docking also comes from there, so where the grid sits
        /// relative to the banner depends on those resource values.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.Label labelControlMode_Text;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitialWizardGrid));
            System.Windows.Forms.Label labelNonPersistent_Text;
            System.Windows.Forms.Label labelNeedReboot_Text;
            this.MyNameSpace = new System.Windows.Forms.Label();
            this.flowLayoutPanelBanner = new System.Windows.Forms.FlowLayoutPanel();
            this.comboBoxControlMode = new Servo4GraphicControls.Combos.ComboControl();
            this.nonPersistentPictureBox = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.gridPanelInitialWizard = new Servo4Grid();
            labelControlMode_Text = new System.Windows.Forms.Label();
            labelNonPersistent_Text = new System.Windows.Forms.Label();
            labelNeedReboot_Text = new System.Windows.Forms.Label();
            this.flowLayoutPanelBanner.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nonPersistentPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControlMode_Text
            // 
            resources.ApplyResources(labelControlMode_Text, "labelControlMode_Text");
            labelControlMode_Text.Name = "labelControlMode_Text";
            // 
            // labelNonPersistent_Text
            // 
            resources.ApplyResources(labelNonPersistent_Text, "labelNonPersistent_Text");
            labelNonPersistent_Text.Name = "labelNonPersistent_Text";
            // 
            // labelNeedReboot_Text
            // 
            resources.ApplyResources(labelNeedReboot_Text, "labelNeedReboot_Text");
            labelNeedReboot_Text.Name = "labelNeedReboot_Text";
            // 
            // MyNameSpace
            // 
            resources.ApplyResources(this.MyNameSpace, "MyNameSpace");
            this.MyNameSpace.Name = "MyNameSpace";
            // 
            // flowLayoutPanelBanner
            // 
            this.flowLayoutPanelBanner.Controls.Add(labelControlMode_Text);
            this.flowLayoutPanelBanner.Controls.Add(this.comboBoxControlMode);
            this.flowLayoutPanelBanner.Controls.Add(this.nonPersistentPictureBox);
            this.flowLayoutPanelBanner.Controls.Add(labelNonPersistent_Text);
            this.flowLayoutPanelBanner.Controls.Add(this.pictureBox1);
            this.flowLayoutPanelBanner.Controls.Add(labelNeedReboot_Text);
            resources.ApplyResources(this.flowLayoutPanelBanner, "flowLayoutPanelBanner");
            this.flowLayoutPanelBanner.Name = "flowLayoutPanelBanner";
            // 
            // comboBoxControlMode
            // 
            this.comboBoxControlMode.AttributeId = "Value";
            this.comboBoxControlMode.ComboBackColor = System.Drawing.SystemColors.Window;
            this.comboBoxControlMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxControlMode.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxControlMode, "comboBoxControlMode");
            this.comboBoxControlMode.Name = "comboBoxControlMode";
            this.comboBoxControlMode.ParameterFullPath = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P1_01_AB";
            this.comboBoxControlMode.SendValueToDevice = false;
            // 
            // nonPersistentPictureBox
            // 
            resources.ApplyResources(this.nonPersistentPictureBox, "nonPersistentPictureBox");
            this.nonPersistentPictureBox.Image = global::Servo4DeviceView.Properties.Resources.Volatile;
            this.nonPersistentPictureBox.Name = "nonPersistentPictureBox";
            this.nonPersistentPictureBox.TabStop = false;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Image = global::Servo4DeviceView.Properties.Resources.NeedReboot;
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // gridPanelInitialWizard
            // 
            this.gridPanelInitialWizard.CanBeClosed = true;
            this.gridPanelInitialWizard.DisplayWarningBeforeClosing = false;
            resources.ApplyResources(this.gridPanelInitialWizard, "gridPanelInitialWizard");
            this.gridPanelInitialWizard.Name = "gridPanelInitialWizard";
            this.gridPanelInitialWizard.PanelContainerOwner = null;
            this.gridPanelInitialWizard.PropertyObjectType = null;
            this.gridPanelInitialWizard.PSBackColor.AttributeName = "";
            this.gridPanelInitialWizard.PSBackColor.AttributeType = "";
            this.gridPanelInitialWizard.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.gridPanelInitialWizard.PSVisible.AttributeName = "";
            this.gridPanelInitialWizard.PSVisible.AttributeType = "";
            this.gridPanelInitialWizard.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.gridPanelInitialWizard.PSWidgetIdentifer.AttributeName = "";
            this.gridPanelInitialWizard.PSWidgetIdentifer.AttributeType = "";
            this.gridPanelInitialWizard.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            // 
            // InitialWizardGrid
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridPanelInitialWizard);
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.flowLayoutPanelBanner);
            this.Name = "InitialWizardGrid";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.flowLayoutPanelBanner.ResumeLayout(false);
            this.flowLayoutPanelBanner.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nonPersistentPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }


}

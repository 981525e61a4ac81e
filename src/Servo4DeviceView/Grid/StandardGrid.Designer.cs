using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using GUILibraryInterfaces;
using static GUILibraryInterfaces.Common.PropertyModel;
using System.ComponentModel;
using Servo4DeviceView.Grid;
using GUILibraryInterfaces.BaseClassContainer;
using Servo4GraphicControls.Combos;

namespace Servo4DeviceView.Grid
{
    internal partial class StandardGrid:
    BaseFunctionalPanelForGrid
    {

        #region Component Designer generated code

#pragma warning disable 612
        /// <summary>
        /// Container des composants à l'usage du Designer
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne pas modifier
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InitialWizardGrid));
            this.MyNameSpace = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelControlMode_Text = new System.Windows.Forms.Label();
            this.flowLayoutPanelBanner = new System.Windows.Forms.FlowLayoutPanel();
            this.comboBoxControlMode = new Servo4GraphicControls.Combos.ComboControl();
            this.nonPersistentPictureBox = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.Label labelNonPersistent_Text = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            System.Windows.Forms.Label labelNeedReboot_Text = new System.Windows.Forms.Label();
            this.gridPanelInitialWizard = new global::Servo4DeviceView.Grid.Servo4Grid();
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
            this.gridPanelInitialWizard.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.gridPanelInitialWizard.PSVisible.AttributeName = "";
            this.gridPanelInitialWizard.PSVisible.AttributeType = "";
            this.gridPanelInitialWizard.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.gridPanelInitialWizard.PSWidgetIdentifer.AttributeName = "";
            this.gridPanelInitialWizard.PSWidgetIdentifer.AttributeType = "";
            this.gridPanelInitialWizard.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            // 
            // StandardGrid
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridPanelInitialWizard);
            this.Controls.Add(this.MyNameSpace);
            this.Controls.Add(this.flowLayoutPanelBanner);
            this.Name = "StandardGrid";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.SET;
            this.flowLayoutPanelBanner.ResumeLayout(false);
            this.flowLayoutPanelBanner.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nonPersistentPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
        #pragma warning restore 612
        #endregion

        private Servo4Grid gridPanelInitialWizard;
        private System.Windows.Forms.Label MyNameSpace;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelBanner;
        private ComboControl comboBoxControlMode;
        private PictureBox nonPersistentPictureBox;
        private PictureBox pictureBox1;
    }
}

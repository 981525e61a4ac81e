using DeviceView.ControlPanel.Controls;

namespace DeviceView.ControlPanel.ATVZones
{
    partial class ATVActivateZone
    {
        #region Component Designer generated code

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVActivateZone));
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.commutatorTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.commutatorButtonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.disconnectButton = new global::DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.connectButton = new global::DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.leverCommutator = new global::DeviceView.ControlPanel.Controls.LeverSwitch();
            this.tableLayoutPanelTitleBar = new global::System.Windows.Forms.TableLayoutPanel();
            this.titleLabel = new global::System.Windows.Forms.Label();
            this.titlePicturePanel = new global::System.Windows.Forms.Panel();
            this.titlePictureBox = new global::System.Windows.Forms.PictureBox();
            this.tableLayoutPanel.SuspendLayout();
            this.commutatorTableLayoutPanel.SuspendLayout();
            this.commutatorButtonsTableLayoutPanel.SuspendLayout();
            this.tableLayoutPanelTitleBar.SuspendLayout();
            this.titlePicturePanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.commutatorTableLayoutPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanelTitleBar, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // commutatorTableLayoutPanel
            // 
            resources.ApplyResources(this.commutatorTableLayoutPanel, "commutatorTableLayoutPanel");
            this.commutatorTableLayoutPanel.Controls.Add(this.commutatorButtonsTableLayoutPanel, 0, 0);
            this.commutatorTableLayoutPanel.Controls.Add(this.leverCommutator, 0, 0);
            this.commutatorTableLayoutPanel.Name = "commutatorTableLayoutPanel";
            // 
            // commutatorButtonsTableLayoutPanel
            // 
            resources.ApplyResources(this.commutatorButtonsTableLayoutPanel, "commutatorButtonsTableLayoutPanel");
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.disconnectButton, 0, 1);
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.connectButton, 0, 0);
            this.commutatorButtonsTableLayoutPanel.Name = "commutatorButtonsTableLayoutPanel";
            // 
            // disconnectButton
            // 
            resources.ApplyResources(this.disconnectButton, "disconnectButton");
            this.disconnectButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2010;
            this.disconnectButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Solid;
            this.disconnectButton.Name = "disconnectButton";
            this.disconnectButton.PushButton = true;
            this.disconnectButton.UseVisualStyle = true;
            this.disconnectButton.Click += new global::System.EventHandler(this.InactiveButton_Click);
            // 
            // connectButton
            // 
            resources.ApplyResources(this.connectButton, "connectButton");
            this.connectButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2010;
            this.connectButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Solid;
            this.connectButton.Name = "connectButton";
            this.connectButton.PushButton = true;
            this.connectButton.UseVisualStyle = true;
            this.connectButton.Click += new global::System.EventHandler(this.ActiveButton_Click);
            // 
            // leverCommutator
            // 
            resources.ApplyResources(this.leverCommutator, "leverCommutator");
            this.leverCommutator.Name = "leverCommutator";
            this.leverCommutator.UseVisualStyleBackColor = true;
            this.leverCommutator.Click += new global::System.EventHandler(this.Lever_Click);
            // 
            // tableLayoutPanelTitleBar
            // 
            resources.ApplyResources(this.tableLayoutPanelTitleBar, "tableLayoutPanelTitleBar");
            this.tableLayoutPanelTitleBar.Controls.Add(this.titleLabel, 1, 0);
            this.tableLayoutPanelTitleBar.Controls.Add(this.titlePicturePanel, 0, 0);
            this.tableLayoutPanelTitleBar.Name = "tableLayoutPanelTitleBar";
            // 
            // titleLabel
            // 
            resources.ApplyResources(this.titleLabel, "titleLabel");
            this.titleLabel.Name = "titleLabel";
            // 
            // titlePicturePanel
            // 
            this.titlePicturePanel.Controls.Add(this.titlePictureBox);
            resources.ApplyResources(this.titlePicturePanel, "titlePicturePanel");
            this.titlePicturePanel.Name = "titlePicturePanel";
            // 
            // titlePictureBox
            // 
            resources.ApplyResources(this.titlePictureBox, "titlePictureBox");
            this.titlePictureBox.Name = "titlePictureBox";
            this.titlePictureBox.TabStop = false;
            // 
            // ATVActivateZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ATVActivateZone";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.tableLayoutPanel.ResumeLayout(false);
            this.commutatorTableLayoutPanel.ResumeLayout(false);
            this.commutatorTableLayoutPanel.PerformLayout();
            this.commutatorButtonsTableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanelTitleBar.ResumeLayout(false);
            this.titlePicturePanel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTitleBar;
        private System.Windows.Forms.PictureBox titlePictureBox;
        private System.Windows.Forms.Panel titlePicturePanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel commutatorTableLayoutPanel;
        private LeverSwitch leverCommutator;
        private System.Windows.Forms.TableLayoutPanel commutatorButtonsTableLayoutPanel;
        private RectangularShadedButton disconnectButton;
        private RectangularShadedButton connectButton;
    }
}

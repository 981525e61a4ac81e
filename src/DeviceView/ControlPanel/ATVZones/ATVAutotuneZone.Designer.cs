using DeviceView.ControlPanel.Controls;

namespace DeviceView.ControlPanel.ATVZones
{
    partial class ATVAutotuneZone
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ATVAutotuneZone));
            this.tableLayoutPanel = new global::System.Windows.Forms.TableLayoutPanel();
            this.controlsPanel = new global::System.Windows.Forms.Panel();
            this.triggerPanel = new global::System.Windows.Forms.Panel();
            this.autotuneButton = new global::DeviceView.ControlPanel.Controls.RectangularShadedButton();
            this.tableLayoutPanelTitleBar = new global::System.Windows.Forms.TableLayoutPanel();
            this.titleLabel = new global::System.Windows.Forms.Label();
            this.titlePicturePanel = new global::System.Windows.Forms.Panel();
            this.titlePictureBox = new global::System.Windows.Forms.PictureBox();
            this.tableLayoutPanel.SuspendLayout();
            this.controlsPanel.SuspendLayout();
            this.triggerPanel.SuspendLayout();
            this.tableLayoutPanelTitleBar.SuspendLayout();
            this.titlePicturePanel.SuspendLayout();
            ((global::System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.Controls.Add(this.controlsPanel, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.tableLayoutPanelTitleBar, 0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // controlsPanel
            // 
            this.controlsPanel.Controls.Add(this.triggerPanel);
            resources.ApplyResources(this.controlsPanel, "controlsPanel");
            this.controlsPanel.Name = "controlsPanel";
            // 
            // triggerPanel
            // 
            this.triggerPanel.Controls.Add(this.autotuneButton);
            resources.ApplyResources(this.triggerPanel, "triggerPanel");
            this.triggerPanel.Name = "triggerPanel";
            // 
            // autotuneButton
            // 
            resources.ApplyResources(this.autotuneButton, "autotuneButton");
            this.autotuneButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2010;
            this.autotuneButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Solid;
            this.autotuneButton.Name = "autotuneButton";
            this.autotuneButton.PushButton = true;
            this.autotuneButton.UseVisualStyle = true;
            this.autotuneButton.UseVisualStyleBackColor = true;
            this.autotuneButton.Click += new global::System.EventHandler(this.AutotuneButton_Click);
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
            // ATVAutotuneZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ATVAutotuneZone";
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
            this.controlsPanel.ResumeLayout(false);
            this.triggerPanel.ResumeLayout(false);
            this.tableLayoutPanelTitleBar.ResumeLayout(false);
            this.titlePicturePanel.ResumeLayout(false);
            ((global::System.ComponentModel.ISupportInitialize)(this.titlePictureBox)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel controlsPanel;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTitleBar;
        private System.Windows.Forms.PictureBox titlePictureBox;
        private System.Windows.Forms.Panel titlePicturePanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private RectangularShadedButton autotuneButton;
        private System.Windows.Forms.Panel triggerPanel;

    }
}

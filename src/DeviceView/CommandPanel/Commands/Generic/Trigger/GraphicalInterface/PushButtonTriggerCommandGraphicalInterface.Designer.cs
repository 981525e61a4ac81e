namespace DeviceView.CommandPanel.Commands.Generic.Trigger.GraphicalInterface
{
    partial class PushButtonTriggerCommandGraphicalInterface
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
        private void InitializeComponent()
        {
            this.triggerPanel = new System.Windows.Forms.Panel();
            this.triggerButton = new DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton();
            this.triggerPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // triggerPanel
            // 
            this.triggerPanel.Controls.Add(this.triggerButton);
            this.triggerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.triggerPanel.Location = new System.Drawing.Point(0, 0);
            this.triggerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.triggerPanel.Name = "triggerPanel";
            this.triggerPanel.Size = new System.Drawing.Size(104, 81);
            this.triggerPanel.TabIndex = 0;
            // 
            // triggerButton
            // 
            this.triggerButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.triggerButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
            this.triggerButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Office2007Button;
            this.triggerButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.triggerButton.Location = new System.Drawing.Point(15, 27);
            this.triggerButton.Name = "triggerButton";
            this.triggerButton.PushButton = true;
            this.triggerButton.Size = new System.Drawing.Size(74, 27);
            this.triggerButton.TabIndex = 0;
            this.triggerButton.Text = "triggerButton";
            this.triggerButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.triggerButton.UseVisualStyle = true;
            this.triggerButton.UseVisualStyleBackColor = true;
            // 
            // ControlsPanel
            // 
            this.ControlsPanel.Controls.Add(this.triggerPanel);
            // 
            // PushButtonTriggerCommandGraphicalInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "PushButtonTriggerCommandGraphicalInterface";
            this.triggerPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        private DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton triggerButton;
        private System.Windows.Forms.Panel triggerPanel;
    }
}

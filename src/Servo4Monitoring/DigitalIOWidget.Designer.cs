using Servo4GraphicControls.Display;

namespace Servo4Monitoring
{
    partial class DigitalIOWidget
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
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.booleanDisplay = new BooleanDisplay();
            this.titleLabel = new System.Windows.Forms.Label();
            this.forceCheckBox = new System.Windows.Forms.CheckBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 4;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 51F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.booleanDisplay, 1, 0);
            this.mainLayout.Controls.Add(this.titleLabel, 0, 0);
            this.mainLayout.Controls.Add(this.forceCheckBox, 2, 0);
            this.mainLayout.Controls.Add(this.descriptionLabel, 3, 0);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 1;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Size = new System.Drawing.Size(360, 20);
            this.mainLayout.TabIndex = 0;
            // 
            // booleanDisplay
            // 
            this.booleanDisplay.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.booleanDisplay.BorderThickness = 2;
            this.booleanDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.booleanDisplay.Forceable = false;
            this.booleanDisplay.Forced = true;
            this.booleanDisplay.Location = new System.Drawing.Point(49, 2);
            this.booleanDisplay.Margin = new System.Windows.Forms.Padding(0);
            this.booleanDisplay.Name = "booleanDisplay";
            this.booleanDisplay.SelectedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.booleanDisplay.Size = new System.Drawing.Size(32, 16);
            this.booleanDisplay.TabIndex = 0;
            this.booleanDisplay.Value = true;
            this.booleanDisplay.ValueClicked += new BooleanDisplay.ValueClickedEvent(this.booleanDisplay_ValueClicked);
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new System.Drawing.Point(4, 3);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(4, 0, 1, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(35, 13);
            this.titleLabel.TabIndex = 1;
            this.titleLabel.Text = "title";
            // 
            // forceCheckBox
            // 
            this.forceCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.forceCheckBox.AutoCheck = false;
            this.forceCheckBox.AutoSize = true;
            this.forceCheckBox.Location = new System.Drawing.Point(100, 3);
            this.forceCheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.forceCheckBox.Name = "forceCheckBox";
            this.forceCheckBox.Size = new System.Drawing.Size(15, 14);
            this.forceCheckBox.TabIndex = 2;
            this.forceCheckBox.UseVisualStyleBackColor = true;
            this.forceCheckBox.Click += new System.EventHandler(this.forceCheckBox_Click);
            this.forceCheckBox.CheckedChanged += new System.EventHandler(this.forceCheckBox_CheckedChanged);
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new System.Drawing.Point(128, 3);
            this.descriptionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 1, 0);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(231, 13);
            this.descriptionLabel.TabIndex = 3;
            this.descriptionLabel.Text = "description";
            // 
            // DigitalIOWidget
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.mainLayout);
            this.Name = "DigitalIOWidget";
            this.Size = new System.Drawing.Size(360, 20);
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private BooleanDisplay booleanDisplay;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.CheckBox forceCheckBox;
        private System.Windows.Forms.Label descriptionLabel;
    }
}

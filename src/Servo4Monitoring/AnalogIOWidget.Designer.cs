namespace Servo4Monitoring
{
    partial class AnalogIOWidget
    {
        /// <summary> 
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Nettoyage des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
            this.analogDisplay = new Servo4GraphicControls.Display.AnalogDisplay();
            this.titleLabel = new System.Windows.Forms.Label();
            this.forceCheckBox = new System.Windows.Forms.CheckBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 4;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 79F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 151F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Controls.Add(this.analogDisplay, 1, 0);
            this.mainLayout.Controls.Add(this.titleLabel, 0, 0);
            this.mainLayout.Controls.Add(this.forceCheckBox, 2, 0);
            this.mainLayout.Controls.Add(this.descriptionLabel, 3, 0);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Margin = new System.Windows.Forms.Padding(0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 1;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Size = new System.Drawing.Size(605, 34);
            this.mainLayout.TabIndex = 0;
            // 
            // analogDisplay
            // 
            this.analogDisplay.BorderThickness = 2;
            this.analogDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.analogDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.analogDisplay.Forceable = false;
            this.analogDisplay.Forced = true;
            this.analogDisplay.Location = new System.Drawing.Point(79, 0);
            this.analogDisplay.Margin = new System.Windows.Forms.Padding(0);
            this.analogDisplay.Name = "analogDisplay";
            this.analogDisplay.ReadOnly = true;
            this.analogDisplay.SelectedFont = new System.Drawing.Font("Lucida Console", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.analogDisplay.Size = new System.Drawing.Size(151, 34);
            this.analogDisplay.TabIndex = 0;
            this.analogDisplay.Value = null;
            this.analogDisplay.NewValueEntered += new Servo4GraphicControls.Display.AnalogDisplay.NewValueEnteredEvent(this.analogDisplay_NewValueEntered);
            this.analogDisplay.DisplayModeValueNeeded += new Servo4GraphicControls.Display.AnalogDisplay.ValueNeededEvent(this.analogDisplay_DisplayModeValueNeeded);
            this.analogDisplay.EditModeValueNeeded += new Servo4GraphicControls.Display.AnalogDisplay.ValueNeededEvent(this.analogDisplay_EditModeValueNeeded);
            // 
            // titleLabel
            // 
            this.titleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new System.Drawing.Point(4, 10);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(4, 0, 1, 0);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(74, 13);
            this.titleLabel.TabIndex = 1;
            this.titleLabel.Text = "title";
            // 
            // forceCheckBox
            // 
            this.forceCheckBox.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.forceCheckBox.AutoCheck = false;
            this.forceCheckBox.AutoSize = true;
            this.forceCheckBox.Location = new System.Drawing.Point(236, 10);
            this.forceCheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.forceCheckBox.Name = "forceCheckBox";
            this.forceCheckBox.Size = new System.Drawing.Size(15, 14);
            this.forceCheckBox.TabIndex = 2;
            this.forceCheckBox.UseVisualStyleBackColor = true;
            this.forceCheckBox.Visible = false;
            this.forceCheckBox.CheckedChanged += new System.EventHandler(this.forceCheckBox_CheckedChanged);
            this.forceCheckBox.Click += new System.EventHandler(this.forceCheckBox_Click);
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.descriptionLabel.AutoSize = true;
            this.descriptionLabel.Location = new System.Drawing.Point(262, 10);
            this.descriptionLabel.Margin = new System.Windows.Forms.Padding(4, 0, 1, 0);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(342, 13);
            this.descriptionLabel.TabIndex = 3;
            this.descriptionLabel.Text = "description";
            // 
            // AnalogIOWidget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.Name = "AnalogIOWidget";
            this.Size = new System.Drawing.Size(605, 34);
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private Servo4GraphicControls.Display.AnalogDisplay analogDisplay;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.CheckBox forceCheckBox;
        private System.Windows.Forms.Label descriptionLabel;
    }
}

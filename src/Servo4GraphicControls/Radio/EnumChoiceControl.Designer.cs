namespace Servo4GraphicControls.Radio
{
    partial class EnumChoiceControl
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
            this.enumLayout = new System.Windows.Forms.TableLayoutPanel();
            this.longLabelLabel = new System.Windows.Forms.Label();
            this.radioButtonsLayout = new System.Windows.Forms.TableLayoutPanel();
            this.enumLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // enumLayout
            // 
            this.enumLayout.ColumnCount = 2;
            this.enumLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.enumLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.enumLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.enumLayout.Controls.Add(this.longLabelLabel, 0, 0);
            this.enumLayout.Controls.Add(this.radioButtonsLayout, 1, 0);
            this.enumLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.enumLayout.Location = new System.Drawing.Point(0, 0);
            this.enumLayout.Name = "enumLayout";
            this.enumLayout.RowCount = 1;
            this.enumLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.enumLayout.Size = new System.Drawing.Size(407, 49);
            this.enumLayout.TabIndex = 0;
            // 
            // longLabelLabel
            // 
            this.longLabelLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.longLabelLabel.AutoSize = true;
            this.longLabelLabel.Location = new System.Drawing.Point(3, 18);
            this.longLabelLabel.Name = "longLabelLabel";
            this.longLabelLabel.Size = new System.Drawing.Size(52, 13);
            this.longLabelLabel.TabIndex = 0;
            this.longLabelLabel.Text = "long label";
            this.longLabelLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // radioButtonsLayout
            // 
            this.radioButtonsLayout.ColumnCount = 1;
            this.radioButtonsLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.radioButtonsLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.radioButtonsLayout.Location = new System.Drawing.Point(58, 0);
            this.radioButtonsLayout.Margin = new System.Windows.Forms.Padding(0);
            this.radioButtonsLayout.Name = "radioButtonsLayout";
            this.radioButtonsLayout.RowCount = 1;
            this.radioButtonsLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 49F));
            this.radioButtonsLayout.Size = new System.Drawing.Size(349, 49);
            this.radioButtonsLayout.TabIndex = 1;
            // 
            // EnumChoiceControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.enumLayout);
            this.Name = "EnumChoiceControl";
            this.Size = new System.Drawing.Size(407, 49);
            this.enumLayout.ResumeLayout(false);
            this.enumLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel enumLayout;
        private System.Windows.Forms.Label longLabelLabel;
        private System.Windows.Forms.TableLayoutPanel radioButtonsLayout;
    }
}

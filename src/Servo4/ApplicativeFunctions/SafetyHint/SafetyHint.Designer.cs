using System.Windows.Forms;
namespace Servo4.ApplicativeFunctions.SafetyHint
{
    partial class SafetyHint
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.richTextBoxAvoidance = new System.Windows.Forms.Label();
			this.labelTitle = new System.Windows.Forms.Label();
			this.pictureBoxExclam = new System.Windows.Forms.PictureBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelHazard = new System.Windows.Forms.Label();
			this.richTextBoxConsequence = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExclam)).BeginInit();
			this.panel1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// richTextBoxAvoidance
			// 
			this.richTextBoxAvoidance.BackColor = System.Drawing.Color.White;
			this.richTextBoxAvoidance.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBoxAvoidance.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.richTextBoxAvoidance.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.richTextBoxAvoidance.Location = new System.Drawing.Point(3, 75);
			this.richTextBoxAvoidance.Name = "richTextBoxAvoidance";
			this.richTextBoxAvoidance.Padding = new System.Windows.Forms.Padding(13, 0, 0, 0);
			this.richTextBoxAvoidance.Size = new System.Drawing.Size(365, 209);
			this.richTextBoxAvoidance.TabIndex = 14;
			this.richTextBoxAvoidance.Text = "DT_StatementOfAvoidance";
			// 
			// labelTitle
			// 
			this.labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.labelTitle.AutoSize = true;
			this.labelTitle.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Bold);
			this.labelTitle.ForeColor = System.Drawing.Color.White;
			this.labelTitle.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelTitle.Location = new System.Drawing.Point(99, 3);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new System.Drawing.Size(186, 32);
			this.labelTitle.TabIndex = 0;
			this.labelTitle.Text = "DT_DANGER";
			// 
			// pictureBoxExclam
			// 
			this.pictureBoxExclam.Image = global::Servo4.ApplicativeFunctions.Properties.Resources.ExclamWhite;
			this.pictureBoxExclam.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBoxExclam.InitialImage = null;
			this.pictureBoxExclam.Location = new System.Drawing.Point(61, 3);
			this.pictureBoxExclam.Name = "pictureBoxExclam";
			this.pictureBoxExclam.Size = new System.Drawing.Size(32, 32);
			this.pictureBoxExclam.TabIndex = 1;
			this.pictureBoxExclam.TabStop = false;
			// 
			// panel1
			// 
			this.panel1.AutoSize = true;
			this.panel1.BackColor = System.Drawing.Color.Red;
			this.panel1.Controls.Add(this.pictureBoxExclam);
			this.panel1.Controls.Add(this.labelTitle);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(371, 40);
			this.panel1.TabIndex = 11;
			// 
			// labelHazard
			// 
			this.labelHazard.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelHazard.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.labelHazard.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.labelHazard.Location = new System.Drawing.Point(3, 40);
			this.labelHazard.Name = "labelHazard";
			this.labelHazard.Padding = new System.Windows.Forms.Padding(10, 10, 0, 0);
			this.labelHazard.Size = new System.Drawing.Size(365, 35);
			this.labelHazard.TabIndex = 12;
			this.labelHazard.Text = "DT_StatementOfHazard";
			// 
			// richTextBoxConsequence
			// 
			this.richTextBoxConsequence.AutoSize = true;
			this.richTextBoxConsequence.BackColor = System.Drawing.Color.White;
			this.richTextBoxConsequence.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBoxConsequence.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.richTextBoxConsequence.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.richTextBoxConsequence.Location = new System.Drawing.Point(3, 284);
			this.richTextBoxConsequence.Name = "richTextBoxConsequence";
			this.richTextBoxConsequence.Padding = new System.Windows.Forms.Padding(13, 0, 0, 0);
			this.richTextBoxConsequence.Size = new System.Drawing.Size(365, 35);
			this.richTextBoxConsequence.TabIndex = 13;
			this.richTextBoxConsequence.Text = "DT_StatementOfConsequence";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelHazard, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.richTextBoxConsequence, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.richTextBoxAvoidance, 0, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(371, 319);
			this.tableLayoutPanel1.TabIndex = 15;
			// 
			// SafetyHint
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "SafetyHint";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.Size = new System.Drawing.Size(371, 319);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxExclam)).EndInit();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

        }        
        #endregion
		private Label richTextBoxAvoidance;
		private Label labelTitle;
		private PictureBox pictureBoxExclam;
		private Panel panel1;
        private Label labelHazard;
        private Label richTextBoxConsequence;
		private TableLayoutPanel tableLayoutPanel1;
    }
}

/*
 * Shows one register bit as a check box. The constructor copies the bit's BoolValue and Id into
 * the box, and every change of the check state writes straight back to BoolValue.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Servo4utils.Register;

namespace Servo4DeviceView.Grid
{
    public partial class BitControl : InnerControl
    {
        private readonly BitValue bitValue;

        /// <summary>
        /// The check box exists only after InitializeComponent, so it is filled afterwards. Setting
        /// Checked to true fires CheckedChanged, which writes the same value back to the bit.
        /// </summary>
        public BitControl(BitValue bitValue)
        {
            InnerValue = bitValue;

            this.bitValue = bitValue;

            InitializeComponent();

            this.bitCheckBox.Checked    = bitValue.BoolValue;
            this.bitCheckBox.Text       = bitValue.Id;            
        }


        #region Private Event Handlers

        /// <summary>
        /// Writes through immediately, with no validation step and no way to cancel.
        /// </summary>
        private void bitCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            this.bitValue.BoolValue = this.bitCheckBox.Checked;
        }

        #endregion
    }

    #region Private Classes

    partial class BitControl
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
            this.bitCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // bitCheckBox
            // 
            this.bitCheckBox.AutoSize = true;
            this.bitCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bitCheckBox.Location = new System.Drawing.Point(0, 0);
            this.bitCheckBox.Name = "bitCheckBox";
            this.bitCheckBox.Size = new System.Drawing.Size(77, 18);
            this.bitCheckBox.TabIndex = 0;
            this.bitCheckBox.Text = "bit";
            this.bitCheckBox.UseVisualStyleBackColor = true;
            this.bitCheckBox.CheckedChanged += new System.EventHandler(this.bitCheckBox_CheckedChanged);
            // 
            // BitControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.bitCheckBox);
            this.MinimumSize = new System.Drawing.Size(77, 18);
            this.Name = "BitControl";
            this.Size = new System.Drawing.Size(77, 18);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox bitCheckBox;

        #endregion
    }
}

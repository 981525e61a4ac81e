/*
 * Edits one register field as text beside a label showing its Id. Whenever the box gains focus or
 * is clicked, it reloads the field's current Value. Typed text is committed through ChangeFrom on
 * Return, on leaving the box, or through ProcessOnReturnKeyDown. The inherited validated flag is
 * cleared while the user edits and set from the outcome of a commit, or by Escape.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Servo4utils.Register;

namespace Servo4DeviceView.Grid
{
    public partial class FieldControl : InnerControl
    {
        private readonly FieldValue fieldValue;

        public FieldControl(FieldValue fieldValue)
        {
            this.fieldValue = fieldValue;

            InnerValue = fieldValue;

            InitializeComponent();

            fieldLabel.Text = fieldValue.Id;
            fieldValueTextBox.Text = fieldValue.Value;
        }


        /// <summary>
        /// Moves focus with a Tab keystroke only when ChangeFrom accepts the text; a rejected value
        /// keeps focus in this control.
        /// </summary>
        public override void ProcessOnReturnKeyDown()
        {        
            validated = fieldValue.ChangeFrom(this.fieldValueTextBox.Text);

            if (validated)
            {
                SendKeys.Send("{tab}");
            }
        }

        #region Private Event Handlers



        /// <summary>
        /// Throws away any leftover text, so editing always starts from the field's current value
        /// with everything selected.
        /// </summary>
        private void fieldValueTextBox_Enter(object sender, EventArgs e)
        {
            this.validated = false;
            this.fieldValueTextBox.Text = fieldValue.Value;
            this.fieldValueTextBox.SelectAll();
        }



        /// <summary>
        /// Return commits and tabs even if ChangeFrom rejects the text; Leave then retries the same
        /// text and restores Value on failure. Escape restores the value and swallows the key, Tab
        /// passes through, and any other key marks the edit unvalidated.
        /// </summary>
        private void fieldValueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                validated = fieldValue.ChangeFrom(this.fieldValueTextBox.Text);
                e.Handled = false;
                SendKeys.Send("{tab}");
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                this.fieldValueTextBox.Text = fieldValue.Value;
                validated = true; 
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Tab)
            {
                e.Handled = false;
                return;
            }
            // sinon 
            validated = false;
            e.Handled = false;
        }

        /// <summary>
        /// On a rejected change the box shows the field's value again, and validated ends true
        /// whether or not the change succeeded.
        /// </summary>
        private void fieldValueTextBox_Leave(object sender, EventArgs e)
        {
            bool changeSucceeded = fieldValue.ChangeFrom(this.fieldValueTextBox.Text);

            if (!changeSucceeded)
            {
                this.fieldValueTextBox.Text = fieldValue.Value;
            }

            this.validated = true;
        }

        /// <summary>
        /// A click reloads the value and selects it just as Enter does, so clicking into a box that
        /// already has focus also discards the typed text.
        /// </summary>
        private void fieldValueTextBox_MouseDown(object sender, MouseEventArgs e)
        {
            validated = false;

            this.fieldValueTextBox.Text = fieldValue.Value;
            this.fieldValueTextBox.SelectAll();
        }

        #endregion
    }

     #region Private Classes

    partial class FieldControl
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
            this.fieldValueTextBox = new System.Windows.Forms.TextBox();
            this.fieldLabel = new System.Windows.Forms.Label();
            this.mainLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainLayout
            // 
            this.mainLayout.ColumnCount = 2;
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 98F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.mainLayout.Controls.Add(this.fieldValueTextBox, 0, 0);
            this.mainLayout.Controls.Add(this.fieldLabel, 1, 0);
            this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainLayout.Location = new System.Drawing.Point(0, 0);
            this.mainLayout.Name = "mainLayout";
            this.mainLayout.RowCount = 1;
            this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainLayout.Size = new System.Drawing.Size(201, 25);
            this.mainLayout.TabIndex = 0;
            // 
            // fieldValueTextBox
            // 
            this.fieldValueTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldValueTextBox.Location = new System.Drawing.Point(3, 3);
            this.fieldValueTextBox.Name = "fieldValueTextBox";
            this.fieldValueTextBox.Size = new System.Drawing.Size(92, 20);
            this.fieldValueTextBox.TabIndex = 0;
            this.fieldValueTextBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fieldValueTextBox_KeyDown);
            this.fieldValueTextBox.Leave += new System.EventHandler(this.fieldValueTextBox_Leave);
            this.fieldValueTextBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.fieldValueTextBox_MouseDown);
            this.fieldValueTextBox.Enter += new System.EventHandler(this.fieldValueTextBox_Enter);
            // 
            // fieldLabel
            // 
            this.fieldLabel.AutoSize = true;
            this.fieldLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.fieldLabel.Location = new System.Drawing.Point(101, 0);
            this.fieldLabel.Name = "fieldLabel";
            this.fieldLabel.Size = new System.Drawing.Size(97, 25);
            this.fieldLabel.TabIndex = 1;
            this.fieldLabel.Text = "field";
            this.fieldLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FieldControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainLayout);
            this.MinimumSize = new System.Drawing.Size(201, 25);
            this.Name = "FieldControl";
            this.Size = new System.Drawing.Size(201, 25);
            this.mainLayout.ResumeLayout(false);
            this.mainLayout.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel mainLayout;
        private System.Windows.Forms.TextBox fieldValueTextBox;
        private System.Windows.Forms.Label fieldLabel;

	#endregion

    }
}

namespace Servo4GraphicControls.Combos
{
    partial class ComboControl
    {
        private System.ComponentModel.IContainer components = null;

        // dispose component if necessary
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.valueComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // valueComboBox
            // 
            this.valueComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.valueComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.valueComboBox.FormattingEnabled = true;
            this.valueComboBox.Location = new System.Drawing.Point(0, 0);
            this.valueComboBox.Name = "valueComboBox";
            this.valueComboBox.Size = new System.Drawing.Size(134, 21);
            this.valueComboBox.TabIndex = 3;
            this.valueComboBox.SelectionChangeCommitted += new System.EventHandler(this.valueComboBox_SelectionChangeCommitted);
            this.valueComboBox.DropDown += new System.EventHandler(this.valueComboBox_DropDown);
            // 
            // ComboControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.valueComboBox);
            this.Name = "ComboControl";
            this.Size = new System.Drawing.Size(134, 22);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ComboBox valueComboBox;
    }
}

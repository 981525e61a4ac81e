namespace Servo4.Messages
{
	partial class LogBox
	{
		private System.ComponentModel.IContainer components;
		public Syncfusion.Windows.Forms.Tools.ToolStripEx lastErrorToolStripEx;
		public System.Windows.Forms.TextBox textBox;
		public System.Windows.Forms.ToolStripLabel lastErrorLabel;
		public System.Windows.Forms.ToolStripLabel lastErrorField;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogBox));
			this.lastErrorToolStripEx = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
			this.lastErrorLabel = new System.Windows.Forms.ToolStripLabel();
			this.lastErrorField = new System.Windows.Forms.ToolStripLabel();
			this.textBox = new System.Windows.Forms.TextBox();
			this.lastErrorToolStripEx.SuspendLayout();
			this.SuspendLayout();
			// 
			// lastErrorToolStripEx
			// 
			resources.ApplyResources(this.lastErrorToolStripEx, "lastErrorToolStripEx");
			this.lastErrorToolStripEx.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lastErrorToolStripEx.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.lastErrorToolStripEx.Image = null;
			this.lastErrorToolStripEx.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
				this.lastErrorLabel,
				this.lastErrorField});
			this.lastErrorToolStripEx.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
			this.lastErrorToolStripEx.Name = "lastErrorToolStripEx";
			this.lastErrorToolStripEx.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Silver;
			this.lastErrorToolStripEx.ShowCaption = false;
			this.lastErrorToolStripEx.ShowLauncher = true;
			this.lastErrorToolStripEx.SizeChanged += new System.EventHandler(this.lastErrorToolStripEx_SizeChanged);
			// 
			// lastErrorLabel
			// 
			this.lastErrorLabel.Name = "lastErrorLabel";
			this.lastErrorLabel.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			resources.ApplyResources(this.lastErrorLabel, "lastErrorLabel");
			this.lastErrorLabel.Tag = "ATB#Label3";
			// 
			// lastErrorField
			// 
			resources.ApplyResources(this.lastErrorField, "lastErrorField");
			this.lastErrorField.BackColor = System.Drawing.Color.Yellow;
			this.lastErrorField.BackgroundImage = global::Servo4.Properties.Resources.blank;
			this.lastErrorField.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.lastErrorField.Name = "lastErrorField";
			this.lastErrorField.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
			// 
			// textBox
			// 
			resources.ApplyResources(this.textBox, "textBox");
			this.textBox.MinimumSize = new System.Drawing.Size(284, 4);
			this.textBox.Name = "textBox";
			this.textBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.logBox_KeyPress);
			// 
			// LogBox
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textBox);
			this.Controls.Add(this.lastErrorToolStripEx);
			this.Name = "LogBox";
			this.lastErrorToolStripEx.ResumeLayout(false);
			this.lastErrorToolStripEx.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

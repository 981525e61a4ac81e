using Servo4GraphicControls.Display;

namespace Servo4Monitoring {
	partial class SafetyDigitalIOWidget {
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TableLayoutPanel mainLayout;
		private BooleanDisplay channelABooleanDisplay;
		private System.Windows.Forms.Label titleLabel;
		private BooleanDisplay channelBBooleanDisplay;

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
			this.mainLayout = new System.Windows.Forms.TableLayoutPanel();
			this.titleLabel = new System.Windows.Forms.Label();
			this.channelABooleanDisplay = new BooleanDisplay();
			this.channelBBooleanDisplay = new BooleanDisplay();
			this.mainLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainLayout
			// 
			this.mainLayout.ColumnCount = 4;
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 51F));
			this.mainLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 51F));
			this.mainLayout.Controls.Add(this.channelABooleanDisplay, 2, 0);
			this.mainLayout.Controls.Add(this.titleLabel, 0, 0);
			this.mainLayout.Controls.Add(this.channelBBooleanDisplay, 3, 0);
			this.mainLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainLayout.Location = new System.Drawing.Point(0, 0);
			this.mainLayout.Name = "mainLayout";
			this.mainLayout.RowCount = 1;
			this.mainLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainLayout.Size = new System.Drawing.Size(360, 20);
			this.mainLayout.TabIndex = 0;
			// 
			// titleLabel
			// 
			this.titleLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.titleLabel.AutoSize = true;
			this.mainLayout.SetColumnSpan(this.titleLabel, 2);
			this.titleLabel.Location = new System.Drawing.Point(235, 3);
			this.titleLabel.Margin = new System.Windows.Forms.Padding(0);
			this.titleLabel.Name = "titleLabel";
			this.titleLabel.Size = new System.Drawing.Size(23, 13);
			this.titleLabel.TabIndex = 1;
			this.titleLabel.Text = "title";
			this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.titleLabel.FontChanged += new System.EventHandler(this.titleLabel_FontChanged);
			// 
			// channelABooleanDisplay
			// 
			this.channelABooleanDisplay.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.channelABooleanDisplay.BorderThickness = 2;
			this.channelABooleanDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.channelABooleanDisplay.Forceable = false;
			this.channelABooleanDisplay.Forced = false;
			this.channelABooleanDisplay.Location = new System.Drawing.Point(267, 2);
			this.channelABooleanDisplay.Margin = new System.Windows.Forms.Padding(0);
			this.channelABooleanDisplay.Name = "channelABooleanDisplay";
			this.channelABooleanDisplay.SelectedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.channelABooleanDisplay.Size = new System.Drawing.Size(32, 16);
			this.channelABooleanDisplay.TabIndex = 0;
			this.channelABooleanDisplay.Value = true;
			// 
			// channelBBooleanDisplay
			// 
			this.channelBBooleanDisplay.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.channelBBooleanDisplay.BorderThickness = 2;
			this.channelBBooleanDisplay.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.channelBBooleanDisplay.Forceable = false;
			this.channelBBooleanDisplay.Forced = false;
			this.channelBBooleanDisplay.Location = new System.Drawing.Point(318, 2);
			this.channelBBooleanDisplay.Margin = new System.Windows.Forms.Padding(0);
			this.channelBBooleanDisplay.Name = "channelBBooleanDisplay";
			this.channelBBooleanDisplay.SelectedFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.channelBBooleanDisplay.Size = new System.Drawing.Size(32, 16);
			this.channelBBooleanDisplay.TabIndex = 0;
			this.channelBBooleanDisplay.Value = false;
			// 
			// SafetyDigitalIOWidget
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.mainLayout);
			this.Name = "SafetyDigitalIOWidget";
			this.Size = new System.Drawing.Size(360, 20);
			this.mainLayout.ResumeLayout(false);
			this.mainLayout.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}

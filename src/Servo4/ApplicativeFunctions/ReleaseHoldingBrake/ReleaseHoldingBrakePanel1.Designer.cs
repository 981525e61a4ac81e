using System;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
namespace Servo4.ApplicativeFunctions.ReleaseHoldingBrake
{
	partial class ReleaseHoldingBrakePanel1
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
			this.ReleaseButton = new Syncfusion.Windows.Forms.ButtonAdv();
			this.gradientPanel1 = new Syncfusion.Windows.Forms.Tools.GradientPanel();
			this.warningPanel = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.gradientPanel1)).BeginInit();
			this.gradientPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// ReleaseButton
			// 
			this.ReleaseButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.ReleaseButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Rounded;
			this.ReleaseButton.Location = new System.Drawing.Point(45, 19);
			this.ReleaseButton.Name = "ReleaseButton";
			this.ReleaseButton.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
			this.ReleaseButton.Size = new System.Drawing.Size(136, 34);
			this.ReleaseButton.TabIndex = 1;
			this.ReleaseButton.Text = "Release holding brake";
			this.ReleaseButton.UseVisualStyle = true;
			this.ReleaseButton.Click += new System.EventHandler(this.ReleaseButton_Click);
			// 
			// gradientPanel1
			// 
			this.gradientPanel1.BorderColor = System.Drawing.Color.WhiteSmoke;
			this.gradientPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.gradientPanel1.Controls.Add(this.ReleaseButton);
			this.gradientPanel1.Location = new System.Drawing.Point(36, 235);
			this.gradientPanel1.Name = "gradientPanel1";
			this.gradientPanel1.Size = new System.Drawing.Size(224, 80);
			this.gradientPanel1.TabIndex = 2;
			// 
			// warningPanel
			// 
			this.warningPanel.Location = new System.Drawing.Point(12, 12);
			this.warningPanel.Name = "warningPanel";
			this.warningPanel.Size = new System.Drawing.Size(290, 217);
			this.warningPanel.TabIndex = 3;
			// 
			// ReleaseHoldingBrakePanel1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.gradientPanel1);
			this.Controls.Add(this.warningPanel);
			this.DialogBoxStyle = GUILibraryInterfaces.DialogBox.DialogBoxStyle.Scrollable;
			this.Name = "ReleaseHoldingBrakePanel1";
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
			this.ShowTitleBar = false;
			this.Size = new System.Drawing.Size(787, 435);
			this.Controls.SetChildIndex(this.warningPanel, 0);
			this.Controls.SetChildIndex(this.gradientPanel1, 0);
			((System.ComponentModel.ISupportInitialize)(this.gradientPanel1)).EndInit();
			this.gradientPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        #endregion
        private Servo4.ApplicativeFunctions.SafetyHint.SafetyHint SafetyHint;
        private ReleaseHoldingBrakeManager releaseHoldingBrakeManager;
        private Syncfusion.Windows.Forms.ButtonAdv ReleaseButton;
        private Syncfusion.Windows.Forms.Tools.GradientPanel gradientPanel1;
        private System.Windows.Forms.Panel warningPanel;
    
        
    }
}

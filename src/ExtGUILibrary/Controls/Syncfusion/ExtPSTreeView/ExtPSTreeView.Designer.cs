namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
	partial class ExtPSTreeView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtPSTreeView));
			this.m_imageList = new System.Windows.Forms.ImageList(this.components);
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();

			// m_imageList
			this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
			this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_imageList.Images.SetKeyName(0, "Empty.ico");
			
			// helpText
			this.HelpTextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.HelpTextControl.Location = new System.Drawing.Point(0, 0);
			this.HelpTextControl.Name = "helpText";
			this.HelpTextControl.Size = new System.Drawing.Size(49, 15);
			this.HelpTextControl.TabIndex = 0;
			this.HelpTextControl.Text = "help text";
			
			// PSText
			base.PSText.AttributeName = "";
			base.PSText.AttributeType = "";
			
			// toolTip
			this.ToolTipControl.BackColor = System.Drawing.SystemColors.Info;
			this.ToolTipControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.ToolTipControl.Location = new System.Drawing.Point(0, 0);
			this.ToolTipControl.Name = "toolTip";
			this.ToolTipControl.Size = new System.Drawing.Size(41, 15);
			this.ToolTipControl.TabIndex = 1;
			this.ToolTipControl.Text = "toolTip";
			
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ImageList m_imageList;
	}
}

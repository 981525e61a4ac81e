/*
 * Shows an error text, given as RTF, in a dialog panel made of a title label, a scrollable rich
 * text box and an OK button. Clicking OK closes the form passed to the constructor, not the panel
 * itself. InitializeComponent must run before the text is set, because that is where the rich text
 * box is created.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace RENLAVO.SysDev.Panels
{
	/// <summary>
	/// The panel displaying error messages in a dialog box.
	/// </summary>
	[ToolboxItem (false)]
	public class ErrorDialogPanel : GUILibraryInterfaces.DialogBox.PSDialogBoxGeneric
	{
		private global::System.ComponentModel.IContainer components;
		private global::System.Windows.Forms.Label lbErrorDialogTitle;
		
		/// <summary>
		/// The form that the OK button closes; it is kept from the constructor.
		/// </summary>
		private Form rootForm;
		private global::System.Windows.Forms.RichTextBox txtBoxErrorMessages;
		private global::System.Windows.Forms.Button butClose;

		
		public ErrorDialogPanel(string error, Form root)
		{
			rootForm = root;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// The string is assigned as RTF, so the caller must pass RTF-formatted text rather
			// than plain text.
			txtBoxErrorMessages.Rtf = error;
		}

		private void OnClickButton (object sender, global::System.EventArgs e)
		{
			// Closes the owning form, which also removes this panel from the screen.
			rootForm.Close ();
		}
		
		#region Boilerplate code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}

			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbErrorDialogTitle = new global::System.Windows.Forms.Label();
			this.txtBoxErrorMessages = new global::System.Windows.Forms.RichTextBox();
			this.butClose = new global::System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbErrorDialogTitle
			// 
			this.lbErrorDialogTitle.BorderStyle = global::System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbErrorDialogTitle.Dock = global::System.Windows.Forms.DockStyle.Top;
			this.lbErrorDialogTitle.Location = new global::System.Drawing.Point(0, 0);
			this.lbErrorDialogTitle.Name = "lbErrorDialogTitle";
			this.lbErrorDialogTitle.Size = new global::System.Drawing.Size(818, 60);
			this.lbErrorDialogTitle.TabIndex = 0;
			this.lbErrorDialogTitle.Text = "Installation Consistency Check";
			this.lbErrorDialogTitle.TextAlign = global::System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// txtBoxErrorMessages
			// 
			this.txtBoxErrorMessages.BackColor = global::System.Drawing.SystemColors.ControlLightLight;
			this.txtBoxErrorMessages.Dock = global::System.Windows.Forms.DockStyle.Top;
			this.txtBoxErrorMessages.Location = new global::System.Drawing.Point(0, 60);
			this.txtBoxErrorMessages.Name = "txtBoxErrorMessages";
			this.txtBoxErrorMessages.ScrollBars = global::System.Windows.Forms.RichTextBoxScrollBars.Vertical;
			this.txtBoxErrorMessages.Size = new global::System.Drawing.Size(818, 346);
			this.txtBoxErrorMessages.TabIndex = 1;
			this.txtBoxErrorMessages.Text = "";
			this.txtBoxErrorMessages.IsAccessible = false;
			// 
			// butClose
			// 
			this.butClose.Anchor = ((global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Bottom | global::System.Windows.Forms.AnchorStyles.Left) 
				| global::System.Windows.Forms.AnchorStyles.Right)));
			this.butClose.Location = new global::System.Drawing.Point(337, 458);
			this.butClose.Name = "butClose";
			this.butClose.Size = new global::System.Drawing.Size(91, 23);
			this.butClose.TabIndex = 2;
			this.butClose.Text = "OK";
			this.butClose.UseVisualStyleBackColor = true;
			this.butClose.Click += new global::System.EventHandler(this.OnClickButton);
			// 
			// ErrorDialogPanel
			// 
			this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this.butClose);
			this.Controls.Add(this.txtBoxErrorMessages);
			this.Controls.Add(this.lbErrorDialogTitle);
			this.Name = "ErrorDialogPanel";
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.Size = new global::System.Drawing.Size(818, 512);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion //Boilerplate Code
		
		
	}
}

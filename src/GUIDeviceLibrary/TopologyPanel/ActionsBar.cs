/*
 * User control showing Help, Cancel and OK buttons, whose layout and text come from the control's
 * resources, with an etched line drawn along its top edge.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibrary.Controls.Syncfusion;

namespace GUIDeviceLibrary.TopologyPanel
{
	//------------------------------------------------------------------------
	public class ActionsBar : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;
		private PSButton psButtonHelp;
		private PSButton psButtonCancel;
		private PSButton psButtonOK;

		//------------------------------------------------------------------------
		public ActionsBar()
		{
			InitializeComponent();
		}

		#region Methods

		//------------------------------------------------------------------------
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
            // Drawn after base painting so the one-pixel etched line at y = 1 spans the full width
            // over the background.
            ControlPaint.DrawBorder3D(e.Graphics, 0, 1, Width, 1, Border3DStyle.Etched, Border3DSide.Top);
		}

		//------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// Designer components are released only when Dispose is called explicitly, not from
			// finalization.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		//------------------------------------------------------------------------
		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ActionsBar));
			this.psButtonHelp = new PSButton();
			this.psButtonCancel = new PSButton();
			this.psButtonOK = new PSButton();
			this.SuspendLayout();
			// 
			// psButtonHelp
			// 
			resources.ApplyResources(this.psButtonHelp, "psButtonHelp");
			this.psButtonHelp.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2010;
			this.psButtonHelp.Name = "psButtonHelp";
			this.psButtonHelp.PSLabel.AttributeName = "";
			this.psButtonHelp.PSLabel.AttributeType = "";
			this.psButtonHelp.UseVisualStyle = true;
			// 
			// psButtonCancel
			// 
			resources.ApplyResources(this.psButtonCancel, "psButtonCancel");
			this.psButtonCancel.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2010;
			this.psButtonCancel.Name = "psButtonCancel";
			this.psButtonCancel.PSLabel.AttributeName = "";
			this.psButtonCancel.PSLabel.AttributeType = "";
			this.psButtonCancel.UseVisualStyle = true;
			// 
			// psButtonOK
			// 
			resources.ApplyResources(this.psButtonOK, "psButtonOK");
			this.psButtonOK.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2010;
			this.psButtonOK.ComboEditBackColor = Color.White;
			this.psButtonOK.Name = "psButtonOK";
			this.psButtonOK.PSLabel.AttributeName = "";
			this.psButtonOK.PSLabel.AttributeType = "";
			this.psButtonOK.UseVisualStyle = true;
			// 
			// ActionsBar
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.psButtonHelp);
			this.Controls.Add(this.psButtonCancel);
			this.Controls.Add(this.psButtonOK);
			this.Name = "ActionsBar";
			this.ResumeLayout(false);
		}
	}

}

using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using Syncfusion.Windows.Forms.Grid;

namespace RENLAVO.ParametersList.Panel
{
	partial class RepresentationModePanel
	{
        private ToolStripEx toolStripEx;
        private const string _LABEL_PROPERTY_NAME = "Label";
        private const string _TOOLTIP_PROPERTY_NAME = "ToolTip";
        private const string _BITMAP_PROPERTY_NAME = "Bitmap";

        #region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RepresentationModePanel));
            this.toolStripEx = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.SuspendLayout();
            // 
            // toolStripEx
            // 
            this.toolStripEx.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.toolStripEx, "toolStripEx");
            this.toolStripEx.ForeColor = System.Drawing.Color.MidnightBlue;
            this.toolStripEx.Image = null;
            this.toolStripEx.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStripEx.LauncherStyle = Syncfusion.Windows.Forms.Tools.LauncherStyle.VS2005;
            this.toolStripEx.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.toolStripEx.Name = "toolStripEx";
            this.toolStripEx.Office12Mode = false;
            this.toolStripEx.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Silver;
            this.toolStripEx.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.toolStripEx.ShowCaption = false;
            this.toolStripEx.ShowItemToolTips = true;
            this.toolStripEx.ShowLauncher = true;
            // 
            // RepresentationModePanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.toolStripEx);
            this.Name = "RepresentationModePanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

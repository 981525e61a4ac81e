namespace Servo4.Messages
{
    partial class MessagesZone
    {
        private System.ComponentModel.IContainer components;
        private Syncfusion.Windows.Forms.ButtonAdv showHideButtonAdv;
        private Syncfusion.Windows.Forms.Tools.ToolStripEx messagesZoneToolStripEx;
        private System.Windows.Forms.ToolStripLabel errorMessagesTitleToolStripLabel;
        private System.Windows.Forms.ToolStripLabel iconToolStripLabel;
        private System.Windows.Forms.ToolStripButton clearToolStripButton;
        private LogBox logBox1;

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessagesZone));
            this.showHideButtonAdv = new Syncfusion.Windows.Forms.ButtonAdv();
            this.messagesZoneToolStripEx = new Syncfusion.Windows.Forms.Tools.ToolStripEx();
            this.iconToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.errorMessagesTitleToolStripLabel = new System.Windows.Forms.ToolStripLabel();
            this.clearToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.logBox1 = new LogBox();
            this.messagesZoneToolStripEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // showHideButtonAdv
            // 
            this.showHideButtonAdv.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Office2007;
            this.showHideButtonAdv.ButtonType = Syncfusion.Windows.Forms.Tools.ButtonTypes.PinOff;
            resources.ApplyResources(this.showHideButtonAdv, "showHideButtonAdv");
            this.showHideButtonAdv.KeepFocusRectangle = false;
            this.showHideButtonAdv.Name = "showHideButtonAdv";
            this.showHideButtonAdv.Office2007ColorScheme = Syncfusion.Windows.Forms.Office2007Theme.Silver;
            this.showHideButtonAdv.UseVisualStyle = true;
            this.showHideButtonAdv.Click += new System.EventHandler(this.showHideButtonAdv_Click);
            // 
            // messagesZoneToolStripEx
            // 
            resources.ApplyResources(this.messagesZoneToolStripEx, "messagesZoneToolStripEx");
            this.messagesZoneToolStripEx.CaptionAlignment = Syncfusion.Windows.Forms.Tools.CaptionAlignment.Far;
            this.messagesZoneToolStripEx.CaptionStyle = Syncfusion.Windows.Forms.Tools.CaptionStyle.Bottom;
            this.messagesZoneToolStripEx.CaptionTextStyle = Syncfusion.Windows.Forms.Tools.CaptionTextStyle.Shadow;
            this.messagesZoneToolStripEx.ForeColor = System.Drawing.Color.MidnightBlue;
            this.messagesZoneToolStripEx.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.messagesZoneToolStripEx.Image = null;
            this.messagesZoneToolStripEx.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.iconToolStripLabel,
                this.errorMessagesTitleToolStripLabel,
                this.clearToolStripButton});
            this.messagesZoneToolStripEx.LauncherStyle = Syncfusion.Windows.Forms.Tools.LauncherStyle.Metro;
            this.messagesZoneToolStripEx.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.messagesZoneToolStripEx.Name = "messagesZoneToolStripEx";
            this.messagesZoneToolStripEx.OfficeColorScheme = Syncfusion.Windows.Forms.Tools.ToolStripEx.ColorScheme.Silver;
            this.messagesZoneToolStripEx.ShowCaption = false;
            this.messagesZoneToolStripEx.ShowLauncher = false;
            this.messagesZoneToolStripEx.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical90;
            this.messagesZoneToolStripEx.MouseEnter += new System.EventHandler(this.messagesZoneToolStripEx_MouseEnter);
            this.messagesZoneToolStripEx.MouseLeave += new System.EventHandler(this.messagesZoneToolStripEx_MouseLeave);
            // 
            // iconToolStripLabel
            // 
            resources.ApplyResources(this.iconToolStripLabel, "iconToolStripLabel");
            this.iconToolStripLabel.Margin = new System.Windows.Forms.Padding(2, 1, 0, 1);
            this.iconToolStripLabel.Name = "iconToolStripLabel";
            // 
            // errorMessagesTitleToolStripLabel
            // 
            resources.ApplyResources(this.errorMessagesTitleToolStripLabel, "errorMessagesTitleToolStripLabel");
            this.errorMessagesTitleToolStripLabel.Name = "errorMessagesTitleToolStripLabel";
            // 
            // clearToolStripButton
            // 
            this.clearToolStripButton.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.clearToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.clearToolStripButton.Image = global::Servo4.Properties.Resources.delete;
            resources.ApplyResources(this.clearToolStripButton, "clearToolStripButton");
            this.clearToolStripButton.Name = "clearToolStripButton";
            this.clearToolStripButton.TextDirection = System.Windows.Forms.ToolStripTextDirection.Vertical90;
            this.clearToolStripButton.Click += new System.EventHandler(this.clearToolStripButton_Click);
            // 
            // logBox1
            // 
            resources.ApplyResources(this.logBox1, "logBox1");
            this.logBox1.Name = "logBox1";
            // 
            // MessagesZone
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.logBox1);
            this.Controls.Add(this.messagesZoneToolStripEx);
            this.Controls.Add(this.showHideButtonAdv);
            this.Name = "MessagesZone";
            this.messagesZoneToolStripEx.ResumeLayout(false);
            this.messagesZoneToolStripEx.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

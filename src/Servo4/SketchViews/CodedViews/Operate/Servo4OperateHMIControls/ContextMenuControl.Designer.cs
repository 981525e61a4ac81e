namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    partial class ContextMenuControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContextMenuControl));
            this.UserItem = new System.Windows.Forms.ToolStripMenuItem();
            this.DecimalItem = new System.Windows.Forms.ToolStripMenuItem();
            this.HexaDecimalItem = new System.Windows.Forms.ToolStripMenuItem();
            this.BinaryItem = new System.Windows.Forms.ToolStripMenuItem();
            this.SuspendLayout();
            // 
            // UserItem
            // 
            this.UserItem.Name = "UserItem";
            resources.ApplyResources(this.UserItem, "UserItem");
            // 
            // DecimalItem
            // 
            this.DecimalItem.Name = "DecimalItem";
            resources.ApplyResources(this.DecimalItem, "DecimalItem");
            // 
            // HexaDecimalItem
            // 
            this.HexaDecimalItem.Name = "HexaDecimalItem";
            resources.ApplyResources(this.HexaDecimalItem, "HexaDecimalItem");
            // 
            // BinaryItem
            // 
            this.BinaryItem.Name = "BinaryItem";
            resources.ApplyResources(this.BinaryItem, "BinaryItem");
            // 
            // ContextMenuControl
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.UserItem,
            this.DecimalItem,
            this.HexaDecimalItem,
            this.BinaryItem});
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.ToolStripMenuItem UserItem;
        private System.Windows.Forms.ToolStripMenuItem DecimalItem;
        private System.Windows.Forms.ToolStripMenuItem HexaDecimalItem;
        private System.Windows.Forms.ToolStripMenuItem BinaryItem;
    }
}

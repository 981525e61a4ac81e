using System.Drawing;
namespace RENLAVO.Fault.Panel
{
    partial class FaultPanel
    {
        #region Code généré par le Concepteur de composants

        /// <summary> 
        /// Méthode requise pour la prise en charge du concepteur - ne pas modifier 
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainerAdv = new Syncfusion.Windows.Forms.Tools.SplitContainerAdv();
            this.displayPanel = new System.Windows.Forms.Panel();
            this.checkBoxPanel = new System.Windows.Forms.Panel();
            this.chkPersist = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAdv)).BeginInit();
            this.splitContainerAdv.Panel1.SuspendLayout();
            this.splitContainerAdv.Panel2.SuspendLayout();
            this.splitContainerAdv.SuspendLayout();
            this.checkBoxPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeViewTabsControl
            // 
            this.treeViewTabsControl.ActiveTabColor = System.Drawing.SystemColors.ControlLightLight;
            this.treeViewTabsControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.treeViewTabsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeViewTabsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewTabsControl.FixedSingleBorderColor = System.Drawing.SystemColors.ControlDark;
            this.treeViewTabsControl.Font = new System.Drawing.Font("Arial", 10F);
            this.treeViewTabsControl.InactiveTabColor = System.Drawing.Color.Transparent;
            this.treeViewTabsControl.Size = new System.Drawing.Size(198, 576);
            this.treeViewTabsControl.TabPanelBackColor = System.Drawing.Color.Transparent;
            // 
            // splitContainerAdv
            // 
            this.splitContainerAdv.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerAdv.Location = new System.Drawing.Point(6, 6);
            this.splitContainerAdv.Name = "splitContainerAdv";
            // 
            // splitContainerAdv.Panel1
            // 
            this.splitContainerAdv.Panel1.Controls.Add(this.treeViewTabsControl);
            // 
            // splitContainerAdv.Panel2
            // 
            this.splitContainerAdv.Panel2.Controls.Add(this.displayPanel);
            this.splitContainerAdv.Panel2.Controls.Add(this.checkBoxPanel);
            this.splitContainerAdv.Size = new System.Drawing.Size(992, 576);
            this.splitContainerAdv.SplitterDistance = 198;
            this.splitContainerAdv.TabIndex = 0;
            this.splitContainerAdv.Text = "splitContainerAdv";
            // 
            // displayPanel
            // 
            this.displayPanel.BackColor = System.Drawing.SystemColors.Control;
            this.displayPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.displayPanel.Location = new System.Drawing.Point(0, 35);
            this.displayPanel.Name = "displayPanel";
            this.displayPanel.Padding = new System.Windows.Forms.Padding(6);
            this.displayPanel.Size = new System.Drawing.Size(787, 541);
            this.displayPanel.TabIndex = 1;
            // 
            // checkBoxPanel
            // 
            this.checkBoxPanel.BackColor = System.Drawing.SystemColors.Control;
            this.checkBoxPanel.Controls.Add(this.chkPersist);
            this.checkBoxPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.checkBoxPanel.Location = new System.Drawing.Point(0, 0);
            this.checkBoxPanel.Name = "checkBoxPanel";
            this.checkBoxPanel.Padding = new System.Windows.Forms.Padding(6);
            this.checkBoxPanel.Size = new System.Drawing.Size(787, 35);
            this.checkBoxPanel.TabIndex = 2;
            // 
            // chkPersist
            // 
            this.chkPersist.AutoSize = true;
            this.chkPersist.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkPersist.Location = new System.Drawing.Point(9, 8);
            this.chkPersist.Name = "chkPersist";
            this.chkPersist.Size = new System.Drawing.Size(320, 19);
            this.chkPersist.TabIndex = 0;
            this.chkPersist.Text = "Save Errors status and History as part of the project";
            this.chkPersist.UseVisualStyleBackColor = true;
            this.chkPersist.CheckedChanged += new System.EventHandler(this.chkPersist_CheckedChanged);
            // 
            // FaultPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.splitContainerAdv);
            this.Name = "FaultPanel";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.Size = new System.Drawing.Size(1004, 588);
            ((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).EndInit();
            this.splitContainerAdv.Panel1.ResumeLayout(false);
            this.splitContainerAdv.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerAdv)).EndInit();
            this.splitContainerAdv.ResumeLayout(false);
            this.checkBoxPanel.ResumeLayout(false);
            this.checkBoxPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Syncfusion.Windows.Forms.Tools.SplitContainerAdv splitContainerAdv;
        private System.Windows.Forms.Panel displayPanel;
        private System.Windows.Forms.Panel checkBoxPanel;
        private System.Windows.Forms.CheckBox chkPersist;
    }
}

namespace DeviceDomain.DeviceView.TabsPanel.IdentificationPanel.Screen
{
    partial class IdentificationPanel
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Libération des ressources utilisées.
        /// </summary>
        /// <param name="disposing">true si les ressources managées doivent être supprimées ; sinon, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        /// <summary>
        /// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
        /// le contenu de cette méthode avec l'éditeur de code.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IdentificationPanel));
            this.editTopologyButton = new GUILibrary.Controls.Syncfusion.PSButton();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.identificationPanelContainer = new DeviceDomain.DeviceView.TabsPanel.IdentificationPanel.Screen.FrameIdentification();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // editTopologyButton
            // 
            this.editTopologyButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
            resources.ApplyResources(this.editTopologyButton, "editTopologyButton");
            this.editTopologyButton.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.editTopologyButton.EVTClick.ActionType = GUILibraryInterfaces.Common.ActionType.VAL_SYNCHRONOUS_SERVICE;
            this.editTopologyButton.EVTClick.SynchronousServiceId = "";
            this.editTopologyButton.Name = "editTopologyButton";
            this.editTopologyButton.PSBitmap.AttributeName = "";
            this.editTopologyButton.PSBitmap.AttributeType = "";
            this.editTopologyButton.PSBitmap.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.VAL_NONE;
            this.editTopologyButton.PSEnabled.AttributeName = "";
            this.editTopologyButton.PSEnabled.AttributeType = "";
            this.editTopologyButton.PSEnabled.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.VAL_NONE;
            this.editTopologyButton.PSLabel.AttributeName = "";
            this.editTopologyButton.PSLabel.AttributeType = "";
            this.editTopologyButton.PSLabel.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.VAL_NONE;
            this.editTopologyButton.PSToolTip.AttributeName = "";
            this.editTopologyButton.PSToolTip.AttributeType = "";
            this.editTopologyButton.PSToolTip.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.VAL_NONE;
            this.editTopologyButton.PSVisible.AttributeName = "";
            this.editTopologyButton.PSVisible.AttributeType = "";
            this.editTopologyButton.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.VAL_NONE;
            this.editTopologyButton.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel
            // 
            resources.ApplyResources(this.tableLayoutPanel, "tableLayoutPanel");
            this.tableLayoutPanel.BackColor = System.Drawing.Color.White;
            this.tableLayoutPanel.Controls.Add(this.editTopologyButton, 0, 1);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            // 
            // identificationPanelContainer
            // 
            resources.ApplyResources(this.identificationPanelContainer, "identificationPanelContainer");
            this.identificationPanelContainer.BackColor = System.Drawing.Color.White;
            this.identificationPanelContainer.Name = "identificationPanelContainer";
            // 
            // IdentificationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.identificationPanelContainer);
            this.MinimumSize = new System.Drawing.Size(90, 35);
            this.Name = "IdentificationPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.VAL_NONE;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.VAL_NONE;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.VAL_NONE;
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private GUILibrary.Controls.Syncfusion.PSButton editTopologyButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private FrameIdentification identificationPanelContainer;


    }
}

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    partial class TopologyControl
    {
        /// <summary>
        /// Variable nécessaire au concepteur.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Nettoyage des ressources utilisées.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code généré par le Concepteur de composants

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TopologyControl));
            this.topologyLayout = new System.Windows.Forms.TableLayoutPanel();
            this.deviceTypeLabel = new System.Windows.Forms.Label();
            this.deviceNameValue = new GUILibrary.Controls.WindowsForms.PSTextBox();
            this.deviceTypeValue = new GUILibrary.Controls.WindowsForms.PSLabel();
            this.deviceNameLabel = new System.Windows.Forms.Label();
            this.topologyLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // topologyLayout
            // 
            resources.ApplyResources(this.topologyLayout, "topologyLayout");
            this.topologyLayout.Controls.Add(this.deviceTypeLabel, 0, 0);
            this.topologyLayout.Controls.Add(this.deviceNameValue, 1, 1);
            this.topologyLayout.Controls.Add(this.deviceTypeValue, 1, 0);
            this.topologyLayout.Controls.Add(this.deviceNameLabel, 0, 1);
            this.topologyLayout.Name = "topologyLayout";
            // 
            // deviceTypeLabel
            // 
            resources.ApplyResources(this.deviceTypeLabel, "deviceTypeLabel");
            this.deviceTypeLabel.ForeColor = System.Drawing.Color.RoyalBlue;
            this.deviceTypeLabel.Name = "deviceTypeLabel";
            // 
            // deviceNameValue
            // 
            resources.ApplyResources(this.deviceNameValue, "deviceNameValue");
            this.deviceNameValue.Name = "deviceNameValue";
            this.deviceNameValue.PropertyObjectType = null;
            this.deviceNameValue.PSText.AttributeName = "";
            this.deviceNameValue.PSText.AttributeType = "";
            this.deviceNameValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // deviceTypeValue
            // 
            resources.ApplyResources(this.deviceTypeValue, "deviceTypeValue");
            this.deviceTypeValue.ForeColor = System.Drawing.Color.RoyalBlue;
            this.deviceTypeValue.Name = "deviceTypeValue";
            this.deviceTypeValue.PropertyObjectType = null;
            this.deviceTypeValue.PSText.AttributeName = "";
            this.deviceTypeValue.PSText.AttributeType = "";
            this.deviceTypeValue.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            // 
            // deviceNameLabel
            // 
            resources.ApplyResources(this.deviceNameLabel, "deviceNameLabel");
            this.deviceNameLabel.Name = "deviceNameLabel";
            // 
            // TopologyControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.topologyLayout);
            this.Name = "TopologyControl";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.topologyLayout.ResumeLayout(false);
            this.topologyLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private GUILibrary.Controls.WindowsForms.PSTextBox deviceNameValue;
        private System.Windows.Forms.TableLayoutPanel topologyLayout;
        private System.Windows.Forms.Label deviceTypeLabel;
        private System.Windows.Forms.Label deviceNameLabel;
        private GUILibrary.Controls.WindowsForms.PSLabel deviceTypeValue;
    }
}

/*
 * Builds a 600 by 600 panel container, setting all its properties once when constructed.
 */
namespace GeneratedPanels
{

    public class DeviceView_TabsPanel_ScopePanel : global::GUILibraryInterfaces.BaseClassContainer.PanelContainer
    {
        public DeviceView_TabsPanel_ScopePanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Layout is suspended while properties are set, and ResumeLayout(false) then resumes it
        /// without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
        this.SuspendLayout();
        // 
        // DeviceView_TabsPanel_ScopePanel
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.Name = "DeviceView_TabsPanel_ScopePanel";
        this.PSBackColor.AttributeName = "";
        this.PSBackColor.AttributeType = "";
        this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
        this.PSVisible.AttributeName = "";
        this.PSVisible.AttributeType = "";
        this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
        this.PSWidgetIdentifer.AttributeName = null;
        this.PSWidgetIdentifer.AttributeType = null;
        this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.Equal;
        this.Size = new System.Drawing.Size(600, 600);
        this.ResumeLayout(false);

        }
    }
}

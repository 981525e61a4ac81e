/*
 * A warning screen. Its setup method applies the rich text box resources and gives the three PS
 * property bindings a static operation with name and type taken from Resources.String1. The
 * constructor then sets the title from resources.
 */
using static GUILibraryInterfaces.Common.PropertyModel;
using DeviceView.CommandPanel.Properties;
using DeviceView.ControlPanel.Safety;

namespace DeviceView.CommandPanel.Panels.Safety
{
    public class LocalStopWarningScreen : WarningScreenBase
    {
        private System.ComponentModel.IContainer components;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalStopWarningScreen));
            this.SuspendLayout();
            // 
            // WarningTextRichTextBox
            // 
            resources.ApplyResources(warningTextRichTextBox, "warningTextRichTextBox");
            // 
            // LocalStopWarningScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "LocalStopWarningScreen";
            this.PSBackColor.AttributeName = Resources.String1;
            this.PSBackColor.AttributeType = Resources.String1;
            this.PSBackColor.Operation = OperationValue.Static;
            this.PSVisible.AttributeName = Resources.String1;
            this.PSVisible.AttributeType = Resources.String1;
            this.PSVisible.Operation = OperationValue.Static;
            this.PSWidgetIdentifer.AttributeName = Resources.String1;
            this.PSWidgetIdentifer.AttributeType = Resources.String1;
            this.PSWidgetIdentifer.Operation = OperationValue.Static;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        public LocalStopWarningScreen(): 
            base()
        {
            InitializeComponent();
            // The title is set after InitializeComponent, so it is not overwritten by the setup.
            this.Title = Resources.COMMAND_PANEL_TITLE_DIALOGBOX;
        }
    }
}

/*
 * Shows a warning screen built on WarningScreenBase. The constructor runs the designer setup,
 * which applies resources to the inherited rich text box and configures three inherited property
 * attributes for binary write, then sets the dialog title from resources.
 */
using System.Windows.Forms;
using DeviceView.CommandPanel.Properties;
using DeviceView.ControlPanel.Safety;
using static GUILibraryInterfaces.Common.PropertyModel;

namespace DeviceView.CommandPanel.Panels.Safety
{
    public class LocalForcingWarningScreen : WarningScreenBase
    {
        #region Designer part

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Designer-created components are disposed only on an explicit Dispose call, never from a
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while these inherited controls are configured, then resumed and
        /// performed once at the end.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LocalForcingWarningScreen));
            this.SuspendLayout();
            // 
            // warningTextRichTextBox
            // 
            resources.ApplyResources(this.warningTextRichTextBox, "warningTextRichTextBox");
            // 
            // LocalForcingWarningScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "LocalForcingWarningScreen";
            // 
            // PSBackColor
            // 
            this.PSBackColor.AttributeName = Resources.String1;
            this.PSBackColor.AttributeType = Resources.String1;
            this.PSBackColor.Operation = OperationValue.BinaryWrite;
            // 
            // PSVisible
            // 
            this.PSVisible.AttributeName = Resources.String1;
            this.PSVisible.AttributeType = Resources.String1;
            this.PSVisible.Operation = OperationValue.BinaryWrite;
            // 
            // PSWidgetIdentifer
            // 
            this.PSWidgetIdentifer.AttributeName = Resources.String1;
            this.PSWidgetIdentifer.AttributeType = Resources.String1;
            this.PSWidgetIdentifer.Operation = OperationValue.BinaryWrite;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public LocalForcingWarningScreen()
        {
            InitializeComponent();

            // The title is assigned after InitializeComponent, so it replaces any title the
            // designer code set.
            this.Title = Resources.COMMAND_PANEL_TITLE_DIALOGBOX;
        }
    }
}

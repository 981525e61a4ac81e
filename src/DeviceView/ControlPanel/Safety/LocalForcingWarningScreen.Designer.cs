namespace DeviceView.ControlPanel.Safety
{
    public class LocalForcingWarningScreen : WarningScreenBase
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            // PSBackColor variable.
            // 
            this.PSBackColor.AttributeName = DeviceView.ControlPanel.Properties.Resources.String1;
            this.PSBackColor.AttributeType = DeviceView.ControlPanel.Properties.Resources.String1;
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.DIFFUSION;
            // 
            // PSVisible variable.
            // 
            this.PSVisible.AttributeName = DeviceView.ControlPanel.Properties.Resources.String1;
            this.PSVisible.AttributeType = DeviceView.ControlPanel.Properties.Resources.String1;
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.DIFFUSION;

            // 
            // PSWidgetIdentifer variable.
            // 
            this.PSWidgetIdentifer.AttributeName = DeviceView.ControlPanel.Properties.Resources.String1;
            this.PSWidgetIdentifer.AttributeType = DeviceView.ControlPanel.Properties.Resources.String1;
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.DIFFUSION;

            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        /// <summary>
        /// Constructor for local forcing warning screen.
        /// </summary>
        public LocalForcingWarningScreen()
        {
            InitializeComponent();
            // Title is set.
            Title = DeviceView.ControlPanel.Properties.Resources.COMMAND_PANEL_TITLE_DIALOGBOX;
        }
    }
}

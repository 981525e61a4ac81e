/*
 * Shows a warning screen for a command that is already in progress, built on WarningScreenBase.
 * The constructor runs the designer setup, which applies localized resources to the inherited
 * warning text box and the form and fills the inherited PSBackColor, PSVisible and
 * PSWidgetIdentifer bindings, then sets the title from the command panel resources.
 */
namespace DeviceView.CommandPanel.Panels.Safety
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using static GUILibraryInterfaces.Common.PropertyModel;
    using DeviceView.CommandPanel.Commands.Generic;
    using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
    using DeviceView.CommandPanel.Commands.Generic.TextDisplay;
    using DeviceView.ControlPanel.Safety;

    #region CommandAlreadyActiveWarningScreen class

    /// <summary>
    /// Warning screen related to a command that is already in progress.
    /// </summary>
    public class CommandAlreadyActiveWarningScreen : WarningScreenBase
    {
        #region Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        #endregion

        #region Methods

        #region CommandAlreadyActiveWarningScreen components handling methods

        #region Dispose

        /// <summary>
        /// Follows the standard disposal pattern, so managed resources are released only when
        /// disposing is true, not from a finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The container may be null, so it is checked before disposal.
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The base call runs last and in both cases, after this class's own components are
            // released.
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CommandAlreadyActiveWarningScreen));
            base.SuspendLayout();
            // 
            // warningTextRichTextBox
            // 
            resources.ApplyResources(this.warningTextRichTextBox, "warningTextRichTextBox");
            // 
            // CommandAlreadyActiveWarningScreen
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "CommandAlreadyActiveWarningScreen";
            base.PSBackColor.AttributeName = global::DeviceView.CommandPanel.Properties.Resources.String1;
            base.PSBackColor.AttributeType = global::DeviceView.CommandPanel.Properties.Resources.String1;
            base.PSBackColor.Operation = default(OperationValue);
            base.PSVisible.AttributeName = global::DeviceView.CommandPanel.Properties.Resources.String1;
            base.PSVisible.AttributeType = global::DeviceView.CommandPanel.Properties.Resources.String1;
            base.PSVisible.Operation = default(OperationValue);
            base.PSWidgetIdentifer.AttributeName = global::DeviceView.CommandPanel.Properties.Resources.String1;
            base.PSWidgetIdentifer.AttributeType = global::DeviceView.CommandPanel.Properties.Resources.String1;
            base.PSWidgetIdentifer.Operation = default(OperationValue);
            base.ResumeLayout(false);
            base.PerformLayout();

        }

        #endregion

        #endregion

        #region CommandAlreadyActiveWarningScreen constructor and finalizer

        /// <summary>
        /// Constructor.
        /// </summary>
        public CommandAlreadyActiveWarningScreen()
        {
            //call private visual studio  generated code
            this.InitializeComponent();

            //set title
            this.Title = Properties.Resources.COMMAND_PANEL_TITLE_DIALOGBOX;
        }

        #endregion

        #endregion
    }

    #endregion
}

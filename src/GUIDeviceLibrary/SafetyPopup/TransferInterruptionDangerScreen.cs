/*
 * A fixed danger dialog for an interrupted transfer: the base class is given the DANGER type, the
 * danger title resource and a single cancel button, and the constructor fills the hazard,
 * avoidance and consequence texts from resources.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GUIDeviceLibrary.SafetyPopup
{
    /// <summary>
    /// Popup screen definition for the specific case of a transfer interruptino safety case
    /// </summary>
    public class TransferInterruptionDangerScreen : GenericSafetyDialogBox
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

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // this
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = false;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Name = "TransferInterruptionDangerScreen";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.Size = new System.Drawing.Size(505, 410);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The base constructor runs before InitializeComponent, so severity, title and button type
        /// are set before this layout is applied.
        /// </summary>
        public TransferInterruptionDangerScreen() : base(RENLAVO.FM.Architecture.SafetyParams.eSafetyType.DANGER, GUIDeviceLibrary.Properties.Resources.Message_DangerTitle, RENLAVO.FM.Architecture.SafetyParams.ePopupButtonType.ONE_BUTTON_CANCEL)
        {
            InitializeComponent();

            // After the base has received the danger title resource, Title is replaced with a
            // single space.
            Title = " ";
            StatementOfHazard = GUIDeviceLibrary.Properties.Resources.Transfer_DangerDialogHeader;
            StatementOfAvoidance = GUIDeviceLibrary.Properties.Resources.Transfer_DangerDialogBody;
            StatementOfConsequence = GUIDeviceLibrary.Properties.Resources.Message_DangerDialogFailure;
        }

        /// <summary>
        /// Method that is called when the culture is changed
        /// </summary>
        /// <param name="newCulture">The new culture as a <see cref="System.Globalization.CultureInfo"/> </param>
        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            // Re-reading the resource properties gives the strings for the culture now in effect;
            // Title keeps the value set by the constructor.
            StatementOfHazard = GUIDeviceLibrary.Properties.Resources.Transfer_DangerDialogHeader;
            StatementOfAvoidance = GUIDeviceLibrary.Properties.Resources.Transfer_DangerDialogBody;
            StatementOfConsequence = GUIDeviceLibrary.Properties.Resources.Message_DangerDialogFailure;
        }
    }
}

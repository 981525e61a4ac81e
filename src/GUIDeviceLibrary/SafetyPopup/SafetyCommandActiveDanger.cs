/*
 * Shows a Danger-level safety popup with Start and Cancel buttons, built on the generic safety
 * dialog. It fills the hazard, avoidance, consequence and user-action statements from resource
 * strings. ChangeUICulture assigns the same four resources again, so the text follows whatever
 * culture the resource accessors currently return. The newCulture argument is not read.
 */
namespace GUIDeviceLibrary.SafetyPopup
{
    using RENLAVO.FM.Architecture;
    using GUIDeviceLibrary.Properties;
    using static GUILibraryInterfaces.Common.PropertyModel;

    /// <summary>
    /// The Safety Command active danger class
    /// </summary>
    public class SafetyCommandActiveDanger : GenericSafetyDialogBox
    {
        #region Member Attributes

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SafetyCommandActiveDanger class
        /// </summary>
        public SafetyCommandActiveDanger() : base(SafetyParams.eSafetyType.Danger, Resources.Message_CommandActiveDialogTitle, SafetyParams.ePopupButtonType.StartCancel)
        {
            // The designer layout is applied before the title and statements are set.
            this.InitializeComponent();
            // Replaces the resource title passed to the base constructor with a single space.
            this.Title = " ";

            // Set attributes ele for content. Set from resource
            StatementOfHazard = Resources.Message_CommandActiveDialogHeader;
            StatementOfAvoidance = Resources.Message_CommandActiveDialogBody;
            StatementOfConsequence = Resources.Message_CommandActiveDialogFailure;
            // The footer fills the user-action statement, the fourth text shown below the hazard,
            // avoidance and consequence statements.
            StatementOfUserAction = Resources.Message_CommandActiveDialogFooter;
        }

        #endregion

        /// <summary>
        /// Changes the appplication culture to given one
        /// </summary>
        /// <param name="newCulture">The new CultureInfo</param>
        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {

            // Change the culture of this popup
            StatementOfHazard = Resources.Message_CommandActiveDialogHeader;
            // These assignments must match the constructor's, or the popup would show
            // mixed-language text after a culture change.
            StatementOfAvoidance = Resources.Message_CommandActiveDialogBody;
            StatementOfConsequence = Resources.Message_CommandActiveDialogFailure;
            StatementOfUserAction = Resources.Message_CommandActiveDialogFooter;
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the base class handles the rest.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SafetyCommandActiveDanger));
            this.SuspendLayout();
            // 
            // safetyPopupControl
            // 
            this.safetyPopupControl.PSBackColor.AttributeName = "";
            this.safetyPopupControl.PSBackColor.AttributeType = "";
            this.safetyPopupControl.PSBackColor.Operation = default(OperationValue);
            this.safetyPopupControl.PSVisible.AttributeName = "";
            this.safetyPopupControl.PSVisible.AttributeType = "";
            this.safetyPopupControl.PSVisible.Operation = default(OperationValue);
            this.safetyPopupControl.PSWidgetIdentifer.AttributeName = "";
            this.safetyPopupControl.PSWidgetIdentifer.AttributeType = "";
            this.safetyPopupControl.PSWidgetIdentifer.Operation = default(OperationValue);
            resources.ApplyResources(this.safetyPopupControl, "safetyPopupControl");
            // 
            // SafetyCommandActiveDanger
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Name = "SafetyCommandActiveDanger";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.ResumeLayout(false);
        }

        #endregion
    }
}

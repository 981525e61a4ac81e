namespace GUIDeviceLibrary.SafetyPopup
{
    using RENLAVO.FM.Architecture;
    using GUIDeviceLibrary.Properties;
    using static GUILibraryInterfaces.Common.PropertyModel;

    /// <summary>
    /// Summary description for FirstActivationDangerScreen.
    /// </summary>
    public class FirstActivationDangerScreen : GenericSafetyDialogBox
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the FirstActivationDangerScreen class
        /// </summary>
        public FirstActivationDangerScreen() : base(SafetyParams.eSafetyType.Danger, Resources.Message_DangerTitle, SafetyParams.ePopupButtonType.OK)
        {
            InitializeComponent();
            // Replaces the title given to the base constructor, so the dialog shows a single space
            // as its title.
            this.Title = " ";

            // Set attributes ele for content. Set from resource
            StatementOfHazard = Resources.Message_DangerDialogHeader;
            StatementOfAvoidance = Resources.Message_DangerDialogBody;
            // Only three statements are set, here and on culture change. StatementOfUserAction is
            // not assigned by this class.
            StatementOfConsequence = Resources.Message_DangerDialogFailure;
        }

        #endregion

        /// <summary>
        /// Changes the appplication culture to given one
        /// </summary>
        /// <param name="newCulture">The new CultureInfo</param>
        public override void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            // The culture of the popup
            StatementOfHazard = Resources.Message_DangerDialogHeader;
            // newCulture is not read. The strings come from Resources, so the thread's
            // CurrentUICulture (or Resources.Culture, if set) must already hold the new culture.
            StatementOfAvoidance = Resources.Message_DangerDialogBody;
            StatementOfConsequence = Resources.Message_DangerDialogFailure;
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in this class, so only base.Dispose does any work here.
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
            this.SuspendLayout();
            // 
            // FirstActivationDangerScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = false;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Gainsboro;
            this.Name = "FirstActivationDangerScreen";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);
            this.Size = new System.Drawing.Size(505, 410);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

namespace GUIDeviceLibrary.SafetyPopup
{
    using System;
    using System.Linq;
    using System.Windows.Forms;
    using GUILibraryInterfaces.DialogBox;
    using RENLAVO.FM.Architecture;

    /// <summary>
    /// Safety popup dialog box: a SafetyPopupControl showing the safety banner (type and title),
    /// the four statements and the buttons of the popup type. The clicked button is returned in
    /// Result[0]: 1 (DialogBoxResult.YesOrOK) for OK, 0 (DialogBoxResult.CancelOrNo) for Cancel.
    /// </summary>
    public class GenericSafetyDialogBox : PSDialogBoxGeneric
    {
        #region Member Attributes

        /// <summary>
        /// The popup content
        /// </summary>
        protected SafetyPopupControl safetyPopupControl;

        #endregion

        #region Constructors

        /// <summary>
        /// Dialog box created by the GUI manager ("SafetyPopup.GenericSafetyDialogBox"); its content
        /// comes from SetUserData
        /// </summary>
        public GenericSafetyDialogBox()
            : this(SafetyParams.eSafetyType.Danger, string.Empty, SafetyParams.ePopupButtonType.Ok_Cancel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the GenericSafetyDialogBox class
        /// </summary>
        /// <param name="safetyType">Banner of the popup</param>
        /// <param name="title">Title of the popup</param>
        /// <param name="buttonType">Buttons of the popup</param>
        public GenericSafetyDialogBox(SafetyParams.eSafetyType safetyType, string title, SafetyParams.ePopupButtonType buttonType)
        {
            this.SuspendLayout();
            this.safetyPopupControl = new SafetyPopupControl();
            this.safetyPopupControl.Name = "safetyPopupControl";
            this.safetyPopupControl.Location = new System.Drawing.Point(0, 0);
            this.safetyPopupControl.buttonOk.Click += new EventHandler(this.buttonOk_Click);
            this.safetyPopupControl.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            this.Controls.Add(this.safetyPopupControl);
            this.ResumeLayout(false);

            this.Title = title;
            this.safetyPopupControl.InitializeSafetyPopup(safetyType, title, buttonType);
        }

        #endregion

        #region Statements

        public string StatementOfHazard
        {
            get { return this.safetyPopupControl.StatementOfHazard; }
            set { this.safetyPopupControl.StatementOfHazard = value; }
        }

        public string StatementOfAvoidance
        {
            get { return this.safetyPopupControl.StatementOfAvoidance; }
            set { this.safetyPopupControl.StatementOfAvoidance = value; }
        }

        public string StatementOfConsequence
        {
            get { return this.safetyPopupControl.StatementOfConsequence; }
            set { this.safetyPopupControl.StatementOfConsequence = value; }
        }

        public string StatementOfUserAction
        {
            get { return this.safetyPopupControl.StatementOfUserAction; }
            set { this.safetyPopupControl.StatementOfUserAction = value; }
        }

        #endregion

        #region Dialog box

        /// <summary>
        /// Takes the content of the popup from the user data that the functions manager hands
        /// on: an optional border flag, then either SafetyParams, or a safety category or safety
        /// parameter (SafetyMessages) followed by the popup button type.
        /// </summary>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            if (userData == null)
            {
                return;
            }

            SafetyParams.ePopupButtonType buttonType = this.safetyPopupControl.ButtonType;
            foreach (object data in userData)
            {
                if (data is SafetyParams.ePopupButtonType)
                {
                    buttonType = (SafetyParams.ePopupButtonType)data;
                }
            }

            foreach (object data in userData)
            {
                if (data is bool)
                {
                    this.BorderStyle = (bool)data ? BorderStyle.FixedSingle : BorderStyle.None;
                }
                else if (data is SafetyParams)
                {
                    SafetyParams safetyParams = (SafetyParams)data;
                    this.Title = safetyParams.Title;
                    this.safetyPopupControl.InitializeSafetyPopup(safetyParams.SafetyType, safetyParams.Title, safetyParams.PopupButtonType);
                    this.StatementOfHazard = safetyParams.StatementOfHazard;
                    this.StatementOfAvoidance = safetyParams.StatementOfAvoidance;
                    this.StatementOfConsequence = safetyParams.StatementOfConsequence;
                    if (!string.IsNullOrEmpty(safetyParams.StatementOfUserAction))
                    {
                        this.StatementOfUserAction = safetyParams.StatementOfUserAction;
                    }
                }
                else if (data is SafetyMessages.SafetyParameter)
                {
                    SafetyMessages.SafetyParameter safetyParameter = (SafetyMessages.SafetyParameter)data;
                    this.SetCategory(safetyParameter.Category, buttonType);
                    this.StatementOfHazard = safetyParameter.StatementOfHazard;
                    this.StatementOfAvoidance = safetyParameter.StatementOfAvoidance;
                }
                else if (data is SafetyMessages.SafetyCategory)
                {
                    this.SetCategory((SafetyMessages.SafetyCategory)data, buttonType);
                }
            }

            // Three texts are a warning's statements of hazard, avoidance and consequence.
            string[] statements = userData.OfType<string>().ToArray();
            if (statements.Length == 3)
            {
                this.safetyPopupControl.InitializeSafetyPopup(SafetyParams.eSafetyType.Warning, Properties.Resources.Message_WarningTitle, buttonType);
                this.StatementOfHazard = statements[0];
                this.StatementOfAvoidance = statements[1];
                this.StatementOfConsequence = statements[2];
                this.ClientSize = this.safetyPopupControl.Size;
            }
        }

        private void SetCategory(SafetyMessages.SafetyCategory category, SafetyParams.ePopupButtonType buttonType)
        {
            if (category != null)
            {
                this.Title = category.Title;
                this.safetyPopupControl.InitializeSafetyPopup(category, buttonType);
                this.StatementOfConsequence = category.StatementOfConsequence;
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            this.Result[0] = (int)DialogBoxResult.YesOrOK;
            this.CloseDialogBox();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Result[0] = (int)DialogBoxResult.CancelOrNo;
            this.CloseDialogBox();
        }

        #endregion
    }
}

namespace RENLAVO.FM.Architecture
{
    /// <summary>
    /// Parameters of a safety popup
    /// </summary>
    public class SafetyParams
    {
        #region Public fields

        /// <summary>
        /// Safety type
        /// </summary>
        public SafetyParams.eSafetyType SafetyType;

        /// <summary>
        /// Popup title
        /// </summary>
        public string Title;

        /// <summary>
        /// Popup buttons type
        /// </summary>
        public SafetyParams.ePopupButtonType PopupButtonType;

        /// <summary>
        /// Statement of hazard
        /// </summary>
        public string StatementOfHazard;

        /// <summary>
        /// Statement of avoidance
        /// </summary>
        public string StatementOfAvoidance;

        /// <summary>
        /// Statement of consequence
        /// </summary>
        public string StatementOfConsequence;

        /// <summary>
        /// Statement of user action
        /// </summary>
        public string StatementOfUserAction;

        #endregion

        /// <summary>
        /// Create the safety popup parameters
        /// </summary>
        public SafetyParams(SafetyParams.eSafetyType safetyType, string title, SafetyParams.ePopupButtonType popupButtonType, string statementOfHazard, string statementOfAvoidance, string statementOfConsequence, string statementOfUserAction)
        {
            this.SafetyType = safetyType;
            this.Title = title;
            this.PopupButtonType = popupButtonType;
            this.StatementOfHazard = statementOfHazard;
            this.StatementOfAvoidance = statementOfAvoidance;
            this.StatementOfConsequence = statementOfConsequence;
            this.StatementOfUserAction = statementOfUserAction;
        }

        /// <summary>
        /// Defines popup buttons
        /// </summary>
        public enum ePopupButtonType
        {
            Ok_Cancel = 0,
            AltF_Cancel = 1,
            Ok = 2,

            // Synonyms: two buttons (OK or Start or Yes, and Cancel or No)
            OK_CANCEL = Ok_Cancel,
            OKCancel = Ok_Cancel,
            StartCancel = Ok_Cancel,
            YESNO = Ok_Cancel,
            ePopupButton_YesNo = Ok_Cancel,
            SAFETY_POPUP_BUTTON_2 = Ok_Cancel,
            // Cancel alone, the user confirms with Alt+F
            ONE_BUTTON_CANCEL = AltF_Cancel,
            SAFETY_POPUP_BUTTON_1 = AltF_Cancel,
            // OK alone
            OK = Ok,
            SAFETY_POPUP_BUTTON_3 = Ok
        }

        /// <summary>
        /// Defines safety type
        /// </summary>
        public enum eSafetyType
        {
            Danger = 0,
            Warning = 1,
            Caution = 2,
            CautionWithoutExclam = 3,

            // Synonyms: red banner
            DANGER = Danger,
            SAFETY_ERROR = Danger,
            DangerLevel1 = Danger,
            // orange banner
            WARNING = Warning,
            SAFETY_WARNING = Warning,
            SafetyType_Warning = Warning,
            DangerLevel2 = Warning,
            VoltageHazard = Warning,
            JogMovement = Warning,
            SaFGlobal = Warning,
            // yellow banner
            CAUTION = Caution,
            SAFETY_WARNING_1 = Caution,
            DangerLevel3 = Caution,
            // yellow banner without the exclamation mark
            CAUTION_WITHOUT_EXCLAMATION_MARK = CautionWithoutExclam,
            SAFETY_WARNING_2 = CautionWithoutExclam,
            OnlyIndication = CautionWithoutExclam
        }
    }
}

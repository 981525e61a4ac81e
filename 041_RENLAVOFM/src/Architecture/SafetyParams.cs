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
            Ok = 2
        }

        /// <summary>
        /// Defines safety type
        /// </summary>
        public enum eSafetyType
        {
            Danger = 0,
            Warning = 1,
            Caution = 2,
            CautionWithoutExclam = 3
        }
    }
}

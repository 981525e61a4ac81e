/*
 * Plain in-memory holder for a wizard's settings: button labels, help settings, the initial page
 * and the per-page attribute dictionary. WizardController fills one from a configuration and later
 * updates its pages when configuration attributes change. Each property just reads or writes its
 * backing field with no checks.
 */
using System.Collections.Generic;
using CommonDomain.WizardManager.Common;

namespace CommonDomain.WizardManager.Attributes
{
    public class WizardParameters : IWizardParameters
    {
        #region Private fields
        private string strWizardID;
        /// <summary>
        /// Id of the page whose PageType is Initial; it stays null when no page is marked that way.
        /// </summary>
        private string strInitialPage;
        private string strBackLabel;
        private string strNextLabel;
        private string strCancelLabel;
        private string strFinishLabel;
        private string strHelpLabel;
        private string strHelpPath;
        /// <summary>
        /// Holds the enum's default value until HelpNavigator is set.
        /// </summary>
        private HELPNAVIGATOR enmHelpNavigator;
        /// <summary>
        /// Starts as an empty dictionary keyed by parameter id, so pages can be added without
        /// assigning the collection first. Assigning through the setter replaces it, including with
        /// null.
        /// </summary>
        private Dictionary<string, IWizardAttributes> wizardPageParamter = new Dictionary<string, IWizardAttributes>();
        #endregion

        #region Constructor
        public WizardParameters()
        {
        }
        #endregion

        #region IWizardParameters Members

        public string WizardID
        {
            get { return strWizardID; }
            set { strWizardID = value; }
        }

        public Dictionary<string, IWizardAttributes> WizardPageParamterCollection
        {
            get { return wizardPageParamter; }
            set { wizardPageParamter = value; }
        }

        public string InitialPage
        {
            get { return strInitialPage; }
            set { strInitialPage = value; }
        }

        public string BackLabel
        {
            get { return strBackLabel; }
            set { strBackLabel = value; }
        }

        public string NextLabel
        {
            get { return strNextLabel; }
            set { strNextLabel = value; }
        }

        public string CancelLabel
        {
            get { return strCancelLabel; }
            set { strCancelLabel = value; }
        }

        public string FinishLabel
        {
            get { return strFinishLabel; }
            set { strFinishLabel = value; }
        }

        public string HelpLabel
        {
            get { return strHelpLabel; }
            set { strHelpLabel = value; }
        }

        public string HelpPath
        {
            get { return strHelpPath; }
            set { strHelpPath = value; }
        }

        public HELPNAVIGATOR HelpNavigator
        {
            get { return enmHelpNavigator; }
            set { enmHelpNavigator = value; }
        }

        #endregion
    }
}

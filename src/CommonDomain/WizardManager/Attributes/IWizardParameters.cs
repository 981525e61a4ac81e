using System.Collections.Generic;
using CommonDomain.WizardManager.Common;

namespace CommonDomain.WizardManager.Attributes
{
    /// <summary>
    /// Wizard-wide settings read from one wizard set configuration.
    /// </summary>
    public interface IWizardParameters
    {
        /// <summary>
        ///  Wizard Identifier.
        /// </summary>
        string WizardID
        {
            get;
            set;
        }

        /// <summary>
        /// Page attributes keyed by page id, the same id used in PreviousPage and NextPage.
        /// </summary>
        Dictionary<string, IWizardAttributes> WizardPageParamterCollection
        {
            get;
            set;
        }
   
        /// <summary>
        /// Empty unless some page is typed INITIAL.
        /// </summary>
        string InitialPage
        {
            get;
            set;
        }

        // Displays Label for the Back Button as a string.
        string BackLabel
        {
            get;
            set;
        }

        // Displays Label for the Next Button as a string.
        string NextLabel
        {
            get;
            set;
        }

        // Displays Label for the Cancel Button as a string.
        string CancelLabel
        {
            get;
            set;
        }

        // Displays Label for the Finish Button as a string.
        string FinishLabel
        {
            get;
            set;
        }

        // Displays Label for the Help Button as a string.
        string HelpLabel
        {
            get;
            set;
        }        
        
        string HelpPath
        {
            get;
            set;
        }

        // Displays the Page identifier/keyword associated to the location of the proper help page within the help file.
        HELPNAVIGATOR HelpNavigator
        {
            get;
            set;
        }
    }
}

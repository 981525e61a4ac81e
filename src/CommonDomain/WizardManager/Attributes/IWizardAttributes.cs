using System.Drawing;
using CommonDomain.WizardManager.Common;

namespace CommonDomain.WizardManager.Attributes
{
    /// <summary>
    /// Per-page settings; buttons are derived from PageType rather than read from configuration.
    /// </summary>
    public interface IWizardAttributes
    {
        // Put the new value of the attribute into our structure.
        void SetAttributeValue(string AttribId, string value);

        // Displays the Title of a Wizard Page as a string.
        string Title
        {
            get;
            set;
        }

        // Displays the Description of a Wizard Page as a string.
        string Description
        {
            get;
            set;
        }

        /// <summary>
        /// Displays the Bitmap of Wizard*
        /// </summary>
        Image PageBitmap
        {
            get;
            set;
        }

        // Displays the sequence label of a Wizard Page as a string.
        string SequenceLabel
        {
            get;
            set;
        }

        // States whether the Page is at the Start/End of the Wizard.
        PAGETYPE PageType
        {
            get;
            set;
        }

        // Displays/Hides a Back Button on a Wizard Page. 
        bool BackButton
        {
            get;
            set;
        }

        // Displays/Hides a Next Button on a Wizard Page.
        bool NextButton
        {
            get;
            set;
        }

        // Displays/Hides a Cancel Button on a Wizard Page.
        bool CancelButton
        {
            get;
            set;
        }

        // Displays/Hides a Finish Button on a Wizard Page.
        bool FinishButton
        {
            get;
            set;
        }

        // Associates an Id with a Wizard Page when you create a Back Button on it.
        string PreviousPage
        {
            // Page id returned for the Previous action; empty when not configured.
            get;
            set;
        }

        // Associates an Id with a Wizard Page when you create a Next Button on it.
        string NextPage
        {
            get;
            set;
        }

        // Displays the Page identifier/keyword associated to the location of the proper help page within the help file, when you create a Help Button on the page.
        string HelpKeyword
        {
            get;
            set;
        }

        // Display the Wizard panel ID
        string PanelId
        {
            get;
            set;
        }
    }
}

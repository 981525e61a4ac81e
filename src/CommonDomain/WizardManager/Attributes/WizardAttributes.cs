using System;
using System.Drawing;

using CommonDomain.WizardManager.Common;

namespace CommonDomain.WizardManager.Attributes
{
    /// <summary>
    ///  Class which stores Wizard Attribut values
    /// </summary>
    public class WizardAttributes : IWizardAttributes
    {
        #region --- MEMBER VARIABLES ---

        //Title of the panel
        private string strTitle = null;
        //Description of the panel
        private string strDescription = null;
        //Picture of the wizard page
        private Image imgPageBitmap = null;
        //Label in panel which denotes the sequence
        private string strSequenceLabel = null;
        //Panel type that identifies the panel's general appearance
        private PAGETYPE enmPageType;
        //Flag which indicates showing Back Button
        private bool IsBackButton = false;
        //Flag which indicates showing Next Button
        private bool IsNextButton = false;
        //Flag which indicates showing Cancel Button
        private bool IsCancelButton = false;
        //Flag which indicates showing Finish Button
        private bool IsFinishButton = false;
        //Panel id of ther previous panel when back button is clicked
        private string strPreviousPage = null;
        //Panel Id of the next panel when the next button is clicked
        private string strNextPage = null;
        //String to specify the Page Level Preferences Help
        private string strHelpKeyword = null;
        //Panel Id of the panel (unique in the dialog)
        private string strPanelId = null;

        #endregion

        #region --- INTERFACE METHODS ---
        /// <summary>
        /// Method which sets attrubute values of the panel
        /// </summary>
        /// <param name="AttribId">Panel attribute</param>
        /// <param name="value">Panel attribute value</param>
        public void SetAttributeValue(string AttribId, string value)
        {
            // Matching is exact and case-sensitive, and an id not listed below is ignored without
            // error, so a misspelt key leaves the property unchanged.
            switch (AttribId)
            {
                //if the Attribute value is Title
                case "Title":
                    // Values are stored as given, including null or empty strings.
                    Title = value;
                    break;
                //if the Attribute value is Description
                case "Description":
                    Description = value;
                    break;
                //if the Attribute value is Previous Panel Id
                case "PreviousPage":
                    // Storing null here is how a page is given no previous page, per the
                    // PreviousPage remarks.
                    PreviousPage = value;
                    break;
                //if the Attribute value is Next Panel Id
                case "NextPage":
                    // Storing null here is how a page is given no next page, per the NextPage
                    // remarks.
                    NextPage = value;
                    break;
                //if the Attribute value is Label in the panel
                case "SequenceLabel":
                    SequenceLabel = value;
                    break;
                //if the Attribute value is Panel Bitmap Path
                case "BitmapPath":
                    break;
                //if the Attribute value is Panel Type
                case "PageType":
                    break;
            }
        }
        #endregion

        #region --- PROPERTIES ---

        /// <summary>
        /// Property used to set / get the Panel Tittle
        /// </summary>
        public string Title
        {
            get { return strTitle; }
            set { strTitle = value; }
        }

        /// <summary>
        /// Property used to set / get the Panel Description
        /// </summary>
        public string Description
        {
            get { return strDescription; }
            set { strDescription = value; }
        }

        /// <summary>
        /// Property used to set / get the Panel Bitmap
        /// </summary>
        public Image PageBitmap
        {
            // Only the reference is held, so disposing the image elsewhere also affects this page.
            get { return imgPageBitmap; }
            set { imgPageBitmap = value; }
        }

        /// <summary>
        /// Property used to set / get the Panel Label in the Panel which denotes the sequence in the Dialog
        /// </summary>
        public string SequenceLabel
        {
            get { return strSequenceLabel; }
            set { strSequenceLabel = value; }
        }

        /// <summary>
        /// Property used to set / get the Panel Type
        /// </summary>
        public PAGETYPE PageType
        {
            // Holds the enum's zero value until assigned, since SetAttributeValue never writes it.
            get { return enmPageType; }
            set { enmPageType = value; }
        }
        /// <summary>
        /// Property to enable the Back Button
        /// </summary>
        public bool BackButton
        {
            // All four button flags start false and can only be set through their properties, not
            // through SetAttributeValue.
            get { return IsBackButton; }
            set { IsBackButton = value; }
        }

        /// <summary>
        /// Property to enable the Next Button
        /// </summary>
        public bool NextButton
        {
            get { return IsNextButton; }
            set { IsNextButton = value; }
        }

        /// <summary>
        /// Property to enable the Cancel Button
        /// </summary>
        public bool CancelButton
        {
            get { return IsCancelButton; }
            set { IsCancelButton = value; }
        }

        /// <summary>
        /// Property to enable the Finish Button
        /// </summary>
        public bool FinishButton
        {
            get { return IsFinishButton; }
            set { IsFinishButton = value; }
        }

        /// <summary>
        /// Property used to specify the Panel Id of the Panel should be visible in the dialog
        /// when we click the back button
        /// </summary>
        /// <remarks>If set to null  - Back button is disabled. Back button changes to Dismiss if set to null</remarks>
        public string PreviousPage
        {
            get { return strPreviousPage; }
            set { strPreviousPage = value; }
        }

        /// <summary>
        /// Property used to specify the Panel Id of the Panel should be visible in the dialog
        /// when we click the next button
        /// </summary>
        /// <remarks>If set to null - Next button is disabled</remarks>
        public string NextPage
        {
            get { return strNextPage; }
            set { strNextPage = value; }
        }

        /// <summary>
        /// String to specify the Page Level Preferences Help
        /// </summary>
        public string HelpKeyword
        {
            // Like PanelId, this is reachable only through its property and stays null until set.
            get { return strHelpKeyword; }
            set { strHelpKeyword = value; }
        }

        /// <summary>
        /// Panel Id of the panel (unique in the dialog)
        /// </summary>
        public string PanelId
        {
            get { return strPanelId; }
            // Uniqueness is not checked here, so whatever builds the dialog has to keep ids
            // distinct.
            set { strPanelId = value; }  
        }
        #endregion
    }
}

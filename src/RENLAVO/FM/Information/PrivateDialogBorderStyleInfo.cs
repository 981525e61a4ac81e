namespace RENLAVO.FM.Information
{
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Informations;

    /// <summary>
    /// This class handles the notification of the state of the FunctionsManager.BorderStyle
    /// </summary>
    public class PrivateDialogBorderStyleInfo : Information
    {
        #region Private constants

        /// <summary>
        /// The information uid
        /// </summary>
        private const string INFORMATION_ID = "PrivateDialogBorderStyle";

        /// <summary>
        /// The bordered style flag.
        /// </summary>
        public const string BORDERED_VALUE = "true";

        /// <summary>
        /// The borderLess style flag.
        /// </summary>
        public const string BORDERLESS_VALUE = "false";

        #endregion

        /// <summary>
        /// Stores the current FM.BorderStyle
        /// </summary>
        private string currentBorderStyle = BORDERED_VALUE;

        /// <summary>
        /// Initializes a new instance of the <see cref="PrivateDialogBorderStyleInfo"/> class. 
        /// </summary>
        /// <param name="informationOwner">The information owner instance</param>
        public PrivateDialogBorderStyleInfo(IArchitectureElement informationOwner)
            : base(INFORMATION_ID, informationOwner, InformationVisibility.Private)
        {
            base.NotifyInformationChanged(this.currentBorderStyle);            
        }

        #region Public methods

        /// <summary>
        /// Updates the border style of the complex dialog boxes and notifies the change
        /// </summary>
        /// <param name="newValue">TRUE to display the border, FALSE to hide it</param>
        public void DisplayBorderStyle(bool newValue)
        {
            bool needUpdateInformation = false;

            if (newValue == true && this.currentBorderStyle != BORDERED_VALUE)
            {
                needUpdateInformation = true;
                this.currentBorderStyle = BORDERED_VALUE;
            }
            else if (newValue == false && this.currentBorderStyle != BORDERLESS_VALUE)
            {
                needUpdateInformation = true;
                this.currentBorderStyle = BORDERLESS_VALUE;
            }

            if (needUpdateInformation)
            {
                base.NotifyInformationChanged(this.currentBorderStyle);
            }
        }

        #endregion
    }
}

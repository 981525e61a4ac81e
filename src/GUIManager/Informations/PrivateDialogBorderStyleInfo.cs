using ArchitectureLayer.Architecture;
using ArchitectureLayer.Informations;

namespace GUIManager.Informations
{
    /// <summary>
    /// Exchange informations of the border style of the private dialogs.
    /// </summary>
    public class PrivateDialogBorderStyleInfo : Information
    {
        #region Constants
        ///<summary>The [boolean] value to display a bordered private dialog.</summary>
        public const string BORDERED_VALUE = "true";
        ///<summary>The [boolean] value to display a borderless private dialog.</summary>
        public const string BORDERLESS_VALUE = "false";
        /// <summary>The information ID</summary>
        private const string INFORMATION_ID = "PrivateDialogBorderStyle";
        #endregion Constants

        #region Fields

        /// <summary>
        /// Starts bordered, so observers see bordered dialogs until DisplayBorderStyle(false) is
        /// called.
        /// </summary>
        private string currentBorderStyle = BORDERED_VALUE;
        
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the PrivateDialogBorderStyleInfo class with its owner as parameter
        /// </summary>
        public PrivateDialogBorderStyleInfo(IArchitectureElement informationOwner)
            :base(INFORMATION_ID, informationOwner, InformationVisibility.PROTECTED)
		{
            // Published once at construction so observers get the initial value before any change.
            NotifyInformationChanged(currentBorderStyle);
        }

        #endregion

        #region Method

        /// <summary>
        /// Allows to set the border style of the private dialogs, stored as the "BORDERED_VALUE" or
        /// "BORDERLESS_VALUE" constants.
        /// </summary>
        /// <param name="newValue">New value to set.</param>
        public void DisplayBorderStyle( bool newValue)
        {
            bool isChanged = false;
            // Comparing against the stored constant makes repeated calls with the same value
            // produce no notification.
            if (newValue && currentBorderStyle != BORDERED_VALUE)
            {
                isChanged = true;
                currentBorderStyle = BORDERED_VALUE;
            }
            else if (!newValue && currentBorderStyle != BORDERLESS_VALUE)
            {
                isChanged = true;
                currentBorderStyle = BORDERLESS_VALUE;
            }

            // Observers are notified only on an actual switch between the bordered and borderless
            // strings.
            if (isChanged)
            {
                //Inform observers about change
                NotifyInformationChanged(currentBorderStyle);
            }
        }

        #endregion
    }
}

/*
 * Shows a yes/no safety confirmation of the JogMovement safety type, starting with an empty title;
 * texts and setup come from SafetyControlPopup.
 */
namespace Servo4.Popups
{
    using static RENLAVO.FM.Architecture.SafetyParams;
    using GUIDeviceLibrary.SafetyPopup;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// Popup del controllo abilitazione grab.
    /// </summary>
    public partial class GrabControlPopup : SafetyControlPopup
    {
        /// <summary>
        /// The empty title is replaced by the configured Title once user data with a configuration
        /// arrives.
        /// </summary>
        public GrabControlPopup() :
            base(RENLAVO.FM.Architecture.SafetyParams.eSafetyType.JogMovement, string.Empty, RENLAVO.FM.Architecture.SafetyParams.ePopupButtonType.YESNO)
        {
            // Required by Designer
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Clean up any resources being used.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}

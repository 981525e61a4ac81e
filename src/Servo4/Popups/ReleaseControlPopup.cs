/*
 * Dialog built on the global safety popup with OK and Cancel buttons and an empty statement of
 * user action. It watches keystrokes so that Alt+F never closes it, and it keeps Cancel to the
 * left of OK. ProcessCmdKey sets a one-shot flag that the next CloseDialogBox call reads and
 * clears. Each keystroke that reaches ProcessCmdKey resets the flag first, so only the most recent
 * key counts.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Security.Permissions;
using static RENLAVO.FM.Architecture.SafetyParams;
using GUILibraryInterfaces.FunctionalPanel;

namespace Servo4.Popups
{
    public partial class ReleaseControlPopup : SafetyControlPopup
    {
        public ReleaseControlPopup()
            :
            base(RENLAVO.FM.Architecture.SafetyParams.eSafetyType.SaFGlobal, string.Empty, RENLAVO.FM.Architecture.SafetyParams.ePopupButtonType.OK_CANCEL)
        {
            InitializeComponent();
            StatementOfUserAction = string.Empty;
        }

        #region FunctionalDialog

        protected override void CloseDialogBox()
        {
            // A close request right after an Alt+F keystroke is swallowed once. The flag is
            // cleared here, so a later close request goes through.
            if (altFKeyCombinationHit)
            {
                altFKeyCombinationHit = false;
                return;
            }

            base.CloseDialogBox();
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message message, Keys keyData)
        {
            altFKeyCombinationHit = false;
            // The flag is set only when the message is one of the two codes checked here and the
            // keys are exactly Alt+F.
            if ((message.Msg == 0x0100) || (message.Msg == 0x0104))
            {
                if (keyData == (Keys.F | Keys.Alt))
                {
                    altFKeyCombinationHit = true;
                }
            }

            return base.ProcessCmdKey(ref message, keyData);
        }

        public override void SetUserData(params Object[] userData)
        {
            base.SetUserData(userData);
            // The base class places the buttons first, so they are swapped only after that call.
            // For example, OK at X=10 and Cancel at X=100 end up with OK at 100 and Cancel at 10.
            // If OK is already to the right, nothing moves.
            if (safetyPopupControl.buttonOk.Location.X < safetyPopupControl.buttonCancel.Location.X)
            {
                //Exchange locations of OK and Cancel buttons
                //because OK button will never have focus on FunctionalPanel
                this.SuspendLayout();
                Point okLocation = safetyPopupControl.buttonOk.Location;
                safetyPopupControl.buttonOk.Location = safetyPopupControl.buttonCancel.Location;
                safetyPopupControl.buttonCancel.Location = okLocation;
                this.ResumeLayout();
            }
        }

        #endregion

        #region Metodos

        /// <summary>
        /// Set by ProcessCmdKey and read and cleared by CloseDialogBox.
        /// </summary>
        private bool altFKeyCombinationHit;
    }

    #endregion
}

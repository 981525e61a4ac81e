/*
 * Shows a voltage-hazard safety popup with OK and Cancel buttons through which the user applies or
 * releases a holding brake, with the brake logic handled by a ReleaseHoldingBrakeManager passed in
 * through SetUserData. SetUserData fills in the hazard statements, the title and the button
 * captions from that manager and subscribes to its ActionMessageChanged event, so the OK caption
 * follows the manager's state. OK keeps the dialog open and calls ApplyOrReleaseBrake. Cancel and
 * any other close ask the manager to confirm first, and a YES answer keeps the dialog open.
 * ProcessCmdKey records an Alt+F keystroke so the next CloseDialogBox call is ignored, and
 * DestroyLayout removes the event subscription.
 */
using System;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows.Forms;
using RENLAVO.FM;
using static RENLAVO.FM.Architecture.SafetyParams;
using GUIDeviceLibrary.SafetyPopup;
using Servo4Debug;

namespace Servo4.ApplicativeFunctions.ReleaseHoldingBrake {
    /// <summary>
    /// CanBeClosed is set false here and again in SetUserData once a manager is attached, so only
    /// the overrides below decide when the dialog closes.
    /// </summary>
    public class ReleaseHoldingBrakePanel : GenericSafetyDialogBox {
        // constants
        private const RENLAVO.FM.Architecture.SafetyParams.ePopupButtonType RELEASE_PANEL_BUTTON_STYLE = RENLAVO.FM.Architecture.SafetyParams.ePopupButtonType.OK_CANCEL;
        /// <summary>
        /// Both constants go to the base constructor and again to InitializeSafetyPopup, which
        /// keeps the popup's style and button set the same in both places.
        /// </summary>
        private const RENLAVO.FM.Architecture.SafetyParams.eSafetyType RELEASE_PANEL_TYPE = RENLAVO.FM.Architecture.SafetyParams.eSafetyType.VoltageHazard;

        // delegates
        protected delegate void ChangeControlTextDelegate(Control owner, Control control, string newText);
        protected delegate void ChangeStatementDelegate(string newStatement);
        protected delegate void SetAutoSizePropertyDelegate(Control owner, Control control, bool state);

        // attrbutes
        private readonly ChangeControlTextDelegate changeControlTextDelegate;
        /// <summary>
        /// These cached delegates are what ChangeControlText and SetAutoSizeProperty pass to
        /// Control.Invoke when they are called off the owner's thread.
        /// </summary>
        private readonly SetAutoSizePropertyDelegate setAutoSizePropertyDelegate;
        /// <summary>
        /// Set by ProcessCmdKey on Alt+F and cleared at the start of every key, so it suppresses at
        /// most one CloseDialogBox call.
        /// </summary>
        private bool altFKeyCombinationHit;
        /// <summary>
        /// Set just before CloseDialogBox calls the base close, so BeforeClosing does not ask the
        /// manager for confirmation a second time.
        /// </summary>
        private bool closeInitiatedFromOkOrCancelButton;
        private ReleaseHoldingBrakeManager releaseHoldingBrakeManager;

        public ReleaseHoldingBrakePanel() : base(RELEASE_PANEL_TYPE, "WARNING", RELEASE_PANEL_BUTTON_STYLE) {
            this.InitializeComponent();
            this.changeControlTextDelegate = this.ChangeControlText;
            this.setAutoSizePropertyDelegate = this.SetAutoSizeProperty;
        }

        #region Overriden methods
        /// <summary>
        /// Returning false cancels the close. A close that did not come from the buttons asks
        /// ConfirmBrakeBeforeClosing, and a YES answer keeps the window open. A close started from
        /// Cancel is let through with no further prompt.
        /// </summary>
        public override bool BeforeClosing() {
            if (!this.closeInitiatedFromOkOrCancelButton) {
                if (this.releaseHoldingBrakeManager.ConfirmBrakeBeforeClosing() == MsgBt.MsgBt_B34_YES) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unsubscribes before dropping the manager, so a later ActionMessageChanged does not write
        /// to the buttons of this dismantled panel.
        /// </summary>
        public override void DestroyLayout() {
            if (this.releaseHoldingBrakeManager != null) {
                this.releaseHoldingBrakeManager.ActionMessageChanged -= this.ChangeOKButtonText;
                this.releaseHoldingBrakeManager = null;
            }
            base.DestroyLayout();
        }

        /// <summary>
        /// Expects at least one element. Element 0 must be a ReleaseHoldingBrakeManager. Any other
        /// non-null value leaves the manager null and the popup uninitialised.
        /// </summary>
        public override void SetUserData(params object[] userData) {
            base.SetUserData(userData);
            if (userData[0] != null) {
                this.releaseHoldingBrakeManager = userData[0] as ReleaseHoldingBrakeManager;
                if (this.releaseHoldingBrakeManager != null) {
                    this.InitialiseSafetyBox();
                    this.CanBeClosed = false;
                }
            }
        }
        #endregion

        #region Overriden method
        /// <summary>
        /// Result[0] equal to 1 is taken as OK. It applies or releases the brake and leaves the
        /// dialog open, so the user can toggle again. Any other result asks for confirmation, and
        /// the dialog closes only when the answer is not YES.
        /// </summary>
        protected override void CloseDialogBox() {
            if (this.altFKeyCombinationHit) {
                this.altFKeyCombinationHit = false;
                return;
            }
            if ((int) this.Result[0] == 1) {
                this.releaseHoldingBrakeManager.ApplyOrReleaseBrake();
            }
            else if (this.releaseHoldingBrakeManager.ConfirmBrakeBeforeClosing() != MsgBt.MsgBt_B34_YES) {
                this.closeInitiatedFromOkOrCancelButton = true;
                base.CloseDialogBox();
            }
        }

        /// <summary>
        /// Requires releaseHoldingBrakeManager to be set. The OK caption is written once from
        /// GetActionMessage before the subscription and afterwards by the event. AutoSize is
        /// switched on for both buttons so longer captions are not clipped.
        /// </summary>
        protected void InitialiseSafetyBox() {
            // Initialize SafetyPopupControl
            this.StatementOfAvoidance = this.releaseHoldingBrakeManager.GetAvoidanceStatement();
            this.StatementOfHazard = this.releaseHoldingBrakeManager.GetHazardStatement();
            this.StatementOfConsequence = this.releaseHoldingBrakeManager.GetConsequenceStatement();
            this.StatementOfUserAction = string.Empty;

            string title = this.releaseHoldingBrakeManager.GetTitle();
            this.safetyPopupControl.InitializeSafetyPopup(RELEASE_PANEL_TYPE, title, RELEASE_PANEL_BUTTON_STYLE);
            this.ChangeOKButtonText(this.releaseHoldingBrakeManager.GetActionMessage());
            this.releaseHoldingBrakeManager.ActionMessageChanged += this.ChangeOKButtonText;
            this.SetAutoSizeProperty(this.safetyPopupControl, this.safetyPopupControl.buttonOk, true);
            this.safetyPopupControl.buttonCancel.Text = this.releaseHoldingBrakeManager.GetExitMessage();
            this.SetAutoSizeProperty(this.safetyPopupControl, this.safetyPopupControl.buttonCancel, true);
        }

        /// <summary>
        /// Called for every command key before normal handling. It only records Alt+F and always
        /// hands the key on to the base class.
        /// </summary>
        [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)] 
        protected override bool ProcessCmdKey(ref Message message, Keys keyData) {
            // Initialise because key processing may not come from dialog box handling
            this.altFKeyCombinationHit = false;

            // Only these two window message codes count. Other messages that carry the same key
            // data leave the flag false.
            if ((message.Msg == 256) || (message.Msg == 260)) {
                if (keyData == (Keys.Alt | Keys.F)) {
                    this.altFKeyCombinationHit = true;
                }
            }
            return base.ProcessCmdKey(ref message, keyData);
        }

        /// <summary>
        /// When called off the owner's UI thread, it re-enters itself through owner.Invoke, which
        /// runs on that thread and blocks until the text is set. ActionMessageChanged handlers
        /// therefore update the OK button from any thread.
        /// </summary>
        private void ChangeControlText(Control owner, Control control, string newText) {
            if (owner.InvokeRequired) {
                owner.Invoke(this.changeControlTextDelegate, owner, control, newText);
            } else {
                control.Text = newText;
            }
        }

        private void ChangeOKButtonText(string newText) {
            this.ChangeControlText(this.safetyPopupControl, this.safetyPopupControl.buttonOk, newText);
        }

        /// <summary>
        /// Uses the same Invoke pattern as ChangeControlText. Invalidate(true) repaints the owner
        /// and its children so the resized button is redrawn.
        /// </summary>
        private void SetAutoSizeProperty(Control owner, Control control, bool state) {
            if (owner.InvokeRequired) {
                owner.Invoke(this.setAutoSizePropertyDelegate, owner, control, state);
            } else {
                control.AutoSize = state;
                owner.Invalidate(true);
            }
        }

        #endregion

        /// Clean up any resources being used
        protected override void Dispose(bool disposing) {
            // Only the designer container is disposed here. Everything else is left to the base
            // class.
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code generated by the Form Designer

        // Required designer variable.
        private IContainer components = null;

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReleaseHoldingBrakePanel));
            this.SuspendLayout();
            // 
            // ReleaseHoldingBrakePanel
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanBeClosed = false;
            this.Name = "ReleaseHoldingBrakePanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.None;
            this.ResumeLayout(false);
        }
        #endregion
    }
}

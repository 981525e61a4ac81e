/*
 * Shows a dialog that warns about releasing the holding brake and lets the user apply or release
 * it with a single button. SetUserData takes the manager from the first user-data item, sets the
 * button and OK texts from it and subscribes to its ActionMessageChanged event. BuildLayout then
 * fills the SafetyHint from the manager's texts and centres the warning and button panels. Closing
 * goes through OnButtonClicked, which first asks the manager to confirm.
 */
using System;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using Servo4.ApplicativeFunctions.SafetyHint;
using static RENLAVO.FM.Architecture.SafetyParams;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using System.Resources;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;


namespace Servo4.ApplicativeFunctions.ReleaseHoldingBrake
{
	public partial class ReleaseHoldingBrakePanel1 : PSDialogBoxStandard
	{
		/// <summary>
		/// Same signature as ChangeControlText, so that method can re-queue itself on the UI thread
		/// through BeginInvoke.
		/// </summary>
		protected delegate void ChangeControlTextDelegate(Control control, string newText);

		public ReleaseHoldingBrakePanel1()
		{
			this.InitializeComponent();		
		}

        public override bool BeforeClosing()
        {
            return base.BeforeClosing();
        }

        public override void BuildLayout(string context)
		{
			base.BuildLayout(context);
			// LoadSafetyPanel fills the hint only if the manager was already set by SetUserData,
			// and UpdateLayout reads the hint's size, so the hint must be loaded first.
			this.LoadSafetyPanel();
			this.UpdateLayout();
		}

		public override void SetUserData(params object[] userData)
		{
			base.SetUserData(userData);
			// The first item is cast with as, so any other type leaves the manager null and skips
			// the safety box setup.
			this.releaseHoldingBrakeManager = userData[0] as ReleaseHoldingBrakeManager;
			if (this.releaseHoldingBrakeManager != null)
			{
				this.InitialiseSafetyBox();
			}
			this.ShowTitleBar = false;
			this.CanBeClosed = false;
		}

        /// <summary>
        /// The hint is unloaded before the base unload, and the field is cleared so a second Unload
        /// skips it.
        /// </summary>
        public override void Unload()
        {
            if (SafetyHint != null)
            {
                SafetyHint.Unload();
                SafetyHint = null;
            }
            base.Unload();
        }
		public void UpdateLayout()
		{
			this.SuspendLayout();
			this.warningPanel.Height = this.SafetyHint.Height;
			this.warningPanel.Width = this.SafetyHint.Width;
			// Puts the button panel 30 pixels above the command bar. Example: with CommandBar.Top
			// 400 and panel height 80, Top becomes 290.
			this.gradientPanel1.Top = this.CommandBar.Top - this.gradientPanel1.Height - 30;
			// Continuing the example with Height 435 and a warning height of 100, topSpace is 435
			// - 290 - 100 - 20 = 25, so warningPanel.Top becomes 12 + 20 = 32. If topSpace is zero
			// or less, the warning panel keeps its current Top.
			int topSpace = this.Height - this.gradientPanel1.Top - this.warningPanel.Height - 20;
			if (topSpace > 0)
			{
				this.warningPanel.Top = topSpace / 2 + 20;
			}
			// Centres both panels horizontally. With Width 787 and a button panel 224 wide, Left
			// is 393 - 112 = 281.
			this.gradientPanel1.Left = this.Width / 2 - this.gradientPanel1.Width / 2;
			this.warningPanel.Left = this.Width / 2 - this.warningPanel.Width / 2;
			this.ResumeLayout();
		}

		protected override void CloseDialogBox()
		{
			base.CloseDialogBox();
		}

		protected override void OnButtonClicked(object sender, int result)
		{
            // If the manager's confirmation returns OK, the dialog stays open. Any other answer
            // closes it. The result argument is not used.
            if (releaseHoldingBrakeManager.ConfirmBrakeBeforeClosing() == RENLAVO.FM.MsgBt.OK)
            {
                return;
            }
			this.CloseDialogBox();
		}

		protected override void RequestToUnload()
		{
			base.RequestToUnload();
		}

		private void ChangeControlText(Control control, string newText)
		{
			// Off the UI thread, the change is queued with BeginInvoke and the method returns
			// before the text has changed.
			if (this.InvokeRequired)
			{
				ChangeControlTextDelegate method = new ChangeControlTextDelegate(this.ChangeControlText);
				object[] args = new object[] { control, newText };
				this.BeginInvoke(method, args);
			}
			else
			{
				control.Text = newText;
			}
		}

		/// <summary>
		/// Despite the name, this changes ReleaseButton's text, not the command bar's OK button.
		/// </summary>
		private void ChangeOKButtonText(string newText)
		{
			this.ChangeControlText(this.ReleaseButton, newText);
		}

		private void InitialiseSafetyBox()
		{
			this.ChangeOKButtonText(this.releaseHoldingBrakeManager.GetActionMessage());
			// Later action-message changes from the manager, possibly raised off the UI thread,
			// keep the button text current.
			this.releaseHoldingBrakeManager.ActionMessageChanged += new ReleaseHoldingBrakeManager.ActionMessageChangedEvent(this.ChangeOKButtonText);
			this.CommandBar.buttonOK.Text = this.releaseHoldingBrakeManager.GetExitMessage();
		}

		private void LoadSafetyPanel()
		{
			this.SafetyHint = this.GetPanel("SafetyHint") as SafetyHint.SafetyHint;

			if (SafetyHint != null && this.releaseHoldingBrakeManager != null)
			{
				// DangerLevel2 gives the hint an orange banner with a black icon and title.
				this.SafetyHint.InitializeSafetyHint(eSafetyType.DangerLevel2, this.releaseHoldingBrakeManager.GetTitle());
				this.SafetyHint.StatementOfAvoidance = this.releaseHoldingBrakeManager.GetAvoidanceStatement();
				this.SafetyHint.StatementOfConsequence = this.releaseHoldingBrakeManager.GetConsequenceStatement();
				this.SafetyHint.StatementOfHazard = this.releaseHoldingBrakeManager.GetHazardStatement();
				this.SafetyHint.UpdateLayout();

                // Clearing first keeps repeated BuildLayout calls from stacking several hints in
                // the warning panel.
                warningPanel.Controls.Clear();
                warningPanel.Controls.Add(SafetyHint);
                SafetyHint.Dock = DockStyle.Fill;
 
            }
		}

		private void ReleaseButton_Click(object sender, EventArgs e)
		{
			// The manager switches the brake. The resulting button text comes back through
			// ActionMessageChanged.
			this.releaseHoldingBrakeManager.ApplyOrReleaseBrake();
		}
	}
}

/*
 * Shows a two-position commutator control: two stacked push buttons beside a lever, kept in step
 * so the lever position and the pressed button agree. Button clicks and lever changes each go
 * through their own handler. That handler updates the pressed look, the internal enable flags and
 * the lever, raises the Entered/Left events, and refreshes the title picture. The shared
 * clickSender field records which control started the current chain, so cascaded handler calls do
 * not raise events a second time, and originalSender is the sender passed with those events.
 * Public setters may be called off the UI thread and re-run themselves through Invoke. Initialize
 * attaches the handlers and Release detaches them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using DeviceView.CommandPanel.Commands.Generic.Controls;
using DeviceView.CommandPanel.Commands.Generic.Switch;



namespace DeviceView.CommandPanel.Commands.Generic.Commutator.GraphicalInterface
{
	/// <summary>
	/// Two-position switch built on the shared command base control, implementing
	/// ISwitchCommandGraphicalInterface with CommandMode fixed to Switch.
	/// </summary>
	public class CommutatorCommandGraphicalInterface :
		DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface,
		DeviceView.CommandPanel.Commands.Generic.Switch.ISwitchCommandGraphicalInterface
	{
		public CommutatorCommandGraphicalInterface()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			this.InitializeComponent();

			// Events from user clicks carry this control as their sender; ActivateFirstState and
			// ActivateSecondState swap in their caller only for the duration of the call.
			this.OriginalSender = this;

			// The setter accepts only Switch, so after this line commandMode is Switch and stays
			// so.
			this.CommandMode = SwitchCommand.CommandModes.Switch;

            // titlePictureManager must be assigned before the next statement, because the
            // TitlePictureManager getter used there reads this field.
            titlePictureManager = new GraphicalInterfaceTitlePictureManagerDefault
                                                        (this,
                                                         new GraphicalInterfaceTitlePictureManagerDefault.TitlePictureUpdaterHandler
                                                                (AutoUpdateTitlePicture));

            this.TitlePictureGraphicalStateUpdateHandler = new SwitchCommandGraphicalStateUpdateHandler
                                                                (this.TitlePictureManager.TitlePictureGraphicalStateUpdateHandlerDefault);
		}


		protected object OriginalSender
		{
			get
			{
				return originalSender;
			}

			set
			{
				originalSender = value;
			}
		}


		private object ClickSender
		{
			get
			{
				return clickSender;
			}
		}

		/// <summary>
		/// First caller wins. While a handler chain runs, a nested handler cannot replace the
		/// recorded source, so only the handler whose own control started the chain sees
		/// ClickSender equal to that control and raises events.
		/// </summary>
		private void SetClickSender(object sender)
		{
			if (clickSender == null)
			{
				clickSender = sender;
			}
		}

		/// <summary>
		/// Clears only when called by the control that set the field. A nested handler's reset
		/// therefore leaves the outer handler's claim in place, and the outer handler clears it at
		/// its end.
		/// </summary>
		private void ResetClickSender(object sender)
		{
			if (clickSender == sender)
			{
				clickSender = null;
			}
		}




		/// <summary>
		/// Pressed and Normal are kept mutually exclusive: setting one flag clears the other.
		/// FirstStateIsActivated, SecondStateIsActivated and the click handlers all read the
		/// Pressed flag, so this is also what makes a state count as active.
		/// </summary>
		protected static void _SetButtonPressedState(Syncfusion.Windows.Forms.ButtonAdv button, bool pressed)
		{
			// button pressed state emulated to get border colors only
			if (pressed)
			{
				button.State |= Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
				button.State &= ~Syncfusion.Windows.Forms.ButtonAdvState.Normal;

				button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.SingleThick;
			}
			else
			{
				button.State &= ~Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
				button.State |= Syncfusion.Windows.Forms.ButtonAdvState.Normal;

				button.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.SinglePlusThin;
			}
		}
		



		protected GraphicalInterfaceTitlePictureManagerDefault TitlePictureManager
		{
			get
			{
				return titlePictureManager;
			}
		}

		public override void UpdateTitlePicture()
		{
            TitlePictureManager.UpdateTitlePicture();
        }
		




		/// <summary>
		/// Only the external flags count here. The internal flags disable the active button, but
		/// they leave the lever enabled so it can still switch back; disabling either side from
		/// outside disables the lever.
		/// </summary>
		protected void UpdateLeverEnabledState()
		{
			this.LeverButton.Enabled = this.FirstStateExternalEnabled && this.SecondStateExternalEnabled;
		}

		/// <summary>
		/// The lever is shown only while both buttons are visible; hiding either button hides it.
		/// </summary>
		protected void UpdateLeverVisibleState()
		{
			this.LeverButton.Visible = this.FirstStateButton.Visible && this.SecondStateButton.Visible;
		}


		
		/// <summary>
		/// Each button has two enable flags. The internal flag is set by the click and lever
		/// handlers and is false for the active side. The external flag is set by
		/// FirstStateEnabled/SecondStateEnabled. Every setter re-applies the combined state of both
		/// buttons.
		/// </summary>
		protected bool FirstStateInternalEnabled
		{
			get
			{
				return firstStateInternalEnabled;
			}
			set
			{
				firstStateInternalEnabled = value;
				this.UpdateStatesEnabled();
			}
		}

		protected bool FirstStateExternalEnabled
		{
			get
			{
				return firstStateExternalEnabled;
			}
			set
			{
				firstStateExternalEnabled = value;
				this.UpdateStatesEnabled();
			}
		}

		protected bool SecondStateInternalEnabled
		{
			get
			{
				return secondStateInternalEnabled;
			}
			set
			{
				secondStateInternalEnabled = value;
				this.UpdateStatesEnabled();
			}
		}

		protected bool SecondStateExternalEnabled
		{
			get
			{
				return secondStateExternalEnabled;
			}
			set
			{
				secondStateExternalEnabled = value;
				this.UpdateStatesEnabled();
			}
		}


		/// <summary>
		/// Enabled only when both flags are true. For example, external true and internal false
		/// (the first button was just pressed) leaves the button disabled.
		/// </summary>
		protected void UpdateFirstStateEnabled()
		{
			bool is_enabled = this.FirstStateInternalEnabled && this.FirstStateExternalEnabled;
			this.SetStateEnabled(this.FirstStateButton, is_enabled);
		}

		protected void UpdateSecondStateEnabled()
		{
			bool is_enabled = this.SecondStateInternalEnabled && this.SecondStateExternalEnabled;
			this.SetStateEnabled(this.SecondStateButton, is_enabled);
		}

		protected void UpdateStatesEnabled()
		{
			this.UpdateFirstStateEnabled();
			this.UpdateSecondStateEnabled();
		}

		

		protected Syncfusion.Windows.Forms.ButtonAdv FirstStateButton
		{
			get
			{
				return firstStateButton;
			}
		}

		protected Syncfusion.Windows.Forms.ButtonAdv SecondStateButton
		{
			get
			{
				return secondStateButton;
			}
		}


		protected LeverSwitch LeverButton
		{
			get
			{
				return leverCommutator;
			}
		}




		/// <summary>
		/// Handles the first button's Click. After the click, the button's Pressed flag says
		/// whether it was pushed in or released. The handler then disables or re-enables the
		/// button, moves the lever to match, and raises FirstStateEntered or FirstStateLeft only if
		/// this click started the chain.
		/// </summary>
		private void FirstStateChangedHandler(object sender, System.EventArgs eventArguments)
		{
            // Calls made with this control itself as sender are ignored.
            if (sender != this)
            {
                this.SetClickSender(this.FirstStateButton);
                bool is_activated = (this.FirstStateButton.State & Syncfusion.Windows.Forms.ButtonAdvState.Pressed) == Syncfusion.Windows.Forms.ButtonAdvState.Pressed;

                if (is_activated)
                {
                    this.FirstStateInternalEnabled = false;
                    // If checking the lever runs LeverChangedHandler, that handler also releases
                    // and re-enables the second button. It finds ClickSender already set to the
                    // first button, so it raises no event of its own.
                    this.LeverButton.Checked = true;

                    if (this.FirstStateEntered != null && this.ClickSender == this.FirstStateButton)
                    {
                        this.FirstStateEntered(this.OriginalSender, true);
                    }
                }
                else
                {
                    this.FirstStateInternalEnabled = true;
                    this.LeverButton.Checked = false;

                    if (this.FirstStateLeft != null && this.ClickSender == this.FirstStateButton)
                    {
                        this.FirstStateLeft(this.OriginalSender, false);
                    }
                }

                // Refreshed after the flags and the lever have settled, so the title picture
                // reflects the final state.
                AutoUpdateTitlePicture();

                this.ResetClickSender(this.FirstStateButton);
            }
		}

		/// <summary>
		/// Mirror of FirstStateChangedHandler with the lever inverted: an unchecked lever stands
		/// for the second state.
		/// </summary>
		private void SecondStateChangedHandler(object sender, System.EventArgs eventArguments)
		{
            if (sender != this)
            {
                this.SetClickSender(this.SecondStateButton);
                bool is_activated = (this.SecondStateButton.State & Syncfusion.Windows.Forms.ButtonAdvState.Pressed) == Syncfusion.Windows.Forms.ButtonAdvState.Pressed;

                if (is_activated)
                {
                    this.SecondStateInternalEnabled = false;
                    this.LeverButton.Checked = false;

                    if (this.SecondStateEntered != null && this.ClickSender == this.SecondStateButton)
                    {
                        this.SecondStateEntered(this.OriginalSender, true);
                    }
                }
                else
                {
                    this.SecondStateInternalEnabled = true;
                    this.LeverButton.Checked = true;

                    if (this.SecondStateLeft != null && this.ClickSender == this.SecondStateButton)
                    {
                        this.SecondStateLeft(this.OriginalSender, false);
                    }
                }

                AutoUpdateTitlePicture();

                this.ResetClickSender(this.SecondStateButton);
            }
		}

		/// <summary>
		/// Handles lever changes. A checked lever means the first state: the first button is shown
		/// pressed and internally disabled, and the second is shown released and re-enabled. The
		/// matching Entered event fires only when the lever started the chain; no Left event is
		/// raised from here.
		/// </summary>
		private void LeverChangedHandler(object sender, System.EventArgs eventArguments)
		{
            if (sender != this)
            {

                this.SetClickSender(this.LeverButton);
                bool is_activated = this.LeverButton.Checked;

                // Both buttons are set on every change, so after a lever move their pressed looks
                // are opposite.
                CommutatorCommandGraphicalInterface._SetButtonPressedState(this.FirstStateButton, is_activated);
                CommutatorCommandGraphicalInterface._SetButtonPressedState(this.SecondStateButton, !is_activated);

                if (is_activated)
                {
                    this.FirstStateInternalEnabled = false;
                    this.SecondStateInternalEnabled = true;

                    if (this.FirstStateEntered != null && this.ClickSender == this.LeverButton)
                    {
                        this.FirstStateEntered(this.OriginalSender, true);
                    }
                }
                else
                {
                    this.SecondStateInternalEnabled = false;
                    this.FirstStateInternalEnabled = true;

                    if (this.SecondStateEntered != null && this.ClickSender == this.LeverButton)
                    {
                        this.SecondStateEntered(this.OriginalSender, true);
                    }
                }

                AutoUpdateTitlePicture();

                this.ResetClickSender(this.LeverButton);
            }
		}





		//
		// SwitchCommandGraphicalInterface implementation
		//

		#region SwitchCommandGraphicalInterface


		public DeviceView.CommandPanel.Commands.Generic.Switch.SwitchCommand.CommandModes CommandMode
		{
			// Values other than Switch are dropped silently, and the getter keeps returning the
			// last accepted value.
			get
			{
				return commandMode;
			}
			set
			{
				if (value == SwitchCommand.CommandModes.Switch)
				{
					commandMode = value;
				}
			}
		}




		#region FirstState



		public Color FirstStateBackColor
		{
			get
			{
				return this.FirstStateButton.BackColor;
			}
			set
			{
				this.SetFirstStateBackColor(value);
			}
		}


		public Color FirstStateForeColor
		{
			get
			{
				return this.FirstStateButton.ForeColor;
			}
			set
			{
				this.SetFirstStateForeColor(value);
			}
		}


		public string FirstStateLabel
		{
			get
			{
				return this.FirstStateButton.Text;
			}
			set
			{
				this.SetFirstStateLabel(value);
			}
		}


		/// <summary>
		/// The image is stored apart from the button, so hiding and re-showing the picture restores
		/// it. The button carries the image only while FirstStatePictureVisible is true, and
		/// setting picture and visibility in either order ends the same way.
		/// </summary>
		public Image FirstStatePicture
		{
			get
			{
				return this.firstStatePicture;
			}
			set
			{
				this.firstStatePicture = value;
				if (this.FirstStatePictureVisible)
				{
					this.FirstStateButton.Image = this.firstStatePicture;
				}
				else
				{
					this.FirstStateButton.Image = null;
				}
			}
		}

		public bool FirstStatePictureVisible
		{
			get
			{
				return this.firstStatePictureVisible;
			}
			set
			{
				this.firstStatePictureVisible = value;
				if (this.firstStatePictureVisible)
				{
					this.FirstStateButton.Image = this.FirstStatePicture;
				}
				else
				{
					this.FirstStateButton.Image = null;
				}
			}
		}


		/// <summary>
		/// The getter reads the button's actual Enabled, which also depends on the internal flag:
		/// after setting true, it still reads false while the first state is active.
		/// </summary>
		public bool FirstStateEnabled
		{
			get
			{
				return this.FirstStateButton.Enabled;
			}
			set
			{
				this.FirstStateExternalEnabled = value;
                this.AutoUpdateTitlePicture();
			}
		}


		/// <summary>
		/// SetFirstStateVisible also recomputes lever visibility before the title picture is
		/// refreshed.
		/// </summary>
		public bool FirstStateVisible
		{
			get
			{
				return this.FirstStateButton.Visible;
			}
			set
			{
				this.SetFirstStateVisible(value);
                this.AutoUpdateTitlePicture();
			}
		}


		/// <summary>
		/// Sets the first state from code, with the caller's sender put into OriginalSender so any
		/// event raised during the call carries it. Only the lever change can raise one, if it
		/// reaches LeverChangedHandler: with the lever unchecked and activate true, Checked becomes
		/// true and FirstStateEntered(sender, true) fires. With activate false and the lever
		/// checked, SecondStateEntered fires instead.
		/// </summary>
		public void ActivateFirstState(object sender, bool activate)
		{
			// Re-runs itself on the UI thread through Control.Invoke, which blocks until the call
			// has finished there.
			if (this.InvokeRequired)
			{
				Delegate set_first_state_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetBoolSenderDelegate
					(ActivateFirstState);
				object[] set_first_state_method_parameters = new object[2] { sender, activate };
				this.Invoke(set_first_state_method, set_first_state_method_parameters);
			}
			else
			{
				this.OriginalSender = sender;
				
				CommutatorCommandGraphicalInterface._SetButtonPressedState(this.FirstStateButton, activate);
				this.LeverButton.Checked = activate;
				
				this.AutoUpdateTitlePicture();

				this.OriginalSender = this;
			}
		}


		/// <summary>
		/// Active means the Pressed flag is set, whether it came from a click or from
		/// _SetButtonPressedState.
		/// </summary>
		public bool FirstStateIsActivated()
		{
			bool is_activated = false;

			if ((this.FirstStateButton.State & Syncfusion.Windows.Forms.ButtonAdvState.Pressed) == Syncfusion.Windows.Forms.ButtonAdvState.Pressed)
			{
				is_activated = true;
			}

			return is_activated;
		}




		public event SwitchCommandStateEventHandler FirstStateEntered;

		public event SwitchCommandStateEventHandler FirstStateLeft;


		#endregion


		#region SecondState


		public Color SecondStateBackColor
		{
			get
			{
				return this.SecondStateButton.BackColor;
			}
			set
			{
				this.SetSecondStateBackColor(value);
			}
		}


		public Color SecondStateForeColor
		{
			get
			{
				return this.SecondStateButton.ForeColor;
			}
			set
			{
				this.SetSecondStateForeColor(value);
			}
		}


		public string SecondStateLabel
		{
			get
			{
				return this.SecondStateButton.Text;
			}
			set
			{
				this.SetSecondStateLabel(value);
			}
		}


		public Image SecondStatePicture
		{
			get
			{
				return this.secondStatePicture;
			}
			set
			{
				this.secondStatePicture = value;
				if (this.SecondStatePictureVisible)
				{
					this.SecondStateButton.Image = this.secondStatePicture;
				}
				else
				{
					this.SecondStateButton.Image = null;
				}
			}
		}

		public bool SecondStatePictureVisible
		{
			get
			{
				return this.secondStatePictureVisible;
			}
			set
			{
				this.secondStatePictureVisible = value;
				if (this.SecondStatePictureVisible)
				{
					this.SecondStateButton.Image = this.SecondStatePicture;
				}
				else
				{
					this.SecondStateButton.Image = null;
				}
			}
		}


		public bool SecondStateEnabled
		{
			get
			{
				return this.SecondStateButton.Enabled;
			}
			set
			{
				this.SecondStateExternalEnabled = value;
                this.AutoUpdateTitlePicture();
			}
		}


		public bool SecondStateVisible
		{
			get
			{
				return this.SecondStateButton.Visible;
			}
			set
			{
				this.SetSecondStateVisible(value);
                this.AutoUpdateTitlePicture();
			}
		}


		/// <summary>
		/// Same as ActivateFirstState with the lever inverted: activating the second state unchecks
		/// the lever.
		/// </summary>
		public void ActivateSecondState(object sender, bool activate)
		{
			if (this.InvokeRequired)
			{
				Delegate set_second_state_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetBoolSenderDelegate
					(ActivateSecondState);
				object[] set_second_state_method_parameters = new object[2] { sender, activate };
				this.Invoke(set_second_state_method, set_second_state_method_parameters);
			}
			else
			{
				this.OriginalSender = sender;

				CommutatorCommandGraphicalInterface._SetButtonPressedState(this.SecondStateButton, activate);
				this.LeverButton.Checked = !activate;

				this.AutoUpdateTitlePicture();

				this.OriginalSender = this;
			}
		}


		public bool SecondStateIsActivated()
		{
			bool is_activated = false;

			if ((this.SecondStateButton.State & Syncfusion.Windows.Forms.ButtonAdvState.Pressed) == Syncfusion.Windows.Forms.ButtonAdvState.Pressed)
			{
				is_activated = true;
			}

			return is_activated;
		}




		public event SwitchCommandStateEventHandler SecondStateEntered;

		public event SwitchCommandStateEventHandler SecondStateLeft;


		#endregion





		/// <summary>
		/// Computed by the title picture manager on each read, not stored here.
		/// </summary>
		public SwitchCommandGraphicalState State
		{
			get
			{
                return this.TitlePictureManager.GetState();
			}
		}


		public IDictionary<SwitchCommandGraphicalState, Image> StateTitlePictures
		{
			get
			{
				return this.TitlePictureManager.StateTitlePictures;
			}
			set
			{
				this.TitlePictureManager.StateTitlePictures = value;
			}
		}


		/// <summary>
		/// The constructor sets this to the manager's default handler.
		/// </summary>
		public SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler
		{
			get
			{
				return this.TitlePictureManager.TitlePictureGraphicalStateUpdateHandler;
			}

			set
			{
                this.TitlePictureManager.TitlePictureGraphicalStateUpdateHandler = value;
			}
		}


		#endregion SwitchCommandGraphicalInterface





		/// <summary>
		/// The button and lever handlers are attached only here, so clicks and lever moves have no
		/// effect until this runs; base.Initialize runs first.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			this.FirstStateButton.Click += new System.EventHandler(FirstStateChangedHandler);
			this.SecondStateButton.Click += new System.EventHandler(SecondStateChangedHandler);
			
			this.LeverButton.CheckStateChanged += new System.EventHandler(LeverChangedHandler);
		}


		/// <summary>
		/// Removing with new delegate instances works because delegates compare equal by target and
		/// method. The handlers are removed before base.Release runs.
		/// </summary>
		public override void Release()
		{
			this.FirstStateButton.Click -= new System.EventHandler(FirstStateChangedHandler);
			this.SecondStateButton.Click -= new System.EventHandler(SecondStateChangedHandler);

			this.LeverButton.CheckStateChanged -= new System.EventHandler(LeverChangedHandler);
			
			base.Release();
		}




		//
		// Extension points for graphical interface graphical state's updater
		//

		#region UpdaterHandlersPerformers

		protected void SetFirstStateBackColor(System.Drawing.Color color)
		{
			// Every setter in this region follows the same pattern: off the UI thread it calls
			// itself again through Control.Invoke with the same arguments, which blocks until the
			// UI thread has applied the value.
			if (this.InvokeRequired)
			{
				Delegate set_color_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetColorDelegate(SetFirstStateBackColor);
				object[] set_color_method_parameters = new object[1] { color };
				this.Invoke(set_color_method, set_color_method_parameters);
			}
			else
			{
				this.FirstStateButton.BackColor = color;
			}
		}

		protected void SetFirstStateForeColor(System.Drawing.Color color)
		{
			if (this.InvokeRequired)
			{
				Delegate set_color_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetColorDelegate(SetFirstStateForeColor);
				object[] set_color_method_parameters = new object[1] { color };
				this.Invoke(set_color_method, set_color_method_parameters);
			}
			else
			{
				this.FirstStateButton.ForeColor = color;
			}
		}

		protected void SetFirstStateLabel(string label)
		{
			if (this.InvokeRequired)
			{
				Delegate set_text_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetTextDelegate(SetFirstStateLabel);
				object[] set_text_method_parameters = new object[1] { label };
				this.Invoke(set_text_method, set_text_method_parameters);
			}
			else
			{
				this.FirstStateButton.Text = label;
			}
		}

		protected void SetFirstStateVisible(bool visible)
		{
			if (this.InvokeRequired)
			{
				Delegate set_bool_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetBoolDelegate(SetFirstStateVisible);
				object[] set_bool_method_parameters = new object[1] { visible };
				this.Invoke(set_bool_method, set_bool_method_parameters);
			}
			else
			{
				this.FirstStateButton.Visible = visible;
                // Lever visibility depends on both buttons, so it is recomputed after each change.
                this.UpdateLeverVisibleState();
			}
		}

		protected void SetSecondStateBackColor(System.Drawing.Color color)
		{
			if (this.InvokeRequired)
			{
				Delegate set_color_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetColorDelegate(SetSecondStateBackColor);
				object[] set_color_method_parameters = new object[1] { color };
				this.Invoke(set_color_method, set_color_method_parameters);
			}
			else
			{
				this.SecondStateButton.BackColor = color;
			}
		}

		protected void SetSecondStateForeColor(System.Drawing.Color color)
		{
			if (this.InvokeRequired)
			{
				Delegate set_color_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetColorDelegate(SetSecondStateForeColor);
				object[] set_color_method_parameters = new object[1] { color };
				this.Invoke(set_color_method, set_color_method_parameters);
			}
			else
			{
				this.SecondStateButton.ForeColor = color;
			}
		}

		protected void SetSecondStateLabel(string label)
		{
			if (this.InvokeRequired)
			{
				Delegate set_text_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetTextDelegate(SetSecondStateLabel);
				object[] set_text_method_parameters = new object[1] { label };
				this.Invoke(set_text_method, set_text_method_parameters);
			}
			else
			{
				this.SecondStateButton.Text = label;
			}
		}

		protected void SetSecondStateVisible(bool visible)
		{
			if (this.InvokeRequired)
			{
				Delegate set_bool_method = new
					DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface.SetBoolDelegate(SetSecondStateVisible);
				object[] set_bool_method_parameters = new object[1] { visible };
				this.Invoke(set_bool_method, set_bool_method_parameters);
			}
			else
			{
				this.SecondStateButton.Visible = visible;
                this.UpdateLeverVisibleState();
			}
		}


		/// <summary>
		/// Used for either button by UpdateFirstStateEnabled and UpdateSecondStateEnabled; lever
		/// enablement is recomputed each time.
		/// </summary>
		protected void SetStateEnabled(Syncfusion.Windows.Forms.ButtonAdv button, bool enabled)
		{
			if (this.InvokeRequired)
			{
				CommutatorCommandGraphicalInterface.SetStateEnabledDelegate set_state_enabled_method =
					new SetStateEnabledDelegate(SetStateEnabled);

				object[] set_state_enabled_parameters = new object[2] { button, enabled };

				this.Invoke(set_state_enabled_method, set_state_enabled_parameters);
			}
			else
			{
				button.Enabled = enabled;

				this.UpdateLeverEnabledState();
			}
		}

		#endregion UpdaterHandlersPerformers



		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only when disposing is true; base.Dispose runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.commutatorTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.leverCommutator = new DeviceView.CommandPanel.Commands.Generic.Controls.LeverSwitch();
			this.commutatorButtonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.firstStateButton = new DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton();
			this.secondStateButton = new DeviceView.CommandPanel.Commands.Generic.Controls.RectangularShadedButton();
			this.commutatorTableLayoutPanel.SuspendLayout();
			this.commutatorButtonsTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// commutatorTableLayoutPanel
			// 
			this.commutatorTableLayoutPanel.ColumnCount = 2;
			this.commutatorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
			this.commutatorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.commutatorTableLayoutPanel.Controls.Add(this.leverCommutator, 0, 0);
			this.commutatorTableLayoutPanel.Controls.Add(this.commutatorButtonsTableLayoutPanel, 1, 0);
			this.commutatorTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commutatorTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.commutatorTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.commutatorTableLayoutPanel.Name = "commutatorTableLayoutPanel";
			this.commutatorTableLayoutPanel.RowCount = 1;
			this.commutatorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 81F));
			this.commutatorTableLayoutPanel.Size = new System.Drawing.Size(104, 81);
			this.commutatorTableLayoutPanel.TabIndex = 0;
			// 
			// leverCommutator
			// 
			this.leverCommutator.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.leverCommutator.Location = new System.Drawing.Point(0, 5);
			this.leverCommutator.Margin = new System.Windows.Forms.Padding(0);
			this.leverCommutator.Name = "leverCommutator";
			this.leverCommutator.Size = new System.Drawing.Size(25, 71);
			this.leverCommutator.TabIndex = 0;
			this.leverCommutator.Text = "leverSwitch1";
			this.leverCommutator.UseVisualStyleBackColor = true;
			// 
			// commutatorButtonsTableLayoutPanel
			// 
			this.commutatorButtonsTableLayoutPanel.AutoSize = true;
			this.commutatorButtonsTableLayoutPanel.ColumnCount = 1;
			this.commutatorButtonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.commutatorButtonsTableLayoutPanel.Controls.Add(this.secondStateButton, 0, 1);
			this.commutatorButtonsTableLayoutPanel.Controls.Add(this.firstStateButton, 0, 0);
			this.commutatorButtonsTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.commutatorButtonsTableLayoutPanel.Location = new System.Drawing.Point(26, 0);
			this.commutatorButtonsTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.commutatorButtonsTableLayoutPanel.Name = "commutatorButtonsTableLayoutPanel";
			this.commutatorButtonsTableLayoutPanel.RowCount = 2;
			this.commutatorButtonsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.commutatorButtonsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.commutatorButtonsTableLayoutPanel.Size = new System.Drawing.Size(78, 81);
			this.commutatorButtonsTableLayoutPanel.TabIndex = 1;
			// 
			// firstStateButton
			// 
			this.firstStateButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.firstStateButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.firstStateButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.SinglePlusThin;
			this.firstStateButton.Location = new System.Drawing.Point(3, 10);
			this.firstStateButton.Name = "firstStateButton";
			this.firstStateButton.PushButton = true;
			this.firstStateButton.Size = new System.Drawing.Size(68, 19);
			this.firstStateButton.TabIndex = 0;
			this.firstStateButton.UseVisualStyle = true;
			// 
			// secondStateButton
			// 
			this.secondStateButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.secondStateButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Metro;
			this.secondStateButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.SinglePlusThin;
			this.secondStateButton.Location = new System.Drawing.Point(3, 51);
			this.secondStateButton.Name = "secondStateButton";
			this.secondStateButton.PushButton = true;
			this.secondStateButton.Size = new System.Drawing.Size(68, 19);
			this.secondStateButton.TabIndex = 1;
			this.secondStateButton.UseVisualStyle = true;
			// 
			// CommutatorCommandGraphicalInterface
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "CommutatorCommandGraphicalInterface";
			this.ControlsPanel.Controls.Add(this.commutatorTableLayoutPanel);
			this.commutatorTableLayoutPanel.ResumeLayout(false);
			this.commutatorTableLayoutPanel.PerformLayout();
			this.commutatorButtonsTableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion


		#region ICommandBaseGraphicalInterface explicit implementation


		/// <summary>
		/// The explicit interface members forward to the control's own Enabled and Visible.
		/// </summary>
		bool
		DeviceView.CommandPanel.Commands.Generic.ICommandBaseGraphicalInterface.Enabled
		{
			get
			{
				return this.Enabled;
			}
			set
			{
				this.Enabled = value;
			}
		}


		bool
		DeviceView.CommandPanel.Commands.Generic.ICommandBaseGraphicalInterface.Visible
		{
			get
			{
				return this.Visible;
			}
			set
			{
				this.Visible = value;
			}
		}


		#endregion ICommandBaseGraphicalInterface explicit implementation



		#region Constants


		private const string _FunctionNameCommandMode = "CommandMode";

		private const string _ErrorMsgOnlySwitchModeIsManaged = "{0}-{1} : only \"Switch\" mode is managed.";


		#endregion Constants

	
		#region Variables

		/// <summary>
		/// Sender for raised events. It holds this control except while ActivateFirstState or
		/// ActivateSecondState is running.
		/// </summary>
		private object originalSender;

		private DeviceView.CommandPanel.Commands.Generic.Switch.SwitchCommand.CommandModes commandMode;

		private readonly GraphicalInterfaceTitlePictureManagerDefault titlePictureManager;

		private bool firstStatePictureVisible = false;
		private Image firstStatePicture = null;

		private bool secondStatePictureVisible = false;
		private Image secondStatePicture = null;


		/// <summary>
		/// Control that started the current handler chain, or null when no chain is running.
		/// </summary>
		private object clickSender = null;


		/// <summary>
		/// Buttons start enabled; a button is enabled only while both of its flags are true.
		/// </summary>
		private bool firstStateInternalEnabled = true;
		private bool firstStateExternalEnabled = true;
		
		private bool secondStateInternalEnabled = true;
		private bool secondStateExternalEnabled = true;
		


		private System.ComponentModel.IContainer components;



		private System.Windows.Forms.TableLayoutPanel commutatorTableLayoutPanel;
		/// <summary>
		/// The lever sits in a 26-pixel left column, and the two buttons are stacked beside it in
		/// equal-height rows.
		/// </summary>
		private LeverSwitch leverCommutator;
		private System.Windows.Forms.TableLayoutPanel commutatorButtonsTableLayoutPanel;
		private RectangularShadedButton firstStateButton;
		private RectangularShadedButton secondStateButton;

		#endregion Variables



		/// <summary>
		/// Signature used to marshal SetStateEnabled onto the UI thread.
		/// </summary>
		protected delegate void SetStateEnabledDelegate(Syncfusion.Windows.Forms.ButtonAdv button, bool enabled);
	}
}

namespace DeviceView.CommandPanel.Commands.Generic.Trigger.GraphicalInterface
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;

    #region CheckBoxTrigger command class

    /// <summary>
    /// Command graphical interface for the  "CheckBoxTrigger" command.
    /// </summary>
    public class CheckBoxTriggerCommandGraphicalInterface : CommandBaseGraphicalInterface, ITriggerCommandGraphicalInterface, ICommandBaseGraphicalInterface
    {
        #region Constants

        #endregion

        #region Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The check box used as trigger.
        /// </summary>
        private CheckBox triggerCheckBox;

        /// <summary>
        /// The panel holding the trigger check box.
        /// </summary>
        private Panel triggerPanel;

        /// <summary>
        /// Hold the mode the command work in.
        /// </summary>
        private TriggerCommand.CommandModes commandMode;


        /// <summary>
        /// Store whether a trigger picture is displayed or not.
        /// </summary>
        private bool triggerPictureVisible;

        /// <summary>
        /// Store the image of the trigger picture.
        /// </summary>
        private Image triggerPicture;

        /// <summary>
        /// Hold the object that launched the event
        /// </summary>
        private object originalSender;

        #endregion

        #region CheckBoxTriggerCommandGraphicalInterface components

        #region CheckBoxTriggerCommandGraphicalInterface components handling methods

        #region Dispose

        /// <summary>
        /// The designer container is disposed only on explicit disposal, while the base call runs
        /// in both paths.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.triggerPanel = new System.Windows.Forms.Panel();
            this.triggerCheckBox = new System.Windows.Forms.CheckBox();
            this.triggerPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // triggerPanel
            //
            this.triggerPanel.Controls.Add(this.triggerCheckBox);
            this.triggerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.triggerPanel.Location = new System.Drawing.Point(0, 0);
            this.triggerPanel.Margin = new System.Windows.Forms.Padding(0);
            this.triggerPanel.Name = "triggerPanel";
            this.triggerPanel.Size = new System.Drawing.Size(104, 81);
            this.triggerPanel.TabIndex = 0;
            //
            // triggerCheckBox
            //
            this.triggerCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.triggerCheckBox.Location = new System.Drawing.Point(0, 0);
            this.triggerCheckBox.Name = "triggerCheckBox";
            this.triggerCheckBox.Size = new System.Drawing.Size(104, 81);
            this.triggerCheckBox.TabIndex = 0;
            this.triggerCheckBox.Text = "triggerCheckBox";
            this.triggerCheckBox.UseVisualStyleBackColor = true;
            //
            // CheckBoxTriggerCommandGraphicalInterface
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "CheckBoxTriggerCommandGraphicalInterface";
            this.triggerPanel.ResumeLayout(false);
            this.ResumeLayout(false);

            // now we have to add the graphical object to the datamodel
            this.ControlsPanel.Controls.Add(this.triggerPanel);

        }

        #endregion

        #endregion

        #endregion

        #region CheckBoxTriggerCommandGraphicalInterface constructor

        /// <summary>
        /// Initializes a new instance of the
        /// '<see cref="CheckBoxTriggerCommandGraphicalInterface"/>' class.
        /// </summary>
        public CheckBoxTriggerCommandGraphicalInterface()
        {
            // The controls must exist before the defaults below, because every property setter
            // goes through TriggerCheckBox.
            this.InitializeComponent();
            // By default the trigger events report this control as their sender. ActivateTrigger
            // swaps in its caller only for the length of one Checked change.
            this.OriginalSender = this;
            // New instances start in AutoRelease mode until the owner sets another mode.
            this.CommandMode = TriggerCommand.CommandModes.AutoRelease;
        }

        #endregion

        #region Properties

#pragma warning disable 169

        /// <summary>
        /// Gets the trigger check box.
        /// </summary>
        /// <value>The trigger check box.</value>
        protected CheckBox TriggerCheckBox
        {
            get
            {
                return this.triggerCheckBox;
            }
        }

        /// <summary>
        /// Gets or sets the original sender of the TriggerChanged event.
        /// </summary>
        /// <value>The original sender.</value>
        protected object OriginalSender
        {
            get
            {
                return this.originalSender;
            }

            set
            {
                this.originalSender = value;
            }
        }

        #endregion
        #region Event handling

        /// <summary>
        /// Manages the checked changed event of the trigger check box.
        /// </summary>
        /// <param name="sender">The object which raises the event.</param>
        /// <param name="eventArguments">
        /// The event data.
        /// </param>
        private void TriggerChangedHandler(object sender, EventArgs eventArguments)
        {
            // here we suppose the form to be open as it should
            // besides in the case of application shut down the event will
            // not be raised as the command is disposed
            // but then again the button will not be clickable

            // only if the element has chenge potentially from desktop ( so not with activtrigger)
            if (sender != this)
            {
                // Checked is read after the change, so ticking raises TriggerLaunched with true
                // and unticking raises TriggerReleased with false.
                if (this.TriggerCheckBox.Checked == true)
                {
                    // With no subscriber the change is dropped without any notification.
                    if (TriggerLaunched != null)
                    {
                        // OriginalSender is this control for a user click, or the ActivateTrigger
                        // caller while that call is setting Checked.
                        TriggerLaunched(this.OriginalSender, true);
                    }
                }
                else
                {
                    if (TriggerReleased != null)
                    {
                        TriggerReleased(this.OriginalSender, false);
                    }            
                }
            }
        }

        #endregion

        #region ITriggerCommandGraphicalInterface Members


        /// <summary>
        /// Gets or sets the mode the command works in.
        /// </summary>
        /// <value>The command mode.</value>
        public TriggerCommand.CommandModes CommandMode
        {
            get
            {
                return this.commandMode;
            }

            set
            {
                this.commandMode = value;
            }
        }

#pragma warning restore 169

        #region Background Color

        /// <summary>
        /// Gets or sets the background color attribute.
        /// </summary>
        /// <value>The color of the background.</value>
        public Color TriggerBackColor
        {
            get
            {
                // The getters read the check box directly without marshalling; only the setters
                // are made thread safe.
                return this.TriggerCheckBox.BackColor;
            }

            set
            {
                this.SetTriggerBackColor(value);
            }
        }

        #endregion

        #region Foreground Color

        /// <summary>
        /// Gets or sets the foreground color of the component.
        /// </summary>
        /// <value>The color of the foreground.</value>
        public Color TriggerForeColor
        {
            get
            {
                return this.TriggerCheckBox.ForeColor;
            }

            set
            {
                this.SetTriggerForeColor(value);
            }
        }

        #endregion

        #region Label

        /// <summary>
        /// Gets or sets the trigger label attribute.
        /// </summary>
        /// <value>The label.</value>
        public virtual string TriggerLabel
        {
            get
            {
                return this.TriggerCheckBox.Text;
            }

            set
            {
                this.SetTriggerLabel(value);
            }
        }

        #endregion

        #region Picture

        /// <summary>
        /// Gets or sets the picture displayed on the check box.
        /// </summary>
        /// <value>The picture displayed on the check box.</value>
        public Image TriggerPicture
        {
            get
            {
                return this.triggerPicture;
            }

            set
            {
                // The image is kept even while hidden, so turning TriggerPictureVisible on later
                // shows it without setting the picture again.
                this.triggerPicture = value;
                if (this.TriggerPictureVisible)
                {
                    this.TriggerCheckBox.Image = this.triggerPicture;
                }
                else
                {
                    this.TriggerCheckBox.Image = null;
                }
            }
        }

        #endregion

        #region Picture Visible

        /// <summary>
        /// Gets or sets a value indicating whether the picture is visible or not.
        /// </summary>
        /// <value><c>true</c> if the picture is visible; otherwise, <c>false</c>.</value>
        public bool TriggerPictureVisible
        {
            get
            {
                return this.triggerPictureVisible;
            }

            set
            {
                // Picture and visibility can be set in either order with the same result, because
                // both setters apply the stored flag to the stored image.
                this.triggerPictureVisible = value;
                if (this.triggerPictureVisible)
                {
                    this.TriggerCheckBox.Image = this.TriggerPicture;
                }
                else
                {
                    this.TriggerCheckBox.Image = null;
                }
            }
        }

        #endregion

		#region Trigger Enabled

		/// <summary>
		/// Gets or sets a value indicating whether the trigger is enabled or not.
		/// </summary>
		/// <value><c>true</c> if the trigger is enabled; otherwise, <c>false</c>.</value>
		public virtual bool TriggerEnabled
		{
			get
			{
				return this.TriggerCheckBox.Enabled;
			}

			set
			{
				this.SetTriggerEnabled(value);
			}
		}

		#endregion

		#region Visible

		/// <summary>
		/// Gets or sets a value indicating whether the widget is visible or not.
		/// </summary>
		/// <value><c>true</c> if the widget is visible; otherwise, <c>false</c>.</value>
		public virtual bool TriggerVisible
		{
			get
			{
				return this.TriggerCheckBox.Visible;
			}

			set
			{
				this.SetTriggerVisible(value);
			}
		}

		#endregion

        #region ActivateTrigger method

        /// <summary>
        /// Activates the trigger option.
        /// </summary>
        /// <param name="sender">The sender of the command.</param>
        /// <param name="activate"> if set to
        /// <c>true</c>
        /// the trigger is activated</param>
        public virtual void ActivateTrigger(object sender, bool activate)
        {
            // Checked raises CheckedChanged, which must run on the UI thread. Invoke blocks the
            // calling thread until the UI thread has run this method.
            if (this.InvokeRequired)
            {
                SetBoolSenderDelegate d = new SetBoolSenderDelegate(this.ActivateTrigger);
                this.Invoke(d, new object[] { sender, activate });
            }
            else
            {
                // in this case we go for the origin of the evenet as the original sender (so no loop)
                this.OriginalSender = sender;
                // Setting Checked to its current value raises no CheckedChanged, so no event is
                // sent. While this assignment runs, the handler reports the caller as sender.
                this.TriggerCheckBox.Checked = activate;
                // Restored at once so later user clicks report this control again.
                this.OriginalSender = this;
            }
        }

        #endregion

        #region TriggerIsActivated method

        /// <summary>
        /// Determines whether the trigger option is activated.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the trigger option is activated; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool TriggerIsActivated()
        {
            // Reads the check box directly, without marshalling to the UI thread.
            return this.TriggerCheckBox.Checked;
        }

        #endregion

        #region Events

        #region TriggerLaunchedEvent

        /// <summary>
        /// Occurs when trigger command has been launched.
        /// </summary>
        public event TriggerCommandStateEventHandler TriggerLaunched;

        #endregion

        #region TriggerReleasedEvent

        /// <summary>
        /// Occurs when trigger command has been released.
        /// </summary>
        public event TriggerCommandStateEventHandler TriggerReleased;

        #endregion

        #endregion

        #endregion

        #region Initialize/Release methods

        /// <summary>
        /// Initializes every component used by this instance.
        /// </summary>
        /// <remarks>
        /// You should call it before opening the panel if it is not automatically called by the
        /// panel that manages this instance.
        /// </remarks>
        public override void Initialize()
        {
            // Subscribing here rather than in the constructor means no trigger event is raised
            // before Initialize or after Release. Calling Initialize twice without Release
            // subscribes twice, and every event is then raised twice.
            base.Initialize();

			// handling Events
            this.TriggerCheckBox.CheckedChanged += TriggerChangedHandler;
        }

        /// <summary>
        /// Releases the initialized components.
        /// </summary>
        /// <remarks>
        /// You should call it on closing the panel if it is not automatically called by the
        /// panel that manages this instance.
        /// </remarks>
        public override void Release()
        {
            // release Events
            this.TriggerCheckBox.CheckedChanged -= TriggerChangedHandler;

            // base release must be performed at the end
            base.Release();
        }

        #endregion

        #region Tools

        #region SetTriggerBackColor methods

        /// <summary>
        /// Sets the background color of the '<see cref="TriggerCheckBox"/>' control.
        /// </summary>
        /// <remarks>This method is thread safe.</remarks>
        /// <param name="color">The color of the widget.</param>
        protected void SetTriggerBackColor(Color color)
        {
            // From a worker thread the call is re-entered on the UI thread through a blocking
            // Invoke. The colour is applied only on the UI thread.
            if (this.InvokeRequired)
            {
                SetColorDelegate d = new SetColorDelegate(this.SetTriggerBackColor);
                this.Invoke(d, new object[] { color });
            }
            else
            {
                this.TriggerCheckBox.BackColor = color;
            }
        }

        #endregion
        #region SetTriggerForeColor methods

        /// <summary>
        /// Sets the foreground color of the '<see cref="TriggerCheckBox"/>' control.
        /// </summary>
        /// <remarks>This method is thread safe.</remarks>
        /// <param name="color">The color of the widget.</param>
        protected void SetTriggerForeColor(Color color)
        {
            // Marshalled to the UI thread the same way as SetTriggerBackColor.
            if (this.InvokeRequired)
            {
                SetColorDelegate d = new SetColorDelegate(this.SetTriggerForeColor);
                this.Invoke(d, new object[] { color });
            }
            else
            {
                this.TriggerCheckBox.ForeColor = color;
            }
        }

        #endregion
        #region SetTriggerLabel methods

        /// <summary>
        /// Sets the text associated with the '<see cref="TriggerCheckBox"/>' control.
        /// </summary>
        /// <remarks>This method is thread safe.</remarks>
        /// <param name="label">The new label.</param>
        protected void SetTriggerLabel(string label)
        {
            // Marshalled to the UI thread the same way as SetTriggerBackColor.
            if (this.InvokeRequired)
            {
                SetTextDelegate d = new SetTextDelegate(this.SetTriggerLabel);
                this.Invoke(d, new object[] { label });
            }
            else
            {
                this.TriggerCheckBox.Text = label;
            }
        }

        #endregion

		#region SetTriggerEnabled methods

		/// <summary>
		/// Enables or disables the '<see cref="TriggerCheckBox"/>' control.
		/// </summary>
		/// <remarks>This method is thread safe.</remarks>
		/// <param name="enabled">If true, the control becomes active.</param>
		protected void SetTriggerEnabled(bool enabled)
		{
			// Marshalled to the UI thread the same way as SetTriggerBackColor.
			if (this.InvokeRequired)
			{
				SetBoolDelegate d = new SetBoolDelegate(this.SetTriggerEnabled);
				this.Invoke(d, new object[] { enabled });
			}
			else
			{
				// Only the check box is disabled here. The explicit
				// ICommandBaseGraphicalInterface.Enabled acts on the whole control.
				this.TriggerCheckBox.Enabled = enabled;
			}
		}

		#endregion

		#region SetTriggerVisible methods

		/// <summary>
		/// Shows or hides the '<see cref="TriggerCheckBox"/>' control.
		/// </summary>
		/// <remarks>This method is thread safe.</remarks>
		/// <param name="visible">If true, the control becomes visible.</param>
		protected void SetTriggerVisible(bool visible)
		{
			// Marshalled to the UI thread the same way as SetTriggerBackColor.
			if (this.InvokeRequired)
			{
				SetBoolDelegate d = new SetBoolDelegate(this.SetTriggerVisible);
				this.Invoke(d, new object[] { visible });
			}
			else
			{
				this.TriggerCheckBox.Visible = visible;
			}
		}

		#endregion

		#endregion

		#region ICommandBaseGraphicalInterface Members

		/// <summary>
		/// Gets or sets a value indicating whether the command should be activated or not.
		/// </summary>
		/// <value><c>true</c> if activated; otherwise, <c>false</c>.</value>
		bool ICommandBaseGraphicalInterface.Enabled
		{
			get
			{
				// Maps to Enabled of the whole control, not just the check box. A disabled parent
				// also disables the check box inside it.
				return this.Enabled;
			}

			set
			{
				this.Enabled = value;
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether the command is visible or not.
		/// </summary>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		bool ICommandBaseGraphicalInterface.Visible
		{
			get
			{
				// Hides the whole control, unlike TriggerVisible, which hides only the check box.
				return this.Visible;
			}

			set
			{
				this.Visible = value;
			}
		}

		#endregion
	}

	#endregion
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;

namespace DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface
{
	public class RadioButtonsSwitchCommandGraphicalInterface : CommandBaseGraphicalInterface, ISwitchCommandGraphicalInterface, ICommandBaseGraphicalInterface
	{
		#region Private

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TableLayoutPanel statesTableLayoutPanel;

		private System.Windows.Forms.RadioButton firstStateRadioButton;

		private System.Windows.Forms.RadioButton secondStateRadioButton;

		private System.Windows.Forms.Panel firstStatePanel;

		private System.Windows.Forms.Panel secondStatePanel;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.statesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.firstStatePanel = new System.Windows.Forms.Panel();
			this.firstStateRadioButton = new System.Windows.Forms.RadioButton();
			this.secondStatePanel = new System.Windows.Forms.Panel();
			this.secondStateRadioButton = new System.Windows.Forms.RadioButton();
			this.statesTableLayoutPanel.SuspendLayout();
			this.firstStatePanel.SuspendLayout();
			this.secondStatePanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// statesTableLayoutPanel
			// 
			this.statesTableLayoutPanel.AutoSize = true;
			this.statesTableLayoutPanel.ColumnCount = 1;
			this.statesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.statesTableLayoutPanel.Controls.Add(this.firstStatePanel, 0, 0);
			this.statesTableLayoutPanel.Controls.Add(this.secondStatePanel, 0, 1);
			this.statesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.statesTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.statesTableLayoutPanel.Name = "statesTableLayoutPanel";
			this.statesTableLayoutPanel.RowCount = 2;
			this.statesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.statesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.statesTableLayoutPanel.Size = new System.Drawing.Size(104, 81);
			this.statesTableLayoutPanel.TabIndex = 0;
			// 
			// firstStatePanel
			// 
			this.firstStatePanel.Controls.Add(this.firstStateRadioButton);
			this.firstStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.firstStatePanel.Location = new System.Drawing.Point(0, 0);
			this.firstStatePanel.Margin = new System.Windows.Forms.Padding(0);
			this.firstStatePanel.Name = "firstStatePanel";
			this.firstStatePanel.Size = new System.Drawing.Size(104, 40);
			this.firstStatePanel.TabIndex = 2;
			// 
			// firstStateRadioButton
			// 
			this.firstStateRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.firstStateRadioButton.Location = new System.Drawing.Point(3, 3);
			this.firstStateRadioButton.Name = "firstStateRadioButton";
			this.firstStateRadioButton.Size = new System.Drawing.Size(98, 35);
			this.firstStateRadioButton.TabIndex = 0;
			this.firstStateRadioButton.Text = "firstStateRadioButton";
			this.firstStateRadioButton.UseVisualStyleBackColor = true;
			// 
			// secondStatePanel
			// 
			this.secondStatePanel.Controls.Add(this.secondStateRadioButton);
			this.secondStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.secondStatePanel.Location = new System.Drawing.Point(0, 40);
			this.secondStatePanel.Margin = new System.Windows.Forms.Padding(0);
			this.secondStatePanel.Name = "secondStatePanel";
			this.secondStatePanel.Size = new System.Drawing.Size(104, 41);
			this.secondStatePanel.TabIndex = 3;
			// 
			// secondStateRadioButton
			// 
			this.secondStateRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.secondStateRadioButton.Location = new System.Drawing.Point(3, 3);
			this.secondStateRadioButton.Name = "secondStateRadioButton";
			this.secondStateRadioButton.Size = new System.Drawing.Size(98, 35);
			this.secondStateRadioButton.TabIndex = 1;
			this.secondStateRadioButton.Text = "secondStateRadioButton";
			this.secondStateRadioButton.UseVisualStyleBackColor = true;
			// 
			// CheckBoxesGenericSwitchCommandGraphicalInterface
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Name = "CheckBoxesGenericSwitchCommandGraphicalInterface";
			this.statesTableLayoutPanel.ResumeLayout(false);
			this.firstStatePanel.ResumeLayout(false);
			this.secondStatePanel.ResumeLayout(false);
			this.ResumeLayout(false);

			ControlsPanel.Controls.Add(this.statesTableLayoutPanel);
		}

		#endregion

		#region RadioButtons

		protected RadioButton FirstStateRadioButton
		{
			get
			{
				return firstStateRadioButton;
			}
		}

		protected RadioButton SecondStateRadioButton
		{
			get
			{
				return secondStateRadioButton;
			}
		}

		#endregion

		#region TitlePictures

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

		#endregion

		#endregion

		#region Protected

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

		#endregion

		#region Private

		private object originalSender;

		/// <summary>
		/// Private variable for CommandMode property
		/// </summary>
		private SwitchCommand.CommandModes commandMode;

		private readonly GraphicalInterfaceTitlePictureManagerDefault titlePictureManager;

		#region FirstState

		/// <summary>
		/// Private variable for FirstStatePictureVisible property
		/// </summary>
		private bool firstStatePictureVisible;

		/// <summary>
		/// Private variable for FirstStatePicture property
		/// </summary>
		private Image firstStatePicture;

		#region Events

		private SwitchCommandStateEventHandler firstStateEntered;
		private SwitchCommandStateEventHandler firstStateLeft;

		#endregion

		#endregion

		#region SecondState

		/// <summary>
		/// Private variable for SecondStatePictureVisible property
		/// </summary>
		private bool secondStatePictureVisible;

		/// <summary>
		/// Private variable for SecondStatePicture property
		/// </summary>
		private Image secondStatePicture;

		#region Events

		private SwitchCommandStateEventHandler secondStateEntered;
		private SwitchCommandStateEventHandler secondStateLeft;

		#endregion

		#endregion

		#region Methods

		#region TitlePicture

		private void FirstStateChangedHandler(object sender, EventArgs eventArguments)
		{
			// if the button has not just been checked, unchecked or the blocked but until now checked/unchecked
			if (sender != this)
			{

				if (FirstStateRadioButton.Checked)
				{
					if (firstStateEntered != null)
					{
						firstStateEntered(OriginalSender, true);
					}
				}
				else
				{
					if (firstStateLeft != null)
					{
						firstStateLeft(OriginalSender, false);
					}
				}

				AutoUpdateTitlePicture();
			}
		}


		private void SecondStateChangedHandler(object sender, EventArgs eventArguments)
		{
			// if the button has not just been checked, unchecked or the blocked but until now checked/unchecked
			if (sender != this)
			{

				if (SecondStateRadioButton.Checked)
				{
					if (secondStateEntered != null)
					{
						secondStateEntered(OriginalSender, true);
					}
				}
				else
				{
					if (secondStateLeft != null)
					{
						secondStateLeft(OriginalSender, false);
					}
				}

				AutoUpdateTitlePicture();
			}
		}

		#endregion

		#endregion

		#endregion

		#region Public

		#region Constructors

		public RadioButtonsSwitchCommandGraphicalInterface()
		{
			InitializeComponent();

			OriginalSender = this;

			#region init private properties, members and please initialized properties

			CommandMode = SwitchCommand.CommandModes.Switch;
			titlePictureManager =
				new GraphicalInterfaceTitlePictureManagerDefault(this, AutoUpdateTitlePicture);

			#endregion

			#region Bind events

			// default update of the TitlePicture will be called if the GraphicalState are modified
			TitlePictureGraphicalStateUpdateHandler =
				TitlePictureManager.TitlePictureGraphicalStateUpdateHandlerDefault;

			#endregion
		}

		#endregion

		#region CommandMode

		/// <summary>
		/// Get/Set CommandMode value. Its between SwitchCommand.CommandModes and not between personnalized modes.
		/// So, user doesn't have to know his personnalized modes.
		/// </summary>
		public SwitchCommand.CommandModes CommandMode
		{
			get
			{
				return commandMode;
			}
			set
			{
				commandMode = value;
			}
		}

		#endregion

		#region FirstState

		#region Descriptive

		#region Label

		/// <summary>
		/// Get/Set graphically the back color of the first state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public Color FirstStateBackColor
		{
			get
			{
				return FirstStateRadioButton.BackColor;
			}
			set
			{
				SetFirstStateBackColor(value);
			}
		}

		/// <summary>
		/// Get/Set graphically the fore color of the first state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public Color FirstStateForeColor
		{
			get
			{
				return FirstStateRadioButton.ForeColor;
			}
			set
			{
				SetFirstStateForeColor(value);
			}
		}

		/// <summary>
		/// Get/Set graphically the text of the first state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public virtual string FirstStateLabel
		{
			get
			{
				return FirstStateRadioButton.Text;
			}
			set
			{
				SetFirstStateLabel(value);
			}
		}

		#endregion

		#region Picture

		public Image FirstStatePicture
		{
			get
			{
				return firstStatePicture;
			}
			set
			{
				firstStatePicture = value;
				if (FirstStatePictureVisible)
				{
					FirstStateRadioButton.Image = firstStatePicture;
				}
				else
				{
					FirstStateRadioButton.Image = null;
				}
			}
		}

		public bool FirstStatePictureVisible
		{
			get
			{
				return firstStatePictureVisible;
			}
			set
			{
				firstStatePictureVisible = value;
				if (firstStatePictureVisible)
				{
					FirstStateRadioButton.Image = FirstStatePicture;
				}
				else
				{
					FirstStateRadioButton.Image = null;
				}
			}
		}

		#endregion

		#region Enabled

		/// <summary>
		/// Get/Set graphically enable mode of the first state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public virtual bool FirstStateEnabled
		{
			get
			{
				return FirstStateRadioButton.Enabled;
			}
			set
			{
				SetFirstStateEnabled(value);
				AutoUpdateTitlePicture();
			}
		}

		#endregion

		#region Visible

		/// <summary>
		/// Get/Set graphically the visible mode of the first state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public virtual bool FirstStateVisible
		{
			get
			{
				return FirstStateRadioButton.Visible;
			}
			set
			{
				SetFirstStateVisible(value);
				AutoUpdateTitlePicture();
			}
		}

		#endregion

		#endregion

		#region Activation

		/// <summary>
		/// Force activation/desactivation of the first state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="sender">original sender of the event</param>
		/// <param name="activate">state</param>
		public virtual void ActivateFirstState(object sender, bool activate)
		{
			if (InvokeRequired)
			{
				Invoke(new SetBoolSenderDelegate(ActivateFirstState), sender, activate);
				return;
			}

			OriginalSender = sender;
			FirstStateRadioButton.Checked = activate;
			AutoUpdateTitlePicture();
			OriginalSender = this;
		}

		/// <summary>
		/// Tell a user is the first state is activated or not
		/// </summary>
		/// <returns>activated/desactivated</returns>
		public virtual bool FirstStateIsActivated()
		{
			return FirstStateRadioButton.Checked;
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised when the first state is activated by the GUI according to CommandMode
		/// </summary>
		public event SwitchCommandStateEventHandler FirstStateEntered
		{
			add
			{
				firstStateEntered += value;
			}
			remove
			{
				firstStateEntered -= value;
			}
		}

		/// <summary>
		/// Raised when the first state is unactivated by the GUI according to CommandMode
		/// </summary>
		public event SwitchCommandStateEventHandler FirstStateLeft
		{
			add
			{
				firstStateLeft += value;
			}
			remove
			{
				firstStateLeft -= value;
			}
		}

		#endregion

		#endregion

		#region SecondState

		#region Descriptive

		#region Label

		/// <summary>
		/// Get/Set graphically the back color of the second state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public Color SecondStateBackColor
		{
			get
			{
				return SecondStateRadioButton.BackColor;
			}
			set
			{
				SetSecondStateBackColor(value);
			}
		}

		/// <summary>
		/// Get/Set graphically the fore color of the second state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public Color SecondStateForeColor
		{
			get
			{
				return SecondStateRadioButton.ForeColor;
			}
			set
			{
				SetSecondStateForeColor(value);
			}
		}

		/// <summary>
		/// Get/Set graphically the text of the second state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public virtual string SecondStateLabel
		{
			get
			{
				return SecondStateRadioButton.Text;
			}
			set
			{
				SetSecondStateLabel(value);
			}
		}

		#endregion

		#region Picture

		public Image SecondStatePicture
		{
			get
			{
				return secondStatePicture;
			}
			set
			{
				secondStatePicture = value;
				if (SecondStatePictureVisible)
				{
					SecondStateRadioButton.Image = secondStatePicture;
				}
				else
				{
					SecondStateRadioButton.Image = null;
				}
			}
		}

		public bool SecondStatePictureVisible
		{
			get
			{
				return secondStatePictureVisible;
			}
			set
			{
				secondStatePictureVisible = value;
				if (SecondStatePictureVisible)
				{
					SecondStateRadioButton.Image = SecondStatePicture;
				}
				else
				{
					SecondStateRadioButton.Image = null;
				}
			}
		}

		#endregion

		#region Enabled

		/// <summary>
		/// Get/Set graphically enable mode of the second state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public virtual bool SecondStateEnabled
		{
			get
			{
				return SecondStateRadioButton.Enabled;
			}
			set
			{
				SetSecondStateEnabled(value);
				AutoUpdateTitlePicture();
			}
		}

		#endregion

		#region Visible

		/// <summary>
		/// Get/Set graphically the visible mode of the second state
		/// </summary>
		/// <remarks>Thread safeable property</remarks>
		public virtual bool SecondStateVisible
		{
			get
			{
				return SecondStateRadioButton.Visible;
			}
			set
			{
				SetSecondStateVisible(value);
				AutoUpdateTitlePicture();
			}
		}

		#endregion

		#endregion

		#region Activate

		/// <summary>
		/// Force activation/desactivation of the second state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="sender">original sender of the event</param>
		/// <param name="activate">state</param>
		public virtual void ActivateSecondState(object sender, bool activate)
		{
			if (InvokeRequired)
			{
				Invoke(new SetBoolSenderDelegate(ActivateSecondState), sender, activate);
				return;
			}

			OriginalSender = sender;
			SecondStateRadioButton.Checked = activate;
			AutoUpdateTitlePicture();
			OriginalSender = this;
		}

		/// <summary>
		/// Tell a user is the second state is activated or not
		/// </summary>
		/// <returns>activated/desactivated</returns>
		public virtual bool SecondStateIsActivated()
		{
			return SecondStateRadioButton.Checked;
		}

		#endregion

		#region Events

		/// <summary>
		/// Raised when the second state is activated by the GUI according to CommandMode
		/// </summary>
		public event SwitchCommandStateEventHandler SecondStateEntered
		{
			add
			{
				secondStateEntered += value;
			}
			remove
			{
				secondStateEntered -= value;
			}
		}

		/// <summary>
		/// Raised when the second state is unactivated by the GUI according to CommandMode
		/// </summary>
		public event SwitchCommandStateEventHandler SecondStateLeft
		{
			add
			{
				secondStateLeft += value;
			}
			remove
			{
				secondStateLeft -= value;
			}
		}

		#endregion

		#endregion

		#region StateTitlePicture

		public SwitchCommandGraphicalState State
		{
			get
			{
				return TitlePictureManager.GetState();
			}
		}

		/// <summary>
		/// Get or Set every images which match every state
		/// </summary>
		/// <remarks> Thread safeable property </remarks>
		public IDictionary<SwitchCommandGraphicalState, Image> StateTitlePictures
		{
			get
			{
				return TitlePictureManager.StateTitlePictures;
			}
			set
			{
				TitlePictureManager.StateTitlePictures = value;
			}
		}

		/// <summary>
		/// Get/Set the title image graphical state update handler
		/// </summary>
		/// <remarks> Thread safeable property </remarks>
		public SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler
		{
			get
			{
				return TitlePictureManager.TitlePictureGraphicalStateUpdateHandler;
			}
			set
			{
				TitlePictureManager.TitlePictureGraphicalStateUpdateHandler = value;
			}
		}

		#endregion

		#endregion

		#region GenericGUILibraryInterface

		public override void Initialize()
		{
			// don't delete it : is is used
			base.Initialize();

			FirstStateRadioButton.CheckedChanged += FirstStateChangedHandler;
			SecondStateRadioButton.CheckedChanged += SecondStateChangedHandler;
		}

		public override void Release()
		{
			// don't delete it : is is used
			FirstStateRadioButton.CheckedChanged -= FirstStateChangedHandler;
			SecondStateRadioButton.CheckedChanged -= SecondStateChangedHandler;

			base.Release();
		}

		#endregion

		#region FirstState

		#region Method

		#region Descriptive

		#region Label

		/// <summary>
		/// Graphically set the back color of the first state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="color">back color</param>
		protected void SetFirstStateBackColor(Color color)
		{
			if (InvokeRequired)
			{
				Invoke(new SetColorDelegate(SetFirstStateBackColor), color);
				return;
			}

			FirstStateRadioButton.BackColor = color;
		}

		/// <summary>
		/// Graphically set the fore color of the first state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="color">fore color</param>
		protected void SetFirstStateForeColor(Color color)
		{
			if (InvokeRequired)
			{
				Invoke(new SetColorDelegate(SetFirstStateForeColor), color);
				return;
			}

			FirstStateRadioButton.ForeColor = color;
		}

		/// <summary>
		/// Graphically set the text of the first state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="label">new text</param>
		protected void SetFirstStateLabel(string label)
		{
			if (InvokeRequired)
			{
				Invoke(new SetTextDelegate(SetFirstStateLabel), label);
				return;
			}

			FirstStateRadioButton.Text = label;
		}

		#endregion

		#region Enabled

		/// <summary>
		/// Graphically enable/disable the first state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="enabled">enable mode</param>
		protected void SetFirstStateEnabled(bool enabled)
		{
			if (InvokeRequired)
			{
				Invoke(new SetBoolDelegate(SetFirstStateEnabled), enabled);
				return;
			}

			FirstStateRadioButton.Enabled = enabled;
		}

		#endregion

		#region Visible

		/// <summary>
		/// Graphically set the visible mode of the first state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="visible">visible mode</param>
		protected void SetFirstStateVisible(bool visible)
		{
			if (InvokeRequired)
			{
				Invoke(new SetBoolDelegate(SetFirstStateVisible), visible);
				return;
			}

			FirstStateRadioButton.Visible = visible;
		}

		#endregion

		#endregion

		#endregion

		#endregion

		#region SecondState

		#region Method

		#region Descriptive

		#region Label

		/// <summary>
		/// Graphically set the back color of the second state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="color">back color</param>
		protected void SetSecondStateBackColor(Color color)
		{
			if (InvokeRequired)
			{
				Invoke(new SetColorDelegate(SetSecondStateBackColor), color);
				return;
			}

			SecondStateRadioButton.BackColor = color;
		}

		/// <summary>
		/// Graphically set the fore color of the second state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="color">fore color</param>
		protected void SetSecondStateForeColor(Color color)
		{
			if (InvokeRequired)
			{
				Invoke(new SetColorDelegate(SetSecondStateForeColor), color);
				return;
			}

			SecondStateRadioButton.ForeColor = color;
		}

		/// <summary>
		/// Graphically set the text of the second state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="label">new text</param>
		protected void SetSecondStateLabel(string label)
		{
			if (InvokeRequired)
			{
				Invoke(new SetTextDelegate(SetSecondStateLabel), label);
				return;
			}

			SecondStateRadioButton.Text = label;
		}

		#endregion

		#region Enabled

		/// <summary>
		/// Graphically enable/disable the second state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="enabled">enable mode</param>
		protected void SetSecondStateEnabled(bool enabled)
		{
			if (InvokeRequired)
			{
				Invoke(new SetBoolDelegate(SetSecondStateEnabled), enabled);
				return;
			}

			SecondStateRadioButton.Enabled = enabled;
		}

		#endregion

		#region Visible

		/// <summary>
		/// Graphically set the visible mode of the second state
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="visible">visible mode</param>
		protected void SetSecondStateVisible(bool visible)
		{
			if (InvokeRequired)
			{
				Invoke(new SetBoolDelegate(SetSecondStateVisible), visible);
				return;
			}

			SecondStateRadioButton.Visible = visible;
		}

		#endregion

		#endregion

		#endregion

		#endregion

		#region ICommandBaseGraphicalInterface Members

		/// <summary>
		/// Graphically enable/disable the command
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		bool ICommandBaseGraphicalInterface.Enabled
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

		/// <summary>
		/// Graphically set the visible mode of the command
		/// </summary>
		/// <remarks>Thread safeable method</remarks>
		/// <param name="visible">visible mode</param>
		bool ICommandBaseGraphicalInterface.Visible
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

		#endregion
	}
}

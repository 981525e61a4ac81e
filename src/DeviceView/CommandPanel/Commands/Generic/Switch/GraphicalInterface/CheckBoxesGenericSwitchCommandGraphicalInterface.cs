/*
 * A two-state switch control for a command panel: each of two checkboxes stands for one state, and
 * checking or unchecking it raises that state's Entered or Left event and refreshes the title
 * picture. InitializeComponent builds the layout inside the base ControlsPanel, Initialize hooks
 * the CheckedChanged handlers and Release unhooks them, so Initialize must run before user clicks
 * raise any events. Code changes go through ActivateFirstState and ActivateSecondState, which move
 * to the UI thread and set OriginalSender to the caller while the box changes, so the events
 * report that caller. State and title pictures are handed to a
 * GraphicalInterfaceTitlePictureManagerDefault created in the constructor.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tools;
using ParametersManager;

namespace DeviceView.CommandPanel.Commands.Generic.Switch.GraphicalInterface
{
    public class CheckBoxesGenericSwitchCommandGraphicalInterface : DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface, ISwitchCommandGraphicalInterface, ICommandBaseGraphicalInterface
    {
        /// <summary>
        /// Disposed in Dispose only when not null.
        /// </summary>
        private System.ComponentModel.IContainer                                components;
        private System.Windows.Forms.TableLayoutPanel                           statesTableLayoutPanel;
        private System.Windows.Forms.CheckBox                                   firstStateCheckBox;
        private System.Windows.Forms.CheckBox                                   secondStateCheckBox;
        private System.Windows.Forms.Panel                                      firstStatePanel;
        private System.Windows.Forms.Panel                                      secondStatePanel;

        /// <summary>
        /// Sender passed to the four state events; it holds this except while ActivateFirstState or
        /// ActivateSecondState is changing a checkbox.
        /// </summary>
        private object                                                          originalSender;
        private SwitchCommand.CommandModes                                      commandMode;

        /// <summary>
        /// Created once in the constructor with this control and AutoUpdateTitlePicture, and used
        /// for state, pictures and the update handler.
        /// </summary>
        private readonly GraphicalInterfaceTitlePictureManagerDefault           titlePictureManager;

        /// <summary>
        /// The picture is kept apart from the checkbox Image, so hiding it sets Image to null and
        /// showing it again restores the stored picture. While this flag is false, a picture that
        /// is set is stored but not shown.
        /// </summary>
        private bool                                                            firstStatePictureVisible;
        private System.Drawing.Image                                            firstStatePicture;

        private bool                                                            secondStatePictureVisible;
        private System.Drawing.Image                                            secondStatePicture;

        /// <summary>
        /// Frees components and then lets the base control release its own resources.
        /// </summary>
        protected override void                                                 Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds a one-column, two-row table with each row at 50 percent. Each row holds a panel
        /// with no margin, and in it a checkbox anchored on all four sides so it stretches with the
        /// row. The table is added to the base ControlsPanel last, after layout resumes. The
        /// checkbox texts are placeholders until the label properties set them.
        /// </summary>
        private void                                                            InitializeComponent()
        {
            this.statesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.firstStatePanel = new System.Windows.Forms.Panel();
            this.firstStateCheckBox = new System.Windows.Forms.CheckBox();
            this.secondStatePanel = new System.Windows.Forms.Panel();
            this.secondStateCheckBox = new System.Windows.Forms.CheckBox();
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
            this.firstStatePanel.Controls.Add(this.firstStateCheckBox);
            this.firstStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.firstStatePanel.Location = new System.Drawing.Point(0, 0);
            this.firstStatePanel.Margin = new System.Windows.Forms.Padding(0);
            this.firstStatePanel.Name = "firstStatePanel";
            this.firstStatePanel.Size = new System.Drawing.Size(104, 40);
            this.firstStatePanel.TabIndex = 2;
            // 
            // firstStateCheckBox
            // 
            this.firstStateCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.firstStateCheckBox.Location = new System.Drawing.Point(3, 3);
            this.firstStateCheckBox.Name = "firstStateCheckBox";
            this.firstStateCheckBox.Size = new System.Drawing.Size(98, 35);
            this.firstStateCheckBox.TabIndex = 0;
            this.firstStateCheckBox.Text = "firstStateCheckBox";
            this.firstStateCheckBox.UseVisualStyleBackColor = true;
            // 
            // secondStatePanel
            // 
            this.secondStatePanel.Controls.Add(this.secondStateCheckBox);
            this.secondStatePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.secondStatePanel.Location = new System.Drawing.Point(0, 40);
            this.secondStatePanel.Margin = new System.Windows.Forms.Padding(0);
            this.secondStatePanel.Name = "secondStatePanel";
            this.secondStatePanel.Size = new System.Drawing.Size(104, 41);
            this.secondStatePanel.TabIndex = 3;
            // 
            // secondStateCheckBox
            // 
            this.secondStateCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.secondStateCheckBox.Location = new System.Drawing.Point(3, 3);
            this.secondStateCheckBox.Name = "secondStateCheckBox";
            this.secondStateCheckBox.Size = new System.Drawing.Size(98, 35);
            this.secondStateCheckBox.TabIndex = 1;
            this.secondStateCheckBox.Text = "secondStateCheckBox";
            this.secondStateCheckBox.UseVisualStyleBackColor = true;
            // 
            // CheckBoxesGenericSwitchCommandGraphicalInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "CheckBoxesGenericSwitchCommandGraphicalInterface";
            this.statesTableLayoutPanel.ResumeLayout(false);
            this.firstStatePanel.ResumeLayout(false);
            this.secondStatePanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.ControlsPanel.Controls.Add(this.statesTableLayoutPanel);
        }
        /// <summary>
        /// InitializeComponent must run first so the checkboxes exist. The manager must be built
        /// before the handler assignment below, because that setter goes through
        /// TitlePictureManager and fails on a null manager. CheckedChanged is not hooked here; that
        /// happens in Initialize.
        /// </summary>
        public                                                                  CheckBoxesGenericSwitchCommandGraphicalInterface()
        {
            InitializeComponent();

            this.OriginalSender = this;
            this.CommandMode = SwitchCommand.CommandModes.Switch;

            this.titlePictureManager = new GraphicalInterfaceTitlePictureManagerDefault(
                this,
                new GraphicalInterfaceTitlePictureManagerDefault.TitlePictureUpdaterHandler(AutoUpdateTitlePicture)
            );
            this.TitlePictureGraphicalStateUpdateHandler = new SwitchCommandGraphicalStateUpdateHandler(this.TitlePictureManager.TitlePictureGraphicalStateUpdateHandlerDefault);
        }
        /// <summary>
        /// Protected so subclasses can restyle the checkbox, as the push-button variant does.
        /// </summary>
        protected System.Windows.Forms.CheckBox                                 FirstStateCheckBox
        {
            get { return (this.firstStateCheckBox); }
        }
        protected System.Windows.Forms.CheckBox                                 SecondStateCheckBox
        {
            get { return (this.secondStateCheckBox); }
        }
        protected GraphicalInterfaceTitlePictureManagerDefault                  TitlePictureManager
        {
            get { return (this.titlePictureManager); }
        }
        /// <summary>
        /// Passes the request straight to the manager.
        /// </summary>
        public override void                                                    UpdateTitlePicture()
        {
            this.TitlePictureManager.UpdateTitlePicture();
        }

        /// <summary>
        /// Protected so derived controls can report a different sender; the Activate methods reset
        /// it to this when they finish.
        /// </summary>
        protected object                                                        OriginalSender
        {
            get {
                return (this.originalSender);
            }
            set {
                this.originalSender = value;
            }
        }
        /// <summary>
        /// Hooked to the first checkbox in Initialize, where the sender is the checkbox, so the
        /// guard lets those events through. It only skips calls that name this control as sender.
        /// Entered gets true and Left gets false. For example, a user checking the box raises
        /// FirstStateEntered(this, true), while ActivateFirstState(caller, false) on a checked box
        /// raises FirstStateLeft(caller, false). The title picture is refreshed after the event in
        /// both cases.
        /// </summary>
        private void                                                            FirstStateChangedHandler(object sender, System.EventArgs eventArguments)
        {
            if (sender != this) {
                if (this.FirstStateCheckBox.Checked == true) {
                    if (this.FirstStateEntered != null) {
                        this.FirstStateEntered(this.OriginalSender, true);
                    }
                }
                else {
                    if (this.FirstStateLeft != null) {
                        this.FirstStateLeft(this.OriginalSender, false);
                    }
                }
                this.AutoUpdateTitlePicture();
            }
        }
        /// <summary>
        /// Same as the first-state handler, but reads the second checkbox and raises
        /// SecondStateEntered or SecondStateLeft.
        /// </summary>
        private void                                                            SecondStateChangedHandler(object sender, System.EventArgs eventArguments)
        {
            if (sender != this) {
                if (this.SecondStateCheckBox.Checked == true) {
                    if (this.SecondStateEntered != null) {
                        this.SecondStateEntered(this.OriginalSender, true);
                    }
                }
                else {
                    if (this.SecondStateLeft != null) {
                        this.SecondStateLeft(this.OriginalSender, false);
                    }
                }
                this.AutoUpdateTitlePicture();
            }
        }

        /// <summary>
        /// A stored value only; get and set go straight to the field, and the constructor starts it
        /// at Switch.
        /// </summary>
        public SwitchCommand.CommandModes                                       CommandMode
        {
            get { return (this.commandMode); }
            set { this.commandMode = value; }
        }

        /// <summary>
        /// The getter reads the checkbox directly, while the setter goes through
        /// SetFirstStateBackColor so it can be called from any thread.
        /// </summary>
        public System.Drawing.Color                                             FirstStateBackColor
        {
            get { return (this.FirstStateCheckBox.BackColor); }
            set { this.SetFirstStateBackColor(value); }
        }
        public System.Drawing.Color                                             FirstStateForeColor
        {
            get { return (this.FirstStateCheckBox.ForeColor); }
            set { this.SetFirstStateForeColor(value); }
        }
        public virtual string                                                   FirstStateLabel
        {
            get { return (this.FirstStateCheckBox.Text); }
            set { this.SetFirstStateLabel(value); }
        }

        /// <summary>
        /// The field is always updated. The checkbox shows the picture only while
        /// FirstStatePictureVisible is true: with it false, setting a picture leaves Image null
        /// until visibility is turned on.
        /// </summary>
        public System.Drawing.Image                                             FirstStatePicture
        {
            get { return (this.firstStatePicture); }
            set
            {
                this.firstStatePicture = value;
                if (this.FirstStatePictureVisible == true)
                    this.FirstStateCheckBox.Image = this.firstStatePicture;
                else
                    this.FirstStateCheckBox.Image = null;
            }
        }
        /// <summary>
        /// Turning this on copies the stored picture into the checkbox, and turning it off clears
        /// Image without losing the stored picture.
        /// </summary>
        public bool                                                             FirstStatePictureVisible
        {
            get { return (this.firstStatePictureVisible); }
            set {
                this.firstStatePictureVisible = value;
                if (this.firstStatePictureVisible == true) {
                    this.FirstStateCheckBox.Image = this.FirstStatePicture;
                }
                else {
                    this.FirstStateCheckBox.Image = null;
                }
            }
        }
        /// <summary>
        /// After the change the title picture is refreshed, so the displayed state follows the
        /// enabled flag.
        /// </summary>
        public virtual bool                                                     FirstStateEnabled
        {
            get { return (this.FirstStateCheckBox.Enabled); }
            set {
                this.SetFirstStateEnabled(value);
                this.AutoUpdateTitlePicture();
            }
        }
        /// <summary>
        /// As with Enabled, the title picture is refreshed after the visibility changes.
        /// </summary>
        public virtual bool                                                     FirstStateVisible
        {
            get { return (this.FirstStateCheckBox.Visible); }
            set {
                this.SetFirstStateVisible(value);
                this.AutoUpdateTitlePicture();
            }
        }
        /// <summary>
        /// Invoke is synchronous, so a call from a worker thread waits until the UI thread has run
        /// this method again; the return keeps the worker from touching the checkbox.
        /// OriginalSender is set before Checked because CheckedChanged runs
        /// FirstStateChangedHandler inside that assignment, which passes the caller to the events.
        /// It is reset afterwards so user clicks report this. If activate equals the current
        /// Checked value, CheckedChanged does not fire and no event is raised, but the title
        /// picture is still refreshed.
        /// </summary>
        public virtual void                                                     ActivateFirstState(object sender, bool activate)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetBoolSenderDelegate(this.ActivateFirstState), sender, activate);
                return;
            }
            this.OriginalSender = sender;
            this.FirstStateCheckBox.Checked = activate;
            this.AutoUpdateTitlePicture();
            this.OriginalSender = this;
        }
        /// <summary>
        /// Reads the checkbox directly, with no thread marshalling.
        /// </summary>
        public virtual bool                                                     FirstStateIsActivated()
        {
            return (this.FirstStateCheckBox.Checked == true);
        }
        /// <summary>
        /// Raised with true when the first checkbox becomes checked, and FirstStateLeft with false
        /// when it is unchecked. Neither is raised before Initialize.
        /// </summary>
        public event SwitchCommandStateEventHandler                             FirstStateEntered;
        public event SwitchCommandStateEventHandler                             FirstStateLeft;

        /// <summary>
        /// The second-state members below work like the first-state ones above, but act on
        /// secondStateCheckBox, secondStatePicture and secondStatePictureVisible.
        /// </summary>
        public System.Drawing.Color                                             SecondStateBackColor
        {
            get { return (this.SecondStateCheckBox.BackColor); }
            set { this.SetSecondStateBackColor(value); }
        }
        public System.Drawing.Color                                             SecondStateForeColor
        {
            get { return (this.SecondStateCheckBox.ForeColor); }
            set { this.SetSecondStateForeColor(value); }
        }
        public virtual string                                                   SecondStateLabel
        {
            get { return (this.SecondStateCheckBox.Text); }
            set { this.SetSecondStateLabel(value); }
        }

        public System.Drawing.Image                                             SecondStatePicture
        {
            get { return (this.secondStatePicture); }
            set
            {
                this.secondStatePicture = value;
                if (this.SecondStatePictureVisible == true)
                    this.SecondStateCheckBox.Image = this.secondStatePicture;
                else
                    this.SecondStateCheckBox.Image = null;
            }
        }
        /// <summary>
        /// Showing the picture copies secondStatePicture into the checkbox, and hiding it sets
        /// Image to null while keeping the stored picture.
        /// </summary>
        public bool                                                             SecondStatePictureVisible
        {
            get { return (this.secondStatePictureVisible); }
            set {
                this.secondStatePictureVisible = value;
                if (this.SecondStatePictureVisible == true) {
                    this.SecondStateCheckBox.Image = this.SecondStatePicture;
                }
                else {
                    this.SecondStateCheckBox.Image = null;
                }
            }
        }
        public virtual bool                                                     SecondStateEnabled
        {
            get { return (this.SecondStateCheckBox.Enabled); }
            set {
                this.SetSecondStateEnabled(value);
                this.AutoUpdateTitlePicture();
            }
        }
        public virtual bool                                                     SecondStateVisible
        {
            get { return (this.SecondStateCheckBox.Visible); }
            set {
                this.SetSecondStateVisible(value);
                this.AutoUpdateTitlePicture();
            }
        }
        /// <summary>
        /// Same order as ActivateFirstState: move to the UI thread, set the sender, change Checked
        /// so SecondStateChangedHandler raises the event, refresh, then reset the sender to this.
        /// </summary>
        public virtual void                                                     ActivateSecondState(object sender, bool activate)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetBoolSenderDelegate(this.ActivateSecondState), sender, activate);
                return;
            }
            this.OriginalSender = sender;
            this.SecondStateCheckBox.Checked = activate;
            this.AutoUpdateTitlePicture();
            this.OriginalSender = this;
        }
        public virtual bool                                                     SecondStateIsActivated()
        {
            return (this.SecondStateCheckBox.Checked == true);
        }
        public event SwitchCommandStateEventHandler                             SecondStateEntered;
        public event SwitchCommandStateEventHandler                             SecondStateLeft;

        /// <summary>
        /// Computed by the manager on every read; this class keeps no copy.
        /// </summary>
        public SwitchCommandGraphicalState                                      State
        {
            get { return (this.TitlePictureManager.GetState()); }
        }

        /// <summary>
        /// Pictures keyed by graphical state; get and set go straight to the manager's dictionary.
        /// </summary>
        public System.Collections.Generic.IDictionary<SwitchCommandGraphicalState, System.Drawing.Image>
                                                                                StateTitlePictures
        {
            get { return (this.TitlePictureManager.StateTitlePictures); }
            set { this.TitlePictureManager.StateTitlePictures = value; }
        }

        /// <summary>
        /// The constructor sets this to the manager's default handler; assigning another handler
        /// replaces how the manager works out the state for the title picture.
        /// </summary>
        public SwitchCommandGraphicalStateUpdateHandler                         TitlePictureGraphicalStateUpdateHandler
        {
            get { return (this.TitlePictureManager.TitlePictureGraphicalStateUpdateHandler); }
            set { this.TitlePictureManager.TitlePictureGraphicalStateUpdateHandler = value; }
        }

        /// <summary>
        /// Calls the base first, then hooks both checkboxes. Calling it twice without Release would
        /// subscribe each handler twice, so every change would raise its event twice.
        /// </summary>
        public override void                                                    Initialize()
        {
            base.Initialize();
            this.FirstStateCheckBox.CheckedChanged += new System.EventHandler(this.FirstStateChangedHandler);
            this.SecondStateCheckBox.CheckedChanged += new System.EventHandler(this.SecondStateChangedHandler);
        }
        /// <summary>
        /// Unhooking with new delegate instances works because delegates compare by target and
        /// method. The handlers are removed before the base release.
        /// </summary>
        public override void                                                    Release()
        {
            this.FirstStateCheckBox.CheckedChanged -= new System.EventHandler(this.FirstStateChangedHandler);
            this.SecondStateCheckBox.CheckedChanged -= new System.EventHandler(this.SecondStateChangedHandler);
            base.Release();
        }

        /// <summary>
        /// All setters below follow this pattern. Off the creating thread, InvokeRequired is true
        /// and Invoke runs the same method on the UI thread, where it is false and the property is
        /// set. The return stops the first call from setting it a second time off-thread.
        /// </summary>
        protected void                                                          SetFirstStateBackColor(System.Drawing.Color color)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetColorDelegate(this.SetFirstStateBackColor), color);
                return;
            }
            this.FirstStateCheckBox.BackColor = color;
        }
        protected void                                                          SetFirstStateForeColor(System.Drawing.Color color)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetColorDelegate(this.SetFirstStateForeColor), color);
                return;
            }
            this.FirstStateCheckBox.ForeColor = color;
        }
        protected void                                                          SetFirstStateLabel(string label)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetTextDelegate(this.SetFirstStateLabel), label);
                return;
            }
            this.FirstStateCheckBox.Text = label;
        }
        protected void                                                          SetFirstStateEnabled(bool enabled)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetBoolDelegate(this.SetFirstStateEnabled), enabled);
                return;
            }
            this.FirstStateCheckBox.Enabled = enabled;
        }
        protected void                                                          SetFirstStateVisible(bool visible)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetBoolDelegate(this.SetFirstStateVisible), visible);
                return;
            }
            this.FirstStateCheckBox.Visible = visible;
        }

        /// <summary>
        /// Second-checkbox setters, marshalled to the UI thread the same way as the first-checkbox
        /// ones.
        /// </summary>
        protected void                                                          SetSecondStateBackColor(System.Drawing.Color color)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetColorDelegate(this.SetSecondStateBackColor), color);
                return;
            }
            this.SecondStateCheckBox.BackColor = color;
        }
        protected void                                                          SetSecondStateForeColor(System.Drawing.Color color)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetColorDelegate(this.SetSecondStateForeColor), color);
                return;
            }
            this.SecondStateCheckBox.ForeColor = color;
        }
        protected void                                                          SetSecondStateLabel(string label)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetTextDelegate(this.SetSecondStateLabel), label);
                return;
            }
            this.SecondStateCheckBox.Text = label;
        }
        protected void                                                          SetSecondStateEnabled(bool enabled)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetBoolDelegate(this.SetSecondStateEnabled), enabled);
                return;
            }
            this.SecondStateCheckBox.Enabled = enabled;
        }
        protected void                                                          SetSecondStateVisible(bool visible)
        {
            if (this.InvokeRequired == true) {
                this.Invoke(new SetBoolDelegate(this.SetSecondStateVisible), visible);
                return;
            }
            this.SecondStateCheckBox.Visible = visible;
        }

        /// <summary>
        /// Explicit interface member that enables or disables the whole control, unlike
        /// FirstStateEnabled and SecondStateEnabled, which affect one checkbox each.
        /// </summary>
        bool ICommandBaseGraphicalInterface.Enabled
        {
            get { return (this.Enabled); }
            set { this.Enabled = value; }
        }
        /// <summary>
        /// Explicit interface member that shows or hides the whole control, not a single checkbox.
        /// </summary>
        bool ICommandBaseGraphicalInterface.Visible
        {
            get { return (this.Visible); }
            set { this.Visible = value; }
        }
    }
}

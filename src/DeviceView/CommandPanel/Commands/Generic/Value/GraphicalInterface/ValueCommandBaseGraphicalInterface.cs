/*
 * A value editor built into the base ControlsPanel. The current value lives in a field, and a
 * horizontal scroll bar, an inverted vertical scroll bar and a text box show it. Moving either bar
 * maps the bar position to a value through the derived class's mapping and calls SetValue, which
 * moves the other bar and raises ValueChanged. Typed text goes through SetDisplayedValue and
 * raises DisplayedValueChanged without touching the value; Enter or leaving the box raises
 * DisplayedValueValidated. Two flags keep writes to the controls from coming back as user changes:
 * valueIsSetting mutes the control handlers, and ValueUpdateAllowedInternal blocks SetValue while
 * bar ranges are rebuilt. Setters that touch controls are passed to the UI thread with Invoke.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface
{
    /// <summary>
    /// Base for a panel control whose value lies between MinimumValue and MaximumValue. The value
    /// is shown on a horizontal scroll bar, on a vertical scroll bar that runs the other way, and
    /// in a text box. Derived classes supply equality and the mapping between the value and the
    /// integer positions of the scroll bars.
    /// </summary>
    public abstract class ValueCommandBaseGraphicalInterface<CommandValueType> : DeviceView.CommandPanel.Commands.Generic.GraphicalInterface.CommandBaseGraphicalInterface,
                                                                IValueCommandGraphicalInterface<CommandValueType>,
                                                                ICommandBaseGraphicalInterface
    {
        #region UI variables
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label minimumValueLabelControl;
        private System.Windows.Forms.Label maximumValueLabelControl;
        private System.Windows.Forms.Label valueLabelControl;

        private System.Windows.Forms.Label displayedMinimumValueControl;
        private System.Windows.Forms.Label displayedMaximumValueControl;
        private System.Windows.Forms.HScrollBar valueScrollBarControl;
        private System.Windows.Forms.VScrollBar displayedValueScrollBarControl;
        private System.Windows.Forms.TextBox displayedValueControl;

        /// <summary>
        /// The designer coordinates fit this width. The right-hand labels sit at x 159 with width
        /// 53, so they end at 212.
        /// </summary>
        protected const int _ValueCommandDefaultWidth = 220;
        protected const int _ValueCommandDefaultHeight = 108;
        #endregion

        #region Value command variables
        #region functions manager and kernel
        private const string _FunctionNameConvertToDecimal = "ConvertToDecimal";
        #endregion

        #region error messages
        private const string _ErrorMsgCanNotConvertStringToValue = "{0}-{1} : can not convert the string \"{2}\" to the value type \"{3}\".";
        private const string _ErrorMsgCanNotFindAttribute = "{0}-{1} : can not find the attribute \"{2}\".";

        #endregion

        #region really internal elements
        /// <summary>
        /// Holds default(CommandValueType) until something sets it. It is never forced into the
        /// minimum to maximum range.
        /// </summary>
        private CommandValueType value;
        private CommandValueType minimumValue;
        private CommandValueType maximumValue;
        /// <summary>
        /// Like valueMaximumStep, this step is mapped to an integer and becomes the bars'
        /// SmallChange; the maximum step also widens the bars' Maximum.
        /// </summary>
        private CommandValueType valueMinimumStep;
        private CommandValueType valueMaximumStep;

        #endregion

        #region old internal elements
        /// <summary>
        /// Asked for every typed key except Enter; a null value accepts every key.
        /// </summary>
        private ValueCommandDisplayedValueCheckCharDelegate displayedValueCheckChar;

        /// <summary>
        /// True while this class is pushing a new value into its own controls. The control event
        /// handlers check it so that those writes do not loop back into SetValue or
        /// SetDisplayedValue.
        /// </summary>
        private bool valueIsSetting;
        /// <summary>
        /// Set to false while the scroll bar ranges are rebuilt. Changing Minimum or Maximum can
        /// move a scroll bar's position and raise ValueChanged, and SetValue must not take that as
        /// a user change.
        /// </summary>
        private bool valueUpdateAllowedInternal = true;
        /// <summary>
        /// Added to the scroll bar Maximum together with the large step. A Windows Forms scroll bar
        /// can only be dragged up to Maximum - LargeChange + 1, so with min 0, max 100 and large
        /// step 10 the Maximum becomes 0+100+10-1 = 109 and the thumb reaches 100.
        /// </summary>
        private int _ValueScrollBarMaximumValueCorrection = -1;
        /// <summary>
        /// This flag also decides whether a bar is enabled again after its position is updated, so
        /// the bars cannot re-enable themselves while it is false.
        /// </summary>
        private bool displayedValueIsEnabled = true;
        private bool displayedValueIsVisible = true;

        /// <summary>
        /// Created in the constructor and never replaced.
        /// </summary>
        private readonly InternalSenderTool internalSenderTool;

        /// <summary>
        /// The constructor sets it to this control; derived classes read or replace it through
        /// OriginalSender.
        /// </summary>
        private object originalSender;

        #endregion

        #region value command messages events
        /// <summary>
        /// These three fields back the events below, and each is invoked only after a null check.
        /// </summary>
        private ValueCommandValueChangedDelegate<CommandValueType> valueCommandValueChanged;
        private ValueCommandDisplayedValueChangedDelegate displayedValueChanged;
        private ValueCommandDisplayedValueValidatedDelegate displayedValueValidated;

        #endregion
        #endregion

        #region Constructors and Destructors
        /// <summary>
        /// The size is set before InitializeComponent, and the three input controls are registered
        /// after it. Registration needs the controls to exist already.
        /// </summary>
        protected ValueCommandBaseGraphicalInterface()
            : base()
        {
            // Sets the size before the controls are added. A derived constructor runs after this
            // one, so its own SetDefaultAndCurrentSize call wins.
            SetDefaultAndCurrentSize(_ValueCommandDefaultWidth, _ValueCommandDefaultHeight);

            InitializeComponent();

            // Must come before the sender tool is built, because the tool is given this control.
            OriginalSender = this;

            // The registered controls are the senders that GetSenderForOutside sees when events
            // are passed on to listeners.
            internalSenderTool = new InternalSenderTool(this);
            internalSenderTool.RegisterInternalSender(ValueScrollBarControl);
            internalSenderTool.RegisterInternalSender(DisplayedValueScrollBarControl);
            internalSenderTool.RegisterInternalSender(DisplayedValueControl);
        }

        /// <summary>
        /// The finalizer runs on the finalizer thread, after the control may already be disposed.
        /// </summary>
        ~ValueCommandBaseGraphicalInterface()
        {
            internalSenderTool.UnregisterInternalSender();
        }
        #endregion

        #region Component designer generated code
        /// <summary>
        /// The components container is disposed only on an explicit Dispose; the base class
        /// disposes the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the eight child controls at fixed positions in ControlsPanel and wires the
        /// handlers; the text box's LostFocus goes to the validation handler. The labels show their
        /// control names until the label and displayed value properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.minimumValueLabelControl = new System.Windows.Forms.Label();
            this.valueLabelControl = new System.Windows.Forms.Label();
            this.maximumValueLabelControl = new System.Windows.Forms.Label();
            this.displayedMinimumValueControl = new System.Windows.Forms.Label();
            this.displayedMaximumValueControl = new System.Windows.Forms.Label();
            this.valueScrollBarControl = new System.Windows.Forms.HScrollBar();
            this.displayedValueControl = new System.Windows.Forms.TextBox();
            this.displayedValueScrollBarControl = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            //
            // ControlsPanel
            //
            this.ControlsPanel.Controls.Add(this.valueScrollBarControl);
            this.ControlsPanel.Controls.Add(this.displayedMaximumValueControl);
            this.ControlsPanel.Controls.Add(this.displayedMinimumValueControl);
            this.ControlsPanel.Controls.Add(this.displayedValueControl);
            this.ControlsPanel.Controls.Add(this.displayedValueScrollBarControl);
            this.ControlsPanel.Controls.Add(this.maximumValueLabelControl);
            this.ControlsPanel.Controls.Add(this.valueLabelControl);
            this.ControlsPanel.Controls.Add(this.minimumValueLabelControl);
            //
            // minimumValueLabelControl
            //
            this.minimumValueLabelControl.Location = new System.Drawing.Point(4, 6);
            this.minimumValueLabelControl.Name = "minimumValueLabelControl";
            this.minimumValueLabelControl.Size = new System.Drawing.Size(53, 13);
            this.minimumValueLabelControl.TabIndex = 0;
            this.minimumValueLabelControl.Text = "minimumValueLabelControl";
            this.minimumValueLabelControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // valueLabelControl
            //
            this.valueLabelControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.valueLabelControl.Location = new System.Drawing.Point(63, 6);
            this.valueLabelControl.Name = "valueLabelControl";
            this.valueLabelControl.Size = new System.Drawing.Size(90, 13);
            this.valueLabelControl.TabIndex = 1;
            this.valueLabelControl.Text = "valueLabelControl";
            this.valueLabelControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // maximumValueLabelControl
            //
            this.maximumValueLabelControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.maximumValueLabelControl.Location = new System.Drawing.Point(159, 6);
            this.maximumValueLabelControl.Name = "maximumValueLabelControl";
            this.maximumValueLabelControl.Size = new System.Drawing.Size(53, 13);
            this.maximumValueLabelControl.TabIndex = 2;
            this.maximumValueLabelControl.Text = "maximumValueLabelControl";
            this.maximumValueLabelControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // displayedMinimumValueControl
            //
            this.displayedMinimumValueControl.Location = new System.Drawing.Point(3, 31);
            this.displayedMinimumValueControl.Name = "displayedMinimumValueControl";
            this.displayedMinimumValueControl.Size = new System.Drawing.Size(53, 13);
            this.displayedMinimumValueControl.TabIndex = 4;
            this.displayedMinimumValueControl.Text = "displayedMinimumValueControl";
            this.displayedMinimumValueControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // displayedMaximumValueControl
            //
            this.displayedMaximumValueControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.displayedMaximumValueControl.Location = new System.Drawing.Point(159, 31);
            this.displayedMaximumValueControl.Name = "displayedMaximumValueControl";
            this.displayedMaximumValueControl.Size = new System.Drawing.Size(53, 13);
            this.displayedMaximumValueControl.TabIndex = 5;
            this.displayedMaximumValueControl.Text = "displayedMaximumValueControl";
            this.displayedMaximumValueControl.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // valueScrollBarControl
            //
            this.valueScrollBarControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.valueScrollBarControl.Location = new System.Drawing.Point(4, 57);
            this.valueScrollBarControl.Name = "valueScrollBarControl";
            this.valueScrollBarControl.Size = new System.Drawing.Size(208, 15);
            this.valueScrollBarControl.TabIndex = 6;
            this.valueScrollBarControl.ValueChanged += new System.EventHandler(this.valueScrollBarControl_ValueChanged);
            //
            // displayedValueControl
            //
            this.displayedValueControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.displayedValueControl.Location = new System.Drawing.Point(63, 28);
            this.displayedValueControl.Name = "displayedValueControl";
            this.displayedValueControl.Size = new System.Drawing.Size(79, 20);
            this.displayedValueControl.TabIndex = 7;
            this.displayedValueControl.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.displayedValueControl.TextChanged += new System.EventHandler(this.displayedValueControl_TextChanged);
            this.displayedValueControl.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.displayedValueControl_KeyPress);
            this.displayedValueControl.LostFocus += new System.EventHandler(this.displayedValueControl_TextValidated);
            //
            // displayedValueScrollBarControl
            //
            this.displayedValueScrollBarControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.displayedValueScrollBarControl.Location = new System.Drawing.Point(143, 28);
            this.displayedValueScrollBarControl.Name = "displayedValueScrollBarControl";
            this.displayedValueScrollBarControl.Size = new System.Drawing.Size(10, 20);
            this.displayedValueScrollBarControl.TabIndex = 8;
            this.displayedValueScrollBarControl.ValueChanged += new System.EventHandler(this.displayedValueScrollBarControl_ValueChanged);
            //
            // ValueCommandBaseGraphicalInterface
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ValueCommandBaseGraphicalInterface";
            this.Size = new System.Drawing.Size(_ValueCommandDefaultWidth, _ValueCommandDefaultHeight);
            this.ResumeLayout(false);
        }
        #endregion

        #region Internal behaviours
        /// <summary>
        /// Derived classes use it to register their own controls or to map a sender before raising
        /// events.
        /// </summary>
        protected InternalSenderTool InternalSenderTool
        {
            get
            {
                return internalSenderTool;
            }
        }
        #endregion

        #region Value is setting
        /// <summary>
        /// Read-only for derived classes, so their handlers can ignore writes that this class is
        /// making to the controls.
        /// </summary>
        protected bool ValueIsSetting
        {
            get
            {
                return valueIsSetting;
            }
        }
        #endregion
        #region UI functions
        #region command context and sender
        /// <summary>
        /// Only stored here; no code in this class reads it.
        /// </summary>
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

        #region UI events catching
        /// <summary>
        /// Enter raises DisplayedValueValidated with the current text. Any other key goes to
        /// DisplayedValueCheckChar, and a false result marks the key handled so the character is
        /// not typed. With no checker set, every key is accepted.
        /// </summary>
        private void displayedValueControl_KeyPress(object sender, KeyPressEventArgs eventArguments)
        {
            // The handlers are attached to the child controls, so the sender is a child in real
            // events. The test only turns away calls that pass this control as sender.
            if (sender != this)
            {
                // In KeyPress the Enter key arrives as a carriage return.
                if (eventArguments.KeyChar == '\r')
                {
                    if (displayedValueValidated != null)
                    {
                        // The validated text is read from the box, so it holds everything typed so
                        // far.
                        displayedValueValidated(sender, GetDisplayedValue());
                    }
                }
                else
                {
                    if (displayedValueCheckChar != null)
                    {
                        // If the checker returns false for 'a', Handled becomes true and the box
                        // does not insert the character.
                        eventArguments.Handled = !displayedValueCheckChar(sender, eventArguments.KeyChar);
                    }
                }
            }
        }

        /// <summary>
        /// Typed text is passed on as the displayed value only. It does not change the typed value,
        /// so converting text to a value is left to listeners.
        /// </summary>
        private void displayedValueControl_TextChanged(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                // While SetDisplayedValue writes the text itself, this flag is set and the
                // TextChanged that follows is ignored, which ends the loop.
                if (!ValueIsSetting)
                {
                    // The text box is the sender, so SetDisplayedValue does not write the text
                    // back into it.
                    SetDisplayedValue(sender, DisplayedValueControl.Text);
                }
            }
        }

        /// <summary>
        /// Wired to LostFocus, so leaving the text box validates the text just as Enter does.
        /// Validation can therefore fire twice for one edit.
        /// </summary>
        private void displayedValueControl_TextValidated(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                // Fires even when the text has not changed since the last validation.
                if (displayedValueValidated != null)
                {
                    displayedValueValidated(sender, GetDisplayedValue());
                }
            }
        }

        private void valueScrollBarControl_ValueChanged(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                // Position changes caused by SetValue, or by a bound or range update, arrive with
                // the flag set and are dropped here.
                if (!ValueIsSetting)
                {
                    // The derived class decides how a bar position maps to a value; the range
                    // checks treat both bars' positions in the same units.
                    CommandValueType newValue = ComputeValueFromIntegerValue(ValueScrollBarControl.Value);
                    // Passing the horizontal bar as sender keeps SetValue from moving that bar
                    // back under the user.
                    SetValue(sender, newValue);
                }
            }
        }

        /// <summary>
        /// The vertical bar is inverted so that moving up raises the value. With integer min 0 and
        /// max 100, a bar position of 30 gives 100 - 30 + 0 = 70.
        /// </summary>
        private void displayedValueScrollBarControl_ValueChanged(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                if (!ValueIsSetting)
                {
                    // The bounds are mapped again on every event, so a bound change takes effect
                    // at the next move.
                    int integerValueMinimum = ComputeIntegerValueFromValue(MinimumValue);
                    int integerValueMaximum = ComputeIntegerValueFromValue(MaximumValue);

                    int integerValueUnverted = integerValueMaximum - DisplayedValueScrollBarControl.Value + integerValueMinimum;

                    CommandValueType newValue = ComputeValueFromIntegerValue(integerValueUnverted);
                    // The vertical bar is the sender, so SetValue repositions only the horizontal
                    // one.
                    SetValue(sender, newValue);
                }
            }
        }
        #endregion

        #region displayed value
        public virtual System.Drawing.Color DisplayedValueBackColor
        {
            get
            {
                // This reads the text box directly, even from a thread other than the UI thread,
                // while the setter is passed to the UI thread.
                return DisplayedValueControl.BackColor;
            }
            set
            {
                SetDisplayedValueBackColor(value);
            }
        }

        public virtual System.Drawing.Color DisplayedValueForeColor
        {
            get
            {
                return DisplayedValueControl.ForeColor;
            }
            set
            {
                SetDisplayedValueForeColor(value);
            }
        }

        public virtual bool DisplayedValueEnabled
        {
            get
            {
                // Returns the stored flag, which can differ from the text box's own Enabled if a
                // caller changes the control directly.
                return displayedValueIsEnabled;
            }
            set
            {
                SetDisplayedValueEnabled(value);
            }
        }

        public virtual bool DisplayedValueVisible
        {
            get
            {
                return displayedValueIsVisible;
            }
            set
            {
                SetDisplayedValueVisible(value);
            }
        }
        #endregion

        #region value update allowed
        /// <summary>
        /// Private, so only the range rebuild code changes it.
        /// </summary>
        private bool ValueUpdateAllowedInternal
        {
            get
            {
                return valueUpdateAllowedInternal;
            }
            set
            {
                valueUpdateAllowedInternal = value;
            }
        }
        #endregion

        #region value management
        /// <summary>
        /// This does nothing while ValueUpdateAllowedInternal is false, and nothing when the new
        /// value equals the current one. The scroll bar that sent the change is not moved again,
        /// which avoids feeding its own event back. The value is not clamped to the minimum and
        /// maximum.
        /// </summary>
        public virtual void SetValue(object sender, CommandValueType newValue)
        {
            if (ValueUpdateAllowedInternal)
            {
                // Equality comes from the derived ValuesAreEquals; a value that compares equal
                // triggers no update and no event.
                bool valueChanged = !ValuesAreEquals(GetValue(), newValue);
                if (valueChanged)
                {
                    // Set before the bars move, so their ValueChanged handlers see it and do not
                    // call SetValue again.
                    valueIsSetting = true;
                    value = newValue;
                    // If the user drags the vertical bar to 30 with a range of 0 to 100, the value
                    // becomes 70. The horizontal bar moves to 70, and the vertical bar is left
                    // where the user put it.
                    if (sender != ValueScrollBarControl)
                    {
                        // This also runs off the UI thread, since the position update passes
                        // itself there with Invoke.
                        UpdateValueScrollBarPosition();
                    }
                    if (sender != DisplayedValueScrollBarControl)
                    {
                        UpdateDisplayedValueScrollBarPosition();
                    }
                    if (valueCommandValueChanged != null)
                    {
                        // Listeners run while valueIsSetting is true. A SetValue call made from a
                        // handler still takes effect, but handler-driven control events are
                        // ignored.
                        valueCommandValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), value);
                    }
                    // Cleared only after the listeners have returned.
                    valueIsSetting = false;
                }
            }
        }

        public virtual CommandValueType GetValue()
        {
            // Returns the stored field and does not read it back from any control.
            return value;
        }
        #endregion

        #region value minimum and maximum
        /// <summary>
        /// Changing either bound rebuilds both scroll bar ranges and their steps. The current value
        /// is kept even when it falls outside the new range.
        /// </summary>
        public virtual CommandValueType MinimumValue
        {
            get
            {
                return minimumValue;
            }
            set
            {
                // Uses the derived equality, so setting an equal bound rebuilds nothing.
                bool valuesAreDifferent = !ValuesAreEquals(minimumValue, value);
                if (valuesAreDifferent)
                {
                    // The flag mutes the bar handlers during the rebuild, in addition to the
                    // update block inside it.
                    valueIsSetting = true;
                    minimumValue = value;
                    UpdateValueScrollBars();
                    valueIsSetting = false;
                }
            }
        }

        public virtual CommandValueType MaximumValue
        {
            get
            {
                return maximumValue;
            }
            set
            {
                bool valuesAreDifferent = !ValuesAreEquals(maximumValue, value);
                if (valuesAreDifferent)
                {
                    valueIsSetting = true;
                    maximumValue = value;
                    UpdateValueScrollBars();
                    valueIsSetting = false;
                }
            }
        }

        /// <summary>
        /// Used for the value and for both bounds, but not for the steps.
        /// </summary>
        protected abstract bool ValuesAreEquals(CommandValueType value1, CommandValueType value2);
        #endregion

        #region value steps
        /// <summary>
        /// The steps are stored without an equality check, and every assignment rebuilds the scroll
        /// bars.
        /// </summary>
        public virtual CommandValueType ValueMinimumStep
        {
            get
            {
                return valueMinimumStep;
            }
            set
            {
                // Rebuilding when the step is unchanged sets the same ranges again and moves
                // nothing.
                valueMinimumStep = value;
                UpdateValueScrollBars();
            }
        }

        public virtual CommandValueType ValueMaximumStep
        {
            get
            {
                return valueMaximumStep;
            }
            set
            {
                // The maximum step becomes LargeChange, and it also widens both bars' Maximum.
                valueMaximumStep = value;
                UpdateValueScrollBars();
            }
        }
        #endregion

        #region value command event
        /// <summary>
        /// The add and remove accessors are synchronized on the instance, so subscribing from
        /// several threads is serialized.
        /// </summary>
        public event ValueCommandValueChangedDelegate<CommandValueType> ValueChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Accessors synchronized on this instance lock the control object itself, the same
                // object any outside lock(control) takes.
                valueCommandValueChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                valueCommandValueChanged -= value;
            }
        }
        #endregion

        #region displayed value management
        /// <summary>
        /// This is marshalled to the UI thread. The comparison uses GetDisplayedValue(), so a null
        /// newValue throws only when the text box text is null. When the change comes from the text
        /// box itself, the text is not written back.
        /// </summary>
        public virtual void SetDisplayedValue(object sender, string newValue)
        {
            if (InvokeRequired)
            {
                // Invoke waits for the UI thread, so the text and the event have been handled when
                // this call returns.
                Invoke(new SetTextSenderDelegate(SetDisplayedValue), new object[] { sender, newValue });
            }
            else
            {
                // A call from the text box always counts as a change, because the box already
                // holds the new text. Any other sender counts only when newValue differs from the
                // current text.
                bool valueChanged = (sender == DisplayedValueControl) || !GetDisplayedValue().Equals(newValue);

                if (valueChanged)
                {
                    // Set before the text is written, so the TextChanged it causes is ignored by
                    // displayedValueControl_TextChanged.
                    valueIsSetting = true;

                    if (sender != DisplayedValueControl)
                    {
                        DisplayedValueControl.Text = newValue;
                    }

                    if (displayedValueChanged != null)
                    {
                        // Listeners get the text read back from the box, which equals newValue
                        // unless the box changed it on assignment.
                        displayedValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), GetDisplayedValue());
                    }

                    valueIsSetting = false;
                }
            }
        }

        public virtual string GetDisplayedValue()
        {
            // The text box's text, read without passing to the UI thread.
            return DisplayedValueControl.Text;
        }

        public virtual string DisplayedMinimumValue
        {
            get
            {
                return DisplayedMinimumValueControl.Text;
            }
            set
            {
                // Only the caption under the minimum changes; the MinimumValue bound does not.
                SetDisplayedMinimumValue(value);
            }
        }

        public virtual string DisplayedMaximumValue
        {
            get
            {
                return DisplayedMaximumValueControl.Text;
            }
            set
            {
                // Only the caption changes; the MaximumValue bound does not.
                SetDisplayedMaximumValue(value);
            }
        }

        public ValueCommandDisplayedValueCheckCharDelegate DisplayedValueCheckChar
        {
            get
            {
                return displayedValueCheckChar;
            }
            set
            {
                // Replaces any earlier checker; only one can be active at a time.
                displayedValueCheckChar = value;
            }
        }
        #endregion

        #region displayed value command event
        public event ValueCommandDisplayedValueChangedDelegate DisplayedValueChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Raised from SetDisplayedValue, on the UI thread.
                displayedValueChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                displayedValueChanged -= value;
            }
        }
        #endregion

        #region displayed value validated event
        public event ValueCommandDisplayedValueValidatedDelegate DisplayedValueValidated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Raised both on Enter and when the text box loses focus.
                displayedValueValidated += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                displayedValueValidated -= value;
            }
        }
        #endregion

        #region value and value scrollbar labels management
        public virtual string ValueLabel
        {
            get
            {
                return ValueLabelControl.Text;
            }
            set
            {
                // Like the other caption setters, this only writes label text and does not affect
                // the value or the bars.
                SetValueLabel(value);
            }
        }

        public virtual string MinimumValueLabel
        {
            get
            {
                return MinimumValueLabelControl.Text;
            }
            set
            {
                SetMinimumValueLabel(value);
            }
        }

        public virtual string MaximumValueLabel
        {
            get
            {
                return MaximumValueLabelControl.Text;
            }
            set
            {
                SetMaximumValueLabel(value);
            }
        }
        #endregion

        #region value and displayed value update
        /// <summary>
        /// Both ranges are set before the steps. The order matters because Maximum includes the
        /// large step, while LargeChange is applied last.
        /// </summary>
        protected virtual void UpdateValueScrollBars()
        {
            // Called after every bound or step change, so the bars always reflect the latest
            // bounds and steps together.
            UpdateValueScrollBar();
            UpdateDisplayedValueScrollBar();
            UpdateValueScrollBarsSteps();
        }

        /// <summary>
        /// The range is rebuilt with value updates blocked. Without that, the position change that
        /// Minimum or Maximum forces would be reported as a new value.
        /// </summary>
        protected virtual void UpdateValueScrollBar()
        {
            if (InvokeRequired)
            {
                // The empty argument array matches the parameterless SetVoidDelegate.
                Invoke(new SetVoidDelegate(UpdateValueScrollBar), new object[] { });
            }
            else
            {
                ValueUpdateAllowedInternal = false;

                int integerValueMinimum = ComputeIntegerValueFromValue(MinimumValue);
                int integerValueMaximum = ComputeIntegerValueFromValue(MaximumValue);

                ValueScrollBarControl.Minimum = integerValueMinimum;
                // The bound and step pass through the derived integer mapping before the
                // correction is added.
                ValueScrollBarControl.Maximum = integerValueMaximum + ComputeIntegerValueFromValue(valueMaximumStep) + _ValueScrollBarMaximumValueCorrection;

                // The position moves while updates are blocked. If the bar's ValueChanged fires
                // with valueIsSetting clear, as during a step change, the handler calls SetValue
                // and SetValue returns without doing anything.
                UpdateValueScrollBarPosition();

                ValueUpdateAllowedInternal = true;
            }
        }

        /// <summary>
        /// A value outside the bar's range disables the bar instead of setting Value, which would
        /// throw ArgumentOutOfRangeException.
        /// </summary>
        protected virtual void UpdateValueScrollBarPosition()
        {
            if (InvokeRequired)
            {
                Invoke(new SetVoidDelegate(UpdateValueScrollBarPosition), new object[] { });
            }
            else
            {
                // Plain mapping with no inversion; only the vertical bar inverts.
                int integerValueUnverted = ComputeIntegerValueFromValue(GetValue());

                // The bar Maximum includes the large step, so values a little above MaximumValue
                // still pass. With 0 to 100 and a step of 10, a value of 105 is shown at 105.
                if ((integerValueUnverted >= ValueScrollBarControl.Minimum) && (integerValueUnverted <= ValueScrollBarControl.Maximum))
                {
                    // A value back in range enables the bar again, but only if the enabled flag
                    // allows it.
                    ValueScrollBarControl.Enabled = displayedValueIsEnabled;
                    // Setting Value raises the bar's ValueChanged, which the guards in its handler
                    // absorb.
                    ValueScrollBarControl.Value = integerValueUnverted;
                }
                else
                {
                    // The thumb stays at its last position and only the bar is disabled; the
                    // stored value is kept.
                    ValueScrollBarControl.Enabled = false;
                }
            }
        }

        protected virtual void UpdateDisplayedValueScrollBar()
        {
            if (InvokeRequired)
            {
                Invoke(new SetVoidDelegate(UpdateDisplayedValueScrollBar), new object[] { });
            }
            else
            {
                ValueUpdateAllowedInternal = false;

                int integerValueMinimum = ComputeIntegerValueFromValue(MinimumValue);
                int integerValueMaximum = ComputeIntegerValueFromValue(MaximumValue);

                DisplayedValueScrollBarControl.Minimum = integerValueMinimum;
                // Same range as the horizontal bar, so the inverted position of any in-range value
                // fits inside it.
                DisplayedValueScrollBarControl.Maximum = integerValueMaximum + ComputeIntegerValueFromValue(valueMaximumStep) + _ValueScrollBarMaximumValueCorrection;

                UpdateDisplayedValueScrollBarPosition();

                ValueUpdateAllowedInternal = true;
            }
        }

        protected virtual void UpdateDisplayedValueScrollBarPosition()
        {
            if (InvokeRequired)
            {
                Invoke(new SetVoidDelegate(UpdateDisplayedValueScrollBarPosition), new object[] { });
            }
            else
            {
                // This mirrors the value onto the inverted vertical bar. With min 0, max 100 and
                // value 70, the position is 100 - 70 + 0 = 30.
                int integerValueUnverted = ComputeIntegerValueFromValue(MaximumValue) - ComputeIntegerValueFromValue(GetValue()) + ComputeIntegerValueFromValue(MinimumValue);

                // Below MinimumValue the inverted position exceeds the mapped maximum. It can
                // still fall inside the widened bar range and be shown.
                if ((integerValueUnverted >= DisplayedValueScrollBarControl.Minimum) && (integerValueUnverted <= DisplayedValueScrollBarControl.Maximum))
                {
                    DisplayedValueScrollBarControl.Enabled = displayedValueIsEnabled;
                    DisplayedValueScrollBarControl.Value = integerValueUnverted;
                }
                else
                {
                    // The bar is disabled only when the inverted position falls outside its range.
                    DisplayedValueScrollBarControl.Enabled = false;
                }
            }
        }

        protected virtual void UpdateValueScrollBarsSteps()
        {
            if (InvokeRequired)
            {
                Invoke(new SetVoidDelegate(UpdateValueScrollBarsSteps), new object[] { });
            }
            else
            {
                // The steps go through the same mapping as positions. A mapping that yields a
                // negative step makes the bars throw ArgumentOutOfRangeException.
                ValueScrollBarControl.SmallChange = ComputeIntegerValueFromValue(ValueMinimumStep);
                ValueScrollBarControl.LargeChange = ComputeIntegerValueFromValue(ValueMaximumStep);
                DisplayedValueScrollBarControl.SmallChange = ComputeIntegerValueFromValue(ValueMinimumStep);
                DisplayedValueScrollBarControl.LargeChange = ComputeIntegerValueFromValue(ValueMaximumStep);
            }
        }
        #endregion

        #region computation
        /// <summary>
        /// Turns a bar position back into a value. It has to undo ComputeIntegerValueFromValue, or
        /// dragging a bar drifts the value.
        /// </summary>
        protected abstract CommandValueType ComputeValueFromIntegerValue(int integerValue);
        /// <summary>
        /// Applied to bounds, the value and both steps, so the step sizes of the bars come from
        /// this same function.
        /// </summary>
        protected abstract int ComputeIntegerValueFromValue(CommandValueType value);
        #endregion
        #endregion

        #region UI methods
        #region DisplayedValueControl
        /// <summary>
        /// Public accessors to the child controls. Writes made through them skip the UI thread
        /// checks and the flags this class keeps.
        /// </summary>
        public System.Windows.Forms.TextBox DisplayedValueControl
        {
            get
            {
                return displayedValueControl;
            }
        }
        #endregion

        #region DisplayedValueScrollBarControl
        public System.Windows.Forms.VScrollBar DisplayedValueScrollBarControl
        {
            get
            {
                return displayedValueScrollBarControl;
            }
        }
        #endregion

        #region DisplayedMinimumValueControl
        public System.Windows.Forms.Label DisplayedMinimumValueControl
        {
            get
            {
                return displayedMinimumValueControl;
            }
        }
        #endregion

        #region DisplayedMaximumValueControl
        public System.Windows.Forms.Label DisplayedMaximumValueControl
        {
            get
            {
                return displayedMaximumValueControl;
            }
        }
        #endregion

        #region ValueLabelControl
        public System.Windows.Forms.Label ValueLabelControl
        {
            get
            {
                return valueLabelControl;
            }
        }
        #endregion

        #region MinimumValueLabelControl
        public System.Windows.Forms.Label MinimumValueLabelControl
        {
            get
            {
                return minimumValueLabelControl;
            }
        }
        #endregion

        #region MaximumValueLabelControl
        public System.Windows.Forms.Label MaximumValueLabelControl
        {
            get
            {
                return maximumValueLabelControl;
            }
        }
        #endregion

        #region ValueScrollBarControl
        public System.Windows.Forms.HScrollBar ValueScrollBarControl
        {
            get
            {
                return valueScrollBarControl;
            }
        }
        #endregion
        #endregion

        #region UI private methods
        #region DisplayedValueControl
        protected void SetDisplayedValueBackColor(Color color)
        {
            if (InvokeRequired)
            {
                // The colour is passed boxed in the argument array and typed again by the
                // delegate.
                Invoke(new SetColorDelegate(SetDisplayedValueBackColor), new object[] { color });
            }
            else
            {
                DisplayedValueControl.BackColor = color;
            }
        }

        protected void SetDisplayedValueForeColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetDisplayedValueForeColor), new object[] { color });
            }
            else
            {
                DisplayedValueControl.ForeColor = color;
            }
        }

        /// <summary>
        /// The enabled flag also drives both scroll bars. Later position updates keep both bars
        /// disabled while this flag is
        /// false.
        /// </summary>
        protected void SetDisplayedValueEnabled(bool enabled)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetDisplayedValueEnabled), new object[] { enabled });
            }
            else
            {
                displayedValueIsEnabled = enabled;
                // The flag is stored first because the position updates read it.
                DisplayedValueControl.Enabled = displayedValueIsEnabled;
                DisplayedValueScrollBarControl.Enabled = displayedValueIsEnabled;
                ValueScrollBarControl.Enabled = displayedValueIsEnabled;
            }
        }

        /// <summary>
        /// Every child control follows the flag, including the captions and both scroll bars, not
        /// just the text box.
        /// </summary>
        protected void SetDisplayedValueVisible(bool visible)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetDisplayedValueVisible), new object[] { visible });
            }
            else
            {
                displayedValueIsVisible = visible;
                // The min and max captions, their labels, the text box and both bars share one
                // flag, so they are hidden or shown together.
                MinimumValueLabelControl.Visible = displayedValueIsVisible;
                ValueLabelControl.Visible = displayedValueIsVisible;
                MaximumValueLabelControl.Visible = displayedValueIsVisible;
                DisplayedMinimumValueControl.Visible = displayedValueIsVisible;
                DisplayedValueControl.Visible = displayedValueIsVisible;
                DisplayedValueScrollBarControl.Visible = displayedValueIsVisible;
                DisplayedMaximumValueControl.Visible = displayedValueIsVisible;
                ValueScrollBarControl.Visible = displayedValueIsVisible;
            }
        }

        protected void SetDisplayedMinimumValue(string value)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetDisplayedMinimumValue), new object[] { value });
            }
            else
            {
                // Only label text; the MinimumValue bound is not changed.
                DisplayedMinimumValueControl.Text = value;
            }
        }

        protected void SetDisplayedMaximumValue(string value)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetDisplayedMaximumValue), new object[] { value });
            }
            else
            {
                // Only label text; the MaximumValue bound is not changed.
                DisplayedMaximumValueControl.Text = value;
            }
        }
        #endregion

        #region value and displayed value management
        protected void SetValueLabel(string label)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetValueLabel), new object[] { label });
            }
            else
            {
                // Any thread may call this; the text is written on the UI thread.
                ValueLabelControl.Text = label;
            }
        }

        protected void SetMinimumValueLabel(string label)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetMinimumValueLabel), new object[] { label });
            }
            else
            {
                // Only the caption changes; the MinimumValue bound is not parsed from it.
                MinimumValueLabelControl.Text = label;
            }
        }

        protected void SetMaximumValueLabel(string label)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetMaximumValueLabel), new object[] { label });
            }
            else
            {
                // Only the caption changes; the MaximumValue bound is not parsed from it.
                MaximumValueLabelControl.Text = label;
            }
        }
        #endregion
        #endregion

        #region ICommandBaseGraphicalInterface Members

        /// <summary>
        /// The interface members are implemented explicitly and forward to Control.Enabled and
        /// Control.Visible. These are separate from DisplayedValueEnabled and
        /// DisplayedValueVisible.
        /// </summary>
        bool ICommandBaseGraphicalInterface.Enabled
        {
            get
            {
                return Enabled;
            }
            set
            {
                // Goes to the base class's hiding Enabled, so a set from another thread is posted
                // with BeginInvoke.
                Enabled = value;
            }
        }

        bool ICommandBaseGraphicalInterface.Visible
        {
            get
            {
                return Visible;
            }
            set
            {
                // Goes to the base class's hiding Visible, which is posted with BeginInvoke from
                // another thread in the same way.
                Visible = value;
            }
        }
        #endregion
    }
}

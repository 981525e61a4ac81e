/*
 * Wraps a text box and a hidden up/down button strip into one editor whose Value follows the text
 * box text, passed through GetValueWithoutUnit. The buttons never change the number themselves:
 * they raise Incremented or Decremented with the current text, and subscribers set the new value.
 * A baseline of the last accepted value is kept beside Value. ControlNotValidated compares the
 * typed text with that baseline, and RestorePreviouslyValidatedValue returns to it. The buttons
 * appear when the text box first gets focus and can be hidden again from any thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Servo4CommonUtils.Operate;

namespace Rallalor.SketchViews.CodedViews.Operate.Servo4OperateHMIControls {
    public partial class SpinEditControl : UserControl {
        /// <summary>
        /// Only the text box is a tab stop. The buttons stay hidden until it takes focus.
        /// </summary>
        private readonly SetControlVisibleDelegate _setSpinEditControlVisibleDelegate;
        /// <summary>
        /// Baseline read by ControlNotValidated. It is taken from the first text change while it is
        /// still empty, or set through Value while neither child control holds focus.
        /// </summary>
        private string _previouslyValidatedValue;
        private Servo4CommonUtils.Operate.Utilities _operateUtilties;
        private string _value;
        private bool _settingControlGotFocus;
        /// <summary>
        /// Set by both RestorePreviouslyValidatedValue overloads so the next TextBox_Validated
        /// leaves the restored Value alone. That handler clears it again on every run.
        /// </summary>
        private bool _restorePreviousValueInProgress;

        public SpinEditControl() {
            InitializeComponent();
            _operateUtilties = new Servo4CommonUtils.Operate.Utilities();
            textBox.GotFocus += OnTextBoxGotFocus;
            spinEditExt.Incremented += OnSpinEditIncremented;
            spinEditExt.Decremented += OnSpinEditDecremented;
            textBox.Validated += TextBox_Validated;

            spinEditExt.TabStop = false;
            textBox.TabStop = true;
            spinEditExt.Visible = false;
            _setSpinEditControlVisibleDelegate = SetSpinEditControlVisible;
            _previouslyValidatedValue = string.Empty;
        }

        public event EventHandler<EventArgs> GotFocus;
        public event EventHandler<EventArgs<string>> Incremented;
        public event EventHandler<EventArgs<string>> Decremented;
        /// <summary>
        /// Subscribes the handler to both child controls, so one handler can run once for each
        /// child that validates.
        /// </summary>
        public new event EventHandler Validated {
            add { spinEditExt.Validated += value; textBox.Validated += value; }
            remove { spinEditExt.Validated -= value; textBox.Validated -= value; }
        }

        private void TextBox_Validated(object sender, EventArgs e) {
            // Skipped right after a restore because a restore does not change the text box text,
            // and that text would otherwise overwrite the restored Value.
            if(!_restorePreviousValueInProgress && sender is TextBox) {
                Value = _operateUtilties.GetValueWithoutUnit((sender as TextBox).Text);
            }
            _restorePreviousValueInProgress = false;
        }

        public new event System.Windows.Forms.KeyEventHandler KeyDown {
            add { spinEditExt.KeyDown += value; textBox.KeyDown += value; }
            remove { spinEditExt.KeyDown -= value; textBox.KeyDown-= value; }
        }

        public event EventHandler<EventArgs> TextChanged;

        /// <summary>
        /// Value of the SpinEditControl excluding unit e.g. 23.6, not 23.6 mm
        /// </summary>
        [Description("Gets or sets the displayed value of the control"), Browsable(true)]
        public string Value {
            get { return _value; }
            set {
                _value = value ?? string.Empty;
                // The baseline only moves when Value is set while neither child has focus. While
                // the user edits, typed text must not become the baseline, or ControlNotValidated
                // could never report a pending change.
                if((this.ActiveControl != spinEditExt && this.ActiveControl != textBox) && !string.Equals(_operateUtilties.GetValueWithoutUnit(value), _previouslyValidatedValue)) {
                    _previouslyValidatedValue = _operateUtilties.GetValueWithoutUnit(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the string that the spinedit is in Display mode. Wich is the text box displayed when the control first shows, which follows format specifiers.
        /// </summary>
        public string DisplayModeValue {
            get { return textBox.Text; }
            set {
                // While SettingControlGotFocus is true, the passed string is ignored and the text
                // box shows Value instead.
                if(!SettingControlGotFocus) {
                    textBox.Text = value ?? string.Empty;
                } else {
                    textBox.Text = Value ?? string.Empty;
                }
            }
        }

        public bool SpinEditButtonsVisible {
            get { return spinEditExt.Visible; }
            set { SetSpinEditControlVisible(value); }
        }

        public bool ControlNotValidated { get { return !string.Equals(_previouslyValidatedValue, _operateUtilties.GetValueWithoutUnit(textBox.Text)); }}

        public bool SettingControlGotFocus {
            get { return _settingControlGotFocus; }
            set { _settingControlGotFocus = value; }
        }
        public void RestorePreviouslyValidatedValue(string rawValue) {
            _restorePreviousValueInProgress = true;
            Value = rawValue;
        }
        public void RestorePreviouslyValidatedValue() {
            _restorePreviousValueInProgress = true;
            Value = _previouslyValidatedValue;
        }

        private void OnSpinEditIncremented(object sender, EventArgs<string> e) {
            if(Incremented != null) {
                // The button strip passes null event args, so the argument is built from the text
                // box text at the moment of the click.
                var eventArgs = new EventArgs<string>(_operateUtilties.GetValueWithoutUnit(textBox.Text));
                Incremented(this, eventArgs);
            }
        }

        private void OnSpinEditDecremented(object sender, EventArgs<string> e) {
            if(Decremented != null) {
                var eventArgs = new EventArgs<string>(_operateUtilties.GetValueWithoutUnit(textBox.Text));
                Decremented(this, eventArgs);
            }
        }

        private void OnTextBoxGotFocus(object sender, EventArgs e) {
            TextBox textBox = sender as TextBox;
            if(textBox != null) {
                Value = _operateUtilties.GetValueWithoutUnit(textBox.Text); // in case the text box gets the focus before the control                
            }

            // GotFocus is raised only when the buttons were hidden, so refocusing while they show
            // raises nothing. Hiding them through SpinEditButtonsVisible makes the next focus
            // raise it again.
            if(spinEditExt.Visible == false) {
                spinEditExt.Visible = true;

                if(GotFocus != null) {
                    GotFocus(this, e);
                }
            }
        }

        private void OnTextBoxTextChanged(object sender, EventArgs e) {
            Value = _operateUtilties.GetValueWithoutUnit(textBox.Text);
            // With an empty baseline, the incoming text (for example an initial "23.6 mm") becomes
            // the baseline and raises no TextChanged. Later changes, once the baseline is set,
            // raise the event.
            if(string.IsNullOrEmpty(_previouslyValidatedValue)) {
                _previouslyValidatedValue = _operateUtilties.GetValueWithoutUnit(textBox.Text);
            } else if(TextChanged != null) {
                TextChanged(this, e);
            }
        }

        private void SetSpinEditControlVisible(bool visible) {
            if(InvokeRequired) {
                // BeginInvoke queues the change on the UI thread and returns at once. After a call
                // from another thread, SpinEditButtonsVisible may still read the old state.
                BeginInvoke(_setSpinEditControlVisibleDelegate, new object[] { visible });
            } else {
                spinEditExt.Visible = visible;
            }
        }

        private delegate void SetControlVisibleDelegate(bool visible);
    }
}

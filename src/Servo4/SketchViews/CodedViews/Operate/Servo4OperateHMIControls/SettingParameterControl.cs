/*
 * One editable Operate line that switches between a text box with step buttons for numeric values
 * and a drop-down list for enumerated ones. It does no arithmetic itself. Stepping raises
 * NumericIncremented or NumericDecremented with the current text, and validation raises Validated,
 * leaving the owner to compute the new value and set Value back. A Value set by the program
 * refreshes both editors without counting as an edit, while typing sets NumericNotValidated until
 * the next programmatic set. A right-click menu on the text box changes DisplayMode and records
 * the previous mode for the owner.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Servo4CommonUtils.Operate;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls
{
    /// <summary>
    /// Editable line of the Operate screen. A numeric value is typed in a box (Up/Down keys or the
    /// arrow buttons ask for the next value; Enter validates, Escape reverts); an enumerated value
    /// is chosen in a list. Validated carries the KeyEventArgs of Enter or Escape when a key
    /// validated the value.
    /// </summary>
    public class SettingParameterControl : OperateLineControl
    {
        private readonly TextBox textValue = new TextBox { Dock = DockStyle.Fill };
        private readonly ComboBox comboValue = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill, Visible = false };
        private readonly Button buttonUp = new Button { Text = "+", Width = 22, Dock = DockStyle.Right };
        private readonly Button buttonDown = new Button { Text = "-", Width = 22, Dock = DockStyle.Right };
        private readonly ToolTip toolTip = new ToolTip();
        private ValueControlType valueControlType;
        private Collection<string> enumItems;
        private DisplayModes displayMode;
        /// <summary>
        /// The last value set by the program or chosen in the list; for numeric controls the Value
        /// getter reads the text box instead.
        /// </summary>
        private object value;
        private string longLabel;
        private bool numericNotValidated;

        /// <summary>
        /// These hide the Control events of the same names, so only handlers attached through this
        /// type receive the editor-driven notifications raised below.
        /// </summary>
        public new event EventHandler Validated;
        public new event EventHandler GotFocus;
        public new event CancelEventHandler Enter;
        public event EventHandler NumericNotValidatedChanged;
        public event EventHandler<EventArgs<string>> NumericIncremented;
        public event EventHandler<EventArgs<string>> NumericDecremented;
        public event ToolStripItemClickedEventHandler DisplayModeChanged;

        public SettingParameterControl()
            : base(160)
        {
            Controls.Add(textValue);
            Controls.Add(comboValue);
            Controls.Add(buttonUp);
            Controls.Add(buttonDown);
            Controls.Add(buttonRemove);
            Controls.Add(labelCode);
            ContextMenuControl menu = new ContextMenuControl();
            menu.ItemClicked += OnDisplayModeItemClicked;
            textValue.ContextMenuStrip = menu;

            textValue.KeyDown += OnTextKeyDown;
            textValue.TextChanged += OnTextChanged;
            // Leaving the box also validates, with empty args, so pressing Enter and then leaving
            // raises Validated twice; owners find the key by testing for KeyEventArgs.
            textValue.Leave += (sender, e) => RaiseValidated(EventArgs.Empty);
            textValue.GotFocus += OnEditorGotFocus;
            comboValue.GotFocus += OnEditorGotFocus;
            // The chosen item is stored before Validated is raised. List choices never touch
            // NumericNotValidated.
            comboValue.SelectionChangeCommitted += (sender, e) => { value = comboValue.SelectedItem; RaiseValidated(EventArgs.Empty); };
            buttonUp.Click += (sender, e) => RaiseStep(NumericIncremented);
            buttonDown.Click += (sender, e) => RaiseStep(NumericDecremented);
        }

        #region Properties

        public string LongLabel
        {
            get { return longLabel; }
            set { longLabel = value; toolTip.SetToolTip(labelCode, value); }
        }

        public string ValueDataType { get; set; }

        public ValueControlType ValueControlType
        {
            get { return valueControlType; }
            set
            {
                valueControlType = value;
                bool numeric = value == ValueControlType.Numeric;
                // Numeric shows the text box and both step buttons; any other type shows only the
                // list.
                textValue.Visible = buttonUp.Visible = buttonDown.Visible = numeric;
                comboValue.Visible = !numeric;
            }
        }

        public Collection<string> EnumItems
        {
            get { return enumItems; }
            set
            {
                // Reshowing the current value reselects it if it is still among the new items, and
                // otherwise clears the selection.
                enumItems = value;
                comboValue.Items.Clear();
                if (value != null)
                    foreach (string item in value)
                        comboValue.Items.Add(item);
                ShowValue();
            }
        }

        public bool ValueControlEnabled
        {
            get { return textValue.Enabled; }
            // The getter reports the text box only, since all four editors are always set
            // together.
            set { textValue.Enabled = comboValue.Enabled = buttonUp.Enabled = buttonDown.Enabled = value; }
        }

        public string RawValue { get; set; }

        public DisplayModes DisplayMode
        {
            get { return displayMode; }
            set { displayMode = value; }
        }

        public DisplayModes PreviousDisplayMode { get; set; }

        /// <summary>
        /// Set when the display mode was changed while the value was being edited.
        /// </summary>
        public bool DisplayModeChangedOnFocus { get; set; }

        /// <summary>
        /// The value as last validated in the physical display mode.
        /// </summary>
        public string UserValue { get; set; }

        /// <summary>
        /// Edited value for a numeric control, chosen item for an enumerated one.
        /// </summary>
        public object Value
        {
            // For numeric controls the typed text is returned even when not yet validated. The
            // setter always stores into the field and refreshes both editors.
            get { return valueControlType == ValueControlType.Numeric ? textValue.Text : value; }
            set { this.value = value; ShowValue(); }
        }

        /// <summary>
        /// True while the typed text differs from the last value set by the program.
        /// </summary>
        public bool NumericNotValidated
        {
            get { return numericNotValidated; }
        }

        #endregion

        private void ShowValue()
        {
            // The value's ToString is the text for both editors: for example, a value of 12.5
            // appears as "12.5" (the format depends on culture) and selects the list item "12.5"
            // if present.
            string text = value == null ? string.Empty : value.ToString();
            // The handler is detached around the write so a programmatic value is not counted as a
            // user edit, and the flag is then cleared explicitly.
            textValue.TextChanged -= OnTextChanged;
            textValue.Text = text;
            textValue.TextChanged += OnTextChanged;
            comboValue.SelectedItem = comboValue.Items.Contains(text) ? text : null;
            SetNumericNotValidated(false);
        }

        private void SetNumericNotValidated(bool notValidated)
        {
            // The change event fires only on real transitions, so a run of keystrokes raises it
            // once until the next ShowValue.
            if (numericNotValidated == notValidated)
                return;
            numericNotValidated = notValidated;
            if (NumericNotValidatedChanged != null)
                NumericNotValidatedChanged(this, EventArgs.Empty);
        }

        private void RaiseValidated(EventArgs e)
        {
            if (Validated != null)
                Validated(this, e);
        }

        private void RaiseStep(EventHandler<EventArgs<string>> step)
        {
            if (step != null)
                step(this, new EventArgs<string>(textValue.Text));
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            SetNumericNotValidated(true);
        }

        private void OnTextKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Enter and Escape both raise Validated with these KeyEventArgs, and
                // SuppressKeyPress keeps the key from reaching the box. The text is not changed
                // here for either key; the owner tells them apart by KeyCode.
                case Keys.Return:
                case Keys.Escape:
                    e.SuppressKeyPress = true;
                    RaiseValidated(e);
                    break;
                case Keys.Up:
                    // Marking the key handled keeps the box from acting on it; the stepped value
                    // is left to the owner.
                    e.Handled = true;
                    RaiseStep(NumericIncremented);
                    break;
                case Keys.Down:
                    e.Handled = true;
                    RaiseStep(NumericDecremented);
                    break;
            }
        }

        private void OnEditorGotFocus(object sender, EventArgs e)
        {
            // Focus on either editor raises Enter and then GotFocus, both with this control as
            // sender.
            if (Enter != null)
                Enter(this, new CancelEventArgs());
            if (GotFocus != null)
                GotFocus(this, e);
        }

        private void OnDisplayModeItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // The old mode is saved before the new one is derived from the clicked item and the
            // current mode. DisplayModeChangedOnFocus records whether the text box was being
            // edited at that moment.
            PreviousDisplayMode = displayMode;
            displayMode = MonitoringParameterControl.DisplayModeOfItem(e.ClickedItem, displayMode);
            DisplayModeChangedOnFocus = textValue.Focused;
            if (DisplayModeChanged != null)
                DisplayModeChanged(this, e);
        }
    }
}

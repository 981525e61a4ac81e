/*
 * Binds a WinForms check box to one attribute of a parameter, turning the attribute's string form
 * into a checked state and back. InitializeFromParameter looks up the value attribute and a label
 * attribute, syncs the box once and subscribes to both, and Destroy removes those subscriptions. A
 * user toggle writes CheckedValue or UncheckedValue into the attribute. CheckedChanged is raised
 * only when the attribute accepts that write; otherwise the box is re-synced from the attribute.
 * Attribute changes come back through UpdateRadioButtonCheckedState, which sets a flag so the
 * box's own CheckedChanged is not written back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Servo4GraphicControls.Base;
using ParametersManager.Descriptors;
using Servo4Debug;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;

namespace Servo4GraphicControls.Radio
{
    public partial class CheckBoxControl : CommandControl
    {
        /// <summary>
        /// Handlers receive the box's new state and the string chosen for it, which is CheckedValue
        /// when checked and UncheckedValue otherwise.
        /// </summary>
        public delegate void CheckedChangedEvent(bool newChecked, string newCode);

        IExtendedAttribute longLabelAttribute;
        /// <summary>
        /// Set while the box is being driven from the attribute, so checkBox_CheckedChanged ignores
        /// that change. It is written only on the UI thread, after the Invoke check.
        /// </summary>
        volatile bool updateRadioButtonByCode = false;
        string checkedValue = "On";
        /// <summary>
        /// Last title received. It is kept even while ShowTitle is false, so that turning the title
        /// back on can restore it.
        /// </summary>
        string currentTitle = string.Empty;
        string labelAttributeId = "LongLabel";
        bool showTitle = true;
        string uncheckedValue = "Off";
        string valueAttributeId = "Value";

        CheckedChangedEvent onCheckedChangedEvent;

        public CheckBoxControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Add and remove are synchronized on this instance, so subscribers can be added or removed
        /// from several threads without one being lost.
        /// </summary>
        public event CheckedChangedEvent CheckedChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                onCheckedChangedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                onCheckedChangedEvent -= value;
            }
        }

        public bool Checked
        {
            get
            {
                return checkBox.Checked;
            }
            set
            {
                // With a bound attribute the box is not set here: the code string goes to the
                // attribute, and the box follows when the attribute raises ValueChanged. Without
                // an attribute, setting the box raises checkBox_CheckedChanged if the state
                // actually changes, and that handler raises CheckedChanged with the code.
                string code = value ? checkedValue : uncheckedValue;
                if (valueAttribute != null)
                {
                    valueAttribute.ChangeFromString(this, code);
                }
                else
                {
                    ChangeCheckedState(value);
                }
            }
        }

        /// <summary>
        /// Read at every re-sync, not only at initialization, so a new value takes effect on the
        /// next attribute update.
        /// </summary>
        [Description("Attribute.AsString() will be compared to this value in order to set CheckBox.Checked")]
        public string CheckedValue
        {
            get { return checkedValue; }
            set { checkedValue = value; }
        }

        public string LabelAttributeId
        {
            get { return labelAttributeId; }
            set { labelAttributeId = value; }
        }

        public bool ShowTitle
        {
            get
            {
                return showTitle;
            }
            set
            {
                // Only the box's text changes; currentTitle is left intact.
                showTitle = value;
                if (!showTitle)
                {
                    ChangeText(checkBox, string.Empty);
                }
                else
                {
                    ChangeText(checkBox, currentTitle);
                }
            }
        }

        [Description("Value attribute will be modified through ChangeFromString() using this string value if CheckBox.Checked==false")]
        public string UncheckedValue
        {
            get { return uncheckedValue; }
            set { uncheckedValue = value; }
        }

        /// <summary>
        /// Read only in InitializeFromParameter, so it must be set before that call.
        /// </summary>
        [Description("Works with any attribute, as long as CheckedValue is defined")]
        public string ValueAttributeId
        {
            get { return valueAttributeId; }
            set { valueAttributeId = value; }
        }

        [Description("Set alignment of the text with the check box")]
        public ContentAlignment CheckAlign
        {
            get { return checkBox.CheckAlign; }
            set { checkBox.CheckAlign=value; }
        }

        public override void Destroy()
        {
            // Both unsubscriptions sit inside this check because the label subscription is only
            // made when a value attribute was found.
            if (valueAttribute != null)
            {
                valueAttribute.ValueChanged -= valueAttribute_ValueChanged;
                valueAttribute = null;

                if (longLabelAttribute != null)
                {
                    longLabelAttribute.ValueChanged -= longLabelAttribute_ValueChanged;
                }
                longLabelAttribute = null;
            }

            base.Destroy();
        }

        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            // Call this after ValueAttributeId, LabelAttributeId and CheckedValue are set. If the
            // parameter has no attribute with ValueAttributeId, the control stays unbound and the
            // Checked setter drives the box directly.
            base.InitializeFromParameter(parameterToDisplay);

            valueAttribute = parameterToDisplay.GetAttribute(valueAttributeId);

            if (valueAttribute != null)
            {
                // Syncs the box before subscribing, and with the flag set, so this initial state
                // is neither written back nor reported as CheckedChanged.
                UpdateRadioButtonCheckedState();

                valueAttribute.ValueChanged += valueAttribute_ValueChanged;

                // The label comes from the value attribute's parent parameter. Without a label
                // attribute, the box text becomes empty.
                IParameter parameter = ((IParameter)valueAttribute.Parent);
                longLabelAttribute = parameter.GetAttribute(labelAttributeId);
                string labelText = string.Empty;
                if (longLabelAttribute != null)
                {
                    longLabelAttribute.ValueChanged += longLabelAttribute_ValueChanged;
                    labelText = longLabelAttribute.AsDisplayedValue();
                }
                ChangeCheckBoxText(labelText);
            }
        }

        /// <summary>
        /// Change checkbox's text
        /// </summary>
        /// <param name="newText">The new text</param>
        void ChangeCheckBoxText(string newText)
        {
            // The title is stored even when hidden, so ShowTitle can bring it back later.
            currentTitle = newText;
            if (showTitle)
            {
                ChangeText(checkBox, newText);
            }
        }

        /// <summary>
        /// Change checked state of this checkbox
        /// </summary>
        /// <param name="newChecked">New checked state</param>
        void ChangeCheckedState(bool newChecked)
        {
            // Marshals to the UI thread with a blocking Invoke. On that thread, the assignment
            // raises checkBox_CheckedChanged only when the state actually changes.
            if (InvokeRequired)
            {
                this.Invoke(new Action<bool>(ChangeCheckedState), newChecked);
            }
            else
            {
                checkBox.Checked = newChecked;
            }
        }

        /// <summary>
        /// Raises event when the checked state changes
        /// </summary>
        /// <param name="newChecked">The new checked state of the control</param>
        void OnCheckedChanged(bool newChecked, string newCode)
        {
            if (onCheckedChangedEvent != null)
            {
                onCheckedChangedEvent(newChecked, newCode);
            }
        }

        /// <summary>
        /// Needed when modifying checked state from code, not from user
        /// </summary>
        void UpdateRadioButtonCheckedState()
        {
            // The whole update runs on the UI thread, so the flag is set and cleared on the same
            // thread as the handler that reads it.
            if (InvokeRequired)
            {
                Invoke(new Action(UpdateRadioButtonCheckedState));
            }
            else
            {
                updateRadioButtonByCode = true;
                string valueAsString = valueAttribute.AsString();

                // Anything other than CheckedValue unchecks the box. With CheckedValue "On", an
                // attribute string of "Off", "" or "Auto" all give false.
                bool check = valueAsString == checkedValue;
                ChangeCheckedState(check);

                updateRadioButtonByCode = false;
            }
        }

        /// <summary>
        /// Handles user toggles, and also programmatic ones made without a bound attribute. Changes
        /// made by UpdateRadioButtonCheckedState are skipped through the flag.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!updateRadioButtonByCode)
            {
                bool newChecked = checkBox.Checked;
                string code = newChecked ? checkedValue : uncheckedValue;

                if (valueAttribute != null)
                {
                    if (valueAttribute.ChangeFromString(this, code))
                    {
                        OnCheckedChanged(newChecked, code);
                    }
                    else
                    {
                        // The attribute rejected the write, so the box is set back from the
                        // attribute's current value and no CheckedChanged is raised.
                        UpdateRadioButtonCheckedState();
                    }
                }
                else
                {
                    // With no attribute bound there is nothing to validate, so the change is
                    // reported directly.
                    OnCheckedChanged(newChecked, code);
                }
            }
        }

        private void longLabelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            ChangeCheckBoxText(attribute.AsDisplayedValue());
        }

        /// <summary>
        /// Fires for any change of the attribute, including those caused by this control's own
        /// writes; re-syncing then leaves the box unchanged.
        /// </summary>
        private void valueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            UpdateRadioButtonCheckedState();
        }
    }
}

/*
 * Shows an enumerated attribute of a parameter as a group of radio buttons, one per displayed
 * value of its EnumType<UInt16>, except the value named by the attribute's unchecked-value
 * property. InitializeFromParameter builds the buttons and lays them out in one column or one row,
 * keyed by enum code both in radioButtons and by control Name. It then syncs the buttons and
 * subscribes to the attribute, the label attribute and the enum's displayed-value changes.
 * Selecting a button writes its code and raises CodeSelected only if the attribute accepts it.
 * Attribute changes re-check buttons under a flag that stops them being written back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Servo4GraphicControls.Base;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations;
using Servo4Debug;
using ParametersManager.Valorizations.Attributes;
using System.Windows.Forms;
using ParametersManager.Valorizations.Parameters;

namespace Servo4GraphicControls.Radio
{
    public partial class EnumChoiceControl : CommandControl
    {
        /// <summary>
        /// Handlers receive the enum code of the newly selected button, after the value attribute
        /// has accepted it.
        /// </summary>
        public delegate void CodeSelectedEvent(string checkedCode);

        /// <summary>
        /// Null when the attribute's data type is not EnumType&lt;UInt16&gt;; in that case no
        /// buttons are built.
        /// </summary>
        EnumType<UInt16> enumType;

        IExtendedAttribute longLabelAttribute;

        /// <summary>
        /// A displayed value read from the value attribute's property named by
        /// UncheckedValuePropertyId, or empty when that property is missing. The matching displayed
        /// value gets no button.
        /// </summary>
        string uncheckedValue;

        /// <summary>
        /// Maps each enum code to its button. The same codes are the buttons' Names, which
        /// UpdateRadioButtonCheckedState and enumType_DisplayedValueChanged use to find them in
        /// radioButtonsLayout.Controls.
        /// </summary>
        Dictionary<string, RadioButton> radioButtons = new Dictionary<string, RadioButton>();

        /// <summary>
        /// Set while buttons are checked from the attribute, so radioButton_CheckedChanged does not
        /// write those changes back.
        /// </summary>
        volatile bool updateRadioButtonByCode = false;

        string labelAttributeId = "LongLabel";
        bool showTitle = true;
        string uncheckedValuePropertyId = "UncheckedValue";
        bool usingColumn = true;
        string valueAttributeId = "Value";

        CodeSelectedEvent onCodeSelectedEvent;

        public EnumChoiceControl()
        {
            InitializeComponent();
        }
        public event CodeSelectedEvent CodeSelected
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                onCodeSelectedEvent += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                onCodeSelectedEvent -= value;
            }
        }

        /// <summary>
        /// If true, will add padding to separate the radio buttons
        /// </summary>
        public bool DistributeRadioButton
        {
            // Read only while buttons are built, so it must be set before InitializeFromParameter.
            get;
            set;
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
                showTitle = value;
                SetVisibleControl(longLabelLabel, showTitle);
            }
        }

        public string UncheckedValuePropertyId
        {
            get { return uncheckedValuePropertyId; }
            set { uncheckedValuePropertyId = value; }
        }

        /// <summary>
        /// True stacks the buttons in one column with a row each; false puts them in one row with a
        /// column each. Read only while buttons are built.
        /// </summary>
        public bool UsingColumn
        {
            get { return usingColumn; }
            set { usingColumn = value; }
        }

        public string ValueAttributeId
        {
            get { return valueAttributeId; }
            set { valueAttributeId = value; }
        }

        public override void Destroy()
        {
            // Unsubscribes only inside this check, because every subscription in
            // InitializeFromParameter is made only when a value attribute was found.
            if (valueAttribute != null)
            {
                if (enumType != null)
                {
                    enumType.DisplayedValueChanged -= enumType_DisplayedValueChanged;
                }
                valueAttribute.ValueChanged -= valueAttribute_ValueChanged;
                valueAttribute = null;

                if (longLabelAttribute != null)
                {
                    longLabelAttribute.ValueChanged -= longLabelAttribute_ValueChanged;
                }
                longLabelAttribute = null;
            }

            // The buttons are removed even when no attribute was bound, so a later
            // InitializeFromParameter starts from an empty layout.
            radioButtons.Clear();
            radioButtonsLayout.Controls.Clear();

            base.Destroy();
        }
        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            // Call this after the Id properties, UsingColumn and DistributeRadioButton are set.
            base.InitializeFromParameter(parameterToDisplay);

            valueAttribute = parameterToDisplay.GetAttribute(valueAttributeId);

            if (valueAttribute != null)
            {
                uncheckedValue = string.Empty;
                IAttribute uncheckedValueAttribute = valueAttribute.GetProperty(uncheckedValuePropertyId);
                if (uncheckedValueAttribute != null)
                {
                    uncheckedValue = uncheckedValueAttribute.AsString();
                }

                enumType = valueAttribute.DataType as EnumType<UInt16>;
                if (enumType != null)
                {
                    // ToList makes a separate list, so removing the unchecked value leaves the
                    // enum untouched. Example: displayed values None, Low and High with
                    // uncheckedValue "None" leave Low and High, so count is 2.
                    List<string> displayedValues = (from d in enumType.GetDisplayedValues() select d).ToList();

                    if (displayedValues.Contains(uncheckedValue))
                    {
                        displayedValues.Remove(uncheckedValue);
                    }

                    // With no remaining values, the designer's row and column styles are kept and
                    // no buttons are added.
                    int count = displayedValues.Count();
                    if (count > 0)
                    {
                        radioButtonsLayout.RowStyles.Clear();
                        radioButtonsLayout.ColumnStyles.Clear();

                        // Every row or column gets the same 100 percent share, so the cells come
                        // out equal; two buttons in a column each take half the height.
                        if (usingColumn)
                        {
                            radioButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                            for (int r = 0; r < count; r++)
                            {
                                radioButtonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                            }
                            radioButtonsLayout.RowCount = count;
                            radioButtonsLayout.ColumnCount = 1;
                        }
                        else
                        {
                            radioButtonsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                            for (int c = 0; c < count; c++)
                            {
                                radioButtonsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                            }
                            radioButtonsLayout.ColumnCount = count;
                            radioButtonsLayout.RowCount = 1;
                        }
                    }


                    radioButtons.Clear();
                    int index = 0;
                    foreach (string displayedValue in displayedValues)
                    {
                        // The code, not the displayed text, names the button and keys the
                        // dictionary, because the attribute holds codes and the displayed text can
                        // change later. If two displayed values map to one code, Add throws.
                        string code = enumType.GetCodeFromDisplayedValue(displayedValue);
                        RadioButton radio = new RadioButton()
                        {
                            Name = code,
                            Text = displayedValue,
                            AutoSize = true
                        };
                        radio.CheckedChanged += radioButton_CheckedChanged;
                        if (usingColumn)
                        {
                            radioButtonsLayout.Controls.Add(radio, 0, index);
                        }
                        else
                        {
                            radioButtonsLayout.Controls.Add(radio, index, 0);
                        }
                        radioButtons.Add(code, radio);
                        // A left margin of 3 when DistributeRadioButton is set, otherwise none.
                        radio.Margin = DistributeRadioButton ? new System.Windows.Forms.Padding(3, 0, 0, 0) : new System.Windows.Forms.Padding(0, 0, 0, 0);
                        radio.Dock = DockStyle.Fill;
                        index++;
                    }

                    // Keeps button texts in step with the enum's displayed values after the
                    // buttons are built.
                    enumType.DisplayedValueChanged += enumType_DisplayedValueChanged;
                }

                // Runs even without an enum type; with no buttons it changes nothing.
                UpdateRadioButtonCheckedState();

                valueAttribute.ValueChanged += valueAttribute_ValueChanged;

                // The label comes from the value attribute's parent parameter. Without a label
                // attribute, the label shows empty text.
                IParameter parameter = ((IParameter)valueAttribute.Parent);
                longLabelAttribute = parameter.GetAttribute(labelAttributeId);
                string labelText = string.Empty;
                if (longLabelAttribute != null)
                {
                    longLabelAttribute.ValueChanged += longLabelAttribute_ValueChanged;
                    labelText = longLabelAttribute.AsDisplayedValue();
                }
                ChangeText(longLabelLabel, labelText);
            }
        }

        private void OnCodeSelected(string checkedCode)
        {
            if (onCodeSelectedEvent != null)
            {
                onCodeSelectedEvent(checkedCode);
            }
        }

        /// <summary>
        /// Needed when modifying checked state from code, not from user
        /// </summary>
        private void UpdateRadioButtonCheckedState()
        {
            // The flag stops the CheckedChanged events raised by the assignments below from being
            // written back to the attribute.
            updateRadioButtonByCode = true;

            string attributeCode = valueAttribute.AsString();
            // The lookup is by control Name, which is the code. Checking one button also clears
            // its siblings in the same container through radio-button auto-check.
            if (radioButtonsLayout.Controls.ContainsKey(attributeCode))
            {
                RadioButton radio = radioButtonsLayout.Controls[attributeCode] as RadioButton;
                if (radio != null)
                {
                    radio.Checked = true;
                }
            }
            else
            {
                // A code with no button, such as the excluded unchecked value, leaves no button
                // selected.
                foreach (RadioButton radio in radioButtons.Values)
                {
                    radio.Checked = false;
                }
            }

            updateRadioButtonByCode = false;
        }

        /// <summary>
        /// code must be the Name of a built button; that button's text becomes the new displayed
        /// value.
        /// </summary>
        private void enumType_DisplayedValueChanged(string code)
        {
            ChangeText(radioButtonsLayout.Controls[code], enumType.GetDisplayedValue(code));
        }

        private void longLabelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            ChangeText(longLabelLabel, attribute.AsDisplayedValue());
        }

        /// <summary>
        /// Both the button that loses the check and the one that gains it raise this event. The
        /// loop writes the code of whichever button is checked when it runs, and writes nothing if
        /// none is.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (!updateRadioButtonByCode)
            {
                foreach (RadioButton radio in radioButtons.Values)
                {
                    if (radio.Checked)
                    {
                        string code = radio.Name;
                        if (valueAttribute.ChangeFromString(this, code))
                        {
                            OnCodeSelected(code);
                        }
                        else
                        {
                            // The attribute rejected the code, so the buttons are reset to match
                            // its current value and no CodeSelected is raised.
                            UpdateRadioButtonCheckedState();
                        }
                        break;
                    }
                }
            }
        }

        private void valueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            UpdateRadioButtonCheckedState();
        }

    }
}

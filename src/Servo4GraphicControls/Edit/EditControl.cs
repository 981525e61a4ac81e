/*
 * Edits one parameter attribute as text beside a long label, with an optional unit. The text box
 * shows either display text with the unit or plain edit text, and unitDisplayed records which.
 * Entering, clicking or typing switches to edit text. Return or leaving writes the text back
 * through ParametersUtils.WriteEditModeValue, and Escape restores the display text. previousValue
 * holds the last text the control set, so a write raises OnValueChanged only when the user changed
 * it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using System.Windows.Forms;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using Servo4utils;
using Servo4Debug;
using Servo4GraphicControls.Base;

namespace Servo4GraphicControls.Edit
{
    public class EditControl : CommandControl
    {
        private IContainer components = null;
        public TableLayoutPanel controlsLayout;
        protected Label longLabelLabel;
        protected TextBox valueTextBox;

        private IAttribute enabledProperty = null;

        private IExtendedAttribute longLabelAttribute = null;

        /// <summary>
        /// Separate from the read-only property: this blocks keystrokes and write-back while
        /// leaving the control enabled.
        /// </summary>
        private bool readOnly = false;
        private string unitAttributeId = "UnitLabel";
        private IExtendedAttribute unitLabelAttribute = null;

        /// <summary>
        /// True while the box shows display text with the unit, false while it shows edit text.
        /// </summary>
        private bool unitDisplayed = false;

        private bool usingColumn;
        private string valueAttributeId = "Value";

        private string labelAttributeId = "LongLabel";
        private string enabledPropertyId = "ReadOnly";
        /// <summary>
        /// Last text the control itself put in the box; Return and Leave compare against it to
        /// decide whether OnValueChanged fires.
        /// </summary>
        private string previousValue = String.Empty;

        public EditControl()
        {
            InitializeComponent();
        }

        public string LabelAttributeId
        {
            get { return labelAttributeId; }
            set { labelAttributeId = value; }
        }

        public string EnabledPropertyId
        {
            get { return enabledPropertyId; }
            set { enabledPropertyId = value; }
        }

        public Label LongLabelLabel
        {
            get { return longLabelLabel; }
        }

        public string PreviousValue
        {
            get { return previousValue; }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set { readOnly = value; }
        }

        public IExtendedAttribute UnitAttribute
        {
            get { return unitLabelAttribute; }
        }

        public string UnitAttributeId
        {
            get { return unitAttributeId; }
            set { unitAttributeId = value; }
        }

        public bool UnitDisplayed
        {
            get { return unitDisplayed; }
        }

        /// <summary>
        /// Switches between the label beside the value (two columns, one row) and the label above
        /// it (one column, two rows). It acts only on a real transition. Rows are added before the
        /// text box moves to row 1, and on the way back the text box returns to row 0 before
        /// RowCount drops.
        /// </summary>
        public bool UsingColumn
        {
            get { return usingColumn; }
            set
            {
                if ((value == true) && (usingColumn == false))
                {
                    controlsLayout.RowCount = 2;
                    controlsLayout.SetRow(valueTextBox, 1);
                    controlsLayout.SetColumn(valueTextBox, 0);

                    controlsLayout.ColumnCount = 1;
                    controlsLayout.ColumnStyles.Clear();
                    controlsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                }
                else if ((value == false) && (usingColumn == true))
                {
                    controlsLayout.ColumnStyles.Clear();
                    controlsLayout.ColumnStyles.Add(new ColumnStyle());
                    controlsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

                    controlsLayout.ColumnCount = 2;
                    controlsLayout.SetColumn(valueTextBox, 1);
                    controlsLayout.SetRow(valueTextBox, 0);
                    controlsLayout.RowCount = 1;
                }
                usingColumn = value;
            }
        }

        public string ValueAttributeId
        {
            get { return valueAttributeId; }
            set { valueAttributeId = value; }
        }

        public TextBox ValueTextBox
        {
            get { return valueTextBox; }
        }

        /// <summary>
        /// Undoes the subscriptions made in InitializeFromParameter, then clears the references
        /// before base.Destroy.
        /// </summary>
        public override void Destroy()
        {
            if (valueAttribute != null)
            {
                valueAttribute.ValueChanged -= new IAttributeValueChangedHandler(valueAttribute_ValueChanged);
                longLabelAttribute.ValueChanged -= new IAttributeValueChangedHandler(longLabelAttribute_ValueChanged);
                if (unitLabelAttribute != null)
                {
                    unitLabelAttribute.ValueChanged -= new IAttributeValueChangedHandler(unitLabelAttribute_ValueChanged);
                }

                if (enabledProperty != null)
                {
                    enabledProperty.ValueChanged -= new IAttributeValueChangedHandler(enabledProperty_ValueChanged);
                    enabledProperty = null;
                }

                valueAttribute = null;
                longLabelAttribute = null;
                unitLabelAttribute = null;
            }

            base.Destroy();
        }

        /// <summary>
        /// The value attribute's parent must be an IParameter with a label attribute, since the
        /// label is read and subscribed here without a null check. The unit attribute and the
        /// read-only property are optional.
        /// </summary>
        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            base.InitializeFromParameter(parameterToDisplay);

            previousValue = String.Empty;

            valueAttribute = parameterToDisplay.GetAttribute(valueAttributeId);
            if (valueAttribute != null)
            {
                IParameter parent = (IParameter)valueAttribute.Parent;

                enabledProperty = valueAttribute.GetProperty(EnabledPropertyId);
                if (enabledProperty != null)
                {
                    enabledProperty.ValueChanged += new IAttributeValueChangedHandler(enabledProperty_ValueChanged);
                    // A true read-only property disables the control.
                    Enabled = !enabledProperty.AsBoolean();
                }

                longLabelAttribute = parent.GetAttribute(labelAttributeId);
                ChangeText(longLabelLabel, longLabelAttribute.AsDisplayedValue());
                longLabelAttribute.ValueChanged += new IAttributeValueChangedHandler(longLabelAttribute_ValueChanged);

                unitLabelAttribute = parent.GetAttribute(unitAttributeId);
                if (unitLabelAttribute != null)
                {
                    unitLabelAttribute.ValueChanged += new IAttributeValueChangedHandler(unitLabelAttribute_ValueChanged);
                }

                // Shows display text before the value subscription is added, so the first refresh
                // does not depend on a change event.
                UpdateTextBoxDisplayValue();

                valueAttribute.ValueChanged += new IAttributeValueChangedHandler(valueAttribute_ValueChanged);
            }
        }

        private void enabledProperty_ValueChanged(object sender, IAttribute attribute)
        {
            Enabled = !attribute.AsBoolean();
        }


        /// <summary>
        /// Records the text and its mode together, so previousValue and unitDisplayed always
        /// describe what the box shows.
        /// </summary>
        internal void ChangeTextBoxValue(string newValue, bool withUnit)
        {
            previousValue = newValue;
            unitDisplayed = withUnit;
            ChangeText(valueTextBox, newValue);
        }

        private void UpdateTextBoxDisplayValue()
        {
            // Invariant culture keeps number formatting the same on every machine, for example "."
            // as the decimal separator.
            string textBoxValue = ParametersUtils.GetDisplayModeValue(valueAttribute, unitLabelAttribute,
                                                                      System.Globalization.CultureInfo.InvariantCulture);
            ChangeTextBoxValue(textBoxValue, true);
        }

        private void UpdateTextBoxEditValue()
        {
            string textBoxValue = ParametersUtils.GetEditModeValue(valueAttribute, unitLabelAttribute,
                                                                      System.Globalization.CultureInfo.InvariantCulture,
                                                                      ParametersUtils.FormatType.Standard);
            ChangeTextBoxValue(textBoxValue, false);
        }

        private void longLabelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            ChangeText(longLabelLabel, attribute.AsDisplayedValue());
        }

        private void unitLabelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            UpdateTextBoxDisplayValue();
        }

        private void valueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            UpdateTextBoxDisplayValue();
        }

        /// <summary>
        /// Gaining focus swaps to edit text and selects it all, so typing replaces the whole value.
        /// </summary>
        private void valueTextBox_Enter(object sender, EventArgs e)
        {
            UpdateTextBoxEditValue();
            valueTextBox.SelectAll();
        }

        private void valueTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // In read-only mode every key, Tab included, is swallowed.
            if (readOnly)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }

            if (e.KeyCode == Keys.Return)
            {
                // Only edit text is written. A successful write raises OnValueChanged only if the
                // text differs from what the control last set. Return while display text is shown
                // does nothing here.
                if (!unitDisplayed)
                {
                    string newValue = valueTextBox.Text;
                    bool valueChanged = (previousValue != newValue);
                    bool wellDone = ParametersUtils.WriteEditModeValue(this,
                                                                       valueAttribute, unitLabelAttribute,
                                                                       newValue,
                                                                       System.Globalization.CultureInfo.InvariantCulture,
                                                                       ParametersUtils.FormatType.Standard);
                    if (wellDone)
                    {
                        if (valueChanged)
                        {
                            OnValueChanged();
                        }
                    }
                    e.Handled = false;

                    return;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Discards the typed text and restores the attribute's current display text.
                UpdateTextBoxDisplayValue();
                e.Handled = true;

                return;
            }
            else if (e.KeyCode == Keys.Tab)
            {
                e.Handled = false;
                return;
            }
            else
            {
                // The first ordinary key in display mode swaps to edit text but keeps the caret
                // index, so the key lands in editable text rather than after the unit.
                if (unitDisplayed)
                {
                    int selectionStart = valueTextBox.SelectionStart;
                    UpdateTextBoxEditValue();
                    valueTextBox.SelectionStart = selectionStart;
                }

                e.Handled = false;
            }
        }

        private void valueTextBox_Leave(object sender, EventArgs e)
        {
            // Ne rien faire si le widget est grisé
            if (readOnly)
                return;

            // Leaving writes edit text back. After a successful changed write, it returns without
            // refreshing. Otherwise, including a failed write, the box is reset to the attribute's
            // current display text.
            if (!unitDisplayed)
            {
                string newValue = valueTextBox.Text;
                bool valueChanged = (previousValue != newValue);
                bool wellDone = ParametersUtils.WriteEditModeValue(this,
                                                                   valueAttribute, unitLabelAttribute,
                                                                   newValue,
                                                                   System.Globalization.CultureInfo.InvariantCulture,
                                                                   ParametersUtils.FormatType.Standard);
                if (wellDone)
                {
                    if (valueChanged)
                    {
                        OnValueChanged();
                        return;
                    }
                }
                UpdateTextBoxDisplayValue();
            }
            else
            {
                UpdateTextBoxDisplayValue();
            }
        }

        /// <summary>
        /// Clicking while display text is shown swaps to edit text and selects it all; in edit mode
        /// the click behaves normally.
        /// </summary>
        private void valueTextBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (unitDisplayed)
            {
                UpdateTextBoxEditValue();
                valueTextBox.SelectAll();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Label in column 0 sizes to its text and the text box fills column 1; UsingColumn
        /// rearranges these cells later.
        /// </summary>
        private void InitializeComponent()
        {
            this.controlsLayout = new TableLayoutPanel();
            this.longLabelLabel = new Label();
            this.valueTextBox = new TextBox();
            this.controlsLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // controlsLayout
            // 
            this.controlsLayout.ColumnCount = 2;
            this.controlsLayout.ColumnStyles.Add(new ColumnStyle());
            this.controlsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.controlsLayout.Controls.Add(this.longLabelLabel, 0, 0);
            this.controlsLayout.Controls.Add(this.valueTextBox, 1, 0);
            this.controlsLayout.Dock = DockStyle.Fill;
            this.controlsLayout.Location = new Point(0, 0);
            this.controlsLayout.Name = "controlsLayout";
            this.controlsLayout.RowCount = 1;
            this.controlsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.controlsLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.controlsLayout.Size = new Size(456, 90);
            this.controlsLayout.TabIndex = 0;
            // 
            // longLabelLabel
            // 
            this.longLabelLabel.AutoSize = true;
            this.longLabelLabel.Dock = DockStyle.Fill;
            this.longLabelLabel.Location = new Point(3, 0);
            this.longLabelLabel.Name = "longLabelLabel";
            this.longLabelLabel.Size = new Size(52, 90);
            this.longLabelLabel.TabIndex = 0;
            this.longLabelLabel.Text = "long label";
            this.longLabelLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // valueTextBox
            // 
            this.valueTextBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.valueTextBox.Location = new Point(61, 35);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new Size(392, 20);
            this.valueTextBox.TabIndex = 1;
            this.valueTextBox.KeyDown += new KeyEventHandler(this.valueTextBox_KeyDown);
            this.valueTextBox.Leave += new EventHandler(this.valueTextBox_Leave);
            this.valueTextBox.MouseDown += new MouseEventHandler(this.valueTextBox_MouseDown);
            this.valueTextBox.Enter += new EventHandler(this.valueTextBox_Enter);
            // 
            // EditControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.controlsLayout);
            this.Name = "EditControl";
            this.Size = new Size(456, 90);
            this.controlsLayout.ResumeLayout(false);
            this.controlsLayout.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

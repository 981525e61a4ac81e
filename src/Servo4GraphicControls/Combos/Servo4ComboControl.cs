/*
 * Shows an enumeration attribute of a parameter as a combo box beside a long label, and writes the
 * user's choice back to that attribute. When BaseAttributeForFillingEnumeration names an enum
 * attribute in the same model, each entry is shown with that other enum's label for the same
 * underlying value. Two dictionaries then translate between the shown (base) label and the
 * attribute's own displayed value. InitializeFromParameter looks up the attributes, subscribes to
 * their change events and fills the list, and Destroy removes those subscriptions. Items and
 * SelectedItem hold base labels, so reads pass through GetDisplayedValue and writes through
 * GetBaseDisplayedValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using System.Windows.Forms.Design;
using System.Security.Permissions;
using System.Collections;
using Servo4utils;
using Servo4Debug;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes;
using Servo4GraphicControls.Base;

namespace Servo4GraphicControls.Combos
{
    public class Servo4ComboControl : CommandControl 
    {
        private IExtendedAttribute longLabelAttribute = null;

        /// <summary>
        /// Ids used for the lookups in InitializeFromParameter; changing one afterwards has no
        /// effect until that method runs again.
        /// </summary>
        private string labelAttributeId = "LongLabel";
        private string enabledPropertyId = "ReadOnly";
        private string valueAttributeId = "Value";

        private IAttribute enabledProperty = null;

        /// <summary>
        /// Id passed to IModel.GetChild in UpdateComboBox; null keeps the enum's own labels in the
        /// list.
        /// </summary>
        private string baseEnumForFillingCombo = null;

        /// <summary>
        /// Both maps are created only when a base enum is resolved; while they are null,
        /// GetBaseDisplayedValue and GetDisplayedValue return their input unchanged.
        /// </summary>
        Dictionary<string, string> linkBaseParamToRealParam;
        Dictionary<string, string> linkRealParamToBaseParam;

        private IContainer components = null;
        private TableLayoutPanel tableLayoutPanel1;
        private Label longLabelLabel;
        private ComboBox valueComboBox;

        public Servo4ComboControl()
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

        public string ValueAttributeId
        {
            get { return valueAttributeId; }
            set { valueAttributeId = value; }
        }

        [DisplayName("Base attribute for filling enumeration"),
         DefaultValue(null),
         Description("Permit to use the label from another enumeration parameter.")]
        public string BaseAttributeForFillingEnumeration
        {
            get { return baseEnumForFillingCombo; }
            set { baseEnumForFillingCombo = value; }
        }

        [DisplayName("DropDownStyle"),
         RefreshProperties(RefreshProperties.Repaint),
         Description("Permit to select the style of the combobox (dropdown, ...)")]
        public ComboBoxStyle DropDownStyle
        {
            get { return valueComboBox.DropDownStyle; }
            set { valueComboBox.DropDownStyle = value; }
        }

        [DisplayName("AutoCompleteMode"),
         Description("Auto complete mode")]
        public AutoCompleteMode AutoCompleteMode
        {
            get { return valueComboBox.AutoCompleteMode; }
            set { valueComboBox.AutoCompleteMode = value; }
        }

        /// <summary>
        /// Removes the handlers that InitializeFromParameter and UpdateComboBox added, then drops
        /// the references before base.Destroy. Removing with a new delegate instance works because
        /// delegates compare equal by target and method.
        /// </summary>
        public override void Destroy()
        {
            if (valueAttribute != null)
            {
                valueAttribute.ValueChanged -= new IAttributeValueChangedHandler(valueAttribute_ValueChanged);
                EnumType<UInt16> enumType = valueAttribute.DataType as EnumType<UInt16>;
                if (enumType != null)
                {
                    enumType.DisplayedValueChanged -= new EnumType<UInt16>.OnDisplayedValueChanged(enumType_DisplayedValueChanged);
                }
                valueAttribute = null;
            }

            if (longLabelAttribute != null)
            {
                longLabelAttribute.ValueChanged -= new IAttributeValueChangedHandler(longLabelAttribute_ValueChanged);
                longLabelAttribute = null;
            }

            if (enabledProperty != null)
            {
                enabledProperty.ValueChanged -= new IAttributeValueChangedHandler(enabledProperty_ValueChanged);
                enabledProperty = null;
            }

            base.Destroy();
        }

        /// <summary>
        /// Base initialisation runs first; if the parameter has no attribute with ValueAttributeId,
        /// the label is cleared and nothing is subscribed or listed.
        /// </summary>
        public override void InitializeFromParameter(IParameter parameterToDisplay)
        {
            base.InitializeFromParameter(parameterToDisplay);

            valueAttribute = parameterToDisplay.GetAttribute(valueAttributeId);
            if (valueAttribute != null)
            {
                valueAttribute.ValueChanged += new IAttributeValueChangedHandler(valueAttribute_ValueChanged);

                enabledProperty = valueAttribute.GetProperty(enabledPropertyId);
                if (enabledProperty != null)
                {
                    enabledProperty.ValueChanged += new IAttributeValueChangedHandler(enabledProperty_ValueChanged);
                    // Applies the current read-only state at once instead of waiting for the
                    // property's first change.
                    enabledProperty_ValueChanged(this, enabledProperty);
                }

                // The value attribute's parent must be an IParameter; any other parent type makes
                // this cast throw InvalidCastException.
                IParameter parent = (IParameter)valueAttribute.Parent;
                longLabelAttribute = parent.GetAttribute(labelAttributeId);
                if (longLabelAttribute != null)
                {
                    ChangeText(longLabelLabel, longLabelAttribute.AsDisplayedValue());
                    longLabelAttribute.ValueChanged += new IAttributeValueChangedHandler(longLabelAttribute_ValueChanged);
                }
                else
                {
                    ChangeText(longLabelLabel, string.Empty);
                }

                // Runs after the subscriptions, so the list and the selection reflect the
                // attribute's state as it is now.
                UpdateComboBox();
            }
            else
            {
                ChangeText(longLabelLabel, string.Empty);
            }
        }


        /// <summary>
        /// A read-only property of true disables the whole control, and false enables it.
        /// </summary>
        private void enabledProperty_ValueChanged(object sender, IAttribute attribute)
        {
            Enabled = !attribute.AsBoolean();
        }

        /// <summary>
        /// Rebuilds the item list from scratch and reselects the attribute's current value; a value
        /// attribute that is not an EnumType&lt;UInt16&gt; leaves the list empty.
        /// </summary>
        private void UpdateComboBox()
        {
            valueComboBox.Items.Clear();

            EnumType<UInt16> enumType = valueAttribute.DataType as EnumType<UInt16>;
            if (enumType != null)
            {
                IEnumerable<String> displayedValues = enumType.GetDisplayedValues();
                EnumType<UInt16> baseEnumType = null;
                // The base enum is resolved in three steps: the owning model, the child with that
                // id, and its data type. If any step fails, baseEnumType stays null and the enum's
                // own labels are listed.
                if (BaseAttributeForFillingEnumeration != null)
                {
                    IModel model = RefModel;
                    if (model != null)
                    {
                        IAttribute baseAttribute = model.GetChild(BaseAttributeForFillingEnumeration) as IAttribute;
                        if(baseAttribute!=null)
                        {
                            baseEnumType = baseAttribute.DataType as EnumType<UInt16>;
                            if (baseEnumType != null)
                            {
                                linkBaseParamToRealParam = new Dictionary<string, string>();
                                linkRealParamToBaseParam = new Dictionary<string, string>();
                            }
                        }
                    }
                }

                foreach (string displayedValue in displayedValues)
                {
                    // Each entry goes from its displayed value to its code, to its value object,
                    // and then to the base enum's code for that object. Entries with no code or a
                    // null value are left out of the list.
                    if (baseEnumType != null)
                    {
                        string code = enumType.GetCodeFromDisplayedValue(displayedValue);
                        if (code != null)
                        {
                            IAttribute attribute = enumType.GetValueByCode(code);
                            Object value = attribute.AsObject();

                            if (value != null)
                            {
                                String baseEnumTypeCode = baseEnumType.GetCodeFromPossibleValue(value);
                                string baseDisplayedValue;
                                // With no matching base code, the raw value becomes the label; for
                                // example, value 3 with no base entry is listed as "3" and maps
                                // back to this enum's own label.
                                if (baseEnumTypeCode == null)
                                {
                                    baseEnumTypeCode = value.ToString();
                                    baseDisplayedValue = baseEnumTypeCode;
                                }
                                else
                                {
                                    baseDisplayedValue = baseEnumType.GetDisplayedValue(baseEnumTypeCode);
                                }

                                // Dictionary.Add throws ArgumentException if two entries give the
                                // same base label or the same displayed value.
                                linkBaseParamToRealParam.Add(baseDisplayedValue, displayedValue);
                                linkRealParamToBaseParam.Add(displayedValue, baseDisplayedValue);
                                valueComboBox.Items.Add(baseDisplayedValue);
                            }
                        }
                    }
                    else
                    {
                        valueComboBox.Items.Add(displayedValue);
                    }
                }
                // Removing before adding keeps exactly one subscription, since this method runs
                // again from enumType_DisplayedValueChanged each time the labels change.
                enumType.DisplayedValueChanged -= new EnumType<UInt16>.OnDisplayedValueChanged(enumType_DisplayedValueChanged);
                enumType.DisplayedValueChanged += new EnumType<UInt16>.OnDisplayedValueChanged(enumType_DisplayedValueChanged);
            }
            valueComboBox.SelectedItem = GetBaseDisplayedValue(valueAttribute.AsDisplayedValue());
        }

        /// <summary>
        /// Walks up the Parent chain from the value attribute until it meets an IModel; it returns
        /// null if no ancestor is a model or no value attribute is set.
        /// </summary>
        [Browsable(false)]
        private IModel RefModel
        {
            get
            {
                IModel refModel = null;
                if (ValueAttribute != null)
                {
                    IElement childElement = ValueAttribute.Parent;
                    while (!(childElement is IModel) && (childElement != null))
                    {
                        childElement = childElement.Parent;
                    }
                    refModel = childElement as IModel;
                }

                return refModel;
            }
        }

        [Browsable(false)]
        public string SelectedItemDisplayedValue
        {
            // Translates the shown base label back to the attribute's own displayed value; it is
            // null when nothing is selected.
            get { return GetDisplayedValue((string) valueComboBox.SelectedItem); }
        }

        [Browsable(false)]
        public string SelectedItemBaseDisplayedValue
        {
            get { return (string)valueComboBox.SelectedItem; }
            // The setter takes the attribute's own displayed value and selects the matching base
            // label.
            set { valueComboBox.SelectedItem = GetBaseDisplayedValue(value);}
        }

        /// <summary>
        /// Maps an attribute displayed value to the label shown in the list; unknown values, null,
        /// and the case with no maps all come back unchanged.
        /// </summary>
        public string GetBaseDisplayedValue(string displayedValue)
        {
            String baseDisplayedValue = null;
            if (linkRealParamToBaseParam != null && displayedValue != null)
            {
                if (linkRealParamToBaseParam.TryGetValue(displayedValue, out baseDisplayedValue))
                {
                    return baseDisplayedValue;
                }
            }
            return displayedValue;
        }

        /// <summary>
        /// Reverse of GetBaseDisplayedValue, with the same fallback of returning the input.
        /// </summary>
        public string GetDisplayedValue(string baseDisplayedValue)
        {
            String displayedValue = null;
            if (linkBaseParamToRealParam != null && baseDisplayedValue != null)
            {
                if (linkBaseParamToRealParam.TryGetValue(baseDisplayedValue, out displayedValue))
                {
                    return displayedValue;
                }
            }
            return baseDisplayedValue;
        }

        /// <summary>
        /// The changed code is ignored; the whole list is rebuilt so that both maps stay in step
        /// with the new labels.
        /// </summary>
        private void enumType_DisplayedValueChanged(String code)
        {
            UpdateComboBox();
        }

        private void longLabelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            ChangeText(longLabelLabel, attribute.AsDisplayedValue());
        }

        private void valueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Setting SelectedItem programmatically does not raise SelectionChangeCommitted, so
            // this update is not written back to the attribute.
            valueComboBox.SelectedItem = GetBaseDisplayedValue(valueAttribute.AsDisplayedValue());
        }


        /// <summary>
        /// Widens the drop-down so the widest item fits. It starts from the current DropDownWidth,
        /// so the width only grows. For example, width 392 and an item measuring 410 px, with a 17
        /// px scroll bar, give 427.
        /// </summary>
        private void valueComboBox_DropDown(object sender, EventArgs e)
        {
            int width = valueComboBox.DropDownWidth;

            Graphics g = valueComboBox.CreateGraphics();
            Font font = valueComboBox.Font;

            // A vertical scroll bar appears only when there are more items than MaxDropDownItems,
            // so only then is its width added.
            int vertScrollBarWidth = (valueComboBox.Items.Count > valueComboBox.MaxDropDownItems) ? 
                                     SystemInformation.VerticalScrollBarWidth : 0;

            foreach (String itemText in valueComboBox.Items)
            {
                int newWidth = (int) g.MeasureString(itemText, font).Width + vertScrollBarWidth;
                if (width < newWidth)
                {
                    width = newWidth;
                }
            }

            valueComboBox.DropDownWidth = width;
        }

        /// <summary>
        /// Raised only by user action. The chosen base label is turned back into the attribute's
        /// own displayed value before writing, and OnValueChanged runs even when nothing is
        /// selected.
        /// </summary>
        private void valueComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (valueComboBox.SelectedItem != null)
            {
                ValueAttribute.ChangeFromDisplayedString(this, GetDisplayedValue((string)valueComboBox.SelectedItem));
            }
            OnValueChanged();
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
        /// Label in column 0 takes its natural width and the combo in column 1 fills the rest; the
        /// two event hookups here are the control's only link to user input.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.longLabelLabel = new Label();
            this.valueComboBox = new ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Controls.Add(this.longLabelLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.valueComboBox, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new Size(456, 90);
            this.tableLayoutPanel1.TabIndex = 0;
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
            // valueComboBox
            // 
            this.valueComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.valueComboBox.FormattingEnabled = true;
            this.valueComboBox.Location = new Point(61, 34);
            this.valueComboBox.Name = "valueComboBox";
            this.valueComboBox.Size = new Size(392, 21);
            this.valueComboBox.TabIndex = 3;
            this.valueComboBox.SelectionChangeCommitted += new EventHandler(this.valueComboBox_SelectionChangeCommitted);
            this.valueComboBox.DropDown += new EventHandler(this.valueComboBox_DropDown);
            // 
            // Servo4ComboControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ComboControl";
            this.Size = new Size(456, 90);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}

/*
 * Shows an enumerated parameter attribute as a drop-down list and writes the user's choice back to
 * it. The constructor calls SetVisibleControl with false, and InitializeFromParameter calls it
 * with true; that method also looks up the attribute named by AttributeId, subscribes to its
 * ValueChanged and fills the list from the enum's displayed values. Attribute changes move the
 * selection, and enum label changes rebuild the list. A committed user selection is passed to
 * ChangeFromDisplayedString, and the result is reported through OnValueChanged. Destroy removes
 * both subscriptions.
 */
using System.ComponentModel;
using System.Windows.Forms;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;

using Servo4GraphicControls.Base;

namespace Servo4GraphicControls.Combos
{
    public partial class ComboControl : BaseControl, IControlProperties, ISendToDrive {

        #region attributes
        private string attributeId = "Value";
        private string parameterFullPath = string.Empty;
        /// <summary>
        /// Holds an unsubscribe action for the enum type most recently hooked in
        /// GetDisplayedValues; Destroy runs it and clears it.
        /// </summary>
        private System.Action detachEnumType;
        #endregion
        #region constructors
        public ComboControl() {
            this.InitializeComponent();
            SetVisibleControl(this, false);
        }
        #endregion
        #region properties
        [Browsable(true)]
        [Description("Servo4 Parameter AttributeId")]
        [Category("Servo4 Property")]
        public string AttributeId {
            get { return attributeId; }
            set { attributeId = value; }
        }

        public System.Drawing.Color ComboBackColor {
            get { return this.valueComboBox.BackColor; }
            set { this.valueComboBox.BackColor = value; }
        }

        [RefreshProperties(RefreshProperties.Repaint)]
        public ComboBoxStyle DropDownStyle {
            get { return this.valueComboBox.DropDownStyle; }
            set { this.valueComboBox.DropDownStyle = value; }
        }

        public bool FormattingEnabled {
            get { return this.valueComboBox.FormattingEnabled; }
            set { this.valueComboBox.FormattingEnabled = value; }
        }

        [Description("Servo4 Parameter ParameterFullPath")]
        [Browsable(true)]
        [Category("Servo4 Property")]
        public string ParameterFullPath {
            get { return parameterFullPath; }
            set { parameterFullPath = value; }
        }

        [Description("if set to true, the control ValueChanged event must be handled in order to send the value to the drive.")]
        [Browsable(true)]
        [Category("Servo4 Property")]
        public bool SendValueToDevice { get; set; }
        #endregion 

        #region override methods
        public override void Destroy() {
            if (null != valueAttribute) {
                valueAttribute.ValueChanged -= this.valueAttribute_ValueChanged;
                valueAttribute = null;
            }
            if (null != detachEnumType) {
                detachEnumType();
                detachEnumType = null;
            }
            base.Destroy();
        }

        /// <summary>
        /// A null parameter still reaches the base call but leaves visibility and the current
        /// attribute unchanged. If GetAttribute returns null, the list is left untouched and
        /// nothing is subscribed.
        /// </summary>
        public override void InitializeFromParameter(ParametersManager.Valorizations.Parameters.IParameter parameterToDisplay) {
            if (parameterToDisplay != null) 
            { SetVisibleControl(this,true); }

            base.InitializeFromParameter(parameterToDisplay);

            if (parameterToDisplay != null)
            {
                this.valueAttribute = parameterToDisplay.GetAttribute(AttributeId);
            }

            if (this.valueAttribute != null) {
                this.valueAttribute.ValueChanged += this.valueAttribute_ValueChanged;
                this.UpdateComboBox();
            }            
        }
        #endregion


        /// <summary>
        /// Dispatches on the enum's internal type id to the matching generic overload. Non-enum
        /// data types, and ids other than the four listed, give null, which UpdateComboBox treats
        /// as an empty list.
        /// </summary>
        private System.Collections.Generic.IEnumerable<string> GetDisplayedValues(IDataType dataType)
        {
            var enumType = dataType as AbstractEnumType;
            if (enumType != null)
            {
                switch (enumType.GetInternalType().Id)
                {
                    case "UInt16":
                        return GetDisplayedValues(enumType as EnumType<ushort>);
                    case "UInt32":
                        return GetDisplayedValues(enumType as EnumType<uint>);
                    case "Int16":
                        return GetDisplayedValues(enumType as EnumType<short>);
                    case "Int32":
                        return GetDisplayedValues(enumType as EnumType<int>);
                }
            }
            else
                return null;
            return null;
        }

        private System.Collections.Generic.IEnumerable<string> GetDisplayedValues<BaseType>(EnumType<BaseType> enumType )
        {
            if (enumType != null)
            {
                // Removing the handler before adding it keeps a single subscription when
                // UpdateComboBox runs again for the same enum, as it does on every
                // DisplayedValueChanged.
                enumType.DisplayedValueChanged -= enumType_DisplayedValueChanged;
                enumType.DisplayedValueChanged += enumType_DisplayedValueChanged;
                // Overwrites any earlier action, so only the latest enum type is detached at
                // Destroy.
                detachEnumType = () => enumType.DisplayedValueChanged -= enumType_DisplayedValueChanged;
                return enumType.GetDisplayedValues();
            }

            return null;
        }

        /// <summary>
        /// Rebuilds the items from scratch and then selects the attribute's current displayed
        /// value; valueAttribute must already be set.
        /// </summary>
        private void UpdateComboBox() {
            this.valueComboBox.Items.Clear();
            var displayedValues = this.GetDisplayedValues(valueAttribute.DataType);
            if (displayedValues != null) {
                foreach (string displayedValue in displayedValues) {
                    this.valueComboBox.Items.Add(displayedValue);
                }
            }
            this.valueComboBox.SelectedItem = valueAttribute.AsDisplayedValue();

        }



        private void enumType_DisplayedValueChanged(string code)
        {
            this.UpdateComboBox();
        }

        private void valueAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Setting SelectedItem in code does not raise SelectionChangeCommitted, so updating
            // the selection here does not write the value back to the attribute.
            this.valueComboBox.SelectedItem = this.valueAttribute.AsDisplayedValue();
        }

        // This event handler is invoked when the pop-up window appears.
        private void valueComboBox_DropDown(object sender, System.EventArgs e)
        {
            // Widens the drop-down to fit the longest item and never narrows it. With
            // DropDownWidth 134, items measuring 90.4 and 150.7, more items than MaxDropDownItems
            // and a 17-pixel scroll bar, the computed widths are 107 and 167, and 167 is kept.
            int width = valueComboBox.DropDownWidth;
            System.Drawing.Graphics g = valueComboBox.CreateGraphics();
            System.Drawing.Font font = valueComboBox.Font;
            int vertScrollBarWidth =
                (valueComboBox.Items.Count > valueComboBox.MaxDropDownItems) ?
                SystemInformation.VerticalScrollBarWidth : 0;

            int newWidth;
            foreach (string s in valueComboBox.Items) {
                newWidth = (int)g.MeasureString(s, font).Width
                    + vertScrollBarWidth;
                if (width < newWidth) {
                    width = newWidth;
                }
            }
            valueComboBox.DropDownWidth = width;
        }

        private void valueComboBox_SelectionChangeCommitted(object sender, System.EventArgs e)
        {
            bool returnValue = false;
            // With no selection, false is reported to OnValueChanged and the attribute is not
            // touched; otherwise the result of ChangeFromDisplayedString is passed on.
            if (valueComboBox.SelectedItem != null)
            {
                returnValue = this.ValueAttribute.ChangeFromDisplayedString(this, (string)(this.valueComboBox.SelectedItem));
            }
            OnValueChanged(this, returnValue);
        }
    }
}

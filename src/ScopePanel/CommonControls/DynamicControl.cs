using System;
using System.Windows.Forms;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The editor of a parameter's edited attribute: a list of its possible values when it has
    /// some, a text box otherwise. Values are converted between raw, edit and display forms by
    /// the parameter manager service.
    /// </summary>
    public class DynamicControl
    {
        private readonly IAttribute editAttribute;
        private readonly ScopeParameterManagerService parameterManagerService;
        private readonly Control childControl;

        public event EventHandler ValueChanged = delegate { };

        public DynamicControl(IParameter parameter, DeviceScopeAttributeMapping scopeAttributeMapping, EditionWidgetDictionary editionWidgetSettings, ScopeParameterManagerService parameterManagerService)
        {
            this.parameterManagerService = parameterManagerService;
            editAttribute = parameter.GetAttribute(scopeAttributeMapping.EditParamAttribName);

            object[] possibleValues = parameterManagerService.GetPossibleValuesOfEditionAttribute(editAttribute);
            if (possibleValues.Length > 0)
            {
                System.Windows.Forms.ComboBox comboBox = new System.Windows.Forms.ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
                comboBox.Items.AddRange(possibleValues);
                comboBox.SelectionChangeCommitted += delegate { ValueChanged(this, EventArgs.Empty); };
                childControl = comboBox;
            }
            else
            {
                TextBox textBox = new TextBox();
                textBox.Validated += delegate { ValueChanged(this, EventArgs.Empty); };
                childControl = textBox;
            }
            childControl.Dock = DockStyle.Fill;
            EditValue = parameterManagerService.GetEditModeValueOfEditionAttribute(editAttribute);
        }

        public Control ChildControl
        {
            get { return childControl; }
        }

        /// <summary>
        /// The value as the user edits it.
        /// </summary>
        public string EditValue
        {
            get { return childControl.Text; }
            set
            {
                System.Windows.Forms.ComboBox comboBox = childControl as System.Windows.Forms.ComboBox;
                if (comboBox != null)
                {
                    comboBox.SelectedItem = value;
                }
                else
                {
                    childControl.Text = value;
                }
            }
        }

        /// <summary>
        /// The value as the device holds it.
        /// </summary>
        public string RawValue
        {
            get { return parameterManagerService.GetRawValueFromEditModeValue(editAttribute, EditValue); }
            set { EditValue = parameterManagerService.GetEditModeValueFromRawValue(editAttribute, EditValue, value); }
        }

        /// <summary>
        /// The value as it is displayed.
        /// </summary>
        public string DisplayValue
        {
            get { return parameterManagerService.GetDisplayModeValueFromRawValue(editAttribute, EditValue, RawValue); }
        }
    }
}

/*
 * One row of a settings form: a label showing the description and an edit control whose kind
 * (check box, text box, combo box or label) is chosen by EditControlType. Setting EditControlType
 * builds a new edit control, so references taken earlier from EditControl no longer match. The
 * typed Edit*Control getters return null unless the current control is of that kind. For combo
 * boxes, Initialize preselects an entry in Concatenation mode, IsValueSelected treats index 0 and
 * -1 as no choice, and UpdateSelectionState enables or disables the editor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using GUILibrary.Controls.WindowsForms;

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{
    [TypeConverter(typeof(ParameterItemPropertyConverter))]
    public class ParameterItem
    {
        /// <summary>
        /// Still at its default when the constructor runs, so the first edit control is the kind
        /// for the enum's zero value.
        /// </summary>
        private EditControlType editControlType;
        private PSLabel labelControl;
        private Control editControl;

        /// <summary>
        /// Description text, mirrored into the label whenever DescriptionName is set.
        /// </summary>
        private string paramterDescription = "";

        public ParameterItem()
        {
            CreateLabelControl();
            CreateEditControl(editControlType);
        }

        private void CreateLabelControl()
        {
            labelControl = new PSLabel();
            labelControl.AutoSize = true;
            labelControl.Dock = DockStyle.Left;
        }

        private void CreateEditControl(EditControlType controlType)
        {
            editControlType = controlType;
            switch (editControlType)
            {
                case EditControlType.CheckBox:
                    editControl = new CheckBox();
                    break;

                case EditControlType.TextBox:
                    editControl = new PSTextBox();
                    break;

                case EditControlType.ComboBox:
                    PSComboBoxAdv psComboBoxAdv = new PSComboBoxAdv();
                    // DropDownList allows only listed entries to be chosen, no typed text.
                    psComboBoxAdv.DropDownStyle = ComboBoxStyle.DropDownList;
                    psComboBoxAdv.DataSource = null;
                    psComboBoxAdv.BackColor = Color.FromArgb(234, 242, 251);
                    editControl = psComboBoxAdv;
                    break;

                case EditControlType.Label:
                    editControl = new PSLabel();
                    break;
            }
            // Applied to whichever control was built; the editor fills the space beside the
            // left-docked label.
            editControl.AutoSize = true;
            editControl.Dock = DockStyle.Fill;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(true), Description("Specify the Type of the Control Box"), Localizable(false)]
        public EditControlType EditControlType
        {
            get { return editControlType; }
            set
            {
                editControlType = value;
                // Builds a fresh edit control; anyone holding the previous one keeps an object no
                // longer returned by EditControl.
                CreateEditControl(editControlType);
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true), Description("Specify the Text on the Edit Control")]
        public string DescriptionName
        {
            get { return paramterDescription; }
            set
            {
                paramterDescription = value;
                // The label exists from construction, so the text is shown at once.
                if (labelControl != null)
                {
                    labelControl.Text = paramterDescription;
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        public PSLabel LabelControl
        {
            get { return labelControl; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Control EditControl
        {
            get { return editControl; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        public CheckBox EditCheckBoxControl
        {
            // The typed getters return null when the edit control is of another kind.
            get { return editControl as CheckBox; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        public PSTextBox EditTextBoxControl
        {
            get { return editControl as PSTextBox; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        public PSComboBoxAdv EditComboBoxControl
        {
            get { PSComboBoxAdv ps = editControl as PSComboBoxAdv; return ps; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Browsable(true)]
        public PSLabel EditLabelControl
        {
            get { return editControl as PSLabel; }
        }

        public void SetTopolgyMode(TopologyEditionMode currentTopologyMode)
        {
            // Same behaviour as Initialize under a second name.
            Initialize(currentTopologyMode);
        }

        public void Initialize(TopologyEditionMode currentTopologyMode)
        {
            // Only combo-box items react; other kinds and other modes keep their state.
            if(editControlType == EditControlType.ComboBox)
            {
                PSComboBoxAdv addComboBox = editControl as PSComboBoxAdv;
                if(currentTopologyMode == TopologyEditionMode.Concatenation)
                {
                    // Index 0 is treated by IsValueSelected as no choice, so index 1 is picked
                    // when present. Example: three items select index 1; one item or none gives
                    // -1, clearing the selection.
                    if (addComboBox.Items.Count > 1)
                        addComboBox.SelectedIndex = 1;
                    else
                        addComboBox.SelectedIndex = -1;
                }
            }
        }

        public bool IsValueSelected()
        {
            bool retVal = false;
            if (editControlType == EditControlType.ComboBox)
            {
                PSComboBoxAdv comboBox = editControl as PSComboBoxAdv;
                // Example: SelectedIndex 2 gives true, 0 or -1 gives false; non-combo items always
                // give false.
                if ((comboBox.SelectedIndex != -1) && (comboBox.SelectedIndex != 0))
                    retVal = true;
            }
            return retVal;
        }

        public void UpdateSelectionState(bool state)
        {
            // Only the editor is enabled or disabled; the label stays as it is.
            this.editControl.Enabled = state;
        }
    }
}

/*
 * ShowModal moves to the frame's window thread, finds the level attribute by its fixed path, and
 * returns without showing anything if the attribute is absent. The constructor fills the combo box
 * from that attribute. After OK, ShowModal writes the combo box's text back through
 * ChangeFromDisplayedString, with the panel as the source of the change. Cancel or empty text
 * writes nothing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;

namespace Servo4.ApplicativeFunctions.SetUserLevel
{
    /// <summary>
    /// Modal dialog of the SetUserLevel function: the user chooses the tool expert level of the
    /// drive (its SEM_States_helper ToolExpertLevel_helper attribute), which sets which parameters
    /// the grids let the user write.
    /// </summary>
    public class SetUserLevelPanel : Form
    {
        private const string _UserLevelAttributePath = "MDL#DeviceParameters|CFG#SEM_States_helper|ATB#ToolExpertLevel_helper";

        private readonly IAttribute userLevelAttribute;
        private readonly ComboBox levelComboBox;

        private SetUserLevelPanel(IAttribute userLevelAttribute)
        {
            this.userLevelAttribute = userLevelAttribute;

            this.levelComboBox = new ComboBox();
            this.levelComboBox.Location = new Point(12, 12);
            this.levelComboBox.Size = new Size(220, 21);
            // An enumerable attribute gets a drop-down list limited to its possible displayed
            // values.
            IEnumerableAttribute enumAttribute = userLevelAttribute as IEnumerableAttribute;
            if (enumAttribute != null)
            {
                this.levelComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
                foreach (string level in enumAttribute.GetPossibleDisplayedValues())
                {
                    this.levelComboBox.Items.Add(level);
                }
                // If the current displayed value is not among the items, nothing is selected and
                // the text stays empty. OK then writes nothing.
                this.levelComboBox.SelectedItem = userLevelAttribute.AsDisplayedValue();
            }
            else
            {
                // Any other attribute gets an editable box, and its text is parsed only when it is
                // written.
                this.levelComboBox.Text = userLevelAttribute.AsDisplayedValue();
            }

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Location = new Point(76, 45);
            // OK only closes the dialog. The write happens in ShowModal after ShowDialog returns.
            okButton.DialogResult = DialogResult.OK;
            Button cancelButton = new Button();
            cancelButton.Text = "Cancel";
            cancelButton.Location = new Point(157, 45);
            cancelButton.DialogResult = DialogResult.Cancel;

            this.Text = "User level";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(244, 80);
            this.AcceptButton = okButton;
            this.CancelButton = cancelButton;
            this.Controls.AddRange(new Control[] { this.levelComboBox, okButton, cancelButton });
        }

        /// <summary>
        /// Shows the dialog and, on OK, writes the chosen level. Nothing is shown when the drive
        /// has no such attribute.
        /// </summary>
        public static void ShowModal(SetUserLevelManager manager)
        {
            // The dialog shows on the thread of the frame's windows.
            if (Servo4utils.GuiHelper.RunOnFrameThread(new System.Action<SetUserLevelManager>(ShowModal), manager))
            {
                // This call stops here when RunOnFrameThread returned true. ShowModal itself was
                // passed along with the manager.
                return;
            }
            // The attribute is looked up each time the dialog is opened.
            IAttribute attribute = manager.DeviceBrick.ParametersManager.GetAttribute(_UserLevelAttributePath);
            if (attribute == null)
            {
                return;
            }
            // ShowDialog does not dispose a modal form, so the using block disposes it, after the
            // chosen text has been read.
            using (SetUserLevelPanel panel = new SetUserLevelPanel(attribute))
            {
                // Empty text, for example when no level is selected, is not written.
                if (panel.ShowDialog() == DialogResult.OK && !string.IsNullOrEmpty(panel.levelComboBox.Text))
                {
                    attribute.ChangeFromDisplayedString(panel, panel.levelComboBox.Text);
                }
            }
        }
    }
}

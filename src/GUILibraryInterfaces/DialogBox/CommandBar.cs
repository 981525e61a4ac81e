/*
 * A bottom-docked bar holding OK, Cancel and Help buttons in a right-to-left flow. The
 * DialogBoxStyle setter relabels and shows or hides the buttons, and the constructor applies it
 * once the buttons exist. Each click raises ButtonClickedEvent with the button's DialogBoxResult
 * value, which is captured when the button is created.
 */
using System.Windows.Forms;

namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>
    /// Button bar at the bottom of a dialog box. The buttons shown follow DialogBoxStyle; a click
    /// raises ButtonClickedEvent with 0 for Cancel/No, 1 for Ok/Yes/Apply and 2 for Help.
    /// </summary>
    public class CommandBar : UserControl
    {
        /// <summary>
        /// The result is the int value of a DialogBoxResult member.
        /// </summary>
        public delegate void CommandBarActionHandler(object sender, int result);

        public event CommandBarActionHandler ButtonClickedEvent;

        public Button buttonOK;
        public Button buttonCancel;
        public Button buttonHelp;
        private readonly FlowLayoutPanel buttonsPanel;
        /// <summary>
        /// Backing field for DialogBoxStyle; the button texts and visibility follow it only because
        /// they are set in the setter.
        /// </summary>
        private DialogBoxStyle dialogBoxStyle;

        public CommandBar()
        {
            buttonsPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            // With RightToLeft flow, the first button added sits furthest right, so Help ends up
            // on the right, then Cancel, with OK leftmost.
            buttonHelp = CreateButton("buttonHelp", "Help", (int)DialogBoxResult.Help);
            buttonCancel = CreateButton("buttonCancel", "Cancel", (int)DialogBoxResult.CancelOrNo);
            buttonOK = CreateButton("buttonOK", "OK", (int)DialogBoxResult.YesOrOK);
            // On a form shown modally, this makes an OK click also close the form with
            // DialogResult.OK. Cancel has no DialogResult, so clicking it leaves the form open.
            buttonOK.DialogResult = DialogResult.OK;
            Controls.Add(buttonsPanel);
            Dock = DockStyle.Bottom;
            Height = 36;
            Name = "CommandBar";
            // Set last because the setter writes to all three buttons, which must already exist.
            DialogBoxStyle = DialogBoxStyle.OkCancelHelp;
        }

        private Button CreateButton(string name, string text, int result)
        {
            Button button = new Button { Name = name, Text = text, Tag = result };
            // Each lambda captures its own result, which is the same value stored in Tag.
            button.Click += (sender, e) => OnButtonClicked(result);
            buttonsPanel.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Predefined buttons of the bar
        /// </summary>
        public DialogBoxStyle DialogBoxStyle
        {
            get { return dialogBoxStyle; }
            set
            {
                dialogBoxStyle = value;
                bool yesNo = value == DialogBoxStyle.YesNo || value == DialogBoxStyle.YesNoHelp;
                // For example, ApplyCancel gives "Apply" and "Cancel", both visible, with Help
                // hidden. YesNoHelp gives "Yes", "No" and a visible Help.
                buttonOK.Text = yesNo ? "Yes" : value == DialogBoxStyle.ApplyCancel ? "Apply" : "OK";
                buttonCancel.Text = yesNo ? "No" : "Cancel";
                // Cancel or No is hidden only for Ok, OkHelp and Scrollable; the OK button is
                // always visible.
                buttonCancel.Visible = value != DialogBoxStyle.Ok && value != DialogBoxStyle.OkHelp && value != DialogBoxStyle.Scrollable;
                buttonHelp.Visible = value == DialogBoxStyle.OkHelp || value == DialogBoxStyle.OkCancelHelp || value == DialogBoxStyle.YesNoHelp;
            }
        }

        protected virtual void OnButtonClicked(int result)
        {
            // With no subscriber, the click raises nothing.
            if (ButtonClickedEvent != null)
                ButtonClickedEvent(this, result);
        }
    }
}

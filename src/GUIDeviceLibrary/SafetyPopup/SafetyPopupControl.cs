/*
 * Builds a safety popup from designer labels for hazard, avoidance, consequence and user action
 * text, plus a coloured title bar and OK and Cancel buttons. InitializeSafetyPopup sets the safety
 * type, title and button type, then recolours the title bar and shows or hides the buttons to
 * match. UpdateLayout stacks the labels and buttons vertically, sizes the control around them and
 * centres the title and buttons. It runs from the constructor, from every statement setter and
 * whenever the avoidance text changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.BaseClassContainer;
using RENLAVO.FM.Architecture;

namespace GUIDeviceLibrary.SafetyPopup {
    public partial class SafetyPopupControl : PanelContainer {
        
        #region Public Attributes

        /// <summary>
        /// Set only through InitializeSafetyPopup; UpdateLayout reads this and ButtonType to choose
        /// how the title and the buttons are centred.
        /// </summary>
        public SafetyParams.eSafetyType SafetyType { get; private set; }
        public string SafetyTitle { get; private set; }

        public SafetyParams.ePopupButtonType ButtonType { get; private set; }

        /// <summary>
        /// Each statement property keeps its text in the matching designer label and re-runs
        /// UpdateLayout, so the stacking, size and centring follow the new text.
        /// </summary>
        public string StatementOfHazard {
            get {
                return labelHazard.Text; 
            }
            set {
                labelHazard.Text = value;
                UpdateLayout(); // force layour update on change
            }
        }

        public string StatementOfAvoidance {
            get {
                return richTextBoxAvoidance.Text;
            }
            set {
                richTextBoxAvoidance.Text = value;
                UpdateLayout(); // force layour update on change
            }
        }

        public string StatementOfConsequence {
            get {
                return richTextBoxConsequence.Text;
            }
            set {
                richTextBoxConsequence.Text = value;
                UpdateLayout(); // force layour update on change
            }
        }

        public string StatementOfUserAction {
            get {
                return labelUserAction.Text;
            }
            set {
                labelUserAction.Text = value;
                // Setting any user action text shows the label again, even if
                // InitializeSafetyPopup hid it for the current button type.
                labelUserAction.Visible = true;
                UpdateLayout(); // force layour update on change
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        public SafetyPopupControl() {
            InitializeComponent();

            // Any change to the avoidance text triggers a relayout, so setting
            // StatementOfAvoidance lays out once from this handler and once from its setter.
            richTextBoxAvoidance.TextChanged += richTextBoxAvoidance_TextChanged;

            // do the layout for the first time
            UpdateLayout();            
        }

        private void richTextBoxAvoidance_TextChanged(object sender, EventArgs e) {
            UpdateLayout();
        }

        /// <summary>
        /// Initialize Safety Popup
        /// </summary>
        /// <param name="safetyCategory"></param>
        /// <param name="buttonType"></param>
        public void InitializeSafetyPopup(SafetyMessages.SafetyCategory safetyCategory, SafetyParams.ePopupButtonType buttonType) {
            // A null category leaves the popup unchanged.
            if (safetyCategory != null) {
                InitializeSafetyPopup(safetyCategory.Type, safetyCategory.Title, buttonType);
            }
        }

        public void UpdateLayout() {

            // Suspending layout batches the position and size changes below into a single layout
            // pass at ResumeLayout.
            SuspendLayout();

            // Consequence, user action and buttons are chained top to bottom, each placed from the
            // previous control's Bottom, so the order matters. The height ends 20 pixels below the
            // buttons.
            richTextBoxConsequence.Top = richTextBoxAvoidance.Bottom + 20;
            labelUserAction.Top = richTextBoxConsequence.Bottom + 20;
            buttonOk.Top = labelUserAction.Bottom + 30;
            buttonCancel.Top = labelUserAction.Bottom + 30;
            Height = buttonCancel.Bottom + 20;
            

            // Width is the rightmost edge of every child except panel1, whether visible or not,
            // plus a 20 pixel margin.
            int right = 0;
            foreach (Control c in Controls) {
                
                if (c != panel1) {
                    right = Math.Max(right, c.Right);
                }
            }
            Width = right + 20;
            
            
            // SAFETY_WARNING_2 centres the title alone. Other types keep the existing gap between
            // the icon and the title and centre them as a pair. Example: Width 400, icon width 40,
            // gap 10 and title width 150 give paddingX (400-40-10-150)/2 = 100, so the icon sits
            // at 100 and the title at 150.
            if (SafetyType == SafetyParams.eSafetyType.SAFETY_WARNING_2) {
                int labelTitleLeft = (Width - labelTitle.Width) / 2;
                labelTitle.Left = labelTitleLeft;
            }
            else {
                int labelTitleLeft = labelTitle.Left - pictureBoxExclam.Right;
                int paddingX = (Width - pictureBoxExclam.Width - labelTitleLeft - labelTitle.Width) / 2;
                pictureBoxExclam.Left = paddingX;
                labelTitle.Left = pictureBoxExclam.Right + labelTitleLeft;
            }

            
            // BUTTON_1 centres Cancel alone and BUTTON_2 places both buttons; any other type
            // centres OK alone.
            if (ButtonType == SafetyParams.ePopupButtonType.SAFETY_POPUP_BUTTON_1) {
                int buttonOkLeft = (Width - buttonCancel.Width) / 2;
                buttonCancel.Left = buttonOkLeft;
            }
            else if (ButtonType == SafetyParams.ePopupButtonType.SAFETY_POPUP_BUTTON_2) {
                // The spare width is split into three equal gaps with integer division. Example:
                // Width 300 and two 80 pixel buttons give 140/3 = 46, so OK sits at 46 and Cancel
                // at 172.
                int paddingX = (Width - buttonOk.Width - buttonCancel.Width) / 3;
                buttonOk.Left = paddingX;
                buttonCancel.Left = buttonOk.Right + paddingX;                
            }
            else {
                int buttonOkLeft = (Width - buttonOk.Width) / 2;
                buttonOk.Left = buttonOkLeft;
            }

            ResumeLayout();
        }


        /// <summary>
        /// Initialize Safety Popup
        /// </summary>
        /// <param name="type"></param>
        /// <param name="title"></param>
        /// <param name="buttonType"></param>
        public void InitializeSafetyPopup(SafetyParams.eSafetyType type, string title, SafetyParams.ePopupButtonType buttonType) {
            SafetyType = type;
            SafetyTitle = title;
            ButtonType = buttonType;            

            labelTitle.Text = title;

            
            // Centring here uses the Width from the last UpdateLayout call. This method does not
            // call UpdateLayout, so these positions hold until a statement changes.
            if (type == SafetyParams.eSafetyType.SAFETY_WARNING_2) {
                int labelTitleLeft = (Width - labelTitle.Width) / 2;
                pictureBoxExclam.Visible = false;
                labelTitle.Left = labelTitleLeft;
            }
            else {
                int labelTitleLeft = labelTitle.Left - pictureBoxExclam.Right;
                int paddingX = (Width - pictureBoxExclam.Width - labelTitleLeft - labelTitle.Width) / 2;
                pictureBoxExclam.Visible = true;
                pictureBoxExclam.Left = paddingX;
                labelTitle.Left = pictureBoxExclam.Right + labelTitleLeft;
            }


            // change colour according to type

            switch (type) {
                // Safety types with no case keep the panel colour, icon and title colour they
                // already had.
                case SafetyParams.eSafetyType.SAFETY_ERROR:
                    panel1.BackColor = Color.Red;
                    pictureBoxExclam.Image = Properties.Resources.ExclamWhite;
                    labelTitle.ForeColor = Color.White;
                    break;

                case SafetyParams.eSafetyType.SAFETY_WARNING:
                    panel1.BackColor = Color.Orange;
                    pictureBoxExclam.Image = Properties.Resources.ExclamBlack;
                    labelTitle.ForeColor = Color.Black;
                    break;

                case SafetyParams.eSafetyType.SAFETY_WARNING_1:
                // Both types share the same fixed panel colour and the black icon.
                case SafetyParams.eSafetyType.SAFETY_WARNING_2:
                    panel1.BackColor = Color.FromArgb(254, 242, 0);
                    pictureBoxExclam.Image = Properties.Resources.ExclamBlack;
                    labelTitle.ForeColor = Color.Black;
                    break;                
            }

            
            // BUTTON_1 hides OK and shows the user action label; BUTTON_2 shows OK and hides the
            // label.
            if (ButtonType == SafetyParams.ePopupButtonType.SAFETY_POPUP_BUTTON_1) {
                int buttonOkLeft = (Width - buttonCancel.Width) / 2;
                buttonCancel.Left = buttonOkLeft;

                buttonOk.Enabled = false;
                buttonOk.Visible = false;

                labelUserAction.Visible = true;

            } else if (ButtonType == SafetyParams.ePopupButtonType.SAFETY_POPUP_BUTTON_2) {
                
                int paddingX = (Width - buttonOk.Width - buttonCancel.Width) / 3;

                buttonOk.Left = paddingX;
                buttonCancel.Left = buttonOk.Right + paddingX;

                buttonOk.Enabled = true;
                buttonOk.Visible = true;

                labelUserAction.Visible = false;

            } else { // SafetyParams.ePopupButtonType.SAFETY_POPUP_BUTTON_3
                // Any other button type shows only OK, centred, and hides both Cancel and the user
                // action label.
                int buttonOkLeft = (Width - buttonOk.Width) / 2;
                buttonOk.Left = buttonOkLeft;

                // put buttonOk again in the middle
                buttonOk.Enabled = true;
                buttonOk.Visible = true;

                buttonCancel.Enabled = false;
                buttonCancel.Visible = false;

                labelUserAction.Visible = false;

            }
        }


        #endregion  
    }  
}

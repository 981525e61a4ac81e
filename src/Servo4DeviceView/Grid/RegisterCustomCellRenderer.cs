/*
 * Renders a grid cell whose value is edited either as typed text or in a RegisterControl shown in
 * a drop-down. Values are read from and written to the ICellConversion found in the cell's Tag,
 * with cached strings used when none is set. The showingDropDownControl flag is set on the button
 * click and cleared after the popup closes. It decides whether OnEndEdit stores the typed text or
 * the drop-down result, and which string OnLostFocus shows.
 */
namespace Servo4DeviceView.Grid {
    using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels;
    using Servo4utils.Register;
    using Syncfusion.Windows.Forms;
    using Syncfusion.Windows.Forms.Grid;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class RegisterCustomCellRenderer : GridDropDownCellRenderer {
        protected ICellConversion cellElement;
        readonly bool testMode;
        RegisterControl registerControl;
        bool showingDropDownControl;
        /// <summary>
        /// Display string shown when no cell element is bound and test mode is on; CloseUp
        /// overwrites it only in test mode.
        /// </summary>
        string currentDisplayedValue = "bit4,reg1(12),bit10,reg10(524)";
        /// <summary>
        /// Edit string used when no cell element is bound, refreshed from the drop-down on every
        /// close.
        /// </summary>
        string currentEditedValue = "BIT#bit1#False|BIT#bit4#True|REG#reg1#12|BIT#bit10#True|REG#reg10#524";

        public RegisterCustomCellRenderer(GridControlBase grid, GridCellModelBase cellModel): base(grid, cellModel) {
            this.DisableTextBox = false;
            DropDownButton = new GridCellComboBoxButton(this);
            registerControl = null;

            // Only a RegisterCustomCellModel supplies the flag; any other model leaves testMode
            // false.
            if (cellModel is RegisterCustomCellModel model) {
                testMode = model.TestMode;
            }

            DoInitializeDropDownContainer();
        }

        // Scrolling claims off the wheel controlling the DropDownContainer.
        public override bool ProcessMouseWheel(MouseEventArgs e) {
            base.ProcessMouseWheel(e);
            // Reports the wheel event as handled whatever the base returned.
            return true;
        }

        public override bool ValidateString(string text) {
            string filteredText = FilterLastUnknownCharacter(text);
            RegisterValue dummyRegisterValue = new RegisterValue();
            // Validity is whether the text parses into a throwaway RegisterValue; nothing is kept
            // from the parse.
            return dummyRegisterValue.InitializeFromString(filteredText);
        }

        protected void DoInitializeDropDownContainer() {
            registerControl = new RegisterControl {
                Dock = DockStyle.Fill,
                BackColor = SystemColors.Info,
                Visible = true,
                Margin = new Padding(0)
            };
            DropDownContainer.BeforePopup += DropDownContainer_BeforePopup;
            DropDownContainer.CloseUp += DropDownContainer_CloseUp;
            DropDownContainer.BeforeCloseUp += DropDownContainer_BeforeCloseUp;
            DropDownContainer.Controls.Add(registerControl);
            // Starting size only; BeforePopup replaces it with the control's minimum size when the
            // stored value parses.
            DropDownContainer.Size = new Size(1000, 400);
        }
        
        protected override void InitializeDropDownContainer() {
            base.InitializeDropDownContainer();
            // Builds a fresh RegisterControl and attaches the popup handlers to the container the
            // base has just set up.
            DoInitializeDropDownContainer();
        }
        
        protected override void OnBeginEdit() {
            currentEditedValue = GetEditionModeValueFromPM();
            // The text box gets the edit-mode string before the base starts editing.
            ControlText = currentEditedValue;
            base.OnBeginEdit();
        }

        protected override void OnButtonClicked(int rowIndex, int colIndex, int button) {
            // Makes OnEndEdit take the drop-down result instead of the typed text; CloseUp clears
            // it after EndEdit.
            showingDropDownControl = true;
            base.OnButtonClicked(rowIndex, colIndex, button);
        }

        protected override void OnEndEdit() {
            string stringToParse = currentEditedValue;
            if (!showingDropDownControl) {
                stringToParse = ControlText;
            }

            if (cellElement != null) {
                cellElement.WriteEditModeValueOfEditionAttribute(stringToParse);
            }

            currentEditedValue = stringToParse;
            base.OnEndEdit();
            // After storing, the cell switches to the display-mode string read back through the
            // cell element or the fallback.
            ControlText = GetDisplayModeValueFromPM();
            CurrentCell.Refresh();
        }

        protected override void OnInitialize(int rowIndex, int colIndex) {
            if (Control != null) {
                // Unhooks before re-hooking so the same Control never carries the handler twice.
                Control.LostFocus -= OnLostFocus;
            }

            base.OnInitialize(rowIndex, colIndex);
            // If the Tag is not an ICellConversion, cellElement keeps whatever it held before.
            if (Grid.Model[rowIndex, colIndex].Tag is ICellConversion conversionElement) {
                cellElement = conversionElement;
            }

            if (Control != null) {
                Control.LostFocus += OnLostFocus;
            }
        }

        /// <summary>
        /// Appending one space and cutting one character returns the input unchanged; a null input
        /// becomes "", since null + " " is " " and Substring(0, 0) is empty.
        /// </summary>
        static string FilterLastUnknownCharacter(string textTofilter) {
            textTofilter += " ";
            textTofilter = textTofilter.Substring(0, textTofilter.Length - 1);

            return textTofilter;
        }

        void DropDownContainer_BeforeCloseUp(object sender, CancelEventArgs e) {
            if (!registerControl.AllControlsAreValidated) {
                registerControl.ProcessOnReturnKeyDown();
                // Cancelling keeps the popup open until every control in the RegisterControl
                // validates.
                e.Cancel = true;
            }
        }
        
        void DropDownContainer_BeforePopup(object sender, CancelEventArgs e) {
            // Editing begins before the control is filled, so the later EndEdit in CloseUp has an
            // edit to end.
            CurrentCell.BeginEdit();
            registerControl.Clear();
            string controlStoredValue = GetEditionModeValueFromPM();
            RegisterValue dummyRegisterValue = new RegisterValue();
            bool validated = dummyRegisterValue.InitializeFromString(controlStoredValue);

            // On a failed parse the control stays cleared and the container keeps its current
            // size.
            if (validated) {
                registerControl.SetContent(dummyRegisterValue);
                DropDownContainer.Height = registerControl.MinimumSize.Height;
                DropDownContainer.Width = registerControl.MinimumSize.Width;
            }
        }

        void DropDownContainer_CloseUp(object sender, PopupClosedEventArgs e) {
            currentEditedValue = registerControl.RegisterValue.AsEditedValue;
            currentEditedValue = FilterLastUnknownCharacter(currentEditedValue);

            if (testMode) {
                currentDisplayedValue = registerControl.RegisterValue.AsDisplayedValue;
                currentDisplayedValue = FilterLastUnknownCharacter(currentDisplayedValue);
            }

            // EndEdit runs while showingDropDownControl is still true, so OnEndEdit stores
            // currentEditedValue rather than ControlText.
            CurrentCell.EndEdit();
            showingDropDownControl = false;
        }

        string GetDisplayModeValueFromPM() {
            // Without a cell element, test mode shows the cached display string; otherwise the
            // cell shows "".
            string value = testMode ? currentDisplayedValue : string.Empty;
            if (cellElement != null) {
                value = cellElement.GetDisplayModeValueOfDisplayAttribute();
            }

            value = FilterLastUnknownCharacter(value);
            return value;
        }

        string GetEditionModeValueFromPM() {
            string value = currentEditedValue;
            if (cellElement != null) {
                value = cellElement.GetEditModeValueOfEditionAttribute();
            }

            value = FilterLastUnknownCharacter(value);
            return value;
        }
        
        // Important because the CancelEventArgs.Cancel = true on DropDownContainer_BeforeCloseUp avoid its own event processing.
        void OnLostFocus(object sender, EventArgs e) {
            // A plain text edit that loses focus is cancelled; while the drop-down is open the
            // edit is left running.
            if (IsEditing && CurrentCell != null && !showingDropDownControl) {
                CurrentCell.CancelEdit();
            }

            // With the drop-down open the text box keeps the edit-mode string; otherwise it
            // reverts to the display string.
            if (showingDropDownControl) {
                ControlText = GetEditionModeValueFromPM();
            } else {
                ControlText = GetDisplayModeValueFromPM();
            }
        }
    }
}

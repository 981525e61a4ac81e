/*
 * Edits FFT settings in a dialog built in code, with a numeric starting point, a drop-down of
 * point counts and a drop-down of display modes above a CommandBar with apply and cancel buttons.
 * SetUserData copies the FftSettings given as the first user datum into the controls. The command
 * bar handler builds the result from the controls and closes the dialog, and Unload unhooks that
 * handler.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;
using ScopeGUI;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The dialog "FftConfiguration": the first point and the number of points of the FFT, and
    /// its linear or logarithmic display. It gets the current FftSettings and gives back
    /// { "OK", the new FftSettings } or { "Cancel" }.
    /// </summary>
    [ToolboxItem(false)]
    public class PSFftConfiguration : PSDialogBoxGeneric
    {
        /// <summary>
        /// The listed point counts are the powers of two from 64 to 4096. SetUserData appends any
        /// other count it is given, so that count can still be shown and selected.
        /// </summary>
        private static readonly object[] NumberOfPointsChoices = { 64, 128, 256, 512, 1024, 2048, 4096 };

        private readonly NumericUpDown numStartingPoint;
        private readonly System.Windows.Forms.ComboBox cmbNumberOfPoints;
        private readonly System.Windows.Forms.ComboBox cmbDisplayMode;
        private readonly CommandBar commandBar;

        public PSFftConfiguration()
        {
            Title = ScopePanel.Properties.Resources.Title_Fft_Configuration_Dialog;
            Size = new System.Drawing.Size(300, 140);

            // Minimum stays at the NumericUpDown default of zero, so the starting point ranges
            // from 0 to int.MaxValue and the cast to int on apply stays in range.
            numStartingPoint = new NumericUpDown { Maximum = int.MaxValue, Dock = DockStyle.Fill };
            cmbNumberOfPoints = new System.Windows.Forms.ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            cmbNumberOfPoints.Items.AddRange(NumberOfPointsChoices);
            cmbDisplayMode = new System.Windows.Forms.ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
            cmbDisplayMode.Items.AddRange(new object[] { FftDisplayMode.Linear, FftDisplayMode.Logarithmic });
            commandBar = new CommandBar { DialogBoxStyle = DialogBoxStyle.ApplyCancel, Dock = DockStyle.Bottom };

            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
            table.Controls.Add(new Label { Text = "Starting point", AutoSize = true }, 0, 0);
            table.Controls.Add(numStartingPoint, 1, 0);
            table.Controls.Add(new Label { Text = "Number of points", AutoSize = true }, 0, 1);
            table.Controls.Add(cmbNumberOfPoints, 1, 1);
            table.Controls.Add(new Label { Text = "Display", AutoSize = true }, 0, 2);
            table.Controls.Add(cmbDisplayMode, 1, 2);
            Controls.Add(table);
            Controls.Add(commandBar);

            commandBar.ButtonClickedEvent += OnButtonClicked;
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            // The settings passed in are wrapped in a new FftSettings rather than used directly.
            // Null is passed instead when no datum is given or the first datum isn't an
            // FftSettings.
            FftSettings settings = new FftSettings(userData != null && userData.Length > 0 ? userData[0] as FftSettings : null);
            numStartingPoint.Value = settings.StartingPoint;
            cmbNumberOfPoints.SelectedItem = settings.NumberOfPoints;
            // Boxed ints compare by value, so 1024 finds the listed 1024. A count not in the list,
            // such as 8192, leaves SelectedItem null, and the count is then appended and selected.
            if (cmbNumberOfPoints.SelectedItem == null)
            {
                cmbNumberOfPoints.Items.Add(settings.NumberOfPoints);
                cmbNumberOfPoints.SelectedItem = settings.NumberOfPoints;
            }
            cmbDisplayMode.SelectedItem = settings.FftDisplayMode;
        }

        public override void Unload()
        {
            commandBar.ButtonClickedEvent -= OnButtonClicked;
            base.Unload();
        }

        private void OnButtonClicked(object sender, int result)
        {
            // Only result code 1 counts as apply; any other code from the command bar gives {
            // "Cancel" }.
            if (result == 1)
            {
                Result[0] = new object[]
                {
                    "OK",
                    new FftSettings((int)numStartingPoint.Value, (int)cmbNumberOfPoints.SelectedItem, (FftDisplayMode)cmbDisplayMode.SelectedItem)
                };
            }
            else
            {
                Result[0] = new object[] { "Cancel" };
            }
            CloseDialogBox();
        }
    }
}

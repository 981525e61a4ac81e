/*
 * Popup that fills a three-column table with labelled rows for the drive, the motor and their
 * bundle, built from the TopologyInfo passed through SetUserData. It also offers the drive's
 * supported versions in a drop-down. The OK path and the Cancel or close path both write Result[0]
 * as a two-element array: the acceptance flag, then a string array holding the chosen version or
 * nothing. A caller can therefore read it the same way whichever button ended the dialog.
 */
using System.Windows.Forms;
using GUILibraryInterfaces.DialogBox;

namespace RENLAVO.Servo4Modbus
{
    /// <summary>
    /// The topology mismatch popup that Servo4Modbus.ShowTopologyMismatchInfo opens with a
    /// TopologyInfo: the connected drive, motor and their bundle, and the supported firmware
    /// versions of the drive to choose from. Result[0] is { accepted, { chosen version } }.
    /// </summary>
    public class VersionSelectPopupPanel : PSDialogBoxStandard
    {
        /// <summary>
        /// Column 0 holds row titles, column 1 row texts and column 2 the version drop-down.
        /// AutoSize lets the table grow as AddRow appends rows.
        /// </summary>
        private readonly TableLayoutPanel table = new TableLayoutPanel { Name = "table", Dock = DockStyle.Fill, ColumnCount = 3, AutoSize = true };
        /// <summary>
        /// The DropDownList style limits the choice to the listed versions, so SelectedItem is
        /// either one of them or null when the list is empty.
        /// </summary>
        private readonly ComboBox versions = new ComboBox { Name = "versions", DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };

        public VersionSelectPopupPanel()
        {
            Name = "VersionSelectPopupPanel";
            Size = new System.Drawing.Size(720, 150);
            DialogBoxStyle = DialogBoxStyle.OkCancel;
            Title = global::Servo4Modbus.Properties.Resources.UpdateTopologyFromPhysical_ShowErrorMessageBox_Title_Text;
            Controls.Add(table);
            // Child index 0 puts the table at the front of the z-order, so with Dock Fill it takes
            // the space the other docked controls leave.
            Controls.SetChildIndex(table, 0);
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            // No user data, or anything other than a TopologyInfo in the first slot, leaves the
            // table as it was.
            TopologyInfo topologyInfo = userData != null && userData.Length > 0 ? userData[0] as TopologyInfo : null;
            if (topologyInfo == null)
            {
                return;
            }
            DriveInfo drive = topologyInfo.DriveTopologyInfo;
            MotorInfo motor = topologyInfo.MotorTopologyInfo;
            // A null supported result counts as supported; only an explicit non-matching result
            // shows the not-supported text.
            bool driveSupported = drive.TopologySupportedResult == null || drive.TopologySupportedResult.Matches;
            table.Controls.Clear();
            AddRow("driveLabel", global::Servo4Modbus.Properties.Resources.DRIVE_TITLE_Text, drive.ProductCode + " " + drive.VersionInDevice + ": "
                + (driveSupported ? global::Servo4Modbus.Properties.Resources.DRIVE_TOPOLOGY_SUPPORTED_IN_DTM_Text : global::Servo4Modbus.Properties.Resources.DRIVE_TOPOLOGY_NOT_SUPPORTED_IN_DTM_Text));
            versions.Items.Clear();
            // With no supported versions the drop-down stays empty and is not placed in the table,
            // and OK then reports an empty version array.
            if (drive.SupportedVersionList != null && drive.SupportedVersionList.Count > 0)
            {
                versions.Items.AddRange(drive.SupportedVersionList.ToArray());
                // BestSupportedIndex is used only when it falls inside the list; otherwise the
                // first version is chosen. As a result, a non-empty list always has a selection,
                // placed in column 2, row 0.
                versions.SelectedIndex = drive.BestSupportedIndex >= 0 && drive.BestSupportedIndex < versions.Items.Count ? drive.BestSupportedIndex : 0;
                table.Controls.Add(versions, 2, 0);
            }
            AddRow("motorLabel", global::Servo4Modbus.Properties.Resources.MOTOR_TITLE_Text, motor.MotorName + ": "
                + (motor.MotorSupportedStatus == ModuleSuportStatus.NotSupported ? global::Servo4Modbus.Properties.Resources.UNKNOWN_MODULE_Text : global::Servo4Modbus.Properties.Resources.SUPPORTED_MODULE_Text));
            AddRow("bundleLabel", global::Servo4Modbus.Properties.Resources.BUNDLE_TITLE_Text,
                topologyInfo.BundleMatch ? global::Servo4Modbus.Properties.Resources.BUNDLE_DRIVE_MOTOR_SUPPORTED_IN_DTM_Text : global::Servo4Modbus.Properties.Resources.BUNDLE_DRIVE_MOTOR_NOT_SUPPORTED_IN_DTM_Text);
        }

        private void AddRow(string name, string title, string text)
        {
            // The row index is the count before the increment, so rows are appended in call order.
            int row = table.RowCount++;
            table.Controls.Add(new Label { Name = name + "Title", Text = title, AutoSize = true }, 0, row);
            table.Controls.Add(new Label { Name = name, Text = text, AutoSize = true }, 1, row);
        }

        protected override bool ValidateDialog()
        {
            // OK always accepts. The second element holds the selected version string, or is empty
            // when nothing is selected.
            Result[0] = new object[] { true, versions.SelectedItem != null ? new string[] { (string)versions.SelectedItem } : new string[0] };
            return true;
        }

        protected override void CancelOrCloseDialog()
        {
            // Cancel or close reports false with an empty version array, keeping the same shape as
            // OK.
            Result[0] = new object[] { false, new string[0] };
        }
    }
}

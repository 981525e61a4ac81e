/*
 * Checks that errors from the drive appear in the messages zone of the command panel, online
 * against the simulated drive. One test has the drive refuse a value written from the Parameters
 * tab; the other changes the drive's safety input. Shown searches every text box inside the
 * panel's MessagesZone for a line, and Logged retries that search until IoStateTests.WaitFor gives
 * up.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using Frame;
using RENLAVO.ParametersList.Panel;
using Servo4.Messages;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Tests
{
    // The drive's errors in the messages zone of the drive's command panel (the device view's
    // Command tab), online against the simulated drive: the system's log error service sends them
    // to the command panel.
    public class DriveErrorsTests
    {
        private static bool Shown(Control panel, string line)
        {
            return CommandZonesTests.Descendants(ScreensTests.Find<MessagesZone>(panel)).OfType<TextBox>().Any(box => box.Text.Contains(line));
        }

        private static bool Logged(Control panel, string line)
        {
            return IoStateTests.WaitFor(() => Shown(panel, line));
        }

        [Fact]
        public void AWriteThatTheDriveRefusesShowsItsErrorInTheMessagesZone()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Control panel = CommandZonesTests.Open(frame);
            // From here on the drive refuses writes to register 512, the number that opens the
            // expected error line.
            frame.Drive.Refused.Add(512);
            // The user types a new acceleration time in the Parameters tab.
            Form window = frame.ControlWindows.Single();
            CommandZonesTests.Select(window, "Parameters");
            ParametersListPanel list = null;
            Assert.True(IoStateTests.WaitFor(() => (list = ScreensTests.Find<ParametersListPanel>(ScreensTests.Find<TabControl>(window).SelectedTab)) != null));
            list.GetTabTreeView("Tab.PARAMETERS").SelectedNode = list.GetTabTreeView("Tab.PARAMETERS").Nodes[0];
            ExtPSGridGrouping grid = ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel);
            // The display index counts non-record elements too; the record wanted is the one whose
            // item id ends with AccelerationTime.
            int row = grid.Table.DisplayElements.ToList().FindIndex(e => Element.IsRecord(e) && ((string)((DataRowView)Element.GetRecord(e).GetData())["ExtPSGridGrouping_ItemId"]).EndsWith("AccelerationTime"));
            GridCurrentCell cell = grid.TableControl.CurrentCell;
            Assert.True(cell.MoveTo(row, 2));
            Assert.True(cell.BeginEdit());
            // The text goes into the cell's editor, and EndEdit commits it, which starts the write
            // the drive refuses.
            cell.Renderer.ControlText = "321";
            cell.EndEdit();
            bool logged = Logged(panel, "[512] E1B02 : Value refused by the drive");
            // The result is kept and the frame released before the assertion can throw.
            frame.Release();
            Assert.True(logged);
        }

        [Fact]
        public void TheSafeTorqueOffInputShowsItsMessage()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Control panel = CommandZonesTests.Open(frame);
            // Checked before the input changes, so a message found later is known to be new.
            bool quiet = !Shown(panel, "Safe torque off");
            // The drive's STO input becomes active: bit 0 of P4-25 at 0.
            frame.Drive[SimulatedDrive.SafetyInputs + 1] = 0;
            bool logged = Logged(panel, "Safe torque off : The safety function's STO input is active: the power stage is disabled");
            frame.Release();
            Assert.True(quiet);
            Assert.True(logged);
        }
    }
}

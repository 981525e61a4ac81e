using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using Frame;
using Servo4DeviceView;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Tests
{
    // The parameters that differ from their factory values (the ModifiedFS flag of their Value): the device view's
    // Parameters tab lists them under "Modified parameters" (Servo4DeviceView's Servo4ModifiedGrid), and the drive's function
    // "Export modified parameters to CSV" writes them into the file that its file dialog names. The parameters list
    // finds the drive's device brick for its control-mode handling.
    public class ModifiedParametersTests
    {
        [Fact]
        public void AValueEditedInTheParametersListShowsInTheModifiedGridAndTheExportedCsvUntilItIsBackAtItsFactoryValue()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            try
            {
                frame.Start(null);
                ServoParameterListPanel list = DeviceTabsTests.OpenTab<ServoParameterListPanel>(frame, "Parameters");
                // The list's control-mode handling finds the drive's device brick.
                Assert.IsType<RENLAVO.SysDev.Architecture.DeviceBrick>(CommandZonesTests.Field(list, "deviceBrick"));
                ExtPSTreeView tree = list.GetTabTreeView("Tab.PARAMETERS");
                Assert.Equal(new[] { "Settings", "Modified parameters" }, tree.Nodes.Cast<Syncfusion.Windows.Forms.Tools.TreeNodeAdv>().Select(node => node.Text));
                tree.SelectedNode = tree.Nodes[0];
                ExtPSGridGrouping grid = ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel);
                int row = grid.Table.DisplayElements.ToList().FindIndex(e => Element.IsRecord(e) && ((string)((DataRowView)Element.GetRecord(e).GetData())["ExtPSGridGrouping_ItemId"]).EndsWith("ID_P1_01"));
                GridCurrentCell cell = grid.TableControl.CurrentCell;
                Assert.True(cell.MoveTo(row, 2));
                Assert.True(cell.BeginEdit());
                cell.Renderer.ControlText = "2";
                cell.EndEdit();

                tree.SelectedNode = tree.Nodes[1];
                ExtPSGridGrouping modified = ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel);
                Assert.True(IoStateTests.WaitFor(() => GridTests.ShownRows(modified).SequenceEqual(new[] { "ID_P1_01" })));
                Assert.Equal(new[] { "Control mode", "2", "0" }, modified.Table.DisplayElements.Where(Element.IsRecord).Select(e => (DataRowView)Element.GetRecord(e).GetData())
                    .Select(r => new[] { r["Name"], r["Value"], r["FactoryValue"] }.Select(v => v.ToString())).Single());

                frame.DialogInput = file;
                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Export modified parameters to CSV")));
                string[] lines = File.ReadAllLines(file);
                Assert.Equal("Mnemo;ShortLabel;DisplayedValue;Value;FactoryValue;mbAddress;DisplayedMinValue;MinValue;DisplayedMaxValue;MaxValue;LongLabel;", lines[0]);
                Assert.Equal(";;;2;0;520;;;;;Control mode;", lines.Skip(1).Single());

                // Back at its factory value, the parameter leaves the modified grid.
                tree.SelectedNode = tree.Nodes[0];
                Assert.True(cell.MoveTo(row, 2));
                Assert.True(cell.BeginEdit());
                cell.Renderer.ControlText = "0";
                cell.EndEdit();
                tree.SelectedNode = tree.Nodes[1];
                Assert.True(IoStateTests.WaitFor(() => !GridTests.ShownRows(modified).Any()));
            }
            finally
            {
                frame.Release();
                File.Delete(file);
            }
        }
    }
}

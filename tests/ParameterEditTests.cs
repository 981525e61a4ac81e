/*
 * Brings the frame online, opens the Parameters tab, finds the acceleration time's row in the grid
 * and edits its cell twice through the grid's current cell. 500 must reach both the attribute and
 * register 513, while 40000 must leave both at 500.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using Frame;
using RENLAVO.ParametersList.Panel;
using Servo4utils;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms.Grid;
using Xunit;

namespace Tests
{
    // The device view's Parameters tab, online against the simulated drive: a value typed into
    // the acceleration time's cell (range 0 to 30000 in the drive's parameters) is range-checked.
    public class ParameterEditTests
    {
        private const string AccelerationTime = "MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value";

        [Fact]
        public void AnEditedValueIsKeptInRangeAndRefusedOutOfIt()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            IKernel kernel = DeviceTabsTests.Online(frame);
            ParametersListPanel list = DeviceTabsTests.OpenTab<ParametersListPanel>(frame, "Parameters");
            // Selecting the first tree node makes CurrentSelectedPanel the panel that holds the
            // grid.
            list.GetTabTreeView("Tab.PARAMETERS").SelectedNode = list.GetTabTreeView("Tab.PARAMETERS").Nodes[0];
            ExtPSGridGrouping grid = ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel);
            // The row is the index, among the displayed elements, of the record whose item id ends
            // with AccelerationTime; if none matches, FindIndex gives -1 and MoveTo fails.
            int row = grid.Table.DisplayElements.ToList().FindIndex(e => Element.IsRecord(e) && ((string)((DataRowView)Element.GetRecord(e).GetData())["ExtPSGridGrouping_ItemId"]).EndsWith("AccelerationTime"));
            ParametersManager.Valorizations.Attributes.IAttribute acceleration = ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(AccelerationTime);
            GridCurrentCell cell = grid.TableControl.CurrentCell;
            Assert.True(cell.MoveTo(row, 2));

            Assert.True(cell.BeginEdit());
            cell.Renderer.ControlText = "500";
            cell.EndEdit();
            bool written = IoStateTests.WaitFor(() => frame.Drive[513] == 500);
            string kept = acceleration.AsString();

            Assert.True(cell.BeginEdit());
            cell.Renderer.ControlText = "40000";
            cell.EndEdit();
            // A refused value gives nothing to wait for, so a fixed pause lets any write happen
            // before the attribute and the register are read.
            System.Threading.Thread.Sleep(500);
            string refused = acceleration.AsString();
            int register = frame.Drive[513];
            frame.Release();

            Assert.Equal("500", kept);
            Assert.True(written);
            Assert.Equal("500", refused);
            Assert.Equal(500, register);
        }
    }
}

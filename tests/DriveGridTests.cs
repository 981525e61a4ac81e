/*
 * Works the device view's Parameters tab through the frame and checks the effects. Online, a
 * register's bits checked in the grid's drop-down editor must reach the Drive parameter and the
 * simulated drive. Offline, the Assistance tab opens the pages of the current control mode, makes
 * the control mode read-only while it shows, and follows a new mode chosen in its combo. Protected
 * event methods of the grid and the combo are called by reflection to act as a user would.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using Frame;
using Servo4DeviceView;
using Servo4utils;
using Syncfusion.Grouping;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Tools;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The device view's Parameters tab (Servo4DeviceView's parameters list and grid): a register's bits edited
    // in the grid's register editor, online against the simulated drive; the Assistance tab's pages
    // by control mode.
    public class DriveGridTests
    {
        private const string Synchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        /// <summary>
        /// The Drive's register parameter whose bits are edited.
        /// </summary>
        private const string DriveOptions = "MDL#DeviceParameters|CFG#Settings|PRM#DriveOptions|ATB#Value";
        /// <summary>
        /// The control mode parameter that the Assistance tab locks.
        /// </summary>
        private const string ControlMode = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P1_01_AB|ATB#Value";

        [Fact]
        public void ARegistersBitsEditedInTheParametersGridReachTheParameterAndTheDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            // The kernel comes from DtmWrapper's private archiLayer field, as in
            // DeviceTabsTests.Online.
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            Assert.True(frame.GoOnline());
            Assert.True(IoStateTests.WaitFor(() => ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager.GetAttribute(Synchronized).AsString() == "YES"));
            string id = DriveFunctionsTests.FunctionId(frame, "Device view");
            Assert.True(frame.OpenFunction(id));
            TabControl tabs = ScreensTests.Find<TabControl>(frame.ControlWindows.Last());
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == "Parameters");
            ServoParameterListPanel list = null;
            Assert.True(IoStateTests.WaitFor(() => (list = ScreensTests.Find<ServoParameterListPanel>(tabs.SelectedTab)) != null));
            ExtPSTreeView tree = list.GetTabTreeView("Tab.PARAMETERS");
            tree.SelectedNode = tree.Nodes[0];
            ExtPSGridGrouping table = ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel);
            // The settings group's grid lists these five rows in this order; the register is the
            // fourth.
            Assert.Equal(new[] { "AccelerationTime", "DecelerationTime", "SpeedLimit", "DriveOptions", "ID_P1_01" }, GridTests.ShownRows(table));

            // The register's cell opens Servo4DeviceView's editor with its bits; Option1 and Option4 checked.
            int row = table.Table.DisplayElements.ToList().FindIndex(e => Element.IsRecord(e) && ((string)((DataRowView)Element.GetRecord(e).GetData())["ExtPSGridGrouping_ItemId"]).EndsWith("DriveOptions"));
            GridCurrentCell cell = table.TableControl.CurrentCell;
            // Column 2 of the register's row has a drop-down renderer, which the next line
            // requires.
            Assert.True(cell.MoveTo(row, 2));
            GridDropDownCellRenderer renderer = Assert.IsAssignableFrom<GridDropDownCellRenderer>(cell.Renderer);
            // OnButtonClicked is protected, so it is called by reflection with the row, column 2
            // and button 0 to open the drop-down.
            typeof(GridCellRendererBase).GetMethod("OnButtonClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(renderer, new object[] { row, 2, 0 });
            CheckBox[] bits = renderer.DropDownContainer.Controls.Find("bitCheckBox", true).Cast<CheckBox>().ToArray();
            Assert.Equal(new[] { "Option0", "Option1", "Option4" }, bits.Select(bit => bit.Text));
            // Boxes 1 and 2 are Option1 and Option4; Option0 is left as it was.
            bits[1].Checked = true;
            bits[2].Checked = true;
            // Closing with Done is what commits the checked bits.
            renderer.DropDownContainer.HidePopup(PopupCloseType.Done);

            ParametersManager.Valorizations.Attributes.IAttribute options = ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(DriveOptions);
            // 18 is binary 10010: two bits set, one for each box checked, and bit 0 clear. The
            // same 18 is expected in the parameter.
            bool written = IoStateTests.WaitFor(() => frame.Drive[901] == 18);
            string value = options.AsString();
            frame.Release();
            Assert.Equal("18", value);
            Assert.True(written);
        }

        [Fact]
        public void TheAssistanceTabOpensThePagesOfTheCurrentControlModeAndLocksTheControlMode()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            ParametersManager.Valorizations.Attributes.IAttribute mode = ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(ControlMode);
            // The project's control mode is Speed (code 2) when the Parameters tab opens.
            mode.ChangeFromDisplayedString(this, "Speed");
            // The mode is set before the tab opens, so the Assistance tab has to start on it.
            ServoParameterListPanel list = DeviceTabsTests.OpenTab<ServoParameterListPanel>(frame, "Parameters");
            ExtPSTreeView wizard = list.GetTabTreeView("Tab.WIZARD");
            // The first wizard node's children are the control modes, in the same order as the
            // combo's choices.
            TreeNodeAdv[] modes = wizard.Nodes[0].Nodes.Cast<TreeNodeAdv>().ToArray();
            list.SelectTab("Tab.WIZARD");
            // This passes only if the selected node is the third mode's first page and that mode
            // is the only one expanded.
            bool speed = IoStateTests.WaitFor(() => wizard.SelectedNode == modes[2].FirstNode) && modes.Select(node => node.Expanded).SequenceEqual(new[] { false, false, true, false });
            // ReadOnly is read while the Assistance tab shows and again after going back to
            // Parameters.
            bool locked = mode.GetProperty("ReadOnly").AsString() == "True";
            list.SelectTab("Tab.PARAMETERS");
            bool unlocked = mode.GetProperty("ReadOnly").AsString() == "False";
            // Back on the Assistance tab, the user chooses Torque (code 3) in the page's combo.
            list.SelectTab("Tab.WIZARD");
            ComboBox combo = ScreensTests.Find<ComboBox>(ScreensTests.Find<Servo4GraphicControls.Combos.ComboControl>(list));
            string[] choices = combo.Items.Cast<string>().ToArray();
            combo.SelectedItem = "Torque";
            // Setting SelectedItem from code does not raise SelectionChangeCommitted, so the
            // protected method is invoked to act as a user's choice.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(combo, new object[] { EventArgs.Empty });
            bool torque = IoStateTests.WaitFor(() => wizard.SelectedNode == modes[3].FirstNode) && modes.Select(node => node.Expanded).SequenceEqual(new[] { false, false, false, true });
            // All results are captured before the release and asserted after it.
            frame.Release();
            Assert.True(speed);
            Assert.True(locked);
            Assert.True(unlocked);
            Assert.Equal(new[] { "Position, pulse train", "Position, internal sequences", "Speed", "Torque" }, choices);
            Assert.True(torque);
        }
    }
}

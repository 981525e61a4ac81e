/*
 * Opens the device view's tabs through the frame window and checks what the Topology, Monitoring,
 * Faults and Parameters panels show, offline or online against the simulated drive on the
 * "modbusserial" bus. OpenTab opens the "Device view" function, selects a tab by its title and
 * polls until a panel of the wanted type is inside it. Online starts the DTM, takes its kernel by
 * reflection and waits for the synchronised data set. Shown reads one column of the records a
 * grouping grid displays. The tests write drive registers, read the panels and release the frame
 * at the end.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels;
using Frame;
using RENLAVO.Fault.Panel;
using RENLAVO.ParametersList.Panel;
using Servo4utils;
using Syncfusion.Grouping;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The device view's tree-view tabs opened from the frame stand-in on the drive's data: the
    // Faults tab (RENLAVO.Fault.Panel's FaultPanel) and the Parameters tab (RENLAVO.ParametersList.Panel's ParametersListPanel, as Servo4DeviceView's
    // ServoParameterListPanel).
    public class DeviceTabsTests
    {
        /// <summary>
        /// Attribute of the System device's extra data that Online polls until it reads "YES".
        /// </summary>
        private const string Synchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        /// <summary>
        /// The Drive's last-fault value, polled after register 259 is written.
        /// </summary>
        private const string LastFault = "MDL#DeviceParameters|CFG#States|PRM#LastFault|ATB#Value";

        internal static T OpenTab<T>(FrameWindow frame, string title) where T : Control
        {
            // The function id is found by its label in the frame's GetFunctions log line, so the
            // frame must have been started first.
            Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Device view")));
            // The view just opened is the newest control window, hence Last.
            TabControl tabs = ScreensTests.Find<TabControl>(frame.ControlWindows.Last());
            // Single throws unless exactly one tab has this title.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == title);
            T panel = null;
            // The panel may not be inside the tab the moment it is selected, so the lookup is
            // retried; the assignment inside the lambda keeps the panel that was found.
            Assert.True(IoStateTests.WaitFor(() => (panel = ScreensTests.Find<T>(tabs.SelectedTab)) != null));
            return panel;
        }

        // Starts the DTM, goes online and waits for the synchronised data set; gives the DTM's kernel.
        internal static IKernel Online(FrameWindow frame)
        {
            frame.Start(null);
            // The kernel sits in DtmWrapper's private archiLayer field, so it is read by
            // reflection from the frame's DTM.
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            Assert.True(frame.GoOnline());
            // Waiting for "YES" means callers see data already read from the drive, not the
            // project's values.
            Assert.True(IoStateTests.WaitFor(() => ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager.GetAttribute(Synchronized).AsString() == "YES"));
            return kernel;
        }

        private static string[] Shown(ExtPSGridGrouping grid, string column)
        {
            // Only record elements are kept, so group captions and other display elements are
            // skipped. Each record's DataRowView gives the column's value as text, in display
            // order.
            return grid.Table.DisplayElements.Where(Element.IsRecord).Select(e => ((DataRowView)Element.GetRecord(e).GetData())[column].ToString()).ToArray();
        }

        [Fact]
        public void TheTopologyTabShowsTheProjectsDrive()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                // Started without going online, so the panel shows what the project holds.
                frame.Start(null);
                Servo4Topology.InformationTopologyPanel topology = OpenTab<Servo4Topology.InformationTopologyPanel>(frame, "Topology");
                // The filter drops column 2 and every column from 5 up, leaving columns 0, 1, 3
                // and 4: four values.
                Assert.Equal(new object[] { "Drive", "LXM28AU01M3X", "P0100.01", "V00.12" }, topology.grid.Rows[0].Cells.Cast<DataGridViewCell>().Where(cell => cell.ColumnIndex != 2 && cell.ColumnIndex < 5).Select(cell => cell.Value));
                Assert.Equal("Motor1234", topology.grid.Rows[1].Cells[1].Value);
            }
            finally
            {
                frame.Release();
            }
        }

        [Fact]
        public void TheMonitoringTabShowsTheDrivesSpeedAndFollowsIt()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                Online(frame);
                // Written before the tab opens, so the instrument has to show a value that was
                // already on the drive.
                frame.Drive[701] = 1234;
                DeviceView.TabsPanel.MonitoringPanel.SubPanels.MonitoringDynamicPanel monitoring = OpenTab<DeviceView.TabsPanel.MonitoringPanel.SubPanels.MonitoringDynamicPanel>(frame, "Monitoring");
                // A click on the area drops the instrument of the drive's monitored parameter.
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(monitoring, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 20, 0) });
                // The instrument is the child the click created; its PSLabel carries the monitored
                // value.
                DeviceView.TabsPanel.MonitoringPanel.SubPanels.MonitoringDynamicPanelChild instrument = ScreensTests.Find<DeviceView.TabsPanel.MonitoringPanel.SubPanels.MonitoringDynamicPanelChild>(monitoring);
                Control value = ScreensTests.Find<GUILibrary.Controls.WindowsForms.PSLabel>(instrument);
                Assert.True(IoStateTests.WaitFor(() => value.Text == "1234"));
                // A second value checks that the label keeps following register 701, not just its
                // first reading.
                frame.Drive[701] = 321;
                Assert.True(IoStateTests.WaitFor(() => value.Text == "321"));
                Assert.Equal("ActualSpeed > Actual speed", instrument.CaptionTitle);
            }
            finally
            {
                frame.Release();
            }
        }

        [Fact]
        public void TheFaultsTabShowsTheDrivesFaultGroupsAndItsLastFault()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            IKernel kernel = Online(frame);
            frame.Drive[259] = 12;
            // The 12 written to register 259 must be read back into the Drive's LastFault before
            // the tab opens.
            Assert.True(IoStateTests.WaitFor(() => ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(LastFault).AsString() == "12"));

            FaultPanel faults = OpenTab<FaultPanel>(frame, "Faults");
            // The top nodes of the Tab.FAULTS tree carry each group's key in Tag and its label in
            // Text.
            ExtPSTreeView tree = faults.GetTabTreeView("Tab.FAULTS");
            string[] groups = tree.Nodes.Cast<Syncfusion.Windows.Forms.Tools.TreeNodeAdv>().Select(node => (string)node.Tag).ToArray();
            string[] labels = tree.Nodes.Cast<Syncfusion.Windows.Forms.Tools.TreeNodeAdv>().Select(node => node.Text).ToArray();
            // Selecting a node swaps CurrentSelectedPanel; the first group's panel must be a
            // GridPanel.
            tree.SelectedNode = tree.Nodes[0];
            ExtPSGridGrouping active = ScreensTests.Find<ExtPSGridGrouping>(Assert.IsAssignableFrom<GridPanel>(faults.CurrentSelectedPanel));
            string[] activeRows = GridTests.ShownRows(active).ToArray();
            string[] activeNames = Shown(active, "Name");
            string[] activeValues = Shown(active, "Value");
            tree.SelectedNode = tree.Nodes[1];
            string[] historyRows = GridTests.ShownRows(ScreensTests.Find<ExtPSGridGrouping>((Control)faults.CurrentSelectedPanel)).ToArray();
            // Closing the view and going offline: the disconnection hears the end of the
            // synchronisation at once, rather than after its 30 s timeout.
            System.Diagnostics.Stopwatch release = System.Diagnostics.Stopwatch.StartNew();
            frame.Release();
            // The 15 s bound is half the 30 s timeout, so it fails only if the disconnection waits
            // for that timeout.
            Assert.True(release.Elapsed.TotalSeconds < 15);

            // Every value was copied into arrays before the release, so these checks run on data
            // kept after the frame is gone.
            Assert.Equal(new[] { "Fault.ActiveFaults", "Fault.FaultHistory" }, groups);
            Assert.Equal(new[] { "Active faults", "Fault history" }, labels);
            Assert.Equal(new[] { "LastFault" }, activeRows);
            Assert.Equal(new[] { "Last fault" }, activeNames);
            Assert.Equal(new[] { "12" }, activeValues);
            Assert.Equal(new[] { "FaultHistory1", "FaultHistory2" }, historyRows);
        }

        [Fact]
        public void TheParametersListShowsTheDrivesParametersByGroupAndItsSearchBarFindsOne()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            // Offline: the list is built without reading the drive.
            frame.Start(null);
            ParametersListPanel list = OpenTab<ParametersListPanel>(frame, "Parameters");
            ExtPSTreeView tree = list.GetTabTreeView("Tab.PARAMETERS");
            // The first top node is the settings group, and its children are its subgroups.
            Syncfusion.Windows.Forms.Tools.TreeNodeAdv settings = tree.Nodes[0];
            string[] groups = settings.Nodes.Cast<Syncfusion.Windows.Forms.Tools.TreeNodeAdv>().Select(node => (string)node.Tag).ToArray();
            // The labels start with the settings node itself and then its two children, giving
            // three labels.
            string[] labels = new[] { settings }.Concat(settings.Nodes.Cast<Syncfusion.Windows.Forms.Tools.TreeNodeAdv>()).Select(node => node.Text).ToArray();
            tree.SelectedNode = settings.Nodes[0];
            string[] ramps = GridTests.ShownRows(ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel)).ToArray();
            tree.SelectedNode = settings.Nodes[1];
            string[] limits = GridTests.ShownRows(ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel)).ToArray();

            // The search bar (any column) finds the speed limit's value in the whole settings group.
            tree.SelectedNode = settings;
            // With the settings node selected, one grid shows the rows of all its subgroups, five
            // in all.
            ExtPSGridGrouping grid = ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel);
            SearchPanel search = ScreensTests.Find<SearchPanel>(list);
            Control text = search.Controls.Find("textBoxExtSearch", true).Single();
            text.Text = "3000";
            // Search is invoked directly with empty event arguments once the text is set.
            search.Search(search, System.EventArgs.Empty);
            // A hit selects the matching cell; the last '#' segment of its RowId names the
            // parameter, here SpeedLimit.
            string found = grid.GetSelectedCells()[0].RowId.Split('#').Last();
            string[] names = Shown(grid, "Name");
            // The text box's colour tells the outcome: black after "3000" is found, red after
            // "4711" finds nothing.
            System.Drawing.Color foundColor = text.ForeColor;
            text.Text = "4711";
            search.Search(search, System.EventArgs.Empty);
            System.Drawing.Color missedColor = text.ForeColor;
            frame.Release();

            Assert.Equal(new[] { "ParametersList.Ramps", "ParametersList.Limits" }, groups);
            Assert.Equal(new[] { "Settings", "Ramps", "Limits" }, labels);
            Assert.Equal(new[] { "Acceleration time", "Deceleration time", "Maximum speed of the motor", "Drive options", "Control mode" }, names);
            Assert.Equal(new[] { "AccelerationTime", "DecelerationTime" }, ramps);
            Assert.Equal(new[] { "SpeedLimit" }, limits);
            Assert.Equal(new[] { "AccelerationTime", "DecelerationTime", "SpeedLimit", "DriveOptions", "ID_P1_01" }, GridTests.ShownRows(grid));
            Assert.Equal("SpeedLimit", found);
            Assert.Equal(System.Drawing.Color.Black, foundColor);
            Assert.Equal(System.Drawing.Color.Red, missedColor);
        }
    }
}

/*
 * Compares the DTM's project parameters with the simulated drive's values, and also drives the
 * factory-settings and macro screens and the Loader export. Drive reaches the device brick through
 * the DTM's private kernel field. Online sets the project value, goes online and then writes the
 * drive's value, in that order. The compare assertions follow the drive word 521: when it equals
 * the project value nothing is marked, and otherwise the parameter's IsDifferentFromValue and
 * CompareValue attributes change. Tests that open views use try/finally, so the frame is released
 * even when an assertion inside fails.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ArchitectureLayer.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using Frame;
using GroupHierarchyTools.Screen;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ParametersList.Panel;
using RENLAVO.SysDev.Panels;
using Servo4utils;
using Syncfusion.Grouping;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // Compare of the project and the drive, from the frame stand-in.
    public class CompareTests
    {
        /// <summary>
        /// Attribute path prefix for one parameter. The tests append the attribute name, such as
        /// Value, IsDifferentFromValue or CompareValue.
        /// </summary>
        private const string Parameter = "MDL#DeviceParameters|CFG#EEPROM|PRM#ID_P1_01|ATB#";

        private static DeviceBrick Drive(FrameWindow frame)
        {
            // The field is looked up on DtmWrapper itself, so a private field declared there is
            // found even when frame.Dtm is of a derived type.
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            return ServoUtils.GetDevice(kernel, "Drive");
        }

        // The frame compares its project with the drive (a second DTM uploads it): the same value shows no difference,
        // another value marks the parameter and holds the drive's value.
        [Fact]
        public void AParameterThatDiffersFromTheDriveShowsAsADifference()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            DeviceBrick drive = Drive(frame);
            // The project value is set before going online, so the compare has a known side to
            // match.
            drive.ParametersManager.GetAttribute(Parameter + "Value").ChangeFromString(this, "3");
            Assert.True(frame.GoOnline());
            // With the drive equal to the project (3 = 3), the compare returns true and the
            // parameter is not marked.
            frame.Drive[521] = 3;
            Assert.True(frame.CompareWithDrive());
            Assert.Equal("False", drive.ParametersManager.GetAttribute(Parameter + "IsDifferentFromValue").AsString());
            // Now 5 against 3: the compare returns false, marks the parameter and stores "5" as
            // its compare value.
            frame.Drive[521] = 5;
            bool same = frame.CompareWithDrive();
            string different = drive.ParametersManager.GetAttribute(Parameter + "IsDifferentFromValue").AsString();
            string driveValue = drive.ParametersManager.GetAttribute(Parameter + "CompareValue").AsString();
            frame.Release();
            Assert.False(same);
            Assert.Equal("True", different);
            Assert.Equal("5", driveValue);
        }

        // After the frame's compare with the drive, the device view's parameters grid shows the drive's value in its compare
        // column, the differing row marked; "Remove project compare", shown by the compare, hides the column.
        [Fact]
        public void TheParametersGridShowsTheDrivesValueUntilTheProjectCompareIsRemoved()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                // Project 6 against drive 11, so this parameter differs.
                Online(frame, "6", 11);
                // The remove function is only offered after a compare has run.
                Assert.DoesNotContain(DriveFunctionsTests.FunctionId(frame, "Remove project compare"), frame.Functions.Keys);
                Assert.False(frame.CompareWithDrive());
                ExtPSGridGrouping grid = SettingsGrid(frame);
                // Single requires exactly one row whose item id ends with this parameter.
                DataRowView row = Rows(grid).Single(r => ((string)r["ExtPSGridGrouping_ItemId"]).EndsWith("ID_P1_01"));
                Assert.Contains("CompareValue", grid.GetColumnOrder().Cast<ColumnDescriptor>().Select(c => c.Id));
                Assert.Equal("11", row["CompareValue"].ToString());
                Assert.Equal("6", row["Value"].ToString());
                // Only the differing row's Value cell is painted orange. An untouched parameter
                // keeps another colour.
                Assert.Equal(System.Drawing.Color.Orange, BackColor(grid, "ID_P1_01", "Value"));
                Assert.NotEqual(System.Drawing.Color.Orange, BackColor(grid, "AccelerationTime", "Value"));

                string remove = DriveFunctionsTests.FunctionId(frame, "Remove project compare");
                Assert.True(IoStateTests.WaitFor(() => frame.Functions.ContainsKey(remove)));
                Assert.True(frame.OpenFunction(remove));
                // Removing the compare hides the column first, and the function itself then
                // disappears from the frame's list.
                Assert.True(IoStateTests.WaitFor(() => !grid.GetColumnOrder().Cast<ColumnDescriptor>().Any(c => c.Id == "CompareValue")));
                Assert.True(IoStateTests.WaitFor(() => !frame.Functions.ContainsKey(remove)));
            }
            finally
            {
                frame.Release();
            }
        }

        // The online compare from the frame: the DTM reads the drive and reports the difference, marking the parameter with
        // the drive's value.
        [Fact]
        public void TheOnlineCompareReportsTheParameterThatDiffersFromTheDrive()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                DeviceBrick drive = Online(frame, "6", 6);
                // OnlineCompare returns XML text; this first call runs while both sides hold 6.
                XElement same = XElement.Parse(frame.OnlineCompare());
                frame.Drive[521] = 11;
                XElement different = XElement.Parse(frame.OnlineCompare());

                // Matched by local name so the element's namespace does not matter. The statusFlag
                // goes from "equal" to "notEqual" after the drive changes to 11.
                Assert.Equal("equal", (string)same.Elements().Single(e => e.Name.LocalName == "CompareResult").Attribute("statusFlag"));
                Assert.Equal("notEqual", (string)different.Elements().Single(e => e.Name.LocalName == "CompareResult").Attribute("statusFlag"));
                Assert.Equal("True", drive.ParametersManager.GetAttribute(Parameter + "IsDifferentFromValue").AsString());
                Assert.Equal("11", drive.ParametersManager.GetAttribute(Parameter + "CompareValue").AsString());
                // The compare leaves the project value at 6 and records the drive's 11 only as the
                // compare value.
                Assert.Equal("6", drive.ParametersManager.GetAttribute(Parameter + "Value").AsString());
            }
            finally
            {
                frame.Release();
            }
        }

        // A compare before a download (the frame's DOWNLOAD_COMPARE mode) opens the compare result dialog, which lists the
        // parameter that differs with the drive's value.
        [Fact]
        public void TheDownloadCompareListsTheDifferenceInItsDialog()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                Online(frame, "6", 11);
                string[] listed = null;
                // Called with the dialog's control. It records each row as Name=Value/CompareValue
                // and closes the dialog with OK. If no dialog opens, listed stays null and the
                // assertion below fails.
                frame.DialogUser = control =>
                {
                    listed = Rows(ScreensTests.Find<ExtPSGridGrouping>(control)).Select(r => r["Name"] + "=" + r["Value"] + "/" + r["CompareValue"]).ToArray();
                    ScreensTests.Click(control.Controls.Find("btnOK", true).Single());
                };
                // In the DOWNLOAD_COMPARE mode the differing values make the compare return false
                // after the dialog closes.
                Assert.False(frame.CompareWithDrive("DOWNLOAD_COMPARE"));
                Assert.Equal(new[] { "Control mode=6/11" }, listed);
            }
            finally
            {
                frame.Release();
            }
        }

        // Starts the DTM with the parameter at the project's value, goes online and gives the drive its value.
        private static DeviceBrick Online(FrameWindow frame, string project, ushort drive)
        {
            frame.Start(null);
            DeviceBrick device = Drive(frame);
            // The frame is passed as the changer of the value.
            device.ParametersManager.GetAttribute(Parameter + "Value").ChangeFromString(frame, project);
            Assert.True(frame.GoOnline());
            // Written after going online, which the compare tests then rely on.
            frame.Drive[521] = drive;
            return device;
        }

        private static ExtPSGridGrouping SettingsGrid(FrameWindow frame)
        {
            // Selecting the first tree node loads the panel that holds the settings grid.
            ParametersListPanel list = DeviceTabsTests.OpenTab<ParametersListPanel>(frame, "Parameters");
            ExtPSTreeView tree = list.GetTabTreeView("Tab.PARAMETERS");
            tree.SelectedNode = tree.Nodes[0];
            return ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel);
        }

        // The colour that the grid paints the cell of the parameter's row in the column with.
        private static System.Drawing.Color BackColor(ExtPSGridGrouping grid, string parameter, string column)
        {
            // Finds the display element whose record id ends with the parameter name. Single
            // throws when no row matches, or more than one does.
            int row = Enumerable.Range(0, grid.Table.DisplayElements.Count).Single(i => Element.IsRecord(grid.Table.DisplayElements[i])
                && ((string)((DataRowView)Element.GetRecord(grid.Table.DisplayElements[i]).GetData())["ExtPSGridGrouping_ItemId"]).EndsWith(parameter));
            // The table model's column index is one past the position in the column order. A
            // missing column gives FindIndex -1, so col becomes 0.
            int col = 1 + grid.GetColumnOrder().Cast<ColumnDescriptor>().ToList().FindIndex(c => c.Id == column);
            return grid.TableModel[row, col].BackColor;
        }

        private static System.Collections.Generic.IEnumerable<DataRowView> Rows(ExtPSGridGrouping grid)
        {
            // Keeps only record elements, skipping captions and other display elements.
            return grid.Table.DisplayElements.Where(Element.IsRecord).Select(e => (DataRowView)Element.GetRecord(e).GetData());
        }

        // The frame runs the system's factory settings or macro configurations function: its screen shows the hierarchy
        // with the groups' labels, a group is checked and OK applies it.
        [Theory]
        [InlineData("SetFactorySettings", "FactorySettings_Ramps", "Ramps", "200")]
        [InlineData("SetMacroConfigurations", "MacroConfiguration_FastRamps", "Fast ramps", "50")]
        public void TheScreenAppliesTheCheckedGroup(string function, string group, string label, string expected)
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            DeviceBrick drive = Drive(frame);
            // Set to 321 first, so that applying the group visibly changes the value.
            drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value").ChangeFromString(this, "321");
            string functions = ((Jigfdt.Fdt100.IDtm)frame.Dtm).GetFunctions("<FDT/>");
            // Finds the first element whose name attribute equals the function name and takes its
            // functionId.
            string id = XElement.Parse(functions).Descendants().First(e => e.Attributes().Any(a => a.Name.LocalName == "name" && a.Value == function)).Attribute("functionId").Value;
            Assert.True(frame.OpenFunction(id));
            SetFactorySettingsScreen screen = frame.ControlWindows.SelectMany(w => Descendants(w)).OfType<SetFactorySettingsScreen>().Single();
            TreeView tree = Descendants(screen).OfType<TreeView>().Single();
            // Nodes flattens the whole tree. The node is picked by the GroupId in its tag, not by
            // its text, and the text is checked separately below.
            TreeNode node = Nodes(tree.Nodes).Single(n => n.Tag is ScreenTools.GroupHierarchyNodeData && ((ScreenTools.GroupHierarchyNodeData)n.Tag).GroupId == group);
            string shown = node.Text;
            ((HierarchyTreeViewNodeData)node.Tag).IsSelected = true;
            Button ok = Descendants(screen).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ok, new object[] { System.EventArgs.Empty });
            // Read after OK: 200 for the factory ramps, 50 for the fast-ramps macro.
            string value = drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value").AsString();
            frame.Release();
            Assert.Equal(label, shown);
            Assert.Equal(expected, value);
        }

        // A frame naming the "Loader" format exports the system configuration file: the drive's configuration file holds
        // each parameter of its group as address, type and value in hexadecimal.
        [Fact]
        public void TheLoaderExportWritesTheDrivesConfigurationFile()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial", Format = "Loader" };
            frame.Start(null);
            Drive(frame).ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value").ChangeFromString(this, "321");
            // GetTempFileName creates an empty file, which Export then writes over. It is deleted
            // once the XML is loaded.
            string exported = System.IO.Path.GetTempFileName();
            bool done = frame.Export(exported);
            frame.Release();
            Assert.True(done);
            XElement file = XElement.Load(exported);
            System.IO.File.Delete(exported);
            Assert.Equal("SystemConfigurationFile", file.Name.LocalName);
            // Single requires exactly one configuration file with this id.
            XElement configuration = file.Descendants("CfgFile").Single(f => (string)f.Attribute("CfgFileID") == "100.1.0");
            // Only the start of the hexadecimal data is compared, after trimming whitespace.
            Assert.StartsWith("000300120200000100000141", configuration.Element("Data").Value.Trim());
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            // Pre-order and lazy, like CommandZonesTests.Descendants: each child is followed by
            // its own descendants.
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            // Flattens a tree in pre-order, each node before its children, so nodes at any depth
            // can be matched.
            return nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(Nodes(node.Nodes)));
        }
    }
}

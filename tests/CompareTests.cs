using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using ArchitectureLayer.Architecture;
using Frame;
using GroupHierarchyTools.Screen;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Panels;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // Compare of the project and the drive, from the frame stand-in.
    public class CompareTests
    {
        private const string Parameter = "MDL#DeviceParameters|CFG#EEPROM|PRM#ID_P1_01|ATB#";

        private static DeviceBrick Drive(FrameWindow frame)
        {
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
            drive.ParametersManager.GetAttribute(Parameter + "Value").ChangeFromString(this, "3");
            Assert.True(frame.GoOnline());
            frame.Drive[521] = 3;
            Assert.True(frame.CompareWithDrive());
            Assert.Equal("False", drive.ParametersManager.GetAttribute(Parameter + "IsDifferentFromValue").AsString());
            frame.Drive[521] = 5;
            bool same = frame.CompareWithDrive();
            string different = drive.ParametersManager.GetAttribute(Parameter + "IsDifferentFromValue").AsString();
            string driveValue = drive.ParametersManager.GetAttribute(Parameter + "CompareValue").AsString();
            frame.Release();
            Assert.False(same);
            Assert.Equal("True", different);
            Assert.Equal("5", driveValue);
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
            drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value").ChangeFromString(this, "321");
            string functions = ((Jigfdt.Fdt100.IDtm)frame.Dtm).GetFunctions("<FDT/>");
            string id = XElement.Parse(functions).Descendants().First(e => e.Attributes().Any(a => a.Name.LocalName == "name" && a.Value == function)).Attribute("functionId").Value;
            Assert.True(frame.OpenFunction(id));
            SetFactorySettingsScreen screen = frame.ControlWindows.SelectMany(w => Descendants(w)).OfType<SetFactorySettingsScreen>().Single();
            TreeView tree = Descendants(screen).OfType<TreeView>().Single();
            TreeNode node = Nodes(tree.Nodes).Single(n => n.Tag is ScreenTools.GroupHierarchyNodeData && ((ScreenTools.GroupHierarchyNodeData)n.Tag).GroupId == group);
            string shown = node.Text;
            ((HierarchyTreeViewNodeData)node.Tag).IsSelected = true;
            Button ok = Descendants(screen).OfType<Button>().Single(b => b.DialogResult == DialogResult.OK);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ok, new object[] { System.EventArgs.Empty });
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
            string exported = System.IO.Path.GetTempFileName();
            bool done = frame.Export(exported);
            frame.Release();
            Assert.True(done);
            XElement file = XElement.Load(exported);
            System.IO.File.Delete(exported);
            Assert.Equal("SystemConfigurationFile", file.Name.LocalName);
            XElement configuration = file.Descendants("CfgFile").Single(f => (string)f.Attribute("CfgFileID") == "100.1.0");
            Assert.StartsWith("000300120200000100000141", configuration.Element("Data").Value.Trim());
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            return nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(Nodes(node.Nodes)));
        }
    }
}

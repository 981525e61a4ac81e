/*
 * Round-trips a device group hierarchy through ScreenTools. The XML becomes a TreeNode tree with
 * the device as the root, groups as nested nodes, and "selected" mapped to Checked.
 * GetHierarchyXml writes the tree back, with true keeping only the checked groups and false
 * keeping all of them.
 */
using System.Windows.Forms;
using GroupHierarchyTools.Screen;
using Xunit;

namespace Tests
{
    public class GroupHierarchyTests
    {
        private const string Hierarchy =
            "<?xml version='1.0'?><DeviceGroupHierarchy version='1.0.0.0' deviceId='Drive1' label='Drive'>" +
            "<Group groupId='G1' label='Motor' selected='true'><Group groupId='G11' label='Brake' selected='true'/></Group>" +
            "<Group groupId='G2' label='Inputs' selected='false'/>" +
            "</DeviceGroupHierarchy>";

        [Fact]
        public void HierarchyIsReadIntoATreeAndWrittenBackWithTheSelectedGroupsOnly()
        {
            ScreenTools tools = new ScreenTools();

            TreeNode device = tools.BuildHierarchyTreeNode(Hierarchy);

            Assert.Equal("Drive", device.Text);
            Assert.Equal(2, device.Nodes.Count);
            Assert.Equal("Motor", device.Nodes[0].Text);
            Assert.Equal("Brake", device.Nodes[0].Nodes[0].Text);
            Assert.True(device.Nodes[0].Checked);
            Assert.False(device.Nodes[1].Checked);

            string selected = tools.GetHierarchyXml(device, true);
            Assert.Contains("groupId=\"G11\"", selected);
            // G2 is unchecked, so it is missing from the XML written with true and present in the
            // XML written with false.
            Assert.DoesNotContain("G2", selected);
            Assert.Contains("groupId=\"G2\"", tools.GetHierarchyXml(device, false));
        }
    }
}

/*
 * Checks, from the frame on a Modbus serial bus, how the drive's topology choices act on the
 * device. The first test reads the SpeedLimit defaults across two Edit topology choices, and the
 * third waits for the Topology tab's Edit topology button to be visible. The second and fourth
 * install a DialogUser callback that records what each dialog shows and either lets it run or
 * answers Cancel by clearing the OK button's DialogResult and clicking Cancel. The connection is
 * followed through the system device's ConnexionStatus attribute, polled with
 * IoStateTests.WaitFor. Each test starts the frame with Start(null) and ends with Release.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The drive's topology choices from the frame: a drive chosen in Edit topology brings its
    // reference's defaults (Servo4Services' CopyDefaultValueAccordingDriveReferenceService); the Topology
    // tab's Edit topology button asks Servo4Modbus' Servo4CheckOperationAllowed, whose warning comes first.
    public class TopologyChoiceTests
    {
        /// <summary>
        /// Prefix of the SpeedLimit parameter; the attribute name, such as FactoryValue or Value,
        /// is appended.
        /// </summary>
        private const string SpeedLimit = "MDL#DeviceParameters|CFG#Settings|PRM#SpeedLimit|ATB#";

        [Fact]
        public void AnotherDriveChosenInEditTopologyGivesItsDefaults()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            // Looks the Drive device up again on each call, so every read sees the device as it is
            // after the latest topology edit.
            Func<string, string> speedLimit = atb => ServoUtils.GetDevice(DriveImportTests.Kernel(frame), "Drive").ParametersManager.GetAttribute(SpeedLimit + atb).AsString();
            string before = speedLimit("FactoryValue");

            // The dialog modifies the topology: the drive's default changes, its value stays.
            TopologyConnectTests.EditTopology(frame, "LXM28AU02M3X");
            // Read after switching to LXM28AU02M3X: the factory value follows that reference,
            // 5000, while the value stays at the earlier 3000.
            string[] other = { speedLimit("FactoryValue"), speedLimit("Value") };
            // Switching back to LXM28AU01M3X must restore its factory value of 3000.
            TopologyConnectTests.EditTopology(frame, "LXM28AU01M3X");

            Assert.Equal("3000", before);
            Assert.Equal(new[] { "5000", "3000" }, other);
            Assert.Equal("3000", speedLimit("FactoryValue"));
            frame.Release();
        }
    

        [Fact]
        public void TheTopologyTabsEditTopologyWarnsFirstAndItsRefusalOpensNoDialog()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            // A concurrent queue, since entries from the accepting click may still arrive while
            // WaitFor polls its Count.
            System.Collections.Concurrent.ConcurrentQueue<string> shown = new System.Collections.Concurrent.ConcurrentQueue<string>();
            bool refuse = true;
            // Called for each dialog shown: one without the safety warning is taken as the
            // topology dialog and recorded by its panel's name; the warning is recorded as its
            // title, hazard, avoidance and consequence texts joined by |.
            frame.DialogUser = dialog =>
            {
                Control warning = CommandZonesTests.Descendants(dialog).FirstOrDefault(c => c.Name == "safetyPopupControl");
                if (warning == null)
                {
                    shown.Enqueue(CommandZonesTests.Descendants(dialog).OfType<Servo4Topology.Servo4TopologyPanel>().Single().Name);
                    return;
                }
                shown.Enqueue(string.Join("|", new[] { "labelTitle", "labelHazard", "richTextBoxAvoidance", "richTextBoxConsequence" }.Select(name => CommandZonesTests.Find<Control>(warning, name).Text)));
                if (refuse)
                {
                    // The user's Cancel: the dialog has no accept button left to answer.
                    CommandZonesTests.Find<Button>(warning, "buttonOk").DialogResult = DialogResult.None;
                    CommandZonesTests.Click(CommandZonesTests.Find<Button>(warning, "buttonCancel"));
                }
            };
            // The Edit topology button is searched for among the descendants of the topology
            // panel's grandparent.
            Control button = CommandZonesTests.Descendants(DeviceTabsTests.OpenTab<Servo4Topology.InformationTopologyPanel>(frame, "Topology").Parent.Parent).First(c => c.Name == "editTopologyButton");
            // Takes a snapshot of what was recorded, then drains the queue so the next step starts
            // empty.
            Func<string[]> answered = () => { string[] all = shown.ToArray(); while (shown.TryDequeue(out string line)) { } return all; };

            // Offline the user refuses, then accepts (the topology dialog follows, the frame's OK closes it); online he refuses.
            CommandZonesTests.Click(button);
            string[] refused = answered();
            refuse = false;
            CommandZonesTests.Click(button);
            // Accepting lets the topology dialog follow the warning, so the test waits for both
            // entries.
            Assert.True(IoStateTests.WaitFor(() => shown.Count == 2));
            string[] accepted = answered();
            Assert.True(frame.GoOnline());
            // Whatever going online recorded is drained and not checked.
            answered();
            refuse = true;
            // Online the warning shows again, and its refusal opens no topology dialog.
            CommandZonesTests.Click(button);

            string warningTexts = "Warning|UNEXPECTED MOVEMENT|Disable the power stage of the drive before changing the topology.|Changing the topology while the power stage is enabled can move the motor unexpectedly.";
            Assert.Equal(new[] { warningTexts }, refused);
            Assert.Equal(new[] { warningTexts, "Servo4TopologyPanel" }, accepted);
            Assert.Equal(new[] { warningTexts }, answered());
            frame.Release();
        }

        // Edit topology is not hidden once the topology exists, so the tab shows its button.
        [Fact]
        public void TheTopologyTabShowsEditTopologyWhileItsFunctionIsNotHidden()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Control tab = DeviceTabsTests.OpenTab<Servo4Topology.InformationTopologyPanel>(frame, "Topology").Parent.Parent;
            // WinForms reports a control as visible only while its parents are shown, so the last
            // control window is shown first.
            frame.ControlWindows.Last().Show();
            Assert.True(IoStateTests.WaitFor(() => CommandZonesTests.Descendants(tab).First(c => c.Name == "editTopologyButton").Visible));
            frame.Release();
        }

        [Fact]
        public void ADriveWithAnUnsupportedFirmwareAsksForTheVersionAndItsRefusalKeepsTheDtmOffline()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = DriveImportTests.Kernel(frame);
            // The system device's connection status, read afresh on each call.
            Func<string> connection = () => ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value").AsString();
            Assert.True(frame.GoOnline());
            Assert.True(frame.OpenFunction("1"));
            // The status must settle to OFFLINE before the drive's identification is changed.
            Assert.True(IoStateTests.WaitFor(() => connection() == "OFFLINE"));
            // The popup later lists this identification as P0100.02V00.13.00 with its firmware not
            // supported.
            frame.Drive.Identification[0x02] = "P010002V001300";
            System.Collections.Generic.List<string> shown = new System.Collections.Generic.List<string>();
            bool refuse = true;
            // Records the version popup's label texts followed by the versions its combo box
            // offers; any other dialog passes unrecorded.
            frame.DialogUser = dialog =>
            {
                Control popup = CommandZonesTests.Descendants(dialog).FirstOrDefault(c => c is RENLAVO.Servo4Modbus.VersionSelectPopupPanel);
                if (popup == null)
                {
                    return;
                }
                shown.Add(string.Join("|", CommandZonesTests.Descendants(popup).OfType<Label>().Select(l => l.Text).Concat(CommandZonesTests.Find<ComboBox>(popup, "versions").Items.Cast<string>())));
                if (refuse)
                {
                    // Clearing OK's DialogResult leaves Cancel as the popup's only answer.
                    CommandZonesTests.Find<Button>(popup, "buttonOK").DialogResult = DialogResult.None;
                    CommandZonesTests.Click(CommandZonesTests.Find<Button>(popup, "buttonCancel"));
                }
            };

            Assert.True(frame.OpenFunction("0"));
            // Read right after the refused attempt, which must not leave the status ONLINE.
            bool refusedOnline = connection() == "ONLINE";
            refuse = false;
            Assert.True(frame.OpenFunction("0"));

            // The combo box offers one version, P0100.01V00.12, which the accepted attempt stores
            // as the user's selected version.
            string popupTexts = "Drive|LXM28AU01M3X P0100.02V00.13.00: firmware not supported, configure as|Motor|Motor1234: supported|Drive and motor|The motor is supported with this drive.|P0100.01V00.12";
            Assert.Equal(new[] { popupTexts, popupTexts }, shown);
            Assert.False(refusedOnline);
            Assert.True(IoStateTests.WaitFor(() => connection() == "ONLINE"));
            Assert.Equal("P0100.01V00.12", ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#PhysicalTopology_Identification|PRM#Drive_Identification|ATB#UserSelectedVersion").AsString());
            frame.Release();
        }
    }
}

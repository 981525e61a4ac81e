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
    // reference's defaults (034's CopyDefaultValueAccordingDriveReferenceService).
    public class TopologyChoiceTests
    {
        private const string SpeedLimit = "MDL#DeviceParameters|CFG#Settings|PRM#SpeedLimit|ATB#";

        private static IKernel Kernel(FrameWindow frame)
        {
            return (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
        }

        /// <summary>Runs "Edit topology" from the frame, chooses the drive in the dialog and presses OK.</summary>
        internal static void EditTopology(FrameWindow frame, string drive)
        {
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Control dialog = frame.ControlWindows.Select(w => w.Controls.Find("Servo4TopologyPanel", true).FirstOrDefault()).FirstOrDefault(c => c != null);
                if (dialog != null)
                {
                    timer.Stop();
                    ((ComboBox)dialog.Controls.Find("PSComboBoxAdvDrivePartNumber", true)[0]).SelectedItem = drive;
                    CommandZonesTests.Click(dialog.Controls.Find("psButtonOK", true)[0]);
                }
            };
            timer.Start();
            Assert.True(frame.OpenFunction("5"));
            timer.Dispose();
        }

        [Fact]
        public void AnotherDriveChosenInEditTopologyGivesItsDefaults()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Func<string, string> speedLimit = atb => ServoUtils.GetDevice(Kernel(frame), "Drive").ParametersManager.GetAttribute(SpeedLimit + atb).AsString();
            string before = speedLimit("FactoryValue");

            // The dialog modifies the topology: the drive's default changes, its value stays.
            EditTopology(frame, "LXM28AU02M3X");
            string[] other = { speedLimit("FactoryValue"), speedLimit("Value") };
            EditTopology(frame, "LXM28AU01M3X");

            Assert.Equal("3000", before);
            Assert.Equal(new[] { "5000", "3000" }, other);
            Assert.Equal("3000", speedLimit("FactoryValue"));
            frame.Release();
        }
    }
}

/*
 * Provides EditTopology, which other test classes also use: a timer drives the topology dialog
 * while the frame's function 5 shows it. A test then connects after editing and reconnects to a
 * drive that reports another reference. It checks the firmware version written by the dialog and
 * that going online logs no error message event. It also checks that the topology check flags the
 * mismatch and that connect then takes the reference from the drive.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // Edit topology, choose the drive, OK, then go online: connect checks the drive's reference
    // and topology (Servo4Modbus) against the topology that the dialog (Servo4Topology) wrote.
    public class TopologyConnectTests
    {
        /// <summary>
        /// Paths into the current topology of the System device, read after EditTopology writes
        /// them and after connect updates them.
        /// </summary>
        private const string FirmwareVersion = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Firmware version";
        private const string DriveReference = "MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference";
        private const string ConnectionStatus = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>Runs "Edit topology" from the frame, chooses the drive in the dialog and presses OK.</summary>
        internal static void EditTopology(FrameWindow frame, string drive)
        {
            // A WinForms timer ticks only while this thread pumps messages, as the dialog's loop
            // does during OpenFunction; it polls every 50 ms until the panel exists.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Searches every frame control window recursively for the topology panel and takes
                // the first one found.
                Control dialog = frame.ControlWindows.Select(w => w.Controls.Find("Servo4TopologyPanel", true).FirstOrDefault()).FirstOrDefault(c => c != null);
                if (dialog != null)
                {
                    // Stopped before acting, so the selection and the OK click happen only once.
                    timer.Stop();
                    ((ComboBox)dialog.Controls.Find("PSComboBoxAdvDrivePartNumber", true)[0]).SelectedItem = drive;
                    // Control.OnClick is not public, so reflection raises the OK button's click
                    // the way a user click would.
                    typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog.Controls.Find("psButtonOK", true)[0], new object[] { EventArgs.Empty });
                }
            };
            timer.Start();
            Assert.True(frame.OpenFunction("5"));
            timer.Dispose();
        }

        [Fact]
        public void AfterEditingTheTopologyConnectPassesItsCheckAndADriveOfAnotherReferenceUpdatesTheTopology()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            // The kernel is kept in DtmWrapper's non-public archiLayer field and is read by
            // reflection.
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            DeviceBrick system = ServoUtils.GetDevice(kernel, "System");
            Func<string> connection = () => system.ExtraDataParametersManager.GetAttribute(ConnectionStatus).AsString();

            EditTopology(frame, "LXM28AU01M3X");
            // The dialog wrote the chosen reference's firmware version into the current topology.
            Assert.Equal("P0100.01V00.12", system.ParametersManager.GetAttribute(FirmwareVersion).AsString());
            Assert.True(frame.GoOnline());
            Assert.True(IoStateTests.WaitFor(() => connection() == "ONLINE"));
            Assert.DoesNotContain(frame.Log, line => line.StartsWith("event OnErrorMessage"));

            // Connect again to a drive answering another reference than the topology's: its topology check
            // reports the mismatch, connect updates the topology from the drive and goes online.
            Assert.True(frame.OpenFunction("1"));
            Assert.True(IoStateTests.WaitFor(() => connection() == "OFFLINE"));
            // The drive now answers, at identification entry 0x01, a different reference from the
            // one the topology holds.
            frame.Drive.Identification[0x01] = "LXM28AU02M3X";
            // CheckPhysicalTopology, run directly on the System device, is expected to return true
            // then false for this mismatch.
            Assert.Equal(new object[] { true, false }, system.ExecuteSynchronousDeviceService("CheckPhysicalTopology", system));
            Assert.True(frame.OpenFunction("0"));
            // Waits until the connection is online and the topology's reference has been rewritten
            // from the drive.
            Assert.True(IoStateTests.WaitFor(() => connection() == "ONLINE" && system.ParametersManager.GetAttribute(DriveReference).AsString() == "LXM28AU02M3X"));
            Assert.DoesNotContain(frame.Log, line => line.StartsWith("event OnErrorMessage"));
            frame.Release();
        }
    }
}

using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The system's "Edit topology" opens the drive's topology dialog (Servo4Topology) from the frame; a user
    // chooses a drive reference in it and OK applies the topology through the system device, or
    // imports a BLCT 1 file through the dialog's import button and the DTM's file dialog.
    public class TopologyDialogTests
    {
        private const string CurrentDriveReference = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference";
        private const string AccelerationTime = "MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value";

        private static Control Find(Control control, string name)
        {
            return control.Controls.Find(name, true).FirstOrDefault();
        }

        // Without a user the frame shows no window, so the click is the control's own.
        private static void Click(Control button)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>Runs "Edit topology" from the frame; the user acts on the dialog once the frame shows it.</summary>
        private static IKernel EditTopology(FrameWindow frame, Action<Servo4Topology.Servo4TopologyPanel> user)
        {
            frame.Start(null);
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Servo4Topology.Servo4TopologyPanel dialog = frame.ControlWindows.Select(w => Find(w, "Servo4TopologyPanel")).OfType<Servo4Topology.Servo4TopologyPanel>().FirstOrDefault();
                if (dialog != null)
                {
                    timer.Stop();
                    user(dialog);
                }
            };
            timer.Start();
            Assert.True(frame.OpenFunction("5"));
            timer.Dispose();
            return (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
        }

        [Fact]
        public void EditTopologyOpensTheDriveTopologyDialogAndOkAppliesTheChosenDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            object[] shown = null;
            IKernel kernel = EditTopology(frame, dialog =>
            {
                ComboBox drives = (ComboBox)Find(dialog, "PSComboBoxAdvDrivePartNumber");
                shown = drives.Items.Cast<object>().Concat(new object[] { drives.SelectedItem }).ToArray();
                drives.SelectedItem = "LXM28AU02M3X";
                Click(Find(dialog, "psButtonOK"));
            });

            Assert.Equal(new object[] { "LXM28AU01M3X", "LXM28AU02M3X", "LXM28AU01M3X" }, shown);
            Assert.Equal("LXM28AU02M3X", ServoUtils.GetDevice(kernel, "System").ParametersManager.GetAttribute(CurrentDriveReference).AsString());
            Assert.Empty(frame.ControlWindows);
            frame.Release();
        }

        [Fact]
        public void TheImportButtonImportsTheFileChosenInTheFileDialog()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            string file = Path.Combine(Path.GetDirectoryName(typeof(TopologyDialogTests).Assembly.Location), "driveimporttestdata", "Drive.blct1");
            IKernel kernel = EditTopology(frame, dialog =>
            {
                // Without a user the frame types this into the file dialog before its OK button answers.
                frame.DialogInput = file;
                Click(Find(dialog, "btnImportCT"));
            });

            Func<string> acceleration = () => ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(AccelerationTime).AsString();
            for (int i = 0; i < 400 && acceleration() != "345"; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.Equal("345", acceleration());
            Assert.Contains(frame.Log, line => line.StartsWith("dialog Lexium28.ActiveX -> buttonOK"));
            frame.Release();
        }
    }
}

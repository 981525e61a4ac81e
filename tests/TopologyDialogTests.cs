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
    // The system's "Edit topology" opens the drive's topology dialog (066) from the frame; a user
    // chooses a drive reference in it and OK applies the topology through the system device.
    public class TopologyDialogTests
    {
        private const string CurrentDriveReference = "MDL#Topology|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference";

        private static Control Find(Control control, string name)
        {
            return control.Controls.Find(name, true).FirstOrDefault();
        }

        // Without a user the frame shows no window, so the click is the control's own.
        private static void Click(Control button)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void EditTopologyOpensTheDriveTopologyDialogAndOkAppliesTheChosenDrive()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            object[] shown = null;
            // The user: once the dialog is shown in the frame, chooses the second drive and presses OK.
            Timer user = new Timer { Interval = 50 };
            user.Tick += (s, e) =>
            {
                Servo4Topology.Servo4TopologyPanel dialog = frame.ControlWindows.Select(w => Find(w, "Servo4TopologyPanel")).OfType<Servo4Topology.Servo4TopologyPanel>().FirstOrDefault();
                if (dialog != null)
                {
                    user.Stop();
                    ComboBox drives = (ComboBox)Find(dialog, "PSComboBoxAdvDrivePartNumber");
                    shown = drives.Items.Cast<object>().Concat(new object[] { drives.SelectedItem }).ToArray();
                    drives.SelectedItem = "DRV02";
                    Click(Find(dialog, "psButtonOK"));
                }
            };
            user.Start();
            Assert.True(frame.OpenFunction("5"));
            user.Dispose();

            Assert.Equal(new object[] { "DRV01", "DRV02", "DRV01" }, shown);
            Assert.Equal("DRV02", ServoUtils.GetDevice(kernel, "System").ParametersManager.GetAttribute(CurrentDriveReference).AsString());
            Assert.Empty(frame.ControlWindows);
            frame.Release();
        }
    }
}

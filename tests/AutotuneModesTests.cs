using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Frame;
using ParametersManager.Architecture;
using Servo4;
using Xunit;

namespace Tests
{
    // The comfort and machine cycle autotunes of the drive's command panel (065) and the global gain
    // adjustment (055), against the simulated drive while online.
    public class AutotuneModesTests
    {
        private const int StatusWord = 800, AccessInfo = 802, ExclusiveAccess = 804, AutotuneMode = 960, Progress = 962, PostTuneStatus = 966, PositionGain = 968,
            ComfortCycles = 980, ComfortStiffness = 982, MachineCycleEffort = 984, GlobalGain = 986;
        private const string Ram = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#";

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static Control Named(Control control, string name)
        {
            return control.Controls.Find(name, true).First();
        }

        private static void Call(Control control, string method, EventArgs args)
        {
            MethodInfo info = null;
            for (Type type = control.GetType(); info == null && type != null; type = type.BaseType)
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            info.Invoke(control, new object[] { args });
        }

        private static void Press(Control button)
        {
            Call(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Call(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        }

        /// <summary>
        /// Grabs the control, chooses the Autotune operating mode and the tuning of that type (as the
        /// AutoTune tab's buttons set it), sets the DTM's tuning parameters and presses Start; true
        /// once the drive ended the tuning (100 %, post tune status 2) and the DTM read the tuned gain back.
        /// </summary>
        private static bool Tune(FrameWindow frame, string type, params string[] settings)
        {
            Assert.True(frame.Start(null));
            Assert.True(frame.GoOnline());
            frame.Drive[StatusWord] = 0x0004;
            frame.Drive[PositionGain + 1] = 35;
            Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Device view")));
            HMIManager.Manager.HMIManager hmiManager = (HMIManager.Manager.HMIManager)typeof(TechnologicalKernel.Functions.HMIActiveX)
                .GetField("iHmiManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frame.ControlWindows.Single().Controls[0]);
            Servo4SystemCommandPanel panel = Assert.IsType<Servo4SystemCommandPanel>(hmiManager.GetPanel("Servo4SystemCommandPanel"));
            Form window = new Form { ClientSize = new System.Drawing.Size(1400, 300) };
            window.Controls.Add(panel);
            window.Show();
            panel.BuildLayout(string.Empty);

            Button enable = (Button)Named(Named(panel, "AccessZone"), "enableButton");
            Assert.True(IoStateTests.WaitFor(() => enable.Enabled));
            new Thread(() =>
            {
                for (int i = 0; i < 400 && frame.Drive[ExclusiveAccess + 1] != 1; i++)
                    Thread.Sleep(50);
                frame.Drive[AccessInfo + 1] = 0x0301;
            }) { IsBackground = true }.Start();
            Call(enable, "OnClick", EventArgs.Empty);
            Control zone = Named(panel, "OpModeZone");
            Assert.True(IoStateTests.WaitFor(() => zone.Enabled));
            ComboBox modes = (ComboBox)Named(zone, "opModesComboBox");
            Assert.True(IoStateTests.WaitFor(() => modes.Items.Cast<object>().Any(item => item.ToString() == "Autotune")));
            modes.SelectedItem = modes.Items.Cast<object>().Single(item => item.ToString() == "Autotune");
            Call(modes, "OnSelectionChangeCommitted", EventArgs.Empty);
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c is Servo4.OpModes.AutoTunePanel)));
            Descendants(zone).OfType<Servo4.OpModes.AutoTunePanel>().First().SetPropertyValue("AUTOTUNETYPE", type);
            string panelName = "AutoTune" + type + "Panel";
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == panelName)));
            Control tuning = Descendants(zone).First(c => c.GetType().Name == panelName);
            ProgressBar bar = Descendants(tuning).OfType<ProgressBar>().First();
            IParametersManagerPort pm = ((Servo4CommandServices.ICommandManager)typeof(Servo4.OpModes.OpModePanel)
                .GetField("commandManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tuning)).DriveDevicePM;
            for (int i = 0; i < settings.Length; i += 2)
                pm.GetAttribute(Ram + settings[i] + "|ATB#Value").ChangeFromString(null, settings[i + 1]);

            Button start = Descendants(Named(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Start");
            Assert.True(IoStateTests.WaitFor(() => start.Enabled));
            Press(start);
            bool ended = IoStateTests.WaitFor(() => frame.Drive[PostTuneStatus + 1] == 2 && bar.Value == 100)
                && IoStateTests.WaitFor(() => pm.GetAttribute(Ram + "ID_P2_00|ATB#Value").AsString() == frame.Drive[PositionGain + 1].ToString());
            // The autotune panel unloads its sub-panel on the UI thread: it keeps pumping while the frame releases.
            Thread release = new Thread(frame.Release);
            release.Start();
            IoStateTests.WaitFor(() => !release.IsAlive);
            return ended && frame.Drive[AutotuneMode + 1] == 0 && frame.Drive[Progress + 1] == 100;
        }

        [Fact]
        public void ComfortAutotuneRunsItsCyclesOnTheDriveAndEnds()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(Tune(frame, "Comfort", "ID_P9_20", "10", "ID_P9_23", "3"));
            // 10 cycles of stiffness 3 raised the gain from 35.
            Assert.Equal(new ushort[] { 10, 3, 65 }, new[] { frame.Drive[ComfortCycles + 1], frame.Drive[ComfortStiffness + 1], frame.Drive[PositionGain + 1] });
        }

        [Fact]
        public void MachineCycleAutotuneRunsItsStepsOnTheDriveAndEnds()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(Tune(frame, "MachineCycle", "ID_P2_31", "2"));
            // 10 steps of effort 2 raised the gain from 35.
            Assert.Equal(new ushort[] { 2, 55 }, new[] { frame.Drive[MachineCycleEffort + 1], frame.Drive[PositionGain + 1] });
        }

        [Fact]
        public void GlobalGainAdjustmentShowsTheDrivesGainAndAppliesTheRaisedOne()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            Assert.True(frame.GoOnline());
            frame.Drive[GlobalGain + 1] = 120;
            bool shown = false, applied = false;
            frame.DialogUser = dialog =>
            {
                Servo4GraphicControls.Numeric.Servo4UpDownFactorEditControl gain = (Servo4GraphicControls.Numeric.Servo4UpDownFactorEditControl)Named(dialog, "globalGainUpDown");
                shown = IoStateTests.WaitFor(() => Descendants(gain).OfType<TextBox>().Single().Text == "120");
                // The up button raises the gain by its factor 1.1, Apply writes it to the drive.
                Press(Named(gain, "upButton"));
                Call(Named(dialog, "applyButton"), "OnClick", EventArgs.Empty);
                applied = IoStateTests.WaitFor(() => frame.Drive[GlobalGain + 1] == 132);
            };
            Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Global gain adjustment")));
            int written = frame.Drive[GlobalGain + 1];
            frame.Release();
            Assert.True(shown);
            Assert.True(applied);
            Assert.Equal(132, written);
        }
    }
}

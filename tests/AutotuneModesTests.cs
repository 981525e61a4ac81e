using System.Linq;
using System.Windows.Forms;
using Frame;
using ParametersManager.Architecture;
using Xunit;
using static Tests.CommandZonesTests;

namespace Tests
{
    // The comfort and machine cycle autotunes of the drive's command panel (Servo4) and the global gain
    // adjustment (Servo4.ApplicativeFunctions), against the simulated drive while online.
    public class AutotuneModesTests
    {
        private const int AutotuneMode = 960, Progress = 962, PostTuneStatus = 966, PositionGain = 968,
            MachineCycleEffort = 984, GlobalGain = 986, PositiveDistance = 2356, NegativeDistance = 2358;
        private const string Ram = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#";

        /// <summary>Opens the drive's command panel, grabs the control and chooses the Autotune operating mode.</summary>
        private static Control ChooseAutotune(FrameWindow frame)
        {
            Control panel = Open(frame);
            frame.Drive[PositionGain + 1] = 35;
            Assert.True(Grab(frame, panel));
            Control zone = Find<Control>(panel, "OpModeZone");
            Assert.True(IoStateTests.WaitFor(() => zone.Enabled));
            Choose(panel, "Autotune");
            return panel;
        }

        /// <summary>
        /// Grabs the control, chooses the Autotune operating mode and the tuning of that type (as the
        /// AutoTune tab's buttons set it), sets the DTM's tuning parameters and presses Start; true
        /// once the drive ended the tuning (100 %, post tune status 2) and the DTM read the tuned gain back.
        /// </summary>
        private static bool Tune(FrameWindow frame, string type, params string[] settings)
        {
            Control panel = ChooseAutotune(frame);
            Control zone = Find<Control>(panel, "OpModeZone");
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c is Servo4.OpModes.AutoTunePanel)));
            Descendants(zone).OfType<Servo4.OpModes.AutoTunePanel>().First().SetPropertyValue("AUTOTUNETYPE", type);
            string panelName = "AutoTune" + type + "Panel";
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == panelName)));
            Control tuning = Descendants(zone).First(c => c.GetType().Name == panelName);
            ProgressBar bar = Descendants(tuning).OfType<ProgressBar>().First();
            IParametersManagerPort pm = ((Servo4CommandServices.ICommandManager)Field(tuning, "commandManager")).DriveDevicePM;
            for (int i = 0; i < settings.Length; i += 2)
                pm.GetAttribute(Ram + settings[i] + "|ATB#Value").ChangeFromString(null, settings[i + 1]);

            Button start = Descendants(Find<Control>(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Start");
            Assert.True(IoStateTests.WaitFor(() => start.Enabled));
            Press(start);
            bool ended = IoStateTests.WaitFor(() => frame.Drive[PostTuneStatus + 1] == 2 && bar.Value == 100)
                && IoStateTests.WaitFor(() => pm.GetAttribute(Ram + "ID_P2_00|ATB#Value").AsString() == frame.Drive[PositionGain + 1].ToString());
            GiveBack(panel);
            frame.Release();
            return ended && frame.Drive[AutotuneMode + 1] == 0 && frame.Drive[Progress + 1] == 100;
        }

        [Fact]
        public void TheAutoTuneTabChoosesTheComfortTuningAndItsSettingsAndStartTunesTheDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            // The Autotune operating mode brings the AutoTune tab forward, where the user clicks Comfort.
            Control panel = ChooseAutotune(frame);
            Control zone = Find<Control>(panel, "OpModeZone");
            Form window = frame.ControlWindows.Single();
            TabControl tabs = ScreensTests.Find<TabControl>(window);
            Assert.True(IoStateTests.WaitFor(() => tabs.SelectedTab.Text == "AutoTune"));
            Control comfort = null;
            Assert.True(IoStateTests.WaitFor(() => (comfort = Descendants(tabs.SelectedTab).FirstOrDefault(c => c.Name == "comfortButton")) != null && comfort.Parent != null));
            Click(comfort);
            Servo4.TabPanel.AutoTuneTabPanelComfort settings = null;
            Assert.True(IoStateTests.WaitFor(() => (settings = ScreensTests.Find<Servo4.TabPanel.AutoTuneTabPanelComfort>(tabs.SelectedTab)) != null));
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c is Servo4.OpModes.AutoTune.AutoTuneComfortPanel)));
            // The positive distance of the movement; the negative one follows it (bidirectional cycle).
            TextBox distance = Descendants(Find<Control>(settings, "hdTuneDistPosEditControl")).OfType<TextBox>().First();
            typeof(Control).GetMethod("OnEnter", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(distance, new object[] { System.EventArgs.Empty });
            distance.Text = "500";
            typeof(Control).GetMethod("OnLeave", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(distance, new object[] { System.EventArgs.Empty });
            bool set = IoStateTests.WaitFor(() => frame.Drive[PositiveDistance + 1] == 500 && frame.Drive[NegativeDistance + 1] == unchecked((ushort)-500));
            // Start, in the command panel's proceed zone: the drive runs the comfort tuning and ends.
            Select(window, "Command");
            Button start = Descendants(Find<Control>(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Start");
            Assert.True(IoStateTests.WaitFor(() => start.Enabled));
            Press(start);
            bool ended = IoStateTests.WaitFor(() => frame.Drive[PostTuneStatus + 1] == 2 && frame.Drive[Progress + 1] == 100);
            GiveBack(panel);
            frame.Release();
            Assert.True(set);
            Assert.True(ended);
            Assert.True(frame.Drive[PositionGain + 1] > 35);
        }

        [Fact]
        public void MachineCycleAutotuneRunsItsStepsOnTheDriveAndEnds()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(Tune(frame, "MachineCycle", "ID_P2_31", "2"));
            // 10 steps of effort 2 raised the gain from 35.
            Assert.Equal(new ushort[] { 2, 55 }, new[] { frame.Drive[MachineCycleEffort + 1], frame.Drive[PositionGain + 1] });
        }

        [Fact]
        public void GlobalGainAdjustmentShowsTheDrivesGainAndAppliesTheRaisedOne()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            Assert.True(frame.GoOnline());
            frame.Drive[GlobalGain + 1] = 120;
            bool shown = false, applied = false;
            frame.DialogUser = dialog =>
            {
                Servo4GraphicControls.Numeric.Servo4UpDownFactorEditControl gain = Find<Servo4GraphicControls.Numeric.Servo4UpDownFactorEditControl>(dialog, "globalGainUpDown");
                shown = IoStateTests.WaitFor(() => Descendants(gain).OfType<TextBox>().Single().Text == "120");
                // The up button raises the gain by its factor 1.1, Apply writes it to the drive.
                Press(Find<Control>(gain, "upButton"));
                Click(Find<Control>(dialog, "applyButton"));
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

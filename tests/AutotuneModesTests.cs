using System.Linq;
using System.Windows.Forms;
using Frame;
using ParametersManager.Architecture;
using Xunit;
using static Tests.CommandZonesTests;

namespace Tests
{
    // The comfort and machine cycle autotunes of the drive's command panel (065) and the global gain
    // adjustment (055), against the simulated drive while online.
    public class AutotuneModesTests
    {
        private const int AutotuneMode = 960, Progress = 962, PostTuneStatus = 966, PositionGain = 968,
            ComfortCycles = 980, ComfortStiffness = 982, MachineCycleEffort = 984, GlobalGain = 986;
        private const string Ram = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#";

        /// <summary>
        /// Grabs the control, chooses the Autotune operating mode and the tuning of that type (as the
        /// AutoTune tab's buttons set it), sets the DTM's tuning parameters and presses Start; true
        /// once the drive ended the tuning (100 %, post tune status 2) and the DTM read the tuned gain back.
        /// </summary>
        private static bool Tune(FrameWindow frame, string type, params string[] settings)
        {
            Control panel = Open(frame);
            frame.Drive[PositionGain + 1] = 35;
            Assert.True(Grab(frame, panel));
            Control zone = Find<Control>(panel, "OpModeZone");
            Assert.True(IoStateTests.WaitFor(() => zone.Enabled));
            Choose(panel, "Autotune");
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
            frame.Release();
            return ended && frame.Drive[AutotuneMode + 1] == 0 && frame.Drive[Progress + 1] == 100;
        }

        [Fact]
        public void ComfortAutotuneRunsItsCyclesOnTheDriveAndEnds()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(Tune(frame, "Comfort", "ID_P9_20", "10", "ID_P9_23", "3"));
            // 10 cycles of stiffness 3 raised the gain from 35.
            Assert.Equal(new ushort[] { 10, 3, 65 }, new[] { frame.Drive[ComfortCycles + 1], frame.Drive[ComfortStiffness + 1], frame.Drive[PositionGain + 1] });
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

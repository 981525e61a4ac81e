/*
 * Runs the easy autotune through the drive's command panel against the simulated drive and checks
 * the result in the drive's words. It reuses the CommandZonesTests helpers in a fixed order: open
 * the panel, grab control, choose the Autotune mode, switch the tuning type to Easy, then press
 * Start. Each wait's result is stored in a local before GiveBack and Release run, so the drive is
 * handed back and the frame released even when a wait times out. The assertions come only after
 * that cleanup.
 */
using System.Linq;
using System.Windows.Forms;
using Frame;
using Xunit;
using static Tests.CommandZonesTests;

namespace Tests
{
    // The easy autotune of the drive's command panel (Servo4), against the simulated drive while online.
    public class AutotuneTests
    {
        /// <summary>
        /// Base addresses in the simulated drive's word table; the test reads the word one past
        /// each of them.
        /// </summary>
        private const int AutotuneMode = 960, Progress = 962, PostTuneStatus = 966, PositionGain = 968;

        [Fact]
        public void EasyAutotuneRunsItsStepsOnTheDriveAndEnds()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Control panel = Open(frame);
            Assert.True(Grab(frame, panel));
            Control zone = Find<Control>(panel, "OpModeZone");
            Assert.True(IoStateTests.WaitFor(() => zone.Enabled));

            // The Autotune operating mode, then the easy tuning as the AutoTune tab's Easy button sets it.
            Choose(panel, "Autotune");
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == "AutoTunePanel")));
            ((Servo4.OpModes.AutoTunePanel)Descendants(zone).First(c => c.GetType().Name == "AutoTunePanel")).SetPropertyValue("AUTOTUNETYPE", "Easy");
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == "AutoTuneEasyPanel")));
            Control easy = Descendants(zone).First(c => c.GetType().Name == "AutoTuneEasyPanel");
            ProgressBar bar = Descendants(easy).OfType<ProgressBar>().First();
            // The command manager is a private field of the easy panel, reached through Field. The
            // gain attribute comes from its parameters manager so it can be compared, as a string,
            // with the drive's gain word at the end.
            ParametersManager.Valorizations.Attributes.IAttribute gain = ((Servo4CommandServices.ICommandManager)Field(easy, "commandManager")).DriveDevicePM
                .GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P2_00|ATB#Value");

            // Start: the drive tunes step by step up to 100 %, and the tuned gain comes back.
            Button start = Descendants(Find<Control>(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Start");
            Assert.True(IoStateTests.WaitFor(() => start.Enabled));
            Press(start);
            // A non-zero post-tune word shows the drive took the Start. A value of 2 together with
            // a full bar is taken as the end.
            bool started = IoStateTests.WaitFor(() => frame.Drive[PostTuneStatus + 1] != 0);
            bool ended = IoStateTests.WaitFor(() => frame.Drive[PostTuneStatus + 1] == 2 && bar.Value == 100);
            bool tuned = IoStateTests.WaitFor(() => gain.AsString() == frame.Drive[PositionGain + 1].ToString());
            GiveBack(panel);
            frame.Release();
            Assert.True(started);
            Assert.True(ended);
            Assert.True(tuned);
            // After the run, the mode word must be back to 0 and the progress word must hold 100.
            Assert.Equal(0, frame.Drive[AutotuneMode + 1]);
            Assert.Equal(100, frame.Drive[Progress + 1]);
        }
    }
}

using System.Linq;
using System.Windows.Forms;
using Frame;
using Servo4GraphicControls.SegmentDisplay;
using Xunit;
using static Tests.CommandZonesTests;

namespace Tests
{
    // The State and Global zones of the drive's command panel (Servo4), in the Command tab, against
    // the simulated drive while online.
    public class CommandStateZoneTests
    {
        private const int Speed = 700, AlarmCode = 702;

        [Fact]
        public void TheStateZoneFollowsTheDrivesDisplayAndItsFaultResetClearsTheAlarm()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Control panel = Open(frame);
            Control state = Find<Control>(panel, "StateZone"), global = Find<Control>(panel, "GlobalZone");
            SevenSegmentArray display = Find<SevenSegmentArray>(state, "sevenSegmentArray");
            // The drive's display at power-on, " rdY", then "run": P10-01 holds digits 1 to 4, P10-02 digit 5.
            bool ready = IoStateTests.WaitFor(() => display.Value.SequenceEqual(new[] { 0, 0x50, 0x5E, 0x6E, 0 }));
            frame.Drive[SimulatedDrive.Display] = 0x0050;
            frame.Drive[SimulatedDrive.Display + 1] = 0x1C54;
            bool running = IoStateTests.WaitFor(() => display.Value.SequenceEqual(new[] { 0, 0x50, 0x1C, 0x54, 0 }));
            // The Global zone shows the drive's speed by its label.
            frame.Drive[Speed + 1] = 1234;
            bool speed = IoStateTests.WaitFor(() => Descendants(global).OfType<Label>().Select(label => label.Text).ToArray() is string[] texts
                && texts.Contains("Speed") && texts.Contains("1234"));
            // With the control grabbed, Fault reset writes 0 to the drive's alarm code P0-01.
            frame.Drive[AlarmCode + 1] = 13;
            Assert.True(Grab(frame, panel));
            Button reset = Find<Button>(state, "resetButton");
            bool enabled = IoStateTests.WaitFor(() => reset.Enabled);
            Click(reset);
            bool cleared = IoStateTests.WaitFor(() => frame.Drive[AlarmCode + 1] == 0);
            GiveBack(panel);
            frame.Release();
            Assert.True(ready);
            Assert.True(running);
            Assert.True(speed);
            Assert.Equal("Fault reset", reset.Text);
            Assert.True(enabled);
            Assert.True(cleared);
        }
    }
}

using System.Linq;
using System.Windows.Forms;
using Frame;
using Xunit;
using static Tests.CommandZonesTests;

namespace Tests
{
    // The lists of the AutoTune tab's Comfort screen (065), against the simulated drive while online.
    public class AutotuneComfortListsTests
    {
        private const int TuningCycle = 980, NegativeDistance = 2358;

        [Fact]
        public void TheComfortScreensListsOfferTheTuningCyclesAndSmoothingModesAndAUnidirectionalCycleCopiesTheDistance()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            // The Autotune operating mode brings the AutoTune tab forward, where the user clicks Comfort.
            Control panel = Open(frame);
            Assert.True(Grab(frame, panel));
            Assert.True(IoStateTests.WaitFor(() => Find<Control>(panel, "OpModeZone").Enabled));
            Choose(panel, "Autotune");
            TabControl tabs = ScreensTests.Find<TabControl>(frame.ControlWindows.Single());
            Control comfort = null;
            Assert.True(IoStateTests.WaitFor(() => tabs.SelectedTab.Text == "AutoTune" && (comfort = Descendants(tabs.SelectedTab).FirstOrDefault(c => c.Name == "comfortButton")) != null && comfort.Parent != null));
            Click(comfort);
            Servo4.TabPanel.AutoTuneTabPanelComfort settings = null;
            Assert.True(IoStateTests.WaitFor(() => (settings = ScreensTests.Find<Servo4.TabPanel.AutoTuneTabPanelComfort>(tabs.SelectedTab)) != null));
            ComboBox cycle = Descendants(Find<Control>(settings, "hdTuneCycleComboControl")).OfType<ComboBox>().Single();
            ComboBox smoothing = Descendants(Find<Control>(settings, "moveSmoothModeComboControl")).OfType<ComboBox>().Single();
            string[] cycles = cycle.Items.Cast<string>().ToArray(), modes = smoothing.Items.Cast<string>().ToArray();
            string shown = cycle.Text;
            // The user chooses the unidirectional cycle: the drive gets it, and the negative distance the positive one.
            cycle.SelectedItem = "Unidirectional";
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(cycle, new object[] { System.EventArgs.Empty });
            bool copied = IoStateTests.WaitFor(() => frame.Drive[TuningCycle + 1] == 1 && frame.Drive[NegativeDistance] == 0 && frame.Drive[NegativeDistance + 1] == 1000);
            GiveBack(panel);
            frame.Release();
            Assert.Equal(new[] { "Bidirectional", "Unidirectional" }, cycles);
            Assert.Equal("Bidirectional", shown);
            Assert.Equal(new[] { "Moving average", "Low-pass filter" }, modes);
            Assert.True(copied);
        }
    }
}

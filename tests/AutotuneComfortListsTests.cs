/*
 * Opens the AutoTune Comfort screen of the simulated drive, online over Modbus serial, and checks
 * the choices its combo boxes offer and what picking one sets. OpenComfort grabs the control,
 * picks the Autotune operating mode and clicks Comfort, waiting at each step for the screen to
 * catch up. Each test reads a list and its first shown item, commits a choice as a user would and
 * records the effect. Both tests give the control back and release the frame before any assertion.
 * Open, Grab, Find, Choose, Click, Descendants and GiveBack come from CommandZonesTests through
 * using static.
 */
using System.Linq;
using System.Windows.Forms;
using Frame;
using Xunit;
using static Tests.CommandZonesTests;

namespace Tests
{
    // The lists of the AutoTune tab's Comfort screen (Servo4.TabPanel), against the simulated drive while online.
    public class AutotuneComfortListsTests
    {
        /// <summary>
        /// These are register addresses. The cycle is read at the second register of its pair,
        /// while the negative distance is checked in both of its registers.
        /// </summary>
        private const int TuningCycle = 980, NegativeDistance = 2358;

        /// <summary>Grabs the control and chooses the Autotune operating mode, which brings the AutoTune tab forward, where the user clicks Comfort.</summary>
        private static Servo4.TabPanel.AutoTuneTabPanelComfort OpenComfort(FrameWindow frame, out Control panel)
        {
            panel = Open(frame);
            Assert.True(Grab(frame, panel));
            Control zone = Find<Control>(panel, "OpModeZone");
            // The operating mode is chosen only once the op-mode zone is enabled.
            Assert.True(IoStateTests.WaitFor(() => zone.Enabled));
            Choose(panel, "Autotune");
            // Exactly one control window must be open here, since Single throws otherwise.
            TabControl tabs = ScreensTests.Find<TabControl>(frame.ControlWindows.Single());
            Control comfort = null;
            // The test waits until the AutoTune tab is selected and its Comfort button exists with
            // a parent, so the click goes to a control that is on screen.
            Assert.True(IoStateTests.WaitFor(() => tabs.SelectedTab.Text == "AutoTune" && (comfort = Descendants(tabs.SelectedTab).FirstOrDefault(c => c.Name == "comfortButton")) != null && comfort.Parent != null));
            Click(comfort);
            Servo4.TabPanel.AutoTuneTabPanelComfort settings = null;
            // Two things must be up before returning: the settings screen in the tab, whose lists
            // the tests read, and the AutoTuneComfortPanel in the op-mode zone, whose values they
            // check.
            Assert.True(IoStateTests.WaitFor(() => (settings = ScreensTests.Find<Servo4.TabPanel.AutoTuneTabPanelComfort>(tabs.SelectedTab)) != null
                && Descendants(zone).Any(c => c is Servo4.OpModes.AutoTune.AutoTuneComfortPanel)));
            return settings;
        }

        [Fact]
        public void TheComfortScreensCriterionListOffersTheFourCriteriaAndTheChosenOneIsTheComfortTuningsMode()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Servo4.TabPanel.AutoTuneTabPanelComfort settings = OpenComfort(frame, out Control panel);
            // The criterion list must be the only combo box inside ATModeServo4ComboControl.
            ComboBox criterion = Descendants(Find<Control>(settings, "ATModeServo4ComboControl")).OfType<ComboBox>().Single();
            string[] criteria = criterion.Items.Cast<string>().ToArray();
            string shown = criterion.Text;
            // The user chooses the last criterion: the comfort tuning's mode (which Start writes to P2-32) is its code, 53.
            criterion.SelectedItem = "Minimum position tracking error without antivibration";
            // As in ApplicativeFunctionsTests.Choose, SelectionChangeCommitted is raised through
            // reflection, because setting SelectedItem from code does not raise it.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(criterion, new object[] { System.EventArgs.Empty });
            Servo4.OpModes.AutoTune.AutoTuneComfortPanel tuning = Descendants(Find<Control>(panel, "OpModeZone")).OfType<Servo4.OpModes.AutoTune.AutoTuneComfortPanel>().First();
            // The mode is read from the comfort panel's valueATMODE field straight after the
            // commit.
            Servo4.OpModes.AutoTune.AutoTuneEasyPanel.ATMODE mode = tuning.valueATMODE;
            // The control is given back and the frame released before any assertion, so a failing
            // comparison does not leave them held; using also disposes the frame when the test
            // ends.
            GiveBack(panel);
            frame.Release();
            Assert.Equal(new[] { "Minimum settling time with antivibration", "Minimum position tracking error with antivibration",
                "Minimum settling time without antivibration", "Minimum position tracking error without antivibration" }, criteria);
            Assert.Equal("Minimum settling time with antivibration", shown);
            Assert.Equal(Servo4.OpModes.AutoTune.AutoTuneEasyPanel.ATMODE.COMFORTUNING_MinimumPositionTrackingError_wo_Antivibration, mode);
        }

        [Fact]
        public void TheComfortScreensListsOfferTheTuningCyclesAndSmoothingModesAndAUnidirectionalCycleCopiesTheDistance()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Servo4.TabPanel.AutoTuneTabPanelComfort settings = OpenComfort(frame, out Control panel);
            ComboBox cycle = Descendants(Find<Control>(settings, "hdTuneCycleComboControl")).OfType<ComboBox>().Single();
            ComboBox smoothing = Descendants(Find<Control>(settings, "moveSmoothModeComboControl")).OfType<ComboBox>().Single();
            string[] cycles = cycle.Items.Cast<string>().ToArray(), modes = smoothing.Items.Cast<string>().ToArray();
            // This is read before the choice, so it holds the list's initial item.
            string shown = cycle.Text;
            // The user chooses the unidirectional cycle: the drive gets it, and the negative distance the positive one.
            cycle.SelectedItem = "Unidirectional";
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(cycle, new object[] { System.EventArgs.Empty });
            // The drive must show cycle 1 and the negative distance's register pair as 0 and 1000,
            // meaning the positive distance was copied over. The result is kept in copied and
            // asserted only after the release.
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

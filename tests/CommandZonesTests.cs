/*
 * Holds shared helpers and their own tests for the zones of the drive's command panel, run in a
 * non-interactive frame over the simulated drive. Other test classes import the helpers
 * statically. Open must run first: it starts, goes online, sets a standstill status and waits for
 * the Command tab's panel. Grab must come before the operating-mode and power zones are usable,
 * and GiveBack before Release, or the drive stays held. Clicks, mouse presses and focus changes
 * are raised by invoking the controls' protected On* methods through reflection, as no real input
 * happens. Each test stores its waits in locals, releases the frame, and only then asserts.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using Servo4;
using Servo4utils;
using Xunit;

namespace Tests
{
    // The drive's command panel (Servo4) and its zones, in the Command tab of the device view that the
    // frame opened, against the simulated drive while online.
    public class CommandZonesTests
    {
        /// <summary>
        /// Word addresses in the simulated drive. StatusWord is written at its base; the other
        /// words are read one past their base.
        /// </summary>
        private const int StatusWord = 800, AccessInfo = 802, ExclusiveAccess = 804, Inhibit = 808, Jog = 810, JogSpeed = 812;

        /// <summary>
        /// Walks the type and each base type, because GetField on a derived type does not return
        /// private fields declared in a base class. Returns null when no type in the chain declares
        /// the name.
        /// </summary>
        internal static object Field(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return field.GetValue(owner);
            }
            return null;
        }

        internal static T Find<T>(Control control, string name) where T : Control
        {
            // Searches all nested children. First throws when no control has that name, and the
            // cast throws when the first match is of another type.
            return (T)control.Controls.Find(name, true).First();
        }

        // Goes online, opens the device view and its Command tab, the drive's command panel.
        internal static Control Open(FrameWindow frame)
        {
            Assert.True(frame.Start(null));
            Assert.True(frame.GoOnline());
            // The motor stands still.
            frame.Drive[StatusWord] = 0x0004;
            string deviceView = DriveFunctionsTests.FunctionId(frame, "Device view");
            Assert.True(frame.OpenFunction(deviceView));
            // Single requires exactly one control window to be open, or it throws.
            Form window = frame.ControlWindows.Single();
            window.Show();
            Select(window, "Command");
            Servo4SystemCommandPanel panel = null;
            // The lambda assigns panel while it polls, so the returned panel is the one found once
            // its AccessZone exists.
            Assert.True(IoStateTests.WaitFor(() => (panel = ScreensTests.Find<Servo4SystemCommandPanel>(window)) != null && Descendants(panel).Any(c => c.Name == "AccessZone")));
            return panel;
        }

        // Selects the device view's tab of that title, as the user clicks it.
        internal static void Select(Control window, string title)
        {
            TabControl tabs = ScreensTests.Find<TabControl>(window);
            // Single throws if no tab, or more than one, carries that title.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == title);
        }

        internal static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            // Pre-order and lazy: each child comes before its own descendants, and the tree is
            // walked anew on every enumeration. Polling lambdas therefore see controls that are
            // added later.
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        internal static void Click(Control control)
        {
            // Raises Click on any Control, not only on buttons, without going through a real mouse
            // click.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        // Presses and releases a button, as the proceed zone's buttons act on the mouse.
        internal static void Press(Control button)
        {
            // One left click at (1, 1) with no wheel delta.
            MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { left });
            // Down and up are sent back to back. The jog test sends them separately to observe the
            // held state.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { left });
        }

        // Grabs the control of the drive from the access zone, the drive granting it.
        internal static bool Grab(FrameWindow frame, Control panel)
        {
            Control access = Find<Control>(panel, "AccessZone");
            Button enable = Find<Button>(access, "enableButton");
            // Returns false instead of asserting, so the caller decides how a refused grab fails.
            if (!IoStateTests.WaitFor(() => enable.Enabled))
                return false;
            Click(enable);
            // Control counts as granted once the access zone's disable button becomes enabled.
            return IoStateTests.WaitFor(() => Find<Button>(access, "disableButton").Enabled);
        }

        // Gives the control of the drive back from the access zone, as the user does before the
        // frame goes offline: while the command panel holds the drive, the DTM refuses to go
        // offline and to be released, and its threads would go on polling the drive.
        internal static void GiveBack(Control panel)
        {
            Control access = Find<Control>(panel, "AccessZone");
            Click(Find<Button>(access, "disableButton"));
            // The wait's result is ignored, so a slow release does not fail the test here.
            IoStateTests.WaitFor(() => Find<Button>(access, "enableButton").Enabled);
        }

        private static ComboBox OpModes(Control panel)
        {
            return Find<ComboBox>(Find<Control>(panel, "OpModeZone"), "opModesComboBox");
        }

        // Chooses the operating mode of that title in the operating mode zone, as the user does.
        internal static void Choose(Control panel, string title)
        {
            ComboBox modes = OpModes(panel);
            // The result is ignored. If the list never fills, the Single on the next line throws
            // instead.
            IoStateTests.WaitFor(() => modes.Items.Count > 1);
            modes.SelectedItem = modes.Items.Cast<object>().Single(item => item.ToString() == title);
            // Setting SelectedItem in code does not raise SelectionChangeCommitted, which WinForms
            // raises only for user changes. The event is therefore invoked directly so the panel
            // loads the mode.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(modes, new object[] { EventArgs.Empty });
        }

        private static FrameWindow NewFrame()
        {
            return new FrameWindow { Interactive = false, Bus = "modbusserial" };
        }

        [Fact]
        public void GrabControlTakesTheDrivesExclusiveAccessAndReleaseGivesItBack()
        {
            using FrameWindow frame = NewFrame();
            Control panel = Open(frame);
            bool controlled = Grab(frame, panel);
            // Read right after the grab, before the release changes them. Both are compared as a
            // pair with exact expected values below.
            int exclusive = frame.Drive[ExclusiveAccess + 1], granted = frame.Drive[AccessInfo + 1];
            // Release: the drive releases the access, and the control can be grabbed again.
            Click(Find<Button>(Find<Control>(panel, "AccessZone"), "disableButton"));
            // The release counts as done only when the enable button is back and the
            // operating-mode zone is disabled again.
            bool released = IoStateTests.WaitFor(() => Find<Button>(Find<Control>(panel, "AccessZone"), "enableButton").Enabled && !Find<Control>(panel, "OpModeZone").Enabled);
            int exclusiveAfter = frame.Drive[ExclusiveAccess + 1], grantedAfter = frame.Drive[AccessInfo + 1];
            frame.Release();
            Assert.True(controlled);
            Assert.Equal(new[] { 1, 0x0301 }, new[] { exclusive, granted });
            Assert.True(released);
            Assert.Equal(new[] { 0, 0 }, new[] { exclusiveAfter, grantedAfter });
        }

        [Fact]
        public void ReleaseWhileTheMotorTurnsAsksOnceAndWaitsForStandstill()
        {
            using FrameWindow frame = NewFrame();
            Control panel = Open(frame);
            Assert.True(Grab(frame, panel));
            // The motor turns: the release waits for its standstill, asking the user once.
            frame.Drive[StatusWord] = 0x0000;
            // Pause so the changed status word is read before the release is clicked.
            Thread.Sleep(500);
            // The log length is taken here so that only lines written after the click are counted.
            int before = frame.Log.Count;
            Click(Find<Button>(Find<Control>(panel, "AccessZone"), "disableButton"));
            // Pumps the message loop for about two seconds (40 × 50 ms) while the motor turns. The
            // popup and the waiting release get to run, and repeated asks would show up in the
            // log.
            for (int i = 0; i < 40; i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            int asked = frame.Log.Skip(before).Count(line => line.Contains("ReleaseControlPopup"));
            frame.Drive[StatusWord] = 0x0004;
            // After standstill is restored, the pending release has to clear the exclusive-access
            // word by itself.
            bool released = IoStateTests.WaitFor(() => frame.Drive[ExclusiveAccess + 1] == 0);
            frame.Release();
            Assert.Equal(1, asked);
            Assert.True(released);
        }

        [Fact]
        public void PowerOnEnablesThePowerStageOfTheDrive()
        {
            using FrameWindow frame = NewFrame();
            Control panel = Open(frame);
            Assert.True(Grab(frame, panel));
            Control power = Find<Control>(panel, "PowerZone");
            Button on = Find<Button>(power, "enableButton");
            Assert.True(IoStateTests.WaitFor(() => on.Enabled));
            Click(on);
            // Power on is written to the drive as a 1 in the inhibit word.
            bool written = IoStateTests.WaitFor(() => frame.Drive[Inhibit + 1] == 1);
            // The drive switches its power stage on.
            frame.Drive[StatusWord] = 0x0007;
            // The panel marks the active power state with a bold button font, and only after the
            // drive reports it.
            bool shown = IoStateTests.WaitFor(() => on.Font.Bold);
            GiveBack(panel);
            frame.Release();
            Assert.True(written);
            Assert.True(shown);
        }

        [Fact]
        public void ThePowerZoneShowsAPowerStageThatIsOnBeforeItOpens()
        {
            using FrameWindow frame = NewFrame();
            Assert.True(frame.Start(null));
            // Taken before GoOnline to read the DTM's own view of the power state.
            IKernel kernel = (IKernel)Field(frame.Dtm, "archiLayer");
            Assert.True(frame.GoOnline());
            // The drive's power stage is on before the command panel opens, and stays on.
            frame.Drive[StatusWord] = 0x0007;
            // Waits until the DTM has read the power state as "1", so the panel opens with that
            // state already known.
            Assert.True(IoStateTests.WaitFor(() => ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Power|ATB#Value").AsString() == "1"));
            Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Device view")));
            Form window = frame.ControlWindows.Single();
            window.Show();
            Select(window, "Command");
            Control power = null;
            // Open is not used here because it writes a standstill status word over the power-on
            // state. The panel is found under the window instead.
            Assert.True(IoStateTests.WaitFor(() => (power = Descendants(window).FirstOrDefault(c => c.Name == "PowerZone")) != null));
            // On must be bold and Off not bold; both fonts are checked in the same poll.
            bool shown = IoStateTests.WaitFor(() => Find<Button>(power, "enableButton").Font.Bold && !Find<Button>(power, "disableButton").Font.Bold);
            frame.Release();
            Assert.True(shown);
        }

        [Fact]
        public void AnOperatingModeIsRefusedWithoutControlAndChosenWithIt()
        {
            using FrameWindow frame = NewFrame();
            Control panel = Open(frame);
            Control zone = Find<Control>(panel, "OpModeZone");
            // zone.Enabled is checked once, after the wait and before any Grab.
            bool refused = IoStateTests.WaitFor(() => Find<Button>(panel, "enableButton").Enabled) && !zone.Enabled;
            Assert.True(Grab(frame, panel));
            bool allowed = IoStateTests.WaitFor(() => zone.Enabled);
            Choose(panel, "Jog");
            bool loaded = IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == "JogPanel"));
            GiveBack(panel);
            frame.Release();
            Assert.True(refused);
            Assert.True(allowed);
            Assert.True(loaded);
        }

        [Fact]
        public void JogSendsItsSpeedAndDirectionAndStopsWhenReleased()
        {
            using FrameWindow frame = NewFrame();
            Control panel = Open(frame);
            Assert.True(Grab(frame, panel));
            Control zone = Find<Control>(panel, "OpModeZone");
            Assert.True(IoStateTests.WaitFor(() => zone.Enabled));
            Choose(panel, "Jog");
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == "JogPanel")));
            Control jog = Descendants(zone).First(c => c.GetType().Name == "JogPanel");
            TextBox speed = Descendants(Find<Control>(jog, "stepInControl")).OfType<TextBox>().First();
            // Focus enters, the text changes, then focus leaves, as a user edits the box. The
            // speed is expected in the drive only after the leave.
            typeof(Control).GetMethod("OnEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(speed, new object[] { EventArgs.Empty });
            speed.Text = "300";
            typeof(Control).GetMethod("OnLeave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(speed, new object[] { EventArgs.Empty });
            bool speedSent = IoStateTests.WaitFor(() => frame.Drive[JogSpeed + 1] == 300);
            Button forward = Descendants(Find<Control>(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == ">");
            Assert.True(IoStateTests.WaitFor(() => forward.Enabled));
            MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            // The press is split from the release so the held state (jog word 1) can be seen
            // before OnMouseUp sets it back to 0.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(forward, new object[] { left });
            bool forwardSent = IoStateTests.WaitFor(() => frame.Drive[Jog + 1] == 1);
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(forward, new object[] { left });
            bool stopped = IoStateTests.WaitFor(() => frame.Drive[Jog + 1] == 0);
            GiveBack(panel);
            frame.Release();
            Assert.True(speedSent);
            Assert.True(forwardSent);
            Assert.True(stopped);
        }
    }
}

/*
 * Runs the applicative functions of Servo4.ApplicativeFunctions from the frame's function menu
 * against the simulated drive. It checks what each function writes to the drive's registers or
 * shows on screen. Each test brings a frame online, runs functions by their menu label and
 * releases the frame in a finally block. Functions that open a form are driven through RunInForm,
 * which acts in the form from a helper thread. The brake function's dialog is answered through the
 * frame's DialogUser callback instead. The panel tests open the device view first, because later
 * functions add their tabs to its TabControl.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Frame;
using Xunit;

namespace Tests
{
    // The eight applicative functions of Servo4.ApplicativeFunctions that the drive's menu offers beside the first five,
    // run from the frame's menu against the simulated drive.
    public class ApplicativeFunctionsTests
    {
        /// <summary>
        /// These are register addresses on the simulated drive. Every read and write below goes to
        /// the register after the address, the second of a pair: AutotuneComfortListsTests finds 0
        /// in the first and 1000 in the second for one distance.
        /// </summary>
        private const int PositionGain = 968, PositionGain2 = 1204, SetCopy = 1202, CalculateController = 1206, UserReset = 1208,
            Encoder1Position = 1200, BrakeRelease = 1210, PositionCapture = 1226, PositionRegisterStart = 1214,
            PositionRegisterStatus = 1212;

        /// <summary>
        /// Finds the function's id from its menu label through DriveFunctionsTests.FunctionId and
        /// opens it. The result is whatever FrameWindow.OpenFunction returns, which the tests
        /// assert is true.
        /// </summary>
        private static bool Run(FrameWindow frame, string label)
        {
            return frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, label));
        }

        // Acts in the modal form of that title that the function shows on its own thread, and waits for the function's end.
        private static bool RunInForm(FrameWindow frame, string label, string title, Action<Form> user)
        {
            // The watcher starts before Run so it is already polling when the form appears. It
            // checks the open forms every 50 ms for at most 200 rounds, so it gives up after about
            // ten seconds.
            Thread thread = new Thread(() =>
            {
                Form form = null;
                // Only a visible form whose title matches exactly is used.
                for (int i = 0; i < 200 && (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == title && f.Visible)) == null; i++)
                    Thread.Sleep(50);
                if (form != null)
                    form.Invoke(new Action(() => user(form)));
            }) { IsBackground = true };
            thread.Start();
            bool started = Run(frame, label);
            // The wait is bounded at 15 s so a stuck form cannot hang the test. If the form never
            // appears, the action is skipped and the return value still only says whether the
            // function started, so tests also assert on the values the action captured.
            thread.Join(15000);
            return started;
        }

        [Fact]
        public void CopyCalculateAndUserResetWriteTheirCommandsAndTheDriveChangesTheControllerSets()
        {
            FrameWindow frame = DriveFunctionsTests.Online();
            try
            {
                // Set 1's gain gets a known value so the copy can be seen in set 2.
                frame.Drive[PositionGain + 1] = 50;
                Assert.True(Run(frame, "Copy controller set 1 to set 2"));
                // Each result is read right after its function, because later functions change the
                // same registers: the reset moves set 2's gain from the copied 50 to 35.
                int copy = frame.Drive[SetCopy + 1], copied = frame.Drive[PositionGain2 + 1];
                Assert.True(Run(frame, "Calculate controller parameters"));
                int calculate = frame.Drive[CalculateController + 1], calculated = frame.Drive[PositionGain + 1];
                Assert.True(Run(frame, "Reset user parameters"));
                int reset = frame.Drive[UserReset + 1], factory = frame.Drive[PositionGain2 + 1];

                // The command registers read 1 after the copy and the calculation and 0xFFFF after
                // the reset. The gains 40 and 35 are the values the simulated drive writes.
                Assert.Equal(new[] { 1, 50 }, new[] { copy, copied });
                Assert.Equal(new[] { 1, 40 }, new[] { calculate, calculated });
                Assert.Equal(new[] { 0xFFFF, 35 }, new[] { reset, factory });
                // A failed service shows up only as a log line, not as a false return value, so
                // the log is checked as well.
                Assert.DoesNotContain(frame.Log, line => line.Contains("Error while executing service"));
            }
            finally
            {
                frame.Release();
            }
        }

        [Fact]
        public void SetEncoderPositionWritesThePositionAndTheBrakeIsReleasedThenApplied()
        {
            // This frame goes online over the Modbus serial bus through DeviceTabsTests.Online,
            // not DriveFunctionsTests.Online.
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            DeviceTabsTests.Online(frame);
            try
            {
                string shown = null;
                Assert.True(RunInForm(frame, "Set encoder position", "Set encoder position", form =>
                {
                    // The form's non-empty label texts are joined with "|", and the assertion
                    // expects only one: the position's caption.
                    shown = string.Join("|", CommandZonesTests.Descendants(form).OfType<Label>().Select(l => l.Text).Where(t => t != ""));
                    // The position goes into the form's first text box, and the accept button
                    // confirms it.
                    CommandZonesTests.Descendants(form).OfType<TextBox>().First().Text = "1234";
                    CommandZonesTests.Click(form.AcceptButton as Button);
                }));
                int position = frame.Drive[Encoder1Position + 1];
                int released = -1;
                // The callback must be set before Run. It confirms the brake dialog, waits for the
                // brake register to read 1, and records that value while the dialog is still open.
                frame.DialogUser = dialog =>
                {
                    CommandZonesTests.Click(CommandZonesTests.Find<Button>(dialog, "buttonOk"));
                    IoStateTests.WaitFor(() => frame.Drive[BrakeRelease + 1] == 1);
                    released = frame.Drive[BrakeRelease + 1];
                };
                Assert.True(Run(frame, "Release holding brake"));
                // This read happens after Run returns, once the dialog has closed; 0 means the
                // brake is applied again.
                int applied = frame.Drive[BrakeRelease + 1];

                Assert.Equal("Absolute position of encoder 1", shown);
                Assert.Equal(1234, position);
                Assert.Equal(1, released);
                Assert.Equal(0, applied);
            }
            finally
            {
                frame.Release();
            }
        }

        [Fact]
        public void TheUserLevelDialogOffersTheLevelsAndKeepsTheChosenOne()
        {
            FrameWindow frame = DriveFunctionsTests.Online();
            try
            {
                // The first run picks Expert and accepts. The second run only reads the combo box
                // and cancels, so its text shows the level that was kept and nothing new is
                // written.
                string[] levels = null;
                string chosen = null;
                Assert.True(RunInForm(frame, "User level", "User level", form =>
                {
                    ComboBox combo = CommandZonesTests.Descendants(form).OfType<ComboBox>().Single();
                    levels = combo.Items.Cast<string>().ToArray();
                    combo.SelectedItem = "Expert";
                    CommandZonesTests.Click(form.AcceptButton as Button);
                }));
                Assert.True(RunInForm(frame, "User level", "User level", form =>
                {
                    chosen = CommandZonesTests.Descendants(form).OfType<ComboBox>().Single().Text;
                    CommandZonesTests.Click(form.CancelButton as Button);
                }));

                Assert.Equal(new[] { "Basic", "Advanced", "Expert" }, levels);
                Assert.Equal("Expert", chosen);
            }
            finally
            {
                frame.Release();
            }
        }

        // Selects the item of that text in the control's combo box, as the user does.
        private static void Choose(Control control, string item)
        {
            ComboBox combo = CommandZonesTests.Descendants(control).OfType<ComboBox>().Single();
            combo.SelectedItem = item;
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(combo, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Waits, up to WaitFor's limit, for a tab page with that title, then selects it and
        /// returns it. Returns null if the page never appears, which the tests check with NotNull.
        /// </summary>
        private static Control ShownTab(TabControl tabs, string title)
        {
            TabPage page = null;
            if (IoStateTests.WaitFor(() => (page = tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Text == title)) != null))
                tabs.SelectedTab = page;
            return page;
        }

        [Fact]
        public void PositionRegisterAndCaptureShowTheirTabsInTheDeviceView()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            DeviceTabsTests.Online(frame);
            try
            {
                Assert.True(Run(frame, "Device view"));
                // The device view opens a new control window, and its TabControl is where later
                // functions add their tabs, so it is taken from the last window.
                TabControl tabs = ScreensTests.Find<TabControl>(frame.ControlWindows.Last());
                Assert.True(Run(frame, "Position register"));
                Control register = ShownTab(tabs, "Position register");
                Assert.NotNull(register);
                Control status = null;
                // The status label shows up only after the tab does, so the test waits for it
                // before reading its first text.
                Assert.True(IoStateTests.WaitFor(() => (status = register.Controls.Find("PositionRegister1label", true).FirstOrDefault()) != null));
                string before = status.Text;
                // Only the captions of visible group boxes are compared, in the order the control
                // tree holds them.
                string[] captions = CommandZonesTests.Descendants(register).OfType<GroupBox>().Where(g => g.Visible).Select(g => g.Text).ToArray();
                // Start on channel 1 reaches the drive, which sets the register's output; its status shows it.
                Choose(register.Controls.Find("Servo4ComboControl2", true).Single(), "Start");
                // Each step stores its outcome in a boolean and the assertions come at the end, so
                // later steps still run. The register at PositionRegisterStart + 1 reads 1 once
                // the Start command reaches the drive.
                bool started = IoStateTests.WaitFor(() => frame.Drive[PositionRegisterStart + 1] == 1);
                bool shown = IoStateTests.WaitFor(() => status.Text == "Output set");
                // button3 closes the tab, and closed records whether the page has left the
                // TabControl.
                CommandZonesTests.Click(register.Controls.Find("button3", true).Single());
                bool closed = IoStateTests.WaitFor(() => !tabs.TabPages.Cast<TabPage>().Any(p => p.Text == "Position register"));

                // The capture register is set before the function opens, so the tab's
                // positionValue can show 4321.
                frame.Drive[PositionCapture + 1] = 4321;
                Assert.True(Run(frame, "Position capture"));
                Control capture = ShownTab(tabs, "Position capture");
                Assert.NotNull(capture);
                Control position = null;
                bool captured = IoStateTests.WaitFor(() => (position = capture.Controls.Find("positionValue", true).FirstOrDefault()) != null && position.Text == "4321");

                Assert.Equal("Output not set", before);
                Assert.Equal(new[] { "Status", "Command", "Configuration" }, captions);
                Assert.True(started);
                Assert.True(shown);
                Assert.True(closed);
                Assert.True(captured);
            }
            finally
            {
                frame.Release();
            }
        }

        [Fact]
        public void PositionRegisterStatusIsReadAsHex()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            DeviceTabsTests.Online(frame);
            try
            {
                // 0x0A ("a" in hex) leaves bit 0 clear: channel 1 shows the "zero" text.
                frame.Drive[PositionRegisterStatus + 1] = 0x0A;
                Assert.True(Run(frame, "Device view"));
                TabControl tabs = ScreensTests.Find<TabControl>(frame.ControlWindows.Last());
                Assert.True(Run(frame, "Position register"));
                Control register = ShownTab(tabs, "Position register");
                Assert.NotNull(register);
                Control status = null;
                Assert.True(IoStateTests.WaitFor(() => (status = register.Controls.Find("PositionRegister1label", true).FirstOrDefault()) != null));
                // The test waits for the text instead of asserting it at once, because the label
                // is filled in only after the tab appears.
                Assert.True(IoStateTests.WaitFor(() => status.Text == "Output not set"));
            }
            finally
            {
                frame.Release();
            }
        }
    }
}

using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Frame;
using Servo4;
using Xunit;

namespace Tests
{
    // The easy autotune of the drive's command panel (065), against the simulated drive while online.
    public class AutotuneTests
    {
        private const int StatusWord = 800, AccessInfo = 802, ExclusiveAccess = 804, AutotuneMode = 960, Progress = 962, PostTuneStatus = 966, PositionGain = 968;

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static object Field(object owner, string name)
        {
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return field.GetValue(owner);
            }
            return null;
        }

        private static Control Named(Control control, string name)
        {
            return control.Controls.Find(name, true).First();
        }

        private static void Call(Control control, string method, EventArgs args)
        {
            Type type = control.GetType();
            MethodInfo info = null;
            for (; info == null && type != null; type = type.BaseType)
                info = type.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            info.Invoke(control, new object[] { args });
        }

        [Fact]
        public void EasyAutotuneRunsItsStepsOnTheDriveAndEnds()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            Assert.True(frame.GoOnline());
            frame.Drive[StatusWord] = 0x0004;
            string deviceView = DriveFunctionsTests.FunctionId(frame, "Device view");
            Assert.True(frame.OpenFunction(deviceView));
            Control host = frame.ControlWindows.Single().Controls[0];
            HMIManager.Manager.HMIManager hmiManager = (HMIManager.Manager.HMIManager)Field(host, "iHmiManager");
            Servo4SystemCommandPanel panel = Assert.IsType<Servo4SystemCommandPanel>(hmiManager.GetPanel("Servo4SystemCommandPanel"));
            Form window = new Form { ClientSize = new System.Drawing.Size(1400, 300) };
            window.Controls.Add(panel);
            window.Show();
            panel.BuildLayout(string.Empty);

            // Grab the control, the drive granting it.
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

            // The Autotune operating mode, then the easy tuning as the AutoTune tab's Easy button sets it.
            ComboBox modes = (ComboBox)Named(zone, "opModesComboBox");
            Assert.True(IoStateTests.WaitFor(() => modes.Items.Cast<object>().Any(item => item.ToString() == "Autotune")));
            modes.SelectedItem = modes.Items.Cast<object>().Single(item => item.ToString() == "Autotune");
            Call(modes, "OnSelectionChangeCommitted", EventArgs.Empty);
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == "AutoTunePanel")));
            ((Servo4.OpModes.AutoTunePanel)Descendants(zone).First(c => c.GetType().Name == "AutoTunePanel")).SetPropertyValue("AUTOTUNETYPE", "Easy");
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == "AutoTuneEasyPanel")));
            Control easy = Descendants(zone).First(c => c.GetType().Name == "AutoTuneEasyPanel");
            ProgressBar bar = Descendants(easy).OfType<ProgressBar>().First();
            ParametersManager.Valorizations.Attributes.IAttribute gain = ((Servo4CommandServices.ICommandManager)Field(easy, "commandManager")).DriveDevicePM
                .GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P2_00|ATB#Value");

            // Start: the drive tunes step by step up to 100 %, and the tuned gain comes back.
            Button start = Descendants(Named(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Start");
            Assert.True(IoStateTests.WaitFor(() => start.Enabled));
            Call(start, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Call(start, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            bool started = IoStateTests.WaitFor(() => frame.Drive[PostTuneStatus + 1] != 0);
            bool ended = IoStateTests.WaitFor(() => frame.Drive[PostTuneStatus + 1] == 2 && bar.Value == 100);
            bool tuned = IoStateTests.WaitFor(() => gain.AsString() == frame.Drive[PositionGain + 1].ToString());
            // The autotune panel unloads its sub-panel on the UI thread: it keeps pumping while the frame releases.
            Thread release = new Thread(frame.Release);
            release.Start();
            IoStateTests.WaitFor(() => !release.IsAlive);
            Assert.True(started);
            Assert.True(ended);
            Assert.True(tuned);
            Assert.Equal(0, frame.Drive[AutotuneMode + 1]);
            Assert.Equal(100, frame.Drive[Progress + 1]);
        }
    }
}

using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using ScopeGUI;
using Servo4;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The internal profile operating mode of the drive's command panel (065), against the simulated drive while online.
    public class InternalProfileTests
    {
        private const int StatusWord = 800, AccessInfo = 802, ExclusiveAccess = 804, Inhibit = 808, Distance = 1100, ProfileControl = 1106;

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

        private static void Press(Button button)
        {
            Call(button, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
            Call(button, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0));
        }

        [Fact]
        public void TheInternalProfileOpensWithItsScopeSettingsAndStartsAndStopsOnTheDrive()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            Assert.True(frame.GoOnline());
            frame.Drive[StatusWord] = 0x0004;
            Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Device view")));
            HMIManager.Manager.HMIManager hmiManager = (HMIManager.Manager.HMIManager)Field(frame.ControlWindows.Single().Controls[0], "iHmiManager");
            Servo4SystemCommandPanel panel = Assert.IsType<Servo4SystemCommandPanel>(hmiManager.GetPanel("Servo4SystemCommandPanel"));
            Form window = new Form { ClientSize = new System.Drawing.Size(1400, 300) };
            window.Controls.Add(panel);
            window.Show();
            panel.BuildLayout(string.Empty);
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            ScopeGUIBrick scope = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            ParametersManager.Architecture.IParametersManagerPort scopeModel = ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager;

            // The user looks at the Scope tab.
            TabControl tabs = ScreensTests.Find<TabControl>(frame.ControlWindows.Single());
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == "Scope");
            Assert.True(IoStateTests.WaitFor(() => scope.Controller.View != null));

            // Grab the control, the drive granting it, and switch the power stage on.
            Button enable = (Button)Named(Named(panel, "AccessZone"), "enableButton");
            Assert.True(IoStateTests.WaitFor(() => enable.Enabled));
            new Thread(() =>
            {
                for (int i = 0; i < 400 && frame.Drive[ExclusiveAccess + 1] != 1; i++)
                    Thread.Sleep(50);
                frame.Drive[AccessInfo + 1] = 0x0301;
            }) { IsBackground = true }.Start();
            Call(enable, "OnClick", EventArgs.Empty);
            Button on = (Button)Named(Named(panel, "PowerZone"), "enableButton");
            Assert.True(IoStateTests.WaitFor(() => on.Enabled));
            Call(on, "OnClick", EventArgs.Empty);
            Assert.True(IoStateTests.WaitFor(() => frame.Drive[Inhibit + 1] == 1));
            frame.Drive[StatusWord] = 0x0007;

            // The Internal profile operating mode loads its panel and the manual tuning scope settings.
            Control zone = Named(panel, "OpModeZone");
            ComboBox modes = (ComboBox)Named(zone, "opModesComboBox");
            Assert.True(IoStateTests.WaitFor(() => zone.Enabled && modes.Items.Cast<object>().Any(item => item.ToString() == "Internal profile")));
            modes.SelectedItem = modes.Items.Cast<object>().Single(item => item.ToString() == "Internal profile");
            Call(modes, "OnSelectionChangeCommitted", EventArgs.Empty);
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == "InternalProfilePanel")));
            bool settings = IoStateTests.WaitFor(() => scope.ScopeConfiguration.FastScope.Sampling.NbOfPoints == 500
                && scopeModel.GetAttribute("MDL#ExtraDataPM|CFG#ScopeConfig|CFG#FastScope|CFG#FastChannels|PRM#Channel1|ATB#ParameterPath").AsString() == "MDL#DeviceParameters|CFG#Monitoring|PRM#ActualSpeed");

            // Start sends the distance and starts the profile (-1: one way); Stop writes 0.
            Button start = Descendants(Named(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Start");
            Button stop = Descendants(Named(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Stop");
            bool startable = IoStateTests.WaitFor(() => start.Enabled);
            Press(start);
            bool started = IoStateTests.WaitFor(() => frame.Drive[ProfileControl + 1] == 0xFFFF && frame.Drive[Distance + 1] == 10);
            Press(stop);
            bool stopped = IoStateTests.WaitFor(() => frame.Drive[ProfileControl + 1] == 0);
            frame.Release();
            Assert.True(settings);
            Assert.True(startable);
            Assert.True(started);
            Assert.True(stopped);
        }
    }
}

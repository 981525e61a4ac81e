using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Frame;
using GUILibraryInterfaces.BaseClassContainer;
using Xunit;

namespace Tests
{
    // Context help and language changes on a screen that the frame stand-in opened.
    public class HelpTests
    {
        private static object Field(object owner, string name)
        {
            // The first type that declares the name wins, starting from the runtime type; null is
            // returned when no type in the chain declares it.
            for (Type type = owner.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (field != null)
                    return field.GetValue(owner);
            }
            return null;
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static Control OpenDeviceView(FrameWindow frame, out HMIManager.Manager.HMIManager hmiManager)
        {
            Assert.True(frame.Start(null));
            string deviceView = DriveFunctionsTests.FunctionId(frame, "Device view");
            Assert.True(frame.OpenFunction(deviceView));
            // The ActiveX control is the first child of the single window the frame opened.
            Control activeX = frame.ControlWindows.Single().Controls[0];
            hmiManager = (HMIManager.Manager.HMIManager)Field(activeX, "iHmiManager");
            return activeX;
        }

        [Fact]
        public void F1OnTheDeviceViewFindsItsHelpContextAndTheHelpFileThatTheDataNames()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            HMIManager.Manager.HMIManager hmiManager;
            Control activeX = OpenDeviceView(frame, out hmiManager);
            PanelContainer panel = Descendants(activeX).OfType<PanelContainer>().First();
            // The panel's Tag holds its help id, which must start with HHID=DeviceView.
            string tag = panel.Tag.ToString();
            IMessageFilter helpFilter = (IMessageFilter)Field(hmiManager, "helpFilter");
            // The message named f1 is built for the panel's window and handed straight to the help
            // filter, not through the message loop; the filter must report it as handled.
            Message f1 = Message.Create(panel.Handle, 0x100, new IntPtr(0x70), IntPtr.Zero);
            bool handled = helpFilter.PreFilterMessage(ref f1);
            // The first entry is a path relative to the bin folder, as the File.Exists check joins
            // it to binPath.
            object[] help = hmiManager.RetreiveHelpData("DeviceView");
            string binPath = hmiManager.GetFullAbsoluteBinPath().ToString();
            frame.Release();

            Assert.StartsWith("HHID=DeviceView", tag);
            Assert.True(handled);
            Assert.Equal(new object[] { "data/Help/Drive.chm", 0, "1000", "application/chm" }, help);
            Assert.True(File.Exists(Path.Combine(binPath, (string)help[0])));
        }

        private static string[] FunctionsMenu(FrameWindow frame)
        {
            // The Functions menu lists the DTM's function names in the current language.
            ToolStripMenuItem functions = frame.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(item => item.Text == "Functions");
            return functions.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text).ToArray();
        }

        // The DTM's translation files (data/<Module>/lang) translate its functions in the frame's menu and the device view's tabs.
        [Fact]
        public void ALanguageChangeThroughTheFrameRetranslatesTheFunctionsAndTheOpenScreen()
        {
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                HMIManager.Manager.HMIManager hmiManager;
                Control deviceView = OpenDeviceView(frame, out hmiManager);
                Control button = Descendants(deviceView).Single(c => c.Name == "editTopologyButton");
                TabPage topology = Descendants(deviceView).OfType<TabPage>().Single(page => page.Text == "Topology");
                string before = button.Text;
                // 1036 and 1033 are Windows language ids; the texts asserted below are French and
                // English.
                Assert.True(frame.SetLanguage(1036));
                // The button is already translated when SetLanguage returns, whereas the menu
                // changes later and has to be polled.
                string french = button.Text;
                bool frenchFunctions = IoStateTests.WaitFor(() => FunctionsMenu(frame).Contains("Vue de l'appareil"));
                string frenchTab = topology.Text;
                Assert.True(frame.SetLanguage(1033));
                bool englishFunctions = IoStateTests.WaitFor(() => FunctionsMenu(frame).Contains("Device view"));

                Assert.Equal("Edit topology", before);
                Assert.Equal("Modifier la topologie", french);
                Assert.Equal("Edit topology", button.Text);
                Assert.True(frenchFunctions);
                Assert.Equal("Topologie", frenchTab);
                Assert.True(englishFunctions);
                Assert.Equal("Topology", topology.Text);
            }
            finally
            {
                frame.Release();
                System.Threading.Thread.CurrentThread.CurrentUICulture = culture;
            }
        }
    }
}

using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using ScopeGUI;
using Servo4utils;
using Xunit;
using static Tests.CommandZonesTests;

namespace Tests
{
    // The internal profile operating mode of the drive's command panel (Servo4), against the simulated drive while online.
    public class InternalProfileTests
    {
        private const int StatusWord = 800, Inhibit = 808, Distance = 1100, ProfileControl = 1106;

        [Fact]
        public void TheInternalProfileOpensWithItsScopeSettingsAndStartsAndStopsOnTheDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Control panel = Open(frame);
            IKernel kernel = (IKernel)Field(frame.Dtm, "archiLayer");
            ScopeGUIBrick scope = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            ParametersManager.Architecture.IParametersManagerPort scopeModel = ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager;

            // The user looks at the Scope tab.
            TabControl tabs = ScreensTests.Find<TabControl>(frame.ControlWindows.Single());
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == "Scope");
            Assert.True(IoStateTests.WaitFor(() => scope.Controller.View != null));

            // Grab the control, the drive granting it, and switch the power stage on.
            Assert.True(Grab(frame, panel));
            Button on = Find<Button>(Find<Control>(panel, "PowerZone"), "enableButton");
            Assert.True(IoStateTests.WaitFor(() => on.Enabled));
            Click(on);
            Assert.True(IoStateTests.WaitFor(() => frame.Drive[Inhibit + 1] == 1));
            frame.Drive[StatusWord] = 0x0007;

            // The Internal profile operating mode loads its panel and the manual tuning scope settings.
            Control zone = Find<Control>(panel, "OpModeZone");
            Assert.True(IoStateTests.WaitFor(() => zone.Enabled));
            Choose(panel, "Internal profile");
            Assert.True(IoStateTests.WaitFor(() => Descendants(zone).Any(c => c.GetType().Name == "InternalProfilePanel")));
            bool settings = IoStateTests.WaitFor(() => scope.ScopeConfiguration.FastScope.Sampling.NbOfPoints == 500
                && scopeModel.GetAttribute("MDL#ExtraDataPM|CFG#ScopeConfig|CFG#FastScope|CFG#FastChannels|PRM#Channel1|ATB#ParameterPath").AsString() == "MDL#DeviceParameters|CFG#Monitoring|PRM#ActualSpeed");

            // Start sends the distance and starts the profile (-1: one way); Stop writes 0.
            Button start = Descendants(Find<Control>(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Start");
            Button stop = Descendants(Find<Control>(panel, "ProceedZone")).OfType<Button>().Single(b => b.Text == "Stop");
            bool startable = IoStateTests.WaitFor(() => start.Enabled);
            Press(start);
            bool started = IoStateTests.WaitFor(() => frame.Drive[ProfileControl + 1] == 0xFFFF && frame.Drive[Distance + 1] == 10);
            Press(stop);
            bool stopped = IoStateTests.WaitFor(() => frame.Drive[ProfileControl + 1] == 0);
            GiveBack(panel);
            frame.Release();
            Assert.True(settings);
            Assert.True(startable);
            Assert.True(started);
            Assert.True(stopped);
        }
    }
}

/*
 * Opens the device view panel inside a kernel hosted on the deviceviewtestdata files. Start loads
 * the GUI manager's views, builds an HMI manager over the GUI manager's UI messaging and sets the
 * functional properties the system device would set. RegisterDevice adds what a device sets, and
 * OpenDeviceView registers a service that names the panel of a function and asks the HMI manager
 * for it. The tests change parameters through the two parameters manager ports, then check the
 * reference label, tabs, status bar, synchronisation strip and a monitoring instrument. Most end
 * by asserting that the inherited errors collection is empty.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using DeviceView;
using DeviceView.TabsPanel.MonitoringPanel.SubPanels;
using DeviceViewStatusBarPanel;
using GUIManager.Architecture;
using GUILibraryInterfaces.UIPresenter;
using ParametersManager.Architecture;
using Xunit;

namespace Tests
{
    // Plays the system device (RENLAVO.SysDev) for the device view: its topology is made.
    internal class InitializedSystemDevice : SystemDeviceCalls
    {
        /// <summary>
        /// Every call through the proxy lands here. Only the getter of IsTopologyInitialized is
        /// answered, always with true; every other call goes to the base class.
        /// </summary>
        public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
        {
            System.Runtime.Remoting.Messaging.IMethodCallMessage call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
            if (call.MethodName != "get_IsTopologyInitialized") return base.Invoke(message);
            // The return message carries true as the return value, no out arguments and the call's
            // own context.
            return new System.Runtime.Remoting.Messaging.ReturnMessage(true, null, 0, call.LogicalCallContext, call);
        }
    }

    // Plays the functions manager's service that names the view of a function (RENLAVO.FM's GetServiceId).
    internal class ViewOfFunction : ArchitectureLayer.Services.SynchronousService
    {
        public ViewOfFunction(ArchitectureLayer.Services.IServiceOwner owner) : base("GetServiceId", owner) { }
        /// <summary>
        /// The answer names DeviceViewPanel whatever the arguments are, so any function id opens
        /// the device view.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments) { return new object[] { "<GetServiceIdRet serviceId=\"DeviceViewPanel\"/>" }; }
    }

    // Opens the device view as the program does, on deviceviewtestdata: the GUI manager loads the
    // views file, the test plays the system device and the device brick (RENLAVO.SysDev) that set the panels'
    // functional properties, and the HMI manager opens the panels.
    public class DeviceViewTests : KernelHost, ArchitectureLayer.Services.IServiceOwner
    {
        /// <summary>
        /// Prefix of the system device's applicative state parameters; the tests append a parameter
        /// name and its attribute.
        /// </summary>
        private const string Environment = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#";
        private IKernel kernel;
        private GUIManagerBrick guiManager;
        private HMIManager.Manager.HMIManager hmiManager;
        /// <summary>
        /// The system device's extra-data port, where the connection and synchronisation states are
        /// changed.
        /// </summary>
        private IParametersManagerPort extraData;
        /// <summary>
        /// The test module's drive parameters, which the monitoring instrument reads.
        /// </summary>
        private IParametersManagerPort drive;

        public DeviceViewTests() : base("deviceviewtestdata") { }

        private IParametersManagerPort Port(string id)
        {
            // Brick ids are the domain, then '#', then the module-relative id passed in.
            return kernel.ElementsProvider.GetElement<ParametersManagerBrick>("DeviceViewTestDomain#" + id).parameterManagerPort;
        }

        private static string Data(string name)
        {
            return Path.Combine(Bin, "deviceviewtestdata", name);
        }

        private void Start()
        {
            kernel = (IKernel)StartKernel(true, "Lexium28");
            guiManager = kernel.ElementsProvider.GetElement<GUIManagerBrick>("DeviceViewTestDomain#DeviceViewTestModule#GUIManager");
            // Loading the views is asserted, so a views file that fails to load stops the test
            // here.
            Assert.True(guiManager.guiManagerPort.LoadGraphicalViews(new OwnerUI(guiManager, "DeviceView"), File.ReadAllText(Data("DeviceView.Views.xml"))));
            // The HMI manager reaches the GUI manager through an in-process channel on its
            // business UI messaging.
            hmiManager = new HMIManager.Manager.HMIManager(new InProcessChannel(guiManager.guiManagerPort.GetBusinessUiMessaging()));
            extraData = Port("SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel");
            drive = Port("DeviceViewTestModule#DrivePM");

            // The system device's part (SystemDeviceBrick.InitializeDeviceView).
            DependenciesEngine.DependenciesEngine engine = kernel.ElementsProvider.GetElement<DependenciesEngine.DependencyEngineBrick>("DeviceViewTestDomain#DeviceViewTestModule#DependenciesEngine").dependenciesEngine;
            // The dependencies engine is given the extra-data port as an attribute provider.
            engine.RegisterAttributeProvider(extraData);
            // The services are owned by this test, which implements IServiceOwner.
            kernel.ServicesManager.RegisterSynchronousService(new ParametersManager.Services.ParametersManagerServices(this));
            // The panel gets a transparent proxy, so its calls on the system device go through
            // InitializedSystemDevice.Invoke.
            guiManager.guiManagerPort.SetFunctionalProperty("DeviceViewPanel", "SYSTEM_DEVICE", new InitializedSystemDevice().GetTransparentProxy());
            guiManager.guiManagerPort.SetFunctionalProperty("DeviceView.StatusBarPanel", "ENVIRONMENT_PM", extraData);
            guiManager.guiManagerPort.SetFunctionalProperty("DeviceView.StatusBarPanel", "DEPENDENCIES_ENGINE", engine);
            // The status bar reads its dependencies from DeviceStatusBar.GUI.DE.xml in the test
            // data.
            guiManager.guiManagerPort.SetFunctionalProperty("DeviceView.StatusBarPanel", "DEPENDENCIES_FILE", Data("DeviceStatusBar.GUI.DE.xml"));
        }

        // The device brick's part (DeviceBrick.InitializeDeviceView / ReleaseDeviceView).
        private void RegisterDevice(string deviceId)
        {
            // The key carries the device id. The value holds the id, both ports and the Tabs.xml
            // text with every {moduleId} replaced by that id.
            guiManager.guiManagerPort.SetFunctionalProperty("REGISTER_CLIENT#" + deviceId, new object[] { deviceId, extraData, drive, File.ReadAllText(Data("Tabs.xml")).Replace("{moduleId}", deviceId) });
        }

        // Lets the messages of the UI messaging and the posted calls come in, until the test holds.
        private static void WaitFor(System.Func<bool> test)
        {
            // At most 100 rounds of 50 ms, about 5 s. On timeout it returns quietly, and the
            // caller's next assertion reports the failure.
            for (int i = 0; i < 100 && !test(); i++) { Application.DoEvents(); System.Threading.Thread.Sleep(50); }
        }

        private DeviceViewPanel OpenDeviceView()
        {
            // Registered each time the view opens; each test opens it once.
            kernel.ServicesManager.RegisterSynchronousService(new ViewOfFunction(this));
            // The id "1" is arbitrary, since ViewOfFunction names the same panel for any function.
            hmiManager.SetViewByFunctionId("1");
            DeviceViewPanel view = Assert.IsType<DeviceViewPanel>(hmiManager.GetPanel("DeviceViewPanel"));
            view.BuildLayout(string.Empty);
            return view;
        }

        [Fact]
        public void TheDeviceViewOpensWithItsIdentificationTabsAndStatusBarThatShowsTheConnection()
        {
            Start();
            RegisterDevice("Dev1");

            DeviceViewPanel view = OpenDeviceView();

            Control reference = view.Controls.Find("psDeviceReference", true)[0];
            // The reference label fills in later, so messages are pumped until it is no longer
            // empty.
            WaitFor(() => reference.Text != string.Empty);
            Assert.Equal("LXM28A", reference.Text);
            Assert.Equal(new[] { "Monitoring" }, ScreensTests.Find<TabControl>(view).TabPages.Cast<TabPage>().Select(page => page.Text));
            ToolStripItem connexion = ScreensTests.Find<StatusStrip>(ScreensTests.Find<DeviceStatusBarPanel>(view)).Items["connexionStateArea"];
            Assert.Equal("Offline", connexion.Text);

            // The status bar updates during this call: the next assertion does not wait.
            Assert.True(extraData.GetAttribute(Environment + "ConnexionStatus|ATB#value").ChangeFromString(this, "ONLINE"));

            Assert.Equal("Connected", connexion.Text);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheSynchronisationStripFollowsTheDataSet()
        {
            Start();
            DeviceViewPanel view = OpenDeviceView();
            Control strip = view.Controls.Find("synchronizationLabel", true)[0];
            Assert.Equal("Not synchronized", strip.Text);

            // As with the connection status, the strip follows the change with no waiting.
            Assert.True(extraData.GetAttribute(Environment + "Synchronized|ATB#value").ChangeFromString(this, "YES"));

            Assert.Equal("Synchronized", strip.Text);
        }

        [Fact]
        public void ADeviceAddsItsTabsAndTakesThemAwayWhenItGoes()
        {
            Start();
            DeviceViewPanel view = OpenDeviceView();
            TabControl tabs = ScreensTests.Find<TabControl>(view);
            // No device is registered yet, so the view starts with no tabs.
            Assert.Empty(tabs.TabPages);

            RegisterDevice("Dev2");
            WaitFor(() => tabs.TabPages.Count > 0);
            Assert.Equal("Monitoring", tabs.TabPages[0].Text);

            // Unregistering passes the same device id under an UNREGISTER_CLIENT key.
            guiManager.guiManagerPort.SetFunctionalProperty("UNREGISTER_CLIENT#Dev2", new object[] { "Dev2" });
            WaitFor(() => tabs.TabPages.Count == 0);
            Assert.Empty(tabs.TabPages);
            Assert.Empty(errors);
        }

        [Fact]
        public void TheMonitoringTabAddsAParametersInstrumentThatShowsItsValue()
        {
            Start();
            // What the tab's data source sends to the monitoring panel: the drive's model and the
            // group of the parameter to monitor; then, once shown, the dynamic display switched on.
            guiManager.guiManagerPort.SetFunctionalProperty("DeviceView.TabsPanel.MonitoringPanel", "DATA_SOURCE_PMPORT_MODELID", new System.Collections.Generic.KeyValuePair<IParametersManagerPort, string>(drive, "Drive"));
            guiManager.guiManagerPort.SetFunctionalProperty("DeviceView.TabsPanel.MonitoringPanel", "DATA_SOURCE_DATASET", "SpeedMonitor");
            // The device is registered after the monitoring data source is set and before the view
            // opens.
            RegisterDevice("Dev1");
            using (Form window = new Form())
            {
                DeviceViewPanel view = OpenDeviceView();
                window.Controls.Add(view);
                // The view is shown in a real form before the dynamic display is switched on.
                window.Show();
                MonitoringDynamicPanel monitoring = ScreensTests.Find<MonitoringDynamicPanel>(view);
                guiManager.guiManagerPort.SetFunctionalProperty("DeviceView.TabsPanel.MonitoringPanel", "SHOW_DYNAMIC_PANEL", true);

                // A click on the area drops the instrument of the parameter.
                WaitFor(() =>
                {
                    // The click is repeated in every round, since it drops an instrument only once
                    // the dynamic panel is ready.
                    typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(monitoring, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 20, 20, 0) });
                    return ScreensTests.Find<MonitoringDynamicPanelChild>(monitoring) != null;
                });

                MonitoringDynamicPanelChild instrument = ScreensTests.Find<MonitoringDynamicPanelChild>(monitoring);
                Assert.Equal("Speed", instrument.CurrentParameter.GetAttribute("LongLabel").AsString());
                // The monitored parameter is Speed in the Drive model's
                // ActiveMonitoringParameterList group.
                Assert.NotNull(drive.GetModel("Drive").GetGroup("ActiveMonitoringParameterList").GetParameter("Speed"));
                Control value = ScreensTests.Find<GUILibrary.Controls.WindowsForms.PSLabel>(instrument);

                // The change is made on the drive port with the test as the changer; the label
                // then has to catch up.
                Assert.True(drive.GetAttribute("MDL#Drive|CFG#Main|PRM#Speed|ATB#value").ChangeFromString(this, "42"));

                WaitFor(() => value.Text == "42");
                Assert.Equal("42", value.Text);
            }
            Assert.Empty(errors);
        }
    }
}

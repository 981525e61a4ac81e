/*
 * Drives the scope brick end to end inside a kernel loaded from scopetestdata, where
 * ScopeSystemDevice plays the system device that supplies the parameter tree and loads the views
 * holding the Scope tab. Every kernel test calls Start first, which starts the kernel, picks the
 * scope brick and only then adds the drive to the tree. Traces come in through ImportTrace, from
 * Trace.ps3trace or from temporary copies of it with a replaced point list, and go out through
 * ExportTrace. Channels and trigger are set through the widgets' presenters after OpenScopeTab,
 * and checked by reading the ExtraDataPM attributes of the ScopePM brick. The buffer parser test
 * needs no kernel and reaches the parser by reflection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopePanel.Widgets.Channels;
using ScopePanel.Widgets.Scope;
using ScopePanel.Widgets.Trigger;
using GUIManager.Architecture;
using Xunit;

namespace Tests
{
    // Plays the system device (RENLAVO.SysDev) for the scope brick: at its start it hands the brick its tree of
    // the devices' parameters, and loads the views that hold the Scope tab's slot as the drive's
    // device view does; AddDrive adds the drive's parameters to the tree, as a registered device
    // does.
    public class ScopeSystemDevice : Brick
    {
        /// <summary>
        /// Used only in Start, to load the view description that holds the Scope tab's slot.
        /// </summary>
        [ArchitectureLayer.Architecture.Attributes.ConsumedPort("GUIManagerPort")]
        public IGUIManagerPort guiManager;
        /// <summary>
        /// Becomes the ",System" element at the root of the tree.
        /// </summary>
        [ArchitectureLayer.Architecture.Attributes.ConsumedPort("SystemPM")]
        public IParametersManagerPort systemPM;
        /// <summary>
        /// Used only by AddDrive, as the element of the ",Drive" child.
        /// </summary>
        [ArchitectureLayer.Architecture.Attributes.ConsumedPort("DevicePM")]
        public IParametersManagerPort devicePM;
        /// <summary>
        /// Start hands it the tree object once; AddDrive later extends that same object rather than
        /// handing it over again.
        /// </summary>
        [ArchitectureLayer.Architecture.Attributes.ConsumedPort("DevicesPMPort")]
        public IDevicesPMPort devicesPMPort;

        public override void Start()
        {
            // The views file is read from the scopetestdata folder beside the test assembly, and
            // its views are owned under the name "Drive".
            guiManager.LoadGraphicalViews(new OwnerUI(this, "Drive"), File.ReadAllText(Path.Combine(Path.GetDirectoryName(GetType().Assembly.Location), "scopetestdata", "Scope.Views.xml")));
            tree.SetElement(",System", systemPM);
            // The root element is set first, so the tree handed over already carries the system's
            // parameters.
            devicesPMPort.SetDevicesPM(tree);
        }

        /// <summary>
        /// The one tree handed to the devices port; it holds only the system's element until
        /// AddDrive runs.
        /// </summary>
        private readonly ScopeGUI.tools.TreeElement tree = new ScopeGUI.tools.TreeElement();

        /// <summary>
        /// Must follow Start, since it extends the tree that Start handed over; ScopeTests.Start
        /// calls it right after the kernel has started.
        /// </summary>
        public void AddDrive()
        {
            ScopeGUI.tools.TreeElement drive = new ScopeGUI.tools.TreeElement();
            drive.SetElement(",Drive", devicePM);
            tree.AddChild(",Drive", drive);
        }
        /// <summary>
        /// The remaining lifecycle and port hooks have nothing to do for this device and are left
        /// empty.
        /// </summary>
        protected override void Loading(XmlDocument doc) { }
        protected override void Initializing() { }
        protected override void LoadingData(XmlElement dataElement) { }
        protected override void Releasing() { }
        protected override void Saving(XmlElement savedDataElement) { }
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort) { }
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort) { }
        protected override void OnLoadContext(XmlElement elementContext) { }
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations) { }
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList) { }
        protected override void RemoteDomainRemoved(string removedRemoteDomainId) { }
        public override void BeforeRelease() { }
        public override void Stop() { }
    }

    // The oscilloscope: servo4scope's buffer parser on a known buffer, then the scope brick (ScopeGUI) started
    // in a kernel on scopetestdata, against the ExtraDataPM model with two trace slots.
    public class ScopeTests : KernelHost
    {
        /// <summary>
        /// Both fields are set by Start; every test except the parser test calls Start before
        /// touching them.
        /// </summary>
        private IKernel kernel;
        private ScopeGUIBrick scope;

        /// <summary>
        /// Passes the scopetestdata folder to KernelHost, the same folder that Data reads test
        /// files from.
        /// </summary>
        public ScopeTests() : base("scopetestdata") { }

        /// <summary>
        /// Writes value into size bytes at index, most significant byte first: with size 4, 0x1A2B
        /// gives 00 00 1A 2B; with size 2, 0xFFFE gives FF FE. Bits above size bytes are dropped by
        /// the byte cast.
        /// </summary>
        private static void Put(byte[] buffer, int index, uint value, int size)
        {
            for (int i = 0; i < size; i++) buffer[index + i] = (byte)(value >> (8 * (size - 1 - i)));
        }

        [Fact]
        public void TheBufferParserReadsTheHeaderAndTheInterleavedSamplesBigEndian()
        {
            // A 48-byte header followed by 3 samples of 2 channels at 4 bytes each, 72 bytes in
            // all.
            byte[] buffer = new byte[48 + 3 * 2 * 4];
            Put(buffer, 0, 1, 4);
            Put(buffer, 4, 2, 2);
            Put(buffer, 6, 3, 2);
            // The fields at 8 and 12 carry the two channels' addresses and those from 24 to 38 the
            // trigger's, as the assertions read them back; bytes not written stay zero.
            Put(buffer, 8, 0x1A2B, 4);
            Put(buffer, 12, 0x0C0D, 4);
            Put(buffer, 24, 0x0C0D, 4);
            Put(buffer, 28, 62, 4);
            Put(buffer, 32, 500, 4);
            Put(buffer, 36, 1, 2);
            Put(buffer, 38, 0xFFFE, 2);
            Put(buffer, 44, 7, 4);
            // The samples 10, 20, ..., 60 are interleaved: even positions belong to the first
            // channel and odd ones to the second, so the channels read 10, 30, 50 and 20, 40, 60.
            for (int i = 0; i < 6; i++) Put(buffer, 48 + 4 * i, (uint)(10 * (i + 1)), 4);
            // The parser type is looked up by name in servo4scope's assembly and created with
            // nonPublic true, so a non-public parameterless constructor is accepted too.
            Type parserType = typeof(servo4scope.Channel).Assembly.GetType("servo4scope.ScopeDataInterpreter");
            object parser = Activator.CreateInstance(parserType, true);
            // Both helpers look their member up on each call; Interprete is chosen by its single
            // byte[] parameter.
            Func<byte[], bool> interprete = bytes => (bool)parserType.GetMethod("Interprete", new[] { typeof(byte[]) }).Invoke(parser, new object[] { bytes });
            Func<string, object> get = name => parserType.GetProperty(name).GetValue(parser);

            Assert.True(interprete(buffer));
            List<servo4scope.Channel> channels = (List<servo4scope.Channel>)get("Channels");
            servo4scope.Trigger trigger = (servo4scope.Trigger)get("Trigger");
            Assert.Equal(new ushort[] { 0x1A2B, 0x0C0D }, channels.Select(c => c.ModbusAddress));
            Assert.Equal(new uint[] { 10, 30, 50 }, channels[0].Points);
            Assert.Equal(new uint[] { 20, 40, 60 }, channels[1].Points);
            // FF FE read as a signed 16-bit value gives -2 for the delay, while sampling time and
            // trigger value come back unsigned as 62 and 500.
            Assert.Equal(new object[] { (ushort)0x0C0D, 62u, 500u, (short)-2 }, new object[] { trigger.TriggerModbus, trigger.SamplingTime, trigger.TriggerValue1, trigger.TriggerDelay });

            // A buffer shorter than its counts say is refused.
            Assert.False(interprete(buffer.Take(60).ToArray()));
            // The 60-byte buffer holds the header and only 3 of the 6 samples, and the parser also
            // marks its data as not valid.
            Assert.False((bool)get("DataValid"));
        }

        private void Start()
        {
            // Starts the kernel from scopetestdata; elements are then resolved by their
            // Domain#Module#Element ids.
            kernel = (IKernel)StartKernel(true);
            scope = kernel.ElementsProvider.GetElement<ScopeGUIBrick>("ScopeTestDomain#ScopeTestModule#ScopeGUIBrick");
            // A brick without a controller would fail every later step on null, so this is checked
            // at once.
            Assert.NotNull(scope.Controller);
            // The drive joins the tree only after the kernel has started; the channel and trigger
            // lists later offer its Speed and Torque parameters.
            kernel.ElementsProvider.GetElement<ScopeSystemDevice>("ScopeTestDomain#ScopeTestModule#System").AddDrive();
        }

        private static string Data(string name)
        {
            // Resolves a test input file in the scopetestdata folder under Bin.
            return Path.Combine(Bin, "scopetestdata", name);
        }

        [Fact]
        public void TheExportWritesXAndYInAnInvariantFormatInEveryTextFormat()
        {
            Start();
            // Trace.ps3trace holds three points, (0;1.5), (0.25;-2.75) and (0.5;1000.125), which
            // the export assertions and the FFT tests' replacement rely on.
            Assert.True(scope.Controller.ImportTrace(Data("Trace.ps3trace")));
            // A fresh folder per run keeps the three exported files apart from those of other
            // runs.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // Under de-DE the decimal separator is a comma, so 1.5 would print as 1,5; the
                // assertions below prove each exporter writes the invariant dot instead. The
                // culture is restored in finally so later code on this thread is not affected.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                // Only the extension differs between the three exports, and each file comes out in
                // its own layout below.
                foreach (string format in new[] { "csv", "txt", "ps3trace" })
                {
                    scope.Controller.ExportTrace("Drive", Path.Combine(folder, "t." + format));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            string[] csv = File.ReadAllLines(Path.Combine(folder, "t.csv"));
            // CSV rows after the Time header hold x and y separated by a comma; under the German
            // culture the first row would read 0,1,5 instead of 0,1.5.
            Assert.Equal(new[] { "0,1.5", "0.25,-2.75", "0.5,1000.125" }, csv.SkipWhile(line => !line.StartsWith("Time")).Skip(1).Take(3));
            // The text format separates its columns with spaces, so a row is compared after
            // splitting on runs of spaces.
            Assert.Contains(File.ReadAllLines(Path.Combine(folder, "t.txt")), line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).SequenceEqual(new[] { "0.25", "-2.75" }));
            // The ps3trace format writes the point count in brackets, then the (x;y) pairs
            // separated by commas.
            Assert.Contains("[3]{(0;1.5),(0.25;-2.75),(0.5;1000.125)}", File.ReadAllText(Path.Combine(folder, "t.ps3trace")));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AnExportedPs3traceImportsBackWithTheSamePoints()
        {
            Start();
            // The imported trace becomes the first in TraceDataList, the one taken as exported
            // below.
            Assert.True(scope.Controller.ImportTrace(Data("Trace.ps3trace")));
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ps3trace");
            scope.Controller.ExportTrace("Drive", file);
            TraceData exported = scope.ScopeConfiguration.TraceDataList[0];

            // The second import lands at index 1, so both copies can be compared side by side.
            Assert.True(scope.Controller.ImportTrace(file));

            TraceData imported = scope.ScopeConfiguration.TraceDataList[1];
            Assert.Equal(TraceType.Imported, imported.Type);
            Assert.Equal(exported.RealData, imported.RealData);
            // The name, comments and axis labels survive the round trip along with the points.
            Assert.Equal(new object[] { "Speed", "ramp", "s", "rpm" }, new object[] { imported.Name, imported.Comments, imported.AxisLabelX, imported.AxisLabelY });
            File.Delete(file);
        }

        [Fact]
        public void TheFftOfASinePeaksAtItsFrequency()
        {
            Start();
            // 256 samples, 1 ms apart (ConfigDescription "Fast$1000"), of a 125 Hz sine.
            string points = string.Join(",", Enumerable.Range(0, 256).Select(i => string.Format(CultureInfo.InvariantCulture, "({0:0.000};{1:0.000000})", i * 0.001, Math.Sin(2 * Math.PI * 125 * i * 0.001))));
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ps3trace");
            // The three-point list of Trace.ps3trace is swapped for the 256 sine samples while the
            // rest of the file is kept; should the file's point list differ from this literal,
            // Replace changes nothing and the trace keeps three points.
            File.WriteAllText(file, File.ReadAllText(Data("Trace.ps3trace")).Replace("[3]{(0;1.5),(0.25;-2.75),(0.5;1000.125)}", "[256]{" + points + "}"));
            Assert.True(scope.Controller.ImportTrace(file));
            TraceData trace = scope.ScopeConfiguration.TraceDataList[0];

            // Switching the display type makes Data hold the spectrum, keyed by frequency.
            trace.TraceDisplayType = TraceDisplayType.FFT;

            // At 1000 samples per second over 256 samples a bin is 1000 / 256 = 3.90625 Hz wide,
            // and 125 Hz is exactly bin 32, so the largest value sits at key 125 to 6 decimals.
            Assert.Equal(125, trace.Data.OrderByDescending(point => point.Value).First().Key, 6);
            File.Delete(file);
        }

        [Fact]
        public void TheLogarithmicFftOfAFaintSineStillPeaksAtItsFrequency()
        {
            Start();
            // Every bin of a 0.001 sine lies below 0 dB.
            string points = string.Join(",", Enumerable.Range(0, 256).Select(i => string.Format(CultureInfo.InvariantCulture, "({0:0.000};{1:0.000000})", i * 0.001, 0.001 * Math.Sin(2 * Math.PI * 125 * i * 0.001))));
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ps3trace");
            File.WriteAllText(file, File.ReadAllText(Data("Trace.ps3trace")).Replace("[3]{(0;1.5),(0.25;-2.75),(0.5;1000.125)}", "[256]{" + points + "}"));
            Assert.True(scope.Controller.ImportTrace(file));
            // The logarithmic mode is set on the configuration before the trace switches to FFT.
            scope.ScopeConfiguration.FftSetting = new FftSettings(0, 128, FftDisplayMode.Logarithmic);
            TraceData trace = scope.ScopeConfiguration.TraceDataList[0];

            trace.TraceDisplayType = TraceDisplayType.FFT;

            // In dB every value is negative here, so the peak is the least negative one; taking
            // the largest Value still picks bin 32, key 125.
            Assert.Equal(125, trace.Data.OrderByDescending(point => point.Value).First().Key, 6);
            File.Delete(file);
        }

        [Fact]
        public void AConfigurationSavedForAnotherDtmIsRefused()
        {
            Start();
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // The saved file names the device it belongs to in its DtmId element, which the next
            // line checks is System.
            Assert.True(scope.Controller.SaveConfiguration(file));
            Assert.Contains("<DtmId value=\"System\"", File.ReadAllText(file));
            // Renaming the DtmId makes the file claim another device, and opening it must throw
            // DeviceMismatchException.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<DtmId value=\"System\"", "<DtmId value=\"OtherDtm\""));

            Assert.Throws<DeviceMismatchException>(() => scope.Controller.OpenConfiguration(file));
            File.Delete(file);
        }

        // Opens the Scope tab as the HMI manager does: the panel in the slot gets the kernel and
        // the controller that the brick published, and becomes the controller's view.
        private ScopeView OpenScopeTab()
        {
            GUIManagerBrick guiManager = kernel.ElementsProvider.GetElement<GUIManagerBrick>("ScopeTestDomain#ScopeTestModule#GUIManager");
            HMIManager.Manager.HMIManager hmiManager = new HMIManager.Manager.HMIManager(new InProcessChannel(guiManager.guiManagerPort.GetBusinessUiMessaging()));
            // The slot DeviceView.TabsPanel.ScopePanel comes from the views that
            // ScopeSystemDevice.Start loaded; the panel found there must be a ScopeView.
            ScopeView view = Assert.IsType<ScopeView>(hmiManager.GetPanel("DeviceView.TabsPanel.ScopePanel"));
            // The controller may take the panel as its view after GetPanel returns, so this polls
            // for up to 100 × 50 ms = 5 s, then requires that it is this very panel.
            for (int i = 0; i < 100 && scope.Controller.View == null; i++) Thread.Sleep(50);
            Assert.Same(view, scope.Controller.View);
            return view;
        }

        [Fact]
        public void TheScopeTabOpensWithItsWidgets()
        {
            Start();

            ScopeView view = OpenScopeTab();

            Assert.NotNull(view.GetWidget<ITraceView>(WidgetType.Trace));
            Assert.NotNull(view.GetWidget<IChannelView>(WidgetType.Channel));
            Assert.NotNull(view.GetWidget<ITriggerView>(WidgetType.Trigger));
        }

        private static IEnumerable<TreeNode> Leaves(TreeNode node)
        {
            // A node without children is its own leaf, so a lone root yields itself; otherwise
            // leaves are gathered depth first in node order.
            return node.Nodes.Count == 0 ? new[] { node } : node.Nodes.Cast<TreeNode>().SelectMany(Leaves);
        }

        private string Model(string path)
        {
            // Reads an ExtraDataPM attribute of the ScopePM brick as a string; path is the part
            // after the model, such as CFG#FastChannels|PRM#Channel1|ATB#ParameterPath.
            return kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ScopeTestDomain#ScopeTestModule#ScopePM").parameterManagerPort.GetAttribute("MDL#ExtraDataPM|" + path).AsString();
        }

        // Sets two channels and a trigger on a growing edge, as the widgets do with what their
        // parameter lists offer.
        private void SetTwoChannelsAndATrigger(ScopeView view)
        {
            // Every channel parameter offered is added; the tests expect exactly Speed then
            // Torque, filling Channel1 and Channel2 and leaving Channel3 empty.
            ChannelController channels = ((ChannelWidget)view.GetWidget<IChannelView>(WidgetType.Channel)).Presenter;
            foreach (ChannelParameterInfo parameter in Leaves(channels.GetParameterList()).Select(node => node.Tag).OfType<ChannelParameterInfo>())
            {
                Assert.True(channels.AddParameter(parameter));
            }
            TriggerController trigger = ((TriggerWidget)view.GetWidget<ITriggerView>(WidgetType.Trigger)).Presenter;
            // Single fails the test unless the trigger list offers exactly one condition leaf.
            TriggerParameterInfo condition = Leaves(trigger.GetParameterList()).Select(node => node.Tag).OfType<TriggerParameterInfo>().Single();
            // The type must come from the configuration's FmkTriggerConditionTypeList, which must
            // hold exactly one with the id GrowingEdge.
            condition.Type = scope.ScopeConfiguration.FmkTriggerConditionTypeList.Single(type => type.Id == "GrowingEdge");
            Assert.True(trigger.AddParameter(condition));
            // The delay of 2 is read back as the string "2" from SelectedDelay.
            trigger.SetTriggerDelay(2);
        }

        [Fact]
        public void TwoChannelsAndATriggerSetInTheTabGoIntoTheExtraDataModel()
        {
            Start();
            ScopeView view = OpenScopeTab();

            SetTwoChannelsAndATrigger(view);

            // Each channel slot stores the device name and the parameter path apart; an unused
            // slot has an empty path.
            Assert.Equal(new[] { "Drive", "MDL#DeviceParameters|CFG#Settings|PRM#Speed", "Drive", "MDL#DeviceParameters|CFG#Settings|PRM#Torque", "" }, new[] { Model("CFG#FastChannels|PRM#Channel1|ATB#ParameterDeviceName"), Model("CFG#FastChannels|PRM#Channel1|ATB#ParameterPath"), Model("CFG#FastChannels|PRM#Channel2|ATB#ParameterDeviceName"), Model("CFG#FastChannels|PRM#Channel2|ATB#ParameterPath"), Model("CFG#FastChannels|PRM#Channel3|ATB#ParameterPath") });
            Assert.Equal(new[] { "MDL#DeviceParameters|CFG#Settings|PRM#Speed", "2" }, new[] { Model("CFG#FastStandardTrigger1|PRM#Condition1|ATB#ParameterPath"), Model("CFG#FastStandardTrigger1|ATB#SelectedDelay") });
            // Setting channels and trigger leaves the configure-scope service marked as asked in
            // the model.
            Assert.Equal("ExecuteServiceAsked", Model("CFG#ScopeServices|ATB#SystemConfigureScope"));
        }

        [Fact]
        public void ASavedConfigurationOpensAgain()
        {
            Start();
            ScopeView view = OpenScopeTab();
            SetTwoChannelsAndATrigger(view);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            // Saved with both channels and the trigger set, before Torque is removed.
            Assert.True(scope.Controller.SaveConfig(file, true));
            ChannelController channels = ((ChannelWidget)view.GetWidget<IChannelView>(WidgetType.Channel)).Presenter;
            Assert.True(channels.RemoveParameter(channels.GetParameter("MDL#DeviceParameters|CFG#Settings|PRM#Torque", "Drive")));
            // Removing a channel clears its slot's path at once, so the reopen below has something
            // to restore.
            Assert.Equal("", Model("CFG#FastChannels|PRM#Channel2|ATB#ParameterPath"));

            // Opening the saved file brings Torque back into Channel2 and keeps the trigger on
            // Speed.
            Assert.True(scope.Controller.OpenConfig(file, true));

            Assert.Equal(new[] { "MDL#DeviceParameters|CFG#Settings|PRM#Speed", "MDL#DeviceParameters|CFG#Settings|PRM#Torque", "MDL#DeviceParameters|CFG#Settings|PRM#Speed" }, new[] { Model("CFG#FastChannels|PRM#Channel1|ATB#ParameterPath"), Model("CFG#FastChannels|PRM#Channel2|ATB#ParameterPath"), Model("CFG#FastStandardTrigger1|PRM#Condition1|ATB#ParameterPath") });
            File.Delete(file);
        }

        [Fact]
        public void AConfigurationWithAnEmptyFirstChannelOpensItsSecondChannelInPlace()
        {
            Start();
            ScopeView view = OpenScopeTab();
            SetTwoChannelsAndATrigger(view);
            ChannelController channels = ((ChannelWidget)view.GetWidget<IChannelView>(WidgetType.Channel)).Presenter;
            // Speed is removed before saving, so the file holds an empty Channel1 and Torque in
            // Channel2.
            Assert.True(channels.RemoveParameter(channels.GetParameter("MDL#DeviceParameters|CFG#Settings|PRM#Speed", "Drive")));
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            Assert.True(scope.Controller.SaveConfig(file, true));
            // Torque is removed too, leaving every channel empty before the reopen.
            Assert.True(channels.RemoveParameter(channels.GetParameter("MDL#DeviceParameters|CFG#Settings|PRM#Torque", "Drive")));

            Assert.True(scope.Controller.OpenConfig(file, true));

            // Torque returns to Channel2 and is not moved up into the empty Channel1.
            Assert.Equal(new[] { "", "MDL#DeviceParameters|CFG#Settings|PRM#Torque" }, new[] { Model("CFG#FastChannels|PRM#Channel1|ATB#ParameterPath"), Model("CFG#FastChannels|PRM#Channel2|ATB#ParameterPath") });
            // A reload keeps the trace that the second channel holds.
            TraceData torque = scope.ScopeConfiguration.ChannelLinkList[1].ActiveTraceData;
            scope.Controller.ReloadScopeHmi();
            // The reload must keep the very same TraceData object, not an equal one, and the
            // second trace stays Free.
            Assert.Same(torque, scope.ScopeConfiguration.ChannelLinkList[1].ActiveTraceData);
            Assert.Equal(TraceType.Free, scope.ScopeConfiguration.TraceDataList[1].Type);
            File.Delete(file);
        }

        [Fact]
        public void TheTraceOfACaptureShowsOnTheChart()
        {
            Start();
            ScopeView view = OpenScopeTab();
            SetTwoChannelsAndATrigger(view);
            // The id picks the first channel's trace among the chart's series below.
            string speedTrace = scope.ScopeConfiguration.ChannelLinkList[0].ActiveTraceData.Id;

            // The drive's scope service writes the captured points into the trace of the first
            // channel, the first free slot.
            kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ScopeTestDomain#ScopeTestModule#ScopePM").parameterManagerPort.GetAttribute("MDL#ExtraDataPM|CFG#ScopeTraces|PRM#TraceDatas1|ATB#Trace").ChangeFromString(this, "{(-0.001;5)§(0;10)§(0.001;20)}");

            // The chart is reached through the trace widget's ScopeControl; each of its channels
            // holds traces keyed by id.
            Oscilloscope.Graph.Components.ScopeControl chart = ((ScopePanel.Widgets.Trace.TraceWidget)view.GetWidget<ITraceView>(WidgetType.Trace)).ScopeControl;
            Syncfusion.Windows.Forms.Chart.ChartSeries series = chart.Channels.Values.SelectMany(channel => channel.Traces.Values).Single(trace => trace.Id == speedTrace).Series;
            // Windows messages are pumped, for up to 100 × 20 ms = 2 s, until the series holds the
            // 3 written points.
            for (int i = 0; i < 100 && series.Points.Count < 3; i++) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.Equal(new[] { -0.001, 0, 0.001 }, series.Points.Cast<Syncfusion.Windows.Forms.Chart.ChartPoint>().Select(point => point.X));
            // The § separates the written points; each pair lands as the point's X and its first Y
            // value.
            Assert.Equal(new[] { 5.0, 10, 20 }, series.Points.Cast<Syncfusion.Windows.Forms.Chart.ChartPoint>().Select(point => point.YValues[0]));
        }

        [Fact]
        public void ATraceThatAReloadDropsNoLongerFollowsItsParameter()
        {
            Start();
            // Taken before the reload; afterwards index 0 holds a different object, as the last
            // two asserts show.
            TraceData dropped = scope.ScopeConfiguration.TraceDataList[0];

            scope.ReloadCompleteScopeHmi();
            // The write reaches the trace now at index 0, while the dropped one's RealData stays
            // empty.
            kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ScopeTestDomain#ScopeTestModule#ScopePM").parameterManagerPort.GetAttribute("MDL#ExtraDataPM|CFG#ScopeTraces|PRM#TraceDatas1|ATB#Trace").ChangeFromString(this, "{(0;10)}");

            Assert.Empty(dropped.RealData);
            Assert.Equal(10, scope.ScopeConfiguration.TraceDataList[0].RealData[0]);
        }
    }
}

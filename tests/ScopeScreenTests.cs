/*
 * Works the Scope tab as a user would, in a non-interactive frame online with the simulated drive.
 * Combo boxes are changed through their selection event, buttons are clicked, and modal parameter
 * dialogs are answered by a timer while they are open. SetUp brings the tab to 500 points 250 µs
 * apart, with the drive's two channels and a trigger. Tests then write drive registers, press
 * Start and poll with Pump until both the trace model and the chart show the captured values. Each
 * test releases the frame in finally, where files chosen through the frame's dialogs are also
 * deleted.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopePanel.CommonControls;
using ScopePanel.Widgets.Channels;
using ScopePanel.Widgets.Scope;
using ScopePanel.Widgets.Trace;
using ScopePanel.Widgets.Trigger;
using Servo4utils;
using Xunit;
using ComboBox = System.Windows.Forms.ComboBox;

namespace Tests
{
    // The device view's Scope tab, used through its own controls and the frame's functions menu,
    // against the simulated drive.
    public class ScopeScreenTests
    {
        /// <summary>
        /// Drive register numbers: the tests write them to set what a capture reads, and expect the
        /// drive's scope channel registers to hold them.
        /// </summary>
        private const int Speed = 700, Status = 256;

        /// <summary>
        /// Pumps window messages for at most 500 × 20 ms = 10 s, or until done holds. It returns
        /// quietly on timeout, so callers assert the condition again afterwards.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        // The user checks every parameter (or selects the first one) in the parameter dialog that
        // the button opens, then presses OK.
        private static void AddThroughDialog(Control widget, bool all)
        {
            // A Windows Forms timer ticks on the UI thread, so it still fires while the modal
            // dialog's message loop runs inside the Click below.
            System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 50 };
            user.Tick += delegate
            {
                // Ticks that come before the dialog exists do nothing.
                SelectParameter dialog = Application.OpenForms.OfType<SelectParameter>().FirstOrDefault();
                if (dialog == null)
                    return;
                // The timer is stopped first so that the dialog is answered only once.
                user.Stop();
                TreeView tree = CommandZonesTests.Descendants(dialog).OfType<TreeView>().Single();
                // Only leaf nodes are parameters to pick; if there are none, leaves[0] below
                // throws.
                TreeNode[] leaves = Leaves(tree.Nodes).ToArray();
                if (all)
                    Array.ForEach(leaves, leaf => leaf.Checked = true);
                else
                    tree.SelectedNode = leaves[0];
                // Clicking OK closes the dialog, which lets Click return.
                CommandZonesTests.Descendants(dialog).OfType<Button>().Single(button => button.DialogResult == DialogResult.OK).PerformClick();
            };
            user.Start();
            // Blocks until the dialog closes.
            CommandZonesTests.Click((Control)CommandZonesTests.Field(widget, "btnAdd"));
            user.Dispose();
        }

        private static System.Collections.Generic.IEnumerable<TreeNode> Leaves(TreeNodeCollection nodes)
        {
            // Recurses into each node that has children, so a node is returned only if it has
            // none.
            return nodes.Cast<TreeNode>().SelectMany(node => node.Nodes.Count == 0 ? new[] { node } : Leaves(node.Nodes));
        }

        private static void Choose(ComboBox comboBox, string label)
        {
            // Single throws if no item, or more than one item, shows that label.
            comboBox.SelectedItem = comboBox.Items.Cast<object>().Single(item => comboBox.GetItemText(item) == label);
            // Setting SelectedItem in code does not raise SelectionChangeCommitted, which Windows
            // Forms raises only for a user's change. The protected handler is therefore invoked by
            // reflection so the widget acts on the choice.
            typeof(ComboBox).GetMethod("OnSelectionChangeCommitted", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(comboBox, new object[] { EventArgs.Empty });
        }

        // Online, opens the Scope tab, chooses 500 points 250 µs apart, adds the drive's two
        // channel parameters and a trigger on the first; mode Single is what the tab shows.
        private static ScopeView SetUp(FrameWindow frame)
        {
            DeviceTabsTests.Online(frame);
            ScopeView view = DeviceTabsTests.OpenTab<ScopeView>(frame, "Scope");
            ChannelWidget channels = (ChannelWidget)view.GetWidget<IChannelView>(WidgetType.Channel);
            Choose((ComboBox)CommandZonesTests.Field(channels, "cmbNbOfPoints"), "500");
            Choose((ComboBox)CommandZonesTests.Field(channels, "cmbRate"), "250 µs");
            AddThroughDialog(channels, true);
            AddThroughDialog((TriggerWidget)view.GetWidget<ITriggerView>(WidgetType.Trigger), false);
            // The mode is not chosen here; the assertion checks that the tab already shows Single.
            Assert.Equal("Single", ((ComboBox)CommandZonesTests.Field(CommandZonesTests.Descendants(view).OfType<ModeDelay>().Single(), "cmbMode")).Text);
            return view;
        }

        private static ChannelData[] Channels(FrameWindow frame)
        {
            // Links without a parameter are empty slots and are left out, so index 0 is the first
            // channel added.
            return Scope(frame).ScopeConfiguration.ChannelLinkList.Where(channel => channel.ChannelParamInfo != null).ToArray();
        }

        private static ScopeGUIBrick Scope(FrameWindow frame)
        {
            // Reaches the kernel through the DTM wrapper's non-public archiLayer field, then takes
            // the first scope brick.
            return ((IKernel)typeof(TechnologicalKernel.DtmCore.DtmWrapper).GetField("archiLayer", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(frame.Dtm)).ElementsProvider.GetElements<ScopeGUIBrick>()[0];
        }

        private static string State(FrameWindow frame)
        {
            // Returns the acquisition state the scope reports, for example STOPPED once a stop has
            // been handled.
            return ServoUtils.GetDevice(Scope(frame).Kernel, "System").ExtraDataParametersManager.GetAttribute("MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#ScopeStateCurrent").AsString();
        }

        // Presses Start and waits for the drive's capture on the chart; Stop, as the user does
        // before the next one.
        private static void Capture(FrameWindow frame, ScopeView view, Func<bool> shown)
        {
            Press(view, "btnStartTrace");
            Pump(shown);
            Assert.True(shown());
            Press(view, "btnStopTrace");
            Pump(() => State(frame) == "STOPPED");
        }

        private static void Press(ScopeView view, string button)
        {
            CommandZonesTests.Click((Control)CommandZonesTests.Field(view.GetWidget<ITraceView>(WidgetType.Trace), button));
        }

        private static double[] Shown(ScopeView view, TraceData trace)
        {
            // Collects every chart series drawn for this trace id and returns its distinct Y
            // values; a capture of a constant register gives a single value.
            return ScopeControlOf(view).Channels.Values.SelectMany(channel => channel.Traces.Values).Where(t => t.Id == trace.Id)
                .SelectMany(t => t.Series.Points.Cast<Syncfusion.Windows.Forms.Chart.ChartPoint>()).Select(point => point.YValues[0]).Distinct().ToArray();
        }

        private static Oscilloscope.Graph.Components.ScopeControl ScopeControlOf(ScopeView view)
        {
            return ((TraceWidget)view.GetWidget<ITraceView>(WidgetType.Trace)).ScopeControl;
        }

        private static bool Holds(ScopeView view, TraceData trace, int points, double value)
        {
            // True only when the model holds exactly that many points and the chart shows nothing
            // but that value, so both the data and its drawing must have arrived.
            return trace.RealData.Count == points && Shown(view, trace).SequenceEqual(new[] { value });
        }

        [Fact]
        public void StartInSingleModeCapturesTheNamedChannelsRegistersOntoTheChart()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                ScopeView view = SetUp(frame);
                frame.Drive[Speed] = 1234;
                frame.Drive[Status] = 300;
                // The channel rows are titled with device and parameter name, in the order the
                // dialog added them.
                Assert.Equal(new[] { "DEV#Drive : Actual speed", "DEV#Drive : Drive status" },
                    ((Control)CommandZonesTests.Field(view.GetWidget<IChannelView>(WidgetType.Channel), "flpWorkspace")).Controls.Cast<Control>().Select(row => row.Text));
                ChannelData[] channels = Channels(frame);

                Press(view, "btnStartTrace");

                // Start returns before the capture lands, so the test polls until both channels
                // hold 500 points of the values written above.
                Pump(() => Holds(view, channels[0].ActiveTraceData, 500, 1234) && Holds(view, channels[1].ActiveTraceData, 500, 300));
                Assert.True(Holds(view, channels[0].ActiveTraceData, 500, 1234) && Holds(view, channels[1].ActiveTraceData, 500, 300));

                Assert.Equal(new[] { "Speed", "Status" }, channels.Select(channel => channel.ActiveTraceData.Name));
                // The last sample time in ms is (500 − 1) × 0.25 = 124.75.
                Assert.Equal(124.75, channels[0].ActiveTraceData.RealData.Keys.Max());
                // This is the capture set-up the drive received, read one word past each base:
                // command 1, two channels, 500 points, time base 250, then the two channel
                // addresses at +1 and +3.
                Assert.Equal(new[] { 1, 2, 500, 250, Speed, Status }, new[] { frame.Drive[SimulatedDrive.ScopeCommand + 1], frame.Drive[SimulatedDrive.ScopeChannelCount + 1],
                    frame.Drive[SimulatedDrive.ScopeBufferSize + 1], frame.Drive[SimulatedDrive.ScopeTimeBase + 1], frame.Drive[SimulatedDrive.ScopeChannels + 1], frame.Drive[SimulatedDrive.ScopeChannels + 3] }.Select(value => (int)value));
                // The capture is stopped and its state awaited before Release.
                Press(view, "btnStopTrace");
                Pump(() => State(frame) == "STOPPED");
            }
            finally
            {
                frame.Release();
            }
        }

        [Fact]
        public void KeepTraceKeepsTheFirstCaptureBesideTheSecond()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                ScopeView view = SetUp(frame);
                Press(view, "btnKeepTrace");
                ChannelData speed = Channels(frame)[0];
                // After Keep trace, the speed channel holds four trace slots.
                Assert.Equal(4, speed.Traces.Count);
                frame.Drive[Speed] = 1000;
                // The first capture, with the register at 1000, lands in the first slot.
                Capture(frame, view, () => Holds(view, speed.Traces[0], 500, 1000));
                frame.Drive[Speed] = 2000;

                // The second capture, with the register at 2000, goes to the next slot.
                Capture(frame, view, () => Holds(view, speed.Traces[1], 500, 2000));

                // The first slot was not overwritten by the second capture.
                Assert.True(Holds(view, speed.Traces[0], 500, 1000));
            }
            finally
            {
                frame.Release();
            }
        }

        [Fact]
        public void TheSavedConfigurationOpensAgainThroughTheFunctionsAndTheirFileDialog()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            try
            {
                ScopeView view = SetUp(frame);
                // The frame answers the save file dialog with this path, and later the open dialog
                // with the same path.
                frame.DialogInput = file;
                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Save scope configuration")));
                // The saved file names the second channel's parameter.
                Assert.Contains("PRM#DriveStatus", File.ReadAllText(file));
                ChannelWidget channels = (ChannelWidget)view.GetWidget<IChannelView>(WidgetType.Channel);
                Control status = ((Control)CommandZonesTests.Field(channels, "flpWorkspace")).Controls[1];
                // Pressing the mouse on the second channel row selects it for the delete button.
                typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(status, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
                CommandZonesTests.Click((Control)CommandZonesTests.Field(channels, "btnDelete"));
                Assert.Single(Channels(frame));

                // The delete happened after saving, so opening the file must bring the removed
                // channel back.
                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Open scope configuration")));

                Pump(() => Channels(frame).Length == 2);
                Assert.Equal(new[] { "Speed", "Status" }, Channels(frame).Select(channel => channel.ActiveTraceData.Name));
            }
            finally
            {
                frame.Release();
                File.Delete(file);
            }
        }

        [Fact]
        public void ACaptureExportedThroughItsFunctionImportsBackAndItsImageIsCopied()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            // The path has no extension because the export and the image copy each append their
            // own.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            try
            {
                ScopeView view = SetUp(frame);
                frame.Drive[Speed] = 1234;
                TraceData speed = Channels(frame)[0].ActiveTraceData;
                Capture(frame, view, () => Holds(view, speed, 500, 1234));
                // The export dialog is answered with the .ps3trace path, and the import dialog
                // below reads the same answer.
                frame.DialogInput = file + ".ps3trace";
                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Export traces")));

                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Import trace")));

                TraceData imported = null;
                // Waits until exactly one imported trace named Speed exists and the chart shows
                // its 500 points at 1234; SingleOrDefault throws if two traces match.
                Pump(() => (imported = Scope(frame).ScopeConfiguration.TraceDataList.SingleOrDefault(trace => trace.Type == TraceType.Imported && trace.Name == "Speed")) != null && Holds(view, imported, 500, 1234));
                // The import keeps the captured points unchanged.
                Assert.Equal(speed.RealData, imported.RealData);

                frame.DialogInput = file + ".png";
                // The CopyTrace tool asks for a file through the frame's dialog and writes the
                // chart's image to the .png path.
                CommandZonesTests.Descendants(view).OfType<ScopePanel.CommonControls.Tools>().Single().Items["CopyTrace"].PerformClick();
                // The image is disposed before finally deletes its file.
                using (System.Drawing.Image image = System.Drawing.Image.FromFile(file + ".png"))
                {
                    Assert.True(image.Width > 0);
                }
            }
            finally
            {
                frame.Release();
                File.Delete(file + ".ps3trace");
                File.Delete(file + ".png");
            }
        }

        [Fact]
        public void TheFftConfigurationFunctionOpensItsDialog()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                frame.Start(null);
                DeviceTabsTests.OpenTab<ScopeView>(frame, "Scope");

                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "FFT configuration")));

                Assert.Contains(frame.Log, line => line.StartsWith("shows ") && line.Contains("ScopePanel.CommonControls.PSFftConfiguration"));
                // No log line starting with "dialog '" may mention FftConfiguration, while the
                // line above shows that the panel was shown.
                Assert.DoesNotContain(frame.Log, line => line.Contains("FftConfiguration") && line.StartsWith("dialog '"));
            }
            finally
            {
                frame.Release();
            }
        }

        [Fact]
        public void AWidgetsFunctionHidesTheWidgetAndRunAgainShowsIt()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                frame.Start(null);
                ScopeView view = DeviceTabsTests.OpenTab<ScopeView>(frame, "Scope");
                Control trigger = (Control)view.GetWidget<ITriggerView>(WidgetType.Trigger);
                Assert.True(trigger.Visible);

                // Running the widget's function once hides the trigger widget, and running it
                // again shows it.
                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Scope trigger")));
                Assert.False(trigger.Visible);

                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Scope trigger")));
                Assert.True(trigger.Visible);
            }
            finally
            {
                frame.Release();
            }
        }
    }
}

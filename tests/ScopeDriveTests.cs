/*
 * Drives the oscilloscope end to end in a non-interactive frame on the modbusserial bus. One test
 * puts the DTM online, writes a capture set-up into the ExtraDataPM model, and checks both the
 * trace text and the drive registers that set-up produced. The other tests import a .ps3trace file
 * built from a template and check the import, the XLS export and the trace-comment dialog. Every
 * test starts the frame, reaches the scope brick through the kernel held by the DTM wrapper, calls
 * Release before it ends, and deletes the temporary files it made.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using ParametersManager.Architecture;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopePanel.Widgets.Trace;
using Oscilloscope.Graph.Components;
using Oscilloscope.Graph.Data;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The oscilloscope against the simulated drive, through the frame stand-in.
    public class ScopeDriveTests
    {
        /// <summary>
        /// Reads the DTM wrapper's non-public instance field archiLayer from frame.Dtm by
        /// reflection and casts it to IKernel; if no field has that name, GetField returns null and
        /// the call throws.
        /// </summary>
        private static IKernel Kernel(FrameWindow frame)
        {
            return (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
        }

        [Fact]
        public void ACaptureOnTheDriveLandsInTheTraceOfItsChannel()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = Kernel(frame);
            IParametersManagerPort scope = ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager;
            // Every write goes under the MDL#ExtraDataPM model and fails the test at once when
            // ChangeFromString refuses the value, so a wrong path shows at its write rather than
            // as a later timeout.
            Action<string, string> set = (path, value) => Assert.True(scope.GetAttribute("MDL#ExtraDataPM|" + path).ChangeFromString(this, value));
            Func<string, string> get = path => scope.GetAttribute("MDL#ExtraDataPM|" + path).AsString();
            Assert.True(frame.GoOnline());
            // The capture set-up is written only once the connection status reads ONLINE.
            Assert.True(DriveTests.WaitFor(() => scope.GetAttribute("MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value").AsString() == "ONLINE"));
            // Register 700 is the one the set-up below makes channel 1 read (the last assertion
            // finds 700 in the drive's channel register), so every captured point should be 42.
            frame.Drive[700] = 42;

            // The capture set-up as the scope's widgets write it: the drive's speed on channel 1,
            // shown by the first trace slot, 5 points 250 µs apart, a single shot.
            set("CFG#ScopeConfig|CFG#FastScope|CFG#FastChannels|PRM#Channel1|ATB#ParameterDeviceName", "DEV#Drive");
            set("CFG#ScopeConfig|CFG#FastScope|CFG#FastChannels|PRM#Channel1|ATB#ParameterPath", "MDL#DeviceParameters|CFG#Monitoring|PRM#ActualSpeed");
            set("CFG#ScopeTraceChannelLinks|PRM#ChannelLink1|ATB#ActiveTrace", "1");
            set("CFG#ScopeTraceChannelLinks|PRM#ChannelLink1|ATB#Trace1", "TraceDatas1");
            set("CFG#ScopeConfig|CFG#FastScope|CFG#FastTriggers|CFG#FastStandardTriggers|ATB#SelectedMode", "Single");
            set("CFG#ScopeConfig|CFG#FastScope|PRM#Sampling|ATB#SelectedNbOfPoints", "5");
            set("CFG#ScopeConfig|CFG#FastScope|PRM#Sampling|ATB#SelectedRate", "250");

            set("CFG#ScopeServices|ATB#SystemStartAcquisition", "ExecuteServiceAsked");

            // The trace attribute holds (time;value) pairs separated by §, with time in ms: 5
            // points 250 µs apart give 0, 0.25, 0.5, 0.75 and 1. EndsWith checks only the point
            // list at the end of the text.
            Assert.True(DriveTests.WaitFor(() => get("CFG#ScopeTraces|PRM#TraceDatas1|ATB#Trace").EndsWith("{(0;42)§(0.25;42)§(0.5;42)§(0.75;42)§(1;42)}")));
            // RealData is filled from the attribute after it changes, so the test waits a second
            // time for its 5 points before comparing them.
            TraceData trace = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0].ScopeConfiguration.TraceDataList.Single(data => data.TraceId == "TraceDatas1");
            Assert.True(DriveTests.WaitFor(() => trace.RealData.Count == 5));
            Assert.Equal(new Dictionary<double, double> { { 0, 42 }, { 0.25, 42 }, { 0.5, 42 }, { 0.75, 42 }, { 1, 42 } }, trace.RealData);
            // Each scope register is read one word past its base: command 1, one channel, a buffer
            // of 5 points, a time base of 250 and the channel address 700, matching the set-up.
            Assert.Equal(new object[] { 1, 1, 5, 250, 700 }, new object[] { (int)frame.Drive[SimulatedDrive.ScopeCommand + 1], (int)frame.Drive[SimulatedDrive.ScopeChannelCount + 1],
                (int)frame.Drive[SimulatedDrive.ScopeBufferSize + 1], (int)frame.Drive[SimulatedDrive.ScopeTimeBase + 1], (int)frame.Drive[SimulatedDrive.ScopeChannels + 1] });

            // Stopped, the drive lets the DTM go offline.
            set("CFG#ScopeServices|ATB#SystemStopAcquisition", "ExecuteServiceAsked");
            Assert.True(DriveTests.WaitFor(() => get("CFG#ScopeAcquisition|ATB#ScopeStateCurrent") == "STOPPED"));
            // GoOffline comes only after the state reads STOPPED, and Release comes last.
            Assert.True(frame.GoOffline());
            frame.Release();
        }

        private static ScopeGUIBrick Scope(FrameWindow frame)
        {
            // Takes the first ScopeGUIBrick the kernel provides; these tests rely on there being
            // one.
            return Kernel(frame).ElementsProvider.GetElements<ScopeGUIBrick>()[0];
        }

        /// <summary>
        /// Builds a .ps3trace from the Trace.ps3trace template beside the test assembly by
        /// replacing its three-point block with the given text, for example
        /// "[2]{(1E-05;2.5E-05),(2E-05;-1E+20)}". It writes the result to a fresh temp file that
        /// the caller deletes. If the template did not contain that exact block, nothing would be
        /// replaced and the template's own points would be imported.
        /// </summary>
        private static string TraceFile(string points)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".ps3trace");
            File.WriteAllText(file, File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(ScopeDriveTests).Assembly.Location), "scopetestdata", "Trace.ps3trace")).Replace("[3]{(0;1.5),(0.25;-2.75),(0.5;1000.125)}", points));
            return file;
        }

        [Fact]
        public void APs3traceImportKeepsTheValuesWrittenWithAnExponent()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            string file = TraceFile("[2]{(1E-05;2.5E-05),(2E-05;-1E+20)}");

            // Import fills the first trace slot, which the next assertion reads.
            Assert.True(Scope(frame).Controller.ImportTrace(file));

            // The exponent forms must parse to the same doubles: 1E-05 becomes 1e-5 and -1E+20
            // becomes -1e20.
            Assert.Equal(new Dictionary<double, double> { { 1e-5, 2.5e-5 }, { 2e-5, -1e20 } }, Scope(frame).ScopeConfiguration.TraceDataList[0].RealData);
            frame.Release();
            File.Delete(file);
        }

        [Fact]
        public void ATraceExportedAsXlsHoldsItsPointsOnTheTraceDataSheet()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            // Passing the template's own block leaves the file equal to the template.
            string trace = TraceFile("[3]{(0;1.5),(0.25;-2.75),(0.5;1000.125)}");
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
            Assert.True(Scope(frame).Controller.ImportTrace(trace));

            // The first argument is the device name that the sheet shows in its first row.
            Scope(frame).Controller.ExportTrace("Lexium28", file);

            frame.Release();
            // The sheet is read only after Release, from a stream that is closed as soon as the
            // workbook is loaded.
            NPOI.SS.UserModel.ISheet sheet;
            using (FileStream stream = File.OpenRead(file))
            {
                sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(stream).GetSheet("Trace Data");
            }
            // Takes 1-based row and column numbers, as a spreadsheet shows them, and converts them
            // to NPOI's 0-based indices; a missing row or cell throws.
            Func<int, int, string> cell = (row, column) => sheet.GetRow(row - 1).GetCell(column - 1).StringCellValue;
            // Row 1 holds the device name; rows 8 and 9 hold the trace name and comment from the
            // template.
            Assert.Equal(new[] { "Lexium28", "Speed", "ramp" }, new[] { cell(1, 2), cell(8, 2), cell(9, 2) });
            // The points start on row 11, with time in column 1 and value in column 2. The
            // expected text uses the current culture's ToString, so the sheet is held to that
            // culture rather than to the invariant format of the text exports.
            Assert.Equal(new[] { 0.ToString(), 1.5.ToString(), 0.25.ToString(), (-2.75).ToString(), 0.5.ToString(), 1000.125.ToString() },
                new[] { cell(11, 1), cell(11, 2), cell(12, 1), cell(12, 2), cell(13, 1), cell(13, 2) });
            File.Delete(trace);
            File.Delete(file);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Walks depth-first: each child comes before its own descendants, then the next
            // sibling.
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        [Fact]
        public void TheAddTraceCommentFunctionWritesTheCommentTypedInItsDialog()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Func<string, string> function = label =>
            {
                // FunctionId is looked up while holding the lock on frame.Log.
                lock (frame.Log)
                {
                    return DriveFunctionsTests.FunctionId(frame, label);
                }
            };
            string trace = TraceFile("[3]{(0;1.5),(0.25;-2.75),(0.5;1000.125)}");
            Assert.True(frame.OpenFunction(function("Device view")));
            Control window = frame.ControlWindows.Single();
            TabControl tabs = Descendants(window).OfType<TabControl>().First();
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == "Scope");
            // Pumps messages for up to 100 × 20 ms = 2 s until opening the tab has given the
            // controller its view, which the import below needs.
            for (int i = 0; i < 100 && Scope(frame).Controller.View == null; i++) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.True(Scope(frame).Controller.ImportTrace(trace));
            ScopeControl chart = ((TraceWidget)Scope(frame).Controller.View.GetWidget<ITraceView>(WidgetType.Trace)).ScopeControl;
            // Waits the same way until the chart shows a channel for the imported trace.
            for (int i = 0; i < 100 && chart.Channels.Count == 0; i++) { Application.DoEvents(); Thread.Sleep(20); }
            // The user clicks the trace's line in the chart, then types the comment in the dialog.
            GraphControl graph = Descendants(window).OfType<GraphControl>().First(control => control.Series.Count > 0);
            // Refresh lays the chart out so that RenderBounds gives the plot area the clicks aim
            // at.
            graph.Refresh();
            Rectangle plot = graph.ChartArea.RenderBounds;
            // Scans the middle column of the plot downward 2 pixels at a time, clicking through
            // the protected OnMouseClick, and stops as soon as the chart reports a selected trace.
            // With no hit, the loop ends at the bottom and nothing is selected for the comment.
            for (int y = plot.Top; y < plot.Bottom && !chart.GetChannelAndTraceSelected(out TraceGraphInfo selected, out ChannelGraphInfo channel); y += 2)
            {
                typeof(Control).GetMethod("OnMouseClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(graph, new object[] { new MouseEventArgs(MouseButtons.Left, 1, plot.Left + plot.Width / 2, y, 0) });
            }
            // The frame answers the next dialog with this text.
            frame.DialogInput = "overshoot at 0.5 s";

            Assert.True(frame.OpenFunction(function("Add trace comment")));

            // The trace is read before Release so its stored comment can be checked afterwards.
            TraceData traceData = Scope(frame).ScopeConfiguration.TraceDataList[0];
            frame.Release();
            // The log must show that the comments panel was shown and that a dialog was closed
            // through its buttonOK.
            Assert.Contains(frame.Log, line => line.StartsWith("shows ") && line.Contains("ScopePanel.CommonControls.PSTraceComments"));
            Assert.Contains("dialog Lexium28.ActiveX -> buttonOK", frame.Log);
            Assert.Equal("overshoot at 0.5 s", traceData.Comments);
            File.Delete(trace);
        }
    }
}

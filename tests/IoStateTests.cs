/*
 * Puts the frame online against the simulated drive, writes raw values into the drive through
 * frame.Drive, and waits for the monitoring loop to carry them into the DTM's parameters and onto
 * two screens. Online reads the kernel from the private archiLayer field of the DTM wrapper and
 * waits until the System device reports Synchronized as YES, so values are written only after that
 * first synchronization. Every check polls with WaitFor, since the screens pick up values on later
 * monitoring cycles.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMI;
using Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls;
using Servo4Monitoring;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The drive's IO states, refreshed by the monitoring loop, in the device view's IO tab and the
    // Operate screen's IO list, online against the simulated drive.
    public class IoStateTests
    {
        private const string Synchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string Ram = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#";

        internal static bool WaitFor(Func<bool> condition)
        {
            // Up to 400 rounds of 50 ms (about 20 s), pumping messages so UI updates can run; the
            // condition is evaluated once more at the end to give the result.
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }

        private static FrameWindow Online(out IKernel kernel)
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            // Copied into a local because a lambda cannot capture an out parameter.
            IKernel dtm = kernel;
            Assert.True(frame.GoOnline());
            Assert.True(WaitFor(() => ServoUtils.GetDevice(dtm, "System").ExtraDataParametersManager.GetAttribute(Synchronized).AsString() == "YES"));
            return frame;
        }

        private static T Open<T>(FrameWindow frame, string label) where T : Control
        {
            string id = DriveFunctionsTests.FunctionId(frame, label);
            Assert.True(frame.OpenFunction(id));
            // The opened function's screen is the last window the frame holds.
            return ScreensTests.Find<T>(frame.ControlWindows.Last());
        }

        [Fact]
        public void TheIOTabShowsTheDrivesOutputAndAnalogInput()
        {
            using FrameWindow frame = Online(out IKernel kernel);
            TabControl tabs = Open<TabControl>(frame, "Device view");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == "IO");
            DigitalIOWidget output = null;
            // The digital widget is polled for, since the IO tab's content is not present as soon
            // as the tab is selected.
            Assert.True(WaitFor(() => (output = ScreensTests.Find<DigitalIOWidget>(tabs.SelectedTab)) != null));
            AnalogIOWidget analog = ScreensTests.Find<AnalogIOWidget>(tabs.SelectedTab);
            // Bit 0 of the drive's outputs state (the low word of the parameter at 734): DO1 on,
            // then off; the analog input 1 (at 736) at 7.
            frame.Drive[735] = 1;
            frame.Drive[737] = 7;
            bool on = WaitFor(() => output.UnforcedValue);
            bool shown = WaitFor(() => analog.UnforcedValue == "7");
            frame.Drive[735] = 0;
            bool off = WaitFor(() => !output.UnforcedValue);
            // Results are kept in locals so the frame is released before any assert can throw.
            frame.Release();
            Assert.True(on);
            Assert.True(off);
            // The widget's actual text is the failure message.
            Assert.True(shown, analog.UnforcedValue);
        }

        [Fact]
        public void TheOperateIOListShowsTheDrivesInputsOutputsAndAnalogInput()
        {
            using FrameWindow frame = Online(out IKernel kernel);
            // DI1 on and assigned function 3, DO1 off, AI1 at 5.
            frame.Drive[733] = 1;
            frame.Drive[741] = 3;
            frame.Drive[737] = 5;
            var drive = ServoUtils.GetDevice(kernel, "Drive").ParametersManager;
            // The Operate screen is opened only after the parameters hold the written values.
            Assert.True(WaitFor(() => drive.GetAttribute(Ram + "ID_DI_STATES|ATB#Value").AsString() == "1"
                && drive.GetAttribute(Ram + "ID_AI1_VOLTAGE|ATB#Value").AsString() == "5"
                && drive.GetAttribute(Ram + "ID_DI1_FUNCTION|ATB#Value").AsString() == "3"));
            Servo4OperatePanel operate = Open<Servo4OperatePanel>(frame, "Operate");
            // One line per IO of the drive, named after its assignment parameter.
            Func<string, IOParameterControl> line = code => (IOParameterControl)operate.Controls.Find("InputOutputTerminal_" + code, true).SingleOrDefault();
            // Only the AI1 line is waited for; the DI1 and DO1 lines are then read without
            // waiting.
            Assert.True(WaitFor(() => line("ID_AI1_FUNCTION") != null));
            IOParameterControl input = line("ID_DI1_FUNCTION");
            IOParameterControl output = line("ID_DO1_FUNCTION");
            IOParameterControl analog = line("ID_AI1_FUNCTION");
            frame.Release();
            Assert.Equal("3", input.AssignedValue);
            // DI1 is shown as active because bit 0 of the written input state is 1, and DO1 is
            // shown as inactive because its output was never switched on.
            Assert.True(input.ActivatedStatus);
            Assert.False(output.ActivatedStatus);
            Assert.Equal("5", analog.AnalogValue);
        }
    }
}

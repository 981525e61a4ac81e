/*
 * Drives the drive's sketch screens end to end against the simulated drive. Each test brings a
 * non-interactive frame online through Online, opens a drive function by its menu label, and acts
 * on the screen as a user would: by raising protected event handlers, or by calling private
 * members through reflection. Effects are read back from the simulated drive's registers through
 * frame.Drive, or from the kernel's parameter attributes, polled with WaitFor. For the final
 * checks, each test stores what it observed, releases the frame, and only then asserts, so Release
 * runs whether or not those checks hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMI;
using Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls;
using Servo4.SketchViews.CodedViews.Scaling;
using Servo4.SketchViews.CodedViews.SIMCard;
using Servo4CommonUtils.Operate;
using Servo4GraphicControls.Display;
using Servo4Monitoring;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The drive's sketch views opened from the frame's menu, online against the simulated drive.
    public class OperateScreensTests
    {
        /// <summary>
        /// Path of the System device's attribute that Online polls; the frame counts as
        /// synchronized with the drive once this attribute reads YES.
        /// </summary>
        private const string Synchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>Waits, handling the screens' messages, until the condition holds.</summary>
        private static FrameWindow Online()
        {
            // Builds and starts the frame, goes online, then waits for synchronization, so every
            // caller gets a frame that the System device reports as synchronized.
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            // The kernel is taken by reflection from DtmWrapper's private archiLayer field of
            // frame.Dtm; the scaling refresh test reads it the same way.
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            Assert.True(frame.GoOnline());
            // After GoOnline succeeds, this polls until the System device's Synchronized attribute
            // reads YES, before any screen is opened.
            Assert.True(IoStateTests.WaitFor(() => ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager.GetAttribute(Synchronized).AsString() == "YES"));
            return frame;
        }

        /// <summary>Opens the drive's function of that label from the frame's menu and returns the screen of that type.</summary>
        private static T Open<T>(FrameWindow frame, string label) where T : Control
        {
            string id = DriveFunctionsTests.FunctionId(frame, label);
            Assert.True(frame.OpenFunction(id));
            // Searches the last control window for a control of type T, so the window that
            // OpenFunction just added must be the newest one.
            return ScreensTests.Find<T>(frame.ControlWindows.Last());
        }

        // Raises a protected On<Event> of a control, as the user's action does.
        private static void Raise(Control control, string onEvent)
        {
            // Looks the handler up on Control itself, taking a single EventArgs, so it serves both
            // OnClick and OnLeave; Invoke dispatches virtually, so an override in the control's
            // own class runs.
            typeof(Control).GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(EventArgs) }, null).Invoke(control, new object[] { EventArgs.Empty });
        }

        private static object Call(object target, string method, params object[] arguments)
        {
            // Finds an instance method of any visibility by name alone, so that name must be
            // unique on the type, or GetMethod throws AmbiguousMatchException; the result comes
            // back as object for the caller to cast.
            return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, arguments);
        }

        [Fact]
        public void TheOperateScreenMonitorsTheParameterChosenInItsSelectionList()
        {
            using FrameWindow frame = Online();
            Servo4OperatePanel operate = Open<Servo4OperatePanel>(frame, "Operate");
            // The panel's private presenter answers the info and action requests that the next
            // lines send through Call.
            object presenter = typeof(Servo4OperatePanel).GetField("_hmiPresenter", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(operate);
            IList<string> supported = (IList<string>)Call(presenter, "SendGetInfoRequest", "GetSupportedMonitoringParameters");
            // The monitoring add button, once the selection dialog returned the chosen key.
            string chosen = supported.Single().Split(',')[0].Trim();
            // Each ParamControlInfo returned by the add action becomes a control on the panel
            // through its private AddMonitoringControl, as the button would do.
            foreach (ParamControlInfo info in (IList<ParamControlInfo>)Call(presenter, "SendPerformActionRequest", "MonitoringAddButtonClick", new List<string> { chosen }))
            {
                Call(operate, "AddMonitoringControl", info);
            }
            MonitoringParameterControl monitored = ScreensTests.Find<MonitoringParameterControl>(operate);
            // A parameter is two registers, the high word first.
            frame.Drive[711] = 42;
            // Polls until the monitoring control shows 42; the outcome is kept and asserted only
            // after Release.
            bool follows = IoStateTests.WaitFor(() => monitored.Value == "42");
            frame.Release();
            Assert.Equal("ID_P0_09", chosen);
            Assert.True(follows);
        }

        [Fact]
        public void ARawValueWithAnXInsideIsNotWrittenAsTheHexNumberAfterIt()
        {
            using FrameWindow frame = Online();
            Servo4OperatePanel operate = Open<Servo4OperatePanel>(frame, "Operate");
            // Register 515 is preset to 5 as a marker: the test passes only if writing 1X10 to
            // address 514 leaves it at 5, whereas taking the text after the X as hex would give
            // 0x10, that is 16.
            frame.Drive[515] = 5;
            operate.Controls.Find("txtModbusAddress", true).Single().Text = "514";
            operate.Controls.Find("txtRawValue", true).Single().Text = "1X10";
            Raise(operate.Controls.Find("btnWrite", true).Single(), "OnClick");
            frame.Release();
            Assert.Equal(5, frame.Drive[515]);
        }

        [Fact]
        public void TheScalingScreenRescalesThroughTheDrivesCommandAndShowsItsResult()
        {
            using FrameWindow frame = Online();
            ScalingMainSketch scaling = Open<ScalingMainSketch>(frame, "Scaling");
            // Shows the window so its controls are visible; the hit test below skips invisible
            // children, so it needs them shown.
            frame.ControlWindows.Last().Show();
            // The button is the control that the mouse finds at its centre, and every label reads a text.
            Control rescale = scaling.Controls.Find("btnRescale", true).Single(), hit = scaling;
            System.Drawing.Point centre = rescale.PointToScreen(new System.Drawing.Point(rescale.Width / 2, rescale.Height / 2));
            // Starting at the sketch, each pass converts the button's screen centre into the
            // current control's client coordinates and steps to the visible child found there,
            // until none is left; the last control reached must be the button itself.
            for (Control next; (next = hit.GetChildAtPoint(hit.PointToClient(centre), GetChildAtPointSkip.Invisible)) != null; )
                hit = next;
            // Texts of all LabelControl descendants, captured before Release; exactly seven are
            // expected, none empty and none still reading servo4Label1.
            string[] labels = CommandZonesTests.Descendants(scaling).OfType<Servo4GraphicControls.Labels.LabelControl>().Select(label => label.Text).ToArray();
            // The numerator editor is a compound control; the TextBox inside simpleEditControl1
            // takes the typed text.
            TextBox numerator = ScreensTests.Find<TextBox>(scaling.Controls.Find("simpleEditControl1", true).Single());
            Label result = (Label)scaling.Controls.Find("lblScaleInfo", true).Single();
            // The position numerator typed in the mechanics panel.
            Assert.True(IoStateTests.WaitFor(() => scaling.Controls.Find("btnRescale", true).Single().Enabled));
            // Click, type, then leave, in the order of a user's edit; the typed 5 is later
            // expected in the second register of ScalingFactors[0].
            Raise(numerator, "OnClick");
            numerator.Text = "5";
            Raise(numerator, "OnLeave");
            Raise(scaling.Controls.Find("btnRescale", true).Single(), "OnClick");
            bool shown = IoStateTests.WaitFor(() => result.Text == "Rescaling ended without error");
            frame.Release();
            Assert.True(shown, result.Text);
            Assert.Same(rescale, hit);
            Assert.Equal(7, labels.Length);
            Assert.DoesNotContain(labels, text => text == "servo4Label1" || text == "");
            Assert.Equal(5, frame.Drive[SimulatedDrive.ScalingFactors[0] + 1]);
            Assert.Equal(2, frame.Drive[SimulatedDrive.RescaleCommand + 1]);
        }

        // A drive still rescaling when it answers command 2: the project takes the drive's values once it ends.
        [Fact]
        public void TheScalingScreenRefreshesTheProjectOnceTheDriveHasRescaled()
        {
            using FrameWindow frame = Online();
            ScalingMainSketch scaling = Open<ScalingMainSketch>(frame, "Scaling");
            bool commanded = false;
            // Replaces the simulated drive's private log callback to watch its traffic. If the
            // line right after the write of 0, 2 at RescaleCommand is the
            // WriteMultipleRegistersRsp reply, RescaleInfo's second register is set to 0, so the
            // screen shows Rescaling in progress.
            typeof(SimulatedDrive).GetField("log", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(frame.Drive, (Action<string>)(line =>
            {
                if (commanded && line == "drive: WriteMultipleRegistersRsp")
                    frame.Drive[SimulatedDrive.RescaleInfo + 1] = 0;
                // Assigned after the check, so the flag always describes the previous log line.
                commanded = line == "drive: write " + SimulatedDrive.RescaleCommand + ": 0, 2";
            }));
            Control rescale = scaling.Controls.Find("btnRescale", true).Single();
            Label result = (Label)scaling.Controls.Find("lblScaleInfo", true).Single();
            Assert.True(IoStateTests.WaitFor(() => rescale.Enabled));
            Raise(rescale, "OnClick");
            Assert.True(IoStateTests.WaitFor(() => result.Text == "Rescaling in progress"), result.Text);
            // While the screen waits, register 513 gets 4444 and RescaleInfo's second register
            // gets 2, ending the rescale; the project is then expected to reread the drive and
            // hold 4444 in the Drive device's AccelerationTime attribute.
            frame.Drive[513] = 4444;
            frame.Drive[SimulatedDrive.RescaleInfo + 1] = 2;
            // Reaches the Drive device's parameters manager through the kernel, read again from
            // DtmWrapper's private archiLayer field.
            ParametersManager.Architecture.IParametersManagerPort drive = ServoUtils.GetDevice((IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm), "Drive").ParametersManager;
            bool refreshed = IoStateTests.WaitFor(() => drive.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value").AsString() == "4444");
            frame.Release();
            Assert.True(refreshed);
        }

        [Fact]
        public void TheSIMCardScreenOpensFromTheMenuAndTellsThatTheDriveHasNoCard()
        {
            using FrameWindow frame = Online();
            SIMCardPanel card = Open<SIMCardPanel>(frame, "SIM card");
            Label status = (Label)card.Controls.Find("lblMemoryCardStatus", true).Single();
            // Polls the status label for the no-card message; the splitter that holds the card's
            // controls must then be disabled.
            bool told = IoStateTests.WaitFor(() => status.Text.Contains("The SIM card is not supported by this device."));
            bool disabled = !card.Controls.Find("SIMCardMainSplitterContainer", true).Single().Enabled;
            frame.Release();
            Assert.True(told, status.Text);
            Assert.True(disabled);
        }

        [Fact]
        public void AnOutputForcedInTheDeviceViewsIOTabIsWrittenToTheDrive()
        {
            using FrameWindow frame = Online();
            TabControl tabs = Open<TabControl>(frame, "Device view");
            // Selects the IO tab by its text; the next line polls until a DigitalIOWidget is found
            // under it, assigning output from inside the condition.
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == "IO");
            DigitalIOWidget output = null;
            Assert.True(IoStateTests.WaitFor(() => (output = ScreensTests.Find<DigitalIOWidget>(tabs.SelectedTab)) != null));
            // The force check box: the output is forced to its present value (off).
            Raise(output.Controls.Find("forceCheckBox", true).Single(), "OnClick");
            // Register 721 holds the output's force and value bits: 1 means forced with the value
            // off, and ForceActive must report the forced state.
            int forced = frame.Drive[721];
            bool shown = output.ForceActive;
            frame.Release();
            Assert.Equal(1, forced);
            Assert.True(shown);
        }

        [Fact]
        public void AClickOnAnOutputsStateInTheDeviceViewsIOTabForcesTheClickedValue()
        {
            using FrameWindow frame = Online();
            TabControl tabs = Open<TabControl>(frame, "Device view");
            tabs.SelectedTab = tabs.TabPages.Cast<TabPage>().Single(page => page.Text == "IO");
            DigitalIOWidget output = null;
            Assert.True(IoStateTests.WaitFor(() => (output = ScreensTests.Find<DigitalIOWidget>(tabs.SelectedTab)) != null));
            // The output is off: a click on its state forces it on (force and value bits).
            Raise(ScreensTests.Find<BooleanDisplay>(output), "OnClick");
            // The output shows off, so clicking its state forces it on: 721 reads 3, the force bit
            // 1 plus the value bit 2.
            int forced = frame.Drive[721];
            frame.Release();
            Assert.Equal(3, forced);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.Switch;
using DeviceView.CommandPanel.Commands.Generic.Trigger;
using DeviceView.CommandPanel.Panels.Generic;
using Frame;
using ParametersManager.Valorizations;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The device view's command panel (DeviceView.CommandPanelGalrivanStandard on DeviceView.CommandPanel) from the frame stand-in, against the simulated
    // drive: each command's request goes through the system's command service to the drive, whose
    // parameters are written one register above their Modbus address.
    public class CommandPanelTests : IDisposable
    {
        private const int RemoteControl = 321, RunCommand = 323, Direction = 325, DriveStatus = 257;
        private const string Commands = "Lexium28#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#CommandPanel|CFG#Commands|PRM#";

        private FrameWindow frame;
        private CommandPanelBase panel;

        /// <summary>Goes online, opens the drive's device view in a shown window and shows its command panel.</summary>
        private void OpenOnline()
        {
            frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            Assert.True(frame.GoOnline());
            Assert.True(frame.OpenFunction(Function("Device view")));
            Form window = frame.ControlWindows.Single();
            window.Show();
            // As a shown frame window does, the controls get their handles on the frame's thread.
            foreach (Control control in new[] { window }.Concat(Descendants(window)))
            {
                control.Handle.ToString();
            }
            // The frame's "Command panel" function shows the panel in the device view.
            Assert.True(frame.OpenFunction(Function("Command panel")));
            panel = ScreensTests.Find<CommandPanelBase>(window);
            Assert.True(WaitFor(() => panel.Visible));
        }

        public void Dispose()
        {
            frame?.Release();
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private string Function(string label)
        {
            return XElement.Parse(frame.Log.Last(line => line.StartsWith("GetFunctions -> ")).Substring("GetFunctions -> ".Length))
                .Descendants().Single(e => (string)e.Attribute("label") == label).Attribute("functionId").Value;
        }

        private CommandBase Command(string id)
        {
            IDictionary<string, ICommand> commands = (IDictionary<string, ICommand>)typeof(CommandPanelBase)
                .GetProperty("RegisteredCommands", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(panel);
            return (CommandBase)commands[id];
        }

        /// <summary>The request state of a command, as the command service sees it (0 when none is pending).</summary>
        private string Request(string name)
        {
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            return ElementPath.GetAttribute(Commands + name + "|ATB#request", kernel).AsString();
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }

        /// <summary>Clicks the command's button of that caption as the user's mouse does: it presses the button, clicks and releases it.</summary>
        private void Launch(string command, string caption)
        {
            Control button = null;
            Assert.True(WaitFor(() => (button = Descendants(Command(command).Control).OfType<Syncfusion.Windows.Forms.ButtonAdv>().SingleOrDefault(b => b.Visible && b.Text == caption)) != null && button.Enabled));
            MouseEventArgs left = new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0);
            Func<string, MethodInfo> step = name => typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic);
            step("OnMouseDown").Invoke(button, new object[] { left });
            step("OnClick").Invoke(button, new object[] { EventArgs.Empty });
            step("OnMouseUp").Invoke(button, new object[] { left });
        }

        /// <summary>Launches a command and waits until the drive's register holds the value, the request is done and the command takes clicks again.</summary>
        private void LaunchOnDrive(string command, string caption, string request, int register, int value)
        {
            Launch(command, caption);
            Assert.True(WaitFor(() => frame.Drive[register] == value && Request(request) == "0" && Ready(command)));
        }

        // The request's end reaches the command after its attribute: the command takes clicks once its states are enabled again.
        private bool Ready(string command)
        {
            return Command(command) is SwitchCommand states ? states.FirstStateEnabled && states.SecondStateEnabled : ((TriggerCommand)Command(command)).TriggerEnabled;
        }

        private void Activate()
        {
            LaunchOnDrive("ActivateCommandGalrivan", "On", "ConnectDisconnectRequest", RemoteControl, 1);
            Assert.True(WaitFor(() => panel.IsActive));
        }

        /// <summary>The text that a report command of the panel shows.</summary>
        private string Report(string command)
        {
            return ScreensTests.Find<Label>(Command(command).Control).Text;
        }

        [Fact]
        public void ActivationPassesTheDangerScreenIsRefusedWhileTheValidatorSaysNoAndTakesControlOfTheDrive()
        {
            OpenOnline();
            ActivationRequestValidatorDelegate validator = panel.ActivationRequestValidator;
            panel.ActivationRequestValidator = wanted => false;
            // A validator is code's, not the user's: the command asks for the activation itself, off the frame's thread so that the frame shows the danger screen.
            Thread request = new Thread(() => Command("ActivateCommandGalrivan").LaunchCommand(this, true));
            request.Start();
            Assert.True(WaitFor(() => !request.IsAlive));
            Assert.Contains("shows HMIManager.GUIUserScreen, GUIDeviceLibrary.SafetyPopup.FirstActivationDangerScreen, GUIDeviceLibrary.SafetyPopup.SafetyPopupControl", frame.Log.Skip(frame.Log.ToList().FindIndex(line => line.StartsWith("InvokeFunctionRequest("))));
            Assert.False(panel.IsActive);
            Assert.Equal(0, frame.Drive[RemoteControl]);

            panel.ActivationRequestValidator = validator;
            Activate();
        }

        [Fact]
        public void RunThenStopWritesTheRunCommandToTheDrive()
        {
            OpenOnline();
            Activate();
            LaunchOnDrive("RunStopCommandGalrivan", "Run", "RunStopRequest", RunCommand, 1);
            LaunchOnDrive("RunStopCommandGalrivan", "Stop", "RunStopRequest", RunCommand, 0);
        }

        [Fact]
        public void ReverseThenForwardWritesTheDirectionToTheDrive()
        {
            OpenOnline();
            Activate();
            LaunchOnDrive("ForwardReverseCommandGalrivan", "Reverse", "ForwardReverseRequest", Direction, 1);
            LaunchOnDrive("ForwardReverseCommandGalrivan", "Forward", "ForwardReverseRequest", Direction, 0);
        }

        // A control panel zone presses its shaded button in code; the button's look follows.
        [Fact]
        public void AShadedButtonPressedInCodeLooksSunken()
        {
            DeviceView.ControlPanel.Controls.RectangularShadedButton button = new DeviceView.ControlPanel.Controls.RectangularShadedButton();
            button.State |= Syncfusion.Windows.Forms.ButtonAdvState.Pressed;
            Assert.Equal(Syncfusion.Windows.Forms.ButtonAdvBorderStyle.FixedSingleSunken, button.BorderStyleAdv);
        }

        [Fact]
        public void ResetClearsTheDrivesFault()
        {
            OpenOnline();
            Activate();
            frame.Drive[SimulatedDrive.LastFault + 1] = 7;
            LaunchOnDrive("ResetCommandGalrivan", "Reset", "ResetRequest", SimulatedDrive.LastFault + 1, 0);
        }

        [Fact]
        public void TheStateAndFaultReportsShowTheDrivesStatusAndFault()
        {
            OpenOnline();
            frame.Drive[DriveStatus] = 5;
            frame.Drive[SimulatedDrive.LastFault + 1] = 7;
            Assert.True(WaitFor(() => Report("StateCommandGalrivan") == "5" && Report("FaultCommandGalrivan") == "7"));
        }
    }
}

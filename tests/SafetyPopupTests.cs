using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using GUILibraryInterfaces.DialogBox;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using Xunit;

namespace Tests
{
    // The system device's command-active safety popup (GUIDeviceLibrary), from the frame stand-in: the drive's
    // command panel holds the drive, and the frame disconnects.
    public class SafetyPopupTests
    {
        private const string CommandActive = "MDL#Environment|CFG#CommandStates|PRM#Command.Connect|ATB#command.state";
        private const string ConnectionStatus = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string Popup = "shows HMIManager.GUIUserScreen, GUIDeviceLibrary.SafetyPopup.SafetyCommandActiveDanger, GUIDeviceLibrary.SafetyPopup.SafetyPopupControl";

        private static bool PopupAnswered(FrameWindow frame, int logged)
        {
            return frame.Log.Skip(logged).SkipWhile(line => line != Popup).Contains("dialog Lexium28.ActiveX -> buttonOk");
        }

        [Fact]
        public void ADisconnectWhileTheCommandPanelHoldsTheDriveShowsThePopupAndIsRefused()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Control panel = CommandZonesTests.Open(frame);
            DeviceBrick system = ServoUtils.GetDevice((IKernel)DriveTests.Drive(frame).Kernel, "System");
            Assert.True(CommandZonesTests.Grab(frame, panel));
            Assert.True(IoStateTests.WaitFor(() => system.ExtraDataParametersManager.GetAttribute(CommandActive).AsBoolean()));

            // The system's Disconnect function: the frame answers the popup, and the function is refused.
            int logged = frame.Log.Count;
            Assert.False(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Disconnect")));
            Assert.True(PopupAnswered(frame, logged));
            Assert.Equal((int)DialogBoxResult.YesOrOK, system.guiManager.GetDialogBoxResult("SafetyPopup.SafetyCommandActiveDanger")[0]);
            Assert.Equal("ONLINE", system.ExtraDataParametersManager.GetAttribute(ConnectionStatus).AsString());

            // The frame releasing the communication: the popup shows on the frame's thread, and the release is refused.
            logged = frame.Log.Count;
            Assert.False(frame.GoOffline());
            Assert.True(PopupAnswered(frame, logged));

            // Once the command panel lets the drive go, the frame releases the communication.
            CommandZonesTests.Click(CommandZonesTests.Find<Button>(CommandZonesTests.Find<Control>(panel, "AccessZone"), "disableButton"));
            Assert.True(IoStateTests.WaitFor(() => !system.ExtraDataParametersManager.GetAttribute(CommandActive).AsBoolean()));
            Assert.True(frame.GoOffline());
            Assert.True(IoStateTests.WaitFor(() => system.ExtraDataParametersManager.GetAttribute(ConnectionStatus).AsString() == "OFFLINE"));
            frame.Release();
        }
    }
}

/*
 * Runs the drive's functions from the frame's menu, online against the simulated drive, then
 * checks the drive's registers and the frame's log. Online starts a frame on the "modbusserial"
 * bus and goes online, and FunctionId finds a function's id from its menu label.
 */
using System;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Frame;
using Xunit;

namespace Tests
{
    // The drive's applicative functions (Servo4.ApplicativeFunctions), run from the frame's menu against the simulated drive.
    public class DriveFunctionsTests
    {
        internal static FrameWindow Online()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(frame.GoOnline());
            return frame;
        }

        internal static string FunctionId(FrameWindow frame, string label)
        {
            // Parses the first log line that starts with "GetFunctions -> " as XML; Single throws
            // unless exactly one element has the label.
            return XElement.Parse(frame.Log.First(line => line.StartsWith("GetFunctions -> ")).Substring("GetFunctions -> ".Length))
                .Descendants().Single(e => (string)e.Attribute("label") == label).Attribute("functionId").Value;
        }

        [Fact]
        public void AFactoryResetAsksFirstThenSendsTheResetCommand()
        {
            using FrameWindow frame = Online();
            // Log lines after this count belong to the factory reset.
            int before = frame.Log.Count;
            Assert.True(frame.OpenFunction(FunctionId(frame, "Factory settings")));
            int reset = frame.Drive[605];
            frame.Release();
            string[] log;
            // The lines are copied while holding the log's lock, so the search runs on a fixed
            // array.
            lock (frame.Log)
            {
                log = frame.Log.Skip(before).ToArray();
            }
            // asked is the confirmation dialog's OK line; written is the first drive line with
            // Write, or -1 if there is none.
            int asked = Array.FindIndex(log, line => line.Contains("dialog") && line.Contains("buttonOK"));
            int written = Array.FindIndex(log, line => line.StartsWith("drive:") && line.Contains("Write"));
            // The dialog must exist and come no later than the first write. With no write, for
            // example asked 3 and written -1, the range is 0 to int.MaxValue and any found dialog
            // passes.
            Assert.InRange(asked, 0, written < 0 ? int.MaxValue : written);
            Assert.Equal(1, reset);
            Assert.DoesNotContain(log, line => line.Contains("Error while executing service 'RstFactoryService'"));
        }

        [Fact]
        public void ClearFaultWritesItsCommandToTheDrive()
        {
            using FrameWindow frame = Online();
            // Set to 5 first, so reading 0 afterwards proves the function wrote the register.
            frame.Drive[601] = 5;
            Assert.True(frame.OpenFunction(FunctionId(frame, "Clear fault")));
            int command = frame.Drive[601];
            frame.Release();
            Assert.Equal(0, command);
            Assert.Contains(frame.Log, line => line.Contains("shows ") && line.Contains("Servo4.ApplicativeFunctions.MessagePanel"));
        }

        [Fact]
        public void SaveToEepromWritesItsCommandAndWaitsForTheDrive()
        {
            using FrameWindow frame = Online();
            bool commanded = false;
            // The drive clears the command once the parameters are stored.
            Thread drive = new Thread(() => { for (int i = 0; i < 200 && !commanded; i++) { commanded = frame.Drive[603] == 1; Thread.Sleep(50); } frame.Drive[603] = 0; }) { IsBackground = true };
            drive.Start();
            Assert.True(frame.OpenFunction(FunctionId(frame, "Save to EEPROM")));
            frame.Release();
            // The finished event must report success, shown by the line ending in " True".
            Assert.Contains(frame.Log, line => line.Contains("event OnInvokedFunctionFinished") && line.EndsWith(" True"));
            Assert.True(commanded);
        }
    }
}

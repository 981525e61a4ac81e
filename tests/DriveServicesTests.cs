using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using ArchitectureLayer.Architecture;
using Frame;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The drive's device services (Servo4Modbus), run from the frame stand-in against the simulated drive.
    public class DriveServicesTests
    {
        /// <summary>
        /// Value attribute of the monitored speed in the drive's parameters manager.
        /// </summary>
        private const string ActualSpeed = "MDL#DeviceParameters|CFG#Monitoring|PRM#ActualSpeed|ATB#Value";

        private static DeviceBrick Drive(FrameWindow frame)
        {
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            return ServoUtils.GetDevice(kernel, "Drive");
        }

        [Fact]
        public void RestartDriveUnlocksAndResetsTheCpuThenReconnects()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(frame.GoOnline());
            string id = DriveFunctionsTests.FunctionId(frame, "Restart drive");
            // Log lines written from here on belong to the restart.
            int before = frame.Log.Count;
            Assert.True(frame.OpenFunction(id));
            // MAND_ACCESSLEVEL (278) gets the service's access value, then MAND_CPURESET (314) gets 0xA55A.
            int accessLevel = frame.Drive[278] << 16 | frame.Drive[279];
            int reset = frame.Drive[315];
            frame.Release();
            string[] log;
            // The lines after before are copied under a lock on the log, giving a fixed snapshot
            // to search.
            lock (frame.Log)
            {
                log = frame.Log.Skip(before).ToArray();
            }
            Assert.Equal(1413829460, accessLevel);
            Assert.Equal(0xA55A, reset);
            int reconnected = Array.LastIndexOf(log, "drive: ReadDeviceIdentificationRsp");
            int finished = Array.FindIndex(log, line => line.StartsWith("event OnInvokedFunctionFinished") && line.EndsWith(" True"));
            // The reconnection's identification read must come before the first successful finish
            // event; InRange from 0 also fails when the line is absent (index -1).
            Assert.InRange(reconnected, 0, finished);
            Assert.InRange(Array.IndexOf(log, "shows HMIManager.GUIUserScreen, Servo4.ApplicativeFunctions.Servo4ProgressDialogPanel"), 0, finished);
        }

        [Fact]
        public void ARestartWhoseCpuResetTheDriveRefusesReportsFailure()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(frame.GoOnline());
            // Refusing 314, the CPU reset, makes the service fail. The refusal is cleared before
            // Release so it doesn't affect the shutdown.
            frame.Drive.Refused.Add(314);
            object[] result = Drive(frame).ExecuteSynchronousDeviceService("RestartDriveService", false);
            frame.Drive.Refused.Clear();
            frame.Release();
            // The synchronous service returns its success flag first.
            Assert.Equal(false, result[0]);
        }

        [Fact]
        public void MonitoringRefreshesAValueChangedInTheDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            DeviceBrick drive = Drive(frame);
            Assert.True(frame.GoOnline());
            // A parameter of this drive is two registers, the high word first.
            frame.Drive[701] = 1234;
            // Monitoring refreshes on its own, so the test polls until the new value shows.
            Assert.True(DriveTests.WaitFor(() => drive.ParametersManager.GetAttribute(ActualSpeed).AsString() == "1234"));
            frame.Drive[701] = 321;
            // A second value checks that the refresh keeps going after the first read.
            Assert.True(DriveTests.WaitFor(() => drive.ParametersManager.GetAttribute(ActualSpeed).AsString() == "321"));
            frame.Release();
        }
    }
}

/*
 * Drives the predefined topology's drive through a FrameWindow on a serial Modbus bus and checks
 * the project side through the drive's and the system device's parameters managers. Tests go
 * online, change registers of the simulated drive or attributes of the project, and then poll with
 * WaitFor, because synchronisation runs apart from the test thread. Each two-register parameter is
 * written high word first; for example, the acceleration time occupies registers 512 and 513. The
 * frame is released before the log is checked, and the log is locked whenever it is read while the
 * frame runs.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using ArchitectureLayer.Architecture;
using Frame;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The drive of the predefined topology, through the frame stand-in.
    public class DriveTests
    {
        private const string AccelerationTime = "MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value";
        /// <summary>
        /// The drive status occupies registers 256 and 257; small values land in 257.
        /// </summary>
        private const string DriveStatus = "MDL#DeviceParameters|CFG#States|PRM#DriveStatus|ATB#Value";
        private const string Synchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";
        private const string ConnectionStatus = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// Internal so other test classes can reuse it; it reaches the kernel through the same
        /// "archiLayer" field as Kernel in DriveImportTests.
        /// </summary>
        internal static DeviceBrick Drive(FrameWindow frame)
        {
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            return ServoUtils.GetDevice(kernel, "Drive");
        }

        /// <summary>Goes online and waits until the connect function has synchronised the drive.</summary>
        private static bool GoOnline(FrameWindow frame)
        {
            // frame.GoOnline may return before synchronisation is done, so tests that act on the
            // drive right away wait here for ONLINE.
            ParametersManager.Architecture.IParametersManagerPort environment = ServoUtils.GetDevice((IKernel)Drive(frame).Kernel, "System").ExtraDataParametersManager;
            return frame.GoOnline() && WaitFor(() => environment.GetAttribute(ConnectionStatus).AsString() == "ONLINE");
        }

        internal static bool WaitFor(Func<bool> condition)
        {
            // Polls at most 400 times with 50 ms between polls, about 20 s. The final call decides
            // the result, and a condition already true returns at once.
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        [Fact]
        public void ConnectIdentifiesTheDriveAndSynchronisesItsStatesUntilDisconnect()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            DeviceBrick drive = Drive(frame);
            ParametersManager.Architecture.IParametersManagerPort environment = ServoUtils.GetDevice((IKernel)drive.Kernel, "System").ExtraDataParametersManager;
            Assert.True(frame.GoOnline());
            // The value 5 fits in the low word, so the status attribute reads "5".
            frame.Drive[257] = 5;
            Assert.True(WaitFor(() => drive.ParametersManager.GetAttribute(DriveStatus).AsString() == "5"));
            Assert.Equal("ONLINE", environment.GetAttribute(ConnectionStatus).AsString());
            // The log is locked while it is read, because the frame may still be adding to it.
            lock (frame.Log)
            {
                Assert.Contains("drive: ReadDeviceIdentificationRsp", frame.Log);
            }
            Assert.True(frame.GoOffline());
            // Going offline is confirmed by the status attribute, not only by GoOffline's return
            // value.
            Assert.True(WaitFor(() => environment.GetAttribute(ConnectionStatus).AsString() == "OFFLINE"));
            frame.Release();
        }

        [Fact]
        public void AConnectionLostMidwayTakesTheDtmOffline()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            ParametersManager.Architecture.IParametersManagerPort environment = ServoUtils.GetDevice((IKernel)Drive(frame).Kernel, "System").ExtraDataParametersManager;
            Assert.True(GoOnline(frame));
            DeviceBrick drive = Drive(frame);
            frame.Drive[257] = 7;
            Assert.True(WaitFor(() => drive.ParametersManager.GetAttribute(DriveStatus).AsString() == "7"));
            bool lost = false;
            // The handler records CONNECTION_LOST whenever the status passes through it, since the
            // status may move on to OFFLINE before the wait below looks.
            environment.GetAttribute(ConnectionStatus).ValueChanged += (sender, attribute) => lost |= attribute.AsString() == "CONNECTION_LOST";
            frame.Drive.Lost = true;
            // Once the simulated drive is lost, the synchronised flag must drop to NO before the
            // connection status is checked.
            Assert.True(WaitFor(() => environment.GetAttribute(Synchronized).AsString() == "NO"));
            // The status ends CONNECTION_LOST, or OFFLINE when the end of synchronisation is mirrored last.
            Assert.True(WaitFor(() => lost && environment.GetAttribute(ConnectionStatus).AsString() != "ONLINE"));
            frame.Release();
            lock (frame.Log)
            {
                // The error line is checked after Release, when no more lines are added.
                Assert.Contains("event OnErrorMessage Communication lost with device Lexium28_1.", frame.Log);
            }
        }

        [Fact]
        public void AWriteThatTheDriveRefusesIsReportedBack()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(GoOnline(frame));
            // Writes to register 512, the high word of the acceleration time, are refused, so
            // writing 321 fails.
            frame.Drive.Refused.Add(512);
            DeviceBrick drive = Drive(frame);
            drive.ParametersManager.GetAttribute(AccelerationTime).ChangeFromString(this, "321");
            // The service takes the parameter element, whose path is the attribute path without
            // "|ATB#Value".
            object[] result = drive.ExecuteSynchronousDeviceService("WriteSynchronizedParameter", drive.ParametersManager.GetElement(AccelerationTime.Replace("|ATB#Value", "")));
            // The value is read before Release, while the kernel is still live.
            string value = drive.ParametersManager.GetAttribute(AccelerationTime).AsString();
            frame.Release();
            Assert.Equal(false, result[0]);
            Assert.Contains("drive: ModbusExceptionRsp", frame.Log);
            // The low word 513 keeps the simulated drive's 0, so no half of the value was written.
            Assert.Equal(0, frame.Drive[513]);
            // The project's value is read back from the drive.
            Assert.Equal("0", value);
        }

        [Fact]
        public void PredefinedTopologyHoldsTheDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            DeviceBrick drive = Drive(frame);
            Assert.NotNull(drive);
            // The drive is the same instance as the system device's sub-device "Drive".
            Assert.Same(drive, ServoUtils.GetDevice((IKernel)drive.Kernel, "System").SubDevices["Drive"]);
            Assert.Equal("200", drive.ParametersManager.GetAttribute(AccelerationTime).AsString());
            frame.Release();
        }

        [Fact]
        public void SaveAndLoadKeepTheEditedValue()
        {
            // The temporary file is deleted only when every assertion before it passes.
            string project = Path.GetTempFileName();
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Drive(frame).ParametersManager.GetAttribute(AccelerationTime).ChangeFromString(this, "345");
            Assert.True(frame.Save(project));
            frame.Release();

            using FrameWindow loaded = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            // A second frame started from the saved file rebuilds the project with the edited
            // value.
            Assert.True(loaded.Start(project));
            Assert.Equal("345", Drive(loaded).ParametersManager.GetAttribute(AccelerationTime).AsString());
            loaded.Release();
            File.Delete(project);
        }

        [Fact]
        public void UploadReadsTheDriveValuesIntoTheParameters()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(GoOnline(frame));
            // 777 is set in the low word before Upload, so the upload must carry it into the
            // project.
            frame.Drive[513] = 777;
            DeviceBrick drive = Drive(frame);
            bool uploadedAll = frame.Upload();
            string uploaded = drive.ParametersManager.GetAttribute(AccelerationTime).AsString();
            frame.Release();
            Assert.True(uploadedAll);
            Assert.Equal("777", uploaded);
        }

        [Fact]
        public void AnEditedParameterIsWrittenToTheDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(GoOnline(frame));
            DeviceBrick drive = Drive(frame);
            drive.ParametersManager.GetAttribute(AccelerationTime).ChangeFromString(this, "321");
            object[] result = drive.ExecuteSynchronousDeviceService("WriteSynchronizedParameter", drive.ParametersManager.GetElement(AccelerationTime.Replace("|ATB#Value", "")));
            frame.Release();
            Assert.Equal(true, result[0]);
            // 321 fits in the low word 513.
            Assert.Equal(321, frame.Drive[513]);
        }

        [Fact]
        public void DownloadWritesAnUnsignedValueAboveTheSignedMaximum()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(GoOnline(frame));
            DeviceBrick drive = Drive(frame);
            // Worked example: 3000000000 = 0xB2D05E00, which is above int.MaxValue (2147483647)
            // and must be split as two unsigned words.
            drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#DecelerationTime|ATB#Value").ChangeFromString(this, "3000000000");
            object[] result = drive.ExecuteSynchronousDeviceService("DownloadDevice");
            frame.Release();
            Assert.Equal(true, result[0]);
            // The high word 0xB2D0 goes to 514 and the low word 0x5E00 to 515.
            Assert.Equal(0xB2D0, frame.Drive[514]);
            Assert.Equal(0x5E00, frame.Drive[515]);
        }

        [Fact]
        public void DownloadWritesTheParametersToTheDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(GoOnline(frame));
            DeviceBrick drive = Drive(frame);
            drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#DecelerationTime|ATB#Value").ChangeFromString(this, "150");
            object[] result = drive.ExecuteSynchronousDeviceService("DownloadDevice");
            frame.Release();
            Assert.Equal(true, result[0]);
            // Download writes every parameter, not only edited ones, so 513 receives the unchanged
            // 200.
            Assert.Equal(200, frame.Drive[513]);
            Assert.Equal(150, frame.Drive[515]);
        }

        [Fact]
        public void TheFirstConnectionShowsTheDangerScreenThatTheFrameAccepts()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(GoOnline(frame));
            frame.Release();
            // On the first connection the frame is asked for the ActiveX prog id, answers its
            // dialog with buttonOk, and no error about another DTM's connection appears.
            Assert.Contains("GetActiveXProgId -> Lexium28.ActiveX", frame.Log);
            Assert.Contains("dialog Lexium28.ActiveX -> buttonOk", frame.Log);
            Assert.DoesNotContain("event OnErrorMessage another dtm is in fast or slow connection.", frame.Log);
        }
    }
}

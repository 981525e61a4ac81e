using System.IO;
using System.Reflection;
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

        private static DeviceBrick Drive(FrameWindow frame)
        {
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            return ServoUtils.GetDevice(kernel, "Drive");
        }

        [Fact]
        public void PredefinedTopologyHoldsTheDrive()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            DeviceBrick drive = Drive(frame);
            Assert.NotNull(drive);
            Assert.Same(drive, Assert.Single(ServoUtils.GetDevice((IKernel)drive.Kernel, "System").SubDevices.Values));
            Assert.Equal("200", drive.ParametersManager.GetAttribute(AccelerationTime).AsString());
            frame.Release();
        }

        [Fact]
        public void SaveAndLoadKeepTheEditedValue()
        {
            string project = Path.GetTempFileName();
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Drive(frame).ParametersManager.GetAttribute(AccelerationTime).ChangeFromString(this, "345");
            Assert.True(frame.Save(project));
            frame.Release();

            FrameWindow loaded = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(loaded.Start(project));
            Assert.Equal("345", Drive(loaded).ParametersManager.GetAttribute(AccelerationTime).AsString());
            loaded.Release();
            File.Delete(project);
        }

        [Fact]
        public void UploadReadsTheDriveValuesIntoTheParameters()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(frame.GoOnline());
            frame.Drive[512] = 777;
            DeviceBrick drive = Drive(frame);
            object[] result = drive.ExecuteSynchronousDeviceService("UploadDevice");
            frame.Release();
            Assert.Equal(true, result[0]);
            Assert.Equal("777", drive.ParametersManager.GetAttribute(AccelerationTime).AsString());
        }

        [Fact]
        public void AnEditedParameterIsWrittenToTheDrive()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(frame.GoOnline());
            DeviceBrick drive = Drive(frame);
            drive.ParametersManager.GetAttribute(AccelerationTime).ChangeFromString(this, "321");
            object[] result = drive.ExecuteSynchronousDeviceService("WriteSynchronizedParameter", drive.ParametersManager.GetElement(AccelerationTime.Replace("|ATB#Value", "")));
            frame.Release();
            Assert.Equal(true, result[0]);
            Assert.Equal(321, frame.Drive[512]);
        }

        [Fact]
        public void DownloadWritesTheParametersToTheDrive()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(frame.GoOnline());
            DeviceBrick drive = Drive(frame);
            drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#DecelerationTime|ATB#Value").ChangeFromString(this, "150");
            object[] result = drive.ExecuteSynchronousDeviceService("DownloadDevice");
            frame.Release();
            Assert.Equal(true, result[0]);
            Assert.Equal(200, frame.Drive[512]);
            Assert.Equal(150, frame.Drive[513]);
        }

        [Fact]
        public void TheFirstConnectionShowsTheDangerScreenThatTheFrameAccepts()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            Assert.True(frame.GoOnline());
            frame.Release();
            Assert.Contains("GetActiveXProgId -> Lexium28.ActiveX", frame.Log);
            Assert.Contains("dialog Lexium28.ActiveX -> buttonOk", frame.Log);
            Assert.DoesNotContain("event OnErrorMessage another dtm is in fast or slow connection.", frame.Log);
        }
    }
}

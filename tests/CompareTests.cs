using System.Reflection;
using ArchitectureLayer.Architecture;
using Frame;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // Compare of the project and the drive, from the frame stand-in.
    public class CompareTests
    {
        private const string Parameter = "MDL#DeviceParameters|CFG#EEPROM|PRM#ID_P1_01|ATB#";

        private static DeviceBrick Drive(FrameWindow frame)
        {
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            return ServoUtils.GetDevice(kernel, "Drive");
        }

        [Fact]
        public void AParameterThatDiffersFromTheDriveShowsAsADifference()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            DeviceBrick drive = Drive(frame);
            drive.ParametersManager.GetAttribute(Parameter + "Value").ChangeFromString(this, "3");
            Assert.True(frame.GoOnline());
            frame.Drive[520] = 3;
            Assert.True(frame.CompareWithDrive());
            Assert.Equal("False", drive.ParametersManager.GetAttribute(Parameter + "IsDifferentFromValue").AsString());
            frame.Drive[520] = 5;
            bool same = frame.CompareWithDrive();
            string different = drive.ParametersManager.GetAttribute(Parameter + "IsDifferentFromValue").AsString();
            string driveValue = drive.ParametersManager.GetAttribute(Parameter + "CompareValue").AsString();
            frame.Release();
            Assert.False(same);
            Assert.Equal("True", different);
            Assert.Equal("5", driveValue);
        }
    }
}

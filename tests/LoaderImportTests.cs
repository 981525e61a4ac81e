using System.Linq;
using System.Reflection;
using ArchitectureLayer.Architecture;
using Frame;
using ParametersManager.Architecture;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // The loader's system configuration file, from the frame stand-in naming the "Loader" format.
    public class LoaderImportTests
    {
        private const string Identification = "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#";
        private const string Settings = "MDL#DeviceParameters|CFG#Settings|PRM#";

        private static DeviceBrick Device(FrameWindow frame, string id)
        {
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            return ServoUtils.GetDevice(kernel, id);
        }

        // A project whose drive is one of the drive database exports the file through the frame; a new DTM imports it: the file's drive
        // becomes its topology and the drive's values of the configuration files land in its parameters, every one
        // of the file's group (100.1.0: AccelerationTime, DecelerationTime, SpeedLimit).
        [Fact]
        public void ALoaderFileExportedByOneDtmIsImportedByANewDtm()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial", Format = "Loader" };
            frame.Start(null);
            IParametersManagerPort topology = Device(frame, "System").ParametersManager;
            topology.GetAttribute(Identification + "Drive_Reference").ChangeFromString(this, "LXM28AU01M3X");
            topology.GetAttribute(Identification + "Drive_Firmware version").ChangeFromString(this, "P0100.01V00.12");
            string[] values = { "321", "432", "2500" }, names = { "AccelerationTime", "DecelerationTime", "SpeedLimit" };
            for (int i = 0; i < names.Length; i++)
            {
                Device(frame, "Drive").ParametersManager.GetAttribute(Settings + names[i] + "|ATB#Value").ChangeFromString(this, values[i]);
            }
            string file = System.IO.Path.GetTempFileName();
            Assert.True(frame.Export(file));
            frame.Release();

            using FrameWindow imported = new FrameWindow { Interactive = false, Bus = "modbusserial", Format = "Loader" };
            imported.Start(null);
            bool accepted = imported.Import(file);
            string reference = Device(imported, "System").ParametersManager.GetAttribute(Identification + "Drive_Reference").AsString();
            string[] imports = names.Select(name => Device(imported, "Drive").ParametersManager.GetAttribute(Settings + name + "|ATB#Value").AsString()).ToArray();
            imported.Release();
            System.IO.File.Delete(file);
            Assert.True(accepted);
            Assert.Equal("LXM28AU01M3X", reference);
            Assert.Equal(values, imports);
        }
    }
}

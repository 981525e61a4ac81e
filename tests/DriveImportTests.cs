using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using Servo4Import;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // Import of a "BLCT 1" parameter file (060), started from the drive's topology dialog (066),
    // and the rules it rests on.
    public class DriveImportTests
    {
        private const string AccelerationTime = "MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value";
        private const string SpeedLimit = "MDL#DeviceParameters|CFG#Settings|PRM#SpeedLimit|ATB#Value";

        private static string TestData(string file)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(DriveImportTests).Assembly.Location), "driveimporttestdata", file);
        }

        private static IKernel Kernel(FrameWindow frame)
        {
            return (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
        }

        private static bool WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            return condition();
        }

        /// <summary>
        /// Starts the import of a file from the topology dialog, as its import button does once a
        /// file is chosen; returns the dialog's progress window, which the end of the import closes.
        /// </summary>
        private static Form ImportFromTheTopologyDialog(IKernel kernel, string file)
        {
            Servo4Topology.Servo4TopologyPanel dialog = new Servo4Topology.Servo4TopologyPanel();
            dialog.SetKernel(kernel);
            dialog.SetPropertyValue("KERNEL", kernel);
            typeof(Servo4Topology.Servo4TopologyPanel).GetMethod("StartImport", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { TestData(file) });
            return (Form)typeof(Servo4Topology.Servo4TopologyPanel).GetField("dlg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

        [Fact]
        public void TheParametersOfAnImportedFileLandInTheProject()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = Kernel(frame);
            Form progress = ImportFromTheTopologyDialog(kernel, "Drive.blct1");
            Assert.True(WaitFor(() => progress.IsDisposed));
            Assert.Equal("345", ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(AccelerationTime).AsString());
            Assert.Equal("2500", ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(SpeedLimit).AsString());
            frame.Release();
        }

        [Fact]
        public void AFileOfAnUnsupportedDriveIsRefused()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = Kernel(frame);
            ImportFromTheTopologyDialog(kernel, "OtherFamily.blct1");
            Assert.True(WaitFor(() => frame.Log.Any(line => line.StartsWith("dialog 'File incompatibility"))));
            Assert.Equal("200", ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(AccelerationTime).AsString());
            frame.Release();
        }

        [Fact]
        public void TheParserReadsTagsAndRecordsAndReportsABadSection()
        {
            Blct1File file = new Blct1File();
            Assert.True(file.ReadFromContent(File.ReadAllLines(TestData("BadSection.blct1"))));
            Assert.Equal("M", file.DtmFamily);
            Assert.Equal("P0100.01V00.12", file.FirmwareVersion);
            ParameterRecord speedLimit = Assert.Single(file.Parameters);
            Assert.Equal(514, speedLimit.MbAddress);
            Assert.Equal("2500", speedLimit.Value);
            // A fault section whose number does not parse is kept under a negative key, which the import refuses.
            Assert.Equal(new[] { -1 }, file.Faults.Keys);
            Assert.Throws<ArgumentException>(() => new Blct1File().ReadFromContent(File.ReadAllLines(TestData("BadSection.blct1")).Concat(new[] { "[Parameter]" }).ToArray()));
            Assert.False(new Blct1File().ReadFromContent(new[] { "#FileFormat=BLCT 2" }));
        }
    }
}

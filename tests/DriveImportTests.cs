/*
 * Runs the parameter-file import and the connect-time reference check through a non-interactive
 * FrameWindow on a serial Modbus bus, and reads the results from the kernel that the frame's DTM
 * wraps. Each import test builds a topology dialog on that kernel and starts its non-public import
 * on a file from driveimporttestdata. It then waits either for the progress window to close or for
 * a refusal dialog line in the frame's log, and checks the drive's parameters afterwards. The
 * parser tests call Blct1File directly on lines of text. DriveConversionTests starts its own
 * kernel from drivescreenstestdata and calls the parameters-manager service by request type.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using ParametersManager.Architecture;
using ParametersManager.Services;
using ParametersManager.Valorizations.Attributes;
using Servo4Import;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // Import of a "BLCT 1" parameter file (Servo4Import), started from the drive's topology dialog (Servo4Topology),
    // and the rules it rests on; a drive of an unsupported reference refused at connect (Servo4Modbus).
    public class DriveImportTests
    {
        /// <summary>
        /// In the predefined project this value is "200", so a refused import must leave "200" in
        /// place.
        /// </summary>
        private const string AccelerationTime = "MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value";
        private const string SpeedLimit = "MDL#DeviceParameters|CFG#Settings|PRM#SpeedLimit|ATB#Value";
        /// <summary>
        /// This attribute belongs to the system device's extra-data parameters manager, not to the
        /// drive's, so it is always read through the "System" device.
        /// </summary>
        private const string ConnectionStatus = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        private static string TestData(string file)
        {
            // The name is resolved against the driveimporttestdata folder beside the built test
            // assembly, so the data files must be copied to the output directory.
            return Path.Combine(Path.GetDirectoryName(typeof(DriveImportTests).Assembly.Location), "driveimporttestdata", file);
        }

        internal static IKernel Kernel(FrameWindow frame)
        {
            // Reads the non-public instance field "archiLayer" of DtmWrapper on the frame's DTM.
            // If that field is renamed, GetField returns null and this line throws a
            // NullReferenceException. The method is internal so other test classes in the assembly
            // can call it.
            return (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
        }

        /// <summary>
        /// Starts the import of a file from the topology dialog, as its import button does once a
        /// file is chosen; returns the dialog's progress window, which the end of the import closes.
        /// </summary>
        private static Form ImportFromTheTopologyDialog(IKernel kernel, string file)
        {
            Servo4Topology.Servo4TopologyPanel dialog = new Servo4Topology.Servo4TopologyPanel();
            // The kernel is given to the dialog both through SetKernel and as its "KERNEL"
            // property before the import starts.
            dialog.SetKernel(kernel);
            dialog.SetPropertyValue("KERNEL", kernel);
            // StartImport is non-public and takes the full path that the file dialog would have
            // given.
            typeof(Servo4Topology.Servo4TopologyPanel).GetMethod("StartImport", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { TestData(file) });
            // "dlg" is read as soon as StartImport returns, so it must already be set by then.
            // Callers wait on its IsDisposed to know that the import has ended.
            return (Form)typeof(Servo4Topology.Servo4TopologyPanel).GetField("dlg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog);
        }

        [Fact]
        public void TheParametersOfAnImportedFileLandInTheProject()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            // Starting with no project file gives the predefined topology, whose drive device is
            // named "Drive".
            frame.Start(null);
            IKernel kernel = Kernel(frame);
            Form progress = ImportFromTheTopologyDialog(kernel, "Drive.blct1");
            // Parameters are read only after the progress window is disposed; reading them earlier
            // could catch the import half done.
            Assert.True(IoStateTests.WaitFor(() => progress.IsDisposed));
            // "345" and "2500" come from Drive.blct1 and replace the project's defaults, e.g. 200
            // for the acceleration time.
            Assert.Equal("345", ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(AccelerationTime).AsString());
            Assert.Equal("2500", ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(SpeedLimit).AsString());
            frame.Release();
        }

        [Fact]
        public void AFileOfAnUnsupportedDriveIsRefused()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = Kernel(frame);
            // The returned progress window is ignored here; the refusal is detected by the dialog
            // line in frame.Log.
            ImportFromTheTopologyDialog(kernel, "OtherFamily.blct1");
            Assert.True(IoStateTests.WaitFor(() => frame.Log.Any(line => line.StartsWith("dialog 'File incompatibility"))));
            // The value is still the default "200", so nothing from the refused file reached the
            // project.
            Assert.Equal("200", ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(AccelerationTime).AsString());
            frame.Release();
        }

        [Fact]
        public void AFileOfAnotherFormatIsRefused()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = Kernel(frame);
            Form progress = ImportFromTheTopologyDialog(kernel, "OtherFormat.blct1");
            Assert.True(IoStateTests.WaitFor(() => frame.Log.Any(line => line.StartsWith("dialog 'File incompatibility"))));
            // A refused format must also close the progress window, or the wait fails after about
            // its timeout.
            Assert.True(IoStateTests.WaitFor(() => progress.IsDisposed));
            Assert.Equal("200", ServoUtils.GetDevice(kernel, "Drive").ParametersManager.GetAttribute(AccelerationTime).AsString());
            frame.Release();
        }

        [Fact]
        public void ConnectRefusesADriveOfAnUnsupportedReference()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = Kernel(frame);
            // The lambda reads the status anew on every call, so it can be polled.
            Func<string> connection = () => ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager.GetAttribute(ConnectionStatus).AsString();
            Assert.True(frame.GoOnline());
            Assert.True(frame.OpenFunction("1"));
            // The status must be OFFLINE before the reference changes, so the final check shows
            // that the refused attempt did not bring it online.
            Assert.True(IoStateTests.WaitFor(() => connection() == "OFFLINE"));
            // Identification entry 0x05 of the simulated drive is set to the reference named in
            // the expected error, so it is what the drive reports from then on.
            frame.Drive.Identification[0x05] = "LXM32M";
            Assert.True(frame.OpenFunction("0"));
            // The match is on the exact log line, including the reference in brackets and the
            // closing period.
            Assert.True(IoStateTests.WaitFor(() => frame.Log.Contains("event OnErrorMessage Reference [LXM32M] is not supported.")));
            Assert.Equal("OFFLINE", connection());
            frame.Release();
        }

        [Fact]
        public void TheParserReadsTagsAndRecordsAndReportsABadSection()
        {
            Blct1File file = new Blct1File();
            // The file still counts as read even though one fault section is bad.
            Assert.True(file.ReadFromContent(File.ReadAllLines(TestData("BadSection.blct1"))));
            Assert.Equal("M", file.DtmFamily);
            Assert.Equal("P0100.01V00.12", file.FirmwareVersion);
            // Assert.Single requires exactly one parameter record; its Modbus address is 516 and
            // its value is kept as text.
            ParameterRecord speedLimit = Assert.Single(file.Parameters);
            Assert.Equal(516, speedLimit.MbAddress);
            Assert.Equal("2500", speedLimit.Value);
            // A fault section whose number does not parse is kept under a negative key, which the import refuses.
            Assert.Equal(new[] { -1 }, file.Faults.Keys);
            // Appending a "[Parameter]" header to the same content turns the outcome into an
            // ArgumentException instead of a true or false result.
            Assert.Throws<ArgumentException>(() => new Blct1File().ReadFromContent(File.ReadAllLines(TestData("BadSection.blct1")).Concat(new[] { "[Parameter]" }).ToArray()));
            // A format tag other than "BLCT 1" makes ReadFromContent return false without
            // throwing.
            Assert.False(new Blct1File().ReadFromContent(new[] { "#FileFormat=BLCT 2" }));
        }

        [Fact]
        public void AMotionSequenceDataSetKeepsItsIdBesideAFaultOfTheSameNumber()
        {
            Blct1File file = new Blct1File();
            // Both a fault section and a motion-sequence record carry the number 1.
            Assert.True(file.ReadFromContent(new[] { "#FileFormat=BLCT 1", "[FAULT_1]", "60,1,43", "[MotionSequenceData]", "1 11 1 1 x \"5\"" }));
            // The motion-sequence record keeps key 1 in MsmData, separately from the fault of the
            // same number.
            Assert.Equal(new[] { 1 }, file.MsmData.Keys);
        }
    }

    // The display and edit texts that the system device's parameters-manager services (TestServices) give
    // for the scaled jog speed of drivescreenstestdata (one decimal, in rpm).
    public class DriveConversionTests : KernelHost
    {
        /// <summary>
        /// KernelHost builds the kernel from the drivescreenstestdata folder.
        /// </summary>
        public DriveConversionTests() : base("drivescreenstestdata") { }

        [Fact]
        public void AScaledParameterIsShownWithItsDecimalsAndUnitAndEditedAsTheScaledNumber()
        {
            IKernel kernel = (IKernel)StartKernel(true);
            ParametersManagerBrick device = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("DriveScreensTestDomain#DriveScreensTestModule#DevicePM");
            // Registers the test services for this device, so that
            // ExecuteInternalService("ParametersManagerServices") reaches them.
            kernel.ServicesManager.RegisterSynchronousService(new TestServices.Servo4ParametersManagerServices(device));
            IAttribute speed = device.parameterManagerPort.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P4_05|ATB#Value");
            // Each call returns only the first element of the service's result array.
            Func<object[], object> service = arguments => kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", arguments)[0];

            // The stored value is the shown value times ten: "12.5 rpm" later stores 125, so
            // "100.0 rpm" matches a stored 1000.
            Assert.Equal("100.0 rpm", service(new object[] { PMServicesType.GetDisplayModeValueOfAttribute, speed }));
            Assert.Equal("100.0", service(new object[] { PMServicesType.GetEditModeValueOfAttribute, speed }));
            // The increment is applied to the given edit text, 100.0 + 1 = 101.0, keeping one
            // decimal.
            Assert.Equal("101.0", service(new object[] { PMServicesType.GetEditModeIncrementedValue, speed, "100.0" }));
            // The unit suffix is accepted in the edit text, and 12.5 is stored as 125.
            Assert.Equal(true, service(new object[] { PMServicesType.WriteEditModeValueToAttribute, speed, "12.5 rpm" }));
            Assert.Equal("125", speed.AsString());
            // "600" is refused with false, and the stored 125 stays, as the following display
            // shows.
            Assert.Equal(false, service(new object[] { PMServicesType.WriteEditModeValueToAttribute, speed, "600" }));
            Assert.Equal("12.5 rpm", service(new object[] { PMServicesType.GetDisplayModeValueOfAttribute, speed }));
        }
    }
}

/*
 * Runs system-device jobs through a FrameWindow that hosts the DTM: the consistency check over a
 * rewritten product database, Refresh configuration online and offline, and export and import of
 * the data set. Each test starts a frame on the modbusserial bus with Interactive off, reaches the
 * kernel or a device, runs the job and releases the frame. Anything that outlives the frame, such
 * as the database entry or a temporary file, is restored or deleted before the assertions run.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using Frame;
using ProductDatabaseAccess;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Panels;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using Xunit;

namespace Tests
{
    // System jobs of the system device, through the frame stand-in.
    public class SystemJobsTests
    {
        private const string AccelerationTime = "MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value";
        private const string ConsistencyError = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#ConsistencyError";

        private static IKernel Kernel(FrameWindow frame)
        {
            // Reads the private archiLayer field of the frame's DtmWrapper; the frame must already
            // be started for the kernel to exist.
            return (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
        }

        // Runs the system device's consistency check on the product database holding these ComponentsDatas
        // (component A 1.0 depending on B at the required version); the error dialog, if shown, is closed.
        private static bool CheckConsistency(string installedB, string requiredB, out string errors)
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            IKernel kernel = Kernel(frame);
            // The private ps3DataBase field of the kernel is the product database written below.
            ProductDataBaseAccess database = (ProductDataBaseAccess)typeof(Kernel).GetField("ps3DataBase", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(kernel);
            // Saved so that the finally block can put the original ComponentsDatas back for later
            // tests.
            string saved = kernel.ReadPS3DBValueFromRoot("ComponentsDatas");
            // Component A 1.0 depends on B at requiredB while B is installed at installedB; for
            // example, installed "1.5" against required "2.0" fails the check.
            database.WritePropertyValue("ComponentsDatas",
                "<ProductBase><Components><Component name='A' version='1.0'/><Component name='B' version='" + installedB + "'/></Components>" +
                "<Packages><Package name='P1'><Dependences><Dependence><DependentComponent name='A' version='1.0'/>" +
                "<DependenceTarget name='B' version='" + requiredB + "'/></Dependence></Dependences></Package></Packages></ProductBase>");
            // The error dialog is modal, but it runs a message loop, so this WinForms timer still
            // ticks every 100 ms and closes it, and the check can then return.
            Timer closer = new Timer { Interval = 100 };
            closer.Tick += (s, e) =>
            {
                // ToList copies the forms first, because closing a form changes
                // Application.OpenForms while it is being enumerated.
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Controls.OfType<ErrorDialogPanel>().Any()).ToList())
                {
                    form.Close();
                }
            };
            closer.Start();
            try
            {
                SystemDeviceBrick system = (SystemDeviceBrick)ServoUtils.GetDevice(kernel, "System");
                bool passed = system.CheckConsistencyAlgorythm();
                // The messages are read from the ConsistencyError attribute after the check; they
                // are empty when the check passes.
                errors = system.ExtraDataParametersManager.GetAttribute(ConsistencyError).AsString();
                return passed;
            }
            finally
            {
                // The timer stops before the database is restored, so it can close no form during
                // cleanup.
                closer.Stop();
                database.WritePropertyValue("ComponentsDatas", saved);
                frame.Release();
            }
        }

        [Fact]
        public void ConsistencyCheckPassesASatisfiedDependency()
        {
            string errors;
            Assert.True(CheckConsistency("2.0", "2.0", out errors));
            Assert.Equal("", errors);
        }

        [Fact]
        public void ConsistencyCheckReportsAnUnsatisfiedDependency()
        {
            string errors;
            Assert.False(CheckConsistency("1.5", "2.0", out errors));
            Assert.Contains("Error 008", errors);
            // The message carries RTF bold markers, \b and \b0, around each component name, so the
            // expected text includes them.
            Assert.Contains(@"The installed version of \b B \b0 is older than the version of \b B \b0 that \b A \b0 requires.", errors);
        }

        // Online, the system's "Refresh configuration" (Servo4Modbus' RefreshConfigurationSystem and the drive's
        // RefreshConfigurationDevice over its ModbusSL_RefreshDevice group) takes the drive's values into the project.
        [Fact]
        public void RefreshConfigurationTakesTheDrivesValuesIntoTheProject()
        {
            // Created without a using statement; the finally block releases it instead.
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                ParametersManager.Architecture.IParametersManagerPort drive = ServoUtils.GetDevice(DeviceTabsTests.Online(frame), "Drive").ParametersManager;
                // 4444 and 555 are distinct values, so each attribute that matches shows its own
                // value came from the drive.
                frame.Drive[513] = 4444;
                frame.Drive[515] = 555;
                Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Refresh configuration")));
                // Both attributes must read back the drive's values before the wait gives up.
                Assert.True(IoStateTests.WaitFor(() => drive.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value").AsString() == "4444"
                    && drive.GetAttribute("MDL#DeviceParameters|CFG#Settings|PRM#DecelerationTime|ATB#Value").AsString() == "555"));
            }
            finally
            {
                frame.Release();
            }
        }

        // Offline, "Refresh configuration" only warns: the system leaves its editing mode for the run and takes it up again,
        // so the functions are not left suspended.
        [Fact]
        public void RefreshConfigurationOfflineGivesTheEditingModeBack()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            // Its result is not checked, because offline the function only warns.
            frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "Refresh configuration"));
            SystemDeviceBrick system = (SystemDeviceBrick)ServoUtils.GetDevice(Kernel(frame), "System");
            // Read before Release, while the system device still exists.
            bool editing = system.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode").AsBoolean();
            frame.Release();
            Assert.True(editing);
        }

        // A format that the system doesn't export answers false, without an exception through the frame.
        [Fact]
        public void ExportInAnUnhandledFormatAnswersFalse()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial", Format = "PS2Import" };
            frame.Start(null);
            string file = Path.GetTempFileName();
            // The temporary file exists before the export; with this format the export must answer
            // false.
            bool exported = frame.Export(file);
            frame.Release();
            // The frame is released and the file deleted before the assertions, so a failing
            // assertion leaves neither behind.
            File.Delete(file);
            Assert.False(exported);
            // No log line of the form "Export(... failed: ..." may appear, so the false answer did
            // not come from a failure reported through the frame.
            Assert.DoesNotContain(frame.Log, line => line.StartsWith("Export(") && line.Contains(" failed: "));
        }

        // The standard export writes the data set (the saved data, zipped) and a new DTM accepts it as its import:
        // the set's topology replaces the predefined one, and the drive takes the set's values.
        [Fact]
        public void ExportedDataSetIsAcceptedByANewDtm()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            // 444 differs from the starting value, so reading it back in the importing frame
            // proves it came through the set.
            DriveTests.Drive(frame).ParametersManager.GetAttribute(AccelerationTime).ChangeFromString(this, "444");
            string exported = Path.GetTempFileName();
            Assert.True(frame.Export(exported));
            frame.Release();
            System.Xml.XmlDocument dataSet = new System.Xml.XmlDocument();
            dataSet.Load(exported);
            // The set is an XML document whose root is ZippedSavedData and whose text is the
            // compressed saved data; decompressed, it must name the drive module.
            Assert.Equal("ZippedSavedData", dataSet.DocumentElement.Name);
            Assert.Contains("moduleId=\"DEV#Drive\"", CommonTools.IO.FilesManager.Decompress(dataSet.DocumentElement.InnerText));

            using FrameWindow imported = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            imported.Start(null);
            // A second frame, started fresh, imports the file written by the first.
            bool accepted = imported.Import(exported);
            // Read before Release; the file is deleted before the assertions, so a failure leaves
            // no file behind.
            string value = DriveTests.Drive(imported).ParametersManager.GetAttribute(AccelerationTime).AsString();
            imported.Release();
            File.Delete(exported);
            Assert.True(accepted);
            Assert.Equal("444", value);
        }
    }
}

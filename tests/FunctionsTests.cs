/*
 * Checks the functions provider and the print manager's GetDocumentation service on a kernel that
 * KernelHost starts from functionstestdata. Start must run first in each test: it sets the kernel
 * field that Brick reads and loads Functions.PM.xml under the model name "TestFunctions", which
 * the register and unregister calls reuse. The tests then check the XML the provider returns, the
 * events that KernelHost records, and the dialog requests that the overridden
 * ExecuteExternalService captures in order. Function finds a single entry by its label in a
 * returned list.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using ArchitectureLayer.Architecture;
using RENLAVO.FM.Architecture;
using SYSATIX.PrintManager.Architecture;
using SYSATIX.PrintManager.Tools;
using Xunit;

namespace Tests
{
    // Runs the functions manager and the print manager in one FunctionModule, as in data/, on
    // functionstestdata; this host answers the dialog requests as the frame does (the user cancels).
    public class FunctionsTests : KernelHost
    {
        /// <summary>
        /// One entry per external service call, written as "serviceId serviceArgs" in call order,
        /// so a test can compare the exact sequence of dialog requests.
        /// </summary>
        private readonly List<string> requests = new List<string>();
        private IKernel kernel;

        public FunctionsTests() : base("functionstestdata") { }

        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            requests.Add(serviceId + " " + serviceArgs);
            // Every external service call gets this failed modal-window reply. The execution test
            // still expects the function to finish with success="true".
            return "<OpenScreenInModalWindowRet success=\"false\"/>";
        }

        /// <summary>
        /// Builds the full element id from the domain and module prefix plus the brick id. The
        /// kernel field is null until Start has run.
        /// </summary>
        private T Brick<T>(string brickId) where T : ArchitectureLayer.Architecture.ElementsProvider.IAccessible
        {
            return kernel.ElementsProvider.GetElement<T>("FunctionsTestDomain#FunctionModule#FunctionModule." + brickId);
        }

        private IFunctionsProvider Start()
        {
            kernel = (IKernel)StartKernel(true);
            IFunctionsProvider functions = Brick<FunctionsManagerBrick>("DD.UserFunctions").functionsProvider;
            functions.LoadFunctionsModelFile("TestFunctions", Path.Combine(Path.Combine(Bin, "functionstestdata"), "Functions.PM.xml"), null);
            return functions;
        }

        /// <summary>
        /// Single throws when the label is missing or appears more than once, so either case fails
        /// the calling test instead of picking an entry.
        /// </summary>
        private static XElement Function(string list, string label)
        {
            return XElement.Parse(list).Descendants("Function").Single(function => (string)function.Attribute("label") == label);
        }

        [Fact]
        public void TheFunctionsListMarksADisabledAndAHiddenFunctionAndItsChangeIsNotified()
        {
            IFunctionsProvider functions = Start();
            // Before any change, Connect is listed as enabled.
            Assert.Equal("true", (string)Function(functions.GetFunctionsList(""), "Connect").Element("Status").Attribute("enabled"));

            functions.DisableFunctions("Connect");
            // HideFunctions is given an identifier, while the assertions below find the hidden
            // entry by its label "Printable data". Print stays visible.
            functions.HideFunctions(new[] { "DialogBoxFunction_PrintManagerScreen" });
            string list = functions.GetFunctionsList("engineering");

            Assert.Equal("ProvidedFunctions", XElement.Parse(list).Name);
            Assert.Equal("false", (string)Function(list, "Connect").Element("Status").Attribute("enabled"));
            Assert.Equal("false", (string)Function(list, "Print").Element("Status").Attribute("hidden"));
            Assert.Equal("true", (string)Function(list, "Printable data").Element("Status").Attribute("hidden"));
            // KernelHost's OnEvent stores each event that is not an error as "eventId eventArgs",
            // so the change notification is matched as a whole string.
            Assert.Contains("FunctionsListChanged <FunctionsListChangedArgs/>", events);
        }

        [Fact]
        public void StartingAFunctionRunsItsServiceAndReportsItFinished()
        {
            IFunctionsProvider functions = Start();
            functions.RegisterFunctionService("TestFunctions", "SelectPrintableData", "SelectPrintableData");
            string list = functions.GetFunctionsList("");
            string print = (string)Function(list, "Print").Attribute("functionId");

            // The list carries functionId as text, so it is parsed before the call. "engineering"
            // is the operation phase that reappears in the dialog request below.
            Assert.Equal("<InvokeFunctionRequestRet started=\"true\"/>", functions.RequestFunctionExecution(int.Parse(print), "engineering"));
            string finished = null;
            // Execution finishes later, so this polls a copy of events for up to 5000 ms. If it
            // times out, finished stays null and the assertion below fails.
            SpinWait.SpinUntil(() => (finished = events.ToArray().FirstOrDefault(e => e.StartsWith("FunctionFinished"))) != null, 5000);

            // Exactly one request is expected: the modal opening of the "Printable data"
            // function's screen, carrying the operation phase passed to RequestFunctionExecution.
            Assert.Equal(new[] { "OpenScreenInModalWindow <OpenScreenInModalWindowArgs functionId=\"" + (string)Function(list, "Printable data").Attribute("functionId") + "\" operationPhase=\"engineering\" />" }, requests);
            Assert.Equal("FunctionFinished <FunctionFinishedArgs functionId=\"" + print + "\" success=\"true\"/>", finished);
        }

        [Fact]
        public void UnregisteringAFunctionThatHasNoServiceLeavesItWithoutService()
        {
            IFunctionsProvider functions = Start();
            // Connect has no registered service, so unregistering it has nothing to remove.
            functions.UnregisterFunctionService("TestFunctions", "Connect");
            string connect = (string)Function(functions.GetFunctionsList(""), "Connect").Attribute("functionId");

            Assert.Equal("<GetServiceIdRet serviceId=\"\"/>", functions.GetFunctionService(int.Parse(connect)));
        }

        [Fact]
        public void GetDocumentationReturnsTheSelectedPrintableDataAndTheStylesheet()
        {
            Start();
            DataToPrintProvider device = new DataToPrintProvider();
            // The registered "Table" provider echoes its source argument, so the expected output
            // below shows which source Printable.xml selects.
            device.RegisterProvider("Table", (title, source, representation, filters) => "<Table source=\"" + source + "\"/>");
            Brick<PrintManagerBrick>("CD.PrintManager").printManagerPort.RegisterPrintableDataModelFromFile("Drive", device, Path.Combine(Path.Combine(Bin, "functionstestdata"), "Printable.xml"), "Default");

            // kernels[0] is the kernel that Start launched, because this test starts only one.
            XElement documentation = XElement.Parse(kernels[0].GetServiceProvider().ExecuteInternalService("GetDocumentation", string.Empty));

            Assert.Equal("GetDatasToPrintRet", documentation.Name);
            Assert.Equal("<DataToPrint><Table source=\"Parameters\" /></DataToPrint>", documentation.Elements().First().ToString(SaveOptions.DisableFormatting));
            // The last child is expected to wrap exactly one XSLT stylesheet element.
            Assert.Equal(XName.Get("stylesheet", "http://www.w3.org/1999/XSL/Transform"), documentation.Elements().Last().Elements().Single().Name);
        }

        [Fact]
        public void GetDocumentationLeavesTheStylesheetFileClosed()
        {
            Start();
            kernels[0].GetServiceProvider().ExecuteInternalService("GetDocumentation", string.Empty);

            // FileShare.None makes File.Open throw if any handle to the stylesheet is still open.
            // The empty using block closes the file again at once.
            using (File.Open(kernel.GetFullAbsoluteDataPath(null, @".\data\Xsl\DTMStyleForCompleteDocument.xsl"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }
    }
}

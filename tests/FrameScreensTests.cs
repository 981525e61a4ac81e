using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Xsl;
using Frame;
using Xunit;

namespace Tests
{
    // Screens and documents that the frame stand-in asks of the DTM.
    public class FrameScreensTests
    {
        [Fact]
        public void PrintOpensThePrintManagerScreenAndTheDocumentationHoldsTheSelectedData()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            // Function "4" is opened by id; the log assertions show that it brings up the print
            // manager screen.
            Assert.True(frame.OpenFunction("4"));
            // The documentation is read before Release, which ends the session.
            string documentation = frame.Documentation();
            frame.Release();

            Assert.Contains("shows HMIManager.GUIUserScreen, SYSATIX.PrintManager.Screens.PrintManagerScreen", frame.Log);
            // The non-interactive frame answers the dialog with its OK button and logs that
            // choice.
            Assert.Contains("dialog Lexium28.ActiveX -> okButton", frame.Log);
            // The DTM-specific part is matched by local name, so its namespace doesn't matter.
            XElement data = XElement.Parse(documentation).Elements().Single(e => e.Name.LocalName == "DTMSpecificXMLData");
            Assert.Contains(data.Element("TopologyTable").Elements("TopologyInfo"), info => (string)info.Attribute("descriptor") == "Reference" && (string)info.Attribute("value") == "LXM28AU01M3X");
            string html = Render(documentation);
            // The rendered HTML must show both the topology reference and the parameter id as
            // table cells.
            Assert.Contains("<td>LXM28AU01M3X</td>", html);
            Assert.Contains("<td>AccelerationTime</td>", html);
            XElement acceleration = data.Element("ParameterTable").Elements("Parameter").Single(p => (string)p.Attribute("id") == "AccelerationTime");
            // AccelerationTime's two Attribute elements hold 200 then 512, in that order.
            Assert.Equal(new[] { "200", "512" }, acceleration.Elements("Attribute").Select(a => (string)a.Attribute("value")));
        }

        // A configuration printed as a hierarchized table: the system's States holds its sub configurations as nested tables.
        [Fact]
        public void AConfigurationPrintsHierarchizedWithItsSubConfigurations()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            RENLAVO.SysDev.Architecture.DeviceBrick drive = DriveTests.Drive(frame);
            // The views file is found in a data folder beside the CommonTools assembly.
            string views = Path.Combine(Path.GetDirectoryName(typeof(CommonTools.IO.FilesManager).Assembly.Location), "data", "DriveModule", "Drive.Views.xml");
            // The first Model of the views file is loaded with every "Flat" value replaced by
            // "Hierarchized", so the States configuration prints its sub configurations as nested
            // tables.
            drive.ExtraDataParametersManager.LoadModelFromResource(XDocument.Load(views).Descendants("Model").First().ToString().Replace("\"Flat\"", "\"Hierarchized\""));
            // The table is printed from the System device's Environment model, rooted at States
            // both times, with the hierarchized grid model.
            object[] table = drive.ExecuteSynchronousDeviceService("DeviceGetParameterTableToPrint", Servo4utils.ServoUtils.GetDevice((ArchitectureLayer.Architecture.IKernel)drive.Kernel, "System").ExtraDataParametersManager.GetModel("Environment"),
                false, "States", "States", drive.ExtraDataParametersManager.GetModel("Drive.ParametersGrid"));
            frame.Release();
            // The nested ApplicativeStates table shows that the sub configuration was printed.
            Assert.Contains("id=\"ApplicativeStates\"", (string)table[0]);
        }

        // A table with no sort column keeps the model's order.
        [Fact]
        public void TheDocumentationListsAnUnsortedTableInTheModelsOrder()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            string documentation = frame.Documentation();
            frame.Release();
            // These are all the Parameter ids of the documentation, and no sort column is set, so
            // the model's order is expected.
            Assert.Equal(new[] { "AccelerationTime", "DecelerationTime", "SpeedLimit", "DriveOptions" }, XElement.Parse(documentation).Descendants("Parameter").Select(p => (string)p.Attribute("id")));
        }

        // A later call without filters prints every row, whatever filters an earlier call gave.
        [Fact]
        public void ATableWithoutFiltersShowsTheRowsThatAnEarlierCallFilteredOut()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            // Column C shows the Value attribute, styled by the mbAddress attribute.
            string column = "<Attribute attributeId=\"EditParamAttributeName\" defaultValue=\"Value\"/><Attribute attributeId=\"StyleElementType\" defaultValue=\"Attribute\"/><Attribute attributeId=\"StyleElementName\" defaultValue=\"mbAddress\"/>";
            // The filter C=900 keeps only the root Settings and the DriveOptions row.
            Assert.Equal(new[] { "Settings", "DriveOptions" }, Rows(frame, "Settings", column, new System.Collections.Generic.Dictionary<string, string> { { "C", "900" } }));
            // Five ids are the root plus all four rows, so the earlier filter did not stick.
            Assert.Equal(5, Rows(frame, "Settings", column).Length);
            frame.Release();
        }

        // A group with a property hide rule prints, though a parameter lacks the column's edit attribute.
        [Fact]
        public void AGroupWithAHideRulePrintsThoughAParameterLacksTheEditAttribute()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            // The column edits FactoryValue and hides rows by ReadOnly; the group prints as the
            // bare root.
            string[] rows = Rows(frame, "PM.Group.DRIVE", "<Attribute attributeId=\"EditParamAttributeName\" defaultValue=\"FactoryValue\"/><Attribute attributeId=\"HideRowElementName\" defaultValue=\"ReadOnly\"/>");
            frame.Release();
            Assert.Equal(new[] { "PM.Group.DRIVE" }, rows);
        }

        // An ascending image column sorts a parameter without its edit attribute first.
        [Fact]
        public void AParameterWithoutTheEditAttributeSortsFirstInAnImageColumn()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            // SortOrder 1 sorts column C ascending.
            string[] rows = Rows(frame, "Settings", "<Attribute attributeId=\"EditParamAttributeName\" defaultValue=\"FactoryValue\"/><Attribute attributeId=\"StyleElementName\" defaultValue=\"ReadOnly\"/><Attribute attributeId=\"SortOrder\" defaultValue=\"1\"/>");
            frame.Release();
            // DriveOptions, lacking FactoryValue, comes before the other rows.
            Assert.Equal(new[] { "Settings", "DriveOptions", "AccelerationTime", "DecelerationTime", "SpeedLimit" }, rows);
        }

        /// <summary>The ids of the table of root and of its rows, printed by a grid of one image column C with the given attributes.</summary>
        private static string[] Rows(FrameWindow frame, string root, string column, params object[] filters)
        {
            RENLAVO.SysDev.Architecture.DeviceBrick drive = DriveTests.Drive(frame);
            // Eight string attributes, all defaulting to empty, that the grid parameters below
            // set.
            string attributes = string.Concat(new[] { "GridMode", "EditParamAttributeName", "StyleElementType", "StyleElementName", "HideRowElementName", "ColumnId", "StyleElementValue", "StyleId" }.Select(a => "<Attribute id=\"" + a + "\" dataTypeId=\"String\" defaultValue=\"\"/>"));
            // The model stays in the manager once loaded, so a second call within a frame reuses
            // the first column definition.
            if (drive.ExtraDataParametersManager.GetModel("G") == null)
            {
                // Grid sets flat mode and keeps HideNodeWithNoChild at its default true. C is the
                // single column, Img is a bitmap style, and ImgC applies Img to column C.
                drive.ExtraDataParametersManager.LoadModelFromResource("<Model id=\"G\"><Attributes>" + attributes + "<Attribute id=\"HideNodeWithNoChild\" dataTypeId=\"Boolean\" defaultValue=\"true\"/><Attribute id=\"SortOrder\" dataTypeId=\"Int32\" defaultValue=\"0\"/></Attributes><Parameters>"
                    + "<Parameter id=\"Grid\"><Attribute attributeId=\"GridMode\" defaultValue=\"Flat\"/><Attribute attributeId=\"HideNodeWithNoChild\"/></Parameter><Parameter id=\"C\">" + column + "</Parameter><TemplateParameter id=\"BmpStyle\"/>"
                    + "<TemplateParameter id=\"CellStyleApplication\"><Attribute attributeId=\"ColumnId\"/><Attribute attributeId=\"StyleElementValue\"/><Attribute attributeId=\"StyleId\"/></TemplateParameter><Parameter id=\"Img\" templateId=\"BmpStyle\"/>"
                    + "<Parameter id=\"ImgC\" templateId=\"CellStyleApplication\"><Attribute attributeId=\"ColumnId\" defaultValue=\"C\"/><Attribute attributeId=\"StyleId\" defaultValue=\"Img\"/></Parameter></Parameters><Configurations>"
                    + "<Configuration id=\"GridGeneral\"><Parameter parameterId=\"Grid\"/></Configuration><Configuration id=\"Columns\"><Parameter parameterId=\"C\"/></Configuration><Configuration id=\"EditionWidgets\"/><Configuration id=\"GroupBars\"/>"
                    + "<Configuration id=\"Styles\"><Parameter parameterId=\"Img\"/></Configuration><Configuration id=\"StylesApplications\"><Parameter parameterId=\"ImgC\"/></Configuration></Configurations></Model>");
            }
            // The five fixed arguments are the device model, false, the root twice and the grid
            // model; any filters follow them, such as the dictionary given in the filtering test.
            object[] table = drive.ExecuteSynchronousDeviceService("DeviceGetParameterTableToPrint", new object[] { drive.ParametersManager.GetModel("DeviceParameters"), false, root, root, drive.ExtraDataParametersManager.GetModel("G") }.Concat(filters).ToArray());
            XElement parsed = XElement.Parse((string)table[0]);
            // The root table's id comes first, followed by each row's id in printed order.
            return new[] { parsed }.Concat(parsed.Elements("Parameter")).Select(e => (string)e.Attribute("id")).ToArray();
        }

        /// <summary>The documentation as its own stylesheet renders it.</summary>
        private static string Render(string documentation)
        {
            XElement document = XElement.Parse(documentation);
            XslCompiledTransform style = new XslCompiledTransform();
            // The stylesheet is the single child element inside DTMStyleForCompleteDocument.
            style.Load(document.Descendants().Single(e => e.Name.LocalName == "DTMStyleForCompleteDocument").Elements().Single().CreateReader());
            StringWriter html = new StringWriter();
            // The whole document is transformed with no stylesheet arguments.
            style.Transform(document.CreateReader(), null, html);
            return html.ToString();
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        [Fact]
        public void TheDeviceViewOpensWithItsIdentificationTabsCommandPanelAndStatusBar()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            string deviceView = DriveFunctionsTests.FunctionId(frame, "Device view");
            Assert.True(frame.OpenFunction(deviceView));
            Control view = frame.ControlWindows.Single();
            // Reading Handle creates each control's window handle, as showing the window would, so
            // the view can update its controls.
            foreach (Control control in new[] { view }.Concat(Descendants(view)))
            {
                control.Handle.ToString();
            }
            Control reference = view.Controls.Find("psDeviceReference", true).Single();
            // The reference is filled asynchronously; the loop polls up to 100 × 50 ms, about five
            // seconds, pumping messages meanwhile.
            for (int i = 0; i < 100 && reference.Text == string.Empty; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(50);
            }
            string identification = reference.Text;
            string[] tabs = ScreensTests.Find<TabControl>(view).TabPages.Cast<TabPage>().Select(page => page.Text).ToArray();
            string connexion = ScreensTests.Find<StatusStrip>(view).Items["connexionStateArea"].Text;
            frame.Release();

            // A single "shows" line must name all six panel types.
            Assert.Contains(frame.Log, line => line.StartsWith("shows ") && new[] { "DeviceView.DeviceViewPanel", "DeviceView.IdentificationPanel_Description", "DeviceView.TabsPanel.TabsPanel",
                "DeviceViewSynchronizationStatusPanel.SynchronizationStatusPanel", "DeviceView.CommandPanelGalrivanStandard.Panels.CommandPanelGalrivanStandard", "DeviceViewStatusBarPanel.DeviceStatusBarPanel" }.All(line.Contains));
            Assert.Equal("LXM28A", identification);
            Assert.Equal(new[] { "Topology", "IO", "Scope", "Parameters", "Monitoring", "Faults", "Command", "AutoTune" }, tabs);
            // The frame never went online, so the status bar reports Offline.
            Assert.Equal("Offline", connexion);
        }
    }
}

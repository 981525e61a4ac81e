/*
 * Exercises the parameters manager and the code around it on small test data. ParametersTests
 * starts a kernel through KernelHost in each scenario, takes the ParametersManager brick's port,
 * and reads or changes attributes by their MDL#, CFG#, PRM# and ATB# paths. The dependencies
 * engine and the linker are attached to that same port and kernel. The other classes do not use
 * this host: LocalizationToolsTests and FileEncoderTests implement the callbacks that the loader
 * and the encoder call, and AttributeTextTests builds attributes directly to check their text and
 * hex forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture;
using CommonTools.IO;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using Xunit;

namespace Tests
{
    // Runs the parameters manager brick in the kernel, on paramtestdata: the brick loads
    // paramtestdata/Dev.PM.xml from its context.
    public class ParametersTests : KernelHost, Linker.ILinkerOwner
    {
        /// <summary>
        /// Path of the Speed parameter's Value attribute in model Dev; its loaded value, 10, is
        /// where the tests start.
        /// </summary>
        private const string ValuePath = "MDL#Dev|CFG#Main|PRM#Speed|ATB#Value";
        /// <summary>
        /// Set by Start and read by Dependencies and by the linker test, so Start must run before
        /// them; a second Start replaces it with the newer kernel.
        /// </summary>
        private IKernel kernel;

        public ParametersTests() : base("paramtestdata") { }

        private IParametersManagerPort Start()
        {
            // Each call starts another kernel; the save test reads the two it started as
            // kernels[0] and kernels[1].
            kernel = (IKernel)StartKernel(true);
            // Fetches the brick by its domain#module#element id and returns its port.
            return kernel.ElementsProvider.GetElement<ParametersManagerBrick>("ParamTestDomain#ParamTestModule#ParametersManager").parameterManagerPort;
        }

        [Fact]
        public void LoadsTheModelIntoAnAttributeTreeAddressedByPath()
        {
            IParametersManagerPort port = Start();

            Assert.NotNull(port.GetModel("Dev"));
            IAttribute value = port.GetAttribute(ValuePath);
            Assert.Equal("10", value.AsString());
            Assert.Equal(ValuePath, value.Path);
            // Besides its value, an attribute carries properties such as Unit, and a parameter can
            // also be reached through a group path, GRP#All, as well as through its configuration.
            Assert.Equal("rpm", value.GetProperty("Unit").AsString());
            Assert.Equal("speed", ((StringAttribute)port.GetAttribute("MDL#Dev|CFG#Main|PRM#Speed|ATB#Name")).Value);
            // AsDisplayedValue gives the text shown to the user, Off for the loaded State.
            Assert.Equal("Off", port.GetAttribute("MDL#Dev|CFG#Main|PRM#Motor|ATB#State").AsDisplayedValue());
            Assert.NotNull(port.GetElement("MDL#Dev|GRP#All|PRM#Speed"));
            // errors comes from the host and must stay empty after loading.
            Assert.Empty(errors);
        }

        [Fact]
        public void RefusesAValueOutOfRangeAndNotifiesAnAcceptedOne()
        {
            IAttribute value = Start().GetAttribute(ValuePath);
            List<string> changes = new List<string>();
            value.ValueChanged += (sender, attribute) => changes.Add(attribute.AsString());

            // 150 is refused: the value stays 10 and no ValueChanged fires, while 42 is accepted
            // and notified exactly once, as the changes list shows.
            Assert.False(value.ChangeFromString(this, "150"));
            Assert.Equal("10", value.AsString());
            Assert.Empty(changes);

            Assert.True(value.ChangeFrom(this, 42));
            Assert.Equal(new[] { "42" }, changes);
        }

        [Fact]
        public void RefusesANumberBeyondTheTypeInsteadOfWrappingIt()
        {
            IAttribute value = Start().GetAttribute(ValuePath);

            // 65578 does not fit a UInt16; cut to 16 bits it would be 42, which is in range.
            Assert.False(value.ChangeFrom(this, 65578));
            Assert.Equal("10", value.AsString());
        }

        [Fact]
        public void SavedValuesAreRestoredIntoANewInstance()
        {
            IParametersManagerPort saving = Start();
            Assert.True(saving.GetAttribute(ValuePath).ChangeFromString(this, "77"));
            // The first kernel's saved data carries 77; the second instance starts back at 10
            // until that text is loaded into the second kernel, after which the attribute reads
            // 77.
            string data = kernels[0].GetDataToSave();

            IParametersManagerPort loading = Start();
            Assert.Equal("10", loading.GetAttribute(ValuePath).AsString());
            Assert.True(kernels[1].SetDataToLoad(data));

            Assert.Equal("77", loading.GetAttribute(ValuePath).AsString());
            Assert.Empty(errors);
        }

        // The test module's dependencies engine, with Dev.DE.xml loaded as group "Test", enabled or not.
        private DependenciesEngine.DependenciesEngine Dependencies(IParametersManagerPort port, bool enabled)
        {
            // Registers the port as the engine's attribute provider before loading, so the rules
            // can resolve attribute paths, then loads Dev.DE.xml from the bin folder's
            // paramtestdata as group Test.
            DependenciesEngine.DependenciesEngine engine = kernel.ElementsProvider.GetElement<DependenciesEngine.DependencyEngineBrick>("ParamTestDomain#ParamTestModule#DependenciesEngine").dependenciesEngine;
            engine.RegisterAttributeProvider(port);
            engine.LoadDependencies(File.ReadAllText(Path.Combine(Path.Combine(Bin, "paramtestdata"), "Dev.DE.xml")), enabled, "Test");
            return engine;
        }

        [Fact]
        public void ADependencySetsAnAttributeWhenItsConditionBecomesTrue()
        {
            IParametersManagerPort port = Start();
            DependenciesEngine.DependenciesEngine engine = Dependencies(port, true);
            IAttribute name = port.GetAttribute("MDL#Dev|CFG#Main|PRM#Speed|ATB#Name");
            Assert.Equal("speed", name.AsString());

            // Setting Speed to 42 meets the dependency's condition, and Name reads fast on the
            // very next line, with no wait, so the engine acts during ChangeFromString.
            Assert.True(port.GetAttribute(ValuePath).ChangeFromString(this, "42"));

            Assert.Equal("fast", name.AsString());
            Assert.Empty(errors);
        }

        [Fact]
        public void ADependencyEnabledWhileThePausedEngineWaitsIsEvaluatedAtResume()
        {
            IParametersManagerPort port = Start();
            DependenciesEngine.DependenciesEngine engine = Dependencies(port, false);
            // The group is enabled only inside a Pause and Resume bracket; Resume then evaluates
            // it against the Speed of 42 already set, and Name becomes fast.
            Assert.True(port.GetAttribute(ValuePath).ChangeFromString(this, "42"));

            engine.Pause();
            engine.EnableDependencies("Test");
            engine.Resume();

            Assert.Equal("fast", port.GetAttribute("MDL#Dev|CFG#Main|PRM#Speed|ATB#Name").AsString());
        }

        [Fact]
        public void ResumeSkipsAChangeQueuedForAGroupUnloadedWhilePaused()
        {
            IParametersManagerPort port = Start();
            DependenciesEngine.DependenciesEngine engine = Dependencies(port, true);

            // The change is made while paused, and its group is unloaded before Resume; the test
            // has no assertion and passes when Resume returns without throwing.
            engine.Pause();
            Assert.True(port.GetAttribute(ValuePath).ChangeFromString(this, "42"));
            engine.UnloadDependenciesFromGroup("Test");
            engine.Resume();
        }

        private readonly List<string> linkedValues = new List<string>();

        /// <summary>
        /// Linker callback: records each notification as id=value, in order of arrival.
        /// </summary>
        void Linker.ILinkerOwner.NotificationLinkedDataHasChanged(object objectId, object newValue) { linkedValues.Add(objectId + "=" + newValue); }

        [Fact]
        public void TheLinkerPushesAnAttributeChangeToItsOwner()
        {
            IParametersManagerPort port = Start();
            Linker.Linker linker = new Linker.Linker(this, kernel);

            // Links the id speed to the attribute's full path, the port's PMId joined by | to
            // ValuePath; ChangeModelData then writes 20 as a ushort through that link.
            linker.RegisterLink("speed", port.PMId + "|" + ValuePath);
            linker.ChangeModelData("speed", (ushort)20);

            // The first notification, speed=10, already carries the current value before any
            // change; the second carries 20, which the attribute also holds.
            Assert.Equal(new[] { "speed=10", "speed=20" }, linkedValues);
            Assert.Equal("20", port.GetAttribute(ValuePath).AsString());
        }
    }

    // The offline tools of LocalizationTools: PMLoader runs a parameters manager on the tools' own kernel
    // (data/FmkTools/ModelViewer, read from the working directory) and hands each model of a file
    // to its handler.
    public class LocalizationToolsTests : LocalizationTools.IModelHandler
    {
        private readonly List<string> models = new List<string>();

        void LocalizationTools.IModelHandler.handleModel(ParametersManager.Valorizations.Model.IModel model, string fileName)
        {
            // Records the model id and the Main configuration's Speed Value as Id:value, so the
            // single-model file gives Dev:10.
            models.Add(model.Id + ":" + model.GetConfiguration("Main").GetParameter("Speed").GetAttribute("Value").AsString());
        }

        [Fact]
        public void PMLoaderHandsEachModelOfAFileToItsHandler()
        {
            // Sets the working directory to the folder of the assembly holding FilesManager, so
            // the relative paramtestdata path and the tools' data resolve from there.
            Environment.CurrentDirectory = Path.GetDirectoryName(typeof(FilesManager).Assembly.Location);

            new LocalizationTools.PMLoader(this, LocalizationTools.ConsoleLog.INSTANCE).loadModel(Path.Combine("paramtestdata", "Dev.PM.xml"));

            Assert.Equal(new[] { "Dev:10" }, models);
        }
    }

    // Servo4.Encoders' file encoder, as the parameters manager hands it a file of the model: each 4-byte
    // big-endian word of the data goes into the attribute of the same rank.
    public class FileEncoderTests : ParametersManager.Valorizations.Files.IFileContent
    {
        /// <summary>
        /// Single UInt16 attribute starting at 0; it is the only element GetContent hands the
        /// encoder, so the data's first word goes into it.
        /// </summary>
        private readonly UInt16Attribute value = new UInt16Attribute(new ParametersManager.Descriptors.DataTypes.UInt16Type(), "Value", false, "0");

        public FileEncoderTests()
        {
            // The range that valorization gives an attribute of the type.
            value.UpdateRange(value.DataType.GetRange());
        }

        IList<ParametersManager.Valorizations.Files.FileContentElement> ParametersManager.Valorizations.Files.IFileContent.GetContent()
        {
            return new List<ParametersManager.Valorizations.Files.FileContentElement> { new ParametersManager.Valorizations.Files.FileContentElement(value, null, null) };
        }

        [Fact]
        public void TheFastMonitoringEncoderWritesBigEndianWordsIntoTheAttributes()
        {
            Servo4.Encoders.FastMonitoringFileEncoder encoder = new Servo4.Encoders.FastMonitoringFileEncoder();
            // One big-endian 4-byte word: 0, 0, 1, 44 gives 1 * 256 + 44 = 300.
            byte[] data = { 0, 0, 1, 44 };

            Assert.True(encoder.CanWriteData(this, data));
            encoder.WriteInFile(this, data);

            Assert.Equal("300", value.AsString());
        }

        [Fact]
        public void TheFastMonitoringEncoderSkipsAPartialLastWord()
        {
            Servo4.Encoders.FastMonitoringFileEncoder encoder = new Servo4.Encoders.FastMonitoringFileEncoder();
            // Only two bytes, less than one 4-byte word: CanWriteData still accepts the data, but
            // nothing is written, so the value stays 0.
            byte[] data = { 1, 44 };

            Assert.True(encoder.CanWriteData(this, data));
            encoder.WriteInFile(this, data);

            Assert.Equal("0", value.AsString());
        }
    }

    // The attributes' text and hex forms, as the serializers and the drive's services hand them over.
    public class AttributeTextTests
    {
        [Fact]
        public void ADoubleTakesBackTheHexTextThatItGives()
        {
            ParametersManager.Descriptors.DataTypes.DoubleType type = new ParametersManager.Descriptors.DataTypes.DoubleType();
            DoubleAttribute rate = new DoubleAttribute(type, "Rate", false, "0");

            // Round trip: the hex text of an attribute holding 2.5 is read back into one holding
            // 0, giving exactly 2.5.
            Assert.True(rate.ChangeFromHexString(this, new DoubleAttribute(type, "Rate", false, "2.5").AsHexString()));
            Assert.Equal(2.5, rate.Value);
        }

        [Fact]
        public void AListRefusesAnItemOutOfItsRange()
        {
            ListOfUInt16Attribute list = new ListOfUInt16Attribute(new ParametersManager.Descriptors.DataTypes.ListOfUInt16Type(), "List", false, "{1}");
            // Limits every item to [0;10]; items in the text are separated by §, and a single
            // out-of-range item, 20, rejects the whole list and leaves {1}.
            list.UpdateRange("[0;10]");

            Assert.False(list.ChangeFromString(this, "{1§20}"));
            Assert.Equal("{1}", list.AsString());
            Assert.True(list.ChangeFromString(this, "{1}"));
        }

        [Fact]
        public void APairRefusesTextWithoutItsMarkers()
        {
            PairDoubleAttribute point = new PairDoubleAttribute(new ParametersManager.Descriptors.DataTypes.PairDoubleType(), "Point", false, "(1;2)");

            // A pair's text must be in parentheses: 3;4 alone is refused and (1;2) kept, while
            // (3;4) is accepted.
            Assert.False(point.ChangeFromString(this, "3;4"));
            Assert.Equal("(1;2)", point.AsString());
            Assert.True(point.ChangeFromString(this, "(3;4)"));
        }
    }
}

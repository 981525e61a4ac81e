/*
 * Declares a test brick with a provided port, a consumed port and a synchronous service, plus a
 * converter for its saved data, and uses them to check the kernel. A call to the Echo service
 * stores its argument in the brick's Value. Saving writes Value as the "value" attribute and
 * LoadingData reads it back, so a save and load round trip can be checked through the service. The
 * tests also break the bin copies of kernel.config, kernel.context or brick.config to check that
 * startup fails with the expected error, or that saved data is converted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Services;
using CommonTools.IO;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using Xunit;

namespace Tests
{
    // The port that the test brick provides and consumes.
    public class EchoPort : FunctionalPort
    {
        public EchoPort(IArchitectureElement owner) : base(owner) { }
        protected override void DoRelease() { }
    }

    // Keeps its argument in the brick and answers "echo:" + argument.
    public class EchoService : SynchronousService
    {
        private readonly KernelTestBrick brick;
        /// <summary>
        /// The service id is the brick id plus ".Echo", so the brick "Provider" gives
        /// "Provider.Echo", as the registration assertion checks.
        /// </summary>
        public EchoService(KernelTestBrick owner) : base(owner.Id + ".Echo", owner) { brick = owner; }
        protected override object[] DoExecute(params object[] arguments)
        {
            // The first argument is cast to string: no argument throws IndexOutOfRangeException,
            // and a non-string argument throws InvalidCastException.
            brick.Value = (string)arguments[0];
            return new object[] { "echo:" + arguments[0] };
        }
    }

    // The brick that kerneltestdata/brick.config loads: it provides a port and a service, consumes
    // a port, and saves its value.
    public class KernelTestBrick : Brick
    {
        /// <summary>
        /// The tests expect the provided port's Id to be "Echo". The consumed port is expected to
        /// be linked to that port only in the Consumer brick.
        /// </summary>
        [ProvidedPort("Echo")] public EchoPort echo;
        [ConsumedPort("EchoIn", InitializationRequired.YES)] public EchoPort echoIn;
        [ProvidedService] private EchoService echoService;
        public string Value;

        /// <summary>
        /// Creates the provided port and service. The attributes on the fields that hold them are
        /// what the registration assertions rely on.
        /// </summary>
        protected override void Loading(XmlDocument configuration)
        {
            echo = new EchoPort(this);
            echoService = new EchoService(this);
        }
        /// <summary>
        /// GetAttribute gives an empty string when "value" is absent.
        /// </summary>
        protected override void LoadingData(XmlElement dataElement) { Value = dataElement.GetAttribute("value"); }
        protected override void Saving(XmlElement savedDataElement) { savedDataElement.SetAttribute("value", Value); }
        protected override void Initializing() { }
        protected override void Releasing() { }
        protected override void OnLoadContext(XmlElement elementContext) { }
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort) { }
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort) { }
        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations) { }
        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList) { }
        protected override void RemoteDomainRemoved(string removedRemoteDomainId) { }
        public override void BeforeRelease() { }
        public override void Start() { }
        public override void Stop() { }
    }

    // Converts the test brick's saved value, marking it with the version that it converts to.
    public class KernelTestConverter : ISerializationConverter
    {
        public void Convert(XmlElement from, XmlElement to) { to.SetAttribute("value", from.GetAttribute("value") + "@" + to.GetAttribute("version")); }
    }

    // The kernel's own rules, on kerneltestdata.
    public class KernelTests : KernelHost
    {
        public KernelTests() : base("kerneltestdata") { }

        private IArchiLayer Start(bool expectedResult)
        {
            return StartKernel(expectedResult);
        }

        /// <summary>
        /// Edits the bin copy, which KernelHost put there and restores on Dispose. If the XPath
        /// matches nothing, SelectSingleNode gives null and ParentNode throws.
        /// </summary>
        private static void RemoveFromBinFile(string name, string xpath)
        {
            string path = Path.Combine(Bin, name);
            XmlDocument document = new XmlDocument();
            document.Load(path);
            XmlNode node = document.SelectSingleNode(xpath);
            node.ParentNode.RemoveChild(node);
            document.Save(path);
        }

        private static KernelTestBrick GetBrick(IArchiLayer kernel, string brickId)
        {
            return ((IKernel)kernel).ElementsProvider.GetElement<KernelTestBrick>("TestDomain#TestModule#" + brickId);
        }

        [Fact]
        public void LoadsTheBrickRegistersItsServiceAndPortAndLinksTheConsumedPort()
        {
            IArchiLayer kernel = Start(true);

            KernelTestBrick provider = GetBrick(kernel, "Provider");
            Assert.Equal("Echo", provider.echo.Id);
            Assert.Same(provider.echo, GetBrick(kernel, "Consumer").echoIn);
            // The Provider's own consumed port stays unlinked, yet the kernel starts without
            // errors.
            Assert.Null(provider.echoIn);
            Assert.True(((IKernel)kernel).ServicesManager.SynchronousServiceRegistered("Provider.Echo"));
            // The call both returns the echoed text and stores "hello" in the brick, which the
            // next line checks.
            Assert.Equal("echo:hello", kernel.GetServiceProvider().ExecuteInternalService("Provider.Echo", "hello"));
            Assert.Equal("hello", provider.Value);
            Assert.Empty(errors);
        }

        [Fact]
        public void RefusesATopologyWithoutModules()
        {
            RemoveFromBinFile("kernel.config", "StaticTopology/Modules");

            // Startup must fail, and the reason must show up among the errors that KernelHost
            // collected.
            Start(false);

            Assert.Contains(errors, error => error.Contains("Modules topology does not contain modules"));
        }

        [Fact]
        public void RefusesAModuleWithoutItsContextEntry()
        {
            RemoveFromBinFile("kernel.context", "Context/ModuleContext");

            Start(false);

            Assert.Contains(errors, error => error.Contains("Element (TestDomain#TestModule) context not set"));
        }

        [Fact]
        public void SetDataToLoadGivesBackWhatGetDataToSaveWrote()
        {
            IArchiLayer saving = Start(true);
            saving.GetServiceProvider().ExecuteInternalService("Provider.Echo", "saved value");

            string data = saving.GetDataToSave();
            // The second kernel starts from the same bin files, so its brick holds no value until
            // SetDataToLoad runs.
            IArchiLayer loading = Start(true);

            Assert.StartsWith("<ZippedSavedData name=\"TestDomain\"", data);
            Assert.Null(GetBrick(loading, "Provider").Value);
            Assert.True(loading.SetDataToLoad(data));
            Assert.Equal("saved value", GetBrick(loading, "Provider").Value);
        }

        [Fact]
        public void AConverterWithoutAnEndVersionConvertsTheSavedDataToTheBricksFormatVersion()
        {
            // KeepBinFile saves the original brick.config so it is restored on Dispose. The
            // converter gives only fromVersion="1.0" and no end version, and the brick's format
            // version is 2.0.
            File.WriteAllText(KeepBinFile("kerneltestdata/brick.config"), "<BrickDefinition savedFormatVersion=\"2.0\" savedElementVersion=\"1.0\">"
                + "<LoadedFrom type=\"Tests.KernelTestBrick\" assemblyPath=\"Tests.dll\"/>"
                + "<Converters><Converter type=\"Tests.KernelTestConverter\" assemblyPath=\"Tests.dll\" fromVersion=\"1.0\"/></Converters></BrickDefinition>");
            KernelTestBrick brick = GetBrick(Start(true), "Provider");
            XmlDocument data = new XmlDocument();
            data.LoadXml("<ModuleData><BrickData brickId=\"Provider\" version=\"1.0\" compatibilityVersion=\"1.0\" value=\"old\"/></ModuleData>");

            // The data has version 1.0, which matches the converter's fromVersion, so it is
            // converted before LoadingData reads the value.
            brick.LoadData((XmlElement)data.DocumentElement.FirstChild);

            Assert.Equal("old@2.0", brick.Value);
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture;
using CommonTools.IO;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using Xunit;

namespace Tests
{
    // Runs the kernel as the DTM does, on a test data folder whose kernel.config and kernel.context
    // are copied into the bin folder (the ones there are put back afterwards). It plays the frame
    // side: the errors the kernel reports are kept, and there is no remote domain.
    public abstract class KernelHost : IDisposable, ITechnoLayer, IRemoteInformationProvider
    {
        protected static readonly string Bin = Path.GetDirectoryName(typeof(FilesManager).Assembly.Location);
        private readonly Dictionary<string, string> replacedFiles = new Dictionary<string, string>();
        protected readonly List<IArchiLayer> kernels = new List<IArchiLayer>();
        protected readonly List<string> errors = new List<string>();

        protected KernelHost(string testDataFolder)
        {
            foreach (string name in new[] { "kernel.config", "kernel.context" })
            {
                string path = Path.Combine(Bin, name);
                replacedFiles[path] = File.Exists(path) ? File.ReadAllText(path) : null;
                File.Copy(Path.Combine(Path.Combine(Bin, testDataFolder), name), path, true);
            }
        }

        public void Dispose()
        {
            kernels.ForEach(kernel => kernel.PrepareToRelease());
            foreach (KeyValuePair<string, string> file in replacedFiles)
            {
                if (file.Value == null) File.Delete(file.Key); else File.WriteAllText(file.Key, file.Value);
            }
        }

        protected IArchiLayer StartKernel(bool expectedResult)
        {
            IArchiLayer kernel = new Kernel();
            kernels.Add(kernel);
            Assert.True(expectedResult == kernel.Initialize(this, this, "Test", new FilesManager("Test", new object[] { false, "data.zip" })), string.Join(Environment.NewLine, errors));
            return kernel;
        }

        void ITechnoLayer.OnEvent(string eventId, string eventArgs)
        {
            XmlDocument args = new XmlDocument();
            args.LoadXml(eventArgs);
            errors.Add(eventId + ": " + args.DocumentElement.GetAttribute("message"));
        }
        string ITechnoLayer.ExecuteExternalService(string serviceId, string serviceArgs) { return string.Empty; }
        string IRemoteInformationProvider.GetDtmID() { return "TestDtm"; }
        string IRemoteInformationProvider.GetRemoteInformation(string domainId, string infoId) { return null; }
        string IRemoteInformationProvider.GetRemoteInformationList(string domainId) { return null; }
        void IRemoteInformationProvider.NotifyInformationChanged(string infoId, string newValue) { }
        void IRemoteInformationProvider.NotifyInformationListChanged(string newValue) { }
        bool IRemoteInformationProvider.SubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
        bool IRemoteInformationProvider.UnsubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
    }
}

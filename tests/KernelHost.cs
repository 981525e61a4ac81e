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
    // side: the errors and the other events that the kernel reports are kept, and there is no
    // remote domain.
    public abstract class KernelHost : IDisposable, ITechnoLayer, IRemoteInformationProvider
    {
        protected static readonly string Bin = Path.GetDirectoryName(typeof(FilesManager).Assembly.Location);
        private readonly Dictionary<string, string> replacedFiles = new Dictionary<string, string>();
        protected readonly List<IArchiLayer> kernels = new List<IArchiLayer>();
        protected readonly List<string> errors = new List<string>();
        protected readonly List<string> events = new List<string>();

        protected KernelHost(string testDataFolder)
        {
            foreach (string name in new[] { "kernel.config", "kernel.context" })
            {
                File.Copy(Path.Combine(Path.Combine(Bin, testDataFolder), name), KeepBinFile(name), true);
            }
        }

        // Keeps the content of a bin file, to put it back afterwards; returns its path.
        protected string KeepBinFile(string name)
        {
            string path = Path.Combine(Bin, name);
            replacedFiles[path] = File.Exists(path) ? File.ReadAllText(path) : null;
            return path;
        }

        public void Dispose()
        {
            // The bin files are put back even when a release throws, or every later test would start on this test's kernel.
            try
            {
                kernels.ForEach(kernel => kernel.PrepareToRelease());
            }
            finally
            {
                foreach (KeyValuePair<string, string> file in replacedFiles)
                {
                    if (file.Value == null) File.Delete(file.Key); else File.WriteAllText(file.Key, file.Value);
                }
            }
        }

        protected IArchiLayer StartKernel(bool expectedResult, string appId = "Test")
        {
            IArchiLayer kernel = new Kernel();
            kernels.Add(kernel);
            Assert.True(expectedResult == kernel.Initialize(this, this, appId, new FilesManager("Test", new object[] { false, "data.zip" })), string.Join(Environment.NewLine, errors));
            return kernel;
        }

        void ITechnoLayer.OnEvent(string eventId, string eventArgs)
        {
            XmlDocument args = new XmlDocument();
            args.LoadXml(eventArgs);
            if (eventId == "KI_ErrorOccured") errors.Add(eventId + ": " + args.DocumentElement.GetAttribute("message")); else events.Add(eventId + " " + eventArgs);
        }
        // The frame's side of the external services (dialogs, "ComRequest"): nothing answers here.
        public virtual string ExecuteExternalService(string serviceId, string serviceArgs) { return string.Empty; }
        string IRemoteInformationProvider.GetDtmID() { return "TestDtm"; }
        string IRemoteInformationProvider.GetRemoteInformation(string domainId, string infoId) { return null; }
        string IRemoteInformationProvider.GetRemoteInformationList(string domainId) { return null; }
        void IRemoteInformationProvider.NotifyInformationChanged(string infoId, string newValue) { }
        void IRemoteInformationProvider.NotifyInformationListChanged(string newValue) { }
        bool IRemoteInformationProvider.SubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
        bool IRemoteInformationProvider.UnsubscribeToRemoteInformationChange(string domainId, string infoId) { return false; }
    }
}

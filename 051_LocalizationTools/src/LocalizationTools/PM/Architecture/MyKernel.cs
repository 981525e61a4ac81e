using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Services;
using ArchitectureLayer.Informations;
using System.IO;
using Localization.Dtm;
using ArchitectureLayer.Architecture.States;
using System.Windows.Forms;
using KernelInterfaces.Architecture;

namespace LocalizationTools.PM.Architecture
{
    /// <summary>
    /// Minimal kernel: modules, states and message executor return null, so callers reaching them
    /// get null.
    /// </summary>
    internal class MyKernel : IKernel
    {
        private const string domainId = "MyDomain";
        readonly ILog log;
        private IServicesManager servicesManager = null;
        CommonTools.IO.IFilesManager filesManager = null;
        readonly IInformationsManager informationsManager = new MyInformationsManager();
        public MyKernel(ILog log)
        {
            this.log = log;
            servicesManager = new MyServicesManager(log);
            filesManager = new MyFilesManager("app");
        }

        public IModulesManager ModulesManager
        {
            get { return null; }
        }

        public CommonTools.IO.IFilesManager FilesManager
        {
            get { return filesManager; }
        }

        public IInformationsManager InformationsManager
        {
            get { return informationsManager; }
        }

        public IServicesManager ServicesManager
        {
            get { return servicesManager; }
        }

        public IStatesManager StatesManager
        {
            get { return null; }
        }

        public KernelInterfaces.Architecture.IMessageExecutor MessageExecutor
        {
            get { return null; }
        }

        public string DomainId
        {
            get { return domainId; }
        }

        /// <summary>
        /// The element argument is ignored; every path is relative to the folder of the running
        /// executable.
        /// </summary>
        public string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath)
        {
            // Depends on Application.ExecutablePath, so it needs the Windows Forms application
            // context.
            FileInfo file = new FileInfo(Application.ExecutablePath);
            return Path.Combine(file.Directory.FullName, dataRelativePath);
        }

        public string GetFullAbsoluteBinPath(string binRelativePath)
        {
            FileInfo file = new FileInfo(Application.ExecutablePath);
            return Path.Combine(file.Directory.FullName, binRelativePath);
        }
    }
}

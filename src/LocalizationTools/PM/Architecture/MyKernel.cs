/*
 * Minimal IKernel for running the architecture layer outside its host. It supplies a services
 * manager backed by the given log, a files manager and a fresh informations manager. The modules,
 * states, message executor and elements provider are null, and database reads give null or an
 * empty list. All paths resolve against the AppDomain base directory, so callers must handle those
 * null members.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;
using ArchitectureLayer.Services;
using ArchitectureLayer.Informations;
using System;
using System.IO;
using Localization.Dtm;
using ArchitectureLayer.Architecture.States;
using System.Windows.Forms;
using KernelInterfaces.Architecture;

namespace LocalizationTools.PM.Architecture
{
    internal class MyKernel : IKernel
    {
        /// <summary>
        /// Every element handled by this kernel reports the same fixed domain id.
        /// </summary>
        private const string domainId = "MyDomain";
        readonly ILog log;
        private IServicesManager servicesManager = null;
        CommonTools.IO.IFilesManager filesManager = null;
        readonly IInformationsManager informationsManager = new MyInformationsManager();
        public MyKernel(ILog log)
        {
            this.log = log;
            servicesManager = new MyServicesManager(log);
            // Each kernel creates its own files manager, built from the "app" argument.
            filesManager = new MyFilesManager("app");
        }

        public IModulesManager ModulesManager
        {
            // No modules manager exists here, so code that reaches module features gets null.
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
        /// The element argument is ignored; every path is relative to the application's base
        /// folder.
        /// </summary>
        public string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath)
        {
            // Relative to the application's base folder: the tool's own folder, or the folder of
            // the assembly that a test host runs.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dataRelativePath);
        }

        public string GetFullAbsoluteBinPath(string binRelativePath)
        {
            // For example, base "C:\Tool\" with "res\a.png" gives "C:\Tool\res\a.png".
            // Path.Combine returns the second argument unchanged when it is already rooted.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, binRelativePath);
        }

        // Bitmaps sit beside the binaries; there is no product database, no module id to replace
        // and no elements provider outside the DTM.
        public string GetFullAbsoluteBitmapsPath(string bitmapRelativePath)
        {
            return GetFullAbsoluteBinPath(bitmapRelativePath);
        }

        public string SystemTag
        {
            // Reports no system tag.
            get { return string.Empty; }
        }

        public bool? ModuleIdUpdateRequired
        {
            // Returns false, never null, so no module id update is ever requested.
            get { return false; }
        }

        /// <summary>
        /// Holds the enum's default value until a caller sets it.
        /// </summary>
        public UserLevel UserLevel { get; set; }

        public ElementsProvider ElementsProvider
        {
            get { return null; }
        }

        public string ReadPS3DBValue(string relativePath)
        {
            // Any database value lookup gives null, so callers must fall back on their own
            // defaults.
            return null;
        }

        public string ReadPS3DBValueFromRoot(string path)
        {
            return null;
        }

        public System.Collections.Generic.List<string> GetPS3DBSubPropertiesKeys(string propertyName)
        {
            // A new empty list is returned on each call.
            return new System.Collections.Generic.List<string>();
        }

        /// <summary>
        /// Does nothing; no listener is told of architecture updates.
        /// </summary>
        public void NotifyArchitectureUpdated()
        {
        }
    }
}

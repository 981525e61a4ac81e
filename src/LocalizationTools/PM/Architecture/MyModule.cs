using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;

using System;
using ArchitectureLayer.Services;
using KernelInterfaces.Architecture;
using ArchitectureLayer.Informations;
using System.Resources;
using ArchitectureLayer.Architecture.States;
using Localization.Dtm;

namespace LocalizationTools.PM.Architecture
{
    internal class MyModule : IArchitectureElementOwner
    {
        private const string fullId = "Dummy";

        public string Id { get { return id; } }

        public string FullId { get { return fullId; } }

        const string id = "Dummy";

        #region IArchitectureElementOwner Members

        /// <summary>
        /// Registrations are not stored, so unregistering has nothing to undo.
        /// </summary>
        public void RegisterConsumedPort(string architectureElementId, string consumedPortId, Type consumedportType)
        {

        }

        public void RegisterProvidedPort(string architectureElementId, string providedPortId, IFunctionalPort providedPort)
        {

        }

        public void UnregisterConsumedPorts(string architectureElementId)
        {

        }

        public void UnregisterProvidedPorts(string architectureElementId)
        {

        }

        public string DataFolderRelativePath
        {
            // An empty relative folder means the owner adds no subfolder of its own.
            get { return string.Empty; }
        }

        /// <summary>
        /// Errors reported to this owner are discarded without logging.
        /// </summary>
        public void NotifyErrorMessage(ErrorMessage errorMessage)
        {

        }

        #endregion
    }
}

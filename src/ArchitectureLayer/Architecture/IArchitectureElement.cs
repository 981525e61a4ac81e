using System;
using System.Collections.Generic;
using System.Xml;

using ArchitectureLayer.Services;

using ArchitectureLayer.Architecture.ElementsProvider;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Implemented by whatever hosts architecture elements: it keeps the port registries keyed by
    /// element id and receives their error messages.
    /// </summary>
    public interface IArchitectureElementOwner
    {        
        /// <summary>
        /// Identifier of the component owning the port.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Globally unique identifier of the component owning the port.
        /// </summary>
        string FullId { get; }

        /// <summary>
        /// Registers a Consumed Port of an Architecture Element.
        /// </summary>
        /// <param name="architectureElementId">Identifier of the architecture element.</param>
        /// <param name="consumedPortId">Identifier of the consumed port.</param>
        /// <param name="consumedportType">Type of the consumed port.</param>
        void RegisterConsumedPort(string architectureElementId,
            string consumedPortId, Type consumedportType);

        /// <summary>
        /// Registers a Provided Port of an Architecture Element.
        /// </summary>
        /// <param name="architectureElementId">Identifier of the architecture element.</param>
        /// <param name="providedPortId">Identifier of the consumed port.</param>
        /// <param name="providedPort">Instance of the provided port to register.</param>
        void RegisterProvidedPort(string architectureElementId,
            string providedPortId, IFunctionalPort providedPort);

        /// <summary>
        /// Unregisters the Consumed Ports of an Architecture Element (e.g. a destroyed module).
        /// </summary>
        /// <param name="architectureElementId">The unique identifier of the element.</param>
        void UnregisterConsumedPorts(string architectureElementId);

        /// <summary>
        /// Unregisters the Provided Ports of an Architecture Element (e.g. a destroyed module).
        /// </summary>
        /// <param name="architectureElementId">The unique identifier of the element.</param>
        void UnregisterProvidedPorts(string architectureElementId);
        
        string DataFolderRelativePath { get; }
        void NotifyErrorMessage(ErrorMessage errorMessage);
    }

    /// <summary>
    /// Lifecycle contract: Load, PrepareToInitialize, Initialize and PostInitialize bring an
    /// element up; PrepareToRelease and BeforeRelease take it down. Start and Stop run it in
    /// between. The informations manager calls the domain notifications.
    /// </summary>
    public interface IArchitectureElement : IServiceOwner, IAccessible
    {
        #region Methods

        /// <summary>
        /// The owner, kernel, id, configuration and data folder are handed to the element here.
        /// </summary>
        void Load(IArchitectureElementOwner architectureElementOwner,
            IKernel kernelInstance, string architectureElementId,
            XmlDocument architectureElementConfiguration, string dtFolderRelativePath);

        void BeforeRelease();


        // Services stuff
        string Id { get; }
        string FullId { get; }
        IArchitectureElementOwner ArchitectureOwner { get; }

        string DataFolderRelativePath { get; }
        /// <summary>
        /// Should make the architecture element ready before Initialize and after load
        /// </summary>
        void PrepareToInitialize();

        /// <summary>
        /// Initialize the elements.
        /// Used for Model to parsed the lists of Sensors
        /// </summary>
        void Initialize();
        void PostInitialize();

        void LoadData(XmlElement elementData);
        void PostLoadData();
        void LoadContext(XmlElement elementContext);
        void RegisterElement(XmlNode elementContext);

        void PrepareToRelease();
        void Save(XmlElement parentData);

        void SetConsumedPort(string consumedPortId, IFunctionalPort functionalPort);
        
        void Start();
        void Stop();

        void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations);
        void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList);
        void NotifyDomainRemoved(string removedRemoteDomainId);

        #endregion

        #region Properties

        /// <summary>
        /// Version of the element's implementation
        /// </summary>
        Version ElementVersion { get; }
        
        /// <summary>
        /// Version with DataCompatibility
        /// </summary>
        Version DataCompatibilityVersion { get; }
        
        /// <summary>
        /// Checks if the given savedData is compatible with the current element
        /// </summary>
        /// <param name="dataToCheck"></param>
        /// <returns></returns>
        bool CheckDataCompatibility(XmlElement dataToCheck);

        #endregion
    }
}

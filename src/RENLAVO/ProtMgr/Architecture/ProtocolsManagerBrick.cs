/*
 * Loads protocol implementations from plug-in assemblies, groups them into chains that each end in
 * a physical protocol, and routes connection and service calls to the selected chain. The
 * framework calls Loading first, which reads the plug-in folder and a type filter from the
 * configuration. Initializing then instantiates the protocols, registers the chains read from a
 * database value and applies saved data. SetWorkingPhysicalProtocol must pick a chain before
 * Connect, Disconnect, Abort or the service calls are used, because they go through
 * activeParentProtocol or workingPhysicalProtocol. A lock counter and a release flag, guarded by
 * lock(this), stop the current protocol from being released while callers hold it.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.ProtMgr.Communication;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Tools.Xml;

namespace RENLAVO.ProtMgr.Architecture
{
#region Brick definition
    /// <summary>
    /// Every dictionary here is keyed by lower-cased protocol Id. Lookups are case-insensitive only
    /// through methods that call ToLower on the id they receive.
    /// </summary>
    public class ProtocolsManagerBrick : Brick
    {
        #region Functional Ports Exceptions

        #region Generic Exceptions

        /// <summary>
        /// Message template for a type load failure. %1 is replaced by the assembly name, %2 by the
        /// file path and %3 by the loader message.
        /// </summary>
        internal const string _EXCEPTION_ASSEMBLYGETTYPES = "Exception while trying to get types from assembly '%1' from file '%2' (%3)";
        #endregion

        #endregion
        /// <summary>
        /// Prefix of the per-protocol element names written by Saving and stripped again by
        /// ApplyLoadedData. For example, a protocol with Id Abc is saved as protocol_Abc.
        /// </summary>
        private const string SAVE_PREFIX = "protocol_";

        #region Attributes definition

        /// <summary>
        /// Domain Manager common port
        /// </summary>
        [ProvidedPort("ProtocolsManager")]
        public ProtocolsManagerPort protocolsManagerPort;

        /// <summary>
        /// Physical protocols that end a registered chain, keyed by lower-cased Id.
        /// AddOneProtocolsChain adds entries and RemoveOneProtocolChain drops them, while the
        /// instances themselves stay in protocols.
        /// </summary>
        private readonly Dictionary<string, PhysicalProtocol> physicalProtocols;

        // all the protocols
        private readonly Dictionary<string, Protocol> protocols;

        /// <summary>
        /// Physical protocol chosen by SetWorkingPhysicalProtocol. It is null until a chain is
        /// selected or after an empty id clears it, and ExecutePhysicalRequest and
        /// GetUserConnectionInfoAsObjects use it without a null check.
        /// </summary>
        private PhysicalProtocol workingPhysicalProtocol;

        // current protocol container
        private Protocol activeParentProtocol;

        /// <summary>
        /// Absolute folder scanned for plug-in assemblies. It stays null when Loading finds no
        /// LoadProtocolFolder element; Directory.Exists is then false, so no protocol is loaded.
        /// </summary>
        private string loadProtocolsFolder;

        /// <summary>
        /// Full names of the protocol types to create, from the Protocol@type children of
        /// LoadProtocolFolder; when none is listed every protocol type found is created.
        /// </summary>
        private readonly List<string> protocolTypes = new List<string>();

        #endregion

        /// <summary>
        /// Chain models keyed by the lower-cased Id of their physical protocol, the same key as
        /// physicalProtocols, so both dictionaries are added to and removed from together.
        /// </summary>
        private readonly Dictionary<string, ProtocolsChainModel> protocolsChains;

        /// <summary>
        /// Number of callers currently holding the protocol through LockProtocol.
        /// RequestToReleaseProtocol only succeeds when it is zero.
        /// </summary>
        private uint protocolLockCpt;
        /// <summary>
        /// Set once a release has been granted. While it is true, LockProtocol refuses new holders,
        /// until SetWorkingPhysicalProtocol selects a known chain and clears it.
        /// </summary>
        private bool protocolReleaseRequest;

        #region liées aux erreurs

        /// <summary>
        /// The error state is only read through the getters and properties below. The constructor
        /// starts it with a null code and an empty description.
        /// </summary>
        private string lastErrorCode;

        private string lastError;

        private string lastErrorDescription;

        /// <summary>
        /// Read by both Connect overloads, which return null without reaching the protocol while it
        /// is true. Disconnect and Abort do not look at it.
        /// </summary>
        private bool timeoutOccured;

        #endregion

        /// <summary>
        /// Set at the end of Initializing so LoadingData knows whether saved data can be applied at
        /// once or must wait.
        /// </summary>
        private bool initialised;

        #region Constructors

        public ProtocolsManagerBrick()
        {
                // Only empty containers are created here. Protocols are filled in by Initializing
                // and chains by AddProtocolChains.
                physicalProtocols = new Dictionary<string, PhysicalProtocol>();
                protocols = new Dictionary<string, Protocol>();
                protocolsChains = new Dictionary<string, ProtocolsChainModel>();
                loadProtocolsFolder = null;

                LastErrorCode = null;
                LastErrorDescription = string.Empty;

                timeoutOccured = false;
        }

        #endregion

        /// <summary>
        /// Port clients read and write this flag through IsInTimeout and SetTimeoutFlag.
        /// </summary>
        public bool IsInTimeout
        {
            get { return timeoutOccured; }
            set { timeoutOccured = value; }
        }

        #region Getters
        public string LastErrorCode
        {
            get { return lastErrorCode; }
            set { lastErrorCode = value; }
        }

        public string LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }

        public string LastErrorDescription
        {
            get { return lastErrorDescription; }
            set { lastErrorDescription = value; }
        }

        /// <summary>
        /// Only Loading assigns this value; there is no setter.
        /// </summary>
        public string LoadProtocolsFolder
        {
            get { return loadProtocolsFolder; }
        }

        /// <summary>
        /// Returns the physical protocol typed as its Protocol base; null while no chain is
        /// selected.
        /// </summary>
        public Protocol WorkingPhysicalProtocol
        {
            get { return workingPhysicalProtocol; }
        }

        #endregion

        #region Load from folder

        /// <summary>
        /// Scans each *.dll directly in loadProtocolsFolder and instantiates every concrete
        /// protocol type found, filtered by protocolTypes when that list is not empty. Returns an
        /// empty list when the folder is missing or null. A type load failure in any one assembly
        /// aborts the whole scan with a TypeLoadException.
        /// </summary>
        private IList<Protocol> GetProtocolsFromFolder()
        {
                List<Protocol> results = new List<Protocol>();

                if (Directory.Exists(loadProtocolsFolder))
                {
                        DirectoryInfo dirInfo = new DirectoryInfo(loadProtocolsFolder);
                        FileInfo[] files = dirInfo.GetFiles("*.dll");

                        foreach (var dllFile in files)
                        {
                                // try to load that dll if yet loaded
                                var dllFullPath = dllFile.FullName;
                                Assembly currentAssembly = null;
                                // An assembly already loaded from the same path is reused rather
                                // than loaded again with LoadFrom. The match is an exact string
                                // comparison between Location and the full file path.
                                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                                {
                                        var location = "";
                                        // Location throws NotSupportedException for dynamic
                                        // assemblies. The empty string then never equals a file
                                        // path, so those assemblies are passed over.
                                        try
                                        {
                                                location = assembly.Location;
                                        }
                                        catch (NotSupportedException e)
                                        {
                                        }
                                        if (location.Equals(dllFullPath))
                                        {
                                                currentAssembly = assembly;
                                                break;
                                        }
                                }

                                // if not yet loaded => load it
                                if (currentAssembly == null)
                                        currentAssembly = Assembly.LoadFrom(dllFullPath);
                                Type[] types;
                                try
                                {
                                        // GetTypes fails as a whole when any type in the assembly
                                        // cannot be loaded. The error is rethrown with the
                                        // assembly, the file and the loader message filled into
                                        // the template.
                                        types = currentAssembly.GetTypes();
                                }
                                catch (ReflectionTypeLoadException e)
                                {
                                        throw new TypeLoadException(_EXCEPTION_ASSEMBLYGETTYPES.Replace("%1", currentAssembly.ToString()).Replace("%2", dllFullPath).Replace("%3", e.Message));
                                }
                                foreach (var assemblyType in types)
                                {
                                        if (typeof(Protocol).IsAssignableFrom(assemblyType) || typeof(PhysicalProtocol).IsAssignableFrom(assemblyType))
                                        {
                                                // Abstract types are never instantiated. With no
                                                // Protocol@type entries configured, every concrete
                                                // protocol type is created; with entries, only types
                                                // whose FullName matches one of them exactly,
                                                // including case.
                                                if (!assemblyType.IsAbstract && (protocolTypes.Count == 0 || protocolTypes.Contains(assemblyType.FullName)))
                                                {
                                                        // Each protocol class needs a constructor that takes
                                                        // the kernel and this brick, in that order, because
                                                        // CreateInstance passes exactly these two arguments.
                                                        object[] args =
                                                                {
                                                                        kernel, this
                                                                };
                                                        object protocolObj = currentAssembly.CreateInstance(assemblyType.FullName, false, BindingFlags.Default, null, args, null, null);
                                                        // Every instance is cast to Protocol, so physical
                                                        // protocols end up in the same list as the others.
                                                        results.Add((Protocol)protocolObj);
                                                }
                                        }
                                }
                        }
                }

                return results;
        }

        /// <summary>
        /// Registers each loaded protocol under its lower-cased Id. When two protocols share an Id
        /// ignoring case, the first one returned by the scan is kept and the other is dropped
        /// without error.
        /// </summary>
        private void LoadProtocols()
        {
                IList<Protocol> loadedProtocols = GetProtocolsFromFolder();
                string lowerId;
                foreach (Protocol loadedProtocol in loadedProtocols)
                {
                        lowerId = loadedProtocol.Id.ToLower();
                        if (!protocols.ContainsKey(lowerId))
                                protocols.Add(lowerId, loadedProtocol);
                }
        }

        /// <summary>
        /// Parses a Chains document and registers each Chain in it. For every Chain, the id
        /// attributes of its Protocol descendants are collected in document order and passed to
        /// AddOneProtocolsChain. The reader settings are built by the files manager against the
        /// chains schema.
        /// </summary>
        public void AddProtocolChains(string xmlProtocolsChains)
        {
                XmlReaderSettings protocolSettings = null;
                string protocolsSchemaPath = kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\DeviceDomain\ProtocolsManager\ProtocolsChains.xsd");
                if (kernel != null)
                {
                        protocolSettings = kernel.FilesManager.BuildXmlReaderSettings(protocolsSchemaPath, null);
                }

                StringReader sr = new StringReader(xmlProtocolsChains);
                XmlReader xmlReader = XmlReader.Create(sr, protocolSettings);


                List<string> chain = null;
                xmlReader.ReadToFollowing("Chains");
                string protocolId;
                XmlReader chainReader = null;
                while (xmlReader.ReadToFollowing("Chain"))
                {
                        chain = new List<string>();
                        // ReadSubtree limits the inner search to the current Chain, so Protocol
                        // elements of the following Chain are not picked up.
                        chainReader = xmlReader.ReadSubtree();
                        while (chainReader.ReadToFollowing("Protocol"))
                        {
                                protocolId = chainReader.GetAttribute("id");
                                chain.Add(protocolId);
                        }

                        AddOneProtocolsChain(chain);
                }
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException when the chain's physical id is not a loaded
        /// protocol, and the cast throws when that protocol is not a PhysicalProtocol. A second
        /// chain for the same physical protocol makes the first Add throw ArgumentException, so
        /// neither dictionary changes.
        /// </summary>
        private void AddOneProtocolsChain(IEnumerable<string> chain)
        {
                ProtocolsChainModel protocolsChain = new ProtocolsChainModel(chain);
                var physProtocol = (PhysicalProtocol)protocols[protocolsChain.PhysicalProtocol];

                physicalProtocols.Add(physProtocol.Id.ToLower(), physProtocol);
                protocolsChains.Add(physProtocol.Id.ToLower(), protocolsChain);
        }

        /// <summary>
        /// Reads a ChainsToRemove document and unregisters the chain named by each Chain's
        /// physProtocolId. Only the chain and its physical protocol entry are dropped; the instance
        /// stays in protocols and the current selection is not touched.
        /// </summary>
        public void RemoveProtocolChains(string xmlProtocolsChains)
        {
                string protocolsSchemaPath = kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\DeviceDomain\ProtocolsManager\ChainsToRemove.xsd");
                XmlReaderSettings protocolSettings = kernel.FilesManager.BuildXmlReaderSettings(protocolsSchemaPath, null);

                StringReader sr = new StringReader(xmlProtocolsChains);
                XmlReader xmlReader = XmlReader.Create(sr, protocolSettings);

                xmlReader.ReadToFollowing("ChainsToRemove");
                while (xmlReader.ReadToFollowing("Chain"))
                {
                        string protocolId = xmlReader.GetAttribute("physProtocolId");
                        RemoveOneProtocolChain(protocolId);
                }
        }

        /// <summary>
        /// Missing keys are ignored, since Dictionary.Remove just returns false; a null id throws
        /// on ToLower.
        /// </summary>
        private void RemoveOneProtocolChain(string lastProtocol)
        {
                lastProtocol = lastProtocol.ToLower();
                physicalProtocols.Remove(lastProtocol);
                protocolsChains.Remove(lastProtocol);
        }
        #endregion

        public string GetWorkingPhysicalProtocol()
        {
                if (workingPhysicalProtocol != null)
                {
                        return workingPhysicalProtocol.Id;
                }
                return null;
        }

        public ICollection<string> GetPhysicalProtocolsList()
        {
                // This is the live key view of the dictionary, so it reflects later additions and
                // removals. The ids it contains are lower-cased.
                return physicalProtocols.Keys;
        }

        /// <summary>
        /// Selects the chain whose physical protocol has the given id, ignoring case. A null or
        /// empty id clears both the working and the active parent protocol and returns true; an
        /// unknown id returns false and keeps the previous selection.
        /// </summary>
        public bool SetWorkingPhysicalProtocol(string physicalProtocolId)
        {
                bool result = false;

                // The previous physical protocol's default connection is closed when it is not
                // itself the top of its chain. This runs before the new id is checked, so an
                // unknown id still closes it. When nothing is selected, both fields are null and
                // equal, so nothing is called.
                if (activeParentProtocol != workingPhysicalProtocol)
                        workingPhysicalProtocol.CloseDefaultConnection();

                if (physicalProtocolId == null || physicalProtocolId == String.Empty)
                {
                        activeParentProtocol = null;
                        workingPhysicalProtocol = null;
                        result = true;
                }
                else
                {
                        physicalProtocolId = physicalProtocolId.ToLower();
                        if (physicalProtocols.ContainsKey(physicalProtocolId))
                        {
                                result = true;
                                // Selecting a chain clears any release granted by
                                // RequestToReleaseProtocol, so LockProtocol accepts holders again.
                                protocolReleaseRequest = false;
                                ProtocolsChainModel chainModel = protocolsChains[physicalProtocolId];
                                // The chain's ids are linked against all loaded protocols before
                                // the top protocol is looked up in the same dictionary.
                                chainModel.LinkProtocols(protocols);
                                workingPhysicalProtocol = physicalProtocols[physicalProtocolId];
                                activeParentProtocol = protocols[chainModel.TopProtocol];
                        }
                }
                return result;
        }

        public string GetActiveProtocol()
        {
                if (activeParentProtocol != null)
                {
                        return activeParentProtocol.Id;
                }
                return null;
        }

        private uint executeCallCount;
        /// <summary>
        /// Sends a logical request through the top protocol of the chain. Returns null when no
        /// chain is selected or a release has been granted. Otherwise the lock counter is held
        /// during the call and released in finally even if the protocol throws, so
        /// RequestToReleaseProtocol cannot succeed meanwhile.
        /// </summary>
        public object[] ExecuteCommunicationService(string serviceId, params object[] arguments)
        {
                executeCallCount++;
                object[] result = null;
                if (activeParentProtocol != null && LockProtocol())
                {
                        try
                        {
                                result = activeParentProtocol.ExecuteCommunicationRequest(serviceId, arguments);
                        }
                        finally
                        {
                                ReleaseProtocolLock();
                        }
                }
                return result;
        }

        /// <summary>
        /// Goes straight to the physical protocol, without the protocol lock or the timeout flag;
        /// it throws when no chain is selected.
        /// </summary>
        public object[] ExecutePhysicalRequest(string serviceId, params object[] arguments)
        {
                return workingPhysicalProtocol.ExecuteCommunicationRequest(serviceId, arguments);
        }

        #region General Services
        #region Connect
        /// <summary>
        /// Connects the whole chain, or only its last sub protocol when isPhysicalRequest is true,
        /// and returns null while the timeout flag is set. lock(this) is the same monitor the lock
        /// counter methods use, so these calls are serialised with them.
        /// </summary>
        public object[] Connect(bool isPhysicalRequest, params object[] arguments)
        {
                lock (this)
                {
                        object[] results = null;
                        if (!IsInTimeout)
                        {
                                if (isPhysicalRequest)
                                {
                                        PhysicalProtocol lastSubProtocol = activeParentProtocol.GetLastSubProtocol();
                                        results = lastSubProtocol.Connect(arguments);
                                }
                                else
                                        results = activeParentProtocol.Connect(arguments);
                        }

                        return results;
                }
        }

        public object[] Connect(params object[] arguments)
        {
                lock (this)
                {
                        object[] results = null;
                        if (!IsInTimeout)
                        {
                                results = activeParentProtocol.Connect(arguments);
                        }
                        return results;
                }
        }
        #endregion

        #region Disconnect
        /// <summary>
        /// Unlike Connect, this overload returns null when no chain is selected, and it ignores the
        /// timeout flag.
        /// </summary>
        public object[] Disconnect(bool isPhysicalRequest, params object[] arguments)
        {
                lock (this)
                {
                        object[] results = null;
                        if (activeParentProtocol != null)
                        {
                                if (isPhysicalRequest)
                                {
                                        PhysicalProtocol lastSubProtocol = activeParentProtocol.GetLastSubProtocol();
                                        results = lastSubProtocol.Disconnect(arguments);
                                }
                                else
                                        results = activeParentProtocol.Disconnect(arguments);
                        }
                        return results;
                }
        }

        /// <summary>
        /// Always disconnects through the top protocol and requires a selected chain.
        /// </summary>
        public object[] Disconnect(params object[] arguments)
        {
                lock (this)
                {
                        return activeParentProtocol.Disconnect(arguments);
                }
        }
        #endregion

        #region Abort
        /// <summary>
        /// Requires a selected chain and is not held back by the timeout flag.
        /// </summary>
        public void Abort(params object[] arguments)
        {
                lock (this)
                {
                        activeParentProtocol.Abort(arguments);
                }
        }
        #endregion
        #endregion

        #region necessary state machine events
        // Brick XML configuration.
        // virtual in the mother class
        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
                #region xml labels
                // Element names and schema paths used to read the brick configuration. The schema
                // paths are resolved against the kernel data folder.
                string systemNodeStr = "BrickDefinition";
                string configFileRelativePath = @".\data\Schemas\DtmFmk\DeviceDomain\ProtocolsManager\ProtocolsManagerConfig.xsd";
                string xmlModuleDefMetadataFormatRelativePath = @".\data\Schemas\CommonFmk\ArchitectureLayer\modules.config.xsd";

                string loadProtocolFolderStr = "LoadProtocolFolder";
                string folderStr = "folder";
                #endregion

                // The provided port is created here, before validation, and forwards every call
                // back to this brick.
                protocolsManagerPort = new ProtocolsManagerPort(this);

                // Schema validation is skipped when the data folder is zipped, so the
                // configuration is then read unchecked.
                if (!kernel.FilesManager.DataFolderZipped)
                {
                        architectureElementConfiguration.Schemas.Add(null, this.kernel.GetFullAbsoluteDataPath(null, xmlModuleDefMetadataFormatRelativePath));
                        architectureElementConfiguration.Schemas.Add(null, this.kernel.GetFullAbsoluteDataPath(null, configFileRelativePath));

                        // we avoid using the ValidationType property because of obsoletion

                        // exceptions will be raised if something is missing
                        architectureElementConfiguration.Validate(_OnSchemaValidationFailed);
                }

                // Only the first BrickDefinition child and, inside it, the first
                // LoadProtocolFolder element are read; each break ends the search there.
                foreach (XmlNode node in architectureElementConfiguration.ChildNodes)
                {
                        if (node.Name == systemNodeStr) // this should be a brick element
                        {
                                XmlNode BDNode = node;

                                foreach (XmlNode xmlNode in BDNode.ChildNodes)
                                {
                                        if (xmlNode.Name == loadProtocolFolderStr)
                                        {
                                                string relativePath = xmlNode.Attributes[folderStr].Value;
                                                // The folder attribute is relative to the kernel bin
                                                // path. Each Protocol child's type attribute is
                                                // added to protocolTypes, which
                                                // GetProtocolsFromFolder uses as its filter.
                                                loadProtocolsFolder = kernel.GetFullAbsoluteBinPath(relativePath);
                                                foreach (XmlNode protocolNode in xmlNode.SelectNodes("Protocol/@type"))
                                                {
                                                        protocolTypes.Add(protocolNode.Value);
                                                }
                                                break;
                                        }
                                }
                                break;
                        }
                }
        }

        // mandatory to be implemented, called before initialising the running of the brick
        protected override void Initializing()
        {
                // The order matters: protocols must be loaded before chains refer to them by id,
                // and saved data is applied last so that it reaches the loaded protocols.
                LoadProtocols();

                // The chains are read as an XML string from the database value Protocols\\Chains.
                string protocolsChainsXml = LoadProtocolChainsFromDB();

                AddProtocolChains(protocolsChainsXml);

                ApplyLoadedData();

                initialised = true;
        }

        /// <summary>
        /// Passes each saved element to the protocol it names, then clears loadedData so the same
        /// data is not applied twice. For example, an element named protocol_Abc gives the id abc,
        /// and its inner text goes to LoadSavedData of protocols["abc"]. Elements without the
        /// prefix, or naming an unknown protocol, are skipped.
        /// </summary>
        private void ApplyLoadedData()
        {
                int prefixSize = SAVE_PREFIX.Length;

                if (loadedData != null)
                {
                        string currentProtId;

                        foreach (XmlElement xmlElement in loadedData.ChildNodes)
                        {
                                currentProtId = xmlElement.Name;
                                if (currentProtId.StartsWith(SAVE_PREFIX))
                                {
                                        currentProtId = currentProtId.Substring(prefixSize, currentProtId.Length - prefixSize).ToLower();

                                        if (protocols.ContainsKey(currentProtId))
                                        {
                                                protocols[currentProtId].LoadSavedData(xmlElement.InnerText);
                                        }
                                }
                        }
                        // garbage
                        loadedData = null;
                }
        }

        private string LoadProtocolChainsFromDB()
        {
                return kernel.ReadPS3DBValue("Protocols\\Chains");
        }

        #region XMLMetadata
        XmlElement loadedData;
        /// <summary>
        /// Keeps the first ProtocolManager child, the element name Saving writes. Before
        /// Initializing has run, the data is only stored and Initializing applies it; afterwards it
        /// is applied at once. With no such child, loadedData becomes null and nothing is applied.
        /// </summary>
        protected override void LoadingData(XmlElement dataElement)
        {
                XmlElement currentProtocolManager = null;
                foreach (XmlElement childElem in dataElement.ChildNodes)
                {
                        if (childElem.Name == "ProtocolManager")
                        {
                                currentProtocolManager = childElem;
                                break;
                        }
                }

                loadedData = currentProtocolManager;
                if (initialised)
                {
                        ApplyLoadedData();
                }
        }
        #endregion

        // mandatory to be implemented, called before unloading the running of the brick
        protected override void Releasing()
        {
        }

        // mandatory to be implemented
        // called before the destruction of this brick or before destroying the whole component
        public override void BeforeRelease()
        {
        }

        // mandatory to be implemented
        // called after all the other components have been intialised
        public override void Start()
        {
        }

        // mandatory to be implemented
        // called before the global release of components
        public override void Stop()
        {
        }

        // mandatory to be implemented
        protected override void OnLoadContext(XmlElement architectureElementConfiguration)
        {
        }

        // mandatory to be implemented
        // the event is generated just before the Release() of the port will be done
        // it is only for the remote ports (consumed port)
        // you have to test if the port id is one that you are using
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
        }

        // mandatory to be implemented
        // the event is generated after the init of the port is done
        // it is only for the remote ports (consumed port)
        // you have to test if the port id is one that you are using
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }
        #endregion

        #region ModuleManager usage

        #region XML checking
        /// <summary>
        /// Throws on every validation event, warnings included, so any schema mismatch stops
        /// Loading.
        /// </summary>
        private static void _OnSchemaValidationFailed(object sender, ValidationEventArgs e)
        {
                throw new XmlSchemaValidationException("Error occurred while parsing XML buffer : " + e.Exception);
        }
        #endregion

        #endregion

        #region protocol lock

        /// <summary>
        /// Instance cptLock on the current protocol to be sure than it won't be dynamically unloaded somewhere else
        /// </summary>
        /// <returns>False if a protocol release was requests</returns>
        public bool LockProtocol()
        {
                bool result;
                lock (this)
                {
                        // The check and the increment run under the same monitor as
                        // RequestToReleaseProtocol, so a release cannot be granted between them.
                        if (!protocolReleaseRequest)
                        {
                                protocolLockCpt++;
                        }
                        result = !protocolReleaseRequest;
                }
                return result;
        }

        /// <summary>
        /// Does a cptLock--
        /// </summary>
        public void ReleaseProtocolLock()
        {
                lock (this)
                {
                        // The counter never drops below zero, so an extra release call is ignored.
                        if (protocolLockCpt > 0)
                                protocolLockCpt--;
                }
        }

        /// <summary>
        /// May return False if a client still uses the current protocol. The protocol is so locked
        /// </summary>
        /// <returns></returns>
        public bool RequestToReleaseProtocol()
        {
                bool result;
                lock (this)
                {
                        // A release is granted only when no caller holds the protocol. Once
                        // granted, the flag stays set until SetWorkingPhysicalProtocol selects a
                        // known chain.
                        if (protocolLockCpt == 0)
                        {
                                protocolReleaseRequest = true;
                                result = true;
                        }
                        else
                        {
                                result = false;
                        }
                }
                return result;
        }
        #endregion

        #region errors management
        public string GetLastErrorCode()
        {
                return lastErrorCode;
        }

        public string GetLastError()
        {
                return lastError;
        }

        public string GetLastErrorDescription()
        {
                return lastErrorDescription;
        }
        #endregion

        #region user connection information

        /// <summary>
        /// Set the user connection information
        /// </summary>
        public void SetUserConnectionInfo(string connectionInfoBuffer)
        {
                // Reads the first node of the buffer and takes its protocolId attribute. The
                // reader is moved back to that element and passed to the matching physical
                // protocol. A missing attribute throws on ToLower, and an unregistered id throws
                // KeyNotFoundException.
                XmlReader xmlReader = Reading.CreateXmlReader(connectionInfoBuffer, true, true, true, new string[0]);
                xmlReader.Read();
                string protocolId = xmlReader.GetAttribute("protocolId");
                protocolId = protocolId.ToLower();
                xmlReader.MoveToElement();
                physicalProtocols[protocolId].SetUserConnectionInfo(xmlReader);
        }

        /// <summary>
        /// Get the user connection information from the current used protocol
        /// </summary>
        /// <returns></returns>
        public string GetUserConnectionInfoAsString()
        {
                // Collects the information of every registered physical protocol, not only the
                // working one, under a UserConnectionInfo root. Each protocol gets one Protocol
                // element with its Id, and its XML is written raw, without escaping or checking.
                StringBuilder strBuilder = new StringBuilder();
                XmlWriter xmlWriter = Writing.CreateXmlWriter(true, true, strBuilder);
                Writing.StartBuffer(xmlWriter, "UserConnectionInfo", null, new KeyValuePair<string, string>[0]);

                string xmlInfo = null;
                foreach (var physicalProtocol in physicalProtocols.Values)
                {
                        xmlInfo = physicalProtocol.GetUserConnectionInfoAsXml();

                        xmlWriter.WriteStartElement("Protocol");
                        xmlWriter.WriteAttributeString("id", physicalProtocol.Id);
                        xmlWriter.WriteRaw(xmlInfo);
                        xmlWriter.WriteEndElement();
                }
                Writing.CloseBuffer(xmlWriter);
                return strBuilder.ToString();
        }

        /// <summary>
        /// Get the user connection information from the current used protocol as a tab (obj[] structure)
        /// </summary>
        /// <returns></returns>
        public object[] GetUserConnectionInfoAsObjects()
        {
                // Only the working physical protocol is asked; this throws when no chain is
                // selected.
                return workingPhysicalProtocol.GetUserConnectionInfoAsObjects();
        }
        #endregion

        /// <summary>
        /// Writes one ProtocolManager element with a child per loaded protocol, named SAVE_PREFIX
        /// plus the Id in its original case. ApplyLoadedData lower-cases the name again, so the
        /// round trip matches the dictionary keys. The saved text is stored as InnerText and is
        /// therefore escaped; an Id that is not a valid XML name makes CreateElement throw.
        /// </summary>
        protected override void Saving(XmlElement savedDataElement)
        {
                string xmlSavedData;
                XmlDocument doc = savedDataElement.OwnerDocument;
                var protocolManagerNode = doc.CreateElement("ProtocolManager");
                savedDataElement.AppendChild(protocolManagerNode);
                XmlElement protocolDataNode;

                // no modification to be made because it own's a ptr on the document node 
                foreach (Protocol protocol in protocols.Values)
                {
                        xmlSavedData = protocol.GetDataToSave();

                        protocolDataNode = doc.CreateElement(SAVE_PREFIX + protocol.Id);
                        protocolDataNode.InnerText = xmlSavedData;

                        protocolManagerNode.AppendChild(protocolDataNode);
                }
        }
    }
#endregion
}

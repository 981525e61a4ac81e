using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using CommonTools.IO;
using IDTMUIMessaging;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using ZallanexElectric.Cet.FrameDtm;
using TechnologicalKernel.Communication;
using TechnologicalKernel.Functions;
using TechnologicalKernel.Information;
using Tools.Collection;
using Tools.Xml;
using System.Diagnostics;
using ArchitectureLayer.Messages;

namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    /// This class contains functions of the DTM Interface that are applyable for all class that inherit of it.
    /// 
    /// The class <see cref="DtmWrapper"/> supports all Types, Events and Enumerated Types defined by the DTM Interface.
    /// The capability of any FDT Container to load a technology-specific DTM in an FDT 1.2.0 frame-compliant environment is defined by the DTM Interface "Operating Modes" (see Profibus DPV1). 
    /// "Operating modes" defines sets of allowed functions that can be applied in each state.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("29594E14-E4B7-4988-8FA3-11EB42C5101A")]
    public abstract class DtmWrapper : IDtm, IDtm2, IDtmActiveXInformation, IDtmInformation, IDtmInformation2, IHMIEntryPoint, ITechnoLayer, UCOMIPersistPropertyBag, UCOMIPersist, ICetDtmCore, ICetPropertyServer, ICetEventable, IDtmChannel, IFdtEvents, IDtmOnlineParameter, IDtmParameter, IDtmDiagnosis, IDtmOnlineDiagnosis, IDtmImportExport, IDtmDocumentation, IDtmApplication, IDtmSingleDeviceDataAccess, IDtmSingleInstanceDataAccess, IComparableDtm, IFdtCommunicationEvents, IDtmUiMessaging, INoComUIMessaging, ICetControlDtmCore
    {
        #region Constant/readonly fields
        //===================================================

        private Dictionary<DataSetState, string> dataSetStateToString = new Dictionary<DataSetState, string>()
        {
            {DataSetState.Default, "default"},
            {DataSetState.ValidModified, "validModified"},
            {DataSetState.InvalidModified, "invalidModified"},
            {DataSetState.AllDataLoaded, "allDataLoaded"}
        };

        private Dictionary<StorageState, string> storageStateToString = new Dictionary<StorageState, string>()
        {
            {StorageState.Transient, "transient"},
            {StorageState.Persistent, "persistent"}
        };

        private readonly Dictionary<string, IDtmUICallbackMessaging> uiCallbackMessengerList =
            new Dictionary<string, IDtmUICallbackMessaging>();

        private readonly Dictionary<string, INoComUICallBackMessaging> uiCallbackNoComMessengerList =
            new Dictionary<string, INoComUICallBackMessaging>();

        //===================================================
        #endregion

        #region Fields
        //===================================================

        private const string _CONFIG_FILE_PATH = @"./TechnoLayer.config.xml";

        private const string DEFAULT_IMPORT_EXPORT_FORMAT = "DefaultFormat";

        private const string USER_LEVEL_OBSERVER = "observer";

        /// <summary>
        /// Data to save returned by UCOMIPersist Save function.
        /// </summary>
        private const string _SAVED_DATA_NAME = "DtmConfiguration";

        private const string IMPORT_EXPORT_FORMAT = "ImportExportFormat";

        private bool isLoaded = false;

        /// <summary>
        /// Matrix used to know if this state of DTM allow access to this function.
        /// </summary>
        private DtmState[,] allowedDtmFunctions;

        private DataSetState[,] dataSetStateAutomaton;

        /// <summary>
        /// doubleDictionnary used to know if a event can be fired in this state.
        /// </summary>
        private DoubleDictionnary<DtmState, string, DtmState> allowedEvents;

        /// <summary>
        /// doubleDictionnary used to know if a external service can be invoked in this state.
        /// </summary>
        private DoubleDictionnary<DtmState, string, DtmState> allowedExtServices;

        /// <summary>
        /// Current state of the state Automaton.
        /// </summary>
        private DtmState currentState;

        private DataSetState currentDataSetState;

        private StorageState currentStorageState;

        /// <summary>
        /// List of all managers.
        /// </summary>
        private IList<FdtDtmInterfaceManager> managers;

        /// <summary>
        /// The manager used to throw events and manage coreservices.
        /// </summary>
        private CoreManager coreManager;

        /// <summary>
        /// The manager that handle all services associated with the functions of the DTM Interface.
        /// </summary>
        private FunctionsManager functionManager;

        /// <summary>
        /// The manager used to handle channels and communication.
        /// </summary>
        private CommunicationManager communicationManager;

        /// <summary>
        /// The manager used for global informations.
        /// </summary>
        private InformationManager informationManager;

        private IAKUIMessaging uiMessenger;

        private string dataToLoad;

        /// <summary>
        /// The AKLayer in wich we get all data and facilites.
        /// </summary>
        private IArchiLayer archiLayer;

        /// <summary>
        /// The objet used to access information service provided by the AKLayerObjet.
        /// </summary>
        private IInformationsProvider informationsProvider;

        /// <summary>
        /// The provider that allow to access service provided by the AkLayer behind the DTM.
        /// </summary>
        private IInternalServicesProvider servicesProvider;

        /// <summary>
        /// A dictionnary that contain externalServices availlable in the dtm.
        /// </summary>
        private Dictionary<string, FdtDtmInterfaceManager> extServiceExecutors;

        /// <summary>
        /// A dictionnary that contain TechnologicalEvent availlable in the dtm.
        /// </summary>
        private Dictionary<string, FdtDtmInterfaceManager> eventExecutors;

        /// <summary>
        /// The path to the tchno layer object.
        /// </summary>
        private string archiLayerPath;

        /// <summary>
        /// The supportedFdtDtmVersion.
        /// </summary>
        private string supportedFdtDtmVersion;

        /// <summary>
        /// The softwareVersionComment.
        /// </summary>
        private string softwareVersion;

        /// <summary>
        /// The managers that send messages to the akLayer.
        /// </summary>
        private IMessageExecutor akMessager;

        /// <summary>
        /// The files manager.
        /// </summary>
        protected FilesManager filesManager;

        /// <summary>
        /// The dtmEvents object to throw events.
        /// </summary>
        private IDtmEvents dtmEvents;

        /// <summary>
        /// The fdtContainer.
        /// </summary>
        private IFdtContainer fdtContainer;

        /// <summary>
        /// The dtmEvents object to throw more events.
        /// </summary>
        private IDtmEvents2 dtmEvents2;

        /// <summary>
        /// The systemTag.
        /// </summary>
        private string systemTag;

        private DtmFunctions currentDtmFunctionForSaving;

        /// <summary>
        /// True if DTM is uploading data.
        /// </summary>
        public bool uploading = false;

        public bool saveRequestNeeded = false;

        private bool isInPrepareToReleaseCommunication;

        private readonly object releaseDTMInProgressLocker = new object();

        private string userLevel;

        private bool dataSetLockedByFdt = false;

        private string lastGetParametersChangedSent = string.Empty;

        private bool pendingOnParameterChanged = false;

        private DateTime startingDTMTime;

        private volatile bool freezeOnParameterChangedEvent = false;

        public bool translating = false;

        private List<string> supportedBusCategories = new List<string>();

        private string previousFdtDtmTopology = null;

        private bool activeProtocolIdSet = false;

        private object prepareToReleaseCommunication = new object();

        private bool load;

        //===================================================
        #endregion

        #region Properties
        //===================================================

        public DateTime StartingDTMTime
        {
            get { return this.startingDTMTime; }
        }

        public bool DataSetLockedByFdt
        {
            get { return this.dataSetLockedByFdt; }
        }

        //===================================================
        #endregion

        #region Constructors/Destructors
        //===================================================

        /// <summary>
        /// Initializes a new instance of the class <see cref="DtmWrapper"/>.
        /// </summary>
        protected DtmWrapper()
        {
            this.pendingOnParameterChanged = false;
            this.startingDTMTime = DateTime.Now;

            this.currentState = DtmState.Up;
            this.currentDataSetState = DataSetState.Default;
            this.CurrentStorageState = StorageState.Transient;
            this.isLoaded = false;

            this.InitAllowedEvents();
            this.InitAllowedExtServices();
            this.InitAllowedFunctions();
            this.InitAllowedFunctionsToChangeDataSetState();
        }

        //===================================================
        #endregion

        #region Abstract methods
        //===================================================

        /// <summary>
        /// Gets the GUID of the ActiveX control of the DTM.
        /// </summary>
        public abstract string GetActiveXGuid();

        /// <summary>
        /// Gets the programmatic identifier of the ActiveX control of the DTM.
        /// </summary>
        public abstract string GetActiveXProgId();

        /// <summary>
        /// Gets the application id used by the files manager.
        /// </summary>
        protected abstract string GetAppId();

        /// <summary>
        /// Gets the archive list used by the files manager.
        /// </summary>
        protected abstract object[] GetArchiveList();

        //===================================================
        #endregion

        #region Functions/methods
        //===================================================

        private object listLockObj = new object();

        /// <summary>
        /// Initializes the allowed functions.
        /// </summary>
        private void InitAllowedFunctions()
        {
            int stateCount = Enum.GetValues(typeof(DtmState)).Length;
            int functionCount = Enum.GetValues(typeof(DtmFunctions)).Length;
            this.allowedDtmFunctions = new DtmState[stateCount, functionCount];

            //a function is not allowed in a state while its cell is Null
            for (int state = 0; state < this.allowedDtmFunctions.GetLength(0); state++)
            {
                for (int function = 0; function < this.allowedDtmFunctions.GetLength(1); function++)
                {
                    this.allowedDtmFunctions[state, function] = DtmState.Null;
                }
            }

            //We use the dtm state machine (see FDT DTM Interface - 1.2.0 Page 34/66)
            this.allowedDtmFunctions[11, 1] = DtmState.NewCreated;
            this.allowedDtmFunctions[11, 2] = DtmState.ExistingCreated;

            this.allowedDtmFunctions[4, 4] = DtmState.NewEnabled;
            this.allowedDtmFunctions[4, 5] = DtmState.NewEnabled;

            //new enabled
            this.allowedDtmFunctions[8, 6] = DtmState.Running;
            this.allowedDtmFunctions[8, 9] = DtmState.Zombie;
            this.allowedDtmFunctions[8, 15] = DtmState.NewEnabled;
            this.allowedDtmFunctions[8, 16] = DtmState.NewEnabled;
            this.allowedDtmFunctions[8, 17] = DtmState.NewEnabled;
            this.allowedDtmFunctions[8, 23] = DtmState.NewEnabled;
            this.allowedDtmFunctions[8, 35] = DtmState.NewEnabled;

            this.allowedDtmFunctions[5, 4] = DtmState.Running;
            this.allowedDtmFunctions[5, 5] = DtmState.Running;

            //running
            this.allowedDtmFunctions[10, 7] = DtmState.Configured;
            this.allowedDtmFunctions[10, 12] = DtmState.Running;
            this.allowedDtmFunctions[10, 15] = DtmState.Running;
            this.allowedDtmFunctions[10, 10] = DtmState.Running;
            this.allowedDtmFunctions[10, 11] = DtmState.Running;
            this.allowedDtmFunctions[10, 16] = DtmState.Running;
            this.allowedDtmFunctions[10, 17] = DtmState.Running;
            this.allowedDtmFunctions[10, 23] = DtmState.Running;
            this.allowedDtmFunctions[10, 35] = DtmState.Running;
            this.allowedDtmFunctions[10, 37] = DtmState.Running;

            //configured
            this.allowedDtmFunctions[2, 7] = DtmState.Configured;
            this.allowedDtmFunctions[2, 3] = DtmState.Configured;
            this.allowedDtmFunctions[2, 8] = DtmState.Destroyed;
            this.allowedDtmFunctions[2, 9] = DtmState.Zombie;
            this.allowedDtmFunctions[2, 13] = DtmState.Configured;
            this.allowedDtmFunctions[2, 14] = DtmState.Configured;
            this.allowedDtmFunctions[2, 12] = DtmState.Configured;
            this.allowedDtmFunctions[2, 15] = DtmState.Configured;
            this.allowedDtmFunctions[2, 10] = DtmState.Configured;
            this.allowedDtmFunctions[2, 11] = DtmState.Configured;
            this.allowedDtmFunctions[2, 16] = DtmState.Configured;
            this.allowedDtmFunctions[2, 17] = DtmState.Configured;
            this.allowedDtmFunctions[2, 18] = DtmState.Configured;
            this.allowedDtmFunctions[2, 19] = DtmState.Configured;
            this.allowedDtmFunctions[2, 21] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[2, 23] = DtmState.Configured;
            this.allowedDtmFunctions[2, 24] = DtmState.Configured;
            this.allowedDtmFunctions[2, 35] = DtmState.Configured;
            this.allowedDtmFunctions[2, 37] = DtmState.Configured;
            this.allowedDtmFunctions[2, 34] = DtmState.Configured;

            //going offline
            this.allowedDtmFunctions[7, 3] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 13] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 14] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 12] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 15] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 10] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 11] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 16] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 17] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 18] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 19] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 20] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 23] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 24] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 29] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[7, 30] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[7, 36] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[7, 37] = DtmState.GoingOffline;
            this.allowedDtmFunctions[7, 34] = DtmState.GoingOffline;

            //online
            this.allowedDtmFunctions[9, 3] = DtmState.Online;
            this.allowedDtmFunctions[9, 13] = DtmState.Online;
            this.allowedDtmFunctions[9, 14] = DtmState.Online;
            this.allowedDtmFunctions[9, 12] = DtmState.Online;
            this.allowedDtmFunctions[9, 15] = DtmState.Online;
            this.allowedDtmFunctions[9, 10] = DtmState.Online;
            this.allowedDtmFunctions[9, 11] = DtmState.Online;
            this.allowedDtmFunctions[9, 16] = DtmState.Online;
            this.allowedDtmFunctions[9, 17] = DtmState.Online;
            this.allowedDtmFunctions[9, 18] = DtmState.Online;
            this.allowedDtmFunctions[9, 19] = DtmState.Online;
            this.allowedDtmFunctions[9, 20] = DtmState.Online;
            this.allowedDtmFunctions[9, 23] = DtmState.Online;
            this.allowedDtmFunctions[9, 24] = DtmState.Online;
            this.allowedDtmFunctions[9, 31] = DtmState.Online;
            this.allowedDtmFunctions[9, 32] = DtmState.Online;
            this.allowedDtmFunctions[9, 33] = DtmState.Online;
            this.allowedDtmFunctions[9, 28] = DtmState.GoingOffline;
            this.allowedDtmFunctions[9, 36] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[9, 37] = DtmState.Online;
            this.allowedDtmFunctions[9, 34] = DtmState.Online;

            //going online
            this.allowedDtmFunctions[6, 3] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 13] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 14] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 12] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 15] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 10] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 11] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 16] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 17] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 18] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 19] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 20] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 23] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 24] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 33] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 31] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 32] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 26] = DtmState.Online;
            this.allowedDtmFunctions[6, 27] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[6, 36] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[6, 37] = DtmState.GoingOnline;
            this.allowedDtmFunctions[6, 34] = DtmState.GoingOnline;

            this.allowedDtmFunctions[3, 9] = DtmState.Zombie;

            //communication set
            this.allowedDtmFunctions[1, 3] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 13] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 14] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 12] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 15] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 10] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 11] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 16] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 17] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 18] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 19] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 22] = DtmState.Configured;
            this.allowedDtmFunctions[1, 20] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 23] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 24] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 33] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 31] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 32] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 35] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 25] = DtmState.GoingOnline;
            this.allowedDtmFunctions[1, 36] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 37] = DtmState.CommunicationSet;
            this.allowedDtmFunctions[1, 34] = DtmState.CommunicationSet;

            this.allowedDtmFunctions[12, 1] = DtmState.NewCreated;
            this.allowedDtmFunctions[12, 2] = DtmState.ExistingCreated;
        }

        /// <summary>
        /// Initializes the allowed events.
        /// </summary>
        private void InitAllowedEvents()
        {
            //Matrice to control events :
            this.allowedEvents = new DoubleDictionnary<DtmState, string, DtmState>();
            // Every entry maps a state to itself, so events are only gated here and never move the
            // DTM state. A missing pair means the event is refused in that state.
            this.allowedEvents[DtmState.Running, "FunctionFinished"] = DtmState.Running;
            this.allowedEvents[DtmState.Configured, "FunctionFinished"] = DtmState.Configured;
            this.allowedEvents[DtmState.GoingOffline, "FunctionFinished"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.Online, "FunctionFinished"] = DtmState.Online;
            this.allowedEvents[DtmState.GoingOnline, "FunctionFinished"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.CommunicationSet, "FunctionFinished"] = DtmState.CommunicationSet;

            this.allowedEvents[DtmState.Running, "FunctionsListChanged"] = DtmState.Running;
            this.allowedEvents[DtmState.Configured, "FunctionsListChanged"] = DtmState.Configured;
            this.allowedEvents[DtmState.GoingOffline, "FunctionsListChanged"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.Online, "FunctionsListChanged"] = DtmState.Online;
            this.allowedEvents[DtmState.GoingOnline, "FunctionsListChanged"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.CommunicationSet, "FunctionsListChanged"] = DtmState.CommunicationSet;

            this.allowedEvents[DtmState.GoingOffline, "OnReadyToReleaseProtocol"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.Online, "OnReadyToReleaseProtocol"] = DtmState.Online;
            this.allowedEvents[DtmState.GoingOnline, "OnReadyToReleaseProtocol"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.CommunicationSet, "OnReadyToReleaseProtocol"] = DtmState.CommunicationSet;

            this.allowedEvents[DtmState.CommunicationSet, "KI_ErrorOccured"] = DtmState.CommunicationSet;
            this.allowedEvents[DtmState.Configured, "KI_ErrorOccured"] = DtmState.Configured;
            this.allowedEvents[DtmState.Destroyed, "KI_ErrorOccured"] = DtmState.Destroyed;
            this.allowedEvents[DtmState.ExistingCreated, "KI_ErrorOccured"] = DtmState.ExistingCreated;
            this.allowedEvents[DtmState.GoingOffline, "KI_ErrorOccured"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.GoingOnline, "KI_ErrorOccured"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.NewCreated, "KI_ErrorOccured"] = DtmState.NewCreated;
            this.allowedEvents[DtmState.NewEnabled, "KI_ErrorOccured"] = DtmState.NewEnabled;
            this.allowedEvents[DtmState.Null, "KI_ErrorOccured"] = DtmState.Null;
            this.allowedEvents[DtmState.Online, "KI_ErrorOccured"] = DtmState.Online;
            this.allowedEvents[DtmState.Running, "KI_ErrorOccured"] = DtmState.Running;
            this.allowedEvents[DtmState.Up, "KI_ErrorOccured"] = DtmState.Up;
            this.allowedEvents[DtmState.Zombie, "KI_ErrorOccured"] = DtmState.Zombie;

            this.allowedEvents[DtmState.CommunicationSet, "OnUploadFinished"] = DtmState.CommunicationSet;
            this.allowedEvents[DtmState.Configured, "OnUploadFinished"] = DtmState.Configured;
            this.allowedEvents[DtmState.Destroyed, "OnUploadFinished"] = DtmState.Destroyed;
            this.allowedEvents[DtmState.ExistingCreated, "OnUploadFinished"] = DtmState.ExistingCreated;
            this.allowedEvents[DtmState.GoingOffline, "OnUploadFinished"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.GoingOnline, "OnUploadFinished"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.NewCreated, "OnUploadFinished"] = DtmState.NewCreated;
            this.allowedEvents[DtmState.NewEnabled, "OnUploadFinished"] = DtmState.NewEnabled;
            this.allowedEvents[DtmState.Null, "OnUploadFinished"] = DtmState.Null;
            this.allowedEvents[DtmState.Online, "OnUploadFinished"] = DtmState.Online;
            this.allowedEvents[DtmState.Running, "OnUploadFinished"] = DtmState.Running;
            this.allowedEvents[DtmState.Up, "OnUploadFinished"] = DtmState.Up;
            this.allowedEvents[DtmState.Zombie, "OnUploadFinished"] = DtmState.Zombie;

            this.allowedEvents[DtmState.CommunicationSet, "OnDownloadFinished"] = DtmState.CommunicationSet;
            this.allowedEvents[DtmState.Configured, "OnDownloadFinished"] = DtmState.Configured;
            this.allowedEvents[DtmState.Destroyed, "OnDownloadFinished"] = DtmState.Destroyed;
            this.allowedEvents[DtmState.ExistingCreated, "OnDownloadFinished"] = DtmState.ExistingCreated;
            this.allowedEvents[DtmState.GoingOffline, "OnDownloadFinished"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.GoingOnline, "OnDownloadFinished"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.NewCreated, "OnDownloadFinished"] = DtmState.NewCreated;
            this.allowedEvents[DtmState.NewEnabled, "OnDownloadFinished"] = DtmState.NewEnabled;
            this.allowedEvents[DtmState.Null, "OnDownloadFinished"] = DtmState.Null;
            this.allowedEvents[DtmState.Online, "OnDownloadFinished"] = DtmState.Online;
            this.allowedEvents[DtmState.Running, "OnDownloadFinished"] = DtmState.Running;
            this.allowedEvents[DtmState.Up, "OnDownloadFinished"] = DtmState.Up;
            this.allowedEvents[DtmState.Zombie, "OnDownloadFinished"] = DtmState.Zombie;

            this.allowedEvents[DtmState.Configured, "OnProgress"] = DtmState.Configured;
            this.allowedEvents[DtmState.GoingOffline, "OnProgress"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.Online, "OnProgress"] = DtmState.Online;
            this.allowedEvents[DtmState.GoingOnline, "OnProgress"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.CommunicationSet, "OnProgress"] = DtmState.CommunicationSet;

            this.allowedEvents[DtmState.Running, "SaveRequest"] = DtmState.Running;
            this.allowedEvents[DtmState.Configured, "SaveRequest"] = DtmState.Configured;
            this.allowedEvents[DtmState.GoingOffline, "SaveRequest"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.Online, "SaveRequest"] = DtmState.Online;
            this.allowedEvents[DtmState.GoingOnline, "SaveRequest"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.CommunicationSet, "SaveRequest"] = DtmState.CommunicationSet;

            this.allowedEvents[DtmState.Running, "OnParameterChanged"] = DtmState.Running;
            this.allowedEvents[DtmState.Configured, "OnParameterChanged"] = DtmState.Configured;
            this.allowedEvents[DtmState.GoingOffline, "OnParameterChanged"] = DtmState.GoingOffline;
            this.allowedEvents[DtmState.Online, "OnParameterChanged"] = DtmState.Online;
            this.allowedEvents[DtmState.GoingOnline, "OnParameterChanged"] = DtmState.GoingOnline;
            this.allowedEvents[DtmState.CommunicationSet, "OnParameterChanged"] = DtmState.CommunicationSet;
        }

        /// <summary>
        /// Initializes the allowed ext services.
        /// </summary>
        private void InitAllowedExtServices()
        {
            // As with events, entries only gate services per state and map back to the same state.
            // ComRequest is absent in the offline states, so communication requests are refused
            // until communication is set.
            this.allowedExtServices = new DoubleDictionnary<DtmState, string, DtmState>();

            //screen
            this.allowedExtServices[DtmState.Running, "OpenScreenInModalWindow"] = DtmState.Running;
            this.allowedExtServices[DtmState.Configured, "OpenScreenInModalWindow"] = DtmState.Configured;
            this.allowedExtServices[DtmState.GoingOffline, "OpenScreenInModalWindow"] = DtmState.GoingOffline;
            this.allowedExtServices[DtmState.Online, "OpenScreenInModalWindow"] = DtmState.Online;
            this.allowedExtServices[DtmState.GoingOnline, "OpenScreenInModalWindow"] = DtmState.GoingOnline;
            this.allowedExtServices[DtmState.CommunicationSet, "OpenScreenInModalWindow"] = DtmState.CommunicationSet;

            this.allowedExtServices[DtmState.Running, "OpenScreenInEmbbeddedWindow"] = DtmState.Running;
            this.allowedExtServices[DtmState.Configured, "OpenScreenInEmbbeddedWindow"] = DtmState.Configured;
            this.allowedExtServices[DtmState.GoingOffline, "OpenScreenInEmbbeddedWindow"] = DtmState.GoingOffline;
            this.allowedExtServices[DtmState.Online, "OpenScreenInEmbbeddedWindow"] = DtmState.Online;
            this.allowedExtServices[DtmState.GoingOnline, "OpenScreenInEmbbeddedWindow"] = DtmState.GoingOnline;
            this.allowedExtServices[DtmState.CommunicationSet, "OpenScreenInEmbbeddedWindow"] = DtmState.CommunicationSet;

            this.allowedExtServices[DtmState.Running, "OpenScreenMessageInModalWindow"] = DtmState.Running;
            this.allowedExtServices[DtmState.Configured, "OpenScreenMessageInModalWindow"] = DtmState.Configured;
            this.allowedExtServices[DtmState.GoingOffline, "OpenScreenMessageInModalWindow"] = DtmState.GoingOffline;
            this.allowedExtServices[DtmState.Online, "OpenScreenMessageInModalWindow"] = DtmState.Online;
            this.allowedExtServices[DtmState.GoingOnline, "OpenScreenMessageInModalWindow"] = DtmState.GoingOnline;
            this.allowedExtServices[DtmState.CommunicationSet, "OpenScreenMessageInModalWindow"] = DtmState.CommunicationSet;

            //communication
            this.allowedExtServices[DtmState.GoingOffline, "ComRequest"] = DtmState.GoingOffline;
            this.allowedExtServices[DtmState.Online, "ComRequest"] = DtmState.Online;
            this.allowedExtServices[DtmState.GoingOnline, "ComRequest"] = DtmState.GoingOnline;
            this.allowedExtServices[DtmState.CommunicationSet, "ComRequest"] = DtmState.CommunicationSet;
        }

        /// <summary>
        /// Initializes the executors of the external services and of the events.
        /// </summary>
        private void InitEventsServiceExecutor()
        {
            // Keys must match the names used in allowedExtServices and allowedEvents. A name
            // allowed there but missing here makes OnEvent or ExecuteExternalService report it as
            // unsupported. OnTopologyChanged is registered here but has no entry in allowedEvents,
            // so CanThrowEvent always refuses it.
            this.extServiceExecutors = new Dictionary<string, FdtDtmInterfaceManager>();
            this.eventExecutors = new Dictionary<string, FdtDtmInterfaceManager>();

            this.extServiceExecutors.Add("OpenScreenInEmbbeddedWindow", this.functionManager);
            this.extServiceExecutors.Add("OpenScreenInModalWindow", this.functionManager);
            this.extServiceExecutors.Add("OpenScreenMessageInModalWindow", this.functionManager);
            this.extServiceExecutors.Add("ComRequest", this.communicationManager);

            this.eventExecutors.Add("KI_ErrorOccured", this.coreManager);
            this.eventExecutors.Add("FunctionFinished", this.functionManager);
            this.eventExecutors.Add("FunctionsListChanged", this.functionManager);
            this.eventExecutors.Add("OnUploadFinished", this.communicationManager);
            this.eventExecutors.Add("OnDownloadFinished", this.communicationManager);
            this.eventExecutors.Add("OnReadyToReleaseProtocol", this.communicationManager);
            this.eventExecutors.Add("OnTopologyChanged", this.communicationManager);
            this.eventExecutors.Add("OnProgress", this.coreManager);
            this.eventExecutors.Add("SaveRequest", this.coreManager);
            this.eventExecutors.Add("OnParameterChanged", this.coreManager);
        }

        /// <summary>
        /// Initializes the functions allowed to change the data set state.
        /// </summary>
        private void InitAllowedFunctionsToChangeDataSetState()
        {
            int stateCount = Enum.GetValues(typeof(DataSetState)).Length;
            int functionCount = Enum.GetValues(typeof(DtmFunctions)).Length;
            this.dataSetStateAutomaton = new DataSetState[stateCount, functionCount];

            for (int state = 0; state < this.dataSetStateAutomaton.GetLength(0); state++)
            {
                for (int function = 0; function < this.dataSetStateAutomaton.GetLength(1); function++)
                {
                    this.dataSetStateAutomaton[state, function] = DataSetState.Null;
                }
            }

            // Rows are DataSetState ordinals and columns are DtmFunctions ordinals. Null leaves
            // the data set state unchanged, so only the listed function/state pairs move it.
            this.dataSetStateAutomaton[1, 8] = DataSetState.Zombie;
            this.dataSetStateAutomaton[1, 31] = DataSetState.AllDataLoaded;
            this.dataSetStateAutomaton[1, 34] = DataSetState.ValidModified;
            this.dataSetStateAutomaton[1, 2] = DataSetState.AllDataLoaded;

            this.dataSetStateAutomaton[2, 8] = DataSetState.Zombie;
            this.dataSetStateAutomaton[2, 32] = DataSetState.AllDataLoaded;
            this.dataSetStateAutomaton[2, 31] = DataSetState.AllDataLoaded;
            this.dataSetStateAutomaton[2, 34] = DataSetState.ValidModified;

            this.dataSetStateAutomaton[4, 8] = DataSetState.Zombie;
            this.dataSetStateAutomaton[4, 34] = DataSetState.ValidModified;

            this.dataSetStateAutomaton[3, 8] = DataSetState.Zombie;
            this.dataSetStateAutomaton[3, 32] = DataSetState.AllDataLoaded;
            this.dataSetStateAutomaton[3, 34] = DataSetState.ValidModified;
        }

        /// <summary>
        /// Registers the method to call for the com.
        /// </summary>
        /// <param name="type">The type.</param>
        [ComRegisterFunction]
        public static void _RegisterComObject(Type type)
        {
            string keyName;
            Microsoft.Win32.RegistryKey mKey;
            Microsoft.Win32.RegistryKey mKey1;

            keyName = @"\CLSID\{" + type.GUID.ToString() + "}" + @"\Implemented Categories";

            try
            {
                mKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
                if (mKey != null)
                {
                    mKey.CreateSubKey("{036D1491-387B-11D4-86E1-00E0987270B9}"); // IPersistPropertyBag
                    mKey.CreateSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}"); // IDtm   
                    mKey.Close();
                }

                // Register as FDT-DTM in the component categories
                mKey1 = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"\Component Categories", true);
                if (mKey1 != null)
                {
                    mKey1.CreateSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}"); // IDtm
                    mKey1.CreateSubKey("{036D1491-387B-11D4-86E1-00E0987270B9}"); // IPersistPropertyBag
                    mKey1.Close();
                }
            }
            catch (Exception)
            {
                CoreManager._ThrowError(3, "Cannot register the Dtm !");
            }
        }

        /// <summary>
        /// Unregisters the method to call for the com.
        /// </summary>
        /// <param name="type">The type.</param>
        [ComUnregisterFunction]
        public static void _UnregisterComObject(Type type)
        {
            string keyName;
            Microsoft.Win32.RegistryKey mKey;

            keyName = @"\CLSID\{" + type.GUID.ToString() + "}" +
                      @"\Implemented Categories";

            try
            {
                mKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true);
                if (mKey != null)
                {
                    mKey.DeleteSubKey("{036D1491-387B-11D4-86E1-00E0987270B9}"); // IPersistPropertyBag
                    mKey.DeleteSubKey("{036D1490-387B-11D4-86E1-00E0987270B9}"); // IDtm
                }
            }
            catch (Exception)
            {
                CoreManager._ThrowError(3, "Cannot unregister the Dtm !");
            }
        }

        /// <summary>
        /// Loads the config file.
        /// </summary>
        private void LoadConfigFile()
        {
            string commonRootPath = Path.Combine(this.filesManager.DataFolderAbsolutePath,
                                                 @"./data/Schemas/DtmFmk/TechnoKernel/TechnoKernel/ConfigFile.xsd");
            //we open the config file
            string configFile = Path.Combine(this.filesManager.BinFolderAbsolutePath, _CONFIG_FILE_PATH);
            if (!File.Exists(configFile))
            {
                throw new FileNotFoundException(
                    "Unable to get the config file from the following location: '" + configFile);
            }

            XmlReader reader;
            XmlReaderSettings readerSettings = new XmlReaderSettings();

            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;

            reader = XmlReader.Create(configFile, readerSettings);

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.Name)
                    {
                        case "AKLayerToLoad":
                            archiLayerPath = reader.GetAttribute("path");
                            archiLayerPath = Path.Combine(
                                filesManager.BinFolderAbsolutePath, archiLayerPath)
                                .ToString();
                            break;
                        case "FdtDtmSupportedVersion":
                            supportedFdtDtmVersion = reader.GetAttribute("version");
                            break;
                        case "VersionInformation":
                            softwareVersion = reader.ReadOuterXml();
                            break;
                    }
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Gets the supported FDT-DTM version as "major.minor.release".
        /// </summary>
        /// <returns>a string.</returns>
        private string GetSupportedFdtDtmVersion()
        {
            return this.supportedFdtDtmVersion;
        }

        /// <summary>
        /// Loads a AKLayer as a module with reflection.
        /// </summary>
        /// <returns>A AKinterface.</returns>
        private IArchiLayer LoadAKByReflection()
        {
            return (IArchiLayer)TechnologicalKernel.Shared.CommonTools.InstanciateByReflection(this.archiLayerPath, typeof(IArchiLayer));
        }

        /// <summary>
        /// Errors the in XSD.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Xml.Schema.ValidationEventArgs"/> instance containing the event data.</param>
        private void ErrorInXsd(object sender, ValidationEventArgs e)
        {
            throw new XmlSchemaException(e.Exception.ToString());
        }

        /// <summary>
        /// Checks if we can realize the transition in the automate, that mean this function is allowed.
        /// </summary>
        /// <param name="function">The function.</param>
        /// <returns>True if we can launch this function</returns>
        private bool CanLaunchFunction(Enum function)
        {
            // Any non-Null cell allows the call, even when it leads back to the current state. For
            // example, row 10 (Running) column 16 maps to Running, which permits the call without
            // any transition.
            return (this.allowedDtmFunctions[(int)this.currentState, function.GetHashCode()] != DtmState.Null);
        }

        /// <summary>
        /// Changes the new state from dtm function using the transitionFunction given.
        /// </summary>
        /// <param name="transitionFunction">The transition function.</param>
        /// <returns>A bool indicating if the state has changed</returns>
        public bool ApplyNewStateFromDtmFunction(Enum transitionFunction)
        {
            bool changed = false;
            // The function's enum value is used as the column index. Passing an enum other than
            // DtmFunctions uses its ordinal, and a value past the column count throws
            // IndexOutOfRangeException.
            DtmState nextState = this.allowedDtmFunctions[(int)this.currentState, transitionFunction.GetHashCode()];

            // A Null cell leaves the state unchanged. This is why
            // callers can apply a transition unconditionally after a refused call without
            // corrupting the state.
            if (nextState != this.currentState && nextState != DtmState.Null)
            {
                changed = true;
                this.currentState = nextState;
            }
            return changed;
        }

        /// <summary>
        /// Applies the new DataSetState from function given.
        /// </summary>
        /// <param name="transitionFunction">The transition function.</param>
        /// <returns>A bool true if the state has changed</returns>
        public bool ApplyNewDataSetStateFromFunction(Enum transitionFunction)
        {
            bool changed = false;
            DataSetState nextState =
                this.dataSetStateAutomaton[(int)this.currentDataSetState, transitionFunction.GetHashCode()];

            // This uses the same convention as the DTM automaton: a zero (Null) target means no
            // change, and the method returns false.
            if (nextState != this.currentDataSetState && nextState != DataSetState.Null)
            {
                changed = true;
                this.currentDataSetState = nextState;
            }
            return changed;
        }

        /// <summary>
        /// Notifies the online state changed.
        /// </summary>
        /// <param name="transitionFunction">The transition function.</param>
        /// <param name="errorMessage">The error message, send into the buffer.</param>
        public void NotifyOnlineStateChanged(Enum transitionFunction, string errorMessage = null)
        {
            DtmState prev = this.currentState;
            bool changed = this.ApplyNewStateFromDtmFunction(transitionFunction);

            if (changed)
            {
                DtmState next = this.currentState;
                NotifyOnStateChanged(prev, next, errorMessage);
            }
        }

        /// <summary>
        /// Notifies the on state changed.
        /// </summary>
        /// <param name="previousState">The previous state.</param>
        /// <param name="newState">The new state.</param>
        /// <param name="errorMessage">The error message, send into the buffer.</param>
        private void NotifyOnStateChanged(DtmState previousState, DtmState newState, string errorMessage)
        {
            string buffer = null;

            try
            {
                switch (newState)
                {
                    case DtmState.GoingOnline:
                        if (this.dtmEvents2 != null)
                        {
                            buffer = this.CreateDtmStateBuffer(previousState, newState, errorMessage);
                            this.dtmEvents2.OnStateChanged(this.systemTag, buffer);
                        }
                        break;
                    case DtmState.Online:
                        if (this.dtmEvents2 != null)
                        {
                            buffer = this.CreateDtmStateBuffer(previousState, newState, errorMessage);
                            this.dtmEvents2.OnStateChanged(this.systemTag, buffer);
                        }
                        // dtmEvents is used without a null check, but any exception here is
                        // swallowed along with the others.
                        this.dtmEvents.OnOnlineStateChanged(this.systemTag, true);
                        break;
                    case DtmState.GoingOffline:
                        if (this.dtmEvents2 != null)
                        {
                            buffer = this.CreateDtmStateBuffer(previousState, newState, errorMessage);
                            this.dtmEvents2.OnStateChanged(this.systemTag, buffer);
                        }
                        break;
                    case DtmState.CommunicationSet:
                        if (this.dtmEvents2 != null)
                        {
                            buffer = this.CreateDtmStateBuffer(previousState, newState, errorMessage);
                            this.dtmEvents2.OnStateChanged(this.systemTag, buffer);
                        }
                        //End DTM communication state
                        this.dtmEvents.OnOnlineStateChanged(this.systemTag, false);
                        break;
                    case DtmState.NewEnabled:
                        break;
                    default:
                        break;
                }
            }
            catch (ExecutionEngineException)
            {
            }
            catch (Exception)
            {
            }
        }

        public void FunctionAskToSave(DtmFunctions function)
        {
            this.currentDtmFunctionForSaving = function;
            this.fdtContainer.SaveRequest(this.systemTag);
        }

        private string CreateDtmStateBuffer(DtmState previousState, DtmState newState, string errorMessage)
        {
            StringBuilder buffer = new StringBuilder();
            XmlWriter xmlWriter = Tools.Xml.Writing.CreateXmlWriter(true, true, buffer);

            //The default uri for the default xml namespace
            const string defaultUri = @"x-schema:DTMStateSchema.xml";
            //The schemaLocation atrtibute for the FDT-container element
            KeyValuePair<string, string> schema_FdtDataTypes =
                new KeyValuePair<string, string>("fdt", "x-schema:FDTDataTypesSchema.xml");

            //We open the buffer
            Tools.Xml.Writing.StartBuffer(
                xmlWriter,
                "FDT",
                defaultUri,
                schema_FdtDataTypes);

            xmlWriter.WriteStartElement("DtmStateTransition");

            xmlWriter.WriteStartElement("PreviousState");
            xmlWriter.WriteAttributeString("dtmStateMachine", @"x-schema:FDTDataTypesSchema.xml", Enum.GetName(typeof(DtmState), previousState).ToLower());
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("CurrentState");
            xmlWriter.WriteAttributeString("dtmStateMachine", @"x-schema:FDTDataTypesSchema.xml", Enum.GetName(typeof(DtmState), newState).ToLower());
            xmlWriter.WriteEndElement();

            if (!String.IsNullOrEmpty(errorMessage))
            {
                XmlReader xmlReader = Tools.Xml.Reading.CreateXmlReader(errorMessage, true, true, true);
                // Only the CommunicationError element is copied out of the error message XML.
                xmlReader.ReadToFollowing("CommunicationError", "x-schema:FDTDataTypesSchema.xml");
                xmlWriter.WriteNode(xmlReader, false);
            }

            xmlWriter.WriteEndElement();
            Tools.Xml.Writing.CloseBuffer(xmlWriter);
            return buffer.ToString();
        }

        /// <summary>
        /// Determines whether this external service is allowed in the current state.
        /// </summary>
        /// <param name="extService">The ext service.</param>
        /// <returns>allowed</returns>
        private bool CanLaunchExternalService(string extService)
        {
            return this.allowedExtServices.ContainsKeys(this.currentState, extService);
        }

        /// <summary>
        /// Determines whether this event is allowed in the current state.
        /// </summary>
        /// <param name="technoEvent">The techno event.</param>
        /// <returns>allowed</returns>
        private bool CanThrowEvent(string technoEvent)
        {
            return this.allowedEvents.ContainsKeys(this.currentState, technoEvent);
        }

        /// <summary>
        /// Applies the state of the new from event.
        /// </summary>
        /// <param name="technoEvent">The techno event.</param>
        /// <returns>True if the state has changed.</returns>
        private bool ApplyNewStateFromEvent(string technoEvent)
        {
            bool changed = false;
            if (this.allowedEvents.ContainsKeys(this.currentState, technoEvent))
            {
                DtmState nextState = this.allowedEvents[this.currentState, technoEvent];
                if (nextState != this.currentState)
                {
                    changed = true;
                    this.currentState = nextState;
                }
            }
            else
            {
                changed = false;
            }
            return changed;
        }

        /// <summary>
        /// Applies the new state from ext service.
        /// </summary>
        /// <param name="extService">The ext service.</param>
        /// <returns>True if the state has changed.</returns>
        private bool ApplyNewStateFromExtService(string extService)
        {
            bool changed = false;
            DtmState nextState = this.currentState;
            if (this.allowedExtServices.ContainsKeys(this.currentState, extService))
            {
                nextState = this.allowedExtServices[this.currentState, extService];
            }

            if (nextState != this.currentState)
            {
                changed = true;
                this.currentState = nextState;
            }
            return changed;
        }

        public void NotifyError(ErrorLevel errorLevel, string errorMessage)
        {
                this.coreManager.NotifyError(errorLevel, errorMessage);
        }
        /// <summary>
        /// Gets the ext service executor from service id.
        /// </summary>
        /// <param name="serviceId">The service id.</param>
        /// <returns>
        /// a fdtDtmInterfaceManager
        /// </returns>
        /// <exception cref="KeyNotFoundException"></exception>
        private FdtDtmInterfaceManager GetExtServiceExecutor(string serviceId)
        {
            FdtDtmInterfaceManager servExecutor = null;

            if (this.extServiceExecutors.ContainsKey(serviceId))
            {
                servExecutor = this.extServiceExecutors[serviceId];
            }
            else
            {
                throw new KeyNotFoundException(
                    "Cannot find the serviceId '" + serviceId + "'.");
            }
            return servExecutor;
        }

        /// <summary>
        /// Gets the event executor from event id.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <returns>a fdtDtmInterfaceManager</returns>
        /// <exception cref="KeyNotFoundException"></exception>
        private FdtDtmInterfaceManager GetEventExecutor(string eventId)
        {
            FdtDtmInterfaceManager servExecutor;

            if (this.eventExecutors.ContainsKey(eventId))
            {
                servExecutor = this.eventExecutors[eventId];
            }
            else
            {
                throw new KeyNotFoundException(
                    "Cannot find eventId '" + eventId + "'.");
            }

            return servExecutor;
        }

        /// <summary>
        /// Configures the DTM with the user information given by the FDT Container.
        /// </summary>
        /// <param name="userInfo">The user information.</param>
        /// <returns>True if the called function executes successfully, False in all other cases</returns>
        public bool Config(string userInfo)
        {
            // The user level read here later gates SetParameters, ImportStd and ExportStd. A
            // config without FDTUserInformation leaves it null and blocks them.
            bool success = this.CanLaunchFunction(DtmFunctions.Config);
            if (success)
            {
                StringReader stringReader = new StringReader(userInfo);
                XmlReader xmlReader = XmlReader.Create(stringReader);
                if (xmlReader.ReadToFollowing("FDTUserInformation"))
                {
                    this.userLevel = xmlReader.GetAttribute("userLevel");
                }

                success = this.coreManager.Config(userInfo);
                // The transition is applied even when the core manager fails.
                this.ApplyNewStateFromDtmFunction(DtmFunctions.Config);
            }
            return success;
        }

        /// <summary>
        /// Gives the DTM its system tag and its FDT Container, then loads the config file, creates
        /// the AKLayer and the managers, and initializes the AKLayer (from the loaded data when the
        /// DTM was loaded from a property bag).
        /// </summary>
        /// <param name="systemTag">The system tag.</param>
        /// <param name="container">The FDT container.</param>
        /// <returns>True if the called function executes successfully, False in all other cases</returns>
        public bool Environment(string systemTag, IFdtContainer container)
        {
            bool success = this.CanLaunchFunction(DtmFunctions.Environment);
            if (success)
            {
                this.systemTag = systemTag;
                this.fdtContainer = container;
                this.dtmEvents = container as IDtmEvents;
                this.dtmEvents2 = container as IDtmEvents2;

                this.LoadConfigFile();
                this.archiLayer = this.LoadAKByReflection();
                // A frame calling Environment (not Environment2) gives no frame information.
                this.InstanciateManagers(systemTag, container, new FdtDtmVersion(1, 2, 0, 0));

                this.archiLayer.SetSystemTag(systemTag);
                if (this.isLoaded)
                {
                    success = this.archiLayer.InitializeFromData(this, this.informationManager, this.dataToLoad, this.GetAppId(), this.filesManager);
                }
                else
                {
                    success = this.archiLayer.Initialize(this, this.informationManager, this.GetAppId(), this.filesManager);
                }

                this.servicesProvider = this.archiLayer.GetServiceProvider();
                this.informationsProvider = this.archiLayer.GetInformationProvider();
                this.uiMessenger = this.archiLayer.GetUIMessengerProvider();
                this.uiMessenger.DtmSpecificEventOccured += this.OnEventMessagesOccured;
                foreach (FdtDtmInterfaceManager manager in this.managers)
                {
                    manager.SetIntServicesProvider(this.servicesProvider);
                }
                this.informationManager.SetInformationProvider(this.informationsProvider);
                this.archiLayer.ArchitectureUpdated += this.OnArchitectureUpdated;

                this.ApplyNewStateFromDtmFunction(DtmFunctions.Environment);
            }
            return success;
        }

        /// <summary>
        /// Creates all the managers of the DTM.
        /// </summary>
        /// <param name="systemTag">The system tag.</param>
        /// <param name="container">The FDT container.</param>
        /// <param name="fdtVersion">The FDT version.</param>
        private void InstanciateManagers(string systemTag, IFdtContainer container, FdtDtmVersion fdtVersion)
        {
            // The core manager receives the version values read by LoadConfigFile, so the config
            // file must already be loaded before this call.
            this.coreManager = new CoreManager(container, systemTag, fdtVersion, this.filesManager, this);
            string supportedVersion = this.GetSupportedFdtDtmVersion();
            this.coreManager.SetSupportedFdtDtmVersion(supportedVersion);
            this.coreManager.SetSoftwareVersion(this.softwareVersion);

            this.functionManager = new FunctionsManager(container, systemTag, fdtVersion, this.filesManager, this);
            this.communicationManager = new CommunicationManager(container, systemTag, fdtVersion, this.filesManager, this);
            this.informationManager = new InformationManager(container, systemTag, fdtVersion, this.filesManager);

            this.managers = new List<FdtDtmInterfaceManager>();
            this.managers.Add(this.informationManager);
            this.managers.Add(this.coreManager);
            this.managers.Add(this.functionManager);
            this.managers.Add(this.communicationManager);

            // This must run after all managers are constructed, because the executor dictionaries
            // capture the manager references at this point.
            this.InitEventsServiceExecutor();
        }

        /// <summary>
        /// Called when the architecture has been updated.
        /// </summary>
        public void OnArchitectureUpdated()
        {
            // This is suppressed during Load so that restoring data does not report a parameter
            // change. The flag is cleared by SetLanguage or PrepareToRelease.
            if (!this.load)
            {
                this.CallOnParameterChanged();
            }
        }

        /// <summary>
        /// This function is used to get the vendor specific functions which can be invoked by the DTM
        /// </summary>
        /// <param name="operationState"> Indicates the state in which the device shall execute the function. </param>
        /// <returns>
        /// list of FDT functions, or an empty FDT element if the function is not allowed
        /// </returns>
        public string GetFunctions(string operationState)
        {
            string functions;
            if (this.CanLaunchFunction(DtmFunctions.GetFunctions))
            {
                functions = this.functionManager.GetFunctions(operationState);
            }
            else
            {
                functions = "<FDT/>";
            }

            return functions;
        }

        /// <summary>
        /// This function performs operations that are required to start handling of the specified device type.
        /// This function is used to select the device type to be handled by the DTM. 
        /// After calling this function, the DTM has access to all device specific data model and may preset the DTM data model interface to the device. 
        /// The supported device type may be the main device of the DTM or a sub device supported by the main device. 
        /// </summary>
        /// <param name="deviceType">
        /// Indicates the device type supported by the DTM. 
        /// An empty deviceType string indicates that no specific sub device is supported and the initialization relates to the full device. 
        /// If deviceType is not empty the initialization relates to the specified sub device.
        /// </param>
        /// <returns>True if the called function executes successfully, False in all other cases</returns>
        public bool InitNew(string deviceType)
        {
            bool success = this.CanLaunchFunction(DtmFunctions.InitNew);
            if (success)
            {
                success = this.coreManager.InitNew(deviceType);
                if (success)
                {
                    this.ApplyNewStateFromDtmFunction(DtmFunctions.InitNew);
                }
            }
            return success;
        }

        /// <summary>
        /// This invokes the execution of the function specified in the functionCall. The caller (e.g. Framework, front end) indicates the function to be invoked by a function identifier and an operation phase.
        /// The function identifier uniquely defines the function and the operation phase defines the environment in which the function shall be invoked.
        /// </summary>
        /// <param name="invokeId">
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <param name="functionCall">
        /// Indicates the function to be invoked by the device and the operation phase in which the function shall be invoked. 
        /// </param>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm2.InvokeFunctionRequest"/>
        public bool InvokeFunctionRequest(string invokeId, string functionCall)
        {
            bool success = this.CanLaunchFunction(DtmFunctions.InvokeFunctionRequest);
            if (success)
            {
                success = this.functionManager.InvokeFunctionRequest(invokeId, functionCall);
            }

            return success;
        }

        /// <summary>
        /// This function is called by the FDT Container to indicate that the DTM should prepare itself for deletion.
        /// Calling this function indicates that all settings, i.e. configuration, online data read from the device and
        /// all runtime parameters have to be discarded.
        /// </summary>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm.PrepareToDelete"/>
        public bool PrepareToDelete()
        {
            bool result = this.CanLaunchFunction(DtmFunctions.PrepareToDelete);
            if (result)
            {
                result = this.coreManager.PrepareToDelete();
            }

            // The state and data set transitions are applied regardless of the result. A refused
            // call maps to Null and leaves both unchanged.
            this.ApplyNewStateFromDtmFunction(DtmFunctions.PrepareToDelete);
            this.ApplyNewDataSetStateFromFunction(DtmFunctions.PrepareToDelete);

            return result;
        }

        /// <summary>
        /// This function is the last function called before this instance of the DTM is released.
        /// The DTM must return the system back to its original state.
        /// After calling the function <see cref="IDtm2.PrepareToRelease"/> the container will release the DTM.
        /// </summary>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm.PrepareToRelease"/>
        public bool PrepareToRelease()
        {
            bool result;
            // This serializes concurrent release calls so that managers and archiLayer are torn
            // down once.
            lock (this.releaseDTMInProgressLocker)
            {
                result = this.CanLaunchFunction(DtmFunctions.PrepareToRelease);
                if (result)
                {
                    // Clearing load here lets a later architecture update raise OnParameterChanged
                    // again.
                    this.load = false;

                    //save before release.
                    if (this.coreManager.SaveBeforeRelease)
                    {
                        // A pending unsaved change is pushed to the container before the
                        // architecture layer is released, because Save reads its data from
                        // archiLayer.
                        this.fdtContainer.SaveRequest(this.systemTag);  //to FdtContainer
                        this.coreManager.SaveBeforeRelease = false;
                    }

                    this.archiLayer.PrepareToRelease();
                    this.archiLayer.ArchitectureUpdated -= this.OnArchitectureUpdated;
                    // Unsubscribing before the reference is cleared stops OnArchitectureUpdated
                    // from firing into a released DTM.
                    this.archiLayer = null;   //avoids AKLayer errors warnings coming after termination
                    foreach (FdtDtmInterfaceManager manager in this.managers)
                    {
                        manager.SetIntServicesProvider(null);
                        manager.SetAKMessnger(null);
                    }
                    this.coreManager.PrepareToRelease();
                }

                // The transition is applied even when the release was refused. A Null cell then
                // leaves the state unchanged.
                this.ApplyNewStateFromDtmFunction(DtmFunctions.PrepareToRelease);

                if (this.previousFdtDtmTopology != null)
                {
                    this.previousFdtDtmTopology = null;
                }
                if (this.supportedBusCategories != null)
                {
                    this.supportedBusCategories = null;
                }
            }
            return result;
        }

        /// <summary>
        /// This function is the last communication function called before the communication is released.
        /// </summary>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm2.PrepareToReleaseCommunication"/>
        public bool PrepareToReleaseCommunication()
        {
            bool result = false;
            // A separate lock from the one used by PrepareToRelease, so releasing communication
            // and releasing the DTM do not block each other.
            lock (this.prepareToReleaseCommunication)
            {
                result = this.CanLaunchFunction(DtmFunctions.PrepareToReleaseCommunication);
                try
                {
                    if (result == true)
                    {
                        // This flag is never reset here, so after the first attempt
                        // IsInPrepareToReleaseCommunication stays true.
                        this.isInPrepareToReleaseCommunication = true;
                        result = this.communicationManager.PrepareToReleaseCommunication();
                    }

                    if (result == true)
                    {
                        this.ApplyNewStateFromDtmFunction(DtmFunctions.PrepareToReleaseCommunication);
                    }
                }
                catch (Exception)
                {
                }
            }

            return result;
        }

        public bool IsInPrepareToReleaseCommunication
        {
            get
            {
                return this.isInPrepareToReleaseCommunication;
            }
        }

        /// <summary>
        /// Gets the current storage state.
        /// </summary>
        /// <value>The current storage state.</value>
        public StorageState CurrentStorageState
        {
            get { return this.currentStorageState; }
            set { this.currentStorageState = value; }
        }

        public bool HelpFilterSet { get; set; }

        /// <summary>
        /// This function is called by the FDT-Container to indicate that all vendor specific private decives dialogs are enabled or disabled
        /// </summary>
        /// <param name="enabled">Vendor specific private device dialogs are disabled (False) or enabled (True).</param>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm2.PrivateDialogEnabled"/>
        public bool PrivateDialogEnabled(bool enabled)
        {
            bool success = this.CanLaunchFunction(DtmFunctions.PrivateDialogEnabled);
            if (success)
            {
                success = this.functionManager.PrivateDialogEnabled(enabled);
            }
            this.ApplyNewStateFromDtmFunction(DtmFunctions.PrivateDialogEnabled);
            return success;
        }

        /// <summary>
        /// This function is called by the FDT-Container to release existing communication.
        /// </summary>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm2.ReleaseCommunication"/>
        public bool ReleaseCommunication()
        {
            bool success = this.CanLaunchFunction(DtmFunctions.ReleaseCommunication);
            if (success)
            {
                success = this.communicationManager.ReleaseCommunication();
            }
            if (success)
            {
                this.ApplyNewStateFromDtmFunction(DtmFunctions.ReleaseCommunication);
            }
            return success;
        }

        /// <summary>
        /// This function transfers the active communication to the DTM and opens all or a subset of the channels which are made available in this communication object.      
        /// It informs the DTM on supported communication services, access information and channels. 
        /// If the function is successful, the communication state “CommunicationSet” is established independently of the fact that the communication functions per se are available or not.
        /// </summary>
        /// <param name="communication">
        /// Making use of the connection services is applicable for service relevant applications. In that case this parameter provides the necessary information.
        /// </param>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm2.SetCommunication"/>
        public bool SetCommunication(IFdtCommunication communication)
        {
            bool success = this.CanLaunchFunction(DtmFunctions.SetCommunication);
            if (success)
            {
                success = this.communicationManager.SetCommunication(communication);
            }
            if (success)
            {
                this.ApplyNewStateFromDtmFunction(DtmFunctions.SetCommunication);
                // servicesProvider must already be set by this point, otherwise this line throws
                // after the state has moved to CommunicationSet.
                string result = servicesProvider.ExecuteInternalService("GetFDTName", string.Empty);

                Trace.WriteLine("SetCommunication:: GetFDTName:" + result);

                // Under this frame name the automatic go-online service is skipped. Every other
                // frame triggers GoOnlineService right after communication is set.
                if (result.Equals("SoMachine"))
                {
                    return success;
                }

                Trace.WriteLine("SetCommunication:: Executing GoOnlineservice");

                servicesProvider.ExecuteInternalService("GoOnlineService");
            }
            return success;
        }

        /// <summary>
        /// This function is called by the FDT Container to transfer the language used. 
        /// This enables the DTM to change all language-dependent data.
        /// </summary>
        /// <param name="languageId">Identification of the language used (ISO 639).</param>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm2.SetLanguage"/>
        public bool SetLanguage(int languageId)
        {
            bool success = this.CanLaunchFunction(DtmFunctions.SetLanguage);
            if (success)
            {
                // While translating is true, CallOnParameterChanged defers events into
                // pendingOnParameterChanged instead of raising them.
                this.translating = true;
                success = this.coreManager.SetLanguage(languageId);
                this.translating = false;

                // A persisted configuration is handed to the architecture layer again, so the data
                // is reloaded once the language is known.
                if (this.isLoaded)
                {
                    this.archiLayer.SetDataToLoad(this.dataToLoad);
                }

                this.load = false;
            }

            return success;
        }

        private FdtDtmVersion GetFdtVersionFromDTMEnvironmentSchema(string frameInfo)
        {
            XmlReader xmlReader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(true, frameInfo, true, true, true,
                Path.Combine(this.filesManager.DataFolderAbsolutePath,
                "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/DTMEnvironmentSchema.xsd"));

            int major = 0;
            int minor = 0;
            int release = 0;
            int build = 0;

            // When the element is missing the version is 0.0.0.0. A missing attribute makes
            // int.Parse throw.
            if (xmlReader.ReadToFollowing("fdtvers:FDTVersion"))
            {
                major = int.Parse(xmlReader.GetAttribute("major"));
                minor = int.Parse(xmlReader.GetAttribute("minor"));
                release = int.Parse(xmlReader.GetAttribute("release"));
                build = int.Parse(xmlReader.GetAttribute("build"));
            }

            return new FdtDtmVersion(major, minor, release, build);
        }

        /// <summary>
        /// This function is called by the FDT Container to transfer the system specific string which is typically shown in the GUI label of the DTM. 
        /// </summary>
        /// <param name="systemGuiLabel">System specific GUI label (e.g. DTM title).</param>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        /// <see cref="IDtm.SetSystemGuiLabel"/>
        public bool SetSystemGuiLabel(string systemGuiLabel)
        {
            bool success = this.CanLaunchFunction(DtmFunctions.SetSystemGuiLabel);
            if (success)
            {
                success = this.functionManager.SetSystemGuiLabel(systemGuiLabel);
            }
            this.ApplyNewStateFromDtmFunction(DtmFunctions.SetSystemGuiLabel);
            return success;
        }

        /// <summary>
        /// This function is called by the FDT-Container in order to get a Globally Unique Identifier (GUID)
        /// for a specific ActiveX-Control which shall be used for executing the function specified by the functionCall.
        /// </summary>
        /// <param name="functionCall">Specifies the functionId and operationPhase to be executed.</param>
        /// <returns>
        /// GUID related to the class identifier of the required Active-X control. If the function fails or
        /// no ActiveX-Control is available for the requested function an empty string is returned
        /// </returns>
        /// <see cref="IDtm2.GetActiveXGuid"/>
        public string GetActiveXGuid(string functionCall)
        {
            string toReturn = string.Empty;
            if (this.CanLaunchFunction(DtmFunctions.GetActiveXGuid))
            {
                HMIFunctionCall call = this.DecodeFunctionCall(functionCall);
                bool loaded = this.functionManager.LoadUseOfScreen(call.functionId);
                if (loaded)
                {
                    toReturn = this.GetActiveXGuid();
                }
            }
            return toReturn;
        }

        /// <summary>
        /// This function is called by the FDT-Container in order to get a programmatic identifier 
        /// for a specific ActiveX-Control which shall be used for executing the function specified by the functionCall.
        /// </summary>
        /// <param name="functionCall">Specifies the functionId and operationPhase to be executed.</param>
        /// <returns>
        /// Programmatic identifier related to the class identifier of the required Active-X control. 
        /// If the function fails or no ActiveX-Control is available for the requested function an empty string is returned.
        /// </returns>
        /// <see cref="IDtm2.GetActiveXProgId"/>
        public string GetActiveXProgId(string functionCall)
        {
            string toReturn = string.Empty;
            if (this.CanLaunchFunction(DtmFunctions.GetActiveXProgId))
            {
                HMIFunctionCall call = this.DecodeFunctionCall(functionCall);
                Size previousSize;
                bool loaded = this.functionManager.LoadUseOfScreen(call.functionId, out previousSize);
                if (loaded)
                {
                    toReturn = this.GetActiveXProgId();
                }
                // The previous HMI size is restored even when no screen was loaded.
                HMIActiveX.height = previousSize.Height;
                HMIActiveX.width = previousSize.Width;
            }
            return toReturn;
        }

        public HMIFunctionCall DecodeFunctionCall(string fdtFunctionCall)
        {
            XmlReader xmlReader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(
                true, 
                fdtFunctionCall, 
                true, 
                true, 
                true, 
                Path.Combine(this.filesManager.DataFolderAbsolutePath,
                "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/DTMFunctionCallSchema.xsd"));
            string functionId = null;
            string opPhase = null;
            while (xmlReader.Read())
            {
                string name = xmlReader.Name;
                if (name == "FDTFunctionCall")
                {
                    functionId = xmlReader.GetAttribute("functionId", @"x-schema:DTMFunctionsSchema.xml");
                    opPhase = xmlReader.GetAttribute("operationPhase", @"x-schema:FDTOperationPhaseSchema.xml");
                    break;
                }
            }
            return new HMIFunctionCall(functionId, opPhase);
        }

        /// <summary>
        /// This function is called by the FDT Container to get the documentation related to the device, the container or the DTM.
        /// </summary>
        /// <param name="functionCall">Selection of documentation which is requested by the GUI system.
        /// "&lt;FDT&gt; &lt;Documentation.../&gt;&lt;/FDT&gt;".
        /// </param>
        /// <returns>The documentation, or an empty string when the function is not allowed in the current state.
        /// </returns>
        /// <see cref="IDtm2.GetDocumentation"/>
        public string GetDocumentation(string functionCall)
        {
            if (!this.CanLaunchFunction(DtmFunctions.GetDocumentation))
            {
                return string.Empty;
            }

            string title = this.GetDtmID();
            if (title == null)
            {
                title = "My title";
            }

            return this.coreManager.GetDocumentation(title);
        }

        /// <summary>
        /// This function returns informations about DTM version and its identifier, which may be evaluated by the FDT Container to check restrictions with other DTMs used within the same application.
        /// </summary>
        /// <returns>This function returns the DTMInformation in XML format containing the DTM version, 
        /// or an empty string when the function is not allowed in the current state.
        /// </returns>
        /// <see cref="IDtmInformation.GetInformation"/>
        public string GetInformation()
        {
            if (!this.CanLaunchFunction(DtmFunctions.GetInformation))
            {
                return string.Empty;
            }
            return this.coreManager.GetInformation();
        }

        /// <summary>
        /// This function returns the identification information of the device for the given protocol.
        /// </summary>
        /// <returns>The device identification information, or an empty string when the function is not allowed in the current state.
        /// </returns>
        /// <see cref="IDtmInformation2.GetDeviceIdentificationInformation"/>
        public string GetDeviceIdentificationInformation(string request, string protocolId)
        {
            if (!this.CanLaunchFunction(DtmFunctions.GetDeviceIdentificationInformation))
            {
                return string.Empty;
            }
            return this.communicationManager.GetDeviceIdentificationInformation(request, protocolId);
        }

        /// <summary>
        /// Returns the ClassID (CLSID) of the component implementing the DTM.
        /// The ClassID uniquely identifies the component implementing the DTM in the registry of the client's computer system. 
        /// </summary>
        /// <param name="pClassID">The p class ID.</param>
        /// <see cref="http://msdn.microsoft.com/en-us/library/ms221589.aspx">COM documentation</see>
        public void GetClassID(out Guid pClassID)
        {
            pClassID = new Guid("3f360919-92e6-4601-9223-d29c26683124");
        }

        /// <summary>
        /// Initializes a new object instance.
        /// This method is the first call to a newly created DTM.
        /// </summary>
        /// <see cref="IDtm.SetSystemGuiLabel"/>
        public void InitNew()
        {
            string appId = this.GetAppId();

            object[] archiveList = this.GetArchiveList();

            // The fallback archive list has two entries: a flag and an archive file name.
            if (archiveList == null)
            {
                archiveList = new object[2];
                archiveList[0] = false;
                archiveList[1] = "data.zip";
            }

            this.filesManager = new FilesManager(appId, archiveList);

            bool allowed = this.CanLaunchFunction(DtmFunctions.ComInitNew);
            if (allowed)
            {
                this.isLoaded = false;
                this.ApplyNewStateFromDtmFunction(DtmFunctions.ComInitNew);
            }
        }

        /// <summary>
        /// Load the internal system information from a property bag where it has previously been saved to.
        /// </summary>
        /// <param name="pPropBag">Valid pointer to an <see cref="UCOMIPropertyBag" /> interface.</param>
        /// <param name="pErrorLog">Pointer to an <see cref="UCOMIErrorLog" /> interface that accompanies this IPersistPropertyBag interface.
        /// If you don't need this interface, pass in null.</param>
        public void Load(UCOMIPropertyBag pPropBag, UCOMIErrorLog pErrorLog)
        {
            this.load = true;
            object pVar = null;
            string appId = this.GetAppId();

            object[] archiveList = this.GetArchiveList();
            this.filesManager = new FilesManager(appId, archiveList);

            // Load can reach this point before InitNew, so filesManager is created above whatever
            // the state check returns.
            if (this.CanLaunchFunction(DtmFunctions.ComLoad))
            {
                pPropBag.Read(_SAVED_DATA_NAME, out pVar, pErrorLog);
                // Only a string payload is accepted. Anything else is reported as an error, but
                // the state transitions below still run.
                if (pVar != null && pVar.GetType() == typeof(string))
                {
                    this.dataToLoad = (string)pVar;
                    this.isLoaded = true;
                }
                else
                {
                    CoreManager._ThrowError(3, "Unable to get saved data.");
                }
                this.ApplyNewStateFromDtmFunction(DtmFunctions.ComLoad);
                this.ApplyNewDataSetStateFromFunction(DtmFunctions.ComLoad);
                this.CurrentStorageState = StorageState.Persistent;
            }
        }

        /// <summary>
        /// Saves the system's internal information to the specified property bag.
        /// </summary>
        /// <param name="pPropBag">Valid pointer to an <see cref="UCOMIPropertyBag" /> interface.</param>
        /// <param name="fClearDirty">Whether to reset the dirty flag after completing the save operation.</param>
        /// <param name="fSaveAllProperties">Save all properties, regardless of the state of the dirty flag.</param>
        public void Save(UCOMIPropertyBag pPropBag, bool fClearDirty, bool fSaveAllProperties)
        {
            if (this.CanLaunchFunction(DtmFunctions.ComSave))
            {
                object pVar = this.archiLayer.GetDataToSave();
                pPropBag.Write(_SAVED_DATA_NAME, ref pVar);
                this.ApplyNewStateFromDtmFunction(DtmFunctions.ComSave);
                this.CurrentStorageState = StorageState.Persistent;
                this.coreManager.SaveBeforeRelease = false;

                // This unlocks a data set that was locked for an upload-triggered save, and only
                // once, because the marker is then reset.
                if (this.currentDtmFunctionForSaving == DtmFunctions.UploadRequest)
                {
                    this.fdtContainer.UnlockDataSet(this.systemTag);
                    this.currentDtmFunctionForSaving = DtmFunctions.NoDtmFunction;
                }
            }
        }

        /// <summary>
        /// This function invokes the execution of vendor specific external services provided by the DTM. 
        /// </summary>
        /// <param name="serviceId">
        /// Identifies a service that is provided by the DTM Instance.
        /// </param>
        /// <param name="arguments">
        /// Optional arguments required or passed by the service.
        /// </param>
        /// <returns>
        /// The result of the service or an empty string if the calling of the function fails.
        /// </returns>
        public string ExecuteExternalService(string serviceId, string arguments)
        {
            FdtDtmInterfaceManager servExecutor = null;
            try
            {
                servExecutor = this.GetExtServiceExecutor(serviceId);
            }
            catch (KeyNotFoundException)
            {
                // An unknown service id is reported and yields an empty string without checking
                // the state.
                CoreManager._ThrowError(2, "Cannot get serviceExecutor for'" + serviceId + "' in the current state.");
                return "";
            }

            string value;
            bool allowed;
            try
            {
                allowed = this.CanLaunchExternalService(serviceId);
                if (allowed)
                {
                    value = servExecutor.ExecuteExternalService(serviceId, arguments);
                    // Because ext services map states to themselves, this currently never changes
                    // the state.
                    this.ApplyNewStateFromExtService(serviceId);
                }
                else
                {
                    CoreManager._ThrowError(2, "Cannot launch service'" + serviceId + "' in the current state.");
                    value = "";
                }
            }
            catch (IndexOutOfRangeException)
            {
                value = "";
                CoreManager._ThrowError(2, "Cannot get the service or the service executor.");
            }
            return value;
        }

        /// <summary>
        /// Throws an event when some DTM events occur.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <param name="eventsArgs">The event arguments.</param>
        public void OnEvent(string eventId, string eventsArgs)
        {
            FdtDtmInterfaceManager servExecutor;
            bool allowed;

            try
            {
                allowed = this.CanThrowEvent(eventId);
                if (allowed)
                {
                    // The state gate is checked before the executor lookup. An allowed but
                    // unmapped event ends in the KeyNotFoundException handler.
                    servExecutor = this.GetEventExecutor(eventId);
                    servExecutor.OnEvent(eventId, eventsArgs);
                    this.ApplyNewStateFromEvent(eventId);
                }
                else
                {
                    CoreManager._ThrowError(2, "Cannot throw event :'" + eventId + "'");
                }
            }
            catch (KeyNotFoundException)
            {
                CoreManager._ThrowError(2,
                                        "The event '" + eventId + "' is not supported.");
            }
        }

        /// <summary>
        /// Sets the frame callback.
        /// </summary>
        /// <param name="DtmID">The DTM id.</param>
        /// <param name="frameCallback">The frame callback.</param>
        /// <returns>An int</returns>
        public int SetFrameCallback(string DtmID, ICetFrame frameCallback)
        {
            Trace.WriteLine("FdtToolIdentification:: DtmWrapper:SetFrameCallback() called");
            int result = this.informationManager.SetFrameCallback(DtmID, frameCallback);
            string propertyList;
            this.informationManager.GetProperty("PropertyList", out propertyList);
            return result;
        }

        public string GetDtmID()
        {
            return this.informationManager.GetDtmID();
        }

        /// <summary>
        /// Gets the cet frame.
        /// </summary>
        /// <returns>A ICetFrame</returns>
        public ICetFrame GetCetFrame()
        {
            return this.informationManager.GetCetFrame();
        }

        /// <summary>
        /// Gets the property.
        /// </summary>
        /// <param name="propID">The prop ID.</param>
        /// <param name="value">The value.</param>
        /// <returns>An int</returns>
        public int GetProperty(string propID, out string value)
        {
            return this.informationManager.GetProperty(propID, out value);
        }

        /// <summary>
        /// Subscribes the specified target ID.
        /// </summary>
        /// <param name="targetID">The target ID.</param>
        /// <param name="propID">The prop ID.</param>
        /// <param name="target">The target.</param>
        /// <returns>An int</returns>
        public int Subscribe(string targetID, string propID, ICetEventable target)
        {
            return this.informationManager.Subscribe(targetID, propID, target);
        }

        /// <summary>
        /// Unsubscribes the specified target ID.
        /// </summary>
        /// <param name="targetID">The target ID.</param>
        /// <param name="propID">The prop ID.</param>
        /// <returns>An int</returns>
        public int Unsubscribe(string targetID, string propID)
        {
            return this.informationManager.Unsubscribe(targetID, propID);
        }

        /// <summary>
        /// Events the specified source ID.
        /// </summary>
        /// <param name="sourceID">The source ID.</param>
        /// <param name="eventID">The event ID.</param>
        /// <param name="value">The value.</param>
        /// <returns>An int</returns>
        public int Event(string sourceID, string eventID, string value)
        {
            return this.informationManager.Event(sourceID, eventID, value);
        }

        /// <summary>
        /// Gets the screen provider.
        /// </summary>
        /// <returns></returns>
        public IScreenProvider GetScreenProvider()
        {
            return this.functionManager;
        }

        public IFilesManager GetFilesManager()
        {
            return this.filesManager;
        }

        /// <summary>
        /// This function is used to get a list with all supported channels. 
        /// </summary>
        /// <returns>a collection of channels
        /// </returns>
        public IFdtChannelCollection GetChannels()
        {
            if (!this.CanLaunchFunction(DtmFunctions.GetChannels))
            {
                return null;
            }

            return this.communicationManager.GetChannels();
        }

        /// <summary>
        /// This function is called by the FdtContainer to indicate the supervisor DTM that a dependent DTM
        /// (i.e. a child DTM) connected to this supervisor DTM has been changed.
        /// </summary>
        /// <param name="systemTag">The system tag.</param>
        public void OnChildParameterChanged(string systemTag)
        {
        }

        /// <summary>
        /// Invokes when a dependend DTM has been changed
        /// </summary>
        /// <param name="systemTag">The system tag identifying this device within the network.</param>
        /// <param name="parameter">information about the parameter which has been changed.</param>
        public void OnParameterChanged(string systemTag, string parameter)
        {
        }

        public void OnLockDataSet(string systemTag, string userName)
        {
            this.dataSetLockedByFdt = true;
        }

        public bool OnUnlockDataSet(string systemTag, string userName)
        {
            this.dataSetLockedByFdt = false;
            return true;
        }

        /// <summary>
        /// This function aborts currently running general device communication or a deferred function, identified by the invokeId.
        /// </summary>
        /// <param name="invokeId">
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <returns>
        ///   The function returns false in Error case (not used yet)
        /// </returns>
        public bool CancelAction(string invokeId)
        {
            bool returnValue = false;
            // This always returns false. A refused call is reported through NotifyError and no
            // exception is thrown.
            if (!this.CanLaunchFunction(DtmFunctions.CancelAction))
            {
                // We don't want to throw exception which the DCS is not ready for it.
                this.coreManager.NotifyError(ErrorLevel.FatalError, "CancelAction not allowed, CurrentState :" + this.currentState);
            }

            return returnValue;
        }

        /// <summary>
        /// This function causes the DTM to start a download.
        /// A download shall be used to transfer data from an engineering system to a device
        /// </summary>
        /// <param name="invokeId">
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <param name="parameterPath">
        /// Indicates the name of the data to be transferred.
        /// </param>
        /// <returns>
        /// The function returns false in Error case
        /// </returns>
        public bool DownloadRequest(string invokeId, string parameterPath)
        {
            bool returnValue = false;

            if (this.CanLaunchFunction(DtmFunctions.DownloadRequest))
            {
                returnValue = this.communicationManager.DownloadRequest(invokeId, parameterPath);
            }
            else
            {
                this.coreManager.NotifyError(ErrorLevel.FatalError, "Download not allowed, CurrentState :" + this.currentState);
            }

            return returnValue;
        }

        /// <summary>
        /// This function causes the DTM to start an upload.
        /// An upload shall be used to transfer data from a device to an engineering system.
        /// </summary>
        /// <param name="invokeId">
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <param name="parameterPath">
        /// Indicates the name of the data item to be transferred.
        /// </param>
        /// <returns>
        /// The function returns false in Error case
        /// </returns>
        public bool UploadRequest(string invokeId, string parameterPath)
        {
            bool returnValue = false;

            if (this.CanLaunchFunction(DtmFunctions.UploadRequest))
            {
                returnValue = this.communicationManager.UploadRequest(invokeId, parameterPath);
            }

            return returnValue;
        }

        /// <summary>
        /// This function returns an XML buffer containing the current configuration data of the DTM.
        /// </summary>
        /// <param name="parameterPath">
        ///  Indicates the part of the parameter data which shall be transferred.
        /// </param>
        /// <returns>
        /// The parameter buffer, an empty string when the function is not allowed, or the last buffer sent if an error occurs.
        /// </returns>
        public string GetParameters(string parameterPath)
        {
            try
            {
                // The topology is refreshed before building the buffer so that the connection info
                // reflects the parent's bus categories.
                this.GetSupportedBusCategoriesAndSetInDtm();
                if (this.CanLaunchFunction(DtmFunctions.GetParameters))
                {

                    // This suppresses OnParameterChanged while the buffer is built. On an
                    // exception the flag stays set until the next successful call.
                    this.freezeOnParameterChangedEvent = true;
                    KeyValuePair<string, string> schema_FdtDataTypes =
                        new KeyValuePair<string, string>("fdt", "x-schema:FDTDataTypesSchema.xml");

                    const string FDT_CONTAINER = "FDT";
                    const string X_SCHEMA_FDT_PARAMETER = @"x-schema:DTMParameterSchema.xml";

                    StringBuilder fdtContainerSb = new StringBuilder();
                    XmlWriter writer = TechnologicalKernel.Shared.CommonTools.CreateXmlWriter(true, fdtContainerSb);

                    TechnologicalKernel.Shared.CommonTools.StartBuffer(writer, FDT_CONTAINER,
                        X_SCHEMA_FDT_PARAMETER, schema_FdtDataTypes);

                    //DataSetState
                    writer.WriteAttributeString("dataSetState", @"x-schema:FDTDataTypesSchema.xml", this.dataSetStateToString[this.currentDataSetState]);
                    //DataStoreState
                    writer.WriteAttributeString("storageState", @"x-schema:FDTDataTypesSchema.xml", this.storageStateToString[this.CurrentStorageState]);

                    //Write the parameter
                    string allParams = this.coreManager.AppendParametersBuffer(writer);

                    //Write the needed connection info
                    this.communicationManager.AppendNeededConnectionInfo(writer, allParams);

                    TechnologicalKernel.Shared.CommonTools.CloseBuffer(writer);
                    this.freezeOnParameterChangedEvent = false;

                    this.lastGetParametersChangedSent = fdtContainerSb.ToString();
                    return this.lastGetParametersChangedSent;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
                // Any failure returns the last buffer that was sent successfully, which is empty
                // before the first success.
                return this.lastGetParametersChangedSent;
            }
        }

        /// <summary>
        /// This function passes an XML buffer to the DTM. In all cases, the buffer contains the current configuration data of the complete device (all channels).
        /// </summary>
        /// <param name="parameterPath">Indicates the part of the parameter data which shall be transferred to the DTM.</param>
        /// <param name="fdtXmlDocument">
        /// This string contains an XML instance of the DTM parameter schema.
        /// </param>
        /// <returns>
        /// True if the called function executes successfully, False in all other cases
        /// </returns>
        public bool SetParameters(string parameterPath, string fdtXmlDocument)
        {
            bool returnValue = false;
            if (this.CanLaunchFunction(DtmFunctions.SetParameters))
            {
                // A null user level, meaning Config has not been called, or the observer level
                // refuses the write, and OnErrorMessage is then raised.
                if (this.userLevel != null)
                {
                    if (this.userLevel != "observer")
                    {
                        returnValue = this.communicationManager.SetParameters(fdtXmlDocument);

                        //DataSetState
                        this.ApplyNewDataSetStateFromFunction(DtmFunctions.SetParameters);
                        //DataStoreState
                        this.CurrentStorageState = StorageState.Transient;
                        // After a write, the configuration is transient and must be saved before
                        // release.
                        this.coreManager.SaveBeforeRelease = true;
                    }
                }


                if (!returnValue)
                {
                    try
                    {
                        this.dtmEvents.OnErrorMessage(this.systemTag, "SetParameters : argument buffer is not valid.");
                    }
                    catch (ExecutionEngineException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return returnValue;
        }

        /// <summary>
        /// The container uses this function to indicate corrections to a DTM's set of parameters which were made previously in this Instance of the DTM.
        /// </summary>
        /// <returns>
        /// Always true
        /// </returns>
        public bool Verify()
        {
            return true;
        }

        /// <summary>
        /// <see cref="IDtmDiagnosis.InitCompare"/>
        /// </summary>
        public bool InitCompare(string toCompareSystemTag)
        {
            return this.coreManager.InitCompare(toCompareSystemTag);
        }

        /// <summary>
        /// <see cref="IDtmDiagnosis.ReleaseCompare"/>
        /// </summary>
        public bool ReleaseCompare()
        {
            return this.coreManager.ReleaseCompare();
        }

        /// <summary>
        /// <see cref="IDtmDiagnosis.Compare"/>
        /// </summary>
        bool IDtmDiagnosis.Compare()
        {
            return this.coreManager.Compare();
        }

        /// <summary>
        /// This function is called by the FDT-Container to compare offline data with online data for device(s) managed by the DTM.
        /// </summary>
        /// <returns>
        /// The result of the online comparison
        /// </returns>
        public string Compare()
        {
            return this.communicationManager.OnlineCompare();
        }

        /// <summary>
        /// This function is called by the FDT Container to retrieve the current device state.
        /// </summary>
        /// <returns>
        ///   An empty string.
        /// </returns>
        public string GetDeviceStatus()
        {
            return string.Empty;
        }

        /// <summary>
        /// Gets the operating state import export format.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <returns>An enterpreted string</returns>
        private string GetImportExportFormat(UCOMIStream stream, string operationType, ref string format)
        {
            string result = string.Empty;
            // The format falls back to the default when there is no domain id or the remote lookup
            // returns an empty value.
            format = DEFAULT_IMPORT_EXPORT_FORMAT;

            string fdtDomainId = informationManager.GetFdtDomainId();
            if (!string.IsNullOrEmpty(fdtDomainId))
            {
                format = informationManager.GetRemoteInformation(fdtDomainId, IMPORT_EXPORT_FORMAT);
            }


            if (string.IsNullOrEmpty(format))
            {
                format = DEFAULT_IMPORT_EXPORT_FORMAT;
            }

            if (operationType == "Import")
            {
                // For export nothing is read from the stream, so the result is empty.
                result = coreManager.GetImportFormat(stream, ref format);
            }

            return result;
        }

        /// <summary>
        /// Starts the import process by reading all information from the input stream.
        /// </summary>
        /// <param name="stream">The input stream of the <see cref="TechnologicalKernel.DtmCore.DtmWrapper"/>.</param>
        /// <returns>Returns if the import process was successful.</returns>
        public bool Import(UCOMIStream stream)
        {
            bool result = false;

            if (stream != null)
            {
                string format = null;
                string importedData = this.GetImportExportFormat(stream, "Import", ref format);
                if (format == DEFAULT_IMPORT_EXPORT_FORMAT)
                {
                    result = this.ImportStd(format, importedData);
                }
                else
                {
                    result = this.ImportCustom(format, importedData);
                }
            }
            return result;
        }

        /// <summary>
        /// The implementation of the Standard Import if no customized import was detected.
        /// </summary>
        /// <param name="fileFormat">The file format.</param>
        /// <param name="importedData">The imported data.</param>
        /// <returns>true, if importing was successful.</returns>
        private bool ImportStd(string fileFormat, string importedData)
        {
            bool result = false;
            bool allowed = this.CanLaunchFunction(DtmFunctions.ComSave);
            if (this.userLevel != null)
            {
                if (this.userLevel != "observer")
                {
                    // A standard import only replaces the data when nothing has been loaded from
                    // the property bag yet. ComSave permission stands in for "a configuration may
                    // be written".
                    if (allowed && !this.isLoaded)
                    {
                        result = this.archiLayer.SetDataToLoad(importedData);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The implementation of the Custom Import.
        /// </summary>
        /// <param name="fileFormat">The file format.</param>
        /// <param name="dataToImport">The data to import.</param>
        /// <returns>true, if importing was successful.</returns>
        private bool ImportCustom(string fileFormat, string dataToImport)
        {
            return this.coreManager.Import(dataToImport, fileFormat);
        }

        /// <summary>
        /// Starts the export process by writing all information to the output stream.
        /// </summary>
        /// <param name="stream">The output stream of the <see cref="TechnologicalKernel.DtmCore.DtmWrapper"/>.</param>
        /// <returns>Returns if the export process was successful.</returns>
        public bool Export(UCOMIStream stream)
        {
            bool result = false;

            if (stream != null)
            {
                string format = null;
                this.GetImportExportFormat(stream, "Export", ref format);
                if (format == DEFAULT_IMPORT_EXPORT_FORMAT)
                {
                    result = this.ExportStd(stream);
                }
                else
                {
                    result = this.ExportCustom(format, stream);
                }
            }
            return result;
        }

        /// <summary>
        /// The implementation of the Standard Export if no customized export was detected.
        /// </summary>
        /// <param name="stream">The output stream of this <see cref="TechnologicalKernel.DtmCore.DtmWrapper"/>.</param>
        /// <returns>true, if exporting was successful.</returns>
        private bool ExportStd(UCOMIStream stream)
        {
            bool result = false;
            bool allowed = this.CanLaunchFunction(DtmFunctions.ComSave);
            if (this.userLevel != null)
            {
                if (this.userLevel != USER_LEVEL_OBSERVER)
                {
                    if (allowed)
                    {
                        string data = this.archiLayer.GetDataToSave();
                        byte[] bytes = Encoding.UTF8.GetBytes(data);
                        // The whole configuration is written in one call as UTF-8. The
                        // bytes-written out pointer is not requested.
                        stream.Write(bytes, bytes.Length, IntPtr.Zero);
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The implementation of the Custom Export.
        /// </summary>
        /// <param name="fileFormat">The file format.</param>
        /// <param name="stream">The output stream.</param>
        /// <returns>true, if exporting was successful.</returns>
        private bool ExportCustom(string fileFormat, UCOMIStream stream)
        {
            return this.coreManager.Export(stream, fileFormat);
        }

        /// <summary>
        /// MS Windows functions performed on behalf of a DTM are invoked by the FDT Container through this function.
        /// </summary>
        /// <param name="invokeId">
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <param name="functionCall">
        /// Indicates the function to be launched by the DTM-GUI.
        /// </param>
        /// <param name="windowTitle">
        /// Title of the tool window if it is opened.
        /// </param>
        /// <returns>True if the function call contains a FDTFunctionCall element.</returns>
        public bool StartApplication(string invokeId, string functionCall, string windowTitle)
        {
            bool result = false;

            StringReader sr = new StringReader(functionCall);
            XmlReader functionCallReader = XmlReader.Create(sr);
            if (functionCallReader.ReadToFollowing("FDTFunctionCall"))
            {
                result = true;
                this.functionManager.StartApplication(invokeId, functionCall, windowTitle);
            }

            return result;
        }

        /// <summary>
        /// This function is used to stop an external application which has been started by the DTM that does not yet send a response buffer to the FDT Container.
        /// </summary>
        /// <param name="invokeId">
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <returns>True if the cancellation of the started application was possible.</returns>
        public bool ExitApplication(string invokeId)
        {
            return this.functionManager.ExitApplication(invokeId);
        }

        /// <summary>
        /// This function is used to cancel a communication request, identified by the invokeId.
        /// </summary>
        /// <param name="invokeId">The invoke id.
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <returns>Always true</returns>
        public bool CancelRequest(string invokeId)
        {
            return true;
        }

        /// <summary>
        /// Requests the item list; the response is sent asynchronously to the FDT Container.
        /// </summary>
        /// <param name="invokeId">The invoke id.</param>
        public void ItemListRequest(string invokeId)
        {
            // The response is sent on a separate thread so that the container receives its
            // callback after this call has returned.
            Thread t = new Thread(new ParameterizedThreadStart(ItemListResponse));
            t.Start(invokeId);
        }

        private void ItemListResponse(object invokeId)
        {
            ((IDtmSingleDeviceDataAccessEvents)this.fdtContainer).OnItemListResponse((string)invokeId,
                                                                                     "<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmItemInfoList/></FDT>");
        }

        /// <summary>
        /// Reads all instance data of a device specified in the DtmItemList XML document.
        /// </summary>
        /// <param name="invokeId">
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <param name="itemSelectionList">
        /// A string containing an XML document which is compliant with the DtmSelectionListSchema namespace.
        /// </param>
        public void ReadRequest(string invokeId, string itemSelectionList)
        {
        }

        /// <summary>
        /// Writes all instance data of a device, given as a parameter.
        /// </summary>
        /// <param name="invokeId">
        /// A client specified value uniquely identifying all call-backs associated with this request.
        /// </param>
        /// <param name="itemList">
        /// A string containing an XML document which is compliant with the DtmItemListSchema namespace.
        /// </param>
        public void WriteRequest(string invokeId, string itemList)
        {
        }

        /// <summary>
        /// This function is used to get the list of items that are provided by this DTM.
        /// </summary>
        /// <returns>
        /// This function returns a string containing an XML document which is compliant with the DtmItemListSchema namespace.
        /// </returns>
        public string GetItemList()
        {
            Trace.Write("IDtmSingleInstanceDataAccess:: GetItemList() called");
            string toReturn = "<FDT xmlns=\"x-schema:DTMItemListSchema.xml\" xmlns:fdt=\"x-schema:FDTDataTypesSchema.xml\"><DtmItemInfoList/></FDT>";
            Trace.WriteLine("IDtmSingleInstanceDataAccess.GetItemList called.");
            object[] obj = this.servicesProvider.ExecuteInternalService("ManageItemListService", (object)"Get");
            if (obj != null && obj.Length > 0)
            {
                // A non-string first element yields null instead of the empty list.
                toReturn = obj[0] as string;
                Trace.Write("IDtmSingleInstanceDataAccess:: GetItemList() Return ItemList: " + toReturn);
            }

            return toReturn;
        }

        /// <summary>
        /// Reads all instance data of a device specified in the DtmItemList XML document.
        /// </summary>
        /// <param name="itemSelectionList">
        /// A string containing an XML document which is compliant with the DtmSelectionListSchema namespace.
        /// </param>
        /// <returns>
        /// A string containing an XML document which is compliant with the DtmItemListSchema namespace.
        /// </returns>
        public string Read(string itemSelectionList)
        {
            Trace.WriteLine("IDtmSingleInstanceDataAccess::Read : itemSelectionList: " + itemSelectionList);
            string response = string.Empty;

            object[] obj = this.servicesProvider.ExecuteInternalService("ManageItemListService", "Read", itemSelectionList);
            if (obj != null && obj.Length > 0)
            {
                response = obj[0] as string;

                Trace.WriteLine("IDtmSingleInstanceDataAccess::Read :Return value: " + response);
            }

            return response;
        }

        /// <summary>
        /// Writes all instance data of a device, given as a parameter.
        /// </summary>
        /// <param name="itemList">
        /// A string containing an XML document which is compliant with the DtmItemListSchema namespace.
        /// </param>
        /// <returns>
        /// The item list given as parameter.
        /// </returns>
        public string Write(string itemList)
        {
            Trace.Write("IDtmSingleInstanceDataAccess:Write : ItemList:" + itemList);

            object[] obj = this.servicesProvider.ExecuteInternalService("ManageItemListService", "Write", itemList);
            if (obj != null && obj.Length > 0)
            {
                List<string> changedItemList = obj[0] as List<string>;
                if (changedItemList != null)
                {
                    // Once activeProtocolId has been written, GetSupportedBusCategoriesAndSetInDtm
                    // stops overwriting the protocols from the topology.
                    if (changedItemList.Contains("activeProtocolId"))
                    {
                        Trace.Write("IDtmSingleInstanceDataAccess:Write : activeProtocolId set through Write()");
                        this.activeProtocolIdSet = true;
                    }
                }
            }
            return itemList;
        }

        public void FlushOnParameterChanged()
        {
            // A pending event, or unsaved transient changes, is flushed once the upload or
            // translation flags are cleared by the caller.
            if (this.pendingOnParameterChanged || this.coreManager.SaveBeforeRelease)
            {
                this.CallOnParameterChanged();
                this.pendingOnParameterChanged = false;
            }
        }

        public void CallOnParameterChanged()
        {
            if (!this.uploading && !this.translating)
            {
                // The event is raised on a new thread. Each call starts its own thread, so rapid
                // changes may raise several events.
                Thread t = new Thread(this.OnParameterChanged);
                t.Name = "OnParameterChanged";
                t.Start(null);
            }
            else
            {
                this.pendingOnParameterChanged = true;
            }
        }

        private void OnParameterChanged(object parameterPath)
        {
            // This is checked on the worker thread, so an event that starts while GetParameters is
            // building its buffer is dropped, not deferred.
            if (this.freezeOnParameterChangedEvent)
            {
                return;
            }
            if (this.CanThrowEvent("OnParameterChanged"))
            {
                try
                {
                    this.dtmEvents.OnParameterChanged(this.systemTag, string.Empty);
                    // Only transient data needs a save before release. Persistent data came from
                    // or went to the property bag.
                    if (this.CurrentStorageState == StorageState.Transient)
                    {
                        this.coreManager.SaveBeforeRelease = true;
                    }
                }
                catch (ExecutionEngineException)
                {
                }
                catch (Exception)
                {
                }
            }
        }

        public string GetDataToCompare()
        {
            return this.servicesProvider.ExecuteInternalService("GetInstanceData", string.Empty);
        }

        public bool CompareData(string dataToCompare)
        {
            bool validationResult = false;

            string strValidationResult = this.servicesProvider.ExecuteInternalService("CompareInstanceData", string.Empty);
            if (strValidationResult != null)
            {
                // A result that cannot be parsed leaves the comparison false.
                bool.TryParse(strValidationResult, out validationResult);
            }

            return validationResult;
        }

        #region ControlsHost

        /// <summary>
        /// This function causes the start of the Asynchronous call of the SendMessage function.
        /// </summary>
        /// <param name="comRequests">A list of <see cref="UiComRequestMessage"/>.</param>
        /// <param name="progress"></param>
        /// <param name="callbackSendCompleteIsNeeded">True if the end of the sending must be notified.</param>
        /// <param name="asyncState"></param>
        /// <returns>
        /// An IAsyncResult that references the asynchronous operation.
        /// </returns>
        public IAsyncResult BeginSendMessages(UiComRequestMessage[] comRequests, ProgressCallback progress, bool callbackSendCompleteIsNeeded, object asyncState)
        {
            UiRequestMessage[] newMsgToSend = new UiRequestMessage[comRequests.Length];
            AsyncCallback cb = null;
            if (callbackSendCompleteIsNeeded)
            {
                cb = this.NotifyWhenAsyncMessageExecutionFinish;
            }

            // A ushort index limits this loop to 65535 messages. A longer array would wrap the
            // index and never end.
            for (ushort i = 0; i < newMsgToSend.Length; i++)
            {
                UiRequestMessage tempMsgToSend = (UiRequestMessage)comRequests[i].Deserialize();
                newMsgToSend[i] = tempMsgToSend;
            }

            return this.uiMessenger.BeginSendMessages(newMsgToSend, cb, asyncState);
        }

        /// <summary>
        /// Call this function when you want to cancel a sending operation.
        /// </summary>
        /// <param name="asyncResult">The async result.</param>
        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            this.uiMessenger.CancelSendMessages(asyncResult);
        }

        /// <summary>
        /// This function ends an asynchronous call to the SendMessage function.
        /// </summary>
        /// <param name="asyncResult">
        /// Valid pointer to the asyncResult parameter given by the CCP.
        /// </param>
        /// <param name="pComResponses">
        /// Messages filled by the method.
        /// </param>
        public void EndSendMessages(IAsyncResult asyncResult, out IUIComMessage[] pComResponses)
        {
            UiResponseMessage[] originalMsg = this.uiMessenger.EndSendMessages(asyncResult);
            if (originalMsg == null)
            {
                // A null response becomes an empty array so that COM callers never receive null.
                pComResponses = new UiComResponseMessage[0];
                return;
            }

            pComResponses = new UiComResponseMessage[originalMsg.Length];
            for (ushort i = 0; i < originalMsg.Length; i++)
            {
                // A request that nobody answered (a panel no views file declares) stays a null response.
                pComResponses[i] = originalMsg[i] == null ? null : new UiComResponseMessage(originalMsg[i]);
            }
        }

        /// <summary>
        /// Call this function when you want to register your callback object 
        /// to communicate with the DTM instance you receive.
        /// </summary>
        /// <param name="callbackMessaging">reference of the caller.</param>
        public void RegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging)
        {
            lock (this.listLockObj)
            {
                // A duplicate Id is ignored and the first registration is kept.
                if (!this.uiCallbackMessengerList.ContainsKey(callbackMessaging.Id))
                {
                    this.uiCallbackMessengerList.Add(callbackMessaging.Id, callbackMessaging);
                }
            }
        }

        /// <summary>
        /// <see cref="SchneiderPrivateControlInterface.Interop.ICetControlDtmCore.RegisterNoComUICallbackMessaging"/>
        /// </summary>
        public void RegisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            lock (this.listLockObj)
            {
                if (!this.uiCallbackNoComMessengerList.ContainsKey(noComUICallBackMessaging.Id))
                {
                    this.uiCallbackNoComMessengerList.Add(noComUICallBackMessaging.Id, noComUICallBackMessaging);
                }
            }
        }

        /// <summary>
        /// Call this function when you want to unregister your callback object 
        /// indicating that you no longer wish to use the the DTM's interface.
        /// </summary>
        /// <param name="callbackMessaging">reference of the caller.</param>
        public void UnRegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging)
        {
            lock (this.listLockObj)
            {
                if (this.uiCallbackMessengerList.ContainsKey(callbackMessaging.Id))
                {
                    this.uiCallbackMessengerList.Remove(callbackMessaging.Id);
                }
            }
        }

        /// <summary>
        /// <see cref="SchneiderPrivateControlInterface.Interop.ICetControlDtmCore.UnregisterNoComUICallbackMessaging"/>
        /// </summary>
        public void UnregisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging)
        {
            lock (this.listLockObj)
            {
                if (this.uiCallbackNoComMessengerList.ContainsKey(noComUICallBackMessaging.Id))
                {
                    this.uiCallbackNoComMessengerList.Remove(noComUICallBackMessaging.Id);
                }
            }
        }

        /// <summary>
        /// This callback is invoked by the technological object on particular set of events,
        /// e.g. a file saving has been requested.
        /// Using this callback, the object may transfer responses, acknowledgments, and so on.
        /// </summary>
        /// <param name="eventMessages">
        /// This argument contains an array of <b>UiEventMessage</b>.
        /// </param>
        public void OnEventMessagesOccured(UiEventMessage[] eventMessages)
        {
            IUIComMessage[] newEventMsg = new IUIComMessage[eventMessages.Length];

            try
            {
                for (ushort i = 0; i < newEventMsg.Length; i++)
                {
                    UIComMessage newMsgToSend = new UIComMessage(eventMessages[i]);
                    newEventMsg[i] = newMsgToSend;
                }

                // If a COM callback throws, the event falls back to the non-COM listeners with the
                // original messages. Listeners already notified are not rolled back.
                foreach (KeyValuePair<string, IDtmUICallbackMessaging> kvp in this.uiCallbackMessengerList)
                {
                    if (kvp.Value != null)
                    {
                        kvp.Value.DtmEventOccured(newEventMsg);
                    }
                }
            }
            catch
            {
                foreach (KeyValuePair<string, INoComUICallBackMessaging> kvp in this.uiCallbackNoComMessengerList)
                {
                    if (kvp.Value != null)
                    {
                        kvp.Value.DtmNoComEventOccured(eventMessages);
                    }
                }
            }
        }

        /// <summary>
        /// A function used to notify that a Send of Message console has finish his job.
        /// </summary>
        /// <param name="asyncResult">The asynchronous result.</param>
        private void NotifyWhenAsyncMessageExecutionFinish(IAsyncResult asyncResult)
        {
            if (asyncResult != null)
            {
                // The cast assumes the messenger's CustomAsyncResult. The invokeId comes from the
                // caller's asyncState.
                CustomAsyncResult customAsyncResult = ((CustomAsyncResult)asyncResult);                
                try
                {
                    UiResponseMessage[] response = (UiResponseMessage[])(customAsyncResult.Result);
                    string invokeId = (string)(asyncResult.AsyncState);

                    UIMessagesLibrary.UISpecificMessages.UIDtmAsyncResponseEvent uiResponse =
                        new UIMessagesLibrary.UISpecificMessages.UIDtmAsyncResponseEvent("NotUse", invokeId, response);
                    IUIComMessage newEventMsg = new UIComMessage(uiResponse);

                    foreach (KeyValuePair<string, IDtmUICallbackMessaging> kvp in this.uiCallbackMessengerList)
                    {
                        if (kvp.Value != null)
                        {
                            kvp.Value.DtmAsynchronousResponseOccured(newEventMsg);
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Implementation of the ICetControlDtmCore.BeginSendNoComMessages function.
        /// Refer to the documentation of <see cref="SchneiderPrivateControlInterface.Interop.ICetControlDtmCore.BeginSendNoComMessages"/> function for more information.
        /// </summary>
        public IAsyncResult BeginSendNoComMessages(UiRequestMessage[] requests)
        {
            return this.uiMessenger.BeginSendMessages(requests, null, null);
        }

        /// <summary>
        /// Implementation of the <see cref="SchneiderPrivateControlInterface.Interop.ICetControlDtmCore.EndSendNoComMessages"/> function.
        /// Refer to the documentation of  ICetControlDtmCore.EndSendNoComMessages for more information.
        /// </summary>
        public UiResponseMessage[] EndSendNoComMessages(IAsyncResult asyncResult)
        {
            return this.uiMessenger.EndSendMessages(asyncResult);
        }

        #endregion ControlsHost

        /// <summary>
        /// This function provides an observer to inform the DTMUI of DTM instance if it was changed  
        /// </summary>
        /// <see cref="ICetControlDtmCore.GetLastModification"/>
        public void GetLastModification(out string pbstrXmlModification, out bool pbRet)
        {
            pbstrXmlModification = this.coreManager.GetLastModification();
            pbRet = true;
        }

        /// <summary>
        /// This function is called to validate a modification of a child DTM.
        /// </summary>
        /// <param name="pbRet">
        /// Always false: the current modification of the DTM UI is not taken over by the DTM.
        /// </param>
        /// <see cref="ICetControlDtmCore.OnChildValidateModification"/>
        public void OnChildValidateModification(string bstrSystemTag, string bstrXmlModification, out bool pbRet)
        {
            pbRet = false;
        }
        private void SetSupportedProtocols()
        {
            if (this.communicationManager != null)
            {
                StringBuilder builder = new StringBuilder();
                foreach (string protocol in this.supportedBusCategories)
                {
                    builder.Append(protocol);
                    builder.Append(";");
                }
                if (builder != null)
                {
                    {
                        string sBuilder = builder.ToString();
                        string temp = string.Empty;
                        if (!String.IsNullOrEmpty(sBuilder))
                        {
                            // This trims the trailing separator, for example "profibus;modbus;"
                            // becomes "profibus;modbus". An empty list sends an empty string.
                            temp = sBuilder.Substring(0, sBuilder.Length - 1);
                        }
                        this.communicationManager.SetSupportedProtocols(temp);
                    }
                }
            }
        }

        private void AddSupportedBusCategories(XmlReader parentXmlReader)
        {
            if (parentXmlReader != null)
            {
                // Each BusCategory is paired with the next CommunicationTypeEntry that follows it
                // in the document. Categories are lower-cased and de-duplicated.
                while (parentXmlReader.ReadToFollowing("BusCategory", "x-schema:FDTDataTypesSchema.xml"))
                {
                    string busCategory = parentXmlReader.GetAttribute("busCategory");
                    if (String.IsNullOrEmpty(busCategory))
                    {
                        continue;
                    }
                    if (parentXmlReader.ReadToFollowing("CommunicationTypeEntry", "x-schema:FDTDataTypesSchema.xml"))
                    {
                        string communicationType = parentXmlReader.GetAttribute("communicationType");
                        if (String.IsNullOrEmpty(communicationType))
                        {
                            continue;
                        }
                        if (communicationType.Equals("supported") && !(String.IsNullOrEmpty(busCategory)) &&
                            !this.supportedBusCategories.Contains(busCategory.ToLowerInvariant()))
                        {
                            this.supportedBusCategories.Add(busCategory.ToLowerInvariant());
                        }
                    }
                }

                parentXmlReader.Close();
            }
        }

        private void GetSupportedBusCategoriesAndSetInDtm()
        {
            if (this.activeProtocolIdSet)
            {
                return;
            }

            if (this.fdtContainer == null)
            {
                return;
            }
            try
            {
                IFdtTopology fdtTopology = this.fdtContainer as IFdtTopology;
                if (fdtTopology == null)
                {
                    return;
                }
                string parentNodes = fdtTopology.GetParentNodes(this.systemTag);
                // The parent information is re-read only when the topology text has changed since
                // the last successful read.
                if (!String.IsNullOrEmpty(parentNodes) && !parentNodes.Equals(this.previousFdtDtmTopology))
                {
                    this.supportedBusCategories.Clear();
                    StringReader stringReader = new StringReader(parentNodes);
                    XmlReader parentNodesReader = XmlReader.Create(stringReader);
                    if (parentNodesReader.ReadToFollowing("DtmPrimaryParentSystemTag"))
                    {
                        string parentSystemTag = parentNodesReader.GetAttribute("systemTag");
                        if (!string.IsNullOrEmpty(parentSystemTag))
                        {
                            IDtmInformation dtmInformationInterface = fdtTopology.GetDtmForSystemTag(parentSystemTag) as IDtmInformation;
                            if (dtmInformationInterface != null)
                            {
                                string information = dtmInformationInterface.GetInformation();
                                if (String.IsNullOrEmpty(information))
                                {
                                    return;
                                }
                                using (StringReader sr = new StringReader(information))
                                {
                                    XmlReader xmlReader = XmlReader.Create(sr);
                                    this.AddSupportedBusCategories(xmlReader);
                                    xmlReader.Close();
                                }
                            }
                            // The parent DTM is released even when its interface cast failed. It
                            // is not released when the empty-information branch returns early.
                            fdtTopology.ReleaseDtmForSystemTag(parentSystemTag);
                        }
                    }
                    parentNodesReader.Close();
                    stringReader.Close();

                    // The topology is recorded only after a full pass, so an exception or early
                    // return above causes a retry on the next call.
                    this.previousFdtDtmTopology = parentNodes;
                    this.SetSupportedProtocols();
                }
            }
            catch (Exception)
            {
            }
        }

        //===================================================
        #endregion
    }
}

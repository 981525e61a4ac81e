using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture.States;
using ArchitectureLayer.Informations;
using ArchitectureLayer.Languages;
using ArchitectureLayer.Services;
using SYSATIX.PrintManager.Architecture;
using static SYSATIX.PrintManager.Tools.DataToPrintProvider;
using CommonDomain.WizardManager.Architecture;
using CommonDomain.WizardManager.Services;
using CommonTools.IO;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Informations;
using RENLAVO.SysDev.Panels;
using RENLAVO.SysDev.Scope;
using RENLAVO.SysDev.Scope.System;
using RENLAVO.SysDev.System;
using RENLAVO.SysDev.SystemTools;
using GUIManager.Architecture;
using KernelInterfaces;
using KernelInterfaces.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Tools;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Tools.Xml;

namespace RENLAVO.SysDev.Architecture
{
    public class SystemDeviceBrick : DeviceBrick, ISystemDevice, IInformationSubscriber, IAsynchronousServiceLauncher
    {
        #region == ISystemDevice  ==

        #region -- <<ConsumedPort Declaration>> --

        [ConsumedPort("LanguagesManager")]
        public ILanguagesManager languagesManager;

        [ConsumedPort("DeviceConversionPMPort")]
        public IParametersManagerPort deviceConversionPMPort;

        [ConsumedPort("WizardManagerPort")]
        public IWizardManager wizardManagerPort;

        [ConsumedPort("DevicesPMPort")]
        public IDevicesPMPort devicesPMPort;

        #endregion

        #region -- <<ProvidedService Declaration>> --

        [ProvidedService]
        private EnablePrivateDialogService enablePrivateDialogService;

        [ProvidedService]
        private GetDeviceInfoService getDeviceInfoServiceService;

        [ProvidedService]
        private GetFunctionsListService getFunctionsListService;

        [ProvidedService]
        private GetHelpInfoService getHelpInfoService;

        [ProvidedService]
        private GetServiceIdService getServiceIdService;

        [ProvidedService]
        private GetSupportedDataVersionService getSupportedDataVersionService;

        [ProvidedService]
        private GetSupportedDevicesService getSupportedDevicesService;

        [ProvidedService]
        private GetSupportedLanguagesService getSupportedLanguagesService;

        [ProvidedService]
        private GetSupportedProtocolsService getSupportedProtocolsService;

        [ProvidedService]
        private InvokeFunctionExecutionService invokeFunctionExecutionService;

        [ProvidedService]
        private PrepareToReleaseCurrentProtocolService prepareToReleaseCurrentProtocolService;

        [ProvidedService]
        private ReleaseCurrentProtocolService releaseCurrentProtocolService;

        [ProvidedService]
        private SetCurrentLanguageService setCurrentLanguageService;

        [ProvidedService]
        private SetCurrentProtocolService setCurrentProtocolService;

        [ProvidedService]
        private OnConnectionAbortedService onConnectionAbortedService;

        [ProvidedService]
        private SetDeviceInfoService setDeviceInfoService;

        [ProvidedService]
        private SetSystemGuiLabelService setSystemGuiLabelService;

        [ProvidedService]
        private SetUserInfoService setUserInfoService;

        [ProvidedService]
        private UploadService uploadService;

        [ProvidedService]
        private UploadServiceAsync uploadServiceAsync;

        [ProvidedService]
        private PrepareToReleaseCurrentProtocolAsync prepareToReleaseCurrentProtocolAsync;

        [ProvidedService]
        private DownloadService downloadService;

        [ProvidedService]
        private DownloadServiceAsync downloadServiceAsync;

        [ProvidedService]
        private ConnectService connectService;

        [ProvidedService]
        private PauseConnectService pauseConnect;

        [ProvidedService]
        private ContinueConnectService continueConnect;

        [ProvidedService]
        private RENLAVO.SysDev.System.RefreshConfiguration refreshConfiguration;

        [ProvidedService]
        private RENLAVO.SysDev.System.RemoveProjectCompare _removeProjectCompare;

        [ProvidedService]
        private DisconnectService disconnectService;

        [ProvidedService]
        private GetUserConnectionInfoService getUserConnectionInfo;

        [ProvidedService]
        private SetUserConnectionInfoService setUserConnectionInfo;

        [ProvidedService]
        private IdentifyService identifyService;

        [ProvidedService]
        private CompareInstanceData compareInstanceDataService;

        [ProvidedService]
        private GetInstanceData getInstanceDataService;

        [ProvidedService]
        private CheckIsServiceAuthorized checkIsServiceAuthorizedService;

        [ProvidedService]
        private EditTopologyService editTopologyService;

        [ProvidedService]
        private GetUIMessengerService getUIMessengerService;

        [ProvidedService]
        private IsProcessDataModified isProcessDataModified;

        [ProvidedService]
        private NotifyCommunicationTimeoutService notifyComTimeoutService;

        [ProvidedService]
        private SystemStartAcquisition systemStartAcquisition;

        [ProvidedService]
        private SystemStopAcquisition systemStopAcquisition;

        [ProvidedService]
        private SystemConfigureScope systemConfigureScope;

        [ProvidedService]
        private SystemGetScopeData systemGetScopeData;

        [ProvidedService]
        private SystemForceTriggerStart systemForceTriggerStart;

        [ProvidedService]
        private SystemForceTriggerStop systemForceTriggerStop;

        [ProvidedService]
        private ScopeSynchroService scopeSynchroService;

        [ProvidedService]
        private RENLAVO.SysDev.System.GetImportExportFormat getImportExportFormat;

        [ProvidedService]
        private Import import;

        [ProvidedService]
        private Export export;

        [ProvidedService]
        private CommandPanelDisplayService commandPanelDisplayService;

        [ProvidedService]
        private SystemGetTopologyTableToPrint systemGetTopologyTableToPrint;

        [ProvidedService]
        private RENLAVO.SysDev.System.ExportLoaderData exportLoaderData;

        [ProvidedService]
        private RENLAVO.SysDev.System.ImportLoaderData importLoaderData;

        [ProvidedService]
        private ImportPS2Data importPS2Data;

        [ProvidedService]
        private ImportConversionData importConversionData;

        [ProvidedService]
        private SystemParametersManagerServices parametersManagerServices;

        [ProvidedService]
        private SystemTopologyService topologyService;

        [ProvidedService]
        private WizardRegistrationService wizardService;

        [ProvidedService]
        private RENLAVO.SysDev.System.OnlineCompare onlineCompareService;

        [ProvidedService]
        private ManageItemListService manageItemListService;

        #endregion

        #region -- <<ProvidedInformation Declaration>> --

        [ProvidedInformation]
        private PartialTransferInfo partialTransferAllowed;

        #endregion

        #region -- <<ProvidedPort Declaration>> --

        [ProvidedPort("SystemDevicePort")]
        public SystemDevicePort systemDevicePort;

        [ProvidedService]
        private GetDtmTag getDtmTag;

        [ProvidedService]
        private SetDtmTag setDtmTag;

        [ProvidedService]
        private src.System.GetFDTName getFdtName;

        [ProvidedService]
        private RENLAVO.SysDev.System.SetSupportedProtocols setSupportedProtocols;

        [ProvidedService]
        private src.System.GoOnlineService goOnlineService;

        [ProvidedService]
        private RENLAVO.SysDev.System.CheckDeviceInReBootState checkDeviceInReBootState;

        #endregion

        #endregion

        #region Private types

        protected struct TopologyFiles
        {
            public IList<string> dependenciesFiles;
            public IList<string> pmDataBuffers;

            public void Init()
            {
                pmDataBuffers = new List<string>();
                dependenciesFiles = new List<string>();
            }
        }

        #endregion Private types

        #region Private constants

        private const string _FactorySettingsSystemDeviceInformationsParametersManagerModel = "Topology";
        private const string _MacroConfigurationsSystemDeviceInformationsParametersManagerModel = "Topology";
        private const string _IdentificationPanelGuiId = "DeviceView.TabsPanel.TopologyPanel";
        private const string _IdentificationPanelServicesManagerGuiPropertyId = "SERVICES_MANAGER";
        private const string _IdentificationPanelFunctionsManagerGuiPropertyId = "FUNCTIONS_MANAGER";
        private const string _IdentificationPanelConnectionStateAttributeGuiPropertyId = "CONNECTION_STATE_ATTRIBUTE";
        private const string _MainCommandPanelGuiId = "DeviceView.CommandPanel";
        private const string _CommandPanelFilesXmlNodePath = "UserInterfacesFiles/DeviceViewFiles/CommandPanelFiles";
        private const string _CommandPanelFileXmlNodeName = "CommandPanelFile";
        private const string _CommandPanelGuiIdXmlAttributeName = "guiId";
        private const string _CommandPanelFilePathXmlAttributeName = "configurationFilePath";
        private const string _CommandPanelArchitectureElementOwnerFunctionalPropertyId = "ARCHITECTURE_ELEMENT_OWNER";
        private const string _CommandPanelFunctionsManagerFunctionalPropertyId = "FUNCTIONS_MANAGER";
        private const string _CommandPanelInitializeCommandFunctionalPropertyId = "INITIALIZE";
        private const string _CommandPanelConfigureCommandFunctionalPropertyId = "CONFIGURE";
        private const string _CommandPanelReleaseCommandFunctionalPropertyId = "RELEASE";
        private const string _DEVICE_CONVERSION_PM_PORT_NAME = "DeviceConversionPMPort";
        private const string _DEVICE_CONVERSION_MODULE_ID = "DeviceConversionModule";
        private const string _WIZARDMANAGER_PORT_NAME = "WizardManagerPort";
        private const string _DEVICES_PM_PORT_NAME = "DevicesPMPort";
        private const string _GetTopologyTableToPrintServiceId = "SystemGetTopologyTableToPrint";
        private const ushort NO_DEVICE_STATUS = 0;
        private const ushort NO_DEVICE = 0;
        private const ushort DEVICE = 1;
        private const ushort NO_DATASET_MODIFIED = 0;
        private const ushort VALID_MODIFIED = 1;
        private const string DATA_SOURCE_DEVICE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSourceDevice.Value";
        private const string DATASET_STATE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DataSetState.Value";
        private const string DEVICE_STATUS_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#DeviceConfigurationStatus|ATB#DeviceStatus.Value";

        #endregion Private constants

        #region Private fields

        private SystemDeviceBrick.TopologyFiles topologyFiles;
        protected Dictionary<string, IAdditionalModule> loadedAdditionalModules;
        protected Dictionary<string, IDeviceBrick> loadedDeviceBricks;
        private TopologyApplied topologyAppliedHandlers;
        private bool isTopologyInitialized;
        private bool updateTopologyInProgress;
        private IConfiguration topologyCurrentConfiguration;
        private IConfiguration topologyTemporaryConfiguration;
        private IConfiguration topologyNewConfiguration;
        private IAttribute isPS3Fdt;
        private IAttribute showHideIdentificationArea;
        private IAttribute editingMode;
        private IAttribute isDirectMode;
        private IAttribute deviceStatus;
        private IAttribute dataSourceDevice;
        private IAttribute dataSetState;
        private bool topologyCreated;
        private bool isInSynchroMode;
        private bool predefinedTopoLoaded;
        private string zipppedSavedData;
        private bool m_isLoadingTranslations;
        private FileStream tempfileStream;
        private bool systemDeviceWasLoaded;

        #endregion Private fields

        #region SystemDeviceBrick.cs tout court

        #region Public events

        public event TopologyApplied TopologyApplied
        {
            add
            {
                this.topologyAppliedHandlers += value;
            }
            remove
            {
                this.topologyAppliedHandlers -= value;
            }
        }

        #endregion Public events


        #region Public properties

        public bool ModeChangingBetweenStandardAndExpert { get; set; }

        protected XmlElement SavedData
        {
            get
            {
                if (this.zipppedSavedData != null)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    string xmlString = CommonTools.IO.FilesManager.Decompress(this.zipppedSavedData);
                    xmlDoc.InnerXml = xmlString;

                    return xmlDoc.DocumentElement;
                }
                return null;
            }
            set
            {
                this.zipppedSavedData = (value != null) ? CommonTools.IO.FilesManager.Compress(value.OuterXml) : null;
            }
        }

        public bool TopologyCreated
        {
            get
            {
                return this.topologyCreated;
            }
            set
            {
                topologyCreated = value;
            }
        }

        #endregion

        #endregion

        #region Position field

        protected global::System.Collections.Generic.IDictionary<string, string> commandPanelFilePaths = new global::System.Collections.Generic.Dictionary<String, String>();

        #endregion

        #region Constructor

        private readonly global::System.Text.StringBuilder datasToPrintBuffer = new StringBuilder(ConstantValues._DataToPrintBufferDefaultLength);

        public SystemDeviceBrick()
            : base()
        {
            this.isSystemDevice = true;
            this.isTopologyInitialized = false;

            this.loadedDeviceBricks = new Dictionary<string, IDeviceBrick>();
            this.loadedAdditionalModules = new Dictionary<string, IAdditionalModule>();
            this.topologyFiles.Init();

            // set topology provider
            MyDatasToPrintProvider.RegisterProvider("Topology", new SYSATIX.PrintManager.Tools.DataToPrintProvider.GetDataToPrintFunction(this.GetTopologyDataToPrint));

            this.predefinedTopoLoaded = false;
        }

        #endregion

        #region Brick loading

        private string printableHierarchyFilePath = string.Empty;

        private string tempFilePath = string.Empty;

        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            base.Loading(architectureElementConfiguration);

            deviceId = "System";

            // Ownership
            ownerUI = new OwnerUI(this, this.deviceId);

            // Port
            this.systemDevicePort = new SystemDevicePort(this);

            this.getDeviceInfoServiceService = new GetDeviceInfoService(this);
            this.getFunctionsListService = new GetFunctionsListService(this);
            this.getHelpInfoService = new GetHelpInfoService(this);
            this.getServiceIdService = new GetServiceIdService(this);
            this.getSupportedDataVersionService = new GetSupportedDataVersionService(this);
            this.getSupportedDevicesService = new GetSupportedDevicesService(this);
            this.getSupportedLanguagesService = new GetSupportedLanguagesService(this);
            this.setCurrentLanguageService = new SetCurrentLanguageService(this);
            this.getSupportedProtocolsService = new GetSupportedProtocolsService(this);
            this.invokeFunctionExecutionService = new InvokeFunctionExecutionService(this);
            this.prepareToReleaseCurrentProtocolService = new PrepareToReleaseCurrentProtocolService(this);
            this.enablePrivateDialogService = new EnablePrivateDialogService(this);

            this.releaseCurrentProtocolService = new ReleaseCurrentProtocolService(this);
            this.setCurrentProtocolService = new SetCurrentProtocolService(this);
            this.onConnectionAbortedService = new OnConnectionAbortedService(this);
            this.setDeviceInfoService = new SetDeviceInfoService(this);

            this.setSystemGuiLabelService = new SetSystemGuiLabelService(this);

            this.identifyService = new IdentifyService(this);
            this.setUserInfoService = new SetUserInfoService(this);

            this.uploadService = new UploadService(this);
            this.uploadServiceAsync = new UploadServiceAsync(this);
            this.prepareToReleaseCurrentProtocolAsync = new PrepareToReleaseCurrentProtocolAsync(this);
            this.refreshConfiguration = new RENLAVO.SysDev.System.RefreshConfiguration(this);
            this._removeProjectCompare = new RemoveProjectCompare(this);

            this.pauseConnect = new PauseConnectService(this);
            this.continueConnect = new ContinueConnectService(this);

            this.downloadService = new DownloadService(this);
            this.downloadServiceAsync = new DownloadServiceAsync(this);

            this.systemGetTopologyTableToPrint = new SystemGetTopologyTableToPrint(this);

            this.partialTransferAllowed = new PartialTransferInfo(this);

            this.connectService = new ConnectService(this);
            this.disconnectService = new DisconnectService(this);
            this.getUserConnectionInfo = new GetUserConnectionInfoService(this);
            this.setUserConnectionInfo = new SetUserConnectionInfoService(this);

            this.getImportExportFormat = new RENLAVO.SysDev.System.GetImportExportFormat(this);
            this.import = new Import(this);
            this.export = new Export(this);

            this.exportLoaderData = new RENLAVO.SysDev.System.ExportLoaderData(this);
            this.importLoaderData = new RENLAVO.SysDev.System.ImportLoaderData(this);
            this.importPS2Data = new ImportPS2Data(this);
            this.importConversionData = new ImportConversionData(this);

            this.commandPanelDisplayService = new CommandPanelDisplayService(this);

            this.systemStartAcquisition = new SystemStartAcquisition(this);
            this.systemStopAcquisition = new SystemStopAcquisition(this);
            this.systemConfigureScope = new SystemConfigureScope(this);
            this.systemGetScopeData = new SystemGetScopeData(this);
            this.systemForceTriggerStart = new SystemForceTriggerStart(this);
            this.systemForceTriggerStop = new SystemForceTriggerStop(this);
            this.scopeSynchroService = new ScopeSynchroService(this);

            this.parametersManagerServices = new SystemParametersManagerServices(this);
            this.topologyService = new SystemTopologyService(this);
            this.wizardService = new WizardRegistrationService(this);

            this.compareInstanceDataService = new RENLAVO.SysDev.System.CompareInstanceData(this);
            this.getInstanceDataService = new RENLAVO.SysDev.System.GetInstanceData(this);
            this.getUIMessengerService = new GetUIMessengerService(this);
            this.isProcessDataModified = new IsProcessDataModified(this);
            this.onlineCompareService = new RENLAVO.SysDev.System.OnlineCompare(this);
            this.notifyComTimeoutService = new NotifyCommunicationTimeoutService(this);
            checkIsServiceAuthorizedService = new CheckIsServiceAuthorized(this);
            editTopologyService = new EditTopologyService(this);
            getDtmTag = new GetDtmTag(this);
            setDtmTag = new SetDtmTag(this);
            getFdtName = new src.System.GetFDTName(this);
            setSupportedProtocols = new SetSupportedProtocols(this);
            manageItemListService = new ManageItemListService(this);
            goOnlineService = new src.System.GoOnlineService(this);
            checkDeviceInReBootState = new RENLAVO.SysDev.System.CheckDeviceInReBootState(this);
        }

        protected override void OnLoadContext(XmlElement elementContext)
        {
            base.OnLoadContext(elementContext);

            if (elementContext != null)
            {
                IDictionary<string, IList<string>> attributesValuesPerName;

                // Topology files ================
                XmlNode topologyFilesNode = elementContext.SelectSingleNode("TopologyFiles");
                // loading the of the PM attribute files
                attributesValuesPerName = Utilities._GetXmlNodeAttributesValues(topologyFilesNode, "PMFolder", "folder");
                if (attributesValuesPerName["folder"].Count > 0)
                {
                    String pmFolderPath = attributesValuesPerName["folder"][0];
                    String absoluteFolderPath = null;
                    bool isValidFolderPath = false;
                    string zipFolderPath, newZipFolderPath;

                    if (this.kernel != null && (kernel.FilesManager.DataFolderZipped == true))
                    {
                        zipFolderPath = kernel.GetFullAbsoluteDataPath(null, pmFolderPath);
                        newZipFolderPath = zipFolderPath.Remove(zipFolderPath.IndexOf("data") + 4);
                        isValidFolderPath = File.Exists(newZipFolderPath.Replace("data", "data.zip"));
                    }
                    else
                    {
                        absoluteFolderPath = this.kernel.GetFullAbsoluteDataPath(null, pmFolderPath);

                        isValidFolderPath = Directory.Exists(absoluteFolderPath);
                    }
                    if (isValidFolderPath)
                    {
                        String[] pmFilesPaths = null;
                        if (this.kernel != null && (kernel.FilesManager.DataFolderZipped == true))
                        {
                            absoluteFolderPath = kernel.GetFullAbsoluteDataPath(null, pmFolderPath);
                            pmFilesPaths = kernel.FilesManager.GetAbsoulteDataPathFromZip(absoluteFolderPath);
                        }
                        else
                        {
                            pmFilesPaths = Directory.GetFiles(absoluteFolderPath);
                        }

                        foreach (String fileName in pmFilesPaths)
                        {
                            String absoluteFilePath = Path.Combine(absoluteFolderPath, fileName);
                            String pmFileContent = string.Empty;
                            if (this.kernel != null)
                            {
                                pmFileContent = this.kernel.FilesManager.BuildStringReader(absoluteFilePath);
                            }
                            this.topologyFiles.pmDataBuffers.Add(pmFileContent);
                        }
                    }
                }

                // loading the of the DE attribute files
                attributesValuesPerName = Utilities._GetXmlNodeAttributesValues(topologyFilesNode, "DEFolder", "folder");
                if (attributesValuesPerName["folder"].Count > 0)
                {
                    String deFolderPath = attributesValuesPerName["folder"][0];
                    String absoluteFolderPath = null;
                    bool isValidFolderPath = false;
                    string zipFolderPath, newZipFolderPath;

                    if (this.kernel != null && (kernel.FilesManager.DataFolderZipped == true))
                    {
                        zipFolderPath = kernel.GetFullAbsoluteDataPath(null, deFolderPath);
                        newZipFolderPath = zipFolderPath.Remove(zipFolderPath.IndexOf("data") + 4);
                        isValidFolderPath = File.Exists(newZipFolderPath.Replace("data", "data.zip"));
                    }
                    else
                    {
                        absoluteFolderPath = this.kernel.GetFullAbsoluteDataPath(null, deFolderPath);

                        isValidFolderPath = Directory.Exists(absoluteFolderPath);
                    }
                    if (isValidFolderPath)
                    {
                        String[] dependenciesFilesPaths = null;
                        if (this.kernel != null && (kernel.FilesManager.DataFolderZipped == true))
                        {
                            absoluteFolderPath = kernel.GetFullAbsoluteDataPath(null, deFolderPath);
                            dependenciesFilesPaths = kernel.FilesManager.GetAbsoulteDataPathFromZip(absoluteFolderPath);
                        }
                        else
                        {
                            dependenciesFilesPaths = Directory.GetFiles(absoluteFolderPath);
                        }

                        foreach (String fileName in dependenciesFilesPaths)
                        {
                            String absoluteFilePath = Path.Combine(absoluteFolderPath, fileName);
                            this.topologyFiles.dependenciesFiles.Add(absoluteFilePath);
                        }
                    }
                }

                XmlElement printableHierarchyFileElement = elementContext.SelectSingleNode("PrintableHierarchyFile") as XmlElement;
                if (printableHierarchyFileElement != null)
                {
                    this.printableHierarchyFilePath = this.kernel.GetFullAbsoluteDataPath(this, printableHierarchyFileElement.GetAttribute("file"));
                }

                XmlNode commandPanelFilesNode = elementContext.SelectSingleNode(_CommandPanelFilesXmlNodePath) as XmlElement;
                if (commandPanelFilesNode != null && commandPanelFilesNode.HasChildNodes)
                {
                    attributesValuesPerName = Utilities._GetXmlNodeAttributesValues(commandPanelFilesNode, _CommandPanelFileXmlNodeName, _CommandPanelGuiIdXmlAttributeName, _CommandPanelFilePathXmlAttributeName);
                    int count = attributesValuesPerName[_CommandPanelGuiIdXmlAttributeName].Count;
                    for (int index = 0; index < count; index++)
                    {
                        this.commandPanelFilePaths.Add(attributesValuesPerName[_CommandPanelGuiIdXmlAttributeName][index], this.kernel.GetFullAbsoluteDataPath(this, attributesValuesPerName[_CommandPanelFilePathXmlAttributeName][index]));
                    }
                }
            }
        }

        /// <summary> Registers to application governing at the Architecture phase </summary>
        protected override void Initializing()
        {
            base.Initializing();

            this.guiManager.SetHelpManagerPort(this.helpManagerPort);
            this.guiManager.SetExtraDataParametersManager(this.extraDataParametersManager);
            this.RetrieveTopologyFiles();
            this.RegisterToAttributesChanges();
            this.LoadDataInLinkedBricks();
            this.RegisterCreateTopologyServices();
            this.RegisterUpdateToplogyServices();
            this.RegisterFactorySettings();
            this.RegisterMacroConfigurations();
            this.RegisterUCServices();
            this.RegisterRefreshConfigurationService();
            this.RegisterSelectPrintableData();
            this.RegisterIdentifyInformationService();

            this.InitializeDeviceView(this.ownerUI);
            this.InitializeIdentificationPanel(this.ownerUI);
            this.InitializeCommandPanels(this.ownerUI);
            this.InitializeDevicePMTree();
#if !TRUSTEDSERVICE
            this.InitializeScope();
#endif
            this.InitializeWizards();
            this.RegisterRemoveProjectCompareService();
        }

        private void InitializeParametersList()
        {
            this.guiManager.SetFunctionalProperty(this.OwnerUI, ParameterListPanelId, "SYSTEM_DEVICE_BRICK", this);
            this.guiManager.SetFunctionalProperty(this.OwnerUI, FaultPanelId, "SYSTEM_DEVICE_BRICK", this);
        }

        protected override void InitializeDeviceView(OwnerUI ownerUI)
        {
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceViewPanel", "ShowHideIdentificationArea", this.showHideIdentificationArea);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceViewPanel", IS_PS3_FDT_INFORMATION_ID_NAME, this.isPS3Fdt);

            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceViewPanel", "FunctionManager", this.functionManager);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceViewPanel", "SYSTEM_DEVICE", this);

            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceView.StatusBarPanel", "ENVIRONMENT_PM", this.extraDataParametersManager);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceView.StatusBarPanel", "KERNEL", this.kernel);
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceView.StatusBarPanel", "DEPENDENCIES_ENGINE", this.dependenciesEngine);
            String statusBarDependenciesFile = this.kernel.GetFullAbsoluteDataPath(this, "DeviceStatusBar.GUI.DE.xml");
            this.guiManager.SetFunctionalProperty(ownerUI, "DeviceView.StatusBarPanel", "DEPENDENCIES_FILE", statusBarDependenciesFile);

            guiManager.SetFunctionalProperty(ownerUI, TOOLBAR_PANEL_ID, "ABSOLUTE_BIN_PATH", base.Kernel.GetFullAbsoluteBinPath("."));
            guiManager.SetFunctionalProperty(ownerUI, TOOLBAR_PANEL_ID, "EXTRADATA_PM_ID", this.extraDataParametersManager.PMId);

            this.commandPanelDisplayService.Initialize(null, this.functionManager);
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", "CommandPanelDisplay", "CommandPanelDisplay");

            base.InitializeDeviceView(ownerUI);
        }

        protected virtual void InitializeIdentificationPanel(OwnerUI deviceViewOwnerUI)
        {

            this.guiManager.SetFunctionalProperty(deviceViewOwnerUI, SystemDeviceBrick._IdentificationPanelGuiId, SystemDeviceBrick._IdentificationPanelFunctionsManagerGuiPropertyId, this.FunctionManager);
        }

        protected virtual void InitializeCommandPanels(OwnerUI commandPanelOwnerUI)
        {
            this.guiManager.SetFunctionalProperty(commandPanelOwnerUI, SystemDeviceBrick._MainCommandPanelGuiId, SystemDeviceBrick._CommandPanelArchitectureElementOwnerFunctionalPropertyId, this);
            this.guiManager.SetFunctionalProperty(commandPanelOwnerUI, SystemDeviceBrick._MainCommandPanelGuiId, SystemDeviceBrick._CommandPanelInitializeCommandFunctionalPropertyId, null);
            this.guiManager.SetFunctionalProperty(commandPanelOwnerUI, SystemDeviceBrick._MainCommandPanelGuiId, SystemDeviceBrick._CommandPanelFunctionsManagerFunctionalPropertyId, this.FunctionManager);

            foreach (KeyValuePair<String, String> panelAssociation in this.commandPanelFilePaths)
            {
                if (!panelAssociation.Key.Equals(SystemDeviceBrick._MainCommandPanelGuiId))
                {
                    this.guiManager.SetFunctionalProperty(commandPanelOwnerUI, panelAssociation.Key, SystemDeviceBrick._CommandPanelArchitectureElementOwnerFunctionalPropertyId, this);
                    this.guiManager.SetFunctionalProperty(commandPanelOwnerUI, panelAssociation.Key, SystemDeviceBrick._CommandPanelInitializeCommandFunctionalPropertyId, null);
                    this.guiManager.SetFunctionalProperty(commandPanelOwnerUI, panelAssociation.Key, SystemDeviceBrick._CommandPanelFunctionsManagerFunctionalPropertyId, this.FunctionManager);
                }
                this.guiManager.SetFunctionalProperty(commandPanelOwnerUI, panelAssociation.Key, SystemDeviceBrick._CommandPanelConfigureCommandFunctionalPropertyId, panelAssociation.Value);
            }
        }

        protected virtual void InitializeWizards()
        {
            this.wizardService.Initialize(this.wizardManagerPort);
        }

        private void RegisterUpdateToplogyServices()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", "EditTopologyDialog", "EditTopologyDialogService");
            this.guiManager.SetFunctionalProperty(this.OwnerUI, "EditTopologyDialog", "TOPOLOGY_PM", this.parametersManager);
            this.guiManager.SetFunctionalProperty(this.OwnerUI, "EditTopologyDialog", "SYSTEM_DEVICE", this);
            this.guiManager.SetFunctionalProperty(this.OwnerUI, "EditTopologyDialog", "MODE", "Update");
        }

        private void RegisterCreateTopologyServices()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", "CreateTopologyDialog", "CreateTopologyDialog");
            this.guiManager.SetFunctionalProperty(this.OwnerUI, "CreateTopologyDialog", "TOPOLOGY_PM", this.parametersManager);
            this.guiManager.SetFunctionalProperty(this.OwnerUI, "CreateTopologyDialog", "SYSTEM_DEVICE", this);
            this.guiManager.SetFunctionalProperty(this.OwnerUI, "CreateTopologyDialog", "MODE", "Create");
        }

        private void RegisterIdentifyInformationService()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", "IdentifyInformation", "IdentifyInformation");
        }

        private void RegisterFactorySettings()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", "SetFactorySettings", "SetFactorySettingsScreen");
            this.guiManager.SetFunctionalProperty(this.OwnerUI, "SetFactorySettingsScreen", "SYSTEM_DEVICE", this);
        }

        private void RegisterMacroConfigurations()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", "SetMacroConfigurations", "SetMacroConfigurationsScreen");
            this.guiManager.SetFunctionalProperty(this.OwnerUI, "SetMacroConfigurationsScreen", "SYSTEM_DEVICE", this);
        }

        private void RegisterRefreshConfigurationService()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.refreshConfiguration.Id, this.refreshConfiguration.Id);
        }

        private void RegisterRemoveProjectCompareService()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this._removeProjectCompare.Id, this._removeProjectCompare.Id);
        }

        private void RegisterSelectPrintableData()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", "SelectPrintableData", "SelectPrintableData");
        }

        private void RegisterUCServices()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.connectService.Id, this.connectService.Id);
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.disconnectService.Id, this.disconnectService.Id);
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.identifyService.Id, this.identifyService.Id);
        }

        private void InitializeImportExportServices()
        {
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.import.Id, this.import.Id);
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.export.Id, this.export.Id);
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.importLoaderData.Id, this.importLoaderData.Id);
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.exportLoaderData.Id, this.exportLoaderData.Id);
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.importPS2Data.Id, this.importPS2Data.Id);
            this.functionManager.RegisterFunctionService(this.deviceId + "Functions", this.importConversionData.Id, this.importConversionData.Id);
        }

        /// <summary>Store the pm and the de in a MemberTree class, and initilaize associated attributes listeners</summary>
        private void InitializeDevicePMTree()
        {
            // this device PM
            if (this.parametersManager != null)
            {
                string key = String.Empty;
                if (this.SlotId != null)
                {
                    key += this.SlotId;
                }
                key = key + ',' + this.deviceId;
                devicePMTree.SetElement(key, this.parametersManager);
#if !TRUSTEDSERVICE
                if (this.devicesPMPort != null)
                {
                    this.devicesPMPort.SetDevicesPM(devicePMTree);
                }
#endif
            }
        }

        protected override void InitializeScope()
        {
#if !TRUSTEDSERVICE
            if (this.ExtraDataParametersManager != null)
            {
                IModel extraData = this.ExtraDataParametersManager.GetModel("ExtraDataPM");

                if (extraData != null)
                {
                    IConfiguration extraDataScopeConfig = extraData.GetConfiguration("ScopeConfig");
                    if (extraDataScopeConfig != null)
                    {
                        scopeSupported = true;
                    }
                }
            }
#endif
        }

        protected override void Releasing()
        {
            this.SavedData = null;
            this.ReleaseCommandPanels();
            this.ReleaseIdentificationPanel();
            base.Releasing();
        }

        /// <summary>
        /// Checks the consistency of the components database and displays the detected errors and warnings.
        /// </summary>
        /// <returns> true if no error has been detected, otherwise false. </returns>
        public bool CheckConsistencyAlgorythm()
        {
            global::System.Text.StringBuilder RichTextBuilder = new StringBuilder();
            RichTextBuilder.AppendLine(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Courier New;}}\fs20" + "\n");
            RichTextBuilder.AppendLine(@"{\colortbl;" + "\n" + @" \red255\green158\blue61;" + "\n" + @" \red255\green0\blue0;}");

            bool error = false;
            bool dialogMustBeDisplayed = false;
            string stringPath;
            IAttribute currAtt;
            //si le device est PS3 ne pas controller la base de données
            if (IsPS3FDT())
            {
                return true;
            }

            // chargement de la base de données
            string cs_CompleteString = kernel.ReadPS3DBValueFromRoot("ComponentsDatas");

            if (cs_CompleteString == null)
            {
                stringPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#EC_000";
                currAtt = extraDataParametersManager.GetAttribute(stringPath);
                RichTextBuilder.AppendLine(@"{\pard \cf2 \b Error 000 :\b0  \par}");
                RichTextBuilder.AppendLine(currAtt.AsString());
                RichTextBuilder.Append("}");
                error = true;
                dialogMustBeDisplayed = true;
            }

            Consistency.XmlDocumentCom cs_parser = new Consistency.XmlDocumentCom();
            if (error == false)
            {
                try
                {
                    cs_parser.LoadXml(cs_CompleteString);
                }
                catch (Exception)
                {
                    stringPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#EC_000";
                    currAtt = extraDataParametersManager.GetAttribute(stringPath);
                    RichTextBuilder.AppendLine(@"{\pard \cf2 \b Error 000 :\b0  \par}");
                    RichTextBuilder.AppendLine(currAtt.AsString());
                    RichTextBuilder.Append("}");
                    error = true;
                    dialogMustBeDisplayed = true;
                }
            }
            if (error == false)
            {
                // Machanisme de test de coherence 

                Consistency.ConsistencyChecker cs_checker = new Consistency.ConsistencyChecker();
                Consistency.ErrorList list = cs_checker.CheckConsistency(cs_parser);


                // Si erreur ou warning : ouverture de la fenetre d'affichage des errors
                if (list.hasErrors == true) // there are errors or warnings
                {
                    dialogMustBeDisplayed = true;
                    // Affichage de la fenetre des erreurs de consistance.
                    XmlDocument ErrorList = new XmlDocument();
                    list.DumpToXml(ErrorList);


                    XmlNodeList errorNodes = ErrorList.DocumentElement.GetElementsByTagName("Error");

                    foreach (XmlNode myError in errorNodes)
                    {
                        // find text error message in extraData 
                        string errormessage;
                        if (Int32.Parse(myError.Attributes["code"].Value) < 100) // that is an Error
                        {
                            error = true;
                            errormessage = @"{\pard \cf2 \b Error " + myError.Attributes["code"].Value + @" :\b0  \par}";
                        }
                        else
                        {
                            errormessage = @"{\pard \cf1 \b Warning " + myError.Attributes["code"].Value + @" :\b0  \par}";
                        }

                        stringPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#EC_" + myError.Attributes["code"].Value;
                        currAtt = extraDataParametersManager.GetAttribute(stringPath);
                        RichTextBuilder.AppendLine(errormessage);
                        RichTextBuilder.AppendLine(@"{\pard ");
                        XmlNodeList dataList = myError.ChildNodes;
                        switch (dataList.Count)
                        {
                            case 0:
                                RichTextBuilder.Append(currAtt.AsString());
                                break;
                            case 1:
                                RichTextBuilder.Append(string.Format(currAtt.AsString(), dataList[0].Attributes["value"].Value));
                                break;
                            case 2:
                                RichTextBuilder.Append(string.Format(currAtt.AsString(), @"\b " + dataList[0].Attributes["value"].Value + @" \b0", @"\b " + dataList[1].Attributes["value"].Value + @" \b0"));
                                break;
                            case 3:
                                RichTextBuilder.Append(string.Format(currAtt.AsString(), @"\b " + dataList[0].Attributes["value"].Value + @" \b0", @"\b " + dataList[1].Attributes["value"].Value + @" \b0", @"\b " + dataList[2].Attributes["value"].Value + @" \b0"));
                                break;
                        }
                        RichTextBuilder.Append(@" \par}");
                        RichTextBuilder.AppendLine(@"{\pard  \par}");
                    }
                    RichTextBuilder.Append("}");
                }// end if (list.hasErrors == true) // there are errors or warnings

            }// end if (error == false)

            if (dialogMustBeDisplayed)
            {
                stringPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConsistencyErrorMessages|ATB#ConsistencyError";
                currAtt = extraDataParametersManager.GetAttribute(stringPath);
                currAtt.ChangeFromString(this, RichTextBuilder.ToString());
                Form dialogForm = new Form();
                ErrorDialogPanel wndDialog = new ErrorDialogPanel(RichTextBuilder.ToString(), dialogForm);
                wndDialog.Dock = DockStyle.Fill;
                dialogForm.Size = wndDialog.Size;
                dialogForm.Controls.Add(wndDialog);
                dialogForm.ShowDialog();
            }// end if (dialogMustBeDisplayed)

            // Arret de l'appli
            if (error)
            {
                this.functionManager.ProhibitAllFunctions();
            }

            return !error;
        }

        public bool IsPS3FDT()
        {
            if (this.kernel.InformationsManager == null)
            {
                return false;
            }
            return this.isPS3Fdt.AsBoolean();
        }

        protected override void ReleaseDeviceView()
        {
            base.ReleaseDeviceView();

            this.kernel.ServicesManager.ExecuteInternalService("DeviceView.TabsPanel.RemoveAttributeProvider", this.parametersManager);

            this.guiManager.SetFunctionalProperty("UNREGISTER_CLIENT#" + this.deviceId, new object[] { this.ownerUI.UIOwnerId });
            this.guiManager.SetFunctionalProperty(this.OwnerUI, TOOLBAR_PANEL_ID, "REMOVE_TOOLBAR", this.deviceId + "Functions");
        }

        protected virtual void ReleaseIdentificationPanel()
        {}

        protected virtual void ReleaseCommandPanels()
        {
            foreach (KeyValuePair<String, String> panelAssociation in this.commandPanelFilePaths)
            {
                if (!panelAssociation.Key.Equals(SystemDeviceBrick._MainCommandPanelGuiId))
                {
                    this.guiManager.SetFunctionalProperty(this.OwnerUI, panelAssociation.Key, SystemDeviceBrick._CommandPanelReleaseCommandFunctionalPropertyId, null);
                }
            }

            this.guiManager.SetFunctionalProperty(this.OwnerUI, SystemDeviceBrick._MainCommandPanelGuiId, SystemDeviceBrick._CommandPanelReleaseCommandFunctionalPropertyId, null);
        }

        protected override void LoadDataInLinkedBricks()
        {
            base.LoadDataInLinkedBricks();

            this.printManager.SetPrintableDataHierarchy(this.printableHierarchyFilePath);
        }

        protected override void LoadPMAndDE()
        {
            if (this.parametersManager != null)
            {
                // loading model skeletons
                foreach (string parametersManagerModelFile in parametersManagerModelFiles)
                {
                    this.parametersManager.LoadModelFromResource(this.deviceId, parametersManagerModelFile);
                }

                this.parametersManager.LoadModelsFromFiles(null, this.topologyFiles.pmDataBuffers);
                this.topologyFiles.pmDataBuffers.Clear();
                this.topologyFiles.pmDataBuffers = null;

                // loading saved attributes and parameters
                XmlElement savedDatasElement = this.SavedData;
                if (savedDatasElement != null)
                {
                    XmlNode savedModelData = savedDatasElement.SelectSingleNode(SystemDeviceBrick._SavedDatasParametersManagerModelsDatasXPath);
                    if (savedModelData != null)
                    {
                        this.parametersManager.LoadModelFromResource(null, savedModelData.OuterXml);
                    }
                }
            }

            if (this.dependenciesEngine != null)
            {
                if (this.parametersManager != null)
                {
                    this.dependenciesEngine.RegisterAttributeProvider(this.parametersManager);
                }

                int count = this.topologyFiles.dependenciesFiles.Count;
                for (int index = 0; index < count; index++)
                {
                    dependenciesEngine.LoadDependenciesFile(this.topologyFiles.dependenciesFiles[index], true);
                }

                foreach (string deFile in dependenciesEngineFiles)
                {
                    this.dependenciesEngine.LoadDependencies(this.deviceId, deFile, true);
                }

                this.topologyFiles.dependenciesFiles.Clear();
                this.topologyFiles.dependenciesFiles = null;
            }

            this.LoadEnvironmentPM();
        }

        private void LoadEnvironmentPM()
        {
            string extradataPmPath = this.kernel.GetFullAbsoluteDataPath(this, "Environment.PM.xml");
            this.ExtraDataParametersManager.LoadModelFromResource(this.deviceId, extradataPmPath);
            this.isPS3Fdt = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt");
            this.isDirectMode = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsDirectMode");
            this.showHideIdentificationArea = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ShowHideIdentificationArea");
            this.editingMode = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#EditingMode");
            this.editingMode.ValueChanged += new IAttributeValueChangedHandler(this.OnEditingModeChanged);

            this.deviceStatus = extraDataParametersManager.GetAttribute(SystemDeviceBrick.DEVICE_STATUS_PATH);
            this.dataSourceDevice = extraDataParametersManager.GetAttribute(SystemDeviceBrick.DATA_SOURCE_DEVICE_PATH);
            this.dataSetState = extraDataParametersManager.GetAttribute(SystemDeviceBrick.DATASET_STATE_PATH);

            this.GetRootDevice();

            // Register to Attribute changing
            EnumAttribute<uint> synchronizedAttribute = (EnumAttribute<uint>)this.ExtraDataParametersManager.GetAttribute(SystemDeviceBrick._SynchronizedAttributeParametersManagerPath);
            synchronizedAttribute.ValueChanged += this.OnSynchronizationChanged;

            IAttribute userLevelAttribute = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#ProjectInformation|PRM#UserInformation|ATB#UserLevel");
            userLevelAttribute.ValueChanged += new IAttributeValueChangedHandler(userLevelAtt_ValueChanged);
            userLevelAtt_ValueChanged(null, userLevelAttribute);
        }

        private void userLevelAtt_ValueChanged(object sender, IAttribute attribute)
        {
            string enumValueId = attribute.AsString();
            UserLevel userLevel;
            switch (enumValueId)
            {
                case "observer":
                    userLevel = UserLevel.Observer;
                    functionManager.DisableFunctions(new string[] { "EditTopologyDialog" });
                    break;
                case "operator":
                    userLevel = UserLevel.Operator;
                    break;
                case "maintenance":
                    userLevel = UserLevel.Maintenance;
                    break;
                case "planningEngineer":
                    userLevel = UserLevel.PlanningEngineer;
                    break;
                default:
                    userLevel = UserLevel.Observer;
                    break;
            }
            kernel.UserLevel = userLevel;
        }

        protected void RetrieveTopologyFiles()
        {
        }

        public override void Start()
        {
            bool alreadyInited = this.BrickIsAlreadyStarted;
            base.Start();

            if (!alreadyInited)
            {
                this.StartTopologyCreation();
                this.CheckConsistencyAlgorythm();
            }
        }

        protected override void OnPostLoadData()
        {
            bool alreadyInited = this.BrickIsAlreadyStarted;

            // data imported after the predefined topology was created: its modules are unloaded,
            // so that the topology and the values of the data are created as a loaded project's
            if (alreadyInited && this.predefinedTopoLoaded)
            {
                List<string> modulesToRemove = new List<string>(this.loadedDeviceBricks.Keys);
                modulesToRemove.AddRange(this.loadedAdditionalModules.Keys);
                Dictionary<string, string> toRemoveList = new Dictionary<string, string>();
                modulesToRemove.ForEach(moduleKey => toRemoveList.Add(moduleKey, moduleKey));
                base.Kernel.ServicesManager.ExecuteInternalService("TopologyService", TopologyServiceType.BeforeTopologyUpdate, toRemoveList, new Dictionary<string, string>());
                base.Kernel.ModulesManager.UpdateDynamicModules(modulesToRemove, null, null);
                base.Kernel.ServicesManager.ExecuteInternalService("TopologyService", TopologyServiceType.AfterTopologyUpdate, toRemoveList, new Dictionary<string, string>());
                this.isTopologyInitialized = false;
            }

            // if the brick is already started but Topology not created, that means it happen after loading
            // so we get the module and the context to load the subdevices
            if (alreadyInited && !this.isTopologyInitialized)
            {
                this.StartTopologyCreation();
            }
        }

        private void StartTopologyCreation()
        {
            // get data from kernel
            XmlElement savedDatasElement = this.SavedData;

            if (savedDatasElement != null && !savedDatasElement.Equals(string.Empty))
            {
                IConfiguration currentConfiguration = this.parametersManager.GetElement("MDL#Topology|CFG#System_Current") as IConfiguration;

                if (currentConfiguration != null)
                {
                    foreach (IConfiguration subConfiguration in currentConfiguration.GetSubConfigurations())
                    {
                        this.CleanCurrentConfiguration(subConfiguration);
                    }
                }

                // create device and subdevices 
                this.UpdateTopology();

                // copy data from New to Current
                this.CopyConfigurationFromNewToCurrent();
            }

            // set paths for printing
            // set attributes path used for preinstaniate and identval
            this.FactorySettingsGroupHierarchyDeviceLabelId = ElementPath._CreatePathFromNodes(new string[] {
                                                              this.ParametersManager.PMId,
                                                              ElementPath._CreateNode("MDL", "Topology"),
                                                              ElementPath._CreateNode("CFG", "DeviceIdentificationData"),
                                                              ElementPath._CreateNode("ATB", "DeviceName") });
            // set attributes path used for macro config 
            this.MacroConfigurationsGroupHierarchyDeviceLabelId = ElementPath._CreatePathFromNodes(new string[] {
                                                         this.ParametersManager.PMId,
                                                         ElementPath._CreateNode("MDL", "Topology"),
                                                         ElementPath._CreateNode("CFG", "DeviceIdentificationData"),
                                                         ElementPath._CreateNode("ATB", "DeviceName") });
        }

        private void CopyConfigurationFromNewToCurrent()
        {
            IModel topologyModel = this.parametersManager.GetModel("Topology");
            IConfiguration currentConfiguration = this.GetTopologyConfiguration(topologyModel, "Current");
            IConfiguration newConfiguration = GetTopologyConfiguration(topologyModel, "New");

            ModelCopier modelCopier = new ModelCopier();
            modelCopier.SourceKeyword = "New";
            modelCopier.DestinationKeyword = "Current";
            modelCopier.CopyConfiguration(newConfiguration, currentConfiguration);
        }

        private IConfiguration GetTopologyConfiguration(IModel topologyModel, string configurationType)
        {
            string configurationName = this.BuildSystemConfigurationName(configurationType);
            return topologyModel.GetConfiguration(configurationName);
        }

        protected override void RegisterToAttributesChanges()
        {
        }

        private string BuildSystemConfigurationName(string configurationType)
        {
            return "System_" + configurationType;
        }

        private void CleanCurrentConfiguration(IConfiguration configuration)
        {
            IList<IParameter> parameters = configuration.GetParameters();

            foreach (IParameter parameter in parameters)
            {
                Dictionary<string, IExtendedAttribute> attributes = parameter.GetAttributes();

                if (attributes != null)
                {
                    foreach (IAttribute attribute in attributes.Values)
                    {
                        attribute.ChangeFromString(this, "");
                    }
                }
            }

            IAttribute deviceModuleToLoad = configuration.GetAttribute("DeviceModuleToLoad");
            deviceModuleToLoad.ChangeFromString(this, "{}"); // attribute is a list of string

            IAttribute additionalModuleToLoad = configuration.GetAttribute("AdditionalModulesToLoad");
            additionalModuleToLoad.ChangeFromString(this, "{}"); // attribute is a list of string

            foreach (IConfiguration subConfiguration in configuration.GetSubConfigurations())
            {
                CleanCurrentConfiguration(subConfiguration);
            }
        }

        protected override void DoSave(XmlElement deviceDataElement)
        {
            XmlDocument ownerDocument = deviceDataElement.OwnerDocument;
            bool isFirstDevice = true;

            foreach (IDeviceBrick device in this.loadedDeviceBricks.Values)
            {
                if (isFirstDevice)
                {
                    // topology data are saved once, before the first device
                    XmlElement parametersManagerDataElement = ownerDocument.CreateElement(_ParametersManagerDataNodeName);
                    parametersManagerDataElement.SetAttribute(_ParametersManagerDataVersionAttributeName, _ParametersManagerDataVersionAttributeDefaultValue);
                    string topologyData = this.parametersManager.SaveModelData("Topology");
                    parametersManagerDataElement.InnerXml = topologyData;
                    deviceDataElement.AppendChild(parametersManagerDataElement);

                    XmlElement rootElement = deviceDataElement;
                    XmlNode parentNode = deviceDataElement.ParentNode;
                    if (parentNode != null)
                    {
                        XmlNode grandParentNode = parentNode.ParentNode;
                        if (grandParentNode != null)
                        {
                            XmlElement grandParentElement = grandParentNode as XmlElement;
                            if (grandParentElement != null)
                            {
                                rootElement = grandParentElement;
                            }
                        }
                    }

                    // supported values are not saved
                    XmlNodeList supportedValuesNodes = rootElement.SelectNodes(".//Prop[@valueId=\"SupportedValues\"]");
                    foreach (XmlElement supportedValuesElement in supportedValuesNodes)
                    {
                        XmlNode supportedValuesParent = supportedValuesElement.ParentNode;
                        supportedValuesParent.RemoveChild(supportedValuesElement);
                    }
                }

                XmlElement deviceElement = ownerDocument.CreateElement(_DeviceDataNodeName);
                deviceDataElement.AppendChild(deviceElement);
                IModule deviceModule = (IModule)((DeviceBrick)device).ArchitectureOwner;
                deviceElement.SetAttribute("deviceId", deviceModule.FullId);
                deviceModule.Save(deviceElement);
                isFirstDevice = false;
            }

            foreach (IAdditionalModule additionalModule in this.loadedAdditionalModules.Values)
            {
                XmlElement additionalModuleElement = ownerDocument.CreateElement("AdditionalModuleData");
                deviceDataElement.AppendChild(additionalModuleElement);
                additionalModuleElement.SetAttribute("additionalModuleId", additionalModule.FullId);
                additionalModule.Save(additionalModuleElement);
            }

            this.dataSetState.ChangeFrom(this, SystemDeviceBrick.NO_DATASET_MODIFIED);
        }

        public void RegisterDevice(IDeviceBrick newDevice)
        {
            string newDeviceId = newDevice.DeviceId;
            if (!this.loadedDeviceBricks.ContainsKey(newDeviceId))
            {
                this.loadedDeviceBricks.Add(newDeviceId, newDevice);
            }
        }

        public void UnregisterDevice(IDeviceBrick deviceToUnregister)
        {
            string unregisteredDeviceId = deviceToUnregister.DeviceId;
            IDeviceBrick parentDevice = deviceToUnregister.ParentDevice;
            if (parentDevice != null)
            {
                parentDevice.SetSubDevice(null, unregisteredDeviceId, null);
            }
            this.loadedDeviceBricks.Remove(unregisteredDeviceId);
        }

        public void RegisterAdditionalModule(IAdditionalModule newModule)
        {
            string newModuleId = newModule.AdditionalModuleId;
            if (!this.loadedAdditionalModules.ContainsKey(newModuleId))
            {
                this.loadedAdditionalModules.Add(newModuleId, newModule);
            }
        }

        public void UnregisterAdditionalModule(IAdditionalModule moduleToUnregister)
        {
            string unregisteredModuleId = moduleToUnregister.AdditionalModuleId;
            IDeviceBrick associatedDevice = moduleToUnregister.AssociatedDevice;
            if (associatedDevice != null)
            {
                associatedDevice.SetAdditionalModule(unregisteredModuleId, null);
            }
            this.loadedAdditionalModules.Remove(unregisteredModuleId);
        }

        private void UpdateTopology(object obj)
        {
            this.UpdateTopology();
        }

        public void UpdateTopology()
        {
            this.updateTopologyInProgress = true;
            if (!this.IsPS3FDT())
            {
                this.FunctionManager.DisableFunctions(new string[] { "Configuration" });
            }
            this.functionManager.EnableNotifications(false);

            XmlDocument savedModulesData = null;
            XmlDocument tempModulesData = null;
            string systemTag = string.Empty;

            if (this.ModeChangingBetweenStandardAndExpert)
            {
                if (this.kernel.StatesManager.FunctionCanBeLaunched(Functions.SaveData))
                {
                    this.kernel.StatesManager.ChangeCondition(Conditions.SaveRequested, true);
                    try
                    {
                        if (this.kernel.StatesManager.WaitForState(States.SavingAllowed))
                        {
                            savedModulesData = base.Kernel.ModulesManager.SaveModulesData();
                        }
                    }
                    catch (Exception)
                    {
                        this.kernel.ServicesManager.NotifyError(ErrorLevel.Fatal, "error while saving the data");
                    }
                    this.kernel.StatesManager.ChangeCondition(Conditions.SaveRequested, false);
                }

                string tempFolderPath = Path.GetTempPath();
                systemTag = this.kernel.SystemTag;
                this.tempFilePath = Path.Combine(tempFolderPath, systemTag);
                if (File.Exists(this.tempFilePath))
                {
                    if (this.tempfileStream != null)
                    {
                        this.tempfileStream.Close();
                    }
                    tempModulesData = new XmlDocument();
                    tempModulesData.XmlResolver = null;
                    tempModulesData.Load(this.tempFilePath);
                }
            }

            IModel topologyModel = this.parametersManager.GetModel("Topology");
            IConfiguration newConfiguration = topologyModel.GetConfiguration("System_New");
            IConfiguration currentConfiguration = topologyModel.GetConfiguration("System_Current");
            Dictionary<string, string> toRemoveList = new Dictionary<string, string>();
            Dictionary<string, string> toAddList = new Dictionary<string, string>();

            foreach (IConfiguration newSubConfiguration in newConfiguration.GetSubConfigurations())
            {
                IConfiguration currentSubConfiguration = currentConfiguration.GetSubConfiguration(_BuildSlotId(newSubConfiguration.Id) + "_Current");
                this.AnalyzeConfigurations(string.Empty, currentSubConfiguration, newSubConfiguration, ref toRemoveList, ref toAddList);
            }

            base.Kernel.ServicesManager.ExecuteInternalService("TopologyService", TopologyServiceType.BeforeTopologyUpdate, toRemoveList, toAddList);

            List<string> modulesToRemove = new List<string>();
            foreach (string moduleKey in toRemoveList.Keys)
            {
                modulesToRemove.Add(moduleKey);
            }

            string moduleDocument = this.CreateModuleDocument(toAddList);
            string contextDocument = this.CreateContextDocument(toAddList);
            bool hasModulesToRemove = modulesToRemove.Count != 0;
            bool hasModulesToAdd = moduleDocument != null;

            if (hasModulesToRemove || hasModulesToAdd)
            {
                base.Kernel.ModulesManager.UpdateDynamicModules(modulesToRemove, moduleDocument, contextDocument);
                this.functionManager.EnableNotifications(false);
            }

            if (hasModulesToAdd)
            {
                foreach (IConfiguration newSubConfiguration in newConfiguration.GetSubConfigurations())
                {
                    this.LinkDevices(string.Empty, newSubConfiguration, this, toAddList);
                }

                bool initializeDevice = true;
                if (this.SavedData == null && !this.isTopologyInitialized)
                {
                    this.UpdateModulesFromSavedData(this.SavedData, toAddList, initializeDevice);
                }
                else if (this.SavedData != null && !this.isTopologyInitialized)
                {
                    initializeDevice = true;
                    this.UpdateModulesFromSavedData(this.SavedData, toAddList, initializeDevice);
                    this.SavedData = null;
                }
                else if (this.ModeChangingBetweenStandardAndExpert)
                {
                    if (tempModulesData != null)
                    {
                        string zippedTempData = tempModulesData.DocumentElement.InnerXml;
                        XmlDocument tempData = new XmlDocument();
                        tempData.InnerXml = CommonTools.IO.FilesManager.Decompress(zippedTempData);
                        this.kernel.ModulesManager.LoadModulesData(tempData);
                        initializeDevice = false;
                        this.UpdateModulesFromSavedData(this.SavedData, toAddList, initializeDevice);
                        this.SavedData = null;
                    }

                    if (savedModulesData != null)
                    {
                        string zippedSavedModulesData = savedModulesData.DocumentElement.InnerXml;
                        XmlDocument modulesData = new XmlDocument();
                        modulesData.InnerXml = CommonTools.IO.FilesManager.Decompress(zippedSavedModulesData);
                        this.kernel.ModulesManager.LoadModulesData(modulesData);
                        initializeDevice = true;
                        this.UpdateModulesFromSavedData(this.SavedData, toAddList, initializeDevice);
                        this.SavedData = null;

                        if (File.Exists(this.tempFilePath))
                        {
                            if (this.tempfileStream != null)
                            {
                                this.tempfileStream.Close();
                            }
                            File.Delete(this.tempFilePath);
                        }
                        savedModulesData.Save(this.tempFilePath);
                        this.tempfileStream = new FileStream(this.tempFilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                    }
                }
                else
                {
                    initializeDevice = true;
                    this.UpdateModulesFromSavedData(this.SavedData, toAddList, initializeDevice);
                }
            }

            this.functionManager.EnableNotifications(true);
            base.Kernel.ModulesManager.PostInitializeDynamicModules();

            if (this.subDevices.Count != 0)
            {
                this.TopologyUpdated();
            }

            this.m_isLoadingTranslations = true;
            this.languagesManager.Activate();
            this.m_isLoadingTranslations = false;

            if (this.isDirectMode != null)
            {
                this.isDirectMode.ChangeFrom(this, true);
            }

            if (this.topologyAppliedHandlers != null)
            {
                this.topologyAppliedHandlers();
            }

            if (hasModulesToAdd)
            {
                this.isTopologyInitialized = true;
            }

            base.Kernel.ServicesManager.ExecuteInternalService("TopologyService", TopologyServiceType.AfterTopologyUpdate, toRemoveList, toAddList);
            base.Kernel.NotifyArchitectureUpdated();
            this.updateTopologyInProgress = false;

            if (!this.IsPS3FDT())
            {
                this.FunctionManager.EnableFunctions(new string[] { "Configuration" });
            }

            this.guiManager.SetFunctionalProperty("DeviceViewPanel", "TopologyChanged", this.TopologyCreated);
            if (this.ModeChangingBetweenStandardAndExpert)
            {
                this.guiManager.SetFunctionalProperty("DeviceViewPanel", "RELOAD_COMMANDPANEL", "");
                this.ModeChangingBetweenStandardAndExpert = false;
            }

            if (this.kernel != null && this.kernel.FilesManager != null)
            {
                this.kernel.FilesManager.DisposeZipFile();
            }
        }

        private void UpdateModulesFromSavedData(XmlElement savedData, Dictionary<string, string> toAddList, bool initializeDevice)
        {
            Dictionary<string, XmlElement> modulesDataPerId = null;

            if (savedData != null && !savedData.IsEmpty)
            {
                modulesDataPerId = new Dictionary<string, XmlElement>();

                XmlNodeList deviceDataNodes = savedData.SelectNodes("./DeviceData/DeviceData");
                foreach (XmlElement deviceDataElement in deviceDataNodes)
                {
                    string savedDeviceId = deviceDataElement.GetAttribute("deviceId");
                    XmlNodeList moduleDataNodes = deviceDataElement.GetElementsByTagName("ModuleData");
                    modulesDataPerId.Add(savedDeviceId, (XmlElement)moduleDataNodes[0]);
                }

                XmlNodeList additionalModuleDataNodes = savedData.SelectNodes("./DeviceData/AdditionalModuleData");
                foreach (XmlElement additionalModuleDataElement in additionalModuleDataNodes)
                {
                    string savedAdditionalModuleId = additionalModuleDataElement.GetAttribute("additionalModuleId");
                    XmlNodeList moduleDataNodes = additionalModuleDataElement.GetElementsByTagName("ModuleData");
                    modulesDataPerId.Add(savedAdditionalModuleId, (XmlElement)moduleDataNodes[0]);
                }
            }

            foreach (string moduleKey in toAddList.Keys)
            {
                if (this.loadedDeviceBricks.ContainsKey(moduleKey))
                {
                    IDeviceBrick device = this.loadedDeviceBricks[moduleKey];
                    if (modulesDataPerId != null)
                    {
                        IModule deviceModule = (IModule)((DeviceBrick)device).ArchitectureOwner;
                        string moduleFullId = deviceModule.FullId;
                        if (modulesDataPerId.ContainsKey(moduleFullId))
                        {
                            deviceModule.LoadData(modulesDataPerId[moduleFullId]);
                        }
                    }

                    if (initializeDevice)
                    {
                        device.InitializeDevice(this);
                        this.SetProtocol(device);
                    }
                }
                else if (this.loadedAdditionalModules.ContainsKey(moduleKey))
                {
                    IAdditionalModule additionalModule = this.loadedAdditionalModules[moduleKey];
                    if (modulesDataPerId != null)
                    {
                        string moduleFullId = additionalModule.FullId;
                        if (modulesDataPerId.ContainsKey(moduleFullId))
                        {
                            additionalModule.LoadData(modulesDataPerId[moduleFullId]);
                        }
                    }
                    additionalModule.InitializeModule();
                }
            }
        }

        private void SetProtocol(IDeviceBrick device)
        {
            string workingProtocol = this.protocolsManager.GetWorkingPhysicalProtocol();
            this.protocolsManager.GetActiveProtocol();
            if (workingProtocol != null)
            {
                device.UpdateDeviceServices(workingProtocol);
            }
        }

        protected virtual void TopologyUpdated()
        {
            this.FdtDtmContextTopologyCreated();
        }

        private void LoadConversionModule(object obj)
        {
            this.LoadConversionModule();
        }

        public void LoadConversionModule()
        {
            this.functionManager.EnableNotifications(false);
            string moduleDocument = this.CreateDeviceConversionModuleDocument();
            string contextDocument = this.CreateDeviceConversionContextDocument();
            base.Kernel.ModulesManager.UpdateDynamicModules(null, moduleDocument, contextDocument);
            this.functionManager.EnableNotifications(true);
        }

        private void UnloadConversionModule(object obj)
        {
            this.UnloadConversionModule();
        }

        public void UnloadConversionModule()
        {
            this.functionManager.EnableNotifications(false);
            List<string> modulesToRemove = new List<string>();
            modulesToRemove.Add(SystemDeviceBrick._DEVICE_CONVERSION_MODULE_ID);
            base.Kernel.ModulesManager.UpdateDynamicModules(modulesToRemove, null, null);
            this.functionManager.EnableNotifications(true);
        }

        private void OnIsPS3FdtStateChanged(object sender, IAttribute attribute)
        {
            this.functionManager.EnableNotifications(false);
            if (this.IsPS3FDT())
            {
                this.functionManager.HideFunctions(new string[] { "Configuration", "DeepIdentify", "SelectPrintableData", "Observe", "Connect" });
            }
            this.functionManager.EnableNotifications(true);
        }

        protected void FdtDtmContextTopologyCreated()
        {
            if (this.TopologyCreated)
            {
                return;
            }

            if (this.SubDevices.Count > 0)
            {
                this.TopologyCreated = true;
            }
            else
            {
                this.TopologyCreated = false;
            }

            this.FunctionManager.EnableNotifications(false);
            this.FunctionManager.HideFunctions(new string[] { "CreateTopologyDialog", "DeepIdentify", "IdentifyInformation" });
            this.FunctionManager.ShowFunctions(new string[] { "SetFactorySettings", "SetMacroConfigurations", "EditTopologyDialog", "Oscilloscope" });
            if (!this.IsPS3FDT())
            {
                this.FunctionManager.ShowFunctions(new string[] { "SelectPrintableData", "Connect" });
            }

            foreach (IDeviceBrick subDevice in this.SubDevices.Values)
            {
                this.UpdateVibilityOfFunctions(subDevice, FdtDtmContextPhase.TopologyCreated);
            }

            this.SpecificFdtDtmcontextTopologyCreated();

            this.extraDataParametersManager.GetAttribute(SystemDeviceBrick._SynchronizedAttributeParametersManagerPath).ValueChanged += new IAttributeValueChangedHandler(this.SwitchSynchronization);

            IAttribute fdtSynchronizedDtmAttribute = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#FDTSynchronizedDTM");
            if (fdtSynchronizedDtmAttribute != null)
            {
                fdtSynchronizedDtmAttribute.ValueChanged += new IAttributeValueChangedHandler(this.FDTCurrentSyncDtmChanged);
            }
            this.FunctionManager.EnableNotifications(true);
        }

        private void UpdateVibilityOfFunctions(IDeviceBrick brick, FdtDtmContextPhase phase)
        {
            object[] functionsIds = brick.ExecuteSynchronousDeviceService("GetFunctionsIdToHideOrShow", phase);
            this.FunctionManager.ShowFunctions((string[])functionsIds[0]);
            this.FunctionManager.HideFunctions((string[])functionsIds[1]);

            if (phase == FdtDtmContextPhase.SwitchToConnectedMode)
            {
                this.FunctionManager.ShowFunctions(new string[] { "RefreshConfiguration" });
            }
            if (phase == FdtDtmContextPhase.SwitchToDisconnectedMode)
            {
                this.FunctionManager.HideFunctions(new string[] { "RefreshConfiguration" });
            }
            if (this.IsPS3FDT())
            {
                this.FunctionManager.HideFunctions(new string[] { "Configuration" });
            }
        }

        public void SwitchSynchronization(object sender, IAttribute synchronizedAttribute)
        {
            string synchronizedValue = synchronizedAttribute.AsString();
            if (synchronizedValue == SystemDeviceBrick._SynchronizedAttributeEnumYesId)
            {
                foreach (IDeviceBrick subDevice in this.SubDevices.Values)
                {
                    this.UpdateVibilityOfFunctions(subDevice, FdtDtmContextPhase.SwitchToConnectedMode);
                }
                this.FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "false");
                this.FunctionManager.ChangeFunctionState("SystemFunctions", "Disconnect", "Status.enabled", "true");
                if (!this.IsPS3FDT())
                {
                    this.FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.hidden", "true");
                    this.FunctionManager.ChangeFunctionState("SystemFunctions", "Disconnect", "Status.hidden", "false");
                }
                this.dataSourceDevice.ChangeFrom(this, SystemDeviceBrick.DEVICE);
                return;
            }

            foreach (IDeviceBrick subDevice in this.SubDevices.Values)
            {
                subDevice.ExecuteSynchronousDeviceService("GetFunctionsIdToHideOrShow", FdtDtmContextPhase.SwitchToDisconnectedMode);
                this.UpdateVibilityOfFunctions(subDevice, FdtDtmContextPhase.SwitchToDisconnectedMode);
            }
            this.FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "true");
            this.FunctionManager.ChangeFunctionState("SystemFunctions", "Disconnect", "Status.enabled", "false");
            if (!this.IsPS3FDT())
            {
                this.FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.hidden", "false");
                this.FunctionManager.ChangeFunctionState("SystemFunctions", "Disconnect", "Status.hidden", "true");
            }
            this.dataSourceDevice.ChangeFrom(this, SystemDeviceBrick.NO_DEVICE);
        }

        private void FDTCurrentSyncDtmChanged(object sender, IAttribute fdtCurrentSyncDtmAttrib)
        {
            string synchronizedDtmId = fdtCurrentSyncDtmAttrib.AsString();
            if (string.IsNullOrEmpty(synchronizedDtmId))
            {
                this.FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "true");
                return;
            }

            if (synchronizedDtmId.Equals(this.kernel.InformationsManager.GetDtmId(), StringComparison.InvariantCultureIgnoreCase))
            {
                this.FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "true");
                return;
            }

            this.FunctionManager.ChangeFunctionState("SystemFunctions", "Connect", "Status.enabled", "false");
        }

        private void SpecificFdtDtmcontextTopologyCreated()
        {
        }

        private const int _FactorySettingsHierarchyStringDefaultLength = 8192;
        private const string _FactorySettingsXsdPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.SGH.xsd";
        private const string _FunctionNameGetFactorySettings = "GetFactorySettings";
        private const string _ErrorMsgInvalidReturnedFactorySettingsXmlDocument = "{0}-{1} : the returned xml document xml is not valid according to the \"{2}\" schema.";
        /// <summary> Value of system device information  <see cref="ArchitectureLayer.Informations.DomainInformation"/>
        /// that identifiers this device as a PS3 FDT </summary>
        private const string FDT_INFORMATION_DOMAIN_NAME = "FDT";
        /// <summary>
        /// Name of the Prm. This parameter is status (server ready to use or not) from special software 
        /// that provides service for FDT components.
        /// </summary>
        private const string CET_FRAME_INFORMATION_DOMAIN_NAME = "Cet.FrameDtm";
        /// <summary> Information Id that identifiers PS3 FDT </summary>
        private const string IS_PS3_FDT_INFORMATION_ID_NAME = "IsPS3Fdt";
        /// <summary> Information Id that identifiers information of ShowHideIdentificationArea </summary>
        private const string IS_SHOW_HIDE_IDENTIFICATION_INFORMATION_ID_NAME = "Show/Hide identification area";
        /// <summary> Information Id that identifiers information of tool identification </summary>
        private const string TOOL_IDENTIFICATION_NAME_ID_NAME = "ToolIdentification";

        public override string GetFactorySettings(IHierarchyDataProvidersCollector dataProvidersCollector)
        {
            StringBuilder factorySettingsHierarchyBuilder = new StringBuilder(SystemDeviceBrick._FactorySettingsHierarchyStringDefaultLength);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = global::System.Text.Encoding.UTF8;
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.OmitXmlDeclaration = true;
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Document;
            XmlWriter factorySettingsHierarchyWriter = XmlWriter.Create(factorySettingsHierarchyBuilder, xmlWriterSettings);

            string factorySettingsHierarchy = base.GetFactorySettings(dataProvidersCollector);

            if (string.IsNullOrEmpty(factorySettingsHierarchy))
            {
                MyGroupHierarchyBuilderTools.WriteDeviceGroupHierarchyRootNodeStart(this.MyFactorySettingsGroupHierarchyBuilderDataProvider, factorySettingsHierarchyWriter); // root node start
                MyGroupHierarchyBuilderTools.WriteDeviceGroupHierarchyRootNodeEnd(this.MyFactorySettingsGroupHierarchyBuilderDataProvider, factorySettingsHierarchyWriter); // root node end
            }
            else
            {
                factorySettingsHierarchyWriter.WriteRaw(factorySettingsHierarchy);
            }

            factorySettingsHierarchyWriter.Flush();
            factorySettingsHierarchyWriter.Close();

            string[] xsdsPaths = new string[] { base.Kernel.GetFullAbsoluteDataPath(null, SystemDeviceBrick._FactorySettingsXsdPath) };
            ValidationEventHandlerState validationFactorySettingsState = new ValidationEventHandlerState();
            validationFactorySettingsState.UserMessage = string.Format(CultureInfo.InvariantCulture, SystemDeviceBrick._ErrorMsgInvalidReturnedFactorySettingsXmlDocument, base.GetType().FullName, _FunctionNameGetFactorySettings, _FactorySettingsXsdPath);
            XmlReaderSettings factorySettingsReaderSettings = kernel.FilesManager.BuildXmlReaderSettings(xsdsPaths[0], validationFactorySettingsState.ValidationEventHandler);
            StringReader factorySettingsHierarchyStringReader = new StringReader(factorySettingsHierarchyBuilder.ToString());
            XmlReader factorySettingsHierarchyReader = XmlReader.Create(factorySettingsHierarchyStringReader, factorySettingsReaderSettings);
            bool firstNodeFound = factorySettingsHierarchyReader.Read();
            while (firstNodeFound)
            {
                firstNodeFound = factorySettingsHierarchyReader.Read();
            }

            return factorySettingsHierarchyBuilder.ToString();
        }

        public virtual void ApplyFactorySettings(string factorySettingsHierarchy)
        {
            if (!string.IsNullOrEmpty(factorySettingsHierarchy))
            {
                EnumAttribute<uint> synchronizedAttribute = (EnumAttribute<uint>)this.ExtraDataParametersManager.GetAttribute(SystemDeviceBrick._SynchronizedAttributeParametersManagerPath);
                bool isSynchronized = false;
                if (synchronizedAttribute.AsString() == SystemDeviceBrick._SynchronizedAttributeEnumYesId)
                {
                    isSynchronized = true;
                }

                this.ApplyFactorySettings(isSynchronized, factorySettingsHierarchy);
            }
        }

        private const int _MacroConfigurationsHierarchyStringDefaultLength = 8192;
        private const string _MacroConfigurationsXsdPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.SGH.xsd";
        private const string _FunctionNameGetMacroConfigurations = "GetMacroConfigurations";
        private const string _ErrorMsgInvalidReturnedMacroConfigurationsXmlDocument = "{0}-{1} : the returned xml document xml is not valid according to the \"{2}\" schema.";

        public override string GetMacroConfigurations(IHierarchyDataProvidersCollector dataProvidersCollector)
        {
            StringBuilder macroConfigurationsHierarchyBuilder = new StringBuilder(SystemDeviceBrick._MacroConfigurationsHierarchyStringDefaultLength);
            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.Encoding = global::System.Text.Encoding.UTF8;
            xmlWriterSettings.Indent = true;
            xmlWriterSettings.OmitXmlDeclaration = true;
            xmlWriterSettings.ConformanceLevel = ConformanceLevel.Document;
            XmlWriter macroConfigurationsHierarchyWriter = XmlWriter.Create(macroConfigurationsHierarchyBuilder, xmlWriterSettings);

            string macroConfigurationsHierarchy = base.GetMacroConfigurations(dataProvidersCollector);

            if (string.IsNullOrEmpty(macroConfigurationsHierarchy))
            {
                MyGroupHierarchyBuilderTools.WriteDeviceGroupHierarchyRootNodeStart(this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider, macroConfigurationsHierarchyWriter); // root node start
                MyGroupHierarchyBuilderTools.WriteDeviceGroupHierarchyRootNodeEnd(this.MyMacroConfigurationsGroupHierarchyBuilderDataProvider, macroConfigurationsHierarchyWriter); // root node end
            }
            else
            {
                macroConfigurationsHierarchyWriter.WriteRaw(macroConfigurationsHierarchy);
            }

            macroConfigurationsHierarchyWriter.Flush();
            macroConfigurationsHierarchyWriter.Close();

            string[] xsdsPaths = new string[] { base.Kernel.GetFullAbsoluteDataPath(null, SystemDeviceBrick._MacroConfigurationsXsdPath) };
            ValidationEventHandlerState validationMacroConfigurationsState = new ValidationEventHandlerState();
            validationMacroConfigurationsState.UserMessage = string.Format(CultureInfo.InvariantCulture, SystemDeviceBrick._ErrorMsgInvalidReturnedMacroConfigurationsXmlDocument, base.GetType().FullName, _FunctionNameGetMacroConfigurations, _MacroConfigurationsXsdPath);
            XmlReaderSettings macroConfigurationsReaderSettings = kernel.FilesManager.BuildXmlReaderSettings(xsdsPaths[0], validationMacroConfigurationsState.ValidationEventHandler);
            StringReader macroConfigurationsStringReader = new StringReader(macroConfigurationsHierarchyBuilder.ToString());
            XmlReader macroConfigurationsReader = XmlReader.Create(macroConfigurationsStringReader, macroConfigurationsReaderSettings);
            bool firstNodeFound = macroConfigurationsReader.Read();
            while (firstNodeFound)
            {
                firstNodeFound = macroConfigurationsReader.Read();
            }

            return macroConfigurationsHierarchyBuilder.ToString();
        }

        public virtual void ApplyMacroConfigurations(string macroConfigurationsHierarchy)
        {
            if (!string.IsNullOrEmpty(macroConfigurationsHierarchy))
            {
                EnumAttribute<uint> synchronizedAttribute = (EnumAttribute<uint>)this.ExtraDataParametersManager.GetAttribute(SystemDeviceBrick._SynchronizedAttributeParametersManagerPath);
                bool isSynchronized = false;
                if (synchronizedAttribute.AsString() == SystemDeviceBrick._SynchronizedAttributeEnumYesId)
                {
                    isSynchronized = true;
                }

                this.ApplyMacroConfigurations(isSynchronized, macroConfigurationsHierarchy);
            }
        }

        private void LinkDevices(string parentPath, IConfiguration deviceConfig, IDeviceBrick parentDevice, Dictionary<string, string> toAddList)
        {
            string devicePath = _BuildDevicePath(parentPath, deviceConfig.Id);
            string deviceKey = devicePath;
            string slotId = _BuildSlotId(deviceConfig.Id);

            if (this.loadedDeviceBricks.ContainsKey(deviceKey))
            {
                IDeviceBrick device = this.loadedDeviceBricks[deviceKey];

                if (toAddList.ContainsKey(deviceKey))
                {
                    // parentDevice is New-element
                    parentDevice.SetSubDevice(slotId, deviceKey, device);
                }

                IList<IConfiguration> subDeviceConfigs = deviceConfig.GetSubConfigurations();

                foreach (IConfiguration subDeviceConfig in subDeviceConfigs)
                {
                    // device is already a New device because the New and Current Configurations were switched
                    this.LinkDevices(devicePath, subDeviceConfig, device, toAddList);
                }

                ListOfStringsAttribute additionalModulesToLoad = deviceConfig.GetAttribute("AdditionalModulesToLoad") as ListOfStringsAttribute;

                foreach (string newAdditionalModule in additionalModulesToLoad.Value)
                {
                    string newAdditionalModulePath = _BuilAddModulePath(devicePath, newAdditionalModule);

                    if (this.loadedAdditionalModules.ContainsKey(newAdditionalModulePath) && toAddList.ContainsKey(newAdditionalModulePath))
                    {
                        IAdditionalModule newAdditionalDevice = this.loadedAdditionalModules[newAdditionalModulePath];
                        device.SetAdditionalModule(newAdditionalModulePath, newAdditionalDevice);
                    }
                }
            }
        }

        private string CreateContextDocument(ICollection<KeyValuePair<string, string>> modulesList)
        {
            string result = null;

            if (modulesList.Count > 0)
            {
                // Create dynamic context file
                XmlDocument dynamicContextDoc = new XmlDocument();
                XmlElement contextElement = dynamicContextDoc.CreateElement("Context");

                dynamicContextDoc.AppendChild(contextElement);
                contextElement.SetAttribute("name", base.kernel.DomainId);
                string innerContextContent = contextElement.InnerXml;

                foreach (var key in modulesList)
                {
                    string moduleContextPath = base.kernel.GetFullAbsoluteDataPath(null, global::System.IO.Path.Combine(key.Value, "module.context"));

                    try
                    {
                        string moduleContextContent = null;
                        if (this.kernel != null)
                        {
                            moduleContextContent = this.kernel.FilesManager.BuildStringReader(moduleContextPath);
                        }
                        moduleContextContent = moduleContextContent.Replace(_ModuleIdDynamicTag, key.Key);

                        XmlDocument moduleContentDoc = new XmlDocument();
                        moduleContentDoc.LoadXml(moduleContextContent);

                        innerContextContent += moduleContentDoc.DocumentElement.OuterXml;
                    }
                    catch (Exception e)
                    {
                        throw new Exception(String.Format(CultureInfo.InvariantCulture, "Module.context ({0})not loadable", moduleContextPath), e);
                    }
                }

                contextElement.InnerXml = innerContextContent;

                // Store the dynamic context doc to add in kernel as string
                result = dynamicContextDoc.InnerXml;
            }

            return result;
        }

        private string CreateModuleDocument(ICollection<KeyValuePair<string, string>> modulesList)
        {
            string result = null;

            if (modulesList.Count > 0)
            {
                // Create dynamic module file
                XmlDocument dynamicModConfigDoc = new XmlDocument();
                XmlNode declarationStart = dynamicModConfigDoc.CreateNode(XmlNodeType.XmlDeclaration, null, null);
                dynamicModConfigDoc.AppendChild(declarationStart);

                XmlElement dynamicTopologyStart = dynamicModConfigDoc.CreateElement("DynamicTopology");
                dynamicModConfigDoc.AppendChild(dynamicTopologyStart);

                XmlElement modulesElement = dynamicModConfigDoc.CreateElement("Modules");
                dynamicTopologyStart.AppendChild(modulesElement);

                XmlElement linksElement = dynamicModConfigDoc.CreateElement("Links");
                dynamicTopologyStart.AppendChild(linksElement);

                // add
                string linksTemplate = null;
                if (this.kernel != null)
                {
                    linksTemplate = this.kernel.FilesManager.BuildStringReader(this.kernel.GetFullAbsoluteDataPath(this, "DynamicLinksTemplate.txt"));
                }
                StringBuilder content = new StringBuilder();

                foreach (KeyValuePair<string, string> mod in modulesList)
                {
                    string moduleId = mod.Key;
                    string temp_content = linksTemplate.Replace(_ModuleIdDynamicTag, moduleId);
                    content.Append(temp_content);

                    XmlElement element = dynamicModConfigDoc.CreateElement("Module");
                    element.SetAttribute("id", moduleId);
                    element.SetAttribute("module.config", global::System.IO.Path.Combine(mod.Value, "module.config"));
                    modulesElement.AppendChild(element);
                }

                linksElement.InnerXml = content.ToString();

                // Store the dynamic kernel module doc to add as string
                result = dynamicModConfigDoc.InnerXml;
            }

            return result;
        }

        private string CreateDeviceConversionModuleDocument()
        {
            // Create dynamic module file
            XmlDocument dynamicModConfigDoc = new XmlDocument();
            XmlNode declarationStart = dynamicModConfigDoc.CreateNode(XmlNodeType.XmlDeclaration, null, null);
            dynamicModConfigDoc.AppendChild(declarationStart);

            XmlElement dynamicTopologyStart = dynamicModConfigDoc.CreateElement("DynamicTopology");
            dynamicModConfigDoc.AppendChild(dynamicTopologyStart);

            XmlElement modulesElement = dynamicModConfigDoc.CreateElement("Modules");
            dynamicTopologyStart.AppendChild(modulesElement);

            XmlElement linksElement = dynamicModConfigDoc.CreateElement("Links");
            dynamicTopologyStart.AppendChild(linksElement);

            // Add DeviceConversionModule
            string moduleId = SystemDeviceBrick._DEVICE_CONVERSION_MODULE_ID;
            string moduleConfigPath = ("data" + '\\' + SystemDeviceBrick._DEVICE_CONVERSION_MODULE_ID + '\\' + SystemDeviceBrick._DEVICE_CONVERSION_MODULE_ID + ".config");

            // <Module />
            XmlElement moduleElement = dynamicModConfigDoc.CreateElement("Module");
            moduleElement.SetAttribute("id", moduleId);
            // <Module module.config="???" />
            moduleElement.SetAttribute("module.config", moduleConfigPath);
            // <Modules>
            // <Module id="???" module.config="???" />
            // </Modules>
            modulesElement.AppendChild(moduleElement);

            // <Link>
            //     <ProvidedPort ownerId="???" functionalPortId="???"/>
            //     <ConsumedPort ownerId="???" functionalPortId="???"/>
            // </Link>
            // <Links>
            //     <Link>????</Link>
            // </Links>
            // add link between DeviceConversionModule's PM access port and SystemDeviceModule's DeviceConversionPMPort
            XmlElement linkElement = dynamicModConfigDoc.CreateElement("Link");
            XmlElement providedPortElement = dynamicModConfigDoc.CreateElement("ProvidedPort");
            providedPortElement.SetAttribute("ownerId", moduleId);
            providedPortElement.SetAttribute("functionalPortId", SystemDeviceBrick._DEVICE_CONVERSION_MODULE_ID + ".ParametersManager.0");
            linkElement.AppendChild(providedPortElement);
            XmlElement cosumedPortElement = dynamicModConfigDoc.CreateElement("ConsumedPort");
            cosumedPortElement.SetAttribute("ownerId", "SystemDeviceModule");
            cosumedPortElement.SetAttribute("functionalPortId", "SystemDeviceModule" + '.' + SystemDeviceBrick._DEVICE_CONVERSION_PM_PORT_NAME + ".0");
            linkElement.AppendChild(cosumedPortElement);
            linksElement.AppendChild(linkElement);

            // Store the dynamic kernel module doc to add as string
            return dynamicModConfigDoc.InnerXml;
        }

        private string CreateDeviceConversionContextDocument()
        {
            // Create dynamic context file
            XmlDocument dynamicContextDoc = new XmlDocument();
            XmlElement contextElement = dynamicContextDoc.CreateElement("Context");

            dynamicContextDoc.AppendChild(contextElement);
            contextElement.SetAttribute("name", base.kernel.DomainId);
            string innerContextContent = contextElement.InnerXml;

            string moduleContextPath = base.kernel.GetFullAbsoluteDataPath(null, "data" + '\\' + SystemDeviceBrick._DEVICE_CONVERSION_MODULE_ID + '\\' + SystemDeviceBrick._DEVICE_CONVERSION_MODULE_ID + ".context");
            try
            {
                string moduleContextContent = null;
                if (this.kernel != null)
                {
                    moduleContextContent = this.kernel.FilesManager.BuildStringReader(moduleContextPath);
                }

                XmlDocument moduleContentDoc = new XmlDocument();
                moduleContentDoc.LoadXml(moduleContextContent);

                innerContextContent += moduleContentDoc.DocumentElement.OuterXml;
            }
            catch (Exception e)
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Module.context ({0})not loadable", moduleContextPath), e);
            }

            contextElement.InnerXml = innerContextContent;

            // Store the dynamic context doc to add in kernel as string
            return dynamicContextDoc.InnerXml;
        }

        private void AnalyzeConfigurations(string parentPath, IConfiguration currentConfig, IConfiguration newConfig, ref Dictionary<string, string> toRemove, ref Dictionary<string, string> toAdd)
        {
            string devicePath = _BuildDevicePath(parentPath, currentConfig.Id);

            this.AnalyzeDeviceModuleToLoadAttributes(devicePath, currentConfig, newConfig, ref toRemove, ref toAdd);

            this.AnalyzeAdditionalModulesToLoadAttributes(devicePath, currentConfig, newConfig, ref toRemove, ref toAdd);

            List<IConfiguration> subDeviceConfigs = (List<IConfiguration>)currentConfig.GetSubConfigurations();
            foreach (IConfiguration subDeviceConfig in subDeviceConfigs)
            {
                IConfiguration newSubDeviceConfig = newConfig.GetSubConfiguration(_BuildSlotId(subDeviceConfig.Id) + "_New");
                this.AnalyzeConfigurations(devicePath, subDeviceConfig, newSubDeviceConfig, ref toRemove, ref toAdd);
            }
        }

        private void AnalyzeDeviceModuleToLoadAttributes(String devicePath, IConfiguration currentConfig, IConfiguration newConfig, ref Dictionary<string, string> toRemove, ref Dictionary<string, string> toAdd)
        {
            ListOfStringsAttribute deviceModuleToLoadATBInCurrent = (ListOfStringsAttribute)currentConfig.GetAttribute("DeviceModuleToLoad");
            String valueInCurrent = string.Empty;
            if (deviceModuleToLoadATBInCurrent.Count > 0)
            {
                valueInCurrent = deviceModuleToLoadATBInCurrent.GetItem(0);
            }

            ListOfStringsAttribute deviceModuleToLoadATBInNew = (ListOfStringsAttribute)newConfig.GetAttribute("DeviceModuleToLoad");
            String valueInNew = string.Empty;
            if (deviceModuleToLoadATBInNew.Count > 0)
            {
                valueInNew = deviceModuleToLoadATBInNew.GetItem(0);
            }

            if (!valueInCurrent.Equals(valueInNew))
            {
                if (!valueInCurrent.Equals(string.Empty))
                {
                    toRemove.Add(devicePath, valueInCurrent);
                }
                if (!valueInNew.Equals(string.Empty))
                {
                    toAdd.Add(devicePath, valueInNew);
                }
            }
        }

        private static string _BuilAddModulePath(String configPath, String additionalModule)
        {
            return configPath + "|ADD#" + additionalModule;
        }

        private static string _BuildDevicePath(string parentPath, string configName)
        {
            // Generating cyclic Reference in Topology for Device that pointed to himself
            // For CS project, "this" is linked to slot none,
            // so we change generating Device Path from<DEV#deviceId> to <device path><DEV#slotId>
            string tempslotId = "";
            if (parentPath == string.Empty)
            {
                tempslotId = "$DEV#".Remove(0, 1);
            }
            else
            {
                tempslotId = "$DEV#";
            }
            return parentPath + tempslotId + _BuildSlotId(configName);
        }

        private static string _BuildSlotId(string configName)
        {
            return configName.Replace("_New", string.Empty).Replace("_Current", string.Empty);
        }

        private void AnalyzeAdditionalModulesToLoadAttributes(String devicePath, IConfiguration currentConfig, IConfiguration newConfig, ref Dictionary<string, string> toRemove, ref Dictionary<string, string> toAdd)
        {
            ListOfStringsAttribute currentAdditionalModules = currentConfig.GetAttribute("AdditionalModulesToLoad") as ListOfStringsAttribute;
            ListOfStringsAttribute newAdditionalModules = newConfig.GetAttribute("AdditionalModulesToLoad") as ListOfStringsAttribute;

            foreach (string oldModuleValue in currentAdditionalModules.Value)
            {
                if (!newAdditionalModules.Contains(oldModuleValue))
                {
                    string moduleKey = _BuilAddModulePath(devicePath, oldModuleValue);

                    if (!toRemove.ContainsKey(moduleKey))
                    {
                        toRemove.Add(moduleKey, oldModuleValue);
                    }
                }
            }

            foreach (string newModuleValue in newAdditionalModules.Value)
            {
                if (!currentAdditionalModules.Contains(newModuleValue))
                {
                    string moduleKey = _BuilAddModulePath(devicePath, newModuleValue);

                    if (!toAdd.ContainsKey(moduleKey))
                    {
                        toAdd.Add(moduleKey, newModuleValue);
                    }
                }
            }
        }

        public bool SetWorkingProtocol(String protocolId)
        {
            IAttribute device_activeProtocolAtt = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#CommunicationSet|ATB#value");
            IAttribute current_activeProtocolAtt = this.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#Communication|PRM#ActiveProtocol|ATB#ActiveProtocolId");
            bool result = this.protocolsManager.SetWorkingPhysicalProtocol(protocolId);

            if (result)
            {
                String currentProtocolName = this.protocolsManager.GetActiveProtocol();
                if (!string.IsNullOrEmpty(currentProtocolName))
                {
                    current_activeProtocolAtt.ChangeFromString(this, currentProtocolName);
                    device_activeProtocolAtt.ChangeFrom(this, true);
                }
                else
                {
                    current_activeProtocolAtt.ChangeFromString(this, "");
                    device_activeProtocolAtt.ChangeFrom(this, false);
                }

                result = this.UpdateDeviceServices(protocolId);
                if (!result)
                {
                    protocolsManager.SetWorkingPhysicalProtocol(null);
                }

                this.UpdateOnlineFunctions(device_activeProtocolAtt.AsBoolean());
            }

            return result;
        }

        private void UpdateOnlineFunctions(bool communciationSetState)
        {
            if (communciationSetState)
            {
                functionManager.EnableFunctions(new string[] { "DeepIdentify", "IdentifyInformation" });
            }
            else
            {
                functionManager.DisableFunctions(new string[] { "DeepIdentify", "IdentifyInformation" });
            }
        }

        public override bool UpdateDeviceServices(String protocolId)
        {
            bool result = this.deviceServicesManager.UpdateDeviceServices(protocolId);

            foreach (IDeviceBrick subDevice in this.SubDevices.Values)
            {
                result |= UpdateDeviceServices(subDevice, protocolId);
            }

            return result;
        }

        private bool UpdateDeviceServices(IDeviceBrick device, String protocolId)
        {
            bool result = device.UpdateDeviceServices(protocolId);

            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                result |= UpdateDeviceServices(subDevice, protocolId);
            }

            return result;
        }

        private void GetTopologyDataToPrint(IDeviceBrick device, int deviceDepth)
        {
            if (deviceDepth == ConstantValues._DataToPrintTopologyRootDeviceDepth)
            {
                this.datasToPrintBuffer.AppendFormat("{0}", DeviceId);
            }
            else
            {
                String paddedDeviceId = device.DeviceId.PadRight(ConstantValues._DataToPrintFormatTopologySubDeviceIdLength);
                paddedDeviceId = paddedDeviceId.Substring(0, ConstantValues._DataToPrintFormatTopologySubDeviceIdLength);
                this.datasToPrintBuffer.Append(' ', ConstantValues._DataToPrintFormatTopologyTabulationLength * deviceDepth);

                this.datasToPrintBuffer.AppendFormat("{0} : slot {1}", paddedDeviceId, SlotId);
            }

            this.datasToPrintBuffer.AppendLine();

            int subDeviceSlotDepth = deviceDepth;

            subDeviceSlotDepth++;
            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                GetTopologyDataToPrint(subDevice, subDeviceSlotDepth);
            }
        }

        private string GetTopologyDataToPrint(string title, string dataSourceId, string representationId, Dictionary<string, string> fitlers)
        {
            this.datasToPrintBuffer.Length = 0;
            IConfiguration topologyConfiguration = null;
            IModel topologyModel = this.parametersManager.GetModel("Topology");
            IConfiguration currentTopologyConfiguration = topologyModel.GetConfiguration("System_Current");
            IList<IConfiguration> configurations = currentTopologyConfiguration.GetSubConfigurations();
            ListOfStringsAttribute deviceModuleToLoad = (ListOfStringsAttribute)configurations[0].GetAttribute("DeviceModuleToLoad");
            
            if (deviceModuleToLoad != null)
            {
                if (deviceModuleToLoad.Count > 0)
                {
                    topologyConfiguration = this.GetTopologyConfiguration(topologyModel, "Current");
                }
                else
                {
                    topologyConfiguration = this.GetTopologyConfiguration(topologyModel, "Temp");
                }
            }

            object[] result = this.ExecuteSynchronousDeviceService(SystemDeviceBrick._GetTopologyTableToPrintServiceId, topologyConfiguration, title);

            if (result != null && result.Length > 0)
            {
                XmlDocument validationDocument = new XmlDocument();
                validationDocument.InnerXml = (string)result[0];

                bool isValid = false;
                if (this.kernel != null && (kernel.FilesManager.DataFolderZipped == true))
                {
                    isValid = true;
                }
                else
                {
                    validationDocument.Schemas.Add(null, base.Kernel.GetFullAbsoluteDataPath(null, _DataToPrintTopologyXmlFileSystemDeviceValidationSchemaName));
                    DeviceBrick.XmlValidationState validationState = new DeviceBrick.XmlValidationState();
                    validationDocument.Validate(validationState.ValidationEventHandler);
                    isValid = validationState.IsValid;
                }

                if (isValid)
                {
                    this.datasToPrintBuffer.Append(result[0]);
                }
                else
                {
                    this.kernel.ServicesManager.NotifyError(ErrorLevel.Error, "SystemGetTopologyTableToPrint service returned an invalid xml (schema: .\\data\\Schemas\\DtmFmk\\DeviceDomain\\SystemDevice\\DD.SysDev.DataToPrint.TopologyTable.xsd)");
                }
            }

            return this.datasToPrintBuffer.ToString();
        }

        private delegate void LoadConversionModuleDelegate();

        private delegate void UnloadConversionModuleDelegate();

        private delegate void UpdateTopologyDelegate();

        public void PrepareForEditTopology(bool creationModeActivated)
        {
            this.RetrieveTopologyConfigurations();

            if (!creationModeActivated)
            {
                ModelCopier modelCopier = new ModelCopier();
                modelCopier.SourceKeyword = "Current";
                modelCopier.DestinationKeyword = "Temp";
                modelCopier.CopyConfiguration(this.topologyCurrentConfiguration, this.topologyTemporaryConfiguration);
            }
        }

        public void ApplyTopology(bool activated)
        {
            if (this.kernel.ServicesManager.SynchronousServiceRegistered("GetDevicesModulesToLoad"))
            {
                kernel.ServicesManager.ExecuteInternalService("GetDevicesModulesToLoad", new object[0]);
            }

            if (this.topologyTemporaryConfiguration == null && this.topologyNewConfiguration == null)
            {
                this.RetrieveTopologyConfigurations();
            }

            ModelCopier modelCopier = new ModelCopier();

            // copy temp to new
            modelCopier.SourceKeyword = "Temp";
            modelCopier.DestinationKeyword = "New";
            modelCopier.CopyConfiguration(this.topologyTemporaryConfiguration, this.topologyNewConfiguration);

            // create dynamic modules
            this.UpdateTopology();

            // copy new to current
            modelCopier.SourceKeyword = "New";
            modelCopier.DestinationKeyword = "Current";
            modelCopier.CopyConfiguration(this.topologyNewConfiguration, this.topologyCurrentConfiguration);

            this.kernel.ServicesManager.NotifyEvent("OnParameterChanged", "<OnParameterChanged />");
            this.kernel.ServicesManager.NotifyEvent("SaveRequest", "<SaveRequest saveNow=\"True\" />");
        }



        public bool IsTopologyInitialized
        {
            get { return this.isTopologyInitialized; }
        }

        private void OnSynchronizationChanged(object sender, IAttribute attribute)
        {
            EnumAttribute<uint> synchronizedAttribute = (EnumAttribute<uint>)attribute;
            if (synchronizedAttribute.AsString() == SystemDeviceBrick._SynchronizedAttributeEnumYesId)
            {
                this.isInSynchroMode = true;
            }
            else
            {
                this.isInSynchroMode = false;
            }
        }

        public bool IsInSynchroMode
        {
            get { return this.isInSynchroMode; }
        }

        private void RetrieveTopologyConfigurations()
        {
            if (this.topologyCurrentConfiguration == null)
            {
                IModel topologyModel = this.parametersManager.GetModel("Topology");
                this.topologyCurrentConfiguration = this.GetTopologyConfiguration(topologyModel, "Current");
                this.topologyTemporaryConfiguration = this.GetTopologyConfiguration(topologyModel, "Temp");
                this.topologyNewConfiguration = this.GetTopologyConfiguration(topologyModel, "New");
            }
        }

        public override void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
            if (addedRemoteDomainId == FDT_INFORMATION_DOMAIN_NAME)
            {
                isPS3Fdt.ValueChanged += new IAttributeValueChangedHandler(this.OnIsPS3FdtStateChanged);

                string isPS3FDTInformationValue = this.kernel.InformationsManager.GetDomainInformation(FDT_INFORMATION_DOMAIN_NAME, IS_PS3_FDT_INFORMATION_ID_NAME);
                if (!string.IsNullOrEmpty(isPS3FDTInformationValue))
                {
                    this.isPS3Fdt.ChangeFrom(this, bool.Parse(isPS3FDTInformationValue));
                }
                else
                {
                    this.isPS3Fdt.ChangeFrom(this, false);
                }

                string isShowHideIdentificationInformationValue = this.kernel.InformationsManager.GetDomainInformation(FDT_INFORMATION_DOMAIN_NAME, IS_SHOW_HIDE_IDENTIFICATION_INFORMATION_ID_NAME);
                if (!string.IsNullOrEmpty(isShowHideIdentificationInformationValue))
                {
                    this.showHideIdentificationArea.ChangeFrom(this, bool.Parse(isShowHideIdentificationInformationValue));
                }
                else
                {
                    this.showHideIdentificationArea.ChangeFrom(this, true);
                }
            }

            // informations from cet frame 
            if (addedRemoteDomainId == CET_FRAME_INFORMATION_DOMAIN_NAME)
            {
                string toolIdentificationInformationValue = this.kernel.InformationsManager.GetDomainInformation(CET_FRAME_INFORMATION_DOMAIN_NAME, TOOL_IDENTIFICATION_NAME_ID_NAME);
                this.ParseToolIdentification(toolIdentificationInformationValue);
            }
        }

        private void ParseToolIdentification(String toolIdentificationArea)
        {
            Trace.WriteLine("FdtToolIdentification:: ParseToolIdentification:toolIdentificationArea:" + toolIdentificationArea);

            if (!string.IsNullOrEmpty(toolIdentificationArea))
            {
                // Format <ToolIdentification><Name value="FDT Container (PS3 compatible)" /><Version value="1;0;3;1" /></ToolIdentification>
                XmlReader reader = Reading.CreateXmlReader(toolIdentificationArea, true, true, true);

                UpdateToolIdentificationParameter(reader, "Name");
                UpdateToolIdentificationParameter(reader, "Version");
                UpdateToolIdentificationParameter(reader, "CetLevel");

                reader.Close();
            }
        }
        private void UpdateToolIdentificationParameter(XmlReader reader, String name)
        {
            reader.ReadToFollowing(name);
            string value = reader.GetAttribute("value");

            if (!string.IsNullOrEmpty(value))
            {
                IAttribute parameterValue = extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#FdtToolIdentification|ATB#" + name);
               parameterValue.ChangeFrom(this,  value);
                Trace.WriteLine("FdtToolIdentification:: UpdateToolIdentificationParameter: attribute: " + parameterValue.Path + " value: " + value);
            }
        }

        private void OnEditingModeChanged(object sender, IAttribute attribute)
        {
            if (attribute.AsBoolean())
            {
                this.guiManager.SetFunctionalProperty("EDITING_MODE", true);
                this.functionManager.RestoreAllFunctions();
            }
            else
            {
                functionManager.SuspendAllFunctions();
                this.guiManager.SetFunctionalProperty("EDITING_MODE", false);
            }
        }

        public void ChangeUserActionsStateDuringTransfer(bool suspendState)
        {
            if (suspendState)
            {
                functionManager.SuspendAllFunctions();
                this.guiManager.ChangePanelEnableState("DeviceViewPanel", false);
            }
            else
            {
                functionManager.RestoreAllFunctions();
                this.guiManager.ChangePanelEnableState("DeviceViewPanel", true);
            }
        }

        public void NotifyDomainInformationChanged(string domainId, string infoId, string newValue)
        {
        }

        private const string _EDITING_MODE = "EDITING_MODE";

        #region IInformationSubscriber Members

        public IArchitectureElement Owner
        {
            get { return this; }
        }

        #endregion

        public bool IsLoadingTranslations
        {
            get { return this.m_isLoadingTranslations; }
        }

        #region IAsynchronousServiceLauncher Members

        public void NotifyAsynchronousServiceExecutionFinished(String serviceId, IServiceOwner owner, object[] result)
        {
        }

        #endregion

        protected override void LoadingData(XmlElement dataElement)
        {
            this.SavedData = dataElement;
            systemDeviceWasLoaded = true;
            base.LoadingData(dataElement);
        }

        public void LoadPredefinedTopolgy()
        {
            if(!this.predefinedTopoLoaded && !this.systemDeviceWasLoaded)
            {
                string pathToFile = this.kernel.GetFullAbsoluteDataPath(this, "PredefinedTopology.DE.xml");

                if(File.Exists(pathToFile))
                {
                    this.predefinedTopoLoaded = true;

                    dependenciesEngine.LoadDependenciesFile(pathToFile, true);
                    this.PrepareForEditTopology(true);
                    this.ApplyTopology(true);
                }
            }
        }

        public override void ReadAndUpdateParameter(IParameter parameter)
        {
            base.ReadAndUpdateParameter(parameter);

            // do override to re-check value of filtered dynamic attributes in other device (eg test module fb)
            UpdateSynchronizedAttribute updateHelper = new UpdateSynchronizedAttribute(parameter, kernel, this);
            Thread t = new Thread(new ThreadStart(updateHelper.ExecuteReadParam));
            t.Name = "SystemDeviceBrick.ReadAndUpdateParameter";//requested to get a name for the factory
            t.Start();
        }

        #endregion  //SystemDeviceBrick.cs 
    }
}

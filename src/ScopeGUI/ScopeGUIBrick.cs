using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using ArchitectureLayer.Architecture;
using RENLAVO.FM.Architecture;
using GUIManager.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Properties;
using ScopeGUI.Services;

namespace ScopeGUI
{
    public class ScopeGUIBrick : Brick
    {
        #region Fields

        protected const string ErrorMsgNotAValidBrickContext = "{0}-{1} : the context for this brick is not valid.";
        protected const string FunctionNameOnLoadContext = "OnLoadContext";
        private const string _DEVICES_PM_PORT_NAME = "DevicesPMPort";
        private const string _SCOPE_PM_PORT = "ScopePMPort";
        private const string _ScopeController = "ScopeController";
        private const string _FunctionsManagerPortName = "FunctionsManager";
        public tools.ITreeElement devicesTreeParametersManagerPort;
        private ServiceManager serviceManager;
        private GUIManagerPort guiManager;
        private bool brickIsAlreadyStarted;
        private ScopeController scopeController;
        private IScopeConfiguration scopeParameterService;
        private IDeviceParameterService deviceParameterService;

        #region Provided Ports

        /// <summary>
        /// An IDevicesPMPort instance used by ScopeGUIBrick.
        /// Allow us to load a device model tree from DevicesPM.
        /// </summary>
        [ArchitectureLayer.Architecture.Attributes.ProvidedPort(_DEVICES_PM_PORT_NAME)]
        public IDevicesPMPort devicesPMPort;

        #endregion Provided Ports

        #region Consumed Ports

        /// <summary>
        /// An IParametersManagerPort instance used by ScopeGUIBrick.
        /// Allow us to load a the scope model tree from ScopePM.
        /// </summary>
        [ArchitectureLayer.Architecture.Attributes.ConsumedPort(_SCOPE_PM_PORT)]
        public IParametersManagerPort scopeParametersManagerPort;

        /// <summary>
        /// An IFunctionsProvider instance used by ScopeGUIBrick.
        /// Allow us to invoke Dialoboxes and Status functionalities
        /// </summary>
        [ArchitectureLayer.Architecture.Attributes.ConsumedPort(_FunctionsManagerPortName)]
        public IFunctionsProvider functionManager;

        #endregion Consumed Ports

        #endregion Fields

        #region Properties

        public bool BrickIsAlreadyStarted => brickIsAlreadyStarted;

        public ServiceManager ServicesManager => serviceManager;

        public IFunctionsProvider FunctionManager => functionManager;

        public ScopeController Controller => scopeController;

        public IScopeConfiguration ScopeConfiguration => scopeParameterService;

        #endregion

        #region Implement Brick override Methods

        /// <summary>
        /// Called by the Architecture at the end of the Load method. 
        /// Gives a way to do treatments after the loading of the element
        /// </summary>
        /// <param name="doc">The content of the configuration file as XmlDocument</param>
        protected override void Loading(XmlDocument doc)
        {
            // Created here so the provided port exists before Start, which depends on SetDevicesPM
            // having been called through it.
            devicesPMPort = new DevicesPMPort(this);

        }

        /// <summary>
        /// Called by the Architecture when the Architecture is ready to start the Bricks.
        /// In this method, the first step is to initialize the cross domain ports if they exist.
        /// </summary>
        protected override void Initializing()
        {
            IList<GUIManagerBrick> guiManagerList = kernel.ElementsProvider.GetElements<GUIManagerBrick>();
            // If no GUIManagerBrick is found, guiManager stays null and Start throws when it sets
            // the functional property.
            if ((guiManagerList != null) && (guiManagerList.Count > 0))
            {
                GUIManagerBrick guiManagerBrick = guiManagerList[0];
                guiManager = guiManagerBrick.guiManagerPort;
            }
        }

        /// <summary>
        /// Called by the Architecture when the Architecture is ready to load the data of the Bricks.
        /// </summary>
        /// <param name="dataElement">The content of the data file as an XmlElement</param>
        protected override void LoadingData(XmlElement dataElement)
        {
            // On a first load scopeController is still null, so this does nothing until Start has
            // run.
            ReloadCompleteScopeHmi();
        }

        /// <summary>
        /// Called by the Architecture when the Architecture is destroyed.
        /// Releases the objects created when the brick was started.
        /// </summary>
        protected override void Releasing()
        {
            scopeController = null;
            scopeParameterService = null;
            deviceParameterService = null;
            devicesTreeParametersManagerPort = null;
            serviceManager = null;
        }

        /// <summary>
        /// Called by the Architecture when the Architecture has been ordered to work in Standalone.
        /// Add data in the XML DOC element to be saved before the Architecture stops and terminates.
        /// </summary>
        /// <param name="savedDataElement">The XML element to be initialized with the library's data</param>
        protected override void Saving(XmlElement savedDataElement)
        {
        }

        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
        }
        /// <summary>
        /// Inform the Architecture of the order to release all the instances(<see cref="ArchitectureLayer.Architecture.Brick.Releasing"/>).
        /// </summary>
        public override void BeforeRelease()
        {
        }

        /// <summary>
        /// Called by the Architecture just before starting the bricks. Starts the Brick and make it perform tasks.
        /// </summary>
        public override void Start()
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // Services are built only once; later Start calls only refresh the menu state.
            if (!BrickIsAlreadyStarted)
            {
                // Check if service is present.
                if (devicesTreeParametersManagerPort == null)
                    throw new NullReferenceException(Resources.Exception_DevicePMNull);

                if (scopeParametersManagerPort == null)
                    throw new NullReferenceException(Resources.Exception_ScopePMNull);

                #region Services Configuration

                //Create new serice manager
                serviceManager = new ServiceManager();

                // Register ScopeParameterManagerService
                ScopeParameterManagerService scopeParameterServices = new ScopeParameterManagerService(kernel);
                // Registration order matters: DeviceParameterService and ScopeConfiguration
                // receive serviceManager and can resolve services registered before them.
                serviceManager.RegisterService<ScopeParameterManagerService>(scopeParameterServices);

                // Register DeviceScopeAttributeMapping
                DeviceScopeAttributeMapping attributeMapping = new DeviceScopeAttributeMapping(this);
                serviceManager.RegisterService<DeviceScopeAttributeMapping>(attributeMapping);

                // Register Device Parameters Service.
                deviceParameterService = new DeviceParameterService(devicesTreeParametersManagerPort, serviceManager);
                // Hooked up before the scope configuration loads, so device changes during loading
                // also refresh the menu.
                deviceParameterService.OnChanged += deviceParameterService_OnChanged;
                serviceManager.RegisterService<IDeviceParameterService>(deviceParameterService);

                // Register Scope Services.
                IScopeServices scopeServices = new ScopeServices(this);
                serviceManager.RegisterService<IScopeServices>(scopeServices);

                // Register ScopeParameters
                scopeParameterService = new ScopeConfiguration(scopeParametersManagerPort, kernel.GetFullAbsoluteDataPath(null, ""), serviceManager, kernel);
                serviceManager.RegisterService<IScopeConfiguration>(scopeParameterService);

                // Load model information.
                scopeParameterService.LoadModel();
                #endregion Services Configuration

                //Create ScopeController
                scopeController = new ScopeController(this, serviceManager);
                //If exist any device model, use the first device Name to override the ActiveDeviceName and UsedDeviceName attributes.
                if (deviceParameterService.DeviceModels.Count > 0)
                {
                    // Only the first root device model is used for the DTM id and the used-device
                    // list.
                    scopeParameterService.DtmId = deviceParameterService.DeviceModels[0].DeviceName;

                    // Load all used devices this scope.
                    StringBuilder usedDevices = new StringBuilder();
                    LoadUsedDeviceName(deviceParameterService.DeviceModels[0], usedDevices);
                    //Remove last comma
                    if (usedDevices.Length > 0)
                    {
                        // Removes the trailing comma appended after the last name; "A,B," becomes
                        // "A,B".
                        usedDevices.Remove(usedDevices.Length - 1, 1);
                        scopeParameterService.UsedDevices = usedDevices.ToString();
                    }
                }

                //Call GUIManager set functional properties, register Main Panel View and ScopeController instance.
                guiManager.SetFunctionalProperty("DeviceView.TabsPanel.ScopePanel", _ScopeController, scopeController);
                // Set only after all setup succeeds, so if setup throws, the next Start retries
                // it.
                brickIsAlreadyStarted = true;
            }

            // Set the menu Informations.
            ManageScopeMenu();
        }

        /// <summary>
        /// Reloads the model and re-applies the active scope before refreshing the menu and the
        /// controller, so both see the new scope.
        /// </summary>
        public void ReloadScopeHmi()
        {
            if (scopeController != null)
            {
                scopeParameterService.ReLoadModel();
                deviceParameterService.SetActiveScope(scopeParameterService.ActiveScopeType);
                ManageScopeMenu();
                scopeController.ReloadScopeHmi();

            }
        }

        public void ReloadCompleteScopeHmi()
        {
            if (scopeController != null)
            {
                // The true argument selects a full reload; the sequence is otherwise the same as
                // ReloadScopeHmi.
                scopeParameterService.ReLoadModel(true);
                deviceParameterService.SetActiveScope(scopeParameterService.ActiveScopeType);
                ManageScopeMenu();
                scopeController.ReloadScopeHmi();

            }
        }

        private void deviceParameterService_OnChanged(object sender)
        {
            ManageScopeMenu();
        }

        private void ManageScopeMenu()
        {
            if (deviceParameterService.DeviceModels.Count > 0)
            {
                // Menu states change only when the first device has sub-devices.
                if (deviceParameterService.DeviceModels[0].DeviceModels.Count > 0)
                {
                    if (functionManager != null)
                    {
                        functionManager.ChangeFunctionState("SystemFunctions",
                            "ScopeFastService", "Status.enabled", deviceParameterService.FastScopeCapabilities.ScopeTypeSupported.ToString());
                        functionManager.ChangeFunctionState("SystemFunctions",
                            "ScopeSlowService", "Status.enabled", deviceParameterService.SlowScopeCapabilities.ScopeTypeSupported.ToString());

                        // Define active scope.
                        var currentScope = deviceParameterService.ActiveScopeCapabilities.ScopeType;
                        // Exactly one menu entry is checked; any other scope type leaves the check
                        // marks as they were.
                        switch (currentScope)
                        {
                            case ScopeType.SlowScope:
                                functionManager.ChangeFunctionState("SystemFunctions",
                                 "ScopeSlowService", "Status.checked", "true");
                                functionManager.ChangeFunctionState("SystemFunctions",
                                    "ScopeFastService", "Status.checked", "false");
                                break;
                            case ScopeType.FastScope:
                                functionManager.ChangeFunctionState("SystemFunctions",
                                 "ScopeSlowService", "Status.checked", "false");
                                functionManager.ChangeFunctionState("SystemFunctions",
                                    "ScopeFastService", "Status.checked", "true");
                                break;
                        }
                    }
                }
            }
        }
        private void LoadUsedDeviceName(IDeviceModel iDeviceModel, StringBuilder sb)
        {
            // Depth-first walk: each device name is followed by a comma, with parents before their
            // sub-devices.
            sb.Append(iDeviceModel.DeviceName);
            sb.Append(",");
            foreach (var subDevice in iDeviceModel.DeviceModels)
            {
                LoadUsedDeviceName(subDevice, sb);
            }
        }

        /// <summary>
        /// Method called andy time the Architecture is running and has been ordered to stop the bricks.
        /// </summary>
        public override void Stop()
        {
        }
        protected override void OnLoadContext(XmlElement elementContext)
        {
        }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        internal void SetDevicesPM(tools.ITreeElement devicesPM)
        {
            devicesTreeParametersManagerPort = devicesPM;
        }

        internal void UnSetDevicesPM()
        {
            devicesTreeParametersManagerPort = null;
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

    }
}

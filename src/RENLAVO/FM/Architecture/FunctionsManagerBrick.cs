using System;
using System.Xml;
using System.Xml.Schema;
using System.Collections.Generic;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.FM.FunctionsManager;
using RENLAVO.FM.Information;

using ParametersManager.Architecture;

using GUILibraryInterfaces.DialogBox;

namespace RENLAVO.FM.Architecture
{
	/// <summary>
	/// Plug-in brick that owns one functions manager, publishes it as the functions provider port
	/// and feeds it the ports and context data it consumes. The lifecycle order relied on here is
	/// Loading, then OnLoadContext, Initializing, Start and Stop, then Releasing.
	/// </summary>
	public class FunctionsManagerBrick : Brick
	{
        #region Private consts

        /// <summary>
        /// Relative data path, resolved through the kernel before it is handed to the schema set.
        /// </summary>
        private const string _ContextXmlValidationSchemaName = @".\data\Schemas\DtmFmk\DeviceDomain\FunctionsManager\DD.FM.context.xsd";

        private const string _DependenciesFilesPathsXmlNodesName = "DependenciesEngineFilesPaths";
        private const string _DependenciesFilesPathXmlNodeName = "DependenciesEngineFilesPath";

        private const string _FMDatasXmlNodeName = "FunctionsManagerDatas";
        private const string _FMDatasModelDatasXmlNodeName = "DatasModelDatas";
        private const string _FMDatasModelIdXmlAttributeName = "modelId";
        private const string _FMUseContextDatasXmlNodeName = "UseContext";
        private const string _FMUserProfileAttributePathDatasXmlAttributeName = "userProfilePath";
        private const string _FMOperationPhaseAttributePathDatasXmlAttributeName = "operationPhasePath";


        private const string _FunctionsManagerPortName = "FunctionsProvider";
        private const string _ParametersManagerPortName = "ParametersManager";
        private const string _DependenciesEnginePortName = "DependenciesEngine";
        private const string _GUIManagerPortName = "GUIManagerPort";

        /// <summary>
        /// Appended to FullId, so the reported error reads as the brick id followed by this text.
        /// </summary>
        private const string _ErrorMessageBrickContextNotValid = " : FM context not valid";


        #endregion

        #region Public fields

        /// <summary>
        /// Assigned in Loading to the same object as functionsManager, so callers of the port and
        /// this brick share one state.
        /// </summary>
        [ProvidedPort(_FunctionsManagerPortName)]
        public IFunctionsProvider functionsProvider;

        [ConsumedPort(_ParametersManagerPortName, InitializationRequired.True)]
        public IParametersManagerPort parametersManager;

        [ConsumedPort(_DependenciesEnginePortName, InitializationRequired.True)]
        public DependenciesEngine.IDependenciesEngine dependenciesEngine;

        [ConsumedPort(_GUIManagerPortName, InitializationRequired.True)]
        public GUIManager.Architecture.IGUIManagerPort guiManager;

        #endregion

        #region Private fields or consts

        /// <summary>
        /// Null before Loading and after Releasing, so the public methods below must only be called
        /// between those two steps.
        /// </summary>
        private FunctionsManager.FunctionsManager functionsManager = null;
        /// <summary>
        /// Filled by OnLoadContext and read once by Start. A second context load appends to this
        /// list and does not replace it.
        /// </summary>
        private readonly List<string> dependenciesEngineFilesPaths = new List<string>();
        /// <summary>
        /// Filled in two places: OnLoadContext writes the model id and attribute paths, and
        /// Initializing writes the kernel and the ports. It reaches the manager only when
        /// Initialize is called.
        /// </summary>
        private FunctionsManager.FunctionsManager.InitializationDatas fMInitializationDatas = new FunctionsManager.FunctionsManager.InitializationDatas();

        [ProvidedInformation]
        private PrivateDialogBorderStyleInfo privateDialogBorderStyleInfo;

        /// <summary>
        /// True : dependencies files are already loaded. False : dependencies files aren't already loaded, they will be load when the component will be started.
        /// </summary>
        private bool dependeciesAreLoaded = false;

        #endregion

        #region Architecture.Brick concrete methods

        /// <summary>
        /// Creates the manager before any port is connected. For that reason only the border-style
        /// information is attached here, and the consumed ports are wired in Initializing.
        /// </summary>
        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            // Create functions manager component
            this.functionsManager = new FunctionsManager.FunctionsManager(this);
            // The provided port is the manager itself, not a wrapper around it.
            this.functionsProvider = functionsManager;

            // Create private dialog border style information, and affect it to functions manager
            privateDialogBorderStyleInfo = new PrivateDialogBorderStyleInfo(this);
            // The manager reports border changes through this information object, which is private
            // to this brick.
            functionsManager.DialogBorderStyleInfo = privateDialogBorderStyleInfo;
        }

        /// <summary>
        /// Runs when the consumed ports marked as required are available. Those ports are copied
        /// into the initialization data before Initialize is called.
        /// </summary>
        protected override void Initializing()
        {
            // Create functions manager initialization datas
            fMInitializationDatas.kernel = kernel;
            fMInitializationDatas.brickFullId = FullId;
            fMInitializationDatas.parametersManager = parametersManager;
            fMInitializationDatas.dependenciesEngine = dependenciesEngine;
            fMInitializationDatas.guiManager = guiManager;
            // Any context values set by OnLoadContext are already present in the data that
            // Initialize receives.
            fMInitializationDatas.servicesManager = kernel.ServicesManager;

            // Initialize functions Manager
            this.functionsManager.Initialize(this.fMInitializationDatas);

            // Register parameters provider into dependencies engine
            this.dependenciesEngine.RegisterAttributeProvider(parametersManager);
        }

        protected override void LoadingData(XmlElement dataElement)
        {
        }

        /// <summary>
        /// Only drops the references. Notifications are turned off by Stop, not here.
        /// </summary>
        protected override void Releasing()
        {
            this.functionsProvider = null;
            this.functionsManager = null;
        }

        protected override void Saving(XmlElement savedDataElement)
        {
        }

        /// <summary>
        /// Runs for any consumed port that is released, whatever its id. The parameters provider is
        /// unregistered only while both references are still set.
        /// </summary>
        protected override void PortReleasing(String consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
            if (this.dependenciesEngine != null && this.parametersManager != null)
            {
                this.dependenciesEngine.UnregisterAttributeProvider(this.parametersManager);
            }
        }

        protected override void DomainInformationsListChanged(String domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        protected override void RemoteDomainAdded(String addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        protected override void RemoteDomainRemoved(String removedRemoteDomainId)
        {
        }

        public override void BeforeRelease()
        {
        }
        
        /// <summary>
        /// Dependency files load once, on the first Start. Later Start calls after a Stop only turn
        /// notifications back on, and files added to the list after that are never loaded.
        /// </summary>
        public override void Start()
        {
            // If dependencies aren't already loaded
            if (!this.dependeciesAreLoaded)
            {
                // Load dependencies files list
                this.LoadDependenciesFiles();
                dependeciesAreLoaded = true;
            }

            // Enable notifications for functions manager
            this.functionsManager.EnableNotifications(true);
        }

        /// <summary>
        /// Leaves the loaded dependency files in place, so a later Start does not reload them.
        /// </summary>
        public override void Stop()
        {
            // Disable notifications for functions manager
            this.functionsManager.EnableNotifications(false);
        }

        /// <summary>
        /// A null context is ignored and leaves the initialization data at its defaults. An invalid
        /// context is reported as an error and nothing from it is read.
        /// </summary>
        protected override void OnLoadContext(XmlElement elementContext)
        {            
            if (elementContext != null)
            {
                bool isContextValid = true;

                // If DataFolder is Zipped, do not XMl validate (because under the AppliData Device folder, DtmFmk will be explicitly disabled)
                if (!kernel.FilesManager.DataFolderZipped)
                {
                    XmlDocument xmlDocumentToValidate = new XmlDocument();
                    // Copied into a separate document so the schema can be attached to it and
                    // Validate run without touching the brick's element.
                    xmlDocumentToValidate.InnerXml = elementContext.OuterXml;
                    xmlDocumentToValidate.Schemas.Add(null, kernel.GetFullAbsoluteDataPath(null, _ContextXmlValidationSchemaName));

                    XmlValidationState validationState = new XmlValidationState();
                    // The handler getter sets IsValid to true, and any validation event turns it
                    // false. The getter must therefore be read before Validate runs.
                    xmlDocumentToValidate.Validate(validationState.ValidationEventHandler);

                    isContextValid = validationState.IsValid;
                }

                if (isContextValid)
                {
                    // The schema is what ensures these nodes and attributes exist. When validation
                    // is skipped, a missing node or attribute throws a NullReferenceException.
                    XmlNode datasNode = elementContext.SelectSingleNode(_FMDatasXmlNodeName);

                    // Datas
                    XmlNode datasModelDatasNode = datasNode.SelectSingleNode(_FMDatasModelDatasXmlNodeName);

                    // DatasModel
                    this.fMInitializationDatas.functionsManagerDatasModelId = datasModelDatasNode.Attributes[_FMDatasModelIdXmlAttributeName].Value;

                    // Use Context
                    datasModelDatasNode = datasNode.SelectSingleNode(_FMUseContextDatasXmlNodeName);

                    // User profile attributes path
                    this.fMInitializationDatas.userProfilAttributePath = datasModelDatasNode.Attributes[_FMUserProfileAttributePathDatasXmlAttributeName].Value;

                    // Operation phase attributes path
                    this.fMInitializationDatas.operationPhaseAttributePath = datasModelDatasNode.Attributes[_FMOperationPhaseAttributePathDatasXmlAttributeName].Value;

                    // Get Dependencies Engine XML files paths
                    XmlNodeList nodes = elementContext.SelectNodes(_DependenciesFilesPathsXmlNodesName + ConstantValues._XPathElementSeparator + _DependenciesFilesPathXmlNodeName);

                    for (int i = 0; i < nodes.Count; ++i)
                    {
                        // Each node text is resolved against this brick's data path. A duplicated
                        // path is added twice and loaded twice.
                        string dependenciesEngineFilesPath = kernel.GetFullAbsoluteDataPath(this, nodes[i].InnerXml);
                        dependenciesEngineFilesPaths.Add(dependenciesEngineFilesPath);
                    }
                }
                else
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Error, FullId + _ErrorMessageBrickContextNotValid);
                }
            }            
        }

        protected override void PortInitialized(String consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Display a complex dialog box into application window.
        /// </summary>
        /// <param name="panelId">Complex control identifier to display</param>
        /// <param name="userData">User datas</param>
        /// <returns>Return datas</returns>
        public object[] DisplayComplexDialogBox(String panelId, params object[] userData)
        {
            return functionsManager.DisplayComplexDialogBox(panelId, userData);
        }

        public object[] DisplayComplexDialogBoxNoBorder(String panelId, params object[] userData)
        {
            return functionsManager.DisplayComplexDialogBoxNoBorder(panelId, userData);
        }

        /// <summary>
        /// Display a dialog box into application window.
        /// </summary>
        /// <param name="settings">Dialogbox settings</param>
        /// <returns>Return datas</returns>
        public MsgBt DisplayMessageDialogBox(MsgConf settings, List<String> textLinesList)
        {
            return functionsManager.DisplayMessageDialogBox(settings, textLinesList);
        }

        /// <summary>
        /// Display a safety popup into application window.
        /// </summary>
        /// <param name="safetyParams">Safety params</param>
        /// <returns>Return datas</returns>
        public object[] DisplaySafetyPopup(SafetyParams safetyParams)
        {
            // The safety popup is always shown without a border, using the generic safety panel
            // id.
            object[] result = null;

            result = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox", new object[] { safetyParams });

            return result;
        }

        

        /// <summary>
        /// Display a safety popup into application window.
        /// </summary>
        /// <param name="safetyMessagesSafetyParameter">Safety Message Safety Param</param>
        /// <param name="ePopupButtonType">Popup button type</param>
        /// <returns>Return datas</returns>
        public object[] DisplaySafetyPopupParameter(object safetyMessagesSafetyParameter, object ePopupButtonType)
        {
            object[] result = null;
            
            result = DisplayComplexDialogBoxNoBorder("SafetyPopup.GenericSafetyDialogBox", new object[] { safetyMessagesSafetyParameter, ePopupButtonType });

            return result;
        }



        /// <summary>
        /// Display a file dialog box into application window.
        /// </summary>
        /// <param name="fileDialogSettings">File dialog box settings</param>
        /// <returns>Returns datas</returns>
        public object[] DisplayFileDialogBox(GUILibraryInterfaces.DialogBox.FileDialogSettings fileDialogSettings)
        {
            object[] result = null;

            // The settings object chooses the panel through FileDialogId and is also passed to the
            // panel as its only user data.
            result = this.DisplayComplexDialogBox(fileDialogSettings.FileDialogId, new object[] { fileDialogSettings });

            return result;
        }

        /// <summary>
        /// Suspend all functionnal enabled functions
        /// </summary>
        public void SuspendAllFunctions()
        {
            this.functionsManager.SuspendAllFunctions();
        }

        /// <summary>
        /// Restore all only functionnal enabled functions
        /// </summary>
        public void RestoreAllFunctions()
        {
            this.functionsManager.RestoreAllFunctions();
        }

        /// <summary>
        /// Execute and authorize the specifics functions given the function id
        /// To call just after shutdown start functions
        /// </summary>
        /// <param name="functionId"> the function or wildcarded functions Id to execute</param>
        /// <param name="asynchronousServiceLauncher">asynchronous service for functions execution</param>
        /// <returns>Returns true if the functions are executed and false if the function or the wildcarded functions are all disabled or unknown to be executed</returns>
        public bool ExecuteFunctionId(string functionId, IAsynchronousServiceLauncher asynchronousServiceLauncher)
        {
            return this.functionsManager.ExecuteFunctionId(functionId, asynchronousServiceLauncher);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Files load in the order they were listed in the context.
        /// </summary>
        private void LoadDependenciesFiles()
        {
            for (int i = 0; i < dependenciesEngineFilesPaths.Count; ++i)
            {
                this.LoadDependenciesFile(dependenciesEngineFilesPaths[i]);
            }
        }

        /// <summary>
        /// The existence check matches the storage in use: the files manager when the data folder
        /// is zipped, the file system otherwise.
        /// </summary>
        private void LoadDependenciesFile(string filePath)
        {
            bool fileExist;

            // Filespath : absolute or relative
            if (kernel.FilesManager.DataFolderZipped)
            {
                fileExist = kernel.FilesManager.IsFileExist(filePath);
            }
            else
            {
                fileExist = System.IO.File.Exists(filePath);
            }

            // A missing file is skipped without any error report.
            if (!fileExist)
            {
                return;
            }


            this.dependenciesEngine.LoadDependenciesFile(filePath, true);
        }

        #endregion

        #region Internal classes - Validation xml context

        /// <summary>
        /// Verify if the brick context is valid or not
        /// </summary>
        private class XmlValidationState
        {
            #region Private fields

            /// <summary>
            /// Brick context validation status.
            /// </summary>
            private bool isValid;

            #endregion

            /// <summary>
            /// Get validation event handler.
            /// </summary>
            public ValidationEventHandler ValidationEventHandler
            {
                // Reading this property resets the state to valid, so reading it again after
                // Validate would discard errors already recorded.
                get
                {
                    this.isValid = true;
                    return new ValidationEventHandler(this.InternalValidationEventHandler);
                }
            }

            /// <summary>
            /// Get validation status.
            /// </summary>
            public bool IsValid
            {
                get { return this.isValid; }
            }

            /// <summary>
            /// Receive notification of the validation event raised by XmlObject.Validate method.
            /// If the context is invalid, brick will not be load.
            /// </summary>
            /// <param name="sender">The source of the event</param>
            /// <param name="eventArguments">Validation event argument</param>
            private void InternalValidationEventHandler(object sender, ValidationEventArgs eventArguments)
            {
                this.isValid = false;
            }
        }

        #endregion
    }
}

/*
 * Acts as the HMI-side manager that turns function calls or panel ids from the DTM into live
 * WinForms panels. A request asks the DTM through the messaging object for the panel's
 * registration. The answer is stored as ScreenData in a shared screen collection. The panel is
 * then instantiated by reflection, its widgets and actions are linked, and a presenter is wired to
 * the same messaging channel. Referenced panels are shared between owners through a virtual root
 * ScreenData per UI owner, and are copied when already in use. DTM events, culture, enable,
 * visibility and help requests are routed to the stored screens, and Release tears everything down
 * and blocks further registration.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using Tools.Reflection;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.UIPresenter;
using GUILibraryInterfaces.DialogBox;
using KernelInterfaces.Techno;
using System.Xml;
using ArchitectureLayer.HMI;
using System.Globalization;
using System.Threading;
using HMIManager.HelpManager;
using UIMessagesLibrary.UISpecificMessages;
using GUILibraryInterfaces.Common;
using KernelInterfaces.Architecture;
using UIMessagesLibrary;
using ArchitectureLayer.Architecture;
using HMIManager.UIMessenger;


namespace HMIManager.Manager
{
    /// <summary>
    /// Class manager for HMI Manager.
    /// </summary>
    public class HMIManager : IHMIManager, IPanelLoader
    {
        //Public constants
        public const string NS_FUNCTION_NAMESPACE = "x-schema:DTMFunctionsSchema.xml";
        /// <summary>
        /// Inserted between a panel id and its current user count to name an extra instance of an
        /// already used referenced panel; for example "P1" with two users becomes
        /// "P1#ReferencedPanel#2".
        /// </summary>
        public const string REFERENCED_PANEL_TAG = "#ReferencedPanel#";
        /// <summary>
        /// Suffix of the per-owner virtual root id, built as owner + "|" + this value (for example
        /// "ModA|VIRTUAL_REFERENCED_ROOT_PANEL"); that ScreenData collects every referenced panel
        /// requested through GetReferencedPanel for the owner.
        /// </summary>
        public const string VIRTUAL_REFERENCED_ROOT_PANEL = "VIRTUAL_REFERENCED_ROOT_PANEL";
        /// <summary>
        /// Prefix of the child ids stored under a virtual root; GetReferencedPanel numbers them
        /// from one using the root's current ReferencedPanelsList count.
        /// </summary>
        public const string VIRTUAL_CHILD_REFERENCED_PANEL = "VIRTUAL_CHILD_REFERENCED_PANEL";

        //Private attributes
        private CultureInfo currentCulture = new CultureInfo("en-US");             

        //Private fields
        private bool isReleaseMode;
        /// <summary>
        /// Copied from the messaging object at construction; when true, RetreiveUseOfScreen only
        /// builds screens whose panel registration is flagged as multiproc.
        /// </summary>
        private bool isMultiProcSupportedDtm;
        /// <summary>
        /// Single channel for every request sent to the DTM and the source of DtmEventOccured; it
        /// is released in Release only when at least one screen was registered.
        /// </summary>
        private readonly HMIUIMessaging hmiuiMessaging;
        /// <summary>
        /// Holds a control created on the thread that built this manager; GetViewToDisplay checks
        /// InvokeRequired on it and replaces it when called from another thread.
        /// </summary>
        private System.Windows.Forms.Control creationThreadControl;
        /// <summary>
        /// Shared registry of ScreenData grouped by owning UI module and looked up by panel id; the
        /// lookup, release, culture, suspend and enable passes all iterate it.
        /// </summary>
        private DictionnaryScreens screensCollection;
        /// <summary>
        /// Absolute path of bin directory where all the PS-dlls resides.
        /// </summary>
        private string binDirectoryPath;
        /// <summary>
        /// The ID/Name of the DTM system.
        /// This ID is set by the domain creation process.
        /// </summary>
        private string dtmDomainId;
        /// <summary>
        /// Global enable switch written only by ChangeAllPanelsState; it starts false, and while
        /// false ApplyPanelEnabledState disables every panel it touches whatever state is
        /// requested.
        /// </summary>
        private bool panelsEnabled;
        /// <summary>
        /// Created and registered as an application message filter only when context help is
        /// enabled in SetHelpFilter.
        /// </summary>
        private HelpFilter helpFilter;
        private HMIHelpManager helpManager;
        /// <summary>
        /// GUITool allow the FuntionalPanel to call a few GUIManager functions.
        /// </summary>
        private FunctionalPanelGUITool functionalPanelGUITool;
        /// <summary>
        /// All the actions launchers.
        /// The key is the actionId and the value the IActionControl.
        /// </summary>
        private Dictionary<string, IActionsControl> actionLaunchers;
        /// <summary>
        /// Result of ShowContextHelp captured in SetHelpFilter; it gates topic display and decides
        /// whether RemoveHelpFilter unregisters the filter.
        /// </summary>
        private bool showHelp;

        //Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HMIManager"/> class.
        /// </summary>
        public HMIManager(IAKUIMessaging akUiMessaging)
        {
            this.screensCollection = new DictionnaryScreens();
            // Created on the constructing thread without a handle; later thread checks in
            // GetViewToDisplay compare calls against it.
            creationThreadControl = new System.Windows.Forms.Control();
            this.isMultiProcSupportedDtm = akUiMessaging.IsMultiProc;
            this.hmiuiMessaging = new HMIUIMessaging(akUiMessaging);
            // Subscribed during construction so DTM events reach OnSpecificEventOccuredFromDtm
            // from the start; Release unsubscribes it.
            this.hmiuiMessaging.DtmEventOccured += OnSpecificEventOccuredFromDtm;

            actionLaunchers = new Dictionary<string, IActionsControl>();
            // The tool keeps a reference to this manager and is handed to each FunctionalPanel in
            // InitializeNewMultiProcPanel, so panels can call back into GetPanel and the
            // referenced-panel methods.
            functionalPanelGUITool = new FunctionalPanelGUITool(this);
            // Overrides the field initializer, so the starting culture is the UI culture of the
            // thread that constructed the manager.
            this.currentCulture = Thread.CurrentThread.CurrentUICulture;

            helpManager = new HMIHelpManager();
            // The help manager receives a back-reference so it can call back into this manager.
            helpManager.SetHMIManager(this);
        }

        /// <summary>
        /// Raised by the help filter with a parameter id that may hold two parts separated by the
        /// separator string. It first tries an HHID key built from the configured device id, the
        /// first part, and the keyboard layout id of the neutral English culture. For "A" +
        /// separator + "B", it shows "HHID=&lt;device&gt;::A::&lt;layout&gt;" and falls back to
        /// topic "B" only if that fails.
        /// </summary>
        void helpFilter_DisplayHelpByParameterEvent(string parameterId)
        {
            string[] data = parameterId.Split(new string[] {"æ" }, StringSplitOptions.None);

            // String.Split always returns at least one element, so data[0] is the whole id when
            // the separator is absent.
            if (data.Length > 0)
            {
                // The device id is read from the DTM on every call, and the layout id is formatted
                // with the invariant culture so the key text does not depend on the current
                // culture.
                string keyCode = "HHID=" + GetConfiguredDeviceIDFromPM("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProgrammingManualDeviceID") + "::" + data[0] + "::" + new CultureInfo("en").KeyboardLayoutId.ToString(CultureInfo.InvariantCulture);
                bool helpDisplayed;
                helpDisplayed = helpManager.ShowHelp(keyCode);
                // The fallback is only tried when the id actually had a second part and the HHID
                // key could not be shown.
                if (!helpDisplayed && data.Length > 1)
                {
                    helpManager.ShowHelp(data[1]);
                }
            }

        }

        /// <summary>
        /// Reads a single attribute through the extra-data request, the same way GetFromExtraDataPM
        /// does, but returns it converted to text.
        /// </summary>
        private string GetConfiguredDeviceIDFromPM(string attributePath)
        {
            Object result = null;
            IAsyncResult hmiuiChannel = hmiuiMessaging.SendGetFromExtraDataPM(attributePath);
            UiResponseMessage[] uiResponse = hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);
            if (uiResponse != null)
            {
                GetFromExtraDataPMRsp typeResponseRegisterView = (GetFromExtraDataPMRsp)uiResponse[0];
                result = typeResponseRegisterView.AttributeValue;
            }
            return result.ToString();
        }

        /// <summary>
        /// Asks the help manager once whether context help is on. Only then does it create a filter
        /// that routes topic ids to helpFilter_DisplayHelpEvents and parameter ids to
        /// helpFilter_DisplayHelpByParameterEvent, and add it to the application's message loop.
        /// </summary>
        public void SetHelpFilter()
        {
            showHelp = helpManager.ShowContextHelp();
            if (showHelp)
            {
                this.helpFilter = new HelpFilter(helpFilter_DisplayHelpEvents);
                this.helpFilter.DisplayHelpByParameterEvent += helpFilter_DisplayHelpByParameterEvent;
                Application.AddMessageFilter(helpFilter);
            }
        }

        /// <summary>
        /// Relies on the showHelp flag stored by SetHelpFilter, so it must follow that call; when
        /// help was off, nothing was added and nothing is removed.
        /// </summary>
        public void RemoveHelpFilter()
        {
            if (showHelp)
                Application.RemoveMessageFilter(helpFilter);
        }

        /// <summary>
        /// HelpFilter Manager
        /// </summary>
        /// <param name="topicid"></param>
        void helpFilter_DisplayHelpEvents(string topicid)
        {
            // Topic ids are ignored while context help is off, even if a filter still delivers
            // them.
            if (showHelp)
                helpManager.ShowHelp(topicid);
        }

        /// <summary>
        /// Chains three steps: it extracts the functionId attribute from the call XML, resolves or
        /// registers the matching ScreenData, and builds the screen. When the DTM is multiproc but
        /// the panel is not, no screen is built and null is returned.
        /// </summary>
        public IScreen RetreiveUseOfScreen(string functionCallBufferXml)
        {
            IScreen screen = null;
            // Step1 : Retreive the functionId from the XML
            string functionId = this.ExtractFunctionId(functionCallBufferXml);
            // Step2 : from the functionId, get the view to create 
            ScreenData screenData = this.SetViewByFunctionId(functionId);
            // Step3 : create and return to the kernel the new screen
            if (screenData.MultiProcSupported || !this.isMultiProcSupportedDtm)
            {
                screen = this.CreateScreen(screenData);
            }
            return screen;
        }

        /// <summary>
        /// Extract the function Id from the functionCall parameter.
        /// </summary>
        /// <param name="functionCall">The function call describe the diagnostic function. 
        /// This xml document must follow the DTMFunctionsSchema guidelines </param>
        /// <returns>The string (ex: "0x01| 0x01") corresponding of the function Id attribute ("type_instance" of the DTMfunctionsSchema)</returns>
        /// <exception cref="Exception">If the functionId was not found, an exception is raised.</exception>
        private string ExtractFunctionId(string functionCall)
        {
            // Scans forward until the first element named FDTFunctionCall and reads its functionId
            // attribute in the NS_FUNCTION_NAMESPACE namespace; later elements are never examined.
            XmlReader viewScanner = Tools.Xml.Reading.CreateXmlReader(functionCall, true, true, true);
            string functionId = null;
            while (viewScanner.Read())
            {
                // XmlReader.Name is the qualified name, so only an unprefixed FDTFunctionCall
                // element matches this comparison.
                if (viewScanner.Name == "FDTFunctionCall")
                {
                    functionId = viewScanner.GetAttribute("functionId", NS_FUNCTION_NAMESPACE);
                    break;
                }
            }
            // Reached when no matching element exists or it lacks the namespaced attribute; the
            // caller gets an exception instead of a null id.
            if (functionId == null)
            {
                throw new Exception("Unable to extract the functionId, from the functionCall buffer.");
            }

            return functionId;
        }


        /// <summary>
        /// Gets the use of screen by panel id.
        /// </summary>
        /// <param name="panelId">Panel id.</param>
        /// <returns></returns>
        public IScreen RetreiveUseOfScreenByPanelId(string panelId)
        {
            // From the functionId, gets the view
            ScreenData screenData = this.GetViewByPanelId(panelId);

            // Must create the panels without binding any property and display it.
            return CreateScreen(screenData);
        }

        /// <summary>
        /// Creates the screen.
        /// </summary>
        /// <param name="screenData">The screen data.</param>
        /// <returns></returns>
        private IScreen CreateScreen(ScreenData screenData)
        {
            // Delegates to InstanciateNewScreen, so the result is null whenever the ScreenData
            // already holds a panel instance.
            return this.InstanciateNewScreen(screenData);
        }

        /// <summary>
        /// Create and configure the view used by the HMI (i.e. IScreen). Fill the IScreen with the 
        /// view builded during the GUI Development phase.
        /// </summary>
        /// <param name="screenData"></param>
        /// <returns></returns>
        private IDomainScreen InstanciateNewScreen(ScreenData screenData)
        {
            IDomainScreen screen = null;
            // A new GUIUserScreen is built only when the ScreenData has no panel yet;
            // GetGraphicalScreen then stores the panel, so later calls for the same ScreenData
            // return null.
            if (screenData.Panel == null)
            {
                screen = new GUIUserScreen(this.GetViewToDisplay(screenData));
            }

            return screen;
        }


        public IPanelContainer GetViewToDisplay(ScreenData screenData)
        {
            // When the stored control reports that a call comes from another thread, a fresh
            // control is created and given a handle on the current thread, so later checks compare
            // against this thread.
            if (this.creationThreadControl.InvokeRequired)
            {
                this.creationThreadControl = new System.Windows.Forms.Control();
                this.creationThreadControl.CreateControl();
            }

            return this.GetGraphicalScreen(screenData);
        }

        /// <summary>
        /// Gets the graphical screen.
        /// </summary>
        /// <param name="screenData">The screen data.</param>
        /// <returns></returns>
        public IPanelContainer GetGraphicalScreen(ScreenData screenData)
        {
            // Builds and links the panel first, then applies the culture. For panels not flagged
            // multiproc, it also pushes the functional properties and any dialog user data
            // directly; multiproc panels skip these two steps.
            IPanelContainer GUIGraphicalScreen = null;

            // GUI customizations
            GUIGraphicalScreen = this.InitializeNewMultiProcPanel(screenData);
            this.ApplyCultureOnPanel(screenData);
            if (!screenData.MultiProcSupported)
            {
                this.MapFunctionalPropertiesToPanel(screenData);
                this.SetUserDataToDialogBox(screenData);
            }

            return GUIGraphicalScreen;
        }

        /// <summary>
        /// Gets the panel.
        /// </summary>
        /// <param name="panelId">Panel id.</param>
        /// <returns></returns>
        public IPanelContainer GetPanel(string panelId)
        {
            // From the functionId, gets the view
            ScreenData screenData = this.GetViewByPanelId(panelId);

            // Returns null when the id is neither stored nor registrable. Otherwise it returns the
            // existing instance or builds one lazily, so a query may instantiate a panel as a side
            // effect.
            IPanelContainer panel = null;
            if (screenData != null)
            {
                panel = screenData.Panel;
                if (panel == null)
                {
                    //panel is not yet instanciated, so instantiate it from the panelId
                    panel = GetGraphicalScreen(screenData);
                }
            }
            return panel;
        }



        private PanelContainer InitializeNewMultiProcPanel(ScreenData screenData)
        {
            // Loads the type named in the registration from the assembly path; the cast throws
            // InvalidCastException if the created object is not a PanelContainer.
            PanelContainer panelInstance = (PanelContainer)Tools.Reflection.Load.InstanciateByReflection(screenData.Assembly, screenData.FullTypeName);
            screenData.Panel = panelInstance;
            // The help context fetched from the DTM is prepended to the panel's existing Tag text;
            // for example, context "Ctx" and Tag "Main" give "CtxMain".
            screenData.Panel.Tag = GetHelpContextByPanelId(screenData.Id) + screenData.Panel.Tag;

            // Only FunctionalPanel subclasses receive the GUI tool; other panel types get no
            // callback into the manager.
            FunctionalPanel functionalPanel = screenData.Panel as GUILibraryInterfaces.FunctionalPanel.FunctionalPanel;
            if (functionalPanel != null)
            {
                functionalPanel.SetGUITool(this.functionalPanelGUITool);
            } 

            // Linking must run before IsLinked is set below, because MapPanelPropertiesToPanel
            // does nothing for ScreenData already marked as linked.
            MapPanelPropertiesToPanel(screenData, screenData.Panel);
            screenData.Presenter = panelInstance.CreateHMIPresenter(screenData.Id);
            // A panel may return no presenter; when one exists, both messaging handlers are
            // attached before Initialize so the presenter can already send requests from it.
            if (screenData.Presenter != null)
            {
                screenData.Presenter.sendUIRequestHandler += hmiuiMessaging.SendUIRequestAsync;
                screenData.Presenter.waitUIResponseHandler += hmiuiMessaging.WaitUIResponseAsync;
                screenData.Presenter.Initialize(screenData.GetPSProperties());

                //Interface handeld by the GUIPMpanel, a object to retreive the HMI manager:
                screenData.Presenter.HelpManager = helpManager;
            }

            // Marks the tree as linked, so a second mapping pass over the same ScreenData is
            // skipped.
            screenData.IsLinked = true;
            return panelInstance;

        }


        /// <summary>
        /// Suspends the panel, switches its culture, recurses into each referenced panel's
        /// ScreenData, and only then resumes the parent. A ScreenData without a panel is skipped
        /// together with its referenced children.
        /// </summary>
        private void ApplyCultureOnPanel(ScreenData ScreenData)
        {
            if (ScreenData.Panel != null)
            {
                ScreenData.Panel.SuspendUI();
                ScreenData.Panel.ChangeUICulture(this.currentCulture);
                foreach (KeyValuePair<ReferencedPanelContainer, ScreenData> item in ScreenData.ReferencedPanelsList)
                {
                    ApplyCultureOnPanel(item.Value);
                }
                ScreenData.Panel.ResumeUI();
            }

        }

        /// <summary>
        /// Plain concatenation with no separator inserted, so the bin directory must already end
        /// with one; for example "bin\" + "Panels.dll" gives "bin\Panels.dll".
        /// </summary>
        private string GetAssemblyPath(string assembly)
        {
            StringBuilder assemblyPath = new StringBuilder(this.binDirectoryPath);

            assemblyPath.Append(assembly);
            return assemblyPath.ToString();
        }

        /// <summary>
        /// Gets the view by panel id.
        /// </summary>
        /// <param name="panelId">Panel id.</param>
        /// <returns></returns>
        public ScreenData GetViewByPanelId(string panelId)
        {

            ScreenData retreivedPanelView = null;
            // A panel is registered with the DTM only when it is unknown and the manager is not
            // releasing. The request passes function id -1 and the panel id, and the bin path is
            // not updated here, so it relies on an earlier SetViewByFunctionId.
            if (this.screensCollection.GetScreenData(panelId) == null && !this.isReleaseMode)
            {
                RegisterViewRsp typeResponseRegisterView = this.GetRegisteredView(-1, panelId);
                if (typeResponseRegisterView != null)
                {
                    PanelContainer panel = null;
                    // The panel argument is null, so the instance is built lazily by
                    // GetGraphicalScreen or LoadPanelData_Internal; the null original-panel
                    // argument marks this ScreenData as the shared original, not a copy.
                    ScreenData viewData = new ScreenData(typeResponseRegisterView.OwnerUIModule, typeResponseRegisterView.PanelId, typeResponseRegisterView.IsMultiProcPanel, this.GetAssemblyPath(typeResponseRegisterView.AssemblyPath), typeResponseRegisterView.PanelFullNameType, typeResponseRegisterView.IsDialogBox, typeResponseRegisterView.IsEnabled, typeResponseRegisterView.Visible, typeResponseRegisterView.Configuration, panel, null, this);
                    this.screensCollection.Add(viewData.OwnerUIModule, viewData);
                    retreivedPanelView = viewData;
                }
            }
            else
            {
                // Covers both a known id and the release-mode case, where an unknown id yields
                // whatever GetScreenData returns for it.
                retreivedPanelView = screensCollection.GetScreenData(panelId);
            }

            return retreivedPanelView;
        }

        /// <summary>
        /// Sets the view by function id.
        /// </summary>
        /// <param name="strFunctionId">String function id.</param>
        /// <returns></returns>
        public ScreenData SetViewByFunctionId(string strFunctionId)
        {
            ScreenData screenData;

            int functionID;
            // Parses only decimal text; on failure TryParse leaves the id at 0, so a string such
            // as "0x01" is sent as function 0.
            int.TryParse(strFunctionId, out functionID);

            // An empty panel id makes the DTM resolve the view by function id alone.
            RegisterViewRsp typeResponseRegisterView = this.GetRegisteredView(functionID, string.Empty);
            if (screensCollection.GetScreenData(typeResponseRegisterView.PanelId) == null)
            {
                // The bin path and domain id are refreshed only when a new panel is registered.
                // The path must be set before GetAssemblyPath on the next lines, and the domain id
                // feeds the {domainId} placeholder in SubscribePropertiesToAttributes.
                this.binDirectoryPath = typeResponseRegisterView.BinaryPath;
                
                PanelContainer panel = null;
                this.dtmDomainId = typeResponseRegisterView.DomainId;
                ScreenData viewData = new ScreenData(typeResponseRegisterView.OwnerUIModule, typeResponseRegisterView.PanelId, typeResponseRegisterView.IsMultiProcPanel, this.GetAssemblyPath(typeResponseRegisterView.AssemblyPath), typeResponseRegisterView.PanelFullNameType, typeResponseRegisterView.IsDialogBox, typeResponseRegisterView.IsEnabled, typeResponseRegisterView.Visible, typeResponseRegisterView.Configuration, panel, null, this);
                this.screensCollection.Add(viewData.OwnerUIModule, viewData);
                screenData = viewData;
            }
            else
            {
                screenData = screensCollection.GetScreenData(typeResponseRegisterView.PanelId);
            }

            return screenData;
        }

        /// <summary>
        /// Called when [on switch off].
        /// </summary>
        public void Release()
        {
            bool domainRelased = false;
            // Set first so that any GetViewByPanelId or GetReferencedPanel call made during the
            // teardown cannot add new screens.
            this.isReleaseMode = true;

            //Release all views
            foreach (KeyValuePair<string, ScreenData> view in this.screensCollection)
            {
                domainRelased = true;
                if (view.Value.Presenter != null)
                {
                    // Dialog results leave in one of two ways: multiproc dialog boxes hand the
                    // result to their presenter as "DialogResult", and others send it to the DTM.
                    // Both casts require the panel to be a PSDialogBoxGeneric.
                    if (view.Value.IsDialogBox && view.Value.MultiProcSupported)
                    {
                        view.Value.Presenter.SetInfo("DialogResult", ((PSDialogBoxGeneric)view.Value.Panel).Result);
                    }
                    else if (view.Value.IsDialogBox)
                    {
                        SetDialogResult(view.Value.Id, ((PSDialogBoxGeneric)view.Value.Panel).Result);
                    }
                    // The presenter is released before the view is unregistered, and only
                    // ScreenData that has a presenter sends a dialog result.
                    view.Value.Presenter.Release();
                }
                // Unregisters with function id -1 and the entry's key, whether or not the view had
                // a presenter.
                this.ReleaseRegisteredView(-1, view.Key);

                if (view.Value.Presenter != null)
                {
                    // Removes the two handlers attached in InitializeNewMultiProcPanel.
                    view.Value.Presenter.sendUIRequestHandler -= hmiuiMessaging.SendUIRequestAsync;
                    view.Value.Presenter.waitUIResponseHandler -= hmiuiMessaging.WaitUIResponseAsync;

                }
                view.Value.Release();
            }

            // Disposal runs as a separate pass, so no ScreenData is disposed until every view has
            // been released and unregistered.
            foreach (KeyValuePair<string, ScreenData> view in this.screensCollection)
            {
                view.Value.Dispose();
            }


            //Clear the view buffer collection
            if (domainRelased)
            {
                this.screensCollection.Clear();
                
                hmiuiMessaging.DtmEventOccured -= this.OnSpecificEventOccuredFromDtm;
                hmiuiMessaging.Release();
            }
        }

        /// <summary>
        /// Retrieves the functional properties.
        /// </summary>
        /// <param name="panelId">Panel id.</param>
        /// <returns></returns>
        private Dictionary<string, object> RetreiveFunctionnalProperties(string panelId)
        {
            // Stays null when no response arrives; otherwise it holds the property name-to-value
            // map the DTM returns for the panel.
            Dictionary<string, object> dicoFunctionProperties = null;
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendUIRetreiveFunctionnalProperties(panelId);
            UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUINoComResponseAsync(this, hmiuiChannel);
            if (uiResponse != null)
            {
                GetListFunctionnalPropertiesRsp typeResponseRegisterView = (GetListFunctionnalPropertiesRsp)uiResponse[0];
                dicoFunctionProperties = typeResponseRegisterView.FunctionalPropertiesDico;
            }
            return dicoFunctionProperties;
        }


        /// <summary>
        /// Sets the dialog result.
        /// </summary>
        /// <param name="panelId">Panel id.</param>
        /// <param name="dialogResult">The dialog result.</param>
        private void SetDialogResult(string panelId, object[] dialogResult)
        {
            // Sends the dialog result for the panel id and waits for the reply, which is ignored.
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SetDialogResult(panelId, dialogResult);
            this.hmiuiMessaging.WaitUINoComResponseAsync(this, hmiuiChannel);
        }

        /// <summary>
        /// Retrieves the user data.
        /// </summary>
        /// <param name="panelId">Panel id.</param>
        /// <returns></returns>
        private object[] RetreiveUserData(string panelId)
        {
            // Returns null when no response arrives; the array is passed unchanged to the dialog
            // box.
            object[] userData = null;
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendRetreiveUserData(panelId);
            UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUINoComResponseAsync(this, hmiuiChannel);
            if (uiResponse != null)
            {
                GetUserDataRsp typeResponseUserData = (GetUserDataRsp)uiResponse[0];
                userData = typeResponseUserData.UserData;
            }
            return userData;
        }


        /// <summary>
        /// Retreives the HelpData
        /// </summary>
        /// <returns></returns>
        public object[] RetreiveHelpData(String deviceID)
        {
            object[] result = null;
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendRetreiveHelpData(deviceID);
            UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);
            // Both a missing response and a response of another type yield null instead of
            // throwing.
            if (uiResponse != null && uiResponse.Length > 0 && uiResponse[0] is GetHelpDataRsp)
            {
                GetHelpDataRsp typeResponseHelpData = (GetHelpDataRsp)uiResponse[0];
                // Packs the four help fields in a fixed order that callers index by position: file
                // path, navigator, context, then MIME type.
                result = new object[] { typeResponseHelpData.FilePath, typeResponseHelpData.HelpNavigator, typeResponseHelpData.HelpContext, typeResponseHelpData.MimeType };
            }
            return result;
        }

        /// <summary>
        /// Retreives the Informations describing a Function ID in the DTM.
        /// Returns the funcion description (////RESULT: C25#01FF).
        /// </summary>
        /// <returns></returns>
        public Object GetFromExtraDataPM(string attributeFullPath)
        {
            // Returns the raw attribute value, or null when no response arrives; for example,
            // helpFilter_DisplayHelpByParameterEvent reads the device id through the string
            // variant.
            Object result = null;
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendGetFromExtraDataPM(attributeFullPath);
            UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);
            if (uiResponse != null)
            {
                GetFromExtraDataPMRsp typeResponseRegisterView = (GetFromExtraDataPMRsp)uiResponse[0];
                result = typeResponseRegisterView.AttributeValue;
            }
            return result;
        }

        /// <summary>
        /// Retreives the ShowHelp.
        /// </summary>
        /// <returns></returns>
        public bool GetShowHelp()
        {
            bool showHelp = false;
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendRetreiveShowHelpData();
            UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);
            // Defaults to false when the response is missing or of another type.
            if (uiResponse != null && uiResponse.Length > 0 && uiResponse[0] is GetShowHelpRsp)
            {
                GetShowHelpRsp typeResponseRegisterView = (GetShowHelpRsp)uiResponse[0];
                showHelp = typeResponseRegisterView.ShowHelp;
            }
            return showHelp;
        }

        public string GetHelpContextByPanelId(string panelId)
        {
            // Defaults to an empty string, so a missing response leaves the panel's Tag unchanged
            // in InitializeNewMultiProcPanel.
            string helpContext = "";
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendGetHelpContextByPanelId(panelId);
            UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);
            if (uiResponse != null)
            {
                GetHelpContextByPanelIdRsp typeResponseRegisterView = (GetHelpContextByPanelIdRsp)uiResponse[0];
                helpContext = typeResponseRegisterView.HelpContext;
            }
            return helpContext;
        }

        /// <summary>
        /// Gets the registered view.
        /// </summary>
        /// <param name="uiFunctionId">UI function id.</param>
        /// <param name="panelId">Panel id.</param>
        /// <returns></returns>
        private RegisterViewRsp GetRegisteredView(int uiFunctionId, string panelId)
        {
            // Callers pass either a real function id with an empty panel id, or -1 with a panel
            // id. The result is null when the first response is not a RegisterViewRsp.
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendUIViewRequestAsync(panelId, uiFunctionId);
            UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);
            if (uiResponse[0] is RegisterViewRsp)
            {
                return (RegisterViewRsp)uiResponse[0];
            }

            return null;
        }

        /// <summary>
        /// Releases the registered view.
        /// </summary>
        /// <param name="uiFunctionId">UI function id.</param>
        /// <param name="panelId">Panel id.</param>
        /// <returns></returns>
        private UnRegisterViewRsp ReleaseRegisteredView(int uiFunctionId, string panelId)
        {
            // Mirrors GetRegisteredView for unregistration and returns the first response cast to
            // UnRegisterViewRsp.
            IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendUIReleaseViewRequestAsync(panelId, uiFunctionId);
            UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);

            return (UnRegisterViewRsp)uiResponse[0];
        }

        /// <summary>
        /// Executes the sync action.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="action">The action.</param>
        /// <returns></returns>
        private ExecuteSyncActionRsp ExecuteSyncAction(string eventName, ActionProperty action)
        {
            ExecuteSyncActionRsp executeSyncActionRsp = null;
            // Nothing is sent when the action has no synchronous service id; the null result makes
            // ExecuteAction skip the completion notice.
            if (!string.IsNullOrEmpty(action.SynchronousServiceId))
            {
                IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendUIExecuteSyncAction(eventName, action.SynchronousServiceId, null);
                UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);
                executeSyncActionRsp = (ExecuteSyncActionRsp)uiResponse[0];
            }

            return executeSyncActionRsp;
        }

        /// <summary>
        /// Executes the async action.
        /// </summary>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="action">The action.</param>
        /// <param name="del">The del.</param>
        /// <returns></returns>
        private OnExecuteAsyncActionRsp ExecuteAsyncAction(string eventName, ActionProperty action, Delegate del)
        {
            OnExecuteAsyncActionRsp onExecuteAsyncActionRsp = null;
            // Requires an asynchronous service id and sends both service ids. The immediate
            // response is returned, but completion arrives later as an OnAsyncActionEvent.
            if (!string.IsNullOrEmpty(action.AsynchronousServiceId))
            {
                IAsyncResult hmiuiChannel = this.hmiuiMessaging.SendUIExecuteAsyncAction(eventName, action.SynchronousServiceId, action.AsynchronousServiceId, null);
                UiResponseMessage[] uiResponse = this.hmiuiMessaging.WaitUIResponseAsync(this, hmiuiChannel);
                onExecuteAsyncActionRsp = (OnExecuteAsyncActionRsp)uiResponse[0];
            }
            return onExecuteAsyncActionRsp;
        }

        /// <summary>
        /// Retreives UserData from the DTM then apply it the a dialog box (ApplicativePM).
        /// </summary>
        public void SetUserDataToDialogBox(ScreenData screenData)
        {
            string panelId = screenData.Id;
            // User data is fetched for any registered dialog box, but it is applied only when the
            // stored panel exists and derives from PSDialogBoxGeneric.
            if (IsDialogBox(panelId))
            {
                object[] userData = RetreiveUserData(panelId);
                if (screensCollection.GetScreenIdsList()[panelId].Panel != null)
                {
                    if (typeof(PSDialogBoxGeneric).IsAssignableFrom(screensCollection.GetScreenIdsList()[panelId].Panel.GetType()))
                    {
                        PSDialogBoxGeneric dialogBox = (PSDialogBoxGeneric)screensCollection.GetScreenIdsList()[panelId].Panel;
                        dialogBox.SetUserData(userData);
                    }
                }
            }
        }

        /// <summary>
        /// Is the view is a Dialog Box ?
        /// </summary>
        /// <param name="panelId">Panel id.</param>
        /// <returns></returns>
        public bool IsDialogBox(string panelId)
        {
            bool isDialogBox = false;
            // Unknown panel ids count as not a dialog box.
            if (screensCollection.GetScreenIdsList().ContainsKey(panelId))
            {
                isDialogBox = screensCollection.GetScreenIdsList()[panelId].IsDialogBox;
            }

            return isDialogBox;
        }

        /// <summary>
        /// Maps the functional properties to panel.
        /// </summary>
        /// <param name="rootPanel">The root panel.</param>
        private void MapFunctionalPropertiesToPanel(ScreenData rootPanel)
        {
            // Fetches the panel's functional properties from the DTM and pushes them into the
            // panel.
            var viewFunctionalProperties = this.RetreiveFunctionnalProperties(rootPanel.Id);


            // The map must contain a "KERNEL" entry, or the indexer throws KeyNotFoundException;
            // the same entry is applied again through ApplyProperty in the loop below.
            rootPanel.Panel.SetKernel((IKernel)viewFunctionalProperties["KERNEL"]);

            // The configuration string is applied only when the registration supplied one.
            if (!string.IsNullOrEmpty(rootPanel.Configuration))
            {
                rootPanel.Panel.SetConfiguration(rootPanel.Configuration);
            }

            string propertyName;
            foreach (var functionalProperty in viewFunctionalProperties)
            {
                propertyName = functionalProperty.Key;

                // UNREGISTER is tested first because "UNREGISTER_CLIENT#x" also contains
                // "REGISTER_CLIENT#"; reversing the order would map it to "REGISTER_CLIENT". For
                // example, "REGISTER_CLIENT#7" becomes "REGISTER_CLIENT".
                if (propertyName.Contains("UNREGISTER_CLIENT#"))
                {
                    propertyName = "UNREGISTER_CLIENT";
                }
                else if (propertyName.Contains("REGISTER_CLIENT#"))
                {
                    propertyName = "REGISTER_CLIENT";
                }
                rootPanel.Panel.ApplyProperty(propertyName, functionalProperty.Value);
            }
        }

        /// <summary>
        /// Links the widgets and actions of a control tree to the panel data.
        /// </summary>
        /// <param name="rootPanel">The root panel.</param>
        /// <param name="control">The control.</param>
        private void MapPanelPropertiesToPanel(ScreenData rootPanel, Control control)
        {
            // Walks the control tree depth-first, linking every widget and action control to the
            // ScreenData. It does nothing once the ScreenData is marked as linked.
            if (!rootPanel.IsLinked)
            {
                // A control can implement both interfaces; each applicable step runs.
                if (control is IWidgetControl)
                {
                    SubscribePropertiesToAttributes(rootPanel, control as IWidgetControl);
                }
                if (control is IActionsControl)
                {
                    // actionsControl handled by the UI data but the management of the interface methods are handled in the widget control itself
                    IActionsControl actionsControl = (control as IActionsControl);
                    actionsControl.SetActionSubscriber(rootPanel);
                }

                // A referenced container is not descended into. Its content comes from a
                // separately loaded panel, which ParseReferencedPanelContainer builds and places.
                if (control is ReferencedPanelContainer)
                {
                    ParseReferencedPanelContainer(rootPanel, control as ReferencedPanelContainer);
                }
                else
                {
                    foreach (Control childControl in control.Controls)
                    {
                        MapPanelPropertiesToPanel(rootPanel, childControl);
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes the properties to attributes from the DTM.
        /// </summary>
        /// <param name="rootPanel">The root panel.</param>
        /// <param name="widget">The widget.</param>
        private void SubscribePropertiesToAttributes(ScreenData rootPanel, IWidgetControl widget)
        {
            // The ScreenData becomes the widget's subscriber before any links are created.
            widget.SetPropertiesSubscriber(rootPanel);

            string value;
            
            foreach (KeyValuePair<string, PropertyModel> propertyPair in widget.GetAttributesPropertiesList())
            {
                value = propertyPair.Value.AttributeName;
                if (!string.IsNullOrEmpty(value))
                {
                    // Placeholders are filled per panel; for example, "{moduleId}.Speed" with
                    // owner "M1" gives "M1.Speed". While the domain id is still null,
                    // String.Replace removes "{domainId}" instead of filling it.
                    value = value.Replace("{moduleId}", rootPanel.OwnerUIModule).Replace("{domainId}", this.dtmDomainId);
                    rootPanel.CreateWidgetPropertyLink(new WidgetProperty(widget, propertyPair.Key), value);
                }
            }
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <param name="widgetActions">The widget launching the action.</param>
        /// <param name="eventName">Name of the event.</param>
        /// <param name="action">The action.</param>
        public void ExecuteAction(IActionsControl widgetActions, string eventName, ActionProperty action)
        {
            // Synchronous actions are answered at once and the nearest PanelContainer ancestor is
            // notified. Asynchronous actions only record the launcher here and finish in
            // OnEventAsyncExecuteActionFinished.
            if (action.ActionType == ActionType.Synchronous)
            {
                ExecuteSyncActionRsp executeSyncActionRsp = ExecuteSyncAction(eventName, action);
                if (executeSyncActionRsp != null)
                {
                    // The lookup returns null when the widget has no PanelContainer ancestor.
                    PanelContainer parentPanelContainer = FindParentPanelContainer((Control)widgetActions);
                    parentPanelContainer.NotifySynchronousActionFinished(widgetActions, eventName, executeSyncActionRsp.SynchronousServiceId, executeSyncActionRsp.SyncResult);
                }
            }
            else if (action.ActionType == ActionType.Asynchronous)
            {
                // Recorded before the request is sent so the completion event, matched by event
                // name, finds the launcher. Adding an event name that is still pending throws
                // ArgumentException.
                this.actionLaunchers.Add(eventName, widgetActions);

                ExecuteAsyncAction(eventName, action, null);
            }
        }

        public void OnEventAsyncExecuteActionFinished(OnAsyncActionEvent eventMessage)
        {
            // The trigger must have been recorded by ExecuteAction, or the indexer throws; it is
            // removed before notifying so the same event name can be started again.
            IActionsControl actionControl = this.actionLaunchers[eventMessage.EventTrigger];
            this.actionLaunchers.Remove(eventMessage.EventTrigger);
            PanelContainer parentPanelContainer = FindParentPanelContainer((Control)actionControl);
            // Notify the widget container that an Async Actifon asked by the current/this widget has finished.
            parentPanelContainer.NotifyAsynchronousActionFinished(actionControl, eventMessage.EventTrigger, eventMessage.AsynchronousServiceId, eventMessage.AsyncResult, eventMessage.SynchronousServiceId, eventMessage.SyncResult);
        }

        /// <summary>
        /// Finds the parent panel container.
        /// </summary>
        /// <param name="control">The control.</param>
        /// <returns></returns>
        static private PanelContainer FindParentPanelContainer(Control control)
        {
            PanelContainer parentPanelContainer = null;
            // Climbs parent by parent to the nearest PanelContainer and returns null when the
            // chain ends without one.
            if (control.Parent != null)
            {
                if (control.Parent is PanelContainer)
                {
                    parentPanelContainer = (PanelContainer)control.Parent;
                }
                else
                {
                    parentPanelContainer = FindParentPanelContainer(control.Parent);
                }
            }

            return parentPanelContainer;
        }


        /// <summary>
        /// Gets the bin directory path (kernel main).
        /// </summary>
        /// <returns></returns>
        public object GetFullAbsoluteBinPath()
        {
            // Stays null until SetViewByFunctionId has registered a panel.
            return this.binDirectoryPath;
        }

        public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            ScreenData rootVirtualPanel = null;

            // Create the virtual rootPanelId for the uiOwner
            if (this.screensCollection.ContainsKey(uiOwner))
            {
                // The virtual root for the owner is created once, either when the owner already
                // has screens but no root, or when the owner is new; in both cases it is skipped
                // in release mode.
                if (!this.screensCollection.GetScreensByUIOwner(uiOwner).ContainsKey(uiOwner + "|" + VIRTUAL_REFERENCED_ROOT_PANEL) && !isReleaseMode)
                {
                    rootVirtualPanel = new ScreenData(uiOwner, uiOwner + "|" + VIRTUAL_REFERENCED_ROOT_PANEL, false, "", "", false, false, false, "", null, null, this);
                    this.screensCollection.Add(uiOwner, rootVirtualPanel);
                }
            }
            else if (!isReleaseMode)
            {
                rootVirtualPanel = new ScreenData(uiOwner, uiOwner + "|" + VIRTUAL_REFERENCED_ROOT_PANEL, false, "", "", false, false, false, "", null, null, this);
                this.screensCollection.Add(uiOwner, rootVirtualPanel);
            }
            // Reads the root back from the collection, which also covers the case where it already
            // existed and nothing was created above.
            if (this.screensCollection.ContainsKey(uiOwner))
            {
                Dictionary<string, ScreenData> listScreens = this.screensCollection.GetScreensByUIOwner(uiOwner);
                if (listScreens.ContainsKey(uiOwner + "|" + VIRTUAL_REFERENCED_ROOT_PANEL))
                {
                    rootVirtualPanel = listScreens[uiOwner + "|" + VIRTUAL_REFERENCED_ROOT_PANEL];
                }
            }

            if (rootVirtualPanel != null)
            {
                // Child ids are numbered from the current list size; with two referenced panels
                // already stored, the next id is "VIRTUAL_CHILD_REFERENCED_PANEL#3".
                string rootChildPanelId = VIRTUAL_CHILD_REFERENCED_PANEL + "#" + (rootVirtualPanel.ReferencedPanelsList.Count + 1);
                ScreenData referencedPanelData = new ScreenData(uiOwner, rootChildPanelId, false, "", "", false, false, false, "", referencedPanelContainer, rootVirtualPanel, this);
                //If the GetReferencedPanel function is allready call, don't do it again !!:
                if (!rootVirtualPanel.ReferencedPanelsList.ContainsKey(referencedPanelContainer))
                {
                    rootVirtualPanel.ReferencedPanelsList.Add(referencedPanelContainer, referencedPanelData);
                    rootVirtualPanel.AddUser(referencedPanelData.OwnerUIModule, referencedPanelData.Id);
                    // Loads or copies the referenced panel and places it inside the container.
                    this.ParseReferencedPanelContainer(referencedPanelData, referencedPanelContainer);
                }

            }
        }

        public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            ScreenData rootVirtualPanel = null;
            if (this.screensCollection.ContainsKey(uiOwner))
            {
                // Only a container that currently has a child and belongs to an owner with a
                // virtual root is released; other calls return without effect.
                if (referencedPanelContainer.HasChild() && this.screensCollection.GetScreensByUIOwner(uiOwner).ContainsKey(uiOwner + "|" + VIRTUAL_REFERENCED_ROOT_PANEL))
                {
                    rootVirtualPanel = this.screensCollection.GetScreensByUIOwner(uiOwner)[uiOwner + "|" + VIRTUAL_REFERENCED_ROOT_PANEL];
                    if (rootVirtualPanel.ReferencedPanelsList.ContainsKey(referencedPanelContainer))
                    {
                        ScreenData referencedPanelData = rootVirtualPanel.ReferencedPanelsList[referencedPanelContainer];
                        // The container's layout is destroyed before the panel data is detached
                        // from it.
                        referencedPanelContainer.DestroyLayout();
                        this.DetachThePreloadedPanels(referencedPanelData);

                        //Delete the new referenced panel
                        if (rootVirtualPanel.ReferencedPanelsList.ContainsKey(referencedPanelContainer))
                        {
                            rootVirtualPanel.ReferencedPanelsList.Remove(referencedPanelContainer);
                            rootVirtualPanel.RemoveUser(uiOwner, referencedPanelData.Id);
                        }
                    }

                }
            }
        }
        /// <summary>
        /// Recursively releases the panels placed in a referenced-panel tree. Shared originals lose
        /// one user and are freed only when the last user leaves. Copies are recursed into, and
        /// every list is cleared on the way out.
        /// </summary>
        private void DetachThePreloadedPanels(ScreenData panelData)
        {
            //First : detach the childs
            foreach (KeyValuePair<ReferencedPanelContainer, ScreenData> childPanel in panelData.ReferencedPanelsList)
            {
                ScreenData childPanelData = childPanel.Value;
                //Content : Link the child to its parent or destroy
                ScreenData originalPanel = childPanelData.OriginalPanel;
                // A null OriginalPanel marks the shared original instance; RemoveUser reports
                // whether the last user left, and only then is it unparented and made available
                // again.
                if (originalPanel == null)
                {
                    bool lastUser = childPanelData.RemoveUser(panelData.OwnerUIModule, panelData.Id);
                    if (lastUser)
                    {
                        childPanelData.Panel.Parent = null;
                        childPanelData.InstanceIsUsed = false;
                    }
                }
                else
                {
                    //Recursively delete the childs instances
                    this.DetachThePreloadedPanels(childPanelData);
                    childPanelData.ReferencedPanelsList.Clear();
                }
            }
            ScreenData rootPanel = panelData.OriginalPanel;
            // A copy only drops its user entry on its original; an original is unparented and
            // marked free.
            if (rootPanel != null)
            {
                rootPanel.RemoveUser(panelData.OwnerUIModule, panelData.Id);
            }
            else
            {
                if (panelData.Panel != null)
                {
                    panelData.Panel.Parent = null;
                }
                panelData.InstanceIsUsed = false;
            }
            panelData.ReferencedPanelsList.Clear();
        }

        public void ParseReferencedPanelContainer(ScreenData rootPanel, ReferencedPanelContainer referencedPanelContainer)
        {
            ReferencedPanelContainer RefPanel = referencedPanelContainer;
            string panelIdToAdd = RefPanel.PSReferencedPanelId.identifierPanel;
            // Finds the referenced panel's ScreenData, registering and building it if needed; null
            // means the id could not be resolved and nothing is placed.
            ScreenData referencedPanelData = this.LoadPanelData(panelIdToAdd);

            if (referencedPanelData != null)
            {
                ScreenData newReferencedPanelData = null;
                // The first user takes the original instance. Every later user gets a new instance
                // of the same type, backed by its own ScreenData that points back to the original.
                if (!referencedPanelData.InstanceIsUsed)
                {
                    //The referenced panel was not allready added to a panel, so we use it:
                    newReferencedPanelData = referencedPanelData;
                    referencedPanelData.InstanceIsUsed = true;
                    referencedPanelData.AddUser(rootPanel.OwnerUIModule, rootPanel.Id);
                }
                else
                {
                    Type panelType = referencedPanelData.Panel.GetType();
                    // The copy's id appends the tag and the original's current user count; for
                    // example, "Gauge" with one user becomes "Gauge#ReferencedPanel#1".
                    panelIdToAdd += REFERENCED_PANEL_TAG + (referencedPanelData.UsersListCount);
                    // The copy is created directly from the type, so this path skips
                    // CreateHMIPresenter, the help-context Tag prefix and ApplyCultureOnPanel;
                    // only the widget and action links are set up.
                    PanelContainer panelInstance = panelType.Assembly.CreateInstance(panelType.FullName) as PanelContainer;
                    // The original ScreenData is passed as the copy's original panel;
                    // DetachThePreloadedPanels relies on this to tell copies from originals.
                    newReferencedPanelData = new ScreenData(rootPanel.OwnerUIModule, panelIdToAdd, false, panelType.Assembly.GetName().ToString(), panelType.FullName, referencedPanelData.IsDialogBox, referencedPanelData.IsEnabled, referencedPanelData.Visible, referencedPanelData.Configuration, panelInstance, referencedPanelData, this);
                    referencedPanelData.AddUser(rootPanel.OwnerUIModule, panelIdToAdd);
                    this.MapPanelPropertiesToPanel(newReferencedPanelData, newReferencedPanelData.Panel);
                }
                // The entry is recorded before placement, so it exists even if the check below
                // throws.
                rootPanel.ReferencedPanelsList.Add(referencedPanelContainer, newReferencedPanelData);

                newReferencedPanelData.Panel.Dock = DockStyle.Fill;
                // Reset the margin sinon défaut de trace si scotch (kernel, IO manager, channel manager)
                newReferencedPanelData.Panel.Margin = Padding.Empty;
                // The container must be empty; a container that is already filled throws, so
                // ReleaseReferencedPanel has to run before the next GetReferencedPanel on it.
                if (referencedPanelContainer.Controls.Count == 0)
                {
                    //resize the fake panel same as the new IF
                    referencedPanelContainer.Size = newReferencedPanelData.Panel.Size;
                    referencedPanelContainer.Controls.Add(newReferencedPanelData.Panel);
                }
                else
                {
                    throw new Exception("GUIManager: a referenced panel is already added - Call ReleaseReferencedPanel before the GetReferencedPanel");
                }
            }
        }

        private ScreenData LoadPanelData(string panelId)
        {
            ScreenData result = null;
            // Registers the panel through GetViewByPanelId when it is unknown, then builds its
            // instance if it has none.
            result = screensCollection.GetScreenData(panelId);
            if (result == null)
            {
                //Add panel id to list :
                result = GetViewByPanelId(panelId);
            }

            LoadPanelData_Internal(result);
            return result;
        }


        private void LoadPanelData_Internal(ScreenData screenData)
        {
            // Repeats the build steps of GetGraphicalScreen, but only for ScreenData whose panel
            // has not been instantiated, so an existing instance is never rebuilt.
            if (screenData != null && screenData.Panel == null)
            {
                //GUI customizations
                this.InitializeNewMultiProcPanel(screenData);
                this.ApplyCultureOnPanel(screenData);
                if (!screenData.MultiProcSupported)
                {
                    this.MapFunctionalPropertiesToPanel(screenData);
                    this.SetUserDataToDialogBox(screenData);
                }
            }
        }

        /// <summary>
        /// Dispatches each DTM event in order. Async-action completions go to the launcher table,
        /// panel-less locale messages act on the whole manager, and panel messages go to that
        /// panel's ScreenData or presenter.
        /// </summary>
        public void OnSpecificEventOccuredFromDtm(UiEventMessage[] eventMessages)
        {
            for (ushort i = 0; i < eventMessages.Length; i++)
            {
                UiEventMessage eventMessage = eventMessages[i];

                // The end of an asynchronous widget action is matched by its event trigger, not
                // by a panel id.
                if (eventMessage is OnAsyncActionEvent)
                {
                    this.OnEventAsyncExecuteActionFinished((OnAsyncActionEvent)eventMessage);
                    continue;
                }

                // Messages without a panel id are handled only when their exact type is
                // HMILocaleEventMessage; subclasses and other types are skipped.
                if (eventMessage.PanelId == null)
                {
                    if (eventMessage.GetType() != typeof(HMILocaleEventMessage))
                    {
                        continue;
                    }

                    // Unknown request types fall through the switch and are ignored.
                    switch (((HMILocaleEventMessage)eventMessage).RequestType)
                    {
                        case "suspendUIEvent":
                            this.SupendUI();
                            break;
                        case "resumeUIEvent":
                            this.ResumeUI();
                            break;
                        case "RemoveScreenCollectionFromUIOwner":
                            // The message text carries the UI owner whose screens are dropped from
                            // the collection.
                            string uiOwner = ((HMILocaleEventMessage)eventMessage).Message;
                            this.screensCollection.RemoveUIOwner(uiOwner);
                            break;
                        case "changeUICultureEvent":
                            // Value is read as an LCID; GetCultureInfo throws for an id the
                            // platform does not know.
                            int lcid = ((HMILocaleEventMessage)eventMessage).Value;
                            CultureInfo cultureInfo = CultureInfo.GetCultureInfo(lcid);
                            this.ChangeUICulture(cultureInfo);
                            break;
                        case "UIDtmAsyncResponseEvent":
                            this.OnEventAsyncExecuteActionFinished((OnAsyncActionEvent)eventMessage);
                            break;
                    }
                }
                else
                {
                    // Messages for unknown panels or for panels without a presenter are dropped.
                    ScreenData screenData = screensCollection.GetScreenData(eventMessage.PanelId);

                    if (screenData != null && screenData.Presenter != null)
                    {
                        // Linked property changes update only the bindings of that screen. Any
                        // other message is passed to the presenter on its own.
                        if (eventMessage.GetType() == typeof(NotificationLinkedPropertyChanged))
                        {
                            NotificationLinkedPropertyChanged spe_eventMessage = (NotificationLinkedPropertyChanged)eventMessage;
                            // Only the bindings of this screen are updated with the changed
                            // property name and value.
                            screenData.LinkedDataHasChanged(spe_eventMessage.PropertyName, spe_eventMessage.PropertyValue);
                        }
                        else
                        {
                            // The presenter receives each message alone, wrapped in a one-element
                            // array.
                            screenData.Presenter.SetMessagesFromExternal(new UiEventMessage[] { eventMessage });
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Changes the UI culture.
        /// </summary>
        /// <param name="newCulture">The new culture.</param>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            // CultureInfo defines no == operator, so this compares references; an equal culture
            // held in a different instance still triggers a full pass.
            if (this.currentCulture != newCulture)
            {
                // Setting the thread's UI culture makes resources loaded later on this thread
                // follow the new culture.
                Thread.CurrentThread.CurrentUICulture = newCulture;
                IUICulture screenPanel;
                // Unlike ApplyCultureOnPanel, this pass does not recurse into
                // ReferencedPanelsList; it changes only panels whose ScreenData is held in the
                // collection itself.
                foreach (KeyValuePair<string, ScreenData> view in this.screensCollection)
                {
                    screenPanel = view.Value.Panel;
                    if (screenPanel != null)
                    {
                        screenPanel.SuspendUI();
                        screenPanel.ChangeUICulture(newCulture);
                        screenPanel.ResumeUI();
                    }

                }
                // Stored only after every panel has switched, so ApplyCultureOnPanel on new panels
                // uses the new value.
                this.currentCulture = newCulture;
            }
        }

        /// <summary>
        /// Supend UI refresh when data have changed.
        /// </summary>
        public void SupendUI()
        {
            // Suspends every instantiated panel in the collection; the "suspendUIEvent" DTM
            // message triggers it and ResumeUI undoes it.
            IUICulture screenPanel;
            foreach (KeyValuePair<string, ScreenData> view in this.screensCollection)
            {
                screenPanel = view.Value.Panel;
                if (screenPanel != null)
                {
                    screenPanel.SuspendUI();				
                }

            }
        }

        /// <summary>
        /// Resume UI refresh when data have change.
        /// </summary>
        public void ResumeUI()
        {
            // Resumes the same set of panels that SupendUI suspends.
            IUICulture screenPanel;
            foreach (KeyValuePair<string, ScreenData> view in this.screensCollection)
            {
                screenPanel = view.Value.Panel;
                if (screenPanel != null)
                {
                    screenPanel.ResumeUI();				
                }

            }
        }

        public void ChangePanelVisibility(string panelId, bool visible)
        {
            // GetPanel may register and instantiate the panel just to set its visibility.
            IPanelContainer panel = GetPanel(panelId);
            if (panel != null)
            {
                panel.Visible = visible;
            }
        }

        private void ApplyPanelEnabledState(ScreenData screenData, bool enable)
        {
            // The requested state is always stored, but the panel follows it only while the global
            // switch is on. After ChangeAllPanelsState(false), a request to enable keeps IsEnabled
            // true but leaves the panel disabled.
            screenData.IsEnabled = enable;
            if (screenData.Panel != null)
            {
                if (this.panelsEnabled)
                {
                    screenData.Panel.Enabled = enable;
                }
                else
                {
                    screenData.Panel.Enabled = this.panelsEnabled;
                }
            }

        }

        public void ChangePanelEnableState(string panelId, bool enable)
        {
            // Unknown ids are ignored; unlike the visibility methods, nothing is registered or
            // built here.
            if (screensCollection.GetScreenIdsList().ContainsKey(panelId))
            {
                ScreenData screenData = screensCollection.GetScreenIdsList()[panelId];
                ApplyPanelEnabledState(screenData, enable);
            }
        }

        public void ChangeAllPanelsState(bool enable)
        {
            // The global switch is stored first, so each ApplyPanelEnabledState call below already
            // sees it.
            this.panelsEnabled = enable;
            Dictionary<string, ScreenData> allScreenData = screensCollection.GetScreenIdsList();
            foreach (ScreenData screenData in allScreenData.Values)
            {
                ApplyPanelEnabledState(screenData, enable);
            }
        }

        public void ChangeCanBeClosedStatus(string panelId, bool canBeClosed)
        {
            // As with visibility, GetPanel may register and build the panel before the flag is
            // set.
            IPanelContainer panel = GetPanel(panelId);
            if (panel != null)
            {
                panel.CanBeClosed = canBeClosed;
            }
        }

        public bool GetCanBeClosedStatus(string panelId)
        {
            // Returns false for unresolvable ids; a known but not yet built panel is instantiated
            // by the query.
            bool result = false;
            IPanelContainer panel = GetPanel(panelId);
            if (panel != null)
            {
                result = panel.CanBeClosed;
            }
            return result;
        }


        public void ChangeDisplayWarningBeforeClosingStatus(string panelId, bool displayWarningBeforeClosing)
        {
            IPanelContainer panel = GetPanel(panelId);
            if (panel != null)
            {
                panel.DisplayWarningBeforeClosing = displayWarningBeforeClosing;
            }
        }

        public bool GetDisplayWarningBeforeClosingStatus(string panelId)
        {
            // Defaults to false when the panel cannot be resolved, and may build the panel as a
            // side effect of the query.
            bool result = false;
            IPanelContainer panel = GetPanel(panelId);
            if (panel != null)
            {
                result = panel.DisplayWarningBeforeClosing;
            }
            return result;
        }


        /// <summary>
        /// Restricted facade given to FunctionalPanel instances; each method forwards to the owning
        /// manager.
        /// </summary>
        private class FunctionalPanelGUITool : FunctionalPanel.IGUITool
        {
            private HMIManager hmiManager;
            public FunctionalPanelGUITool(HMIManager hmiManager)
            {
                this.hmiManager = hmiManager;
            }

            public void Unload()
            {
                // After Unload the forwarding methods no longer have a manager to call.
                this.hmiManager = null;
            }

            public GUILibraryInterfaces.BaseClassContainer.IPanelContainer GetPanel(string thePanelId)
            {
                return this.hmiManager.GetPanel(thePanelId);
            }

            public void GetReferencedPanel(string uiOwner, GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer referencedPanelContainer)
            {
                this.hmiManager.GetReferencedPanel(uiOwner, referencedPanelContainer);
            }
            public void ReleaseReferencedPanel(string uiOwner, GUILibraryInterfaces.BaseClassContainer.ReferencedPanelContainer referencedPanelContainer)
            {
                this.hmiManager.ReleaseReferencedPanel(uiOwner, referencedPanelContainer);
            }

            public void ChangePanelVisibility(string panelId, bool visible)
            {
                this.hmiManager.ChangePanelVisibility(panelId, visible);
            }
        }
    }
}

/*
 * Loads panel and view definitions from XML, keeps them per UI owner, creates panel presenters on
 * first use and relays panel state and UI events to them. The host calls Loading first, which
 * creates the manager, the two provided ports and the messaging object. Initializing must follow,
 * because it fetches the panel collection and creates the view collection that every loading,
 * query and unloading method reads. LoadGraphicalViews parses the Panels subtree into PanelData
 * entries and then the Views subtree into registered graphical services. LoadGraphicalScreen and
 * RegisterViewToDisplay build a panel's presenter on demand and push its functional properties,
 * and UnLoadGraphicalViews and Releasing tear all of this down per owner.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Threading;

using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using ParametersManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;

using Tools;
using Tools.Xml;
using Tools.Reflection;

using KernelInterfaces.Techno;

using DependenciesEngine;

using UIMessagesLibrary;
using UIMessagesLibrary.UISpecificMessages;

using CommonDomain.HelpManager.Architecture;

using GUIManager.Services;
using GUIManager.Manager;
using GUIManager.Common;
using GUIManager.Informations;
using GUIManager.UIMessenger;

using GUILibraryInterfaces.UIPresenter;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.Architecture;

namespace GUIManager.Architecture
{
    /// <summary>
    /// The GUIManagerPort implementation class.
    /// </summary>
    public class GUIManagerBrick : Brick, IGUIProvider
    {
        /// <summary>
        /// The port id of the consumed DependencyEngine port
        /// </summary>
        private const String _DependenciesEnginePortName = "DependenciesEngine";
        /// <summary>
        /// Texts for exceptions
        /// </summary>
        private const string _EXCEPTION_PANEL_LOADING_FAILED = "GUIManagerPort : Loading of the panel from the assembly (%1) is failed. %2";
        /// <summary>
        /// Placeholders in these templates are filled with String.Replace on "%1" and "%2", not
        /// with string.Format, so braces in the text need no escaping.
        /// </summary>
        private const string _EXCEPTION_XML_PANEL_INVALID = "GUIManagerPort : Loading of the panels : XML of panels (%1) is invalid. Message : %2";
        /// <summary>
        /// Used in LoadAndParsePanels when a parsed panel id is already present in the collection;
        /// only "%1" is replaced, by the panel id.
        /// </summary>
        private const string _EXCEPTION_REFERENCED_PANEL_UNKNOWN = "GUIManagerPort : Loading is failed (%1) the referenced Panel unknown : panel owner:%1 / identifier:%2";
        /// <summary>
        /// Second argument of _ErrorMsgNotAValidBrickContext, naming the method that validates the
        /// views XML.
        /// </summary>
        protected const string _FunctionNameLoadGraphicalViews = "LoadGraphicalViews";
        /// <summary>
        /// Formatted with the brick's full type name and the function name, e.g.
        /// "GUIManager.Architecture.GUIManagerBrick-LoadGraphicalViews : the context for this brick
        /// is not valid."
        /// </summary>
        protected const string _ErrorMsgNotAValidBrickContext = "{0}-{1} : the context for this brick is not valid.";
        /// <summary>
        /// Name of node in XML file
        /// </summary>
        private const string _PANELS_XML_NODE_NAME = "Panels";
        /// <summary>
        /// Name of node in XML file
        /// </summary>
        private const string _PANEL_XML_NODE_NAME = "Panel";
        /// <summary>
        /// Name of node in XML file
        /// </summary>
        private const string _VIEWS_XML_NODE_NAME = "Views";
        /// <summary>
        /// Name of node in XML file
        /// </summary>
        private const string _VIEW_XML_NODE_NAME = "View";

        /// <summary>
        /// ApplyFunctionalProperty copies a property to every panel whose key contains the panel id
        /// followed by this tag; for panel "P1" any key containing "P1#ReferencedPanel#" matches.
        /// </summary>
        public const string REFERENCED_PANEL_TAG = "#ReferencedPanel#";
        public const string GUIMANAGER_ROOT_NODE = "GUIMANAGER_ROOT_NODE";
        /// <summary>
        /// No user has logged.
        /// </summary>
        public const string NO_USER_OWNER = null;
        /// <summary>
        /// Id guiProperty qualifier for the panel containers.
        /// </summary>
        public const string _GUIManagerPanelContainerGuiPropertyId = "GUI_MANAGER";
        /// <summary>
        /// Port name under which parametersManager is consumed; that port is later registered as an
        /// attribute provider in the dependencies engine.
        /// </summary>
        private const string _ParametersManagerPortName = "ParametersManager";
        /// <summary>
        /// Relative schema path, turned into an absolute path through
        /// Kernel.GetFullAbsoluteDataPath before every views XML is validated against it.
        /// </summary>
        private const string _VIEWS_XML_VALIDATION_SCHEMA_NAME = ".\\data\\Schemas\\CommonFmk\\CommonDomain\\GUIManager\\CD.GUI.ViewsSchema.xsd";
        private const String GUI_CULTURE_PORT = "GUICulturePort";
        private const String GUI_MANAGER_PORT = "GUIManagerPort";
        private const string _HelpManagerPortName = "HelpManagerPort";
        /// <summary>
        /// Path of the extra data attribute telling whether the help is shown.
        /// </summary>
        private const string _EXTRA_DATA_MDL_STATE_ATB_SHOW_DTM_HELP = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ShowDTMHelp";

        /// <summary>
        /// Sum of wall-clock time spent in the buffer overload of LoadGraphicalViews; the file-path
        /// overload does not add to it.
        /// </summary>
        private TimeSpan totalDuration;

        /// <summary>
        /// Injected through the attribute; Initializing, Releasing and PortReleasing use it to
        /// register or unregister parametersManager as an attribute provider.
        /// </summary>
        [ConsumedPort(GUIManagerBrick._DependenciesEnginePortName)]
        public IDependenciesEngine dependenciesEngine;
        /// <summary>
        /// Created in Loading and exposed to other bricks through the attribute.
        /// </summary>
        [ProvidedPort(GUI_CULTURE_PORT)]
        public GUICulturePort guiCulturePort;
        /// <summary>
        /// Not injected by an attribute: it stays null until SetHelpManagerPort is called, and
        /// GetHelpData dereferences it without a check.
        /// </summary>
        public IHelpManagerPort helpManagerPort;
        /// <summary>
        /// Created in Loading with this brick as argument; BusinessUIMessaging wraps it and the
        /// show-help flag is pushed into it.
        /// </summary>
        GUIManager.Manager.GUIManager guiManager;
        [ProvidedPort(GUIManagerBrick.GUI_MANAGER_PORT)]
        public GUIManagerPort guiManagerPort;
        /// <summary>
        /// Attribute provider registered with the dependencies engine so formulas can consume panel
        /// properties.
        /// </summary>
        [ConsumedPort(GUIManagerBrick._ParametersManagerPortName)]
        public IParametersManagerPort parametersManager;
        /// <summary>
        /// Built in Loading with this brick, and published as provided information.
        /// </summary>
        [ProvidedInformation]
        private PrivateDialogBorderStyleInfo privateDialogBorderStyleInfo;
        /// <summary>
        /// Compared in ChangeUICulture to skip changes to the culture already applied; it starts as
        /// en-US.
        /// </summary>
        private CultureInfo currentCulture = new CultureInfo("en-US");
        /// <summary>
        /// Obtained from guiManager in Initializing and set to null in Releasing, so it is only
        /// usable between those two calls.
        /// </summary>
        DictionnaryPanels panelsCollection;
        /// <summary>
        /// Outer key is the UI owner id, inner key the view id; filled by LoadViews and emptied per
        /// owner by UnLoadGraphicalViews.
        /// </summary>
        Dictionary<string, Dictionary<string, ViewData>> viewsCollection;
        /// <summary>
        /// Set only by DisablePanelsLoading and never cleared here; once true, both
        /// LoadGraphicalViews overloads skip parsing yet still return true.
        /// </summary>
        bool isPanelsLoadingDisabled = false;
        /// <summary>
        /// Source of the show-help attribute and of GetFromExtraDataPM values; set through
        /// SetExtraDataParametersManager.
        /// </summary>
        IParametersManagerPort extraDataParametersManager = null;
        /// <summary>
        /// Last value passed to ChangeAllPanelsState.
        /// </summary>
        bool panelsEnabled = false;
        /// <summary>
        /// Created lazily by EnsureCreationThreadControl; the thread that creates it is the one
        /// InvokeRequired and Invoke refer to.
        /// </summary>
        Control creationThreadControl;
        /// <summary>
        /// Carries suspend, resume, culture and screen-removal events; Releasing stops it after all
        /// owners are unloaded.
        /// </summary>
        BusinessUIMessaging businessUiMessaging;
        IHelpInfo helpInfo;

        #region Constructors
        /// <summary>
        /// The handler is added to the whole AppDomain, so it stays active, and keeps this brick
        /// reachable, until Releasing removes it.
        /// </summary>
        public GUIManagerBrick()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly result = null;

            // try to resolve by dependencies with absolute path
            if (kernel != null && !string.IsNullOrEmpty(args.Name) && args.Name.Split(',').Length > 0)
            {

                // The kernel path is built from the simple name and ".dll" is appended; the
                // version and culture parts of the name are ignored.
                string assemblyPath = kernel.GetFullAbsoluteBinPath(args.Name.Split(',')[0]) + ".dll";
                if (File.Exists(assemblyPath))
                {
                    // LoadFrom loads from the exact file path, so whichever version sits in the
                    // bin folder is used.
                    result = Assembly.LoadFrom(assemblyPath);
                }
            }

            return result;
        }

        /// <summary>
        /// Initialize this provider.
        /// <param name="doc">Reference to a string contening a well formatted XML document.</param>
        /// </summary>
        protected override void Loading(XmlDocument doc)
        {
            // The manager comes first because BusinessUIMessaging below takes it as its argument.
            guiManager = new GUIManager.Manager.GUIManager(this);

            guiManagerPort = new GUIManagerPort(this);

            guiCulturePort = new GUICulturePort(this);

            businessUiMessaging = new BusinessUIMessaging(guiManager);

            privateDialogBorderStyleInfo = new PrivateDialogBorderStyleInfo(this);
        }

        /// <summary>
        /// Starts the provider.
        /// </summary>
        protected override void Initializing()
        {
            //We register the attribut provider in the dependencies engine in order to be able to apply
            //the formulas which uses panel properties as consumed attribut set.
            dependenciesEngine.RegisterAttributeProvider(parametersManager);

            // Requires dependenciesEngine and parametersManager to be wired before this call,
            // since the registration above dereferences the engine without a check.
            panelsCollection = guiManager.GetPanelsCollection();
            viewsCollection = new Dictionary<string, Dictionary<string, ViewData>>();
        }


        protected override void LoadingData(System.Xml.XmlElement dataElement)
        {
        }

        /// <summary>
        /// Release the provider.
        /// </summary>
        protected override void Releasing()
        {
            // Detaching the show-help handler first keeps the attribute from calling into a brick
            // that is being torn down.
            IAttribute attribute;

            if (null != extraDataParametersManager)
            {
                attribute = extraDataParametersManager.GetAttribute(_EXTRA_DATA_MDL_STATE_ATB_SHOW_DTM_HELP);
                if (null != attribute)
                {
                    attribute.ValueChanged -= new IAttributeValueChangedHandler(attribute_ValueChanged);
                }
            }

            // Both checks guard against ports that were never wired; PortReleasing may already
            // have unregistered the provider once.
            if (dependenciesEngine != null && parametersManager != null)
            {
                //We unregister the attribut provider from the dependencies engine.
                dependenciesEngine.UnregisterAttributeProvider(parametersManager);
            }

            // Owner ids are copied into a list first, so the removals done by UnLoadGraphicalViews
            // do not touch the sequence being enumerated.
            List<OwnerUI> lOwnerUI = new List<OwnerUI>();
            foreach (KeyValuePair<string, Dictionary<string, PanelData>> pair in panelsCollection.GetUIOwnersList())
            {
                // Only UIOwnerId is read by UnLoadGraphicalViews, which is why the first
                // constructor argument can be null.
                lOwnerUI.Add(new OwnerUI(null, pair.Key));
            }

            foreach (OwnerUI ownerUI in lOwnerUI)
            {
                this.UnLoadGraphicalViews(ownerUI);
            }

            // From here on every method that reads the collections would throw a
            // NullReferenceException, so nothing may call into the brick after Releasing.
            panelsCollection = null;
            viewsCollection = null;

            guiManager = null;
            guiManagerPort = null;
            guiCulturePort = null;

            // Stopped only after the unload loop, because each UnLoadGraphicalViews call sends a
            // screen-removal message through this object.
            businessUiMessaging.Stop();
            AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
        }

        /// <summary>
        /// Saves the status of the resource provider.
        /// </summary>
        /// <param name="savedDataElement">The document model to save the status in.</param>
        protected override void Saving(XmlElement savedDataElement)
        {
        }
        #endregion

        #region IArchitectureElement
        ///<summary>
        ///When a consumed port is released by a consumer, this method is called.
        ///</summary>
        ///<param name="consumedPortId"></param>
        ///<param name="releasingFunctionalPort"></param>
        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
            // Runs for every released consumed port regardless of its id, unregistering the
            // attribute provider whenever both ports are still set.
            if (dependenciesEngine != null && parametersManager != null)
            {
                //We unregister the attribut provider from the dependencies engine.
                dependenciesEngine.UnregisterAttributeProvider(parametersManager);
            }
        }

        /// <summary>
        /// This method can be used to free resources such as synchronizers before the brick is released
        /// </summary>
        public override void BeforeRelease()
        {
        }

        /// <summary>
        /// Notifies the starting of the brick.
        /// </summary>
        public override void Start()
        {
        }

        /// <summary>
        /// Notifies the stopping of the brick.
        /// </summary>
        public override void Stop()
        {
        }
        #endregion

        #region Abstract methods in depends on the technology
        /// <summary>
        /// Load data relative to the techno
        /// </summary>
        /// <param name="elementContext"></param>
        protected override void OnLoadContext(XmlElement elementContext)
        {
        }

        /// <summary>
        /// Manage the initiaization of a consumed port
        /// </summary>
        /// <param name="consumedPortId"></param>
        /// <param name="initializedFunctionalPort"></param>
        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }
        #endregion

        #region Informations management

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

        #region Methodes utilisees par les autres briques
        /// <summary>
        /// load the views of a specified panel
        /// </summary>
        /// <param name="uiOwner">UI where sub UI Context is the views</param>
        /// <param name="xmlViewsBuffer">XDocument containing the views</param>
        public bool LoadGraphicalViews(OwnerUI uiOwner, string xmlViewsBuffer)
        {
            // Start time for the totalDuration measurement, taken even when loading is disabled.
            DateTime before = DateTime.Now;

            if (!isPanelsLoadingDisabled)
            {
                // A single-element list, since the reader factory accepts several schemas.
                string[] viewsXmlSchemaFilePathList = { Kernel.GetFullAbsoluteDataPath(null, _VIEWS_XML_VALIDATION_SCHEMA_NAME) };
                // Collects validation events; its UserMessage is the formatted context error text
                // for this brick and method.
                ValidationEventHandlerState state = new ValidationEventHandlerState();
                state.UserMessage = string.Format(CultureInfo.InvariantCulture,
                        GUIManagerBrick._ErrorMsgNotAValidBrickContext,
                        new object[] { this.GetType().FullName, _FunctionNameLoadGraphicalViews });

                // Builds a reader over the XML text that validates against the views schema and
                // reports problems through the state's handler.
                XmlReader reader =
                    Reading.CreateXmlReader(xmlViewsBuffer, true, true, state.ValidationEventHandler, viewsXmlSchemaFilePathList);

                // Moves to the first node; when that is not the Panels element, for example an XML
                // declaration or a wrapping root element, the reader skips forward to Panels.
                reader.Read();
                if (reader.Name != _PANELS_XML_NODE_NAME)
                {
                    reader.ReadToFollowing(_PANELS_XML_NODE_NAME);
                }

                // ReadSubtree limits LoadAndParsePanels to the Panels element; the following
                // ReadToFollowing then moves forward to Views, so Panels must come before Views in
                // the document.
                this.LoadAndParsePanels(uiOwner, reader.ReadSubtree());

                reader.ReadToFollowing(_VIEWS_XML_NODE_NAME);
                this.LoadViews(uiOwner, reader.ReadSubtree());
            }

            DateTime after = DateTime.Now;
            TimeSpan toAdd = after - before;
            // Elapsed time is added to the running total on every call, disabled or not.
            totalDuration = totalDuration + toAdd;

            // Always true; parsing errors surface as exceptions or as critical errors reported per
            // panel, not through this value.
            return true;
        }

        /// <summary>
        /// Load Xml file for panels
        /// </summary>
        /// <param name="uiOwner">UI of owner</param>
        /// <param name="xmlViewsBufferFilePath">the xml buffer file path</param>
        /// <returns></returns>
        public bool LoadGraphicalViews(string moduleId, OwnerUI uiOwner, string xmlViewsBufferFilePath)
        {
            // Same flow as the buffer overload, but reads a file that is bound to a module id;
            // when loading is disabled it returns at once without validating the file.
            DateTime before = DateTime.Now;

            if (isPanelsLoadingDisabled)
            {
                return true;
            }
            string viewsXmlSchemaFilePath = Kernel.GetFullAbsoluteDataPath(null, _VIEWS_XML_VALIDATION_SCHEMA_NAME);

            // Message used when the file fails validation, e.g. "Model file a.xml is not valid
            // against the schema <absolute schema path>".
            string errMessage = string.Format("Model file {0} is not valid against the schema {1}", xmlViewsBufferFilePath, viewsXmlSchemaFilePath);

            string unzippedFilePath = null;
            // Besides the reader, this call may hand back the path of a temporary unzipped file,
            // which the finally block deletes.
            XmlReader reader = CheckAndUpdateModuleId(moduleId, xmlViewsBufferFilePath, viewsXmlSchemaFilePath, errMessage, out unzippedFilePath);
            try
            {
                reader.Read();
                if (reader.Name != _PANELS_XML_NODE_NAME)
                {
                    reader.ReadToFollowing(_PANELS_XML_NODE_NAME);
                }

                this.LoadAndParsePanels(uiOwner, reader.ReadSubtree());
                reader.ReadToFollowing(_VIEWS_XML_NODE_NAME);

                this.LoadViews(uiOwner, reader.ReadSubtree());
            }
            finally
            {
                // The finally block closes the reader and removes the temporary file even when
                // panel or view parsing throws.
                if (reader != null)
                {
                    reader.Close();
                }
                if (unzippedFilePath != null)
                {
                    DeleteIsolatedStorageFile(unzippedFilePath);
                }
            }
            return true;
        }

        /// <summary>
        /// Release view and panels ressources owned by a ui owner
        /// </summary>
        /// <param name="uiOwner"></param>
        /// <returns></returns>
        public bool UnLoadGraphicalViews(OwnerUI uiOwner)
        {
            //un-Load panels
            bool result = false;
            // Returns true only if the owner had panels; its views are unregistered and the
            // screen-removal message is sent whether or not it had any.
            if (panelsCollection.ContainsKey(uiOwner.UIOwnerId))
            {
                result = true;

                Dictionary<string, PanelData> panels = panelsCollection.GetPanelsByUIOwner(uiOwner.UIOwnerId);

                foreach (KeyValuePair<string, PanelData> panelPair in panels)
                {
                    PanelData pData = panelPair.Value;
                    // Each panel releases its own resources before the owner's whole entry is
                    // removed from the collection.
                    pData.Release();
                }

                panelsCollection.RemoveUIOwner(uiOwner.UIOwnerId);
            }

            // Un-Register the graphical Views
            if (viewsCollection.ContainsKey(uiOwner.UIOwnerId))
            {
                // Every view id registered for the owner loses its graphical service in the
                // kernel's services manager.
                foreach (KeyValuePair<string, ViewData> viewData in viewsCollection[uiOwner.UIOwnerId])
                {
                    // UnRegister the graphical service
                    this.kernel.ServicesManager.UnregisterGraphicalService(viewData.Key);
                }

                viewsCollection[uiOwner.UIOwnerId].Clear();
                viewsCollection.Remove(uiOwner.UIOwnerId);
            }

            // Sent for any owner id, including one that was never loaded.
            RemoveScreenFromCollection(uiOwner.UIOwnerId);

            return result;
        }


        /// <summary>
        /// Always returns true, since RetrieveThePanel does, even when the panel id is unknown.
        /// </summary>
        public bool LoadGraphicalScreen(string id)
        {
            bool result = false;

            result = RetrieveThePanel(id);

            return result;
        }
        /// <summary>
        /// The size is 500x700 when the panel id is unknown, otherwise the size parsed from the
        /// panel's XML.
        /// </summary>
        public bool LoadGraphicalScreen(string id, out Size controlSize)
        {
            bool result = false;

            result = RetrieveThePanel(id, out controlSize);

            return result;
        }

        private delegate IPanelContainer InvokeGetGraphicalScreen(string id);
        private delegate bool InvokeLoadGraphicalScreen(string id);
        
        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public bool InvokeRequired
        {
            // Creates the helper control on first use, so the first caller's thread decides what
            // later calls compare against.
            get
            {
                EnsureCreationThreadControl();
                return creationThreadControl.InvokeRequired;
            }
        }

        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public object Invoke(Delegate method)
        {
            EnsureCreationThreadControl();
            // Runs the delegate synchronously on the helper control's creation thread and returns
            // its result.
            return creationThreadControl.Invoke(method);
        }

        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        public object Invoke(Delegate method, params object[] args)
        {
            EnsureCreationThreadControl();
            // Same as the overload above, passing the arguments on to the delegate.
            return creationThreadControl.Invoke(method, args);
        }

        /// <summary>
        /// Indique l'identifiant de la vue à rappeller par le HMI lors d'une demande d'affichage de vue identifiée par le <paramref name="panelId"/>
        /// </summary>
        /// <param name="panelId">id de la vue identifié par défaut dans le xml de la vue</param>
        /// <returns>true en cas de succès, false en cas d'échec (non prise en compte par le zoning module moniteur)</returns>
        public bool RegisterViewToDisplay(string panelId)
        {
            // Delegates to LoadGraphicalScreen, so it also builds the panel's presenter on first
            // use and always returns true.
            return this.LoadGraphicalScreen(panelId);
        }

        /// <summary>
        /// Recupere associe un contrôle graphique à l'identifiant <paramref name="panelId"/>, et la dimension du contrôle graphique <paramref name="controlSize"/>, dans le composant IHM Zoning
        /// </summary>
        /// <param name="panelId">id de la vue identifié par défaut dans le xml de la vue</param>
        /// <param name="controlSize">Dimension du contrôle enregistré dans le composant IHM Zoning associé</param>
        /// <returns>true en cas de succès, false en cas d'échec (non prise en compte par le zoning module moniteur)</returns>
        public bool RegisterViewToDisplay(string panelId, out Size controlSize)
        {
            // Like the overload above, and also returns the panel's size, or 500x700 for an
            // unknown id.
            return this.LoadGraphicalScreen(panelId, out controlSize);
        }       

        [Obsolete("No more valid to access the HMI in DTM business, This method will be removed in future release")]
        private void EnsureCreationThreadControl()
        {
            // CreateControl forces the window handle into being, which Control.Invoke and
            // InvokeRequired need; it is bound to the calling thread, so the first use should
            // happen on the UI thread.
            if (creationThreadControl == null)
            {
                creationThreadControl = new Control();
                creationThreadControl.CreateControl();
            }
        }

        /// <summary>
        /// Builds the presenter if needed, then hands the panel's own stored user data to
        /// SetUserDataToDialogBox, which only acts on dialog boxes.
        /// </summary>
        private bool RetrieveThePanel(string panelId)
        {
            PanelData panelData = LoadPanelData(panelId);
            if (panelData != null)
                SetUserDataToDialogBox(panelId, panelData.UserData);

            return true;
        }

        private bool RetrieveThePanel(string panelId, out Size controlSize)
        {
            // Default kept for unknown panels; it equals the default used when a panel's size
            // attribute is missing or invalid.
            controlSize = new System.Drawing.Size(500, 700);
            PanelData panelData = LoadPanelData(panelId);
            if (panelData != null)
            {
                controlSize = panelData.ControlSize;
                SetUserDataToDialogBox(panelId, panelData.UserData);
            }

            return true;
        }

        /// <summary>
        /// Disables the loading of the panels.
        /// </summary>
        public void DisablePanelsLoading()
	    {
		    // Stays in effect for the brick's lifetime; no method here sets the flag back.
		    this.isPanelsLoadingDisabled = true;
	    }

        #region Dialog boxes management

        /// <summary>
        /// Indicate if the given panel is a dialog box.
        /// <param name="panelId">Panel identifier.</param>
        /// </summary>
        /// <returns>True if this panel is a dialog box, false otherwise.</returns>        
        public bool IsDialogBox(string panelId)
        {
            // Unknown panel ids count as not being dialog boxes.
            bool result = false;
            if (panelsCollection.GetPanelIdsList().ContainsKey(panelId))
                result = panelsCollection.GetPanelIdsList()[panelId].IsDialogBox;

            return result;
        }

        /// <summary>
        /// Set user data to the given panel.
        /// <param name="dialogBoxId">Panel identifier.</param>
        /// <param name="userData">User data.</param>
        /// </summary>
        public void SetUserDataToDialogBox(string dialogBoxId, object[] userData)
	    {
            // Only the first non-null user data is stored on the panel, but the presenter receives
            // whatever is passed on every call; RetrieveThePanel passes the stored value, which
            // replays it to a freshly created presenter.
            if (IsDialogBox(dialogBoxId))
            {
                if (panelsCollection.GetPanelIdsList()[dialogBoxId].UserData == null)
                {
                    panelsCollection.GetPanelIdsList()[dialogBoxId].UserData = userData;
                }

                // IsAssignableFrom accepts the generic dialog presenter type or any type derived
                // from it; other presenters get no user data.
                if (panelsCollection.GetPanelIdsList()[dialogBoxId].Presenter != null && typeof(PSDialogBoxGenericPresenter).IsAssignableFrom(panelsCollection.GetPanelIdsList()[dialogBoxId].Presenter.GetType()))
                {
                    PSDialogBoxGenericPresenter panelPresenter = (PSDialogBoxGenericPresenter)panelsCollection.GetPanelIdsList()[dialogBoxId].Presenter;
                    panelPresenter.SetUserData(userData);
                }
            }
	    }

        /// <summary>
        /// Give the result from the given dialog box.
        /// <param name="panelId">Panel identifier.</param>
        /// </summary>
        /// <returns>A array containing the result data or null.</returns>        
        public object[] GetDialogBoxResult(string panelId)
	    {
            // Null when the panel is not a dialog box or its presenter is not a
            // PSDialogBoxGenericPresenter, for example before the presenter has been created.
            object[] dialogBoxResult = null;
            if (IsDialogBox(panelId))
            {
                PSDialogBoxGenericPresenter panelPresenter =
                    panelsCollection.GetPanelIdsList()[panelId].Presenter as PSDialogBoxGenericPresenter;
                if (panelPresenter != null)
                {
                    dialogBoxResult = panelPresenter.Result;
                }
            }
            return dialogBoxResult;
	    }

        /// <summary>
        /// Give the title of the given dialog box (always empty).
        /// </summary>
        /// <param name="panelId">Panel identifier.</param>
        /// <returns></returns>
        [Obsolete]
        public string GetDialogBoxTitle(string panelId)
        {
            // Returns an empty string for every panel id.
            return String.Empty;
        }

        /// <summary>
        /// Give the dialog box list for a given UI owner.
        /// <param name="uiOwner">UI owner id.</param>
        /// </summary>      
        public List<string> GetDialogBoxList(OwnerUI uiOwner)
	    {
            // The Contains check keeps each panel key only once in the result.
            List<string> dialogBoxList = new List<string>();
            if (panelsCollection.ContainsKey(uiOwner.UIOwnerId))
            {
                foreach (KeyValuePair<string, PanelData> panelData in panelsCollection.GetPanelsByUIOwner(uiOwner.UIOwnerId))
                {
                    if (panelData.Value.IsDialogBox && !dialogBoxList.Contains(panelData.Key))
                    {
                        dialogBoxList.Add(panelData.Key);
                    }
                }
            }

            return dialogBoxList;
	    }
        #endregion

        #region functional properties management
        /// <summary>
        /// Sets the value of a functional property for specific panel.
        /// <param name="panelId">Panel id</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">Value to apply to the proeprty.</param>
        /// </summary>
        public void SetFunctionalProperty(string panelId, string propertyName, object propertyValue)
	    {
		    // Unknown panel ids are ignored silently.
		    PanelData panelData = this.panelsCollection.GetPanelData(panelId);
            if (panelData != null)
            {
                this.ApplyFunctionalProperty(false, panelData, propertyName, propertyValue);
            }
	    }

        /// <summary>
        /// Sets the value of a functional property for all panels.
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">Value to apply to the proeprty.</param>
        /// </summary>
        public void SetFunctionalProperty(string propertyName, object propertyValue)
	    {
            // Visits every panel and passes true for the support check, whereas the single-panel
            // overloads pass false.
            foreach(KeyValuePair<string, PanelData> currentPanelPair in this.panelsCollection)
            {
                this.ApplyFunctionalProperty(true, currentPanelPair.Value, propertyName, propertyValue);
            }
	    }

        /// <summary>
        /// Sets the value of a functional property for a panel of a given UI owner.
        /// </summary>
        /// <param name="ownerUI"></param>
        /// <param name="panelId"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        [Obsolete]
        public void SetFunctionalProperty(OwnerUI ownerUI, string panelId, string propertyName, object propertyValue)
	    {
            // Looks the panel up by owner and id together; nothing happens when that pair is
            // unknown.
            PanelData panelData = this.panelsCollection.GetPanelData(ownerUI.UIOwnerId, panelId);
            if (panelData != null)
            {
                this.ApplyFunctionalProperty(false, panelData, propertyName, propertyValue);
            }
	    }

        private void ApplyFunctionalProperty(bool checkIfPropertySupported, PanelData panelData, string propertyName, object propertyValue)
        {
            // A panel without a presenter stores the property, and SetFunctionnalProperties
            // replays it when the presenter is built; a panel with a presenter applies it at once
            // and copies it to its referenced panels.
            FunctionalProperty functionalProperty = new FunctionalProperty(propertyName, propertyValue, checkIfPropertySupported);
            if (panelData.Presenter == null)
            {
                panelData.StoreFunctionnalProperty(functionalProperty);
            }
            else
            {
                panelData.SetFunctionnalProperty(functionalProperty);

                foreach (KeyValuePair<string, PanelData> panelPair in this.panelsCollection)
                {
                    // Substring match on the key: for panel "P1" any key containing
                    // "P1#ReferencedPanel#" receives the same property object.
                    if (panelPair.Key.Contains(panelData.Id + REFERENCED_PANEL_TAG))
                    {
                        //Here we must set the property only to referenced panel anyway of his container.
                        panelPair.Value.SetFunctionnalProperty(functionalProperty);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Parse and load the panels contained in the xmlIhmReader.
        /// </summary>
        /// <param name="uiOwner"></param>
        /// <param name="xmlIhmReader">Xml Reader containing the "panels" node.</param>
        private void LoadAndParsePanels(OwnerUI uiOwner, XmlReader xmlIhmReader)
        {
            // These locals are shared across the loop and filled by reference for each Panel
            // element.
            string panelId = "";
            bool multiProcIsSupored = false;
            string assemblyName = "";
            string fullNameType = "";
            string presenterAssemblyName = "";
            string presenterFullNameType = "";
            bool isDialogBox = false;
            string configuration = "";
            // These values are shared by all panels in the loop; ParseXMLDataOfPanel resets the
            // size and the configuration each time, so a panel without a Configuration node gets
            // an empty one.
            System.Drawing.Size controlSize = new System.Drawing.Size(500, 700);
            string helpContext = "";

            // Positions the subtree reader on the Panels element so that the loop below finds each
            // Panel inside it.
            xmlIhmReader.Read();
            while (xmlIhmReader.ReadToFollowing(GUIManagerBrick._PANEL_XML_NODE_NAME))
            {
                // Attribute parsing runs outside the try below, so a missing or non-boolean
                // isDialogBox attribute throws out of the whole load.
                GUIManagerBrick.ParseXMLDataOfPanel(xmlIhmReader, ref panelId, ref multiProcIsSupored, ref assemblyName, ref fullNameType, ref presenterAssemblyName, ref presenterFullNameType, ref isDialogBox, ref configuration, ref controlSize, ref helpContext);
                // Only new panel ids are created; a repeated id is reported as a critical error
                // and the first definition is kept.
                if (panelsCollection.GetPanelData(panelId) == null)
                {
                    try
                    {
                        // Construction errors are caught per panel, reported as critical and
                        // skipped, so one faulty panel does not stop the others from loading.
                        PanelData data =
                            new PanelData(kernel, uiOwner.UIOwnerId, panelId, multiProcIsSupored, assemblyName, fullNameType,
                            presenterAssemblyName, presenterFullNameType, isDialogBox, configuration, null, guiManager, controlSize, helpContext);

                        // Stored under the panel's owner module, which is what GetPanelsByUIOwner
                        // and UnLoadGraphicalViews later look up.
                        panelsCollection.Add(data.OwnerUIModule, data);
                        // A dialog box gets a graphical service named after its panel id,
                        // registered only once even if several owners declare it.
                        if (isDialogBox && !kernel.ServicesManager.GraphicalServiceRegistered(panelId))
                        {
                            kernel.ServicesManager.RegisterGraphicalService(new GUIGraphicalService(this, panelId, uiOwner.OwnerOfViews, null));
                        }
                    }
                    catch (Exception e)
                    {
                        string textEx;
                        // With an inner exception the text is the outer message immediately
                        // followed by the inner exception's string form, with no separator.
                        if (e.InnerException != null)
                            textEx = e.Message + e.InnerException;
                        else
                            textEx = e.Message;
                        // For assembly "A.dll" and class "N.T" the first placeholder becomes
                        // "A.dll N.T" and the second the exception text.
                        kernel.ServicesManager.NotifyError(ErrorLevel.Critical, _EXCEPTION_PANEL_LOADING_FAILED.Replace("%1", assemblyName + " " + fullNameType).Replace("%2", textEx));
                    }
                }
                else
                {
                    kernel.ServicesManager.NotifyError(ErrorLevel.Critical, _EXCEPTION_REFERENCED_PANEL_UNKNOWN.Replace("%1", panelId));
                }
            }
        }

        /// <summary>
        /// Load presenter into passed panelData, searching in the service manager based on panelData data
        /// </summary>
        /// <param name="panelData">the panel data in which presenter must be loaded</param>
        /// <returns>the loaded presenter or null (if loading has failed)</returns>
        public void LoadPresenter_Internal(PanelData panelData)
        {
            // Does nothing for a null panel or one that already has a presenter, so calling it
            // repeatedly is harmless.
            if (panelData != null && panelData.Presenter == null)
            {
                IBusinessPresenter presenter = InitializeNewPresenter(panelData);
                if (presenter != null)
                    panelData.Presenter = presenter;

                // Without a presenter, properties are not pushed and the panel is not marked as
                // linked.
                if (panelData.Presenter == null)
                    return;

                SetFunctionnalProperties(panelData);
                panelData.IsLinked = true;
            }
        }

        private IBusinessPresenter InitializeNewPresenter(PanelData panelData)
        {
            IBusinessPresenter presenter = null;
            // An explicit presenter needs both its assembly and type names; otherwise dialog boxes
            // get the default dialog presenter and all other panels the generic one.
            if (!string.IsNullOrEmpty(panelData.PresenterAssembly) && !String.IsNullOrEmpty(panelData.PresenterFullTypeName))
            {
                // The reflected instance is cast directly, so a type that does not implement
                // IBusinessPresenter throws InvalidCastException.
                presenter = (IBusinessPresenter)global::Tools.Reflection.Load.InstanciateByReflection(this.GetAssemblyPath(panelData.PresenterAssembly), panelData.PresenterFullTypeName);
            }
            else if (panelData.IsDialogBox)
            {
                presenter = new PSDialogBoxGenericDefaultPresenter();
            }
            else
            {
                presenter = new BusinessPresenterGeneric();
            }
            return presenter;
        }

        private string GetAssemblyPath(string assembly)
        {
            // The assembly name is appended as is to the kernel's bin path for an empty name, with
            // no separator added between them.
            StringBuilder pathAssembly = new StringBuilder(Kernel.GetFullAbsoluteBinPath(""));
            pathAssembly.Append(assembly);

            return pathAssembly.ToString();
        }

        private PanelData LoadPanelData(string panelId)
        {
            // Null for an unknown id; LoadPresenter_Internal tolerates null.
            PanelData panelData = panelsCollection.GetPanelData(panelId);
            LoadPresenter_Internal(panelData);
            return panelData;
        }

        private void RemoveScreenFromCollection(string uiOwner)
        {
            // Tells the UI side to drop the screens of this owner; the owner id is the event's
            // argument.
            businessUiMessaging.NotifyDtmEventOccured(new UiEventMessage[] { new HMILocaleEventMessage(null, "RemoveScreenCollectionFromUIOwner", uiOwner) });
        }

        public void SupendUI()
        {
            // Broadcasts a suspend event with no argument to the UI side through the messaging
            // object.
            businessUiMessaging.NotifyDtmEventOccured(new UiEventMessage[] { new HMILocaleEventMessage(null, "suspendUIEvent") });
        }

        public void ResumeUI()
        {
            // Counterpart of SupendUI, broadcasting the resume event.
            businessUiMessaging.NotifyDtmEventOccured(new UiEventMessage[] { new HMILocaleEventMessage(null, "resumeUIEvent") });
        }

        public void ChangeUICulture(CultureInfo newCulture)
        {
            // The != operator compares references, so a new CultureInfo instance for the same
            // culture still goes through the change.
            if (currentCulture != newCulture)
            {
                // Only the calling thread's UI culture is changed; the UI side learns of the
                // change through the event below, carrying the culture's LCID.
                Thread.CurrentThread.CurrentUICulture = newCulture;

                businessUiMessaging.NotifyDtmEventOccured(new UiEventMessage[] { new HMILocaleEventMessage(null, "changeUICultureEvent", newCulture.LCID) });

                currentCulture = newCulture;
            }
        }

        #region Helpers

        /// <summary>
        /// The kernel is given to the presenter first, then the KERNEL, GUI manager port and owner
        /// id properties, then the panel's stored properties and finally those stored on its
        /// original panel, in that order.
        /// </summary>
        private void SetFunctionnalProperties(PanelData panelData)
        {
            // Set to presenter the shared FunctionnalProperties of the panelData
            panelData.Presenter.SetKernel(this.kernel);
            panelData.SetFunctionnalProperty(new FunctionalProperty("KERNEL", kernel, false));
            panelData.SetFunctionnalProperty(new FunctionalProperty("GUI_MANAGER_PROPERTY", guiManagerPort, false));
            panelData.SetFunctionnalProperty(new FunctionalProperty("UI_OWNER_ID_NAME_PROPERTY", panelData.OwnerUIModule, false));
            foreach (KeyValuePair<string, List<FunctionalProperty>> pair in panelData.GetFunctionnalProperties())
            {
                panelData.SetFunctionnalProperty(pair.Value);
            }

            // Set to presenter the specific FunctionnalProperties of the panelData
            if (panelData.OriginalPanel != null)
            {
                foreach (KeyValuePair<string, List<FunctionalProperty>> pair in panelData.OriginalPanel.GetFunctionnalProperties())
                {
                    panelData.SetFunctionnalProperty(pair.Value);
                }
            }
        }
        #endregion

        /// <summary>
        /// Parse and load the views contained in the xmlIhmReader.
        /// </summary>
        /// <param name="uiOwner"></param>
        /// <param name="xmlIhmReader">Xml Reader must be separated
        /// from the rest of the file, this reader contains only the "views" node.</param>
        private void LoadViews(OwnerUI uiOwner, XmlReader xmlIhmReader)
        {
            // Shared locals filled by reference for each View element.
            string viewId = "";
            string panelId = "";
            while (xmlIhmReader.ReadToFollowing(GUIManagerBrick._VIEW_XML_NODE_NAME))
            {
                GUIManagerBrick.ParseXMLView(xmlIhmReader, ref viewId, ref panelId);
                
                // A graphical service is registered once per view id, even when several owners
                // declare the same view.
                if (!this.kernel.ServicesManager.GraphicalServiceRegistered(viewId))
                {
                    this.kernel.ServicesManager.RegisterGraphicalService(new GUIGraphicalService(this,viewId,uiOwner.OwnerOfViews,null));
                }

                // Creates the owner's inner dictionary the first time one of its views is read.
                if (!viewsCollection.ContainsKey(uiOwner.UIOwnerId ))
                {
                    this.viewsCollection.Add(uiOwner.UIOwnerId, new Dictionary<string, ViewData>());
                }

                // The registered service is cast to GUIGraphicalService, and Add throws
                // ArgumentException if the same view id appears twice for one owner.
                ViewData view = new ViewData(viewId, (GUIGraphicalService)this.kernel.ServicesManager.GetRegisterGraphicalService(viewId));
                this.viewsCollection[uiOwner.UIOwnerId].Add(viewId, view);
            }
            
        }

        private static void ParseXMLDataOfPanel(XmlReader inputReader,
                                                ref string panelId,
                                                ref bool multiProcIsSupored,
                                                ref string assemblyName,
                                                ref string fullNameType,
                                                ref string presenterAssemblyName,
                                                ref string presenterFullNameType,
                                                ref bool isDialogBox,
                                                ref string configuration,
                                                ref System.Drawing.Size controlSize,
                                                ref string helpContext)
        {
            // Reset on each call because the caller reuses its variables across panels: a panel
            // without size or Configuration gets 500x700 and an empty configuration.
            controlSize = new System.Drawing.Size(500, 700);
            configuration = "";

            panelId = inputReader.GetAttribute("id");
            string isMultiProcPanel = inputReader.GetAttribute("isMultiProcPanel");
            // A missing or invalid value leaves multiProcIsSupored false instead of throwing.
            Boolean.TryParse(isMultiProcPanel, out multiProcIsSupored);

            assemblyName = inputReader.GetAttribute("assembly");
            fullNameType = inputReader.GetAttribute("className");
            presenterAssemblyName = inputReader.GetAttribute("presenterAssemblyName");
            presenterFullNameType = inputReader.GetAttribute("presenterClassName");
            // Unlike the other flags, Boolean.Parse throws when the attribute is missing or not
            // "true" or "false".
            isDialogBox = Boolean.Parse(inputReader.GetAttribute("isDialogBox"));

            string controlSizeStr = inputReader.GetAttribute("size");
            if (!string.IsNullOrEmpty(controlSizeStr))
            {
                // Expects "width:height"; "320 : 240" gives 320x240 after trimming, while
                // "320x240" or "a:b" keeps the default.
                string[] sizes = controlSizeStr.Split(':');
                int cWidth, cHeight;
                if (sizes.Length == 2 && (int.TryParse(sizes[0].Trim(), out cWidth) && int.TryParse(sizes[1].Trim(), out cHeight)))
                {
                    controlSize = new System.Drawing.Size(cWidth, cHeight);
                }
            }

            // Null when the attribute is absent; GetHelpContextByPanelId turns that into an empty
            // string.
            helpContext = inputReader.GetAttribute("helpContext");

            // ReadToDescendant moves inside the Panel element, and ReadOuterXml keeps the whole
            // Configuration element, tags included, as text.
            if (inputReader.ReadToDescendant("Configuration") == true)
            {
                configuration = inputReader.ReadOuterXml();
            }
        }

        private static void ParseXMLView(XmlReader inputReader,
                                                ref string viewId,
                                                ref string panelId)
        {
            // The panelId attribute is read but LoadViews does not use it.
            viewId = inputReader.GetAttribute("id");
            panelId = inputReader.GetAttribute("panelId");
        }



        /// <summary>
        /// !!!!! No more used to not return IPanelContainer,
        /// used new arch pattern : PresenterView 
        /// </summary>
        /// <param name="panelId">panel Id</param>
        /// <returns>IPanelContainer</returns>
        [Obsolete("No more valid in new architecture to get the panel from GuiManger", true)]
        public IPanelContainer GetGraphicalScreen(string panelId)
        {
            // Marked obsolete as an error, so new code calling it fails to compile; it returns
            // null.
            return null;
        }

        /// <summary>
        /// Null for unknown ids, which callers such as ChangePanelVisibility check.
        /// </summary>
        public PanelData GetPanelData(string panelId)
        {
            PanelData panelData = null;
            if (this.panelsCollection.GetPanelIdsList().ContainsKey(panelId))
                panelData = this.panelsCollection.GetPanelIdsList()[panelId];

            return panelData;
        }

        public Object[] GetHelpData(string deviceID)
        {
            // Requires SetHelpManagerPort to have been called first.
            return helpManagerPort.GetHelpData(deviceID);
        }

        public object GetFromExtraDataPM(string attributeFullPath)
        {
            // Throws when no extra-data parameters manager is set or the attribute path does not
            // exist.
            return extraDataParametersManager.GetAttribute(attributeFullPath).AsObject();
        }

        public string GetHelpContextByPanelId(string panelId)
        {
            // An unknown panel id throws, while a panel without a helpContext attribute yields an
            // empty string.
            return panelsCollection.GetPanelData(panelId).HelpContext ?? "";
        }

        [Obsolete("No more valid in new architecture to get the panel from GuiManager, use HMIManager")]
        private class FunctionalPanelGUITool : FunctionalPanel.IGUITool
        {
            /// <summary>
            /// Adapter forwarding panel requests to the brick; Unload drops the reference so later
            /// calls throw.
            /// </summary>
            GUIManagerBrick guiManagerBrick;
            public FunctionalPanelGUITool(GUIManagerBrick myGuiManagerBrick)
            {
                this.guiManagerBrick = myGuiManagerBrick;
            }
            public void Unload()
            {
                this.guiManagerBrick = null;
            }

            public IPanelContainer GetPanel(string thePanelId)
            {
                return this.guiManagerBrick.GetGraphicalScreen(thePanelId);
            }

            public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
            {
                this.guiManagerBrick.GetReferencedPanel(uiOwner, referencedPanelContainer);
            }

            public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
            {
                this.guiManagerBrick.ReleaseReferencedPanel(uiOwner, referencedPanelContainer);
            }

            public void ChangePanelVisibility(string panelId, bool visible)
            {
                this.guiManagerBrick.ChangePanelVisibility(panelId, visible);
            }
        }

        [Obsolete("No more valid in new architecture to get the panel from GuiManger")]
        public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
        }

        [Obsolete("No more valid in new architecture to get the panel from GuiManger")]
        public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
        }

        public void ChangePanelVisibility(string panelId, bool visible)
        {
            // The flag is stored even when the panel has no presenter yet; a presenter that exists
            // is notified with a "Visible" event.
            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
            {
                panelData.Visible = visible;

                if (panelData.Presenter != null)
                {
                    panelData.Presenter.NotifyHMIEventOccured(new UiEventMessage[] { new HMIEventMessage(panelId, "Visible", visible) });
                }
            }
        }

        /// <summary>
        /// Shared by the single-panel and all-panels entry points: it stores the state and notifies
        /// an existing presenter with an "Enabled" event.
        /// </summary>
        private void ApplyPanelEnabledState(PanelData panelData, bool enable)
        {
            if (panelData != null)
            {
                panelData.IsEnabled = enable;

                if (panelData.Presenter != null)
                {
                    panelData.Presenter.NotifyHMIEventOccured(new UiEventMessage[] { new HMIEventMessage(panelData.Id, "Enabled", panelData.IsEnabled) });
                }
            }
        }

        /// <summary>
        /// Unknown panel ids are ignored.
        /// </summary>
        public void ChangePanelEnableState(string panelId, bool enable)
        {
            if (this.panelsCollection.GetPanelIdsList().ContainsKey(panelId))
            {
                PanelData panelData = this.panelsCollection.GetPanelIdsList()[panelId];
                ApplyPanelEnabledState(panelData, enable);
            }
        }

        public void ChangeAllPanelsState(bool enable)
        {
            // Applies the state to every panel known to the collection, whatever its owner.
            this.panelsEnabled = enable;
            Dictionary<string, PanelData> panelIdList = this.panelsCollection.GetPanelIdsList();
            foreach (PanelData panelData in panelIdList.Values)
            {
                ApplyPanelEnabledState(panelData, enable);
            }
        }

        /// <summary>
        /// Stored on the panel and sent as a "CanBeClosed" event when a presenter exists.
        /// </summary>
        public void ChangeCanBeClosedStatus(string panelId, bool canBeClosed)
        {
            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
            {
                panelData.CanBeClosed = canBeClosed;

                if (panelData.Presenter != null)
                {
                    panelData.Presenter.NotifyHMIEventOccured(new UiEventMessage[] { new HMIEventMessage(panelId, "CanBeClosed", canBeClosed) });
                }
            }
        }

        public bool GetCanBeClosedStatus(string panelId)
        {
            // False for an unknown panel id.
            bool canBeClosed = false;
            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
                canBeClosed = panelData.CanBeClosed;

            return canBeClosed;
        }

        /// <summary>
        /// Stored on the panel and sent as a "DisplayWarningBeforeClosing" event when a presenter
        /// exists.
        /// </summary>
        public void ChangeDisplayWarningBeforeClosingStatus(string panelId, bool displayWarningBeforeClosing)
        {
            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
            {
                panelData.DisplayWarningBeforeClosing = displayWarningBeforeClosing;

                if (panelData.Presenter != null)
                {
                    panelData.Presenter.NotifyHMIEventOccured(new UiEventMessage[] { new HMIEventMessage(panelId, "DisplayWarningBeforeClosing", displayWarningBeforeClosing) });
                }
            }
        }

        public bool GetDisplayWarningBeforeClosingStatus(string panelId)
        {
            // False for an unknown panel id.
            bool displayWarningBeforeClosing = false;
            PanelData panelData = GetPanelData(panelId);

            if (panelData != null)
                displayWarningBeforeClosing = panelData.DisplayWarningBeforeClosing;

            return displayWarningBeforeClosing;
        }

        public void SetHelpManagerPort(IHelpManagerPort helpManagerPort)
        {
            // Used only by GetHelpData.
            this.helpManagerPort = helpManagerPort;
        }

        public void SetExtraDataParametersManager(IParametersManagerPort extraDataPM)
        {
            // Passing null is allowed and stops the subscription below from happening.
            this.extraDataParametersManager = extraDataPM;

            if (null != extraDataParametersManager)
            {
                IAttribute attribute = extraDataParametersManager.GetAttribute(_EXTRA_DATA_MDL_STATE_ATB_SHOW_DTM_HELP);
                if (null != attribute)
                {
                    // Subscribes to later changes and pushes the current value at once, so the
                    // manager's show-help flag matches the attribute from this point on.
                    attribute.ValueChanged += new IAttributeValueChangedHandler(attribute_ValueChanged);
                    bool readBool = attribute.AsBoolean();
                    guiManager.SetShowHelp(readBool);
                }
            }
        }

        void attribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Mirrors every change of the show-help attribute into the manager.
            bool readBool = attribute.AsBoolean();
            guiManager.SetShowHelp(readBool);
        }

        public IAKUIMessaging GetBusinessUiMessaging()
        {
            // Returns the messaging object created in Loading; it is null before Loading has run.
            return businessUiMessaging;
        }
        #endregion
    }
}

/*
 * Hosts tab pages contributed by several owners, each tab showing a referenced panel and taking
 * its caption and icon from parameter attributes. Attribute providers are stored per owner and
 * PMId, and tab descriptors per owner in registration order. Descriptors are created first and
 * enter the tab control only once the control has a handle and is invalidated or laid out, or
 * BuildLayout runs; IsUsed marks the pending ones. Selecting a tab loads its panel lazily and
 * saves its id in an active tab attribute used to restore the selection. Cross-thread calls are
 * marshalled with Invoke or BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using Tools.Xml;
using System.Xml;
using DeviceViewSynchronizationStatusPanel;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel : FunctionalPanel, IServiceOwner
    {
        // GUI Properties : For Clients

        // Accessible by clients
        private const string _REGISTER_CLIENT = "REGISTER_CLIENT";
        /// <summary>
        /// ApplyProperty accepts these names. REGISTER_CLIENT takes an object array of owner id and
        /// provider, plus a tab list buffer at index 3 when the array has four elements;
        /// UNREGISTER_CLIENT takes the owner id at index 0.
        /// </summary>
        private const string _UNREGISTER_CLIENT = "UNREGISTER_CLIENT";

        // TabPageList schema path (used by AddTabsFromBuffer service)
        private const string _TabPagelistSchemaPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\DeviceView\\TabsPanel\\DD.DeviceView.TabsPanel.TabPageDescriptionListSchema.xsd";

        // Xml nodes information for TabPageList
        private const string _DefaultActivatedTabPageXmlAttributeName = "defaultActivatedTabPageIdReference";
        /// <summary>
        /// Names read by AddTabPagesFromBuffer: the list element carries the default activated tab
        /// id, and each description element carries one tab's id, title and bitmap attribute paths,
        /// panel id, order, visibility and help context.
        /// </summary>
        private const string _TabPageDescritionListXmlNodeName        = "TabPageDescriptionList";
        private const string _TabPageDescritionXmlNodeName            = "TabPageDescription";
        private const string _TabPageIdXmlAttributeName         = "tabPageId";
        private const string _TitleAttributeFullPathXmlAttributeName = "titleAttributeFullPath";
        private const string _BitmapAttributeFullPathAttributeName = "bitmapAttributeFullPath";
        private const string _PanelIdXmlAttributeName = "panelId";
        private const string _TabOrdreXmlAttributeName = "tabOrder";
        private const string _VisibleXmlAttributeName = "visible";
        private const string _HelpContextXmlAttributeName = "helpContext";

        // Identifiers
        public const string _PropertyOwnerIdGuiPropertyId                = "PROPERTY_OWNER_ID";
        /// <summary>
        /// Names understood by SetPropertyValue. PROPERTY_OWNER_ID sets the current owner, which
        /// the add-provider, remove-provider and tab-list properties then act on.
        /// </summary>
        public const string _AddAttributeProviderGuiPropertyId           = "ATTRIBUTE_PROVIDER_TO_ADD";
        public const string _RemoveAttributeProviderGuiPropertyId        = "ATTRIBUTE_PROVIDER_TO_REMOVE";
        public const string _RemoveAttributeProviderOwnerGuiPropertyId   = "OWNER_ID_ATTRIBUTE_PROVIDERS_TO_REMOVE";
        public const string _AddTabPageListGuiPropertyId = "TAB_PAGE_LIST_BUFFER_TO_ADD";
        public const string _RemoveOwnerIdGuiPropertyId                  = "OWNER_ID_TAB_PAGES_TO_REMOVE";
        /// <summary>
        /// The KERNEL value is also forwarded to the synchronization status panel when the kernel
        /// is first set.
        /// </summary>
        public const string _KernelGuiPropertyId                         = "KERNEL";

        // Active tab full path, used for saving the current tab active
        private const string _ACTIVE_TAB_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ActiveTab";
        // Model Id used by active tab full path
        private const string _ENVIRONMENT_MODELID = "Environment";

        // Internal services names
        private const string _FunctionNameAddAttributeProvider      = "AddAttributeProvider";
        private const string _FunctionNameRemoveAttributeProvider   = "RemoveAttributeProvider";
        private const string _FunctionNameRemoveAttributeProviderOwner       = "RemoveAttributeProviderOwner";
        private const string _FunctionNameAddTabPage                = "AddTabPage";
        private const string _FunctionNameRemoveTabPage             = "RemoveTabPage";
        private const string _FunctionNameRemoveTabPageOwner                 = "RemoveTabPageOwner";
        private const string _FunctionNameActivateTabPage           = "ActivateTabPage";
        private const string _FunctionNameShowTabPage               = "ShowTabPage";
        private const string _FunctionNameEnableTabPage             = "EnableTabPage";
        private const string _FunctionNameSetPropertyValue          = "SetPropertyValue";
        private const string _FunctionNameGetAttribute              = "GetAttribute";
        private const string _FunctionNameAddTabFromBuffer          = "AddTabFromBuffer";

        // Service Error messages
        private const string _ParameterNameAttributeProvider        = "attributeProvider";
        private const string _ParameterNameMyOwnerId                = "myOwnerId";
        private const string _ParameterNameMyTabPageId              = "myTabPageId";
        private const string _ParameterNameXmlBuffer                = "xmlBuffer";
        private const string _ParameterNameMyTitleAttributeFullPath = "myTitleAttributeFullPath";
        private const string _ParameterNameMyPanelId                = "myPanelId";

        // Error messages
        private const string _ErrorMsgParameterCanNotBeNullOrEmpty      = "{0}-{1} : parameter \"{2}\" can not be null or empty.";
        private const string _ErrorMsgParameterCanNotBeNull             = "{0}-{1} : parameter \"{2}\" can not be null.";
        private const string _ErrorMsgParameterCanNotRetrievePanel      = "{0}-{1} : can not retrieve the panel \"{2}\".";
        private const string _ErrorMsgTabPageAlreadyAdded               = "{0}-{1} : the tab page \"{2}\" has already been added.";
        private const string _ErrorMsgTabPageAlreadyAddedWithOwner      = "{0}-{1} : the tab page \"{2}\" has already been added with owner \"{3}\".";
        private const string _ErrorMsgCanNotFindOwner                   = "{0}-{1} : can not find the owner : \"{2}\".";
        private const string _ErrorMsgOwnerHasNotTheTabPage             = "{0}-{1} : the owner \"{2}\" has not a tab page of id \"{3}\".";
        private const string _ErrorMsgCanNotFindTabPageOfOwner          = "{0}-{1} : can not find the tab page \"{2}\" of owner \"{3}\".";
        private const string _ErrorMsgCanNotActivateHiddenTabPageOfOwner    = "{0}-{1} : can not activate the hidden tab page \"{2}\" of owner \"{3}\".";
        private const string _ErrorMsgPropertyHasBadType                    = "{0}-{1} : the given property value for \"{2}\" has the bad type \"{3}\" : type \"{4}\" is expected.";
        private const string _ErrorMsgCanNotFindAttributeProvider           = "{0}-{1} : can not find the attribute provider \"{2}\" with owner \"{3}\".";
        private const string _ErrorMsgCanNotFindAttribute                   = "{0}-{1} : can not find the attribute \"{2}\".";
        private const string _ErrorMsgNotAValidTabPageList                  = "{0}-{1} : not a valid tab page list : \"{2}\".";
        private const string _ErrorMsgGuiPropertyOwnerIsNull                = "{0}-{1} : no owner id is set for the property \"{2}\".";

        // Active tab attribute
        private IAttribute activeTabAttribute;
        // Services
        private IServicesManager servicesManager;

        // Release mode ?
        private bool isReleaseMode;

        // The current Gui property ownerId
        private string guiPropertyOwnerId;

        // Tab control states
        private bool tabControlHasHandle;
        /// <summary>
        /// tabControlHasHandle follows the tab control's handle. tabControlIsReady turns true the
        /// first time pending pages are pushed into the control and is never reset.
        /// </summary>
        private bool tabControlIsReady;

        // Default activated tab page
        private string defaultActivatedTabPageOwnerId;
        /// <summary>
        /// Only the first AddTabPagesFromBuffer call sets these. Afterwards the id is never null
        /// again: it holds either the value from that buffer or an empty string when the buffer
        /// gave none.
        /// </summary>
        private string defaultActivatedTabPageId;

        // Some tools
        private readonly Dictionary<string, Dictionary<string, IParametersManagerPort>> attributeProviders = new Dictionary<string, Dictionary<string, IParametersManagerPort>>();
        /// <summary>
        /// Owners are kept in order of their first tab registration. This order decides where pages
        /// land when no tab order is given, and which owner's first tab is the activation fallback.
        /// </summary>
        private readonly List<TabPageOwnerData> tabPageOwnersData = new List<TabPageOwnerData>();
        private readonly TabPageOwnerDataFinder tabPageOwnerDataFinder;
        private readonly TabDescriptorFinder tabDescriptorFinder;
        private readonly TabDescriptorTools tabDescriptorTools = new TabDescriptorTools();
        /// <summary>
        /// One image list is shared by the tab control and the descriptor tools, so the image keys
        /// set on pages resolve to the icons that descriptors added.
        /// </summary>
        private readonly ImageList tabBitmaps = new ImageList();

        // Internal services
        private readonly AddAttributeProviderService addAttributeProviderService;
        private readonly RemoveAttributeProviderService removeAttributeProviderService;
        private readonly RemoveOwnerAttributeProvidersService removeOwnerAttributeProvidersService;
        private readonly AddTabPagesFromBufferService addTabPagesFromBufferService;
        private readonly AddTabPageService addTabPageService;
        private readonly RemoveTabPageService removeTabPageService;
        private readonly RemoveTabPagesOwnerService removeTabPageOwnerService;
        private readonly ActivateTabPageService activateTabPageService;
        private readonly ShowTabPageService showTabPageService;
        private readonly ChangeVisibilityOfTabService changeVisibilityOfTabPageService;
        /// <summary>
        /// Created in the constructor but registered with the services manager only once a kernel
        /// arrives through SetKernel or the KERNEL property.
        /// </summary>
        private readonly EnableTabPageService enableTabPageService;

        /// <summary>
        /// Lower bound for the tab item width in pixels; UpdateTabItemSize only sets widths larger
        /// than this.
        /// </summary>
        private int minimalWidthItem = 110;

        // Registered owner ids
        private List<string> ownerIdList = new List<string>();

        // Delegates
        public delegate void OnTitleChangedDelegate();

        private delegate void ActivateTabPageDelegate(string myOwnerId, string myTabPageId);

        private delegate void AddTabPageToTabControlDelegate(TabDescriptor tabDescriptor);

        private delegate void EnableTabPageDelegate(string myOwnerId, string myTabPageId, bool enable);

        public delegate void RemoveTabPageDelegate(string myOwnerId, string myTabPageId);

        private delegate void SelectTabPageInTabControlDelegate(TabDescriptor selectedTabDescriptor);

        /// <summary>
        /// Cached delegates that marshal calls back to the UI thread through Invoke or BeginInvoke.
        /// </summary>
        private ActivateTabPageDelegate activateTabPageDelegate;
        private AddTabPageToTabControlDelegate addTabPageToTabControlDelegate;
        private EnableTabPageDelegate enableTabPageDelegate;
        private RemoveTabPageDelegate removeTabPageDelegate;

        /// <summary>
        /// Guards SetKernel so that service registration and the active tab lookup run only once.
        /// </summary>
        private bool kernelSet;

        /// <summary>
        /// True only while UNREGISTER_CLIENT is handled. Selection changes raised meanwhile do not
        /// call SelectTabPageInTabControl, so no panel is loaded and no active tab is stored.
        /// </summary>
        private bool removingInProgress;

        public TabsPanel()
        {
            // Must run first, because it creates tabControl and places it in tableLayoutPanel1,
            // whose SizeChanged event is hooked below through tabControl.Parent.
            InitializeComponent();

            // Add some handlers
            tabControl.HandleCreated += TabControlHandleCreated;
            // Handle, invalidation and layout events decide when pending pages are first pushed
            // into the control; SelectedIndexChanged handles any newly selected tab.
            tabControl.HandleDestroyed += TabControlHandleDestroyed;
            tabControl.Invalidated += TabControlInvalidated;
            tabControl.Layout += TabControlLayout;
            tabControl.SelectedIndexChanged += SelectedIndexChanged;

            tabControl.Parent.SizeChanged += OnParentSizeChanged;

            // Fixed size mode gives every tab item the same width, starting at minimalWidthItem
            // (110) with the designer's height of 28.
            tabControl.SizeMode = TabSizeMode.Fixed;
            tabControl.ItemSize = new Size(minimalWidthItem, tabControl.ItemSize.Height);

            // Create the delegate for thread safe access to the method TabControl.TabPages.Add()
            activateTabPageDelegate = ActivateTabPage;
            addTabPageToTabControlDelegate = AddTabPageToTabControl;
            removeTabPageDelegate = RemoveTabPage;
            enableTabPageDelegate = EnableTabPage;

            // Associate the image list to the tabcontrol
            tabControl.ImageList = tabBitmaps;
            // Set the image list used by the tools of the tab descriptor
            tabDescriptorTools.MyImageList = tabBitmaps;

            // Init the finders
            tabPageOwnerDataFinder = new TabPageOwnerDataFinder(tabPageOwnersData);
            // The owner finder shares the tabPageOwnersData list instance, so it sees later
            // additions and removals.
            tabDescriptorFinder = new TabDescriptorFinder();

            // Create internal services
            addAttributeProviderService = new AddAttributeProviderService(this);
            removeAttributeProviderService = new RemoveAttributeProviderService(this);
            removeOwnerAttributeProvidersService = new RemoveOwnerAttributeProvidersService(this);
            addTabPagesFromBufferService = new AddTabPagesFromBufferService(this);
            addTabPageService = new AddTabPageService(this);
            removeTabPageService = new RemoveTabPageService(this);
            removeTabPageOwnerService = new RemoveTabPagesOwnerService(this);
            activateTabPageService = new ActivateTabPageService(this);
            showTabPageService = new ShowTabPageService(this);
            changeVisibilityOfTabPageService = new ChangeVisibilityOfTabService(this);
            // Each service keeps a reference to this panel and marshals its work to this control's
            // UI thread.
            enableTabPageService = new EnableTabPageService(this);
        }

        private void OnParentSizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The finalizer detaches the tab control handlers and empties the owner list, the provider
        /// map and the image list.
        /// </summary>
        ~TabsPanel()
        {
            // Remove the handlers
            tabControl.Parent.SizeChanged -= OnParentSizeChanged;

            tabControl.Invalidated -= TabControlInvalidated;
            tabControl.Layout -= TabControlLayout;
            tabControl.HandleCreated -= TabControlHandleCreated;
            tabControl.HandleDestroyed -= TabControlHandleDestroyed;

            // Free delegates
            activateTabPageDelegate = null;
            addTabPageToTabControlDelegate = null;

            // Clears the collections and lists
            tabPageOwnersData.Clear();
            attributeProviders.Clear();
            tabBitmaps.Images.Clear();
        }

        /// <summary>
        /// Exposes the live list, not a copy, so changes made by callers directly affect the
        /// panel's bookkeeping.
        /// </summary>
        public List<TabPageOwnerData> GetTabPageOwnerData => tabPageOwnersData;

        /// <summary>
        /// Stores a provider under its owner, creating the owner's map on first use. A second
        /// provider with the same PMId for that owner is ignored and the first is kept. The owner
        /// id must not be null, since Dictionary keys cannot be null, and the provider must not be
        /// null because its PMId is read.
        /// </summary>
        public void AddAttributeProvider(string myOwnerId, IParametersManagerPort attributeProvider)
        {
            // New owner ?
            if (!attributeProviders.ContainsKey(myOwnerId))
            {
                attributeProviders.Add(myOwnerId, new Dictionary<string, IParametersManagerPort>());
            }

            // Get the parameters managers of owner
            Dictionary<string, IParametersManagerPort> theAttributeProviders = attributeProviders[myOwnerId];

            // Add it in list ?
            if (!theAttributeProviders.ContainsKey(attributeProvider.PMId))
            {
                theAttributeProviders.Add(attributeProvider.PMId, attributeProvider);
            }
        }

        /// <summary>
        /// Removes the owner's provider that has the same PMId. The owner's map remains even when
        /// emptied, and unknown owners or PMIds are ignored.
        /// </summary>
        public void RemoveAttributeProvider(string myOwnerId, IParametersManagerPort attributeProvider)
        {
            // Owner found ?
            if (attributeProviders.ContainsKey(myOwnerId))
            {
                // Get the parameters managers of owner
                Dictionary<string, IParametersManagerPort> theAttributeProviders = attributeProviders[myOwnerId];

                // Remove it from list ?
                if (theAttributeProviders.ContainsKey(attributeProvider.PMId))
                {
                    theAttributeProviders.Remove(attributeProvider.PMId);
                }
            }
        }

        /// <summary>
        /// Drops the owner's whole provider map. Tabs already created keep their attribute
        /// references, but later GetAttribute calls for this owner return null.
        /// </summary>
        public void RemoveAttributeProviderOwner(string myOwnerId)
        {
            // Owner found ?
            if (attributeProviders.ContainsKey(myOwnerId))
            {
                attributeProviders.Remove(myOwnerId);
            }
        }

        /// <summary>
        /// Reads a schema-validated XML tab list and adds each described tab for the owner through
        /// AddTabPage. Layout is suspended during the batch so the control is laid out once at the
        /// end.
        /// </summary>
        public void AddTabPagesFromBuffer(string myOwnerId, string xmlBuffer)
        {
            // Get the schema location path
            string[] localSchemaPath = new[] { kernel.GetFullAbsoluteDataPath(null, _TabPagelistSchemaPath) };

            // Get the validation event handler state
            ValidationEventHandlerState validationEventHandlerState = new ValidationEventHandlerState();
            validationEventHandlerState.UserMessage = string.Format(CultureInfo.InvariantCulture,
                                                                    _ErrorMsgNotAValidTabPageList,
                                                                    GetType().FullName, _FunctionNameAddTabFromBuffer,
                                                                    xmlBuffer);

            // Load the xml tab descriptions
            XmlReader theXmlReader = Reading.CreateXmlReader(xmlBuffer,
                                                             true, true,
                                                             validationEventHandlerState.ValidationEventHandler, localSchemaPath);

            // Suspend layout
            tabControl.SuspendLayout();

            // Moves the reader to the list element so its default activated tab attribute can be
            // read before moving on to the tab descriptions.
            theXmlReader.ReadToFollowing(_TabPageDescritionListXmlNodeName);
            // Retrieve the default activated tab page id
            // If no id was previously set (as xml read order cannot be controlled for tabs of multiple devices)
            if(defaultActivatedTabPageId == null)
            {
                // For example, a first buffer without the attribute stores string.Empty, so the
                // defaults in every later buffer are ignored and BuildLayout falls back to
                // ActivateTabPageFirstPage. A first buffer naming "Main" makes the current owner
                // the default tab's owner.
                defaultActivatedTabPageId = theXmlReader[_DefaultActivatedTabPageXmlAttributeName];

                if (!string.IsNullOrEmpty(defaultActivatedTabPageId))
                {
                    defaultActivatedTabPageOwnerId = myOwnerId;
                }
                else
                {
                    defaultActivatedTabPageId = string.Empty;
                }
            }

            // ReadToFollowing returns false when no further description element exists, which ends
            // the loop; each pass reads the attributes of the current element only.
            bool readFirstTabPage = theXmlReader.ReadToFollowing(_TabPageDescritionXmlNodeName);
            while (readFirstTabPage)
            {
                string tabPageId = theXmlReader[_TabPageIdXmlAttributeName];
                string titleAttributeFullPath = theXmlReader[_TitleAttributeFullPathXmlAttributeName];
                string bitmapAttributeFullPath = theXmlReader[_BitmapAttributeFullPathAttributeName];
                string panelId = theXmlReader[_PanelIdXmlAttributeName];
                string tabOrderValueAsString = theXmlReader[_TabOrdreXmlAttributeName];
                int tabOrder = -1;
                // A missing attribute yields null, which TryParse rejects, so both absent and
                // malformed orders become -1, meaning append at the end.
                if(!int.TryParse(tabOrderValueAsString, out tabOrder))
                {
                    // by default do nothing
                    tabOrder = -1;
                }

                // Get the value of "visible" attribute : by default, show the tab
                string tabVisibilityValueAsString = theXmlReader[_VisibleXmlAttributeName];
                // An absent attribute means the tab is shown. A present but unparsable value such
                // as "yes" makes TryParse output false, so the tab is hidden.
                bool tabVisibility = true;
                // if found, assign
                if (tabVisibilityValueAsString != null)
                {
                    bool.TryParse(tabVisibilityValueAsString, out tabVisibility);
                }

                string helpContext = theXmlReader[_HelpContextXmlAttributeName];

                // AddTabPage silently skips a tab id that any owner already uses.
                AddTabPage(myOwnerId, tabPageId, titleAttributeFullPath, bitmapAttributeFullPath, panelId, tabOrder, tabVisibility, helpContext);

                readFirstTabPage = theXmlReader.ReadToFollowing(_TabPageDescritionXmlNodeName);
            }

            // Resume layout
            tabControl.ResumeLayout();
        }

        /// <summary>
        /// Creates a descriptor for a tab id that no owner uses yet and, when visible, hands it to
        /// AddTabPageToTabControl; otherwise the descriptor is stored with IsUsed false and can be
        /// shown later. The owner entry is created on first use. Attributes are resolved through
        /// the owner's providers, so a title path with no matching provider gives a null attribute,
        /// which the descriptor constructor dereferences.
        /// </summary>
        public void AddTabPage(string myOwnerId, string myTabPageId, string myTitleAttributeFullPath, string myBitmapAttributeFullPath, string myPanelId, int tabOrder,
                               bool visible, string helpContext)
        {
            // Check if the tab page has already been added
            string theOwnerId = CheckTabPageAlreadyAdded(myTabPageId);
            if (theOwnerId == null)
            {
                // Create a new referenced panel
                ReferencedPanelContainer myReferencedPanelContainer = new ReferencedPanelContainer();
                myReferencedPanelContainer.UIOwnerName = myOwnerId;
                // Only the owner name and panel id are stored in the container here; the panel
                // itself is fetched when the tab is first selected.
                myReferencedPanelContainer.PSReferencedPanelId.identifierPanel = myPanelId;

                // Check if the panel was got successfully
                if (myReferencedPanelContainer != null)
                {
                    // Try to find the owner of tab page
                    TabPageOwnerData tabPageOwnerData = tabPageOwnerDataFinder.FindOwnerData(myOwnerId);
                    // Add it, if not found
                    if (tabPageOwnerData == null)
                    {
                        tabPageOwnerData = new TabPageOwnerData(myOwnerId);
                        tabPageOwnersData.Add(tabPageOwnerData);
                    }

                    // Try to find the tab of owner
                    int tabPageIndex = tabDescriptorFinder.FindTabIndex(tabPageOwnerData.TabDescriptors, myTabPageId);

                    // If the tab page doesn't already exist
                    if (tabPageIndex == -1)
                    {
                        // Get the title attribute of tab page
                        IAttribute titleAttribute = GetAttribute(myOwnerId, myTitleAttributeFullPath);

                        // Get the bitmap attribute
                        IAttribute bitmapAttribute = null;
                        // The bitmap path is optional: null or empty means a tab without an icon.
                        if (!string.IsNullOrEmpty(myBitmapAttributeFullPath))
                        {
                            bitmapAttribute = GetAttribute(myOwnerId, myBitmapAttributeFullPath);
                        }

                        // Add a new tab descriptor
                        TabDescriptor descriptor = new TabDescriptor(tabPageOwnerData, myTabPageId,
                                                                     titleAttribute, bitmapAttribute,
                                                                     myReferencedPanelContainer,
                                                                     tabDescriptorTools,
                                                                     tabOrder,
                                                                     visible, helpContext);
                        // The descriptor joins the owner's list before the control, so
                        // ComputeTabPageTabControlIndex can find it with IndexOf.
                        tabPageOwnerData.TabDescriptors.Add(descriptor);

                        // if it must be displayed, we add the tab page to the tabcontrol
                        if (visible)
                        {
                            AddTabPageToTabControl(descriptor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes a tab's page out of the control, releasing its referenced panel, and deletes its
        /// descriptor; unknown owners or ids are ignored.
        /// </summary>
        public void RemoveTabPage(string myOwnerId, string myTabPageId)
        {
            // Tricky: invoke remove element in tabpage
            if (InvokeRequired)
            {
                // Uses the blocking Invoke, unlike the other marshalled methods. So when
                // RemoveTabPageOwner runs off the UI thread, each tab is gone before the owner
                // entry is dropped.
                Invoke(removeTabPageDelegate, new object[] { myOwnerId, myTabPageId });
                return;
            }

            // Try to find the tab page data owner
            TabPageOwnerData tabPageOwnerData = tabPageOwnerDataFinder.FindOwnerData(myOwnerId);
            if (tabPageOwnerData != null)
            {
                // Try to find the tab of owner
                int tabPageIndex = tabDescriptorFinder.FindTabIndex(tabPageOwnerData.TabDescriptors, myTabPageId);
                if (tabPageIndex != -1)
                {
                    TabDescriptor descriptor = tabPageOwnerData.TabDescriptors[tabPageIndex];

                    // Remove the tab descriptor
                    RemoveTabPageFromTabControl(descriptor);
                    tabPageOwnerData.TabDescriptors.Remove(descriptor);
                }
            }
        }

        /// <summary>
        /// Removes every tab of an owner and then the owner entry, with layout suspended during the
        /// batch; unknown owners are ignored.
        /// </summary>
        public void RemoveTabPageOwner(string myOwnerId)
        {
            // Try to find the tab page data owner
            TabPageOwnerData tabPageOwnerData = tabPageOwnerDataFinder.FindOwnerData(myOwnerId);
            if (tabPageOwnerData != null)
            {
                // Suspens layout
                tabControl.SuspendLayout();

                int tabPageCount = tabPageOwnerData.TabDescriptors.Count;

                // Remove all tab page of owner
                for (int i = tabPageCount - 1; i >= 0; i--)
                {
                    // Walks from the end because each RemoveTabPage call deletes from this same
                    // list. With 3 tabs, it removes indexes 2, 1 and 0, each still valid when
                    // used.
                    RemoveTabPage(myOwnerId, tabPageOwnerData.TabDescriptors[i].MyId);
                }

                // Remove the tab page owner
                tabPageOwnersData.Remove(tabPageOwnerData);

                // Resume layout
                tabControl.ResumeLayout();
            }
        }

        /// <summary>
        /// Selects the tab if it is currently in the control. A known but hidden tab stays
        /// unselected, and an unknown owner or tab id falls back to ActivateTabPageFirstPage.
        /// </summary>
        public void ActivateTabPage(string myOwnerId, string myTabPageId)
        {
            // Cross thread: activate tab from other thread
            if (InvokeRequired)
            {
                // The call is queued with BeginInvoke, so from another thread it returns before
                // the tab is selected.
                BeginInvoke(activateTabPageDelegate, myOwnerId, myTabPageId);
                return;
            }

            TabDescriptor myTabToActivate = GetTabDescriptor(myOwnerId, myTabPageId);

            if (myTabToActivate != null)
            {
                if (myTabToActivate.IsUsed)
                {
                    SelectTabPageInTabControl(myTabToActivate);
                }
            }
            else
            {
                ActivateTabPageFirstPage();
            }
        }

        /// <summary>
        /// Selects the descriptor whose id equals the saved active tab value, searching all owners;
        /// AddTabPage keeps ids unique across owners, so at most one matches. If none matches, or
        /// an unregistration is in progress, it activates the first tab of the first owner instead.
        /// </summary>
        private void ActivateTabBasedOnActiveTabAttribute(string activeTabAttributeId)
        {
            TabDescriptor myTabToActivate = null;
            foreach (TabPageOwnerData TabPageOwnerData in tabPageOwnersData)
            {
                // Get a descriptor and check it.
                foreach (TabDescriptor descriptor in TabPageOwnerData.TabDescriptors)
                {
                    if (descriptor.MyId == activeTabAttributeId)
                    {
                        myTabToActivate = descriptor;
                        break;
                    }
                }
            }
            if ((myTabToActivate != null) && (!removingInProgress))
            {
                SelectTabPageInTabControlDelegate SelectTabPage = SelectTabPageInTabControl;
                // Posts the selection when called off the UI thread, but only once a handle
                // exists, because BeginInvoke needs one.
                if (this.IsHandleCreated && this.InvokeRequired)
                {
                    this.BeginInvoke(SelectTabPage, new object[] { myTabToActivate });
                }
                else
                {
                    SelectTabPageInTabControl(myTabToActivate);
                }
            }
            else
            {
                // Indexes the first owner's first descriptor directly; ActivateTabPageFirstPage,
                // the only caller, has already checked that both exist.
                ActivateTabPage(tabPageOwnersData[0].Id, tabPageOwnersData[0].TabDescriptors[0].MyId);
            }
        }

        /// <summary>
        /// Restores the tab named by the saved active tab attribute when that attribute has a
        /// value, otherwise activates the first tab of the first owner. Does nothing while the
        /// first owner has no tabs, even if later owners do.
        /// </summary>
        public void ActivateTabPageFirstPage()
        {
            if (tabPageOwnersData.Count > 0 && tabPageOwnersData[0].TabDescriptors.Count > 0)
            {
                if(activeTabAttribute != null &&  !string.IsNullOrEmpty(activeTabAttribute.AsString()))
                {
                    string myTabToActivateId = activeTabAttribute.AsString();
                    ActivateTabBasedOnActiveTabAttribute(myTabToActivateId);
                } else
                {
                    ActivateTabPage(tabPageOwnersData[0].Id, tabPageOwnersData[0].TabDescriptors[0].MyId);
                }
            }
        }

        /// <summary>
        /// Adds the page to the control or removes it without touching the descriptor's visibility
        /// flag, and hiding here also releases the referenced panel. Because of the IsUsed checks,
        /// repeating a call with the same flag changes nothing.
        /// </summary>
        public void ShowTabPage(string myOwnerId, string myTabPageId, bool show)
        {
            TabDescriptor tabDescriptor = GetTabDescriptor(myOwnerId, myTabPageId);
            if (tabDescriptor != null)
            {
                if (show)
                {
                    if (!tabDescriptor.IsUsed)
                    {
                        AddTabPageToTabControl(tabDescriptor);
                    }
                }
                else
                {
                    if (tabDescriptor.IsUsed)
                    {
                        RemoveTabPageFromTabControl(tabDescriptor);
                    }
                }
            }
        }

        /// <summary>
        /// Works like ShowTabPage but records the flag on the descriptor first, and hiding keeps
        /// the referenced panel instead of releasing it.
        /// </summary>
        public void ChangeVisibilityOfTabPage(string myOwnerId, string myTabPageId, bool visible)
        {
            TabDescriptor tabDescriptor = GetTabDescriptor(myOwnerId, myTabPageId);
            if (tabDescriptor != null)
            {
                tabDescriptor.Visbile = visible;
                if (visible)
                {
                    if (!tabDescriptor.IsUsed)
                    {
                        AddTabPageToTabControl(tabDescriptor);
                    }
                }
                else
                {
                    if (tabDescriptor.IsUsed)
                    {
                        RemoveTabPageFromTabControlForVisibility(tabDescriptor);
                    }
                }
            }
        }

        /// <summary>
        /// Enables or disables the page itself, whether or not it is in the control, so a hidden
        /// page that was disabled is still disabled when shown again.
        /// </summary>
        public void EnableTabPage(string myOwnerId, string myTabPageId, bool enable)
        {
            // Cross thread: enable tab from other thread
            if (InvokeRequired)
            {
                // The call is posted, so from another thread it returns before the change is
                // applied.
                BeginInvoke(enableTabPageDelegate, myOwnerId, myTabPageId, enable);
                return;
            }

            TabDescriptor tabDescriptor = GetTabDescriptor(myOwnerId, myTabPageId);
            if (tabDescriptor != null)
            {
                tabDescriptor.MyTabPage.Enabled = enable;
            }
        }

        #region Internal services implementation

        /// <summary>
        /// Puts a descriptor's page into the control on the UI thread and marks it used. Before the
        /// control is ready only the mark is set, and AddTabPagesToTabControl later inserts every
        /// marked page in one pass.
        /// </summary>
        private void AddTabPageToTabControl(TabDescriptor tabDescriptor)
        {
            // Cross thread: add tab page from other thread
            if (InvokeRequired)
            {
                BeginInvoke(addTabPageToTabControlDelegate, tabDescriptor);
                return;
            }

            if (tabControlIsReady)
            {
                int index = ComputeTabPageTabControlIndex(tabDescriptor);
                tabDescriptor.ReferencedPanelContainer.Visible = true;
                // The handler is subscribed only while the page is in the control; each title or
                // parent change then recomputes the shared item width.
                tabDescriptor.OnTitleChanged += UpdateTabItemSize;
                // if order's value is set and correponse to an existing tab position in the tabcontrol
                // put the tabpage at this good position
                if(tabDescriptor.MyTabOrder != -1 && tabDescriptor.MyTabOrder >= 0 &&  tabDescriptor.MyTabOrder < tabControl.TabPages.Count)
                {
                    // With 4 pages present, order 2 inserts at index 2 and shifts later pages
                    // right, while order 4 or more, or -1, appends at the end. Orders refer to
                    // positions at insertion time, not final positions.
                    tabControl.TabPages.Insert(tabDescriptor.MyTabOrder, tabDescriptor.MyTabPage);
                }
                else // the value is not set or incorrect
                {
                    tabControl.TabPages.Add(tabDescriptor.MyTabPage);
                }
            }

            // Set even when the control is not ready yet, so the pending page is picked up later.
            tabDescriptor.IsUsed = true;
        }

        /// <summary>
        /// Recomputes the shared tab item width from each page's caption width, measured with the
        /// page's font, plus its icon width. For example, a 16-pixel icon with 130 pixels of text
        /// gives 146, which becomes the item width. When no page exceeds minimalWidthItem, the
        /// width is left unchanged.
        /// </summary>
        private void UpdateTabItemSize()
        {
            Size size1 = this.tabControl.Size;
            if (this.tabControl != null) {
                Graphics g = this.tabControl.CreateGraphics();
                int maxWidth = 0;
                int imageWidth = 0;
                int textWidth = 0;
                int itemWidth = 0;
                foreach (TabPage tabPage in tabControl.TabPages) {
                    if (tabControl.ImageList.Images.ContainsKey(tabPage.ImageKey)) {
                        imageWidth = tabControl.ImageList.Images[tabPage.ImageKey].Width;
                    }

                    textWidth = Convert.ToInt32(g.MeasureString(tabPage.Text, tabPage.Font).Width);
                    itemWidth = imageWidth + textWidth;

                    if (itemWidth > maxWidth && itemWidth > minimalWidthItem) {
                        maxWidth = itemWidth;
                        // Set inside the loop each time a wider item is found, so the final value
                        // is the widest item above 110.
                        this.tabControl.ItemSize = new Size(maxWidth, this.tabControl.ItemSize.Height);

                    }
                }
            }
        }

        /// <summary>
        /// Returns the id of the owner that already has a tab with this id, or null when no owner
        /// has it; AddTabPage uses this to keep tab ids unique across owners.
        /// </summary>
        private string CheckTabPageAlreadyAdded(string tabPageId)
        {
            // Ident
            for (int i = 0, count = tabPageOwnersData.Count; i < count; i++)
            {
                // Get a tab page descriptor and check it.
                List<TabDescriptor> tabPageList = tabPageOwnersData[i].TabDescriptors;
                int index = tabDescriptorFinder.FindTabIndex(tabPageList, tabPageId);
                if (index != -1)
                {
                    return tabPageOwnersData[i].Id;
                }
            }

            return null;
        }

        private void AddTabPagesToTabControl1()
        {
            // Suspend Layout ...
            tabControl.SuspendLayout();

            // Ident
            for (int i = 0, count = tabPageOwnersData.Count; i < count; i++)
            {
                // Get a tab page descriptor and check it.
                IList<TabDescriptor> tabPageList = tabPageOwnersData[i].TabDescriptors;
                for (int j = 0, count1 = tabPageList.Count; j < count1; j++)
                {
                    // Get a tab descriptor
                    TabDescriptor descriptor = tabPageList[j];

                    if (descriptor.IsUsed)
                    {
                        // Add it, only if its visibility flag is setted
                        descriptor.OnTitleChanged += UpdateTabItemSize;
                        // if order's value is set and correponse to an existing tab position in the tabcontrol
                        // put the tabpage at this good position
                        if(descriptor.MyTabOrder != -1 && descriptor.MyTabOrder >= 0 &&  descriptor.MyTabOrder < tabControl.TabPages.Count)
                        {
                            tabControl.TabPages.Insert(descriptor.MyTabOrder, descriptor.MyTabPage);
                        }
                        else // the value is not set or incorrect
                        {
                            tabControl.TabPages.Add(descriptor.MyTabPage);
                        }
                    }
                }
            }

            // Resume layout
            tabControl.ResumeLayout();
        }

        /// <summary>
        /// Pushes every pending (IsUsed) descriptor of all owners into the control in one pass, run
        /// when the control first becomes ready. Descriptors are gathered in owner order and sorted
        /// by tab order only when at least one has an order of 0 or more. List.Sort is not stable,
        /// so descriptors with equal orders may swap places.
        /// </summary>
        private void AddTabPagesToTabControl()
        {
            // Suspend Layout ...
            tabControl.SuspendLayout();

            // Tab Listing
            var tabListing = new List<TabDescriptor>();

            // Check if there is any order tab used for tabs sorting
            bool tabIsSorted = false;


            // Ident
            for (int i = 0, count = tabPageOwnersData.Count; i < count; i++)
            {
                // Get a tab page descriptor and check it.
                IList<TabDescriptor> tabPageList = tabPageOwnersData[i].TabDescriptors;
                for (int j = 0, count1 = tabPageList.Count; j < count1; j++)
                {
                    // Get a tab descriptor
                    TabDescriptor descriptor = tabPageList[j];

                    if(descriptor.MyTabOrder > -1)
                    {
                        tabIsSorted = true;
                    }

                    // Add it
                    tabListing.Add(descriptor);
                }
            }

            // If any tab order is assigned, proceed sorting
            if(tabIsSorted)
            {
                // Worked example with orders -1, 1 and 0: sorting gives -1, 0, 1. The -1 page is
                // appended at index 0, the 0 page is inserted at 0 and the 1 page at 1, so the
                // final page order is 0, 1, -1.
                tabListing.Sort();
            }

            // Loop for adding
            foreach (TabDescriptor descriptor in tabListing) 
            {
                // Only if its visibility flag is setted
                if (descriptor.IsUsed)
                {
                    // Add it, only if its visibility flag is setted
                    descriptor.OnTitleChanged += UpdateTabItemSize;
                    // if order's value is set and correponse to an existing tab position in the tabcontrol
                    // put the tabpage at this good position
                    if(descriptor.MyTabOrder != -1 && descriptor.MyTabOrder >= 0 &&  descriptor.MyTabOrder < tabControl.TabPages.Count)
                    {
                        tabControl.TabPages.Insert(descriptor.MyTabOrder, descriptor.MyTabPage);
                    }
                    else // the value is not set or incorrect
                    {
                        tabControl.TabPages.Add(descriptor.MyTabPage);
                    }
                }
            }

            // Resume layout
            tabControl.ResumeLayout();
        }

        /// <summary>
        /// Takes a descriptor's page out of the control after releasing its referenced panel
        /// through ReleaseReferencedPanel; the descriptor stays in its owner's list with IsUsed
        /// false.
        /// </summary>
        private void RemoveTabPageFromTabControl(TabDescriptor tabDescriptor)
        {
            TabPage tabPage = tabDescriptor.MyTabPage;
            ReferencedPanelContainer referencedPanelContainer = tabDescriptor.ReferencedPanelContainer;
            string referencedPanelOwner = referencedPanelContainer.UIOwnerName;

            // Free the panel
            ReleaseReferencedPanel(tabDescriptor.MyOwner.Id, referencedPanelContainer);

            // Remove it from control, if possible
            if (tabControl.TabPages.Contains(tabPage))
            {
                tabDescriptor.OnTitleChanged -= UpdateTabItemSize;
                tabControl.TabPages.Remove(tabPage);
            }

            tabDescriptor.IsUsed = false;
        }

        /// <summary>
        /// Removes the page from the control and resets IsUsed like RemoveTabPageFromTabControl,
        /// but does not release the referenced panel.
        /// </summary>
        private void RemoveTabPageFromTabControlForVisibility(TabDescriptor tabDescriptor)
        {
            TabPage tabPage = tabDescriptor.MyTabPage;
            // Remove it from control, if possible
            if (tabControl.TabPages.Contains(tabPage))
            {
                tabDescriptor.OnTitleChanged -= UpdateTabItemSize;
                tabControl.TabPages.Remove(tabPage);
            }

            tabDescriptor.IsUsed = false;
        }

        /// <summary>
        /// If the page is in the control, selects it, records its id in the active tab attribute
        /// unless the panel is unloading, loads its referenced panel on first selection, and then
        /// focuses the tab control.
        /// </summary>
        private void SelectTabPageInTabControl(TabDescriptor tabDescriptor)
        {
            // Select tab, if it is present in tabcontrol items
            if (tabControl.TabPages.Contains(tabDescriptor.MyTabPage))
            {
                tabControl.SelectedTab = tabDescriptor.MyTabPage;

                // Skipped in release mode, so tabs switching while Unload removes owners do not
                // overwrite the saved active tab.
                if (activeTabAttribute != null && !isReleaseMode)
                {
                    activeTabAttribute.ChangeFrom(this, tabDescriptor.MyId);
                }

                // On first selection the panel is fetched and its layout built while the whole
                // TabsPanel is disabled and the parent shows a wait cursor.
                if (!tabDescriptor.ReferencedPanelContainer.HasChild())
                {
                    if (Parent != null)
                    {
                        Parent.Cursor = Cursors.WaitCursor;
                    }

                    Enabled = false;
                    GetReferencedPanel(tabDescriptor.MyOwner.Id, tabDescriptor.ReferencedPanelContainer);
                    tabDescriptor.ReferencedPanelContainer.BuildLayout("");
                    Enabled = true;

                    if (Parent != null)
                    {
                        Parent.Cursor = Cursors.Default;
                    }
                }
                else if(tabDescriptor.ReferencedPanelContainer != null  && tabDescriptor.ReferencedPanelContainer.ReferencedPanel != null)
                {
                    // The boolean result is discarded; only the call on the already loaded panel
                    // is made.
                    tabDescriptor.ReferencedPanelContainer.ReferencedPanel.IsPropertySupported("UPDATE_CURRENT_SELECTED_PANEL");
                }

                if (IsHandleCreated)
                {
                    MethodInvoker focusExecutor = () =>
                        {
                            tabControl.Focus();
                        };
                    // Focus is posted rather than set at once, so it runs after the current
                    // message handling finishes.
                    BeginInvoke(focusExecutor);
                }
            }
        }

        /// <summary>
        /// Counts the pages that precede the descriptor in owner order: all used descriptors of
        /// earlier owners plus the used ones before it in its own owner's list. For example, if
        /// owner A has 3 descriptors with 2 used, and the descriptor is third in owner B, whose
        /// first is used and second not, the result is 2 + 1 = 3.
        /// </summary>
        private int ComputeTabPageTabControlIndex(TabDescriptor tabDescriptor)
        {
            // Init
            int index = 0;
            int lastTabOwnerIndex = tabPageOwnerDataFinder.FindOwnerIndex(tabDescriptor.MyOwner.Id);
            int tabIndex;

            // For all trailing tab owner data
            for (int i = 0; i <= lastTabOwnerIndex; i++)
            {
                // Get the id
                TabPageOwnerData tabOwnerData = tabPageOwnersData[i];

                // If the owner owns, id of tab descriptor could be retrieved,
                // otherwise, the trailing tab descriptor will be computed
                if (i < lastTabOwnerIndex)
                {
                    tabIndex = tabOwnerData.TabDescriptors.Count;
                }
                else
                {
                    tabIndex = tabOwnerData.TabDescriptors.IndexOf(tabDescriptor);
                }

                // For all tab descriptors
                for (int j = 0; j < tabIndex; j++)
                {
                    // If tab descriptor is used, increment the position
                    if (tabOwnerData.TabDescriptors[j].IsUsed)
                    {
                        index++;
                    }
                }
            }

            return index;
        }

        /// <summary>
        /// Looks up the owner, then the tab within it; returns null when either is missing.
        /// </summary>
        private TabDescriptor GetTabDescriptor(string myOwnerId, string myTabPageId)
        {
            TabDescriptor foundTab = null;

            // Find the owner in all created tabs
            TabPageOwnerData tabPageOwnerData = tabPageOwnerDataFinder.FindOwnerData(myOwnerId);
            if (tabPageOwnerData != null)
            {
                // Find a tab descriptor of id in owner
                foundTab = tabDescriptorFinder.FindTabDescriptor(tabPageOwnerData.TabDescriptors, myTabPageId);
            }

            return foundTab;
        }

        /// <summary>
        /// Registers the eleven internal services with the services manager. It needs
        /// servicesManager, which SetKernel and the KERNEL property set just before calling it.
        /// </summary>
        private void RegisterServices()
        {
            servicesManager.RegisterSynchronousService(addAttributeProviderService);
            servicesManager.RegisterSynchronousService(removeAttributeProviderService);
            servicesManager.RegisterSynchronousService(removeOwnerAttributeProvidersService);
            servicesManager.RegisterSynchronousService(addTabPagesFromBufferService);
            servicesManager.RegisterSynchronousService(addTabPageService);
            servicesManager.RegisterSynchronousService(removeTabPageService);
            servicesManager.RegisterSynchronousService(removeTabPageOwnerService);
            servicesManager.RegisterSynchronousService(activateTabPageService);
            servicesManager.RegisterSynchronousService(showTabPageService);
            servicesManager.RegisterSynchronousService(enableTabPageService);
            servicesManager.RegisterSynchronousService(changeVisibilityOfTabPageService);
        }

        /// <summary>
        /// Passes this panel as owner to the services manager's unregistration; skipped when no
        /// kernel was ever set.
        /// </summary>
        public void UnregisterServices()
        {
            if (servicesManager != null)
            {
                servicesManager.UnregisterServices(this);
            }
        }
        #endregion

        /// <summary>
        /// Resolves an attribute for an owner: the path's first node selects the provider with that
        /// PMId, and the rest of the path goes to that provider's GetAttribute. Returns null when
        /// the owner or provider is unknown; the owner id must not be null.
        /// </summary>
        public IAttribute GetAttribute(string myOwnerId, string attributeFullPath)
        {
            IAttribute attribute = null;

            // Retrieve the root node of attribute full path
            string rootNode = ElementPath._GetFirstNode(attributeFullPath);
            // Is owner id known by DevicesDomain ?
            if (attributeProviders.ContainsKey(myOwnerId))
            {
                // Get an attribute provider
                Dictionary<string, IParametersManagerPort> theAttributeProviders = attributeProviders[myOwnerId];
                // Is attribute provider known ?
                if (theAttributeProviders.ContainsKey(rootNode))
                {
                    // Retrieve the wanted param manager
                    IParametersManagerPort theParameterManager = theAttributeProviders[rootNode];

                    // Retrieve the partial path
                    string theAttributeFullPath = ElementPath._RemoveFirstNode(attributeFullPath);

                    // Get the wanted attribute
                    attribute = theParameterManager.GetAttribute(theAttributeFullPath);
                }
            }

            return attribute;
        }

        /// <summary>
        /// The first invalidation or layout after the handle exists pushes all pending pages once.
        /// tabControlIsReady blocks repeats, so later pages go through AddTabPageToTabControl.
        /// </summary>
        private void TabControlInvalidated(object sender, EventArgs eventArgs)
        {
            if (tabControlHasHandle && !tabControlIsReady)
            {
                tabControlIsReady = true;
                AddTabPagesToTabControl();
            }
        }

        private void TabControlLayout(object sender, EventArgs eventArgs)
        {
            if (tabControlHasHandle && !tabControlIsReady)
            {
                tabControlIsReady = true;
                AddTabPagesToTabControl();
            }
        }

        private void TabControlHandleCreated(object sender, EventArgs eventArgs)
        {
            tabControlHasHandle = true;
        }

        private void TabControlHandleDestroyed(object sender, EventArgs eventArgs)
        {
            // Clears only the handle flag. tabControlIsReady stays true, so pages are not pushed
            // again when a new handle is created.
            tabControlHasHandle = false;
        }

        /// <summary>
        /// Finds the descriptor of the newly selected page across all owners and runs the same
        /// selection work as programmatic activation: saving the active tab, lazy panel loading and
        /// focus. Ignored while an unregistration is removing pages.
        /// </summary>
        private void SelectedIndexChanged(object sender, EventArgs e)
        {
            TabDescriptor foundTabToActivate = null;

            // Find the tabcontrol index of tab page
            foreach (var TabPageOwnerData in tabPageOwnersData)
            {
                // Get a descriptor and check it.
                foreach (TabDescriptor descriptor in TabPageOwnerData.TabDescriptors)
                {
                    if (descriptor.MyTabPage == tabControl.SelectedTab)
                    {
                        foundTabToActivate = descriptor;
                    }
                }
            }

            // Found something, and are we in the UnregisterClient underlying functions ?
            if ((foundTabToActivate != null) && (!removingInProgress))
            {
                SelectTabPageInTabControlDelegate SelectTabPage = SelectTabPageInTabControl;
                if (this.IsHandleCreated && this.InvokeRequired)
                {
                    this.BeginInvoke(SelectTabPage, new object[] { foundTabToActivate });
                }
                else
                {
                    SelectTabPageInTabControl(foundTabToActivate);
                }
            }
        }

        private static void _BuildLayout(Control control, string context)
        {
            for (int i = 0, count = control.Controls.Count; i < count; i++)
            {
                Control subControl = control.Controls[i];

                // Specific control ?
                if (subControl is IPanelContainer)
                {
                    ((IPanelContainer)subControl).BuildLayout(context);
                }
                else
                {
                    _BuildLayout(subControl, context);
                }
            }
        }

        private static void _DestroyLayout(Control control)
        {
            for (int i = 0, count = control.Controls.Count; i < count; i++)
            {
                Control subControl = control.Controls[i];

                if (subControl is IPanelContainer)
                {
                    ((IPanelContainer)subControl).DestroyLayout();
                }
                else
                {
                    _DestroyLayout(subControl);
                }
            }
        }

        /// <summary>
        /// On the first call, pushes pending pages into the control; on later calls it rebuilds
        /// each descriptor's panel layout instead, hidden ones included. It then activates the
        /// default tab from the first tab list buffer, or falls back to ActivateTabPageFirstPage.
        /// </summary>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            synchronizationStatusPanel1.BuildLayout(context);
            // Load the tabs if not already loaded
            if (!tabControlIsReady)
            {
                tabControlIsReady = true;
                AddTabPagesToTabControl();
                // only rebuilding layout when no reload
            }
            else
            {
                // Retrieve tabs inside tabcontrol
                foreach (var TabPageOwnerData in tabPageOwnersData)
                {
                    // Get a descriptor and check it.
                    foreach (TabDescriptor descriptor in TabPageOwnerData.TabDescriptors)
                    {
                        ReferencedPanelContainer thePanelContainer = descriptor.ReferencedPanelContainer;
                        // Build its layout by side effect
                        if (thePanelContainer != null)
                        {
                            thePanelContainer.BuildLayout("");
                        }
                    }
                }
            }


            // Get the default activated tab page id
            // If a valid tab page id was set, activated it, else, activate the first tab page
            if (!string.IsNullOrEmpty(defaultActivatedTabPageId))
            {
                // If the default id no longer resolves, ActivateTabPage itself falls back to the
                // first page.
                ActivateTabPage(defaultActivatedTabPageOwnerId, defaultActivatedTabPageId);
            }
            else
            {
                ActivateTabPageFirstPage();
            }
        }

        /// <summary>
        /// Destroys each descriptor's panel layout and releases the descriptor's subscriptions and
        /// image, then unregisters the services before destroying the status panel and the base
        /// layout. The descriptors remain in the owner lists afterwards.
        /// </summary>
        public override void DestroyLayout()
        {
            // Unload ref panels
            foreach (var TabPageOwnerData in tabPageOwnersData)
            {
                // Get a descriptor and check it.
                foreach (TabDescriptor descriptor in TabPageOwnerData.TabDescriptors)
                {
                    ReferencedPanelContainer thePanelContainer = descriptor.ReferencedPanelContainer;
                    // Destroy its layout
                    if (thePanelContainer != null)
                    {
                        thePanelContainer.DestroyLayout();
                    }

                    descriptor.Release();
                }
            }

            UnregisterServices();
            synchronizationStatusPanel1.DestroyLayout();
            base.DestroyLayout();
        }

        /// <summary>
        /// Sets release mode first so tab removals do not write the active tab attribute. It then
        /// removes tabs and providers of every owner ever set through PROPERTY_OWNER_ID, plus the
        /// fixed "Simulator" owner; unknown owners are no-ops. When called off the UI thread with a
        /// handle, each SetPropertyValue is queued, so the removals run after base.Unload.
        /// </summary>
        public override void Unload()
        {
            isReleaseMode = true;
            // Remove all registered clients
            foreach (string ownerId in ownerIdList)
            {
                SetPropertyValue(_RemoveOwnerIdGuiPropertyId, ownerId);
                SetPropertyValue(_RemoveAttributeProviderOwnerGuiPropertyId, ownerId);
            }

            // Always remove the simulator owner
            SetPropertyValue(_RemoveOwnerIdGuiPropertyId, "Simulator");
            SetPropertyValue(_RemoveAttributeProviderOwnerGuiPropertyId, "Simulator");

            base.Unload();
        }

        /// <summary>
        /// REGISTER_CLIENT sets the owner id, then the providers, then the tab list, in that order.
        /// The later properties act on the current owner id, and tab creation resolves title
        /// attributes through the providers just added. Element 2 of the array is not read.
        /// </summary>
        public override void ApplyProperty(string propertyName, object propertyValue)
        {
            switch (propertyName)
            {
                case _REGISTER_CLIENT:
                    object[] parameters = (object[])propertyValue;
                    // Set the owner id
                    SetPropertyValue(_PropertyOwnerIdGuiPropertyId, parameters[0]);
                    // Set the attribute provider list
                    SetPropertyValue(_AddAttributeProviderGuiPropertyId, parameters[1]);
                    // Set the tab page list buffer, only if is defined
                    if (parameters.Length == 4)
                    {
                        SetPropertyValue(_AddTabPageListGuiPropertyId, parameters[3]);
                    }
                    break;
                case _UNREGISTER_CLIENT:
                    object[] unregisterParameters = (object[])propertyValue;
                    removingInProgress = true;
                    // removingInProgress brackets both removals, so selection changes caused by
                    // disappearing pages neither load panels nor store the active tab.
                    SetPropertyValue(_RemoveOwnerIdGuiPropertyId, unregisterParameters[0]);
                    SetPropertyValue(_RemoveAttributeProviderOwnerGuiPropertyId, unregisterParameters[0]);
                    removingInProgress = false;
                    break;
                default:
                    // Call the super method
                    SetPropertyValue(propertyName, propertyValue);
                    break;
            }
        }

        /// <summary>
        /// Reports only REGISTER_CLIENT and UNREGISTER_CLIENT as supported; the other names handled
        /// by SetPropertyValue are not advertised here.
        /// </summary>
        public override bool IsPropertySupported(string propertyName)
        {
            bool propertyIsSupported = false;

            switch (propertyName)
            {
                case _REGISTER_CLIENT:
                case _UNREGISTER_CLIENT:

                    propertyIsSupported = true;
                    break;
            }

            return propertyIsSupported;
        }

        /// <summary>
        /// Runs the kernel setup once: service registration, the kernel for image loading, the
        /// kernel for the status panel, and the active tab attribute taken from a parameters
        /// manager that has the Environment model. When several managers have that model, the last
        /// one wins.
        /// </summary>
        public override void SetKernel(IKernel kernel_)
        {
            base.SetKernel(kernel_);

            if (!kernelSet)
            {
                kernelSet = true;
                servicesManager = kernel.ServicesManager;
                RegisterServices();

                tabDescriptorTools.MyKernel = kernel;
                synchronizationStatusPanel1.SetPropertyValue(_KernelGuiPropertyId, kernel);

                IList<ParametersManagerBrick> parametersManagerBricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                foreach (var parametersManagerBrick in parametersManagerBricks)
                {
                    var environmentModel = parametersManagerBrick.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
                    if (environmentModel != null)
                    {
                        activeTabAttribute = parametersManagerBrick.parameterManagerPort.GetAttribute(_ACTIVE_TAB_ATTR_PATH);
                    }
                }
            }
        }

        /// <summary>
        /// When called off the UI thread with a handle, queues itself with BeginInvoke; otherwise
        /// it handles the panel's own property names. Most cases clear superCallIsEnough, so only
        /// KERNEL, the debug names and unknown names reach the base class.
        /// </summary>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (InvokeRequired && IsHandleCreated)
            {
                MethodInvoker setPropertyValue = () =>
                    {
                        SetPropertyValue(propertyName, propertyValue);
                    };
                BeginInvoke(setPropertyValue);
                return;
            }

            bool superCallIsEnough = true;

            // Check the needed properties
            switch (propertyName)
            {
                case _KernelGuiPropertyId:
                    // Repeats the SetKernel setup, but only when no kernel is set yet and the
                    // value is an IKernel; otherwise the value is ignored here.
                    if (kernel == null && propertyValue != null && propertyValue is IKernel)
                    {
                        kernel = (IKernel)propertyValue;
                        servicesManager = kernel.ServicesManager;
                        RegisterServices();

                        tabDescriptorTools.MyKernel = kernel;
                        synchronizationStatusPanel1.SetPropertyValue(_KernelGuiPropertyId, propertyValue);

                        IList<ParametersManagerBrick> parametersManagerBricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                        foreach (var parametersManagerBrick in parametersManagerBricks)
                        {
                            var environmentModel = parametersManagerBrick.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
                            if (environmentModel != null)
                            {
                                activeTabAttribute = parametersManagerBrick.parameterManagerPort.GetAttribute(_ACTIVE_TAB_ATTR_PATH);
                            }
                        }
                    }
                    break;
                //try to use the value sent, need to be a string
                case _PropertyOwnerIdGuiPropertyId:
                    if (propertyValue != null)
                    {
                        if (propertyValue is string)
                        {
                            // Becomes the current owner for the following add and remove property
                            // calls; each distinct id is also kept for Unload.
                            guiPropertyOwnerId = (string)propertyValue;
                            if (!ownerIdList.Contains(guiPropertyOwnerId))
                            {
                                ownerIdList.Add(guiPropertyOwnerId);
                            }
                        }
                    }
                    superCallIsEnough = false;
                    break;

                // Need to be a string representing xml buffer data
                case _AddTabPageListGuiPropertyId:
                    if (propertyValue != null)
                    {
                        // Ignored until an owner id has been set; the buffer is applied to the
                        // current owner.
                        if (propertyValue is string && guiPropertyOwnerId != null)
                        {
                            AddTabPagesFromBuffer(guiPropertyOwnerId, (string)propertyValue);
                        }
                    }
                    superCallIsEnough = false;
                    break;

                // Need to be an IParametersManagerPort
                case _AddAttributeProviderGuiPropertyId:
                    if (propertyValue != null)
                    {
                        if (propertyValue is IParametersManagerPort)
                        {
                            // Uses the current owner id. If none has been set yet, the null key
                            // makes the dictionary lookup throw.
                            AddAttributeProvider(guiPropertyOwnerId, (IParametersManagerPort)propertyValue);
                        }
                    }
                    superCallIsEnough = false;
                    break;

                // Need to be an IParametersManagerPort
                case _RemoveAttributeProviderGuiPropertyId:
                    if (propertyValue != null)
                    {
                        if (propertyValue is IParametersManagerPort)
                        {
                            RemoveAttributeProvider(guiPropertyOwnerId, (IParametersManagerPort)propertyValue);
                        }
                    }
                    superCallIsEnough = false;
                    break;

                // Need to be a string as owner id of element to remove
                case _RemoveAttributeProviderOwnerGuiPropertyId:
                    if (propertyValue != null)
                    {
                        if (propertyValue is string)
                        {
                            RemoveAttributeProviderOwner((string)propertyValue);
                        }
                    }
                    superCallIsEnough = false;
                    break;

                // Need to be a string, ID of owner
                case _RemoveOwnerIdGuiPropertyId:
                    if (propertyValue != null)
                    {
                        if (propertyValue is string)
                        {
                            RemoveTabPageOwner((string)propertyValue);
                        }
                    }
                    superCallIsEnough = false;
                    break;
                case "ADD_DEBUG_TAB_PAGE":
                    // Put all args in an array
                    object[] theArgs = propertyValue as object[];
                    // Expects exactly six elements: owner id, panel id, tab id, title path, bitmap
                    // path, and a provider map keyed by owner and then PMId. Providers are added
                    // first so the title attribute can be resolved.
                    if (theArgs != null && theArgs.Length == 6)
                    {
                        // This local shadows the providers field; its entries are copied into the
                        // field through AddAttributeProvider.
                        var attributeProviders = theArgs[5] as Dictionary<string, Dictionary<string, IParametersManagerPort>>;
                        foreach (var element in attributeProviders)
                        {
                            foreach (var providerEntry in element.Value)
                            {
                                AddAttributeProvider(element.Key, providerEntry.Value);
                            }
                        }

                        AddTabPage((string)theArgs[0], (string)theArgs[2], (string)theArgs[3], (string)theArgs[4], (string)theArgs[1], -1, true, "");
                    }
                    break;
                case "REMOVE_DEBUG_TAB_PAGE":
                    // Put all args in an array
                    object[] removeDebugTabArgs = propertyValue as object[];
                    // Expects an owner id and a tab id. Removes that tab, then every provider of
                    // the owner, while the owner's entry in the tab lists stays.
                    if (removeDebugTabArgs != null && removeDebugTabArgs.Length == 2)
                    {
                        RemoveTabPage((string)removeDebugTabArgs[0], (string)removeDebugTabArgs[1]);
                        RemoveAttributeProviderOwner((string)removeDebugTabArgs[0]);
                    }
                    break;
            }

            if (superCallIsEnough)
            {
                // Reached for KERNEL, the debug names and any name not handled above.
                base.SetPropertyValue(propertyName, propertyValue);
            }
        }
    }
}

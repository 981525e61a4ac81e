using System;
using System.Collections.Generic;
using System.Drawing;

using KernelInterfaces.Techno;
using GUILibraryInterfaces.UIPresenter;
using ArchitectureLayer.Architecture;
using Linker;
using GUIManager.Manager;


namespace GUIManager.Common
{
    /// <summary>
    /// Panel data store locally all information about the panel which are used by the GUi Manager
    /// </summary>
    public class PanelData : ILinkerOwner
    {
        /// <summary>
        /// These two ids are public markers for referenced panels, and nothing in this class tests
        /// for them.
        /// </summary>
        public const string VIRTUAL_REFERENCED_ROOT_PANEL = "VIRTUAL_REFERENCED_ROOT_PANEL";
        public const string VIRTUAL_CHILD_REFERENCED_PANEL = "VIRTUAL_CHILD_REFERENCED_PANEL";

        bool isMultiProcSupporterd;
        string ownerUIModule;
        string id;
        string hmiAssembly;
        string presenterAssembly;
        private readonly string presenterFullNameType;
        IBusinessPresenter presenter;
        List<string> usersList;
        /// <summary>
        /// Null unless this panel was built as a clone, in which case it points at the panel it was
        /// cloned from.
        /// </summary>
        PanelData originalPanel;
        ILinker linker;
        IGUIEventManager guiManager;
        IKernel kernel;
        /// <summary>
        /// Set by the owner to track whether this instance is in use; nothing in this class reads
        /// it.
        /// </summary>
        private bool isInstanceUsed = false;
        private string hmiFullType;
        private string presenterFullType;
        private string configurationData;
        /// <summary>
        /// Keyed by property name, each key holds every value stored under that name in call order,
        /// so replaying a key reapplies them all.
        /// </summary>
        private Dictionary<String, List<FunctionalProperty>> functionnalPropertiesList;
        private object[] userData;
        private Size controlSize;
        private string helpContext;

        /// <summary>
        /// Initialize a new instance of the<see cref="PanelData"/> class.
        /// </summary>
        /// <param name="theKernel">Kernel to use</param>
        /// <param name="ownerModule">Owner ui module</param>
        /// <param name="panelId">panel Id</param>  
        /// <param name="multiProcSupported">true if this HMI supports multi communication process</param>
        /// <param name="hmiAssemblyName">hmi Assembly name</param>
        /// <param name="hmiFullNameType">hmi FullName type</param>
        /// <param name="presenterAssemblyName">presenter assemly name</param>
        /// <param name="presenterFullNameType">presenter FullName Type</param>
        /// <param name="dialogBox">True if this is a dialog box</param>
        /// <param name="configuration">configuration</param>
        public PanelData(IKernel theKernel, string ownerModule, string panelId, bool multiProcSupported, string hmiAssemblyName, string hmiFullNameType, 
            string presenterAssemblyName, string presenterFullNameType, bool dialogBox, string configuration, PanelData originalPanelUseToClone, IGUIEventManager uiManager,
            System.Drawing.Size controlSize, string helpContext)
        {
            kernel = theKernel;
            ownerUIModule = ownerModule;
            id = panelId;
            isMultiProcSupporterd = multiProcSupported;
            hmiAssembly = hmiAssemblyName;
            hmiFullType  = hmiFullNameType;
            presenterAssembly = presenterAssemblyName;
            presenterFullType = presenterFullNameType;
            // Both fields get the same value; PresenterFullTypeName reads only the readonly copy,
            // so reassigning presenterFullType would not change what callers see.
            this.presenterFullNameType = presenterFullNameType;
            configurationData = configuration;
            usersList = new List<string>();
            this.IsDialogBox = dialogBox;
            this.originalPanel = originalPanelUseToClone;
            this.IsLinked = false;
            // The linker is created lazily on the first CreateWidgetPropertyLink, so a panel with
            // no links never loads one.
            linker = null;
            guiManager = uiManager;
            functionnalPropertiesList = new Dictionary<string, List<FunctionalProperty>>();
            this.IsEnabled = true;
            this.controlSize = controlSize;
            this.helpContext = helpContext;
        }

        /// <summary>
        /// Release all resources
        /// </summary>
        public void Release()
        {
            // Unload before dropping the reference so no link keeps pushing model changes into a
            // panel being released.
            if (linker != null)
            {
                linker.Unload();
                linker = null;
            }
            userData = null;
            functionnalPropertiesList.Clear();
            // Unsubscribing removes the manager's handlers, otherwise the presenter keeps the
            // manager reachable and keeps raising events for a dead panel. Both events share one
            // handler, so both must be removed.
            if (presenter != null && guiManager != null)
            {
                presenter.BusinessEventOccured -= guiManager.OnBusinessEventOccured;
                presenter.SynchroBusinessEventOccured -= guiManager.OnBusinessEventOccured;
            }
        }

        /// <summary>
        /// Gets the user list Count
        /// </summary>
        public int UsersListCount
        {
            get
            {
                return this.usersList.Count;
            }
        }

        /// <summary>
        /// Add a user to the list
        /// </summary>
        /// <param name="uiOwner">User ui owner Id</param>
        /// <param name="panelId">user id</param>
        public void AddUser(string uiOwner, string panelId)
        {
            // Users are keyed as "owner|panel"; for example ("ModA", "P1") gives "ModA|P1".
            // Duplicates are kept, so adding the same pair twice needs two removals.
            this.usersList.Add(uiOwner + "|" + panelId);
        }

        /// <summary>
        /// Remove a user from the list
        /// </summary>
        /// <param name="uiOwner">User ui owner Id</param>
        /// <param name="panelId">user id</param>
        /// <returns>true if the user has been removed</returns>
        public bool RemoveUser(string uiOwner, string panelId)
        {
            // List.Remove drops only the first matching entry and returns false when the pair was
            // never added.
            return this.usersList.Remove(uiOwner + "|" + panelId);
        }

        /// <summary>
        /// Gets or sets a value indicating whether [instance is used].
        /// </summary>
        /// <value><c>true</c> if [instance is used]; otherwise, <c>false</c>.</value>
        public bool InstanceIsUsed
        {
            get
            {
                return this.isInstanceUsed;
            }
            set
            {
                this.isInstanceUsed = value;
            }
        }

        /// <summary>
        /// Get the list of functionnal properties set.
        /// </summary>
        /// <returns>The list of functionnal properties set</returns>
        public Dictionary<String, List<FunctionalProperty>> GetFunctionnalProperties()
        {
            // Returns the live dictionary, so changes made by callers go straight into the panel's
            // stored properties.
            return this.functionnalPropertiesList;
        }

        /// <summary>
        /// Gets a value indicating whether [multiple process supported].
        /// </summary>
        /// <value><c>true</c> if [multiple process supported]; otherwise, <c>false</c>.</value>
        public bool MultiProcSupported
        {
            get
            {
                return this.isMultiProcSupporterd;
            }
        }

        /// <summary>
        /// Gets the owner UI module.
        /// </summary>
        /// <value>The owner UI module.</value>
        public string OwnerUIModule
        {
            get
            {
                return this.ownerUIModule;
            }
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        public string Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Gets the Assembly .
        /// </summary>
        /// <value>The name of the assembly.</value>
        public string Assembly
        {
            get
            {
                return this.hmiAssembly;
            }
        }

        /// <summary>
        /// Gets the full name of the type.
        /// </summary>
        /// <value>The full name of the type.</value>
        public string FullTypeName
        {
            get
            {
                return this.hmiFullType;
            }
        }

        /// <summary>
        /// Gets the name of the presenter assembly.
        /// </summary>
        /// <value>The name of the presenter assembly.</value>
        public string PresenterAssembly
        {
            get
            {
                return this.presenterAssembly;
            }
        }

        /// <summary>
        /// Gets the full name of the presenter type.
        /// </summary>
        /// <value>The full name of the presenter type.</value>
        public string PresenterFullTypeName
        {
            get
            {
                return this.presenterFullNameType;
            }
        }

        /// <summary>
        /// Gets the configuration.
        /// </summary>
        /// <value>The configuration.</value>
        public string Configuration
        {
            get
            {
                return configurationData;
            }
        }

        /// <summary>
        /// Gets and sets the presenter instance.
        /// </summary>
        public IBusinessPresenter Presenter
        {
            get
            {
                return this.presenter;
            }
            set 
            {
                this.presenter = value;
            }
        }

        /// <summary>
        /// Subscribe to the presenter
        /// </summary>
        public void SubscribePresenter()
        {
            // Requires Presenter to be set and a manager given at construction, otherwise this
            // throws. Calling it twice subscribes twice and every event is forwarded twice.
            presenter.BusinessEventOccured += guiManager.OnBusinessEventOccured;
            presenter.SynchroBusinessEventOccured += guiManager.OnBusinessEventOccured;
        }

        /// <summary>
        /// Gets the original panel id  if this is a clone  
        /// </summary>
        public PanelData OriginalPanel
        {
            get
            {
                return originalPanel;
            }
        }

        public bool IsDialogBox { get; private set; }

        public bool IsLinked { get; set; }

        /// <summary>
        /// Gets and sets the user data associated to the panel
        /// </summary>
        public object[] UserData
        {
            get
            {
                return userData;
            }
            set
            {
                userData = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PanelData"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Gets the content container control size
        /// </summary>
        /// <value>The size.</value>
        public Size ControlSize
        {
            get
            {
                return this.controlSize;
            }
        }

        public string HelpContext
        {
            get 
            {
                return this.helpContext;
            }
        }

        /// <summary>
        /// Gets or sets a value for the Visible propertyindicating whether is shown or hidden.
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PanelData"/> can be closed.
        /// </summary>
        public bool CanBeClosed { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PanelData"/> has to display a warning before closing.
        /// </summary>
        public bool DisplayWarningBeforeClosing { get; set; }

        /// <summary>
        /// Create a link between 2 attribute
        /// </summary>
        /// <param name="widgetProperty">The widget property.</param>
        /// <param name="attributePath">The attribute path.</param>
        public void CreateWidgetPropertyLink(string widgetProperty, string attributePath)
        {
            if (linker == null)
            {
                // The linker calls back into this panel through ILinkerOwner, which is how
                // NotificationLinkedDataHasChanged gets invoked.
                linker = new Linker.Linker(this, kernel);
            }

            // The two identifiers are stored together as one link. GUIManager passes the same name
            // for both.
            linker.RegisterLink(widgetProperty, attributePath);
        }

        /// <summary>
        /// Manage the notification of a property change: If there is a 
        /// linker for this property it will update the LA with the new value.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        public void WidgetPropertyChanged(string propertyName, object propertyValue)
        {
            try
            {
                // With no linker, a property change is silently ignored.
                if (this.linker != null)
                {
                    this.linker.ChangeModelData(propertyName, propertyValue);
                }
            }
            catch (Exception e)
            {
                // The rethrow keeps only the inner message and drops the original exception and
                // its stack.
                throw new Exception("Error while affectation of the property :  widgetProperty %1 => %2".Replace("%1", propertyName).Replace("%2", e.Message));
            }
        }

        /// <summary>
        /// Notification the linked data has changed.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="newValue">The new value.</param>
        public void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Only string ids are handled, because widget property links are registered by name;
            // any other id type is ignored.
            if (objectId is string)
            {
                string widgetProperty = (string)objectId;

                try
                {
                    // The view value is pushed first and the presenter is notified afterwards, so
                    // the notification sees the value already applied.
                    this.Presenter.SetPropertyValue(this.Id, widgetProperty, newValue);
                    this.presenter.NotificationLinkedDataHasChanged(widgetProperty, newValue);
                }
                catch (Exception e)
                {
                    throw new Exception("Error while affectation of the property :  widgetProperty %1 => %2".Replace("%1", widgetProperty).Replace("%2", e.Message));
                }
            }
        }

        /// <summary>
        /// Save the functional property.
        /// </summary>
        /// <param name="functionalProperty">The functional property.</param>
        public void StoreFunctionnalProperty(FunctionalProperty functionalProperty)
        {
            // An unregister entry cancels the matching register entry. For example
            // "UNREGISTER_CLIENT#x" removes the whole "REGISTER_CLIENT#x" list and stores nothing
            // itself.
            if (functionalProperty.Name.Contains("UNREGISTER_CLIENT#"))
            {
                string regiterPropertyName = functionalProperty.Name.Replace("UNREGISTER_CLIENT", "REGISTER_CLIENT");
                functionalProperty.Name = regiterPropertyName;

                if (this.functionnalPropertiesList.ContainsKey(regiterPropertyName))
                {
                    this.functionnalPropertiesList.Remove(regiterPropertyName);
                }
            }
            else
            {
                // HideColumn clears ShowColumn and SetColumnHeader, then the HideColumn entry
                // itself is added to the list.
                if ("HideColumn".Equals(functionalProperty.Name))
                {
                    //We must remove "ShowColumn" in the list since HideColumn shall be the unique
                    //suffixe for the column (independant of visible or not)
                    if (this.functionnalPropertiesList.ContainsKey("ShowColumn"))
                    {
                        this.functionnalPropertiesList.Remove("ShowColumn");
                    }
                    if (this.functionnalPropertiesList.ContainsKey("SetColumnHeader"))
                    {
                        this.functionnalPropertiesList.Remove("SetColumnHeader");
                    }
                    if (!this.functionnalPropertiesList.ContainsKey(functionalProperty.Name))
                    {
                        this.functionnalPropertiesList.Add(functionalProperty.Name, new List<FunctionalProperty>());
                    }
                    this.functionnalPropertiesList[functionalProperty.Name].Add(functionalProperty);
                }
                else
                {
                    // A later ShowColumn cancels a stored HideColumn, so the replay does not hide
                    // the column again.
                    if ("ShowColumn".Equals(functionalProperty.Name))
                    {
                        this.functionnalPropertiesList.Remove("HideColumn");
                    }
                    if (!this.functionnalPropertiesList.ContainsKey(functionalProperty.Name))
                    {
                        this.functionnalPropertiesList.Add(functionalProperty.Name, new List<FunctionalProperty>());
                    }
                    // Repeated names are appended rather than replaced, so every stored value is
                    // kept in order.
                    this.functionnalPropertiesList[functionalProperty.Name].Add(functionalProperty);
                }
            }
        }

        /// <summary>
        /// Set all the functional properties.
        /// </summary>
        /// <param name="propertyList">Property list.</param>
        public void SetFunctionnalProperty(List<FunctionalProperty> propertyList)
        {
            foreach (FunctionalProperty functionalProperty in propertyList)
            {
                this.SetFunctionnalProperty(functionalProperty);
            }
        }

        /// <summary>
        /// Set the functionnal property on the view
        /// </summary>
        /// <param name="property"></param>
        public void SetFunctionnalProperty(FunctionalProperty property)
        {
            // Without a presenter the property is dropped, not queued, so it must be stored
            // separately if it has to be reapplied later.
            if (this.presenter != null)
            {
                this.ApplyProperty(property.Name, property.Value);
            }
        }

        /// <summary>
        /// Applies the property.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="propertyValue">The property value.</param>
        private void ApplyProperty(string propertyName, object propertyValue)
        {
            this.presenter.ApplyProperty(this.Id, propertyName, propertyValue);
        }
    }
}

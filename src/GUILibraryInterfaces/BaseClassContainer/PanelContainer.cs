using System;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms.Layout;
using System.Drawing;
using Linker;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.UIPresenter;


namespace GUILibraryInterfaces.BaseClassContainer
{
	/// <summary>
	/// Panel Base that should support all necessary services and properties.
	/// </summary>
	public class PanelContainer : System.Windows.Forms.UserControl,System.ComponentModel.ICustomTypeDescriptor, IPanelContainer, IWidgetControl, IUICulture, ILinkerOwner
	{
        const string _PSWIDGETIDENTIFIER_PROPERTY_NAME = "PSWidgetIdentifer";
        /// <summary>
        /// Keyed by property name. It holds exactly three entries from construction until Unload
        /// clears it.
        /// </summary>
        readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();
        /// <summary>
        /// Attribute object to modify the presenter's properties
        /// </summary>
        readonly Dictionary<string, string> presenterPropertiesList = new Dictionary<string, string>();

        /// <summary>
        /// Uie handler from java
        /// </summary>
        protected IUIHandler uiHandler;

        /// <summary>
        /// list of properties referenced, -- excepted event --
        /// </summary>
        protected string[] _propertiesPanelReferenced = new[] { "Location","Size","MaximumSize","MinimumSize","Dock","Anchor"};

        /// <summary>
        /// Panel Id
        /// </summary>
        protected string panelId;

        bool _isNeededToFilterProperties;
        protected bool isCustomized;

        bool canBeClosed = true;
        IPanelContainerOwner panelContainerOwner;
        protected List<string> publishedproperties;

        /// <summary>  
        /// Required designer variable.  
        /// </summary>  
        private System.ComponentModel.IContainer components;

		

        /// <summary>
        /// ILinker object (for local or remote communication)
        /// </summary>
		private ILinker linker;

        /// <summary>
        /// Container's display parameter
        /// </summary>
        private bool displayWarningBeforeClosing;

        /// <summary>
        /// Kernel object
        /// </summary>
        protected IKernel kernel;
        private bool isUnloaded;

        /// <summary>
        /// These hold values set before the handle exists, and they stay null until then.
        /// </summary>
        private bool? _Visible;
        private Color? _BackColor;

        /// <summary>
        /// Default constructor
        /// </summary>
        [Localizable(true)]
		public PanelContainer()
		{
            // This call is required by the Win Form Designer.
			this.InitializePanelContainer();
		}

        /// <summary>
        /// the kernel
        /// </summary>
        /// <param name="kernel"></param>
        public virtual void SetKernel(IKernel kernel)
        {
            this.linker = new global::Linker.Linker(this, kernel);
            this.kernel = kernel;
        }

        /// <summary>
        /// The order matters. ListThePropertiesAttributes must run before anything reads
        /// PSWidgetIdentifer, PSBackColor or PSVisible. Derived designer code reads them right
        /// after this base constructor.
        /// </summary>
        protected void InitializePanelContainer()
        {
            this.InitializeComponent();
            ListThePropertiesAttributes();
            // This is a snapshot of the array. Replacing _propertiesPanelReferenced later has no
            // effect, but derived classes can edit publishedproperties directly.
            publishedproperties = new List<string>(_propertiesPanelReferenced);
            // Double buffering with all painting in WM_PAINT reduces flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
        }

        #region IPanelContainer Members
		protected ILinker Linker
		{
			get { return this.linker; }
            set { linker = value; }
		}

        /// <summary>
        /// Panel Id
        /// </summary>
        public string PanelId
        {
            get { return panelId; }
        }


        /// <summary>
        /// default implementation : override it if you need to use Widget's properties
        /// </summary>
        /// <param name="buffer">buffer containing attributes and their value for a Widget</param>
        public virtual void SetConfiguration(string buffer)
        {
            //default implementation : override it if you need to use Widget's properties
        }

        /// <summary>
        /// Indicates if the panel can be closed
        /// </summary>
        public bool CanBeClosed
        {
            get { return canBeClosed; }
            set { canBeClosed = value; }
        }

        /// <summary>
        /// Flag indicating if a warning should be displayed before closing
        /// </summary>
        public bool DisplayWarningBeforeClosing
        {
            get { return displayWarningBeforeClosing; }
            set { displayWarningBeforeClosing = value; }
        }


        /// <summary>
        /// Overriden to execute specific actions before closing
        /// </summary>
        /// <returns>True by default</returns>
        public virtual bool BeforeClosing()
        {
            return true;
        }
        #endregion





        #region ICustomTypeDescriptor Members
        /// <summary>  
        /// Returns the properties for this instance of a component.  
        /// </summary>  
        /// <returns>  
        /// A <see cref="PropertyDescriptorCollection"/> that represents the properties  
        /// for this component instance.  
        /// </returns>  
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            // Passing true skips this ICustomTypeDescriptor, which avoids recursion into this
            // method. Filtering applies only after SetFilterProperties and while isCustomized is
            // false.
            PropertyDescriptorCollection returnValue = TypeDescriptor.GetProperties(this, true);
            if (_isNeededToFilterProperties)
            {
                if (!isCustomized)
                    returnValue = FilterProperties(returnValue);
            }
            return returnValue;
        }

        /// <summary>  
        /// Returns a type converter for this instance of a component.  
        /// </summary>  
        /// <returns>  
        /// A <see cref="TypeConverter"/> that is the converter for this object, or null if<br/>  
        /// there is no <see cref="TypeConverter"/> for this object.  
        /// </returns>  
        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }


        /// <summary>  
        /// Returns the default event for this instance of a component.  
        /// </summary>  
        /// <returns>  
        /// An <see cref="EventDescriptor"/> that represents the default event for this object,  
        /// or null if this object does not have events.  
        /// </returns>  
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);

        }


        /// <summary>  
        /// Returns the name of this instance of a component.  
        /// </summary>  
        /// <returns>  
        /// The name of the object, or null if the object does not have a name.  
        /// </returns>  
        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>  
        /// Returns an object that contains the property described by the specified   
        /// property descriptor.  
        /// </summary>  
        /// <param name="pd">A <see cref="PropertyDescriptor"/> that represents the property   
        /// whose owner is to be found.</param>  
        /// <returns>  
        /// An <see cref="Object"/> that represents the owner of the specified property.  
        /// </returns>  
        public Object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }


        /// <summary>  
        /// Returns a collection of custom attributes for this instance of a component.  
        /// </summary>  
        /// <returns>  
        /// An <see cref="AttributeCollection"/> containing the attributes for this object.  
        /// </returns>  
        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>  
        /// Returns the default property for this instance of a component.  
        /// </summary>  
        /// <returns>  
        /// A <see cref="PropertyDescriptor"/> that represents the default property for   
        /// this object, or null if this object does not have properties.  
        /// </returns>  
        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }


        /// <summary>  
        /// Returns the default event for this instance of a component.  
        /// </summary>  
        /// <returns>  
        /// An <see cref="EventDescriptor"/> that represents the default event for   
        /// this object, or null if this object does not have events.  
        /// </returns>  
        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }


        /// <summary>  
        /// Returns the class name of this instance of a component.  
        /// </summary>  
        /// <returns>  
        /// The class name of the object, or null if the class does not have a name.  
        /// </returns>  
        public String GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }


        /// <summary>  
        /// Returns the events for this instance of a component using the   
        /// specified attributes as a filter.  
        /// </summary>  
        /// <param name="attributes">An array of type <see cref="Attribute"/> that is   
        /// used as a filter.</param>  
        /// <returns>  
        /// An <see cref="EventDescriptorCollection"/> that represents the filtered events   
        /// for this component instance.  
        /// </returns>  
        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }


        /// <summary>  
        /// Returns the properties for this instance of a component using the attribute array   
        /// as a filter.  
        /// </summary>  
        /// <param name="attributes">An array of type <see cref="Attribute"/> that is   
        /// used as a filter.  
        /// </param>  
        /// <returns>  
        /// A <see cref="PropertyDescriptorCollection"/> that represents the properties  
        /// for this component instance that match the given set of attributes.  
        /// </returns>  
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Same rule as the parameterless overload: filter only when enabled and the panel is
            // not customized.
            PropertyDescriptorCollection returnValue = TypeDescriptor.GetProperties(this, attributes, true);
            if (_isNeededToFilterProperties)
            {
                if (!isCustomized)
                    returnValue = FilterProperties(returnValue);
            }
            return returnValue;
        }


        /// <summary>  
        /// Returns an editor of the specified type for this instance of a component.  
        /// </summary>  
        /// <param name="editorBaseType">A <see cref="Type"/> that represents the editor for this   
        /// object.  
        /// </param>  
        /// <returns>  
        /// An <see cref="Object"/> of the specified type that is the editor for this object,   
        /// or null if the editor cannot be found.  
        /// </returns>  
        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }
        #endregion

        #region Container Layout Management

        /// <summary>
        /// Build the layout according to the context provided
        /// </summary>
        /// <param name="context">Context that can be used to build layout</param>
        public virtual void BuildLayout(string context)
        {
            // An empty suspend/resume pair that forces one layout pass.
            SuspendLayout();
            ResumeLayout(true);
        }

        /// <summary>
        /// Destroy the layout
        /// </summary>
        public virtual void DestroyLayout()
        {
        }

        /// <summary>
        /// Destroy the containers
        /// </summary>
        public virtual void Unload()
        {
            // The linker is unloaded before its reference is dropped. Clearing propertiesList
            // makes the PS* property getters throw KeyNotFoundException from then on.
            isUnloaded = true; 
            if (linker != null)
                linker.Unload();
            
            propertiesList.Clear();
            linker = null;
            uiHandler = null;
        }

        public bool IsUnloaded
        {
            get { return isUnloaded; }
        }

        #endregion Container Layout Management

        #region private methods
        /// <summary>  
        /// Called to filter the properties of the PropertyDescriptorCollection  
        /// </summary>  
        /// <param name="pdc">PropertyDescriptorCollection</param>  
        /// <returns>Filtered PropertyDescriptorCollection</returns>  
        PropertyDescriptorCollection FilterProperties(PropertyDescriptorCollection pdc)
        {

            // Names are matched case-sensitively. The result keeps the order of pdc, and published
            // names with no matching descriptor are skipped.
            ArrayList props = new ArrayList();
            foreach (String propertyName in publishedproperties)
                props.Add(propertyName);

            PropertyDescriptorCollection returnvalue =
          new PropertyDescriptorCollection(new PropertyDescriptor[0]);

            foreach (PropertyDescriptor pd in pdc)
            {
                if (props.Contains(pd.Name))
                {
                    returnvalue.Add(pd);
                }
            }
            return returnvalue;
        }

        private void ChangeUICultureByReflection(CultureInfo culture)
        {
            try
            {
                // Any exception is swallowed, so a culture change never throws to the caller.
                CultureManager.ApplyResources(GetType(), this, culture);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Request the current UI to be unloaded
        /// </summary>
        protected virtual void RequestToUnload()
        {
            // PanelContainerOwner must be set first, or this throws NullReferenceException.
            this.panelContainerOwner.RequestUnload();
        }
        #endregion

        #region IWidgetControl Members

        /// <summary>
        /// Operational services returned a result
        /// </summary>
        /// <param name="actionControl">Action Control that sent the action</param>
        /// <param name="eventName">Name of the event</param>
        /// <param name="ASyncServiceId">Id of the service that needs to be invoked to get asynchronous results</param>
        /// <param name="aSyncResults">Result of the service that are going to be returned to the GUI</param>
        /// <param name="optionalSyncServiceId">Optional synchronous service to call -- if GUI needs to ask a specific service after an event--</param>
        /// <param name="syncResults">Result of the service (if ASyncServiceId is null or empty</param>
        public virtual void NotifyAsynchronousActionFinished(IActionsControl actionControl, string eventName, string ASyncServiceId,
                                                               object[] aSyncResults, string optionalSyncServiceId, object[] syncResults)
        {
        }

        /// <summary>
        /// Operational services returned a result
        /// </summary>
        /// <param name="actionControl">Action Control that sent the action</param>
        /// <param name="eventName">Name of the event</param>
        /// <param name="SyncServiceId">Id of the service that needs to be invoked to refresh the UI -- set to null or string.empty if no refresh is needed---</param>
        /// <param name="syncResults">Result of the service</param>
        public virtual void NotifySynchronousActionFinished(IActionsControl actionControl, string eventName, string SyncServiceId, object[] syncResults)
        {
        }

        #endregion

        #region C# Windows Forms Overrides

        /// <summary>
        /// Wind procedure of the container
        /// </summary>
        /// <param name="m">Windows message to processed</param>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
        }

        #region Paint and Layout

        /// <summary>
        /// Paint the container
        /// </summary>
        /// <param name="e">Paint event arguments</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // These are set before base.OnPaint so that Paint handlers draw with anti-aliasing.
            e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            base.OnPaint(e);
        }


        /// <summary>
        /// Called when the size of the container has changed
        /// </summary>
        /// <param name="e">Events Argument</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        public delegate void OnLayoutDelegate(LayoutEventArgs e);

        /// <summary>
        /// Called when the container is layout
        /// </summary>
        /// <param name="e">Event argument</param>
        
        protected override void OnLayout(LayoutEventArgs e)
        {
            // The delegate is bound to base.OnLayout, so the marshalled call does not re-enter
            // this override. Invoke blocks until the UI thread has run it.
            OnLayoutDelegate method = new OnLayoutDelegate(base.OnLayout);
            if (InvokeRequired)
            {
                Invoke(method, new object[] { e });
            }
            else
                base.OnLayout(e);
        }

        #endregion Paint and Layout

        /// <summary>
        /// Docking mode of the container inside its parent
        /// </summary>
        public override DockStyle Dock
        {
            set
            {
                // This delegate calls the Dock property setter through reflection. On the UI
                // thread it re-enters this setter, where InvokeRequired is false, so base.Dock is
                // set. The arguments are the target, the value and no index.
                SetPropertyDelegate method = new SetPropertyDelegate(GetType().GetProperty("Dock").SetValue);
                if (InvokeRequired)
                    Invoke(method, new object[] { this, value, null });
                else
                    base.Dock = value;
            }
            get
            {
                return base.Dock;
            }
        }

        /// <summary>
        /// Get the PanelContainer's owner
        /// </summary>
        [Browsable(false)]
        public IPanelContainerOwner PanelContainerOwner
        {
            get { return panelContainerOwner; }
            set { panelContainerOwner = value; }
        }

        /// <summary>
        /// Invoke the method safety
        /// </summary>
        delegate void SetPropertyDelegate(object obj, object value, object[] index);

        /// <summary>
        /// Invoke the method safety
        /// </summary>
        ///  
        delegate void InitLayoutDelegate();
        
        protected override void InitLayout()
        {
            InitLayoutDelegate method = new InitLayoutDelegate(base.InitLayout);
            if (InvokeRequired)
            {
                Invoke(method);
            }
            else

                base.InitLayout();
        }

        public delegate void SuspendControlDelegate(Control e);

        /// <summary>
        /// Invoke the method safety
        /// </summary>
        ///  
        delegate void DestroyHandleDelegate();

        protected override void DestroyHandle()
        {
            // Off the UI thread the delegate re-enters this override, not the base method.
            // BeginInvoke only posts it, and the caller then sleeps one second. So when this
            // returns, the handle may still exist.
            DestroyHandleDelegate method = new DestroyHandleDelegate(DestroyHandle);
            if (InvokeRequired)
            {
                BeginInvoke(method);
                System.Threading.Thread.Sleep(1000);
                return;
            }
            base.DestroyHandle();
        }

        /// <summary>
        /// Invoke the method safety
        /// </summary>
        delegate bool ValidateChildrenMethodDelegate();

        public override bool ValidateChildren()
        {
            ValidateChildrenMethodDelegate method = new ValidateChildrenMethodDelegate(base.ValidateChildren);
            bool ret;
            if (InvokeRequired)
            {
                // Invoke blocks and returns the result as an object, hence the cast.
                ret = (bool)Invoke(method);
            }
            else
            {
                ret = base.ValidateChildren();
            }
            return ret;
        }

        /// <summary>
        /// Invoke the method safety
        /// </summary>
        delegate void SetVisibleCoreDelegate(bool value);

        protected override void SetVisibleCore(bool value)
        {
            SetVisibleCoreDelegate setVisibleCoreMethod = new SetVisibleCoreDelegate(base.SetVisibleCore);
            // When the parent is a ReferencedPanelContainer, visibility is applied to that parent
            // instead. This panel's own visible state is left unchanged, and this path does not
            // marshal to the UI thread.
            if (!(Parent is ReferencedPanelContainer))
            {
                if (InvokeRequired)
                {
                    Invoke(setVisibleCoreMethod, new object[] { value });
                    return;
                }

                base.SetVisibleCore(value);
            }
            else
            {
                ReferencedPanelContainer referencedPanelContainer = (ReferencedPanelContainer)Parent;
                referencedPanelContainer.Visible = value;
            }
        }
        #endregion

        #region Widget Identifier
        /// <summary>
        /// Id of the referenced panel
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("the unique identifier from the refenced panel to display")]
        [Browsable(true)]
        public PropertyModel PSWidgetIdentifer
        {
            get { return propertiesList[_PSWIDGETIDENTIFIER_PROPERTY_NAME]; }
            set { propertiesList[_PSWIDGETIDENTIFIER_PROPERTY_NAME] = value; }
        }

        const string _PSBACKCOLOR = "PSBackColor";
        /// <summary>
        /// UI Generic Property for the background color
        /// </summary>
        [Browsable(true), Description("the unique identifier from the refenced panel to display")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSBackColor
        {
            get { return propertiesList[_PSBACKCOLOR]; }
            set { propertiesList[_PSBACKCOLOR] = value; }
        }

        const string _PSVISIBLE = "PSVisible";
        /// <summary>
        /// UI Generic Property for the visibility
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("the unique identifier from the refenced panel to display")]
        [Browsable(true)]
        public PropertyModel PSVisible
        {
            get { return propertiesList[_PSVISIBLE]; }
            set { propertiesList[_PSVISIBLE] = value; }
        }
        #endregion Widget Identifier

        #region Control Added Event
        /// <summary>
        /// On control Added to the winform
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event data</param>
        private void OnControlAdded(object sender, ControlEventArgs e)
        {
        }
        #endregion Control Added Event

        #region IWidgetContainer Members
        /// <summary>
        /// Enable the filter of the container's properties
        /// </summary>
        public void SetFilterProperties()
        {
            // This is a one-way switch; nothing shown here turns filtering off again.
            _isNeededToFilterProperties = true;
        }

        /// <summary>
        /// List the properties of the container
        /// </summary>
        public void ListThePropertiesAttributes()
        {
            // Add throws ArgumentException on a duplicate key, so a second call fails. These keys
            // must match the constants used by the property getters and by SetPropertyValue.
            propertiesList.Add(_PSWIDGETIDENTIFIER_PROPERTY_NAME, new PropertyModel(0));
            propertiesList.Add(_PSBACKCOLOR, new PropertyModel(1));
            propertiesList.Add(_PSVISIBLE, new PropertyModel(2));
            return;
        }

        /// <summary>
        /// Get the list of attibutes of the container
        /// </summary>
        /// <returns> List of properties</returns>
        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return propertiesList;
        }

        /// <summary>
        /// Set the gui handler object (Java)
        /// </summary>
        /// <param name="guiHandler">Gui handler object</param>
        public void SetPropertiesSubscriber(IUIHandler guiHandler)
        {
            uiHandler = guiHandler;
        }

        /// <summary>
        /// Apply the ui's properties at creation
        /// </summary>
        /// <param name="e">Event data</param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The base handler runs first so the handle exists before the stored values are
            // applied. The stored values are not cleared, so they are re-applied if the handle is
            // recreated.
            base.OnHandleCreated(e);
            if (_Visible.HasValue)
                Visible = _Visible.Value;
            if (_BackColor.HasValue)
                BackColor = _BackColor.Value;
        }

        /// <summary>
        /// Set a property's value to the container
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Property value</param>
        public virtual void SetPropertyValue(string propertyName, object propertyValue)
        {
            // BeginInvoke only posts the call, so the value is applied after this returns. The
            // call re-enters this method on the UI thread.
            if (this.InvokeRequired)
            {
                System.Windows.Forms.MethodInvoker method = () => SetPropertyValue(propertyName, propertyValue);
                BeginInvoke(method);
                return;
            }
            // Before the handle exists, PSVisible and PSBackColor are only stored in _Visible and
            // _BackColor. OnHandleCreated applies them later, and the last value stored wins.
            // Other names are ignored in both branches.
            if (!this.IsHandleCreated)
            {
                switch (propertyName)
                {
                    case _PSVISIBLE:
                        // With the NOT operation the value is inverted, so true hides the panel.
                        // propertyValue must be a bool or the cast throws. After Unload the
                        // dictionary lookup throws KeyNotFoundException.
                        PropertyModel.OperationValue operationValue = propertiesList[propertyName].Operation;
                        if (operationValue == PropertyModel.OperationValue.NOT)
                            _Visible = !((bool)propertyValue);
                        else
                            _Visible = (bool)propertyValue;
                        return;
                    case _PSBACKCOLOR:
                        _BackColor = ConvertStringToColor(propertyValue.ToString());
                        return;
                    default:
                        return;
                }
            }

            switch (propertyName)
            {
                case _PSVISIBLE:
                    PropertyModel.OperationValue operationvalue = propertiesList[propertyName].Operation;
                    if (operationvalue == PropertyModel.OperationValue.NOT)
                        Visible = !((bool)propertyValue);
                    else
                        Visible = (bool)propertyValue;
                    return;
                case _PSBACKCOLOR:
                    BackColor = ConvertStringToColor(propertyValue.ToString());
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Get a property's value
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>Value of the property</returns>
        public virtual object GetPropertyValue(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Request to know if the property is supported
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>true if the property is supported, false if not</returns>
        public virtual bool IsPropertySupported(string propertyName)
        {
            return false;
        }

        /// <summary>
        /// Update the value of a property in the container's list
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Property value</param>
        /// <returns>True if the update succeeded, false if the property is not supported</returns>
        public virtual bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            return false;
        }

        /// <summary>
        /// Methods for find a PresenterPropertyValue
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual string GetPresenterPropertyValue(string propertyName)
        {
            // Returns null for an unregistered name.
            string value = null;
            if (presenterPropertiesList.ContainsKey(propertyName))
                value = presenterPropertiesList[propertyName];
            return value;
        }

        /// <summary>
        /// Apply an UI Property
        /// </summary>
        /// <param name="propertyName">Property name</param>
        /// <param name="propertyValue">Property value</param>
        public virtual void ApplyProperty(string propertyName, object propertyValue)
        {
            SetPropertyValue(propertyName, propertyValue);
        }

        /// <summary>
        /// Get the properties value list
        /// </summary>
        /// <returns></returns>
        public virtual Dictionary<string, object> GetPropertiesValues()
        {
            return null;
        }

        /// <summary>
        /// Get the type of the Id Owner of the Container's properties
        /// </summary>
        public Type PropertyObjectType
        {
            // Always null; the setter discards the value.
            get { return null; }
            set { }
        }

        #endregion

        #region IUICulture Members
        public delegate void ChangeUICultureDelegate(CultureInfo newCulture);

        /// <summary>
        /// Change the culture of the UI
        /// </summary>
        /// <param name="newCulture">New culture to use</param>
        public virtual void ChangeUICulture(CultureInfo newCulture)
        {
            // Off the UI thread the switch is only posted, so it completes after this returns.
            ChangeUICultureDelegate method = new ChangeUICultureDelegate(ChangeUICultureByReflection);
            if (InvokeRequired)
                BeginInvoke(method, new object[] { newCulture });
            else
                ChangeUICultureByReflection(newCulture);
        }

        /// <summary>
        /// Reset a panel container
        /// </summary>
        public virtual void SuspendUI()
        {
            SuspendControlDelegate method = new SuspendControlDelegate(SuspendControl);
            if (InvokeRequired)
                BeginInvoke(method, new object[] { this });
            else
                SuspendControl(this);
        }

        /// <summary>
        /// This recurses over the whole tree without the per-child thread check that ResumeControl
        /// does.
        /// </summary>
        void SuspendControl(Control control)
        {
            control.SuspendLayout();
            foreach (Control child in control.Controls)
            {
                SuspendControl(child);
            }
        }

        public virtual void ResumeUI()
        {
            ResumeControlDelegate method = new ResumeControlDelegate(ResumeControl);
            if (InvokeRequired)
                BeginInvoke(method, new object[] { this });
            else
                ResumeControl(this);
        }
        public delegate void ResumeControlDelegate(Control e);

        /// <summary>
        /// A control owned by another thread has the resume posted to that thread instead of being
        /// resumed here.
        /// </summary>
        void ResumeControl(Control control)
        {
            if (control.InvokeRequired)
            {
                ResumeControlDelegate method = new ResumeControlDelegate(ResumeControl);
                control.BeginInvoke(method, new object[] { control });
            }
            else
            {
                control.ResumeLayout();
                foreach (Control child in control.Controls)
                {
                    ResumeControl(child);
                }
                // This lays out this panel, not the control passed in. It therefore runs once for
                // every control visited in the tree.
                PerformLayout();
            }
        }

        #endregion

        #region ILinkerOwner Members

        /// <summary>
        /// For all components --> to be overriden
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="newValue"></param>
        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {

        }

        #endregion

        #region Private Methods

        private void OnLocationChanged(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Parses "r,g,b" into an opaque colour. For example, "255,128,0" gives red 255, green 128
        /// and blue 0. Any other number of parts gives black. A non-integer part throws
        /// FormatException, and a value outside 0..255 throws ArgumentException.
        /// </summary>
        private Color ConvertStringToColor(string stringRGBColor)
        {
            int red = 0;
            int green = 0;
            int blue = 0;
            string[] values = stringRGBColor.Split(',');
            if (values.Length == 3)
            {
                red = int.Parse(values[0]);
                green = int.Parse(values[1]);
                blue = int.Parse(values[2]);
            }
            return Color.FromArgb(red, green, blue);
        }

        #region needed functions to update properties link (client side only)
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
        }

        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
        }
        #endregion needed functions to update properties link (client side only)
        #endregion

        #region IUIHMIPresenter
        public virtual void SetPresenterProperty(string propertyName, string propertyValue)
        {
            if (!presenterPropertiesList.ContainsKey(propertyName))
                presenterPropertiesList.Add(propertyName, propertyValue);
            else
                presenterPropertiesList[propertyName] = propertyValue;
        }

        /// <summary>
        /// Methods called by the presenter when a presenter-property has changed 
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public virtual void OnPresenterPropertyChanged(string propertyName, string propertyValue)
        {
            // Only names already registered through SetPresenterProperty are updated; unknown
            // names are ignored.
            if (presenterPropertiesList.ContainsKey(propertyName))
                presenterPropertiesList[propertyName] = propertyValue;
        }

        private HMIPresenter hmiPresenter;

        /// <summary>
        /// Method that create the HMIPresenter
        /// For HMI Presenter coded, override this method to return your IHMIPresenter object
        /// </summary>
        /// <param name="id">Presenter Id</param>
        /// <returns>HMI Presenter</returns>
        public virtual HMIPresenter CreateHMIPresenter(string id)
        {
            // The presenter is kept for ShowHelp. An override that skips this base call leaves
            // ShowHelp doing nothing.
            hmiPresenter = new HMIPresenterGeneric(id, this);
            return this.hmiPresenter;
        }

        #endregion IUIHMIPresenter

        public virtual void ShowHelp(string helpContext)
        {
            if (hmiPresenter != null)
                hmiPresenter.ShowHelp(helpContext);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>  
        /// Required method for Designer support - do not modify   
        /// the contents of this method with the code editor.  
        /// </summary>  
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PanelContainer));
            SuspendLayout();
            //PanelContainer
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Name = "PanelContainer";
            ControlAdded += OnControlAdded;
            ResumeLayout(false);
        }
        #endregion

        #region IPanelContainer Members

        /// <summary>
        /// This goes through Visible and therefore SetVisibleCore, so the ReferencedPanelContainer
        /// redirect and the thread marshalling apply.
        /// </summary>
        bool IPanelContainer.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        #endregion
    }

}

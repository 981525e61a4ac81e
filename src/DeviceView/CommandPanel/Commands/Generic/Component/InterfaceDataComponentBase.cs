/*
 * Groups five data components behind one object: label text, label fore color, label back color,
 * enabled and visible. The constructor stores each component by id in a ComponentManager,
 * subscribes to its ValueChanged event and wires its XML reader provider into a tree under one
 * root reader, so a single LoadConfiguration call reaches every component. Each handler unwraps
 * the typed value from the event arguments and raises it again as a label, color or state event.
 * Tool, Enabled, Activated, Initialize and Release are forwarded to the manager, which applies
 * them to the components it holds.
 */
using System;
using System.Drawing;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Panels.Generic;
using Tools.Xml;
using static Tools.Xml.CustomNodeReader;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{
    /// <summary>
    /// A command value component components controller.
    /// </summary>
    public class InterfaceDataComponentBase :
        IComponent,
        ICommandToolCustomer
    {
        /// <summary>
        /// The five managed components are created once in the constructor and are readonly. The
        /// event subscriptions and reader registrations made there therefore always refer to these
        /// same instances.
        /// </summary>
        private readonly LabelDataComponentDefault labelDataComponent;
        private readonly ColorStringDataComponentDefault labelForeColorDataComponent;
        private readonly ColorStringDataComponentDefault labelBackColorDataComponent;
        private readonly BoolDataComponentDefault enabledDataComponent;
        private readonly BoolDataComponentDefault visibleDataComponent;
        /// <summary>
        /// Holds the last value given to Tool so the getter can return it; the setter also passes
        /// the same reference to the manager.
        /// </summary>
        private ICommandTool tool;
        /// <summary>
        /// Set only by Initialize and cleared only by Release; exposed through Initialized.
        /// </summary>
        private bool isInitialized;
        /// <summary>
        /// Enabled and activated hold the last value assigned through their properties. Both start
        /// false and are never read back from the components.
        /// </summary>
        private bool enabled;
        private bool activated;
        /// <summary>
        /// Created with the object so the constructor can fill it at once.
        /// </summary>
        private readonly ComponentManager componentManager = new ComponentManager();

        /// <summary>
        /// Reader for the root configuration element. Its children are the LabelData reader
        /// provider and the enabled and visible component reader providers.
        /// </summary>
        private readonly CustomNodeReader rootXmlReader = new CustomNodeReader("InterfaceComponentBaseConfiguration");
        /// <summary>
        /// Each provider pairs a reader with its element name so the reader can be registered as a
        /// child of an outer reader.
        /// </summary>
        private readonly StaticReaderProviderFromName rootXmlReaderProvider;
        /// <summary>
        /// Reader for the LabelData element, which groups the label text, fore color and back color
        /// children.
        /// </summary>
        private readonly CustomNodeReader labelDataXmlReader = new CustomNodeReader("LabelData");
        private readonly StaticReaderProviderFromName labelDataXmlReaderProvider;


        #region FunctionsNames

        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";

        #endregion

        #region ParametersNames
        private const string _ParameterNameConfigurationReader = "configurationReader";
        #endregion

        #region ErrorMessages

        private const string _ErrorMsgParameterCanNotBeNull =
            "{0}-{1} : parameter \"{2}\" can not be null.";

        #endregion

        #region ComponentsIds

        /// <summary>
        /// Keys under which the five components are stored in the component manager.
        /// </summary>
        private const string _LabelComponentId = "Label";
        private const string _LabelForeColorComponentId = "LabelForeColor";
        private const string _LabelBackColorComponentId = "LabelBackColor";
        private const string _EnabledComponentId = "Enabled";
        private const string _VisibleComponentId = "Visible";

        #endregion

        #region XmlNodeName

        /// <summary>
        /// Element names of the expected configuration: InterfaceComponentBaseConfiguration
        /// contains LabelData (with Label, ForeColor and BackColor children), EnabledData and
        /// VisibleData.
        /// </summary>
        private const string _RootXmlNodeName = "InterfaceComponentBaseConfiguration";
        private const string _LabelDataXmlNodeName = "LabelData";
        private const string _LabelDataLabelXmlNodeName = "Label";
        private const string _LabelDataForeColorXmlNodeName = "ForeColor";
        private const string _LabelDataBackColorXmlNodeName = "BackColor";
        private const string _EnabledDataXmlNodeName = "EnabledData";
        private const string _VisibleDataXmlNodeName = "VisibleData";

        #endregion

        #region Definitions

        /// <summary>
        /// Signatures of the typed events raised after a managed component's value changes.
        /// </summary>
        public delegate void LabelChangedDelegate(object sender, string label);
        public delegate void ColorChangedDelegate(object sender, Color color);
        public delegate void StateChangedDelegate(object sender, bool state);

        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernel">The Kernel.</param>
        public InterfaceDataComponentBase(IKernel kernel)
        {
            // Set components.
            labelDataComponent = new LabelDataComponentDefault(kernel);
            // Fore color and back color use two separate instances of the same component type, so
            // each keeps its own value and its own reader.
            labelForeColorDataComponent = new ColorStringDataComponentDefault(kernel);
            labelBackColorDataComponent = new ColorStringDataComponentDefault(kernel);
            enabledDataComponent = new BoolDataComponentDefault(kernel);
            visibleDataComponent = new BoolDataComponentDefault(kernel);

            // Add components to components manager.
            ComponentManager.Add(_LabelComponentId, LabelComponent);
            ComponentManager.Add(_LabelForeColorComponentId, LabelForeColorComponent);
            ComponentManager.Add(_LabelBackColorComponentId, LabelBackColorComponent);
            ComponentManager.Add(_EnabledComponentId, EnabledComponent);
            ComponentManager.Add(_VisibleComponentId, VisibleComponent);

            // Register components events handler.
            LabelComponent.ValueChanged += LabelChangedHandler;
            // Each component is routed to its own handler, so a change reaches only the typed
            // event that matches that component.
            LabelForeColorComponent.ValueChanged += LabelForeColorChangedHandler;
            LabelBackColorComponent.ValueChanged += LabelBackColorChangedHandler;
            EnabledComponent.ValueChanged += EnabledChangedHandler;
            VisibleComponent.ValueChanged += VisibleChangedHandler;

            // The providers wrap the reader fields together with their element names, so they are
            // built here rather than at field initialization.
            rootXmlReaderProvider = new StaticReaderProviderFromName(RootXmlReader, _RootXmlNodeName);
            labelDataXmlReaderProvider = new StaticReaderProviderFromName(LabelDataXmlReader, _LabelDataXmlNodeName);

            // Set managed root reader provider specific informations.
            LabelComponent.RootXmlReaderProvider.NodeName = _LabelDataLabelXmlNodeName;
            // Each component's reader is given the element name it must match in this
            // configuration; for example, an EnabledData element is read by the enabled component.
            LabelForeColorComponent.RootXmlReaderProvider.NodeName = _LabelDataForeColorXmlNodeName;
            LabelBackColorComponent.RootXmlReaderProvider.NodeName = _LabelDataBackColorXmlNodeName;
            EnabledComponent.RootXmlReaderProvider.NodeName = _EnabledDataXmlNodeName;
            VisibleComponent.RootXmlReaderProvider.NodeName = _VisibleDataXmlNodeName;

            // Register children reader.
            LabelDataXmlReader.RegisterChildReader(LabelComponent.RootXmlReaderProvider);
            // Label text and both colors are registered as children of LabelData, not of the root.
            LabelDataXmlReader.RegisterChildReader(LabelForeColorComponent.RootXmlReaderProvider);
            LabelDataXmlReader.RegisterChildReader(LabelBackColorComponent.RootXmlReaderProvider);

            // The root receives LabelData through its provider, plus the enabled and visible
            // readers directly. This completes the tree that LoadConfiguration walks.
            RootXmlReader.RegisterChildReader(LabelDataXmlReaderProvider);
            RootXmlReader.RegisterChildReader(EnabledComponent.RootXmlReaderProvider);
            RootXmlReader.RegisterChildReader(VisibleComponent.RootXmlReaderProvider);
        }

        /// <summary>
        /// Finalizer: detaches the five handlers and empties the manager. It runs when the garbage
        /// collector finalizes the object, not when Release is called.
        /// </summary>
        ~InterfaceDataComponentBase()
        {
            LabelComponent.ValueChanged -= LabelChangedHandler;
            LabelForeColorComponent.ValueChanged -= LabelForeColorChangedHandler;
            LabelBackColorComponent.ValueChanged -= LabelBackColorChangedHandler;
            EnabledComponent.ValueChanged -= EnabledChangedHandler;
            VisibleComponent.ValueChanged -= VisibleChangedHandler;

            // Clear Child Managed Components .
            ComponentManager.Clear();
        }

        /// <summary>
        /// Gets the command value component components manager.
        /// Each component is associated with an id.
        /// </summary>
        protected ComponentManager ComponentManager
        {
            get { return componentManager; }
        }

        /// <summary>
        /// Gets or sets the tool which uses the controller.
        /// </summary>
        public ICommandTool Tool
        {
            get { return tool; }
            set
            {
               tool = value;
               // The manager receives the same reference on every assignment, null included.
               ComponentManager.Tool = tool;
            }
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        public void Initialize()
        {
            // Initialized becomes true only after the manager returns from initializing the
            // components. If that call throws, the flag keeps its previous value.
            ComponentManager.InitializeComponents();
            isInitialized = true;
        }

        /// <summary>
        /// Releases the component.
        /// </summary>
        public void Release()
        {
            // The flag is cleared before releasing, so Initialized already reads false while the
            // components are being released, or if releasing throws.
            isInitialized = false;
            ComponentManager.ReleaseComponents();
        }

        /// <summary>
        /// Gets the component status.
        /// </summary>
        public bool Initialized
        {
            get { return isInitialized; }
        }

        /// <summary>
        /// Gets or sets the enabled status of managed components.
        /// </summary>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                // Forwarded on every assignment, even when the value is unchanged, because nothing
                // compares it with the previous value.
                ComponentManager.EnabledComponents(enabled);
            }
        }

        /// <summary>
        /// Gets or sets the activated status of managed components.
        /// </summary>
        public bool Activated
        {
            get { return activated; }
            set
            {
                activated = value;
                // Works like Enabled: the stored flag is overwritten and the manager is told to
                // activate or deactivate the components.
                ComponentManager.ActivateComponents(activated);
            }
        }

        /// <summary>
        /// Occurs when value associated to component has changed.
        /// </summary>
        public event ComponentValueChangedDelegate ValueChanged;
        
        /// <summary>
        /// Loads the control configuration from a configuration reader.
        /// </summary>
        /// <param name="configurationReader">The configuration reader.</param>
        public void LoadConfiguration(System.Xml.XmlReader configurationReader)
        {
            // The reader is not checked for null here. Parsing runs through the reader tree built
            // in the constructor, with child readers registered under the element names LabelData,
            // EnabledData and VisibleData.
            RootXmlReader.Read(configurationReader);
        }

        /// <summary>
        /// Gets the value as a object.
        /// </summary>
        /// <returns></returns>
        public virtual object GetValueAsObject()
        {
            // Base default that returns null; derived classes can override it because it is
            // virtual.
            return null;
        }

        /// <summary>
        /// Sets the value from a object
        /// </summary>
        /// <returns></returns>
        public virtual bool SetValueFromObject(object sender, object newValue)
        {
            // Base default that refuses every value by returning false without changing anything.
            return false;
        }

        /// <summary>
        /// Occurs when label associated with interface has changed.
        /// </summary>
        public event LabelChangedDelegate LabelChanged;

        /// <summary>
        /// Occurs when fore color associated with interface has changed.
        /// </summary>
        public event ColorChangedDelegate LabelForeColorChanged;

        /// <summary>
        /// Occurs when back color associated with interface has changed.
        /// </summary>
        public event ColorChangedDelegate LabelBackColorChanged;

        /// <summary>
        /// Occurs when interface enabled status has changed.
        /// </summary>
        public event StateChangedDelegate EnabledChanged;

        /// <summary>
        /// Occurs when interface visible status has changed.
        /// </summary>
        public event StateChangedDelegate VisibleChanged;

        #region EventHandlers

        /// <summary>
        /// Handler for label value changed event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArguments">Event arguments object.</param>
        private void LabelChangedHandler(object sender, EventArgs eventArguments)
        {
            // Skips the cast when nobody has subscribed. Nothing is raised either when the
            // arguments are not the string value-change type.
            if(LabelChanged != null)
            {
                DataComponentBase<string>.ValueChangedEventArguments labelEventArguments
                    = eventArguments as DataComponentBase<string>.ValueChangedEventArguments;

                if (labelEventArguments != null)
                {
                    // The sender passed on is the component that raised the change, not this
                    // object.
                    LabelChanged(sender, labelEventArguments.DataValue);
                }
            }
        }

        /// <summary>
        /// Handler for label fore color value changed event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArguments">Event arguments object.</param>
        private void LabelForeColorChangedHandler(object sender, EventArgs eventArguments)
        {
            // Only the Color form of the value-change arguments is forwarded. Arguments of any
            // other type are dropped silently, so LabelForeColorChanged is not raised.
            if (LabelForeColorChanged != null)
            {
                DataComponentBase<Color>.ValueChangedEventArguments colorEventArguments
                    = eventArguments as DataComponentBase<Color>.ValueChangedEventArguments;

                if (colorEventArguments != null)
                {
                    LabelForeColorChanged(sender, colorEventArguments.DataValue);
                }
            }
        }

        /// <summary>
        /// Handler for label back color value changed event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArguments">Event arguments object.</param>
        private void LabelBackColorChangedHandler(object sender, EventArgs eventArguments)
        {
            // Follows the same path as the fore color handler and ends in LabelBackColorChanged.
            if (LabelBackColorChanged != null)
            {
                DataComponentBase<Color>.ValueChangedEventArguments colorEventArguments
                    = eventArguments as DataComponentBase<Color>.ValueChangedEventArguments;

                if (colorEventArguments != null)
                {
                    LabelBackColorChanged(sender, colorEventArguments.DataValue);
                }
            }
        }

        /// <summary>
        /// Handler for enabled value changed event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArguments">Event arguments object.</param>
        private void EnabledChangedHandler(object sender, EventArgs eventArguments)
        {
            // Only bool value-change arguments are forwarded to EnabledChanged; any other argument
            // type raises nothing.
            if (EnabledChanged != null)
            {
                DataComponentBase<bool>.ValueChangedEventArguments enabledEventArguments
                    = eventArguments as DataComponentBase<bool>.ValueChangedEventArguments;

                if (enabledEventArguments != null)
                {
                    EnabledChanged(sender, enabledEventArguments.DataValue);
                }
            }
        }

        /// <summary>
        /// Handler for visible value changed event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="eventArguments">Event arguments object.</param>
        private void VisibleChangedHandler(object sender, EventArgs eventArguments)
        {
            // Mirrors the enabled handler for the visible component.
            if (VisibleChanged != null)
            {
                DataComponentBase<bool>.ValueChangedEventArguments visibleEventArguments
                    = eventArguments as DataComponentBase<bool>.ValueChangedEventArguments;

                if (visibleEventArguments != null)
                {
                    VisibleChanged(sender, visibleEventArguments.DataValue);
                }
            }
        }

        #endregion

        /// <summary>
        /// Lets owners reach each component directly, for example to read its
        /// RootXmlReaderProvider.
        /// </summary>
        public LabelDataComponentDefault LabelComponent
        {
            get
            {
                return labelDataComponent;
            }
        }

        public ColorStringDataComponentDefault LabelForeColorComponent
        {
            get
            {
                return labelForeColorDataComponent;
            }
        }

        public ColorStringDataComponentDefault LabelBackColorComponent
        {
            get
            {
                return labelBackColorDataComponent;

            }
        }

        public BoolDataComponentDefault EnabledComponent
        {
            get
            {
                return enabledDataComponent;
            }
        }

        public BoolDataComponentDefault VisibleComponent
        {
            get
            {
                return visibleDataComponent;

            }
        }

        /// <summary>
        /// Exposing the root reader and its provider lets an outer configuration reader register
        /// this whole tree as one child through RootXmlReaderProvider.
        /// </summary>
        public CustomNodeReader RootXmlReader
        {
            get
            {
                return rootXmlReader;
            }
        }

        public StaticReaderProviderFromName RootXmlReaderProvider
        {
            get
            {
                return rootXmlReaderProvider;
            }
        }

        public CustomNodeReader LabelDataXmlReader
        {
            get
            {
                return labelDataXmlReader;
            }
        }

        public StaticReaderProviderFromName LabelDataXmlReaderProvider
        {
            get
            {
                return labelDataXmlReaderProvider;
            }
        }
    }
}

/*
 * Holds the title text, the title colours, an enabled flag and a visible flag for a command's
 * interface element, and keeps each flag and the title in step with an IAttribute chosen through
 * an XML configuration. Configuration flows from LoadConfiguration into a chain of
 * CustomNodeReader objects built in the constructor. The TitleData, EnabledData and VisibleData
 * readers raise RootRead, which calls the matching Load method, and that method passes an
 * attribute path to RegisterUpdatableAttribute with a callback that assigns the attribute
 * property. Each Set method stores only a changed value, runs a virtual interface hook, writes the
 * value back to the bound attribute unless that attribute sent it, and then raises the public
 * event.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Xml;

using ArchitectureLayer.Architecture;

using ParametersManager.Valorizations.Attributes;


using DeviceView.CommandPanel.Commands.Generic;

using Tools.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    /// <summary>
    /// Derived classes show values on screen by overriding the empty Update...Interface methods.
    /// Those hooks run before the attribute write-back and before outside subscribers are notified.
    /// </summary>
    public class CommandInterfaceComponentBase : InterfaceComponentBase
    {
        #region Constructor, destructor
        #endregion

        #region Public members

        /// <summary>
        /// Wires the reader chain: each data reader's RootRead runs its Load method, and providers
        /// pair each reader with its node name. Field initialisers have already created the
        /// readers, so the subscriptions here never see null.
        /// </summary>
        public CommandInterfaceComponentBase(IKernel kernel) : base(kernel)
        {
            this.interfaceDataTitleDataXmlReader.RootRead += LoadTitleDataConfiguration;
            this.interfaceDataEnabledDataXmlReader.RootRead += LoadEnabledDataConfiguration;
            this.interfaceDataVisibleDataXmlReader.RootRead += LoadVisibleDataConfiguration;

            this.rootXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(RootXmlReader, _RootXmlNodeName);
            this.interfaceDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(InterfaceDataXmlReader, _InterfaceDataXmlNodeName);
            this.interfaceDataTitleDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(InterfaceDataTitleDataXmlReader, _InterfaceDataTitleDataXmlNodeName);
            this.interfaceDataEnabledDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(InterfaceDataEnabledDataXmlReader, _InterfaceDataEnabledDataXmlNodeName);
            this.interfaceDataVisibleDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(InterfaceDataVisibleDataXmlReader, _InterfaceDataVisibleDataXmlNodeName);

            // The providers must exist before this assignment, because the ConfigurationXmlReader
            // setter calls SetReader on rootXmlReaderProvider and would hit a null reference
            // otherwise. The component's own root reader is the starting configuration reader.
            ConfigurationXmlReader = RootXmlReader;

            // The title, enabled and visible providers become children of the InterfaceData
            // reader, which in turn becomes a child of the root reader. This gives the nesting
            // CommandCommonData, then InterfaceData, then the three data nodes.
            this.InterfaceDataXmlReader.RegisterChildReader(this.interfaceDataTitleDataXmlReaderProvider);
            this.InterfaceDataXmlReader.RegisterChildReader(this.interfaceDataEnabledDataXmlReaderProvider);
            this.InterfaceDataXmlReader.RegisterChildReader(this.interfaceDataVisibleDataXmlReaderProvider);
            RootXmlReader.RegisterChildReader(InterfaceDataXmlReaderProvider);
        }

        /// <summary>
        /// Release clears the three bound attributes, which detaches this object's handlers from
        /// their ValueChanged events. The RootRead subscriptions on the component's own readers are
        /// removed afterwards.
        /// </summary>
        ~CommandInterfaceComponentBase()
        {
            Release();

            this.interfaceDataTitleDataXmlReader.RootRead -= LoadTitleDataConfiguration;
            this.interfaceDataEnabledDataXmlReader.RootRead -= LoadEnabledDataConfiguration;
            this.interfaceDataVisibleDataXmlReader.RootRead -= LoadVisibleDataConfiguration;
        }

        #endregion

        #region TitleData

        #region TitleValue
        public bool TitleInterfaceUpdateAllowed
        {
            get { return this.titleInterfaceUpdateAllowed; }
            set { this.titleInterfaceUpdateAllowed = value; }
        }
        public bool TitleValueAttributeUpdateAllowed
        {
            get { return this.titleValueAttributeUpdateAllowed; }
            set { this.titleValueAttributeUpdateAllowed = value; }
        }

        public string GetTitleValue()
        {
            return this.titleValue;
        }
        /// <summary>
        /// Uses null-aware equality, so null against null counts as equal, and only a real change
        /// stores the text and notifies. Example: with the title at "Start", passing "Start" does
        /// nothing, while passing "Stop" stores it and calls OnTitleValueChanged with the original
        /// sender.
        /// </summary>
        public void SetTitleValue(object sender, string title)
        {
            if (!(title != null ? title.Equals(GetTitleValue()) : GetTitleValue() == null))
            {
                this.titleValue = title;
                OnTitleValueChanged(sender, GetTitleValue());
            }
        }

        public delegate void TitleValueEventHandler(object sender, string title);

        /// <summary>
        /// Rebinds only when a different instance is given. The old attribute's handler is removed
        /// first, so two attributes never feed this title at once. A new attribute's text is pulled
        /// in at once with the attribute as sender, so UpdateTitleValueAttribute does not write
        /// that same text back. Assigning null unbinds and leaves the current title as it is.
        /// </summary>
        public IAttribute TitleValueAttribute
        {
            get { return this.titleValueAttribute; }
            set
            {
                if (value != this.titleValueAttribute)
                {
                    if (this.titleValueAttribute != null)
                    {
                        this.titleValueAttribute.ValueChanged -= TitleAttributeValueChanged;
                    }

                    this.titleValueAttribute = null;
                    if (value != null)
                    {
                        this.titleValueAttribute = value;
                        this.titleValueAttribute.ValueChanged += TitleAttributeValueChanged;

                        SetTitleValue(this.titleValueAttribute, this.titleValueAttribute.AsString());
                    }
                }
            }
        }
        /// <summary>
        /// The sender check stops a value that came from the bound attribute from being written
        /// back into it, which would otherwise set off another change notification.
        /// </summary>
        protected virtual void UpdateTitleValueAttribute(object sender, string title)
        {
            if (this.titleValueAttributeUpdateAllowed && this.titleValueAttribute != null && sender != this.titleValueAttribute)
            {
                this.titleValueAttribute.ChangeFromString(sender, title);
            }
        }
        protected virtual void UpdateTitleValueInterface(object sender, string title)
        {
        }

        public event TitleValueEventHandler TitleValueChanged;
        /// <summary>
        /// Order matters for overrides: the interface hook runs first, then the bound attribute is
        /// updated, and only then are outside subscribers told. They therefore see an interface and
        /// attribute already in step.
        /// </summary>
        protected virtual void OnTitleValueChanged(object sender, string title)
        {
            UpdateTitleValueInterface(sender, title);
            UpdateTitleValueAttribute(sender, title);

            if(this.TitleValueChanged != null)
            {
                this.TitleValueChanged(sender, title);
            }
        }
        /// <summary>
        /// Ignores notifications whose sender is this component. Any other sender is kept when the
        /// attribute's new text goes through SetTitleValue, so write-back can again skip the
        /// attribute when it is that sender.
        /// </summary>
        private void TitleAttributeValueChanged(object sender, IAttribute attribute)
        {
            if(sender != this)
            {
                SetTitleValue(sender, attribute.AsString());
            }
        }
        #endregion

        #region TitleBackColor

        public Color GetTitleBackColor()
        {
            return this.titleBackColor;
        }
        /// <summary>
        /// Color.Equals also compares how a colour was named. A colour built with Color.FromArgb
        /// that has the same ARGB values as a named colour therefore still counts as a change and
        /// raises the event. Colours have no attribute binding, so a change reaches only the
        /// interface hook and TitleBackColorChanged.
        /// </summary>
        public void SetTitleBackColor(object sender, Color color)
        {
            bool isDifferentColor = !color.Equals(GetTitleBackColor());
            if (isDifferentColor)
            {
                this.titleBackColor = color;
                OnTitleBackColorChanged(sender, GetTitleBackColor());
            }
        }
        /// <summary>
        /// Shared by TitleBackColorChanged and TitleForeColorChanged.
        /// </summary>
        public delegate void ColorEventHandler(object sender, Color color);
        protected virtual void UpdateTitleBackColorInterface(object sender, Color color)
        {
        }
        public event ColorEventHandler TitleBackColorChanged;
        protected virtual void OnTitleBackColorChanged(object sender, Color color)
        {
            UpdateTitleBackColorInterface(sender, color);

            if(this.TitleBackColorChanged != null)
            {
                this.TitleBackColorChanged(sender, color);
            }
        }
        #endregion

        #region TitleFoolColor
        public Color GetTitleForeColor()
        {
            return this.titleForeColor;
        }
        /// <summary>
        /// Same rule as the back colour: the value is stored and notified only when Color.Equals
        /// reports a difference.
        /// </summary>
        public void SetTitleForeColor(object sender, Color color)
        {
            bool isDifferentColor = !color.Equals(GetTitleForeColor());
            if (isDifferentColor)
            {
                this.titleForeColor = color;
                OnTitleForeColorChanged(sender, GetTitleForeColor());
            }
        }
        protected virtual void UpdateTitleForeColorInterface(object sender, Color color)
        {
        }
        public event ColorEventHandler TitleForeColorChanged;
        protected virtual void OnTitleForeColorChanged(object sender, Color color)
        {
            UpdateTitleForeColorInterface(sender, color);

            if (this.TitleForeColorChanged != null)
            {
                this.TitleForeColorChanged(sender, color);
            }
        }
        #endregion

        #endregion

        #region EnabledData

        #region Enabled
        public bool EnabledInterfaceUpdateAllowed
        {
            get { return this.enabledInterfaceUpdateAllowed; }
            set { this.enabledInterfaceUpdateAllowed = value; }
        }
        public bool EnabledAttributeUpdateAllowed
        {
            get { return this.enabledAttributeUpdateAllowed; }
            set { this.enabledAttributeUpdateAllowed = value; }
        }

        public bool GetEnabled()
        {
            return this.enabled;
        }
        /// <summary>
        /// The validator is asked only when the value would change; a false answer rejects the
        /// change with no store and no events. Example: with enabled true, SetEnabled(x, false)
        /// keeps true and stays silent if the validator returns false. With no validator, the value
        /// becomes false and OnEnabledChanged runs.
        /// </summary>
        public void SetEnabled(object sender, bool enabled)
        {
            bool isDifferentValue = GetEnabled() != enabled;
            if (isDifferentValue)
            {
                bool isValidValue = true;
                if (this.EnableChangedValidator != null)
                {
                    isValidValue = this.EnableChangedValidator(sender, enabled);
                }

                if (isValidValue)
                {
                    this.enabled = enabled;
                    OnEnabledChanged(sender, GetEnabled());
                }
            }
        }

        public delegate void EnabledEventHandler(object sender, bool enabled);

        /// <summary>
        /// An attribute is bound only if its current text parses as a Boolean. Boolean.TryParse
        /// accepts "True" or "false" in any letter case but not "1", so an attribute holding "1" is
        /// dropped. The field is cleared before the parse, so a failed parse leaves nothing bound.
        /// A bound attribute pushes its value through SetEnabled, where the validator may still
        /// refuse it.
        /// </summary>
        protected IAttribute EnabledAttribute
        {
            get { return this.enabledAttribute; }
            set
            {
                if (value != this.enabledAttribute)
                {
                    if (this.enabledAttribute != null)
                    {
                        this.enabledAttribute.ValueChanged -= EnabledAttributeValueChanged;
                    }

                    this.enabledAttribute = null;
                    if (value != null)
                    {
                        //Validate the fact that the attribute can be use for the enabled state
                        bool boolValue;
                        bool parseReturn = Boolean.TryParse(value.AsString(), out boolValue);
                        if (parseReturn)
                        {
                            this.enabledAttribute = value;
                            this.enabledAttribute.ValueChanged += EnabledAttributeValueChanged;

                            SetEnabled(this.enabledAttribute, boolValue);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// bool.ToString gives "True" or "False". That is text the parses in the setter and in
        /// EnabledAttributeValueChanged read back without loss.
        /// </summary>
        protected virtual void UpdateEnabledAttribute(object sender, bool enabled)
        {
            if (this.enabledAttributeUpdateAllowed && this.enabledAttribute != null && sender != this.enabledAttribute)
            {
                string boolValue = enabled.ToString();
                this.enabledAttribute.ChangeFromString(sender, boolValue);
            }
        }
        protected virtual void UpdateEnabledInterface(object sender, bool enabled)
        {
        }
        public event EnabledEventHandler EnabledChanged;
        /// <summary>
        /// Gate consulted by SetEnabled before a change is kept. If several handlers are combined
        /// into one delegate, only the last handler's return value decides.
        /// </summary>
        public delegate bool EnableChangedValidatorHandler(object sender, bool enable);
        public EnableChangedValidatorHandler EnableChangedValidator
        {
            get { return this.enableChangedValidator; }
            set { this.enableChangedValidator = value; }
        }
        /// <summary>
        /// Same order as the title: interface hook, then attribute write-back, then EnabledChanged.
        /// </summary>
        protected virtual void OnEnabledChanged(object sender, bool enabled)
        {
            UpdateEnabledInterface(sender, enabled);
            UpdateEnabledAttribute(sender, enabled);

            if (this.EnabledChanged != null)
            {
                this.EnabledChanged(sender, enabled);
            }
        }

        /// <summary>
        /// Attribute text that does not parse as a Boolean is ignored. The enabled state keeps its
        /// last value while the attribute stays bound.
        /// </summary>
        private void EnabledAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                //Validate the fact that the attribute can be use for the enabled state
                bool boolValue;
                bool parseReturn = Boolean.TryParse(attribute.AsString(), out boolValue);
                if (parseReturn)
                {
                    SetEnabled(sender, boolValue);
                }
            }
        }
        #endregion

        #endregion

        #region VisibleData

        #region Visible
        public bool VisibleInterfaceUpdateAllowed
        {
            get { return this.visibleInterfaceUpdateAllowed; }
            set { this.visibleInterfaceUpdateAllowed = value; }
        }
        public bool VisibleAttributeUpdateAllowed
        {
            get { return this.visibleAttributeUpdateAllowed; }
            set { this.visibleAttributeUpdateAllowed = value; }
        }

        public bool GetVisible()
        {
            return this.visible;
        }
        /// <summary>
        /// Same gate as SetEnabled, but it uses VisibleChangedValidator. Because visible starts
        /// true, a first SetVisible(x, true) does nothing and does not ask the validator.
        /// </summary>
        public void SetVisible(object sender, bool visible)
        {
            bool isDifferentValue = GetVisible() != visible;
            if (isDifferentValue)
            {
                bool isValidValue = true;
                if (this.VisibleChangedValidator != null)
                {
                    isValidValue = this.VisibleChangedValidator(sender, visible);
                }

                if (isValidValue)
                {
                    this.visible = visible;
                    OnVisibleChanged(sender, GetVisible());
                }
            }
        }

        public delegate void VisibleEventHandler(object sender, bool visible);

        /// <summary>
        /// Binding follows the same parse-then-subscribe rule as EnabledAttribute. Only an
        /// attribute whose text reads as a Boolean becomes the visibility source, and its value
        /// then passes through the validator in SetVisible.
        /// </summary>
        protected IAttribute VisibleAttribute
        {
            get { return this.visibleAttribute; }
            set 
            {
                if (value != this.visibleAttribute)
                {
                    if (this.visibleAttribute != null)
                    {
                        this.visibleAttribute.ValueChanged -= VisibleAttributeValueChanged;
                    }

                    this.visibleAttribute = null;
                    if(value != null)
                    {
                        //Validate the fact that the attribute can be use for visibility
                        bool boolValue;
                        bool parseReturn = Boolean.TryParse(value.AsString(), out boolValue);
                        if(parseReturn)
                        {
                            this.visibleAttribute = value;
                            this.visibleAttribute.ValueChanged += VisibleAttributeValueChanged;

                            SetVisible(this.visibleAttribute, boolValue);
                        }
                    }
                }
            }
        }
        protected virtual void UpdateVisibleAttribute(object sender, bool visible)
        {
            // Write-back is skipped when it is disallowed, when nothing is bound, or when the
            // change came from the visibility attribute itself.
            if(this.visibleAttributeUpdateAllowed && this.visibleAttribute != null && sender != this.visibleAttribute)
            {
                string boolValue = visible.ToString();
                this.visibleAttribute.ChangeFromString(sender, boolValue);
            }
        }
        protected virtual void UpdateVisibleInterface(object sender, bool visible)
        {
        }
        public event VisibleEventHandler VisibleChanged;
        public delegate bool VisibleChangedValidatorHandler(object sender, bool visible);
        public VisibleChangedValidatorHandler VisibleChangedValidator
        {
            get { return this.visibleChangedValidator; }
            set { this.visibleChangedValidator = value; }
        }
        protected virtual void OnVisibleChanged(object sender, bool visible)
        {
            UpdateVisibleInterface(sender, visible);
            UpdateVisibleAttribute(sender, visible);

            if (this.VisibleChanged != null)
            {
                this.VisibleChanged(sender, visible);
            }
        }

        /// <summary>
        /// Ignores changes this component sent, and also values that do not parse as a Boolean, so
        /// visibility keeps its last accepted state.
        /// </summary>
        private void VisibleAttributeValueChanged(object sender, IAttribute attribute)
        {
            if (sender != this)
            {
                //Validate the fact that the attribute can be use for visibility
                bool boolValue;
                bool parseReturn = Boolean.TryParse(attribute.AsString(), out boolValue);
                if (parseReturn)
                {
                    SetVisible(sender, boolValue);
                }
            }
        }
        #endregion

        #endregion
        
        #region Data file mangement

        #region Load configuration

        /// <summary>
        /// UnregisterUpdatableAttributes is called before reading and Update only after it. The
        /// Load methods triggered through the RootRead subscriptions during the read therefore run
        /// between those two calls.
        /// </summary>
        public virtual void LoadConfiguration(XmlReader configurationReader)
        {
            UnregisterUpdatableAttributes();

            // root configuration file has been modified, notify the reader
            this.ConfigurationXmlReader.Read(configurationReader);

            //Update the form according to configuration
            Update();
        }

        /// <summary>
        /// Each XML attribute is optional, and a missing or empty value leaves that part untouched.
        /// The path goes to RegisterUpdatableAttribute with a callback that assigns
        /// TitleValueAttribute. Colours are parsed and applied with this component as sender.
        /// Example: titleBackColor="255;0;128;0" gives an opaque colour with red 0, green 128 and
        /// blue 0.
        /// </summary>
        public virtual void LoadTitleDataConfiguration(XmlReader configurationReader)
        {
            //Title Attribute
            string titleAttributeFullPath = configurationReader[_InterfaceDataTitleAttributeFullPathXmlAttributeName];
            bool isValidValue = !string.IsNullOrEmpty(titleAttributeFullPath);
            if (isValidValue)
            {
                RegisterUpdatableAttribute(titleAttributeFullPath, this.UpdateTitleValueAttributeObject);
            }

            //Title back color
            string backColorString = configurationReader[_InterfaceDataTitleBackColorXmlAttributeName];
            isValidValue = !string.IsNullOrEmpty(backColorString);
            if (isValidValue)
            {
                Color backColor = this.GetColorFromConfiguration(backColorString);

                this.SetTitleBackColor(this, backColor);
            }

            //Title fore color
            backColorString = configurationReader[_InterfaceDataTitleForeColorXmlAttributeName];
            isValidValue = !string.IsNullOrEmpty(backColorString);
            if (isValidValue)
            {
                Color foreColor = this.GetColorFromConfiguration(backColorString);

                this.SetTitleForeColor(this, foreColor);
            }
        }

        /// <summary>
        /// Only the path is read here. Binding goes through the callback
        /// UpdateEnabledAttributeObject, so the EnabledAttribute setter and its Boolean check
        /// decide whether the attribute is kept.
        /// </summary>
        public virtual void LoadEnabledDataConfiguration(XmlReader configurationReader)
        {
            //Enabled Attribute
            string enabledAttributeFullPath = configurationReader[_InterfaceDataEnabledAttributeFullPathXmlAttributeName];
            bool isValidValue = !string.IsNullOrEmpty(enabledAttributeFullPath);
            if (isValidValue)
            {
                RegisterUpdatableAttribute(enabledAttributeFullPath, this.UpdateEnabledAttributeObject);
            }
        }

        /// <summary>
        /// Mirrors the enabled loader for the visibleAttributeFullPath attribute; an absent or
        /// empty path registers nothing.
        /// </summary>
        public virtual void LoadVisibleDataConfiguration(XmlReader configurationReader)
        {
            //Visible Attribute
            string visibilityAttributeFullPath = configurationReader[_InterfaceDataVisibleAttributeFullPathXmlAttributeName];
            bool isValidValue = !string.IsNullOrEmpty(visibilityAttributeFullPath);
            if (isValidValue)
            {
                RegisterUpdatableAttribute(visibilityAttributeFullPath, this.UpdateVisibleAttributeObject);
            }
        }

        /// <summary>
        /// Expects alpha, red, green and blue as integers separated by ';' in that order. Null,
        /// empty, or fewer than four parts give Color.Empty. The split limit of four keeps extra
        /// separators in the last part, so "255;1;2;3;4" leaves blue as "3;4" and int.Parse throws
        /// FormatException. Values outside 0 to 255 pass int.Parse but make Color.FromArgb throw
        /// ArgumentException.
        /// </summary>
        protected Color GetColorFromConfiguration(string colorString)
        {
            Color color = Color.Empty;
            bool isValidValue = !string.IsNullOrEmpty(colorString);
            if (isValidValue)
            {
                string[] colorComponents = colorString.Split(this.interfaceDataTitleColorComponentSeparator, _InterfaceDataTitleColorComponentsCount);
                if (colorComponents.Length == _InterfaceDataTitleColorComponentsCount)
                {
                    int colorComponent;

                    //Alpha
                    string colorComponentString = colorComponents[(int)ConfigurationColorComponentIds.Alpha];
                    // Each catch rethrows the same exception. Parse failures therefore propagate
                    // to whoever called the Load method.
                    try
                    {
                        colorComponent = int.Parse(colorComponentString);
                    }
                    catch(ArgumentNullException)
                    {
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }

                    //Red
                    int alpha = colorComponent; 
                    colorComponentString = colorComponents[(int)ConfigurationColorComponentIds.Red];
                    try
                    {
                        colorComponent = int.Parse(colorComponentString);
                    }
                    catch (ArgumentNullException)
                    {
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }

                    //Green
                    int red = colorComponent; 
                    colorComponentString = colorComponents[(int)ConfigurationColorComponentIds.Green];
                    try
                    {
                        colorComponent = int.Parse(colorComponentString);
                    }
                    catch (ArgumentNullException)
                    {
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }

                    //Blue
                    int green = colorComponent; 
                    colorComponentString = colorComponents[(int)ConfigurationColorComponentIds.Blue];
                    try
                    {
                        colorComponent = int.Parse(colorComponentString);
                    }
                    catch (ArgumentNullException)
                    {
                        throw;
                    }
                    catch (FormatException)
                    {
                        throw;
                    }
                    catch (OverflowException)
                    {
                        throw;
                    }

                    int blue = colorComponent; 
                    // Example: "128;255;0;0" gives half-transparent red, with alpha 128, red 255,
                    // green 0 and blue 0.
                    color = Color.FromArgb(alpha, red, green, blue);
                }
            }
             return color;
        }

        #endregion

        #region Release

        /// <summary>
        /// The base release runs first. Clearing the three attribute properties then detaches each
        /// ValueChanged handler through the setters, while the title, enabled and visible values
        /// keep what they last held.
        /// </summary>
        public override void Release()
        {
            base.Release();

            this.TitleValueAttribute = null;

            this.EnabledAttribute = null;
            this.VisibleAttribute = null;
        }

        #endregion

        #region Root Xml reader management

        /// <summary>
        /// Replacing the configuration reader also points the root provider at it, so the reader
        /// LoadConfiguration uses and the provider's reader stay the same.
        /// </summary>
        public CustomNodeReader ConfigurationXmlReader
        {
            get { return this.configurationXmlReader; }
            set
            {
                this.configurationXmlReader = value;
                this.rootXmlReaderProvider.SetReader(this.configurationXmlReader);
            }
        }
        /// <summary>
        /// Changes the node name the root provider is built around; it starts as CommandCommonData.
        /// </summary>
        public string ConfigurationRootNodeName
        {
            get { return this.rootXmlReaderProvider.NodeName; }
            set { this.rootXmlReaderProvider.NodeName = value; }
        }
        public CustomNodeReader RootXmlReader
        {
            get { return this.rootXmlReader; }
        }
        public CustomNodeReader.IReaderProvider RootXmlReaderProvider
        {
            get { return this.rootXmlReaderProvider; }
        }

        #endregion

        #endregion
        
        #region Protected members

        #region Data file management

        #region Xml reader management

        /// <summary>
        /// These accessors let derived classes reach the readers, for example to call
        /// RegisterChildReader on InterfaceDataXmlReader for further sub-nodes.
        /// </summary>
        protected Tools.Xml.CustomNodeReader InterfaceDataXmlReader
        {
            get { return this.interfaceDataXmlReader; }
        }
        protected CustomNodeReader.StaticReaderProviderFromName InterfaceDataXmlReaderProvider
        {
            get { return this.interfaceDataXmlReaderProvider; }
        }

        protected CustomNodeReader InterfaceDataTitleDataXmlReader
        {
            get { return this.interfaceDataTitleDataXmlReader; }
        }

        protected CustomNodeReader InterfaceDataEnabledDataXmlReader
        {
            get { return this.interfaceDataEnabledDataXmlReader; }
        }

        protected CustomNodeReader InterfaceDataVisibleDataXmlReader
        {
            get { return this.interfaceDataVisibleDataXmlReader; }
        }
        #endregion
        #endregion

        #region Update methods for attributes

        /// <summary>
        /// These callbacks assign through the property setters. Every binding made from
        /// configuration therefore gets the unsubscribe, the Boolean check where one applies, the
        /// subscribe and the initial value pull.
        /// </summary>
        void UpdateTitleValueAttributeObject(IAttribute attribute)
        {
            TitleValueAttribute = attribute;
        }
        void UpdateEnabledAttributeObject(IAttribute attribute)
        {
            EnabledAttribute = attribute;
        }
        void UpdateVisibleAttributeObject(IAttribute attribute)
        {
            VisibleAttribute = attribute;
        }
        #endregion

        #endregion
        
        #region Private members

        #region Events

        #endregion

        #region Data file managment

        #region Class manager

        #endregion

        #region Parameters managers

        #endregion

        #region Commands manager

        #endregion

        #endregion

        #region Variables members

        #region TitleData
        /// <summary>
        /// Starting values are no title, empty colours, and enabled and visible both true. Binding
        /// an attribute that reads "True" therefore raises no change event.
        /// </summary>
        private string titleValue;
        private Color titleBackColor = Color.Empty;
        private Color titleForeColor = Color.Empty;

        private bool titleInterfaceUpdateAllowed = true;
        /// <summary>
        /// Attribute write-back is allowed by default. Setting the matching property false stops
        /// UpdateTitleValueAttribute from changing the bound attribute, while changes from the
        /// attribute still arrive.
        /// </summary>
        private bool titleValueAttributeUpdateAllowed = true;
        private IAttribute titleValueAttribute;
        #endregion

        #region Enabled
        private bool enabled = true;
        private bool enabledInterfaceUpdateAllowed = true;
        private bool enabledAttributeUpdateAllowed = true;
        private IAttribute enabledAttribute;
        private EnableChangedValidatorHandler enableChangedValidator;
        #endregion

        #region Visible
        private bool visible = true;
        private bool visibleInterfaceUpdateAllowed = true;
        private bool visibleAttributeUpdateAllowed = true;
        private IAttribute visibleAttribute;
        private VisibleChangedValidatorHandler visibleChangedValidator;
        #endregion

        #endregion

        #region Constants members

        #region Error message format/content

        private const string _ErrorMsgParameterCanNotBeNull = "{0}-{1} : parameter \"{2}\" can not be null.";
        private const string _ErrorMsgNoConfigurationReader = "{0}-{1} : no configuration reader has been provided. Use \"ConfigurationXmlReader\" accessor to provide one.";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        private const string _ErrorMsgCanNotGetValueTypeFromAttribute = "{0}-{1} : can not get a \"{2}\" value type from the attribute \"{3}\".";
        private const string _ErrorMsgCanNotGetColorComponentFromConfiguration = "{0}-{1} : error while getting the \"{2}\" color component from the color description \"{3}\".";

        #endregion

        #region Method name
        private const string _FunctionNameLoadConfiguration = "LoadConfiguration";
        private const string _FunctionNameGetAttribute = "GetAttribute";
        private const string _FunctionNameEnabledAttribute = "EnabledAttribute";
        private const string _FunctionNameVisibleAttribute = "VisibleAttribute";
        private const string _FunctionNameEnabledAttributeValueChanged = "EnabledAttributeValueChanged";
        private const string _FunctionNameVisibleAttributeValueChanged = "VisibleAttributeValueChanged";
        private const string _FunctionNameGetColorFromConfiguration = "GetColorFromConfiguration";
        #endregion

        #region Method parameter
        private const string _ParameterNameConfigurationReader = "configurationReader";
        #endregion

        #region Reader node names
        /// <summary>
        /// Element names the readers are built with; the constructor's registrations nest them as
        /// CommandCommonData, then InterfaceData, then TitleData, EnabledData and VisibleData.
        /// </summary>
        private const string _RootXmlNodeName = "CommandCommonData";
        private const string _InterfaceDataXmlNodeName = "InterfaceData";
        private const string _InterfaceDataTitleDataXmlNodeName = "TitleData";
        private const string _InterfaceDataEnabledDataXmlNodeName = "EnabledData";
        private const string _InterfaceDataVisibleDataXmlNodeName = "VisibleData";
        #endregion

        #region Reader attribut names
        /// <summary>
        /// XML attribute names read from the TitleData, EnabledData and VisibleData nodes by the
        /// three Load methods.
        /// </summary>
        private const string _InterfaceDataTitleAttributeFullPathXmlAttributeName = "titleAttributeFullPath";
        private const string _InterfaceDataTitleBackColorXmlAttributeName = "titleBackColor";
        private const string _InterfaceDataTitleForeColorXmlAttributeName = "titleForeColor";

        private const string _InterfaceDataEnabledAttributeFullPathXmlAttributeName = "enabledAttributeFullPath";

        private const string _InterfaceDataVisibleAttributeFullPathXmlAttributeName = "visibleAttributeFullPath";
        #endregion

        #region nodes attributes constat format
        /// <summary>
        /// Positions of each component in the ';'-separated colour text, used as indices into the
        /// split result.
        /// </summary>
        public enum ConfigurationColorComponentIds
        {
            Alpha = 0,
            Red = 1,
            Green = 2,
            Blue = 3
        }
        /// <summary>
        /// Serves as both the split limit and the required part count, so it must stay equal to the
        /// number of entries in ConfigurationColorComponentIds.
        /// </summary>
        private const int _InterfaceDataTitleColorComponentsCount = 4;
        #endregion

        #endregion

        #region Reader variables

        #region Root configuration

        #region Xml reader management
        /// <summary>
        /// The reader LoadConfiguration reads with; it starts as rootXmlReader and can be swapped
        /// through ConfigurationXmlReader.
        /// </summary>
        private Tools.Xml.CustomNodeReader configurationXmlReader;
        Tools.Xml.CustomNodeReader.StaticReaderProviderFromName rootXmlReaderProvider;
        #endregion
        #region xml reader
        /// <summary>
        /// Fixed root reader built with the default root node name; the interface data reader and
        /// its three children hang below it.
        /// </summary>
        private readonly Tools.Xml.CustomNodeReader rootXmlReader = new Tools.Xml.CustomNodeReader(_RootXmlNodeName);
        #endregion

        #endregion

        #region Interface configuration

        #region Xml reader management

        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataXmlReaderProvider;

        #endregion

        #region Xml readers

        private readonly CustomNodeReader interfaceDataXmlReader = new CustomNodeReader(_InterfaceDataXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataTitleDataXmlReaderProvider;
        private readonly CustomNodeReader interfaceDataTitleDataXmlReader = new CustomNodeReader(_InterfaceDataTitleDataXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataEnabledDataXmlReaderProvider;
        private readonly CustomNodeReader interfaceDataEnabledDataXmlReader = new CustomNodeReader(_InterfaceDataEnabledDataXmlNodeName);

        private readonly CustomNodeReader.StaticReaderProviderFromName interfaceDataVisibleDataXmlReaderProvider;
        private readonly CustomNodeReader interfaceDataVisibleDataXmlReader = new CustomNodeReader(_InterfaceDataVisibleDataXmlNodeName);
        #endregion

        #region Xml tool variables ...
        /// <summary>
        /// Separator between the alpha, red, green and blue parts of a colour value.
        /// </summary>
        private readonly char[] interfaceDataTitleColorComponentSeparator = new char[] { ';' };
        #endregion

        #endregion

        #region Interface variables

        #endregion

        #endregion

        #endregion
    }
}

/*
 * Abstract command that keeps one text value and sends it to three places: its state interface
 * component, the graphical interface and the TextChanged event. The constructor creates the state
 * component and registers its XML child reader. LoadConfiguration then collects the text providers
 * from the extra data. Initialize wires the component's events to the interface update methods,
 * and wires the graphical interface's TextValueChanged back into SetTextValue; Release undoes
 * this. When any provider's value changes, the format provider's string is filled with the other
 * providers' values and the result goes through SetTextValue. Sender checks on every path stop an
 * update from being echoed back to its source.
 */
using System;
using System.Collections.Generic;

using DeviceView.CommandPanel.Commands.Generic.Component;

using ArchitectureLayer.Architecture;

using System.Globalization;

using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.TextDisplay
{
    /// <summary>
    /// Command that shows one text. The text can be set directly, or built by formatting values
    /// from the configured text providers.
    /// </summary>
    public abstract class TextDisplayCommand
        : CommandBase
    {
        /// <summary>
        /// Signature of TextChanged handlers: the sender first, then the text after the change.
        /// </summary>
        public delegate void TextEventHandler(object sender, String text);

        private const string _FunctionNameSetTextValue
            = "SetTextValue";

        private const string _FunctionNameGraphicalInterface
            = "GraphicalInterface";

        private const string _FunctionNameConfigurationXsdFilePath
            = "ConfigurationXsdFilePath";

        private const string _ParameterNameTextValue
            = "textValue";

        private const string _ParameterNameTextCommandInterfaceGetValue
            = "TextCommandInterfaceComponent.GetValue";

        private const string _ErrorMsgBadCommandGraphicalInterfaceType
            = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";

        private const string _ErrorMsgValueInconsistency
            = "{0}-{1} : value inconsistency between \"{2}\" and \"{3}\".";

        private const string _ErrorMsgNoTool
            = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        private const string _FormatProviderComponentId
            = "TextFormatProvider";

        private const string _TextProviderComponentIdFormat
            = "TextProvider_{0}";

        private const int _TextProviderComponentStartIndex
            = 0;

        protected const string _TextDisplayCommandConfigurationXsdPath
            = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Generic\TextDisplay\TextDisplayCommandConfigurationSchema.xsd";

        private const string _RootXmlNodeName
            = "TextDisplayCommandConfiguration";

        private const string _TextStateDataXmlNodeName
            = "TextStateData";

        /// <summary>
        /// Holds the enabled flag, the visible flag, the title colours and the text state read from
        /// configuration; TextEnabled and TextStateVisible read and write through it.
        /// </summary>
        private readonly TextDisplayCommandStateInterfaceComponentBase textCommandInterfaceComponent;

        /// <summary>
        /// Starts as an empty string, so a first SetTextValue with an empty string counts as
        /// unchanged and does nothing.
        /// </summary>
        private string textValue = string.Empty;

        /// <summary>
        /// Raised only from SetTextValue, after a real change made while the text is enabled.
        /// </summary>
        public event TextEventHandler TextChanged;

        protected TextDisplayCommand(
            string commandId,
            IKernel kernel
        )
            : base(commandId, kernel)
        {
            // The state component is created and registered before the configuration reader, so
            // its XML child reader exists when the configuration loads.
            textCommandInterfaceComponent = new TextDisplayCommandStateInterfaceComponentBase(_TextStateDataXmlNodeName, kernel);
            // Goes through the property, which returns the field assigned just above, so these two
            // lines must stay in this order.
            RegisterInterfaceComponent(TextCommandInterfaceComponent);

            CustomDataXmlReader.RegisterChildReader(TextCommandInterfaceComponent.RootXmlReaderProvider);

            ConfigurationRootNodeName = _RootXmlNodeName;

            UseCommandRequest = false;
        }

        ~TextDisplayCommand()
        {
        }

        /// <summary>
        /// Narrows base.GraphicalInterface with an as cast, so it returns null both when there is
        /// no interface and when the interface has another type; every caller checks for null.
        /// </summary>
        protected virtual ITextDisplayCommandGraphicalInterface GraphicalInterface
        {
            get
            {
                ITextDisplayCommandGraphicalInterface interfaceInstance = null;
                ICommandBaseGraphicalInterface baseGraphicalInterface = base.GraphicalInterface;
                if (baseGraphicalInterface != null)
                {
                    interfaceInstance = baseGraphicalInterface as ITextDisplayCommandGraphicalInterface;
                }

                return interfaceInstance;
            }
        }

        protected TextDisplayCommandStateInterfaceComponentBase TextCommandInterfaceComponent
        {
            get
            {
                return textCommandInterfaceComponent;
            }
        }

        /// <summary>
        /// Ignored when the text is unchanged or the text is disabled. Each sink is skipped when it
        /// is the sender, so an update is not echoed back to where it came from.
        /// </summary>
        public virtual void SetTextValue(object sender, string textValue)
        {
            // A null argument counts as modified unless the stored value is already null.
            bool valueModified = !string.Equals(this.textValue, textValue);
            if ((valueModified) && (TextEnabled))
            {
                this.textValue = textValue;

                // Sinks are updated in a fixed order: component, graphical interface, event. For
                // example, text typed in the interface arrives with the interface as sender, so
                // the component gets the value, the interface is skipped and TextChanged still
                // fires.
                if (sender != TextCommandInterfaceComponent)
                {
                    TextCommandInterfaceComponent.SetValue(this, this.textValue);
                }

                if ((sender != GraphicalInterface) && (GraphicalInterface != null))
                {
                    // Passes this as sender, so the sender check inside UpdateTextValueInterface
                    // lets the value through.
                    UpdateTextValueInterface(this, this.textValue);
                }

                if (TextChanged != null)
                {
                    TextChanged(
                        InternalSenderTool.GetSenderForOutside(sender),
                        this.textValue
                    );
                }
            }
        }

        /// <summary>
        /// Can return null if SetTextValue was given null while the text was enabled.
        /// </summary>
        public virtual String GetTextValue()
        {
            return textValue;
        }

        /// <summary>
        /// The graphical interface is never given null; null becomes an empty string.
        /// </summary>
        protected virtual void UpdateTextValueInterface(object sender, String textValue)
        {
            if ((GraphicalInterface != null) && (sender != GraphicalInterface))
            {
                if (textValue == null)
                {
                    textValue = string.Empty;
                }

                GraphicalInterface.SetTextValue(sender, textValue);
            }
        }

        protected virtual void UpdateTextBackColorInterface(object sender, Color color)
        {
            // TitleInterfaceUpdateAllowed gates both colour methods; when it is false, colours
            // held by the component never reach the graphical interface.
            if (TextCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                // Color.Empty means no colour was configured, so the current interface colour is
                // kept.
                bool colorModified = !color.Equals(Color.Empty);
                if ((colorModified) && (GraphicalInterface != null) && (sender != GraphicalInterface))
                {
                    GraphicalInterface.TextBackColor = color;
                }
            }
        }

        protected virtual void UpdateTextForeColorInterface(object sender, Color color)
        {
            if (TextCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                // Same rule as the back colour: Color.Empty leaves the interface's fore colour as
                // it is.
                bool colorModified = !color.Equals(Color.Empty);
                if ((colorModified) && (GraphicalInterface != null) && (sender != GraphicalInterface))
                {
                    GraphicalInterface.TextForeColor = color;
                }
            }
        }

        /// <summary>
        /// SetTextValue checks this flag, so while it is false, text from providers or from the
        /// interface is dropped rather than stored.
        /// </summary>
        public bool TextEnabled
        {
            get
            {
                return TextCommandInterfaceComponent.GetEnabled();
            }
            protected set
            {
                TextCommandInterfaceComponent.SetEnabled(this, value);
            }
        }

        protected virtual void UpdateTextEnabledInterface(object sender, bool enabled)
        {
            if ((GraphicalInterface != null) && (sender != GraphicalInterface))
            {
                GraphicalInterface.TextEnabled = enabled;
            }
        }

        /// <summary>
        /// The setter only writes to the component; the graphical interface follows through
        /// VisibleChanged once Initialize has attached UpdateTextVisibleInterface.
        /// </summary>
        public bool TextStateVisible
        {
            get
            {
                return TextCommandInterfaceComponent.GetVisible();
            }
            protected set
            {
                TextCommandInterfaceComponent.SetVisible(this, value);
            }
        }

        protected virtual void UpdateTextVisibleInterface(object sender, bool visible)
        {
            if ((GraphicalInterface != null) && (sender != GraphicalInterface))
            {
                GraphicalInterface.TextVisible = visible;
            }
        }

        /// <summary>
        /// Pushes the whole current state with this as sender, so no step is skipped by a sender
        /// check; the order is colours, text, enabled, visible.
        /// </summary>
        protected override void UpdateInterface()
        {
            base.UpdateInterface();

            UpdateTextBackColorInterface(this, TextCommandInterfaceComponent.GetTitleBackColor());
            UpdateTextForeColorInterface(this, TextCommandInterfaceComponent.GetTitleForeColor());
            UpdateTextValueInterface(this, GetTextValue());
            UpdateTextEnabledInterface(this, TextCommandInterfaceComponent.GetEnabled());
            UpdateTextVisibleInterface(this, TextCommandInterfaceComponent.GetVisible());
        }

        /// <summary>
        /// Updates that this command raised itself are ignored, so an interface change does not
        /// loop back.
        /// </summary>
        void TextChangedHandler(object sender, String textValue)
        {
            if (sender != this)
            {
                SetTextValue(sender, textValue);
            }
        }

        /// <summary>
        /// Null until a Tool is set, so the configuration schema has no path before then.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string filePath = null;
                if (Tool != null)
                {
                    filePath = Tool.GetFullAbsoluteDataPath(null, _TextDisplayCommandConfigurationXsdPath);
                }

                return filePath;
            }
        }

        /// <summary>
        /// Handlers are attached only after base initialisation; Release detaches them in reverse
        /// order.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // The component events call the interface update methods directly, so component
            // changes reach the graphical interface only between Initialize and Release.
            TextCommandInterfaceComponent.ValueChanged += UpdateTextValueInterface;
            TextCommandInterfaceComponent.TitleForeColorChanged += UpdateTextForeColorInterface;
            TextCommandInterfaceComponent.TitleBackColorChanged += UpdateTextBackColorInterface;
            TextCommandInterfaceComponent.EnabledChanged += UpdateTextEnabledInterface;
            TextCommandInterfaceComponent.VisibleChanged += UpdateTextVisibleInterface;

            // Subscribes only when an interface exists at this moment.
            if (GraphicalInterface != null)
            {
                GraphicalInterface.TextValueChanged += TextChangedHandler;
            }
        }

        public override void Release()
        {
            // Removing a handler that was never attached leaves a C# event unchanged, so this is
            // harmless when Initialize found no interface.
            if (GraphicalInterface != null)
            {
                GraphicalInterface.TextValueChanged -= TextChangedHandler;
            }

            TextCommandInterfaceComponent.ValueChanged -= UpdateTextValueInterface;
            TextCommandInterfaceComponent.TitleForeColorChanged -= UpdateTextForeColorInterface;
            TextCommandInterfaceComponent.TitleBackColorChanged -= UpdateTextBackColorInterface;
            TextCommandInterfaceComponent.EnabledChanged -= UpdateTextEnabledInterface;
            TextCommandInterfaceComponent.VisibleChanged -= UpdateTextVisibleInterface;

            // The base is released last, the reverse of Initialize, where the base runs first.
            base.Release();
        }

        public override void CommandPanelIsGoingToBeDisplayed()
        {
            base.CommandPanelIsGoingToBeDisplayed();

            // The providers registered in the manager are switched on while the panel is shown and
            // off again when it is hidden.
            TextProviderComponentManager.EnabledComponents(true);
        }

        public override void CommandPanelIsGoingToBeHidden()
        {
            base.CommandPanelIsGoingToBeHidden();

            TextProviderComponentManager.EnabledComponents(false);
        }

        public override void LoadConfiguration(string configurationFilePath)
        {
            base.LoadConfiguration(configurationFilePath);

            // Providers are looked up after the configuration is loaded, because they come from
            // its extra data.
            RegisterExtraDataTextProviders();
        }

        /// <summary>
        /// Keeps registration order, which fixes which provider fills {0}, {1} and so on; it holds
        /// the format provider too and may hold duplicates.
        /// </summary>
        private List<IComponent> textProviderComponents = new List<IComponent>();
        protected IList<IComponent> TextProviderComponents
        {
            get
            {
                return textProviderComponents;
            }
        }

        /// <summary>
        /// Keyed by component id; used here only to switch the providers on and off together.
        /// </summary>
        private ComponentManager textProviderComponentManager = new ComponentManager();
        protected ComponentManager TextProviderComponentManager
        {
            get
            {
                return textProviderComponentManager;
            }
        }

        /// <summary>
        /// The optional format provider is registered first. Then TextProvider_0, TextProvider_1
        /// and so on are taken until the first missing index, so a gap such as a missing _1 hides
        /// _2 and later.
        /// </summary>
        private void RegisterExtraDataTextProviders()
        {
            bool componentFound = ExtraDataComponentManager.ContainsKey(_FormatProviderComponentId);
            if (componentFound)
            {
                IComponent textProviderComponent = ExtraDataComponentManager[_FormatProviderComponentId];

                FormatProviderComponent = ExtraDataComponentManager[_FormatProviderComponentId];
                // The format provider also goes into the provider list, so a change of the format
                // string itself triggers reformatting.
                AddTextProvider(FormatProviderComponent);

                TextProviderComponentManager.Add(_FormatProviderComponentId, textProviderComponent);
            }

            // Example: with TextProvider_0 and TextProvider_1 present, indexes 0 and 1 are found,
            // index 2 is missing and the loop stops. The do-while always checks index 0.
            int index = _TextProviderComponentStartIndex;
            do
            {
                string componentId = string.Format(
                    CultureInfo.InvariantCulture,
                    _TextProviderComponentIdFormat,
                    index
                );
                componentFound = ExtraDataComponentManager.ContainsKey(componentId);
                if (componentFound)
                {
                    IComponent textProviderComponent = ExtraDataComponentManager[componentId];

                    AddTextProvider(textProviderComponent);
                    TextProviderComponentManager.Add(componentId, textProviderComponent);
                }
                index ++;
            } while (componentFound);
        }

        /// <summary>
        /// Subscribes only on the first add, so a provider added twice raises the handler once but
        /// stays in the list twice.
        /// </summary>
        protected void AddTextProvider(IComponent textProvider)
        {
            // Checked before the add, so the handler is attached once no matter how many copies
            // the list holds.
            bool contains = TextProviderComponents.Contains(textProvider);
            if (!contains)
            {
                textProvider.ValueChanged += TextProviderValueChangedHandler;
            }
            TextProviderComponents.Add(textProvider);
        }

        /// <summary>
        /// Unsubscribes only when the last copy of the provider has been removed.
        /// </summary>
        protected void RemoveTextProvider(IComponent textProvider)
        {
            TextProviderComponents.Remove(textProvider);
            bool contains = TextProviderComponents.Contains(textProvider);
            if (!contains)
            {
                textProvider.ValueChanged -= TextProviderValueChangedHandler;
            }
        }

        protected void RemoveTextProviders()
        {
            // Each pass removes one entry, so the loop ends after the starting Count passes, and
            // each provider's handler is detached once its last copy is gone.
            while (TextProviderComponents.Count > 0)
            {
                int lastIndex = TextProviderComponents.Count - 1;
                RemoveTextProvider(TextProviderComponents[lastIndex]);
            }
        }

        /// <summary>
        /// Set only from the extra data; while it is null, provider changes never produce text.
        /// </summary>
        private IComponent formatProviderComponent;
        private IComponent FormatProviderComponent
        {
            get
            {
                return formatProviderComponent;
            }
            set
            {
                formatProviderComponent = value;
            }
        }

        /// <summary>
        /// Does nothing when there is no format provider, when its value is null, or when the
        /// format string is empty. Example: format "{0} rpm at {1}" with provider values 1500 and
        /// "A" gives "1500 rpm at A". The changed provider is passed on as sender; it is neither
        /// the component nor the interface, so both are updated.
        /// </summary>
        protected void TextProviderValueChangedHandler(object sender, EventArgs eventArguments)
        {
            if (FormatProviderComponent != null)
            {
                object formatObject = FormatProviderComponent.GetValueAsObject();
                if (formatObject != null)
                {
                    string formatString = formatObject.ToString();
                    bool stringIsFilled = !string.IsNullOrEmpty(formatString);
                    if (stringIsFilled)
                    {
                        // The array size assumes the format provider is in the list exactly once.
                        // With the format provider and three TextProviders, args has three slots,
                        // filled in registration order.
                        object[] args = new object[TextProviderComponents.Count - 1];
                        // Advances only on non-format providers, so the arguments stay packed with
                        // no gap where the format provider sits in the list.
                        int argsIndex = 0;
                        foreach (IComponent provider in TextProviderComponents)
                        {
                            if (provider != FormatProviderComponent)
                            {
                                args[argsIndex] = provider.GetValueAsObject();
                                argsIndex++;
                            }
                        }

                        // The values fill {0}, {1} and so on in provider order, formatted with the
                        // invariant culture.
                        string textValue = string.Format(CultureInfo.InvariantCulture, formatString, args);

                        // Goes through SetTextValue, so a result equal to the current text, or
                        // text while disabled, changes nothing and raises no event.
                        SetTextValue(sender, textValue);
                    }
                }
            }
        }
    }
}

/*
 * Holds a typed command value together with its text form and keeps both in step with a value
 * interface component and an optional graphical interface. Changes arrive through SetValue,
 * SetDisplayedValue, LaunchCommand or events from either interface. Each change is clamped to the
 * component's minimum and maximum, then forwarded to every party except the sender. When the
 * auto-update flags are set, a value change rewrites the text and a text change re-parses the
 * value. Initialize must run first, because it installs the component that most members
 * dereference; Release unhooks the events in reverse. A command request cycle keeps a previous
 * value so that an error state can put it back.
 */
using System;
using System.Xml.Schema;
using System.Drawing;

using Tools.Xml;

using ParametersManager.Valorizations.Attributes;


using ArchitectureLayer.Architecture;

using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;

namespace DeviceView.CommandPanel.Commands.Generic.Value
{
    /// <summary>
    /// Subclasses supply the interface component and the conversions between CommandValueType and
    /// its text through the four abstract methods. Every comparison and every bound goes through
    /// the component's ValuesAreEquals, ValueIsLower and ValueIsGreater.
    /// </summary>
    public abstract class ValueCommandBase<CommandValueType> : CommandBase
    {

        #region Constructors and Initializers

        /// <summary>
        /// Sets the configuration root to the value-command node and detaches the base custom-data
        /// reader. The interface component's own reader is attached later, in the
        /// ValueCommandInterfaceComponent setter.
        /// </summary>
        protected ValueCommandBase(string commandId, IKernel kernel):
            base(commandId, kernel)                                     
        {
            ConfigurationRootNodeName = _RootXmlNodeName;

            // Removing this reader leaves the custom-data child free for the interface component,
            // whose reader is registered under the CommandCustomData node name once it is set.
            RootXmlReader.UnregisterChildReader(CustomDataXmlReaderProvider);
        }

        #endregion


        #region Constants

        #region Exported Functions names

        private const string _FunctionNameSetValue                          = "SetValue";
        private const string _FunctionNameUpdateValueLabelInterface         = "UpdateValueLabelInterface";
        private const string _FunctionNameUpdateMinimumValueLabelInterface  = "UpdateMinimumValueLabelInterface";
        private const string _FunctionNameUpdateMaximumValueLabelInterface  = "UpdateMaximumValueLabelInterface";
        private const string _FunctionNameValueEnabled                      = "ValueEnabled";
        private const string _FunctionNameValueVisible                      = "ValueVisible";
        private const string _FunctionNameUpdateValueBackColorInterface     = "UpdateValueBackColorInterface";
        private const string _FunctionNameUpdateValueForeColorInterface     = "UpdateValueForeColorInterface";
        private const string _FunctionNameGraphicalInterface                = "GraphicalInterface";
        private const string _FunctionNameConfigurationXsdFilePath          = "ConfigurationXsdFilePath";
        private const string _FunctionNameValueCommandInterfaceComponent    = "ValueCommandInterfaceComponent";
        private const string _FunctionNameLaunchCommand                     = "LaunchCommand";

        #endregion

        #region Exception Messages

        /// <summary>
        /// Each message starts with a "{0}-{1}" prefix, followed by the details specific to that
        /// message.
        /// </summary>
        private const string _ErrorMsgBadCommandGraphicalInterfaceType          = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgNoCommandValueInterfaceComponent          = "{0}-{1} : no CommandValueInterfaceComponent has been provided. Use \"ValueCommandInterfaceComponent\" accessor to provide one.";
        private const string _ErrorMsgCommandValueInterfaceComponentAlreadySet  = "{0}-{1} : the CommandValueInterfaceComponent is already set.";
        private const string _ErrorMsgCanNotChangeCommandValueInterfaceComponent= "{0}-{1} : can not change the CommandValueInterfaceComponent.";
        private const string _ErrorMsgBadArgumentsCountForFunction              = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
        private const string _ErrorMsgCanNotConvertArgumentToType               = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";
        private const string _ErrorMsgUnknownLaunchCommand                      = "{0}-{1} : unknown command parameter \"{2}\" in call to \"LaunchCommand\".";
        private const string _ErrorMsgNoTool                                    = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";

        #endregion

        #region Configuration Files

        /// <summary>
        /// This relative path is resolved against the Tool's data root in ConfigurationXsdFilePath,
        /// so it depends on a Tool being present.
        /// </summary>
        protected const string _ValueCommandConfigurationXsdPath    = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\DeviceView\\CommandPanel\\Commands\\Generic\\Value\\ValueCommandConfigurationSchema.xsd";

        /// <summary>
        /// Assigned as ConfigurationRootNodeName in the constructor.
        /// </summary>
        private const string _RootXmlNodeName                       = "ValueCommandConfiguration";

        #endregion

        #region Sub Nodes names

        /// <summary>
        /// Given to the interface component as its own configuration root, so the component's
        /// settings are read from this child node of the command configuration.
        /// </summary>
        private const string _CommandCustomDataXmlNodeName          = "CommandCustomData";

        #endregion

        #region Specific command LaunchCommand parameters

        /// <summary>
        /// Compared case-insensitively with the command argument of LaunchCommand, so "setvalue"
        /// and "SETVALUE" both match.
        /// </summary>
        private const string _LaunchCommandSetValueCommand  = _FunctionNameSetValue;

        /// <summary>
        /// Positions in the LaunchCommand argument array. For example, { sender, "SetValue", "12" }
        /// puts the sender at 0, the command at 1 and the text value at 2.
        /// </summary>
        public enum LaunchCommandArgumentIds
        {
            Sender  = 0,
            Command = 1,
            Value   = 2,
        };

        #endregion

        #endregion


        #region Internal variables

        /// <summary>
        /// Set only once, through the ValueCommandInterfaceComponent setter, which Initialize
        /// calls. SetValue, BoundValue, SetDisplayedValue, ValueEnabled and ValueVisible
        /// dereference it without a check, so they need Initialize to have run first.
        /// </summary>
        private CommandValueInterfaceComponentBase<CommandValueType>    valueCommandInterfaceComponent;

        /// <summary>
        /// The current typed value. It is written only by SetValue, and only after the value has
        /// been clamped by BoundValue.
        /// </summary>
        private CommandValueType    value;
        /// <summary>
        /// These step sizes are stored here and copied to the graphical interface when it exists,
        /// both on assignment and again in Initialize.
        /// </summary>
        private CommandValueType    valueMinimumStep;
        private CommandValueType    valueMaximumStep;

        /// <summary>
        /// The current text form of the value. It is replaced only by SetDisplayedValue, when the
        /// text differs and either the value is enabled or the component is the sender.
        /// </summary>
        private string  displayedValue;

        /// <summary>
        /// The value to return to if a command request fails. It is captured before a change while
        /// no request is in progress, and refreshed when a request reports success.
        /// </summary>
        private CommandValueType    previousValue;
        /// <summary>
        /// True only for the duration of RestorePreviousValue, so that restoring a value does not
        /// itself mark a new pending request.
        /// </summary>
        private bool                restoringPreviousCommandValue;

        /// <summary>
        /// Makes the first SetValue always count as a change. Without it, a first value equal to
        /// the default, or arriving while the value is disabled, would never be stored or
        /// announced.
        /// </summary>
        private bool    valueIsInitialized  = false;


        /// <summary>
        /// Subclass hooks. The validity check guards SetDisplayedValue, and the two conversions
        /// link the value and text sides whenever the auto-update flags are set.
        /// </summary>
        abstract protected CommandValueInterfaceComponentBase<CommandValueType> GetValueCommandInterfaceComponent();
        abstract protected bool StringValueIsValid(string textValue);
        abstract protected CommandValueType GetValueFromStringValue(string textValue);
        abstract protected string GetStringValueFromValue(CommandValueType value);

        /// <summary>
        /// With both flags true, a value change rewrites the text and a text change re-parses the
        /// value. The round trip stops because the second pass finds nothing changed.
        /// </summary>
        private bool autoUpdateDisplayedValueFromValue  = true;
        private bool autoUpdateValueFromDisplayedValue  = true;

        /// <summary>
        /// When true, a component without a value attribute disables the command through
        /// InternalEnabled.
        /// </summary>
        private bool disableOnNoValueAttribute  = true;

        /// <summary>
        /// Starts as true and is recomputed only by UpdateInternalEnabledFromValueAttribute, which
        /// runs when the component raises ValueAttributeChanged.
        /// </summary>
        private bool disabledFromNoValueAttribute   = true;

        /// <summary>
        /// The base Enabled is set true only when both flags are true. mainEnabled comes from the
        /// public Enabled setter, and internalEnabled comes from the value attribute state.
        /// </summary>
        private bool    mainEnabled     = true;
        private bool    internalEnabled = true;

        #endregion


        #region Accessors

        /// <summary>
        /// Returns null when the base has no graphical interface, or when that interface does not
        /// implement the value-specific interface for this CommandValueType. Every caller checks
        /// for null before using it.
        /// </summary>
        protected virtual IValueCommandGraphicalInterface<CommandValueType> GraphicalInterface
        {
            get {

                IValueCommandGraphicalInterface<CommandValueType>   valueCommandgGaphicalInterface = null;

                ICommandBaseGraphicalInterface  commandGraphicalInterface   = base.GraphicalInterface;

                if(commandGraphicalInterface != null)
                {
                    valueCommandgGaphicalInterface  = commandGraphicalInterface as IValueCommandGraphicalInterface<CommandValueType>;
                }

                return(valueCommandgGaphicalInterface);
            }
        }

        /// <summary>
        /// Changing this flag immediately rewrites the text from the current value, provided the
        /// component is already set.
        /// </summary>
        protected bool AutoUpdateDisplayedValueFromValue
        {
            get{return(autoUpdateDisplayedValueFromValue);}
            set
            {
                autoUpdateDisplayedValueFromValue = value;
                if(ValueCommandInterfaceComponent != null)
                {
                    // Update the displayed value with the new value in case of a change of the property
                    SetDisplayedValue(this, GetStringValueFromValue(GetValue()));
                }
            }
        }

        /// <summary>
        /// Changing this flag immediately re-parses the current text into the value through
        /// SetValue, provided the component is already set. A null text reaches
        /// GetValueFromStringValue as it is.
        /// </summary>
        protected bool AutoUpdateValueFromDisplayedValue
        {
            get{return(autoUpdateValueFromDisplayedValue);}
            set 
            {
                autoUpdateValueFromDisplayedValue = value;
                if(ValueCommandInterfaceComponent != null)
                {
                    // Update the value with the new displayed value in case of a change of the property
                    SetValue(this, GetValueFromStringValue(GetDisplayedValue()));
                }
            }
        }

        /// <summary>
        /// Changing the flag re-applies the enabled state, but from the stored
        /// disabledFromNoValueAttribute. The attribute is only checked again on the next
        /// UpdateInternalEnabledFromValueAttribute.
        /// </summary>
        bool DisableOnNoValueAttribute
        {
            get{return(disableOnNoValueAttribute);}
            set
            {
                disableOnNoValueAttribute   = value;

                UpdateInternalEnabled();
            }
        }

        protected bool DisabledFromNoValueAttribute
        {
            get{return(disabledFromNoValueAttribute);}
        }

        /// <summary>
        /// While InternalEnabled is false, the new main state is only stored. The InternalEnabled
        /// setter applies it once the internal state becomes true again.
        /// </summary>
        protected bool MainEnabled
        {
            get{return(mainEnabled);}
            set
            {
                mainEnabled = value;
                if(InternalEnabled == true)
                    base.Enabled    = mainEnabled;
            }
        }

        /// <summary>
        /// Turning the internal state off forces the base Enabled to false. Turning it on
        /// re-enables only if MainEnabled is also true, so a command switched off by its owner
        /// stays off.
        /// </summary>
        protected bool InternalEnabled
        {
            get{return(internalEnabled);}
            set
            {
                internalEnabled = value;
                if(InternalEnabled == true)
                {
                    if(MainEnabled == true)
                        base.Enabled    = true;
                }
                else
                {
                    base.Enabled    = false;
                }
            }
        }

        /// <summary>
        /// Maps the no-value-attribute flag onto InternalEnabled. Subclasses can override this to
        /// add their own reasons for disabling.
        /// </summary>
        protected virtual void UpdateInternalEnabled()
        {
            if(DisabledFromNoValueAttribute == true)
                InternalEnabled = false;
            else
                InternalEnabled = true;
        }

        /// <summary>
        /// The flag ends up true only when DisableOnNoValueAttribute is true and either no
        /// component is set or the component's ValueAttribute is null. In every other case it is
        /// cleared before the enabled state is re-applied.
        /// </summary>
        protected virtual void UpdateInternalEnabledFromValueAttribute()
        {
            disabledFromNoValueAttribute    = false;
            
            if(DisableOnNoValueAttribute == true)
            {
                if(ValueCommandInterfaceComponent != null)
                {
                    if(ValueCommandInterfaceComponent.ValueAttribute == null)
                        disabledFromNoValueAttribute    = true;
                }
                else
                {
                    disabledFromNoValueAttribute    = true;
                }
            }

            UpdateInternalEnabled();
        }

        /// <summary>
        /// Uses this as the sender, so SetValue accepts the value even while the value is disabled.
        /// The request state is Error at this point, not Null, so previousValue itself is not
        /// overwritten by the restore.
        /// </summary>
        private void RestorePreviousValue()
        {
            restoringPreviousCommandValue   = true;
            SetValue(this, previousValue);
            restoringPreviousCommandValue   = false;
        }

        #endregion


        #region Abstract and Virtual Accessors and Methods

        /// <summary>
        /// The setter ignores null and any second assignment, so the first non-null component stays
        /// for the command's lifetime. Release unhooks its events but keeps the reference.
        /// </summary>
        protected CommandValueInterfaceComponentBase<CommandValueType> ValueCommandInterfaceComponent
        {
            get {
                return(valueCommandInterfaceComponent);
            }
            set {

                // A CommandValueInterfaceComponent can only be set once.
                if(valueCommandInterfaceComponent == null)
                {
                    if(value != null)
                    {
                        valueCommandInterfaceComponent  = value;
                        // Enabled attribute updates are allowed only when the command is both
                        // enabled and visible at the moment the component is attached.
                        valueCommandInterfaceComponent.EnabledAttributeUpdateAllowed    = Enabled && Visible;
                        valueCommandInterfaceComponent.ConfigurationRootNodeName        = _CommandCustomDataXmlNodeName;
                        // It is a InterfaceComponent child of the command so we reister it in the list for embeded event and exported function handling.
                        RegisterInterfaceComponent(ValueCommandInterfaceComponent);
                        // Registered so that the component is known to InternalSenderTool, which
                        // SetValue uses to translate the sender before raising ValueChanged.
                        InternalSenderTool.RegisterInternalSender(ValueCommandInterfaceComponent);

                        RootXmlReader.RegisterChildReader(ValueCommandInterfaceComponent.RootXmlReaderProvider);

                        // The component's value events only refresh the graphical interface and
                        // leave this.value alone. Its displayed-value events go through
                        // SetDisplayedValue, which can re-parse the text into the value.
                        ValueCommandInterfaceComponent.ValueChanged                 += UpdateValueInterface;
                        ValueCommandInterfaceComponent.MinimumValueChanged          += UpdateMinimumValueInterface;
                        ValueCommandInterfaceComponent.MaximumValueChanged          += UpdateMaximumValueInterface;
                        ValueCommandInterfaceComponent.ValueAttributeChanged        += ValueAttributeChangedHandler;
                        ValueCommandInterfaceComponent.ValueLabelChanged            += UpdateValueLabelInterface;
                        ValueCommandInterfaceComponent.MinimumValueLabelChanged     += UpdateMinimumValueLabelInterface;
                        ValueCommandInterfaceComponent.MaximumValueLabelChanged     += UpdateMaximumValueLabelInterface;
                        ValueCommandInterfaceComponent.EnabledChanged               += ValueComponentValueEnabledChangeDelegate;
                        ValueCommandInterfaceComponent.VisibleChanged               += UpdateValueVisibleInterface;
                        ValueCommandInterfaceComponent.DisplayedValueChanged        += SetDisplayedValue;
                        ValueCommandInterfaceComponent.DisplayedMinimumValueChanged += UpdateDisplayedMinimumValueInterface;
                        ValueCommandInterfaceComponent.DisplayedMaximumValueChanged += UpdateDisplayedMaximumValueInterface;
                        ValueCommandInterfaceComponent.TitleForeColorChanged        += UpdateValueForeColorInterface;
                        ValueCommandInterfaceComponent.TitleBackColorChanged        += UpdateValueBackColorInterface;

                        // Pulls the component's full state into this command and the graphical
                        // interface. It also performs the first SetValue, which sets
                        // valueIsInitialized.
                        UpdateInterface();
                    }
                }
            }
        }

        public delegate void ValueChangedEventHandler(object sender, CommandValueType value);

        public event ValueChangedEventHandler ValueChanged;
        /// <summary>
        /// The value is clamped first. It counts as changed if it is the first value, or if it
        /// differs and the value is enabled or the sender is this command or its component. The
        /// result is then pushed to the component and the graphical interface, whichever is not the
        /// sender. If the value changed, listeners are notified, the text is refreshed and a
        /// request may be marked pending.
        /// </summary>
        public virtual void SetValue(object sender, CommandValueType newValue)
        {
            // Get the new valid value
            newValue = BoundValue(newValue);
        
            // For example, with the value disabled, a different value sent by the graphical
            // interface is rejected. The current value is then pushed back to the component and
            // interface, undoing the edit shown there.
            bool    valueChanged    = !valueIsInitialized || (!ValueCommandInterfaceComponent.ValuesAreEquals(GetValue(), newValue) && (ValueEnabled || sender == this || sender == ValueCommandInterfaceComponent));
            if(valueChanged == true)
            {
                // Taken only while no request is in progress, so several edits made before a
                // result arrives keep the value from before the first of them.
                if(CommandRequestState == _CommandRequestStateNull)
                    previousValue   = value;
                value               = newValue;
                valueIsInitialized  = true;
            }

            // Skipping the sender avoids sending the value straight back to the component that
            // reported it.
            if(sender != ValueCommandInterfaceComponent)
            {
                ValueCommandInterfaceComponent.SetValue(this, GetValue());
            }

            if((sender != GraphicalInterface)&&(GraphicalInterface != null))
            {
                UpdateValueInterface(this, GetValue());
            }

            if(valueChanged == true)
            {
                // Notify register objects that the value has been modified
                if (ValueChanged != null)
                    ValueChanged(InternalSenderTool.GetSenderForOutside(sender), GetValue());

                if(AutoUpdateDisplayedValueFromValue == true)
                {
                    // The original sender is passed on, so SetDisplayedValue does not echo the
                    // text back to whichever interface started the change.
                    SetDisplayedValue(sender, GetStringValueFromValue(GetValue()));
                }

                // Only changes from other senders start a request. Changes made by the command
                // itself, including restores, leave the request state alone.
                if((sender != this) && (restoringPreviousCommandValue == false) && (UseCommandRequest == true))
                    CommandRequestState = _CommandRequestStatePending;
            }
        }

        public CommandValueType GetValue()
        {
            return(value);
        }

        /// <summary>
        /// Below the minimum returns the minimum; otherwise, above the maximum returns the maximum.
        /// With bounds 0 and 100, an input of -5 gives 0, 150 gives 100 and 50 stays 50. The
        /// maximum is not read when the value is already below the minimum.
        /// </summary>
        protected virtual CommandValueType BoundValue(CommandValueType value)
        {
            CommandValueType    boundedValue    = value;
            
            // Get min and max authorized values
            CommandValueType    minValue        = ValueCommandInterfaceComponent.GetMinimumValue();
            bool                isLower         = ValueCommandInterfaceComponent.ValueIsLower(value, minValue);
            if(isLower == true)
                boundedValue    = minValue;
            else
            {
                CommandValueType    maxValue    = ValueCommandInterfaceComponent.GetMaximumValue();
                bool                isGreater   = ValueCommandInterfaceComponent.ValueIsGreater(value, maxValue);
                if(isGreater == true)
                    boundedValue    = maxValue;
            }

            return(boundedValue);
        }

        /// <summary>
        /// The graphical interface receives the step immediately if present. Initialize copies it
        /// again, so a step set before the interface exists is not lost.
        /// </summary>
        public CommandValueType ValueMinimumStep
        {
            get { return(valueMinimumStep);}
            set {
                
                valueMinimumStep    = value;
                if(GraphicalInterface != null)
                    GraphicalInterface.ValueMinimumStep = ValueMinimumStep;
            }
        }

        public CommandValueType ValueMaximumStep
        {
            get { return(valueMaximumStep);}
            set {
                
                valueMaximumStep    = value;
                if(GraphicalInterface != null)
                    GraphicalInterface.ValueMaximumStep = ValueMaximumStep;
            }
        }

        /// <summary>
        /// Invalid text is not stored; the interface is only redrawn with the old text. Valid text
        /// replaces the stored text if it differs and the value is enabled or the component is the
        /// sender. It is then forwarded to the component and the interface unless one of them is
        /// the sender, and re-parsed into the value when AutoUpdateValueFromDisplayedValue is on.
        /// </summary>
        public virtual void SetDisplayedValue(object sender, string newValue)
        {
            bool    valueIsValid    = StringValueIsValid(newValue);
            if(valueIsValid == true)
            {
                bool    valueChanged    = true;
                if(newValue != null)
                {
                    // Null and empty are treated alike only when the new text is null. Null over
                    // "" counts as unchanged, null over "abc" counts as changed, and "abc" over a
                    // stored null counts as changed.
                    if(GetDisplayedValue() != null)
                        valueChanged    = !(newValue.Equals(GetDisplayedValue()));
                }
                else
                    valueChanged    = !string.IsNullOrEmpty(GetDisplayedValue());

                // These two tests correspond to the general case where the enabled property is true.
                if(valueChanged == true)
                {
                    // When the value is disabled, other senders cannot replace the text. The
                    // forwarding below then pushes the stored text back, which reverts what the
                    // interface showed.
                    if(ValueEnabled == true || sender == ValueCommandInterfaceComponent)
                    {
                        displayedValue  = newValue;
                    }
                }

                if(sender != ValueCommandInterfaceComponent)
                {
                    ValueCommandInterfaceComponent.SetDisplayedValue(this, GetDisplayedValue());
                }

                if((sender != GraphicalInterface)&&(GraphicalInterface != null))
                {
                    UpdateDisplayedValueInterface(this, GetDisplayedValue());
                }

                // Re-parses the stored text, not newValue. If the store was refused, this
                // therefore writes back the current text's value.
                if((valueChanged == true)&&(AutoUpdateValueFromDisplayedValue == true))
                {
                    SetValue(sender, GetValueFromStringValue(GetDisplayedValue()));
                }
            }
            else
            {
                // The value is not valid and we must update the interface to reflect the invalid value (usually red colored in forms interface).
                if(GraphicalInterface != null)
                {
                    UpdateDisplayedValueInterface(this, GetDisplayedValue());
                }
            }
        }

        public string GetDisplayedValue()
        {
            return(displayedValue);
        }

        /// <summary>
        /// Accepts every character. Subclasses override this to filter keystrokes in the graphical
        /// interface's text field.
        /// </summary>
        protected virtual bool DisplayedValueCheckNewCharHandler(object sender, char newChar)
        {
            bool isValid    = true;
            return(isValid);
        }

        /// <summary>
        /// Empty hook, called on every text change reported by the graphical interface before
        /// validation.
        /// </summary>
        protected virtual void DisplayedValueChangedHandler(object sender, string newValue)
        {
        }

        #endregion


        #region Interface update functions

        /// <summary>
        /// Like the update methods below, this skips the call when the graphical interface is
        /// itself the sender, which prevents an event loop through that interface.
        /// </summary>
        protected virtual void UpdateValueInterface(object sender, CommandValueType value)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.SetValue(sender, value);
                }
            }
        }

        protected virtual void UpdateMinimumValueInterface(object sender, CommandValueType value)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.MinimumValue = value;
                }
            }
        }

        protected virtual void UpdateMaximumValueInterface(object sender, CommandValueType value)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.MaximumValue = value;
                }
            }
        }

        /// <summary>
        /// Applies only when the component allows label updates. A null title is shown as an empty
        /// label.
        /// </summary>
        protected virtual void UpdateValueLabelInterface(object sender, string title)
        {
            if(ValueCommandInterfaceComponent.ValueLabelInterfaceUpdateAllowed == true)
            {
                if(GraphicalInterface != null)
                {
                    if(sender != GraphicalInterface)
                    {
                        if(title == null)
                            title   = string.Empty;
                        GraphicalInterface.ValueLabel = title;
                    }
                }
            }
        }

        protected virtual void UpdateMinimumValueLabelInterface(object sender, string title)
        {
            if(ValueCommandInterfaceComponent.ValueLabelInterfaceUpdateAllowed == true)
            {
                if(GraphicalInterface != null)
                {
                    if(sender != GraphicalInterface)
                    {
                        if(title == null)
                            title   = string.Empty;
                        GraphicalInterface.MinimumValueLabel = title;
                    }
                }
            }

        }

        protected virtual void UpdateMaximumValueLabelInterface(object sender, string title)
        {
            if(ValueCommandInterfaceComponent.ValueLabelInterfaceUpdateAllowed == true)
            {
                if(GraphicalInterface != null)
                {
                    if(sender != GraphicalInterface)
                    {
                        if(title == null)
                            title   = string.Empty;
                        GraphicalInterface.MaximumValueLabel = title;
                    }
                }
            }
        }

        /// <summary>
        /// Reads and writes through the component, so the component must be set. This is the
        /// enabled state that SetValue and SetDisplayedValue consult.
        /// </summary>
        public bool ValueEnabled
        {
            get{return(ValueCommandInterfaceComponent.GetEnabled());}
            protected set {ValueCommandInterfaceComponent.SetEnabled(this, value);}
        }

        /// <summary>
        /// Bounds may have moved while the value was disabled. For example, a value of 80 with a
        /// maximum lowered to 50 is clamped to 50 and set again once the value is re-enabled.
        /// </summary>
        protected virtual void ValueComponentValueEnabledChangeDelegate(object sender, bool enabled)
        {
            // When the value component becomes enabled we must update the actual value with potential changes of value's bounds.
            if(enabled == true)
            {
                CommandValueType    oldValue    = ValueCommandInterfaceComponent.GetValue();
                CommandValueType    newValue    = BoundValue(oldValue);
                bool                changed     = !ValueCommandInterfaceComponent.ValuesAreEquals(oldValue, newValue);

                if(changed == true)
                {
                    SetValue(InternalSenderTool.GetSenderForOutside(this), newValue);
                }
            }

            // The enabled state is passed to the graphical interface whether or not the value
            // needed clamping.
            UpdateValueEnabledInterface(sender, enabled);
        }

        protected virtual void UpdateValueEnabledInterface(object sender, bool enabled)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.DisplayedValueEnabled = enabled;
                }
            }
        }

        public bool ValueVisible
        {
            get { return(ValueCommandInterfaceComponent.GetVisible()); }
            protected set {ValueCommandInterfaceComponent.SetVisible(this, value);}
        }

        protected virtual void UpdateValueVisibleInterface(object sender, bool visible)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.DisplayedValueVisible = visible;
                }
            }
        }

        protected virtual void UpdateDisplayedValueInterface(object sender, string value)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.SetDisplayedValue(sender, value);
                }
            }
        }

        protected virtual void UpdateDisplayedMinimumValueInterface(object sender, string value)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.DisplayedMinimumValue = value;
                }
            }
        }

        protected virtual void UpdateDisplayedMaximumValueInterface(object sender, string value)
        {
            if(GraphicalInterface != null)
            {
                if(sender != GraphicalInterface)
                {
                    GraphicalInterface.DisplayedMaximumValue = value;
                }
            }
        }

        /// <summary>
        /// Color.Empty is skipped, so an unset color leaves the interface's current color in place.
        /// The same rule applies to the fore color below.
        /// </summary>
        protected virtual void UpdateValueBackColorInterface(object sender, Color color)
        {
            if(ValueCommandInterfaceComponent.ValueInterfaceUpdateAllowed == true)
            {
                bool    isEmpty = color.Equals(Color.Empty);
                if(isEmpty != true)
                {
                    if(GraphicalInterface != null)
                    {
                        if(sender != GraphicalInterface)
                        {
                            GraphicalInterface.DisplayedValueBackColor = color;
                        }
                    }
                }
            }
        }

        protected virtual void UpdateValueForeColorInterface(object sender, Color color)
        {
            if(ValueCommandInterfaceComponent.ValueInterfaceUpdateAllowed == true)
            {
                bool    isEmpty = color.Equals(Color.Empty);
                if(isEmpty != true)
                {
                    if(GraphicalInterface != null)
                    {
                        if(sender != GraphicalInterface)
                        {
                            GraphicalInterface.DisplayedValueForeColor = color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// SetValue is called with the component as the sender, so the component's value is adopted
        /// and clamped without being sent back to it. The calls after that copy every remaining
        /// property to the graphical interface.
        /// </summary>
        protected override void UpdateInterface()
        {
            base.UpdateInterface();

            if(ValueCommandInterfaceComponent != null)
            {
                SetValue(ValueCommandInterfaceComponent, ValueCommandInterfaceComponent.GetValue());
                UpdateValueInterface(this, GetValue());
                UpdateMinimumValueInterface(this, ValueCommandInterfaceComponent.GetMinimumValue());
                UpdateMaximumValueInterface(this, ValueCommandInterfaceComponent.GetMaximumValue());
                
                UpdateValueLabelInterface(this, ValueCommandInterfaceComponent.GetTitleValue());
                UpdateMinimumValueLabelInterface(this, ValueCommandInterfaceComponent.GetMinimumValueLabel());
                UpdateMaximumValueLabelInterface(this, ValueCommandInterfaceComponent.GetMaximumValueLabel());

                UpdateValueEnabledInterface(this, ValueCommandInterfaceComponent.GetEnabled());
                UpdateValueVisibleInterface(this, ValueCommandInterfaceComponent.GetVisible());
                UpdateDisplayedValueInterface(this, GetDisplayedValue());
                UpdateDisplayedMinimumValueInterface(this, ValueCommandInterfaceComponent.GetDisplayedMinimumValue());
                UpdateDisplayedMaximumValueInterface(this, ValueCommandInterfaceComponent.GetDisplayedMaximumValue());
                UpdateValueBackColorInterface(this, ValueCommandInterfaceComponent.GetTitleBackColor());
                UpdateValueForeColorInterface(this, ValueCommandInterfaceComponent.GetTitleForeColor());
            }
        }

        #endregion


        #region Event handlers

        /// <summary>
        /// Any change of the component's value attribute recomputes whether the command is disabled
        /// for lack of one.
        /// </summary>
        private void ValueAttributeChangedHandler(object sender, IAttribute attribute)
        {
            UpdateInternalEnabledFromValueAttribute();
        }

        /// <summary>
        /// Values coming from the graphical interface re-enter SetValue with that interface as the
        /// sender, so SetValue does not push them back to it.
        /// </summary>
        private void ValueChangedHandler(object sender, CommandValueType value)
        {
            if(sender != this)
            {
                SetValue(sender, value);
            }
        }

        /// <summary>
        /// Text validated in the graphical interface goes through SetDisplayedValue, which checks
        /// it and may re-parse it into the value.
        /// </summary>
        protected virtual void DisplayedValueValidatedHandler(object sender, string textValue)
        {
            if(sender != this)
            {
                SetDisplayedValue(sender, textValue);
            }
        }

        #endregion


        #region IFunctionnalElement methods

        /// <summary>
        /// Returns null when no Tool has been provided.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string  schemaFilePath = null;
                if(Tool != null)
                    schemaFilePath  = Tool.GetFullAbsoluteDataPath(null, _ValueCommandConfigurationXsdPath);
                return(schemaFilePath);
            }
        }

        #endregion


        #region IInterfaceComponent Members

        /// <summary>
        /// The component receives the effective Enabled read back from the base, which combines the
        /// main and internal states, not the raw value passed in.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                MainEnabled = value;

                if(ValueCommandInterfaceComponent != null)
                {
                    ValueCommandInterfaceComponent.SetEnabled(this, Enabled);
                }
            }
        }

        /// <summary>
        /// As with Enabled, the component receives the resulting Visible value read back after the
        /// base setter has run.
        /// </summary>
        public override bool Visible
        {
            set
            {
                base.Visible    = value;

                if(ValueCommandInterfaceComponent != null)
                {
                    ValueCommandInterfaceComponent.SetVisible(this, Visible);
                }
            }
        }

        #endregion


        #region ISavableInterfaceComponent Members

        /// <summary>
        /// The order matters. The component must be set before base initialization, and the
        /// graphical interface handlers are hooked only afterwards, once GraphicalInterface can be
        /// resolved.
        /// </summary>
        public override void Initialize()
        {
            ValueCommandInterfaceComponent  = GetValueCommandInterfaceComponent();

            base.Initialize();


            if(GraphicalInterface != null)
            {
                GraphicalInterface.ValueChanged                 += ValueChangedHandler;
                GraphicalInterface.DisplayedValueValidated      += DisplayedValueValidatedHandler;
                GraphicalInterface.DisplayedValueCheckChar      = DisplayedValueCheckNewCharHandler;
                GraphicalInterface.DisplayedValueChanged        += DisplayedValueChangedHandler;
                GraphicalInterface.ValueMinimumStep             = ValueMinimumStep;
                GraphicalInterface.ValueMaximumStep             = ValueMaximumStep;
            }
        }

        /// <summary>
        /// Unhooks the graphical interface and then the component, in reverse order of wiring,
        /// before the base release runs.
        /// </summary>
        public override void Release()
        {
            if(GraphicalInterface != null)
            {
                GraphicalInterface.ValueChanged             -= ValueChangedHandler;
                GraphicalInterface.DisplayedValueValidated  -= DisplayedValueValidatedHandler;
                GraphicalInterface.DisplayedValueCheckChar  = null;
                GraphicalInterface.DisplayedValueChanged    -= DisplayedValueChangedHandler;
            }
            
            if(ValueCommandInterfaceComponent != null)
            {
                ValueCommandInterfaceComponent.ValueChanged                 -= UpdateValueInterface;
                ValueCommandInterfaceComponent.MinimumValueChanged          -= UpdateMinimumValueInterface;
                ValueCommandInterfaceComponent.MaximumValueChanged          -= UpdateMaximumValueInterface;
                ValueCommandInterfaceComponent.ValueAttributeChanged        -= ValueAttributeChangedHandler;
                ValueCommandInterfaceComponent.ValueLabelChanged            -= UpdateValueLabelInterface;
                ValueCommandInterfaceComponent.MinimumValueLabelChanged     -= UpdateMinimumValueLabelInterface;
                ValueCommandInterfaceComponent.MaximumValueLabelChanged     -= UpdateMaximumValueLabelInterface;
                ValueCommandInterfaceComponent.EnabledChanged               -= ValueComponentValueEnabledChangeDelegate;
                ValueCommandInterfaceComponent.VisibleChanged               -= UpdateValueVisibleInterface;
                ValueCommandInterfaceComponent.DisplayedValueChanged        -= SetDisplayedValue;
                ValueCommandInterfaceComponent.DisplayedMinimumValueChanged -= UpdateDisplayedMinimumValueInterface;
                ValueCommandInterfaceComponent.DisplayedMaximumValueChanged -= UpdateDisplayedMaximumValueInterface;
                ValueCommandInterfaceComponent.TitleForeColorChanged        -= UpdateValueForeColorInterface;
                ValueCommandInterfaceComponent.TitleBackColorChanged        -= UpdateValueBackColorInterface;
            }

            base.Release();
        }

        #endregion


        /// <summary>
        /// The arguments follow LaunchCommandArgumentIds. Only the SetValue command, matched
        /// case-insensitively, has an effect here. For example, (src, "setvalue", "42") parses "42"
        /// with GetValueFromStringValue and calls SetValue with src as the sender. Any other
        /// command name returns without doing anything.
        /// </summary>
        public override void LaunchCommand(params object[] arguments)
        {
            object  senderId        = null;
            try
            {
                senderId   = arguments[(int)LaunchCommandArgumentIds.Sender];
            }
            catch(System.InvalidCastException)
            {
                throw;
            }

            string  commandId   = null;
            try
            {
                // Casting a non-string argument throws InvalidCastException, and a short array
                // throws IndexOutOfRangeException.
                commandId   = (string)arguments[(int)LaunchCommandArgumentIds.Command];
            }
            catch(System.InvalidCastException)
            {
                throw;
            }

            if(string.Compare(_LaunchCommandSetValueCommand, commandId, true) == 0)
            {
                string  textValue       = null;
                try
                {
                    textValue   = (string)arguments[(int)LaunchCommandArgumentIds.Value];
                }
                catch(System.InvalidCastException)
                {
                    throw;
                }

                CommandValueType    value   = GetValueFromStringValue(textValue);

                SetValue(senderId, value); 
            }
        }


        #region CommandRequest

        /// <summary>
        /// Reacts only when command requests are in use. Executed makes the current value the new
        /// baseline, Error restores the saved value, and both return the state to Null for the next
        /// request.
        /// </summary>
        override protected void OnCommandRequestStateChanged(object sender, int requestState)
        {
            if(UseCommandRequest == true)
            {
                switch(requestState)
                {
                    case _CommandRequestStateNull: // Nominal value - do nothing
                        break;
                    case _CommandRequestStatePending: // Requested value - do nothing
                        break;
                    case _CommandRequestStateExecuted: // Save the current value as the previous one
                        {
                            // Stored before the state is reset, so the next edit made while in the
                            // Null state starts from the confirmed value.
                            previousValue       = GetValue();
                            CommandRequestState = _CommandRequestStateNull;
                        }
                        break;
                    case _CommandRequestStateError:    // Request for previous value
                        {
                            // Restored while the state is still Error, so the restore does not
                            // overwrite previousValue. The state is then reset to Null.
                            RestorePreviousValue();
                            CommandRequestState = _CommandRequestStateNull;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion
    }
}

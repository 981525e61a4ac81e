/*
 * Wraps one device parameter so the scope views can read its labels, unit and values through
 * attribute names taken from a DeviceScopeAttributeMapping. Every label and value getter looks the
 * attribute up again on each read, so it always reflects the attribute's current state. Unit is
 * the exception: it is captured once in the constructor and then kept current by a ValueChanged
 * subscription that also raises UnitChanged. The subclasses only add plain settable state for
 * channels, trigger conditions, settings and captured values on top of that shared lookup.
 */
using System;
using System.Drawing;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Services;

namespace ScopeGUI {
    /// <summary>
    /// Wraps a parameter and resolves its labels, unit and values through the attribute names given
    /// in the scope mapping. Missing label attributes give an empty string. DisplayValue and
    /// DataType give null instead.
    /// </summary>
    public class ParameterInfo : IParameterInfo {
        private string id;
        /// <summary>
        /// Set only through DeviceName and null until then, so a UnitChanged raised before
        /// assignment carries a null device name.
        /// </summary>
        private string deviceName;
        private string tooltip;
        private readonly IParameter parameter;
        /// <summary>
        /// Supplies the attribute names used on every lookup below. It is fixed for the object's
        /// lifetime, so the same keys are always queried.
        /// </summary>
        private readonly DeviceScopeAttributeMapping scopeMapping;

        /// <summary>
        /// Can fire only when the unit attribute existed at construction, because that is the only
        /// time a handler is attached.
        /// </summary>
        public event EventHandler<UnitChangedEventArgs> UnitChanged;

        public ParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping) {
            Id = id;
            this.parameter = parameter;
            this.scopeMapping = scopeMapping;
            // The unit is cached and kept current by subscribing to the unit attribute. The
            // subscription is never removed, so the attribute keeps this object alive.
            IExtendedAttribute iea = parameter.GetAttribute(scopeMapping.UnitLabel);
            // When the mapping's unit attribute is missing, Unit stays empty for good, since there
            // is no later subscription.
            if (iea != null) {
                _Unit = iea.AsString();
                iea.ValueChanged += new IAttributeValueChangedHandler(attribute_ValueChanged);
            } else {
                _Unit = string.Empty;
            }
        }

        /// <summary>
        /// The cache is updated before UnitChanged is raised, so handlers that read Unit see the
        /// new value.
        /// </summary>
        private void attribute_ValueChanged(object sender, IAttribute attribute) {
            _Unit = attribute.AsString();
            // The copy of the handler list is not taken first, so subscribers are read directly
            // from the event field at raise time.
            if (UnitChanged != null) {
                // The event arguments take Path from the wrapped parameter and the unit from the
                // changed attribute, not from the cached field.
                UnitChanged(this, new UnitChangedEventArgs(deviceName, this.Path, attribute.AsString()));
            }
        }

        public string Id {
            get { return id; }
            set { id = value; }
        }

        public string DisplayValue {
            get {
                // Reads the display attribute named by the mapping. A new lookup runs on every
                // access.
                IExtendedAttribute attribute = parameter.GetAttribute(scopeMapping.DisplayParamAttribName);
                if (attribute != null) {
                    return attribute.AsString();
                }
                return null;
            }
        }

        public IDataType DataType {
            get {
                // The type comes from the edit attribute, which can be a different attribute from
                // the one DisplayValue reads.
                IExtendedAttribute attribute = parameter.GetAttribute(scopeMapping.EditParamAttribName);
                if (attribute != null) {
                    return attribute.DataType;
                }
                return null;
            }
        }

        public string LongLabel {
            get {
                IExtendedAttribute attribute = parameter.GetAttribute(scopeMapping.LongLabel);
                if (attribute != null) {
                    return attribute.AsString();
                } else {
                    return string.Empty;
                }
            }
        }

        public string ShortLabel {
            get {
                IExtendedAttribute attribute = parameter.GetAttribute(scopeMapping.ShortLabel);
                if (attribute != null) {
                    return attribute.AsString();
                } else {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// itemIndex must be a valid index into the mapping's ParameterCaption collection. It is
        /// not range-checked here.
        /// </summary>
        public string ParameterCaption(int itemIndex) {
            IExtendedAttribute attribute = parameter.GetAttribute(scopeMapping.ParameterCaption[itemIndex]);
            if (attribute != null) {
                return attribute.AsString();
            } else {
                return string.Empty;
            }
        }

        public string DeviceName {
            get { return deviceName; }
            set { deviceName = value; }
        }

        public string Path {
            // Not stored here. The value comes from the wrapped parameter, so it matches what
            // UnitChanged reports.
            get { return parameter.Path; }
        }

        public string Tooltip {
            // Returns whatever was last stored by the setter or by GetTooltip. Reading it never
            // recomputes the tooltip.
            get { return tooltip; }
            set { tooltip = value; }
        }

        /// <summary>
        /// Written only by the constructor and the change handler. Unit has no setter, so callers
        /// cannot override the cached unit.
        /// </summary>
        private string _Unit;
        public string Unit
        {
            get
            {
                return _Unit;
            }
        }

        public IParameter Parameter {
            get { return parameter; }
        }

        public DeviceScopeAttributeMapping ScopeMapping {
            get { return scopeMapping; }
        }

        /// <summary>
        /// Recomputes the tooltip and also stores it in the cached Tooltip property.
        /// </summary>
        public string GetTooltip() {
            tooltip = Utility.GetToolTip(this);
            return tooltip;
        }
    }

    public class ChannelParameterInfo : ParameterInfo {
        /// <summary>
        /// Stays default(Color) until a caller assigns a color.
        /// </summary>
        private Color channelColor;
        private bool channelEnabled;
        private string channelName;

        public ChannelParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping) : base(id, parameter, scopeMapping) {
            // Id is already set by the base constructor. New channels start enabled.
            Id = id;
            // Written through the property, so any override of ChannelEnabled would apply here as
            // well.
            ChannelEnabled = true;
        }

        public Color ChannelColor {
            get { return channelColor; }
            set { channelColor = value; }
        }

        public bool ChannelEnabled {
            get { return channelEnabled; }
            set { channelEnabled = value; }
        }

        public string ChannelName {
            get { return channelName; }
            set { channelName = value; }
        }
    }

    public class TriggerParameterInfo : ParameterInfo {
        /// <summary>
        /// Trigger conditions start enabled, while delay and filter start at zero and the level
        /// strings and enum objects start null.
        /// </summary>
        private bool enabled = true;
        private double delay;
        private double filter;
        private EnumDataObject type;
        private string lowLevel;
        private string highLevel;
        private EnumDataObject conditionLinkWithNext;

        public TriggerParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping) : base(id, parameter, scopeMapping) {
        }

        public bool Enabled {
            get { return enabled; }
            set { enabled = value; }
        }

        public double Delay {
            get { return delay; }
            set { delay = value; }
        }

        public double Filter {
            get { return filter; }
            set { filter = value; }
        }

        public EnumDataObject Type {
            get { return type; }
            set { type = value; }
        }

        public string LowLevel {
            get { return lowLevel; }
            set { lowLevel = value; }
        }

        public string HighLevel {
            get { return highLevel; }
            set { highLevel = value; }
        }

        public EnumDataObject ConditionLinkWithNext {
            get { return conditionLinkWithNext; }
            set { conditionLinkWithNext = value; }
        }
    }

    public class SettingParameterInfo : ParameterInfo {
        public SettingParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping) : base(id, parameter, scopeMapping) {
        }

        /// <summary>
        /// Untyped and null until assigned. Callers must know the value's runtime type to use it.
        /// </summary>
        public Object UserValue { get; set; }
    }

    public class CaptureDataParameterInfo : ParameterInfo {
        public CaptureDataParameterInfo(string id, IParameter parameter, DeviceScopeAttributeMapping scopeMapping) : base(id, parameter, scopeMapping) {
        }

        /// <summary>
        /// A plain string that is not tied to the wrapped parameter's attributes.
        /// </summary>
        public string CaptureValue { get; set; }
    }

    public class UnitChangedEventArgs : EventArgs {
        /// <summary>
        /// The private setters mean the arguments cannot change after the constructor runs.
        /// </summary>
        public string DeviceName { get; private set; }

        public string Path { get; private set; }

        public string Unit { get; private set; }

        public UnitChangedEventArgs(string deviceName, string path, string unit)
        {
            this.DeviceName = deviceName;
            this.Path = path;
            this.Unit = unit;
        }
    }
}

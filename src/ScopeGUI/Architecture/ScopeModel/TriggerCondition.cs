/*
 * Keeps one trigger condition of a scope in step with the named attributes of an IParameter, which
 * hold what is stored. The constructor takes the attributes and reads their values into plain
 * fields through LoadModel. After that, each property setter writes both the field and its
 * attribute. The condition type and the link type are matched against the lists from
 * IScopeConfiguration. The device parameter is looked up in the device model by device name and
 * path. The TriggerParameter getter then stamps the current type, levels, enabled flag and link
 * type onto that looked-up object before handing it out.
 */
using System;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Holds the basic information about the Trigger Condition.
    /// </summary>
    public class TriggerCondition
    {
        #region Member Variables

        /// <summary>
        /// Taken from parameter.Id when the object is built and never changed; the Id property
        /// returns it.
        /// </summary>
        private readonly string id;
        /// <summary>
        /// Source of every model* attribute below; LoadModel casts each one by name, so an
        /// attribute of another type there throws InvalidCastException.
        /// </summary>
        private readonly IParameter parameter;
        private bool enabled;
        private EnumDataObject linkType;
        private string parameterDeviceName;
        /// <summary>
        /// Stores the Id of the link type under the attribute name "LinkWithNextCondition".
        /// </summary>
        private StringAttribute modelCondition;
        private StringAttribute modelParameterDeviceName;
        private StringAttribute modelParameterPath;
        private BooleanAttribute modelSelected;
        private StringAttribute modelType;
        private StringAttribute modelValue1;
        private StringAttribute modelValue2;
        private StringAttribute modelValue3;
        private StringAttribute modelValue4;
        private StringAttribute modelValue5;
        private string parameterPath;
        /// <summary>
        /// Null when the device name or path is empty, or when the device model has no matching
        /// entry.
        /// </summary>
        private TriggerParameterInfo triggerParameter;
        private EnumDataObject type;
        private string value1;
        private string value2;
        private string value3;
        private string value4;
        private string value5;
        private readonly ServiceManager serviceManager;
        /// <summary>
        /// Scope type used by LoadModel when it looks up the trigger parameter in the device model.
        /// </summary>
        private readonly ScopeType m_ScopeType;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameter">The parameter object</param>
        /// <param name="serviceManager">The service manager</param>
        /// <param name="scopeType">The scope type</param>
        public TriggerCondition(IParameter parameter, ServiceManager serviceManager, ScopeType scopeType)
        {
            // The fields must be set before LoadModel runs, because it reads parameter,
            // serviceManager and m_ScopeType.
            this.parameter = parameter;
            id = parameter.Id;
            this.serviceManager = serviceManager;
            m_ScopeType = scopeType;
            LoadModel();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or set the type
        /// </summary>
        public EnumDataObject Type
        {
            get { return type; }
            set
            {
                type = value;
                // A null type is stored as an empty string, which LoadModel later reads as "use
                // the first type in the list".
                modelType.Value = type != null ? type.Id : String.Empty;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                modelSelected.Value = enabled;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether linked to next trigger condition.
        /// </summary>
        /// <value><c>true</c> if linked; otherwise, <c>false</c>.</value>
        public bool Linked { get; set; }

        /// <summary>
        /// Gets or sets the Link type
        /// </summary>
        public EnumDataObject LinkType
        {
            get { return linkType; }
            set
            {
                linkType = value;
                modelCondition.Value = linkType != null ? linkType.Id : String.Empty;
            }
        }

        /// <summary>
        /// Gets the comparison Id
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Gets or sets the parameter path
        /// </summary>
        public string ParameterPath
        {
            get { return parameterPath; }
            set
            {
                // Only a real change writes through, so setting the same path again, including
                // empty over empty, does not call ClearData a second time.
                if (!parameterPath.Equals(value))
                {
                    parameterPath = value;
                    modelParameterPath.Value = parameterPath;
                    // An empty path means no parameter is chosen, so the stored attributes of the
                    // condition are reset.
                    if (String.IsNullOrEmpty(parameterPath))
                    {
                        ClearData();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the parameter device name
        /// </summary>
        public string ParameterDeviceName
        {
            get { return parameterDeviceName; }
            set
            {
                // Follows the same rules as ParameterPath: only a change is written, and an empty
                // name resets the stored attributes.
                if (!parameterDeviceName.Equals(value))
                {
                    parameterDeviceName = value;
                    modelParameterDeviceName.Value = parameterDeviceName;
                    if (String.IsNullOrEmpty(parameterDeviceName))
                    {
                        ClearData();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Trigger Level.
        /// </summary>
        public string Value1
        {
            get { return value1; }
            set
            {
                // Null is turned into an empty string here, so the field and the attribute hold ""
                // rather than null after any set.
                value1 = (value == null ? "" : value);
                modelValue1.Value = value1;
            }
        }

        /// <summary>
        /// Gets and sets the Tirgger Level 1.
        /// </summary>
        public string Value2
        {
            get { return value2; }
            set
            {
                value2 = (value == null ? "" : value);
                modelValue2.Value = value2;
            }
        }

        /// <summary>
        /// Gets or sets the Value3.
        /// </summary>
        /// <value>The Value3.</value>
        public string Value3
        {
            get { return value3; }
            set
            {
                value3 = (value == null ? "" : value);
                modelValue3.Value = value3;
            }
        }

        /// <summary>
        /// Gets or sets the tririgger level 4.
        /// </summary>
        /// <value> Value 4.</value>
        public string Value4
        {
            get { return value4; }
            set
            {
                value4 = (value == null ? "" : value);
                modelValue4.Value = value4;
            }
        }

        /// <summary>
        /// Gets or sets the Trigger level value 5.
        /// </summary>
        /// <value> Value 5.</value>
        public string Value5
        {
            get { return value5; }
            set
            {
                value5 = (value == null ? "" : value);
                modelValue5.Value = value5;
            }
        }

        /// <summary>
        /// Gets the condition .
        /// </summary>
        public TriggerParameterInfo TriggerParameter
        {
            get
            {
                // Both device name and path are needed for a parameter to be chosen; without them
                // there is no trigger parameter, even if one was resolved before.
                if (String.IsNullOrEmpty(parameterDeviceName) || String.IsNullOrEmpty(parameterPath))
                {
                    return null;
                }
                if (triggerParameter == null)
                {
                    return null;
                }
                // The same instance is returned each time, with the current type, Value1 as high
                // level, Value2 as low level, enabled flag and link type copied onto it, so
                // changes made since the last call show up.
                triggerParameter.Type = type;
                triggerParameter.HighLevel = value1;
                triggerParameter.LowLevel = value2;
                triggerParameter.Enabled = enabled;
                triggerParameter.ConditionLinkWithNext = linkType;
                return triggerParameter;
            }
            set
            {
                // Takes the device name and path from the given info into the fields only; the
                // attributes are not updated, and a null value leaves the name and path as they
                // were.
                triggerParameter = value;
                if (triggerParameter != null)
                {
                    parameterDeviceName = triggerParameter.DeviceName;
                    parameterPath = triggerParameter.Path;
                }
            }
        }

        /// <summary>
        /// Plain auto-property, separate from Id and from the attributes.
        /// </summary>
        public String ParameterId { get; set; }
        #endregion

        #region Private Method

        /// <summary>
        /// The name and path are read first, because the device-model lookup at the end needs them.
        /// Type, link type and values are also read before that lookup, so they can be copied onto
        /// the new TriggerParameterInfo.
        /// </summary>
        private void LoadModel()
        {
            IScopeConfiguration iScopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
            modelParameterDeviceName = (StringAttribute) parameter.GetAttribute("ParameterDeviceName");
            modelParameterPath = (StringAttribute) parameter.GetAttribute("ParameterPath");
            parameterDeviceName = modelParameterDeviceName.Value;
            parameterPath = modelParameterPath.Value;
            modelSelected = (BooleanAttribute) parameter.GetAttribute("Selected");
            enabled = modelSelected.Value;
            modelType = (StringAttribute) parameter.GetAttribute("Type");
            string modelTypeString = modelType.AsString();
            // An empty stored type takes the first entry of the list; otherwise the entry with the
            // same Id is chosen. For example, a stored "Rising" picks the entry whose Id is
            // "Rising". With no match, or an empty list, type stays null.
            foreach (EnumDataObject conditionType in iScopeConfiguration.FmkTriggerConditionTypeList)
            {
                if (String.IsNullOrEmpty(modelTypeString))
                {
                    type = conditionType;
                    break;
                }
                if (conditionType.Id.Equals(modelTypeString))
                {
                    type = conditionType;
                    break;
                }
            }
            modelCondition = (StringAttribute) parameter.GetAttribute("LinkWithNextCondition");
            // Resolved the same way as the type: empty picks the first link entry, otherwise the
            // matching Id is used, and with no match the link type stays null.
            foreach (EnumDataObject conditionType in iScopeConfiguration.FmkTriggerMultiConditionLinksList)
            {
                if (String.IsNullOrEmpty(modelCondition.Value))
                {
                    linkType = conditionType;
                    break;
                }
                if (conditionType.Id.Equals(modelCondition.Value))
                {
                    linkType = conditionType;
                    break;
                }
            }
            // The values are copied as stored, without the null-to-empty mapping the Value setters
            // apply.
            modelValue1 = (StringAttribute) parameter.GetAttribute("Value1");
            value1 = modelValue1.Value;
            modelValue2 = (StringAttribute) parameter.GetAttribute("Value2");
            value2 = modelValue2.Value;
            modelValue3 = (StringAttribute) parameter.GetAttribute("Value3");
            value3 = modelValue3.Value;
            modelValue4 = (StringAttribute) parameter.GetAttribute("Value4");
            value4 = modelValue4.Value;
            modelValue5 = (StringAttribute) parameter.GetAttribute("Value5");
            value5 = modelValue5.Value;
            {
                //Get Parameter.
                if (!String.IsNullOrEmpty(parameterPath) && !String.IsNullOrEmpty(parameterDeviceName))
                {
                    // Looks the parameter up in the root device model for this scope type by
                    // device name and path.
                    var deviceParameterService = serviceManager.GetService<IDeviceParameterService>();
                    var device = (TriggerParameterInfo) Utility.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(deviceParameterService.RootDeviceModel, m_ScopeType, parameterDeviceName, parameterPath);
                    if (device != null)
                    {
                        // A new instance is built from the found entry's Id, Parameter and
                        // ScopeMapping, so the settings of this condition are set on it and not on
                        // the entry returned by the lookup.
                        triggerParameter = new TriggerParameterInfo(device.Id, device.Parameter, device.ScopeMapping);
                        triggerParameter.Type = type;
                        triggerParameter.HighLevel = value1;
                        triggerParameter.LowLevel = value2;
                        triggerParameter.Enabled = enabled;
                        // Device name comes from the found entry, not from parameterDeviceName.
                        triggerParameter.DeviceName = device.DeviceName;
                        triggerParameter.Tooltip = device.Tooltip;
                        triggerParameter.ConditionLinkWithNext = linkType;
                    }
                }
            }
        }

        /// <summary>
        /// Clears Parameter list Data
        /// </summary>
        private void ClearData()
        {
            // Resets the stored attributes of value 1 and 2, type, selected flag, device name,
            // path and link condition. The cached fields are not touched.
            modelValue2.Value = String.Empty;
            modelValue1.Value = String.Empty;
            modelType.Value = String.Empty;
            modelSelected.Value = false;
            modelParameterDeviceName.Value = String.Empty;
            modelParameterPath.Value = String.Empty;
            modelCondition.Value = String.Empty;
        }

        /// <summary>
        /// Reload the parameter list.
        /// </summary>
        /// <param name="scopeType">The scope type.</param>
        /// <param name="servicesManager">The service manager.</param>
        internal void ReloadParameterList(ScopeType scopeType, ServiceManager servicesManager)
        {
            // Uses the scope type and service manager it is given, not the ones stored in the
            // constructor, and the current device name and path.
            var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            var device = (TriggerParameterInfo) Utility.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, parameterDeviceName, parameterPath);
            // The rebuilt object carries only id, parameter, mapping, device name and tooltip.
            // Type, levels, enabled flag and link type are added the next time the
            // TriggerParameter getter runs. The result is null if the lookup finds nothing.
            triggerParameter = device != null
                ? new TriggerParameterInfo(device.Id, device.Parameter, device.ScopeMapping) { DeviceName = device.DeviceName, Tooltip = device.Tooltip }
                : null;
        }

        #endregion
    }
}

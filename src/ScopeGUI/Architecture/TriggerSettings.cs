/*
 * Reads a device's trigger capabilities for one scope type from the "DeviceParameters" model and
 * exposes them as lists and flags. The constructor only creates empty lists; LoadFromModel finds
 * Scope, then the subgroup named after the scope type, then either the slow or the fast trigger
 * groups, and fills the lists in a fixed order: parameters, types, conditions, modes, flags,
 * delays, filters. Types, conditions and modes keep only ids that also appear in the matching
 * configuration list. The lists are never cleared, so a second LoadFromModel call appends to what
 * the first one added. The properties hand out these same list instances.
 */
using System.Collections;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// This class holds the all the supported model for trigger parameters.
    /// </summary>
    public class TriggerSettings : IParameterModelAware
    {
        #region Member Variables

        /// <summary>
        /// These attribute and group names must match the "DeviceParameters" model exactly; a
        /// missing group or attribute leads to a null reference or an invalid cast.
        /// </summary>
        private const string _AttrCondition = "SupportedTriggerMultiConditions";
        private const string _AttrForceTrigger = "ForceTriggerSupported";
        private const string _AttrMode = "SupportedTriggerMode";
        private const string _AttrTriggerDisable = "IsTriggerDisableSupported";
        private const string _AttrMultiConditionSupported = "MultiConditionSupported";
        private const string _AttrType = "SupportedTriggerType";
        private const string _GrpFastDelay = "FastTriggerDelay";
        private const string _GrpFastFilter = "FastTriggerFilter";
        private const string _GrpFastTrigger = "FastTrigger";
        private const string _GrpFastTriggerParameters = "FastSupportedTriggerParameters";
        private const string _GrpSlowDelay = "SlowTriggerDelay";
        private const string _GrpSlowFilter = "SlowTriggerFilter";
        private const string _GrpSlowTrigger = "SlowTrigger";
        private const string _GrpSlowTriggerParameters = "SlowSupportedTriggerParameters";
        /// <summary>
        /// Passed to Utility with each trigger parameter, so every loaded parameter is tied to this
        /// device.
        /// </summary>
        private readonly string deviceName;
        private readonly ScopeType scopeType;
        /// <summary>
        /// Holds one RateDuration per child group of the delay group, in the order the model
        /// returns the subgroups.
        /// </summary>
        private readonly List<RateDuration> supportedDelayList;
        private readonly List<RateDuration> supportedFilters;
        /// <summary>
        /// Filled with one TriggerParameterInfo per parameter in the slow or fast trigger parameter
        /// group.
        /// </summary>
        private readonly IList<IParameterInfo> triggerParameters;
        private bool isForceTriggerSupported;
        private bool isTriggerDisableSupported;
        private List<EnumDataObject> supportedConditions;
        private List<EnumDataObject> supportedModes;
        private List<EnumDataObject> supportedTypes;
        private bool multiConditionSupported;
        /// <summary>
        /// Handed both to each new TriggerParameterInfo and to Utility when that parameter is
        /// completed from the model.
        /// </summary>
        private DeviceScopeAttributeMapping scopeMapping;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="scopeType">scope type</param>
        /// <param name="deviceName">device name</param>
        /// <param name="scopeMapping">device scope attribute mapping</param>
        public TriggerSettings(ScopeType scopeType, string deviceName, DeviceScopeAttributeMapping scopeMapping)
        {
            this.scopeType = scopeType;
            this.deviceName = deviceName;
            this.scopeMapping = scopeMapping;
            // Every list is created here, so the properties never return null, even before a load
            // or after one that returned false.
            supportedConditions = new List<EnumDataObject>();
            supportedDelayList = new List<RateDuration>();
            supportedFilters = new List<RateDuration>();
            supportedModes = new List<EnumDataObject>();
            supportedTypes = new List<EnumDataObject>();
            triggerParameters = new List<IParameterInfo>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets list of supported trigger types.
        /// </summary>
        public List<EnumDataObject> SupportedTypes
        {
            // Returns the live list rather than a copy, so anything a caller adds or removes
            // changes this object's state.
            get { return supportedTypes; }
        }

        /// <summary>
        /// Gets list of supported conditions
        /// </summary>
        public List<EnumDataObject> SupportedConditions
        {
            get { return supportedConditions; }
        }

        /// <summary>
        /// gets the list of supported modes
        /// </summary>
        public List<EnumDataObject> SupportedModes
        {
            get { return supportedModes; }
        }

        /// <summary>
        /// Gets the list of delays
        /// </summary>
        public List<RateDuration> SupportedDelays
        {
            get { return supportedDelayList; }
        }

        /// <summary>
        /// Gets the list of filters
        /// </summary>
        public List<RateDuration> SupportedFilters
        {
            get { return supportedFilters; }
        }

        /// <summary>
        /// gets trigger parameters
        /// </summary>
        public IList<IParameterInfo> TriggerParameters
        {
            get { return triggerParameters; }
        }

        /// <summary>
        /// Check if force trigger is supported.
        /// </summary>
        public bool IsForceTriggerSupported
        {
            // Stays false until LoadFromModel reaches the point where the force trigger attribute
            // is read.
            get { return isForceTriggerSupported; }
        }

        /// <summary>
        /// Check if trigger disable is supported.
        /// </summary>
        public bool IsTriggerDisableSupported
        {
            get { return isTriggerDisableSupported; }
        }

        /// <summary>
        /// Check if aux trigger condition is supported
        /// </summary>
        public bool MultiConditionSupported
        {
            get { return multiConditionSupported; }
        }

        #endregion

        #region IParameterModelAware

        /// <summary>
        /// Load parameters from model
        /// </summary>
        /// <param name="parametersManagerPort">the parameter manager port interface</param>
        /// <param name="serviceManager">the service manager</param>
        /// <returns>status</returns>
        public bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager serviceManager)
        {
            // Each early return below happens before anything is added, so a false result leaves
            // every list empty and every flag false.
            IModel deviceParameters = parametersManagerPort.GetModel("DeviceParameters");
            if (deviceParameters == null)
            {
                return false;
            }
            IScopeConfiguration iScopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
            IGroup scopeGroup = deviceParameters.GetGroup("Scope");
            if (scopeGroup == null)
            {
                return false;
            }
            // The subgroup is looked up by the enum's name, so ScopeType.SlowScope looks for a
            // subgroup named "SlowScope".
            IGroup parameterGroup = scopeGroup.GetSubgroup(scopeType.ToString());
            if (parameterGroup == null)
            {
                return false;
            }
            IGroup triggerParameterGroup;
            IGroup triggerGroup;
            IGroup delayGroup;
            IGroup filterGroup;
            // Only SlowScope uses the slow group names; every other scope type falls through to
            // the fast group names.
            if (scopeType == ScopeType.SlowScope)
            {
                triggerParameterGroup = parameterGroup.GetSubgroup(_GrpSlowTriggerParameters);
                triggerGroup = parameterGroup.GetSubgroup(_GrpSlowTrigger);
                // The trigger group is not null-checked before its delay and filter subgroups are
                // read.
                delayGroup = triggerGroup.GetSubgroup(_GrpSlowDelay);
                filterGroup = triggerGroup.GetSubgroup(_GrpSlowFilter);
            }
            else
            {
                triggerParameterGroup = parameterGroup.GetSubgroup(_GrpFastTriggerParameters);
                // As on the slow path, this group is not null-checked before its delay and filter
                // subgroups are read.
                triggerGroup = parameterGroup.GetSubgroup(_GrpFastTrigger);
                delayGroup = triggerGroup.GetSubgroup(_GrpFastDelay);
                filterGroup = triggerGroup.GetSubgroup(_GrpFastFilter);
            }
            TriggerParameterInfo parameterInfo;
            //Load parameters
            foreach (IParameter parameter in triggerParameterGroup.GetParameters())
            {
                // The wrapper gets the model parameter's own Id and the shared scope mapping
                // before Utility completes it.
                parameterInfo = new TriggerParameterInfo(parameter.Id, parameter, scopeMapping);
                // Each parameter is wrapped, then completed from the model with this device's name
                // and mapping.
                triggerParameters.Add(Utility._GetParameterInfoFromModel<TriggerParameterInfo>(parameterInfo, deviceName, parameter, scopeMapping));
            }
            {
                //Load Supported Trigger Type
                List<string> supportedTypeData = (List<string>) triggerGroup.GetAttribute(_AttrType).AsObject();
                // Only ids found in the configuration's known type list are kept, in the order the
                // device lists them; unknown ids are dropped without notice.
                foreach (string supportedTypeString in supportedTypeData)
                {
                    iScopeConfiguration.FmkTriggerConditionType.GetDisplayedValueFromCode(supportedTypeString);
                    // For example, if the device lists ids A and B and the configuration list
                    // holds B and C, SupportedTypes ends up as [B].
                    foreach (EnumDataObject runModeId in iScopeConfiguration.FmkTriggerConditionTypeList)
                    {
                        // Each configuration entry with a matching Id is added, so an id that
                        // appears twice in the configuration list is added twice.
                        if (runModeId.Id.Equals(supportedTypeString))
                        {
                            supportedTypes.Add(runModeId);
                        }
                    }
                }
                {
                    //Load Supported conditions
                    IList list = ((ListOfStringsAttribute) triggerGroup.GetAttribute(_AttrCondition)).AsList();
                    // Conditions are filtered the same way as types, against the multi-condition
                    // link list.
                    foreach (string conditionString in list)
                    {
                        iScopeConfiguration.FmkTriggerMultiConditionLinks.GetDisplayedValueFromCode(conditionString);
                        foreach (EnumDataObject runModeId in iScopeConfiguration.FmkTriggerMultiConditionLinksList)
                        {
                            if (runModeId.Id.Equals(conditionString))
                            {
                                supportedConditions.Add(runModeId);
                            }
                        }
                    }
                    // Read straight from its own attribute, independent of how many conditions
                    // were kept above, so it can be true while SupportedConditions is empty.
                    multiConditionSupported = triggerGroup.GetAttribute(_AttrMultiConditionSupported).AsBoolean();
                    {
                        //Load supported modes
                        List<string> supportedModeString = (List<string>) triggerGroup.GetAttribute(_AttrMode).AsObject();
                        // Modes use the same id filtering, against the trigger mode list.
                        foreach (string modeString in supportedModeString)
                        {
                            iScopeConfiguration.FmkTriggerMode.GetDisplayedValueFromCode(modeString);
                            foreach (EnumDataObject runModeId in iScopeConfiguration.FmkTriggerModeList)
                            {
                                if (runModeId.Id.Equals(modeString))
                                {
                                    supportedModes.Add(runModeId);
                                }
                            }
                        }
                        // Both flags come straight from boolean attributes of the trigger group,
                        // with no cross-check against the mode list.
                        isForceTriggerSupported = triggerGroup.GetAttribute(_AttrForceTrigger).AsBoolean();
                        isTriggerDisableSupported = triggerGroup.GetAttribute(_AttrTriggerDisable).AsBoolean();

                        //Load supported delays
                        foreach (IGroup delayChildGroup in delayGroup.GetSubgroups())
                        {
                            // Each child group of the delay group is turned into a RateDuration by
                            // Utility. A delay group with no children leaves the list empty.
                            supportedDelayList.Add(Utility.GetRateDurationFromGroup(delayChildGroup));
                        }

                        //Load supported filters
                        foreach (IGroup filterChildGroup in filterGroup.GetSubgroups())
                        {
                            // Filters are built the same way from the filter group's children.
                            supportedFilters.Add(Utility.GetRateDurationFromGroup(filterChildGroup));
                        }
                        // Once the scope-type group has been found, true is the only value
                        // returned; any later failure escapes as an exception instead and leaves
                        // the lists partly filled.
                        return true;
                    }
                }
            }
        }

        #endregion
    }
}

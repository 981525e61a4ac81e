/*
 * Two attribute holders walk the scope model's ScopeConfig configuration tree by names built from
 * the scope type, and for triggers also from the display name. They cache the attributes they find
 * so others can read them through properties. Each GetAttributes call goes down level by level,
 * stops quietly at the first missing level, and returns true only when everything it needs was
 * found. ScopeSubConfigAttributes creates a channels and a triggers configuration in its
 * constructor. It loads them after its own attributes and combines their results with its own.
 */
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Trigger settings for one scope type and trigger display: the selected mode plus two
    /// triggers, index 0 starting and index 1 stopping a recording.
    /// </summary>
    public class ScopeTriggersSubConfigAttributes : ScopeAttributes
    {
        /// <summary>
        /// Both names only build sub-configuration names. For example, type "Drive" and display
        /// "Main" lead to DriveScope, DriveTriggers and DriveMainTriggers.
        /// </summary>
        private readonly string scopeTypeName;
        private readonly string scopeDisplayName;

        /// <summary>
        /// Null until GetAttributes reaches the display configuration. A later call overwrites it,
        /// and sets it to null when SelectedMode is missing or is not a StringAttribute.
        /// </summary>
        private StringAttribute selectedModeAttr = null;
        public StringAttribute SelectedModeAttr
        {
            get
            {
                return selectedModeAttr;
            }
        }

        /// <summary>
        /// Fixed at two entries; the state machine reads index 0 as start and index 1 as stop
        /// trigger.
        /// </summary>
        private readonly ScopeTriggerAttributes[] scopeTriggersArray = new ScopeTriggerAttributes[2];
        /// <summary>
        /// The array object never changes; GetAttributes only replaces its two elements, which stay
        /// null until the display configuration is found.
        /// </summary>
        public ScopeTriggerAttributes[] ScopeTriggersArray
        {
            get
            {
                return scopeTriggersArray;
            }
        }

        /// <summary>
        /// Nothing is looked up here; the attributes load only when GetAttributes is called.
        /// </summary>
        public ScopeTriggersSubConfigAttributes(IParametersManagerPort scopeIntPM, string scTypeName, string scDisplayName)
            : base(scopeIntPM)
        {
            scopeTypeName = scTypeName;
            scopeDisplayName = scDisplayName;
        }

        /// <summary>
        /// Looks up ScopeConfig / {type}Scope / {type}Triggers / {type}{display}Triggers; true only
        /// if the mode attribute and both triggers load.
        /// </summary>
        public override bool GetAttributes()
        {
            // Starts false, so a missing level anywhere on the way down returns false.
            bool result = false;
            if (ScopeModel != null)
            {
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfig != null)
                {
                    IConfiguration scopeSubConfig = scopeConfig.GetSubConfiguration(scopeTypeName + "Scope");
                    if (scopeSubConfig != null)
                    {
                        IConfiguration triggerSubConfig = scopeSubConfig.GetSubConfiguration(scopeTypeName + "Triggers");
                        if (triggerSubConfig != null)
                        {
                            IConfiguration triggerDisplaySubConfig = triggerSubConfig.GetSubConfiguration(scopeTypeName + scopeDisplayName + "Triggers");
                            if (triggerDisplaySubConfig != null)
                            {
                                // The mode alone sets the result to true; each trigger load below
                                // can only keep it or clear it.
                                this.selectedModeAttr = triggerDisplaySubConfig.GetAttribute("SelectedMode") as StringAttribute;
                                if (this.selectedModeAttr != null)
                                {
                                    result = true;
                                }

                                // Both triggers are stored even if loading fails, so the array
                                // never holds null after the display configuration was found.
                                ScopeTriggerAttributes scopeTriggerAttr1 = new ScopeTriggerAttributes(ScopeInterfacePM, scopeTypeName, scopeDisplayName, 1);
                                ScopeTriggerAttributes scopeTriggerAttr2 = new ScopeTriggerAttributes(ScopeInterfacePM, scopeTypeName, scopeDisplayName, 2);
                                // Both loads always run because &= does not short-circuit, so a
                                // failing first trigger still lets the second one load.
                                result &= scopeTriggerAttr1.GetAttributes();
                                result &= scopeTriggerAttr2.GetAttributes();
                                scopeTriggersArray[0] = scopeTriggerAttr1;
                                scopeTriggersArray[1] = scopeTriggerAttr2;
                            }
                        }
                    }
                }
            }
            // When any level down to the display configuration is missing, the mode attribute and
            // the array keep whatever an earlier call stored.
            return result;
        }
    }

    /// <summary>
    /// Per scope type configuration: sampling, parameter settings and capture data attributes, plus
    /// channel and trigger configurations.
    /// </summary>
    public class ScopeSubConfigAttributes : ScopeAttributes
    {
        /// <summary>
        /// Set once in the constructor and passed on to both child configurations. A null name
        /// makes GetAttributes return false before any lookup by name.
        /// </summary>
        private readonly string scopeTypeName;

        /// <summary>
        /// The sampling attributes come from the Sampling parameter. The fields below come from
        /// ParametersSetting and CaptureData, each with lists of device names, paths and values.
        /// </summary>
        private DoubleAttribute selectedDurationAttr = null;
        private DoubleAttribute selectedRateAttr = null;
        private StringAttribute selectedPresetRateAttr = null;

        private ListOfStringsAttribute parametersSettingsDeviceNamesAttr = null;
        private ListOfStringsAttribute parametersSettingsPathsAttr = null;
        private ListOfStringsAttribute parametersSettingsValuesAttr = null;

        private BooleanAttribute captureDataEnabledAttr = null;
        private ListOfStringsAttribute captureDataDeviceNamesAttr = null;
        private ListOfStringsAttribute captureDataPathsAttr = null;
        private ListOfStringsAttribute captureDataValuesAttr = null;

        /// <summary>
        /// The channels and triggers configurations are created once in the constructor and never
        /// replaced, so these properties are never null. Their content loads only through
        /// GetAttributes.
        /// </summary>
        private readonly ScopeChannelsConfigAttributes channelsConfig;
        public ScopeChannelsConfigAttributes ChannelsConfig
        {
            get
            {
                return channelsConfig;
            }
        }

        private readonly ScopeTriggersConfigAttributes triggersConfig;
        public ScopeTriggersConfigAttributes TriggersConfig
        {
            get
            {
                return triggersConfig;
            }
        }

        public DoubleAttribute SelectedDurationAttr
        {
            get
            {
                return selectedDurationAttr;
            }
        }
        public DoubleAttribute SelectedRateAttr
        {
            get
            {
                return selectedRateAttr;
            }
        }
        public StringAttribute SelectedPresetRateAttr
        {
            get
            {
                return selectedPresetRateAttr;
            }
        }

        public ListOfStringsAttribute ParametersSettingsDeviceNamesAttr
        {
            get
            {
                return parametersSettingsDeviceNamesAttr;
            }
        }
        public ListOfStringsAttribute ParametersSettingsPathsAttr
        {
            get
            {
                return parametersSettingsPathsAttr;
            }
        }
        public ListOfStringsAttribute ParametersSettingsValuesAttr
        {
            get
            {
                return parametersSettingsValuesAttr;
            }
        }

        public BooleanAttribute CaptureDataEnabledAttr
        {
            get
            {
                return captureDataEnabledAttr;
            }
        }
        public ListOfStringsAttribute CaptureDataDeviceNamesAttr
        {
            get
            {
                return captureDataDeviceNamesAttr;
            }
        }
        public ListOfStringsAttribute CaptureDataPathsAttr
        {
            get
            {
                return captureDataPathsAttr;
            }
        }
        public ListOfStringsAttribute CaptureDataValuesAttr
        {
            get
            {
                return captureDataValuesAttr;
            }
        }

        public ScopeSubConfigAttributes(IParametersManagerPort scopeIntPM, string scTypeName)
            : base(scopeIntPM)
        {
            scopeTypeName = scTypeName;

            // The children are built here but not loaded; GetAttributes loads them after this
            // object's own attributes.
            channelsConfig = new ScopeChannelsConfigAttributes(ScopeInterfacePM, scopeTypeName);
            triggersConfig = new ScopeTriggersConfigAttributes(ScopeInterfacePM, scopeTypeName);
        }

        /// <summary>
        /// True only if every sampling, parameter settings and capture data attribute was found and
        /// the channel and trigger configurations also load.
        /// </summary>
        public override bool GetAttributes()
        {
            bool result = false;
            if (ScopeModel != null)
            {
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                // A null type name stops the walk here, before any name is built from it.
                if (scopeConfig != null && scopeTypeName != null)
                {
                    IConfiguration scopeSubConfig = scopeConfig.GetSubConfiguration(scopeTypeName + "Scope");
                    if (scopeSubConfig != null)
                    {
                        ParametersManager.Valorizations.Parameters.IParameter samplingRatePrm = scopeSubConfig.GetParameter("Sampling");
                        // A missing parameter leaves its attributes holding whatever an earlier
                        // call stored, or null on the first call.
                        if (samplingRatePrm != null)
                        {
                            // Each attribute is cast with as, so one of the wrong type is stored
                            // as null and fails the check below just like a missing one.
                            selectedDurationAttr = samplingRatePrm.GetAttribute("SelectedDuration") as ParametersManager.Valorizations.Attributes.DoubleAttribute;
                            selectedRateAttr = samplingRatePrm.GetAttribute("SelectedRate") as ParametersManager.Valorizations.Attributes.DoubleAttribute;
                            selectedPresetRateAttr = samplingRatePrm.GetAttribute("SelectedPresetRate") as ParametersManager.Valorizations.Attributes.StringAttribute;
                        }
                        ParametersManager.Valorizations.Parameters.IParameter parametersSettingsPrm = scopeSubConfig.GetParameter("ParametersSetting");
                        if (parametersSettingsPrm != null)
                        {
                            parametersSettingsDeviceNamesAttr = parametersSettingsPrm.GetAttribute("ParameterDeviceNamesList") as ParametersManager.Valorizations.Attributes.ListOfStringsAttribute;
                            parametersSettingsPathsAttr = parametersSettingsPrm.GetAttribute("ParametersList") as ParametersManager.Valorizations.Attributes.ListOfStringsAttribute;
                            parametersSettingsValuesAttr = parametersSettingsPrm.GetAttribute("ParametersValues") as ParametersManager.Valorizations.Attributes.ListOfStringsAttribute;
                        }
                        ParametersManager.Valorizations.Parameters.IParameter captureDataPrm = scopeSubConfig.GetParameter("CaptureData");
                        if (captureDataPrm != null)
                        {
                            captureDataEnabledAttr = captureDataPrm.GetAttribute("CaptureDataEnable") as ParametersManager.Valorizations.Attributes.BooleanAttribute;
                            captureDataDeviceNamesAttr = captureDataPrm.GetAttribute("ParameterDeviceNamesList") as ParametersManager.Valorizations.Attributes.ListOfStringsAttribute;
                            captureDataPathsAttr = captureDataPrm.GetAttribute("ParametersList") as ParametersManager.Valorizations.Attributes.ListOfStringsAttribute;
                            captureDataValuesAttr = captureDataPrm.GetAttribute("ParametersValues") as ParametersManager.Valorizations.Attributes.ListOfStringsAttribute;
                        }

                        // All ten attributes must be non-null. Some are read through properties
                        // and some through fields, but the properties return those same fields.
                        if (
                            this.SelectedDurationAttr != null &&
                            this.selectedRateAttr != null &&
                            this.selectedPresetRateAttr != null &&

                            this.ParametersSettingsDeviceNamesAttr != null &&
                            this.ParametersSettingsPathsAttr != null &&
                            this.ParametersSettingsValuesAttr != null &&

                            this.CaptureDataEnabledAttr != null &&
                            this.CaptureDataDeviceNamesAttr != null &&
                            this.CaptureDataPathsAttr != null &&
                            this.CaptureDataValuesAttr != null
                            )
                        {
                            result = true;
                        }

                        // Child configurations load even when an attribute was missing, so they
                        // are populated whatever the overall result.
                        result &= channelsConfig.GetAttributes();
                        // The triggers configuration loads even after the channels configuration
                        // failed, because &= evaluates both sides.
                        result &= triggersConfig.GetAttributes();
                    }
                }
            }
            // True only when the ten attributes and both child configurations were found. When
            // ScopeConfig, the type name or the type's Scope configuration is missing, the
            // children are not loaded at all.
            return result;
        }
    }
}

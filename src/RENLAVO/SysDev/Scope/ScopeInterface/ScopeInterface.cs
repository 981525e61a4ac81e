/*
 * Reads scope trigger settings from the "ScopeConfig" configuration of a parameters-manager model
 * and keeps the attribute objects it finds so callers can read them. ScopeTriggerAttributes walks
 * a path built from a given type name, display name and trigger number.
 * ActiveScopeTriggerAttributes first reads which type and display are selected, then reads trigger
 * 1 as the start trigger and trigger 2 as the stop trigger. Both readers store each condition
 * parameter they find as a TriggerConditionAttributes record of eleven typed attributes, one slot
 * per Condition1 to Condition10. Callers construct a reader, call GetAttributes, check its
 * boolean, and only then read the properties; before that call every property is null.
 */
#region Using directives

using System;

using ArchitectureLayer.Architecture;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


#endregion

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Reads one trigger's delay, filter and up to ten conditions for a given scope type and
    /// display name.
    /// </summary>
    public class ScopeTriggerAttributes : ScopeAttributes
    {
        // attributes
        private readonly int scopeTriggerId = -1;

        /// <summary>
        /// The type name starts all four sub-configuration names in the walk, and the display name
        /// is added to the last two. A null name adds nothing to the concatenated string rather
        /// than throwing, so the lookup simply uses a shorter name.
        /// </summary>
        private readonly string scopeTypeName;
        private readonly string scopeDisplayName;
        /// <summary>
        /// Ten slots match the Condition1 to Condition10 parameters read in GetAttributes; missing
        /// ones stay null.
        /// </summary>
        private readonly TriggerConditionAttributes[] triggerConditionsArray = new TriggerConditionAttributes[10];

        /// <summary>
        /// Stays null until GetAttributes reaches the trigger configuration. Because it is read
        /// with "as", an attribute that exists but is not a DoubleAttribute also leaves it null.
        /// </summary>
        private DoubleAttribute selectedDelayAttr;
        public DoubleAttribute SelectedDelayAttr
        {
            get { return selectedDelayAttr; }
        }
        /// <summary>
        /// Set in the same step as the delay and under the same rule: null when the attribute is
        /// missing or has another type.
        /// </summary>
        private DoubleAttribute selectedFilterAttr;
        public DoubleAttribute SelectedFilterAttr
        {
            get { return selectedFilterAttr; }
        }

        /// <summary>
        /// Returns the field's own array instance, so callers see slots written by later
        /// GetAttributes calls, and anything they store in it changes this object.
        /// </summary>
        public TriggerConditionAttributes[] TriggerConditionsArray
        {
            get { return triggerConditionsArray; }
        }

        /// <summary>
        /// Only stores the names and the trigger number, and nothing is read from the model here.
        /// The only constructor always sets the trigger number, so the -1 initializer never
        /// survives it. The number is appended as decimal text, e.g. 1 gives the suffix "Trigger1".
        /// </summary>
        public ScopeTriggerAttributes(IParametersManagerPort scopeIntPM, string scTypeName, string scDisplayName, int scTriggerId) : base(scopeIntPM)
        {
            this.scopeTypeName = scTypeName;
            this.scopeDisplayName = scDisplayName;
            this.scopeTriggerId = scTriggerId;
        }

        /// <summary>
        /// Returns true only when the whole configuration path exists, delay and filter are
        /// present, and all ten conditions exist with every attribute.
        /// </summary>
        public override bool GetAttributes()
        {
            // Starting false means a missing model or any missing configuration level returns
            // false without touching the delay, filter or condition slots.
            bool retVal = false;
            // ScopeModel comes from the ScopeAttributes base class; a null model fails the read at
            // once.
            if (ScopeModel != null)
            {
                // Every lookup after this one is relative to this root configuration, one nesting
                // level per step.
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfig != null)
                {
                    // Sub-configuration names are built from the type name, e.g. type "Slow" and
                    // display "Main" with trigger 1 give SlowScope, SlowTriggers, SlowMainTriggers
                    // and SlowMainTrigger1.
                    IConfiguration scopeTypeConfig = scopeConfig.GetSubConfiguration(scopeTypeName + "Scope");
                    if (scopeTypeConfig != null)
                    {
                        IConfiguration scopeTypeTriggersConfig = scopeTypeConfig.GetSubConfiguration(scopeTypeName + "Triggers");
                        if (scopeTypeTriggersConfig != null)
                        {
                            IConfiguration scopeDispTypeTriggersConfig = scopeTypeTriggersConfig.GetSubConfiguration(scopeTypeName + scopeDisplayName + "Triggers");
                            if (scopeDispTypeTriggersConfig != null)
                            {
                                IConfiguration scopeDispTypeTriggerConfig = scopeDispTypeTriggersConfig.GetSubConfiguration(scopeTypeName + scopeDisplayName + "Trigger" + this.scopeTriggerId);
                                if (scopeDispTypeTriggerConfig != null)
                                {
                                    // A failed GetAttribute or a type mismatch both give null
                                    // here, and the check below treats them alike.
                                    this.selectedDelayAttr = scopeDispTypeTriggerConfig.GetAttribute("SelectedDelay") as DoubleAttribute;
                                    this.selectedFilterAttr = scopeDispTypeTriggerConfig.GetAttribute("SelectedFilter") as DoubleAttribute;
                                    // This starts the result; each condition below can only turn
                                    // it false, never back to true.
                                    if ((this.selectedDelayAttr != null) && (this.selectedFilterAttr != null))
                                    {
                                        retVal = true;
                                    }
                                    // Conditions are still read after a failure, so the array is
                                    // filled as far as the model allows even when false is
                                    // returned.
                                    for (int i = 0; i < 10; ++i)
                                    {
                                        // Parameter names are one-based, so slot i holds
                                        // Condition(i + 1), e.g. slot 0 holds Condition1.
                                        IParameter triggerCondition = scopeDispTypeTriggerConfig.GetParameter("Condition" + (i + 1).ToString());
                                        // A missing parameter leaves its slot untouched. On a
                                        // first call that slot is null; on a repeated call it
                                        // keeps the record built by an earlier call.
                                        if (triggerCondition != null)
                                        {
                                            // Each found condition gets a new record on every
                                            // call, so a record a caller read earlier is not
                                            // updated by this call.
                                            triggerConditionsArray[i] = new TriggerConditionAttributes();
                                            // Eleven attributes are read by fixed names. Selected
                                            // and Triggered must be BooleanAttribute and all
                                            // others StringAttribute, or they come back null.
                                            triggerConditionsArray[i].ParameterDeviceName = triggerCondition.GetAttribute("ParameterDeviceName") as StringAttribute;
                                            triggerConditionsArray[i].ParameterPath = triggerCondition.GetAttribute("ParameterPath") as StringAttribute;
                                            triggerConditionsArray[i].SelectedAttr = triggerCondition.GetAttribute("Selected") as BooleanAttribute;
                                            triggerConditionsArray[i].TypeAttr = triggerCondition.GetAttribute("Type") as StringAttribute;
                                            triggerConditionsArray[i].LinkWithNextConditionAttr = triggerCondition.GetAttribute("LinkWithNextCondition") as StringAttribute;
                                            triggerConditionsArray[i].Value1Attr = triggerCondition.GetAttribute("Value1") as StringAttribute;
                                            triggerConditionsArray[i].Value2Attr = triggerCondition.GetAttribute("Value2") as StringAttribute;
                                            triggerConditionsArray[i].Value3Attr = triggerCondition.GetAttribute("Value3") as StringAttribute;
                                            triggerConditionsArray[i].Value4Attr = triggerCondition.GetAttribute("Value4") as StringAttribute;
                                            triggerConditionsArray[i].Value5Attr = triggerCondition.GetAttribute("Value5") as StringAttribute;
                                            triggerConditionsArray[i].TriggeredAttr = triggerCondition.GetAttribute("Triggered") as BooleanAttribute;

                                            // All eleven must be non-null. E.g. a condition
                                            // lacking Value5 sets the result false, but its record
                                            // stays in the array with Value5Attr null.
                                            if (   (triggerConditionsArray[i].ParameterDeviceName != null)
                                                && (triggerConditionsArray[i].ParameterPath != null)
                                                && (triggerConditionsArray[i].SelectedAttr != null)
                                                && (triggerConditionsArray[i].TypeAttr != null)
                                                && (triggerConditionsArray[i].LinkWithNextConditionAttr != null)
                                                && (triggerConditionsArray[i].Value1Attr != null)
                                                && (triggerConditionsArray[i].Value2Attr != null)
                                                && (triggerConditionsArray[i].Value3Attr != null)
                                                && (triggerConditionsArray[i].Value4Attr != null)
                                                && (triggerConditionsArray[i].Value5Attr != null)
                                                && (triggerConditionsArray[i].TriggeredAttr != null)
                                                )
                                            {
                                               // A complete condition leaves the running result
                                               // unchanged.
                                               retVal = retVal;
                                            }
                                            else
                                            {
                                                // This is the only place, apart from a missing
                                                // parameter, where the loop clears the result; the
                                                // loop never sets it back to true.
                                                retVal = false;
                                            }
                                        }
                                        else
                                        {
                                            // A missing condition parameter makes the whole read
                                            // fail, so all ten must be defined.
                                            retVal = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Example: delay and filter present, Condition1 to Condition9 complete, Condition10
            // absent gives false, with slots 0 to 8 filled and slot 9 unchanged.
            return retVal;
        }
    }

    /// <summary>
    /// Reads the start and stop triggers for the scope type and display mode currently selected in
    /// the model.
    /// </summary>
    public class ActiveScopeTriggerAttributes : ScopeAttributes
    {
        // attributes
        private StringAttribute selectedScopeTypeAttr;
        /// <summary>
        /// Set from the selected-display configuration and not checked, so a null mode does not
        /// affect the returned result.
        /// </summary>
        private StringAttribute selectedDisplayModeAttr;
        private StringAttribute selectedModeAttr;
        /// <summary>
        /// The start and stop delay and filter fields stay null when their trigger configuration is
        /// missing. They are not checked, so they can be null even when GetAttributes returns true.
        /// </summary>
        private DoubleAttribute startSelectedDelayAttr;
        private DoubleAttribute stopSelectedDelayAttr;
        private DoubleAttribute startSelectedFilterAttr;
        private DoubleAttribute stopSelectedFilterAttr;
        /// <summary>
        /// Neither condition array is cleared between calls, so a slot missing in a later read
        /// keeps the record from an earlier one.
        /// </summary>
        private TriggerConditionAttributes[] startTriggerConditionsAttrs;
        private TriggerConditionAttributes[] stopTriggerConditionsAttrs;

        public StringAttribute SelectedScopeTypeAttr
        {
            get { return selectedScopeTypeAttr; }
        }
        public StringAttribute SelectedDisplayModeAttr
        {
            get { return selectedDisplayModeAttr; }
        }
        public StringAttribute SelectedModeAttr
        {
            get { return selectedModeAttr; }
        }
        /// <summary>
        /// All getters return the current field values, which each GetAttributes call overwrites
        /// for every level it reaches and leaves as they were for levels it does not reach.
        /// </summary>
        public DoubleAttribute StartSelectedDelayAttr
        {
            get { return startSelectedDelayAttr; }
        }
        public DoubleAttribute StopSelectedDelayAttr
        {
            get { return stopSelectedDelayAttr; }
        }
        public DoubleAttribute StartSelectedFilterAttr
        {
            get { return startSelectedFilterAttr; }
        }
        public DoubleAttribute StopSelectedFilterAttr
        {
            get { return stopSelectedFilterAttr; }
        }
        /// <summary>
        /// Returns the array instance itself, as for the start array below.
        /// </summary>
        public TriggerConditionAttributes[] StopTriggerConditionsAttrs
        {
            get { return stopTriggerConditionsAttrs; }
        }
        public TriggerConditionAttributes[] StartTriggerConditionsAttrs
        {
            get { return startTriggerConditionsAttrs; }
        }

        /// <summary>
        /// The arrays are created once here and reused by every GetAttributes call.
        /// </summary>
        public ActiveScopeTriggerAttributes(IParametersManagerPort scopeIntPM) : base(scopeIntPM)
        {
            // Both arrays have ten slots matching Condition1 to Condition10; slots for missing
            // conditions stay null.
            this.startTriggerConditionsAttrs = new TriggerConditionAttributes[10];
            this.stopTriggerConditionsAttrs = new TriggerConditionAttributes[10];
        }
       
        /// <summary>
        /// Returns true only when the start trigger has Condition1 and no start or stop condition
        /// that exists lacks an attribute; missing later conditions are allowed.
        /// </summary>
        public override bool GetAttributes()
        {
            // False is kept unless the start trigger's Condition1 is found; every missing level
            // above that point therefore gives false.
            bool retVal = false;
            if (ScopeModel != null)
            {
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfig != null)
                {
                    // The selected type is an attribute on the root configuration; it chooses
                    // which sub-configuration the rest of the walk uses.
                    this.selectedScopeTypeAttr = scopeConfig.GetAttribute("SelectedScopeType") as StringAttribute;
                    if (this.selectedScopeTypeAttr != null)
                    {
                        // The selected type name is used directly as the sub-configuration name,
                        // e.g. SlowScope.
                        IConfiguration scopeTypeConfig = scopeConfig.GetSubConfiguration(this.selectedScopeTypeAttr.AsString());
                        // AsString is called again below for the prefix, so the selected value
                        // decides both the sub-configuration name and the prefix.
                        if (scopeTypeConfig != null)
                        {
                            // The prefix is taken from the selected value, not from the
                            // configuration found. E.g. a selected value "OtherScope" looks for
                            // "FastTriggers" inside "OtherScope".
                            string scopePrefix = null;

                            // Any selected type other than SlowScope is treated as Fast for the
                            // prefix.
                            if (this.selectedScopeTypeAttr.AsString().Equals("SlowScope"))
                            {
                                scopePrefix = "Slow";
                            }
                            else
                            {
                                scopePrefix = "Fast";
                            }

                            // E.g. "SlowScope" leads to "SlowTriggers", and any other value leads
                            // to "FastTriggers".
                            IConfiguration scopeTypeTriggersConfig = scopeTypeConfig.GetSubConfiguration(scopePrefix + "Triggers");
                            if (scopeTypeTriggersConfig != null)
                            {
                                // The selected display is read from the triggers configuration
                                // rather than the root, so it is separate for each scope type.
                                this.selectedDisplayModeAttr = scopeTypeTriggersConfig.GetAttribute("SelectedDisplay") as StringAttribute;
                                if (this.selectedDisplayModeAttr != null)
                                {
                                    // The display-mode configuration name joins prefix, display
                                    // value and Triggers, e.g. Slow, Main and Triggers give
                                    // SlowMainTriggers.
                                    IConfiguration scopeDispModeTriggersConfig = scopeTypeTriggersConfig.GetSubConfiguration(scopePrefix + this.selectedDisplayModeAttr.AsString() + "Triggers");
                                    if (scopeDispModeTriggersConfig != null)
                                    {
                                        this.selectedModeAttr = scopeDispModeTriggersConfig.GetAttribute("SelectedMode") as StringAttribute;
                                        // Trigger 1 is the start trigger and trigger 2 the stop
                                        // trigger, e.g. SlowMainTrigger1 and SlowMainTrigger2.
                                        IConfiguration scopeDispModeStartTriggerConfig = scopeDispModeTriggersConfig.GetSubConfiguration(scopePrefix + this.selectedDisplayModeAttr.AsString() + "Trigger" + 1);
                                        // The stop trigger is looked up even when the start
                                        // trigger is missing. Its values are then still stored,
                                        // but the result stays false.
                                        IConfiguration scopeDispModeStopTriggerConfig = scopeDispModeTriggersConfig.GetSubConfiguration(scopePrefix + this.selectedDisplayModeAttr.AsString() + "Trigger" + 2);
                                        if (scopeDispModeStartTriggerConfig != null)
                                        {
                                            // Unlike ScopeTriggerAttributes, a missing start delay
                                            // or filter does not fail the read.
                                            this.startSelectedDelayAttr = scopeDispModeStartTriggerConfig.GetAttribute("SelectedDelay") as DoubleAttribute;
                                            this.startSelectedFilterAttr = scopeDispModeStartTriggerConfig.GetAttribute("SelectedFilter") as DoubleAttribute;
                                            // Missing conditions here are skipped without failing
                                            // the read, except Condition1, whose absence leaves
                                            // the result false.
                                            for (int i = 0; i < 10; ++i)
                                            {
                                                IParameter triggerCondition = scopeDispModeStartTriggerConfig.GetParameter("Condition" + (i + 1).ToString());
                                                if (triggerCondition != null)
                                                {
                                                    // Success hinges on Condition1 of the start trigger;
                                                    // without it the result stays false.
                                                    if (i == 0)
                                                    {
                                                        // The result is set true before Condition1 is
                                                        // checked. The check just below can clear it again,
                                                        // and later conditions can clear it too.
                                                        retVal = true;
                                                    }
                                                    // Same eleven-attribute read as in
                                                    // ScopeTriggerAttributes, with the same type rules
                                                    // for each attribute.
                                                    this.startTriggerConditionsAttrs[i] = new TriggerConditionAttributes();
                                                    this.startTriggerConditionsAttrs[i].ParameterDeviceName = triggerCondition.GetAttribute("ParameterDeviceName") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].ParameterPath = triggerCondition.GetAttribute("ParameterPath") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].SelectedAttr = triggerCondition.GetAttribute("Selected") as BooleanAttribute;
                                                    this.startTriggerConditionsAttrs[i].TypeAttr = triggerCondition.GetAttribute("Type") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].LinkWithNextConditionAttr = triggerCondition.GetAttribute("LinkWithNextCondition") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].Value1Attr = triggerCondition.GetAttribute("Value1") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].Value2Attr = triggerCondition.GetAttribute("Value2") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].Value3Attr = triggerCondition.GetAttribute("Value3") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].Value4Attr = triggerCondition.GetAttribute("Value4") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].Value5Attr = triggerCondition.GetAttribute("Value5") as StringAttribute;
                                                    this.startTriggerConditionsAttrs[i].TriggeredAttr = triggerCondition.GetAttribute("Triggered") as BooleanAttribute;

                                                    if (   (this.startTriggerConditionsAttrs[i].ParameterDeviceName != null)
                                                        && (this.startTriggerConditionsAttrs[i].ParameterPath != null)
                                                        && (this.startTriggerConditionsAttrs[i].SelectedAttr != null)
                                                        && (this.startTriggerConditionsAttrs[i].TypeAttr != null)
                                                        && (this.startTriggerConditionsAttrs[i].LinkWithNextConditionAttr != null)
                                                        && (this.startTriggerConditionsAttrs[i].Value1Attr != null)
                                                        && (this.startTriggerConditionsAttrs[i].Value2Attr != null)
                                                        && (this.startTriggerConditionsAttrs[i].Value3Attr != null)
                                                        && (this.startTriggerConditionsAttrs[i].Value4Attr != null)
                                                        && (this.startTriggerConditionsAttrs[i].Value5Attr != null)
                                                        && (this.startTriggerConditionsAttrs[i].TriggeredAttr != null)
                                                        )
                                                    {
                                                        // A complete condition leaves the running result
                                                        // unchanged.
                                                        retVal = retVal;
                                                    }
                                                    else
                                                    {
                                                        // Example: Condition1 complete and Condition3
                                                        // lacking Type gives false, and slot 2 keeps the
                                                        // record with TypeAttr null.
                                                        retVal = false;
                                                    }
                                                }
                                            }
                                        }
                                        // The stop trigger is read independently of the start
                                        // trigger, but it can only clear the result, never set it.
                                        if (scopeDispModeStopTriggerConfig != null)
                                        {
                                            // Stop delay and filter are stored but not checked,
                                            // like the start ones.
                                            this.stopSelectedDelayAttr = scopeDispModeStopTriggerConfig.GetAttribute("SelectedDelay") as DoubleAttribute;
                                            this.stopSelectedFilterAttr = scopeDispModeStopTriggerConfig.GetAttribute("SelectedFilter") as DoubleAttribute;
                                            for (int i = 0; i < 10; ++i)
                                            {
                                                IParameter triggerCondition = scopeDispModeStopTriggerConfig.GetParameter("Condition" + (i + 1).ToString());
                                                // Unlike the start trigger, no stop condition is
                                                // required, so an empty stop trigger does not fail
                                                // the read.
                                                if (triggerCondition != null)
                                                {
                                                    this.stopTriggerConditionsAttrs[i] = new TriggerConditionAttributes();
                                                    this.stopTriggerConditionsAttrs[i].ParameterDeviceName = triggerCondition.GetAttribute("ParameterDeviceName") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].ParameterPath = triggerCondition.GetAttribute("ParameterPath") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].SelectedAttr = triggerCondition.GetAttribute("Selected") as BooleanAttribute;
                                                    this.stopTriggerConditionsAttrs[i].TypeAttr = triggerCondition.GetAttribute("Type") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].LinkWithNextConditionAttr = triggerCondition.GetAttribute("LinkWithNextCondition") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].Value1Attr = triggerCondition.GetAttribute("Value1") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].Value2Attr = triggerCondition.GetAttribute("Value2") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].Value3Attr = triggerCondition.GetAttribute("Value3") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].Value4Attr = triggerCondition.GetAttribute("Value4") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].Value5Attr = triggerCondition.GetAttribute("Value5") as StringAttribute;
                                                    this.stopTriggerConditionsAttrs[i].TriggeredAttr = triggerCondition.GetAttribute("Triggered") as BooleanAttribute;

                                                    if ((this.stopTriggerConditionsAttrs[i].ParameterDeviceName != null)
                                                        && (this.stopTriggerConditionsAttrs[i].ParameterPath != null)
                                                        && (this.stopTriggerConditionsAttrs[i].SelectedAttr != null)
                                                        && (this.stopTriggerConditionsAttrs[i].TypeAttr != null)
                                                        && (this.stopTriggerConditionsAttrs[i].LinkWithNextConditionAttr != null)
                                                        && (this.stopTriggerConditionsAttrs[i].Value1Attr != null)
                                                        && (this.stopTriggerConditionsAttrs[i].Value2Attr != null)
                                                        && (this.stopTriggerConditionsAttrs[i].Value3Attr != null)
                                                        && (this.stopTriggerConditionsAttrs[i].Value4Attr != null)
                                                        && (this.stopTriggerConditionsAttrs[i].Value5Attr != null)
                                                        && (this.stopTriggerConditionsAttrs[i].TriggeredAttr != null)
                                                        )
                                                    {
                                                        // A complete stop condition leaves the result as the
                                                        // start trigger left it.
                                                        retVal = retVal;
                                                    }
                                                    else
                                                    {
                                                        // An incomplete stop condition fails the whole read,
                                                        // even when the start trigger was complete.
                                                        retVal = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // Example: start Condition1 complete, no other start conditions, and no stop trigger
            // configuration gives true, with the stop delay, filter and conditions left as they
            // were.
            return retVal;
        }
    }

    /// <summary>
    /// Holds the attributes of one trigger condition, as filled by both readers above. It does no
    /// checks itself; each reader decides whether a record counts as complete.
    /// </summary>
    public class TriggerConditionAttributes
    {
        /// <summary>
        /// These two lack the Attr suffix but are filled the same way: null when the attribute is
        /// missing or is not a StringAttribute.
        /// </summary>
        public StringAttribute ParameterDeviceName { get; set; }
        public StringAttribute ParameterPath { get; set; }

        /// <summary>
        /// Using this property is a compile error; the filter is read per trigger instead.
        /// </summary>
        [Obsolete("Filter is now global, please use ScopeTriggerAttributes.SelectedFilterAttr", true)]
        public DoubleAttribute SelectedFilterAttr { get; set; }
        /// <summary>
        /// Read from the attribute named "Selected" as a BooleanAttribute.
        /// </summary>
        public BooleanAttribute SelectedAttr { get; set; }
        public StringAttribute TypeAttr { get; set; }
        /// <summary>
        /// Read as a string attribute; the readers only require that it exists and never look at
        /// its value.
        /// </summary>
        public StringAttribute LinkWithNextConditionAttr { get; set; }
        /// <summary>
        /// Value1 to Value5 are all strings, and each must be present for the record to pass the
        /// completeness check.
        /// </summary>
        public StringAttribute Value1Attr { get; set; }
        public StringAttribute Value2Attr { get; set; }
        public StringAttribute Value3Attr { get; set; }
        public StringAttribute Value4Attr { get; set; }
        public StringAttribute Value5Attr { get; set; }
        /// <summary>
        /// Read from "Triggered" as a BooleanAttribute and, like the other ten, required for a
        /// complete record.
        /// </summary>
        public BooleanAttribute TriggeredAttr { get; set; }
    }
}

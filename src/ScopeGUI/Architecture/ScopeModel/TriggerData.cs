/*
 * Holds the condition slots of one acquisition trigger, built from a trigger configuration.
 * Construction reads the delay and filter attributes and creates one TriggerCondition per
 * configuration parameter, and the Delay and Filter setters write changes back to those
 * attributes. AddParameter fills the first free slot or a given slot, and ModifyParameter
 * overwrites the slot holding a given path and device. RemoveParameter shifts later slots down so
 * the remaining filled slots close the gap, then clears the last one. None of these methods adds
 * or removes list entries, so the number of slots stays as loaded.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// TriggerData class transcribes the trigger data used to make the acquisition.
    /// </summary>
    public class TriggerData
    {
        #region Attributes

        /// <summary>
        /// Source of the delay and filter attributes and of the parameters that become condition
        /// slots; it is read once, in LoadModel.
        /// </summary>
        private readonly IConfiguration triggerConfiguration;
        /// <summary>
        /// Condition slots in configuration parameter order. Slots are filled and emptied in place,
        /// and a slot counts as free when its device name and path are both null or empty.
        /// </summary>
        private readonly List<TriggerCondition> conditions = new List<TriggerCondition>();
        private double delay;
        /// <summary>
        /// Configuration attributes mirrored by the delay and filter fields; the property setters
        /// push new values into them.
        /// </summary>
        private DoubleAttribute modelDelay;
        private DoubleAttribute modelFilter;
        private readonly string triggerId;
        /// <summary>
        /// Handed, together with scopeType, to each TriggerCondition created in LoadModel.
        /// </summary>
        private readonly Services.ServiceManager serviceManager;
        private readonly ScopeType scopeType;
        private double filter;

        #endregion
        #region Constructeur

        /// <summary>
        /// Constructor
        /// </summary>
        public TriggerData(IConfiguration triggerConfiguration, Services.ServiceManager serviceManager, ScopeType scopeType)
        {
            this.triggerConfiguration = triggerConfiguration;
            triggerId = triggerConfiguration.Id;
            this.serviceManager = serviceManager;
            this.scopeType = scopeType;
            // Must come after serviceManager and scopeType are assigned, because LoadModel passes
            // them to every TriggerCondition it creates.
            LoadModel();
        }

        #endregion

        #region Properties

        public double Delay
        {
            get { return delay; }
            set
            {
                // The attribute is written only when the value changes, by exact double
                // comparison, so setting the same value again leaves the model untouched.
                if (delay != value)
                {
                    delay = value;
                    modelDelay.Value = delay;
                }
            }
        }
        
        public double Filter
        {
            get { return filter; }
            set
            {
                if (filter != value)
                {
                    filter = value;
                    modelFilter.Value = filter;
                }
            }
        }

        /// <summary>
        /// Returns the internal list itself, so changes made through it act directly on this
        /// trigger's slots.
        /// </summary>
        public List<TriggerCondition> Conditions
        {
            get { return conditions; }
        }

        public string TriggerId
        {
            get { return triggerId; }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Private method to build the object model of the trigger.
        /// </summary>
        private void LoadModel()
        {
            // Both attributes must be present and be DoubleAttribute instances, because their
            // Value is read immediately.
            modelDelay = (DoubleAttribute)triggerConfiguration.GetAttribute("SelectedDelay");
            delay = modelDelay.Value;
            modelFilter = triggerConfiguration.GetAttribute("SelectedFilter") as DoubleAttribute;
            filter = modelFilter.Value;
            // One slot per parameter, in the order the configuration returns them. That order
            // fixes the slot indexes used by the index overload of AddParameter and by
            // RemoveParameter's shifting.
            foreach (var parameter in triggerConfiguration.GetParameters())
            {
                var condition = new TriggerCondition(parameter, serviceManager, scopeType);
                conditions.Add(condition);
            }
        }

        #endregion

        /// <summary>
        /// Internal method, to add the trigger parameter information to the first free condition.
        /// </summary>
        internal bool AddParameter(TriggerParameterInfo parameterInfo)
        {
            // Slot index, needed to reach the previous slot when linking.
            var i = 0;
            foreach (var condition in conditions)
            {
                if (string.IsNullOrEmpty(condition.ParameterDeviceName) && string.IsNullOrEmpty(condition.ParameterPath))
                {
                    condition.ParameterPath = parameterInfo.Path;
                    condition.Enabled = parameterInfo.Enabled;
                    // The newly filled slot is the last filled one, so it has no successor to link
                    // to.
                    condition.Linked = false;
                    condition.Type = parameterInfo.Type;
                    condition.Value1 = parameterInfo.HighLevel;
                    condition.Value2 = parameterInfo.LowLevel;
                    condition.ParameterDeviceName = parameterInfo.DeviceName;
                    condition.ParameterId = parameterInfo.Id;
                    condition.LinkType = parameterInfo.ConditionLinkWithNext;
                    condition.TriggerParameter = parameterInfo;
                    // Chains the previous slot to this one. Example: with slots 0 and 1 filled and
                    // slot 2 free, slot 2 takes the parameter and slot 1 gets Linked = true;
                    // filling slot 0 touches no neighbour.
                    if (i > 0)
                    {
                        conditions[i - 1].Linked = true;
                    }
                    return true;
                }
                i++;

            }
            // Reached when every slot is taken or the list is empty, in which case the parameter
            // is not added.
            return false;
        }

        /// <summary>
        /// Overwrites the slot at index whether or not it is occupied, and leaves the neighbours'
        /// Linked flags unchanged. An empty list gives false, and an index outside a non-empty list
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        internal bool AddParameter(TriggerParameterInfo parameterInfo, int index)
        {
            TriggerCondition condition = null;
            if (conditions.Count > 0)
            {
                condition = conditions[index];
            }

            if (condition != null)
            {
                condition.ParameterPath = parameterInfo.Path;
                condition.Enabled = parameterInfo.Enabled;
                condition.Linked = false;
                condition.Type = parameterInfo.Type;
                condition.Value1 = parameterInfo.HighLevel;
                condition.Value2 = parameterInfo.LowLevel;
                condition.ParameterDeviceName = parameterInfo.DeviceName;
                condition.ParameterId = parameterInfo.Id;
                condition.LinkType = parameterInfo.ConditionLinkWithNext;
                condition.TriggerParameter = parameterInfo;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Replaces the first slot whose path and device name equal the old ones (ordinal,
        /// case-sensitive comparison) with the new parameter, and returns false if no slot matches.
        /// Linked is reset on that slot only.
        /// </summary>
        internal bool ModifyParameter(TriggerParameterInfo oldParameterInfo, TriggerParameterInfo newParameterInfo)
        {
            foreach (var condition in conditions)
            {
                // The emptiness checks pass over free slots before Equals is called on their
                // values.
                if (!string.IsNullOrEmpty(condition.ParameterDeviceName) && !string.IsNullOrEmpty(condition.ParameterPath) && condition.ParameterPath.Equals(oldParameterInfo.Path) && condition.ParameterDeviceName.Equals(oldParameterInfo.DeviceName))
                {
                    condition.ParameterPath = newParameterInfo.Path;
                    condition.Enabled = newParameterInfo.Enabled;
                    condition.Linked = false;
                    condition.Type = newParameterInfo.Type;
                    condition.Value1 = newParameterInfo.HighLevel;
                    condition.Value2 = newParameterInfo.LowLevel;
                    condition.ParameterDeviceName = newParameterInfo.DeviceName;
                    condition.ParameterId = newParameterInfo.Id;
                    condition.LinkType = newParameterInfo.ConditionLinkWithNext;
                    condition.TriggerParameter = newParameterInfo;
                    return true;
                }


            }
            return false;
        }

        /// <summary>
        /// Removes a parameter by shifting every later slot one place down and clearing the last
        /// slot. Example with slots A, B, C and removing B: the match is at i = 1 and C is copied
        /// into slot 1. The loop then ends, because i + 1 must stay below 3, and slot 2 is cleared,
        /// giving A, C, free.
        /// </summary>
        internal bool RemoveParameter(TriggerParameterInfo parameterInfo)
        {
            int i;
            var res = false;
            // The loop stops one short of the last slot because each step reads slot i + 1.
            for (i = 0; i + 1 < conditions.Count; i++)
            {
                if (conditions[i].ParameterPath.Equals(parameterInfo.Path) && conditions[i].ParameterDeviceName.Equals(parameterInfo.DeviceName))
                {
                    res = true;
                }
                // Once a match is found res stays true, so this slot and every later one take
                // their successor's values.
                if (res)
                {
                    // LinkType is part of the shift, so it moves along with its parameter.
                    conditions[i].ParameterPath = conditions[i + 1].ParameterPath;
                    conditions[i].LinkType = conditions[i + 1].LinkType;
                    conditions[i].Enabled = conditions[i + 1].Enabled;
                    conditions[i].Type = conditions[i + 1].Type;
                    conditions[i].Linked = conditions[i + 1].Linked;
                    conditions[i].Value1 = conditions[i + 1].Value1;
                    conditions[i].Value2 = conditions[i + 1].Value2;
                    conditions[i].ParameterDeviceName = conditions[i + 1].ParameterDeviceName;
                    conditions[i].ParameterId = conditions[i + 1].ParameterId;
                    conditions[i].TriggerParameter = conditions[i + 1].TriggerParameter;


                }


            }
            // The last slot is never compared inside the loop, so it is checked here. It is the
            // slot cleared both when it was the match itself and when a shift has happened.
            i = conditions.Count - 1;
            if (!res && string.Equals(conditions[i].ParameterPath, parameterInfo.Path) && string.Equals(conditions[i].ParameterDeviceName, parameterInfo.DeviceName))
            {
                res = true;
            }
            // Clearing the path and device name marks the slot free for AddParameter; Type and
            // LinkType keep their old values.
            if (res)
            {
                conditions[i].ParameterPath = string.Empty;
                conditions[i].Enabled = false;
                conditions[i].Linked = false;
                conditions[i].Value1 = string.Empty;
                conditions[i].Value2 = string.Empty;
                conditions[i].ParameterDeviceName = string.Empty;
                conditions[i].ParameterId = string.Empty;
                conditions[i].TriggerParameter = null;
            }
            return res;
        }
    }
}

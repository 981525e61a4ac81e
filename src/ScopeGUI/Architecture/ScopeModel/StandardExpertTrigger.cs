/*
 * Loads the trigger settings of one scope and trigger type from a configuration. These are a
 * selected mode, matched against the trigger mode list of the scope configuration service, and two
 * TriggerData objects built from the Trigger1 and Trigger2 sub-configurations. Property access and
 * loading all go through one lock. The mode setter writes the chosen mode's Id back to the
 * SelectedMode attribute.
 */
using System;
using System.Collections.Generic;
using ScopeGUI.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class StandardExpertTrigger
    {
        private readonly ScopeType scopeType;
        private readonly IConfiguration triggerConfiguration;

        private EnumDataObject mode;

        private StringAttribute modelMode;

        private string type;

        private readonly ServiceManager serviceManager;

        /// <summary>
        /// LoadModel fills this with two entries: Trigger1 at index 0 and Trigger2 at index 1.
        /// </summary>
        private List<TriggerData> triggerList = new List<TriggerData>(2);

        private readonly object loadingLocker = new object();

        public StandardExpertTrigger(ScopeType scopeType, string type, IConfiguration triggerConfiguration, ServiceManager serviceManager)
        {
            this.scopeType = scopeType;
            this.triggerConfiguration = triggerConfiguration;

            this.type = type;
            this.serviceManager = serviceManager;

            LoadModel();
        }

        public EnumDataObject Mode
        {
            get
            {
                lock (loadingLocker)
                {
                    return mode;
                }
            }
            set
            {
                lock (loadingLocker)
                {
                    // A null mode is ignored. A different object updates the cache and stores its
                    // Id in the model, while assigning the same reference does nothing.
                    if (value != null)
                    {
                        if (mode != value)
                        {
                            mode = value;
                            modelMode.Value = mode.Id;
                        }
                    }
                }
            }
        }

        public string Type
        {
            get
            {
                lock (loadingLocker)
                {
                    return type;
                }
            }
            set
            {
                lock (loadingLocker)
                {
                    type = value;
                }
            }
        }

        public List<TriggerData> TriggerList
        {
            get
            {
                lock (loadingLocker)
                {
                    // The lock covers only reading the reference; callers then use the list itself
                    // outside it.
                    return triggerList;
                }
            }
            set
            {
                lock (loadingLocker)
                {
                    triggerList = value;
                }
            }
        }

        private void LoadModel()
        {
            lock (loadingLocker)
            {
                var serviceConfiguration = serviceManager.GetService<IScopeConfiguration>();

                IConfiguration trigger1ConfigList;
                IConfiguration trigger2ConfigList;

                IConfiguration t;
                if (scopeType == ScopeType.SlowScope)
                {
                    // Names are built from the scope prefix and the type: type "X" on the slow
                    // scope reads "SlowXTriggers", then "SlowXTrigger1" and "SlowXTrigger2" inside
                    // it. Reading Type here takes loadingLocker again, which a Monitor lock allows
                    // on the same thread.
                    t = triggerConfiguration.GetSubConfiguration("Slow" + Type + "Triggers");
                    trigger1ConfigList = t.GetSubConfiguration("Slow" + Type + "Trigger1");
                    trigger2ConfigList = t.GetSubConfiguration("Slow" + Type + "Trigger2");
                }
                else
                {
                    t = triggerConfiguration.GetSubConfiguration("Fast" + Type + "Triggers");
                    trigger1ConfigList = t.GetSubConfiguration("Fast" + Type + "Trigger1");
                    trigger2ConfigList = t.GetSubConfiguration("Fast" + Type + "Trigger2");
                }

                // SelectedMode is read from the triggers group itself, not from either trigger
                // sub-configuration.
                modelMode = (StringAttribute) t.GetAttribute("SelectedMode");

                foreach (EnumDataObject enumDataObject in serviceConfiguration.FmkTriggerModeList)
                {
                    // An empty SelectedMode picks the first mode in the list; otherwise the mode
                    // whose Id equals it is picked. If none matches, mode stays null.
                    if (String.IsNullOrEmpty(modelMode.Value))
                    {
                        mode = enumDataObject;
                        break;
                    }
                    if (enumDataObject.Id.Equals(modelMode.Value))
                    {
                        mode = enumDataObject;
                        break;
                    }
                }

                TriggerData triggerData1 = new TriggerData(trigger1ConfigList, serviceManager, scopeType);
                TriggerData triggerData2 = new TriggerData(trigger2ConfigList, serviceManager, scopeType);

                // Added through the TriggerList property, whose getter returns the same list these
                // items go into.
                TriggerList.Add(triggerData1);
                TriggerList.Add(triggerData2);
            }
        }
    }
}

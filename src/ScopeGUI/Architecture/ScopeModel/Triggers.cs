/*
 * Builds and holds two trigger sets, Expert and Standard, for one scope type. It reads them from
 * that scope's configuration in the parameter model and remembers which of the two is selected for
 * display. The constructor stores its inputs and runs LoadModel, which creates both sets from the
 * same trigger sub-configuration and reads the stored selection. The selection setter writes any
 * change back into that same model attribute. ActiveTrigger follows the selection, and the
 * parameter-list helpers and ReloadParameterList walk the trigger conditions to collect or refresh
 * the parameters they use.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel {

    public class Triggers {
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IParametersManagerPort scopeParameter;
        private readonly ScopeType scopeType;
        private StandardExpertTrigger expertTrigger;
        private StringAttribute modelSelectedDisplay;
        private TriggerType selectedDisplay;
        private StandardExpertTrigger standardTrigger;

        private ServiceManager serviceManager;

        public Triggers(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager serviceManager) {
            // assign parameters
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;
            this.serviceManager = serviceManager;
            iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
            // LoadModel runs last because it needs serviceManager and scopeType already assigned;
            // if it returns early, both trigger sets and the selection attribute stay null.
            LoadModel();
        }

        public StandardExpertTrigger ActiveTrigger {
            get {
                // Any selection other than Expert yields the Standard set.
                return selectedDisplay == TriggerType.Expert ? expertTrigger : standardTrigger;
            }
        }

        public TriggerType SelectedDisplay {
            get { return selectedDisplay; }

            set {
                // The model attribute is written only on an actual change, as the enum name (for
                // example "Expert"), which is the text LoadModel parses back.
                if (!selectedDisplay.Equals(value)) {
                    selectedDisplay = value;
                    modelSelectedDisplay.Value = selectedDisplay.ToString();
                }
            }
        }

        public StandardExpertTrigger Expert {
            get { return expertTrigger; }
        }

        public StandardExpertTrigger Standard {
            get { return standardTrigger; }
        }

        #region Private methods

        private void LoadModel() {
            var triggerModel = scopeParameter.GetModel("ExtraDataPM");

            if (triggerModel == null) return;

            var root = triggerModel.GetConfiguration("ScopeConfig");

            if (root == null) return;

            // The scope configuration is looked up by the enum name, for example "SlowScope". Only SlowScope
            // uses SlowTriggers; every other type uses FastTriggers.
            var scope = triggerModel.GetConfiguration(scopeType.ToString());
            IConfiguration config;

            if (scopeType == ScopeType.SlowScope) {
                config = scope.GetSubConfiguration("SlowTriggers");
                if (config == null) return;

                // Both sets are built from the same sub-configuration and differ only by the name
                // passed in, Expert or Standard.
                expertTrigger = new StandardExpertTrigger(scopeType, "Expert", config, serviceManager);
                standardTrigger = new StandardExpertTrigger(scopeType, "Standard", config, serviceManager);
            }
            else {
                config = scope.GetSubConfiguration("FastTriggers");
                if (config == null) return;

                expertTrigger = new StandardExpertTrigger(scopeType, "Expert", config, serviceManager);
                standardTrigger = new StandardExpertTrigger(scopeType, "Standard", config, serviceManager);
            }

            // The selection attribute is read from whichever trigger sub-configuration was chosen
            // above.
            modelSelectedDisplay = (StringAttribute)config.GetAttribute("SelectedDisplay");
            string selDisplay = modelSelectedDisplay.Value;
            // The comparison is exact and case-sensitive: a stored "Expert" selects Expert, while
            // "expert", "Standard" or any other text selects Standard.
            selectedDisplay = selDisplay.Equals("Expert") ? TriggerType.Expert : TriggerType.Standard;
        }

        //! @brief find all parameters defined in the conditions of the first trigger of the active trigger set.
        internal List<ParameterInfo> GetSelectedParameterList()
        {
            var parameterList = new List<ParameterInfo>();

            // Only the first trigger of the active set is read, and conditions missing a device
            // name or a path are skipped; a first trigger with three conditions, one of them
            // without a path, yields two parameters.
            foreach (TriggerCondition c in this.ActiveTrigger.TriggerList[0].Conditions)
            {
                if (!String.IsNullOrEmpty(c.ParameterDeviceName) && !String.IsNullOrEmpty(c.ParameterPath))
                {
                    parameterList.Add(c.TriggerParameter);
                }
            }

            return (parameterList);
        }

        /// <summary>
        /// Collects from the first and then the second trigger of the active set, in that order,
        /// with the same filter as GetSelectedParameterList. The set must hold at least two
        /// triggers, and nothing is de-duplicated.
        /// </summary>
        internal List<ParameterInfo> GetSelectedStartStopParameterList()
        {
            var parameterList = new List<ParameterInfo>();

            foreach (TriggerCondition c in this.ActiveTrigger.TriggerList[0].Conditions)
            {
                if (!String.IsNullOrEmpty(c.ParameterDeviceName) && !String.IsNullOrEmpty(c.ParameterPath))
                {
                    parameterList.Add(c.TriggerParameter);
                }
            }

            foreach (TriggerCondition c in this.ActiveTrigger.TriggerList[1].Conditions)
            {
                if (!String.IsNullOrEmpty(c.ParameterDeviceName) && !String.IsNullOrEmpty(c.ParameterPath))
                {
                    parameterList.Add(c.TriggerParameter);
                }
            }
            return (parameterList);
        }

        /// <summary>
        /// Refreshes every condition of both sets, not only the active one, using the scope type
        /// passed in rather than the one given at construction.
        /// </summary>
        internal void ReloadParameterList(ScopeType scopeType) {
            foreach (var tgr in standardTrigger.TriggerList) {
                foreach (var tgrCondition in tgr.Conditions) {
                    tgrCondition.ReloadParameterList(scopeType, serviceManager);
                }
            }

            foreach (var tgr in expertTrigger.TriggerList) {
                foreach (var tgrCondition in tgr.Conditions) {
                    tgrCondition.ReloadParameterList(scopeType, serviceManager);
                }
            }
        }
        #endregion
    }
}

/*
 * Tracks which wizard sets are registered and attaches each one to its GUI panel. Loading creates
 * the WizardManager port that outside callers use, and RegisterWizardProvider and UnRegisterWizard
 * are reached through it. Registration looks up the set's configuration in the first model of the
 * parameters port and reads its PanelId attribute. It then stores the configuration and the
 * provider on that panel's data. Registered set ids are kept in a dictionary that is emptied when
 * a consumed port is released.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using DependenciesEngine;
using GUIManager.Architecture;
using GUIManager.Common;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

#endregion

namespace CommonDomain.WizardManager.Architecture
{
    using CommonDomain.WizardManager.Common;

    public class WizardManagerBrick : Brick
    {
        /// <summary>
        /// Registered wizard sets keyed by configuration id; an entry is added only after the panel
        /// data has received both properties.
        /// </summary>
        private readonly Dictionary<string, OwnerUI> _serviceIdDict = new Dictionary<string, OwnerUI>();

        #region Public Properties

        [ConsumedPort(Constants._DEPENDENCY_ENGINE_PORT_ID, InitializationRequired.Without)]
        public IDependenciesEngine dependencyPort;

        [ConsumedPort(Constants._GUIMANAGER_PORT_ID, InitializationRequired.Without)]
        public IGUIManagerPort guiManagerPort;

        [ConsumedPort(Constants._PARAMETER_MANAGER_PORT_ID, InitializationRequired.Without)]
        public IParametersManagerPort parameterPort;

        [ProvidedPort("WizardPort")]
        public IWizardManager wizardPort;

        /// <summary>
        /// Returns true only when the set's configuration and its panel data were both found. A
        /// null provider returns false, but a null owner or an unconnected parameters port throws
        /// ArgumentNullException before anything else is checked.
        /// </summary>
        public bool RegisterWizardProvider(IArchitectureElement owner, IWizardProvider iWizardProvider)
        {
            var bRetVal = false;

            if (null == owner)
            {
                throw new ArgumentNullException(Constants._EXCEPTION_OWNER);
            }

            if (null == parameterPort)
            {
                throw new ArgumentNullException(Constants._EXCEPTION_PARAMETERPORT);
            }

            if (null != iWizardProvider)
            {
                bRetVal = RegisterWizardSet(owner, iWizardProvider);
            }

            return bRetVal;
        }

        public void UnRegisterWizard(IWizardProvider wizardProvider)
        {
            if (null != wizardProvider)
            {
                // Removal is by the provider's WizardSetId, and an id that was never registered is
                // ignored.
                UnregisterWizardSet(wizardProvider.WizardSetId);
            }
        }

        #endregion

        #region Protected Method

        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            // The provided port is created here, so RegisterWizard calls only reach the brick
            // after Loading has run.
            wizardPort = new WizardManager(this);
        }

        protected override void Initializing()
        {
        }

        protected override void LoadingData(XmlElement dataElement)
        {
        }

        protected override void Releasing()
        {
            // Only the GUI port and the provided port are dropped; the parameters and dependency
            // ports are left as they are.
            guiManagerPort = null;
            wizardPort = null;
        }

        protected override void Saving(XmlElement savedDataElement)
        {
        }

        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
            // Runs for any consumed port that is released, whatever its id. First the parameters
            // port is removed as an attribute provider from the dependency engine.
            if (null != dependencyPort && null != parameterPort)
            {
                dependencyPort.UnregisterAttributeProvider(parameterPort);
            }

            if (null != guiManagerPort && null != parameterPort)
            {
                // The keys are copied first because removing entries from a Dictionary while
                // enumerating it throws InvalidOperationException.
                var wizardSetIds = new List<string>(_serviceIdDict.Keys);

                foreach (var wizardSetId in wizardSetIds)
                {
                    UnregisterWizardSet(wizardSetId);
                }

                _serviceIdDict.Clear();
            }
        }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations,
                                                              List<string> removedInformations)
        {
        }

        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }

        public override void BeforeRelease()
        {
        }

        public override void Start()
        {
        }

        public override void Stop()
        {
        }

        protected override void OnLoadContext(XmlElement elementContext)
        {
        }

        private bool RegisterWizardSet(IArchitectureElement owner, IWizardProvider iWizardProvider)
        {
            var bRegistered = false;

            var ownerUi = new OwnerUI(owner, owner.Id);
            // Null when the parameters port has no model or the model has no configuration with
            // this id, and registration then returns false.
            var model = GetWizardSetConfiguration(iWizardProvider.WizardSetId);

            if (null != model)
            {
                var panelId = GetWizardSetPanelId(model);

                // A missing PanelId attribute gives an empty panel id here.
                var pData = guiManagerPort.GetPanelData(panelId);
                if (pData != null)
                {
                    // The configuration and the provider are stored under the names iConfig and
                    // iWizardProvider for whatever reads this panel's data.
                    pData.StoreFunctionnalProperty(new FunctionalProperty("iConfig", model, false));
                    pData.StoreFunctionnalProperty(new FunctionalProperty("iWizardProvider", iWizardProvider, false));
                    bRegistered = true;
                }
                if (bRegistered)
                {
                    // Dictionary.Add throws ArgumentException if the same configuration id is
                    // registered again without being unregistered first.
                    _serviceIdDict.Add(model.Id, ownerUi);
                }
            }

            return bRegistered;
        }

        private void UnregisterWizardSet(string wizardSetId)
        {
            // Only the dictionary entry is removed; the properties stored on the panel data stay
            // in place.
            if (_serviceIdDict.ContainsKey(wizardSetId))
            {
                _serviceIdDict.Remove(wizardSetId);
            }
        }

        private IConfiguration GetWizardSetConfiguration(string strWizardSetId)
        {
            IConfiguration iConfig = null;

            var availableModels = parameterPort.GetModels();
            // Only the first model is consulted, and an empty model list yields null.
            if (availableModels.Count > 0)
            {
                var model = availableModels[0];

                iConfig = model.GetConfiguration(strWizardSetId);
            }

            return iConfig;
        }

        private static string GetWizardSetPanelId(IConfiguration wizardSetConfig)
        {
            var sPanelId = string.Empty;

            var panelIdAttr = wizardSetConfig.GetAttribute("PanelId");
            if (null != panelIdAttr)
            {
                sPanelId = panelIdAttr.AsString();
            }

            return sPanelId;
        }

        #endregion
    }
}

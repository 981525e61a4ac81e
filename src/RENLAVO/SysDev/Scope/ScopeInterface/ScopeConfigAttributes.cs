/*
 * Reads the scope configuration attributes from the parameters model and builds one
 * sub-configuration per scope type. GetAttributes first fills the three string attributes from the
 * ScopeConfig configuration. It then creates Slow and Fast sub-configurations, loads each one, and
 * stores them under the keys SlowScope and FastScope, which are the values the selected scope type
 * is looked up by. The result is true only when the own attributes and both sub-configurations all
 * load.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;


namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    // Attributes for Scope Config
    public class ScopeConfigAttributes : ScopeAttributes
    {
        private StringAttribute dtmIdAttr = null;
        private StringAttribute usedDevicesAttr = null;
        private StringAttribute selectedScopeAttr = null;

        /// <summary>
        /// Keys are SlowScope and FastScope. Callers fetch the entry named by SelectedScopeAttr.
        /// </summary>
        private readonly Dictionary<string, ScopeSubConfigAttributes> scopeSubConfigDic = new Dictionary<string, ScopeSubConfigAttributes>();

        public StringAttribute DtmIdAttr
        {
            get { return dtmIdAttr; }
        }

        public StringAttribute UsedDevicesAttr
        {
            get { return usedDevicesAttr; }
        }

        public StringAttribute SelectedScopeAttr
        {
            get { return selectedScopeAttr; }
        }

        public Dictionary<string, ScopeSubConfigAttributes> ScopeSubConfigDic
        {
            get { return scopeSubConfigDic; }
        }

        #region Constructors
        public ScopeConfigAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }
        #endregion
        #region Get Attribute
        public override bool GetAttributes()
        {
            bool bRetVal = false;

            // Without a model, nothing is loaded and the result stays false.
            if (ScopeModel != null)
            {
                bRetVal = GetOwnAttributes();
                ScopeSubConfigAttributes slowConfig = new ScopeSubConfigAttributes(ScopeInterfacePM, "Slow");
                ScopeSubConfigAttributes fastConfig = new ScopeSubConfigAttributes(ScopeInterfacePM, "Fast");
                // The &= makes any failure stick. A false from GetOwnAttributes stays false even
                // when both sub-configurations load, and the sub-configurations are stored whether
                // they load or not.
                bRetVal &= slowConfig.GetAttributes();
                bRetVal &= fastConfig.GetAttributes();

                // GetAttributes must run only once per instance, because a second call adds the
                // same keys again and Dictionary.Add throws.
                scopeSubConfigDic.Add("SlowScope", slowConfig);
                scopeSubConfigDic.Add("FastScope", fastConfig);
            }
            return bRetVal;
        }

        private bool GetOwnAttributes()
        {
            bool bRetVal = false;

            // Config Services
            if (RootConfig == null)
            {
                // RootConfig is looked up only when it is still null, so later calls keep the
                // first configuration found.
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                RootConfig = scopeConfig;
            }

            if (RootConfig != null)
            {

                // Each as-cast yields null when the attribute is missing or is not a
                // StringAttribute, and any null makes the result false.
                dtmIdAttr = RootConfig.GetAttribute("DtmId") as StringAttribute;
                usedDevicesAttr = RootConfig.GetAttribute("UsedDevices") as StringAttribute;
                selectedScopeAttr = RootConfig.GetAttribute("SelectedScopeType") as StringAttribute;

                if (dtmIdAttr != null && usedDevicesAttr != null && selectedScopeAttr != null)
                {
                    bRetVal = true;
                }
            }
            return bRetVal;
        }
        #endregion
    }
}

/*
 * Loads the trigger settings of one scope type from the parameters model. GetAttributes walks
 * ScopeConfig, then "<type>Scope", then "<type>Triggers", where the type name comes from the
 * constructor. It reads the SelectedDisplay string attribute and builds an Expert and a Standard
 * sub-configuration, each of which loads itself. Callers read SelectedDisplayAttr and
 * TriggersSubConfigDic only after GetAttributes has run, since both stay empty until then.
 */
using System.Collections.Generic;

using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    public class ScopeTriggersConfigAttributes : ScopeAttributes
    {
        #region private attributes ...

        /// <summary>
        /// This is the prefix for both lookups. A type name T makes GetAttributes look for "TScope"
        /// and then "TTriggers" inside it.
        /// </summary>
        private readonly string scopeTypeName;

        /// <summary>
        /// This stays null unless a SelectedDisplay attribute of type StringAttribute is found. An
        /// attribute with that name but another type also leaves it null, because of the "as" cast.
        /// </summary>
        private StringAttribute selectedDisplayAttr = null;
        public StringAttribute SelectedDisplayAttr { get { return selectedDisplayAttr; } }

        /// <summary>
        /// This is filled only by GetAttributes, with the keys "Expert" and "Standard". It stays
        /// empty when any configuration level is missing.
        /// </summary>
        private readonly Dictionary<string, ScopeTriggersSubConfigAttributes> triggersSubConfigDic = new Dictionary<string, ScopeTriggersSubConfigAttributes>();
        public Dictionary<string, ScopeTriggersSubConfigAttributes> TriggersSubConfigDic { get { return triggersSubConfigDic; } }

        #endregion // private attributes

        #region construction

        public ScopeTriggersConfigAttributes(ParametersManager.Architecture.IParametersManagerPort scopeIntPM, string scTypeName)
            : base(scopeIntPM)
        {
            scopeTypeName = scTypeName;
        }

        /// <summary>
        /// Fills the attributes from ScopeConfig/&lt;type&gt;Scope/&lt;type&gt;Triggers. Returns
        /// true only when SelectedDisplay is found and both sub-configurations load.
        /// </summary>
        public override bool GetAttributes()
        {
            bool success = false;

            // If the model or any configuration level is missing, the method returns false and
            // adds nothing.
            if (ScopeModel != null)
            {
                IConfiguration scopeConfig = ScopeModel.GetConfiguration("ScopeConfig");
                if (scopeConfig != null)
                {
                    IConfiguration deviceScope = scopeConfig.GetSubConfiguration(scopeTypeName + "Scope");

                    if (deviceScope != null)
                    {
                        IConfiguration triggersConfig = deviceScope.GetSubConfiguration(scopeTypeName + "Triggers");

                        if (triggersConfig != null)
                        {
                            selectedDisplayAttr = triggersConfig.GetAttribute("SelectedDisplay") as StringAttribute;
                            if (selectedDisplayAttr != null)
                            {
                                success = true;
                            }

                            // The Expert and Standard sub-configurations are always built once the
                            // triggers config exists, even when SelectedDisplay is missing.
                            ScopeTriggersSubConfigAttributes expertSubConfigAttr
                                    = new ScopeTriggersSubConfigAttributes(ScopeInterfacePM, scopeTypeName, "Expert");
                            ScopeTriggersSubConfigAttributes standardSubConfigAttr
                                    = new ScopeTriggersSubConfigAttributes(ScopeInterfacePM, scopeTypeName, "Standard");

                            // &= does not short-circuit, so both sub-configurations always load.
                            // The result is true only if all three checks pass. For example, a
                            // missing SelectedDisplay gives false, but both loads still run.
                            success &= expertSubConfigAttr.GetAttributes();
                            success &= standardSubConfigAttr.GetAttributes();

                            // Dictionary.Add throws on a duplicate key, so a second GetAttributes
                            // call on the same instance throws here.
                            triggersSubConfigDic.Add("Expert", expertSubConfigAttr);
                            // Both entries are added even when success is false.
                            triggersSubConfigDic.Add("Standard", standardSubConfigAttr);
                        }
                    }
                }
            }

            return success;
        }

        #endregion // construction
    }
}

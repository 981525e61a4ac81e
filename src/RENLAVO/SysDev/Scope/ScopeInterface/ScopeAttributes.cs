/*
 * Base for scope attribute readers that share one parameters-manager port and the "ExtraDataPM"
 * model taken from it at construction. Subclasses implement the parameterless GetAttributes. The
 * overload that takes a configuration stores it in RootConfig first, so the subclass code can read
 * it during that call.
 */
using System;

using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture;
using KernelInterfaces;
using RENLAVO.FM;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    public abstract class ScopeAttributes
    {
        private readonly IParametersManagerPort scopeInterfacePM;
        private readonly IModel scopeModel;
        
        private IConfiguration rootConfig;

        public IParametersManagerPort ScopeInterfacePM
        {
            get { return scopeInterfacePM; }
        }

        public IModel ScopeModel
        {
            get { return scopeModel; }
        }

        protected IConfiguration RootConfig
        {
            get { return rootConfig; }
            set { rootConfig = value; }
        }     

        protected ScopeAttributes(IParametersManagerPort scopeIntPM)
        {
            scopeInterfacePM = scopeIntPM;

            // With a null port no model is fetched and ScopeModel stays null, so subclasses must
            // allow for a missing model.
            if (scopeInterfacePM != null)
            {
                scopeModel = scopeInterfacePM.GetModel("ExtraDataPM");
            }           
        }

        public abstract Boolean GetAttributes();

        public virtual Boolean GetAttributes(IConfiguration rtConfig)
        {
            RootConfig = rtConfig;
            return this.GetAttributes();
        }
    }
}

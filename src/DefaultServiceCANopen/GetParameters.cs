using System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


namespace DefaultServiceCANopen
{
    public class GetParameters : ParametersIndex
    {
        private const String SERVICE_ID = "GetParameters";

        public GetParameters(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base("GetParameters", serviceOwner)
        {
        }

        /// <summary>
        /// GetParameters : Get a set of parameters from the device quickly
        /// Only parameters known by the device are read, the rest is not touched.
        /// </summary>
        /// <param name="arguments">A DoubleDictionnary of CANOpenParameter objects ordered by CANOpenIndex and CANOpenSubindex, and containing the previous value of every parameters.</param>
        protected override object[] InternalDoExecute(params object[] arguments)
        {
            // arguments[0] must be a DoubleDictionnary of CANopenParameter; the values are
            // overwritten in place and that is the result.
            Tools.Collection.DoubleDictionnary<uint, uint, CANopenParameter> cOParams = (Tools.Collection.DoubleDictionnary<uint, uint, CANopenParameter>)arguments[0];
            foreach (CANopenParameter cOParam in cOParams.Values)
            {
                // Unknown entries keep their previous value, so a value set by an earlier
                // sub-device survives later ones that lack it.
                if (this.indexDictionary.ContainsKeys(cOParam.index, cOParam.subIndex))
                {
                    IAttribute attrValue = this.indexDictionary[cOParam.index, cOParam.subIndex].GetAttribute("Value");
                    cOParam.value = attrValue.AsString();
                }
            }
            return new object[0];
        }
    }
}

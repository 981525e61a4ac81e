using System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


namespace DefaultServiceCANopen
{
    public class SetParameters : ParametersIndex
    {
        private const String SERVICE_ID = "SetParameters";

        public SetParameters(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base("SetParameters", serviceOwner)
        {
        }

        /// <summary>
        /// SetParameters : Set a set of parameters into the device quickly
        /// Only parameters known by the device are set, the rest is not touched.
        /// </summary>
        /// <param name="arguments">A DoubleDictionnary of CANOpenParameter objects ordered by CANOpenIndex and CANOpenSubindex, and containing only wanted parameters to set.</param>
        protected override object[] InternalDoExecute(params object[] arguments)
        {
            uint index, subindex;
            IAttribute param;

            // arguments[0] must be a DoubleDictionnary of CANopenParameter; any other type throws
            // InvalidCastException.
            Tools.Collection.DoubleDictionnary<uint, uint, CANopenParameter> cOParams = (Tools.Collection.DoubleDictionnary<uint, uint, CANopenParameter>)arguments[0];
            foreach (CANopenParameter cOParam in cOParams.Values)
            {
                index = cOParam.index;
                subindex = cOParam.subIndex;
                // Entries this device does not know are skipped silently, so the same set can be
                // sent to every sub-device.
                if (this.indexDictionary.ContainsKeys(index, subindex))
                {
                    param = this.indexDictionary[index,subindex].GetAttribute("Value");
                    // Passing this service as the source of the change; the change still fires
                    // OnAttributeChanged.
                    param.ChangeFromString(this, cOParam.value);
                }
            }

            return new object[0];
        }
    }
}

/*
 * Provides a processor whose calculation and initialization both report success without reading or
 * writing any attribute.
 */
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;
using Servo4CommandServices.Constants;
using Servo4Debug;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace Servo4CommandServices.Processors
{
    public class PowerProcessor : Servo4Processor
    {
        #region constructors
        public PowerProcessor(DeviceBrick serviceOwner)
            : base("PowerProcessor", serviceOwner)
        {
        }
        #endregion

        #region methods
        /// <summary>
        /// Returns true on every call, so each calculation appears successful to its caller.
        /// </summary>
        protected override bool DoCalculate()
        {
            return true;
        }

        protected override bool DoInitializeProcessor()
        {
            return true;
        }
        #endregion
    }
}

using Tools;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.Device
{
    /// <summary>
    /// Concrete service of the Device GetParameterTableToPrint service
    /// </summary>
    [DefaultService(true)]
    internal class DeviceGetParameterTableToPrint : GetParameterTableToPrint
    {
        /// <summary>
        /// Constructor of the GetParameterTableToPrint service.
        /// </summary>
        /// <param name="serviceOwner">DTM instance that provides this service.</param>
        public DeviceGetParameterTableToPrint(DeviceBrick serviceOwner)
            : base(serviceOwner)
        {
        }
    }
}

using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// The "ParametersManagerServices" service (edition and display of attributes) provided by the system device.
    /// </summary>
    [DefaultService(true)]
    public class SystemParametersManagerServices : ParametersManager.Services.ParametersManagerServices
    {
        public SystemParametersManagerServices(IServiceOwner serviceOwner)
            : base(serviceOwner)
        {
        }
    }
}

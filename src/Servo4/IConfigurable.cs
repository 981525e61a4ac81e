using ParametersManager.Valorizations.Configurations;
using Servo4CommandServices;

namespace Servo4
{
    /// <summary>
    /// A zone, operating-mode panel or popup that is set up from its configuration of the
    /// drive's command panel, and released by Destroy.
    /// </summary>
    public interface IConfigurable
    {
        void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager);

        void Destroy();
    }
}

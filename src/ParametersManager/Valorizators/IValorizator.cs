/*
 * Exposes a valorizator's root valorization flag and its services manager.
 */
using ArchitectureLayer.Services;

namespace ParametersManager.Valorizators
{
    public interface IValorizator
    {
        bool IsRootValorized { get; }
        IServicesManager ServicesManager { get; }
    }
}

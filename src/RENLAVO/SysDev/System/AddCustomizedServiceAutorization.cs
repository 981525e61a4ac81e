using ArchitectureLayer.Services;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Customized authorization check of a service, replacing the default rules for its service id
    /// </summary>
    /// <param name="serviceId">The service identifier.</param>
    /// <param name="serviceArgs">The arguments of the service.</param>
    /// <returns>the authorization of the service</returns>
    public delegate ServiceResult AddCustomizedServiceAutorization(string serviceId, object[] serviceArgs);
}

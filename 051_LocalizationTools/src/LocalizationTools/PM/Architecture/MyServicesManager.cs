using System.Globalization;
using ArchitectureLayer.Services;

namespace LocalizationTools.PM.Architecture
{
    /// <summary>
    /// Service calls always return a single empty string, whatever the id.
    /// </summary>
    internal class MyServicesManager : IServicesManager
    {
        private readonly ILog log;

        public MyServicesManager(ILog log)
        {
            this.log = log;
        }

        object[] IServicesManager.ExecuteInternalService(string serviceId, params object[] arguments)
        {
            return new object[] { string.Empty };
        }

        public CultureInfo GetUICulture()
        {
            return null;
        }
    }
}

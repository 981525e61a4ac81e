/*
 * Gives kernel code a services manager that answers every call without running anything; MyKernel
 * builds one around its log and hands it out through its ServicesManager property. Only
 * NotifyError has an effect, writing to that shared log. Init, registration, start, stop and query
 * calls report false or do nothing, and lookups give null. The log is the only state held, so
 * calls need no set order.
 */
using System.Globalization;
using System.Threading;
using ArchitectureLayer.Services;

namespace LocalizationTools.PM.Architecture
{
    /// <summary>
    /// Service calls always return a single empty string, whatever the id.
    /// </summary>
    internal class MyServicesManager : IServicesManager
    {
        /// <summary>
        /// The same log instance MyKernel was built with; NotifyError dereferences it, so a null
        /// log makes error reports throw.
        /// </summary>
        private readonly ILog log;

        public MyServicesManager(ILog log)
        {
            this.log = log;
        }

        /// <summary>
        /// Explicit interface member, reachable only through an IServicesManager reference; a new
        /// array is built per call, so a caller changing it affects no later result.
        /// </summary>
        object[] IServicesManager.ExecuteInternalService(string serviceId, params object[] arguments)
        {
            return new object[] { string.Empty };
        }

        /// <summary>
        /// Callers get no culture back, not even the thread's current one, and must cope with null.
        /// </summary>
        public CultureInfo GetUICulture()
        {
            return null;
        }

        // Errors are written to the log; there are no services to register, run or stop here.
        public void NotifyError(ErrorLevel errorLevel, string errorMessage)
        {
            // The level is turned into text with its ToString, then " : " and the message follow,
            // all on one log line.
            log.Log(errorLevel + " : " + errorMessage);
        }

        public void NotifyEvent(string eventId, string eventArguments) { }

        public string ExecuteExternalService(string serviceId, string serviceArguments) { return string.Empty; }

        object[] IServicesManager.ExecuteInternalService(string serviceId, IServiceOwner owner, params object[] arguments)
        {
            return new object[] { string.Empty };
        }

        /// <summary>
        /// False tells callers that nothing was set up; the owner overload answers the same.
        /// </summary>
        public bool InitInternalService(string serviceId, params object[] arguments) { return false; }

        public bool InitInternalService(string serviceId, IServiceOwner owner, params object[] arguments) { return false; }

        public void EndInternalService(string serviceId, IServiceOwner owner, params object[] arguments) { }

        public void RegisterSynchronousService(SynchronousService synchronousService) { }

        public void UnregisterSynchronousService(string serviceId) { }

        public void UnregisterSynchronousService(string serviceId, IServiceOwner owner) { }

        public bool SynchronousServiceRegistered(string serviceId) { return false; }

        public bool SynchronousServiceRegistered(string serviceId, IServiceOwner owner) { return false; }

        public void RegisterAsynchronousService(AsynchronousService asynchronousService) { }

        public void UnregisterAsynchronousService(string serviceId) { }

        public void UnregisterAsynchronousService(string serviceId, IServiceOwner owner) { }

        public bool AsynchronousServiceRegistered(string serviceId) { return false; }

        public bool AsynchronousServiceRegistered(string serviceId, IServiceOwner owner) { return false; }

        public void RegisterGraphicalService(GraphicalService graphicalService) { }

        public GraphicalService GetRegisterGraphicalService(string serviceId) { return null; }

        public void UnregisterGraphicalService(string serviceId) { }

        public bool GraphicalServiceRegistered(string serviceId) { return false; }

        public void UnregisterServices(IServiceOwner owner) { }

        public bool Start(string serviceId, IAsynchronousServiceLauncher launcher, params object[] arguments) { return false; }

        public bool Start(string serviceId, IAsynchronousServiceLauncher launcher, out ServiceResult serviceResult, params object[] arguments)
        {
            // The out parameter must be assigned before returning; default gives null for a class
            // or zeroed fields for a struct.
            serviceResult = default(ServiceResult);
            return false;
        }

        public bool Start(string serviceId, IServiceOwner owner, IAsynchronousServiceLauncher launcher, params object[] arguments) { return false; }

        public bool Stop(string serviceId) { return false; }

        public bool Stop(string serviceId, IServiceOwner owner) { return false; }

        /// <summary>
        /// The event passed in is left untouched.
        /// </summary>
        public bool Stop(string serviceId, IServiceOwner owner, ManualResetEvent evtStopped) { return false; }

        public bool Pause(string serviceId) { return false; }

        public bool Pause(string serviceId, ManualResetEvent evtPaused) { return false; }

        public bool Continue(string serviceId) { return false; }

        public bool Continue(string serviceId, ManualResetEvent evtContinue) { return false; }

        /// <summary>
        /// Matches Start, which never launches anything.
        /// </summary>
        public bool IsRunning(string serviceId) { return false; }

        /// <summary>
        /// The new culture is dropped, so GetUICulture still returns null afterwards.
        /// </summary>
        public void ChangeUICulture(CultureInfo newCulture) { }
    }
}

/*
 * Declares the services side of the kernel, on top of IDataManager: reporting errors and events,
 * calling external services by string id with string arguments, and calling internal services with
 * object arrays that come back as object arrays. Synchronous, asynchronous and graphical services
 * are each registered, unregistered and looked up by id, and most calls have an overload that also
 * takes an IServiceOwner. Asynchronous services are started with a launcher, then stopped, paused
 * and resumed by id. The UI culture is read and changed here too.
 */
using System;
using System.Globalization;
using System.Threading;

namespace ArchitectureLayer.Services
{
    /// <summary>
    /// The kernel services registry: registers the services of the architecture elements, executes
    /// them, and forwards errors, events and external services to the technological layer.
    /// </summary>
    public interface IServicesManager : IDataManager
    {
        void NotifyError(ErrorLevel errorLevel, String errorMessage);

        void NotifyEvent(String eventId, String eventArguments);

        String ExecuteExternalService(String serviceId, String serviceArguments);

        object[] ExecuteInternalService(String serviceId, params object[] arguments);

        object[] ExecuteInternalService(String serviceId, IServiceOwner owner, params object[] arguments);

        bool InitInternalService(String serviceId, params object[] arguments);

        bool InitInternalService(String serviceId, IServiceOwner owner, params object[] arguments);

        /// <summary>
        /// Unlike the Init and Execute calls, EndInternalService returns nothing and has only the
        /// overload that takes an owner.
        /// </summary>
        void EndInternalService(String serviceId, IServiceOwner owner, params object[] arguments);

        void RegisterSynchronousService(SynchronousService synchronousService);

        void UnregisterSynchronousService(String serviceId);

        void UnregisterSynchronousService(String serviceId, IServiceOwner owner);

        Boolean SynchronousServiceRegistered(String serviceId);

        Boolean SynchronousServiceRegistered(String serviceId, IServiceOwner owner);

        void RegisterAsynchronousService(AsynchronousService asynchronousService);

        void UnregisterAsynchronousService(String serviceId);

        void UnregisterAsynchronousService(String serviceId, IServiceOwner owner);

        Boolean AsynchronousServiceRegistered(String serviceId);

        Boolean AsynchronousServiceRegistered(String serviceId, IServiceOwner owner);

        void RegisterGraphicalService(GraphicalService graphicalService);

        GraphicalService GetRegisterGraphicalService(String serviceId);

        void UnregisterGraphicalService(String serviceId);

        Boolean GraphicalServiceRegistered(String serviceId);

        /// <summary>
        /// Takes an owner and no service id, unlike every other unregister call.
        /// </summary>
        void UnregisterServices(IServiceOwner owner);

        bool Start(String serviceId, IAsynchronousServiceLauncher launcher, params object[] arguments);

        /// <summary>
        /// This is the only Start overload with an out parameter: a ServiceResult is handed back
        /// beside the bool.
        /// </summary>
        bool Start(String serviceId, IAsynchronousServiceLauncher launcher, out ServiceResult serviceResult, params object[] arguments);

        bool Start(String serviceId, IServiceOwner owner, IAsynchronousServiceLauncher launcher, params object[] arguments);

        bool Stop(String serviceId);

        bool Stop(String serviceId, IServiceOwner owner);

        /// <summary>
        /// Stop, Pause and Continue each have an overload that passes a ManualResetEvent with the
        /// id.
        /// </summary>
        bool Stop(String serviceId, IServiceOwner owner, ManualResetEvent evtStopped);

        bool Pause(String serviceId);

        bool Pause(String serviceId, ManualResetEvent evtPaused);

        bool Continue(String serviceId);

        bool Continue(String serviceId, ManualResetEvent evtContinue);

        bool IsRunning(String serviceId);

        void ChangeUICulture(CultureInfo newCulture);

        CultureInfo GetUICulture();
    }
}

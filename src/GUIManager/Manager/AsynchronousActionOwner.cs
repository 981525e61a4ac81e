using ArchitectureLayer.Services;
using GUILibraryInterfaces.Common;

namespace GUIManager.Manager
{
    /// <summary>
    /// Launcher of the asynchronous service of a widget action. When the service finishes, it
    /// hands the result to the GUI manager, which then runs the synchronous follow-up.
    /// </summary>
    public class AsynchronousActionOwner : IAsynchronousServiceLauncher, IServiceOwner
    {
        private readonly NotifyAsynchronousIsFinished notifyFinished;

        public AsynchronousActionOwner(ActionProperty action, string eventTrigger, NotifyAsynchronousIsFinished notifyFinished)
        {
            Action = action;
            EventTrigger = eventTrigger;
            this.notifyFinished = notifyFinished;
            Asynchronous = GUIManager.ParseActionProperty(action.AsynchronousServiceId);
            Synchronous = GUIManager.ParseActionProperty(action.SynchronousServiceId);
        }

        public ActionProperty Action { get; private set; }

        public string EventTrigger { get; private set; }

        public ServiceInfo Asynchronous { get; private set; }

        public ServiceInfo Synchronous { get; private set; }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            if (notifyFinished != null)
                notifyFinished(this, result);
        }
    }
}

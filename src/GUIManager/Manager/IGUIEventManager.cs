using KernelInterfaces.Techno;

namespace GUIManager.Manager
{
    /// <summary>
    /// Receives the events that the business presenters raise for the HMI.
    /// </summary>
    public interface IGUIEventManager
    {
        void OnBusinessEventOccured(UiEventMessage[] eventMessages);

        void OnBusinessEventOccured(UiEventMessage[] eventMessages, bool asynchronousCall);
    }
}

namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// All types of action over a widget
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Public synchrone action
        /// </summary>
        Synchronous = 0,
        VAL_SYNCHRONOUS_SERVICE = Synchronous,

        /// <summary>
        /// Public asynchrone
        /// </summary>
        Asynchronous,
        ServiceAsynchronous = Asynchronous,

        /// <summary>
        /// No service is launched
        /// </summary>
        None,
        ACTION_TYPE_UNKNOWN = None
    }
}

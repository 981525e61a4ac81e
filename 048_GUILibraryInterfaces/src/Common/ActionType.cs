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

        /// <summary>
        /// Public asynchrone
        /// </summary>
        Asynchronous
    }
}

namespace GUIManager.Manager
{
    /// <summary>
    /// Called when the asynchronous service of a widget action has finished.
    /// </summary>
    public delegate void NotifyAsynchronousIsFinished(AsynchronousActionOwner asynchronousOwner, object[] asyncResult);
}

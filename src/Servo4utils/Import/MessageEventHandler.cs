namespace Servo4utils.Import
{
    /// <summary>
    /// Receives the messages of an import.
    /// </summary>
    public delegate void MessageEventHandler(object sender, MessageEventArgs messageArgs);
}

namespace Servo4utils.Import
{
    /// <summary>
    /// Receives the progress of an import.
    /// </summary>
    public delegate void ProgressEventHandler(ProgressEventArgs progressEventArgs);
}

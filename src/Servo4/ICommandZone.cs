namespace Servo4
{
    /// <summary>
    /// A zone of the drive's command panel.
    /// </summary>
    public interface ICommandZone
    {
    }
}

namespace Servo4
{
    /// <summary>
    /// The drive's command panel, as its zones and operating-mode panels see it.
    /// </summary>
    public interface ICommandPanel
    {
        /// <summary>
        /// The zone built from the zone configuration of that id, or null.
        /// </summary>
        ICommandZone GetZone(string zoneId);
    }
}

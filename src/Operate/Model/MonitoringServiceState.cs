/*
 * Defines three named states: stopped, started and paused.
 */
namespace Operate.Model
{
    public enum MonitoringServiceState
    {
        /// <summary>
        /// Value zero, so an uninitialized field reads as Stopped.
        /// </summary>
        Stopped,
        Started,
        Paused,
    }
}

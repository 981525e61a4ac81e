namespace Servo4utils.Services
{
    /// <summary>
    /// Told when a service started through ServiceStarter ends.
    /// </summary>
    public interface IServiceLauncher
    {
        void NotifyServiceFinished(string serviceId, ExecutionResult executionResult);
    }
}

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Launcher of an asynchronous service, told of the end of the execution with its result.
	/// </summary>
	public interface IAsynchronousServiceLauncher
	{
		void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result);
	}
}

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Told by an asynchronous service thread that its execution has finished.
	/// </summary>
	public interface IThreadListener
	{
		void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner);
	}
}

using KernelInterfaces.Architecture;

namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Represents an asynchronous service which is running in a producer/consumer queued environement.
	/// </summary>
	public abstract class AsynchronousServiceSingle : AsynchronousService
	{
		/// <summary>
		/// Adds nothing to AsynchronousService; it only gives a distinct base type.
		/// </summary>
		protected AsynchronousServiceSingle(string serviceId, IServiceOwner serviceOwner)
			: base(serviceId, serviceOwner)
		{
		}
	}
}

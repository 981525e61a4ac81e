using System.Drawing;

namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// The internal services of the kernel, as the technological layer calls them.
	/// </summary>
	public interface IInternalServicesProvider
	{
		string ExecuteInternalService(string serviceId, string arguments);

		object[] ExecuteInternalService(string serviceId, params object[] arguments);

		bool GetGraphicalServiceScreen(string serviceId);

		bool GetGraphicalServiceScreen(string serviceId, out Size controlSize);
	}
}

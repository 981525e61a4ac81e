namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// The executor that runs the kernel messages on its own thread; handed to the services and
	/// the technological layer.
	/// </summary>
	public interface IMessageExecutor
	{
	}
}

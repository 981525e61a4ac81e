namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// A function that a <see cref="IMessageExecutor"/> runs on its thread.
	/// </summary>
	public delegate object ExecuteMessage(params object[] arguments);
}

namespace KernelInterfaces.Techno
{
	/// <summary>
	/// The technological layer (the DTM towards the frame) as the kernel calls it.
	/// </summary>
	public interface ITechnoLayer
	{
		void OnEvent(string eventId, string eventArgs);

		string ExecuteExternalService(string serviceId, string serviceArgs);
	}
}

namespace KernelInterfaces.Techno
{
	/// <summary>
	/// The container that displays a screen and releases it on request.
	/// </summary>
	public interface IScreenContainer
	{
		void OnReadyToRelease();

		bool RequestToReleaseScreen();
	}
}

namespace ArchitectureLayer.HMI
{
	/// <summary>
	/// A screen of the domain, shown for a graphical service.
	/// </summary>
	public interface IDomainScreen : KernelInterfaces.Architecture.IScreen
	{
		/// <summary>
		/// Releases the screen, or records the request while it is locked; true when released.
		/// </summary>
		bool Releasing();
	}
}

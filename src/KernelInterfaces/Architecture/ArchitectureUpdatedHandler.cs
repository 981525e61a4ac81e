namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// Handler of the <see cref="IArchiLayer.ArchitectureUpdated"/> event.
	/// </summary>
	public delegate void ArchitectureUpdatedHandler();
}

namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// Handler of the <see cref="IFunctionalPort.Initialized"/> event.
	/// </summary>
	public delegate void InitializedHandler(IFunctionalPort port);
}

namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// Handler of the <see cref="IFunctionalPort.Releasing"/> event.
	/// </summary>
	public delegate void IReleasingHandler(IFunctionalPort port);
}

namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// Handler of the StoppingArchitecture event.
	/// </summary>
	public delegate void IStoppingHandler();
}

namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// Handler of the StartingArchitecture event.
	/// </summary>
	public delegate void IStartingHandler();
}

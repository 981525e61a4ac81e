namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// The conditions that drive the transitions between the kernel states.
	/// </summary>
	public enum Conditions
	{
		DOMAIN_ACTIONS_STILL_RUNNING,
		INITIALIZATION_REQUESTED,
		RELEASE_REQUESTED,
		SAVE_REQUESTED,
		SaveRequested = SAVE_REQUESTED,
		TOPOLOGY_CHANGE_REQUESTED
	}
}

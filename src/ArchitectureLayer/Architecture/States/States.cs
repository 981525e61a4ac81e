namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// The states of the kernel.
	/// </summary>
	public enum States
	{
		NotAllowed,
		UP,
		RUNNING,
		UPDATING_TOPOLOGY,
		SAVING,
		SavingAllowed = SAVING,
		RELEASING,
		RELEASED
	}
}

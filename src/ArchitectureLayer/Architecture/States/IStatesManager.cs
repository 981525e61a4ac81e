namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// The kernel states manager: tells which functions may run and follows the conditions.
	/// </summary>
	public interface IStatesManager
	{
		bool FunctionCanBeLaunched(Functions functionToLaunch);

		void ChangeCondition(Conditions conditionToChange, bool newConditionValue);

		bool WaitForState(States awaitedState);
	}
}

/*
 * Models the move from releasing back to saving: both the transition and its next state are active
 * exactly while the save-request condition is, and the states manager builds it with no allowed
 * functions.
 */
namespace ArchitectureLayer.Architecture.States.Transitions
{
	internal class ReleasingToSavingTransition : Transition
	{

		private Condition saveRequestCondition;

		public ReleasingToSavingTransition(Functions[] functions, Condition[] transitionInputConditions, State previousState, State nextState) : 
			base("ReleasingToSaving", functions, transitionInputConditions, previousState, nextState)
		{
			// Cached once so both overrides below read the same condition.
			saveRequestCondition = inputConditions[Conditions.SAVE_REQUESTED];
		}

		protected override bool CalculateNextStateActivation()
		{
			return saveRequestCondition.Activated;
		}

		protected override bool CalculateTransitionActivation()
		{
			return saveRequestCondition.Activated;
		}
	}
}

/*
 * Controls leaving the saving state for the running state: both the transition check and the
 * next-state check return true only when neither the save request nor the release request
 * condition is active.
 */
namespace ArchitectureLayer.Architecture.States.Transitions
{
    internal class SavingToRunningTransition : Transition
    {
        private Condition saveRequestCondition;
        private Condition releaseRequestCondition;

        public SavingToRunningTransition(Functions[] functions, Condition[] transitionInputConditions,
            State previousState, State nextState) : base("SavingToRunning", functions, transitionInputConditions,
            previousState, nextState)
        {
            // Both conditions are looked up once here in inputConditions by key, so it must hold
            // entries for SAVE_REQUESTED and RELEASE_REQUESTED.
            saveRequestCondition = inputConditions[Conditions.SAVE_REQUESTED];
            releaseRequestCondition = inputConditions[Conditions.RELEASE_REQUESTED];
        }

        protected override bool CalculateNextStateActivation()
        {
            return ValidateTransition();
        }

        protected override bool CalculateTransitionActivation()
        {
            return ValidateTransition();
        }

        private bool ValidateTransition()
        {
            return (!saveRequestCondition.Activated && !releaseRequestCondition.Activated);
        }
    }
}

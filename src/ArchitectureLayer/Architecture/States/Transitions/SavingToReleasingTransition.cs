namespace ArchitectureLayer.Architecture.States.Transitions
{
    /// <summary>
    /// Describes a transition from a "Saving" to a "Releasing" state.
    /// </summary>
    internal class SavingToReleasingTransition : Transition
    {
        /// <summary>
        /// Reference to the Save request {@link Condition}.
        /// </summary>
        private Condition saveRequestCondition;
        /// <summary>
        /// Reference to the Release request {@link Condition}.
        /// </summary>
        private Condition releaseRequestCondition;

        /// <summary>
        /// Constructs a new <see cref="SavingToReleasingTransition"/> instance. 
        /// </summary>
        /// <param name="functions">List of Functions executed during the Transition.</param>
        /// <param name="transitionInputConditions">Conditions used as Transition inputs.</param>
        /// <param name="previousState">Reference to the <see cref="State"/> the Transition goes from.</param>
        /// <param name="nextState">Reference to the <see cref="State"/> the Transition goes to.</param>
        public SavingToReleasingTransition(Functions[] functions, Condition[] transitionInputConditions, State previousState, State nextState)
            : base("SavingToReleasing", functions, transitionInputConditions, previousState, nextState)
        {
            // The input array is indexed by the Conditions constants, so it must hold a condition
            // at both the SAVE_REQUESTED and RELEASE_REQUESTED positions; a shorter array throws
            // here at construction.
            saveRequestCondition = inputConditions[Conditions.SAVE_REQUESTED];
            releaseRequestCondition = inputConditions[Conditions.RELEASE_REQUESTED];
        }

        /// <summary>
        /// Calculate NextState activation.
        /// </summary>
        /// <returns>True if saving is finished, False otherwise</returns>
        protected override bool CalculateNextStateActivation()
        {
            // Both activations use the same test, so the transition fires and the next state
            // activates in the same evaluation.
            return ValidateTransition();
        }

        /// <summary>
        /// Calculate Transition activation.
        /// </summary>
        /// <returns>True if saving is finished, False otherwise</returns>
        protected override bool CalculateTransitionActivation()
        {
            return ValidateTransition();
        }

        /// <summary>
        /// Release waits for the save request to clear, so a save that is still pending keeps the
        /// element in Saving even if release is also requested.
        /// </summary>
        private bool ValidateTransition()
        {
            return (!saveRequestCondition.Activated && releaseRequestCondition.Activated);
        }
    }
}

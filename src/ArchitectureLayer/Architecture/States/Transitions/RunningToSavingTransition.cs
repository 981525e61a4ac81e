namespace ArchitectureLayer.Architecture.States.Transitions
{
    /// <summary>
    /// Describes a transition from a "Running" to a "Saving" state.
    /// </summary>
    internal class RunningToSavingTransition : Transition
    {
        /// <summary>
        /// Reference to the Save request {@link Condition}.
        /// </summary>
        private Condition saveRequestCondition;

        /// <summary>
        /// Reference to the Actions running {@link Condition}.
        /// </summary>
        private Condition actionsRunningCondition;

        /// <summary>
        /// Constructs a new <see cref="RunningToSavingTransition"/> instance. 
        /// </summary>
        /// <param name="functions">List of Functions executed during the Transition.</param>
        /// <param name="transitionInputConditions">Conditions used as Transition inputs.</param>
        /// <param name="previousState">Reference to the <see cref="State"/> the Transition goes from.</param>
        /// <param name="nextState">Reference to the <see cref="State"/> the Transition goes to.</param>
        public RunningToSavingTransition(Functions[] functions, Condition[] transitionInputConditions, State previousState, State nextState)
            : base("RunningToSaving", functions, transitionInputConditions, previousState, nextState)
        {
            // The array must hold conditions at the SAVE_REQUESTED and
            // DOMAIN_ACTIONS_STILL_RUNNING positions, or construction throws.
            saveRequestCondition = inputConditions[Conditions.SAVE_REQUESTED];
            actionsRunningCondition = inputConditions[Conditions.DOMAIN_ACTIONS_STILL_RUNNING];
        }

        /// <summary>
        /// Calculate NextState activation.
        /// </summary>
        /// <returns>True if saving is finished, False otherwise</returns>
        protected override bool CalculateNextStateActivation()
        {
            // Both activations share one test, so leaving Running and entering Saving happen
            // together.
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
        /// Saving starts only once domain actions have stopped; a save request raised while actions
        /// run stays pending in Running until they finish.
        /// </summary>
        private bool ValidateTransition()
        {
            return (saveRequestCondition.Activated && !actionsRunningCondition.Activated);
        }
    }
}

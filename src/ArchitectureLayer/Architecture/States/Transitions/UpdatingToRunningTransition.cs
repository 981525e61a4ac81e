namespace ArchitectureLayer.Architecture.States.Transitions
{
    /// <summary>
    /// Describes a transition from a "Updating" to a "Running" state.
    /// </summary>
    internal class UpdatingToRunningTransition : Transition
    {
        /// <summary>
        /// Reference to the topology change {@link Condition}.
        /// </summary>
        private Condition topologyChangeRequestCondition;

        /// <summary>
        /// Constructs a new <see cref="UpdatingToRunningTransition"/> instance. 
        /// </summary>
        /// <param name="functions">List of Functions executed during the Transition.</param>
        /// <param name="transitionInputConditions">Conditions used as Transition inputs.</param>
        /// <param name="previousState">Reference to the <see cref="State"/> the Transition goes from.</param>
        /// <param name="nextState">Reference to the <see cref="State"/> the Transition goes to.</param>
        public UpdatingToRunningTransition(Functions[] functions, Condition[] transitionInputConditions, State previousState, State nextState)
            : base("UpdatingToRunning", functions, transitionInputConditions, previousState, nextState)
        {
            // The array must hold a condition at the TOPOLOGY_CHANGE_REQUESTED position, or
            // construction throws.
            topologyChangeRequestCondition = inputConditions[Conditions.TOPOLOGY_CHANGE_REQUESTED];
        }

        /// <summary>
        /// Calculate NextState activation.
        /// </summary>
        /// <returns>True if processing is finished, False otherwise</returns>
        protected override bool CalculateNextStateActivation()
        {
            // Updating ends as soon as the topology change request is cleared; while it stays
            // active the element remains in Updating.
            return !topologyChangeRequestCondition.Activated;
        }

        /// <summary>
        /// Calculate Transition activation.
        /// </summary>
        /// <returns>True if processing is finished, False otherwise</returns>
        protected override bool CalculateTransitionActivation()
        {
            // Same test as the next-state activation, so the transition and the Running state
            // activate together.
            return !topologyChangeRequestCondition.Activated;
        }
    }
}

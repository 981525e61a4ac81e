using ArchitectureLayer.Architecture.States.Transitions;
using ArchitectureLayer.Architecture.Constants;

namespace ArchitectureLayer.Architecture.States.Transitions
{
	/// <summary>
	/// Represents the transition of a batch when topology changing was requested.
	/// </summary>
	internal class RunningToUpdatingTransition : Transition
	{

		#region attributes

		/// <summary>
		/// Condition for TopologyChangeRequestedCondition.
		/// </summary>
		private Condition topologyChangeRequestCondition;


		#endregion
        /// <summary>
        /// Running to Updating Transition
        /// </summary>
        /// <param name="functions"></param>
        /// <param name="transitionInputConditions"></param>
        /// <param name="previousState"></param>
        /// <param name="nextState"></param>
		public RunningToUpdatingTransition(Functions[] functions, Condition[] transitionInputConditions, State previousState, State nextState) :
			base("RunningToUpdating", functions, transitionInputConditions, previousState, nextState)
		{
			// Both activation checks depend only on this one condition, looked up by its
			// Conditions key.
			this.topologyChangeRequestCondition = this.inputConditions[Conditions.TOPOLOGY_CHANGE_REQUESTED];
		}

		/// <summary>
		/// Calculates Next State activation by checking the nextStateActivationCondition :
		/// </summary>
		/// <returns>"true" if the next state must be activeted or "false" if not</returns>
		protected override bool CalculateNextStateActivation()
		{
			return topologyChangeRequestCondition.Activated;
		}

		/// <summary>
		/// Calculates transition activation
		/// </summary>
		/// <returns></returns>
		protected override bool CalculateTransitionActivation()
		{
			return topologyChangeRequestCondition.Activated;
		}
	}
}

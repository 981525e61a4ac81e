/*
 * Decides when a state machine leaves its running state for releasing. The transition and the next
 * state are both activated only while a release is requested and no domain actions are still
 * running. Both conditions are looked up once in the inherited input conditions when the
 * transition is built.
 */
using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Architecture.States.Transitions
{
	internal class RunningToReleasingTransition : Transition
	{
		#region Data

		/// <summary>
		/// Flag : Auxiliary actions are running.
		/// </summary>
		private readonly Condition actionsRunningCondition;	
		
		/// <summary>
		/// Flag : Release is requested.
		/// </summary>
		private readonly Condition releaseRequestCondition;
		#endregion

		public RunningToReleasingTransition(Functions[] functions, Condition[] transitionInputConditions, State previousState, State nextState)
			: base("RunningToReleasing", functions, transitionInputConditions, previousState, nextState)
		{
			this.actionsRunningCondition = inputConditions[Conditions.DOMAIN_ACTIONS_STILL_RUNNING];
			this.releaseRequestCondition     = inputConditions[Conditions.RELEASE_REQUESTED];
		}

		#region Methods

		protected override bool CalculateNextStateActivation()
		{
			return ValidateTransition();
		}

		protected override bool CalculateTransitionActivation()
		{
			return ValidateTransition();
		}

		#endregion

		#region Private Methods

		private bool ValidateTransition()
		{
			// Example: a release is requested while actions are still running, so this returns
			// false and the machine stays in running until the actions end.
			return (releaseRequestCondition.Activated && !actionsRunningCondition.Activated);
		}

		#endregion
	}
}

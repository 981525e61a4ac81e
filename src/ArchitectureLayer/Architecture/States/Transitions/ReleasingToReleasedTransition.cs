/*
 * Defines the state transition named "ReleasingToReleased", whose transition activation and
 * next-state activation both hold while the release-requested condition taken from the input
 * conditions is not activated.
 */
using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Architecture.States.Transitions
{
	internal class ReleasingToReleasedTransition : Transition
	{
		#region Data

		/// <summary>
		/// Flag : Release is requested.
		/// </summary>
		private readonly Condition releaseRequestCondition;	
			
		#endregion

		public ReleasingToReleasedTransition(Functions[] functions, Condition[] transitionInputConditions, State previousState, State nextState)
			: base("ReleasingToReleased", functions, transitionInputConditions, previousState, nextState)
		{
			// Looked up once here, so that each activation check reads this same Condition object
			// from the inputs.
			this.releaseRequestCondition     = inputConditions[Conditions.RELEASE_REQUESTED];
		}

		#region Methods

		protected override bool CalculateNextStateActivation()
		{
			// Both activations become true once the release request has been withdrawn.
			return (!releaseRequestCondition.Activated);
		}

		protected override bool CalculateTransitionActivation()
		{
			return (!releaseRequestCondition.Activated);
		}
		#endregion
	}
}

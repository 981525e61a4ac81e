using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Architecture;

namespace ArchitectureLayer.Architecture.States.Transitions
{
	/// <summary>
	/// Transition named "UpToRunning". Both activations depend only on the initialization-request
	/// condition taken from the input conditions, so the constructor requires that entry to be
	/// present in the array it receives.
	/// </summary>
	public class UpToRunningTransition : Transition
    {
        /// <summary>
        /// Initialisation
        /// </summary>
        private readonly Condition initializationRequestCondition;

        /// <summary>
        ///Constructeur
        /// </summary>
		/// <param name="functions">tableau des fonctions</param>
		/// <param name="transitionInputConditions">tableau des conditions d'entrées</param>
		/// <param name="previousState">état précédent</param>
		/// <param name="nextState">état suivant</param>
		public UpToRunningTransition(Functions[] functions, Condition[] transitionInputConditions, State previousState, State nextState)
			: base("UpToRunning", functions, transitionInputConditions, previousState, nextState)
        {
            // Initialisation
            initializationRequestCondition = inputConditions[Conditions.INITIALIZATION_REQUESTED];
        }

        /// <summary>
        /// Calcul de l'activation du state suivant
        /// S'active, si une demande d'initialisation a été requise 
        /// elle se desactivera si la demande d'initialisation est retirée
        /// </summary>
        /// <returns>
        /// true ou false en fonction de la demande d'initialisation
        /// </returns>		
		protected override bool CalculateNextStateActivation()
		{
            // This is the exact negation of the transition activation, so the next state activates
            // only once the initialization request has been withdrawn again.
            return !initializationRequestCondition.Activated;
        }

        /// <summary>
        /// Calcul de l'activation de la transition
        /// S'active, si une demande d'initialisation a été requise 
        /// elle se desactivera si la demande d'initialisation est retirée
        /// </summary>
        /// <returns>
        /// true or false en fonction de la demande d'initialisation
        /// </returns>	
		protected override bool CalculateTransitionActivation()
		{
			// Active for as long as the initialization request condition stays activated.
			return initializationRequestCondition.Activated;
        }
    }
}

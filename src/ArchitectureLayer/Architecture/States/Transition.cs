using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture.States.Transitions;

namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// Describes a transition of state, such a transition allows to change the current state of the order in
	/// which two states can be treated as activable. Is BADLY coupled with the State class (circular reference
	/// should be removed for a cleaner implementation).
	/// </summary>
	public abstract class Transition : IActivable, IFunctionsAllower, IDisposable
	{
		#region Private constants
		/// <summary>
		/// Message of the exception thrown when the previous state is not set.
		/// </summary>
		private const string _EXCEPTION_PREVIOUS_STATE_NOT_SET = "Transition (%1) : previous state not set.";
		/// <summary>
		/// Message of the exception thrown when the next state is not set.
		/// </summary>
		private const string _EXCEPTION_NEXT_STATE_NOT_SET = "Transition (%1) : next state not set.";
		#endregion // Private constants

		#region Private fields
		/// <summary>
		/// Identifier of the transition.
		/// </summary>
		private readonly string id;
		/// <summary>
		/// Activation value of the transition.
		/// </summary>
		private bool activated;
		/// <summary>
		/// State preceding the transition.
		/// </summary>
		private readonly State previousState;
		/// <summary>
		/// State following the transition.
		/// </summary>
		private readonly State nextState;
		#endregion // Private fields

		#region Private functions
		/// <summary>
		/// contains the list of the functions allowed for the current transition.
		/// </summary>
		private readonly List<Functions> allowedFunctions = new List<Functions>();
		#endregion // Private functions

		/// <summary>
		/// Input conditions of the transition, indexed by their identifier.
		/// </summary>
		protected Dictionary<Conditions, Condition> inputConditions = new Dictionary<Conditions, Condition>();

		#region Constructors
		/// <summary>
		/// Constructor of the transition class, which initializes all the created transition instances.
		/// </summary>
		/// <param name="transitionId">Identifier of the transition.</param>
		/// <param name="functions">List of functions which are allowed while the transition is activated.</param>
		/// <param name="transitionInputConditions">List of input conditions required for the transition to be 
		/// true.</param>
		/// <param name="transitionPreviousState">Represents the previous state.</param>
		/// <param name="transitionNextState">Represents the next state. </param>
		protected Transition(
			string transitionId,
			IEnumerable<Functions> functions,
			IEnumerable<Condition> transitionInputConditions,
			State transitionPreviousState,
			State transitionNextState)
		{
			// The constructor subscribes to both states and to every condition, so activation is
			// recomputed whenever any of them changes.
			this.id = transitionId;
			// fills the collection of allowed functions
			this.allowedFunctions.AddRange(functions);
			// fills the collection of input conditions and subscribes to the value changed event handler
			foreach(Condition c in transitionInputConditions)
			{
				// Dictionary.Add throws on a duplicate ConditionId, so two conditions with the
				// same id are rejected.
				this.inputConditions.Add(c.ConditionId, c);
				c.ValueChanged +=new IValueChangedHandler(this.InputCondition_ValueChanged);
			}
			// sets the previous state and listens for its change of value
			this.previousState = transitionPreviousState;
			// previousState is dereferenced here before CheckIntegrity runs, so a null state
			// throws NullReferenceException rather than the integrity message.
			this.previousState.ValueChanged +=new IValueChangedHandler(this.PreviousState_ValueChanged);
			// Registering on the previous state lets sibling transitions see each other, which
			// Activate uses so that only one exits a state at a time.
			this.previousState.ExitingTransitions.Add(this);
			// sets the next state and listens for its change of value
			this.nextState = transitionNextState;
			this.nextState.ValueChanged +=new IValueChangedHandler(this.NextState_ValueChanged);

			// Runs last, after the states have already been used.
			this.CheckIntegrity();
		}

		/// <summary>
		/// Protected default constructor.
		/// </summary>
		/// <param name="transitionId"></param>
		protected Transition(string transitionId)
		{
			// Used only by NotAllowedTransition; it subscribes to nothing and runs no integrity
			// check.
			this.id = transitionId;
			// State._NotAllowed is read during static initialization; if State's statics reference
			// Transition._NotAllowed, the initialization order decides whether this is null.
			this.previousState = State._NotAllowed;
			this.nextState = State._NotAllowed;

		}

		#endregion // Constructors

		#region Private methods
		/// <summary>
		/// Used to ensure that all the fields have been initialized before the transition can be activated.
		/// </summary>
		private void CheckIntegrity()
		{
			if (this.previousState == null)
			{
				throw new Exception(_EXCEPTION_PREVIOUS_STATE_NOT_SET.Replace("%1", this.id));
			} // Test : this.previousState == null
			if (this.nextState == null)
			{
				throw new Exception(_EXCEPTION_NEXT_STATE_NOT_SET.Replace("%1", this.id));
			} // Test : this.nextState == null
		} // Method : CheckIntegrity()

		/// <summary>
		/// Callback for value changed event handler of the conditions.
		/// </summary>
		/// <param name="source">Source of the event.</param>
		/// <param name="newValue">New value of the event.</param>
		private void InputCondition_ValueChanged(IActivable source, bool newValue)
		{
			this.Activate();
		} // Method : Condition_ValueChanged()

		/// <summary>
		/// Callback for the value changed event of the previous state.
		/// </summary>
		/// <param name="source"></param>
		/// <param name="newValue"></param>
		private void PreviousState_ValueChanged(IActivable source, bool newValue)
		{
			this.Activate();
		} // Method : PreviousState_ValueChanged()

		/// <summary>
		/// Callback for the value changed event of the next state. Allows to desactivate the transition
		/// if the next state is set to false.
		/// </summary>
		/// <param name="source">Source of the event.</param>
		/// <param name="newValue">New activable value of the next state.</param>
		private void NextState_ValueChanged(IActivable source, bool newValue)
		{
			// When the next state becomes active the transition has done its job and turns itself
			// off.
			if (newValue)
			{
				this.ChangeValue(false);
			} // Test : newValue == true
		} // Method : NextState_ValueChanged()

		#endregion // Private methods

		#region IActivable Members

		/// <summary>
		/// Getter on activated value.
		/// </summary>
		public bool Activated
		{
			get { return this.activated; }
		} // Attribute : Activated

		/// <summary>
		/// Getter on the identifier of the transition.
		/// </summary>
		public string Id
		{
			get { return id; }
		} // Attribute : Id

		/// <summary>
		/// Allows to change the activation value of the transition.
		/// </summary>
		/// <param name="newActivated"></param>
		public void ChangeValue(bool newActivated)
		{
			// Raising only on a real change stops event loops between transitions and states that
			// listen to each other.
			if (newActivated != this.activated)
			{
				this.OnActivatedChanged(newActivated);
			} // Test : newActivated != this.activated
		} // Method : ChangeValue()

		/// <summary>
		/// Handler called when the activation value of the transition changed.
		/// </summary>
		public event IValueChangedHandler ValueChanged;

		/// <summary>
		/// Called when the activation value of the transition is changed.
		/// </summary>
		/// <param name="newActivated">New value for the activation of the transition.</param>
		private void OnActivatedChanged(bool newActivated)
		{
			// The field is updated before handlers run, so a handler that reads Activated already
			// sees the new value.
			this.activated = newActivated;
			if (this.ValueChanged != null)
			{
				this.ValueChanged(this, newActivated);
			} // Test : this.ValueChanged != null
		} // Method : OnActivatedChanged()

		#endregion

		#region IFunctionsAllower Members

		/// <summary>
		/// Getter on activated and authorized functions.
		/// </summary>
		public List<Functions> AllowedFunctions
		{
			get { return allowedFunctions; }
		} // Attribute : AllowedFunctions
		#endregion

		#region Public functions
		/// <summary>
		/// Not allowed default instance.
		/// </summary>
		public static readonly NotAllowedTransition _NotAllowed = new NotAllowedTransition();
		#endregion // Public functions
		
		#region Various functions
		/// <summary>
		/// Activates the current transition, the activated boolean value become true, and functions and
		/// next state are activated.
		/// </summary>
		private void Activate()
		{ // If the transition is actually activated, thus the functions are re-activated and the next state
			// An active transition only re-evaluates the next state; it never deactivates itself
			// here.
			if (this.activated) // status is re-calculated
			{
				this.ActivateNextState(); // activation of the next state
			}
			else // If the transition is not already activated
			{
				// A transition can only fire while its source state is active.
				if (this.previousState.Activated) // If the previous state is activated
				{ // Test if there is no transition activated from the previous state, so no need to calculate
					// it if another one is actually activated.
					List<Transition> exitingTransitions = this.previousState.ExitingTransitions;
					bool activationCausedByAnOtherTransition = false;
					foreach(Transition t in exitingTransitions)
					{ // Test each transition (to check for one activated)
						// Gives exclusivity: if a sibling leaving the same state is already
						// active, this one stays off.
						if (t.Activated && t != this)
						{ // Test the two conditions
							this.ChangeValue(false); // deactivates the current transition
							activationCausedByAnOtherTransition = true;
							break;
						} // Test : t.Activated && t != this
					}
					if (!activationCausedByAnOtherTransition)
					{
						// calculate the activation and set it
						bool activate = this.CalculateTransitionActivation();
						// ChangeValue may raise ValueChanged and re-enter other transitions before
						// ActivateNextState runs.
						this.ChangeValue(activate);
						// If the transition have been activated
						if (this.activated)
						{
							ActivateNextState();
						} // Test : this.activated
					} // Test : activationCausedByAnOtherTransition == false
				} // Test : this.previousState.Activated == true
				else // If the previous state is not activated, the transition should neither
				{
					this.ChangeValue(false); // be activated
				} // Else : (this.previousState.Activated == false)
			} // Else : (this.activated == false)
		} // Method : Activate()

		/// <summary>
		/// Calculates if the next state have to be activated and activates it, and deactivates
		/// the previous state.
		/// </summary>
		private void ActivateNextState()
		{ // calculates next state activation and change the next state value
			// The next state is set before the previous one is cleared, so for a moment both are
			// active.
			bool activateNextState = this.CalculateNextStateActivation();
			this.nextState.ChangeValue(activateNextState);

			// If the next state is activated
			if (activateNextState)
			{ // the previous state is deactivated
				// Clearing the previous state fires PreviousState_ValueChanged, which re-runs
				// Activate on this and sibling transitions.
				this.previousState.ChangeValue(false);
			} // Test : activateNextState == true
		} // Method : ActivateNextState()

		/// <summary>
		/// Used to calculate if the next state should be activated or not, should be implemented in concrete
		/// transitions, or can be overloaded for some transitions.
		/// </summary>
		/// <returns>false as default value</returns>
		protected virtual bool CalculateNextStateActivation()
		{
			// With this default the next state is never activated, so concrete transitions must
			// override it for anything to happen.
			return false;
		} // Method : CaculateNextStateActivation()

		/// <summary>
		/// Used to calculate if the transition should be activated or not, should be implemented in concrete
		/// transitions.
		/// </summary>
		/// <returns>false as default value</returns>
		protected virtual bool CalculateTransitionActivation()
		{
			// With this default the transition never fires unless overridden.
			return false;
		}
		#endregion // Various functions

		#region IDisposable Members

		/// <summary>
		/// Indicates whether the instance has already been disposed.
		/// </summary>
		private bool disposed = false;

		/// <summary>
		/// Dispose unsubscribes from the states and from the input conditions, and removes the
		/// transition from previousState.ExitingTransitions.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		} // Method : Dispose()

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposed)
			{ // If you need thread safety, use a lock around these  
				// operations, as well as in your methods that use the resource.  
				if (disposing) 
				{  
					// Check for a null resource.  
					if (this.previousState != null) 
					{
						this.previousState.ValueChanged -= 
							new IValueChangedHandler(this.PreviousState_ValueChanged);
						this.previousState.ExitingTransitions.Remove(this);
					} // Test : this.previousState != null

					foreach (Condition c in this.inputConditions.Values)
					{
						c.ValueChanged -= new IValueChangedHandler(this.InputCondition_ValueChanged);
					}
					
					// Check for a null resource.  
					if (this.nextState != null) 
					{
						this.nextState.ValueChanged -= 
							new IValueChangedHandler(this.NextState_ValueChanged);
					} // Test : this.nextState != null
				} // Test : disposing == true

				// Indicate that the instance has been disposed.  
				this.disposed = true;
			} // Test : this.disposed == false
		} // Method : Dispose()
		#endregion
	} // Class : Transition
}

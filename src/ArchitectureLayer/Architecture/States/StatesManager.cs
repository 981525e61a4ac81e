using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Threading;
using ArchitectureLayer.Architecture.States.Transitions;

namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// Defines the full set of states that the Architecture Kernel may encounter in it's life cycle and allows
	/// the management of these states.
	/// This class defines also all the conditions that define the transitions between these states.
	/// </summary>
	internal class StatesManager : IStatesManager
	{
		/// <summary>
		/// Message templates with a '%1' placeholder for the state id; nothing in this class
		/// formats or writes them.
		/// </summary>
		private const string _DEBUG_CONSUMEDPORTSET =
			"AK : State '%1' now active";

		private const string _DEBUG_CONSUMEDPORTRELEASED =
			"AK : State '%1' now inactive";

		/// <summary>
		/// List of the states of the architecture.
		/// </summary>
		private Dictionary<States, State> states = new Dictionary<States, State>();

		/// <summary>
		/// States that a thread is blocked on in WaitForState; State_ValueChanged pulses only the
		/// states listed here. Guarded by locking the list itself.
		/// </summary>
		private List<State> awaitedStates = new List<State>();

		/// <summary>
		/// List of the transitions of the architecture indexed by their name.
		/// </summary>
		private Dictionary<string, Transition> transitions = new Dictionary<string, Transition>();

		/// <summary>
		/// List of the conditions of the architecture.
		/// </summary>
		private Dictionary<Conditions, Condition> conditions = new Dictionary<Conditions, Condition>();

		/// <summary>
		/// The currently activated state. 
		/// </summary>
		private State activeState;

		/// <summary>
		/// Current active transition.
		/// </summary>
		private Transition activeTransition;


		#region STATES DECLARATION

		/// <summary>
		/// State 'up'
		/// </summary>
		private State upState;

		/// <summary>
		/// State running.
		/// </summary>
		private State runningState;

        /// <summary>
        /// etat mise à jour de la topologie
        /// </summary>
        private State updatingState;

		/// <summary>
		/// State 'saving'.
		/// </summary>
		private State savingState;

		/// <summary>
		/// State 'releasing'.
		/// </summary>
		private State releasingState;

		/// <summary>
		/// State 'released'.
		/// </summary>
		private State releasedState;

		#endregion STATES DECLARATION

		#region CONSTRUCTOR

		/// <summary>
		/// Constructor.
		/// </summary>
		public StatesManager()
		{
			// Order matters: transitions look up entries in the conditions dictionary and take the
			// state fields, so conditions and states must exist before transitions are built.
			BuildConditions();
			BuildStates();
			BuildTransitions();

			// UP is switched on only after all handlers are attached, so State_ValueChanged runs
			// and records UP as the active state. Without this activeState stays null and
			// FunctionCanBeLaunched throws.
			upState.ChangeValue(true);
		}

		#endregion CONSTRUCTOR

		#region CONDITIONS BUILD

		/// <summary>
		/// Build all the conditions.
		/// </summary>
		private void BuildConditions()
		{
			AddCondition(Conditions.DOMAIN_ACTIONS_STILL_RUNNING);
			AddCondition(Conditions.INITIALIZATION_REQUESTED);
			AddCondition(Conditions.RELEASE_REQUESTED);
			AddCondition(Conditions.SAVE_REQUESTED);
			AddCondition(Conditions.TOPOLOGY_CHANGE_REQUESTED);
		}


		#endregion CONDITIONS BUILD

		#region STATES BUILD

		/// <summary>
		/// Build all the states.
		/// </summary>
		private void BuildStates()
		{
			// The shared NotAllowed state goes straight into the dictionary without a ValueChanged
			// subscription, so its changes never move activeState.
			states.Add(States.NotAllowed, State._NotAllowed);
            // An array of one default element, so UP allows exactly the enum's zero value and
            // nothing else listed here.
            upState = new State(States.UP, new Functions[1]);
			AddState(States.UP, upState);

			runningState = new State(States.RUNNING, new Functions[]
    		                                           	{
															Functions.ArchiLayer_GetInformationProvider,
															Functions.ArchiLayer_GetServiceProvider,
			                                                Functions.ArchiLayer_GetDataToSave,
			                                                Functions.ArchiLayer_PrepareToRelease,
                                                            Functions.ArchiLayer_UpdateDynamicModules,
			                                                Functions.IInternalServicesProvider_ExecuteInternalService,
															Functions.IInternalServicesProvider_GetGraphicalServiceScreen,
			                                                Functions.IServicesManager_StartDomainAction,
															Functions.ArchiLayer_SetDataToLoad,
			                                                   	});
			AddState(States.RUNNING, runningState);
            updatingState = new State(States.UPDATING_TOPOLOGY, new Functions[]
                                                    {
                                                        Functions.ArchiLayer_GetInformationProvider,
                                                        Functions.ArchiLayer_GetServiceProvider,
                                                        Functions.ArchiLayer_GetDataToSave,
                                                        Functions.ArchiLayer_PrepareToRelease,
                                                        Functions.IServicesManager_StartDomainAction,
                                                        Functions.IInternalServicesProvider_ExecuteInternalService
                                                    });
            AddState(States.UPDATING_TOPOLOGY, updatingState);
			savingState = new State(States.SAVING, new Functions[]
			                                       	{
																Functions.ArchiLayer_GetInformationProvider,
																Functions.ArchiLayer_GetServiceProvider,
																Functions.ArchiLayer_PrepareToRelease,
			                                                    Functions.IServicesManager_StartDomainAction
			                                       	});
			AddState(States.SAVING, savingState);

			releasingState = new State(States.RELEASING, new Functions[]
			                                             	{
																Functions.ArchiLayer_GetDataToSave,
			                                             	});
			AddState(States.RELEASING, releasingState);
			// RELEASED allows no function, so FunctionCanBeLaunched returns false for every call
			// once it is reached.
			releasedState = new State(States.RELEASED, new Functions[]
			                                           	{
			                                           	});
			AddState(States.RELEASED, releasedState);
		}


		#endregion STATES BUILD

		#region TRANSITIONS BUILD

		/// <summary>
		/// Build all the transitions from State 1 to State 2 and evetually return with an Error transition.
		/// Create also the matching conditions.
		/// </summary>
		private void BuildTransitions()
		{
			// Registered under its Id like the others; a second transition with the same Id would
			// make Dictionary.Add throw.
			AddTransition(Transition._NotAllowed);
			
			// Each transition is given the functions allowed while it is active, the conditions it
			// reads, and its source and target states. An empty functions array blocks every
			// function for as long as that transition is active.
			UpToRunningTransition ourt = new UpToRunningTransition(new Functions[]
			                                                           	{
                                                                            Functions.ArchiLayer_UpdateDynamicModules
			                                                           	}, new Condition[]
			                                                           	   	{
			                                                           	   		conditions[Conditions.INITIALIZATION_REQUESTED]
			                                                           	   	}, upState, runningState);
			AddTransition(ourt);

			RunningToSavingTransition rsat = new RunningToSavingTransition(new Functions[]
			                                                               	{
			                                                               		Functions.ArchiLayer_PrepareToRelease
			                                                               	}, new[]
			                                                               	   	{
			                                                               	   		conditions[Conditions.SAVE_REQUESTED],
			                                                               	   		conditions[
			                                                               	   			Conditions.DOMAIN_ACTIONS_STILL_RUNNING]
			                                                               	   	}, runningState, savingState);
			AddTransition(rsat);

			// No functions allowed during this transition: every call is refused until it
			// completes.
			RunningToReleasingTransition rrt = new RunningToReleasingTransition(new Functions[0], new[]
			                                                                                      	{
			                                                                                      		conditions[
                                                                                               Conditions.RELEASE_REQUESTED],
			                                                                                      		conditions[
                                                                                               Conditions.DOMAIN_ACTIONS_STILL_RUNNING]
			                                                                                      	}, runningState,
			                                                                    releasingState);
			AddTransition(rrt);

			RunningToUpdatingTransition rut = new RunningToUpdatingTransition(new []
			                                                                                   	{
			                                                                                   		Functions.ArchiLayer_GetDataToSave,
			                                                                                   	    Functions.ArchiLayer_PrepareToRelease,
			                                                                                   		Functions.ArchiLayer_SetDataToLoad
			                                                                                   	}, new Condition[]
			                                                                                   	   	{
			                                                                                   	   		conditions[Conditions.TOPOLOGY_CHANGE_REQUESTED]
			                                                                                   	   	}, runningState, updatingState);
			AddTransition(rut);       

			SavingToRunningTransition srt = new SavingToRunningTransition(new []
			                                                               	{
			                                                               		Functions.ArchiLayer_PrepareToRelease
			                                                               	}, new[]
			                                                               	   	{
			                                                               	   		conditions[Conditions.SAVE_REQUESTED],
			                                                               	   		conditions[Conditions.RELEASE_REQUESTED]
			                                                               	   	}, savingState, runningState);
			AddTransition(srt);

			SavingToReleasingTransition srelt = new SavingToReleasingTransition(new Functions[0],
			                                                                    new[]
			                                                                    	{
			                                                                    		conditions[Conditions.SAVE_REQUESTED],
			                                                                    		conditions[
			                                                                    			Conditions.RELEASE_REQUESTED]
			                                                                    	}, 
			                                                                    savingState, releasingState);
			AddTransition(srelt);

			ReleasingToReleasedTransition rrelt = new ReleasingToReleasedTransition(new Functions[0], new[]
			                                                                                          	{
			                                                                                          		conditions[
			                                                                                          			Conditions.RELEASE_REQUESTED]
			                                                                                          	}, releasingState,
			                                                                        releasedState);
			AddTransition(rrelt);

			ReleasingToSavingTransition rsavt = new ReleasingToSavingTransition(new Functions[0], new[]
			                                                                                      	{
			                                                                                      		conditions[
			                                                                                      			Conditions.SAVE_REQUESTED]
			                                                                                      	}, releasingState,
			                                                                    savingState);
			AddTransition(rsavt);

			// Leaving UPDATING_TOPOLOGY restarts the architecture; see the stop-then-start branch
			// in State_ValueChanged.
			UpdatingToRunningTransition urt = 	new UpdatingToRunningTransition(new []
			                                                               	{
			                                                               		Functions.ArchiLayer_GetDataToSave, 
			                                                                        Functions.ArchiLayer_PrepareToRelease
			                                                               	}, new Condition[]
			                                                               	   
			                                                               	   	{
			                                                               	   		conditions[Conditions.TOPOLOGY_CHANGE_REQUESTED]
			                                                               	   	}, updatingState, runningState);
			AddTransition(urt);
		}


		#endregion TRANSITIONS BUILD


        /// <summary>
        /// Return the active transition.
        /// </summary>
        public Transition ActiveTransition
		{
			get { return activeTransition; }
		}

		#region ADDITIONS

		/// <summary>
		/// Add a condition.
		/// </summary>
		/// <param name="conditionId">Id of the condition.</param>
		private void AddCondition(Conditions conditionId)
		{
			conditions.Add(conditionId, new Condition(conditionId));
		}

		/// <summary>
		/// Add a state .
		/// </summary>
		/// <param name="stateId">Add a state .</param>
		/// <param name="state">Etat a ajouter.</param>
		private void AddState(States stateId, State state)
		{
			states.Add(stateId, state);
			state.ValueChanged += State_ValueChanged;
		}

		/// <summary>
		/// Add a transition
		/// </summary>
		/// <param name="transition">Transition to add.</param>
		private void AddTransition(Transition transition)
		{
			transitions.Add(transition.Id, transition);
			transition.ValueChanged += Transition_ValueChanged;
		}

		#endregion ADDITIONS



		#region EVENTS HANDLING

		/// <summary>
		/// Analyse states activations and launch actions needed.
		/// </summary>
		/// <param name="source">Object at the origin of the event.</param>
		/// <param name="newValue">New value.</param>
		private void State_ValueChanged(IActivable source, bool newValue)
		{
			// Keeps the previous active state so start and stop events fire only on a real change.
			// A false arriving for a state that is not active leaves activeState unchanged.
			State parActivatedState = activeState;
			State parStateSource = source as State;
			if(newValue && activeState != parStateSource)
			{
				activeState = parStateSource;
			}
			if (!newValue && activeState == parStateSource)
			{
				activeState = null;
			}

			if (activeState != parActivatedState)
			{
				if (activeState == runningState)
				{
					OnStartArchitecture();
				}
                // Leaving RUNNING for UPDATING_TOPOLOGY does not stop the architecture. The stop
                // is deferred to the return, where the branch below runs stop then start.
                if (parActivatedState == runningState && parStateSource != updatingState)
				{
					OnStopArchitecture();
				}
                // Coming back from UPDATING_TOPOLOGY, the start above already did nothing because
                // the architecture was still marked started. Stopping then starting again makes
                // the handlers run a real restart.
                if (newValue && parActivatedState == updatingState && activeState == runningState)
                {
                    OnStopArchitecture();
                    OnStartArchitecture();
                }           
			}
			// Pulse must be called while holding the same monitor that WaitForState waits on,
			// hence the lock on the state object.
			if (awaitedStates.Contains(parStateSource))
			{
				// To allow State.WasEnabled() common pattern
				lock (parStateSource)
				{
					Monitor.PulseAll(parStateSource);
				}
			}
		}


	    /// <summary>
		/// Launch the stopping architecture event.
		/// </summary>
		private void OnStopArchitecture()
		{
            // The architectureStarted flag keeps stop and start strictly alternating, so repeated
            // calls are ignored. With no handlers attached the flag is not touched at all.
            if (stoppingHandlers != null && architectureStarted)
			{
                stoppingHandlers();
				architectureStarted = false;
			}
		}

		/// <summary>
		/// Launch the starting architecture event.
		/// </summary>
		private void OnStartArchitecture()
		{
			if (startingHandlers != null && !architectureStarted)
			{
				startingHandlers();
                architectureStarted = true;
			}
		}

		/// <summary>
		/// Analyse transitions activations and launch actions needed.
		/// </summary>
		/// <param name="source">Object at the origin of the event.</param>
		/// <param name="newValue">New value.</param>
		private void Transition_ValueChanged(IActivable source, bool newValue)
		{
			// Tracks only the most recently activated transition. A false from a different
			// transition is ignored.
			if (newValue && activeTransition != source)
			{
				activeTransition = source as Transition;
			}
			if (!newValue && activeTransition == source)
			{
				activeTransition = null;
			}
		}

		#endregion EVENTS HANDLING

		/// <summary>
		/// Check if a function can be launched in the current state.
		/// </summary>
		/// <param name="functionToLaunch">The Id of the Function.</param>
		/// <returns>True if the Function can be launched in the current state.</returns>
		public bool FunctionCanBeLaunched(Functions functionToLaunch)
		{
			// With no active transition only the state decides. When one is active, the function
			// must be allowed by both the transition and the state.
			bool result = true;

			// Check transition
			if (activeTransition != null)
			{
				result = activeTransition.AllowedFunctions.Contains(functionToLaunch);
			}

			// check state
			result = result && activeState.AllowedFunctions.Contains(functionToLaunch);

			return result;
		}

		/// <summary>
		/// Change the value of a condition.
		/// </summary>
		/// <param name="conditionToChange">The Id of the condition.</param>
		/// <param name="newConditionValue">It's new value.</param>
		public void ChangeCondition(Conditions conditionToChange, bool newConditionValue)
		{
			// Throws KeyNotFoundException for a condition not registered in BuildConditions.
			conditions[conditionToChange].ChangeValue(newConditionValue);
		}

		/// <summary>
		/// Wait for a given state to be active
		/// </summary>
		/// <param name="awaitedState">The awaited state id.</param>
		/// <returns>true if the state is active
		/// false if a timeout elepased without the state to be active</returns>
		public bool WaitForState(States awaitedState)
		{
			// Throws KeyNotFoundException for an unknown id, and NullReferenceException after
			// Release.
			State state = states[awaitedState];
			bool rcvedSignal;

			// Check that the state has not yet enabled when acquiring the lock
			if (state.Activated)
			{
				rcvedSignal = true;
			}
			else
			{
				lock (awaitedStates)
				{
					awaitedStates.Add(state);
				}
				lock (state)
				{
					// Waits at most 30000 ms, i.e. 30 s. Returns false on timeout; the caller gets
					// no exception.
					rcvedSignal = state.Activated || Monitor.Wait(state, 30000);
				}
				lock (awaitedStates)
				{
					// Removes only this thread's entry for the state, so entries added by other
					// threads waiting on it remain. Those threads still wake only by pulse or by
					// their own timeout.
					awaitedStates.Remove(state);
				}
			}
			return rcvedSignal;
		}

		/// <summary>
		/// Libère les composants ordonnanceur de fonctions
		/// </summary>
		public void Release()
		{
			// Handlers are detached before the collections are nulled, so a late ValueChanged
			// cannot reach this manager. Every public member fails after Release.
			foreach (KeyValuePair<string, Transition> pair in transitions)
			{
				pair.Value.ValueChanged -= Transition_ValueChanged;
			}
			transitions.Clear();
			transitions = null;
			activeTransition = null;
			conditions.Clear();
			conditions = null;
			foreach (KeyValuePair<States, State> state in states)
			{
				state.Value.ValueChanged -= State_ValueChanged;
			}
			states.Clear();
			states = null;
			awaitedStates.Clear();
			awaitedStates = null;
			activeState = null;
			upState = null;
			runningState = null;
			updatingState = null;
			savingState = null;
			releasingState = null;
			releasedState = null;
		}


        /// <summary>
        /// architecture startup event.
        /// </summary>
        public event IStartingHandler StartingArchitecture
        {
            // Synchronized accessors lock the instance, so concurrent subscriptions do not lose
            // handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { startingHandlers += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { startingHandlers -= value; }
        }

        /// <summary>
        /// architecture shutdown event.
        /// </summary>
        public event IStoppingHandler StoppingArchitecture
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { stoppingHandlers += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { stoppingHandlers -= value; }
        }
        private IStartingHandler startingHandlers;
        private IStoppingHandler stoppingHandlers;
        /// <summary>
        /// True between a start event and the next stop event; it gates both OnStartArchitecture
        /// and OnStopArchitecture.
        /// </summary>
        private Boolean architectureStarted = false;
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// Represent a state of the Architecture Kernel.<br/>
	/// List all the allowed functions in the state.<br/>
	/// List all the functions in used in the exiting transitions.<br/>
	/// </summary>
	public class State : IActivable, IFunctionsAllower, IDisposable
	{
		/// <summary>
		/// Gets a value showing if the state is activated.
		/// </summary>
		public bool Activated
		{
			get { return activated; }
		}

		/// <summary>
		/// Id of the state in the Statesmanager.
		/// </summary>
		private string id;

		/// <summary>
		/// Gets the Id of the state in the Statesmanager.
		/// </summary>
		public string Id
		{
			get { return id; }
		}

		/// <summary>
		/// Inidicated if the state is activated.
		/// </summary>
		private bool activated;

		/// <summary>
		/// List of the functions which are allowed in the state.
		/// </summary>
		private List<Functions> allowedFunctions = new List<Functions>();

		/// <summary>
		/// List of the transitions exiting this state.
		/// </summary>
		private List<Transition> exitingTransitions = new List<Transition>();

		/// <summary>
		/// Change the value of the state activation.
		/// </summary>
		/// <param name="newActivated">New activation value.</param>
		public void ChangeValue(bool newActivated)
		{
			// Setting the current value again raises no event, so StatesManager sees only real
			// edges.
			if (newActivated != activated)
			{
				OnActivatedChanged(newActivated);
			}
		}

		/// <summary>
		/// Event triggered when the state is activated.
		/// </summary>
		public event IValueChangedHandler ValueChanged
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add { valueChangedClient += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { valueChangedClient -= value; }
		}
		private IValueChangedHandler valueChangedClient;

		/// <summary>
		/// Trigger the ValueChanged event.
		/// </summary>
		/// <param name="newActivated">New value of the activated property.</param>
		private void OnActivatedChanged(bool newActivated)
		{
			// Set before the handlers run, so Activated already shows the new value inside them.
			activated = newActivated;
			if (valueChangedClient != null)
			{
				valueChangedClient(this, newActivated);
			}
		}

		/// <summary>
		/// Return the allowed functions from the current state.
		/// </summary>
		public List<Functions> AllowedFunctions
		{
			// Returns the live list; callers that change it change what the state allows.
			get { return allowedFunctions; }
		}

		/// <summary>
		/// Return the transitions exiting this state.
		/// </summary>
		public List<Transition> ExitingTransitions
		{
			get { return exitingTransitions; }
		}

		/// <summary>
		/// Constructor for a state.
		/// </summary>
		/// <param name="stateId">Id of the state used by the Statesmanager.</param>
		/// <param name="functions">Available function in this state.</param>
		public State(States stateId, Functions[] functions)
		{
			// The id is the enum member's name, so an undefined enum value gives a null id.
			id = Enum.GetName(typeof(States), stateId);
			allowedFunctions.AddRange(functions);
		}

		/// <summary>
		/// Constructeur associé au héritier de la classe.
		/// </summary>
		/// <param name="stateId">Id du nouvel état.</param>
		protected State(States stateId)
		{
			// Builds a state with an empty function list; _NotAllowed uses it, so that state
			// allows nothing.
			id = Enum.GetName(typeof(States), stateId);
		}

		/// <summary>
		/// A <see cref="State"/> to indicate that an action is not allowed in the current state.
		/// </summary>
		public static readonly State _NotAllowed = new State(States.NotAllowed);

		#region IDisposable Membres

		private bool disposed;
		/// <summary>
		/// <see cref="IDisposable.Dispose()"/>
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// <see cref="IDisposable.Dispose()"/>
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					if (allowedFunctions != null)
					{
						// Dispose only clears the functions, so afterwards the state refuses every
						// function but its events remain attached.
						allowedFunctions.Clear();
					}
				}
				disposed = true;
			}
		}

		#endregion IDisposable Membres
	}
}

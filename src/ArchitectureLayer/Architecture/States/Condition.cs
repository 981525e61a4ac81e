using System;

namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// Represents a Condition for transitions and states.
	/// </summary>
	public class Condition : IActivable
	{
		#region Attributes
		// Unique id 
		private string id;
		// Id used for updating
		private Conditions conditionId;
		private bool activated;
		private IValueChangedHandler valueChangedHandlers;
		#endregion


		#region accessors implementation of IActivable
		/// <summary>
		/// Current Condition's activation accessor.
		/// </summary>
		public bool Activated
		{
			get
			{
				return this.activated;
			}
		}

		/// <summary>
		/// Accesseur to Id.
		/// </summary>
		public string Id
		{
			get
			{
				return this.id;
			}
		}
		#endregion
		#region Global Methods
		public Condition(Conditions providedConditionId)
		{
			// The id is the enum member's name, for example TOPOLOGY_CHANGE_REQUESTED.
			id = Enum.GetName(typeof(Conditions), providedConditionId);
			conditionId = providedConditionId;
		}
		#endregion

		#region implementation of IActivable

		/// <summary>
		/// ChangeValue implementation.
		/// </summary>
		/// <param name="newActivated"></param>
		public void ChangeValue(bool newActivated)
		{
			// Handlers fire only on an actual change, so setting the same value twice raises
			// nothing.
			if (newActivated != this.activated)
			{
				this.OnActivatedChanged(newActivated);
			}
		}
		/// <summary>
		/// Implementing notification while an activation has changed.
		/// </summary>
		public event IValueChangedHandler ValueChanged
		{
			// Synchronized add and remove lock the instance while the handler list changes.
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			add
			{
				this.valueChangedHandlers += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
			remove
			{
				this.valueChangedHandlers -= value; 
			}
		}

		#endregion
		public Conditions ConditionId
		{
			get
			{
				return this.conditionId;
			}
		}
		private void OnActivatedChanged(bool newActivated)
		{
			// The new value is stored before handlers run, so they read the updated Activated.
			this.activated = newActivated;
			if (this.valueChangedHandlers != null)
			{
				this.valueChangedHandlers(this, newActivated);
			}
		}
	}
}

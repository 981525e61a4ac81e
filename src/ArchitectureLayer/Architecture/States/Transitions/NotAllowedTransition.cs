using ArchitectureLayer.Architecture.States;

namespace ArchitectureLayer.Architecture.States.Transitions
{
	/// <summary>
	/// Should be only instanciated one and user in the State class as a default value.
	/// </summary>
	public class NotAllowedTransition : Transition
	{
		/// <summary>
		/// The id is fixed to "NotAllowed" and both states are State._NotAllowed.
		/// </summary>
		public NotAllowedTransition()
			: base("NotAllowed")
		{
		}
	} // Class : NotAllowedTransition
}

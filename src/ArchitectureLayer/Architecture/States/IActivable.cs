namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// A state, transition or condition that can be activated; the source of an
	/// <see cref="IValueChangedHandler"/> call.
	/// </summary>
	public interface IActivable
	{
	}
}

namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// Handler of the ValueChanged event of a state, transition or condition.
	/// </summary>
	public delegate void IValueChangedHandler(IActivable source, bool newValue);
}

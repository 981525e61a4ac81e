namespace ArchitectureLayer.Architecture.States
{
	/// <summary>
	/// A state or transition that lists the functions allowed while it is active.
	/// </summary>
	public interface IFunctionsAllower
	{
	}
}

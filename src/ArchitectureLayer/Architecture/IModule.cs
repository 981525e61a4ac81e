namespace ArchitectureLayer.Architecture
{
	/// <summary>
	/// A module: an architecture element holding bricks.
	/// </summary>
	public interface IModule : IArchitectureElement
	{
	}
}

namespace ArchitectureLayer.Architecture.ElementsProvider
{
	/// <summary>
	/// Marks an element that the <see cref="ElementsProvider"/> can hand out.
	/// </summary>
	public interface IAccessible
	{
	}
}

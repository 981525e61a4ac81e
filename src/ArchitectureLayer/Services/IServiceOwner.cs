namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Marks the owner of a service (an architecture element or any object launching services).
	/// </summary>
	public interface IServiceOwner
	{
	}
}

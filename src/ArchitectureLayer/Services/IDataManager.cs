namespace ArchitectureLayer.Services
{
	/// <summary>
	/// Marks the manager that serves the kernel's data (the services manager).
	/// </summary>
	public interface IDataManager
	{
	}
}

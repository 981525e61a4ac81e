namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// A view whose properties are set and read by name.
	/// </summary>
	public interface IPropertyValue
	{
	}
}

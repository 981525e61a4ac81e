using KernelInterfaces.Techno;

namespace KernelInterfaces.Architecture
{
	/// <summary>
	/// A screen that the technological layer displays in its container.
	/// </summary>
	public interface IScreen
	{
		void Display(IScreenContainer container, string context);

		void SetPresenterProperty(string type, string propertyName, string propertyValue);
	}
}

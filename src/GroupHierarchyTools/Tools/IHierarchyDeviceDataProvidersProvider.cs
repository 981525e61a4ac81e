/*
 * Returns the label data provider for the given device id.
 */
namespace GroupHierarchyTools.Tools
{
	public interface IHierarchyDeviceDataProvidersProvider
	{
		IHierarchyDeviceDataProvider GetDeviceDataProvider(string deviceId);
	}
}

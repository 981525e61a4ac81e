using GroupHierarchyTools.Tools;

namespace RENLAVO.SysDev.SystemTools
{
  /// <summary>
  /// Collects the hierarchy data provider of each device, by device full id, while the group hierarchy is built;
  /// the screen showing the hierarchy then gets each device's provider from it.
  /// </summary>
  public interface IHierarchyDataProvidersCollector : IHierarchyDeviceDataProvidersProvider
  {
    /// <summary>
    /// Sets the data provider serving the device with this full id.
    /// </summary>
    void SetDeviceDataProvider(string deviceFullId, IHierarchyDeviceDataProvider deviceDataProvider);
  }
}

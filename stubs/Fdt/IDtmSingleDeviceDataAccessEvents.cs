// Stand-in for the FDT interop interface IDtmSingleDeviceDataAccessEvents.
namespace Jigfdt.Fdt100
{
    public interface IDtmSingleDeviceDataAccessEvents
    {
        void OnItemListResponse(string invokeId, string itemList);
    }
}

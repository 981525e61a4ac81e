namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Indexes of the decoded arguments of the SetDeviceInfo service
    /// </summary>
    internal enum DeviceInfoArgIndexes
    {
        SetDeviceInfoArgsName,
        SetDeviceInfoArgsVendorId,
        SetDeviceInfoArgsVersion,
        SetDeviceInfoArgsDate,
        SetDeviceInfoArgsDescriptor,
        SetDeviceInfoArgsCount
    }
}

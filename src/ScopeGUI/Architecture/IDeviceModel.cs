using System.Collections.Generic;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// A device of the scope tree, with its scope settings and its sub-devices.
    /// </summary>
    public interface IDeviceModel
    {
        ScopeType ActiveScopeType { get; set; }

        ScopeSettings FastScopeSettings { get; set; }

        ScopeSettings SlowScopeSettings { get; set; }

        ScopeSettings ActiveScopeSettings { get; }

        List<IDeviceModel> DeviceModels { get; }

        string DeviceName { get; }

        string DeviceLabel { get; }

        string Id { get; }

        IDeviceModel Parent { get; set; }

        IDeviceModel GetSubDeviceById(string subDeviceId);
    }
}

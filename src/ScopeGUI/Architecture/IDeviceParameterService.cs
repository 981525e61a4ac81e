using System.Collections.Generic;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// The devices of the scope and their scope capabilities, read from the DevicesPM tree.
    /// </summary>
    public interface IDeviceParameterService
    {
        IDevicesScopeCapabilities FastScopeCapabilities { get; }

        IDevicesScopeCapabilities SlowScopeCapabilities { get; }

        IDevicesScopeCapabilities ActiveScopeCapabilities { get; }

        event Changed OnChanged;

        IDeviceModel RootDeviceModel { get; }

        List<IDeviceModel> DeviceModels { get; }

        void SetActiveScope(ScopeType scopeType);
    }
}

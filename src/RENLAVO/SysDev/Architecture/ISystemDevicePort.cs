using ArchitectureLayer.Architecture;
using GUIManager.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>Interface of the functional port of the system device. </summary>
    public interface ISystemDevicePort : IFunctionalPort
    {
        /// <summary>Registers a device. </summary>
        void RegisterDevice(IDeviceBrick newDevice);

        /// <summary>Unregisters a device. </summary>
        void UnregisterDevice(IDeviceBrick device);

        /// <summary>Registers an additional module. </summary>
        void RegisterAdditionalModule(IAdditionalModule newModule);

        /// <summary>Unregisters an additional module. </summary>
        void UnregisterAdditionalModule(IAdditionalModule module);

        /// <summary>Owner UI of the system device. </summary>
        OwnerUI OwnerUI
        {
            get;
        }
    }
}

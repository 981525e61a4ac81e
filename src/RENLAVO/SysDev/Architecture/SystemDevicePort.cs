using ArchitectureLayer.Architecture;
using GUIManager.Architecture;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// Functional port of the system device
    /// </summary>
    public class SystemDevicePort : FunctionalPort, ISystemDevicePort, IFunctionalPort
    {
        /// <summary>
        /// System device owning the port
        /// </summary>
        private readonly SystemDeviceBrick systemDeviceBrick;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="portOwner">Owner of the port</param>
        public SystemDevicePort(IArchitectureElement portOwner)
            : base(portOwner)
        {
            // Null when the owner is not a SystemDeviceBrick, in which case every member of this
            // port throws NullReferenceException.
            systemDeviceBrick = portOwner as SystemDeviceBrick;
        }

        /// <summary>
        /// Registers a device
        /// </summary>
        /// <param name="newDevice">Device to register</param>
        public void RegisterDevice(IDeviceBrick newDevice)
        {
            systemDeviceBrick.RegisterDevice(newDevice);
        }

        /// <summary>
        /// Unregisters a device
        /// </summary>
        /// <param name="device">Device to unregister</param>
        public void UnregisterDevice(IDeviceBrick device)
        {
            systemDeviceBrick.UnregisterDevice(device);
        }

        /// <summary>
        /// Registers an additional module
        /// </summary>
        /// <param name="newModule">Module to register</param>
        public void RegisterAdditionalModule(IAdditionalModule newModule)
        {
            systemDeviceBrick.RegisterAdditionalModule(newModule);
        }

        /// <summary>
        /// Unregisters an additional module
        /// </summary>
        /// <param name="module">Module to unregister</param>
        public void UnregisterAdditionalModule(IAdditionalModule module)
        {
            systemDeviceBrick.UnregisterAdditionalModule(module);
        }

        /// <summary>
        /// Owner UI of the system device
        /// </summary>
        public OwnerUI OwnerUI
        {
            get
            {
                return systemDeviceBrick.OwnerUI;
            }
        }

        /// <summary>
        /// Releases the port
        /// </summary>
        protected override void DoRelease()
        {
        }
    }
}

using System.Collections.Generic;
using System.Threading;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using RENLAVO.FM.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using RENLAVO.SysDev.SystemTools;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>Interface of a device brick: the system device or one of its sub devices. </summary>
    public interface IDeviceBrick : IServiceOwner
    {
        /// <summary>Full identifier of the device brick. </summary>
        string FullId
        {
            get;
        }

        /// <summary>Identifier of the device. </summary>
        string DeviceId
        {
            get;
        }

        /// <summary>Physical position of the device inside its parent device. </summary>
        string SlotId
        {
            get;
            set;
        }

        /// <summary>Kernel of the device brick. </summary>
        IKernel Kernel
        {
            get;
        }

        /// <summary>Parent device (null if the device is directly at the system device level). </summary>
        IDeviceBrick ParentDevice
        {
            get;
            set;
        }

        /// <summary>Sub devices, by slot id. </summary>
        Dictionary<string, IDeviceBrick> SubDevices
        {
            get;
        }

        /// <summary>Parameters manager of the device. </summary>
        IParametersManagerPort ParametersManager
        {
            get;
        }

        /// <summary>Extra data parameters manager of the device. </summary>
        IParametersManagerPort ExtraDataParametersManager
        {
            get;
        }

        /// <summary>Protocols manager of the device. </summary>
        IProtocolsManagerPort ProtocolsManager
        {
            get;
        }

        /// <summary>Protocols manager of the device. </summary>
        IProtocolsManagerPort ProtocolManager
        {
            get;
        }

        /// <summary>Functions manager of the device. </summary>
        IFunctionsProvider FunctionManager
        {
            get;
        }

        /// <summary>Indicates if the device supports the scope function. </summary>
        bool ScopeSupported
        {
            get;
        }

        /// <summary>Scope interface attributes of the device. </summary>
        ScopeInterfaceAttributes ScopeInterface
        {
            get;
            set;
        }

        /// <summary>Tree of the parameters managers of the device and of its sub devices. </summary>
        ScopeGUI.tools.ITreeElement DevicePMTree
        {
            get;
        }

        /// <summary>Initializes the device once it is registered to the system device. </summary>
        void InitializeDevice(ISystemDevice systemDevice);

        /// <summary>Adds a child to the device's PM tree. </summary>
        void AddChildPMTree(string ident, ScopeGUI.tools.TreeElement devPMTree);

        /// <summary>Sets a sub device (null slot id or null device to remove). </summary>
        void SetSubDevice(string slotId, string deviceId, IDeviceBrick newDevice);

        /// <summary>Sets an additional module (null module to remove). </summary>
        void SetAdditionalModule(string moduleId, IAdditionalModule additionalModule);

        /// <summary>Removes a child from the device's PM tree. </summary>
        void RemoveChildPMTree(string ident);

        /// <summary>Updates the device services of the specified protocol. </summary>
        bool UpdateDeviceServices(string protocolId);

        /// <summary>Gets the factory settings hierarchy of the device. </summary>
        string GetFactorySettings(IHierarchyDataProvidersCollector dataProvidersCollector);

        /// <summary>Applies the factory settings hierarchy. </summary>
        void ApplyFactorySettings(bool isOnline, string factorySettingsHierarchy);

        /// <summary>Gets the macro configurations hierarchy of the device. </summary>
        string GetMacroConfigurations(IHierarchyDataProvidersCollector dataProvidersCollector);

        /// <summary>Applies the macro configurations hierarchy. </summary>
        void ApplyMacroConfigurations(bool isOnline, string macroConfigurationsHierarchy);

        /// <summary>Initializes the specified device service. </summary>
        bool InitSynchronousDeviceService(string serviceId, params object[] arguments);

        /// <summary>Executes the specified device service. </summary>
        object[] ExecuteSynchronousDeviceService(string serviceId, params object[] arguments);

        /// <summary>Ends the specified device service. </summary>
        void EndSynchronousDeviceService(string serviceId, params object[] arguments);

        /// <summary>Indicates if the specified synchronous device service exists. </summary>
        bool SynchronousServiceExists(string serviceId);

        /// <summary>Executes the specified asynchronous device service. </summary>
        bool ExecuteAsynchronousDeviceService(string serviceId, IAsynchronousServiceLauncher callBack, params object[] parameters);

        /// <summary>Stops the specified asynchronous device service. </summary>
        bool StopAsynchronousDeviceService(string serviceId);

        /// <summary>Stops the specified asynchronous device service, the event is set when it is stopped. </summary>
        bool StopAsynchronousDeviceService(string serviceId, ManualResetEvent evtStopped);

        /// <summary>Indicates if the specified asynchronous device service exists. </summary>
        bool AsynchronousServiceExists(string serviceId);

        /// <summary>Indicates if the specified service is running. </summary>
        bool IsServiceRunning(string serviceId);
    }
}

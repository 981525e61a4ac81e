/*
 * Loads an exported DeviceStructure back through the DriveProxy service. DoExecute clears the
 * proxy, issues GetProxy, passes each configuration's ConfigFiles with the
 * FillProxyForMultiLoaderImport command, and clears the proxy again. Each call is made only if
 * DriveProxy is registered, so without it nothing is sent, and true is returned in every case.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;

namespace TestServices.MultiLoader
{
    /// <summary>
    /// This service is used to build a proxy group and config files for all sub devices.
    /// </summary>
    public class Servo4LoaderConfigureDevices : SynchronousService
    {
        private readonly IDeviceBrick systemDevice;

        public Servo4LoaderConfigureDevices(IArchitectureElement serviceOwner)
       : base("LoaderConfigureDevices", serviceOwner)
        {
            // The owner must implement IDeviceBrick, or the cast throws InvalidCastException.
            systemDevice = (IDeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // The first argument must be a DeviceStructure, such as the one returned by
            // Servo4GetDataToExport; another type makes the cast throw.
            DeviceStructure deviceConfig = (DeviceStructure)arguments[0];
            foreach (IDeviceBrick internalDevice in systemDevice.SubDevices.Values)
            {
                break;
            }

            //Clear proxy.
            if (this.kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy"))
                this.kernel.ServicesManager.ExecuteInternalService("DriveProxy", new object[] { "ClearProxy" });
            //Get proxy.
            if (this.kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy"))
                this.kernel.ServicesManager.ExecuteInternalService("DriveProxy", new object[] { "GetProxy" });

            // Each configuration's files, keyed by file group id, are passed in a separate call in
            // list order.
            foreach (LoaderConfigWrapper loaderConfig in deviceConfig.Configuration)
            {
                if (this.kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy"))
                {
                    object[] servicesParameters = {"FillProxyForMultiLoaderImport", loaderConfig.ConfigFiles};
                    this.kernel.ServicesManager.ExecuteInternalService("DriveProxy",servicesParameters);
                }
            }

            //Clear proxy.
            if (this.kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy"))
                this.kernel.ServicesManager.ExecuteInternalService("DriveProxy", new object[] { "ClearProxy" });

            return new object[] { true };
        }
    }
}

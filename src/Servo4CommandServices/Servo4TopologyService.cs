/*
 * Reacts to topology changes on the system device. Before devices are unloaded, it notifies the
 * GUI panels and clears the parameter get/set dictionaries. After devices are loaded, it finds the
 * drive, restores its command panel, starts its processors, rebuilds those dictionaries and
 * initializes the displayed parameter values. DoExecute captures the owning system device first,
 * since every hook reaches panels and devices through it. The drive gets special handling only
 * when the DEV#Drive key is present; other devices only go through the display-value setup and the
 * information panel notices.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;

namespace Servo4CommandServices
{
    public class Servo4TopologyService : TopologyService
    {
        #region Services and Parameters IDs
        private const string ACTIVATE_TABPANEL_SERVICE_ID = @"DeviceView.TabsPanel.ActivateTab";
        private const string ADD_TABPANEL_SERVICE_ID      = @"DeviceView.TabsPanel.AddTab";
        private const string DRIVE_ID                     = @"DEV#Drive";
        private const string GETPARAMETERS_SERVICE        = @"SystemGetParameters";
        private const string REMOVE_TABPANEL_SERVICE_ID   = @"DeviceView.TabsPanel.RemoveTab";
        private const string RESOLVER_ID                 = @"DEV#Slot2";
        private const string SAFETY_IO_PANEL_ID           = @"SafetyIOPanel";
        private const string SETPARAMETERS_SERVICE        = @"SystemSetParameters";
        private const string SYSTEM_COMMAND_PANEL_ID      = @"DeviceView.CommandPanel";

        private const string TOPOLOGY_INFORMATION_PANEL_ID = @"DeviceView.TabsPanel.TopologyPanel.TopologyInformationPanel";
        private const string TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY = @"TOPOLOGY_UPDATE";
        private const string TOPOLOGY_UPDATE_LOAD_DRIVE = @"LoadDrive";
        private const string TOPOLOGY_UPDATE_UNLOAD_DRIVE = @"UnloadDrive";
        #endregion


        private const string MODULE_DATABASE_NAME     = @"Moduledatabase";
        private const string MODULE_REFERENCE_NAME    = @"Modulename";

        #region Attributes

        /// <summary>
        /// Set only when DEV#Drive is loaded; the tab panel helpers read its DeviceId and
        /// ExtraDataParametersManager.
        /// </summary>
        private DeviceBrick drive;
        private SystemDeviceBrick systemDevice;


        #endregion

        /// <summary>
        /// Initializes a new instance of the Servo4TopologyService class.
        /// </summary>
        /// <param name="serviceOwner">the owner of the service</param>
        public Servo4TopologyService(IServiceOwner serviceOwner)
            : base(serviceOwner)
        {
        }

        #region TopologyService overrides

        protected override void AfterTopologyUpdate(Dictionary<string, string> unloadedDevices, Dictionary<string, string> loadedDevices)
        {
            // Keys are device IDs such as DEV#Drive; the values are only forwarded to the
            // information panel.
            if (loadedDevices.ContainsKey(DRIVE_ID))
            {
                drive = GetDevice(systemDevice, DRIVE_ID) as DeviceBrick;

                LoadDeviceCommandPanel();

                InitializeProcessors();
            }          

            // Runs after the drive setup and before display initialization, and it rebuilds what
            // CLEAR_ALL emptied in BeforeTopologyUpdate so the get/set services match the new set
            // of devices.
            RebuildXetParametersDictionaries();

            InitializeAllDeviceParameterDisplayedValues(loadedDevices);

            NotifyLoadedDevicesToInformationTopologyPanel(loadedDevices);
        }

        protected override void BeforeTopologyUpdate(Dictionary<string, string> devicesToBeUnloaded, Dictionary<string, string> devicesToBeLoaded)
        {
            // The panels are told to unload the drive while it is still present, before the
            // dictionaries are cleared.
            if (devicesToBeUnloaded.ContainsKey(DRIVE_ID))
            {
                UnloadDeviceCommandPanel();

                UnloadSafetyDrivePanel();
            }            

            ClearXetParametersDictionaries();

            NotifyUnloadedDevicesToInformationTopologyPanel(devicesToBeUnloaded);
        }

        protected override Object[] DoExecute(params Object[] arguments)
        {
            // Stored before delegating to the base so that systemDevice is set for any hook the
            // base calls; the cast throws if the owner is not a SystemDeviceBrick.
            systemDevice = (SystemDeviceBrick) owner;
            
            return base.DoExecute(arguments);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Depth-first search by DeviceId: it checks each child and then that child's subtree
        /// before moving to the next child, and it returns the first match or null. E.g. a
        /// DEV#Drive nested under a slot is found through the slot's subtree.
        /// </summary>
        private static IDeviceBrick GetDevice(IDeviceBrick device, string subDeviceId)
        {
            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                if (subDevice.DeviceId == subDeviceId)
                {
                    return subDevice;
                }

                var result = GetDevice(subDevice, subDeviceId);

                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }

        private void ClearXetParametersDictionaries()
        {
            kernel.ServicesManager.ExecuteInternalService(GETPARAMETERS_SERVICE, "CLEAR_ALL");
            kernel.ServicesManager.ExecuteInternalService(SETPARAMETERS_SERVICE, "CLEAR_ALL");
        }

        /// <summary>
        /// Does nothing unless the remove-tab service is registered; after removing the drive's
        /// tab, it activates the System TopologyTabPage.
        /// </summary>
        private void HideTabPanel(string tabPanelId)
        {
            if (kernel.ServicesManager.SynchronousServiceRegistered(REMOVE_TABPANEL_SERVICE_ID))
            {
                kernel.ServicesManager.ExecuteInternalService(REMOVE_TABPANEL_SERVICE_ID, drive.DeviceId, tabPanelId);
                kernel.ServicesManager.ExecuteInternalService(ACTIVATE_TABPANEL_SERVICE_ID, "System", "TopologyTabPage");
            }
        }

        /// <summary>
        /// Skips devices that cannot be found, that have no parameters manager, or that lack the
        /// DeviceParameters model or its Main configuration; for the rest, the Main configuration
        /// is handed to Servo4InitializeDisplayedValues.
        /// </summary>
        private void InitializeAllDeviceParameterDisplayedValues(Dictionary<string, string> loadedDevices)
        {
            foreach (string deviceId in loadedDevices.Keys)
            {
                var device = GetDevice(systemDevice, deviceId);
                if (device != null)
                {
                    var parametersManager = device.ParametersManager;

                    if (parametersManager != null)
                    {
                        IConfiguration configuration = null;

                        IModel model = parametersManager.GetModel("DeviceParameters");
                        if (model != null)
                        {
                            configuration = model.GetConfiguration("Main");
                        }

                        if (configuration != null)
                        {
                            kernel.ServicesManager.ExecuteInternalService("ParametersManagerServices", "Servo4InitializeDisplayedValues", configuration);
                        }
                    }
                }
            }
        }

        private void InitializeProcessors()
        {
            // Initialized only when registered, so a setup without that service loads the drive
            // without error.
            if (kernel.ServicesManager.SynchronousServiceRegistered("Servo4DrivePMService"))
            {
                kernel.ServicesManager.InitInternalService("Servo4DrivePMService");
            }
        }

        private void LoadDeviceCommandPanel()
        {
            // LoadDrive and UnloadDrive are the two values sent to the command panel through the
            // same TOPOLOGY_UPDATE property.
            systemDevice.guiManager.SetFunctionalProperty(SYSTEM_COMMAND_PANEL_ID, TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY, TOPOLOGY_UPDATE_LOAD_DRIVE);
        }

        private void NotifyLoadedDevicesToInformationTopologyPanel(Dictionary<string, string> loadedDevices)
        {
            systemDevice.guiManager.SetFunctionalProperty(TOPOLOGY_INFORMATION_PANEL_ID, @"DeviceLoaded", loadedDevices);
        }

        private void NotifyUnloadedDevicesToInformationTopologyPanel(Dictionary<string, string> devicesToBeUnloaded)
        {
            systemDevice.guiManager.SetFunctionalProperty(TOPOLOGY_INFORMATION_PANEL_ID, @"DeviceToBeUnloaded", devicesToBeUnloaded);
        }

        private void RebuildXetParametersDictionaries()
        {
            kernel.ServicesManager.ExecuteInternalService(GETPARAMETERS_SERVICE, "REBUILD_ALL");
            kernel.ServicesManager.ExecuteInternalService(SETPARAMETERS_SERVICE, "REBUILD_ALL");
        }

        /// <summary>
        /// Clears the topology update property and resumes layout events, the counterpart of
        /// SuspendTopologyPanelEvents.
        /// </summary>
        private void RefreshTopologyPanel()
        {
            systemDevice.guiManager.SetFunctionalProperty(TOPOLOGY_INFORMATION_PANEL_ID, TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY, string.Empty);
            systemDevice.guiManager.SetFunctionalProperty(TOPOLOGY_INFORMATION_PANEL_ID, @"LayoutEvents", "Resume");
        }

        /// <summary>
        /// The title path is prefixed with the drive's extra-data PMId and a pipe, e.g. PMId A and
        /// titlePath B give A|B; nothing happens unless the add-tab service is registered.
        /// </summary>
        private void ShowTabPanel(string tabPanelId, string titlePath, string panelId)
        {
            if (kernel.ServicesManager.SynchronousServiceRegistered(ADD_TABPANEL_SERVICE_ID))
            {
                kernel.ServicesManager.ExecuteInternalService(ADD_TABPANEL_SERVICE_ID,
                                                              drive.DeviceId,
                                                              tabPanelId,
                                                              String.Concat(drive.ExtraDataParametersManager.PMId, "|", titlePath),
                                                              string.Empty,
                                                              panelId);
            }
        }

        private void SuspendTopologyPanelEvents()
        {
            systemDevice.guiManager.SetFunctionalProperty(TOPOLOGY_INFORMATION_PANEL_ID, @"LayoutEvents", "Suspend");
        }

        private void UnloadDeviceCommandPanel()
        {
            systemDevice.guiManager.SetFunctionalProperty(SYSTEM_COMMAND_PANEL_ID, TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY, TOPOLOGY_UPDATE_UNLOAD_DRIVE);
        }

        private void UnloadSafetyDrivePanel()
        {
            systemDevice.guiManager.SetFunctionalProperty(SAFETY_IO_PANEL_ID, TOPOLOGY_UPDATE_FUNCTIONAL_PROPERTY, TOPOLOGY_UPDATE_UNLOAD_DRIVE);
        }

        #endregion
    }
}

/*
 * Sets up the model's state when the presenter starts. InitializeModel reads the user level, takes
 * the first device brick whose id ends in "Drive", and then loads the device parameter model and
 * RAM configuration from that brick's parameters manager. The supported monitoring and settings
 * parameters come from named groups in that model. Every list and dictionary is created before any
 * lookup, so each one exists even when the drive, the model or a group is missing. When the drive
 * has a parent device, the synchronized attribute is read from the parent's extra-data parameters
 * manager, and its ValueChanged event is subscribed.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using GUIDeviceLibrary.SafetyPopup;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Servo4CommonUtils.Operate;

namespace Operate.Model
{
    /// <summary>
    /// Second half of the model: finds the drive, its parameter model and RAM configuration, the
    /// supported parameter groups and the synchronized state that the first half works on.
    /// </summary>
    public partial class BusinessModel
    {
        /// <summary>
        /// Matched as a suffix of the device id with an ordinal comparison; "Axis1Drive" matches
        /// but "DriveAxis1" does not.
        /// </summary>
        private const string DriveDeviceId = "Drive";
        private const string DeviceParametersModel = "MDL#DeviceParameters";
        private const string RamConfigurationPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM";
        private const string SynchronizedPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        protected IDeviceBrick DeviceBrick
        {
            get { return deviceBrick; }
        }

        /// <summary>
        /// Finds the drive and its data. The supported lists and current dictionaries are left
        /// empty when the groups are missing, so the getters never meet a null list.
        /// </summary>
        protected virtual void InitializeModel()
        {
            var kernel = BusinessPresenter.Kernel;
            // The user level's string form is compared to ObserverUserLevel without regard to
            // case.
            UserIsObserver = string.Equals(kernel.UserLevel.ToString(), ObserverUserLevel, StringComparison.OrdinalIgnoreCase);

            foreach (var device in kernel.ElementsProvider.GetElements<DeviceBrick>())
            {
                // Devices with a null id are skipped; the loop stops at the first match, in the
                // order the elements provider returns them.
                if (device.DeviceId != null && device.DeviceId.EndsWith(DriveDeviceId, StringComparison.Ordinal))
                {
                    deviceBrick = device;
                    break;
                }
            }

            // Created before the early return below, so these are non-null even when no drive is
            // found. The IO list is never filled in this method.
            supportedMonitoringParamList = new List<IParameter>();
            supportedSettingParamList = new List<IParameter>();
            supportedIOParamList = new List<IParameter>();
            currentMonitoringParameters = new Dictionary<string, ParamControlInfo>();
            currentSettingsParameters = new Dictionary<string, SettingParamControlInfo>();
            CurrentIOParameters = new Dictionary<string, IOParamControlInfo>();
            safetyMessages = new SafetyMessages();
            if (deviceBrick == null)
                return;

            // The as casts give null when the element is missing or of another type; the code
            // below checks DeviceModel and leaves ramConfiguration as it is.
            DeviceModel = deviceBrick.ParametersManager.GetElement(DeviceParametersModel) as IModel;
            ramConfiguration = deviceBrick.ParametersManager.GetElement(RamConfigurationPath) as IConfiguration;
            // The safety dictionaries and both supported lists are filled only when a model is
            // found; otherwise the lists stay empty.
            if (DeviceModel != null)
            {
                safetyMessages.FillSafetyDictionaries(DeviceModel);
                supportedMonitoringParamList = GetGroupParameters(SupportedMonitoringGroupName);
                supportedSettingParamList = GetGroupParameters(SupportedSettingsGroupName);
            }

            // Without a parent device, synchronizedAttribute is not set here and no handler is
            // attached.
            var systemDevice = deviceBrick.ParentDevice;
            if (systemDevice != null)
            {
                synchronizedAttribute = systemDevice.ExtraDataParametersManager.GetElement(SynchronizedPath) as IAttribute;
                // A handler is attached only when the path resolves to an IAttribute.
                if (synchronizedAttribute != null)
                    synchronizedAttribute.ValueChanged += OnSynchronizedAttributeValueChanged;
            }
        }

        private IList<IParameter> GetGroupParameters(string groupName)
        {
            // Needs DeviceModel to be non-null, which the caller checks first.
            var group = DeviceModel.GetGroup(groupName);
            var parameters = group != null ? group.GetParameters() : null;
            // Always returns a new list: a copy of the group's parameters, or an empty list when
            // the group or its parameters are null.
            return parameters != null ? new List<IParameter>(parameters) : new List<IParameter>();
        }
    }
}

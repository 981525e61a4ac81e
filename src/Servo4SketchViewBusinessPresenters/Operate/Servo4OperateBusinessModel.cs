/*
 * Extends the generic operate model with controls kept in dictionaries keyed by control id:
 * parameter controls filled through FillControlInfo, IO terminal controls, and direct-access
 * controls named by a Modbus register number. Parameter controls are linked to their RAM value
 * attribute, so changes arrive in NotificationLinkedDataHasChanged and are sent to the HMI.
 * Direct-access addresses are checked by CheckAddress, read once when added, and then refreshed by
 * a device polling service that calls UpdateDirectAccessValues with changed values. Display modes
 * reformat a control's raw integer value before it is sent back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Operate.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4CommonUtils;
using Servo4CommonUtils.Operate;
using Servo4SketchViewBusinessPresenters.Properties;

namespace Servo4SketchViewBusinessPresenters.Operate
{
    /// <summary>
    /// Operate model of the drive: the generic Operate model (monitoring, setting and IO lists
    /// from the parameter groups) plus the direct access to one parameter by its Modbus address,
    /// whose monitored addresses are polled by the MonitoringByModbusAddress loop.
    /// </summary>
    public class Servo4OperateBusinessModel : BusinessModel
    {
        /// <summary>
        /// Direct-access control ids are this prefix plus the address; UpdateDirectAccessValues
        /// rebuilds them the same way from the addresses the loop reports.
        /// </summary>
        private const string DirectAccessPrefix = "DirectAccess_";
        /// <summary>
        /// The launcher is the synchronous service run to start polling. The loop id is the running
        /// service checked before starting and stopped by EndMonitorService.
        /// </summary>
        private const string MonitoringLauncherId = "OperateModbusAddressMonitoringServiceLauncher";
        private const string MonitoringLoopId = "MonitoringByModbusAddress";

        private readonly RENLAVO.Servo4Modbus.Servo4Modbus servo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();
        /// <summary>
        /// Keyed by control id; each entry's Code holds the bare address.
        /// </summary>
        private readonly Dictionary<string, ParamControlInfo> currentDirectAccessParameters = new Dictionary<string, ParamControlInfo>();

        /// <summary>
        /// Raised with (true, address) when an address starts being monitored and with
        /// (false, address) when it stops.
        /// </summary>
        public event EventHandler<EventArgs<bool, string>> DirectAccessListChanged;

        public Servo4OperateBusinessModel(Servo4OperateBusinessPresenter businessPresenter)
            : base(businessPresenter)
        {
        }

        #region Parameter lists

        public IList<IOParamControlInfo> GetCurrentIoParameters()
        {
            return GetCurrentIOParameters();
        }

        public IList<ParamControlInfo> GetCurrentDirectAccessParameters()
        {
            // Returns a copy, so callers can iterate while entries are added or removed.
            return new List<ParamControlInfo>(currentDirectAccessParameters.Values);
        }

        /// <summary>
        /// The supported parameters as the selection dialog lists them and the panel names its
        /// lines: "code , short label : long label", of which the dialog returns the code.
        /// </summary>
        public new IList<string> GetSupportedMonitoringParameters()
        {
            return SelectionEntries(supportedMonitoringParamList);
        }

        public IList<string> GetSupportedSettingsParameters()
        {
            return SelectionEntries(supportedSettingParamList);
        }

        /// <summary>
        /// For example, id P100 with short label Sp and long label Speed gives "P100 , Sp : Speed".
        /// A parameter without a short label repeats its id.
        /// </summary>
        private IList<string> SelectionEntries(IList<IParameter> parameters)
        {
            var entries = new List<string>(parameters.Count);
            foreach (var parameter in parameters)
            {
                var shortLabel = parameter.GetAttribute("ShortLabel");
                entries.Add(string.Format(CultureInfo.InvariantCulture, "{0} , {1} : {2}", parameter.Id,
                    shortLabel != null ? shortLabel.AsString() : parameter.Id, GetParameterLongLabelText(parameter)));
            }
            return entries;
        }

        public IList<string> GetSupportedIoParameters()
        {
            return GetSupportedIOParameters();
        }

        public void AddMonitoringParameter(List<string> parameterIds)
        {
            AddMonitoringParameters(parameterIds);
        }

        public void AddSettingParameter(List<string> parameterIds)
        {
            AddSettingParameters(parameterIds);
        }

        public void AddIoParameter(List<string> parameterIds)
        {
            // A null list is ignored. Each id is added or found and then refreshed, and FDT is
            // notified once after the whole batch.
            if (parameterIds == null)
                return;
            foreach (var parameterId in parameterIds)
                UpdateIOParameterInfo(AddIOParameter(parameterId));
            NotifyToFDTOnParameterChanged();
        }

        protected override string AddMonitoringParameter(string parameterId)
        {
            var controlId = ControlIdPrefixes.Monitoring + parameterId;
            // An id already present keeps its control info, and the same control id is returned
            // either way, so a duplicate adds nothing.
            if (!currentMonitoringParameters.ContainsKey(controlId))
            {
                currentMonitoringParameters.Add(controlId, new ParamControlInfo());
                FillControlInfo(currentMonitoringParameters[controlId], controlId, parameterId);
            }
            return controlId;
        }

        protected override string AddSettingParameter(string parameterId)
        {
            var controlId = ControlIdPrefixes.Setting + parameterId;
            if (!currentSettingsParameters.ContainsKey(controlId))
            {
                // Observers get a disabled value control.
                var info = new SettingParamControlInfo { ValueControlEnabled = !UserIsObserver };
                currentSettingsParameters.Add(controlId, info);
                var valueAttribute = FillControlInfo(info, controlId, parameterId);
                var possibleValues = GetPossibleValues(valueAttribute);
                // A non-empty list of possible values makes an enum control filled with them;
                // otherwise the control is numeric.
                info.ValueControlType = possibleValues.Count > 0 ? ValueControlType.Enum : ValueControlType.Numeric;
                info.EnumItems = new System.Collections.ObjectModel.Collection<string>(possibleValues);
            }
            return controlId;
        }

        protected override string AddIOParameter(string parameterId)
        {
            var controlId = ControlIdPrefixes.IOTerminal + parameterId;
            if (!CurrentIOParameters.ContainsKey(controlId))
            {
                // Analog when the analog IO group holds the parameter; a missing group or
                // parameter gives a bit control.
                IOParamControlInfo info = IOAnalogParametersGroup != null && IOAnalogParametersGroup.GetParameter(parameterId) != null
                    ? new IOAnalogParamControlInfo() : (IOParamControlInfo)new IOBitParamControlInfo();
                CurrentIOParameters.Add(controlId, info);
                FillControlInfo(info, controlId, parameterId);
            }
            return controlId;
        }

        /// <summary>
        /// Fills the labels and the displayed value of a control and links its value attribute,
        /// so its changes come back through NotificationLinkedDataHasChanged.
        /// </summary>
        private IAttribute FillControlInfo(ParamControlInfo info, string controlId, string parameterId)
        {
            info.Id = controlId;
            info.Code = parameterId;
            // A parameter missing from RAM leaves both labels unset.
            var parameter = GetParameterFromRAM(parameterId);
            if (parameter != null)
            {
                info.LongLabel = GetParameterLongLabelText(parameter);
                var shortLabel = parameter.GetAttribute("ShortLabel");
                info.ShortLabel = shortLabel != null ? shortLabel.AsString() : parameterId;
            }
            var valueAttribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value);
            // Without a value attribute, nothing is linked and null is returned.
            if (valueAttribute != null)
            {
                info.Value = GetDisplayModeValue(valueAttribute);
                info.RawValue = valueAttribute.AsString();
                // The control id is the link key, so notifications arrive with it as objectId, and
                // NotificationLinkedDataHasChanged tells IO controls apart by its prefix.
                RegisterLinker(controlId, valueAttribute);
            }
            return valueAttribute;
        }

        protected override bool UpdateSettingParameterInfo(string controlId)
        {
            SettingParamControlInfo info;
            // Returns false for an empty id, an id not in the settings list, or a parameter with
            // no value attribute. Returns true once Value and RawValue are refreshed.
            if (string.IsNullOrEmpty(controlId) || !currentSettingsParameters.TryGetValue(controlId, out info))
                return false;
            var valueAttribute = GetAttributeOfParameterFromRAM(info.Code, AttributeNames.Value);
            if (valueAttribute == null)
                return false;
            info.Value = GetDisplayModeValue(valueAttribute);
            info.RawValue = valueAttribute.AsString();
            return true;
        }

        #endregion

        #region Links

        public void UnlinkIoParameterNotifications(string controlId)
        {
            // Remove returns false for an unknown id, so only a listed control is unregistered.
            if (!string.IsNullOrEmpty(controlId) && CurrentIOParameters.Remove(controlId))
                BusinessPresenter.UnRegisterLink(controlId);
        }

        public void UnlinkDirectAccessParameterNotifications(string controlId)
        {
            ParamControlInfo info;
            // Removing an address raises DirectAccessListChanged with false and the address; this
            // method does not touch the polling service.
            if (!string.IsNullOrEmpty(controlId) && currentDirectAccessParameters.TryGetValue(controlId, out info))
            {
                currentDirectAccessParameters.Remove(controlId);
                OnDirectAccessListChanged(false, info.Code);
            }
        }

        /// <summary>
        /// Links (true) or unlinks (false) the value attributes of the current IO controls.
        /// </summary>
        public void RegisterOrUnRegisterIoParameterEvents(bool register)
        {
            foreach (var control in CurrentIOParameters)
            {
                // Unregistering keeps the entries in CurrentIOParameters, so a later call with
                // true can link them again; registering looks each value attribute up afresh.
                if (register)
                    RegisterLinker(control.Key, GetAttributeOfParameterFromRAM(control.Value.Code, AttributeNames.Value));
                else
                    BusinessPresenter.UnRegisterLink(control.Key);
            }
        }

        public void UnRegisterEvents()
        {
            UnlinkAllParameterNotifications();
        }

        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // IO controls are handled here, and the HMI gets the new value only when
            // UpdateIOParameterInfo succeeds. Null ids and all other prefixes go to the base
            // model.
            if (objectId != null && objectId.ToString().StartsWith(ControlIdPrefixes.IOTerminal, StringComparison.Ordinal))
            {
                if (UpdateIOParameterInfo(objectId.ToString()))
                    SendInfoToHMI(MessageIds.Event.SetControlValue, CurrentIOParameters[objectId.ToString()]);
                return;
            }
            base.NotificationLinkedDataHasChanged(objectId, newValue);
        }

        #endregion

        #region Edit mode values and display modes

        /// <summary>
        /// Writes the value and returns { displayed value, raw value } for the panel, or null
        /// when nothing was written.
        /// </summary>
        public new string[] WriteEditModeValue(SettingParamControlInfo controlInfo, bool forceWrite)
        {
            // The base returns null when nothing was written. The raw value is read back after the
            // write, so the panel sees what is stored.
            var displayedValue = base.WriteEditModeValue(controlInfo, forceWrite);
            if (displayedValue == null)
                return null;
            var valueAttribute = GetAttributeOfParameterFromRAM(controlInfo.Code, AttributeNames.Value);
            return new[] { displayedValue, valueAttribute != null ? valueAttribute.AsString() : null };
        }

        public string GetIncrementedEditModeValue(string parameterId, string currentValue, DisplayModes displayMode)
        {
            // The display mode is not used; the base steps the value by parameter id alone.
            return GetIncrementedEditModeValue(parameterId, currentValue);
        }

        public string GetDecrementedEditModeValue(string parameterId, string currentValue, DisplayModes displayMode)
        {
            return GetDecrementedEditModeValue(parameterId, currentValue);
        }

        /// <summary>
        /// Keeps the display mode of the control and sends it back with its value shown that way.
        /// </summary>
        public void SetDisplayMode(string controlId, DisplayModes displayMode)
        {
            ParamControlInfo info = null;
            SettingParamControlInfo settingInfo;
            if (controlId == null)
                return;
            // Lookup order is settings, then monitoring, then direct access. Only a setting
            // control remembers its previous display mode.
            if (currentSettingsParameters.TryGetValue(controlId, out settingInfo))
            {
                settingInfo.PreviousDisplayMode = settingInfo.DisplayMode;
                info = settingInfo;
            }
            else if (!currentMonitoringParameters.TryGetValue(controlId, out info))
                currentDirectAccessParameters.TryGetValue(controlId, out info);
            if (info == null)
                return;
            info.DisplayMode = displayMode;
            // The new text is derived from RawValue, and the current text is the fallback that
            // FormatValue returns.
            info.Value = FormatValue(info.RawValue, displayMode, info.Value);
            SendInfoToHMI(MessageIds.Event.SetControlValue, info);
        }

        /// <summary>
        /// Shows an integer raw value in hexadecimal or binary; the decimal and physical modes
        /// keep the displayed value.
        /// </summary>
        private static string FormatValue(string rawValue, DisplayModes displayMode, string displayedValue)
        {
            long value;
            // A raw value that is null or not an integer, such as 1.5, keeps the displayed text in
            // every mode.
            if (!long.TryParse(rawValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return displayedValue;
            switch (displayMode)
            {
                // For raw 255, Hexadecimal gives 0xFF, Binary gives 11111111 and Decimal gives
                // 255. Negative values appear as 64-bit two's complement, so -1 becomes 0x
                // followed by sixteen F.
                case DisplayModes.Hexadecimal:
                    return "0x" + value.ToString("X", CultureInfo.InvariantCulture);
                case DisplayModes.Binary:
                    return Convert.ToString(value, 2);
                case DisplayModes.Decimal:
                    return value.ToString(CultureInfo.InvariantCulture);
                // Any other mode returns the displayed value it was given, unchanged.
                default:
                    return displayedValue;
            }
        }

        #endregion

        #region Direct access by Modbus address

        /// <summary>
        /// Returns "short label: long label" of the parameter at the address, or an empty string.
        /// </summary>
        public string GetModbusAddressParameterInfo(string address)
        {
            // An empty address or no device gives an empty string without asking the Modbus layer.
            if (string.IsNullOrEmpty(address) || DeviceBrick == null)
                return string.Empty;
            servo4Modbus.getConnectionId(DeviceBrick);
            return servo4Modbus.getParmeterInfobyModbusAddress(address);
        }

        /// <summary>
        /// Reads the register: { decimal value, null } or { null, error text }.
        /// </summary>
        public object[] ReadModbusParameterValue(string address)
        {
            string connectionId;
            // Every CheckAddress failure yields an empty error text, so the second element is then
            // empty rather than null.
            string error = CheckAddress(address, out connectionId);
            if (error != null)
                return new object[] { null, error };
            var values = servo4Modbus.GetOneParameter(DeviceBrick, connectionId, address, string.Empty);
            // A missing or too-short result is reported with the last error description for the
            // address.
            if (values == null || values.Length < 2 || values[1] == null)
                return new object[] { null, servo4Modbus.GetLastErrorCodeDescription(DeviceBrick, connectionId, address) };
            // values[1] goes through ConvertHexToInt and is returned as invariant decimal text.
            return new object[] { Converters.ConvertHexToInt(values[1].ToString()).ToString(CultureInfo.InvariantCulture), null };
        }

        /// <summary>
        /// Writes the decimal value to the register: { true, null } or { false, error text }.
        /// </summary>
        public object[] WriteModbusParameterValue(string address, string rawValue)
        {
            string connectionId;
            string error = CheckAddress(address, out connectionId);
            if (error != null)
                return new object[] { false, error };
            long value;
            // Text that is not an integer is returned as the second element; a valid value is sent
            // as a long.
            if (!long.TryParse(rawValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return new object[] { false, rawValue };
            if (!servo4Modbus.DownloadOneParameter(DeviceBrick, connectionId, address, value, string.Empty))
                return new object[] { false, servo4Modbus.GetLastErrorCodeDescription(DeviceBrick, connectionId, address) };
            return new object[] { true, null };
        }

        /// <summary>
        /// Adds the address to the monitored ones: { control info, status text } or
        /// { null, error text }. The polling loop is started on the first address.
        /// </summary>
        public object[] MonitorModbusParameter(string address)
        {
            string connectionId;
            string error = CheckAddress(address, out connectionId);
            if (error != null)
                return new object[] { null, error };
            var controlId = DirectAccessPrefix + address;
            ParamControlInfo info;
            // Adding the same address again returns the existing control without a new read.
            if (!currentDirectAccessParameters.TryGetValue(controlId, out info))
            {
                // Read once so the control starts with the current value; on a failed read, both
                // RawValue and Value are null.
                var read = ReadModbusParameterValue(address);
                info = new ParamControlInfo
                {
                    Id = controlId,
                    Code = address,
                    LongLabel = GetModbusAddressParameterInfo(address),
                    ShortLabel = address,
                    RawValue = read[0] as string,
                    Value = read[0] as string,
                    DisplayMode = DisplayModes.Decimal
                };
                currentDirectAccessParameters.Add(controlId, info);
                // Runs for every new address, but StartMonitorService returns at once while the
                // loop is running, so only the first address after a stop starts it.
                StartMonitorService();
                OnDirectAccessListChanged(true, address);
            }
            // The same status text comes back for new and existing addresses.
            return new object[] { info, Resources.OPERATE_PARAMETER_EXIST_Text };
        }

        /// <summary>
        /// Null when the address names a parameter of the connected drive, else the error text.
        /// </summary>
        private string CheckAddress(string address, out string connectionId)
        {
            // connectionId can be set even when a later check fails.
            connectionId = null;
            if (DeviceBrick == null || string.IsNullOrEmpty(address))
                return string.Empty;
            ushort numericAddress;
            // The address must be a decimal register number from 0 to 65535, so 70000, -1 and 0x10
            // are rejected.
            if (!ushort.TryParse(address, NumberStyles.Integer, CultureInfo.InvariantCulture, out numericAddress))
                return string.Empty;
            connectionId = servo4Modbus.getConnectionId(DeviceBrick);
            // Also rejected when there is no connection, the device is offline, or the Modbus
            // layer has no parameter info for the address.
            if (string.IsNullOrEmpty(connectionId) || !Online || string.IsNullOrEmpty(servo4Modbus.getParmeterInfobyModbusAddress(address)))
                return string.Empty;
            return null;
        }

        private void StartMonitorService()
        {
            // DeviceBrick is not null here, because only MonitorModbusParameter calls this, after
            // CheckAddress passed. Nothing happens while the loop runs or when the launcher
            // service does not exist.
            if (DeviceBrick.IsServiceRunning(MonitoringLoopId) || !DeviceBrick.SynchronousServiceExists(MonitoringLauncherId))
                return;
            // The launcher gets every monitored address as a key with an empty starting value.
            var addresses = new Dictionary<string, string>();
            foreach (var info in currentDirectAccessParameters.Values)
                addresses[info.Code] = string.Empty;
            // The delegate lets the polling service call UpdateDirectAccessValues.
            DeviceBrick.ExecuteSynchronousDeviceService(MonitoringLauncherId,
                new MonitoringByModbusAddress.UpdateDirectAccessDelegate(UpdateDirectAccessValues), addresses);
        }

        public void EndMonitorService()
        {
            // Does nothing without a device or a running loop.
            if (DeviceBrick != null && DeviceBrick.IsServiceRunning(MonitoringLoopId))
                DeviceBrick.StopAsynchronousDeviceService(MonitoringLoopId);
        }

        /// <summary>
        /// Called by the polling loop with the decimal values of the addresses that changed.
        /// </summary>
        private void UpdateDirectAccessValues(Dictionary<string, string> newValues)
        {
            foreach (var newValue in newValues)
            {
                ParamControlInfo info;
                // Keys are bare addresses; an address no longer monitored is skipped.
                if (currentDirectAccessParameters.TryGetValue(DirectAccessPrefix + newValue.Key, out info))
                {
                    info.RawValue = newValue.Value;
                    // The decimal text is its own fallback, so 255 is shown as 255 in physical
                    // mode and as 0xFF in hexadecimal mode.
                    info.Value = FormatValue(newValue.Value, info.DisplayMode, newValue.Value);
                    SendInfoToHMI(MessageIds.Event.SetControlValue, info);
                }
            }
        }

        private void OnDirectAccessListChanged(bool added, string address)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null invocation.
            var handler = DirectAccessListChanged;
            if (handler != null)
                handler(this, new EventArgs<bool, string>(added, address));
        }

        #endregion
    }
}

/*
 * Backs an operate panel by keeping three caches of control infos (settings, monitoring and I/O
 * terminals), keyed by prefixed control ids and filled from parameters read out of the
 * configuration. Changes reach the HMI through the presenter. Change notifications enter through
 * NotificationLinkedDataHasChanged, which routes each id by its prefix to an update method; that
 * method rereads the attribute, refreshes the cached info and pushes it as a SetControlValue
 * event. ValueChanged handlers for synchronization, the active tab and the drive status start,
 * pause, continue or stop the device monitoring service and refresh the status label. Reads,
 * conversions and writes of values go through the ParametersManagerServices internal service,
 * whose answer is an object array with the result in its first element. Initialize must run before
 * the lookup and update methods, and UnlinkAllParameterNotifications removes the link
 * registrations, caches and handler subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using GUIDeviceLibrary.SafetyPopup;
using GUILibraryInterfaces.UIPresenter;
using ParametersManager.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes.Ranges;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using UIMessagesLibrary.UISpecificMessages;
using Servo4CommonUtils.Operate;
using Utilities = Servo4CommonUtils.Operate.Utilities;

namespace Operate.Model
{
    public partial class BusinessModel
    {
        private const string ObserverUserLevel = "observer";
        /// <summary>
        /// Value of the activeTab attribute that means the operate tab is shown; it is compared
        /// ordinally and case-sensitively to decide between starting or continuing monitoring and
        /// pausing it.
        /// </summary>
        private const string OperateTabName = "OperateTab";

        protected const string EnumTypeNamePrefix = "Enum";

        /// <summary>
        /// Fixed payload sent with every OnParameterChanged event raised by
        /// NotifyToFDTOnParameterChanged.
        /// </summary>
        private const string OnParameterChangedRoot = "<OnParameterChanged/>";
        /// <summary>
        /// Written as text into the dataset state attribute each time a batch of parameters is
        /// added.
        /// </summary>
        private const string ValidModified = "VALID_MODIFIED";

        /// <summary>
        /// GetActivatedStatus(string) searches the first group before the second, so an id found in
        /// both takes its state from the first.
        /// </summary>
        protected IGroup IOLIParametersGroup;
        protected IGroup IOOutputParametersGroup;

        /// <summary>
        /// Online is true only while this attribute reads exactly YES; a null attribute counts as
        /// offline.
        /// </summary>
        protected IAttribute synchronizedAttribute;
        /// <summary>
        /// Its text is forwarded to the HMI as the refresh timestamp, both on change and from
        /// UpdateStatusLabel when not empty.
        /// </summary>
        protected IAttribute refreshTimeStampAttribute;
        /// <summary>
        /// Only a change of this attribute to true refreshes the gating-off status.
        /// </summary>
        private IAttribute editingMode;
        /// <summary>
        /// When either this or motorRunningStatus is true while online, GatingOffHappened returns
        /// true; a change of either refreshes the gating-off status.
        /// </summary>
        private IAttribute currentDCInjection;
        private IAttribute motorRunningStatus;
        /// <summary>
        /// When present, set to VALID_MODIFIED after each batch of added parameters.
        /// </summary>
        private IAttribute datasetStateAttribute;
        /// <summary>
        /// Its text selects between running and pausing the monitoring service.
        /// </summary>
        private IAttribute activeTab;

        /// <summary>
        /// Backs OperateTabVisited; while null, the property reads false and writes are dropped.
        /// </summary>
        protected BooleanAttribute operateTabVisitedAttribute;

        /// <summary>
        /// Supported lists are turned into display strings by GenerateParametersList, in list
        /// order.
        /// </summary>
        protected IList<IParameter> supportedMonitoringParamList;
        protected IList<IParameter> supportedSettingParamList;
        protected IList<IParameter> supportedIOParamList;

        /// <summary>
        /// Keyed by control id, that is a prefix from ControlIdPrefixes plus the parameter code;
        /// the add methods read entries back by the id the Add hooks return.
        /// </summary>
        protected Dictionary<string, ParamControlInfo> currentMonitoringParameters;
        protected Dictionary<string, SettingParamControlInfo> currentSettingsParameters;

        /// <summary>
        /// Needed for the forced synchronous write and for every monitoring start, stop, pause and
        /// continue; while null, those steps do nothing and WriteEditModeValue always uses the
        /// plain edit service.
        /// </summary>
        private IDeviceBrick deviceBrick;
        /// <summary>
        /// Every parameter lookup reads from here; while null, all lookups return null.
        /// </summary>
        protected IConfiguration ramConfiguration;

        /// <summary>
        /// GetSafetyMessage looks its entries up by parameter id.
        /// </summary>
        protected SafetyMessages safetyMessages;

        /// <summary>
        /// Only stores the presenter; caches and attributes are filled later, starting from
        /// Initialize.
        /// </summary>
        public BusinessModel(BusinessPresenter businessPresenter)
        {
            BusinessPresenter = businessPresenter;
        }

        #region Accessors
        /// <summary>
        /// Overridable group names; the defaults carry the same text as
        /// GroupNames.Supported.Settings and GroupNames.Supported.Monitoring.
        /// </summary>
        protected virtual string SupportedSettingsGroupName { get { return "OperateSettingsSupportedParameters"; } }
        protected virtual string SupportedMonitoringGroupName { get { return "OperateMonitoringSupportedParameters"; } }
        /// <summary>
        /// The launcher is a synchronous device service that is started and ended, while the loop
        /// is an asynchronous service paused and continued through the kernel.
        /// </summary>
        protected string OperateMonitoringServiceLauncherName { get { return "OperateMonitoringServiceLauncher"; } }
        protected string OperateMonitoringServiceLoopName { get { return "OperateMonitoringService"; } }

        protected BusinessPresenter BusinessPresenter { get; private set; }

        protected IGroup IOAnalogParametersGroup { get; set; }
        protected IModel DeviceModel { get; set; }
        protected IList<string> SupportedIOAnalogParamIds { get; set; }
        /// <summary>
        /// Created by InitializeIOParameters only when the supported I/O group yields a
        /// List&lt;IParameter&gt;, with its capacity set to that list's count.
        /// </summary>
        protected Dictionary<string, IOParamControlInfo> CurrentIOParameters { get; set; }

        public bool UserIsObserver { get; private set; }

        protected bool Online => synchronizedAttribute != null && string.Equals(synchronizedAttribute.AsString(), "YES");

        /// <summary>
        /// Writes go through ChangeFrom with this model as the source, so listeners on the
        /// attribute see the change.
        /// </summary>
        protected bool OperateTabVisited
        {
            get
            {
                return operateTabVisitedAttribute != null && operateTabVisitedAttribute.AsBoolean();
            }
            set
            {
                if (operateTabVisitedAttribute != null)
                {
                    operateTabVisitedAttribute.ChangeFrom(this, value);
                }
            }
        }

        /// <summary>
        /// Stopped leads to a start and Paused leads to a continue; Started is reached only when
        /// the launcher answers true or a continue succeeds.
        /// </summary>
        protected MonitoringServiceState ServiceState { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// InitializeModel runs first. The I/O step depends on DeviceModel and does nothing while
        /// it is null, and the visited flag is set only after all caches are built.
        /// </summary>
        public void Initialize()
        {
            InitializeModel();

            InitializeSettingParameters();
            InitializeIOParameters();
            InitializeMonitoringParameters();

            OperateTabVisited = true;
        }

        /// <summary>
        /// Example: Setting_P1_Range goes to UpdateOnSettingRangeChange, Setting_P1 goes to the
        /// setting value update and Monitoring_P2 goes to the monitoring update. A null id or
        /// value, or an id with no known prefix, is ignored. newValue is not used further, because
        /// each update rereads the attribute itself.
        /// </summary>
        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            if (objectId == null || newValue == null)
                return;

            var id = objectId.ToString();
            // Only a setting id ending in _Range is treated as a range change; any other setting
            // suffix, such as _ReadOnly, still goes to the value update.
            if (id.StartsWith(ControlIdPrefixes.Setting))
            {
                if (id.EndsWith(ControlIdSuffixes.RangeChanged))
                    UpdateOnSettingRangeChange(id);
                else
                    UpdateOnSettingParameterValueChange(id);
            }
            else if (id.StartsWith(ControlIdPrefixes.Monitoring))
                UpdateOnMonitoringParameterValueChange(id);
            else if (id.StartsWith(ControlIdPrefixes.IOTerminal))
                UpdateOnIOParameterValueChange(id);
        }

        /// <summary>
        /// Each call builds a new list of display strings, one per supported parameter.
        /// </summary>
        public IList<string> GetSupportedMonitoringParameters()
            => GenerateParametersList(supportedMonitoringParamList);

        public IList<string> GetSupportedIOParameters()
            => GenerateParametersList(supportedIOParamList);

        public IList<string> GetSupportedSettingParameters()
            => GenerateParametersList(supportedSettingParamList);

        /// <summary>
        /// These return copies of the dictionary values, so the lists survive later Clear calls;
        /// the info objects inside are the same instances the cache holds.
        /// </summary>
        public IList<IOParamControlInfo> GetCurrentIOParameters()
            => new List<IOParamControlInfo>(CurrentIOParameters.Values);

        public IList<ParamControlInfo> GetCurrentMonitoringParameters()
            => new List<ParamControlInfo>(currentMonitoringParameters.Values);

        public IList<SettingParamControlInfo> GetCurrentSettingParameters()
            => new List<SettingParamControlInfo>(currentSettingsParameters.Values);

        /// <summary>
        /// Returns null for an unknown id. Otherwise it returns four elements: mnemo, statement of
        /// avoidance, statement of hazard, then a nested array of statement of consequence,
        /// category title and category type as text.
        /// </summary>
        public object GetSafetyMessage(string parameterId)
        {
            object[] messageData = null;
            SafetyMessages.SafetyParameter parameter;
            if (safetyMessages.SafetyParameters.TryGetValue(parameterId, out parameter))
            {
                messageData = new object[]{ parameter.Mnemo, parameter.StatementOfAvoidance, parameter.StatementOfHazard, new object[]{ parameter.Category.StatementOfConsequence, parameter.Category.Title, parameter.Category.Type.ToString() } };
            }            
            return messageData;
        }

        /// <summary>
        /// A null or empty id, or a parameter or value attribute missing from RAM, gives null; a
        /// found attribute with no service answer gives an empty string from the private overload.
        /// </summary>
        public string GetEditModeValue(string parameterId)
        {
            if (!string.IsNullOrEmpty(parameterId))
            {
                var attribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value);

                if (attribute != null)
                {
                    return GetEditModeValue(attribute);
                }
            }
            return null;
        }

        /// <summary>
        /// Only a non-null first element of the GETDISPLAYACCESVALUE answer counts; anything else
        /// gives an empty string.
        /// </summary>
        private string GetEditModeValue(IAttribute attribute)
        {
            if (attribute != null)
            {
                object[] returnedValues = BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManagerServices, PMServicesType.GETDISPLAYACCESVALUE, attribute);

                if (returnedValues != null && returnedValues.Length > 0 && returnedValues[0] != null)
                {
                    return returnedValues[0].ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Sends the value attribute and the current text to the INCREMENT service and returns the
        /// first answer as text. It returns null when either input is empty, the attribute is
        /// missing or the service answers nothing.
        /// </summary>
        public string GetIncrementedEditModeValue(string parameterId, string currentValue)
        {
            if (!string.IsNullOrEmpty(parameterId) && !string.IsNullOrEmpty(currentValue))
            {
                var attribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value);

                if (attribute != null)
                {
                    object[] returnedValues = BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManagerServices, PMServicesType.INCREMENT, attribute, currentValue);

                    if (returnedValues != null && returnedValues.Length > 0 && returnedValues[0] != null)
                    {
                        return returnedValues[0].ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Mirrors the increment path with DECREMENT and has the same null cases.
        /// </summary>
        public string GetDecrementedEditModeValue(string parameterId, string currentValue)
        {
            if (!string.IsNullOrEmpty(parameterId) && !string.IsNullOrEmpty(currentValue))
            {
                var attribute = GetAttributeOfParameterFromRAM(parameterId, AttributeNames.Value);

                if (attribute != null)
                {
                    object[] returnedValues = BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManagerServices, PMServicesType.DECREMENT, attribute, currentValue);

                    if (returnedValues != null && returnedValues.Length > 0 && returnedValues[0] != null)
                    {
                        return returnedValues[0].ToString();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only lowers the editing flag on the parameter; no value is written here. A missing id or
        /// editing attribute makes it do nothing.
        /// </summary>
        public void RestorePreviouslyValidatedNumericValue(string parameterId)
        {
            if (!string.IsNullOrEmpty(parameterId))
            {
                var editing = GetAttributeOfParameterFromActiveConf(parameterId, AttributeNames.Editing);

                if (editing != null)
                {
                    editing.ChangeFrom(this, false);
                }
            }
        }

        /// <summary>
        /// Writes controlNotValidated straight into the editing attribute, so true marks the
        /// parameter as still being edited.
        /// </summary>
        public void MarkParameterValidatedStatusChanged(string parameterId, bool controlNotValidated)
        {
            if (!string.IsNullOrEmpty(parameterId))
            {
                var editing = GetAttributeOfParameterFromActiveConf(parameterId, AttributeNames.Editing);

                if (editing != null)
                {
                    editing.ChangeFrom(this, controlNotValidated);
                }
            }
        }

        /// <summary>
        /// Writes one setting value and returns the display text read back after the write. It
        /// returns null when the info, its code or the value attribute is missing, or when the
        /// display text comes back empty. The editing flag is raised around the write and always
        /// lowered afterwards. With forceWrite set and the new text equal to the current edit-mode
        /// text, the write goes through WriteSynchronizedParameter with the owning parameter
        /// instead of EDITACCESVALUE, provided deviceBrick offers that service.
        /// </summary>
        public string WriteEditModeValue(SettingParamControlInfo controlInfo, bool forceWrite)
        {
            if (controlInfo != null && !string.IsNullOrEmpty(controlInfo.Code))
            {
                var attribute = GetAttributeOfParameterFromActiveConf(controlInfo.Code, AttributeNames.Value);

                if (attribute != null)
                {
                    // Invariant culture keeps the decimal point fixed; for example, the double 1.5
                    // becomes "1.5" even under a culture that writes 1,5.
                    var newValueAsString = Convert.ToString(controlInfo.Value, CultureInfo.InvariantCulture);

                    var editingAttribute = GetAttributeOfParameterFromActiveConf(controlInfo.Code, AttributeNames.Editing);
                    // When online and already editing, the flag is toggled off and on so that
                    // ValueChanged listeners see a change while the flag still ends up true.
                    if (editingAttribute != null && Online && editingAttribute.AsBoolean())
                    {
                        // This first assignment is to trigger value change event
                        editingAttribute.ChangeFrom(this, false);
                        editingAttribute.ChangeFrom(this, true);
                    }

                    // Makes sure the flag is true before the value is written.
                    if (editingAttribute != null && !editingAttribute.AsBoolean())
                    {
                        editingAttribute.ChangeFrom(this, true);
                    }
                    
                    // Compared as plain text with the invariant form of the new value; an empty
                    // old value always takes the normal edit path.
                    var oldValue = GetEditModeValue(attribute);
                    if (!string.IsNullOrEmpty(oldValue) && forceWrite && oldValue.Equals(newValueAsString) && deviceBrick != null && deviceBrick.SynchronousServiceExists(ServiceIds.WriteSynchronizedParameter))
                    {
                        // Forcing write of synchronised attribute
                        BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.WriteSynchronizedParameter, deviceBrick, attribute.Parent as IParameter);
                    }
                    else
                    {
                        BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManagerServices, PMServicesType.EDITACCESVALUE, attribute, newValueAsString);
                    }

                    // Lowered after the write whichever branch ran, so the parameter never stays
                    // in editing state after this call.
                    if (editingAttribute != null)
                    {
                        editingAttribute.ChangeFrom(this, false);
                    }

                    // The result comes from the attribute after the write, not from
                    // controlInfo.Value.
                    var displayModeValue = GetDisplayModeValue(attribute);
                    if (!string.IsNullOrEmpty(displayModeValue))
                    {
                        return displayModeValue;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Unregisters every control link (each setting also has its _Range link), empties the
        /// three caches and detaches each attribute handler that is set. On a second call the
        /// dictionaries are empty, and removing a handler that is not attached has no effect.
        /// </summary>
        public void UnlinkAllParameterNotifications()
        {
            foreach (var control in currentSettingsParameters)
            {
                BusinessPresenter.UnRegisterLink(control.Key);
                BusinessPresenter.UnRegisterLink(control.Key + ControlIdSuffixes.RangeChanged);
            }

            foreach (var control in currentMonitoringParameters)
            {
                BusinessPresenter.UnRegisterLink(control.Key);
            }

            foreach (var control in CurrentIOParameters)
            {
                BusinessPresenter.UnRegisterLink(control.Key);
            }
            
            // Cleared only after the loops above, because the unregistering reads their keys.
            currentSettingsParameters.Clear();
            currentMonitoringParameters.Clear();
            CurrentIOParameters.Clear();

            if (editingMode != null)
            {
                editingMode.ValueChanged -= OnEditingModeValueChanged;
            }

            if (currentDCInjection != null)
            {
                currentDCInjection.ValueChanged -= OnStatusAttributeValueChanged;
            }

            if (motorRunningStatus != null)
            {
                motorRunningStatus.ValueChanged -= OnStatusAttributeValueChanged;
            }

            if (activeTab != null)
            {
                activeTab.ValueChanged -= OnActiveTabValueChanged;
            }

            if (synchronizedAttribute != null)
            {
                synchronizedAttribute.ValueChanged -= OnSynchronizedAttributeValueChanged;
            }

            if (refreshTimeStampAttribute != null)
            {
                refreshTimeStampAttribute.ValueChanged -= OnRefreshTimeStampAttributeValueChanged;
            }
        }

        public virtual void UnlinkMonitoringParameterNotifications(string controlId)
        {
            // Nothing to do because all current monitored parameters are already linked
        }

        public virtual void UnlinkSettingParameterNotifications(string controlId)
        {
            // Nothing to do because all current setting parameters are already linked
        }

        /// <summary>
        /// For each code, the overridable AddMonitoringParameter must create a cache entry and
        /// return its key, because the entry is then read back with the indexer. The info is
        /// refreshed before it is collected. A single OnParameterChanged notification covers the
        /// whole batch. Null input returns null without notifying, while an empty list still
        /// notifies and returns an empty list.
        /// </summary>
        public IList<ParamControlInfo> AddMonitoringParameters(List<string> selectedparamListFromTreeView)
        {
            if (selectedparamListFromTreeView != null)
            {
                var currentMonitoringParametersList = new List<ParamControlInfo>(selectedparamListFromTreeView.Count);
                foreach (var paramCode in selectedparamListFromTreeView)
                {
                    var controlId = AddMonitoringParameter(paramCode);
                    UpdateMonitoringParameterInfo(controlId);

                    currentMonitoringParametersList.Add(currentMonitoringParameters[controlId]);
                }

                NotifyToFDTOnParameterChanged();

                return currentMonitoringParametersList;
            }

            return null;
        }

        /// <summary>
        /// Same flow as AddMonitoringParameters, for settings: the returned control id must already
        /// be a key of currentSettingsParameters, and one notification follows the batch.
        /// </summary>
        public IList<SettingParamControlInfo> AddSettingParameters(List<string> parameterIdsToAdd)
        {
            if (parameterIdsToAdd != null)
            {
                var currentSettingParametersList = new List<SettingParamControlInfo>(parameterIdsToAdd.Count);
                foreach (var paramCode in parameterIdsToAdd)
                {
                    var controlId = AddSettingParameter(paramCode);
                    UpdateSettingParameterInfo(controlId);

                    currentSettingParametersList.Add(currentSettingsParameters[controlId]);
                }

                NotifyToFDTOnParameterChanged();

                return currentSettingParametersList;
            }

            return null;
        }

        protected virtual void InitializeMonitoringParameters()
        {
            // Nothing
        }

        /// <summary>
        /// Collects the analog group's mnemos, keeps the LI, output and analog groups, then builds
        /// the I/O cache from the supported I/O group. The supported list is kept only when
        /// GetParameters returns a List&lt;IParameter&gt;; any other IList type leaves it null and
        /// no cache is built.
        /// </summary>
        protected virtual void InitializeIOParameters()
        {
            if (DeviceModel != null)
            {
                SupportedIOAnalogParamIds = GetGroupParametersMnemo(GroupNames.IOParams.Analog);

                IOAnalogParametersGroup = DeviceModel.GetGroup(GroupNames.IOParams.Analog);
                IOLIParametersGroup = DeviceModel.GetGroup(GroupNames.IOParams.LI);
                IOOutputParametersGroup = DeviceModel.GetGroup(GroupNames.IOParams.Output);

                if (DeviceModel.GetGroup(GroupNames.Supported.IO) is IGroup group)
                {
                    supportedIOParamList = @group.GetParameters() as List<IParameter>;
                    if (supportedIOParamList != null)
                    {
                        CurrentIOParameters = new Dictionary<string, IOParamControlInfo>(supportedIOParamList.Count);
                        foreach (var parameter in supportedIOParamList)
                        {
                            // Each supported parameter is added under its Id through the
                            // AddIOParameter hook, then filled from RAM.
                            var controlId = AddIOParameter(parameter.Id);
                            UpdateIOParameterInfo(controlId);
                        }
                    }
                }
            }
        }

        protected virtual void InitializeSettingParameters()
        {
            // Nothing
        }

        /// <summary>
        /// Builds the choice texts. It takes the values of every allowed set range, removes those
        /// of every forbidden set range and, for enumerated attributes, maps each remaining code to
        /// its displayed text; ranges that are not sets are ignored. Example: allowed {1,2,3} and
        /// forbidden {2} give codes 1 and 3, then their displayed texts. A null attribute or range
        /// yields an empty list.
        /// </summary>
        protected static IList<string> GetPossibleValues(IAttribute valueAttribute)
        {
            var possibleValues = new List<string>();
            if (valueAttribute != null && valueAttribute.Range != null)
            {
                foreach (var allowedRange in valueAttribute.Range.AllowedValues)
                {
                    if (allowedRange is ISetRange allowedSetRange)
                    {
                        possibleValues.AddRange(allowedSetRange.Values.ConvertAll(value => Convert.ToString(value, CultureInfo.InvariantCulture)));
                    }
                }

                foreach (var forbiddenRange in valueAttribute.Range.ForbiddenValues)
                {
                    if (forbiddenRange is ISetRange forbiddenSetRange)
                    {
                        // Remove drops only the first matching text, so a value listed twice in
                        // allowed sets keeps one copy after a single forbidden entry.
                        forbiddenSetRange.Values.ForEach(value => possibleValues.Remove(Convert.ToString(value, CultureInfo.InvariantCulture)));
                    }

                }

                // Mapping to display text comes last so that forbidden values are matched as
                // codes.
                if (valueAttribute is IEnumerableAttribute attribute)
                {
                    var tempListValue = possibleValues;
                    possibleValues = new List<string>(tempListValue.Count);
                    tempListValue.ForEach(value => possibleValues.Add(attribute.GetDisplayedValueFromCode(value)));
                }
            }

            return possibleValues;
        }

        /// <summary>
        /// Returns "Id : label" when LongLabel has text, otherwise just the Id; for example, Id P1
        /// with label Ramp time gives "P1 : Ramp time".
        /// </summary>
        protected virtual string GetParameterLongLabelText(IParameter parameter)
        {
            var longLabelAttribute = parameter.GetAttribute("LongLabel");
            return longLabelAttribute != null && !string.IsNullOrEmpty(longLabelAttribute.AsString()) ? string.Format(CultureInfo.InvariantCulture, "{0} : {1}", parameter.Id, longLabelAttribute.AsString()) : parameter.Id;
        }

        /// <summary>
        /// parameters must not be null, because its Count is read before the loop.
        /// </summary>
        private IList<string> GenerateParametersList(IList<IParameter> parameters)
        {
            var parametersList = new List<string>(parameters.Count);
            foreach (var parameter in parameters)
            {
                var longLabelText = GetParameterLongLabelText(parameter);
                parametersList.Add(longLabelText);
            }

            return parametersList;
        }

        /// <summary>
        /// Returns null when the model, name, group or parameter list is missing. Parameters
        /// without a Mnemo attribute are skipped, so the result can be shorter than the group.
        /// </summary>
        private IList<string> GetGroupParametersMnemo(string groupName)
        {
            IList<string> groupParameters = null;

            if (DeviceModel != null && !string.IsNullOrEmpty(groupName))
            {
                var parametersFromGroup = DeviceModel.GetGroup(groupName);
                if (parametersFromGroup != null)
                {
                    var monitoringParameters = parametersFromGroup.GetParameters();
                    if (monitoringParameters != null)
                    {
                        groupParameters = new List<string>(monitoringParameters.Count);
                        foreach (var parameter in monitoringParameters)
                        {
                            var mnemoAtt = parameter.GetAttribute(AttributeNames.Mnemo);
                            if (mnemoAtt != null)
                            {
                                groupParameters.Add(mnemoAtt.AsString());
                            }
                        }
                    }
                }
            }

            return groupParameters;
        }

        /// <summary>
        /// Looks in the LI group first, then in the output group; an id found in neither gives
        /// false.
        /// </summary>
        protected bool GetActivatedStatus(string parameterId)
        {
            var activated = false;

            if (IOLIParametersGroup.GetParameter(parameterId) is IParameter param)
            {
                activated = GetActivatedStatus(param);
            }
            else if (IOOutputParametersGroup.GetParameter(parameterId) is IParameter param1)
            {
                activated = GetActivatedStatus(param1);
            }

            return activated;
        }

        /// <summary>
        /// False while offline, for a null parameter, or when the parameter has no RegisterBit
        /// attribute; otherwise it returns that attribute as a boolean.
        /// </summary>
        protected bool GetActivatedStatus(IParameter parameter)
        {
            var activated = false;
            if (Online && parameter != null)
            {
                var activatedAttribute = parameter.GetAttribute(AttributeNames.RegisterBit);
                if (activatedAttribute != null)
                {
                    activated = activatedAttribute.AsBoolean();
                }
            }

            return activated;
        }

        /// <summary>
        /// Null when the id is empty, the parameter is not in RAM, attributeId is empty or the
        /// attribute is absent.
        /// </summary>
        protected virtual IAttribute GetAttributeOfParameterFromRAM(string parameterId, string attributeId)
        {
            if (GetParameterFromRAM(parameterId) is IParameter parameter && !string.IsNullOrEmpty(attributeId))
            {
                var attributeFromAc = parameter.GetAttribute(attributeId);

                if (attributeFromAc != null)
                {
                    return attributeFromAc;
                }
            }

            return null;
        }

        protected virtual IParameter GetParameterFromRAM(string parameterId)
        { 
            if (!string.IsNullOrEmpty(parameterId) && ramConfiguration != null)
            {
                return ramConfiguration.GetParameter(parameterId);
            }

            return null;
        }

        /// <summary>
        /// Lookups in the active configuration read RAM here, so an override changes every editing
        /// flag and write path above.
        /// </summary>
        protected virtual IAttribute GetAttributeOfParameterFromActiveConf(string parameterId, string attributeId)
        {
            return GetAttributeOfParameterFromRAM(parameterId, attributeId);
        }

        /// <summary>
        /// Empty when the attribute or the GETDISPLAYVALUE answer is missing; callers treat empty
        /// as nothing to update.
        /// </summary>
        protected string GetDisplayModeValue(IAttribute attribute)
        {
            if (attribute != null)
            { 
                object[] returnedValues = BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManagerServices, PMServicesType.GETDISPLAYVALUE, attribute);

                if (returnedValues != null && returnedValues.Length > 0 && returnedValues[0] != null)
                {
                    return returnedValues[0].ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts displayed text through DSP2RAW; empty input or no answer gives an empty string.
        /// </summary>
        protected string GetRawValueFromDisplayedValue(IAttribute attribute, string displayedValue)
        {
            if (attribute != null && !string.IsNullOrEmpty(displayedValue))
            {
                object[] returnedValues = BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManagerServices, PMServicesType.DSP2RAW, attribute, displayedValue);

                if (returnedValues != null && returnedValues.Length > 0 && returnedValues[0] != null)
                {
                    return returnedValues[0].ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Converts a raw value through RAW2EDT, with the same empty-string cases.
        /// </summary>
        protected string GetEditModeValueFromRawValue(IAttribute attribute, string rawValue)
        {
            if (attribute != null && !string.IsNullOrEmpty(rawValue))
            {
                object[] returnedValues = BusinessPresenter.Kernel.ServicesManager.ExecuteInternalService(ServiceIds.ParametersManagerServices, PMServicesType.RAW2EDT, attribute, rawValue);

                if (returnedValues != null && returnedValues.Length > 0 && returnedValues[0] != null)
                {
                    return returnedValues[0].ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// True only while online with the motor running or DC injection active; offline always
        /// gives false.
        /// </summary>
        protected virtual bool GatingOffHappened()
        {
            var IsGatingOff = false;
            if (Online)
            {
                var inRun = motorRunningStatus.AsBoolean();
                var inDC = currentDCInjection.AsBoolean();
                if (inRun || inDC)
                {
                    IsGatingOff = true;
                }
            }

            return IsGatingOff;
        }

        /// <summary>
        /// Every HMI update from this class goes through here, as an EventInfo tagged with the
        /// presenter's panel id.
        /// </summary>
        protected void SendInfoToHMI(string infoId, object newValue)
        {
            var pushOperateUiEventMessage = new EventInfo(BusinessPresenter.PanelId) { InfoId = infoId, Value = newValue };
            BusinessPresenter.NotifyHMIEventOccured(pushOperateUiEventMessage);
        }

        protected virtual void UpdateGatingOffStatus()
        {
        }

        /// <summary>
        /// The link target is the attribute's PMId and Path joined by "|"; an empty id or null
        /// attribute registers nothing.
        /// </summary>
        protected void RegisterLinker(string id, IAttribute attribute)
        {
            if(!string.IsNullOrEmpty(id) && attribute != null)
            {
                BusinessPresenter.RegisterLink(id, $"{attribute.PMId}|{attribute.Path}");
            }
        }

        /// <summary>
        /// Raises OnParameterChanged with the fixed payload, then marks the dataset state
        /// VALID_MODIFIED if that attribute exists.
        /// </summary>
        protected void NotifyToFDTOnParameterChanged()
        {
            BusinessPresenter.Kernel.ServicesManager.NotifyEvent("OnParameterChanged", OnParameterChangedRoot);
            if (datasetStateAttribute != null)
            {
                datasetStateAttribute.ChangeFromString(this, ValidModified);
            }
        }

        /// <summary>
        /// ServiceState becomes Started only when the launcher's first result is the boolean true;
        /// any other outcome leaves the state unchanged.
        /// </summary>
        protected virtual void StartMonitoringService()
        {
            if (deviceBrick != null && deviceBrick.SynchronousServiceExists(OperateMonitoringServiceLauncherName))
            {
                var serviceOutcome = deviceBrick.ExecuteSynchronousDeviceService(OperateMonitoringServiceLauncherName);
                if (serviceOutcome != null && serviceOutcome.Length > 0 && serviceOutcome[0] is bool && (bool)serviceOutcome[0])
                {
                    ServiceState = MonitoringServiceState.Started;
                }
            }
        }

        /// <summary>
        /// Stopped is set as soon as the launcher service is ended, without checking any outcome.
        /// </summary>
        protected virtual void StopMonitoringService()
        {
            if (deviceBrick != null && deviceBrick.SynchronousServiceExists(OperateMonitoringServiceLauncherName))
            {
                deviceBrick.EndSynchronousDeviceService(OperateMonitoringServiceLauncherName);
                ServiceState = MonitoringServiceState.Stopped;
            }
        }

        /// <summary>
        /// The state becomes Paused only when the kernel reports the pause succeeded; otherwise it
        /// is kept.
        /// </summary>
        protected virtual void PauseMonitoringService()
        {
            if (deviceBrick != null && deviceBrick.AsynchronousServiceExists(OperateMonitoringServiceLoopName))
            {
                ServiceState = BusinessPresenter.Kernel.ServicesManager.Pause(OperateMonitoringServiceLoopName) ? MonitoringServiceState.Paused : ServiceState;
            }
        }

        /// <summary>
        /// The state becomes Started only when the kernel reports the continue succeeded.
        /// </summary>
        protected virtual void ContinueMonitoringService()
        {
            if (deviceBrick != null && deviceBrick.AsynchronousServiceExists(OperateMonitoringServiceLoopName))
            {
                ServiceState = BusinessPresenter.Kernel.ServicesManager.Continue(OperateMonitoringServiceLoopName) ?
                    MonitoringServiceState.Started : ServiceState;
            }
        }

        /// <summary>
        /// Without activeTab, the service is left as it is. Offline stops it. Online on the operate
        /// tab starts it from Stopped or continues it from Paused, leaving Started alone. Online on
        /// any other tab pauses it. The status label is refreshed in every case.
        /// </summary>
        private void ActivateMonitoringService()
        {
            if (activeTab != null)
            {
                if (Online)
                {
                    if (string.Equals(activeTab.AsString(), OperateTabName))
                    {
                        if (ServiceState == MonitoringServiceState.Stopped)
                        {
                            StartMonitoringService();
                        }
                        else if (ServiceState == MonitoringServiceState.Paused)
                        {
                            ContinueMonitoringService();
                        }
                    }
                    else
                    {
                        PauseMonitoringService();
                    }
                }
                else
                {
                    StopMonitoringService();
                }
            }

            UpdateStatusLabel();
        }

        /// <summary>
        /// Hooks that must create the cache entry and return its control id; the base versions
        /// create nothing and return null.
        /// </summary>
        protected virtual string AddSettingParameter(string parameterId) => null;
        protected virtual string AddMonitoringParameter(string parameterId) => null;
        protected virtual string AddIOParameter(string parameterId) => null;

        /// <summary>
        /// Refreshes one I/O info from RAM. It returns true whenever the value attribute has
        /// non-empty raw text, even if no field changed. An empty or unknown control id, a missing
        /// attribute or empty raw text gives false.
        /// </summary>
        protected virtual bool UpdateIOParameterInfo(string controlId)
        {
            var performedUpdate = false;
            if (!string.IsNullOrEmpty(controlId) && CurrentIOParameters.TryGetValue(controlId, out var currentIOInfo))
            {
                if (GetAttributeOfParameterFromRAM(currentIOInfo.Code, AttributeNames.Value) is IAttribute valueAttribute)
                {
                    var rawValue = valueAttribute.AsString();
                    if (!string.IsNullOrEmpty(rawValue))
                    {

                        // An enumerated value is mapped from code to displayed text and back. A
                        // code of NO, in any case, marks the terminal unavailable and clears its
                        // value. A value that is not enumerated leaves Available and Value as they
                        // were.
                        if (valueAttribute is IEnumerableAttribute enumValueAttribute)
                        {
                            var displayedvalue = enumValueAttribute.GetDisplayedValueFromCode(rawValue);
                            var codevalue = enumValueAttribute.GetCodeValueFromDisplayedValue(displayedvalue);
                            if (!string.Equals(codevalue, "NO", StringComparison.OrdinalIgnoreCase))
                            {
                                currentIOInfo.Available = true;
                                currentIOInfo.Value = enumValueAttribute.GetDisplayedValueFromCode(rawValue);
                            }
                            else
                            {
                                currentIOInfo.Available = false;
                                currentIOInfo.Value = null;
                            }
                        }

                        // Bit terminals take the RegisterBit state found through the LI or output
                        // group; analog terminals read the display text of the analog group's
                        // RegisterBit.
                        if (currentIOInfo is IOBitParamControlInfo bitIOInfo)
                        {
                            bitIOInfo.Activated = GetActivatedStatus(currentIOInfo.Code);
                        }
                        else if (currentIOInfo is IOAnalogParamControlInfo analogIOInfo)
                        {
                            if (IOAnalogParametersGroup.GetParameter(currentIOInfo.Code) is IParameter param)
                            {
                                if (param.GetAttribute(AttributeNames.RegisterBit) is IAttribute analogAttribute)
                                {
                                    var displayedValue = GetDisplayModeValue(analogAttribute);
                                    if (!string.IsNullOrEmpty(displayedValue))
                                    {
                                        analogIOInfo.AnalogValue = displayedValue;

                                        // The text without its unit is parsed with invariant
                                        // culture. A positive number marks the terminal activated,
                                        // but only while online; text that does not parse leaves
                                        // Activated unchanged.
                                        if (float.TryParse(new Utilities().GetValueWithoutUnit(analogIOInfo.AnalogValue), NumberStyles.Float, CultureInfo.InvariantCulture, out float analogValue))
                                        {
                                            analogIOInfo.Activated = analogValue > 0 && Online;
                                        }
                                    }
                                }
                            }           
                        }

                        performedUpdate = true;
                    }
                }
            }

            return performedUpdate;
        }

        protected virtual bool UpdateSettingParameterInfo(string controlId)
        {
            //Nothing to do because all parameter info already update
            return false;
        }

        /// <summary>
        /// Stores the display text; an empty reading returns false, so no HMI event is sent and the
        /// old value stays.
        /// </summary>
        protected virtual bool UpdateMonitoringParameterInfo(string controlId)
        {
            var performedUpdate = false;
            if (!string.IsNullOrEmpty(controlId) && currentMonitoringParameters.TryGetValue(controlId, out var currentMonitoringParameterInfo))
            {
                var valueAttribute = GetAttributeOfParameterFromRAM(currentMonitoringParameterInfo.Code, AttributeNames.Value);
                if (valueAttribute != null)
                {
                    var displayedValue = GetDisplayModeValue(valueAttribute);
                    if (!string.IsNullOrEmpty(displayedValue))
                    {
                        currentMonitoringParameterInfo.Value = displayedValue;
                        performedUpdate = true;
                    }
                }
            }

            return performedUpdate;
        }

        /// <summary>
        /// Sends only when the update reports a change; the base UpdateSettingParameterInfo returns
        /// false, so nothing is sent unless a derived class overrides it.
        /// </summary>
        protected void UpdateOnSettingParameterValueChange(string controlId)
        {
            var performedUpdate = UpdateSettingParameterInfo(controlId);
            if (performedUpdate && currentSettingsParameters.TryGetValue(controlId, out var currentSettingParameterInfo))
            {
                SendInfoToHMI("SetControlValue", currentSettingParameterInfo);
            }
        }

        protected virtual void UpdateOnIOParameterValueChange(string controlId)
        {
            //Nothing to do because all parameter info already update
        }

        /// <summary>
        /// For each parameter with a Mnemo, the cache key is InputOutputTerminal_ plus the mnemo.
        /// Only bit terminals are refreshed and pushed, and parameters with no cache entry are
        /// skipped.
        /// </summary>
        protected void UpdateOnIOParameterActivatedChange(IGroup group)
        {
            if (group != null)
            {
                if (group.GetParameters() is IList<IParameter> parameters)
                {
                    foreach (var parameter in parameters)
                    {
                        if (parameter.GetAttribute(AttributeNames.Mnemo) is IAttribute mnemoAttribute && CurrentIOParameters.TryGetValue(ControlIdPrefixes.IOTerminal + mnemoAttribute.AsString(), out var currentIOInfo))
                        {
                            if (currentIOInfo is IOBitParamControlInfo bitIOInfo)
                            {
                                bitIOInfo.Activated = GetActivatedStatus(parameter);
                                SendInfoToHMI("SetControlValue", bitIOInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rereads every cached analog terminal from its RegisterBit display text and pushes it. A
        /// terminal whose display text is empty is neither updated nor sent.
        /// </summary>
        protected void UpdateAnalogValues()
        {
            if (IOAnalogParametersGroup != null)
            {
                if (IOAnalogParametersGroup.GetParameters() is IList<IParameter> analogParameters)
                {
                    foreach (var parameter in analogParameters)
                    {
                        if (parameter.GetAttribute(AttributeNames.Mnemo) is IAttribute mnemoAttribute && CurrentIOParameters.TryGetValue(ControlIdPrefixes.IOTerminal + mnemoAttribute.AsString(), out var currentIOInfo))
                        {
                            if (currentIOInfo is IOAnalogParamControlInfo analogIOInfo)
                            {
                                if (parameter.GetAttribute(AttributeNames.RegisterBit) is IAttribute regAttribute)
                                {
                                    var displayedValue = GetDisplayModeValue(regAttribute);
                                    if (!string.IsNullOrEmpty(displayedValue))
                                    {
                                        analogIOInfo.AnalogValue = displayedValue;

                                        if (float.TryParse(new Utilities().GetValueWithoutUnit(analogIOInfo.AnalogValue), NumberStyles.Float, CultureInfo.InvariantCulture, out float analogValue))
                                        {
                                            analogIOInfo.Activated = analogValue > 0 && Online;
                                        }
                                    
                                        SendInfoToHMI("SetControlValue", analogIOInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cuts the id at the first _DecimalNumber to recover the base control id; for example,
        /// Setting_P1_DecimalNumber becomes Setting_P1. The suffix must be present, because a -1
        /// from IndexOf makes Substring throw.
        /// </summary>
        protected void UpdateOnSettingDeciamlNumberChange(string controlId)
        {
            controlId = controlId.Substring(0, controlId.IndexOf(ControlIdSuffixes.DecimalNumber, StringComparison.InvariantCulture));

            var performedUpdate = UpdateSettingParameterInfo(controlId);
            if (performedUpdate && currentSettingsParameters.TryGetValue(controlId, out var currentSettingParameterInfo))
            {
                SendInfoToHMI("SetControlValue", currentSettingParameterInfo);
            }
        }

        /// <summary>
        /// Same cut at _Range; NotificationLinkedDataHasChanged calls this only for ids ending in
        /// that suffix.
        /// </summary>
        protected void UpdateOnSettingRangeChange(string controlId)
        {
            controlId = controlId.Substring(0, controlId.IndexOf(ControlIdSuffixes.RangeChanged, StringComparison.InvariantCulture));

            var performedUpdate = UpdateSettingParameterInfo(controlId);
            if (performedUpdate && currentSettingsParameters.TryGetValue(controlId, out var currentSettingParameterInfo))
            {
                SendInfoToHMI("SetControlValue", currentSettingParameterInfo);
            }
        }

        /// <summary>
        /// Same cut at _ReadOnly to reach the base setting control id.
        /// </summary>
        protected void UpdateOnSettingReadOnlyChanged(string controlId)
        {
            controlId = controlId.Substring(0, controlId.IndexOf(ControlIdSuffixes.ReadOnly, StringComparison.InvariantCulture));

            var performedUpdate = UpdateSettingParameterInfo(controlId);
            if (performedUpdate && currentSettingsParameters.TryGetValue(controlId, out var currentSettingParameterInfo))
            {
                SendInfoToHMI("SetControlValue", currentSettingParameterInfo);
            }
        }

        protected void UpdateOnMonitoringParameterValueChange(string controlId)
        {
            var performedUpdate = UpdateMonitoringParameterInfo(controlId);
            if (performedUpdate && currentMonitoringParameters.TryGetValue(controlId, out var currentMonitoringParameterInfo))
            {
                SendInfoToHMI("SetControlValue", currentMonitoringParameterInfo);
            }
        }

        private void OnSynchronizedAttributeValueChanged(object sender, IAttribute attribute)
        {
            OnSynchronizedAttributeValueChange();
        }

        /// <summary>
        /// Forwards the new timestamp text even when it is empty, whereas UpdateStatusLabel skips
        /// empty text.
        /// </summary>
        private void OnRefreshTimeStampAttributeValueChanged(object sender, IAttribute attribute)
        {
            UpdateRefreshTimeStamp(MessageIds.Event.SetRefreshTimeStampValue, attribute.AsString());
        }

        /// <summary>
        /// On each synchronization change, every supported I/O parameter is updated under
        /// InputOutputTerminal_ plus its Id, then the gating-off status, then the monitoring
        /// service state. This order lets the service decision run after the I/O infos are
        /// refreshed.
        /// </summary>
        protected virtual void OnSynchronizedAttributeValueChange()
        {
            foreach (var parameter in supportedIOParamList)
            {
                UpdateOnIOParameterValueChange($"{ControlIdPrefixes.IOTerminal}{parameter.Id}");
            }

            UpdateGatingOffStatus();
            ActivateMonitoringService();
        }

        /// <summary>
        /// Only a change of editing mode to true triggers the refresh.
        /// </summary>
        private void OnEditingModeValueChanged(object sender, IAttribute attribute)
        {
            if (attribute.AsBoolean())
            {
                UpdateGatingOffStatus();
            }
        }

        private void OnStatusAttributeValueChanged(object sender, IAttribute attribute)
        {
            UpdateGatingOffStatus();
        }

        /// <summary>
        /// Makes the same tab decisions as ActivateMonitoringService, but when offline it leaves
        /// the service running instead of stopping it.
        /// </summary>
        private void OnActiveTabValueChanged(object sender, IAttribute attribute)
        {
            if (Online && activeTab != null)
            {
                if (string.Equals(activeTab.AsString(), OperateTabName))
                {
                    if (ServiceState == MonitoringServiceState.Stopped)
                    {
                        StartMonitoringService();
                    }
                    else if (ServiceState == MonitoringServiceState.Paused)
                    {
                        ContinueMonitoringService();
                    }
                }
                else
                    PauseMonitoringService();
            }

            UpdateStatusLabel();
        }

        /// <summary>
        /// Sends the timestamp only when it has text, then always sends the Online flag as
        /// SetSynchronizedValue.
        /// </summary>
        protected virtual void UpdateStatusLabel()
        {
            if (refreshTimeStampAttribute != null && !string.IsNullOrEmpty(refreshTimeStampAttribute.AsString()))
            {
                UpdateRefreshTimeStamp(MessageIds.Event.SetRefreshTimeStampValue, refreshTimeStampAttribute.AsString());
            }

            UpdateOperatePanelMessageStatus("SetSynchronizedValue", Online);
        }

        private void UpdateOperatePanelMessageStatus(string attributeID, bool enabledStatus)
        {
            SendInfoToHMI(attributeID, enabledStatus);
        }

        private void UpdateRefreshTimeStamp(string attributeID, string value)
        {
            SendInfoToHMI(attributeID,value);
        }

        /// <summary>
        /// A control id is one of these prefixes followed by the parameter code, and
        /// NotificationLinkedDataHasChanged routes on them.
        /// </summary>
        protected static class ControlIdPrefixes
        {
            public const string Monitoring = "Monitoring_";
            public const string Setting = "Setting_";
            public const string IOTerminal = "InputOutputTerminal_";
        }

        /// <summary>
        /// Suffixes appended to a setting control id for extra links; the UpdateOnSetting methods
        /// cut them back off to find the cache key.
        /// </summary>
        protected class ControlIdSuffixes
        {
            public const string RangeChanged = "_Range";
            public const string AnalogIOParameter = "_Analog";
            public const string ReadOnly = "_ReadOnly";
            public const string DecimalNumber = "_DecimalNumber";
        }

        /// <summary>
        /// editing and readonly are lower case, unlike the others, and DecimalNumber maps to the
        /// attribute DecimalNb.
        /// </summary>
        protected static class AttributeNames
        {
            public const string Value = "Value";
            public const string Editing = "editing";
            public const string LongLabel = "LongLabel";
            public const string MaxValue = "MaxValue";
            public const string MinValue = "MinValue";
            public const string MutableValue = "MutableValue";
            public const string Mnemo = "Mnemo";
            public const string RegisterBit = "RegisterBit";
            public const string RangeChanged = "RangeChanged";
            public const string DisplayedValue = "DisplayedValue";
            public const string DecimalNumber = "DecimalNb";
            public const string ReadOnly = "readonly";
            public const string FactoryValue = "FactoryValue";
        }

        /// <summary>
        /// Group names looked up in DeviceModel; the I/O cache is built from Supported.IO, and
        /// terminal states come from the IOParams groups.
        /// </summary>
        protected static class GroupNames
        {
            public static class IOParams
            {
                public const string LI = "OperateIOLIParameters";
                public const string Output = "OperateIOOutputParameters";
                public const string Analog = "OperateIOAnalogParameters";
            }

            public static class Default
            {
                public const string Settings = "OperateSettingsDefaultParameters";
                public const string Monitoring = "OperateMonitoringDefaultParameters";
            }

            public static class Current
            {
                public const string Settings = "OperateSettingsCurrentParameters";
                public const string Monitoring = "OperateMonitoringCurrentParameters";
            }

            public static class Supported
            {
                public const string Settings = "OperateSettingsSupportedParameters";
                public const string IO = "OperateIOMonitoredParameters";
                public const string Monitoring = "OperateMonitoringSupportedParameters";
            }
        }

        /// <summary>
        /// The last two carry the same text as the OperateMonitoringServiceLauncherName and
        /// OperateMonitoringServiceLoopName properties.
        /// </summary>
        protected static class ServiceIds
        {
            public const string ParametersManagerServices = "ParametersManagerServices";
            public const string WriteSynchronizedParameter = "WriteSynchronizedParameter";
            public const string OperateMonitoringServiceLauncher = "OperateMonitoringServiceLauncher";
            public const string OperateMonitoringService = "OperateMonitoringService";
        }
        #endregion
    }
}

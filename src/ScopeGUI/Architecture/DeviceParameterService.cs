/*
 * Mirrors a device tree as a tree of device models, keeps a flat id-to-port dictionary of the same
 * nodes, and folds every device's scope settings into one fast-scope and one slow-scope capability
 * set. The constructor walks the existing tree recursively and subscribes to each node's add,
 * remove and clear events, so later tree changes update the models, the dictionary and the
 * capabilities together. UpdateCapabilities resets both capability sets, merges all models into
 * them and asks the scope configuration service to reload its parameter lists. On its first call
 * that finds that service, it also picks the active scope. Single-child adds and removes are
 * reported to listeners through OnChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParametersManager.Architecture;
using ScopeGUI.tools;
using ScopeGUI.Services;
using ScopeGUI.Controller;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Architecture
{
    class DeviceParameterService : IDeviceParameterService
    {
        private readonly ServiceManager servicesManager;

        /// <summary>
        /// Maps each tree element id to its parameter port. Keys must be unique, because
        /// Dictionary.Add throws ArgumentException on a duplicate id, both during the initial load
        /// and when a child is added later.
        /// </summary>
        private readonly Dictionary<string, IParametersManagerPort> deviceParameterTree;
        /// <summary>
        /// Holds only top-level models: the constructor adds the root here, and sub-devices live in
        /// each model's DeviceModels. The lookups below therefore test each entry's id and then
        /// search its sub-devices with GetSubDeviceById.
        /// </summary>
        private readonly List<IDeviceModel> m_devices;
        private readonly IDeviceModel m_rootDevice;

        private readonly IDevicesScopeCapabilities m_fastScopeCapabilities = new DevicesScopeCapabilities(ScopeType.FastScope);
        private readonly IDevicesScopeCapabilities m_slowScopeCapabilities = new DevicesScopeCapabilities(ScopeType.SlowScope);
        /// <summary>
        /// Stays null until SetActiveScope is called. UpdateCapabilities makes that call only once
        /// the scope configuration service is available, so readers must handle null, as
        /// SettingsData does.
        /// </summary>
        private IDevicesScopeCapabilities m_activeScopeCapabilities;

        /// <summary>
        /// When a child is added, only the presence of an IExtendedAttribute at this path is
        /// checked; the attribute's value is not read.
        /// </summary>
        private const string scopeSupportedAttributePath = "MDL#DeviceParameters|GRP#Scope|ATB#ScopeFunctionSupported";

        /// <summary>
        /// Set by the first UpdateCapabilities call that finds the scope configuration service, so
        /// the default active scope is chosen once and later calls leave it as it is. New child
        /// models copy their parent's scope type only after this flag is set.
        /// </summary>
        bool scopeTypeSet = false;

        public IDevicesScopeCapabilities FastScopeCapabilities { get { return m_fastScopeCapabilities; } }
        public IDevicesScopeCapabilities SlowScopeCapabilities { get { return m_slowScopeCapabilities; } }
        public IDevicesScopeCapabilities ActiveScopeCapabilities { get { return m_activeScopeCapabilities; } }

        public event Changed OnChanged
        {
            // Synchronized makes add and remove lock on this instance, so concurrent subscribe and
            // unsubscribe calls cannot lose a handler from cc.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { cc += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { cc -= value; }
        }

        private Changed cc; //delegate for event Changed

        public DeviceParameterService(ITreeElement deviceTree, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;

            System.Diagnostics.Stopwatch clsStopWatch = new System.Diagnostics.Stopwatch();
            clsStopWatch.Start();

            if (deviceTree == null)
                throw new ArgumentNullException("deviceTree", "Device Tree is null");

            m_devices = new List<IDeviceModel>();
            deviceParameterTree = new Dictionary<string, IParametersManagerPort>();

            // The as-cast yields null if the root element is not an IParametersManagerPort, and
            // that null is stored and passed to the root model.
            IParametersManagerPort root = deviceTree.Element as IParametersManagerPort;

            deviceParameterTree.Add(deviceTree.Id, root);

            m_rootDevice = new DeviceModel(deviceTree.Id, root, null, servicesManager);

            // Subscribing on the root means children added directly under it later are also
            // modelled.
            deviceTree.OnChildAdded += DeviceTree_OnChildAdded;
            deviceTree.OnChildRemoved += DeviceTree_OnChildRemoved;
            deviceTree.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;

            m_devices.Add(m_rootDevice);

            // The tree must be fully loaded before UpdateCapabilities so that the merge sees every
            // existing device.
            LoadFromModel(deviceTree, m_rootDevice, servicesManager);
            UpdateCapabilities();
        }

        public IDeviceModel RootDeviceModel { get { return m_rootDevice; } }
        public List<IDeviceModel> DeviceModels { get { return m_devices; } }

        public Dictionary<string, IParametersManagerPort> DeviceParameterTreeCollection { get { return deviceParameterTree; } }

        /// <summary>
        /// Scans the dictionary for the key equal to deviceName and resolves parameterPath on that
        /// device's port. Returns null when no device has that id or when the element found is not
        /// an IParameter.
        /// </summary>
        public IParameter GetParameter<T>(string parameterPath, string deviceName)
        {
            foreach (KeyValuePair<string, IParametersManagerPort> pair in deviceParameterTree)
            {
                if (pair.Key.Equals(deviceName))
                {
                    return pair.Value.GetElement(parameterPath) as IParameter;
                }
            }
            return null;
        }

        /// <summary>
        /// Only FastScope and SlowScope change the active capability set; any other value leaves
        /// the previous set in place. The scope type is still assigned to each entry of m_devices.
        /// </summary>
        public void SetActiveScope(ScopeType scopeType)
        {
            switch (scopeType)
            {
                case ScopeType.FastScope:
                    m_activeScopeCapabilities = m_fastScopeCapabilities;
                    break;
                case ScopeType.SlowScope:
                    m_activeScopeCapabilities = m_slowScopeCapabilities;
                    break;
                default:
                    break;
            }
            foreach (IDeviceModel m in m_devices)
            {
                m.ActiveScopeType = scopeType;
            }
        }

        /// <summary>
        /// Recursive: each child gets a model linked to parentDevice, has the same three handlers
        /// subscribed, and is added to its parent's DeviceModels and to the dictionary. Children
        /// that have children of their own are then loaded in the same way.
        /// </summary>
        private void LoadFromModel(ITreeElement iTreeElement, IDeviceModel parentDevice, ServiceManager serviceManager)
        {
            foreach (KeyValuePair<string, ITreeElement> pair in iTreeElement.GetChilds())
            {
                IParametersManagerPort device = pair.Value.Element as IParametersManagerPort;
                IDeviceModel devicemodel = new DeviceModel(pair.Value.Id, device, parentDevice, serviceManager);

                pair.Value.OnChildAdded += DeviceTree_OnChildAdded;
                pair.Value.OnChildRemoved += DeviceTree_OnChildRemoved;
                pair.Value.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;

                parentDevice.DeviceModels.Add(devicemodel);
                deviceParameterTree.Add(pair.Value.Id, device);

                //Recursive call to implement tree path
                if (pair.Value.GetChilds().Count > 0)
                {
                    LoadFromModel(pair.Value, devicemodel, servicesManager);
                }
            }
        }

        /// <summary>
        /// If childId is a top-level model, only that model and its own dictionary key are removed.
        /// Otherwise the matching sub-device's descendants are removed first, then the sub-device
        /// is detached from its parent and dropped from the dictionary and from the scope
        /// configuration's used devices.
        /// </summary>
        private void DeviceTree_OnChildRemoved(ITreeElement parent, string childId)
        {
            bool bRemoved = false;
            foreach (IDeviceModel model in m_devices)
            {
                if (string.Equals(model.Id, childId))
                {
                    // The break that follows is required: m_devices is being enumerated, and
                    // continuing the foreach after Remove would throw InvalidOperationException.
                    m_devices.Remove(model);
                    deviceParameterTree.Remove(model.Id);
                    bRemoved = true;
                    break; //only one root device shall exist
                }
                else
                {
                    IDeviceModel subModel = model.GetSubDeviceById(childId);
                    if (subModel != null)
                    {
                        // Descendants are purged before the node is detached, while its
                        // DeviceModels list can still be walked.
                        RemoveSubDevicesModels(subModel);
                        subModel.Parent.DeviceModels.Remove(subModel);
                        deviceParameterTree.Remove(subModel.Id);
                        bRemoved = true;

                        //Dispose ScopeModel-DeviceList
                        servicesManager.GetService<IScopeConfiguration>().RemovedFromUsedDevices(subModel.DeviceName);
                        break;
                    }
                }
            }
            // Capabilities are rebuilt and listeners notified only when a model was actually found
            // and removed.
            if (bRemoved)
            {
                UpdateCapabilities();
                if (cc != null)
                    cc(this);
            }
        }

        /// <summary>
        /// Finds the parent's model the same way the remove handler does. The child is modelled
        /// only if its element is an IParametersManagerPort that carries the scope-supported
        /// attribute, and the parent already has a model. Children that do not qualify are ignored
        /// silently, with no capability rebuild and no event.
        /// </summary>
        private void DeviceTree_OnChildAdded(ITreeElement parent, string childId)
        {
            bool bAdded = false;
            ITreeElement oChild = parent.GetChild(childId);

            IParametersManagerPort device = oChild.Element as IParametersManagerPort;
            IDeviceModel parentDevice = null;

            foreach (IDeviceModel model in m_devices)
            {
                if (string.Equals(model.Id, parent.Id))
                {
                    parentDevice = model;
                    break; //only one root device shall exist
                }
                else
                {
                    IDeviceModel subModel = model.GetSubDeviceById(parent.Id);
                    if (subModel != null)
                    {
                        parentDevice = subModel;
                        break;
                    }
                }
            }
            if (parentDevice != null && device != null)
            {
                // If the attribute is missing, as-cast returns null and the child is skipped.
                IExtendedAttribute attribute = device.GetElement(scopeSupportedAttributePath) as IExtendedAttribute;
                if (attribute != null)
                {
                    IDeviceModel devicemodel = new DeviceModel(oChild.Id, device, parentDevice, servicesManager);
                    //Add to ScopeModel-DeviceList
                    servicesManager.GetService<IScopeConfiguration>().AddToUsedDevices(devicemodel.DeviceName);

                    // Subscribing on the new child lets grandchildren added later be handled by
                    // these same methods.
                    oChild.OnChildAdded += DeviceTree_OnChildAdded;
                    oChild.OnChildRemoved += DeviceTree_OnChildRemoved;
                    oChild.OnAllChildsRemoved += DeviceTree_OnAllChildsRemoved;

                    parentDevice.DeviceModels.Add(devicemodel);
                    // Before the first scope selection the parent's ActiveScopeType has not been
                    // set by SetActiveScope, so it is copied only after scopeTypeSet is true.
                    if (scopeTypeSet)
                    {
                        devicemodel.ActiveScopeType = parentDevice.ActiveScopeType;
                    }
                    deviceParameterTree.Add(oChild.Id, device);
                    bAdded = true;
                }
            }
            if (bAdded)
            {
                UpdateCapabilities();
                if (cc != null)
                    cc(this);
            }
        }

        /// <summary>
        /// Removes every descendant of the named node from the models and the dictionary but keeps
        /// the node itself. Capabilities are not rebuilt here; they change on the next
        /// UpdateCapabilities call.
        /// </summary>
        private void DeviceTree_OnAllChildsRemoved(ITreeElement parent)
        {
            foreach (IDeviceModel model in m_devices)
            {
                if (string.Equals(model.Id, parent.Id))
                {
                    RemoveSubDevicesModels(model);
                    break; //only one root device shall exist
                }
                else
                {
                    IDeviceModel subModel = model.GetSubDeviceById(parent.Id);
                    if (subModel != null)
                    {
                        RemoveSubDevicesModels(subModel);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first: for a node A with child B and grandchild C, C's key is removed, then B's,
        /// and B's list and then A's list are cleared. A's own dictionary key stays.
        /// </summary>
        private void RemoveSubDevicesModels(IDeviceModel parentDevModel)
        {
            foreach (IDeviceModel model in parentDevModel.DeviceModels)
            {
                RemoveSubDevicesModels(model);
                deviceParameterTree.Remove(model.Id);
            }
            // The list is cleared after the loop because removing items while iterating it with
            // foreach would throw.
            parentDevModel.DeviceModels.Clear();
        }

        /// <summary>
        /// Rebuilds both capability sets from scratch on every call, so a removed device no longer
        /// narrows the result. It then refreshes dependent parameter lists and, on the first call
        /// that finds the service, selects a default scope.
        /// </summary>
        public void UpdateCapabilities()
        {
			m_slowScopeCapabilities.ResetAll();
            m_fastScopeCapabilities.ResetAll();
			
            foreach (IDeviceModel device in m_devices)
            {
                GetDeviceAndSubDevicesModelCapabilities(device);
            }

            // GetService may return null, for example during construction. The capabilities are
            // still rebuilt, but no lists are reloaded and no scope is selected.
            var service = servicesManager.GetService<IScopeConfiguration>();
            if(service != null)
            {
                service.SlowScope.Capture.ReloadParameterList(ScopeType.SlowScope);
                service.SlowScope.SettingsData.ReloadParameterList(ScopeType.SlowScope);
                // Channels with a null or empty ParameterPath are skipped during the reload.
                foreach (var channel in service.SlowScope.Channels)
                    if (!string.IsNullOrEmpty(channel.ParameterPath))
                        channel.ReloadParameterList(ScopeType.SlowScope);
                service.SlowScope.Triggers.ReloadParameterList(ScopeType.SlowScope);

                service.FastScope.Capture.ReloadParameterList(ScopeType.FastScope);
                service.FastScope.SettingsData.ReloadParameterList(ScopeType.FastScope);
                foreach (var channel in service.FastScope.Channels)
                    if (!string.IsNullOrEmpty(channel.ParameterPath))
                        channel.ReloadParameterList(ScopeType.FastScope);
                service.FastScope.Triggers.ReloadParameterList(ScopeType.FastScope);


                // FastScope is preferred whenever at least one device supports it. For example, if
                // only slow-scope devices are present, SlowScope becomes active in both this
                // service and the configuration.
                if (scopeTypeSet == false)
                {
                    scopeTypeSet = true;

                    if (FastScopeCapabilities.ScopeTypeSupported)
                    {
                        SetActiveScope(ScopeType.FastScope);
                        service.ActiveScopeType = ScopeType.FastScope;
                    }
                    else
                    {
                        SetActiveScope(ScopeType.SlowScope);
                        service.ActiveScopeType = ScopeType.SlowScope;
                    }
                }
            }
        }

        /// <summary>
        /// Merges each device and then all of its sub-devices, depth-first, into both the fast and
        /// the slow capability sets in the same pass.
        /// </summary>
        private void GetDeviceAndSubDevicesModelCapabilities(IDeviceModel devModel)
        {
            GetDeviceModelCapabilities(m_fastScopeCapabilities, devModel.FastScopeSettings);
            GetDeviceModelCapabilities(m_slowScopeCapabilities, devModel.SlowScopeSettings);

            foreach(IDeviceModel subDevModel in devModel.DeviceModels)
            {
                GetDeviceAndSubDevicesModelCapabilities(subDevModel);
            }
        }

        /// <summary>
        /// Devices that do not support this scope type contribute nothing. The first supporting
        /// device after a reset is copied as is, and each later one is merged: list options are
        /// intersected, the channel limit takes the minimum, the settings count is summed, and
        /// capture and force or disable trigger support are combined with OR.
        /// </summary>
        public void GetDeviceModelCapabilities(IDevicesScopeCapabilities scopeCapabilities, ScopeSettings scopeSettings)
        {
            if (scopeSettings.ScopeTypeSupported)
            {
                scopeCapabilities.ScopeTypeSupported = true;

                // IsReseted is true only right after ResetAll, or on a new instance, so this
                // branch copies exactly one device per rebuild.
                if (scopeCapabilities.IsReseted)
                {
                    scopeCapabilities.RemainingTimeSupported = scopeSettings.RemainingTimeSupported;
                    scopeCapabilities.RemainingTimeUnit = scopeSettings.RemainingTimeUnit;

                    scopeCapabilities.MaxSupportedChannels = scopeSettings.Channels.MaxChannels;
                    scopeCapabilities.SupportedDurations.AddRange(scopeSettings.Channels.SupportedDurations);
                    scopeCapabilities.SupportedNbOfPoints.AddRange(scopeSettings.Channels.SupportedNbOfPoints);
                    scopeCapabilities.SupportedPresetRates.AddRange(scopeSettings.Channels.SupportedPresets);
                    scopeCapabilities.SupportedRdc.AddRange(scopeSettings.Channels.SupportedRateDurationCompatibilities);
                    scopeCapabilities.SupportedRates.AddRange(scopeSettings.Channels.SupportedRates);

                    scopeCapabilities.MaxSupportedSettings = scopeSettings.ConfigurableParameters.Count;

                    scopeCapabilities.CaptureDataSupported = scopeSettings.DataCapture.DataCaptureSupported;
                    scopeCapabilities.MaxSupportedCapturedData = scopeSettings.DataCapture.MaxDataCapture;

                    scopeCapabilities.ForceTriggerSupported = scopeSettings.Triggers.IsForceTriggerSupported;
                    scopeCapabilities.TriggerDisableSupported = scopeSettings.Triggers.IsTriggerDisableSupported;
                    // MultiTriggerSupported is taken from the first supporting device only; the
                    // merge branch does not change it.
                    scopeCapabilities.MultiTriggerSupported = scopeSettings.Triggers.MultiConditionSupported;
                    scopeCapabilities.SupportedTriggerConditions.AddRange(scopeSettings.Triggers.SupportedConditions);
                    scopeCapabilities.SupportedTriggerDelays.AddRange(scopeSettings.Triggers.SupportedDelays);
                    scopeCapabilities.SupportedTriggerFilters.AddRange(scopeSettings.Triggers.SupportedFilters);
                    scopeCapabilities.SupportedTriggerModes.AddRange(scopeSettings.Triggers.SupportedModes);
                    scopeCapabilities.SupportedTriggerTypes.AddRange(scopeSettings.Triggers.SupportedTypes);

                    scopeCapabilities.IsReseted = false;
                }
                else
                {
                    // Remaining time stays supported only if every device supports it with the
                    // same unit. For example, "ms" then "s" makes it unsupported with a null unit.
                    // A null unit kept so far adopts the next device's unit.
                    scopeCapabilities.RemainingTimeSupported = scopeCapabilities.RemainingTimeSupported && scopeSettings.RemainingTimeSupported;
                    if (scopeCapabilities.RemainingTimeSupported)
                    {
                        if (scopeCapabilities.RemainingTimeUnit == null)
                        {
                            scopeCapabilities.RemainingTimeUnit = scopeSettings.RemainingTimeUnit;
                        }
                        else if (scopeCapabilities.RemainingTimeUnit != scopeSettings.RemainingTimeUnit)
                        {
                            scopeCapabilities.RemainingTimeUnit = null;
                            scopeCapabilities.RemainingTimeSupported = false;
                        }
                    }
                    else
                    {
                        scopeCapabilities.RemainingTimeUnit = null;
                    }

                    // Example: devices with 8 and 4 channels give 4.
                    scopeCapabilities.MaxSupportedChannels = Math.Min(scopeCapabilities.MaxSupportedChannels, scopeSettings.Channels.MaxChannels);

                    // The intersection is computed into a new list before Clear, because it reads
                    // the current contents; clearing first would always leave the list empty.
                    List<RateDuration> durations = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedDurations, scopeSettings.Channels.SupportedDurations);
                    scopeCapabilities.SupportedDurations.Clear();
                    scopeCapabilities.SupportedDurations.AddRange(durations);

                    List<RateDuration> nbOfPoints = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedNbOfPoints, scopeSettings.Channels.SupportedNbOfPoints);
                    scopeCapabilities.SupportedNbOfPoints.Clear();
                    scopeCapabilities.SupportedNbOfPoints.AddRange(nbOfPoints);

                    List<Preset> presets = CalculateObjectListIntersection<Preset>(scopeCapabilities.SupportedPresetRates, scopeSettings.Channels.SupportedPresets);
                    scopeCapabilities.SupportedPresetRates.Clear();
                    scopeCapabilities.SupportedPresetRates.AddRange(presets);

                    List<Rdc> rdc = CalculateObjectListIntersection<Rdc>(scopeCapabilities.SupportedRdc, scopeSettings.Channels.SupportedRateDurationCompatibilities);
                    scopeCapabilities.SupportedRdc.Clear();
                    scopeCapabilities.SupportedRdc.AddRange(rdc);

                    List<RateDuration> rates = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedRates, scopeSettings.Channels.SupportedRates);
                    scopeCapabilities.SupportedRates.Clear();
                    scopeCapabilities.SupportedRates.AddRange(rates);

                    // Settings are summed, not limited: devices exposing 10 and 6 configurable
                    // parameters give 16.
                    scopeCapabilities.MaxSupportedSettings += scopeSettings.ConfigurableParameters.Count;

                    // Example: if the merged set has no capture support and this device supports
                    // 1000, the limit becomes 1000 and support becomes true. If both support
                    // capture, with 1000 and 500, the limit becomes 500.
                    if (scopeSettings.DataCapture.DataCaptureSupported)
                    {
                        scopeCapabilities.MaxSupportedCapturedData = scopeCapabilities.CaptureDataSupported ? Math.Min(scopeCapabilities.MaxSupportedCapturedData, scopeSettings.DataCapture.MaxDataCapture) : scopeSettings.DataCapture.MaxDataCapture;
                    }
                    scopeCapabilities.CaptureDataSupported = scopeCapabilities.CaptureDataSupported || scopeSettings.DataCapture.DataCaptureSupported;

                    // Either trigger flag holds if any supporting device has it.
                    scopeCapabilities.ForceTriggerSupported = scopeCapabilities.ForceTriggerSupported || scopeSettings.Triggers.IsForceTriggerSupported;
                    scopeCapabilities.TriggerDisableSupported = scopeCapabilities.TriggerDisableSupported || scopeSettings.Triggers.IsTriggerDisableSupported;

                    List<EnumDataObject> conditions = CalculateObjectListIntersection<EnumDataObject>(scopeCapabilities.SupportedTriggerConditions, scopeSettings.Triggers.SupportedConditions);
                    scopeCapabilities.SupportedTriggerConditions.Clear();
                    scopeCapabilities.SupportedTriggerConditions.AddRange(conditions);

                    List<RateDuration> delays = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedTriggerDelays, scopeSettings.Triggers.SupportedDelays);
                    scopeCapabilities.SupportedTriggerDelays.Clear();
                    scopeCapabilities.SupportedTriggerDelays.AddRange(delays);

                    List<RateDuration> filters = CalculateObjectListIntersection<RateDuration>(scopeCapabilities.SupportedTriggerFilters, scopeSettings.Triggers.SupportedFilters);
                    scopeCapabilities.SupportedTriggerFilters.Clear();
                    scopeCapabilities.SupportedTriggerFilters.AddRange(filters);

                    List<EnumDataObject> modes = CalculateObjectListIntersection<EnumDataObject>(scopeCapabilities.SupportedTriggerModes, scopeSettings.Triggers.SupportedModes);
                    scopeCapabilities.SupportedTriggerModes.Clear();
                    scopeCapabilities.SupportedTriggerModes.AddRange(modes);

                    List<EnumDataObject> types = CalculateObjectListIntersection<EnumDataObject>(scopeCapabilities.SupportedTriggerTypes, scopeSettings.Triggers.SupportedTypes);
                    scopeCapabilities.SupportedTriggerTypes.Clear();
                    scopeCapabilities.SupportedTriggerTypes.AddRange(types);
                }
            }
        }

        /// <summary>
        /// Nested scan, O(n·m), that keeps list1's order: [a, b, c] with [c, a] gives [a, c]. A
        /// list1 item is added once for each equal item in list2, so duplicates are repeated.
        /// </summary>
        private static List<T> CalculateObjectListIntersection<T>(List<T> list1, List<T> list2)
        {
            List<T> intersectionList = new List<T>();

            foreach (T list1Obj in list1)
            {
                foreach (T list2Obj in list2)
                {
                    // Matching uses T's Equals, which is reference equality unless T overrides it.
                    // A null item in list1 would throw NullReferenceException.
                    if (list1Obj.Equals(list2Obj))
                    {
                        intersectionList.Add(list1Obj);
                    }
                }
            }

            return intersectionList;
        }
    }
}

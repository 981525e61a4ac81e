using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ScopeGUI.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Class describing Capture Data parameters.
    /// </summary>
    public class CaptureData
    {
        #region Fields

        private readonly List<ParameterInfo> parametersList = new List<ParameterInfo>();
        private readonly List<string> parametersValues = new List<string>();
        private readonly IParametersManagerPort scopeParameter;
        private readonly ScopeType scopeType;
        private readonly ServiceManager servicesManager;
        /// <summary>
        /// Cached copy of captureEnableAttribute; only the CaptureEnable setter updates it, so a
        /// change made directly in the model is not reflected here.
        /// </summary>
        private bool captureEnable;
        private BooleanAttribute captureEnableAttribute;
        private ListOfStringsAttribute modelParameterDeviceNamesList;
        private ListOfStringsAttribute modelParametersList;
        private ListOfStringsAttribute modelParametersValues;
        private object syncLock = new object();
        /// <summary>
        /// The three flags gate UpdateParameterList: a rebuild only happens once all three
        /// serialized lists have been set since the last rebuild.
        /// </summary>
        private bool bParameterDeviceNamesList;
        private bool bParametersListUpdated;
        private bool bParametersValuesUpdated;
        /// <summary>
        /// Initialised with an empty delegate so raising the event never needs a null check.
        /// </summary>
        private event EventHandler<CaptureDataValueChangeEventArgs> CaptureDataValueChange = delegate {};

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Class describing Capture Data parameters.
        /// </summary>
        /// <param name="scopeType">An ScopeType value representing scope type.</param>
        /// <param name="scopeParameter">An ParametersManagerPort to access Architecture ParameterManager</param>
        /// <param name="servicesManager">An ServicesManager class instance.</param>
        public CaptureData(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;
            // Loads before any subscriber can attach, so no CaptureDataValueChanged fires during
            // construction.
            LoadFromModel();
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the parameter list info.
        /// </summary>
        public List<ParameterInfo> ParametersList => parametersList;

        /// <summary>
        /// Gets the parameter values list.
        /// </summary>
        public List<string> ParametersValues => parametersValues;

        /// <summary>
        /// Gets or sets the parameter device names list serialized.
        /// </summary>
        public string ModelParameterDeviceNamesList
        {
            get => modelParameterDeviceNamesList.AsString();
            set
            {
                // Null or empty input is ignored and does not mark the list as updated, so it
                // cannot clear the model list.
                if (!String.IsNullOrEmpty(value))
                {
                    modelParameterDeviceNamesList.ChangeFromString(this, value);
                    bParameterDeviceNamesList = true;
                    // Does nothing until ModelParametersList and ModelParametersValues have also
                    // been set.
                    UpdateParameterList();
                }
            }

        }

        /// <summary>
        /// Gets or sets the parameter list serialized.
        /// </summary>
        public string ModelParametersList
        {
            get => modelParametersList.AsString();
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    modelParametersList.ChangeFromString(this, value);
                    bParametersListUpdated = true;
                    UpdateParameterList();
                }

            }
        }

        /// <summary>
        /// Gets or sets the parameter values list serialized.
        /// </summary>
        public string ModelParametersValues
        {
            get => modelParametersValues.AsString();
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    modelParametersValues.ChangeFromString(this, value);
                    bParametersValuesUpdated = true;
                    UpdateParameterList();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating enable capture parameter data.
        /// </summary>
        public bool CaptureEnable
        {
            get => captureEnable;
            set
            {
                if (captureEnable != value)
                {
                    captureEnable = value;
                    // Written only on an actual change, so setting the same value does not touch
                    // the model.
                    captureEnableAttribute.ChangeFrom(this, captureEnable);
                }
            }
        }

        #endregion Properties

        #region Events

        /// <summary>
        /// Event handler for data Capture parameter value changed,
        /// </summary>
        public event EventHandler<CaptureDataValueChangeEventArgs> CaptureDataValueChanged
        {
            add
            {
                CaptureDataValueChange += value;
            }
            remove
            {
                CaptureDataValueChange -= value;
            }
        }

        #endregion Events

        #region Methods

        /// <summary>
        /// Method for update Capture Parameters.
        /// </summary>
        private void UpdateParameterList()
        {
            // The three model lists are parallel by index: entry i of device names, paths and
            // values describe one capture parameter.
            if (bParameterDeviceNamesList && bParametersListUpdated && bParametersValuesUpdated)
            {
                parametersList.Clear();
                parametersValues.Clear();
                var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();
                // Declared outside the loop, so when values has fewer entries than names, the
                // missing slots reuse the last value read; for values ["5"] and two names, both
                // rows get "5".
                var value = string.Empty;

                for (var i = 0; i < modelParameterDeviceNamesList.Count; i++)
                {
                    var device = modelParameterDeviceNamesList.GetItem(i);
                    // Assumes the paths list is at least as long as the device names list.
                    var path = modelParametersList.GetItem(i);
                    try
                    {
                        if (i < modelParametersValues.Count)
                            value = modelParametersValues.GetItem(i);
                    }
                    catch
                    {
                    }
                    var paramInfo = (CaptureDataParameterInfo)Utility.GetParameterInfoFromDeviceModel<CaptureDataParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, device, path);
                    // Entries the device model cannot resolve are dropped from both cached lists,
                    // so the cache may be shorter than the model lists and indexes no longer line
                    // up with them.
                    if (paramInfo != null)
                    {
                        parametersList.Add(paramInfo);
                        parametersValues.Add(value);
                    }
                }

                // Cleared only after a rebuild; a partial set of updates keeps the flags raised
                // until the remaining lists arrive.
                bParameterDeviceNamesList = false;
                bParametersListUpdated = false;
                bParametersValuesUpdated = false;
            }
        }

        /// <summary>
        /// Method for reload device model extra capture data parameters. Used when active scope change.
        /// </summary>
        /// <param name="type">An ScopeType specifing the active scope.</param>
        internal void ReloadParameterList(ScopeType type)
        {
            parametersList.Clear();
            parametersValues.Clear();
            var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            // Same carry-over rule as UpdateParameterList: a missing value repeats the previous
            // one.
            string value = string.Empty;
            for (var i = 0; i < modelParameterDeviceNamesList.Count; i++)
            {
                var device = modelParameterDeviceNamesList.GetItem(i);
                var param = modelParametersList.GetItem(i);

                try
                {
                    if (i < modelParametersValues.Count)
                        value = modelParametersValues.GetItem(i);
                }
                catch
                {
                }

                var paramInfo = (CaptureDataParameterInfo)Utility.GetParameterInfoFromDeviceModel<CaptureDataParameterInfo>(deviceParameterService.RootDeviceModel, type, device, param);
                if (paramInfo != null)
                {
                    parametersList.Add(paramInfo);
                    parametersValues.Add(value);
                }

            }
        }

        #endregion Methods

        #region Configuration Methods

        /// <summary>
        /// Method for load Capture Parameters from Model.
        /// </summary>
        private void LoadFromModel()
        {
            IModel containerModel = scopeParameter.GetModel("ExtraDataPM");
            // Without the container model the lists stay null, so later property or list access
            // throws.
            if (containerModel == null)
                return;
            // Flags are set before the configuration lookups so the final UpdateParameterList call
            // rebuilds immediately.
            bParameterDeviceNamesList = true;
            bParametersListUpdated = true;
            bParametersValuesUpdated = true;

            IConfiguration scopeConfig = containerModel.GetConfiguration("ScopeConfig");
            // ScopeConfig only acts as a presence check; the data is read from the configuration
            // named after the scope type.
            if (scopeConfig == null)
                return;

            IConfiguration config = containerModel.GetConfiguration(scopeType.ToString());
            var _CaptureData = config.GetParameter("CaptureData");
            captureEnableAttribute = (BooleanAttribute)_CaptureData.GetAttribute("CaptureDataEnable");
            captureEnable = captureEnableAttribute.AsBoolean();

            modelParameterDeviceNamesList = (ListOfStringsAttribute)_CaptureData.GetAttribute("ParameterDeviceNamesList");
            modelParametersList = (ListOfStringsAttribute)_CaptureData.GetAttribute("ParametersList");
            modelParametersValues = (ListOfStringsAttribute)_CaptureData.GetAttribute("ParametersValues");
            // Only the values list is observed; changes to device names or paths made elsewhere
            // are not pushed to subscribers.
            modelParametersValues.ValueChanged += modelParameterValue_ValueChanged;

            UpdateParameterList();
        }

        /// <summary>
        /// Handler for parameters values changed, update internal collection and invoke all capture data parameter changed handlers.
        /// </summary>
        /// <param name="sender">An object specifying the sender.</param>
        /// <param name="attribute">An IAttribute specifying the attribute which generate the event.</param>
        private void modelParameterValue_ValueChanged(object sender, IAttribute attribute)
        {
            // Guards the clear-and-refill of parametersValues against a concurrent change
            // notification.
            lock (syncLock)
            {
                parametersValues.Clear();
                // The values are copied straight from the model, without the filtering
                // UpdateParameterList applies, so parametersValues may no longer match
                // parametersList index for index.
                parametersValues.AddRange(modelParametersValues.Value);

                for (var i = 0; i < parametersValues.Count; i++)
                {
                    // The non-short-circuit & evaluates every bound check; the event only fires
                    // for indexes present in all compared lists.
                    if ((i < modelParametersValues.Count) & (i < modelParameterDeviceNamesList.Count) & (i < modelParametersList.Count))
                        CaptureDataValueChange(this,
                            new CaptureDataValueChangeEventArgs(modelParameterDeviceNamesList.GetItem(i),
                                modelParametersList.GetItem(i), modelParametersValues.GetItem(i)));
                }
            }
        }

        /// <summary>
        /// Method for insert new a parameter info in cache and model.
        /// </summary>
        /// <param name="parameterInfo">An CaptureDataValueChangeEventArgs instance.</param>
        /// <returns>Return true if new parameter was added, otherwise false.</returns>
        internal bool AddParameter(CaptureDataParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
                throw new ArgumentNullException();
            var exists = false;
            // A duplicate means the same device name and path; the whole list is scanned even
            // after a match.
            foreach (CaptureDataParameterInfo parameter in parametersList)
            {
                if (parameter.DeviceName.Equals(parameterInfo.DeviceName) & (parameter.Path.Equals(parameterInfo.Path)))
                    exists = true;
            }

            if (!exists)
            {
                parametersList.Add(parameterInfo);
                modelParameterDeviceNamesList.Add(parameterInfo.DeviceName);
                modelParametersList.Add(parameterInfo.Path);
                // A new entry starts with an empty value, which keeps the three model lists the
                // same length.
                modelParametersValues.Add("");
            }

            return !exists;
        }

        /// <summary>
        /// Method for remove a parameter info from cache and model.
        /// </summary>
        /// <param name="parameterInfo">An CaptureDataValueChangeEventArgs instance.</param>
        /// <returns>Return true if the parameter was removed, otherwise false.</returns>
        internal bool RemoveParameter(CaptureDataParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
                throw new ArgumentNullException();
            int index = 0;
            var removed = false;
            foreach (CaptureDataParameterInfo parameter in parametersList)
            {
                if (parameter.DeviceName.Equals(parameterInfo.DeviceName) & (parameter.Path.Equals(parameterInfo.Path)))
                {
                    // All three model lists are removed at this index, which assumes they still
                    // line up with parametersList.
                    modelParameterDeviceNamesList.RemoveAt(index);
                    modelParametersList.RemoveAt(index);
                    if (index < modelParametersValues.AsList().Count)
                        modelParametersValues.RemoveAt(index);
                    // Removes the argument rather than the matched element, which relies on
                    // ParameterInfo equality and is reached only once, because of the break that
                    // follows.
                    parametersList.Remove(parameterInfo);
                    removed = true;
                    break;
                }
                index++;
            }

            // Capture is switched off once no parameters remain.
            if (ParametersList.Count == 0)
                CaptureEnable = false;

            return removed;
        }

        /// <summary>
        /// Method for modify a parameter info in cache and model.
        /// </summary>
        /// <param name="oldParameterInfo">An old CaptureDataValueChangeEventArgs instance.</param>
        /// <param name="newParameterInfo">An new CaptureDataValueChangeEventArgs instance.</param>
        /// <returns>Return true if the parameter was modified, otherwise false.</returns>
        internal bool ModifyParameter(CaptureDataParameterInfo oldParameterInfo, CaptureDataParameterInfo newParameterInfo)
        {
            if (oldParameterInfo == null | newParameterInfo == null)
                throw new ArgumentNullException();
            int index = 0;
            foreach (CaptureDataParameterInfo parameter in parametersList)
            {
                if (parameter.DeviceName.Equals(oldParameterInfo.DeviceName) & (parameter.Path.Equals(oldParameterInfo.Path)))
                {
                    modelParameterDeviceNamesList.RemoveAt(index);
                    modelParametersList.RemoveAt(index);
                    // Remove-then-insert at the cached index assumes the model lists still line up
                    // with parametersList.
                    modelParameterDeviceNamesList.Insert(index, newParameterInfo.DeviceName);
                    modelParametersList.Insert(index, newParameterInfo.Path);
                    // Changing the parameter resets its captured value to empty.
                    modelParametersValues.SetItem(index, "");
                    parametersList[index] = newParameterInfo;
                    return true;
                }
                index++;
            }

            return false;
        }

        /// <summary>
        /// Method for return a cached parameter info.
        /// </summary>
        /// <param name="path">The path of the parameter to find.</param>
        /// <param name="deviceName">The devicename of the parameter to find.</param>
        /// <returns>Returns an ParameterInfo, null otherwise.</returns>
        internal CaptureDataParameterInfo GetParameter(string path, string deviceName)
        {
            // Empty strings are rejected along with null, even though the exception type names
            // only null.
            if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(deviceName))
                throw new ArgumentNullException();
            foreach (CaptureDataParameterInfo parameter in ParametersList)
            {
                if (parameter.DeviceName.Equals(deviceName) & (parameter.Path.Equals(path)))
                    return parameter;
            }
            return null;
        }

        #endregion Configuration Methods
    }

    /// <summary>
    /// Class used as event args when Capture Data Parameter value changed.
    /// </summary>
    public class CaptureDataValueChangeEventArgs : EventArgs
    {
        #region Fields

        private readonly string deviceName;
        private readonly string parameterPath;
        private readonly string captureValue;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Class used as event args when Capture Data Parameter value changed.
        /// </summary>
        /// <param name="deviceName">The device name of the selected parameter. </param>
        /// <param name="parameterPath">The path of the selected parameter. </param>
        /// <param name="captureValue">The capture value of the selected parameter. </param>
        public CaptureDataValueChangeEventArgs(string deviceName, string parameterPath, string captureValue)
        {
            this.deviceName = deviceName;
            // Values are stored as given; null is not rejected.
            this.parameterPath = parameterPath;
            this.captureValue = captureValue;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets the Device Name.
        /// </summary>
        public string DeviceName => deviceName;

        /// <summary>
        /// Gets the Parameter path.
        /// </summary>
        public string ParameterPath => parameterPath;

        /// <summary>
        /// Gets the Capture Value.
        /// </summary>
        public string CaptureValue => captureValue;

        #endregion Properties
    }
}

/*
 * Keeps the list of user-chosen setting parameters for one scope type. Three parallel string lists
 * in the "ExtraDataPM" model (device names, paths, values) are the stored form. From them
 * UpdateParameterList builds parameterList and parameterValue by resolving each device name and
 * path against the root device model. Add, remove, modify and set-value calls edit both forms at
 * once. They find model positions by device name and path, because entries that fail to resolve
 * are left out of the local lists, so local and model indices can differ.
 */
using ScopeGUI.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Architecture;
using System.Collections.Generic;
using System;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ScopeParameterSettingsData
    {
        /// <summary>
        /// Port used once, in LoadFromModel, to reach the "ExtraDataPM" model.
        /// </summary>
        private readonly IParametersManagerPort scopeParameter;
        private readonly ScopeType scopeType;

        private ListOfStringsAttribute modelParameterDeviceNamesList;
        private ListOfStringsAttribute modelParamList;
        private ListOfStringsAttribute modelParametersValues;

        /// <summary>
        /// These three flags gate a rebuild. Each model-list setter raises one, and
        /// UpdateParameterList does its work only once all three are true, then clears them.
        /// </summary>
        private bool bParameterDeviceNamesList;
        private bool bParametersListUpdated;
        private bool bParametersValuesUpdated;

        private ServiceManager servicesManager;
        /// <summary>
        /// parameterList and parameterValue are parallel: index i of one matches index i of the
        /// other.
        /// </summary>
        readonly private List<ParameterInfo> parameterList = new List<ParameterInfo>();
        private readonly List<string> parameterValue = new List<string>();

        public ScopeParameterSettingsData(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager servicesManager)
        {
            this.servicesManager = servicesManager;
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;
            parameterList = new List<ParameterInfo>();
            parameterValue = new List<string>();

            LoadFromModel();
        }

        public List<ParameterInfo> ParameterList
        {
            get { return parameterList; }
        }

        public String ParameterValue(SettingParameterInfo parameterInfo)
        {
            // Walks parameterList with a counter to reach the matching entry in parameterValue.
            // The & evaluates both sides, and because the loop never exits early the last match
            // wins. If nothing matches, the empty string is returned.
            int count = 0;
            string value = string.Empty;

            foreach (SettingParameterInfo l_ParameterInfo in parameterList)
            {
                if ((l_ParameterInfo.DeviceName.Equals(parameterInfo.DeviceName)) & (l_ParameterInfo.Path.Equals(parameterInfo.Path)))
                {
                    value = parameterValue[count];
                }
                count++;
            }
            return value;
        }

        public string ModelParameterDeviceNamesList
        {
            get { return modelParameterDeviceNamesList.AsString(); }
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    modelParameterDeviceNamesList.ChangeFromString(this, value);
                    // Setting only this list does not rebuild. UpdateParameterList returns without
                    // work until the paths and values setters have also run, in any order.
                    bParameterDeviceNamesList = true;
                    UpdateParameterList();
                }
            }
        }

        public string ModelParametersList
        {
            get { return modelParamList.AsString(); }
            set 
            {
                if (!String.IsNullOrEmpty(value))
                {
                    modelParamList.ChangeFromString(this, value);
                    bParametersListUpdated = true;
                    UpdateParameterList();
                }
            }
        }

        public string ModelParametersValues
        {
            get { return modelParametersValues.AsString(); }
            set 
            {
                if (!String.IsNullOrEmpty(value))
                {
                    // The change is made with this object as its source. As with the other two
                    // setters, the rebuild waits for all three flags.
                    modelParametersValues.ChangeFromString(this, value);
                    bParametersValuesUpdated = true;
                    UpdateParameterList();
                }
            }
        }

        /// <summary>
        /// If the model or the ScopeConfig configuration is missing, loading stops here, leaving
        /// the lists empty and the three attribute fields unset.
        /// </summary>
        private void LoadFromModel()
        {
            IModel modelErrorSimulator = scopeParameter.GetModel("ExtraDataPM");

            if (modelErrorSimulator == null)
            {
                return;
            }

            IConfiguration scopeConfig = modelErrorSimulator.GetConfiguration("ScopeConfig");

            if (scopeConfig == null)
            {
                return;
            }

            // Raising all three flags makes the UpdateParameterList call at the end rebuild
            // unconditionally.
            bParameterDeviceNamesList = true;
            bParametersListUpdated = true;
            bParametersValuesUpdated = true;

            // ScopeConfig is only checked for presence. The settings come from the configuration
            // named after the scope type, so ScopeType.SlowScope reads "SlowScope".
            IConfiguration scopeTypeConfiguration = modelErrorSimulator.GetConfiguration(scopeType.ToString());
            IParameter parameterSettings = scopeTypeConfiguration.GetParameter("ParametersSetting");
            
            modelParameterDeviceNamesList = (ListOfStringsAttribute)parameterSettings.GetAttribute("ParameterDeviceNamesList");
            modelParamList = (ListOfStringsAttribute)parameterSettings.GetAttribute("ParametersList");
            modelParametersValues = (ListOfStringsAttribute)parameterSettings.GetAttribute("ParametersValues");

            UpdateParameterList();
        }

        private void UpdateParameterList()
        {
            if (bParameterDeviceNamesList & bParametersListUpdated & bParametersValuesUpdated)
            {
                parameterList.Clear();
                parameterValue.Clear();

                var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();
                string l_ParameterDeviceName;
                string l_ParameterPath;
                string l_UserValue = string.Empty;
                // The device-name list sets the count, so the path list needs at least as many
                // items; the value list may be shorter.
                for (int i = 0; i < modelParameterDeviceNamesList.Count; i++)
                {
                    l_ParameterDeviceName = modelParameterDeviceNamesList.GetItem(i);
                    l_ParameterPath = modelParamList.GetItem(i);
                    try
                    {
                        // When the value list has no item at i, the exception is swallowed and
                        // l_UserValue keeps its previous value, or the empty string if none was
                        // read yet. For example, names [A,B,C], paths [p,q,r] and values [1,2]
                        // give C the value "2".
                        l_UserValue = modelParametersValues.GetItem(i);
                    }
                    catch
                    {

                    }
                    SettingParameterInfo settingParameterInfo = (SettingParameterInfo)Utility.GetParameterInfoFromDeviceModel<SettingParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, l_ParameterDeviceName, l_ParameterPath);
                    
                    // Entries that do not resolve are dropped, which is why later edits reach the
                    // model lists through GetModelIndex instead of local indices.
                    if (settingParameterInfo != null)
                    {
                        parameterList.Add(settingParameterInfo);
                        parameterValue.Add(l_UserValue);
                    }
                }

                // Clearing the flags makes the next rebuild wait for all three setters again.
                bParameterDeviceNamesList = false;
                bParametersListUpdated = false;
                bParametersValuesUpdated = false;
            }
        }

        public void UpdateParameterSettingsModel()
        {
            // Rebuilds only if all three flags are set; otherwise it returns without changes.
            UpdateParameterList();    
        }

        internal void ReloadParameterList(ScopeType scopeType)
        {
            // Unlike UpdateParameterList, this rebuild ignores the flags and leaves them as they
            // are. It resolves against the scope type passed in rather than the stored one.
            parameterList.Clear();
            parameterValue.Clear();

            var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            string l_ParameterDeviceName;
            string l_ParameterPath;
            string l_UserValue = string.Empty;
            for (int i = 0; i < modelParameterDeviceNamesList.Count; i++)
            {
                l_ParameterDeviceName = modelParameterDeviceNamesList.GetItem(i);
                l_ParameterPath = modelParamList.GetItem(i);
                try
                {
                    l_UserValue = modelParametersValues.GetItem(i);
                }
                catch
                {

                }
                SettingParameterInfo settingParameterInfo = (SettingParameterInfo)Utility.GetParameterInfoFromDeviceModel<SettingParameterInfo>(deviceParameterService.RootDeviceModel, scopeType, l_ParameterDeviceName, l_ParameterPath);

                if (settingParameterInfo != null)
                {
                    parameterList.Add(settingParameterInfo);
                    parameterValue.Add(l_UserValue);
                }
            }
        }

        private SettingParameterInfo GetSettingsParameterFromDevice(IDeviceModel iDeviceModel, string pmPath)
        {
            // Picks the slow or fast scope settings of the given device by the stored scope type.
            // It returns the first configurable parameter of that device whose path equals pmPath,
            // and null otherwise.
            ScopeSettings scopeSettings = scopeType == ScopeType.SlowScope ? iDeviceModel.SlowScopeSettings : iDeviceModel.FastScopeSettings;
            foreach (SettingParameterInfo spi in scopeSettings.ConfigurableParameters)
            {
                if (pmPath.Equals(spi.Path))
                {
                    return spi;
                }
                else
                {
                    foreach (IDeviceModel idm in iDeviceModel.DeviceModels)
                    {
                        GetSettingsParameterFromDevice(idm, pmPath);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first model position where both device name and path match, or -1 when none
        /// does.
        /// </summary>
        private int GetModelIndex(string deviceName, string path)
        {
            for (int i = 0; i < modelParameterDeviceNamesList.Count; i++)
            {
                if (deviceName.Equals(modelParameterDeviceNamesList.GetItem(i)) && path.Equals(modelParamList.GetItem(i)))
                {
                    return i;
                }
            }
            return -1;
        }

        internal bool AddParameter(SettingParameterInfo parameterInfo)
        {
            // Duplicates are detected by device name plus path; the value is not compared.
            bool paramExist = false;
            foreach (SettingParameterInfo l_ParameterInfo in parameterList)
            {
                if ((l_ParameterInfo.DeviceName.Equals(parameterInfo.DeviceName)) & (l_ParameterInfo.Path.Equals(parameterInfo.Path)))
                {
                    paramExist = true;
                }
            }
            if (!paramExist)
            {
                // A new entry is appended to the three model lists and the two local lists, each
                // with DisplayValue, so every list gains its item at the tail.
                modelParameterDeviceNamesList.Add(parameterInfo.DeviceName);
                modelParamList.Add(parameterInfo.Path);
                modelParametersValues.Add(parameterInfo.DisplayValue);

                parameterList.Add(parameterInfo);
                parameterValue.Add(parameterInfo.DisplayValue);
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Uses the loop count as the index into the value list and the matching model position for the model lists. The local
        /// entry is removed through the caller's object.
        /// </summary>
        internal bool RemoveParameter(SettingParameterInfo parameterInfo)
        {
            int count = 0;
            bool parameterRemoved = false;
            foreach (SettingParameterInfo l_ParameterInfo in parameterList)
            {
                if ((l_ParameterInfo.DeviceName.Equals(parameterInfo.DeviceName)) & (l_ParameterInfo.Path.Equals(parameterInfo.Path)))
                {
                    // The model position is searched separately because dropped, unresolved
                    // entries can make it differ from count.
                    int modelIndex = GetModelIndex(l_ParameterInfo.DeviceName, l_ParameterInfo.Path);
                    modelParameterDeviceNamesList.RemoveAt(modelIndex);
                    modelParamList.RemoveAt(modelIndex);
                    modelParametersValues.RemoveAt(modelIndex);
                    parameterList.Remove(parameterInfo);
                    parameterValue.RemoveAt(count);
                            
                    parameterRemoved = true;
                    // Leaving the loop right after the removal is required: parameterList has
                    // changed, and continuing the foreach would throw.
                    break;
                }
                count++;
            }
            return parameterRemoved;
        }

        /// <summary>
        /// If the key is unchanged, only the value is updated. Otherwise the three model lists are
        /// replaced at the same index. The local value list takes the new DisplayValue.
        /// </summary>
        internal bool ModifyParameter(SettingParameterInfo oldParameterInfo, SettingParameterInfo newParameterInfo)
        {
            int count = 0;
            foreach (SettingParameterInfo l_ParameterInfo in parameterList)
            {
                if ((l_ParameterInfo.DeviceName.Equals(oldParameterInfo.DeviceName)) & (l_ParameterInfo.Path.Equals(oldParameterInfo.Path)))
                {
                    int modelIndex = GetModelIndex(l_ParameterInfo.DeviceName, l_ParameterInfo.Path);
                    if ((oldParameterInfo.DeviceName == newParameterInfo.DeviceName) && (oldParameterInfo.Path == newParameterInfo.Path))
                    {
                        modelParametersValues.SetItem(modelIndex, newParameterInfo.DisplayValue);
                    }
                    else
                    {
                        modelParameterDeviceNamesList.RemoveAt(modelIndex);
                        modelParamList.RemoveAt(modelIndex);
                        modelParametersValues.RemoveAt(modelIndex);
                        
                        modelParameterDeviceNamesList.Insert(modelIndex, newParameterInfo.DeviceName);
                        modelParamList.Insert(modelIndex, newParameterInfo.Path);
                        modelParametersValues.Insert(modelIndex, newParameterInfo.DisplayValue);
                    }

                    // In both branches the local pair at count is replaced in place, so the entry
                    // keeps its position in the list.
                    parameterList[count] = newParameterInfo;
                    parameterValue[count] = newParameterInfo.DisplayValue;

                    return true;
                }
                count++;
            }
            return false;
        }

        internal SettingParameterInfo GetParameter(string path, string deviceName)
        {
            // Empty strings are rejected the same way as null.
            if (String.IsNullOrEmpty(path) || String.IsNullOrEmpty(deviceName))
                throw new ArgumentNullException();

            foreach (SettingParameterInfo l_ParameterInfo in parameterList)
            {
                // Both path and device name must match, and the first match is returned; with no
                // match the result is null.
                if (l_ParameterInfo.Path.Equals(path) && l_ParameterInfo.DeviceName.Equals(deviceName))
                {
                    return l_ParameterInfo;
                }
            }
            return null;
        }

        internal void SetParameterValue(SettingParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException();
            }

            int count = 0;
            foreach (SettingParameterInfo l_ParameterInfo in parameterList)
            {
                if ((l_ParameterInfo.DeviceName.Equals(parameterInfo.DeviceName)) & (l_ParameterInfo.Path.Equals(parameterInfo.Path)))
                {
                    parameterList[count] = parameterInfo;
                    // The local value stores UserValue as text while the model list below stores
                    // DisplayValue, so the two can differ for the same entry.
                    parameterValue[count] = parameterInfo.UserValue.ToString();
                    int modelIndex = GetModelIndex(l_ParameterInfo.DeviceName, l_ParameterInfo.Path);
                    // Removing and then inserting at the same position replaces the stored value
                    // without shifting the other two model lists.
                    modelParametersValues.RemoveAt(modelIndex);

                    modelParametersValues.Insert(modelIndex, parameterInfo.DisplayValue);
                    return;
                }
                count++;
            }
        }
    }
}

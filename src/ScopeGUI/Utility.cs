/*
 * Static helpers for the scope GUI that keep no state between calls and share only the string
 * constants at the top of the class. They find a parameter info in a device model tree by device
 * name, scope type and path, and read rate, duration and preset values out of parameter groups.
 * They build tooltips from '|'-separated model paths and write a slow plus fast scope
 * configuration and user preferences to an XML file. They also check that a file can be opened
 * exclusively and prompt for a file until its name ends with an extension taken from the dialog
 * filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using RENLAVO.FM;
using GUILibraryInterfaces;
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using GUILibraryInterfaces.DialogBox;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Groups;
using ScopeGUI.Controller;

namespace ScopeGUI
{
	public static class Utility
    {
        /// <summary>
        /// Markers inside '|'-separated model paths: ATB precedes an attribute part, PRM precedes a
        /// parameter id, and segments containing CFG carry configuration names used in tooltips.
        /// </summary>
        const string ATB = "|ATB#";
        const string CFG = "CFG";
        const string PRM = "|PRM#";
        const char SEPERATOR = '|';

        /// <summary>
        /// Tooltip fields are joined by " : ", while the configuration names inside the second
        /// field are joined by a bare ":".
        /// </summary>
        const string TOOLTIP_FORMAT = "{0} : {1} : {2} : {3}";
        const string TOOLTIP_SEPERATOR = ":";

        /// <summary>
        /// Attribute names and the subgroup id fragment read from parameter groups by the rate,
        /// duration and preset readers below.
        /// </summary>
        const string _AttributeDescription = "Description";
        const string _AttributeLabel = "ScopeLabel";
        const string _AttributeValue = "ScopeValue";
        const string _GroupRate = "Rate";
        const string _UserSamplingSet = "UserSamplingSet";

        /// <summary>
        /// Returns everything before the first "|ATB#", e.g. "DEV#A|CFG#B|ATB#C" gives
        /// "DEV#A|CFG#B".
        /// </summary>
        internal static string _GetIdFromModelAttributePath(string path)
        {
            int index = path.IndexOf(ATB);
            return path.Substring(0, index);
        }

        /// <summary>
        /// Returns everything after the first "|PRM#"; for "X|PRM#Gain", index is 1, iStart is 6
        /// and length is 4, giving "Gain".
        /// </summary>
        internal static string _GetIdFromModelParameterPath(string path)
        {
            int index = path.IndexOf(PRM);
            
            int iStart = index + PRM.Length;
            int length = path.Length - iStart;
            return path.Substring(iStart, length);
        }

        /// <summary>
        /// Get parameter info corresponding to specific path
        /// </summary>
        /// <param name="scopeType"> Standard or Fast</param>
        /// <param name="deviceName"> Device Name </param>
        /// <param name="pmPath"> Path in PM configuration</param>
        /// <returns> parameter info class </returns>
        public static IParameterInfo GetParameterInfoFromDeviceModel<T>(IDeviceModel deviceModelRoot, ScopeType scopeType, 
            string deviceName, string pmPath)
        {
            // Depth-first search: the node whose DeviceName matches is searched for the path,
            // otherwise each child subtree is searched in order and the first hit wins.
            IParameterInfo paramInfo = null;

            ScopeSettings scopeSettings = null;
            IList<IParameterInfo> parameterInfoList = null;
            
            // A null or empty device name or path skips the search and returns null.
            if (!string.IsNullOrEmpty(deviceName) && !string.IsNullOrEmpty(pmPath))
            {
                // Once a node matches the device name, its children are not searched, so a missing
                // path there returns null even if a child holds it.
                if (deviceModelRoot.DeviceName.Equals(deviceName))
                {
                    // Any scope type other than SlowScope selects the fast settings.
                    scopeSettings = (scopeType == ScopeType.SlowScope) ? 
                        deviceModelRoot.SlowScopeSettings : 
                        deviceModelRoot.FastScopeSettings;
                    parameterInfoList = _GetParameterInfoList<T>(scopeSettings);

                    // Linear scan by exact, case-sensitive path equality; the first matching entry
                    // is returned.
                    foreach (IParameterInfo item in parameterInfoList)
                    {
                        if (item.Path == pmPath)
                        {
                            paramInfo = item;
                            break;
                        }
                    }
                }
                else
                {
                    foreach (IDeviceModel item in deviceModelRoot.DeviceModels)
                    {
                        // Recursion passes the same type argument, so every level picks the same
                        // kind of parameter list.
                        paramInfo = GetParameterInfoFromDeviceModel<T>(item, scopeType, deviceName, pmPath);
                        if ( paramInfo != null)
                        {
                            break;
                        }
                    }
                }
            }

            return paramInfo;
        }

        /// <summary>
        /// Picks which parameter list of the settings to search from the type argument. The test is
        /// exact type equality, so a subclass of the four listed types, or any other type, gives
        /// null.
        /// </summary>
        internal static IList<IParameterInfo> _GetParameterInfoList<T>(ScopeSettings scopeSettings)
        {
            IList<IParameterInfo> parameterInfoList = null;

            if (typeof(T) == typeof(ChannelParameterInfo))
            {
                parameterInfoList = scopeSettings.Channels.ChannelParameters;
            }
            else if (typeof(T) == typeof(CaptureDataParameterInfo))
            {
                parameterInfoList = scopeSettings.DataCapture.CaptureDataParameters;
            }
            else if (typeof(T) == typeof(TriggerParameterInfo))
            {
                parameterInfoList = scopeSettings.Triggers.TriggerParameters;
            }
            else if (typeof(T) == typeof(SettingParameterInfo))
            {
                parameterInfoList = scopeSettings.ConfigurableParameters;
            }

            return parameterInfoList;
        }

		public static RateDuration GetRateDurationFromGroup(IGroup rateDuration)
		{
			// A null group yields a null RateDuration rather than an exception.
			RateDuration rd = null;
			if(rateDuration != null)
			{
				string label = rateDuration.GetAttribute( _AttributeLabel ).AsString();
				// double.Parse uses the current culture, so the stored value must be written with
				// that culture's decimal separator; text that is not a number throws
				// FormatException.
				double duration = double.Parse(rateDuration.GetAttribute( _AttributeValue ).AsString());
				rd = new RateDuration( label, duration );
			}
			return rd;
		}

		public static Preset GetPresetFromGroup(IGroup preset)
		{
			// The label and user-sampling flag come from the preset group itself; rate and
			// duration come from its subgroups.
			string label = preset.GetAttribute( _AttributeLabel ).AsString();
			bool userSamplingSet = preset.GetAttribute( _UserSamplingSet ).AsBoolean();
			// Rate and duration stay 0 when no subgroup supplies them.
			double duration = 0;
			double rate = 0;
			// Every subgroup overwrites one of the two values, so if several qualify the last one
			// in GetSubgroups order wins. For example, subgroups "SampleRate" with value "10" and
			// "Window" with value "2" give rate 10 and duration 2.
			foreach(IGroup group in preset.GetSubgroups())
			{
				// Contains is case-sensitive and matches anywhere in the id, so any id holding
				// "Rate" is taken as the rate and every other id as the duration.
				if(group.Id.Contains( _GroupRate ))
				{
					rate = double.Parse(group.GetAttribute( _AttributeValue ).AsString());
				}
				else
				{
					duration = double.Parse(group.GetAttribute( _AttributeValue ).AsString());
				}
			}
			return new Preset( label, rate, duration, userSamplingSet );
		}

        /// <summary>
        /// Fills the given info in place and returns the same instance, so callers can chain it.
        /// </summary>
        internal static T _GetParameterInfoFromModel<T>(T info, string deviceName, IParameter parameter,
            DeviceScopeAttributeMapping scopeMapping) where T: ParameterInfo
        {
            // DeviceName has to be set before the tooltip is built, because GetToolTip reads it.
            info.DeviceName = deviceName;
            info.Tooltip = GetToolTip(info);

            return info;
        }

        public static string GetToolTip(IParameterInfo info)
        {
            // The device name loses "DEV#" and has '$' turned into spaces. For example, device
            // "DEV#Drive$1", path "…|CFG#Motor|…" and captions "Speed" and "rpm" give "Drive 1 :
            // Motor : Speed : rpm".
            string toolTip = string.Format(TOOLTIP_FORMAT, info.DeviceName.Replace("$", " ").Replace("DEV#",""),
                _GetConfigStringFromPath(info.Path), info.ParameterCaption(0),
                info.ParameterCaption(1));

            return toolTip;
        }

        /// <summary>
        /// Collects the configuration names from a path. Each segment containing "CFG" contributes
        /// its text after the first four characters, skipping "CFG" plus the separator that follows
        /// it.
        /// </summary>
        private static string _GetConfigStringFromPath(string path)
        {
            string configString = string.Empty;

            string[] words = path.Split(SEPERATOR);

            // For "DEV#A|CFG#Motor|CFG#Axis1|PRM#Pos" the segments "CFG#Motor" and "CFG#Axis1"
            // build "Motor:Axis1:".
            foreach(string word in words)
            {
                if (word.Contains(CFG))
                {
                    configString += word.Substring(CFG.Length + 1, word.Length - (CFG.Length + 1)) + TOOLTIP_SEPERATOR;
                }
            }

            // Drops the trailing ':' ("Motor:Axis1:" becomes "Motor:Axis1"). The path must contain
            // at least one CFG segment, because on an empty string this Substring throws
            // ArgumentOutOfRangeException.
            configString = configString.Substring(0, configString.Length - 1);
            return configString;
        }

        #region Config File

        /// <summary>
        /// Builds the whole document in memory and writes it once at the end. The root holds DtmId,
        /// UsedDevices and SelectedScopeType, then a SlowScope and a FastScope section, then
        /// UserPreference, in that order.
        /// </summary>
        internal static bool SaveScopeConfiguration(IScopeConfiguration iScopeConfiguration, string fileName,
            UserPreference userPreference)
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
            XmlElement elementRoot = xmlDocument.CreateElement("ScopeConfig");
            // DocumentElement is still null here, so InsertBefore places the declaration at the
            // end of the empty document, and the root appended next follows it.
            xmlDocument.InsertBefore(xmlDeclaration, xmlDocument.DocumentElement);
            xmlDocument.AppendChild(elementRoot);

            XmlElement elementDefaultId = xmlDocument.CreateElement("DtmId");
            elementDefaultId.SetAttribute("value", iScopeConfiguration.DtmId);
            xmlDocument.DocumentElement.AppendChild(elementDefaultId);

            XmlElement elementUsedDevices = xmlDocument.CreateElement("UsedDevices");
            elementUsedDevices.SetAttribute("value", iScopeConfiguration.UsedDevices);
            xmlDocument.DocumentElement.AppendChild(elementUsedDevices);

            XmlElement elementSelectedScopeType = xmlDocument.CreateElement("SelectedScopeType");
            elementSelectedScopeType.SetAttribute("value", iScopeConfiguration.ActiveScopeType.ToString());
            xmlDocument.DocumentElement.AppendChild(elementSelectedScopeType);

            // Two passes: pass 0 writes the slow scope and pass 1 the fast scope. The variables
            // below hold only the element names and source data that differ between them.
            for (int indexType = 0; indexType < 2; indexType++)
            {
                string currScopePath;
                ScopeInformation currScopeInfo;
                string expertTriggerPath;
                string standardTriggerPath;
                string channelsDataPath;
                string triggersPath;
                if (indexType == 0)
                {
                    currScopePath = "SlowScope";
                    currScopeInfo = iScopeConfiguration.SlowScope;
                    expertTriggerPath = "SlowExpertTriggers";
                    standardTriggerPath = "SlowStandardTriggers";
                    channelsDataPath = "SlowChannels";
                    triggersPath = "SlowTriggers";
                }
                else
                {
                    currScopePath = "FastScope";
                    currScopeInfo = iScopeConfiguration.FastScope;
                    expertTriggerPath = "FastExpertTriggers";
                    standardTriggerPath = "FastStandardTriggers";
                    channelsDataPath = "FastChannels";
                    triggersPath = "FastTriggers";
                }

                // Children of each scope section appear in the order they are appended: Sampling,
                // ParametersSetting, CaptureData, the channels element, then the triggers element.
                XmlElement elementCurrScopePath = xmlDocument.CreateElement(currScopePath);

                //Sampling
                XmlElement elementSampling = xmlDocument.CreateElement("Sampling");
                elementCurrScopePath.AppendChild(elementSampling);

                XmlElement elementSelectedDuration = xmlDocument.CreateElement("SelectedDuration");
                XmlElement elementSelectedNbOfPts = xmlDocument.CreateElement("SelectedNbOfPoints");
                XmlElement elementSelectedRate = xmlDocument.CreateElement("SelectedRate");
                XmlElement elementSelectedPresetRate = xmlDocument.CreateElement("SelectedPresetRate");

                // Numbers are written with ToString() in the current culture, so the text carries
                // that culture's decimal separator.
                elementSelectedNbOfPts.SetAttribute("value", currScopeInfo.Sampling.NbOfPoints.ToString());
                elementSelectedDuration.SetAttribute("value", currScopeInfo.Sampling.Duration.ToString());
                elementSelectedRate.SetAttribute("value", currScopeInfo.Sampling.Rate.ToString());
                elementSelectedPresetRate.SetAttribute("value", currScopeInfo.Sampling.PresetRate);
                
                elementSampling.AppendChild(elementSelectedNbOfPts);
                elementSampling.AppendChild(elementSelectedDuration);
                elementSampling.AppendChild(elementSelectedRate);
                elementSampling.AppendChild(elementSelectedPresetRate);

                //Setting
                XmlElement elementSettingData = xmlDocument.CreateElement("ParametersSetting");
                elementCurrScopePath.AppendChild(elementSettingData);

                XmlElement elementDevNamesListPath = xmlDocument.CreateElement("ParameterDeviceNamesList");
                XmlElement elementPathsListPath = xmlDocument.CreateElement("ParametersList");
                XmlElement elementValuesListPath = xmlDocument.CreateElement("ParametersValues");

                // These values are stored as single strings as supplied by the settings data; the
                // device names, paths and values lists are kept as three separate attributes.
                elementDevNamesListPath.SetAttribute("value", currScopeInfo.SettingsData.ModelParameterDeviceNamesList);
                elementPathsListPath.SetAttribute("value", currScopeInfo.SettingsData.ModelParametersList);
                elementValuesListPath.SetAttribute("value", currScopeInfo.SettingsData.ModelParametersValues);

                elementSettingData.AppendChild(elementDevNamesListPath);
                elementSettingData.AppendChild(elementPathsListPath);
                elementSettingData.AppendChild(elementValuesListPath);

                //Capture
                XmlElement elementCaptureDataPath = xmlDocument.CreateElement("CaptureData");
                elementCurrScopePath.AppendChild(elementCaptureDataPath);

                XmlElement elementCaptureEnablePath = xmlDocument.CreateElement("CaptureDataEnable");
                XmlElement elementDevNamesListPath2 = xmlDocument.CreateElement("ParameterDeviceNamesList");
                XmlElement elementPathsListPath2 = xmlDocument.CreateElement("ParametersList");
                XmlElement elementValuesListPath2 = xmlDocument.CreateElement("ParametersValues");

                // Capture uses the same three list attributes as ParametersSetting, plus the
                // enable flag; the element names repeat under a different parent.
                elementCaptureEnablePath.SetAttribute("value", currScopeInfo.Capture.CaptureEnable.ToString());
                elementDevNamesListPath2.SetAttribute("value", currScopeInfo.Capture.ModelParameterDeviceNamesList);
                elementPathsListPath2.SetAttribute("value", currScopeInfo.Capture.ModelParametersList);
                elementValuesListPath2.SetAttribute("value", currScopeInfo.Capture.ModelParametersValues);

                elementCaptureDataPath.AppendChild(elementCaptureEnablePath);
                elementCaptureDataPath.AppendChild(elementDevNamesListPath2);
                elementCaptureDataPath.AppendChild(elementPathsListPath2);
                elementCaptureDataPath.AppendChild(elementValuesListPath2);

                //Channels
                XmlElement elementChannelsPath = xmlDocument.CreateElement(channelsDataPath);
                // Each channel becomes an element named after the channel itself, so channel names
                // must be valid XML names or CreateElement throws.
                foreach (ChannelInfo info in currScopeInfo.Channels)
                {
                    // Channels without a name are skipped because an element cannot have an empty
                    // name.
                    if (!string.IsNullOrEmpty(info.ChannelName))
                    {
                        XmlElement elementSlowChannelPath = xmlDocument.CreateElement(info.ChannelName);
                        elementSlowChannelPath.SetAttribute("ParameterDeviceName", info.DeviceName);
                        elementSlowChannelPath.SetAttribute("ParameterPath", info.ParameterPath);

                        elementChannelsPath.AppendChild(elementSlowChannelPath);
                    }
                }

                // The channels element is attached only after it is filled; its position among the
                // section's children is still fixed by this append order.
                elementCurrScopePath.AppendChild(elementChannelsPath);

                //Triggers
                XmlElement elementTriggersPath = xmlDocument.CreateElement(triggersPath);
                elementCurrScopePath.AppendChild(elementTriggersPath);

                XmlElement elementSelectedDisplay = xmlDocument.CreateElement("SelectedDisplay");
                elementTriggersPath.AppendChild(elementSelectedDisplay);

                elementSelectedDisplay.SetAttribute("value", currScopeInfo.Triggers.SelectedDisplay.ToString());

                //ExpertTrigger
                XmlElement elementExpertTriggerPath = xmlDocument.CreateElement(expertTriggerPath);
                elementTriggersPath.AppendChild(elementExpertTriggerPath);

                //Mode
                XmlElement elemtSelectedModePath = xmlDocument.CreateElement("SelectedMode");
                // The expert and standard blocks below write the same structure: the mode id, then
                // one element per trigger named by its TriggerId, each with delay, filter and one
                // element per condition named by the condition Id.
                elemtSelectedModePath.SetAttribute("value", currScopeInfo.Triggers.Expert.Mode.Id);
                elementExpertTriggerPath.AppendChild(elemtSelectedModePath);

                //Trigggers
                foreach (TriggerData trgData in currScopeInfo.Triggers.Expert.TriggerList)
                {
                    // Trigger and condition ids are used as element names, so they too must be
                    // valid XML names.
                    XmlElement elementTriggerPath = xmlDocument.CreateElement(trgData.TriggerId);
                    elementExpertTriggerPath.AppendChild(elementTriggerPath);

                    //Trggers properties
                    XmlElement elementSelectedDelayPath = xmlDocument.CreateElement("SelectedDelay");
                    elementSelectedDelayPath.SetAttribute("value", trgData.Delay.ToString());

                    XmlElement elementSelectedFilterPath = xmlDocument.CreateElement("SelectedFilter");
                    elementSelectedFilterPath.SetAttribute("value", trgData.Filter.ToString());

                    elementTriggerPath.AppendChild(elementSelectedDelayPath);
                    elementTriggerPath.AppendChild(elementSelectedFilterPath);

                    foreach (TriggerCondition cdtData in trgData.Conditions)
                    {
                        XmlElement elementConditionPath = xmlDocument.CreateElement(cdtData.Id);
                        elementTriggerPath.AppendChild(elementConditionPath);

                        //Condition properties
                        XmlElement elementDevNameConditionPath = xmlDocument.CreateElement("ParameterDeviceName");
                        elementDevNameConditionPath.SetAttribute("value", cdtData.ParameterDeviceName);

                        XmlElement elementParamPath = xmlDocument.CreateElement("ParameterPath");
                        elementParamPath.SetAttribute("value", cdtData.ParameterPath);

                        XmlElement elementSelectedPath = xmlDocument.CreateElement("Selected");
                        elementSelectedPath.SetAttribute("value", cdtData.Enabled.ToString());

                        XmlElement elementTypePath = xmlDocument.CreateElement("Type");
                        elementTypePath.SetAttribute("value", cdtData.Type.Id);

                        XmlElement elementLinkedWithCdtPath = xmlDocument.CreateElement("LinkedWithCondition");
                        // An empty string is written unless the condition is linked and has a link
                        // type, so a reader cannot tell "not linked" from "linked without a type".
                        elementLinkedWithCdtPath.SetAttribute("value", 
                            (cdtData.Linked && cdtData.LinkType != null)?cdtData.LinkType.Id:String.Empty);

                        XmlElement elementValue1Path = xmlDocument.CreateElement("Value1");
                        elementValue1Path.SetAttribute("value", cdtData.Value1);

                        XmlElement elementValue2Path = xmlDocument.CreateElement("Value2");
                        elementValue2Path.SetAttribute("value", cdtData.Value2);

                        elementConditionPath.AppendChild(elementDevNameConditionPath);
                        elementConditionPath.AppendChild(elementParamPath);
                        elementConditionPath.AppendChild(elementSelectedPath);
                        elementConditionPath.AppendChild(elementTypePath);
                        elementConditionPath.AppendChild(elementLinkedWithCdtPath);
                        elementConditionPath.AppendChild(elementValue1Path);
                        elementConditionPath.AppendChild(elementValue2Path);
                    }
                }

                //StandardTrigger
                XmlElement elementStandardTriggerPath = xmlDocument.CreateElement(standardTriggerPath);
                elementTriggersPath.AppendChild(elementStandardTriggerPath);

                //StandardMode
                XmlElement elemtSelectedModePath2 = xmlDocument.CreateElement("SelectedMode");
                elemtSelectedModePath2.SetAttribute("value", currScopeInfo.Triggers.Standard.Mode.Id);
                elementStandardTriggerPath.AppendChild(elemtSelectedModePath2);


                // Same layout as the expert triggers, read from the standard trigger list under
                // the standard trigger element.
                foreach (TriggerData trgData in currScopeInfo.Triggers.Standard.TriggerList)
                {
                    XmlElement elementTriggerPath = xmlDocument.CreateElement(trgData.TriggerId);
                    elementStandardTriggerPath.AppendChild(elementTriggerPath);

                    //Trggers properties
                    XmlElement elementSelectedDelayPath = xmlDocument.CreateElement("SelectedDelay");
                    elementSelectedDelayPath.SetAttribute("value", trgData.Delay.ToString());

                    XmlElement elementSelectedFilterPath = xmlDocument.CreateElement("SelectedFilter");
                    elementSelectedFilterPath.SetAttribute("value", trgData.Filter.ToString());

                    elementTriggerPath.AppendChild(elementSelectedDelayPath);
                    elementTriggerPath.AppendChild(elementSelectedFilterPath);

                    foreach (TriggerCondition cdtData in trgData.Conditions)
                    {
                        XmlElement elementConditionPath = xmlDocument.CreateElement(cdtData.Id);
                        elementTriggerPath.AppendChild(elementConditionPath);

                        //Condition properties
                        XmlElement elementDevNameConditionPath = xmlDocument.CreateElement("ParameterDeviceName");
                        elementDevNameConditionPath.SetAttribute("value", cdtData.ParameterDeviceName);

                        XmlElement elementParamPath = xmlDocument.CreateElement("ParameterPath");
                        elementParamPath.SetAttribute("value", cdtData.ParameterPath);

                        XmlElement elementSelectedPath = xmlDocument.CreateElement("Selected");
                        elementSelectedPath.SetAttribute("value", cdtData.Enabled.ToString());

                        XmlElement elementTypePath = xmlDocument.CreateElement("Type");
                        elementTypePath.SetAttribute("value", cdtData.Type.Id);

                        XmlElement elementLinkedWithCdtPath = xmlDocument.CreateElement("LinkedWithCondition");
                        elementLinkedWithCdtPath.SetAttribute("value",
                            (cdtData.Linked && cdtData.LinkType != null) ? cdtData.LinkType.Id : String.Empty);

                        XmlElement elementValue1Path = xmlDocument.CreateElement("Value1");
                        elementValue1Path.SetAttribute("value", cdtData.Value1);

                        XmlElement elementValue2Path = xmlDocument.CreateElement("Value2");
                        elementValue2Path.SetAttribute("value", cdtData.Value2);

                        elementConditionPath.AppendChild(elementDevNameConditionPath);
                        elementConditionPath.AppendChild(elementParamPath);
                        elementConditionPath.AppendChild(elementSelectedPath);
                        elementConditionPath.AppendChild(elementTypePath);
                        elementConditionPath.AppendChild(elementLinkedWithCdtPath);
                        elementConditionPath.AppendChild(elementValue1Path);
                        elementConditionPath.AppendChild(elementValue2Path);
                    }
                }
  
                // The scope section is attached to the root only after it is fully built, so the
                // slow section always precedes the fast one.
                xmlDocument.DocumentElement.AppendChild(elementCurrScopePath);
            }

            //UserPreference
            XmlElement elementUserPreference = xmlDocument.CreateElement("UserPreference");

            //UserPreference - SettingPanel
            XmlElement elementSettingPanel = xmlDocument.CreateElement("SettingPanel");
            elementSettingPanel.SetAttribute("Width", userPreference.SettingPanelWidth.ToString());

            //UserPreference - Channels
            XmlElement elementUserPrefChannels = xmlDocument.CreateElement("Channels");
            elementUserPrefChannels.SetAttribute("Visible", userPreference.ChannelVisible.ToString());

            // Channel colours and enabled states are saved for the active scope only, not for both
            // scopes.
            foreach (ChannelInfo info in iScopeConfiguration.ActiveScope.Channels)
            {
                if (string.IsNullOrEmpty(info.ChannelName))
                    continue;
                XmlElement elemtChannel = xmlDocument.CreateElement(info.ChannelName);
                // A channel without parameter info is saved as disabled with an empty colour.
                if (info.ChannelParamInfo != null)
                {
                    elemtChannel.SetAttribute("Enabled",
                        info.ChannelParamInfo.ChannelEnabled.ToString());
                    // The colour is stored as the signed ARGB integer, e.g. opaque red 0xFFFF0000
                    // is written as "-65536".
                    elemtChannel.SetAttribute("Color",
                        info.ChannelParamInfo.ChannelColor.ToArgb().ToString());
                }
                else
                {
                    elemtChannel.SetAttribute("Enabled", bool.FalseString);
                    elemtChannel.SetAttribute("Color", string.Empty);
                }

                elementUserPrefChannels.AppendChild(elemtChannel);
            }

            //UserPreference - Trigger
            XmlElement elementUserPrefTrigger = xmlDocument.CreateElement("Trigger");
            elementUserPrefTrigger.SetAttribute("Visible", userPreference.TriggerVisible.ToString());

            //UserPreference - Setting
            XmlElement elementUserPrefSetting = xmlDocument.CreateElement("ParametersSetting");
            elementUserPrefSetting.SetAttribute("Visible", userPreference.SettingsVisible.ToString());

            //UserPreference - Capture
            XmlElement elementUserPrefCapture = xmlDocument.CreateElement("Capture");
            elementUserPrefCapture.SetAttribute("Visible", userPreference.CaptureVisible.ToString());
            
            elementUserPreference.AppendChild(elementSettingPanel);
            elementUserPreference.AppendChild(elementUserPrefChannels);
            elementUserPreference.AppendChild(elementUserPrefTrigger);
            elementUserPreference.AppendChild(elementUserPrefSetting);
            elementUserPreference.AppendChild(elementUserPrefCapture);

            xmlDocument.DocumentElement.AppendChild(elementUserPreference);

            // Save creates or overwrites the file, and any exception it throws propagates to the
            // caller. As a result the method only ever returns true.
            xmlDocument.Save(fileName);

            return true;
        }

        /// <summary>
        /// Reports whether the file cannot be used: slot 0 holds a bool error flag and slot 1 holds
        /// the error text, or stays null when there is no error.
        /// </summary>
        public static object[] IsFileOpenOrReadOnly(ref string file)
        {
            //return ret => index 0 : false = No modification, true = Error, index 1 = Error description
            var ret = new object[2];
            try
            {
                // A read-only attribute is reported without trying to open the file. A missing
                // file makes GetAttributes throw, which the outer catch reports with the exception
                // message.
                if ((System.IO.File.GetAttributes(file) & System.IO.FileAttributes.ReadOnly) != System.IO.FileAttributes.ReadOnly)
                {
                    // FileShare.None makes the open fail with an exception if any other handle
                    // already has the file open; the outer catch turns that into an error result.
                    using (var fs = new System.IO.FileStream(file, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read, System.IO.FileShare.None))
                    {
                        try
                        {
                            // Reading one byte checks the file can actually be read; an empty file
                            // returns -1 without throwing and counts as usable.
                            fs.ReadByte();
                            ret[0] = false;
                        }
                        catch (Exception ex)
                        {
                            ret[0] = true;
                            ret[1] = ex.Message;
                        }
                        finally
                        {
                            fs.Close();
                            fs.Dispose();
                        }
                    }
                }
                else
                {
                    ret[0] = true;
                    ret[1] = Properties.Resources.Exception_SaveConfig_FileReadOnly;
                }
            }
            catch (Exception ex)
            {
                ret[0] = true;
                ret[1] = ex.Message;
            }
            return ret;
        }

        #endregion

        public static string GetFileOfTypeDialog(RENLAVO.FM.Architecture.IFunctionsProvider functionManager,
            IKernel kernel, FileDialogSettings filedialogsettings)
        {
            bool exit;

            // Shows the dialog repeatedly until the user picks a file whose name ends with one of
            // the filter's extensions. The dialog is shown again only when the user answers Cancel
            // in the wrong-extension warning.
            do
            {
                // Reset on every pass, so any path that does not set it to false ends the loop and
                // returns null.
                exit = true;

                // Display File Dialog Box
                object[] result = functionManager.DisplayFileDialogBox(filedialogsettings);

                // Check user choice
                if (result != null && result[0] != null && (int) result[0] == (int) DialogResult.OK)
                {
                    // The selected file comes from the returned settings, while the allowed
                    // extensions come from the filter passed in.
                    FileDialogSettings settings = (FileDialogSettings) result[1];

                    // Verify if extension is correct
                    List<string> extensions = null;
                    try
                    {
                        // A filter has the form "description|pattern|description|pattern", so each
                        // pattern follows a '|'.
                        string filter = filedialogsettings.Filter;

                        if (filter != null)
                        {
                            extensions = new List<string>();

                            int start = 0, end = 0;
                            // Takes the text after each "|*" up to the next '|' or the end. For
                            // example, "Config (*.xml)|*.xml|Text|*.txt" yields ".xml" and ".txt";
                            // the "(*" in the description is ignored because it is not preceded by
                            // '|'.
                            while (start < filter.Length)
                            {
                                start = filter.IndexOf("|*", start);
                                if (start == -1)
                                    break;

                                start += "|*".Length;
                                end = filter.IndexOf("|", start);
                                if (end == -1)
                                {
                                    extensions.Add(filter.Substring(start));
                                    break;
                                }

                                extensions.Add(filter.Substring(start, end - start));
                                // The scan resumes at the '|' that ended the extension, which is
                                // never itself followed by '*' in a well-formed filter.
                                start = end;
                            }
                        }
                    }
                    catch (ArgumentNullException)
                    {
                        // Do Nothing
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // Do Nothing
                    }

                    // A null filter, or one with no "|*" pattern, leaves the list empty or null,
                    // and then any selected file is accepted.
                    if (extensions != null && extensions.Count > 0)
                    {
                        foreach (string extension in extensions)
                        {
                            // EndsWith is case-sensitive here, so "DATA.XML" does not match
                            // ".xml".
                            if (settings.SelectedFile.EndsWith(extension))
                            {
                                return settings.SelectedFile;
                            }
                        }
                    }
                    else
                    {
                        return settings.SelectedFile;
                    }

                    // Prepare Message Box
                    List<string> messages = new List<string>();
                    // The warning names the rejected file and lists the expected extensions
                    // separated by '/', e.g. ".xml/.txt".
                    string msg = string.Format(Properties.Resources.Scope_WrongExtension, settings.SelectedFile,
                        string.Join("/", extensions.ToArray()));
                    messages.Add(msg);

                    MsgConf msgConf = new MsgConf(MsgIco.Warning, MsgStyle.None, MsgBt.Ok | MsgBt.Cancel,
                        Properties.Resources.Message_Title_Info);
                    // Cancel sets exit to false and shows the file dialog again. Ok leaves exit
                    // true, so the loop ends and null is returned.
                    if (Services.DialogService.DisplayMessageDialogBox(msgConf, kernel, messages) == MsgBt.Cancel)
                    {
                        exit = false;
                    }
                }
            } while (!exit);

            // Reached when the dialog is not confirmed with OK, when its result is null, or after
            // Ok in the wrong-extension warning.
            return null;
        }
    }
}

/*
 * Ties a scope channel to a parameter whose ActiveTrace and Trace1 to Trace4 attributes store
 * which of four trace slots is active and which trace id fills each slot. The constructor reads
 * those attributes once through LoadModel, but the in-memory slots start empty and are filled only
 * by AddTraceData. AddTraceData takes a 1-based slot, stamps the TraceData with channel parameter
 * details and the active scope's settings and sampling, and writes its TraceId into the matching
 * attribute. The three-argument overload reuses the ChannelParameterInfo kept from the
 * four-argument overload or the property setter. RemoveTraceData and RemoveKeepTraceData mark
 * traces Free, and the latter also moves the active trace into slot 1.
 */
using System;
using System.Collections.Generic;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

using ScopeGUI.Properties;
namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// Communication channel of a scope.
    /// </summary>
    public class ChannelData
    {
        /// <summary>
        /// Joins sampling duration and rate with a dollar sign, so a duration of 10 and a rate of
        /// 1000 give "10$1000".
        /// </summary>
        private const string CONFIG_DESCRIPTION_FORMAT = "{0}${1}";

        /// <summary>
        /// Parameter that is plugged on the channel.
        /// </summary>
        private readonly IParameter channelLinkParameter;

        /// <summary>
        /// Generated per instance in the constructor and never read from or written to the model.
        /// </summary>
        private readonly string id;
        /// <summary>
        /// 1-based slot number, 0 for an empty channel; kept in step with modelActiveTrace by the
        /// ActiveTrace setter.
        /// </summary>
        private int activeTrace;

        private string channelLinkName;
        private ChannelParameterInfo channelParamInfo;
        private Int32Attribute modelActiveTrace;

        private StringAttribute modelTrace1;

        private StringAttribute modelTrace2;

        private StringAttribute modelTrace3;

        private StringAttribute modelTrace4;
        /// <summary>
        /// Fixed at four slots: list index i holds trace i+1. Slots stay null until a trace is
        /// added.
        /// </summary>
        private readonly List<TraceData> traceList = new List<TraceData>(4);

        #region constructor-destructor

        ///<summary>
        ///Default constructor.
        ///</summary>
        public ChannelData(IParameter channelLinkParameter)
        {
            // A fresh GUID on each construction, so two ChannelData built on the same parameter
            // get different ids.
            id = Guid.NewGuid().ToString();

            this.channelLinkParameter = channelLinkParameter;

            // Fill the trace list with four empty slots
            this.traceList.Add(null);
            this.traceList.Add(null);
            this.traceList.Add(null);
            this.traceList.Add(null);

            // Must come after channelLinkParameter is assigned, because LoadModel reads every
            // attribute from it.
            LoadModel();
        }

        #endregion

        #region class properties

        /// <summary>
        /// Get this channel id.
        /// </summary>
        public string Id
        {
            get { return id; }
        }

        /// <summary>
        /// Get real traces instances linked to this channel.
        /// </summary>
        public List<TraceData> Traces
        {
            get { return traceList; }
        }

        /// <summary>
        /// Get the trace data linked to the active trace on this channel if there is one, null otherwise.
        /// </summary>
        public TraceData ActiveTraceData
        {
            // Converts the 1-based ActiveTrace to a list index, so ActiveTrace 3 returns
            // traceList[2]. The result can still be null if that slot was never filled.
            get { return ActiveTrace > 0 ? traceList[ActiveTrace - 1] : null; }
        }

        /// <summary>
        /// Get the channel parameter link name.
        /// </summary>
        public string ChannelLinkName
        {
            get { return channelLinkName; }
        }

        /// <summary>
        /// Get or set the index (start at 1) of the active trace for this channel.
        /// 0 indicate an empty channel.
        /// </summary>
        public int ActiveTrace
        {
            get { return activeTrace; }
            set
            {
                // Assigning the current value does nothing, so the model attribute is not
                // rewritten.
                if (activeTrace != value)
                {
                    var newTrace = value;
                    /* Four traces only limitation */
                    if (newTrace > 4)
                    {
                        // Values above 4 wrap to slot 1, and that slot's trace has its data points
                        // cleared so it can be reused; for example, setting 5 yields 1.
                        newTrace = 1;
                        traceList[0].ClearDataPoints();
                    }

                    activeTrace = newTrace;
                    // Keeps the persisted ActiveTrace attribute equal to the field.
                    modelActiveTrace.Value = activeTrace;

                    // Clearing the channel wipes all four trace ids in the model and drops the
                    // stored parameter info, but leaves the TraceData objects in traceList.
                    if (activeTrace == 0)
                    {
                        modelTrace1.Value = string.Empty;
                        modelTrace2.Value = string.Empty;
                        modelTrace3.Value = string.Empty;
                        modelTrace4.Value = string.Empty;
                        channelParamInfo = null;
                    }
                }
            }
        }

        #endregion

        #region other properties

        /// <summary>
        /// Gets the connected channelparameterInfo.
        /// </summary>
        /// <value>The channel param info.</value>
        public ChannelParameterInfo ChannelParamInfo
        {
            get
            {
                return channelParamInfo;
            }

            set
            {
                channelParamInfo = value;
            }
        }

        #endregion

        #region class methods

        /// <summary>
        /// Fetches the attributes by name and casts them to their expected Int32 and String
        /// attribute types.
        /// </summary>
        private void LoadModel()
        {
            channelLinkName = channelLinkParameter.Id;

            modelActiveTrace = (Int32Attribute)channelLinkParameter.GetAttribute("ActiveTrace");
            modelTrace1 = (StringAttribute)channelLinkParameter.GetAttribute("Trace1");
            modelTrace2 = (StringAttribute)channelLinkParameter.GetAttribute("Trace2");
            modelTrace3 = (StringAttribute)channelLinkParameter.GetAttribute("Trace3");
            modelTrace4 = (StringAttribute)channelLinkParameter.GetAttribute("Trace4");

            // Assigned to the field directly rather than through ActiveTrace, so loading neither
            // writes back to the model nor triggers the wrap or clear logic.
            activeTrace = modelActiveTrace.Value;
        }

        /// <summary>
        /// Add a new trace on this channel on the given index, update the model.
        /// </summary>
        internal void AddTraceData(int index, ChannelParameterInfo channelParameterInfo, TraceData traceData, IScopeConfiguration iScopeConfiguration)
        {
            // The non-short-circuit | evaluates all three checks, and any failure, including a
            // negative index, raises ArgumentNullException.
            if (traceData == null | channelParameterInfo == null | index < 0)
            {
                throw new ArgumentNullException();
            }

            // Kept so later calls to the three-argument overload, and the ChannelParamInfo
            // property, see the same parameter.
            channelParamInfo = channelParameterInfo;

            traceData.ParameterDeviceName = channelParameterInfo.DeviceName;
            traceData.ParameterPath = channelParameterInfo.Path;
            traceData.AxisLabelX = Resources.Label_AxisXUnit;
            traceData.AxisLabelY = channelParameterInfo.Unit;
            // The trace name is the first parameter caption, falling back to the parameter Id when
            // that caption is null or empty.
            traceData.Name = string.IsNullOrEmpty(channelParameterInfo.ParameterCaption(0))
                                  ? channelParameterInfo.Id
                                  : channelParameterInfo.ParameterCaption(0);

            // Settings lists and sampling values come from the currently active scope at the
            // moment the trace is added.
            traceData.ParametersSettingsDeviceNames = iScopeConfiguration.ActiveScope.SettingsData.ModelParameterDeviceNamesList;
            traceData.ParametersSettingsPaths = iScopeConfiguration.ActiveScope.SettingsData.ModelParametersList;
            traceData.ParametersSettingsValues = iScopeConfiguration.ActiveScope.SettingsData.ModelParametersValues;
            traceData.ConfigDescription = string.Format(CONFIG_DESCRIPTION_FORMAT,
                iScopeConfiguration.ActiveScope.Sampling.Duration,
                iScopeConfiguration.ActiveScope.Sampling.Rate);

            string.Format(
                "Scope::ChannelData::AddTraceData(int {0}, ChannelParameterDeviceName {1}, ChannelParameterInfo {2}, TraceData {3})",
                index, channelParameterInfo.DeviceName, channelParameterInfo.Path, traceData.ParameterPath);

            /* There are four traces only - indexes are from 0 to 3*/
            index--;

            // The caller's index is 1-based and was decremented above, so index 2 lands in
            // traceList[1] and is mirrored into the Trace2 attribute.
            traceList[index] = traceData;

            // Mirrors the filled slot into its matching Trace attribute so the model records which
            // trace id occupies it.
            switch (index)
            {
                case 0:
                    modelTrace1.Value = traceData.TraceId;
                    break;
                case 1:
                    modelTrace2.Value = traceData.TraceId;
                    break;
                case 2:
                    modelTrace3.Value = traceData.TraceId;
                    break;
                case 3:
                    modelTrace4.Value = traceData.TraceId;
                    break;
            }
        }

        /// <summary>
        /// Add a new trace on this channel on the given index, update the model.
        /// </summary>
        internal void AddTraceData(int index, TraceData traceData, IScopeConfiguration iScopeConfiguration)
        {
            // Unlike the other overload, this one takes no ChannelParameterInfo and relies on
            // channelParamInfo already being set; it is null after ActiveTrace is set to 0.
            if (traceData == null | iScopeConfiguration == null | index < 0)
            {
                throw new ArgumentNullException();
            }

            // Same stamping as the four-argument overload, but sourced from the stored
            // channelParamInfo.
            traceData.ParameterDeviceName = channelParamInfo.DeviceName;
            traceData.ParameterPath = channelParamInfo.Path;
            traceData.AxisLabelX = Resources.Label_AxisXUnit;
            traceData.AxisLabelY = channelParamInfo.Unit;
            traceData.Name = string.IsNullOrEmpty(channelParamInfo.ParameterCaption(0))
                                  ? channelParamInfo.Id
                                  : channelParamInfo.ParameterCaption(0);

            traceData.ParametersSettingsDeviceNames = iScopeConfiguration.ActiveScope.SettingsData.ModelParameterDeviceNamesList;
            traceData.ParametersSettingsPaths = iScopeConfiguration.ActiveScope.SettingsData.ModelParametersList;
            traceData.ParametersSettingsValues = iScopeConfiguration.ActiveScope.SettingsData.ModelParametersValues;
            traceData.ConfigDescription = string.Format(CONFIG_DESCRIPTION_FORMAT,
                iScopeConfiguration.ActiveScope.Sampling.Duration,
                iScopeConfiguration.ActiveScope.Sampling.Rate);

            string.Format(
                "Scope::ChannelData::AddTraceData(int {0}, ChannelParameterDeviceName {1}, ChannelParameterInfo {2}, TraceData {3})",
                index, channelParamInfo.DeviceName, channelParamInfo.Path, traceData.ParameterPath);

            /* There are four traces only - indexes are from 0 to 3*/
            index--;

            // Same 1-based to list-index mapping as the other overload.
            traceList[index] = traceData;

            switch (index)
            {
                case 0:
                    modelTrace1.Value = traceData.TraceId;
                    break;
                case 1:
                    modelTrace2.Value = traceData.TraceId;
                    break;
                case 2:
                    modelTrace3.Value = traceData.TraceId;
                    break;
                case 3:
                    modelTrace4.Value = traceData.TraceId;
                    break;
            }
        }

        /// <summary>
        /// Update the value and header of the trace on the given index.
        /// Does not update the model.
        /// </summary>
        internal void RemoveTraceData(int index)
        {
            // The index here is used directly as a 0-based list index, unlike AddTraceData, which
            // decrements it.
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Empty slots are ignored. The trace stays in its slot and the model attributes are
            // left as they are.
            if (traceList[index] != null)
            {
                /* The trace will not active anymore */
                traceList[index].Type = TraceType.Free;
            }
        }

        /// <summary>
        /// Remove all the traces but the active one.
        /// </summary>
        public void RemoveKeepTraceData()
        {
            // Counts from 1 so it can be compared against the 1-based ActiveTrace.
            var index = 1;
            foreach (var traceData in traceList)
            {
                if (traceData != null && index != ActiveTrace)
                {
                    traceData.Type = TraceType.Free;
                }

                index++;
            }

            // Swaps the active trace into slot 1. With ActiveTrace 3, traceList[2] moves to index
            // 0, the old first trace moves to index 2, and Trace1 takes Trace3's id. ActiveTrace 0
            // or 1 leaves the order unchanged.
            var firstTraceData = traceList[0];
            TraceData swapTraceData = null;

            switch (ActiveTrace)
            {
                case 2:
                    swapTraceData = traceList[1];
                    traceList[0] = swapTraceData;
                    traceList[1] = firstTraceData;
                    modelTrace1.Value = modelTrace2.Value;

                    break;
                case 3:
                    swapTraceData = traceList[2];
                    traceList[0] = swapTraceData;
                    traceList[2] = firstTraceData;
                    modelTrace1.Value = modelTrace3.Value;

                    break;
                case 4:
                    swapTraceData = traceList[3];
                    traceList[0] = swapTraceData;
                    traceList[3] = firstTraceData;
                    modelTrace1.Value = modelTrace4.Value;

                    break;
            }

            // After the swap the kept trace is in slot 1. If ActiveTrace is already 1, the setter
            // does nothing. The remaining trace attributes are then emptied, while slots 2 to 4 of
            // traceList still hold their freed traces.
            ActiveTrace = 1;
            modelTrace2.Value = string.Empty;
            modelTrace3.Value = string.Empty;
            modelTrace4.Value = string.Empty;
        }

        #endregion
    }
}

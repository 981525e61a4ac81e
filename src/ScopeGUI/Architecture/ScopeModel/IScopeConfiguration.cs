/*
 * Gives the scope views one model of the scope configuration. It holds the fast and slow scopes
 * with an active scope type, the traces and their links to channels, the acquisition, the FFT
 * settings, and the framework trigger choices, each choice exposed as a UInt32EnumAttribute beside
 * its list of values. Events report trace imports, trace data updates, cleared points, removed
 * traces and keep-trace changes. LoadModel and the ReLoadModel overloads load the model, and the
 * used devices are held as a string changed through AddToUsedDevices and RemovedFromUsedDevices.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// The scope configuration held in the ExtraDataPM model: scopes, traces, channel links and acquisition state.
    /// </summary>
    public interface IScopeConfiguration
    {
        ScopeInformation FastScope { get; set; }

        ScopeInformation SlowScope { get; set; }

        string DtmId { get; set; }

        string UsedDevices { get; set; }

        ScopeType ActiveScopeType { get; set; }

        /// <summary>
        /// ActiveScope has no setter; of the scope members, only FastScope, SlowScope and
        /// ActiveScopeType can be assigned.
        /// </summary>
        ScopeInformation ActiveScope { get; }

        List<TraceData> TraceDataList { get; set; }

        List<ChannelData> ChannelLinkList { get; set; }

        ScopeAcquisition Acquisition { get; }

        event EventHandler<KeepTraceChangedEventArgs> KeepTraceChanged;

        bool KeepTrace { get; set; }

        void ReconfigureKeepTrace();

        TraceDisplayType ActiveDisplayType { get; set; }

        FftSettings FftSetting { get; set; }

        List<EnumDataObject> FmkTriggerViewsList { get; }

        UInt32EnumAttribute FmkTriggerConditionType { get; }

        List<EnumDataObject> FmkTriggerConditionTypeList { get; }

        List<EnumDataObject> FmkTriggerMultiConditionLinksList { get; }

        UInt32EnumAttribute FmkTriggerMultiConditionLinks { get; }

        List<EnumDataObject> FmkTriggerModeList { get; }

        UInt32EnumAttribute FmkTriggerMode { get; }

        TraceData GetFreeTrace();

        event EventHandler TraceImported;

        bool ImportTrace(string fileName);

        void SetFreeTraceById(string traceId);

        void SetFreeTraceByName(string traceName);

        event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated;

        event EventHandler TraceDataPointsCleared;

        event EventHandler<TraceRemovedEventArgs> TraceRemoved;

        void LoadModel();

        void ReLoadModel(bool complete);

        void ReLoadModel();

        void UpdateTraceDataParameterSettings();

        TraceData GetTraceData(string traceId);

        void AddToUsedDevices(string deviceName);

        void RemovedFromUsedDevices(string deviceName);

        void ReInitializeChannelProperties(ScopeType scopeType);

        void IncrementNextActiveTrace();

        void ResetNextActiveTrace();
    }
}

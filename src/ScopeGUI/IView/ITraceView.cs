/*
 * Lets the TraceController drive the trace chart. Through it the controller can load a whole scope
 * configuration and add, update or remove channels by ChannelData or by trace id. It can also push
 * points, clear them, rescale, set the sampling window, and change a trace's color, selection or
 * visibility.
 */
using System.Collections.Generic;
using System.Drawing;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The trace widget: the chart of the channels' traces.
    /// </summary>
    public interface ITraceView
    {
        TraceController Presenter { set; }

        TraceDisplayType DisplayType { get; set; }

        bool FirstRun { get; set; }

        void LoadData(IScopeConfiguration iScopeConfiguration);

        void AddChannel(ChannelData channelData);

        void AddChannel(TraceData traceData);

        void UpdateChannel(ChannelData channelData, bool keepTraceActive);

        void RemoveChannel(ChannelData channelData);

        void RemoveChannel(string traceId);

        void ClearDataPoints();

        void ClearDataPoints(string traceId);

        /// <summary>
        /// Points come as a Dictionary from x to y, so one call carries at most one y value for
        /// each x.
        /// </summary>
        void UpdateTrace(string traceId, Dictionary<double, double> data);

        void UpdateTraceData(string traceId, Dictionary<double, double> data);

        void BeginUpdate();

        void EndUpdate();

        void AutoScale();

        void SetTraceSampling(double samplingDuration);

        void SetTraceSamplingWindow(double windowSize, double duration);

        void ChangeTraceColor(string channelId, Color channelColor);

        void ChangeTraceSelection(string channelId, bool isSelected);

        void ShowTrace(string channelId, bool showTrace);

        void ResetTraceAge(ChannelData channelData);
    }
}

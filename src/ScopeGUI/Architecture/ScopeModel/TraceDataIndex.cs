namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// The 1-based slot of a trace in a channel's four traces (Trace1..Trace4 of the channel link):
    /// the trace being acquired, then the three kept traces.
    /// </summary>
    public enum TraceDataIndex
    {
        ActualTrace = 1,
        OkTrace = 2,
        NokTrace = 3,
        AlarmTrace = 4
    }
}

using System;
using ScopeGUI;

namespace ScopePanel.Widgets.Trigger
{
    /// <summary>
    /// The filter the user chose for the start or the stop trigger.
    /// </summary>
    public class TriggerFilterEventArgs : EventArgs
    {
        public TriggerFilterEventArgs(StartStop triggerStartStopType, double filter)
        {
            TriggerStartStopType = triggerStartStopType;
            Filter = filter;
        }

        public StartStop TriggerStartStopType { get; private set; }

        public double Filter { get; private set; }
    }
}

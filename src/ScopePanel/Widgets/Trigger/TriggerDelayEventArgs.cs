using System;
using ScopeGUI;

namespace ScopePanel.Widgets.Trigger
{
    /// <summary>
    /// The delay the user chose for the start or the stop trigger.
    /// </summary>
    public class TriggerDelayEventArgs : EventArgs
    {
        public TriggerDelayEventArgs(StartStop triggerStartStopType, double delay)
        {
            TriggerStartStopType = triggerStartStopType;
            Delay = delay;
        }

        public StartStop TriggerStartStopType { get; private set; }

        public double Delay { get; private set; }
    }
}

using System;
using ScopeGUI;

namespace ScopePanel.Widgets.Trigger
{
    /// <summary>
    /// The trigger parameter whose condition the user changed, and the start or stop list it
    /// belongs to in the start/stop mode.
    /// </summary>
    public class TriggerInfoUpdatedEventArgs : EventArgs
    {
        public TriggerInfoUpdatedEventArgs(TriggerParameterInfo triggerParameter)
        {
            TriggerParameter = triggerParameter;
        }

        public TriggerParameterInfo TriggerParameter { get; private set; }

        public StartStop Type { get; set; }
    }
}

/*
 * Event data naming a removed trace. ChannelController passes its TraceId to the trace view's
 * RemoveChannel.
 */
using System;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class TraceRemovedEventArgs : EventArgs
    {
        private readonly String traceId;

        public TraceRemovedEventArgs(String traceId)
        {
            this.traceId = traceId; 
        }

        public String TraceId
        {
            get
            {
                return traceId;
            }
        }
    }
}

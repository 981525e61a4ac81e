/*
 * Event data that pairs a trace id with that trace's points, a dictionary from one double to
 * another. ChannelController hands both to the trace view's UpdateTrace. The dictionary is kept by
 * reference.
 */
using System;
using System.Collections.Generic;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class TraceDataUpdateEventArgs : EventArgs
    {
        private readonly String traceId;
        private readonly Dictionary<double, double> data;

        public TraceDataUpdateEventArgs(String traceId, Dictionary<double, double> data)
        {
            this.traceId = traceId;
            this.data = data;
        }

        public String TraceId
        {
            get
            {
                return traceId;
            }
        }

        public Dictionary<double, double> Data
        {
            get
            {
                return data;
            }
        }
    }
}
